/*
 * Spins this object around the world Z axis through rotationPoint at a random speed chosen each
 * time it is enabled.
 */
using UnityEngine;

public class ConstantRotation : MonoBehaviour
{
	private static Vector3 _zAxis = new Vector3(0, 0, 1);
	private float _rotationSpeed;
	public float minRotationSpeed = 100f;
	public float maxRotationSpeed = 400f;
	public bool canBeNegative;

	public Transform rotationPoint;

	private Transform _transform;

	void Start()
	{
		_transform = transform;
	}

	void OnEnable()
	{
		_rotationSpeed = Random.Range(minRotationSpeed, maxRotationSpeed);
		if (canBeNegative)
		{
			// Even odds of reversing direction.
			_rotationSpeed *= Random.value < 0.5f ? -1 : 1;
		}
	}

	void Update()
	{
		// Scaling by deltaTime makes the speed degrees per second, independent of frame rate.
		_transform.RotateAround(rotationPoint.position, _zAxis, _rotationSpeed * Time.deltaTime);
	}
}
