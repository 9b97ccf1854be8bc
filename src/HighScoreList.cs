/*
 * Lays out score avatars along a horizontally scrolling strip under anchor: each refresh slides
 * the current avatars off, waits, despawns them, then fetches scores for the current view. The
 * scores can be global, Facebook friends, combined, or just the local best score when offline.
 * SetScores spreads up to ten avatars in a first group and the rest in a second group 1500 units
 * further left. Each avatar gets a jittered y slot chosen so its collider avoids those already
 * placed, and the rings behind them are drawn. _playerAvatarPosition remembers where the local
 * player landed so the view can scroll to them, and Update shows the Me or Top10 button depending
 * on how far the strip is scrolled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Logic for list behind the words Top10 in the main menu
/// </summary>
[RequireComponent(typeof(HighScoreUIManager))]
[RequireComponent(typeof(RingsManager))]
[RequireComponent(typeof(FacebookDialogManager))]
public class HighScoreList : MonoBehaviour 
{
	const int PADDING_LEFT = 200;
	const int PADDING_RIGHT = 50;
	const int PADDING_TOP = 150;						
	const int PADDING_BOTTOM_BEFORE_GAME = 240;
	const int PADDING_BOTTOM_AFTER_GAME = 190;
	const int PADDING_BOTTOM_WHEN_VIEWING_GLOBAL_LEADERBOARD = 100;
	const float TOP_10_SCROLL_THRESHOLD = 100;
	const float PLAYER_FOCUS_OFFSET_X = -85;
	const float AVATAR_X_INCREMENT = 100;

	public PoolObject avatarPrefab;
	public Transform anchor;
	public GameObject buttonMe;
	public GameObject buttonTop10;
	public GameObject buttonFacebook;
	public GameObject buttonGlobal;		
	public UILabel title;	
	public ScreenBase progressIndicator;
									
	/// <summary>
	/// Avatars in placement order; CleanUp despawns and empties it, and Update reads its count to
	/// decide whether scrolling buttons apply.
	/// </summary>
	private List<PoolObject> _placedAvatars = new List<PoolObject>();	
	/// <summary>
	/// Local x/y the anchor scrolls to (negated) when focusing on the player; set by PlaceAvatar or
	/// the offline placement.
	/// </summary>
	private Vector3 _playerAvatarPosition;
	private RingsManager _ringsManager;	
	private bool _isViewingFacebookScores;
						
	#region MonoBehaviour LifeCycle

	void Awake()
	{	
		_ringsManager = GetComponent<RingsManager>();
	}
	
	void OnEnable()
	{	
		// Every enable starts in the global view, with the switch buttons disabled until the fetch
		// answers.
		SwitchToGlobalListView();		
		StartCoroutine(RefreshScoresCoroutine());
		if(!ConnectivityPollManager.HasInternet)
		{
			// Subscribes only while offline; the handler just removes itself again.
			GenericNotificationCenter<CoreNotificationType, CoreNotification>.AddListener(OnConnectivityChange,
				CoreNotificationType.ConnectivityChange);
		}
		
		FacebookHelper.AddSuccessfulLoginWithPermissionsListener(OnFacebookLogin);
	}
			
	void OnDisable()
	{		
		GenericNotificationCenter<CoreNotificationType, CoreNotification>.RemoveListener(OnConnectivityChange,
			CoreNotificationType.ConnectivityChange);		
		CleanUp();		
		if(progressIndicator.gameObject.activeInHierarchy)progressIndicator.Hide();
		FacebookHelper.RemoveSuccessfulLoginWithPermissionsListener(OnFacebookLogin);
	}			
	
	void Update()
	{			
		// Ten or fewer avatars all fit in the first group, so there is nothing to scroll between.
		if(_placedAvatars == null || _placedAvatars.Count <= 10)
		{
			buttonMe.SetActive(false);
			buttonTop10.SetActive(false);
		}
		else
		{
			// Focusing on the player moves the anchor to positive x, since avatars sit at negative
			// x; past 100 the view is treated as scrolled away from the top ten.
			if(anchor.transform.localPosition.x > TOP_10_SCROLL_THRESHOLD)
			{
				buttonMe.SetActive(false);
				buttonTop10.SetActive(true);
			}
			else
			{
				buttonMe.SetActive(true);
				buttonTop10.SetActive(false);  			
			}
		}
	}
	
	void OnConnectivityChange(CoreNotification note)
	{	
		//unsubscribe		
		GenericNotificationCenter<CoreNotificationType, CoreNotification>.RemoveListener(OnConnectivityChange,
			CoreNotificationType.ConnectivityChange);		
	}
	
	void OnFacebookLogin()	
	{		
	}
	#endregion
	
	#region Position Manipulation

	void CleanUp()
	{				
		foreach(PoolObject p in _placedAvatars)
		{
			p.Despawn();
		}		
		_placedAvatars.Clear();		
		Vector3 pos = anchor.localPosition;
		// Resetting x returns the strip to the top-ten view for the next set of avatars.
		pos.x = 0;		
		anchor.localPosition = pos;
	}
		
	public void SetScores(Score[] scores)
	{		
		int numberOfPlayers = 5;
		ShuffleBag<float> yPositionsBag = new ShuffleBag<float>(numberOfPlayers);
		// Integer maths throughout. Before a game, for example, (240 - 150) / 2 = 45. If
		// heightInPixels is 768, heightAvailable = 378, startY = -189 + 45 = -144, endY = 234, and
		// yIncrement = 378 / 5 = 75.6.
		float centerPositionAvailable = (PaddingFromBottom - PADDING_TOP) / 2;						
		int heightInPixels = (GameConstants.GAME_WIDTH * Screen.height) / Screen.width;
		int heightAvailable = heightInPixels - PADDING_TOP - PaddingFromBottom;
		float startY = (-heightAvailable / 2) + centerPositionAvailable;
		float endY = (heightAvailable / 2) + centerPositionAvailable;
		float totalRange = endY - startY;
		float yIncrement = totalRange / numberOfPlayers;
		for(int i = 0; i < numberOfPlayers; i++)
		{
			// Five evenly spaced y slots go into the bag with weight 1, and PlaceAvatar draws from
			// them.
			yPositionsBag.Add(((startY + i * yIncrement)), 1);
		}
		
		// Indices 0 to 9 form the first group. With an empty array Min gives -1, so nothing is
		// placed.
		PlaceGroupOfAvatars(0, Mathf.Min(9, scores.Length - 1), scores, yIncrement, yPositionsBag, 0);
		if(scores.Length > 10) PlaceGroupOfAvatars(10, scores.Length - 1, scores, yIncrement, yPositionsBag, -1500);
		
		//Animate Rings		
		_ringsManager.CreateUpTo(3000);
				
		//Animate scores
		for(int i = 0; i < _placedAvatars.Count; i++)
		{				
			GameObject avatarGo = _placedAvatars[i].gameObject;
			// Each avatar slides in from 1000 units to the left, starting 0.1 s after the previous
			// one.
			iTween.MoveFrom(avatarGo, iTween.Hash("islocal", true,							
						"time", 0.5f,
						"delay", 0.3f + i * 0.1f,						
						"position", avatarGo.transform.localPosition - new Vector3(1000, 0, 0),
						"easetype", iTween.EaseType.easeOutCubic));			
		}
	}		
	
	void PlaceGroupOfAvatars(
		int startIndex, 
		int endIndex, 
		Score[] scores, 
		float yIncrement, 
		ShuffleBag<float> yPositionsBag, 
		float offsetX
	)
	{
		for(int i = startIndex; i <= endIndex; i++)
		{			
			Score data = scores[i];		
			// The position restarts at zero for each group, so the second group's x comes only
			// from its own offset.
			int pos = i - startIndex;
			PlaceAvatar(data, pos, yIncrement, yPositionsBag, PADDING_RIGHT, offsetX);
		}
	}
	
	/// <summary>
	/// Places the avatar.
	/// </summary>
	/// <param name="data">
	/// A <see cref="Score"/>.
	/// </param>
	/// <param name="pos">
	/// A <see cref="System.Int32"/> starts at zero. The actual position from the left side of the anchor for the avatar.
	/// </param>
	/// <param name="yIncrement">
	/// The interval between player's positions
	/// </param>
	/// <param name="yPositionsBag">
	/// All Y positions stores in a shuffle bag to be retrieved randomly
	/// </param>
	/// <param name="paddingRight">
	/// A padding right of the avatar to be placed
	/// </param>
	void PlaceAvatar(Score data, int pos, float yIncrement, ShuffleBag<float> yPositionsBag, float paddingRight, 
		float offsetX)
	{
		PoolObject avatar = Pool.Get (avatarPrefab).Spawn(false);		
		Transform avatarTransform = avatar.transform;		
		Vector3 scale = avatarTransform.localScale;		
		// Reparenting can change the local scale, so the prefab's scale is saved first and
		// restored.
		avatarTransform.parent = anchor;		
		avatarTransform.localScale = scale;
		int count = 0;
		do
		{
			// Jitter of up to half a slot keeps avatars from lining up exactly on the slot values.
			float randomRange = yIncrement * Random.Range(0, 0.5f);
			float yPos = yPositionsBag.Next() + randomRange;	     			
			// x moves left 100 per position. For example, the third avatar of the second group
			// gets -1500 - 50 - 200 = -1750.
			float xPos = offsetX - paddingRight - pos * AVATAR_X_INCREMENT;							
			avatarTransform.localPosition = new Vector3((int)xPos, (int)yPos);
			// At most ten tries; after that the last position is kept even if it still overlaps.
			count++;
		} while(IsColliderIntersectingOthers(avatar, _placedAvatars) && count < 10);
		
		ScoreAvatar avatarCtrl = avatar.GetComponent<ScoreAvatar>();
		avatarCtrl.SetData(data);		
		if(avatarCtrl.IsLocalPlayer)
		{
			// Shifted 85 left so the focus leaves some margin before the player. At x = -1750 this
			// stores -1835, and focusing moves the anchor to x = 1323.
			_playerAvatarPosition = avatarTransform.localPosition + new Vector3(PLAYER_FOCUS_OFFSET_X, 0);
		}
		_placedAvatars.Add(avatar);
	}	
	
	void PlacePlayerAvatarWhenOffline()
	{		
		PoolObject avatar = Pool.Get (avatarPrefab).Spawn(false);		
		Transform avatarTransform = avatar.transform;		
		Vector3 scale = avatarTransform.localScale;		
		avatarTransform.parent = anchor;		
		avatarTransform.localScale = scale;
		// Subtracting -85 moves it right. With a 1024-pixel-wide screen, x = -512 + 85 = -427.
		avatarTransform.localPosition = new Vector3(-Screen.width/2 - PLAYER_FOCUS_OFFSET_X, 0);				
		
		ScoreAvatar avatarCtrl = avatar.GetComponent<ScoreAvatar>();
		Score score = new Score();
		// Rank -1 and the name "You" mark a locally built entry that has no server rank.
		score.rank = -1;
		score.score = GameDataManager.Instance.GetBestScoreForCurrentLevel();
		score.user = new User();
		score.user.name = "You";
		avatarCtrl.SetData(score);		
		_playerAvatarPosition = avatarTransform.localPosition;		
		_placedAvatars.Add(avatar);
	}
	
	void RetrieveScores()
	{
		CleanUp();
		
		if(!ConnectivityPollManager.HasInternet)
		{
			// Offline, only the stored best score for the current level is shown.
			PlacePlayerAvatarWhenOffline();
		}
		else if(HighScoreUIManager.Instance.scoreViewMode == HighScoreUIManager.ScoreViewMode.CombinedLeaderboard)
		{
			GameDatabaseManager.Instance.LoadCombinedScores(
				SocialManager.Instance.userID,			
				"combinedLeaderboard",
				10,			
				1,
				1,
				ProcessCombinedScores);
		}
		else
		{
			int levelIndex = LevelsManager.Instance.CurrentLevelIndex;		
			AVDebug.Log("Getting scores for level " + levelIndex);
			if(_isViewingFacebookScores)
			{
				SocialManager.Instance.GetFriends(
					delegate(string[] friends)
					{	
						if(friends != null)
						{						
							AVDebug.Log(string.Format("Player has {0} friends", friends.Length));
							GameDatabaseManager.Instance.LoadScores(
							SocialManager.Instance.userID,			
							friends, 
							levelIndex.ToString(),
							10,
							4,
							4,
							ProcessScores);
						}
						else
						{
							AVDebug.LogWarning("Player does not have any friends?");
							// Passing a failure still hides the progress indicator and re-enables
							// the switch buttons, without placing avatars.
							ProcessScores(false, null);
						}
					});
			}
			else
			{
				GameDatabaseManager.Instance.LoadScores(
					SocialManager.Instance.userID,				
					levelIndex.ToString(),
					10,				
					4,
					4,
					ProcessScores);
			}
		}
	}		
	
	void ProcessCombinedScores(bool success, CombinedScore[] combinedScores)
	{
		// Results arrive asynchronously and may come after OnDisable has already cleaned up, so
		// they are dropped then.
		if(!gameObject.activeInHierarchy)
		{
			return;
		}
		
		progressIndicator.Hide();
		if(success)
		{		
			Score[] scores = new Score[combinedScores.Length];
			for(int i = 0; i < combinedScores.Length; i++)
			{
				CombinedScore score = combinedScores[i];
				Score convertedScore = new Score();
				convertedScore.user = score.user;
				// Only the overall score and rank carry over into the Score shape SetScores
				// expects.
				convertedScore.score = score.overallScore;
				convertedScore.rank = score.overallRank;
				scores[i] = convertedScore;
			}
			
			SetScores(scores);
		}
		else
		{
			AVDebug.LogError("Loading Combined Scores failed");
		}
	}
	
	void ProcessScores(bool success, Score[] scores)
	{	
		if(!gameObject.activeInHierarchy)
		{
			return;
		}
		
		progressIndicator.Hide();
		// Re-enables the buttons that the view switch disabled, whether or not loading succeeded.
		UIUtils.EnableWidgets(buttonGlobal, true);
		UIUtils.EnableWidgets(buttonFacebook, true);
		if(success)
		{
			SetScores(scores);
		}
	}
	
	#endregion
	
	#region UI		
	
	IEnumerator RefreshScoresCoroutine()
	{		
		TransitionOut();
		// The wait outlasts the 0.3 s slide-out, so avatars leave the screen before RetrieveScores
		// despawns them.
		yield return new WaitForSeconds(0.5f);
		RetrieveScores();
	}	
	
	bool IsColliderIntersectingOthers(PoolObject p1, List<PoolObject> players)
	{
		// The avatar being placed is not yet in the list, so it is never compared against itself.
		foreach(PoolObject p2 in players)
		{			
			// The check uses world-space collider bounds, so it depends on the position just
			// assigned.
			Bounds p1Bounds = p1.GetComponent<Collider>().bounds;
			if(p1Bounds.Intersects(p2.GetComponent<Collider>().bounds))
			{
				return true;
			}			
		}		
		return false;
	}	

	void TransitionOut()
	{		
		//Hide current group of avatars
		for(int i = 0; i < _placedAvatars.Count; i++)
		{				
			GameObject avatarGo = _placedAvatars[i].gameObject;
			iTween.MoveTo(avatarGo, iTween.Hash("islocal", true,							
						"time", 0.3f,
						"position", avatarGo.transform.localPosition - new Vector3(1074, 0, 0),						
						"easetype", iTween.EaseType.easeInCubic));			
		}
		FocusBackOnTop10Msg();
	}
	
	#endregion UI
	
	#region Leaderboards				
	
	void HideMsg()
	{
		TransitionOut();
	}
	
	void FocusOnPlayerAvatarMsg()
	{	
		iTween.Stop(anchor.gameObject);
		iTween.MoveTo(anchor.gameObject, iTween.Hash("islocal", true,							
						"x", -(_playerAvatarPosition.x + 512),	
						"time", 0.5f,
						"easetype", iTween.EaseType.easeInOutSine));
	}
	
	void FocusBackOnTop10Msg()
	{
		iTween.Stop(anchor.gameObject);
		iTween.MoveTo(anchor.gameObject, iTween.Hash("islocal", true,							
						"x", 0,	
						"time", 0.5f,
						"easetype", iTween.EaseType.easeInOutSine));
	}	

	void ShowFacebookResultsMsg()
	{		
		SwitchToFacebookListView();		
		StartCoroutine(RefreshScoresCoroutine());
	}
	
	void ShowGlobalResultsMsg()
	{		
		SwitchToGlobalListView();		
		StartCoroutine(RefreshScoresCoroutine());
	}
		
	bool IsViewingCombinedScores()
	{
		return HighScoreUIManager.Instance.scoreViewMode == HighScoreUIManager.ScoreViewMode.CombinedLeaderboard;
	}
	
	void SwitchToGlobalListView()
	{
		_isViewingFacebookScores = false;
		if(IsViewingCombinedScores())
		{
			title.text = Localization.instance.Get("scores.combinedGlobalTitle");
		}
		else
		{
			title.text = string.Format(
				Localization.instance.Get("scores.levelGlobalTitle"), 
				LevelsManager.Instance.CurrentLevelIndex + 1);
		}
		
		buttonFacebook.SetActive(true);
		buttonGlobal.SetActive(false);

		// The switch buttons stay disabled until ProcessScores answers, which prevents overlapping
		// refreshes.
		DisableSwitchButtons();
	}
	
	void SwitchToFacebookListView()
	{
		_isViewingFacebookScores = true;
		if(IsViewingCombinedScores())
		{
			title.text = Localization.instance.Get("scores.combinedFacebookTitle");
		}
		else
		{
			title.text = string.Format(
				Localization.instance.Get("scores.levelFacebookTitle"), 
				LevelsManager.Instance.CurrentLevelIndex + 1);
		}
		
		buttonFacebook.SetActive(false);
		buttonGlobal.SetActive(true);
			
		DisableSwitchButtons();
	}
	
	void DisableSwitchButtons()
	{
		UIUtils.EnableWidgets(buttonGlobal, false);
		UIUtils.EnableWidgets(buttonFacebook, false);		
	}
						
	#endregion
	
	#region Helper Methods
	
	int PaddingFromBottom
	{
		get
		{			
			// The free vertical space depends on which menu shows the list. Unhandled states log
			// an error and fall back to PADDING_LEFT (200).
			switch(MenuManager.CurrentState)
			{
				case MenuManager.MenuState.ViewingScoresBeforeGame:
					return PADDING_BOTTOM_BEFORE_GAME;
				case MenuManager.MenuState.ViewingScoresAfterGame:
					return PADDING_BOTTOM_AFTER_GAME;
				case MenuManager.MenuState.ViewingGlobalLeaderboard:	
					return PADDING_BOTTOM_WHEN_VIEWING_GLOBAL_LEADERBOARD;
			}
			
			AVDebug.LogError("Not handling score avatars padding from bottom according to current state " + MenuManager.CurrentState);						
			return PADDING_LEFT;
		}
	}

	#endregion
}
