using System.Collections.Generic;
using UnityEngine;

public class OrientTowardsMovement : MovementBase
{
	private Transform _transform;

	private Vector3 _oldPos;

	private void Awake()
	{
		_transform = transform;
	}

	/// <summary>
	/// Turns z to face the step taken since the last call, measured from Vector3.right, and keeps
	/// the x and y rotation. With no step the heading stays as it is.
	/// </summary>
	private void CustomFixedUpdate()
	{
		if (_transform.localPosition == _oldPos)
		{
			return;
		}
		Vector3 direction = (_transform.localPosition - _oldPos).normalized;
		float z = Quaternion.FromToRotation(Vector3.right, direction).eulerAngles.z;
		Vector3 eulerAngles = _transform.rotation.eulerAngles;
		eulerAngles.z = z;
		_transform.rotation = Quaternion.Euler(eulerAngles);
		_oldPos = _transform.localPosition;
	}

	public override void Encode(List<byte> data)
	{
	}

	public override void Decode(byte[] data, ref int index)
	{
	}
}
