/*
 * Runs the menu transition only when a life is available; otherwise it posts the no-lives
 * notification.
 */
using UnityEngine;

public class LifeCheckerButton : ButtonMenuTransitionEvent
{
    protected override void OnClick()
    {
        // This is cleared before the lives check, so even a refused click resets it.
        MenuManager._instance.ExitToMainMenu = false;
        if (LivesManager.Instance.CanPlay)
        {
            base.OnClick();
        }
        else
        {
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.TriedPlayingWithoutLivesLeft);
        }
    }
}
