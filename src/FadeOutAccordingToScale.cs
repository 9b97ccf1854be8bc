/*
 * Tints this renderer with a grey level set by the parent's vertical scale, then scales that grey
 * by the alpha carried in loading fade-out notifications.
 */
using UnityEngine;

public class FadeOutAccordingToScale : MonoBehaviour
{
	private bool _isSetup;
	private float _percentageBlack;
	
	public float minAlpha = 0.1f;
	public float maxAlpha = 0.5f;
	
	private void OnEnable()
	{
		_isSetup = false;
		GenericNotificationCenter<NotificationType, Notification>.AddListener( OnFadeOutUpdate, NotificationType.LoadingFadeOutUpdate);
	}
	
	private void OnDisable()
	{
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener( OnFadeOutUpdate, NotificationType.LoadingFadeOutUpdate);
	}
	
	private void Update()
	{
		if(!_isSetup)
		{
			// With the defaults and a parent scale of 0.5, 0.1 + 0.4 * 0.5 gives 0.3; this runs on
			// the first Update after each enable, not in OnEnable.
			_percentageBlack = minAlpha + (maxAlpha - minAlpha) * transform.parent.localScale.y;
			SetBlackness(_percentageBlack);
			_isSetup = true;
		}
	}
	
	private void SetBlackness(float p)
	{
		GetComponent<Renderer>().material.SetColor("_TintColor", new Color(p,p,p,0.5f));
	}
	
	private void OnFadeOutUpdate(Notification note)
	{
		float alpha = (float)note.data;		
		SetBlackness(_percentageBlack * alpha);
	}
}
