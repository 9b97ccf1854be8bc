/*
 * Lays out a row of pooled rings leftward from ringsAnchor with fading alpha, once per enable, and
 * despawns them when disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class RingsManager : MonoBehaviour 
{
	const float SPACING_BETWEEN_RINGS = 475;
	public Transform ringsAnchor;
	public PoolObject ringPrefab;
	List<PoolObject> _placedRings = new List<PoolObject>();
	
	void OnDisable()
	{
		foreach(PoolObject p in _placedRings)
		{
			p.Despawn();
		}		
		_placedRings.Clear();
	}
	
	public void CreateUpTo(float endX)
	{
		// Rings are built only once, until OnDisable clears them, so repeated score refreshes
		// reuse the same row.
		if(_placedRings.Count != 0) return;
		
		// For example, CreateUpTo(3000) gives (int)6.31 = 6 rings at x = 0, -475, and so on down
		// to -2375.
		int total = (int)(endX/SPACING_BETWEEN_RINGS);
		Pool pool = Pool.Get(ringPrefab);
		for(int i = 0; i < total; i++)
		{
			PoolObject ring = pool.Spawn(false);
			_placedRings.Add(ring);
			Transform t = ring.transform;
			Vector3 scale = t.localScale;
			t.parent = ringsAnchor;
			t.localScale = scale;
			t.localPosition = new Vector3(-i * SPACING_BETWEEN_RINGS, 0);
			// i is always below total, so perc runs from 0 up to (total - 1) / total and never
			// reaches 1.
			float perc = (float)i/(float)total;			
			ring.GetComponent<Ring>().SetAlphaFromPercentage(perc);
		}
	}
}
