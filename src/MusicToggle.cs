/// <summary>
/// Music counts as on only at exactly 0.6; any other volume reads as off.
/// </summary>
public class MusicToggle : ToggleButton
{
    private void Start()
    {
        SetEnabledState(SoundManager.Instance.MusicVolume == 0.6f);
    }

    void OnClick()
    {
        Toggle();
    }

    private void Toggle()
    {
        // Exact float compare; a volume of 0.6 set elsewhere must match this constant to read as
        // on.
        if (SoundManager.Instance.MusicVolume == 0.6f)
        {
            SoundManager.Instance.SetMusicVolume(0f);
            SetEnabledState(false);
        }
        else
        {
            SoundManager.Instance.SetMusicVolume(0.6f);
            SetEnabledState(true);
        }
    }
}
