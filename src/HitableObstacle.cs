/*
 * An obstacle built of visible parts. On each condom hit it drops a share of them, and on the last
 * hit it fades the rest, disables its collider and despawns. With hits at 0 it never breaks and
 * only plays a pitched sound.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class HitableObstacle : DataCodec
{
	public int hits = 0;
	public GameObject[] parts;

	public SoundEvent[] destructibleSounds;
	public SoundEvent indestructibleSound;

	int _partsRemovedPerHit;
	PoolObject _poolObject;

	List<GameObject> _currentlyVisible = new List<GameObject>();

	void Awake()
	{
		_poolObject = GetComponent<PoolObject>();

		if (hits != 0) {
			// The share uses integer division: 7 parts over 3 hits removes 2 on each of the first
			// two hits, and the final hit fades the last 3.
			_partsRemovedPerHit = parts.Length / hits;
		}
	}

	void OnEnable()
	{
		_currentlyVisible.Clear();
		_currentlyVisible.AddRange(parts);
		for (int i = 0; i < parts.Length; ++i)
		{
			parts[i].SetActive(true);
		}
	}

	void OnCollisionWithCondomMsg(CondomBase condom)
	{
		if (hits != 0) {
			hits--;
			if (hits == 0)
			{
				for (int i = 0; i < _currentlyVisible.Count; ++i) {
					GameObject p = _currentlyVisible[i];
					p.SendMessage("OnRemovePartMsg");
				}

				_poolObject.Despawn(CellPartRemoveEffect.FADE_TIME);
				// The collider goes off at once, so the fading obstacle takes no further hits.
				GetComponent<Collider>().enabled = false;
			} else {
				for (int i = 0; i < _partsRemovedPerHit; ++i) {
					int j = _currentlyVisible.Count - 1;
					GameObject p = _currentlyVisible[j];
					p.SendMessage("OnRemovePartMsg");
					_currentlyVisible.RemoveAt(j);
				}
			}
			BroadcastMessage("OnHitMsg");

			SoundManager.PlayRandom(destructibleSounds);
		}
		else
		{
			SoundManager.PlayRandomPitch(indestructibleSound, -0.3f, 0.3f);
		}
		if (condom.isObstructedByObstacle)
		{
			condom.Despawn();
		}
	}

	public override void Encode(List<byte> data)
	{
		data.AddRange(BitConverter.GetBytes(hits));
	}

	public override void Decode(byte[] data, ref int index)
	{
		hits = BitConverter.ToInt32(data, index);
		index += sizeof(int);
		// The level's hits come after Awake, so the parts per hit follow them here.
		if (hits != 0) {
			_partsRemovedPerHit = parts.Length / hits;
		}
	}
}
