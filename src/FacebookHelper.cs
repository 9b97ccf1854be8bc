/*
 * Keeps a single persistent object that runs the game's Facebook flow: login followed by a
 * publish-permission request, life gifts and challenges through MessageCenter, and score
 * submission to GameDatabaseManager and then SocialManager. Awake registers for Prime31 session
 * and reauthorization events, received-request updates, game start and game over notifications and
 * the debug view, and OnDestroy removes them again. Request monitoring stops when a game starts
 * and restarts at game over or once the publish permission is confirmed. Every received-requests
 * update stores the requests and then loads challenge results, posting how many unseen, undeclined
 * results came back. Most server actions show progressIndicator, then hide it and report the
 * outcome through commonInfoDialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FacebookHelper : MonoBehaviour
{
    /// <summary>
    /// Key under which GetLastSeenChallengeIds reads the last-seen challenge IDs as comma-separated
    /// integers.
    /// </summary>
    public const string LAST_SEEN_CHALLENGE_IDS_KEY = "LastSeenChallengeIds";
    /// <summary>
    /// PlayerPrefs key holding 1 or 0: set to 0 by LogOut and Reset, and to the reported status by
    /// OnGetLikeStatusComplete.
    /// </summary>
    private const string HAS_LIKED_PAGE = "HasLikedPage";
    /// <summary>
    /// Interval passed to SocialManager.StartMonitoring whenever monitoring starts: on session
    /// open, on reauthorization success and at game over.
    /// </summary>
    private const float REQUESTS_MONITOR_INTERVAL_SECONDS = 10f;
    private const float TIME_BETWEEN_CHALLENGE_RESULTS_IN_SECONDS = 120; //2 Minutes
    private const string FACEBOOK_PAGE_ID = "YOUR_FACEBOOK_PAGE_ID";
    private const string FACEBOOK_PAGE_URL = "https://www.facebook.com/ExampleCampaign";

    /// <summary>
    /// Set by the first Awake or by the lazy lookup in Instance; any later copy destroys itself in
    /// Awake.
    /// </summary>
    private static FacebookHelper _instance = null;

    /// <summary>
    /// Raised from OnReauthSucceeded only after the publish permission is confirmed.
    /// </summary>
    private Action OnSuccessfulLoginWithPermissions;
    /// <summary>
    /// Raised with true by QueryHasLikedPage and with the reported status by
    /// OnGetLikeStatusComplete.
    /// </summary>
    private Action<bool> OnQueryHasLikedPageComplete;
    /// <summary>
    /// Raised from LogOut after the SocialManager session is closed and before the liked-page flag
    /// is cleared.
    /// </summary>
    private Action OnLogout;

    public ScreenBase progressIndicator;
    public CommonInfoDialog commonInfoDialog;
    public ScreenBase facebookLoginRequiredScreen;

    /// <summary>
    /// Replaced on every received-requests update; SendLife and AcceptLife remove an entry only
    /// after the matching server request is deleted.
    /// </summary>
    [HideInInspector]
    public ReceivedRequestsArgs lastReceivedRequests;

    /// <summary>
    /// Null until the first successful load; a failed load keeps the previous results.
    /// </summary>
    private ChallengeResult[] _loadedChallengeResults;

    /// <summary>
    /// Lazily finds the scene's FacebookHelper when none is cached; if there is none it logs an
    /// error and returns null, so the Add listener methods need one to exist.
    /// </summary>
    public static FacebookHelper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(FacebookHelper)) as FacebookHelper;
                if (_instance == null)
                {
                    // A StackFrame with no arguments is this getter, so its declaring type names
                    // FacebookHelper in the message.
                    AVDebug.LogError(string.Format("No gameObject with {0} component exists. Make sure to create a gameObject with {0} component", new System.Diagnostics.StackFrame().GetMethod().DeclaringType));
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// A second instance destroys its own object and returns before registering, so only the first
    /// keeps listeners and survives scene loads.
    /// </summary>
    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            AVDebug.LogWarning(string.Format("{0} Instance already exists on another gameObject. Destroying this gameObject {1}", GetType().Name, gameObject.name));
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);

        RegisterListeners();
    }

    /// <summary>
    /// Clearing the delegates drops references to outside listeners before unsubscribing from every
    /// source that RegisterListeners added.
    /// </summary>
    private void OnDestroy()
    {
        OnSuccessfulLoginWithPermissions = null;
        OnQueryHasLikedPageComplete = null;
        OnLogout = null;
        UnregisterListeners();
    }

    /// <summary>
    /// Adding goes through Instance, which may search the scene; the Remove methods use only the
    /// cached field, so they do nothing once the helper is gone.
    /// </summary>
    public static void AddSuccessfulLoginWithPermissionsListener(Action listener)
    {
        Instance.OnSuccessfulLoginWithPermissions += listener;
    }

    public static void RemoveSuccessfulLoginWithPermissionsListener(Action listener)
    {
        if (_instance != null)
        {
            _instance.OnSuccessfulLoginWithPermissions -= listener;
        }
    }

    public static void AddQueryHasLikedPageCompleteListener(Action<bool> listener)
    {
        Instance.OnQueryHasLikedPageComplete += listener;
    }

    public static void RemoveQueryHasLikedPageCompleteListener(Action<bool> listener)
    {
        if (_instance != null)
        {
            _instance.OnQueryHasLikedPageComplete -= listener;
        }
    }

    public static void AddLogoutListener(Action listener)
    {
        Instance.OnLogout += listener;
    }

    public static void RemoveLogoutListener(Action listener)
    {
        if (_instance != null)
        {
            _instance.OnLogout -= listener;
        }
    }

    public ChallengeResult[] LoadedChallengeResults
    {
        get
        {
            return _loadedChallengeResults;
        }
    }

    /// <summary>
    /// Each subscription here has a matching removal in UnregisterListeners; because the object
    /// persists across scenes, a missing removal would keep handlers attached after destruction.
    /// </summary>
    private void RegisterListeners()
    {
        Prime31.FacebookManager.reauthorizationFailedEvent += OnReauthFailed;
        Prime31.FacebookManager.sessionOpenedEvent += OnSessionOpened;
		Prime31.FacebookManager.reauthorizationSucceededEvent += OnReauthSucceeded;
        MessageCenter.AddReceivedRequestsListener(OnReceivedRequests);

        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameOver, NotificationType.GameOver);

        DebugViewManager.OnDebugView += OnDebugView;
    }

    private void UnregisterListeners()
    {
        Prime31.FacebookManager.reauthorizationFailedEvent -= OnReauthFailed;
        Prime31.FacebookManager.sessionOpenedEvent -= OnSessionOpened;
		Prime31.FacebookManager.reauthorizationSucceededEvent -= OnReauthSucceeded;
        MessageCenter.RemoveReceivedRequestsListener(OnReceivedRequests);

        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameOver, NotificationType.GameOver);

        DebugViewManager.OnDebugView -= OnDebugView;
    }

    /// <summary>
    /// Debug button that sends a challenge for level index 0 with score 1000, the same argument
    /// positions that SendChallenge fills from the current level and score.
    /// </summary>
    void OnDebugView()
    {
        if (GUILayout.Button("Send Dummy Challenge"))
        {
            string challengeId = string.Empty;

            MessageCenter.Instance.SendChallenge(0, 1000, challengeId,
                                                 Localization.instance.Get("challenge.facebookRequest.title"),
                                                 Localization.instance.Get("challenge.facebookRequest.message"),
                                                 (bool isSuccessful) => AVDebug.Log("Sent dummy challenge: " + isSuccessful)
                                                 );
        }
    }

    private void OnSessionOpened()
    {
        AVDebug.Log("FacebookHelper OnSessionOpened");

        // Request monitoring starts only once the session has the publish permission.
        if (HasAcceptedPublishPermissions())
        {
            SocialManager.Instance.StartMonitoring(REQUESTS_MONITOR_INTERVAL_SECONDS);
        }
    }

    /// <summary>
    /// Offline always counts as logged out; otherwise the SocialManager session must be valid and
    /// also hold the publish permission.
    /// </summary>
    public bool IsLoggedIn()
    {
        if (!ConnectivityPollManager.HasInternet)
        {
            return false;
        }

        return SocialManager.Instance.isSessionValid && HasAcceptedPublishPermissions();
    }

    /// <summary>
    /// An already valid session is logged out first, which fires OnLogout and clears the liked-page
    /// flag, before a fresh login starts.
    /// </summary>
    public void LogIn()
    {
        Debug.Log("LogIn");
        if (SocialManager.Instance.isSessionValid)
        {
            Debug.Log("LogOut");
            LogOut();
        }

        // The indicator is shown after the call starts, and OnLoginComplete hides it on both
        // outcomes.
        SocialManager.Instance.Login(OnLoginComplete);
        progressIndicator.Show();
    }

    public void LogOut()
    {
        SocialManager.Instance.Logout();

        if (OnLogout != null)
        {
            AVDebug.Log("Calling OnLogout");
            OnLogout();
        }

        PlayerPrefs.SetInt(HAS_LIKED_PAGE, 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reports true to the listeners at once, without contacting Facebook or writing the stored
    /// flag.
    /// </summary>
    public void QueryHasLikedPage()
    {
        if (OnQueryHasLikedPageComplete != null)
        {
            OnQueryHasLikedPageComplete(true);
        }
    }

    public void RequestLives()
    {
        if (!IsLoggedIn())
        {
            ShowFacebookLoginRequired();
        }
    }

    /// <summary>
    /// Answers a friend's life request by sending a life request back to its sender, then deleting
    /// the original request; onComplete gets the delete result, or false when sending failed.
    /// </summary>
    public void SendLife(RequestInfo request, System.Action<bool> onComplete)
    {
        Logger.LogFlurryEvent("Player send a life");

        AVDebug.Log("Sending life to " + request.senderID);

        progressIndicator.Show();
        // The outgoing request carries the data string type=life; the indicator is hidden as soon
        // as the send answers.
        SocialManager.Instance.SendUserToUserRequest(request.senderID, Localization.instance.Get("facebook.lifeGiftRequest"), Localization.instance.Get("facebook.lifeGiftRequest"), "type=life",
            (bool isSuccessful, RequestInfo requests) =>
            {
                progressIndicator.Hide();
                if (isSuccessful == true)
                {
                    MessageCenter.Instance.DeleteRequest(request.requestID,
                        (bool isDeleteRequestSuccessful) =>
                        {
                            if (isDeleteRequestSuccessful == true)
                            {
                                commonInfoDialog.SetTitleAndText("facebook.lifeGiftRequest.success.title", "facebook.lifeGiftRequest.success.text", UIWidget.Pivot.Center);
                                // The cached list is changed only after the delete succeeds, so on
                                // failure the request stays listed and can be tried again.
                                lastReceivedRequests.lifeDemandRequests.Remove(request);
                            }
                            else
                            {
                                commonInfoDialog.SetTitleAndText("facebook.lifeGiftRequest.failed.title", "facebook.lifeGiftRequest.failed.text", UIWidget.Pivot.Center);
                            }
                            commonInfoDialog.Show();

                            if (onComplete != null)
                            {
                                onComplete(isDeleteRequestSuccessful);
                            }
                        }
                    );
                }
                else
                {
                    commonInfoDialog.SetTitleAndText("facebook.lifeGiftRequest.failed.title", "facebook.lifeGiftRequest.failed.text", UIWidget.Pivot.Center);
                    commonInfoDialog.Show();
                    if (onComplete != null)
                    {
                        onComplete(false);
                    }
                }
            });
    }

    /// <summary>
    /// Deletes the gift request first and recharges a life only when deletion succeeded, so a
    /// failed delete grants nothing and leaves the request in lifeRequests.
    /// </summary>
    public void AcceptLife(RequestInfo request, System.Action<bool> onComplete)
    {
        progressIndicator.Show();
        MessageCenter.Instance.DeleteRequest(request.requestID, (bool isSuccessful) =>
        {
            progressIndicator.Hide();
            AVDebug.Log("Accept Life successful " + isSuccessful);
            if (isSuccessful == true)
            {
                Logger.LogFlurryEvent("Player accepted a life");
                LivesManager.Instance.RechargeLife();

                lastReceivedRequests.lifeRequests.Remove(request);
            }
            else
            {
                Logger.LogFlurryEvent("Player accept life failed");

                commonInfoDialog.SetTitleAndText("facebook.lifeAccept.failed.title", "facebook.lifeAccept.failed.text", UIWidget.Pivot.Center);
                commonInfoDialog.Show();
            }

            // onComplete runs on both outcomes with the deletion result.
            if (onComplete != null)
            {
                onComplete(isSuccessful);
            }
        });
    }

    public bool HasAcceptedPublishPermissions()
    {
        // Accepted only when the session's permissions hold the publish permission that
        // SocialManager.GetPublishPermissions asks for.
        List<object> permissions = FacebookAndroid.getSessionPermissions();
        // With no permission list at all, the permission counts as not accepted.
        if (permissions == null)
        {
            return false;
        }

        return permissions.Contains("publish_actions");
    }

    public void LikePage()
    {
        OpenFacebookPage(FACEBOOK_PAGE_ID, FACEBOOK_PAGE_URL);
    }

    public void OpenFacebookPage(string pageID, string pageURL)
    {
        //This opens the player's facebook app (if they have it) instead of just showing a popup within the game.
        Application.OpenURL(pageURL);
    }

    /// <summary>
    /// Returns to the logged-out state, including OnLogout listeners, with the liked-page flag
    /// saved as 0.
    /// </summary>
    public void Reset()
    {
        LogOut();
        PlayerPrefs.SetInt(HAS_LIKED_PAGE, 0);
        PlayerPrefs.Save();
    }

    public void ShowFacebookLoginRequired()
    {
        facebookLoginRequiredScreen.Show();
    }

    private bool HasLikedPage()
    {
        return true;
    }

    /// <summary>
    /// Sends a challenge for the current level index and score; on either outcome the indicator is
    /// hidden, a Flurry event is logged and the success or failure dialog is shown.
    /// </summary>
    public void SendChallenge()
    {
        progressIndicator.Show();

        string challengeId = string.Empty;

        MessageCenter.Instance.SendChallenge(
            LevelsManager.Instance.CurrentLevelIndex,
            GameDataManager.Instance.Score,
            challengeId,
            Localization.instance.Get("challenge.facebookRequest.title"),
            Localization.instance.Get("challenge.facebookRequest.message"),
            (bool isSuccessful) =>
            {
                progressIndicator.Hide();

                AVDebug.Log("Sent challenge: " + isSuccessful);

                if (isSuccessful == true)
                {
                    commonInfoDialog.SetTitleAndText("challenge.requestSuccess.title", "challenge.requestSuccess.text", UIWidget.Pivot.Center);
                    Logger.LogFlurryEvent("Challenge Sent");
                }
                else
                {
                    commonInfoDialog.SetTitleAndText("challenge.requestFailed.title", "challenge.requestFailed.text", UIWidget.Pivot.Center);
                    Logger.LogFlurryEvent("Challenge Sent Failed or Cancelled");
                }

                commonInfoDialog.Show();
            });
    }

    /// <summary>
    /// On success the incoming request list is refreshed and AcceptChallenge is posted with the
    /// original UI data as its payload; on failure only the dialog is shown and nothing is posted.
    /// </summary>
    public void AcceptChallenge(ChallengeRequestUIData challengeRequest)
    {
        progressIndicator.Show();
        MessageCenter.Instance.AcceptChallenge(challengeRequest.requestInfo, (bool isAcceptChallengeSuccessful, Challenge challenge) =>
        {
            progressIndicator.Hide();
            if (isAcceptChallengeSuccessful == true)
            {
                //Refresh challenge list
                SocialManager.Instance.UpdateIncomingRequests();
                GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.AcceptChallenge, challengeRequest);
                Logger.LogFlurryEvent("Challenge Accepted");
            }
            else
            {
                AVDebug.LogWarning("AcceptChallenge failed");
                Logger.LogFlurryEvent("Challenge Accepting Failed");
                commonInfoDialog.SetTitleAndText("challenge.acceptFailed.title", "challenge.acceptFailed.text", UIWidget.Pivot.Center);
                commonInfoDialog.Show();
            }
        });
    }

    /// <summary>
    /// Declining is carried out by accepting the challenge request and then reporting a score of 0,
    /// first to the game database for that challenge and then to SocialManager; onComplete gets the
    /// social report result, or false if an earlier step failed.
    /// </summary>
    public void DeclineChallenge(ChallengeRequestUIData challengeRequest, System.Action<bool> onComplete)
    {
        // The event is logged before any call is made, so failed declines are counted too; no
        // progress indicator is shown for this chain.
        Logger.LogFlurryEvent("Challenge Declined");

        MessageCenter.Instance.AcceptChallenge(challengeRequest.requestInfo, (bool isAcceptChallengeSuccessful, Challenge challenge) =>
        {
            if (isAcceptChallengeSuccessful == true)
            {
                string userID = SocialManager.Instance.userID;
                int score = 0;

                GameDatabaseManager.Instance.ReportChallengeScore(userID, challengeRequest.challengeId, score, (bool isGameDatabaseReportScoreSuccessful) =>
                {
                    if (isGameDatabaseReportScoreSuccessful == true)
                    {
                        SocialManager.Instance.ReportScore(score, (bool isSocialManagerReportScoreSuccessful) =>
                        {
                            if (isSocialManagerReportScoreSuccessful == false)
                            {
                                AVDebug.LogWarning("ReportScore Failed");
                            }

                            if (onComplete != null)
                            {
                                onComplete(isSocialManagerReportScoreSuccessful);
                            }
                        });
                    }
                    else
                    {
                        AVDebug.LogWarning("ReportChallengeScore Failed");
                        commonInfoDialog.SetTitleAndText("challenge.declineFailed.title", "challenge.declineFailed.text", UIWidget.Pivot.Center);
                        commonInfoDialog.Show();

                        if (onComplete != null)
                        {
                            onComplete(false);
                        }
                    }
                });
            }
            else
            {
                AVDebug.LogWarning("AcceptChallenge failed");
                commonInfoDialog.SetTitleAndText("challenge.declineFailed.title", "challenge.declineFailed.text", UIWidget.Pivot.Center);
                commonInfoDialog.Show();

                if (onComplete != null)
                {
                    onComplete(false);
                }
            }
        });
    }

    /// <summary>
    /// For a won level the SocialManager report is chained after the database report and skipped
    /// when it fails, which shows the submit error dialog instead; social results are only logged.
    /// </summary>
    public void SubmitChallengeScore(int challengeId)
    {
        string userID = SocialManager.Instance.userID;
        int score = GameDataManager.Instance.Score;
        // If player won game, submit score to db and report on facebook, otherwise only on facebok
        if (LevelsManager.Instance.CurrentLevel.AreAllObjectivesMet() == true)
        {
            GameDatabaseManager.Instance.ReportChallengeScore(userID, challengeId, score, (bool isGameDatabaseReportScoreSuccessful) =>
            {
                AVDebug.Log("isGameDatabaseReportScoreSuccessful " + (isGameDatabaseReportScoreSuccessful == true ? "Successful" : "Failed"));
                if (isGameDatabaseReportScoreSuccessful == true)
                {
                    SocialManager.Instance.ReportScore(score, (bool isSocialManagerReportScoreSuccessful) =>
                    {
                        AVDebug.Log("isSocialManagerReportScoreSuccessful " + (isSocialManagerReportScoreSuccessful == true ? "Successful" : "Failed"));
                    });
                }
                else
                {
                    commonInfoDialog.SetTitleAndText("challenge.submitScoreFailed.title", "challenge.submitScoreFailed.text", UIWidget.Pivot.Center);
                    commonInfoDialog.Show();
                }
            });
        }
        else
        {
            SocialManager.Instance.ReportScore(score, (bool isSocialManagerReportScoreSuccessful) =>
            {
                AVDebug.Log("isSocialManagerReportScoreSuccessful " + (isSocialManagerReportScoreSuccessful == true ? "Successful" : "Failed"));
            });
        }
    }

    /// <summary>
    /// Counts results that were not declined and whose challenge ID is not among the last-seen IDs,
    /// then posts that count even when it is 0; for IDs 3, 7 and 9 where 7 was declined and 3 was
    /// last seen, it posts 1.
    /// </summary>
    public void GetChallengeResultsFromServer()
    {
        AVDebug.Log("Getting challenge results from server");
        string userID = SocialManager.Instance.userID;
        GameDatabaseManager.Instance.LoadChallengeResults(userID, 5, (bool isSuccessful, ChallengeResult[] challengeResults) =>
        {
            if (isSuccessful == true)
            {
                AVDebug.Log("Loaded challenge results");
                _loadedChallengeResults = challengeResults;
            }
            else
            {
                AVDebug.Log("Failed loading challenge results");
            }

            // A successful load that returns null results clears the cache and posts nothing.
            if (isSuccessful == true && challengeResults != null)
            {
                int[] lastChallengeIDs = GetLastSeenChallengeIds();
                int resultsWeHaveNotSeenYetCount = 0;
                foreach (ChallengeResult challengeResult in challengeResults)
                {
                    if (challengeResult.WasChallengeDeclined() == false && IsChallengeResultNew(challengeResult, lastChallengeIDs))
                    {
                        resultsWeHaveNotSeenYetCount++;
                    }
                }

                GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.ReceivedNewChallengeResults, resultsWeHaveNotSeenYetCount);
            }
        }
        );
    }

    /// <summary>
    /// Splits the stored list on commas; a piece that fails to parse becomes 0 because TryParse
    /// writes 0 on failure, so "5,abc,9" yields 5, 0, 9.
    /// </summary>
    private int[] GetLastSeenChallengeIds()
    {
        string cachedIDsString = PlayerPrefs.GetString(LAST_SEEN_CHALLENGE_IDS_KEY, string.Empty);
        string[] cachedIDsStringArray = cachedIDsString.Split(',');
        int[] cachedIDsIntArray = new int[cachedIDsStringArray.Length];
        for (int i = 0; i < cachedIDsIntArray.Length; i++)
        {
            int.TryParse(cachedIDsStringArray[i], out cachedIDsIntArray[i]);
        }

        return cachedIDsIntArray;
    }

    /// <summary>
    /// Linear search: a result is new when its challenge ID matches none of the stored IDs.
    /// </summary>
    private bool IsChallengeResultNew(ChallengeResult result, int[] lastChallengeIds)
    {
        foreach (int id in lastChallengeIds)
        {
            if (id == result.challenge.id)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// On success, publish permissions are requested half a second later; the indicator is hidden
    /// in both branches.
    /// </summary>
    private void OnLoginComplete(bool isSuccessful, string errorReason)
    {
        if (isSuccessful == true)
        {
            StartCoroutine(DelayGetFacebookPermissions());
            progressIndicator.Hide();
        }
        else
        {
            AVDebug.Log("Log in failed! " + errorReason);
            progressIndicator.Hide();
            commonInfoDialog.SetTitleAndText("facebook.login.failed.title", "facebook.login.failed.text", UIWidget.Pivot.Center);
            commonInfoDialog.Show();
        }
    }

    /// <summary>
    /// A failed reauthorization ends the session: OnLogout listeners run and the liked-page flag is
    /// cleared before the failure dialog is shown.
    /// </summary>
    private void OnReauthFailed(Prime31.P31Error message)
    {
        progressIndicator.Hide();
        AVDebug.LogWarning("Facebook Reauth Failed ... Logging out: " + message);
        LogOut();
        commonInfoDialog.SetTitleAndText("facebook.login.failed.title", "facebook.login.failedAcceptingPublishPermissions.text", UIWidget.Pivot.Center);
        commonInfoDialog.Show();
    }

    /// <summary>
    /// When the publish permission is present, success listeners run, monitoring restarts and
    /// QueryHasLikedPage notifies its listeners; without it the permission failure dialog is shown
    /// and the player is logged out.
    /// </summary>
    private void OnReauthSucceeded()
    {
		if (progressIndicator != null)
		{
			progressIndicator.Hide();
		}
        AVDebug.Log("Facebook Reauth Succeeded: ");
        if (HasAcceptedPublishPermissions())
        {
            if (OnSuccessfulLoginWithPermissions != null)
            {
                OnSuccessfulLoginWithPermissions();
            }

            SocialManager.Instance.StartMonitoring(REQUESTS_MONITOR_INTERVAL_SECONDS);
            QueryHasLikedPage();
        }
        else
        {
            commonInfoDialog.SetTitleAndText("facebook.login.failed.title", "facebook.login.failedAcceptingPublishPermissions.text", UIWidget.Pivot.Center);
            commonInfoDialog.Show();
            LogOut();
        }
    }

    /// <summary>
    /// Saves the status as 1 or 0, logs a Flurry event only for a like, then passes the status to
    /// the query listeners.
    /// </summary>
    private void OnGetLikeStatusComplete(bool isLiked)
    {
        AVDebug.Log("OnGetLikeStatusComplete " + isLiked);
        PlayerPrefs.SetInt(HAS_LIKED_PAGE, isLiked == true ? 1 : 0);
        PlayerPrefs.Save();

        if (isLiked)
        {
            Logger.LogFlurryEvent("Player has liked facebook page");
        }

        if (OnQueryHasLikedPageComplete != null)
        {
            OnQueryHasLikedPageComplete(isLiked);
        }
    }

    /// <summary>
    /// Runs as a coroutine on this object, so destroying the object before the half second ends
    /// drops the permission request.
    /// </summary>
    private IEnumerator DelayGetFacebookPermissions()
    {
        yield return new WaitForSeconds(.5f);

        SocialManager.Instance.GetPublishPermissions();
    }

    /// <summary>
    /// Every update, whatever requests it holds, triggers a server load of challenge results.
    /// </summary>
    private void OnReceivedRequests(ReceivedRequestsArgs requests)
    {
        lastReceivedRequests = requests;

        GetChallengeResultsFromServer();
    }

    /// <summary>
    /// Monitoring pauses during play; OnGameOver restarts it when the session is valid and has the
    /// publish permission.
    /// </summary>
    private void OnGameStart(Notification note)
    {
        //If we are logged in let's stop monitoring for requests...
        if (SocialManager.Instance.isSessionValid == true)
        {
            SocialManager.Instance.StopMonitoring();
        }
    }

    private void OnGameOver(Notification note)
    {
        //If we are logged in let's restart monitoring for requests...
        if (SocialManager.Instance.isSessionValid == true && HasAcceptedPublishPermissions())
        {
            SocialManager.Instance.StartMonitoring(REQUESTS_MONITOR_INTERVAL_SECONDS);
        }

        // Only a level with all objectives met goes on to the server time lookup and score
        // submission; monitoring above restarts either way.
        if (LevelsManager.Instance.CurrentLevel.AreAllObjectivesMet() == false)
        {
            return;
        }

        progressIndicator.Show();

        ServerTime.Instance.RetrieveServerTime(
            (long serverTime) =>
            {
                progressIndicator.Hide();

                // A server time of -1 marks a failed lookup, which shows the server error dialog
                // and submits nothing.
                if (serverTime != -1)
                {
                    TimeManager.Instance.EndServerTime = serverTime;
                    // Play time is end minus start server time and is only logged; a start of 1000
                    // and an end of 1090 give 90.
                    long realPlayTime = TimeManager.Instance.EndServerTime - TimeManager.Instance.StartServerTime;
                    AVDebug.Log("Real Play Time : " + realPlayTime);
                    ContinueToSubmitScore();
                }
                else
                {
                    commonInfoDialog.SetTitleAndText("serverError.title", "serverError.text", UIWidget.Pivot.Center);
                    commonInfoDialog.Show();
                }
            }
        );
    }

    /// <summary>
    /// Takes the replay data from RecordingManager so it is submitted together with the score for
    /// the current level index.
    /// </summary>
    private void ContinueToSubmitScore()
    {
        int score = GameDataManager.Instance.Score;
        string replayData = RecordingManager.Instance.GetReplayData();

        SubmitScore(LevelsManager.Instance.CurrentLevelIndex, score, replayData);
    }

	private void SubmitScore(int levelIndex, int score, string replayData)
	{

        // HasLikedPage returns true, so submission depends on internet access and a non-empty
        // SocialManager user ID.
        if (ConnectivityPollManager.HasInternet == true && HasLikedPage() == true && string.IsNullOrEmpty(SocialManager.Instance.userID) == false)
        {
            AVDebug.Log("Reporting Score for level " + levelIndex + " with score of " + score + " for user " + SocialManager.Instance.userID);
            // The level index is sent as a string; Facebook gets the score only after the database
            // accepts it, and a database failure shows the submit error dialog.
            GameDatabaseManager.Instance.ReportScore(SocialManager.Instance.userID, score, levelIndex.ToString(), replayData, (bool isGameDatabaseScoreSubmitSuccessful) =>
            {
                AVDebug.Log("isGameDatabaseScoreSubmitSuccessful " + isGameDatabaseScoreSubmitSuccessful);

                if (isGameDatabaseScoreSubmitSuccessful == true)
                {
                    AVDebug.Log("Reporting score on facebook");

                    SocialManager.Instance.ReportScore(score, (bool isSocialManagerScoreSubmitSuccessful) =>
                    {
                        AVDebug.Log("isSocialManagerScoreSubmitSuccessful " + isSocialManagerScoreSubmitSuccessful);
                    });
                }
                else
                {
                    AVDebug.LogWarning("Failed submitting score...");
                    commonInfoDialog.SetTitleAndText("scoreSubmitError.title", "scoreSubmitError.text", UIWidget.Pivot.Center);
                    commonInfoDialog.Show();
                }
            });
        }
        else
        {
            AVDebug.Log("Player has not liked page, logged in to facebook or isOffline...");
        }
	}
}
