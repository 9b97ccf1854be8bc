/*
 * Login button logs an event, starts Facebook login, then hides this dialog.
 */
using UnityEngine;

public class FacebookLoginRequiredDialog : ScreenBase
{
    private void OnLoginButtonMsg()
    {
        Logger.LogFlurryEvent("Facebook Login from Login Required Dialog");
        FacebookHelper.Instance.LogIn();
        Hide();
    }
}
