/*
 * Supplies the Android license key and shows a progress indicator while a purchase runs. The
 * indicator appears on PurchaseInProgress and is hidden on either PurchaseSuccessful or
 * PurchaseFailed, both routed to one handler.
 */
using UnityEngine;

public class StoreManager : GenericStoreManager<StoreProductId>
{
    public ScreenBase progressIndicator;

    public override string GetAndroidKey()
    {
        return "YOUR_GOOGLE_PLAY_LICENSE_KEY";
    }

    /// <summary>
    /// base.Start keeps the generic store start-up; the three listeners added after it are each
    /// removed in OnDestroy.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.AddListener(
                OnPurchaseInProgress, CoreNotificationType.PurchaseInProgress);

        GenericNotificationCenter<CoreNotificationType, CoreNotification>.AddListener(
                OnPurchaseFinished, CoreNotificationType.PurchaseSuccessful);

        GenericNotificationCenter<CoreNotificationType, CoreNotification>.AddListener(
                OnPurchaseFinished, CoreNotificationType.PurchaseFailed);
    }

    private void OnDestroy()
    {
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.RemoveListener(
                OnPurchaseInProgress, CoreNotificationType.PurchaseInProgress);

        GenericNotificationCenter<CoreNotificationType, CoreNotification>.RemoveListener(
                OnPurchaseFinished, CoreNotificationType.PurchaseSuccessful);

        GenericNotificationCenter<CoreNotificationType, CoreNotification>.RemoveListener(
                OnPurchaseFinished, CoreNotificationType.PurchaseFailed);
    }

    private void OnPurchaseInProgress(CoreNotification note)
    {
        progressIndicator.Show();
    }

    /// <summary>
    /// Shared by success and failure, so the indicator closes whichever way a purchase ends.
    /// </summary>
    private void OnPurchaseFinished(CoreNotification note)
    {
        progressIndicator.Hide();
    }
}
