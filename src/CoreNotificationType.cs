/// <summary>
/// Event ids for core app events posted through the generic notification center.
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
