using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Debug GUI for skins. It lists a default skin first, then one Skin for each entry in
/// _productIdentifiers that the store list contains.
/// </summary>
public class DummyAssetBundleStoreUI : MonoBehaviour
{
	private const string ANDROID_PUBLIC_KEY = "YOUR_ANDROID_PUBLIC_KEY";
	
	// placeholder for an actual entitlement service
	private List<Skin> _skins = new List<Skin>();
	
	/// <summary>
	/// Passed as both identifier lists to requestProductData. Only products whose id is listed here
	/// become skins.
	/// </summary>
	private string[] _productIdentifiers = new string[] { "skin001", "skin002" };

	
	void Start()
	{
		// Removed again in OnDestroy so the event no longer calls a destroyed component.
		DebugViewManager.OnDebugView += OnDebugView;
		IAP.init( ANDROID_PUBLIC_KEY ); // Android Only

		// Products are requested only once billing reports as supported, not directly after init.
		GoogleIABManager.billingSupportedEvent += () =>
		{
			// IAP Connected; Request Products now
			IAP.requestProductData( _productIdentifiers, _productIdentifiers, OnReceivedProductList );
		};
        
        GoogleIABManager.queryInventorySucceededEvent += ( purchases, skus ) =>
        {
        };
	}
	
	
	void OnDestroy()
	{
		DebugViewManager.OnDebugView -= OnDebugView;
	}
	
	
	/// <summary>
	/// Fallback used when the store returns no list. Its "skin001" is in _productIdentifiers, so it
	/// becomes a purchasable row.
	/// </summary>
	private List<IAPProduct> GetKnownProducts()
	{
		List<IAPProduct> knownProducts = new List<IAPProduct>();
		knownProducts.Add( new IAPProduct( "skin001", "Skin 001", "Free", "First skin", "$" ) );
		return knownProducts;
	}
	
	
	private void OnReceivedProductList( List<IAPProduct> products )
	{
		if( products != null )
		{
			AVDebug.Log( "Received products: " + products.Count );
		}
		else
		{
			AVDebug.Log( "No products received!!!... filling with known skins" );
			// The fallback holds only skin001, so skin002 gets no row until a real list arrives.
			products = GetKnownProducts();
		}

		// a later product list (billing is announced again on each IAP.init, StoreManager's too) replaces the skins
		_skins.Clear();

		// manually add the default skin
		Skin defaultSkin = new Skin( GetDefaultSkinProduct() );
		// Added even for an empty list. "default" counts as owned in Skin, so it starts Applied or
		// AvailableForApplying, never purchasable.
		_skins.Add( defaultSkin );

		// create Skin objects (that manage their own purchase/download FSMs)

		// add our purchaseable skins
		foreach( string id in _productIdentifiers )
		{
			// Skins follow _productIdentifiers order, not store order. Ids the store did not
			// return are skipped, and an id returned twice gives two rows.
			foreach( IAPProduct product in products )
			{
				if( id == product.productId )
				{
					var skin = new Skin( product );
					_skins.Add( skin );
				}
			}
		}
	}
	
	/// <summary>
	/// Runs per debug GUI pass. Applied and Purchasing skins show only their label, with no
	/// control.
	/// </summary>
	private void OnDebugView()
	{
		// for each skin we will show the following:
		// label
		// what you can currently do with this skin (Buy, Apply, nothing)
		// progress bar of downloading process
		foreach( Skin skin in _skins )
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label( skin.product.title + " " + skin.product.price + " (" + skin.State + ") " );
			switch( skin.State )
			{
			case Skin.SkinState.Downloading:
				// Progress runs 0..1 and is truncated, so 0.456 shows as 45.
				int prog = ( int )(skin.SkinDownloadProgress * 100 );
				GUILayout.Label( prog.ToString() + "% downloaded" );
				break;

			case Skin.SkinState.AvailableForPurchase:
				if( GUILayout.Button( "Buy" ) )
					skin.Buy();
				break;

			case Skin.SkinState.AvailableForApplying:
				if( GUILayout.Button( "Apply" ) )
					skin.Apply();
				break;
			}
			GUILayout.EndHorizontal();
		}
	}
	
	/// <summary>
	/// The id must be exactly "default", because HasPurchasedSkin and the CurrentSkin fallback both
	/// key on that string.
	/// </summary>
	private IAPProduct GetDefaultSkinProduct()
	{
		var productFields = new Dictionary<string, object> ();
		productFields ["title"] = "default";
		productFields ["price"] = string.Empty;
		productFields ["description"] = string.Empty;
		productFields ["productId"] = "default";
		return new IAPProduct( (string)productFields ["productId"], (string)productFields ["title"], (string)productFields ["price"], (string)productFields ["description"], string.Empty );
	}
}

// class implementing a skin. Each skin can have 4 states:
// - available for purchase
// - purchased but not used
// - downloading
// - applied
public class Skin
{
	/// <summary>
	/// PlayerPrefs key holding the applied productId. When it is absent, "default" counts as
	/// applied.
	/// </summary>
	public const string CURRENTLY_APPLIED_SKIN = "CurrentSkin";
	/// <summary>
	/// Ownership flag key, e.g. "Purchasedskin001" = 1. It is written only when a download
	/// completes.
	/// </summary>
	private const string PURCHASED_KEY_PREFIX = "Purchased";
    private const string NON_CONSUMABLE_PAYLOAD = "nonconsume";
    
	public IAPProduct product;
	private FSMSystem<SkinTransition, SkinState> _fsm;
	private float _skinDownloadProgress;
	private string _pendingTransaction;

	/// <summary>
	/// Initializes a new instance of the <see cref="Skin"/> class.
	/// </summary>
	/// <param name="product">Product.</param>
	public Skin( IAPProduct product )
	{
        // Every Skin listens for ApplySkin, so applying one skin moves the previously Applied one
        // back to AvailableForApplying.
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnApplySkin, NotificationType.ApplySkin);
		this.product = product;
		CreateFSM();
		// The starting state comes only from PlayerPrefs: owned and current goes to Applied, owned
		// goes to AvailableForApplying, anything else to AvailableForPurchase.
		if( HasPurchasedSkin() )
		{
			if( IsCurrentlyApplied() )
				_fsm.PerformTransition( SkinTransition.AlreadyPurchasedAndApplied );
			else
				_fsm.PerformTransition( SkinTransition.AlreadyPurchasedButNotApplied );
		}
		else
			_fsm.PerformTransition( SkinTransition.NotPurchasedYet );
	}
	
	public float SkinDownloadProgress
	{
		get { return _skinDownloadProgress; }
	}


	private bool HasPurchasedSkin ()
	{
		if( product.productId == "default" )
		{
			return true;
		}

		return PlayerPrefs.GetInt( PURCHASED_KEY_PREFIX + product.productId, 0 ) == 1;
	}
	
	private bool IsCurrentlyApplied()
	{
		// With nothing stored, only the default skin counts as applied.
		return PlayerPrefs.GetString( CURRENTLY_APPLIED_SKIN, "default" ) == product.productId;
	}
	
	#region FSM states and transitions
	public enum SkinState
	{
		NULL = 0,
		Initialising,
		AvailableForApplying,
		Applied,
		AvailableForPurchase,
		Purchasing,
		Downloading
	}
	
	private enum SkinTransition
	{
		NULL = 0,
		AlreadyPurchasedButNotApplied,
		AlreadyPurchasedAndApplied,
		NotPurchasedYet,
		Purchase,
		StartDownloading,
		PurchaseFailed,
		FinishedDownload,
		FailedDownload,
		Apply,
		UnApply
	}
	
	/// <summary>
	/// Graph: AvailableForPurchase -&gt; Purchasing -&gt; Downloading -&gt; AvailableForApplying
	/// &lt;-&gt; Applied. A failed purchase or download returns to AvailableForPurchase.
	/// </summary>
	private void CreateFSM()
	{
		_fsm = new FSMSystem<SkinTransition, SkinState>( "Skin" );
		
		// Initialising, user either have the skin ready to be applied, or not yet purchased
		FSMState<SkinTransition, SkinState> initialisingState = new FSMState<SkinTransition, SkinState>( SkinState.Initialising );
		initialisingState.AddTransition( SkinTransition.AlreadyPurchasedAndApplied, SkinState.Applied );
		initialisingState.AddTransition( SkinTransition.AlreadyPurchasedButNotApplied, SkinState.AvailableForApplying );
		initialisingState.AddTransition( SkinTransition.NotPurchasedYet, SkinState.AvailableForPurchase );
		_fsm.AddState( initialisingState );
		
		FSMState<SkinTransition, SkinState> availableForApplyingState = new FSMState<SkinTransition, SkinState>( SkinState.AvailableForApplying );
		availableForApplyingState.AddTransition( SkinTransition.Apply, SkinState.Applied );
		_fsm.AddState( availableForApplyingState );
		
		FSMState<SkinTransition, SkinState> appliedState = new FSMState<SkinTransition, SkinState>( SkinState.Applied );
		appliedState.AddTransition( SkinTransition.UnApply, SkinState.AvailableForApplying );
		appliedState.DoBeforeEntering += OnEnteringAppliedState;
		_fsm.AddState( appliedState );
		
		FSMState<SkinTransition, SkinState> availableForPurchaseState = new FSMState<SkinTransition, SkinState>( SkinState.AvailableForPurchase );
		availableForPurchaseState.AddTransition( SkinTransition.Purchase, SkinState.Purchasing );
		// Lets GoogleSaidItsAlreadyPurchased start the download without going through Purchasing.
		availableForPurchaseState.AddTransition( SkinTransition.StartDownloading, SkinState.Downloading );
		_fsm.AddState( availableForPurchaseState );
		
		FSMState<SkinTransition, SkinState> purchasingState = new FSMState<SkinTransition, SkinState>( SkinState.Purchasing );
		purchasingState.AddTransition( SkinTransition.StartDownloading, SkinState.Downloading );
		purchasingState.AddTransition( SkinTransition.PurchaseFailed, SkinState.AvailableForPurchase );
		purchasingState.DoBeforeEntering += OnEnteringPurchasingState;
		purchasingState.DoBeforeLeaving += OnLeavingPurchasingState;
		_fsm.AddState( purchasingState );
		
		FSMState<SkinTransition, SkinState> downloadingState = new FSMState<SkinTransition, SkinState>( SkinState.Downloading );
		downloadingState.AddTransition( SkinTransition.FinishedDownload, SkinState.AvailableForApplying );
		downloadingState.AddTransition( SkinTransition.FailedDownload, SkinState.AvailableForPurchase );
		downloadingState.DoBeforeEntering += OnEnteringDownloadingState;
		downloadingState.DoBeforeLeaving += OnLeavingDownloadingState;
		_fsm.AddState( downloadingState );
	}
	
	/// <summary>
	/// Subscribes before purchaseProduct so a result raised during the call is still received.
	/// </summary>
	private void OnEnteringPurchasingState()
	{
		GoogleIABManager.purchaseSucceededEvent += OnGooglePurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
		GoogleIAB.purchaseProduct( product.productId, NON_CONSUMABLE_PAYLOAD );
	}
	
	private void OnLeavingPurchasingState()
	{
	}
	
	private void OnEnteringDownloadingState()
	{
		// Listeners are added before DownloadSkin so an immediate notification is caught.
		// OnLeavingDownloadingState removes them so later downloads are ignored.
		GenericNotificationCenter<NotificationType, Notification>.AddListener( OnSkinDownloadProgress, NotificationType.SkinDownloadProgress );
		GenericNotificationCenter<NotificationType, Notification>.AddListener( OnSkinDownloadCompleted, NotificationType.SkinDownloadCompleted );
		GenericNotificationCenter<NotificationType, Notification>.AddListener( OnSkinDownloadFailed, NotificationType.SkinDownloadFailed );
		SkinDownloadManager.Instance.DownloadSkin( product.productId );
	}
	
	private void OnLeavingDownloadingState()
	{
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener( OnSkinDownloadProgress, NotificationType.SkinDownloadProgress );
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener( OnSkinDownloadCompleted, NotificationType.SkinDownloadCompleted );
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener( OnSkinDownloadFailed, NotificationType.SkinDownloadFailed );
	}
	
	private void OnEnteringAppliedState()
	{
		// Returns early when CurrentSkin already matches, e.g. when the constructor enters
		// Applied. In that case nothing is posted and the cached skin is not reapplied.
		if( PlayerPrefs.GetString( CURRENTLY_APPLIED_SKIN, "default" ) == product.productId )
			return;

		// Order matters: the id is stored before ApplySkin is posted, so other Applied skins
		// compare against it and un-apply before the cached skin is applied.
		PlayerPrefs.SetString( CURRENTLY_APPLIED_SKIN, product.productId );
		GenericNotificationCenter<NotificationType, Notification>.Post( NotificationType.ApplySkin, product.productId );
		SkinDownloadManager.Instance.ApplyCachedSkin( product.productId );
	}
	
	private void OnSkinDownloadProgress( Notification note )
	{
		// Expects object[] { productId string, progress float }. The casts throw on any other
		// shape.
		object[] extras = ( object[] )note.data;
		string productIdentifier = ( string )extras[0];
		if( productIdentifier == product.productId )
			_skinDownloadProgress = ( float )extras[1];
	}
	
	private void OnSkinDownloadCompleted( Notification note )
	{
		string productIdentifier = ( string )note.data;
		if( productIdentifier == product.productId )
		{
			AVDebug.Log( "Download Complete " + product.productId );
			// Ownership is recorded only after the download. A failed download leaves the skin
			// unowned after a restart too.
			PlayerPrefs.SetInt( PURCHASED_KEY_PREFIX + product.productId, 1 );
			_fsm.PerformTransition( SkinTransition.FinishedDownload );
		}
	}
	
	private void OnSkinDownloadFailed( Notification note )
	{
		string productIdentifier = (string)note.data;
		if( productIdentifier == product.productId )
		{
			AVDebug.Log( "Download Failed " + product.productId );
			_fsm.PerformTransition( SkinTransition.FailedDownload );
		}
	}
	
	#endregion
	
	public SkinState State
	{
		get { return _fsm.CurrentStateID; }
	}
	
	#region callable methods

	public void Buy()
	{
		_fsm.PerformTransition( SkinTransition.Purchase );
	}
	
	
	public void Apply()
	{
		_fsm.PerformTransition( SkinTransition.Apply );
	}
	
	
	public void UnApply()
	{
		_fsm.PerformTransition( SkinTransition.UnApply );
	}	
	
	/// <summary>
	/// Needs the current state to be AvailableForPurchase or Purchasing, the only states with
	/// StartDownloading. Skins already flagged as owned are left alone.
	/// </summary>
	public void GoogleSaidItsAlreadyPurchased()
	{
		if( !HasPurchasedSkin() )
		{
			_fsm.PerformTransition( SkinTransition.StartDownloading );
		}
	}
	#endregion

	
	#region notification handlers
	
	void OnGooglePurchaseSucceeded( GooglePurchase purchase )
	{
		// The event fires for every product, so only this skin's id advances the FSM.
		if( purchase.productId == product.productId )
		{
			AVDebug.Log( "Google purchase successful " + product.productId );
			_fsm.PerformTransition( SkinTransition.StartDownloading );
		}
	}

	
	void OnPurchaseFailed( string reason )
	{
		AVDebug.Log( "Purchase Failed. Reason: " + reason );
		_fsm.PerformTransition( SkinTransition.PurchaseFailed );
	}

	
	void OnPurchaseCancelled( string reason )
	{
		AVDebug.Log( "Purchase Cancelled. Reason " + reason );
		_fsm.PerformTransition( SkinTransition.PurchaseFailed );
	}
	#endregion

	
	#region GameCommunication notification handlers
	
	/// <summary>
	/// This skin's own ApplySkin post is ignored by the id check, so only other skins un-apply.
	/// </summary>
	private void OnApplySkin( Notification note )
	{
		if( State == SkinState.Applied )
		{
			string productIdentifier = (string)note.data;
			if( productIdentifier != product.productId )
			{
				UnApply();
			}
		}
	}
	#endregion
}
