/*
 * Spawns pooled background objects under an anchor at a jittered rate, each at a random scale and
 * height just off the left edge.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class LoadingBackgroundSpermsManager : MonoBehaviour
{
	public PoolObject backgroundSpermPrefab;
	public Transform anchor;

	public float spawnRatePerSecond = 1.5f;
	public float timeVariancePercentage = 0.15f;
	
	public float minY;
	public float maxY;

	private float _averageTimePerSpawn;
	private float _nextSpawnTime;
	
	private Pool _pool;
		
	public const float MIN_SCALE = 0.15f;
	public const float MAX_SCALE = 0.5f;

	private void Awake()
	{
		// A zero rate gives an infinite interval, so no spawn follows the first.
		_averageTimePerSpawn = 1 / spawnRatePerSecond;
		_pool = Pool.Create(backgroundSpermPrefab, 50);
		Spawn();
	}

	private void Update()
	{
		if (Time.time >= _nextSpawnTime)
		{
			Spawn();
		}
	}
	
	private void Spawn()
	{
		Transform instance = _pool.Spawn().transform;
		instance.parent = anchor;
		instance.localScale = Vector3.one * Random.Range(MIN_SCALE,MAX_SCALE);
		instance.localPosition = new Vector3(-400f, Random.Range(minY * GameConstants.GAME_HEIGHT, maxY * GameConstants.GAME_HEIGHT));
		// At 1.5 per second the mean gap is about 0.667 s, and a 15% variance picks a gap between
		// about 0.567 and 0.767 s.
		_nextSpawnTime = Time.time + _averageTimePerSpawn + Random.Range(-_averageTimePerSpawn * timeVariancePercentage, _averageTimePerSpawn * timeVariancePercentage);
	}
}
