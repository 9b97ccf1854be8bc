/*
 * Swings an object's local y back and forth between yStart and yEnd, eased by SmoothStep on a
 * parameter t that runs from 0 to 1 and back. Equal ends turn the movement off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class VerticalMovement : MovementBase
{
	public float yStart;
	public float yEnd;
	public float time;

	private bool isGoingTowardsEnd;
	private float t;
	private float tSpeed;


	void OnSpawnMsg()
	{
		if (yStart == yEnd)
		{
			return;
		}

		Vector3 pos = transform.localPosition;
		pos.y = yStart;
		transform.localPosition = pos;

		isGoingTowardsEnd = true;
		t = 0;
	}

	void CustomFixedUpdate()
	{
		if (yStart == yEnd)
		{
			return;
		}

		if (isGoingTowardsEnd)
		{
			t += tSpeed * Time.deltaTime;
			// Overshoot is clamped and the direction flips, so the turn happens at the exact end
			// point.
			if (t > 1)
			{
				t = 1;
				isGoingTowardsEnd = false;
			}
		}
		else
		{
			t -= tSpeed * Time.deltaTime;
			if (t < 0)
			{
				t = 0;
				isGoingTowardsEnd = true;
			}
		}

		Vector3 pos = transform.localPosition;
		pos.y = Mathf.SmoothStep(yStart, yEnd, t);
		transform.localPosition = pos;
	}

	public override void Encode(List<byte> data)
	{
		data.AddRange(BitConverter.GetBytes(yStart));
		data.AddRange(BitConverter.GetBytes(yEnd));
		data.AddRange(BitConverter.GetBytes(time));
	}

	public override void Decode(byte[] data, ref int index)
	{
		yStart = BitConverter.ToSingle(data, index);
		index += sizeof(float);

		yEnd = BitConverter.ToSingle(data, index);
		index += sizeof(float);

		time = BitConverter.ToSingle(data, index);
		index += sizeof(float);

		// The rate is set only here: a time of 2 gives 0.5 per second, so each leg takes two
		// seconds.
		tSpeed = 1.0f / time;
	}
}
