/*
 * Grants its time bonus once per spawn: spawning enables the collider, and the first dispenser
 * collision posts the bonus and disables it. Each fixed step, it broadcasts CustomFixedUpdate to
 * itself and its children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Checkpoint : DataCodec
{
	[Range(0f, 30f)]
	public int timeBonus = 10;

	private Collider _collider;

	private void Awake()
	{
		_collider = GetComponent<Collider>();
	}

	private void OnSpawnMsg()
	{
		_collider.enabled = true;
	}

	private void OnCollisionWithDispenserMsg()
	{
		if (_collider.enabled)
		{
			GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.TimeBonus, timeBonus);
			_collider.enabled = false;
		}
	}

	public override void Encode(List<byte> data)
	{
		data.AddRange(BitConverter.GetBytes(timeBonus));
	}

	public override void Decode(byte[] data, ref int index)
	{
		timeBonus = BitConverter.ToInt32(data, index);
		// Skips the 4-byte Int32 that Encode wrote, so the next reader starts at the right place.
		index += 4;
	}

	private void FixedUpdate()
	{
		BroadcastMessage("CustomFixedUpdate");
	}
}
