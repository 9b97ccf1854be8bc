/*
 * Keeps a sprite hidden until OnHitMsg, then shows it at full alpha and fades it out over 0.3 s.
 */
using UnityEngine;

public class CellPartHitEffect : MonoBehaviour
{
	const float FADE_TIME = 0.3f;

	UISprite sprite;

	void Awake()
	{
		sprite = GetComponent<UISprite>();
		sprite.enabled = false;
	}

	void OnHitMsg() {
		sprite.enabled = true;
		sprite.alpha = 1f;
		sprite.FadeTo(0f, FADE_TIME, 0f, null, MyTween.Loop.none, 0);
	}
}
