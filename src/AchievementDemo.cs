/*
 * Immediate-mode debug GUI that drives Facebook login and SocialManager's achievement calls. The
 * Login button initialises the Android Facebook plugin, asks for read permissions and subscribes
 * LoggedInHandler to the session-opened event. Once the session opens, the handler asks for
 * publish permissions and unsubscribes itself. The other buttons load achievements, lock them all,
 * or unlock one achievement per key of SocialManager's achievement dictionary, logging what the
 * callbacks return.
 */
using Prime31;
using UnityEngine;

public class AchievementDemo : MonoBehaviour
{
    void OnGUI()
    {
        if (GUILayout.Button("Login ", GUILayout.Width(200), GUILayout.Height(80)))
        {
            string[] permissions = new string[] {
                "user_games_activity",
                "user_friends",
            };
            FacebookAndroid.init(true);
            FacebookAndroid.loginWithReadPermissions(permissions);
            // Subscribed after the login call, once however often the button is pressed; removed
            // again on destroy.
            FacebookManager.sessionOpenedEvent -= LoggedInHandler;
            FacebookManager.sessionOpenedEvent += LoggedInHandler;
        }

        if (GUILayout.Button("Read Achievements ", GUILayout.Width(200), GUILayout.Height(80)))
        {
            // The load callback here does nothing with its result.
            SocialManager.Instance.LoadAchievements(
                delegate(bool isSuccessful, FaceBookUnlockedAchievement[] achievements)
            {
            });
        }

        if (GUILayout.Button("lock all user Achievements ", GUILayout.Width(200), GUILayout.Height(80)))
        {
            SocialManager.Instance.LockAchievements(delegate(string errorString, object obj)
            {
                AVDebug.Log(errorString);
            }
            );
        }
        // One Unlock button is drawn per dictionary key on every GUI pass, so the row follows the
        // dictionary's current contents.
        foreach (string IDAchievement in SocialManager.Instance._achievementDictionary.Keys)
        {
            if (GUILayout.Button("Unlock " + IDAchievement, GUILayout.Width(130), GUILayout.Height(80)))
            {
                SocialManager.Instance.UnlockAchievement(IDAchievement, delegate(bool isSuccessful, string unlockedAchievement)
                {
                    AVDebug.Log("unlocked " + unlockedAchievement);
                });
            }
        }
    }

    void OnDestroy()
    {
        FacebookManager.sessionOpenedEvent -= LoggedInHandler;
    }

    void LoggedInHandler()
    {
        AVDebug.Log("Login Successful");
        string[] publish = new string[]
        {
            "publish_actions",
            "publish_stream"
        };

        // Publish permissions are asked for only after the read session has opened, with the
        // audience limited to the user alone.
        FacebookAndroid.reauthorizeWithPublishPermissions(publish, FacebookSessionDefaultAudience.OnlyMe);

        FacebookManager.sessionOpenedEvent -= LoggedInHandler; // prevent loop
        AVDebug.Log("user Access token " + (string.IsNullOrEmpty(Prime31.Facebook.instance.accessToken) ? "missing" : "received"));
    }
}
