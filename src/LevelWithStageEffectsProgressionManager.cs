using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a level with stage effects: seeds the random numbers with the level's seed, starts its
/// timer, starts spawning on the first step (these levels have no celebrity intro) and moves to the
/// next stage every timeToNextStage seconds.
/// </summary>
public class LevelWithStageEffectsProgressionManager : LevelProgressionManager
{
    private Level _level;
    private int _stage;
    private float _timeInStage;
    private bool _hasStartedSpawning;
    /// <summary>
    /// Untouched copies of the loot tables, because stage effects change the weights in place.
    /// </summary>
    private Dictionary<LootTable, LootTable> _originalLootTables = new Dictionary<LootTable, LootTable>();

    void OnEnable()
    {
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameStart, NotificationType.GameStart);
    }

    void OnDisable()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameStart, NotificationType.GameStart);
        // A level listens for the time left while active, so only the selected one stays active.
        if (_level != null)
        {
            _level.gameObject.SetActive(false);
        }
    }

    public Level SelectedLevel
    {
        get { return _level; }
    }

    public void SelectLevel(Level level)
    {
        if (_level != null && _level != level)
        {
            _level.gameObject.SetActive(false);
        }
        _level = level;
        _level.gameObject.SetActive(true);

        LootTable lootTable = _level.enemiesLootTable;
        if (!_originalLootTables.ContainsKey(lootTable))
        {
            LootTable original = Instantiate(lootTable);
            original.gameObject.SetActive(false);
            _originalLootTables[lootTable] = original;
        }
    }

    void OnGameStart(Notification note)
    {
        _level.enemiesLootTable.ResetFromOriginal(_originalLootTables[_level.enemiesLootTable]);
        RandomSingleton.Instance.SetSeed(_level.seed);

        // Level stops listening for the time left after a game over; re-enabling it listens again.
        _level.enabled = false;
        _level.enabled = true;

        _stage = 0;
        _timeInStage = 0;
        _hasStartedSpawning = false;
        _level.ApplyStageEffects(_stage);

        if (_level.timed)
        {
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.StartGameTimer, _level.levelTime);
        }
    }

    public override void CustomFixedUpdate()
    {
        if (!_hasStartedSpawning)
        {
            _hasStartedSpawning = true;
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.StartSpawningEnemies);
            return;
        }

        _timeInStage += Time.deltaTime;
        if (_timeInStage >= _level.timeToNextStage)
        {
            _timeInStage -= _level.timeToNextStage;
            _stage++;
            _level.ApplyStageEffects(_stage);
        }
    }
}
