using UnityEngine;

/// <summary>
/// Spawns a random item of the selected level's loot table every spawnInterval seconds of full
/// scrolling, at a random height, until the level nears its end.
/// </summary>
public class LevelWithStageEffectsGameEntitySpawnManager : GameEntitySpawnManager
{
    private const float SPAWN_Y_RANGE = 300f;

    public float spawnInterval = 1f;

    private Level _level;
    private float _timeToNextSpawn;

    void Awake()
    {
        // Listens while disabled too, because GameUpdateManager enables this only after the level is
        // selected.
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnSelectLevelWithStageEffects, NotificationType.SelectLevelWithStageEffects);
    }

    void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnSelectLevelWithStageEffects, NotificationType.SelectLevelWithStageEffects);
    }

    void OnEnable()
    {
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnClonedAnEnemy, NotificationType.ClonedAnEnemy);
    }

    void OnDisable()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnClonedAnEnemy, NotificationType.ClonedAnEnemy);
    }

    void OnSelectLevelWithStageEffects(Notification note)
    {
        _level = (Level)note.data;
    }

    void OnGameStart(Notification note)
    {
        _timeToNextSpawn = spawnInterval;
        enemies.Clear();
        _pickups.Clear();
        condomObstacles.Clear();
        dispenserObstacles.Clear();
    }

    /// <summary>
    /// Enemies that a formation spawns are updated and tested for collisions like the others.
    /// </summary>
    void OnClonedAnEnemy(Notification note)
    {
        PoolObject enemyPoolObject = (PoolObject)note.data;
        enemies.Add(enemyPoolObject.GetComponent<Enemy>());
    }

    public override void CustomFixedUpdate()
    {
        // The scrolling factor is 0 until enemies start spawning, so nothing spawns before that.
        if (!TimeManager.Instance.IsReachingEndOfLevel)
        {
            _timeToNextSpawn -= Time.deltaTime * ScrollingManager.Instance.CurrentScrollingSpeedFactor;
            if (_timeToNextSpawn <= 0)
            {
                _timeToNextSpawn += spawnInterval;
                Spawn();
            }
        }

        UpdateGameEntities();
    }

    void Spawn()
    {
        Transform entity = _level.enemiesLootTable.GetRandomItem();
        if (entity == null)
        {
            return;
        }

        float originalZ;
        PositionInAppropriateAnchor(entity, out originalZ);
        entity.localPosition = new Vector3(SPAWN_X_POS, RandomSingleton.Instance.NextFloat(-SPAWN_Y_RANGE, SPAWN_Y_RANGE), originalZ);

        Enemy enemy = entity.GetComponent<Enemy>();
        Obstacle obstacle = entity.GetComponent<Obstacle>();
        if (enemy != null)
        {
            enemies.Add(enemy);
        }
        else if (obstacle != null)
        {
            // As in level files, the type name tells which collisions the obstacle takes part in.
            if (obstacle.type.ToString().Contains("CondomObstacle"))
            {
                condomObstacles.Add(obstacle);
            }
            else
            {
                dispenserObstacles.Add(obstacle);
            }
        }
        else
        {
            // Pickups and formations get their fixed-step updates from the pickup list.
            _pickups.Add(entity);
        }
    }
}
