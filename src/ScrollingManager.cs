/*
 * Drives a shared scrolling speed factor between 0 (stopped) and 1 (normal) and posts every change
 * as a ChangeScrollingSpeed notification. Game flow notifications call StopScrolling or
 * StartScrolling, which tween the factor over five seconds; the _isStoppingScrolling flag keeps a
 * repeated request from restarting a tween. ChangeLevelSpeed tweens to any factor and can schedule
 * a return to 1, which CustomFixedUpdate applies once its reset time has passed, so an outside
 * caller must run that method regularly.
 */
using UnityEngine;

public class ScrollingManager : MonoBehaviour
{
    private static ScrollingManager _instance;
    /// <summary>
    /// Finds and caches the scene's instance on first access; logs an error and returns null if
    /// none exists.
    /// </summary>
    public static ScrollingManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ScrollingManager)) as ScrollingManager;
                if (_instance == null)
                {
                    Debug.LogError(string.Format("No gameObject with {0} component exists. Make sure to create a gameObject with {0} component", new System.Diagnostics.StackFrame().GetMethod().DeclaringType));
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// True once a stop has been requested or the game has just started; StopScrolling and
    /// StartScrolling each act only when it has the other value.
    /// </summary>
    private bool _isStoppingScrolling;
    private float _currentScrollingSpeedFactor = 1f;

    public float CurrentScrollingSpeedFactor
    {
        get { return _currentScrollingSpeedFactor; }
    }

    /// <summary>
    /// Real time at which a level speed change returns to 1; float.MaxValue means no reset is
    /// pending.
    /// </summary>
    private float _resetAtTime;

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Debug.LogWarning(string.Format("{0} Instance already exists on another gameObject. Destroying this gameObject {1}", GetType().Name, gameObject.name));
            Destroy(gameObject);

            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);

        RegisterListeners();
    }

    void OnDestroy()
    {
        UnregisterListeners();
    }

    private void RegisterListeners()
    {
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnTimeLeftUpdate, NotificationType.TimeLeftUpdate);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnMenuTransition, NotificationType.MenuTransition);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnStartSpawning, NotificationType.StartSpawningEnemies);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameOver, NotificationType.GameOver);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnChangeLevelSpeed, NotificationType.ChangeLevelSpeed);
    }

    private void UnregisterListeners()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnTimeLeftUpdate, NotificationType.TimeLeftUpdate);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnMenuTransition, NotificationType.MenuTransition);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnStartSpawning, NotificationType.StartSpawningEnemies);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameOver, NotificationType.GameOver);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnChangeLevelSpeed, NotificationType.ChangeLevelSpeed);
    }

    private void OnTimeLeftUpdate(Notification note)
    {
        // Stops only once when TimeManager reports the end of the level is near, even though time
        // updates keep arriving.
        if (!_isStoppingScrolling && TimeManager.Instance.IsReachingEndOfLevel)
        {
            StopScrolling();
        }
    }

    private void OnMenuTransition(Notification note)
    {
        // ChoosePlayMode stops the scroll; Back starts it again; other transitions are ignored.
        MenuManager.MenuTransition transition = (MenuManager.MenuTransition) note.data;
        
        if (transition == MenuManager.MenuTransition.ChoosePlayMode)
        {
            StopScrolling();
        }
        else if (transition == MenuManager.MenuTransition.Back)
        {
            StartScrolling();
        }
    }

    private void OnStartSpawning(Notification note)
    {
        StartScrolling();
    }

    private void OnGameStart(Notification note)
    {
        // Snaps the factor to 0 with no tween and cancels any pending reset, so the
        // StartSpawningEnemies that follows tweens from 0 up to 1.
        _resetAtTime = float.MaxValue;
        _currentScrollingSpeedFactor = 0;
        _isStoppingScrolling = true;
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.ChangeScrollingSpeed, _currentScrollingSpeedFactor);
    }

    private void OnGameOver(Notification note)
    {
        StopScrolling();
    }

    private void StopScrolling()
    {
        if (!_isStoppingScrolling)
        {
            TweenScrolling(_currentScrollingSpeedFactor, 0);
            _isStoppingScrolling = true;
        }
    }

    private void StartScrolling()
    {
        if (_isStoppingScrolling)
        {
            TweenScrolling(_currentScrollingSpeedFactor, 1);
            _isStoppingScrolling = false;
        }
    }

    /// <summary>
    /// Cancels any running tween on this object first so only one tween drives the factor, then
    /// eases out cubically in fixed update steps.
    /// </summary>
    private void TweenScrolling(float from, float to, float transitionTime = 5)
    {
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("usefixedupdate", true, "from", from, "to", to, "time", transitionTime, "easetype", iTween.EaseType.easeOutCubic, "onupdate", "OniTweenScrollingSpeedUpdate", "onupdatetarget", gameObject));
    }

    private void OniTweenScrollingSpeedUpdate(float newScrollingSpeedFactor)
    {
        // Stores each tweened value so the next tween starts from where this one is.
        _currentScrollingSpeedFactor = newScrollingSpeedFactor;
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.ChangeScrollingSpeed, newScrollingSpeedFactor);
    }

    private void OnChangeLevelSpeed(Notification note)
    {
        ChangeLevelSpeedEvent e = (ChangeLevelSpeedEvent) note.data;

        TweenScrolling(_currentScrollingSpeedFactor, e.speedFactor, e.transitionTime);

        // Zero means keep the new factor. With a transition of 2, a reset of 3 and the current
        // time 10, the reset fires after 15.
        if (e.resetAfterTime != 0)
        {
            _resetAtTime = Time.realtimeSinceStartup + e.transitionTime + e.resetAfterTime;
        }
    }

    public void CustomFixedUpdate()
    {
        // Uses realtimeSinceStartup, so the schedule ignores Time.timeScale. The return to 1 takes
        // one second and clears the schedule.
        if (Time.realtimeSinceStartup > _resetAtTime)
        {
            TweenScrolling(_currentScrollingSpeedFactor, 1f, 1f);
            _resetAtTime = float.MaxValue;
        }
    }
}
