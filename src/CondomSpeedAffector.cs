/*
 * On collision it passes speedFactor to the condom's ModifySpeed. It encodes and decodes that one
 * float as four bytes in BitConverter's machine byte order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CondomSpeedAffector : DataCodec {
	public float speedFactor = 0;

	void OnCollisionWithCondomMsg(CondomBase condom) {
		condom.ModifySpeed(speedFactor);
	}

	public override void Encode(List<byte> data)
	{
		data.AddRange(BitConverter.GetBytes(speedFactor));
	}

	public override void Decode(byte[] data, ref int index)
	{
		speedFactor = BitConverter.ToSingle(data, index);
		index += sizeof(float);
	}
}
