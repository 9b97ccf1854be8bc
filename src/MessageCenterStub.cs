/*
 * Immediate-mode debug screen for driving the social, lives, score and message center services by
 * hand. OnGUI draws one of two screens chosen by _screenState: the start screen offers login,
 * profile picture, life and challenge requests, and score posting and loading; the message center
 * screen lists received life gifts, life demands and challenges with Accept buttons. Received
 * requests arrive through a MessageCenter listener held only while the component is enabled, and
 * _enabled greys the message center controls while an accept is in flight.
 */
#define UNITY_EDITOR 
#define DEBUG

using System;
using UnityEngine;

public class MessageCenterStub : MonoBehaviour
{
    /// <summary>
    /// Leaderboard name used both when posting a score and when loading database scores.
    /// </summary>
    public String _leaderboardName = "Endless Mode Leaderboard";
    /// <summary>
    /// Set false when an Accept starts and back to true in its callback; assigned to GUI.enabled,
    /// it greys the message center screen while a request is pending.
    /// </summary>
    bool _enabled = true;

    /// <summary>
    /// GUIText objects made for the last loaded challenge results; they are destroyed before each
    /// new load so results do not pile up.
    /// </summary>
    GUIText[] _guiTexts;

    ScreenState _screenState;
    enum ScreenState
    {
        StartScreen,
        MessageCenterScreen
    }

    /// <summary>
    /// Stays null until the first requests callback; until then the message center screen lists
    /// no requests.
    /// </summary>
    ReceivedRequestsArgs _requests;

    /// <summary>
    /// Profile picture from the last successful fetch, drawn at its own size at x 300 on the start
    /// screen.
    /// </summary>
    Texture2D image;

    /// <summary>
    /// OnGUI can run several times a frame, so each screen method redraws its controls and checks
    /// its clicks on every call.
    /// </summary>
    void OnGUI()
    {
        switch (_screenState)
        {
            case ScreenState.StartScreen:
                StartScreen();
                break;
            case ScreenState.MessageCenterScreen:
                MessageCenterScreen();
                break;
        }
    }

    /// <summary>
    /// Listening follows the enabled state, so requests received while disabled never reach
    /// _requests.
    /// </summary>
    void OnEnable()
    {
        MessageCenter.AddReceivedRequestsListener(OnReceivedRequests);
    }

    void OnDisable()
    {
        MessageCenter.RemoveReceivedRequestsListener(OnReceivedRequests);
    }

    void OnReceivedRequests(ReceivedRequestsArgs requests)
    {
        _requests = requests;
    }

    void StartScreen()
    {
        if (image != null)
        {
            GUI.DrawTexture(new Rect(300, 0, image.width, image.height), image);
        }

        if (GUILayout.Button("Login", GUILayout.Width(200), GUILayout.Height(60)))
        {
            // The login callback ignores its success flag and starts monitoring with an argument
            // of 3 either way.
            SocialManager.Instance.Login(
                (isSuccessful, errorReason) => { SocialManager.Instance.StartMonitoring(3); });
        }

        if (GUILayout.Button("Login with Permissions", GUILayout.Width(200), GUILayout.Height(60)))
        {
            SocialManager.Instance.GetPublishPermissions();
        }

        if (GUILayout.Button("Logout", GUILayout.Width(200), GUILayout.Height(60)))
        {
            SocialManager.Instance.Logout();
        }

        // The remaining start screen buttons appear only while the social session is valid.
        if (SocialManager.Instance.isSessionValid)
        {
            if (GUILayout.Button("Get Profile Pic", GUILayout.Width(200), GUILayout.Height(60)))
            {
                SocialManager.Instance.GetFacebookProfilePicture(
                    SocialManager.Instance.userID,
                    SocialManager.ProfilePicSettings.normal,
                    (isSuccessful, textureObject) =>
                        {
                            if (isSuccessful)
                            {
                                image = textureObject;
                            }
                        });
            }

            GUILayout.Space(20);

            if (GUILayout.Button("Consume Life", GUILayout.Width(200), GUILayout.Height(60)))
            {
                LivesManager.Instance.ConsumeLife();
            }

            if (GUILayout.Button("Send Life", GUILayout.Width(200), GUILayout.Height(60)))
            {
                // Logs every recipient id the request was sent to.
                SocialManager.Instance.SendUserToUserRequest("Life Gift", "Here's a life", "type=life", (isSuccessful, requests) =>
                    {
                        foreach (string requestID in requests.recipientIDs)
                        {
                            AVDebug.Log("Sent life " + requestID);
                        }
                    });
            }

            if (GUILayout.Button("Send Life Demand", GUILayout.Width(200), GUILayout.Height(60)))
            {
                SocialManager.Instance.SendUserToUserRequest("Life Request", "Gimme a life", "type=lifeDemand", (isSuccessful, requests) =>
                    {
                        foreach (string requestID in requests.recipientIDs)
                        {
                            AVDebug.Log("Sent life demand " + requestID);
                        }
                    });
            }

            if (GUILayout.Button("Send Challenge", GUILayout.Width(200), GUILayout.Height(60)))
            {
                // Sends a challenge with a random score from 100 to 5499, since the int overload
                // of Random.Range excludes its upper bound.
                MessageCenter.Instance.SendChallenge(0, UnityEngine.Random.Range(100, 5500), "<GameData>", "Challenge", "Challenge request", (request) =>
                {
                    AVDebug.Log("Sending challenge " + request);
                });
            }

            // The label shows the current pending request count; clicking switches to the message
            // center screen.
            if (GUILayout.Button("Message Center - " + MessageCenter.Instance.PendingRequests, GUILayout.Width(200), GUILayout.Height(60)))
            {
                _screenState = ScreenState.MessageCenterScreen;
            }

            GUILayout.Space(20);

            if (GUILayout.Button("Post Score", GUILayout.Width(200), GUILayout.Height(60)))
            {
                string userID = SocialManager.Instance.userID;
                // The random score, 100 to 5999, goes to the game database first; only if that
                // report succeeds is it also reported to the social service.
                int score = UnityEngine.Random.Range(100, 6000);

                GameDatabaseManager.Instance.ReportScore(userID, score, _leaderboardName, "<ReplayData>", databaseReported =>
                    {
                        AVDebug.Log(databaseReported ? "Successful" : "Failed");

                        if (databaseReported)
                        {
                            SocialManager.Instance.ReportScore(score, socialReported =>
                                {
                                    AVDebug.Log(socialReported ? "Successful" : "Failed");
                                });
                        }
                    });
            }

            if (GUILayout.Button("Load DB Scores", GUILayout.Width(200), GUILayout.Height(60)))
            {
                string userID = SocialManager.Instance.userID;
                // Loads scores for the leaderboard with the arguments 5, 2 and 2 and logs each one
                // on success.
                GameDatabaseManager.Instance.LoadScores(userID, _leaderboardName, 5, 2, 2, (success, scores) =>
                {
                    if (success)
                    {
                        foreach (Score score in scores)
                        {
                            AVDebug.Log(score);
                        }
                    }
                });
            }

            if (GUILayout.Button("Get Challenge Scores", GUILayout.Width(200), GUILayout.Height(60)))
            {
                string userID = SocialManager.Instance.userID;
                GameDatabaseManager.Instance.LoadChallengeResults(userID, 5, (success, challengeResults) =>
                {
                    if (success)
                    {
                        // Previous result objects are destroyed before new ones are built, so
                        // repeated loads replace the labels instead of stacking them.
                        if (_guiTexts != null)
                        {
                            foreach (GUIText guiText in _guiTexts)
                            {
                                GameObject.Destroy(guiText.gameObject);
                            }
                        }

                        float y = 300;
                        _guiTexts = new GUIText[challengeResults.Length];
                        // Each result needs at least two scores, since entries 0 and 1 form the
                        // text name(score) vs name(score).
                        for (int i = 0; i < challengeResults.Length; i++)
                        {
                            ChallengeResult challengeResult = challengeResults[i];

                            String message = String.Format("{0}({1}) vs {2}({3})",
                                                           challengeResult.scores[0].user.name,
                                                           challengeResult.scores[0].score,
                                                           challengeResult.scores[1].user.name,
                                                           challengeResult.scores[1].score);
                            GameObject obj = new GameObject("Challenge Results");
                            // y drops by 30 before use, so rows sit at 270, 240 and so on pixels,
                            // divided by Screen.height into viewport units; on a 600 pixel screen
                            // the first row is at 0.45, centred by x 0.5.
                            obj.transform.position = new Vector3(0.5f, (y -= 30) / Screen.height, 0);
                            _guiTexts[i] = obj.AddComponent<GUIText>();
                            _guiTexts[i].alignment = TextAlignment.Center;
                            _guiTexts[i].anchor = TextAnchor.MiddleCenter;
                            _guiTexts[i].text = message;
                        }
                    }
                });
            }
        }
    }

    void MessageCenterScreen()
    {
        // Applies to every control drawn after it, Back included, so the whole screen is inactive
        // while an accept waits.
        GUI.enabled = _enabled;

        if (GUILayout.Button("Back", GUILayout.Width(200), GUILayout.Height(60)))
        {
            _screenState = ScreenState.StartScreen;
        }

        // Returning before BeginVertical leaves no layout group open when there is nothing to
        // list.
        if (_requests == null)
        {
            return;
        }

        GUILayout.BeginVertical();
        foreach (RequestInfo request in _requests.lifeRequests)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(String.Format("Received life from {0}", request.senderName));
            if (GUILayout.Button("Accept", GUILayout.Width(200), GUILayout.Height(60)))
            {
                AVDebug.Log("Deleting " + request.requestID);
                _enabled = false;

                // The life is recharged only when the delete succeeds, so a gift is accepted once.
                MessageCenter.Instance.DeleteRequest(request.requestID, isSuccessful =>
                    {
                        _enabled = true;
                        if (isSuccessful)
                        {
                            LivesManager.Instance.RechargeLife();
                        }
                    });

            }

            GUILayout.EndHorizontal();
        }

        foreach (RequestInfo request in _requests.lifeDemandRequests)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(String.Format("Received life demand from {0}", request.senderName));
            if (GUILayout.Button("Accept", GUILayout.Width(200), GUILayout.Height(60)))
            {
                AVDebug.Log("Deleting " + request.requestID);
                _enabled = false;

                // The life is sent to the demand's sender after the delete callback, whether or
                // not the delete succeeded; _enabled returns to true only when that send
                // completes.
                MessageCenter.Instance.DeleteRequest(request.requestID, isDeleteRequestSuccessful =>
                {
                    SocialManager.Instance.SendUserToUserRequest(request.senderID, "New Life", "type=life", (isSuccessful, r)
                        =>
                        {
                            _enabled = true;
                            AVDebug.Log("Sent life to " + request.senderName);
                        });
                });
            }

            GUILayout.EndHorizontal();
        }

        foreach (RequestInfo request in _requests.challengeRequests)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(String.Format("Received challenge from {0}", request.senderName));
            if (GUILayout.Button("Accept", GUILayout.Width(200), GUILayout.Height(60)))
            {
                _enabled = false;
                // Re-enables the screen and then plays the returned challenge; the accept status
                // is only logged.
                MessageCenter.Instance.AcceptChallenge(request, (success, challenge) =>
                    {
                        AVDebug.Log("Challenge accept status: " + success);
                        _enabled = true;
                        PlayChallenge(challenge);
                    });
            }

            GUILayout.EndHorizontal();
        }
        GUILayout.EndVertical();
    }

    /// <summary>
    /// Simulates finishing a challenge by reporting a random score from 100 to 5999 for the current
    /// user and logging the outcome.
    /// </summary>
    void PlayChallenge(Challenge challenge)
    {
        AVDebug.Log("Playing challenge " + challenge.id);
        GameDatabaseManager.Instance.ReportChallengeScore(SocialManager.Instance.userID, challenge.id,
                                                          UnityEngine.Random.Range(100, 6000), success =>
                                                          {
                                                            AVDebug.Log(success ? "Successful" : "Failed");
                                                          });
    }
}
