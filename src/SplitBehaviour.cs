/*
 * Splits a pooled object in two when its local x first crosses splitAtX from below, unless a
 * HitSomething notification named it first. The clone and the original tilt apart to +45 and -45
 * degrees over 0.25 s. When the original's tween completes, both rotate back to zero.
 */
using UnityEngine;
using System.Collections;

public class SplitBehaviour : MonoBehaviour
{
	const float TIME_TO_ROTATE = 0.25f;
	const float TIME_TO_RESET_ROTATION = 0.25f;

	public float splitAtX = 500;

	float _lastX;

	PoolObject _poolObject;
	PoolObject _clone;

	bool _canSplit = true;
	
	
	void Awake()
	{
		_poolObject = GetComponent<PoolObject>();
	}

	void OnEnable()
	{
		GenericNotificationCenter<NotificationType, Notification>.AddListener(OnHitSomething, NotificationType.HitSomething);
		// Each enable re-allows splitting after a hit has disabled it.
		_canSplit = true;
	}
	
	void OnDisable()
	{
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnHitSomething, NotificationType.HitSomething);
		iTween.Stop(gameObject);
	}

	void OnDrawGizmos() {
		Gizmos.matrix = transform.parent.localToWorldMatrix;
		Gizmos.color = Color.green;
		Gizmos.DrawLine(new Vector3(splitAtX, -400), new Vector3(splitAtX, 400));
	}

    void CustomFixedUpdate() {
		if (!_canSplit) {
			return;
		}

		float x = transform.localPosition.x;
		// The previous x must be below the line and the current x at or past it, so an object
		// already past the line never splits.
		if (_lastX < splitAtX && x >= splitAtX) {
			SoundManager.Play(SoundEvent.splitting);
			_clone = _poolObject.GetClone();
			if (_clone == null) {
				// The pool has no object left for a clone, so this one goes on unsplit.
				_lastX = x;
				return;
			}
			GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.ClonedAnEnemy, _clone);

			// The clone starts with its last x past the line, so it does not split again on its
			// own next step.
			_clone.GetComponent<SplitBehaviour>()._lastX = x;

			iTween.RotateTo(_clone.gameObject, iTween.Hash("usefixedupdate", true, "rotation", new Vector3(0, 0, 45), "time", TIME_TO_ROTATE));
			iTween.RotateTo(gameObject, iTween.Hash("usefixedupdate", true, "rotation", new Vector3(0, 0, -45), "time", TIME_TO_ROTATE, "oncomplete", "OniTweenFinishedStartSplitRotation", "oncompletetarget", gameObject));
		}

		_lastX = x;
	}

	void OnHitSomething(Notification note)
	{
		HitEvent hit = (HitEvent)note.data;
		if (hit.hitObject == gameObject)
		{
			_canSplit = false;
		}
	}

	void OniTweenFinishedStartSplitRotation()
	{
		Hashtable args = iTween.Hash("usefixedupdate", true, "time", TIME_TO_RESET_ROTATION, "rotation", Vector3.zero, "easetype", iTween.EaseType.easeInOutSine);
		iTween.RotateTo(_clone.gameObject, args);
		iTween.RotateTo(gameObject, args);
		_clone = null;
	}
}
