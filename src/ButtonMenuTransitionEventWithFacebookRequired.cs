/*
 * Runs the base menu transition only when logged in to Facebook; otherwise shows the login
 * required prompt.
 */
using UnityEngine;

public class ButtonMenuTransitionEventWithFacebookRequired : ButtonMenuTransitionEvent
{
    protected override void OnClick()
    {
        if (FacebookHelper.Instance.IsLoggedIn())
        {
            base.OnClick();
        }
        else
        {
            FacebookHelper.Instance.ShowFacebookLoginRequired();
        }
    }
}
