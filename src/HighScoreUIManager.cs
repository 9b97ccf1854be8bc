using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manages High Score Screen
/// </summary>
public class HighScoreUIManager : MonoBehaviour 
{		
	public enum ScoreViewMode
	{
		HowToPlay,						
		GameOver,
		CombinedLeaderboard,
	}
	
	private static HighScoreUIManager _instance;
	/// <summary>
	/// Lazy singleton: looks the scene up on first access and logs an error if no instance exists,
	/// in which case it returns null.
	/// </summary>
	public static HighScoreUIManager Instance
	{
		get
		{					
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(HighScoreUIManager)) as HighScoreUIManager;
				if(_instance == null) 
				{
					Debug.LogError("No gameObject with HighScoreUIManager component exists. Make sure to create a gameObject with HighScoreUIManager component");
				}
			}												
			return _instance; 			
		}
	}
	
	[HideInInspector]
	public ScoreViewMode scoreViewMode;	
		
	/// <summary>
	/// The root game object to show when player finishes a game
	/// </summary>
	public GameObject gameOverUI;	

	/// <summary>
	/// The root game object of the UI for How To Play overlay
	/// </summary>
	public GameObject howToPlay;	
			
	/// <summary>
	/// A series of screens shown immediately before the help screen
	/// </summary>
	public ScreenBase sponsorScreen;	
	
	/// <summary>
	/// Buttons for miscellaneous not part of game play some useful and some not so useful like SocialLogin button, Twitter Button, TiltControl Toggle button
	/// </summary>
	public GameObject[] miscellaneousButtons;

	/// <summary>
	/// The button change to the level selected
	/// </summary>
	public ButtonLevelSelector nextButton;

	/// <summary>
	/// the box who will show "Buy Wave" in UI
	/// </summary>
	public GameObject WaveButtonBuy;

	/// <summary>
	/// The UILabel of nextButton
	/// </summary>
	public UILabel ButtonLabelNext;
				
	void Awake()
	{
		// Only the first instance is kept and survives scene loads; later copies destroy
		// themselves.
		if(_instance != null && _instance != this)
		{
			Debug.LogWarning("HighScoreUIManager instance already exists on another gameObject. Destroying this gameObject HighScoreUIManager");
			Destroy(gameObject);						
			return;
		}
		_instance = this;				
		DontDestroyOnLoad(gameObject);			
	}
	
	void OnEnable()
	{		
		StartCoroutine(EnableUIAccordingToModeCoroutine());
	}
	
	IEnumerator EnableUIAccordingToModeCoroutine()
	{		
		//Wait for one frame to make sure everything is alright.
		//Not waiting casues several errors to fire when selecting next level 
		//via the how to play screen immediatelty after completing game
		yield return null;
		
		//Do Common Initialization
		gameOverUI.SetActive(false);
		howToPlay.SetActive(false);
				
		switch(scoreViewMode)
		{
			case ScoreViewMode.HowToPlay:
				howToPlay.SetActive(true);
				// The buy button shows only on levels 1, 3, 5, 7 and 9 as shown to the player,
				// which are zero-based indices 0, 2, 4, 6 and 8.
				if(LevelsManager.Instance.CurrentLevelIndex+1==1 || LevelsManager.Instance.CurrentLevelIndex+1==3 || 
					LevelsManager.Instance.CurrentLevelIndex+1==5 || LevelsManager.Instance.CurrentLevelIndex+1==7 ||
					LevelsManager.Instance.CurrentLevelIndex+1==9)
				{
					WaveButtonBuy.SetActive(true);					
				}
				else
				{
					WaveButtonBuy.SetActive(false);
				}
				EnableMiscellaneousButtons(true);				
				break;
			case ScoreViewMode.GameOver:
				Logger.LogFlurryEvent("Showed Fullscreen Ad");
				gameOverUI.SetActive(true);				
				// Index + 2 is the one-based number of the next level.
				ButtonLabelNext.text=string.Format(Localization.instance.Get("scores.next"), LevelsManager.Instance.CurrentLevelIndex+2)   ;
				if(FacebookHelper.Instance.IsLoggedIn())
				{
					FacebookHelper.Instance.QueryHasLikedPage();
				}
				// The next button appears only when the saved "Level" value is above the next
				// level's one-based number and the current level is not the last one.
				int unlockedLevel=PlayerPrefs.GetInt("Level");
				if(LevelsManager.Instance.CurrentLevelIndex==LevelsManager.Instance.levels.Length-1)
                {
                    nextButton.gameObject.SetActive(false);
                }else if(unlockedLevel>LevelsManager.Instance.CurrentLevelIndex+1)
				{
					Debug.Log("curLEvel > LevelsManager.Instance.CurrentLevelIndexs"); 
                    nextButton.gameObject.SetActive(true);
                    nextButton.levelIndex = (LevelsManager.Instance.CurrentLevelIndex+1);
                }else{
					
					nextButton.gameObject.SetActive(false);
				}
				break;
			case ScoreViewMode.CombinedLeaderboard:															
				EnableMiscellaneousButtons(false);				
				break;			
			default:
				AVDebug.LogError("Score View Mode " + scoreViewMode + " not handled");
				break;
		}
	}	
	
	void EnableMiscellaneousButtons(bool isEnabled)
	{
	}
}
