/*
 * Spawns a wave on FireSpermicidalWave. It plays the fire sound, takes an object from a pool of
 * the wave prefab and adds its CondomBase to the dispenser's condoms list. It then points the
 * particle follower at the wave and places the wave at the anchor's origin.
 */
using UnityEngine;

public class SpermicidalWaveManager : MonoBehaviour 
{
	public PoolObject spermicidalWavePrefab;
	public Transform anchor;
	public SpermicidalWaveFollower spermicidalWaveParticleSystem;
	private Pool _pool;
	public CondomDispenser condomDispenser;

	// Use this for initialization
	void Awake () 
	{
		_pool = Pool.Create(spermicidalWavePrefab, 2);
		GenericNotificationCenter.AddListener(OnFireSpermicidalWave, NotificationType.FireSpermicidalWave);
	}
	
	void OnDestroy()
	{
		GenericNotificationCenter.RemoveListener(OnFireSpermicidalWave, NotificationType.FireSpermicidalWave);
	}
	
	private void OnFireSpermicidalWave(Notification note)
	{
		SoundManager.Play(SoundEvent.spermicidalWaveFire);
		_pool = Pool.Create(spermicidalWavePrefab, 2);
		PoolObject poolObject = _pool.Spawn();
		condomDispenser.condoms.Add(poolObject.GetComponent<CondomBase>());
		Transform waveTransform = poolObject.transform;
		spermicidalWaveParticleSystem.StartFollowing(waveTransform);
		
		// Changing the parent alters the local scale, so the prefab scale is restored, and the
		// wave then starts at the anchor's origin.
		Vector3 originalScale = waveTransform.localScale;
		waveTransform.parent = anchor;
		waveTransform.localScale = originalScale;
		waveTransform.localPosition = Vector3.zero;
	}
}
