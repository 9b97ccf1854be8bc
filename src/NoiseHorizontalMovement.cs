/*
 * Moves an object along its right vector or plain +x each fixed step. The speed is the scrolled
 * speed plus the object's own speed scaled by Perlin noise. Clones use fixed midpoint values
 * instead of random ones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NoiseHorizontalMovement : MovementBase
{
	public int minSpeed = 600;
	public int maxSpeed = 1500;
	public float noiseSpeed = 1.0f;
	public bool useOrientation = false;


	int _speed;
	float _noiseX;
	float _noiseY;
	PoolObject _poolObject;


	void Awake()
	{
		_poolObject = GetComponent<PoolObject>();
	}


	void OnSpawnMsg()
	{
		if (!_poolObject.isClone)
		{
			_speed = RandomSingleton.Instance.NextInt(minSpeed, maxSpeed);
			_noiseY = RandomSingleton.Instance.NextFloat();
		}
		else
		{
			AVDebug.Log("Clone: using constants not random stuff");

			// For 600 and 1500, a clone gets 1050 before noise scaling.
			_speed = (minSpeed + maxSpeed)/2;
			_noiseY = 0.5f;
		}
	}


	void CustomFixedUpdate()
	{
		_noiseX += noiseSpeed * Time.deltaTime;
		_noiseX %= 1.0f;

		float noise = Mathf.PerlinNoise(_noiseX, _noiseY);

		Vector3 moveDirection;
		if (useOrientation)
		{
			moveDirection = transform.right;
		}
		else
		{
			moveDirection = new Vector3(1, 0);
		}

		// With noise near 0.5 and a speed of 1050, about 525 units per second are added to the
		// scrolling term.
		float speed = (FAKED_SCROLLING_SPEED*ScrollingManager.Instance.CurrentScrollingSpeedFactor + _speed*noise)*Time.deltaTime;

		transform.localPosition += new Vector3(speed*moveDirection.x, speed*moveDirection.y);
	}


	public override void Encode(List<byte> data)
	{
		data.AddRange(BitConverter.GetBytes(minSpeed));
		data.AddRange(BitConverter.GetBytes(maxSpeed));
		data.AddRange(BitConverter.GetBytes(noiseSpeed));
		// Thirteen bytes in total: two ints, a float and a one-byte bool, which Decode reads back
		// in the same order.
		data.AddRange(BitConverter.GetBytes(useOrientation));
	}


	public override void Decode(byte[] data, ref int index)
	{
		minSpeed = BitConverter.ToInt32(data, index);
		index += sizeof(int);

		maxSpeed = BitConverter.ToInt32(data, index);
		index += sizeof(int);

		noiseSpeed = BitConverter.ToSingle(data, index);
		index += sizeof(float);

		useOrientation = BitConverter.ToBoolean(data, index);
		index += sizeof(bool);
	}
}
