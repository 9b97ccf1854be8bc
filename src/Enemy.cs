/*
 * A pooled target that tracks its own capture. While free it can be caught by a condom or escape
 * off the right edge. A capture sets the flag, posts HitSomething, lets the condom act and
 * disables the collider. GotHit awards points scaled by where along the width the capture
 * happened, and Follow stops the enemy's own movement and attaches it to the condom. The level
 * editor reads the enemy's type as a ushort.
 */
using UnityEngine;

[RequireComponent( typeof( FollowTarget ) )]
[RequireComponent( typeof( PoolObject ) )]
public class Enemy : Collidable, ILevelEditorGameEntity
{
	/// <summary>
	/// Points double at either screen edge and stay unchanged at the centre.
	/// </summary>
	private const float MAX_POINTS_SCALE_FACTOR = 2f;

	#region Variables - Editor

	public EnemyType type;
	public int points = 100;
	public SoundEvent[] caughtSounds;
	public SoundEvent goneThroughSound = SoundEvent.spermout;
	public Vector3 hitOffset;
	public float scaleYFactor = 1f;

	#endregion

	#region Variables - Private

	protected bool captured;
	private PoolObject _poolObject;

	private bool _hasMultipleSineModifier;
	private bool _hasSineMovement;

	#endregion

	#region Variables - Private SexyGame

	private FollowTarget _followTarget;

	#endregion

	#region Methods

	#region ILevelEditorGameEntity implementation

	ushort ILevelEditorGameEntity.GetTypeForEncoding()
	{
		return ( ushort )type;
	}

	LevelEditorGameEntityType ILevelEditorGameEntity.GetGameEntityType()
	{
		return LevelEditorGameEntityType.Enemy;
	}

	public bool HasSineMovement
	{
		get { return _hasSineMovement; }
	}

	public bool HasMultipleSineModifier
	{
		get { return _hasMultipleSineModifier; }
	}
	#endregion

	protected override void Awake()
	{
		base.Awake();

		_poolObject = GetComponent<PoolObject>();
		_followTarget = GetComponent<FollowTarget>();

		// The flags record whether any child has sine movement and whether the sine modifier has
		// more than one phasor.
		if ( GetComponentsInChildren<SineMovement>().Length > 0 )
		{
			_hasSineMovement = true;
		}

		MultipleSineModifier multipleSineModifier = GetComponentInChildren<MultipleSineModifier>();
		if ( multipleSineModifier != null && multipleSineModifier.phasors.Length > 1 )
		{
			_hasMultipleSineModifier = true;
		}
	}

	private void CustomFixedUpdate()
	{
		if ( captured )
		{
			// Captured enemies ride with their condom and are despawned past x 1536 rather than
			// counting as escaped.
			if ( transform.localPosition.x > 1536 )
			{
				_poolObject.Despawn();
			}
		}

		if ( !captured )
		{
			// An uncaptured enemy past the right edge is despawned and reported as gone through.
			if ( transform.localPosition.x > GameConstants.GAME_WIDTH )
			{
				_poolObject.Despawn();
				GoneThrough();
			}
		}
	}

	public void OnCollisionWithCondom( CondomBase condom )
	{
		if ( !captured )
		{
			CapturedByACondom( condom );
		}
	}
	
	private void OnPress( bool isPressed )
	{
		if ( isPressed )
		{			
			// Pressing an enemy counts as a normal tap at the pointer position.
			GenericNotificationCenter<NotificationType, Notification>.Post( NotificationType.Fire, new Vector2( Input.mousePosition.x, Input.mousePosition.y ) );
		}
	}

	protected virtual void OnSpawnMsg()
	{
		// Resets capture state for pool reuse. The collider was disabled at the last capture.
		GetComponent<Collider>().enabled = true;

		captured = false;

		transform.rotation = Quaternion.identity; // there could be ricochet

		Logger.LogFlurryEvent( "EnemySpawned", "Type", type.ToString() );
	}

	private void CapturedByACondom( CondomBase condom )
	{
		// The condom may refuse the capture. A homing condom, for example, accepts only its
		// target.
		if ( condom.CanCaptureEnemy( this ) )
		{
			Logger.LogFlurryEvent( "EnemyCaptured", "Type", type.ToString(), "CondomType", condom.type.ToString() );

			captured = true;

			HitEvent hitEvent;
			hitEvent.hitObject = gameObject;
			hitEvent.projectile = condom;

			GenericNotificationCenter<NotificationType, Notification>.Post( NotificationType.HitSomething, hitEvent );
			condom.CapturedEnemy( this );
			// Disabling the collider stops further condom collisions after the capture.
			GetComponent<Collider>().enabled = false;
		}
	}

	protected virtual void GoneThrough()
	{
		SoundManager.Play( goneThroughSound );		
		Logger.LogFlurryEvent( "EnemyGoneThrough", "Type", type.ToString() );
		GenericNotificationCenter<NotificationType, Notification>.Post( NotificationType.EnemyGoneThrough, type );
	}

	public void Despawn()
	{
		_poolObject.Despawn();
	}

	public void Follow( Transform t )
	{
		// MovementBase components handle this message by disabling themselves, so the enemy stops
		// moving on its own.
		BroadcastMessage("OnDisableMovementMsg");

		Vector3 hitOffset = this.hitOffset;
		// The x offset is mirrored when the enemy attaches to the condom.
		hitOffset.x = -hitOffset.x;
		_followTarget.SetTarget( t, hitOffset );
	}

	public void GotHit()
	{
		SoundManager.PlayRandom( caughtSounds );

		// Scoring uses the hit point's x. The score position is that offset in world space.
		int scaledPoints = GetScaledPointsAccordingToCapturePosition( points, transform.localPosition.x + hitOffset.x );
		ScoreChangeData scoreChangeData = new ScoreChangeData( ScoreChangeData.Source.Enemy, scaledPoints, transform.TransformPoint( hitOffset ) );

		GenericNotificationCenter<NotificationType, Notification>.Post( NotificationType.AddToScore, scoreChangeData );
	}

	public static int GetScaledPointsAccordingToCapturePosition( int points, float posX )
	{
		// InverseLerp clamps to 0..1. At 25% of the width, the factor is Lerp(2, 1, 0.5) = 1.5, so
		// 100 points become 150. At 75% the mirrored branch also gives 1.5, and at 50% it gives 1.
		float percentage = Mathf.InverseLerp( 0f, GameConstants.GAME_WIDTH, posX );
		float scaleFactor;

		if ( percentage < 0.5f )
		{
			scaleFactor = Mathf.Lerp( MAX_POINTS_SCALE_FACTOR, 1f, percentage * 2 );
		}
		else
		{
			scaleFactor = Mathf.Lerp( MAX_POINTS_SCALE_FACTOR, 1f, ( 1 - percentage ) * 2 );
		}

		AVDebug.Assert( scaleFactor >= 1 && scaleFactor <= MAX_POINTS_SCALE_FACTOR, "Scale factor is beyond expected range - " + scaleFactor );
		// The cast truncates, so 100 × 1.33 gives 133.
		return (int)( points * scaleFactor );
	}
	#endregion
}
