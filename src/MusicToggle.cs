/// <summary>
/// Music counts as on only when its volume equals GameConstants.MUSIC_VOLUME exactly; a click sets
/// it to 0 or back to that constant, and any other stored volume reads as off.
/// </summary>
public class MusicToggle : ToggleButton
{
    private void Start()
    {
        SetEnabledState(SoundManager.Instance.MusicVolume == GameConstants.MUSIC_VOLUME);
    }

    void OnClick()
    {
        Toggle();
    }

    private void Toggle()
    {
        if (SoundManager.Instance.MusicVolume == GameConstants.MUSIC_VOLUME)
        {
            SoundManager.Instance.SetMusicVolume(0f);
            SetEnabledState(false);
        }
        else
        {
            SoundManager.Instance.SetMusicVolume(GameConstants.MUSIC_VOLUME);
            SetEnabledState(true);
        }
    }
}
