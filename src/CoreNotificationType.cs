/// <summary>
/// Keys for GenericNotificationCenter broadcasts, such as the purchase result that
/// CloseOnPurchaseSuccessful listens for.
/// </summary>
public enum CoreNotificationType
{
	ResetData,
	ConnectivityChange,
	ClientUpdateAvailable,
	PurchaseInProgress,
	PurchaseSuccessful,
	PurchaseFailed,
	InventoryUpdated,
	ConsumedEquippedItem,
	ReceivedStoreProducts,
	UpdatedRequests,
}

/// <summary>
/// Carries no data, so listeners learn only the notification's type.
/// </summary>
public class CoreNotification
{
    // This class is here if you'd like to add more parameters to notifications
}
