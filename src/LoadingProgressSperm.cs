/*
 * Moves the object along x to track loading progress, then on fade-out plays a sound and slides it
 * off the right edge before destroying it.
 */
using UnityEngine;

public class LoadingProgressSperm : MonoBehaviour
{
	public float minX;
	public float maxX = 634;
	public float offRightScreenX = 1000;
	private float _targetX;
	public float smoothFactor = 0.8f;
	
	private void OnEnable()
	{
		GenericNotificationCenter<NotificationType, Notification>.AddListener( OnLoadingProgress, NotificationType.LoadingProgress);
		GenericNotificationCenter<NotificationType, Notification>.AddListener( OnLoadingStartFadeOut, NotificationType.LoadingStartFadeOut);
	}
	
	private void OnDisable()
	{
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener( OnLoadingProgress, NotificationType.LoadingProgress);
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener( OnLoadingStartFadeOut, NotificationType.LoadingStartFadeOut);
	}
	
	private void Update()
	{
		Vector3 currentPos = transform.localPosition;
		// Each frame closes 80% of the remaining gap by default: from 0 toward 100 it goes to 80,
		// then 96, then 99.2, so the speed depends on frame rate.
		currentPos.x = _targetX * smoothFactor + currentPos.x * (1-smoothFactor);
		transform.localPosition = currentPos;
	}
	
	private void OnLoadingProgress(Notification note)
	{
		float percentage = (float)note.data;
		// Progress 0.5 with minX 0 and maxX 634 targets x 317.
		_targetX = Mathf.Lerp(minX, maxX, percentage);
	}
	
	private void OnLoadingStartFadeOut(Notification note)
	{
		// Disabling stops Update from fighting the tween and removes both listeners.
		enabled = false;
		SoundManager.Play(SoundEvent.spermout);
		iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "x", offRightScreenX, "time", 1, "easetype", iTween.EaseType.easeInCubic, "oncomplete", "OniTweenComplete", "oncompletetarget", gameObject));
    }
	
	private void OniTweenComplete()
	{
		Destroy(gameObject);
	}
}
