/*
 * Movement behaviours that enable on spawn and disable when an enemy is captured.
 */
using UnityEngine;

public abstract class MovementBase : DataCodec
{
	protected const float FAKED_SCROLLING_SPEED = 300f;

	#region Methods

	#region Messages

	private void OnSpawnMsg()
	{
		enabled = true;
	}

	private void OnDisableMovementMsg()
	{
		enabled = false;
	}
	#endregion
	#endregion
}
