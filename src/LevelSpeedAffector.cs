/*
 * On its first dispenser collision after each enable, this level object plays its sound and posts
 * ChangeLevelSpeed with its event. It also serializes that event's three values for the level
 * data.
 */
using System;
using System.Collections.Generic;

public class LevelSpeedAffector : DataCodec
{
	public ChangeLevelSpeedEvent changeLevelSpeedEvent;
	public SoundEvent soundEvent;
	
	/// <summary>
	/// Reset in OnEnable, so a pooled or re-enabled object triggers once per enable.
	/// </summary>
	private bool _alreadyHit;
	
	private void OnEnable()
	{
		_alreadyHit = false;
	}
	
	private void OnCollisionWithDispenserMsg()
	{
		if (_alreadyHit == false)
		{
			_alreadyHit = true;
			
			SoundManager.Play(soundEvent);
			GenericNotificationCenter.Post(NotificationType.ChangeLevelSpeed, changeLevelSpeedEvent);
		}
	}
	
	/// <summary>
	/// Writes speedFactor, transitionTime and resetAfterTime in that order; Decode reads them back
	/// as three 4-byte singles in the same order.
	/// </summary>
	public override void Encode(List<byte> data)
	{
		data.AddRange(BitConverter.GetBytes(changeLevelSpeedEvent.speedFactor));
		data.AddRange(BitConverter.GetBytes(changeLevelSpeedEvent.transitionTime));
		data.AddRange(BitConverter.GetBytes(changeLevelSpeedEvent.resetAfterTime));
	}
	
	/// <summary>
	/// Advances index by 12 in total, so the caller can keep decoding from the same buffer.
	/// </summary>
	public override void Decode(byte[] data, ref int index)
	{
		changeLevelSpeedEvent.speedFactor = BitConverter.ToSingle(data, index);
		index += 4;
		changeLevelSpeedEvent.transitionTime = BitConverter.ToSingle(data, index);
		index += 4;
		changeLevelSpeedEvent.resetAfterTime = BitConverter.ToSingle(data, index);
		index += 4;
	}
}
