/*
 * Moves the object rightward at a random speed scaled by its vertical scale, and writes or reads
 * its speed range as eight bytes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class HorizontalMovementAccordingToScale : MovementBase
{
	private bool _isSetup;
	
	public float minSpeed = 300f;
	public float maxSpeed = 600f;
	
	private float _speed = 300f;
	
	private void OnEnable()
	{
		_isSetup = false;
	}

	private void Update()
	{	
		if(!_isSetup)
		{
			_speed = RandomSingleton.Instance.NextFloat(minSpeed,maxSpeed);	
			// A speed of 400 at scale 0.25 gives 100 units per second, so smaller objects drift
			// slower.
			_speed *= transform.localScale.y;
			_isSetup = true;
		}
		
		float distanceThisFrame = _speed * Time.deltaTime;
		transform.localPosition += new Vector3(distanceThisFrame,0);
	}
	
	public override void Encode (List<byte> data)
	{
		data.AddRange( BitConverter.GetBytes(minSpeed) );  //4
		data.AddRange( BitConverter.GetBytes(maxSpeed) );  //4
	}

	public override void Decode (byte[] data, ref int index)
	{
		// Reads in the order Encode wrote: minSpeed, then maxSpeed.
		minSpeed = BitConverter.ToSingle( data, index ); index += 4;
		maxSpeed = BitConverter.ToSingle( data, index ); index += 4;
	}
}
