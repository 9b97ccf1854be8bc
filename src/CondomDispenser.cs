/*
 * Singleton launcher that turns Fire taps into shots through a four-state machine. Idle goes to
 * Moving on a tap. Moving pops the oldest queued tap and slides or snaps to its y. Shooting plays
 * a recoil tween out and back. CheckingQueue then returns to Moving or Idle. iTween completion
 * callbacks drive the transitions. Fired condoms are kept in a list that UpdateCondoms steps each
 * frame, and that list also triggers game over once ammo runs out. Ammo and weapon state are reset
 * on GameStart.
 */
using System.Collections.Generic;
using UnityEngine;

public class CondomDispenser : Collidable
{
	/// <summary>
	/// A value for ammoLeft meaning no limit. HasAmmo accepts it, and DecrementAmmo never lowers
	/// it.
	/// </summary>
	public const int INFINITE_AMMO = -1;

	private enum DispenserState
	{
		NullState,

		Idle,
		Moving,
		Shooting,
		CheckingQueue
	}

	private enum DispenserTransition
	{
		NullTransition,

		Move,
		Shoot,

		CheckQueue,
		NoQueuedTaps,
		HasQueuedTaps
	}

	#region Variables - Editor

	public float moveSpeed = 1f;
	public float recoilOffset = 20f;
	public float recoilTimeOut = 0.04f;
	public float recoilTimeIn = 0.2f;

	/// <summary>
	/// Cap on pending taps. A value of 0 or less means no cap, as checked in OnFire.
	/// </summary>
	public int maxQueuedTaps = 3;

	#endregion

	#region Variables - Private

	private Vector3 _originalPosition;
	/// <summary>
	/// Screen positions of pending taps, oldest first. DoBeforeEnteringMoving consumes index 0.
	/// </summary>
	private List<Vector2> _queuedTaps = new List<Vector2>();

	private static CondomDispenser _instance;
	private static Transform _transform;

	private FSMSystem<DispenserTransition, DispenserState> fsm;

	#endregion

	#region Variables - Public

	public Weapon defaultWeapon;
	public Weapon[] otherWeapons;

	[HideInInspector]
	public List<CondomBase> condoms = new List<CondomBase>();

	public int ammoLeft = INFINITE_AMMO;

	#endregion

	#region Variables - Accessors

	public static CondomDispenser Instance
	{
		get
		{
			// Lazy scene lookup covers access before this object's Awake has run. Null is logged
			// and returned if none exists.
			if ( _instance == null )
			{
				_instance = FindObjectOfType( typeof( CondomDispenser ) ) as CondomDispenser;
				if ( _instance == null )
				{
					Debug.LogError( "No gameObject with CondomDispenser component exists. Make sure to create a gameObject with CondomDispenser component" );
				}
			}
			return _instance;
		}
	}
	#endregion

	#region Variables - Private

	private Weapon _currentWeapon;
	private Dictionary<PickupType, Weapon> _weaponsDictionary;

	#endregion

	#region Methods

	protected override void Awake()
	{
		base.Awake();

		// A second dispenser destroys itself, and the early return skips Init so the static
		// transform stays with the first one.
		if ( _instance != null && _instance != this )
		{
			Debug.LogWarning( "CondomDispenser instance already exists on another gameObject. Destroying this gameObject CondomDispenser" );
			Destroy( gameObject );
			return;
		}

		_instance = this;
		DontDestroyOnLoad( gameObject );
		Init();
	}

	public static Transform GetTransform()
	{
		return _transform;
	}

	protected void Init()
	{
		_transform = transform;
		_originalPosition = transform.localPosition;

		_weaponsDictionary = new Dictionary<PickupType, Weapon>();
		// Weapons are keyed by their type. A later weapon in otherWeapons with the same type
		// overwrites an earlier one.
		_weaponsDictionary[ defaultWeapon.type ] = defaultWeapon;

		foreach ( Weapon weapon in otherWeapons )
		{
			_weaponsDictionary[ weapon.type ] = weapon;
		}

		MakeFSM();
	}

	private void OnEnable()
	{
		// Clears any tween left running from before the disable so it cannot fire a stale
		// completion callback.
		iTween.Stop( gameObject );

		GenericNotificationCenter<NotificationType, Notification>.AddListener( OnFire, NotificationType.Fire );
		GenericNotificationCenter<NotificationType, Notification>.AddListener( Reset, NotificationType.GameStart );
		GenericNotificationCenter<NotificationType, Notification>.AddListener( OnPickedUpWeaponUpgrade, NotificationType.PickedUpWeaponUpgrade );
		GenericNotificationCenter<NotificationType, Notification>.AddListener( OnFireIndependently, NotificationType.FireIndependently );
		GenericNotificationCenter<NotificationType, Notification>.AddListener( OnSpawnCondom, NotificationType.SpawnCondom );
	}

	private void OnDisable()
	{
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener( OnFire, NotificationType.Fire );
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener( Reset, NotificationType.GameStart );
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener( OnPickedUpWeaponUpgrade, NotificationType.PickedUpWeaponUpgrade );
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener( OnFireIndependently, NotificationType.FireIndependently );
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener( OnSpawnCondom, NotificationType.SpawnCondom );

		condoms.Clear();
	}

	public void CustomFixedUpdate()
	{
		fsm.Update();

		// Automatic weapons track the pointer's y every step instead of tweening to taps. This
		// step relies on Reset or an upgrade having set _currentWeapon.
		if ( _currentWeapon.isAutomatic )
		{
			Vector2 worldPoint = (Vector2)UICamera.mainCamera.ScreenToWorldPoint( Input.mousePosition );

			Vector3 dispenserPos = transform.position;
			dispenserPos.y = worldPoint.y;
			transform.position = dispenserPos;
		}

		_currentWeapon.UpdateWeapon();

		if ( _currentWeapon.IsEmpty )
		{
			ResetWeaponToDefault();
		}
	}

	public void UpdateCondoms()
	{
		// Iterates backwards so RemoveAt does not skip the next entry. Inactive condoms have gone
		// back to their pool and are dropped.
		for ( int i = condoms.Count - 1; i >= 0; --i )
		{
			CondomBase condom = condoms[ i ];
			if ( condom.gameObject.activeInHierarchy )
			{
				condom.BroadcastMessage( "CustomFixedUpdate" );
			}
			else
			{
				condoms.RemoveAt( i );
			}
		}

		// Out of ammo: the level ends once the last shot has flown and no upgrade can fire.
		if ( ammoLeft == 0 && condoms.Count == 0 && _queuedTaps.Count == 0 && _currentWeapon.type == PickupType.DefaultWeapon && fsm.CurrentStateID == DispenserState.Idle )
		{
			GenericNotificationCenter<NotificationType, Notification>.Post( NotificationType.TransitToGameOver, new GameOverData( GameOverData.Reason.OutOfAmmo ) );
		}
	}

	/// <summary>
	/// Handles GameStart. It loads the level's ammo, returns to the start position and default
	/// weapon, and builds a fresh machine.
	/// </summary>
	private void Reset( Notification note )
	{
		ammoLeft = LevelsManager.Instance.CurrentLevel.Ammo;
		GenericNotificationCenter<NotificationType, Notification>.Post( NotificationType.UpdateAmmoLeft, ammoLeft );

		// A move or recoil tween of the last game would go on moving it and call the new machine.
		iTween.Stop( gameObject );
		transform.localPosition = _originalPosition;
		_queuedTaps.Clear();
		ResetWeaponToDefault();

		MakeFSM();
	}

	private void OnFire( Notification note )
	{
		if ( HasAmmo() )
		{
			// When the queue is full, the newest tap is replaced rather than the oldest. With a
			// cap of 3 and a queue of [a, b, c], a tap d gives [a, b, d].
			if ( maxQueuedTaps > 0 && _queuedTaps.Count >= maxQueuedTaps )
			{
				_queuedTaps.RemoveAt( _queuedTaps.Count - 1 );
			}

			Vector2 pos = (Vector2)note.data;
			_queuedTaps.Add( pos );

			// Only Idle starts the cycle. In other states the tap waits until CheckingQueue picks
			// it up.
			if ( fsm.CurrentStateID == DispenserState.Idle )
			{
				fsm.PerformTransition( DispenserTransition.Move );
			}
			// Ammo is spent when the tap is queued, not when the shot leaves.
			DecrementAmmo();
		}
		else
		{
			SoundManager.Play( SoundEvent.emptyDispenser );
		}
	}

	private void OnPickedUpWeaponUpgrade( Notification note )
	{
		// The payload must be a boxed int, or the unboxing cast throws.
		SetWeapon( (PickupType)( (int)note.data ) );
	}

	#region FSM Methods

	private void OniTweenMoveFinished()
	{
		fsm.PerformTransition( DispenserTransition.Shoot );
	}

	/// <summary>
	/// The second half of the recoil returns x to the start position over recoilTimeIn, then checks
	/// the queue.
	/// </summary>
	private void OniTweenRecoilPushbackFinished()
	{
		iTween.MoveTo( gameObject, iTween.Hash(
			"usefixedupdate", true,
			"islocal", true,
			"x", _originalPosition.x,
			"time", recoilTimeIn,
			"oncomplete", "OniTweenRecoilFinished",
			"oncompletetarget", gameObject
		) );
	}

	private void OniTweenRecoilFinished()
	{
		fsm.PerformTransition( DispenserTransition.CheckQueue );
	}

	/// <summary>
	/// Each state's entry hook runs on transition. Moving and CheckingQueue transition again from
	/// inside their hooks, so one tap can chain through several states in a single call.
	/// </summary>
	private void MakeFSM()
	{
		FSMState<DispenserTransition, DispenserState> stateIdle = new FSMState<DispenserTransition, DispenserState>( DispenserState.Idle );
		stateIdle.AddTransition( DispenserTransition.Move, DispenserState.Moving );

		FSMState<DispenserTransition, DispenserState> stateMoving = new FSMState<DispenserTransition, DispenserState>( DispenserState.Moving );
		stateMoving.AddTransition( DispenserTransition.Shoot, DispenserState.Shooting );
		stateMoving.DoBeforeEntering = DoBeforeEnteringMoving;

		FSMState<DispenserTransition, DispenserState> stateShooting = new FSMState<DispenserTransition, DispenserState>( DispenserState.Shooting );
		stateShooting.AddTransition( DispenserTransition.CheckQueue, DispenserState.CheckingQueue );
		stateShooting.DoBeforeEntering = DoBeforeEnteringShooting;

		FSMState<DispenserTransition, DispenserState> stateCheckingQueue = new FSMState<DispenserTransition, DispenserState>( DispenserState.CheckingQueue );
		stateCheckingQueue.AddTransition( DispenserTransition.HasQueuedTaps, DispenserState.Moving );
		stateCheckingQueue.AddTransition( DispenserTransition.NoQueuedTaps, DispenserState.Idle );
		stateCheckingQueue.DoBeforeEntering = DoBeforeEnteringCheckingQueue;

		fsm = new FSMSystem<DispenserTransition, DispenserState>( "CondomDispenser FSM" );
		fsm.AddState( stateIdle );
		fsm.AddState( stateMoving );
		fsm.AddState( stateShooting );
		fsm.AddState( stateCheckingQueue );
	}

	private void DoBeforeEnteringMoving()
	{
		Vector2 position = _queuedTaps[ 0 ];
		// Taps are stored in screen space and converted only when they are served.
		position = (Vector2)UICamera.mainCamera.ScreenToWorldPoint( position );

		_queuedTaps.RemoveAt( 0 );

		if ( _currentWeapon.isAutomatic )
		{
			Vector3 dispenserPos = transform.position;
			dispenserPos.y = position.y;
			transform.position = dispenserPos;

			// Automatic weapons skip the tween and go straight to Shooting.
			fsm.PerformTransition( DispenserTransition.Shoot );
		}
		else
		{
			iTween.MoveTo( gameObject, iTween.Hash(
				"usefixedupdate", true,
				"y", position.y,
				"speed", moveSpeed,
				"oncomplete", "OniTweenMoveFinished",
				"oncompletetarget", gameObject
			) );
		}
	}

	private void DoBeforeEnteringShooting()
	{
		// The SpawnCondom post is what reaches OnSpawnCondom, which calls the weapon's Fire. It is
		// sent only while recording.
		if ( RecordingManager.Instance.IsRecording )
		{
			GenericNotificationCenter<NotificationType, Notification>.Post( NotificationType.SpawnCondom, new Vector2( transform.localPosition.x, transform.localPosition.y ) );
		}

		// Recoil pushes x out by recoilOffset over recoilTimeOut. The return leg starts in
		// OniTweenRecoilPushbackFinished.
		iTween.MoveTo( gameObject, iTween.Hash(
			"usefixedupdate", true,
			"islocal", true,
			"x", transform.localPosition.x + recoilOffset,
			"time", recoilTimeOut,
			"oncomplete", "OniTweenRecoilPushbackFinished",
			"oncompletetarget", gameObject
		) );

		if ( _currentWeapon.IsEmpty )
		{
			ResetWeaponToDefault();
		}
	}

	private void DoBeforeEnteringCheckingQueue()
	{
		// Runs on entry, so the machine never rests in CheckingQueue.
		if ( _queuedTaps.Count > 0 )
		{
			fsm.PerformTransition( DispenserTransition.HasQueuedTaps );
		}
		else
		{
			fsm.PerformTransition( DispenserTransition.NoQueuedTaps );
		}
	}
	#endregion

	#region Weapon methods
	private void ResetWeaponToDefault()
	{
		SetWeapon( PickupType.DefaultWeapon );
		// Listeners are told of every fallback to the default weapon, including the empty-weapon
		// cases.
		GenericNotificationCenter<NotificationType, Notification>.Post( NotificationType.WeaponReset );
	}

	private void SetWeapon( PickupType pickupType )
	{
		if ( _currentWeapon != null )
		{
			// The outgoing weapon is disarmed before the next is armed. For an unregistered type,
			// the dictionary lookup throws KeyNotFoundException.
			_currentWeapon.Disarm();
		}

		_currentWeapon = _weaponsDictionary[ pickupType ];
		_currentWeapon.Arm();
	}

	private void OnFireIndependently( Notification note )
	{
		// Handles shots a weapon fires on its own. The payload must be the pooled condom.
		PoolObject condom = (PoolObject)note.data;

		condoms.Add( condom.GetComponent<CondomBase>() );

		Transform t = condom.transform;
		Vector3 localScale = t.localScale;
		// Setting parent keeps world scale, so the local scale is saved and restored. The condom
		// starts at the dispenser's local position.
		t.parent = transform.parent;
		t.localScale = localScale;
		t.localPosition = transform.localPosition;

		if ( _currentWeapon.IsEmpty )
		{
			ResetWeaponToDefault();
		}
	}

	private void OnSpawnCondom( Notification note )
	{
		// The posted position overrides any running move or recoil. z keeps the dispenser's
		// original depth.
		iTween.Stop( gameObject );

		Vector3 pos = (Vector2)note.data;
		pos.z = _originalPosition.z;
		transform.localPosition = pos;
		PoolObject condom = _currentWeapon.Fire();

		condoms.Add( condom.GetComponent<CondomBase>() );

		Transform t = condom.transform;
		Vector3 localScale = t.localScale;
		t.parent = transform.parent;
		t.localScale = localScale;
		t.localPosition = transform.localPosition;
	}
	#endregion

	#region Ammo Methods
	private bool HasAmmo()
	{
		return ammoLeft == INFINITE_AMMO || ammoLeft > 0;
	}

	private void DecrementAmmo()
	{
		// Upgrade shots and infinite ammo (-1) leave the count unchanged.
		if ( ammoLeft > 0 && _currentWeapon.type == PickupType.DefaultWeapon )
		{
			--ammoLeft;
			GenericNotificationCenter<NotificationType, Notification>.Post( NotificationType.UpdateAmmoLeft, ammoLeft );
		}
	}

	#endregion
	#endregion
}
