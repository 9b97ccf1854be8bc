using UnityEngine;

/// <summary>
/// Projectile that waits one second, then accelerates toward maxSpeed while easing its y toward a
/// target enemy; it only captures that target.
/// </summary>
[RequireComponent( typeof( PoolObject ) )]
public class HomingCondom : CondomBase
{
	private const float DELAY_TO_START_MOVE = 1f;

	#region Variables - Editor

	/// <summary>
	/// Speeds and acceleration are negative because the projectile travels left; maxSpeed is the
	/// most negative speed allowed.
	/// </summary>
	public int initSpeed = -100;
	public int maxSpeed = -1000;
	public float acceleration = -100f;
	public float followFactor = 0.9f; // from 0-1 pert TOTALLY stright 
	public Transform sprite;
	[HideInInspector]
	public Transform target;

	#endregion

	#region Variables - Private

	private float _timeToMove;
	private Enemy _capturedEnemy;
	private Vector3 _originalSpriteScale;

	#endregion

	#region Methods

	protected override void Awake()
	{
		base.Awake();

		_originalSpriteScale = sprite.localScale;
	}

	protected override void OnSpawnMsg()
	{
		base.OnSpawnMsg();

		SoundManager.Play( SoundEvent.torpedo );

		// Reset per spawn because pooled instances keep the previous speed and the flipped sprite
		// scale from Invert.
		speed = initSpeed;
		_timeToMove = Time.time + DELAY_TO_START_MOVE;
		sprite.localScale = _originalSpriteScale;
		transform.rotation = Quaternion.identity; // there could be ricochet
	}

	private void OnDisable()
	{
		target = null;
		_capturedEnemy = null;
		iTween.Stop( sprite.gameObject );
	}

	protected override void CustomFixedUpdate()
	{
		if ( Time.time < _timeToMove )
		{
			return;
		}

		if ( speed != maxSpeed )
		{
			// Max clamps toward the negative limit, e.g. speed -100 with acceleration -100 over
			// 0.02 s gives -102, never below -1000.
			speed = Mathf.Max( maxSpeed, speed + acceleration * Time.deltaTime );
		}

		if ( target != null ) // if no enemy was there to capture
		{
			// the follow factor is how much of the current y is kept each frame.
			// So if it's 0, then every frame it locks itself to the
			// target y pos. If it's 1, then it won't follow the target at all
			Vector3 pos = transform.localPosition;
			// Worked example: followFactor 0.9, y 0, target y 100 gives y 10 this frame.
			pos.y = ( ( pos.y ) * followFactor ) + ( target.localPosition.y * ( 1 - followFactor ) );
			transform.localPosition = pos;
		}

		if ( !HasCapturedAnEnemy() )
		{
			float randAngle = Random.Range( -15f * Mathf.Deg2Rad, 15f * Mathf.Deg2Rad );
			Vector3 v = new Vector3( 2f * Mathf.Cos( randAngle ), 2f * Mathf.Sin( randAngle ), 0f );
			ProjectileParticleSystem.Instance.Emit( transform.position, v, 0.2f, 1f );
		}

		Move();

		// Check if the torpedo got to the target already despawned
		if ( _capturedEnemy != null && !_capturedEnemy.gameObject.activeSelf )
		{
			_poolObject.Despawn();
		}
	}

	public override bool CanCaptureEnemy( Enemy enemy )
	{
		// Only the assigned target can be captured; with no target set, this compares against null
		// and captures nothing.
		return enemy.transform == target;
	}

	public override bool HasCapturedAnEnemy()
	{
		return _capturedEnemy != null;
	}

	public override void CapturedEnemy( Enemy enemy )
	{
		AVDebug.Assert( enemy.transform == target, "Homing Condom should have collided with " + target.name + " but collided with " + enemy.name );

		target = null;
		_capturedEnemy = enemy;

		// This is used just in case the homing condom collided the enemy too high up 
		Vector3 pos = transform.localPosition;
		pos.y = enemy.transform.localPosition.y;
		transform.localPosition = pos;

		Invert();

		enemy.GotHit();
		enemy.Follow( transform );

		SoundManager.Play( SoundEvent.torpedodestroy );
	}

	protected override int GetOffScreenXFromRightScreenEdge
	{
		get { return -1536; }
	}

	private void Invert()
	{
		Vector3 localScale = sprite.localScale;
		// Forces the sprite to face the opposite direction regardless of its current sign, tweened
		// over the same one-second delay.
		localScale.x = -Mathf.Abs( localScale.x );

		iTween.ScaleTo( sprite.gameObject, localScale, DELAY_TO_START_MOVE );
	}
	#endregion
}
