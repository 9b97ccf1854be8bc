/*
 * Runs the game's fixed-step loop from one place. While a game is playing it ticks scrolling, fire
 * input, the dispenser, the active level's progression and spawn managers, time, recording and the
 * spermicidal-wave button in a fixed order, then tests bounds for collisions. Level-selection
 * notifications choose between two manager pairs (loaded from disk, or driven by stage effects):
 * they enable one pair, disable the other and store the chosen pair as the active managers.
 * GameStart and GameOver switch play on and off. A level must be selected before GameStart,
 * because FixedUpdate uses the active managers without a null check.
 */
using UnityEngine;
using JsonFx.Json;

public class GameUpdateManager : MonoBehaviour
{
    public TimeManager timeManager;
    public CondomDispenser condomDispenser;
    public FireInputController fireInputController;
    public ButtonSpermicidalWave buttonSpermicidalWave;
    public LevelFromDiskGameEntitySpawnManager levelFromDiskGameEntitySpawnManager;

    /// <summary>
    /// Gate for FixedUpdate; false until GameStart and false again after GameOver.
    /// </summary>
    bool _isPlaying;
    LevelProgressionManager _levelProgressionManager;
    GameEntitySpawnManager _gameEntitySpawnManager;

    LevelWithStageEffectsProgressionManager _levelWithStageEffectsProgressionManager;
    LevelWithStageEffectsGameEntitySpawnManager _levelWithStageEffectsGameEntitySpawnManager;
    LevelFromDiskProgressionManager _levelFromDiskProgressionManager;
    ScrollingManager _scrollingManager;

    void Awake()
    {
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameOver, NotificationType.GameOver);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnSelectLevelFromDisk, NotificationType.SelectLevelFromDisk);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnSelectLevelWithStageEffects, NotificationType.SelectLevelWithStageEffects);

        // These are sibling components on this GameObject, while
        // levelFromDiskGameEntitySpawnManager is assigned in the Inspector.
        _levelWithStageEffectsProgressionManager = GetComponent<LevelWithStageEffectsProgressionManager>();
        _levelWithStageEffectsGameEntitySpawnManager = GetComponent<LevelWithStageEffectsGameEntitySpawnManager>();
        _levelFromDiskProgressionManager = GetComponent<LevelFromDiskProgressionManager>();
        _scrollingManager = GetComponent<ScrollingManager>();
    }
    void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameOver, NotificationType.GameOver);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnSelectLevelFromDisk, NotificationType.SelectLevelFromDisk);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnSelectLevelWithStageEffects, NotificationType.SelectLevelWithStageEffects);
    }

    void OnGameStart(Notification note)
    {
        _isPlaying = true;
    }
    void OnGameOver(Notification note)
    {
        _isPlaying = false;
    }
    public void OnSelectLevelFromDisk(Notification note)
    {
        // The payload must be a string; it is passed on as the Resources path of the level file,
        // and any other type makes the cast throw.
        string levelName = (string)note.data;

        _levelWithStageEffectsProgressionManager.enabled = false;
        _levelWithStageEffectsGameEntitySpawnManager.enabled = false;

        _levelFromDiskProgressionManager.enabled = true;
        levelFromDiskGameEntitySpawnManager.enabled = true;

        levelFromDiskGameEntitySpawnManager.LoadFromDisk(levelName);

        _levelProgressionManager = _levelFromDiskProgressionManager;
        _gameEntitySpawnManager = levelFromDiskGameEntitySpawnManager;
    }
    public void OnSelectLevelFromDisk()
    {
        // Builds the name from LevelsManager's zero-based index, so index 0 loads "Level 1". Apart
        // from that it does the same as the notification handler above.
        string levelName = $"Level {LevelsManager.Instance.CurrentLevelIndex + 1}";

        _levelWithStageEffectsProgressionManager.enabled = false;
        _levelWithStageEffectsGameEntitySpawnManager.enabled = false;

        _levelFromDiskProgressionManager.enabled = true;
        levelFromDiskGameEntitySpawnManager.enabled = true;

        levelFromDiskGameEntitySpawnManager.LoadFromDisk(levelName);

        _levelProgressionManager = _levelFromDiskProgressionManager;
        _gameEntitySpawnManager = levelFromDiskGameEntitySpawnManager;
    }
    void OnSelectLevelWithStageEffects(Notification note)
    {
        // The payload must be a Level component.
        Level level = (Level)note.data;

        _levelFromDiskProgressionManager.enabled = false;
        levelFromDiskGameEntitySpawnManager.enabled = false;

        _levelWithStageEffectsProgressionManager.enabled = true;
        _levelWithStageEffectsGameEntitySpawnManager.enabled = true;

        _levelWithStageEffectsProgressionManager.SelectLevel(level);

        _levelProgressionManager = _levelWithStageEffectsProgressionManager;
        _gameEntitySpawnManager = _levelWithStageEffectsGameEntitySpawnManager;
    }

    void FixedUpdate()
    {
        if(!_isPlaying)
        {
            return;
        }

        // Every tick in this block runs before the collision tests below, so those tests see the
        // positions from this step.
        _scrollingManager.CustomFixedUpdate();
        fireInputController.CustomFixedUpdate();
        condomDispenser.CustomFixedUpdate();
        _levelProgressionManager.CustomFixedUpdate();
        timeManager.CustomFixedUpdate();
        _gameEntitySpawnManager.CustomFixedUpdate();
        RecordingManager.Instance.CustomFixedUpdate();

        // Condoms move after the spawn manager has ticked and before collisions are checked.
        condomDispenser.UpdateCondoms();
        buttonSpermicidalWave.CustomFixedUpdate();

        // Each enemy collides with at most one condom per step, namely the first condom in list
        // order that accepts it and overlaps it. Condoms that CanCaptureEnemy rejects are never
        // tested.
        foreach (Enemy enemy in _gameEntitySpawnManager.enemies)
        {
            Bounds enemyBounds = enemy.GetBounds();
            foreach (CondomBase condom in condomDispenser.condoms)
            {
                if (!condom.CanCaptureEnemy(enemy))
                    continue;
                Bounds condomBounds = condom.GetBounds();
                bool intersects = enemyBounds.Intersects(condomBounds);
                if (intersects)
                {
                    enemy.OnCollisionWithCondom(condom);
                    break;
                }
            }
        }

        // Condom obstacles are tested only against condoms that have not captured an enemy. With
        // no break here, one obstacle can be hit by several condoms in the same step.
        foreach (Obstacle obstacle in _gameEntitySpawnManager.condomObstacles)
        {
            if (obstacle == null)
            {
                continue;
            }
            Bounds obstacleBounds = obstacle.GetBounds();
            foreach (CondomBase condom in condomDispenser.condoms)
            {
                if (condom.HasCapturedAnEnemy())
                    continue;
                Bounds condomBounds = condom.GetBounds();
                bool intersects = obstacleBounds.Intersects(condomBounds);
                if (intersects)
                {
                    obstacle.SendMessage("OnCollisionWithCondomMsg", condom);
                }
            }
        }

        // Dispenser bounds are computed once per step; each dispenser obstacle that overlaps them
        // gets OnCollisionWithDispenserMsg.
        Bounds dispenserBounds = condomDispenser.GetBounds();
        foreach (Obstacle obstacle in _gameEntitySpawnManager.dispenserObstacles)
        {
            if (obstacle == null)
            {
                continue;
            }
            bool intersects = obstacle.GetBounds().Intersects(dispenserBounds);
            if (intersects)
            {
                obstacle.SendMessage("OnCollisionWithDispenserMsg");
            }
        }
    }
}
