/*
 * On OnRemovePartMsg it shrinks the object to 1% scale over FADE_TIME. Each enable stops running
 * tweens and restores unit scale.
 */
using UnityEngine;

public class CellPartRemoveEffect : MonoBehaviour
{
	public const float FADE_TIME = 0.3f;

	void OnEnable()
	{
		iTween.Stop(gameObject);
		transform.localScale = Vector3.one;
	}

	void OnRemovePartMsg()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 0.01f, "time", FADE_TIME, "easetype", iTween.EaseType.easeInBack));
	}
}
