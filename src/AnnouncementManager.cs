/*
 * Shows text announcements posted through the notification center: each Announcement notification
 * spawns a TextAnnouncement from a pool of announcementPrefab, parents it under the anchor and
 * sets its text. The listener is added in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class AnnouncementManager : MonoBehaviour
{
    public Transform announcementsAnchor;
    public PoolObject announcementPrefab;

    private Pool _announcementsPool;

    private void Awake()
    {
        _announcementsPool = Pool.Create(announcementPrefab, 5);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnAnnouncement, NotificationType.Announcement);
    }

    private void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnAnnouncement, NotificationType.Announcement);
    }

    private void OnAnnouncement(Notification note)
    {
        // A payload that is not a string throws InvalidCastException; a null payload passes
        // through as null text.
        string message = (string)note.data;
        _announcementsPool = Pool.Create(announcementPrefab, 5);

        TextAnnouncement announcement = _announcementsPool.Spawn().GetComponent<TextAnnouncement>();
        Transform announcementTransform = announcement.transform;
        announcementTransform.parent = announcementsAnchor;
        announcement.SetText(message);
        // Assigning a parent keeps the world position, so the local position is zeroed afterwards
        // to place the announcement exactly on the anchor.
        announcementTransform.localPosition = Vector3.zero;
    }
}
