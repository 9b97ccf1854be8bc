/*
 * Shows finished challenges. ChallengeResultUIData splits a result's two scores between the local
 * player and the other player. ChallengeResultsList creates a row for each non-declined result and
 * records those results as seen. ChallengeResultsCounter shows the count of new results posted
 * through the notification center. Opening the list posts a count of 0, which clears that counter.
 */
using UnityEngine;

public class ChallengeResultUIData
{
    public string otherName;
    public int otherScore;
    public int playerScore;
    public string otherFacebookId;

    /// <summary>
    /// The result's two scores, sorted by which one belongs to the signed-in user.
    /// </summary>
    private Score otherPlayerScore;
    private Score localPlayerScore;

    /// <summary>
    /// Leaves every field at its default; the editor preview rows use this constructor.
    /// </summary>
    public ChallengeResultUIData()
    {}

    public ChallengeResultUIData(ChallengeResult c)
    {
        Score[] scores = c.scores;
        // Reads only the first two scores; when the first does not belong to the signed-in user,
        // the second is taken as the local player's.
        if (scores[0].user.id == SocialManager.Instance.userID)
        {
            localPlayerScore = scores[0];
            otherPlayerScore = scores[1];
        }
        else
        {
            localPlayerScore = scores[1];
            otherPlayerScore = scores[0];
        }
        
        // The name and surname are joined by one space.
        otherName = otherPlayerScore.user.name + " " + otherPlayerScore.user.surname;
        otherScore = otherPlayerScore.score;
        playerScore = localPlayerScore.score;
        otherFacebookId = otherPlayerScore.user.id;
    }
}

public class ChallengeResultsCounter : MonoBehaviour
{
    public UILabel notificationCount;

    void Awake()
    {
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnReceivedNewChallengeResults, NotificationType.ReceivedNewChallengeResults);
        FacebookHelper.AddLogoutListener(OnLogout);
    }

    void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnReceivedNewChallengeResults, NotificationType.ReceivedNewChallengeResults);
        FacebookHelper.RemoveLogoutListener(OnLogout);
    }

    void OnReceivedNewChallengeResults(Notification note)
    {
        // The payload is the number of unseen results; 0 blanks the badge.
        int nextNewChallengeResultsCount = (int)note.data;
        if (nextNewChallengeResultsCount > 0)
        {
            notificationCount.text = nextNewChallengeResultsCount.ToString();
        }
        else
        {
            notificationCount.text = string.Empty;
        }
        // Tells the label that its content changed so it redraws.
        notificationCount.MarkAsChangedLite();
    }

    void OnLogout()
    {
        notificationCount.text = string.Empty;
        notificationCount.MarkAsChangedLite();
    }
}

public class ChallengeResultsList : ListBase
{
    public ChallengeResultItem challengeResultItemPrefab;

    protected override Transform CreateRandomItemForTestingInEditor(int index)
    {
        RequestInfo challengeInfo = new RequestInfo();
        challengeInfo.senderName = "Avatar " + index;
        ChallengeResultUIData crd = new ChallengeResultUIData();
        crd.otherScore = Random.Range(100, 500);
        crd.playerScore = Random.Range(100, 500);
        ChallengeResultItem challengeResultItem = Instantiate(challengeResultItemPrefab);
        challengeResultItem.SetData(crd);
        return challengeResultItem.transform;
    }

    protected override bool HasItems()
    {
        ChallengeResult[] loadedChallengeResults = FacebookHelper.Instance.LoadedChallengeResults;
        return loadedChallengeResults != null && loadedChallengeResults.Length > 0;
    }

    protected override void CreateItems()
    {
        // Logs an analytics event each time the list is built.
        Logger.LogFlurryEvent("Challenge Results Opened");
        ChallengeResult[] loadedChallengeResults = FacebookHelper.Instance.LoadedChallengeResults;
        
        int row = 0;
        for (int i = 0; i < loadedChallengeResults.Length; i++)
        {
            ChallengeResult c = loadedChallengeResults[i];
            // Declined challenges get no row, and row advances only for placed items, so the rows
            // stay contiguous.
            if (c.WasChallengeDeclined()) continue;
            
            ChallengeResultUIData crd = new ChallengeResultUIData(c);
            ChallengeResultItem challengeResultItem = Instantiate(challengeResultItemPrefab);
            challengeResultItem.SetData(crd);
            Transform itemTransform = challengeResultItem.transform;
            PlaceItem(itemTransform, row++);
        }

        // Collects the ids of the non-declined results, each followed by a comma (ids 7 and 9 give
        // "7,9,"), and saves them under FacebookHelper's last-seen key, replacing any earlier
        // value.
        string lastSeenChallengeIds = string.Empty;
        foreach (ChallengeResult c in loadedChallengeResults)
        {
            if (!c.WasChallengeDeclined())
            {
                lastSeenChallengeIds += c.challenge.id + ",";
            }
        }
        PlayerPrefs.SetString(FacebookHelper.LAST_SEEN_CHALLENGE_IDS_KEY, lastSeenChallengeIds);
        PlayerPrefs.Save();

        // Posting 0 clears ChallengeResultsCounter's badge now that the results have been seen.
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.ReceivedNewChallengeResults, 0);
    }
}
