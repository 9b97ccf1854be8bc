/*
 * Shows on a badge the total of life demands and lives received in the last request batch, and
 * blanks it on logout; listeners are added in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class LivesRequestsCounter : MonoBehaviour
{
    public UILabel notificationCount;

    void Awake()
    {
        MessageCenter.AddReceivedRequestsListener(OnReceivedRequests);
        FacebookHelper.AddLogoutListener(OnLogout);
    }

    void OnDestroy()
    {
        MessageCenter.RemoveReceivedRequestsListener(OnReceivedRequests);
        FacebookHelper.RemoveLogoutListener(OnLogout);
    }

    void OnReceivedRequests(ReceivedRequestsArgs requests)
    {
        // Two demands and three received lives show 5; a total of 0 shows an empty badge.
        int nextRequestsCount = requests.lifeDemandRequests.Count + requests.lifeRequests.Count;
        if (nextRequestsCount > 0)
        {
            notificationCount.text = nextRequestsCount.ToString();
        }
        else
        {
            notificationCount.text = string.Empty;
        }
        notificationCount.MarkAsChangedLite();
    }

    void OnLogout()
    {
        notificationCount.text = string.Empty;
        notificationCount.MarkAsChangedLite();
    }
}
