using UnityEngine;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;


/// <summary>
/// P31 Joystick builds and manages the inventory system. This generic class requires 2 enums to be setup:
/// P is the enum type for the Store products
/// I is the enum type for the Inventory items
/// ITEMS MUST BE SETUP LIKE SO IN THE STORE:
/// Each Store P value must be named after an I value followed by an _ and the quantity: ShortItem_5
/// </summary>
public class GenericInventoryManager<P,I> : MonoBehaviour where P : struct,IConvertible,IComparable,IFormattable
                                                            where I : struct,IConvertible,IComparable,IFormattable
{
	// This prefix is added to the secure storage key of every inventory item
    public const string IAP_KEY_PREFIX = "IAP_";

	#region static properties

	private static GenericInventoryManager<P,I> _instance;
	public static GenericInventoryManager<P,I> Instance
	{
        get
        {
            if( _instance == null )
            {
                // Lazily picks up a scene instance, which can be before Awake runs. If none exists
                // it logs and returns null.
                _instance = FindObjectOfType( typeof( GenericInventoryManager<P,I> ) ) as GenericInventoryManager<P,I>;
                if( _instance == null )
                {
                    Debug.LogError( string.Format( "No gameObject with {0} component exists. Make sure to create a gameObject with {0} component", new StackFrame().GetMethod().DeclaringType ) );
                }
            }
			
			return _instance;
        }
    }
    
    #endregion
	
	
	// as the Generic fields will change this is property will not be static
	private Dictionary<I,SecureIntValue> _itemToItemCount = new Dictionary<I, SecureIntValue>();
	private List<I> _itemsToEquip = new List<I>();
	
	
	#region MonoBehaviour
	
	/// <summary>
	/// A duplicate is destroyed before Init, so only the surviving instance builds counts.
	/// DontDestroyOnLoad keeps it across scenes.
	/// </summary>
	private void Awake()
	{
		// First, check if there is already an instance of this class
        if( _instance != null && _instance != this )
        {
            Debug.LogWarning( GetType().Name + " Instance already exists on another gameObject. Destroying this gameObject " + gameObject.name );
            Destroy( gameObject );
            return;
        }
		else
		{
			_instance = this;
		}
		
		DontDestroyOnLoad( gameObject );
		
		Init();
	}
	
	#endregion
	
	
	private void Init()
	{
		// get array of values from the I enum
		Array values = Enum.GetValues( typeof( I ) );
		foreach( I value in values )
		{
			// initialize all secure inventory values possible based on the enum
			_itemToItemCount[value] = new SecureIntValue( IAP_KEY_PREFIX + value, ( value.ToInt32( null ) * 43 ), 1029, 0 );
		}
	}


	#region Notifications

	void OnEnable()
	{
		// Purchases are counted only while this component is enabled.
		GenericNotificationCenter<CoreNotificationType,CoreNotification>.AddListener( OnPurchaseSuccessful, CoreNotificationType.PurchaseSuccessful );
	}
	
	
	void OnDisable()
	{
		GenericNotificationCenter<CoreNotificationType,CoreNotification>.RemoveListener( OnPurchaseSuccessful, CoreNotificationType.PurchaseSuccessful );
	}
	
	
	void OnPurchaseSuccessful( CoreNotification note )
	{
		// note.data must be a boxed P, as posted by GenericStoreManager.Purchase, or the cast
		// throws.
		P productId = (P)note.data;
		
		// try and parse the productId to ensure this is valid for the inventory - if it is it will start with the same string as one of the I values
		bool validInventoryItem = false;
		Array values = Enum.GetValues( typeof( I ) );
		foreach( I value in values )
		{
			// This is a prefix test only. Resolution below compares the exact text before the
			// first '_', so item "Short" also passes for "ShortItem_5".
			if( productId.ToString().StartsWith( value.ToString() ) )
			{
				validInventoryItem = true;
				break;
			}
		}
		
		if( validInventoryItem )
		{
			// get the item based on the productId
			I item = GetItemFromProductId( productId );
			
			int quantity = GetQuantityFromProductId( productId );
			AVDebug.Log( "Inventory updated " + item + " with " + quantity );
			_itemToItemCount[item].Value += quantity;
			
			GenericNotificationCenter<CoreNotificationType,CoreNotification>.Post( CoreNotificationType.InventoryUpdated, item );
		}
	}
	
	#endregion
	
	
	private I GetItemFromProductId( P productId )
	{
		// string off the _quantity to get the item
		string stringId = productId.ToString();
		// Cuts at the first '_', so item names must not contain one. An id with no '_' makes
		// Substring throw.
		string prefix = stringId.Substring( 0, stringId.IndexOf( '_' ) );
		
		// shouldnt ever be an exception. if it is something is severely wrong
		Array values = Enum.GetValues( typeof( I ) );
		foreach( I value in values )
		{
			if( prefix == value.ToString() )
				return value;
		}
		
		// When no name matches, the enum's zero value is returned.
		return default(I);
	}
	
	
	// productIds will be in the format ItemName_5
	private int GetQuantityFromProductId( P productId )
	{
		// string off the item to get the _quantity
		string stringId = productId.ToString();
		int index = stringId.IndexOf( '_' );
		string lastBit = stringId.Substring( index + 1 );
		// "ShortItem_5" gives 5. Text that is not a number after the first '_', e.g. "A_B_5",
		// makes int.Parse throw.
		return int.Parse( lastBit );
	}
	
	
	/// <summary>
	/// gets the quantity for the passed in item
	/// </summary>
	public int GetItemCount( I item )
	{
		AVDebug.Assert( _itemToItemCount.ContainsKey( item ), "We do not track this product in the inventory: " + item );
		return _itemToItemCount[item].Value;
	}
	
	
	public void ResetEquipped()
	{
		// Only the equip selections are cleared. Counts are untouched.
		_itemsToEquip.Clear();
	}
	
	
	/// <summary>
	/// toggles whether or not the passed in item should be equipped.
	/// </summary>
	public void ToggleEquip( I item )
	{
		AVDebug.Assert( _itemToItemCount.ContainsKey( item ), "We do not support equipping this product in the inventory: " + item );
		
		// Toggling keeps each item in the list at most once.
		if( HasEquipped( item ) )
			_itemsToEquip.Remove( item );
		else
			_itemsToEquip.Add( item );
	}
	
	
	/// <summary>
	/// gets whether or not the passed in item is currently set to be equipped
	/// </summary>
	public bool HasEquipped( I item )
	{
		return _itemsToEquip.Contains( item );
	}
	
	
	/// <summary>
	/// increments the quantity of the passed in item
	/// </summary>
	public void Increment( I item )
	{
		_itemToItemCount[item].Value++;
	}
	
	
	/// <summary>
	/// unequips the passed in item, reduces its quantity and posts a
	/// ConsumedEquippedItem notification with the item as the parameter
	/// </summary>
	public void Consume( I item )
	{
		// The item is unequipped before the count checks and the decrement.
		if( HasEquipped( item ) )
			_itemsToEquip.Remove( item );

		AVDebug.Assert( _itemToItemCount.ContainsKey( item ), "We do not track this product in the inventory: " + item );
		AVDebug.Assert( _itemToItemCount[item].Value > 0, "Programmer should always check if there is available. Tried to consume when count was 0 for product: " + item );
		
		_itemToItemCount[item].Value--;
		GenericNotificationCenter<CoreNotificationType,CoreNotification>.Post( CoreNotificationType.ConsumedEquippedItem, item );
	}
	
	
	#region private methods
	
	private void Log( string log )
	{
		AVDebug.Log( "[InventoryManager] " + log );
	}
	
	#endregion
}
