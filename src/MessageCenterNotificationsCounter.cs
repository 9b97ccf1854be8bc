/*
 * Shows a badge count equal to pending requests plus new challenge results. Each source updates
 * only its own field before the sum is redrawn, and a logout blanks the label.
 */
using UnityEngine;

public class MessageCenterNotificationsCounter : MonoBehaviour
{
    public UILabel notificationCount;

    /// <summary>
    /// Both counts start at 0 and each keeps its last value until its own source reports again.
    /// </summary>
    int _pendingRequests;
    int _newChallengeResults;

    private void Awake()
    {
        MessageCenter.AddReceivedRequestsListener(OnReceivedRequests);
        FacebookHelper.AddLogoutListener(OnLogout);   

        GenericNotificationCenter<NotificationType, Notification>.AddListener(
                OnReceivedNewChallengeResults, NotificationType.ReceivedNewChallengeResults);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveReceivedRequestsListener(OnReceivedRequests);
        FacebookHelper.RemoveLogoutListener(OnLogout);

        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(
                OnReceivedNewChallengeResults, NotificationType.ReceivedNewChallengeResults);
    }

    void OnReceivedRequests(ReceivedRequestsArgs requests)
    {
        _pendingRequests = MessageCenter.Instance.PendingRequests;
        UpdateNotificationCount();
    }

    void OnReceivedNewChallengeResults(Notification note)
    {
        // The payload must be a boxed int; anything else throws InvalidCastException.
        _newChallengeResults = (int)note.data;
        UpdateNotificationCount();
    }

    private void UpdateNotificationCount()
    {
        int notifications = _pendingRequests + _newChallengeResults;
        // A total of 0 leaves the label empty rather than showing 0; for example 2 requests and 1
        // new result show 3.
        if (notifications > 0)
        {
            notificationCount.text = notifications.ToString();
        }
        else
        {
            notificationCount.text = string.Empty;
        }
        notificationCount.MarkAsChangedLite();
    }

    private void OnLogout()
    {
        notificationCount.text = string.Empty;
        notificationCount.MarkAsChangedLite();
    }
}
