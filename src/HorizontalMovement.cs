/*
 * Moves an entity along x, or along its own right axis, at a speed picked randomly per spawn plus
 * a fake scroll speed. The entity's min/max speed and orientation flag round-trip through a byte
 * encoding.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class HorizontalMovement : MovementBase
{
	public float minSpeed = 300;
	public float maxSpeed = 600;

	public bool useOrientation;

	#region Variables - Private

	private float _speed = 300f;
	#endregion

	#region Methods

	#region Messages
	private void OnSpawnMsg()
	{
		_speed = RandomSingleton.Instance.NextFloat( minSpeed, maxSpeed );
	}

	private void CustomFixedUpdate()
	{
		Vector3 right;
		if ( useOrientation )
		{
			right = transform.right;
		}
		else
		{
			right = new Vector3( 1, 0 );
		}
		// With a scroll factor of 1, a speed of 400 and a 0.02 s step: (300 + 400) × 0.02 = 14
		// units.
		float offset = ( FAKED_SCROLLING_SPEED * ScrollingManager.Instance.CurrentScrollingSpeedFactor + _speed ) * Time.deltaTime;
		transform.localPosition += new Vector3( offset * right.x, offset * right.y );
	}

	#endregion

	/// <summary>
	/// Writes 9 bytes: two 4-byte floats, then a 1-byte bool. Decode must read them in the same
	/// order.
	/// </summary>
	public override void Encode( List<byte> data )
	{
		data.AddRange( BitConverter.GetBytes( minSpeed ) );
		data.AddRange( BitConverter.GetBytes( maxSpeed ) );
		data.AddRange( BitConverter.GetBytes( useOrientation ) );
	}

	public override void Decode( byte[] data, ref int index )
	{
		minSpeed = BitConverter.ToSingle( data, index );
		index += sizeof( float );

		maxSpeed = BitConverter.ToSingle( data, index );
		index += sizeof( float );

		useOrientation = BitConverter.ToBoolean( data, index );
		index += sizeof( bool );
	}
	#endregion
}
