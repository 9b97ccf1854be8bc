/*
 * Wraps the Prime31 Facebook Android plugin and a game web service behind one scene-persistent
 * singleton. Login fills the player's profile, caches it in PlayerPrefs and passes it to
 * GameDatabaseManager for registration. Graph calls cover user info, friends, likes and app
 * requests, while achievements, scores and the app ID go through the web service, with SHA-1
 * hashes over the posted fields. Achievements are cached in a dictionary keyed by a short ID cut
 * from each URL. Dialog and login results come back through single stored callbacks, and an
 * optional coroutine polls incoming requests at a set interval and raises ReceivedRequest.
 */
#define LOG_ALL
#define DEBUG
#define UNITY_EDITOR

using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using Prime31;
using UnityEngine;
using Random = UnityEngine.Random;

public class SocialManager : MonoBehaviour {
    public enum ProfilePicSettings { square, small, normal, large };
    #region Constants
    /// <summary>
    /// Base path for the web-service scripts; each coroutine builds its script URL from it by const
    /// concatenation.
    /// </summary>
    private const string URL = "https://game.example/iCTS/FbScripts/";
    /// <summary>
    /// PlayerPrefs keys for the cached profile: Init reads them at startup and a successful login
    /// writes them.
    /// </summary>
    private const string FACEBOOK_USER_ID_PLAYER_PREFS_KEY = "facebookUserID";
    private const string FACEBOOK_APP_ID_PLAYER_PREFS_KEY = "facebookAppID";
    private const string FACEBOOK_NAME_PLAYER_PREFS_KEY = "facebookName";
    private const string FACEBOOK_SURNAME_PLAYER_PREFS_KEY = "facebookSurname";
    private const string FACEBOOK_USERNAME_PLAYER_PREFS_KEY = "facebookUsername";
    #endregion

    #region Static Fields

    /// <summary>
    /// Set by Awake for the kept object, or found lazily by Instance when no Awake has run yet.
    /// </summary>
    private static SocialManager _instance;

    #endregion

    #region Fields

    private string _userAccessToken;
    /// <summary>
    /// Used by LoadAchievements to keep only unlocked achievements of this app; comes from
    /// PlayerPrefs or from GetAppID.php after login.
    /// </summary>
    private string _appID;
    /// <summary>
    /// Stored by Login, then either called by the failure paths or handed to
    /// GameDatabaseManager.RegisterUser, which reports the final login result.
    /// </summary>
    private Action<bool, string> _onLoginCompleted;
    /// <summary>
    /// Profile ID used as the path root of most graph requests and as the userId field in score and
    /// achievement posts.
    /// </summary>
    public string userID;
    private string _name;
    private string _surname;
    private string _username;
    /// <summary>
    /// Invoked once per poll with whatever GetRequests returned, including an empty array when the
    /// request failed.
    /// </summary>
    public Action<RequestInfo[]> ReceivedRequest;
    /// <summary>
    /// Only one slot: a second dialog opened before the first completes replaces the earlier
    /// callback.
    /// </summary>
    private Action<bool, RequestInfo> _closeDialog;
    private bool _isMonitoring;
    /// <summary>
    /// Handle of the running poll loop so a restart can stop the previous one.
    /// </summary>
    private Coroutine _monitor;
    /// <summary>
    /// Seconds between polls; 3 until StartMonitoring sets another interval.
    /// </summary>
    private float _monitoringTime = 3f;
    /// <summary>
    /// Keyed by the short ID cut from each achievement URL, e.g. a URL ending in /first_win.html
    /// gives "first_win".
    /// </summary>
    public Dictionary<string, FaceBookAchievement> _achievementDictionary = new Dictionary<string, FaceBookAchievement>();

    #endregion

    #region Properties
    public static SocialManager Instance {
        get {
            if (_instance == null) {
                // Lazy lookup covers callers that reach Instance before this component's Awake has
                // run.
                _instance = FindObjectOfType(typeof(SocialManager)) as SocialManager;
                if (_instance == null) {
                    AVDebug.LogError(string.Format("No gameObject with {0} component exists. Make sure to create a gameObject with {0} component",
                                                              new System.Diagnostics.StackFrame().GetMethod().DeclaringType));
                }
            }
            // Returns null after logging when no SocialManager exists in the scene.
            return _instance;
        }
    }

    private bool IsMonitoring {
        get { return _isMonitoring; }
        set {
            var wasMonitoring = _isMonitoring;
            _isMonitoring = value;
            // Only a false-to-true transition starts a loop. Setting false starts nothing; the
            // running loop exits at its next while check, which may come only after the current
            // poll and a full wait.
            if (wasMonitoring != value && value) {
                AVDebug.Log("Activated monitor");
                // The loop of an earlier start may still be in its wait; it must not poll beside the new one.
                if (_monitor != null) StopCoroutine(_monitor);
                _monitor = StartCoroutine(MonitorIncomingRequests());
            }
        }
    }
    #endregion

    #region Unity Lifecycle

    void Awake() {
        // Keeps the first instance; any later object carrying this component is destroyed as a
        // duplicate.
        if (_instance != null && _instance != this) {
            AVDebug.LogWarning(string.Format("{0} Instance already exists on another gameObject. Destroying this gameObject {1}", GetType().Name, gameObject.name));
            Destroy(gameObject);
        }
        else {
            _instance = this;

            // Persisting across scene loads keeps the monitor coroutine and stored callbacks alive
            // between scenes.
            DontDestroyOnLoad(gameObject);
            // Runs only for the kept instance, so plugin init and the achievement load happen
            // once.
            Init();
        }
    }

    void OnDestroy() {
        // Dropping the delegates keeps late plugin results from invoking callers of a destroyed
        // object.
        ReceivedRequest = null;
        _onLoginCompleted = null;
        _closeDialog = null;
    }
    #endregion
    #region Other methods
    void Init() {
        FacebookAndroid.init(true);
        _userAccessToken = Prime31.Facebook.instance.accessToken;
        // A null default leaves these fields null until the first login when nothing was stored
        // before.
        userID = PlayerPrefs.GetString(FACEBOOK_USER_ID_PLAYER_PREFS_KEY, null);
        _appID = PlayerPrefs.GetString(FACEBOOK_APP_ID_PLAYER_PREFS_KEY, null);
        _name = PlayerPrefs.GetString(FACEBOOK_NAME_PLAYER_PREFS_KEY, null);
        _surname = PlayerPrefs.GetString(FACEBOOK_SURNAME_PLAYER_PREFS_KEY, null);
        _username = PlayerPrefs.GetString(FACEBOOK_USERNAME_PLAYER_PREFS_KEY, null);
        // The load is asynchronous, so the dictionary may still be empty when first used; the
        // achievement methods then load it again.
        PopulateAchievementDictionary();
    }

    void Update() {
        // R simulates an incoming "type=life" request; Random.Range with ints excludes the max, so
        // IDs run 0 to 59. P loads scene index 1.
        if (Input.GetKeyDown(KeyCode.R))
            OnReceivedRequest(new[] { new RequestInfo { data = "type=life", requestID = Random.Range(0, 60).ToString() } });
        if (Input.GetKeyDown(KeyCode.P))
            Application.LoadLevel(1);
    }
    /// <summary>
    /// Should be called after user pressed single button login interface
    /// </summary>
    /// <param name="onComplete"></param>
    public void Login(Action<bool, string> onComplete) {
        _onLoginCompleted = onComplete;
        Debug.Log("Login");
        string[] permissions = new[] { "public_profile", "email" };
        // Both handlers below remove themselves and each other when either fires, so one Login
        // call yields one outcome.
        FacebookAndroid.loginWithReadPermissions(permissions);

        // listen for the login success/failure
        FacebookManager.sessionOpenedEvent += LoggedInHandler;
        FacebookManager.loginFailedEvent += LoginFailedHandler;
    }

    private void LoggedInHandler() {
        FacebookManager.sessionOpenedEvent -= LoggedInHandler;
        FacebookManager.loginFailedEvent -= LoginFailedHandler;
        AVDebug.Log("Login Successful");
        // The token is read again here because the plugin only holds it after the session opens.
        _userAccessToken = Prime31.Facebook.instance.accessToken;


        // Order matters: the app ID request finishes first, then the "me" graph call, then
        // registration, each inside the previous callback.
        StartCoroutine(LoadAppIDCoroutine((success, appID) => {
            // A failed request keeps the app ID stored before.
            if (success) {
                _appID = appID;
                PlayerPrefs.SetString(FACEBOOK_APP_ID_PLAYER_PREFS_KEY, _appID);
            }

            // Runs whether or not the app ID request succeeded.
            Prime31.Facebook.instance.graphRequest("me", HTTPVerb.GET, (error, obj) => {
                if (error != null || obj == null) {
                    AVDebug.LogError("Error when getting info about facebook user: " + error);
                    if (_onLoginCompleted != null) _onLoginCompleted(false, error);
                    return;
                }
                var result = (Dictionary<string, object>)obj;
                userID = result.GetValueForKey("id").ToString();
                _name = result.GetValueForKey("first_name").ToString();
                _surname = result.GetValueForKey("last_name").ToString();

                // Missing "username" key gives the user ID, a present but null value gives
                // "facebooktestuser" plus a number from 0 to 9999999, otherwise the returned value
                // is used.
                if (!result.ContainsKey("username")) _username = userID;
                else if (result.GetValueForKey("username") == null) _username = "facebooktestuser" + Random.Range(0, 10000000);
                else _username = result.GetValueForKey("username").ToString();

                PlayerPrefs.SetString(FACEBOOK_USER_ID_PLAYER_PREFS_KEY, userID);
                PlayerPrefs.SetString(FACEBOOK_NAME_PLAYER_PREFS_KEY, _name);
                PlayerPrefs.SetString(FACEBOOK_SURNAME_PLAYER_PREFS_KEY, _surname);
                PlayerPrefs.SetString(FACEBOOK_USERNAME_PLAYER_PREFS_KEY, _username);

                // The caller's login callback goes to registration, so success is reported only
                // once the game database has handled the user.
                GameDatabaseManager.Instance.RegisterUser(userID, _name, _surname, _username, _onLoginCompleted);
            });
        }));

        // Logs only whether a token exists, not the token itself.
        AVDebug.Log("User access token received: " + !string.IsNullOrEmpty(_userAccessToken));
    }

    private void LoginFailedHandler(P31Error error) {
        FacebookManager.sessionOpenedEvent -= LoggedInHandler;
        FacebookManager.loginFailedEvent -= LoginFailedHandler;
        AVDebug.LogError("Login failed: " + error);
        if (_onLoginCompleted != null) {
            string reason = null;
            // The reason is read only when the error carries that userInfo key; otherwise the
            // callback receives a null reason.
            if (error.userInfo != null && error.userInfo.ContainsKey("com.facebook.sdk:ErrorLoginFailedReason")) {
                reason = (string)error.userInfo.GetValueForKey("com.facebook.sdk:ErrorLoginFailedReason");
            }
            _onLoginCompleted(false, reason);
        }
    }

    public void LoadUserInfo(string userId, Action<bool, UserInfo> onComplete) {

        Prime31.Facebook.instance.graphRequest(userId, HTTPVerb.GET, (error, obj) => {
            if (error != null || obj == null) {
                if (onComplete != null) onComplete(false, null);
                return;
            }
            var result = (Dictionary<string, object>)obj;
            var userInfo = new UserInfo();
            // A response without "id" counts as failure; a missing "username" falls back to the
            // ID.
            if (result.ContainsKey("id")) {

                userInfo.id = result["id"].ToString();
                userInfo.first_name = result["first_name"].ToString();
                userInfo.last_name = result["last_name"].ToString();
                userInfo.username = result.ContainsKey("username") ? result["username"].ToString() : userInfo.id;
                if (onComplete != null) onComplete(true, userInfo);
            }
            else {
                if (onComplete != null) onComplete(false, null);
            }
        });
    }

    public void LoadUserInfos(string[] userIds, Action<bool, UserInfo[]> onComplete) {
        AVDebug.Log("Loading user infos");
        // A null list fails at once, before any batch is built.
        if (userIds == null) {
            AVDebug.Log("userIds is NULL");
            onComplete(false, null);
            return;
        }
        var batchRequests = new List<FacebookBatchRequest>();
        foreach (var userId in userIds) {
            AVDebug.Log(userId);
            // One GET per user ID, each with the field list and the current access token in its
            // own path.
            batchRequests.Add(new FacebookBatchRequest(string.Format("{0}?fields=id,first_name,last_name,username&access_token={1}",
                                                                     userId, Prime31.Facebook.instance.accessToken), "get"));
        }
        Prime31.Facebook.instance.graphRequestBatch(batchRequests, (err, obj) => {
            if (err != null || obj == null) {
                if (onComplete != null) onComplete(false, null);
                return;
            }

            var result = (List<object>)obj;
            var userInfos = new List<UserInfo>();

            foreach (var o in result) {
                var dict = (Dictionary<string, object>)o;
                // Each batch entry carries its response JSON as a "body" string, deserialized
                // straight into UserInfo.
                userInfos.Add(JsonReader.Deserialize(dict.GetValueForKey("body").ToString(), typeof(UserInfo)) as UserInfo);
            }
            if (onComplete != null) onComplete(true, userInfos.ToArray());
        });
    }

    public bool isSessionValid {
        get { return FacebookAndroid.isSessionValid(); }
    }

    /// <summary>
    /// Should be called before next request to publish items on the app users timeline. If permission isn't requested before requesting for a di alog to publish items, an error will be thrown
    /// </summary>
    public void GetPublishPermissions() {
        // Without a valid session the call returns quietly with no callback.
        if (!FacebookAndroid.isSessionValid()) {
            AVDebug.Log("Session not valid");
            return;
        }

        // Asks for publish_actions with an EVERYONE audience; completion is not awaited here.
        FacebookAndroid.reauthorizeWithPublishPermissions(new[] { "publish_actions" }, FacebookSessionDefaultAudience.EVERYONE);
        AVDebug.Log("Reauthorized with publish permissions");

    }

    public void Logout() {
        FacebookAndroid.logout();
        //Stop monitoring.
        StopMonitoring();
    }

    #region Achievements
    /// <summary>
    /// Fills the dictionary from ReadFbAchievements.php; onComplete receives the load result even
    /// when nothing new was added.
    /// </summary>
    private void PopulateAchievementDictionary(Action<bool> onComplete = null) {
        AVDebug.Log("Populating achievements");
        StartCoroutine(LoadRegisteredAchievementsCoroutine((isSuccessful, facebookAchievements) => {
            if (isSuccessful) {
                AVDebug.Log("Populating achievements successful");
                foreach (var achievement in facebookAchievements) {
                    var split = achievement.url.Split('/');
                    // Takes the last path segment and cuts at its first dot, e.g.
                    // "x/y/first_win.html" gives "first_win".
                    var achievementId = split[split.Length - 1].Split('.')[0];
                    // Keeps the first achievement for a repeated ID, so reloading never replaces
                    // entries.
                    if (!_achievementDictionary.ContainsKey(achievementId)) {
                        _achievementDictionary.Add(achievementId, achievement);
                    }
                }
            }
            else {
                AVDebug.LogWarning("Populating achievements failed");
            }
            if (onComplete != null)
                onComplete(isSuccessful);
        }));
    }

    /// <summary>
    /// Loads the registered achievements, from the server if the achievement dictionary is still empty
    /// </summary>
    /// <param name="onComplete">Action to perform when loading the registered achievements is successful or not.
    /// Receives the registered achievements.</param>
    public void LoadRegisteredAchievements(Action<bool, FaceBookAchievement[]> onComplete) {
        // An empty cache triggers a server load whose results go to the caller without being
        // stored in the dictionary.
        if (_achievementDictionary.Values.Count == 0) {
            StartCoroutine(LoadRegisteredAchievementsCoroutine((isSuccessful, facebookAchievements) => {
                onComplete(isSuccessful, facebookAchievements);
            }));
        }
        else {
            var array = new FaceBookAchievement[_achievementDictionary.Values.Count];
            // Copies the cached values so the caller cannot change the dictionary's collection.
            _achievementDictionary.Values.CopyTo(array, 0);
            onComplete(true, array);
        }
    }

    private IEnumerator LoadRegisteredAchievementsCoroutine(Action<bool, FaceBookAchievement[]> onComplete) {
        const string rootURL = URL + "ReadFbAchievements.php";
        WWW w = new WWW(rootURL);

        // Yielding the WWW suspends the coroutine until the download ends.
        yield return w;
        // With no callback the request still runs but its result is dropped.
        if (onComplete != null) {
            if (string.IsNullOrEmpty(w.error)) {
                var result = JsonReader.Deserialize<FaceBookAchievements>(w.text);
                var array = result.data;

                // A response without a data array counts as failure and passes null.
                onComplete(array != null, array);
            }
            else {
                onComplete(false, null);
            }
        }
    }

    private IEnumerator LoadAppIDCoroutine(Action<bool, string> onComplete) {
        const string rootURL = URL + "GetAppID.php";
        WWW w = new WWW(rootURL);

        yield return w;
        if (onComplete != null) {
            if (string.IsNullOrEmpty(w.error)) {
                // The whole response body is taken as the app ID, with no parsing.
                onComplete(true, w.text);
            }
            else {
                // Failure passes an empty string; LoggedInHandler ignores it and keeps the stored
                // ID.
                onComplete(false, string.Empty);
            }
        }
    }

    /// <summary>
    /// Should be called to lock all achievements
    /// </summary>
    /// <param name="onComplete">OnComplete.</param>
    public void LockAchievements(Action<string, object> onComplete) {
        // Shared by both branches; one DELETE per cached achievement, keyed by its URL.
        var batchRequests = new List<FacebookBatchRequest>();
        if (_achievementDictionary.Values.Count == 0) {
            // Runs after the load whatever its outcome; if the load failed and the cache stayed
            // empty, the batch carries no requests.
            PopulateAchievementDictionary((isSuccessful) => {
                foreach (var achievement in _achievementDictionary.Values) {
                    batchRequests.Add(new FacebookBatchRequest(
                        string.Format("{0}/achievements?achievement={1}&access_token={2}", userID, achievement.url, Prime31.Facebook.instance.accessToken), "delete"));
                }
                Prime31.Facebook.instance.graphRequestBatch(batchRequests, onComplete);
            });
        }
        else {
            foreach (var achievement in _achievementDictionary.Values) {
                batchRequests.Add(new FacebookBatchRequest(
                    string.Format("{0}/achievements?achievement={1}&access_token={2}", userID, achievement.url, Prime31.Facebook.instance.accessToken), "delete"));
            }
            Prime31.Facebook.instance.graphRequestBatch(batchRequests, onComplete);
        }
    }

    /// <summary>
    /// Load unlocked achievements
    /// </summary>
    /// <param name="onComplete">On complete.</param>
    public void LoadAchievements(Action<bool, FaceBookUnlockedAchievement[]> onComplete) {
        // Reads the player's unlocked achievements through the graph API with the current token.
        Prime31.Facebook.instance.graphRequest(string.Format("{0}/achievements?access_token={1}", userID, Prime31.Facebook.instance.accessToken), HTTPVerb.GET, (error, obj) => {
            if (error != null || obj == null) {
                if (onComplete != null)
                    onComplete(false, null);
            }
            else {
                // The plugin returns loose dictionaries, so the result is written back to JSON and
                // read again as typed classes.
                var json = JsonWriter.Serialize(obj);
                var data = JsonReader.Deserialize<FaceBookUnlockedAchievements>(json).data;

                var list = new List<FaceBookUnlockedAchievement>();
                foreach (var unlockedAchievementData in data) {
                    // Entries from other apps are skipped, so this depends on _appID having been
                    // loaded.
                    if (unlockedAchievementData.application.id.Equals(_appID)) {
                        if (unlockedAchievementData.achievement != null) {
                            list.Add(unlockedAchievementData.achievement);
                        }
                        else {
                            AVDebug.LogError("Retrieved unlocked achievement was actually null");
                        }
                    }
                }
                if (onComplete != null) {
                    onComplete(true, list.ToArray());
                }
            }
        });
    }

    /// <summary>
    /// Unlocks the achievement.
    /// </summary>
    /// <param name="achievementKeyId">The achievement key in the achievement dictionary.</param>
    /// <param name="onComplete">Completion handler when the achievement unlock was successful or not. String is response from server.</param>
    public void UnlockAchievement(string achievementKeyId, Action<bool, string> onComplete) {
        // Three paths: empty cache loads first then unlocks, a cached key unlocks at once, and an
        // unknown key fails with an empty string.
        if (_achievementDictionary.Values.Count == 0) {
            PopulateAchievementDictionary(isSuccessful => {
                if (isSuccessful && _achievementDictionary.ContainsKey(achievementKeyId)) {
                    // The server receives the achievement URL from the dictionary, not the short
                    // key.
                    StartCoroutine(UnlockAchievementCoroutine(userID, _achievementDictionary[achievementKeyId].url, onComplete));
                }
                else {
                    AVDebug.LogWarning("Populating achievements was not successful for " + achievementKeyId);
                    if (onComplete != null) onComplete(false, String.Empty);
                }
            });
        }
        else if (_achievementDictionary.ContainsKey(achievementKeyId)) {
            StartCoroutine(UnlockAchievementCoroutine(userID, _achievementDictionary[achievementKeyId].url, onComplete));
        }
        else {
            AVDebug.LogError("Could not unlock achievement " + achievementKeyId + ". Achievement Dictionary did not contain it");
            if (onComplete != null) onComplete(false, String.Empty);
        }
    }

    private IEnumerator UnlockAchievementCoroutine(string userId, string achievement, Action<bool, string> onComplete) {
        const string unlockAchievementUrl = URL + "UnlockFbAchievement.php";

        var form = new WWWForm();
        form.AddField("userId", userId);
        form.AddField("achievement", achievement);
        // The hash covers userId and achievement URL followed by a fixed suffix, in that order.
        form.AddField("hash", ComputeHash(userId + achievement + "HASH_SALT_PLACEHOLDER"));

        // Passing a form makes WWW send a POST.
        WWW w = new WWW(unlockAchievementUrl, form);

        yield return w;
        if (onComplete != null) {
            if (string.IsNullOrEmpty(w.error)) {
                onComplete(true, w.text);
            }
            else {
                onComplete(false, String.Empty);
            }
        }
    }
    #endregion

    #region Highscores
    public void ReportScore(float score, Action<bool> onComplete) {
        StartCoroutine(ReportScoreCoroutine(userID, score, onComplete));
    }

    private IEnumerator ReportScoreCoroutine(string userId, float score, Action<bool> onComplete) {
        const string reportScoreUrl = URL + "ReportFbScore.php";

        var form = new WWWForm();
        form.AddField("userId", userId);
        // Both the field and the hash turn the float into text by the same conversion, so the two
        // strings match, e.g. 12.5 gives "12.5" in both.
        form.AddField("score", score + string.Empty);
        form.AddField("hash", ComputeHash(userId + score + "HASH_SALT_PLACEHOLDER"));

        WWW w = new WWW(reportScoreUrl, form);

        yield return w;
        if (onComplete != null) {
            if (string.IsNullOrEmpty(w.error)) {
                onComplete(true);
            }
            else {
                onComplete(false);
            }
        }
    }
    #endregion
    /// <summary>
    /// Turns a score JSON response into ranked Score records.
    /// </summary>
    private static Score[] ParseScores(string facebookResult) {
        var scores = new List<Score>();
        var decodedResult = JsonReader.Deserialize<Hashtable>(facebookResult);
        var data = (Dictionary<string, object>[])decodedResult["data"];

        foreach (var entry in data) {
            var score = new Score();
            score.score = (int)entry.GetValueForKey("score");
            var userJObject = (Dictionary<string, object>)entry.GetValueForKey("user");
            score.user = new User();
            var nameAndSurname = (string)userJObject.GetValueForKey("name");
            // Splits the display name at its first space, e.g. "Ann Lee Smith" gives name "Ann"
            // and surname "Lee Smith".
            var spaceIndex = nameAndSurname.IndexOf(" ");
            score.user.name = nameAndSurname.Substring(0, spaceIndex);
            score.user.surname = nameAndSurname.Substring(spaceIndex + 1);
            score.user.id = (string)userJObject.GetValueForKey("id");
            scores.Add(score);
        }
        // Order comes from Score's own comparison; ranks are then numbered from 1 in that order.
        scores.Sort();
        for (int i = 0; i < scores.Count; i++) {
            scores[i].rank = i + 1;
        }

        return scores.ToArray();
    }

    public void StartMonitoring(float interval) {
        // A second start while the flag is set only warns, and the interval stays unchanged.
        if (IsMonitoring) {
            AVDebug.LogWarning("Already monitoring");
            return;
        }
        IsMonitoring = false;

        AVDebug.Log("Activating monitoring for requests: interval of " + interval);
        // Set before raising the flag so the new loop's first wait already uses it.
        _monitoringTime = interval;
        // The false-to-true change here is what makes the setter start the poll coroutine.
        IsMonitoring = true;
    }

    public void StopMonitoring() {
        AVDebug.Log("Stopping monitoring for requests");
        IsMonitoring = false;
    }

    /// <summary>
    /// Turns the flag on or off without changing the interval.
    /// </summary>
    public void SetRequestMonitor(bool isMonitoring) {
        IsMonitoring = isMonitoring;
    }

    public void SendUserToUserRequest(string title, string message, string data, Action<bool, RequestInfo> onComplete) {
        // Without a valid session the callback fails at once and no dialog opens.
        if (!FacebookAndroid.isSessionValid()) {
            onComplete(false, null);
            return;
        }
        var options = new Dictionary<string, string> { { "message", message }, { "title", title }, { "data", data } };
        // Callback is stored and both handlers subscribed before the dialog opens, so either
        // result finds them in place.
        _closeDialog = onComplete;
        FacebookManager.dialogCompletedWithUrlEvent += HandleFacebookManagerdialogCompletedWithUrlEvent;
        FacebookManager.dialogFailedEvent += HandleFacebookManagerdialogFailedEvent;
        FacebookAndroid.showDialog("apprequests", options);
    }

    public void SendUserToUserRequest(string userId, string title, string message, string data, Action<bool, RequestInfo> onComplete) {
        if (!FacebookAndroid.isSessionValid()) {
            onComplete(false, null);
            return;
        }
        // Same as the overload above but adds "to", so the dialog targets one user.
        var options = new Dictionary<string, string> { { "message", message }, { "title", title }, { "data", data }, { "to", userId } };

        _closeDialog = onComplete;

        FacebookManager.dialogCompletedWithUrlEvent += HandleFacebookManagerdialogCompletedWithUrlEvent;
        FacebookManager.dialogFailedEvent += HandleFacebookManagerdialogFailedEvent;
        FacebookAndroid.showDialog("apprequests", options);
    }

    void HandleFacebookManagerdialogCompletedWithUrlEvent(string obj) {
        // Both handlers are removed first, so one dialog gives exactly one callback whichever
        // event fires.
        FacebookManager.dialogCompletedWithUrlEvent -= HandleFacebookManagerdialogCompletedWithUrlEvent;
        FacebookManager.dialogFailedEvent -= HandleFacebookManagerdialogFailedEvent;
        var parameters = WebUtils.ParseParametersFromQueryString(obj);
        // An empty query string means the dialog was closed without sending.
        if (parameters.Count == 0) {
            AVDebug.Log("Parameters from dialog where zero. If user pressed Cancel on the dialog, this is normal. Returned string was " + obj);
            _closeDialog(false, null);
            return;
        }
        // One slot per key except "request", e.g. request=5&to[0]=a&to[1]=b gives Count 3 and two
        // recipient IDs.
        var recipientIds = new string[parameters.Count - 1];
        string requestID = null;
        int i = 0;
        foreach (var key in parameters.Keys) {
            if (key == "request") requestID = parameters.GetValueForKey("request");
            else {
                // Every key other than "request" is taken as a recipient, in the dictionary's key
                // order.
                recipientIds[i++] = parameters[key];
            }
        }
        AVDebug.Assert(requestID != null, "Request parameter was not found in facebook dialog complete query string");

        var fbRequest = new RequestInfo { recipientIDs = recipientIds, requestID = requestID };

        if (_closeDialog != null) _closeDialog(true, fbRequest);
    }

    /// <summary>
    /// Any dialog failure reports false with no request info.
    /// </summary>
    void HandleFacebookManagerdialogFailedEvent(P31Error error) {
        FacebookManager.dialogCompletedWithUrlEvent -= HandleFacebookManagerdialogCompletedWithUrlEvent;
        FacebookManager.dialogFailedEvent -= HandleFacebookManagerdialogFailedEvent;
        if (_closeDialog != null) _closeDialog(false, null);
    }

    public void GetRequests(Action<bool, RequestInfo[]> completionHandler) {
        // Without a valid session the handler is called immediately, before any network call.
        if (!FacebookAndroid.isSessionValid()) {
            completionHandler(false, null);
            return;
        }
        Prime31.Facebook.instance.graphRequest(string.Format("{0}/apprequests?access_token={1}", userID, Prime31.Facebook.instance.accessToken),
                                       HTTPVerb.GET, (error, obj) => {
                if (error != null || obj == null) {
                    AVDebug.LogError("Facebook Graph request error " + error);
                    completionHandler(false, null);
                    return;
                }
                var requestInfos = new List<RequestInfo>();
                var results = (Dictionary<string, object>)obj;
                // Each entry of "data" becomes one RequestInfo; the fields below are filled only
                // when their keys are present.
                var dataArray = (List<object>)results.GetValueForKey("data");
                foreach (var d in dataArray) {
                    var dict = (Dictionary<string, object>)d;
                    var r = new RequestInfo();
                    r.requestID = (string)dict.GetValueForKey("id");
                    if (dict.ContainsKey("from")) {
                        var from = (Dictionary<string, object>)dict.GetValueForKey("from");
                        r.senderID = from.GetValueForKey("id").ToString();
                        r.senderName = from.GetValueForKey("name").ToString();
                    }
                    if (dict.ContainsKey("to")) {
                        var to = (Dictionary<string, object>)dict.GetValueForKey("to");
                        // "to" is read as a single object, so each request gets a one-entry
                        // recipient array.
                        r.recipientNames = new[] { to.GetValueForKey("name").ToString() };
                        r.recipientIDs = new[] { to.GetValueForKey("id").ToString() };
                    }
                    if (dict.ContainsKey("message")) {
                        r.message = (string)dict.GetValueForKey("message");
                    }
                    if (dict.ContainsKey("data")) {
                        r.data = (string)dict.GetValueForKey("data");
                    }
                    if (dict.ContainsKey("created_time")) {
                        r.createdTime = (string)dict.GetValueForKey("created_time");
                    }

                    requestInfos.Add(r);
                }
                if (completionHandler != null)
                    completionHandler(true, requestInfos.ToArray());
            });
    }

    /// <summary>
    /// Deletes the request.
    /// </summary>
    /// <param name="requestInfo">The FaceBookRequest to delete.</param>
    /// <param name="completeHandler">Complete handler. First parameter is true if deletion was successful else false.</param>
    public void DeleteRequest(RequestInfo requestInfo, Action<bool> completeHandler) {
        DeleteRequest(requestInfo.requestID, completeHandler);
    }



    /// <summary>
    /// Deletes the request.
    /// </summary>
    /// <param name="requestID">Request ID to delete.</param>
    /// <param name="completeHandler">Complete handler. First parameter is true if deletion was successful else false.</param>
    public void DeleteRequest(string requestID, Action<bool> completeHandler) {
        if (!FacebookAndroid.isSessionValid()) {
            completeHandler(false);
            return;
        }
        // The delete is sent as a POST with method=delete in the query, under the request's own ID
        // path.
        Prime31.Facebook.instance.graphRequest(string.Format("{0}?access_token={1}&method=delete", requestID, Prime31.Facebook.instance.accessToken), HTTPVerb.POST, (error, obj) => {
            if (error != null || obj == null) {
                if (completeHandler != null)
                    completeHandler(false);
                return;
            }
            if (completeHandler != null)
                completeHandler(true);
        });
    }

    /// <summary>
    /// Fire-and-forget: no callback, and an invalid session or a failed fetch simply ends the call.
    /// </summary>
    public void DeleteAllRequests() {
        if (!FacebookAndroid.isSessionValid()) {
            return;
        }
        GetRequests((isSuccessful, requestInfos) => {
            if (!isSuccessful)
                return;


            var batchRequests = new List<FacebookBatchRequest>();
            foreach (var requestInfo in requestInfos) {
                // Each delete is addressed by request ID alone, and all go in one batch.
                string url = string.Format("{0}?access_token={1}", requestInfo.requestID, Prime31.Facebook.instance.accessToken);
                batchRequests.Add(new FacebookBatchRequest(url, "delete"));
            }

            Prime31.Facebook.instance.graphRequestBatch(batchRequests, DeletedAllRequests);
        });
    }

    /// <summary>
    /// Only the batch error is logged; the result is not examined.
    /// </summary>
    private void DeletedAllRequests(string error, object result) {
        AVDebug.Log(error);
    }

    private void OnReceivedRequest(RequestInfo[] requests) {
        if (ReceivedRequest != null)
            ReceivedRequest(requests);
    }

    private IEnumerator MonitorIncomingRequests() {
        // The loop ends when the flag drops or the session becomes invalid; both are checked only
        // between polls.
        while (IsMonitoring && FacebookAndroid.isSessionValid()) {
            // Waiting for the poll to finish before the interval keeps polls from overlapping.
            yield return StartCoroutine(UpdateIncomingRequestsCoroutine());
            yield return new WaitForSeconds(_monitoringTime);
        }
        AVDebug.Log("Stopped monitor");

    }

    private IEnumerator UpdateIncomingRequestsCoroutine() {
        bool gettingRequests = true;
        var receivedRequests = new List<RequestInfo>();
        // The callback may run later; it marks completion whatever the outcome and adds nothing on
        // failure.
        GetRequests((isSuccessful, requests) => {
            if (requests != null)
                receivedRequests.AddRange(requests);
            gettingRequests = false;
        });
        // Checks once per frame until the callback has run.
        while (gettingRequests) {
            yield return null;
        }
        // Raised even when the fetch failed, with an empty array.
        OnReceivedRequest(receivedRequests.ToArray());
    }

    public void UpdateIncomingRequests() {
        // One-off poll outside the monitor loop, with the same event at the end.
        StartCoroutine(UpdateIncomingRequestsCoroutine());
    }

    #region GetOpenGraph
    /// <summary>
    /// Gets a user's like status.
    /// </summary>
    /// <param name="page_id">Page identifier.</param>
    /// <param name="onComplete">On complete.</param>
    public void GetLikeStatus(string page_id, Action<bool> onComplete) {
        // Asks whether the player likes the given page through the target_id filter on their likes
        // edge.
        Prime31.Facebook.instance.graphRequest(string.Format("{0}/likes?target_id={1}&access_token={2}", userID, page_id, Prime31.Facebook.instance.accessToken),
                                       HTTPVerb.GET, (error, obj) => {
                if (error != null || obj == null) {
                    if (onComplete != null) {
                        AVDebug.Log("Get Like Status Error : " + error);
                        onComplete(false);
                    }
                    return;
                }
                var results = (Dictionary<string, object>)obj;
                var data = (List<object>)results.GetValueForKey("data");
                if (onComplete != null) {
                    AVDebug.Log("Get Like Status Success : " + data.Count);
                    // Liked means the response's data list has at least one entry.
                    onComplete(data.Count > 0);
                }
            });
    }

    /// <summary>
    /// Gets the friends playing the game.
    /// </summary>
    /// <param name="onComplete">On complete.</param>
    public void GetFriends(Action<string[]> onComplete) {
        // Returns only the friend IDs from the first response page.
        Prime31.Facebook.instance.graphRequest(string.Format("me/friends?access_token={0}", Prime31.Facebook.instance.accessToken),
                                       HTTPVerb.GET, (error, obj) => {
                if (error != null || obj == null) {
                    if (onComplete != null) {
                        AVDebug.Log("Get friends : " + error);
                        onComplete(null);
                    }
                    return;
                }
                var results = (Dictionary<string, object>)obj;
                var data = (List<object>)results.GetValueForKey("data");
                AVDebug.Log(string.Format("Found {0} entries", data.Count));
                var ids = new List<string>();
                // The ID list is built only when a callback exists to receive it.
                if (onComplete != null) {
                    foreach (var friend in data) {
                        var dict = (Dictionary<string, object>)friend;
                        ids.Add(dict.GetValueForKey("id").ToString());
                    }
                    onComplete(ids.ToArray());
                }

            });
    }

    #endregion



    #region GetProfilePicture

    public void GetFacebookProfilePicture(string userID, ProfilePicSettings picSettings, Action<bool, Texture2D> onComplete) {
        // The parameter userID hides the field of the same name; the enum name goes into the query
        // as is, e.g. large gives "type=large".
        ImageManager.GetImage("http://graph.facebook.com/" + userID + "/picture?type=" + picSettings, userID, onComplete);
    }
    #endregion
    #region Helpers
    /// <summary>
    /// Hex-encoded SHA-1 of the UTF-8 text, sent beside posted fields.
    /// </summary>
    private string ComputeHash(string message) {
        var encoder = new System.Text.UTF8Encoding();
        var messageBytes = encoder.GetBytes(message);
        var hasher = new System.Security.Cryptography.SHA1CryptoServiceProvider();
        var hash = hasher.ComputeHash(messageBytes);
        hasher.Dispose();

        var hString = string.Empty;
        for (var i = 0; i < hash.Length; i++) {
            // Each byte becomes two lowercase hex digits, e.g. 10 gives "a" then "0a".
            hString += Convert.ToString(hash[i], 16).PadLeft(2, '0');
        }
        // SHA-1 yields 20 bytes, so the string is already 40 characters and the pad to 32 leaves
        // it unchanged.
        return hString.PadLeft(32, '0');
    }
    #endregion
    #endregion
}
