using UnityEngine;

/// <summary>
/// Attach to a screen to auto-hide it upon purchase success notification
/// </summary>
[RequireComponent(typeof(ScreenBase))]
public class CloseOnPurchaseSuccessful : MonoBehaviour
{
    /// <summary>
    /// Listens only while enabled, so a hidden screen does not react to purchases.
    /// </summary>
    void OnEnable()
    {
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.AddListener(OnPurchaseSuccessful, CoreNotificationType.PurchaseSuccessful);
    }

    void OnDisable()
    {
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.RemoveListener(OnPurchaseSuccessful, CoreNotificationType.PurchaseSuccessful);
    }

    void OnPurchaseSuccessful(CoreNotification note)
    {
        // Needs the ScreenBase required by the attribute on this class.
        GetComponent<ScreenBase>().Hide();
    }
}
