/*
 * Particle effect that tracks a wave's world position in LateUpdate but keeps its own z.
 * StartFollowing turns emission on. The target going inactive, or GameOver, drops the target and
 * turns emission off. Pause moves the effect to z 5, and resume or enable restores the z captured
 * at Awake.
 */
using UnityEngine;

public class SpermicidalWaveFollower : MonoBehaviour 
{
	private Transform _target;
	private Transform _cachedTransform;
	private float _originalZPosition;

	private void Awake()
	{
		_cachedTransform = transform;
		// Read once at Awake; pause and resume switch between this value and 5.
		_originalZPosition = _cachedTransform.position.z;
		
		GenericNotificationCenter.AddListener(OnGameOver, NotificationType.GameOver);
		GenericNotificationCenter.AddListener(OnGamePause, NotificationType.GamePause);
		GenericNotificationCenter.AddListener(OnGameResume, NotificationType.GameResume);
	}
	
	private void OnDestroy()
	{
		GenericNotificationCenter.RemoveListener(OnGameOver, NotificationType.GameOver);
		GenericNotificationCenter.RemoveListener(OnGamePause, NotificationType.GamePause);
		GenericNotificationCenter.RemoveListener(OnGameResume, NotificationType.GameResume);
	}
	
	private void OnEnable()
	{
		ChangeZPosition(_originalZPosition);
	}
	
	private void LateUpdate()
	{
		if (_target != null)
		{
			// Once the target is inactive, following ends and emission stops.
			if (_target.gameObject.activeSelf) 
			{
				Vector3 goalPosition = _target.position;
				// Keeps this object's z, so the pause depth is not overwritten while following.
				goalPosition.z = _cachedTransform.position.z;
				_cachedTransform.position = goalPosition;
			}
			else
			{
				StopFollowing();
			}
		}
	}
	
	private void OnGameOver(Notification note)
	{
		StopFollowing();
	}
	
	private void OnGamePause(Notification note)
	{
		ChangeZPosition(5);
	}
	
	private void OnGameResume(Notification note)
	{
		ChangeZPosition(_originalZPosition);
	}
	
	public void StartFollowing(Transform target)
	{
		_target = target;
		GetComponent<ParticleSystem>().enableEmission = true;
	}
	
	private void StopFollowing()
	{
		_target = null;
		GetComponent<ParticleSystem>().enableEmission = false;
	}
	
	private void ChangeZPosition(float newZ)
	{
		Vector3 goalPosition = _cachedTransform.position;
		goalPosition.z = newZ;
		_cachedTransform.position = goalPosition;
	}
}
