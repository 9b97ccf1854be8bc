/*
 * Lays out a group of pooled enemies. On spawn it clones each spawn point's prefab, parents the
 * clone under itself at that point's local position, and records the points' y range, scaled to
 * screen pixels, in an added EnemyBounds. On its next fixed update it hands every enemy to its own
 * parent and despawns itself.
 */
using System.Collections.Generic;

using UnityEngine;

[RequireComponent(typeof(PoolObject))]
public class Formation : MonoBehaviour
{
	[System.Serializable]
	public class SpawnPoint
	{
		public Transform transform;
		public PoolObject prefab;
	}

	public List<SpawnPoint> spawnPoints = new List<SpawnPoint>();

	private Transform[] _enemies;
	private PoolObject _poolObject;

	private EnemyBounds _enemyBounds;

	void Awake()
	{
		_poolObject = GetComponent<PoolObject>();

		_enemyBounds = gameObject.AddComponent<EnemyBounds>();

		// The array is sized once here, so the spawn point count must not change after Awake.
		_enemies = new Transform[spawnPoints.Count];
	}

	public void AddSpawnPoint()
	{
		SpawnPoint sp = new SpawnPoint();
		spawnPoints.Add(sp);
	}

	public void DeleteSpawnPoint(int index)
	{
		spawnPoints.RemoveAt(index);
	}

	void OnSpawnMsg()
	{
		_enemyBounds.minY = float.MaxValue;
		_enemyBounds.maxY = float.MinValue;

		for (int i = 0; i < spawnPoints.Count; ++i)
		{
			SpawnPoint sp = spawnPoints[i];

			Vector3 localPos = sp.transform.localPosition;
			_enemyBounds.minY = Mathf.Min(localPos.y, _enemyBounds.minY);
			_enemyBounds.maxY = Mathf.Max(localPos.y, _enemyBounds.maxY);

			PoolObject clone = Pool.Get(sp.prefab).Spawn(false);
			GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.ClonedAnEnemy, clone);

			Transform cloneTransform = clone.transform;
			_enemies[i] = cloneTransform;
			// Setting parent keeps world scale, so the local scale is saved here and put back
			// after reparenting.
			Vector3 localScale = cloneTransform.localScale;

			cloneTransform.parent = transform;
			cloneTransform.localScale = localScale;
			cloneTransform.localPosition = localPos;
		}

		// For a ratio of 2, a y range of -100 to 300 becomes -200 to 600.
		float factor = (float)Screen.height / GameConstants.GAME_HEIGHT;
		_enemyBounds.minY *= factor;
		_enemyBounds.maxY *= factor;
	}

	void OnDisable()
	{
		for (int i = 0; i < _enemies.Length; ++i)
		{
			_enemies[i] = null;
		}
	}

	void CustomFixedUpdate()
	{
		foreach (Transform t in _enemies)
		{
			t.parent = transform.parent;
		}

		_poolObject.Despawn();
	}
}
