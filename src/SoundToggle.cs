/*
 * Controls sound effects and music together, with effects counting as on only when their volume is
 * exactly 1. Turning off zeroes both; turning on sets effects to 1 and music to
 * GameConstants.MUSIC_VOLUME.
 */
using UnityEngine;

public class SoundToggle : ToggleButton
{
    private void Start()
    {
        SetEnabledState(SoundManager.Instance.SfxVolume == 1f);
    }

    void OnClick()
    {
        Toggle();
    }

    private void Toggle()
    {
        if (SoundManager.Instance.SfxVolume == 1f)
        {
            SoundManager.Instance.SetSfxVolume(0f);
            SetEnabledState(false);
            SoundManager.Instance.SetMusicVolume(0f);
            SetEnabledState(false);
        }
        else
        {
            SoundManager.Instance.SetSfxVolume(1f);
            SetEnabledState(true);
            SoundManager.Instance.SetMusicVolume(GameConstants.MUSIC_VOLUME);
            SetEnabledState(true);
        }
    }
}
