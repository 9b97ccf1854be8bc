/*
 * Plays the inspector-chosen sound event on click, the plain button sound by default.
 */
using UnityEngine;

public class PlaySoundOnClick : MonoBehaviour
{
    public SoundEvent sound = SoundEvent.button;

    private void OnClick()
    {
        SoundManager.Play(sound);
    }
}
