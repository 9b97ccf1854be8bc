/*
 * A condom that passes through enemies. Each hit explodes, scores and despawns the enemy while the
 * rocket flies on. The hit count is reported when it is disabled.
 */
using UnityEngine;

[RequireComponent( typeof( PoolObject ) )]
public class RocketCondom : CondomBase
{
	#region Variables - Private

	private int _numOfHitEnemies;

	#endregion

	#region Methods

	protected override void CustomFixedUpdate()
	{
		// HasCapturedAnEnemy stays false here, so the rocket keeps moving after hits.
		base.CustomFixedUpdate();

		// Emits one trail particle each step, angled within ±15° of the x axis.
		float randAngle = Random.Range( -15f * Mathf.Deg2Rad, 15f * Mathf.Deg2Rad );
		Vector3 v = new Vector3( 2f * Mathf.Cos( randAngle ), 2f * Mathf.Sin( randAngle ), 0f );
		ProjectileParticleSystem.Instance.Emit( transform.position, v, 0.2f, 1f );
	}

	protected override void OnSpawnMsg()
	{
		base.OnSpawnMsg();

		_numOfHitEnemies = 0;

		SoundManager.Play( SoundEvent.torpedo );
	}

	private void OnDisable()
	{
		// Posts the hit count from this flight. OnSpawnMsg zeroes the count for the next one.
		GenericNotificationCenter<NotificationType, Notification>.Post( NotificationType.RocketHitEnemies, _numOfHitEnemies );
	}

	public override void CapturedEnemy( Enemy enemy )
	{
		_numOfHitEnemies++;

		ProjectileParticleSystem.Instance.Explode( transform.position );
		enemy.GotHit();
		enemy.Despawn();

		SoundManager.Play( SoundEvent.torpedodestroy );
	}

	protected override int GetOffScreenXFromRightScreenEdge
	{
		get { return -1536; }
	}

	#endregion
}
