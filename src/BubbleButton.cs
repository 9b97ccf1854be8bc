/*
 * Plays the bubble button sound whenever this object receives a click message.
 */
using UnityEngine;

public class BubbleButton : MonoBehaviour
{
    private void OnClick()
    {
        SoundManager.Play(SoundEvent.bubbleButton);
    }
}
