/*
 * Moves the object along local y on a sine wave between minus and plus amplitude, keeping its x,
 * from a random phase each time it is enabled. Encode and Decode carry the two tuning floats in a
 * fixed order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SineMovement : MovementBase
{
	public float amplitude = 200f;

	public float phasorSpeed = 1f;

	private float _phasorAngle;

	private Transform _transform;

	private void Awake()
	{
		_transform = transform;
	}

	private void OnEnable()
	{
		_phasorAngle = RandomSingleton.Instance.NextFloat(0f, Mathf.PI * 2f);
	}

	private void CustomFixedUpdate()
	{
		if (!enabled)
		{
			return;
		}
		_phasorAngle += phasorSpeed * Time.deltaTime;
		// With amplitude 200, y spans -200 to 200; the two-argument Vector3 sets local z to 0.
		_transform.localPosition = new Vector3(_transform.localPosition.x, Mathf.Sin(_phasorAngle) * amplitude);
	}

	public override void Encode(List<byte> data)
	{
		data.AddRange(BitConverter.GetBytes(amplitude));
		data.AddRange(BitConverter.GetBytes(phasorSpeed));
	}

	public override void Decode(byte[] data, ref int index)
	{
		amplitude = BitConverter.ToSingle(data, index);
		index += 4;
		phasorSpeed = BitConverter.ToSingle(data, index);
		index += 4;
	}
}
