using UnityEngine;

/// <summary>
/// Used for assigning custom sounds to custom sound events
/// </summary>
[System.Serializable]
public class SoundConfig
{
    public SoundEvent soundEvent;
    public AudioClip clip;
    public float volume = 1;
    public float pitch = 1;
}
