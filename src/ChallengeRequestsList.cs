/*
 * Builds the list of received challenge requests. The list reads the last received requests from
 * FacebookHelper and creates one row for each; each row shows the sender, score and level and
 * handles accept and decline. ListBase.PlaceItem places the rows in order.
 */
using UnityEngine;

public class ChallengeRequestItem : MonoBehaviour
{
    public UILabel label;
    public UITexture avatar;

    private ChallengeRequestUIData _challengeRequestData;

    public void SetData(RequestInfo challengeRequestInfo)
    {
        _challengeRequestData = new ChallengeRequestUIData(challengeRequestInfo);

        // levelId is zero-based in the data, so level 0 is shown as 1.
        label.text = string.Format(Localization.instance.Get("challengeRequests.requestText"), _challengeRequestData.name, _challengeRequestData.score, _challengeRequestData.levelId+1);

        // The avatar arrives through a callback and is assigned whether or not the fetch
        // succeeded.
        SocialManager.Instance.GetFacebookProfilePicture(challengeRequestInfo.senderID, SocialManager.ProfilePicSettings.square,
            delegate(bool isSuccessful, Texture2D texture) {
                avatar.mainTexture = texture;
            });
    }

    void OnDeclineButtonMsg()
    {
        // The widgets stay disabled while the decline is pending and come back only if it fails.
        UIUtils.EnableWidgets(gameObject, false);
        FacebookHelper.Instance.DeclineChallenge(_challengeRequestData,
            delegate(bool isSuccessful) {
                if (!isSuccessful)
                {
                    UIUtils.EnableWidgets(gameObject, true);
                }
            });
    }

    void OnAcceptButtonMsg()
    {
        // When no life is available, a notification is posted instead of accepting the challenge.
        if (LivesManager.Instance.CanPlay)
        {
            FacebookHelper.Instance.AcceptChallenge(_challengeRequestData);
        }
        else
        {
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.TriedPlayingWithoutLivesLeft);
        }
    }
}

public class ChallengeRequestList : ListBase
{
    public ChallengeRequestItem challengeRequestItemPrefab;

    protected override Transform CreateRandomItemForTestingInEditor(int index)
    {
        RequestInfo challengeRequestInfo = new RequestInfo();
        challengeRequestInfo.senderName = "Avatar " + index;
        // Builds a fake request with a random score so rows can be previewed in the editor.
        challengeRequestInfo.data = "{ score : " + Random.Range(100, 500) + " }";
        ChallengeRequestItem challengeRequestItem = Instantiate(challengeRequestItemPrefab);
        challengeRequestItem.SetData(challengeRequestInfo);
        return challengeRequestItem.transform;
    }

    protected override bool HasItems()
    {
        return FacebookHelper.Instance.lastReceivedRequests != null && FacebookHelper.Instance.lastReceivedRequests.challengeRequests.Count > 0;
    }

    protected override void CreateItems()
    {
        // row counts up from 0, so each request takes the next slot down.
        int row = 0;
        foreach (RequestInfo requestInfo in FacebookHelper.Instance.lastReceivedRequests.challengeRequests)
        {
            ChallengeRequestItem challengeRequestItem = Instantiate(challengeRequestItemPrefab);
            challengeRequestItem.SetData(requestInfo);
            PlaceItem(challengeRequestItem.transform, row);
            row++;
        }
    }
}
