/*
 * Keeps a badge label showing how many challenge requests arrived in the last batch and blanks it
 * on logout; listeners are added in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class ChallengeRequestsCounter : MonoBehaviour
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
        int nextChallengeCount = requests.challengeRequests.Count;
        // A count of zero shows an empty badge instead of 0.
        if (nextChallengeCount > 0)
        {
            notificationCount.text = nextChallengeCount.ToString();
        }
        else
        {
            notificationCount.text = string.Empty;
        }
    }

    void OnLogout()
    {
        notificationCount.text = string.Empty;
    }
}
