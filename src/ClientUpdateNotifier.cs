using UnityEngine;

/// <summary>
/// Starts the version check when the game starts, and tells the player, in the common info
/// dialog, when the server has a newer version of the game.
/// </summary>
public class ClientUpdateNotifier : MonoBehaviour
{
    public VersionChecker versionChecker;
    public CommonInfoDialog commonInfoDialog;

    void Start()
    {
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.AddListener(OnClientUpdateAvailable, CoreNotificationType.ClientUpdateAvailable);
        versionChecker.Check(Localization.instance.currentLanguage);
    }

    void OnDestroy()
    {
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.RemoveListener(OnClientUpdateAvailable, CoreNotificationType.ClientUpdateAvailable);
    }

    void OnClientUpdateAvailable(CoreNotification note)
    {
        VersionInfo versionInfo = (VersionInfo)note.data;
        commonInfoDialog.SetTitleAndText("clientUpdate.title", versionInfo.forceUpdate ? "clientUpdate.forced.text" : "clientUpdate.text",
            UIWidget.Pivot.Center, new object[] { versionInfo.version, versionInfo.whatsNew });
        commonInfoDialog.Show();
    }
}
