using UnityEngine;

/// <summary>
/// Example class that provides a simple GUI for performing store and inventory actions with our DummyStoreManager
/// and DummyInventoryManager
/// </summary>
public class DummyStoreUI : MonoBehaviour
{
	void Start()
	{
		DebugViewManager.OnDebugView += OnDebugView;
	}
	
	
	void OnDestroy()
	{
		DebugViewManager.OnDebugView -= OnDebugView;
	}
	
	
	private void OnDebugView()
	{
		// No buttons are shown until a product list has arrived.
		if( GenericStoreManager<DummyProduct>.Instance.HasReceivedProducts )
		{
			foreach( var productId in GenericStoreManager<DummyProduct>.Instance.ProductIds )
				ShowPurchaseButtonFor( productId );
		}
	}
	
	
	private void ShowPurchaseButtonFor( DummyProduct productId )
	{
		// get the product - this will return the assigned playstore product (Title and Price)
		var product = GenericStoreManager<DummyProduct>.Instance.GetProduct( productId );
		
		// display a "Buy" button and hook it up to the Purchase method of the StoreManager
		if( GUILayout.Button( "Buy " + product.title + " " + product.price ) )
			GenericStoreManager<DummyProduct>.Instance.Purchase( productId );
	}
	
	
	private void ShowEquipButtonFor( DummyInventoryItem item )
	{
		// get the item count from the DummyInventoryManager
		int count = DummyInventoryManager.Instance.GetItemCount( item );
		
		// Items with a count of zero get no button. An example label is "Equip Sword (3)".
		if( count > 0 )
		{
			// display an "Equip"/"Unequip" button and hook it up to the ToggleEquip method of the InventoryManager
			if( GUILayout.Button( ( DummyInventoryManager.Instance.HasEquipped( item ) ? "Unequip " : "Equip " ) + item + " (" + count + ")" ) )
				DummyInventoryManager.Instance.ToggleEquip( item );
		}
	}
} // end DummyStoreUI
