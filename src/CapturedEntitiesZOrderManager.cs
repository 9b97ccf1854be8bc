/*
 * On each hit, the hit object is moved under the left anchor and the projectile under the right
 * one, keeping their local position values, and their hierarchies are told that the parent
 * changed.
 */
using UnityEngine;

public class CapturedEntitiesZOrderManager : MonoBehaviour
{
    #region Serialize fields
    public Transform capturedEntitiesAnchorLeft;
    public Transform capturedEntitiesAnchorRight;
    #endregion

    #region Mono Lifecycle
    private void OnEnable()
    {
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnHitSomething, NotificationType.HitSomething);
    }

    private void OnDisable()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnHitSomething, NotificationType.HitSomething);
    }
    #endregion
    #region Notifications
    private void OnHitSomething(Notification note)
    {
        var data = (HitEvent)note.data;

        ChangeParent(data.hitObject.transform, capturedEntitiesAnchorLeft);
        // A projectile carrying a GiantCondom component keeps its current parent; only the hit
        // object is moved.
        if (data.projectile.GetComponent<GiantCondom>() == null)
        {
            ChangeParent(data.projectile.transform, capturedEntitiesAnchorRight);
        }
    }

    private void ChangeParent(Transform t, Transform anchor)
    {
        // The local position is saved and written back after reparenting, so the object keeps the
        // same offset numbers relative to its new anchor rather than its world position.
        Vector3 pos = t.localPosition;
        t.parent = anchor;
        t.localPosition = pos;
        // DontRequireReceiver raises no error when nothing in the hierarchy has a ParentHasChanged
        // method.
        t.BroadcastMessage("ParentHasChanged", SendMessageOptions.DontRequireReceiver);
    }
    #endregion
}
