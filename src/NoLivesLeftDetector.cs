using UnityEngine;

/// <summary>
/// Shows the no lives left screen when the player tries to play without lives left.
/// </summary>
public class NoLivesLeftDetector : MonoBehaviour
{
    public ScreenBase noLivesLeftScreen;

    /// <summary>
    /// Subscribes in Awake and not OnEnable, so the detector keeps listening while it is inactive.
    /// </summary>
    private void Awake()
    {
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnTriedPlayingWithoutLivesLeft, NotificationType.TriedPlayingWithoutLivesLeft);
    }

    private void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnTriedPlayingWithoutLivesLeft, NotificationType.TriedPlayingWithoutLivesLeft);
    }

    private void OnTriedPlayingWithoutLivesLeft(Notification note)
    {
        // Show activates the screen itself, so it may start out disabled.
        noLivesLeftScreen.Show();
    }
}
