using UnityEngine;
using System.Collections;

public class VersionChecker : MonoBehaviour
{
    public const string BUNDLE_VERSION_NUMBER_FROM_PLAYER_SETTINGS = "1.0";
    #region Cache
    private const string CACHED_VERSION_KEY = "cachedVersion";
    #endregion

    /// <summary>
    /// -1 marks the value as not yet parsed, so the parse runs once and its result is reused,
    /// including the fallback of 1.
    /// </summary>
    private static float _localVersion = -1;
    public static float LocalVersion
    {
        get
        {
            if(_localVersion == -1)
            {
                if (!float.TryParse(BUNDLE_VERSION_NUMBER_FROM_PLAYER_SETTINGS, out _localVersion))
                {
                    _localVersion = 1;
                    AVDebug.LogError("Error parsing BUNDLE_VERSION_NUMBER_FROM_PLAYER_SETTINGS, must be a float: " + BUNDLE_VERSION_NUMBER_FROM_PLAYER_SETTINGS);
                }
            }

            return _localVersion;
        }
    }

    public void Check(string language)
    {
        StartCoroutine(CheckCoroutine(language));
    }

    private IEnumerator CheckCoroutine(string language)
    {
        string url = "https://versions.example/iCTS/";
        string platform = "Testing";

        // The query carries platform, local client version and language; the server reply is the
        // three-line text ParseVersionUpdate expects.
        WWW www = new WWW(url + "version.php?platform="+platform+"&client=" + LocalVersion + "&language=" + language);

        yield return www;

        if(www.error == null)
        {
            // Only a successful reply overwrites the cache, so a failed request never replaces the
            // last good answer.
            PlayerPrefs.SetString(CACHED_VERSION_KEY, www.text);
            PlayerPrefs.Save();
            ParseVersionUpdate(www.text);
        }
        else
        {
            AVDebug.LogWarning("Error while retrieving game version from server (using cached version) : " + www.error);
            // With no network and no cached answer the check ends silently and no notification is
            // posted.
            if (PlayerPrefs.HasKey(CACHED_VERSION_KEY))
            {
                ParseVersionUpdate(PlayerPrefs.GetString(CACHED_VERSION_KEY));
            }
        }
    }

    /// <summary>
    /// Text needs to match following
    /// float (server version, if it is not newer than the local version no notification is sent)\nForceUpdate option (if the line is ForceUpdate the update is forced)\nChange log (the what's new text sent with the notification)\n
    /// </summary>
    /// <param name="s"></param>
    private void ParseVersionUpdate(string s)
    {
        string[] lines = s.Split('\n');

        VersionInfo versionInfo = new VersionInfo();

        // On a parse failure version stays 0, so any local version of 0 or more counts as up to
        // date and nothing is posted.
        if (!float.TryParse(lines[0], out versionInfo.version))
        {
            AVDebug.LogError("Error parsing remote version, must be a float : " + lines[0]);
        }

        // Equal versions count as up to date, e.g. local 1.0 against server 1.0 posts nothing.
        if (LocalVersion >= versionInfo.version)
        {
            // We are up to date, don't worry about whats new
            return;
        }

        // Lines 1 and 2 are read only for a newer server version; a reply with fewer than three
        // lines then throws here or on the next line.
        versionInfo.forceUpdate = lines[1] == "ForceUpdate";

        versionInfo.whatsNew = lines[2];

        GenericNotificationCenter<CoreNotificationType, CoreNotification>.Post(CoreNotificationType.ClientUpdateAvailable, versionInfo);
    }
}
