/*
 * A click plays an available Vungle ad and sets the menu's ad state to SpermKiller.
 */
using UnityEngine;

public class BuySpermicidalWave : MonoBehaviour 
{
	private void OnClick()
	{
		if (Vungle.isAdvertAvailable())
		{
			Vungle.playAd(false, string.Empty);
			MenuManager._instance.CurState = MenuManager.StateAd.SpermKiller;
		}
	}
}
