/*
 * Fades one ring's background in and its border out as its position along the strip goes from 0 to
 * 1.
 */
using UnityEngine;

public class Ring : MonoBehaviour 
{	
	private const float MAX_BG_ALPHA = 0.8f;
	private const float MAX_BORDER_ALPHA = 0.5f;
	private const float MIN_BORDER_ALPHA = 0.1f;
	public UISprite backgroundSprite;
	public UISprite borderSprite;
	
	public void SetAlphaFromPercentage(float percentage)
	{
		backgroundSprite.alpha = MAX_BG_ALPHA * percentage;
		// For example, percentage 0 gives background 0 and border 0.5; percentage 1 gives
		// background 0.8 and border 0.1.
		borderSprite.alpha = MIN_BORDER_ALPHA + 0.4f * (1 - percentage);			
	}
}
