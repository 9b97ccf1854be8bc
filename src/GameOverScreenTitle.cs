/*
 * Sets the game-over title from a localized format string, choosing the finished or unfinished
 * text by the menu's Finish flag, then clears that flag.
 */
using UnityEngine;

public class GameOverScreenTitle : MonoBehaviour 
{
	public UILabel title;
	
	public void OnActive()
	{
		if(MenuManager._instance.Finish == true)
		{
            Debug.Log("Finish");
			title.text = string.Format(Localization.instance.Get("scoreSummary.title.finished"),LevelsManager.Instance.CurrentLevelIndex);
		}
		else
		{
			title.text = string.Format(Localization.instance.Get("scoreSummary.title.nofinished"),LevelsManager.Instance.CurrentLevelIndex + 1);
		}
		
		MenuManager._instance.Finish = false; 
	}
}
