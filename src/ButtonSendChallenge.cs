/*
 * Clicking asks FacebookHelper to send a challenge; no state is kept here.
 */
using UnityEngine;


public class ButtonSendChallenge : MonoBehaviour
{
    private void OnClick()
    {
        FacebookHelper.Instance.SendChallenge();
    }
}
