using UnityEngine;

/// <summary>
/// The default weapon's projectile: catches the first enemy it meets and carries it off the left
/// edge; once it holds an enemy it passes through obstacles.
/// </summary>
[RequireComponent( typeof( PoolObject ) )]
public class Condom : CondomBase
{
	private Enemy _capturedEnemy;

	protected override void OnSpawnMsg()
	{
		base.OnSpawnMsg();

		_capturedEnemy = null;
	}

	protected override void CustomFixedUpdate()
	{
		Move();
	}

	public override bool HasCapturedAnEnemy()
	{
		return _capturedEnemy != null;
	}

	public override void CapturedEnemy( Enemy enemy )
	{
		_capturedEnemy = enemy;

		enemy.GotHit();
		enemy.Follow( transform );
	}
}
