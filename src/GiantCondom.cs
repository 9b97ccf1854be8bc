/*
 * A condom that can hold several enemies. The first capture swaps the contracted look for the
 * expanded one and grows it in, and every captured enemy is scored and follows it. When it is
 * disabled, it despawns them all and reports the count.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent( typeof( PoolObject ) )]
public class GiantCondom : CondomBase
{
	public GameObject contracted;
	public GameObject expanded;

	private List<Enemy> _capturedEnemies = new List<Enemy>();
	private Vector3 _originalExpandedLocalScale;

	#region Methods

	protected override void Awake()
	{
		base.Awake();
		_originalExpandedLocalScale = expanded.transform.localScale;
	}

	protected override void OnSpawnMsg()
	{
		base.OnSpawnMsg();

		SoundManager.Play( SoundEvent.giantCondom );
	}

	private void OnDisable()
	{
		contracted.SetActive( true );
		// Stops the grow tween so the next spawn does not start mid-scale.
		iTween.Stop( expanded.gameObject );
		expanded.SetActive( false );

		foreach ( Enemy enemy in _capturedEnemies )
		{
			enemy.Despawn();
		}

		// The count is posted before the list is cleared.
		GenericNotificationCenter<NotificationType, Notification>.Post( NotificationType.GiantCondomCaughtEnemies, _capturedEnemies.Count );
		_capturedEnemies.Clear();
		transform.rotation = Quaternion.identity; // there could be ricochet
	}

	public override void CapturedEnemy( Enemy enemy )
	{
		_capturedEnemies.Add( enemy );
		contracted.SetActive( false );
		expanded.SetActive( true );

		if ( _capturedEnemies.Count == 1 )
		{
			// scale from 0 only for the first enemy. Otherwise just leave it how it is
			expanded.transform.localScale = _originalExpandedLocalScale;

			// Grows from width 0.01 to the restored scale over half a second.
			iTween.ScaleFrom( expanded, iTween.Hash( "time", 0.5f, "x", 0.01f, "easetype", iTween.EaseType.linear ) );
		}

		enemy.GotHit();
		enemy.Follow( transform );
	}

	#endregion
}
