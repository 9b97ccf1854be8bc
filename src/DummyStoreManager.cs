/// <summary>
/// An example of a store which uses the generic base class for managing the shop/inventory
/// </summary>
public class DummyStoreManager : GenericStoreManager<DummyProduct>
{
	// This method is called by the base GenericStoreManager class to get the Android key in the IAP.init call
	// This is required for Android and Amazon stores
	public override string GetAndroidKey()
	{
		// An empty key is what GenericStoreManager.Start passes to IAP.init.
		return string.Empty;
	}
}
