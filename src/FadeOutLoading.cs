/*
 * Copies the alpha carried by each loading fade-out notification onto this object's label,
 * listening only while enabled.
 */
using UnityEngine;

public class FadeOutLoading : MonoBehaviour
{
	private UILabel _label;
	
	private void OnEnable()
	{
		_label = GetComponent<UILabel>();
		GenericNotificationCenter<NotificationType, Notification>.AddListener( OnFadeOutUpdate, NotificationType.LoadingFadeOutUpdate);
	}
	
	private void OnDisable()
	{
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener( OnFadeOutUpdate, NotificationType.LoadingFadeOutUpdate);
	}
	
	private void OnFadeOutUpdate(Notification note)
	{
		float alpha = (float)note.data;
		_label.alpha = alpha;
	}
}
