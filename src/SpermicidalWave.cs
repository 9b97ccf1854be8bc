/*
 * Wave projectile that moves left each fixed step and despawns past x -1536. It destroys any enemy
 * it captures with an explosion and a sound.
 */
using UnityEngine;

public class SpermicidalWave : CondomBase 
{
	protected override void CustomFixedUpdate ()
	{
		transform.localPosition += new Vector3(-speed * Time.deltaTime, 0);
		
		if (transform.localPosition.x < -1536f)
		{
			_poolObject.Despawn();
			// ButtonSpermicidalWave listens for this notification to allow the next wave.
			GenericNotificationCenter.Post(NotificationType.SpermicidalWaveDespawned);
		}
	}
	
	public override void CapturedEnemy(Enemy enemy) 
	{
		GenericNotificationCenter.Post(NotificationType.SpermHitBySpermicidalWave, enemy);
	
		// The explosion is placed at the enemy's hitOffset, converted to world space.
		ProjectileParticleSystem.Instance.Explode(enemy.transform.TransformPoint(enemy.hitOffset));
		enemy.GotHit();
		enemy.Despawn();
		SoundManager.Play(SoundEvent.torpedodestroy);
	}
	
	public override bool CanCaptureEnemy(Enemy enemy)
	{
		return true; // spermicidal wave can capture ANY enemy
	}
}
