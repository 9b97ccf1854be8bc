/*
 * Counts down the match time once notifications have started the timer and enemy spawning, posting
 * the time left and a game-over transition when it runs out. The instance survives scene loads,
 * subscribes to notifications in Awake and unsubscribes in OnDestroy. OnStartTimer sets the time,
 * OnStartSpawningEnemies starts the countdown and OnTimeBonus adds seconds, while an outside
 * caller must drive CustomFixedUpdate each step. It also keeps server timestamps for the match and
 * shifts the start forward by each pause's length.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public class TimeManager : MonoBehaviour
{
	private static TimeManager _instance;
	
	private float _timeLeft = 0;
	private bool _isSpawningEnemies = false;
	
	public static TimeManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(TimeManager)) as TimeManager;
				
				if(_instance == null)
				{
					AVDebug.LogError(string.Format("No gameObject with {0} component exists. Make sure to create a gameObject with {0} component",new StackFrame().GetMethod().DeclaringType));
				}
				
			}
			
			return _instance;
		}
	}
	
	private void Awake()
	{
		if(_instance != null && _instance != this)
		{
			AVDebug.LogWarning(string.Format("{0} Instance already exists on another gameObject. Destroying this gameObject {1}", GetType().Name, gameObject.name));
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad(gameObject);
		
		// Stays disabled until OnStartTimer enables it, and OnGameOver disables it again.
		enabled = false;
		
		RegisterListeners();
	}
	
	private void OnDestroy()
	{
		UnregisterListeners();
	}
	
	public bool IsReachingEndOfLevel
	{
		get
		{
			// True within the last 10 seconds, and also before any timer is set, since _timeLeft
			// starts at 0.
			return _timeLeft <= 10;
		}
	}

    /// <summary>
    /// The time when this match was first stared
    /// </summary>
    public long StartServerTime { get; set; }

    /// <summary>
    /// The time the match has ended
    /// </summary>
    public long EndServerTime { get; set; }

    /// <summary>
    /// Hold last time a puase/resume action occured
    /// </summary>
    public long PauseStartServerTime { private get; set; }

    /// <summary>
    ///  The time at which we go back from the PAUSE level, this is used to extend the end time of the match
    /// </summary>
    public long PauseEndServerTime
    {
        set
        {
            // Example: a pause that starts at 1000 and ends at 1500 moves StartServerTime forward
            // by 500. PauseStartServerTime must be set first, or the whole resume time is added.
            StartServerTime += (value - PauseStartServerTime);
            PauseStartServerTime = 0;
        }
    }

	#region Listeners
	private void RegisterListeners()
	{
		GenericNotificationCenter<NotificationType, Notification>.AddListener(OnStartTimer, NotificationType.StartGameTimer);
		GenericNotificationCenter<NotificationType, Notification>.AddListener(OnStartSpawningEnemies, NotificationType.StartSpawningEnemies);
		GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameOver, NotificationType.GameOver);
		GenericNotificationCenter<NotificationType, Notification>.AddListener(OnTimeBonus, NotificationType.TimeBonus);
		
		DebugViewManager.OnDebugView += OnDebugView;
	}
	
	private void UnregisterListeners()
	{
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnStartTimer, NotificationType.StartGameTimer);
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnStartSpawningEnemies, NotificationType.StartSpawningEnemies);
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameOver, NotificationType.GameOver);
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnTimeBonus, NotificationType.TimeBonus);
		
		DebugViewManager.OnDebugView -= OnDebugView;
	}

	private void OnDebugView()
	{
		// A debug-view button that ends the match at once through the same path as a real timeout.
		if(GUILayout.Button("Fake Time Up"))
		{
			TimeUp();
		}
	}
	#endregion Listeners
	
	public void CustomFixedUpdate()
	{
		// The time between StartGameTimer and StartSpawningEnemies is not deducted.
		if(!_isSpawningEnemies)
		{
			return;
		}
		
		_timeLeft -= Time.deltaTime;
		
		if(_timeLeft <= 0)
		{
			// TimeUp resets _timeLeft to 0, so the update posted below reports 0 rather than a
			// negative value.
			TimeUp();
		}
		
		GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.TimeLeftUpdate, _timeLeft);
	}
	
	private void OnStartTimer(Notification note)
	{
		enabled = true;
		
		_isSpawningEnemies = false;
		
		// The data must be a boxed int; unboxing any other type, even a float, throws
		// InvalidCastException.
		_timeLeft = (int)note.data;
	}
	
	private void OnStartSpawningEnemies(Notification note)
	{
		_isSpawningEnemies = true;
	}
	
	private void OnGameOver(Notification note)
	{
		enabled = false;
	}
	
	private void OnTimeBonus(Notification note)
	{
		// Same boxed-int requirement as OnStartTimer; the bonus is added even while the countdown
		// is paused before spawning.
		int timeBonus = (int)note.data;
		_timeLeft += timeBonus;
		// The localized text is used as a format string, with the bonus seconds as its first
		// argument.
		GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.Announcement, string.Format(Localization.instance.Get("timeBonus.text"), timeBonus));
	}
	
	private void TimeUp()
	{
		GameOverData gameOverData = new GameOverData(GameOverData.Reason.TimeUp, null);
		
		GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.TransitToGameOver, gameOverData);
		_timeLeft = 0;
	}
}
