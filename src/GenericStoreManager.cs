using UnityEngine;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;

/// <summary>
/// P31 Joystick builds and manages the store. This generic class requires 1 enum to be setup:
/// P is the enum type for the Store products
/// </summary>
public abstract class GenericStoreManager<P> : MonoBehaviour where P : struct,IConvertible,IComparable,IFormattable	
{
	/// <summary>
	/// Each closed type GenericStoreManager&lt;P&gt; has its own static instance.
	/// </summary>
	private static GenericStoreManager<P> _instance;
	
	
	// The key passed to IAP.init before any purchases are attempted
	public abstract string GetAndroidKey();
	
	
	#region static properties

	public static GenericStoreManager<P> Instance
	{
        get
        {
            if( _instance == null )
            {
                // Lazily picks up a scene instance. If none exists it logs and returns null.
                _instance = FindObjectOfType( typeof( GenericStoreManager<P> ) ) as GenericStoreManager<P>;
                if( _instance == null )
                {
                    Debug.LogError( string.Format( "No gameObject with {0} component exists. Make sure to create a gameObject with {0} component", new StackFrame().GetMethod().DeclaringType ) );
                }
            }
			
			return _instance;
        }
    } 
    
    #endregion
    
    
    #region members
    
    // Dictionary storing all the IAPProducts we have loaded from the PlayStore once they have been received
    private Dictionary<string,IAPProduct> _productIdStringsToProductDictionary = new Dictionary<string, IAPProduct>();	

    private P[] _productIds;
    
    public P[] ProductIds
    {
    	get
    	{
    		return _productIds;
    	}
    }
    
    
    private string[] _productIdsAsStrings;
    
    public string[] ProductIdsAsStrings
    {
    	get
    	{
    		return _productIdsAsStrings;
    	}
    }
    
    
    private bool _hasReceivedProducts;
    
    public bool HasReceivedProducts
    {
    	get
    	{
    		return _hasReceivedProducts;
    	}
    }
    #endregion
	
	
	#region MonoBehaviour
	
	/// <summary>
	/// A duplicate is destroyed before Init. DontDestroyOnLoad keeps the survivor across scenes.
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
	
	
	/// <summary>
	/// Subclasses overriding Start must call base.Start, or billing is never initialised.
	/// </summary>
	protected virtual void Start()
	{
		IAP.init( GetAndroidKey() );

		// Inventory results are subscribed only after billing is supported, so every purchase
		// still held there is consumed by ResetPurchases.
		GoogleIABManager.billingSupportedEvent += () => { AVDebug.Log( "Billing supported" ); QueryForProducts(); GoogleIABManager.queryInventorySucceededEvent += ResetPurchases; };

		DebugViewManager.OnDebugView += OnDebugView;
	}
	
	
	void OnDestroy()
	{
		DebugViewManager.OnDebugView -= OnDebugView;
	}
	
	#endregion
	
	
	/// <summary>
	/// Both arrays share the Enum.GetValues order, so index i names the same product in each.
	/// </summary>
	private void Init()
	{
		// get array of values from the P enum
		Array values = Enum.GetValues( typeof( P ) );
		
		_productIds = new P[values.Length];
		_productIdsAsStrings = new string[values.Length];
		
		int i = 0;
		foreach( var value in values )
		{
			_productIds[i] = (P)value;
			_productIdsAsStrings[i] = value.ToString();
			i++;
		}
	}


	/// <summary>
	/// Starts query for products
	/// </summary>
	private void QueryForProducts()
	{
		Log( "Requesting product data" );
		// The same string list is used for both identifier parameters.
		IAP.requestProductData( _productIdsAsStrings, _productIdsAsStrings, OnReceivedProductList );
		
	}
	
	
	/// <summary>
	/// consumes any purchases still held in the Google inventory.
	/// </summary>
	public void ResetPurchases( List<GooglePurchase> purchases, List<GoogleSkuInfo> skuInfos )
	{
		if( purchases != null && purchases.Count > 0 )
		{
			Log( "Found in Google Inventory : " + purchases.Count );
			foreach( var purchase in purchases )
			{
				Log( "Consuming already purchased " + purchase.productId );
				GoogleIAB.consumeProduct( purchase.productId );
			}
		}
		else
		{
			Log( "Nothing found in Google Inventory" );
		}
	}
	
	
	void OnReceivedProductList( List<IAPProduct> products )
	{
		Log( "OnReceivedProductList callback fired" );
		// A null list waits for the next connectivity change to try again.
		if( products == null )
		{
			Log( "No products received!!!" );
			GenericNotificationCenter<CoreNotificationType,CoreNotification>.AddListener( OnConnectivityChange, CoreNotificationType.ConnectivityChange );
		}
		else
		{
			_hasReceivedProducts = true;
			Log( "Received products: " + products.Count );
			
			foreach( var product in products )
			{
				Log( "Adding to store " + product.description );
				// Keyed by store productId. A later list overwrites matching ids and never removes
				// old ones.
				_productIdStringsToProductDictionary[product.productId] = product;
			}
			
			GenericNotificationCenter<CoreNotificationType,CoreNotification>.Post( CoreNotificationType.ReceivedStoreProducts );
		}
	}


	private void OnConnectivityChange( CoreNotification note )
	{
		if( !_hasReceivedProducts && ConnectivityPollManager.HasInternet )
			QueryForProducts();
		
		// Removes itself after the first change even when no query was made, so a later retry
		// needs another null list.
		GenericNotificationCenter<CoreNotificationType,CoreNotification>.RemoveListener( OnConnectivityChange, CoreNotificationType.ConnectivityChange );
	}
	
	
	/// <summary>
	/// gets the IAPProduct for the passed-in sku. Will be null if for some reason the Play Store is unreachable currently.
	/// </summary>
	public IAPProduct GetProduct( P productId )
	{
		// Looked up by enum name, so P names must equal the store SKUs.
		string key = productId.ToString();
		if( _productIdStringsToProductDictionary.ContainsKey( key ) )
			return _productIdStringsToProductDictionary[key];

		return null;
	}
	
	
	public void Purchase( P productId )
	{
		// ideally, we would have a state system with purchase in progress or not. just notify the store front end that we are buying for now
		GenericNotificationCenter<CoreNotificationType,CoreNotification>.Post( CoreNotificationType.PurchaseInProgress, productId );

		// purchaseConsumableProduct will work for both amazon and google and consume item after successful purchase
		IAP.purchaseConsumableProduct( productId.ToString(), isSuccessful =>
		{
			if( isSuccessful )
			{
				AVDebug.Log( "Purchase successful" );
				// Posts the P value itself, which GenericInventoryManager casts back to P.
				GenericNotificationCenter<CoreNotificationType,CoreNotification>.Post( CoreNotificationType.PurchaseSuccessful, productId );
				Logger.LogFlurryEvent( "Purchase Successful", "sku", productId.ToString() );
			}
			else
			{
				AVDebug.Log( "Purchase failed" );
				GenericNotificationCenter<CoreNotificationType,CoreNotification>.Post( CoreNotificationType.PurchaseFailed, productId );
				Logger.LogFlurryEvent( "Purchase Failed", "sku", productId.ToString() );
			}
		} );
	}
	
	
	#region Private

	private void OnDebugView ()
	{
	}
	
	
	#endregion
	
	
	#region private methods
	
	void Log( string log )
	{
		AVDebug.Log( "[StoreManager] " + log );
	}
	
	#endregion
}
