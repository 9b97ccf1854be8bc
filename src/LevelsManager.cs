using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Holds the levels, set in the inspector, and which one is played. A level chosen by index is
/// loaded from disk; while it is played its objectives track their progress.
/// </summary>
public class LevelsManager : MonoBehaviour
{
    private static LevelsManager _instance;

    public LevelMapping[] levels;

    private int _currentLevelIndex;
    /// <summary>
    /// Runs the level with stage effects while enabled; such a level starts its own timer.
    /// </summary>
    private LevelWithStageEffectsProgressionManager _levelWithStageEffectsProgressionManager;
    private LevelMapping _playedLevel;

    public static LevelsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(LevelsManager)) as LevelsManager;
                if (_instance == null)
                {
                    AVDebug.LogError(string.Format("No gameObject with {0} component exists. Make sure to create a gameObject with {0} component", new StackFrame().GetMethod().DeclaringType));
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Zero-based; level 1 is index 0.
    /// </summary>
    public int CurrentLevelIndex
    {
        get { return _currentLevelIndex; }
        set { _currentLevelIndex = value; }
    }

    /// <summary>
    /// The level with stage effects that is played, or null for a level from disk. The summary reloads
    /// a level from disk without a notification, so the enabled progression manager tells which.
    /// </summary>
    public Level SelectedLevelWithStageEffects
    {
        get { return _levelWithStageEffectsProgressionManager.enabled ? _levelWithStageEffectsProgressionManager.SelectedLevel : null; }
    }

    /// <summary>
    /// Winning the last level moves the index one past it (ObjectivesDialog.CurrentResult); the last
    /// level then stays the current one.
    /// </summary>
    public LevelMapping CurrentLevel
    {
        get { return levels[Mathf.Min(_currentLevelIndex, levels.Length - 1)]; }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            AVDebug.LogWarning(string.Format("{0} Instance already exists on another gameObject. Destroying this gameObject {1}", GetType().Name, gameObject.name));
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);
        _levelWithStageEffectsProgressionManager = GetComponent<LevelWithStageEffectsProgressionManager>();

        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnSelectNextLevel, NotificationType.SelectNextLevel);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameOver, NotificationType.GameOver);
    }

    void OnDestroy()
    {
        // The objectives of a level left unfinished stop listening with their manager.
        OnGameOver(null);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnSelectNextLevel, NotificationType.SelectNextLevel);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameOver, NotificationType.GameOver);
    }

    /// <summary>
    /// The data is the zero-based level index (a level button, the next-level button or an accepted
    /// challenge).
    /// </summary>
    void OnSelectNextLevel(Notification note)
    {
        // The index is set before posting: GameUpdateManager loads the file named in the data and
        // MenuManager shows the current level's objectives.
        _currentLevelIndex = (int)note.data;
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.SelectLevelFromDisk, CurrentLevel.levelName);
    }

    void OnGameStart(Notification note)
    {
        _playedLevel = CurrentLevel;
        foreach (LevelObjective objective in _playedLevel.objectives)
        {
            objective.StartTracking();
        }
        if (SelectedLevelWithStageEffects == null)
        {
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.StartGameTimer, _playedLevel.levelTime);
        }
    }

    void OnGameOver(Notification note)
    {
        // GameOver can be posted more than once per game, and after leaving a paused game.
        if (_playedLevel == null)
        {
            return;
        }
        foreach (LevelObjective objective in _playedLevel.objectives)
        {
            objective.StopTracking();
        }
        _playedLevel = null;
    }
}
