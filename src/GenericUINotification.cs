/*
 * Shows any text posted as a generic notification on this object's screen and hides it two seconds
 * later; ScreenBase must be on the same object and a UILabel among its children.
 */
using UnityEngine;

public class GenericUINotification : MonoBehaviour
{
    private ScreenBase screen;
    private UILabel label;

    void Awake()
    {
        label = GetComponentInChildren<UILabel>();
        screen = GetComponent<ScreenBase>();
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnShowGenericNotification, NotificationType.ShowGenericNotification);
    }

    void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnShowGenericNotification, NotificationType.ShowGenericNotification);
    }

    public void OnShowGenericNotification(Notification note)
    {
        // The notification payload must be a string.
        label.text = (string)note.data;
        screen.Show();
        // A hide pending from an earlier message would cut this one short.
        screen.CancelInvoke("Hide");
        screen.Invoke("Hide", 2);
    }
}
