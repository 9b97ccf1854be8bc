/*
 * Base for the dispenser's projectiles. Each fixed step moves a condom along x by speed until it
 * captures an enemy or passes its off-screen limit, then returns it to its pool. Subclasses define
 * what capturing means through CapturedEnemy, CanCaptureEnemy and HasCapturedAnEnemy.
 */
using UnityEngine;

public abstract class CondomBase : Collidable
{
	public UISprite Sprite;
	public PickupType type;
	public float speed = 100;
	public bool isObstructedByObstacle = true;

	#region Variables - Protected

	protected PoolObject _poolObject;

	private float _originalSpeed;
	private float _lastSpeedFactorUsed;

	#endregion

	#region Methods

	#region Abstract

	public abstract void CapturedEnemy( Enemy enemy );

	#endregion

	#region Overriden - MonoBehaviour

	protected override void Awake()
	{
		base.Awake();

		_poolObject = GetComponent<PoolObject>();
		// Editor speed, restored on each enable and used as the base for ModifySpeed.
		_originalSpeed = speed;
	}

	private void OnEnable()
	{
		speed = _originalSpeed;
	}

	private void OnDisable()
	{
		// Zeroing the cached factor makes the first ModifySpeed after pool reuse apply even when
		// the factor is unchanged.
		_lastSpeedFactorUsed = 0;
	}

	#endregion

	protected virtual void OnSpawnMsg()
	{
		Logger.LogFlurryEvent( "CondomSpawned", "Type", type.ToString() );
	}

	protected virtual void CustomFixedUpdate()
	{
		if ( !HasCapturedAnEnemy() )
		{
			Move();
		}
	}

	protected void Move()
	{
		transform.localPosition += new Vector3( speed * Time.deltaTime, 0 );

		if ( transform.localPosition.x < GetOffScreenXFromRightScreenEdge )
		{
			Despawn();
		}
	}

	public void Despawn()
	{
		GenericNotificationCenter<NotificationType, Notification>.Post( NotificationType.CondomDespawned );
		_poolObject.Despawn();
	}

	public virtual bool CanCaptureEnemy( Enemy enemy )
	{
		return !HasCapturedAnEnemy();
	}

	public virtual bool HasCapturedAnEnemy()
	{
		return false;
	}

	protected virtual int GetOffScreenXFromRightScreenEdge
	{
		get { return -GameConstants.GAME_WIDTH; }
	}

	public void ModifySpeed( float speedFactor )
	{
		// Repeat calls are skipped: with speed 100, factor 1.5 gives 150, and a second 1.5 does
		// nothing.
		if ( _lastSpeedFactorUsed != speedFactor )
		{
			speed = _originalSpeed * speedFactor;
			_lastSpeedFactorUsed = speedFactor;
		}
	}

	#endregion
}
