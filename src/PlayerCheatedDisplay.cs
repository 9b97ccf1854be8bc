/*
 * Shows a warning label when a PlayerMayHaveCheated notification arrives. Start hides the label
 * and subscribes, and OnDestroy unsubscribes. The handler shows the label with the selected id
 * from RecordingManager.Instance, which needs a UILabel on the label object.
 */
using UnityEngine;

public class PlayerCheatedDisplay : MonoBehaviour
{
    public GameObject label;

    void Start()
    {
        label.SetActive(false);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnPlayerMayHaveCheated, NotificationType.PlayerMayHaveCheated);
    }

    void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnPlayerMayHaveCheated, NotificationType.PlayerMayHaveCheated);
    }

    private void OnPlayerMayHaveCheated(Notification note)
    {
        label.SetActive(true);
        label.GetComponent<UILabel>().text =  "Player may have cheated\nfbid:"+ RecordingManager.Instance.selectedFacebookId;
    }
}
