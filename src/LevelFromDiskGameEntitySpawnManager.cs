/*
 * Spawns level entities from a binary level file as the level scrolls. LoadFromDisk parses a
 * Resources TextAsset into SpawnData records and stores them sorted. Each CustomFixedUpdate then
 * moves progressTransform along X, spawns from pooled prefabs every record whose negated X the
 * marker has passed, and ticks live entities through the base class. Pools are rebuilt on
 * SkinApplied, so that notification must arrive before any spawning. GameStart resets the cursor,
 * the marker and the lists, and spawns one random celebrity.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelFromDiskGameEntitySpawnManager : GameEntitySpawnManager
{
    public PrePooler.PrePoolInfo[] enemyPoolsInfo;
    public PrePooler.PrePoolInfo[] pickupPoolsInfo;
    public PrePooler.PrePoolInfo[] obstaclePoolsInfo;

    public PoolObject[] celebrityPrefabs;

    /// <summary>
    /// Marker speed in local units per second, scaled by the scrolling speed factor.
    /// </summary>
    const int PROGRESS_SPEED = 700;
    public Transform progressTransform;

    /// <summary>
    /// Index of the next record to spawn; every record before it has already been spawned.
    /// </summary>
    int _spawnDataIndex;
    Dictionary<EnemyType, Pool> _enemyTypeToPool = new Dictionary<EnemyType, Pool>();
    Dictionary<ObstacleType, Pool> _obstacleTypeToPool = new Dictionary<ObstacleType, Pool>();
    Dictionary<PickupType, Pool> _pickupTypeToPool = new Dictionary<PickupType, Pool>();
    /// <summary>
    /// The capacity is only a starting size, since SetSpawnData replaces the whole list.
    /// </summary>
    public List<SpawnData> _spawnDataList = new List<SpawnData>(8192);
    Pool[] celebrityPools;

    /// <summary>
    /// Set in Start, so it is null until Start has run.
    /// </summary>
    public static LevelFromDiskGameEntitySpawnManager Instance;
    public StartCounter StartCounter;
    void Start()
    {
        PlayerPrefs.Save();
        Instance = this;
    }
    void OnEnable()
    {
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnSkinApplied, NotificationType.SkinApplied);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGamePause, NotificationType.GamePause);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnClonedAnEnemy, NotificationType.ClonedAnEnemy);
    }
    void OnDisable()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnSkinApplied, NotificationType.SkinApplied);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGamePause, NotificationType.GamePause);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnClonedAnEnemy, NotificationType.ClonedAnEnemy);
    }
    /// <summary>
    /// Builds one pool per prefab, keyed by the type on the prefab's component; a later prefab with
    /// the same type replaces the earlier pool in the map. Each celebrity pool holds a single
    /// instance. Old pools are only removed from the maps.
    /// </summary>
    void OnSkinApplied(Notification note)
    {
        _enemyTypeToPool.Clear();
        for (int i = 0; i < enemyPoolsInfo.Length; i++)
        {
            PrePooler.PrePoolInfo poolInfo = enemyPoolsInfo[i];
            EnemyType type = poolInfo.prefab.GetComponent<Enemy>().type;
            _enemyTypeToPool[type] = Pool.Create(poolInfo.prefab, poolInfo.quantity);
        }

        _pickupTypeToPool.Clear();
        for (int i = 0; i < pickupPoolsInfo.Length; i++)
        {
            PrePooler.PrePoolInfo poolInfo = pickupPoolsInfo[i];
            PickupType type = poolInfo.prefab.GetComponent<Pickup>().type;
            _pickupTypeToPool[type] = Pool.Create(poolInfo.prefab, poolInfo.quantity);
        }

        _obstacleTypeToPool.Clear();
        for (int i = 0; i < obstaclePoolsInfo.Length; i++)
        {
            PrePooler.PrePoolInfo poolInfo = obstaclePoolsInfo[i];
            ObstacleType type = poolInfo.prefab.GetComponent<Obstacle>().type;
            _obstacleTypeToPool[type] = Pool.Create(poolInfo.prefab, poolInfo.quantity);
        }

        int celebQty = celebrityPrefabs.Length;
        celebrityPools = new Pool[celebQty];
        for (int i = 0; i < celebQty; i++)
        {
            celebrityPools[i] = Pool.Create(celebrityPrefabs[i], 1);
        }
    }

    /// <summary>
    /// Draws a vertical line from y 100 to y -100 at the marker's negated X, matching the spawn
    /// test that compares the marker with negated record X.
    /// </summary>
    void OnDrawGizmos()
    {

        Vector3 topPoint = progressTransform.position;
        topPoint.x *= -1;
        topPoint.y = 100;
        Vector3 btmPoint = topPoint;
        btmPoint.y *= -1;
        Gizmos.DrawLine(topPoint, btmPoint);
    }

    void OnGameStart(Notification note)
    {
        //We use 0 as the seed since the level generation is static and doesn't depend on a random number generator
        RandomSingleton.Instance.SetSeed(0);
        // Rewinds the cursor so the loaded level plays again from its first record.
        _spawnDataIndex = 0;
        ResetProgressMarker();
        enemies.Clear();
        _pickups.Clear();
        condomObstacles.Clear();
        SpawnCeleb();
    }

    void OnGamePause(Notification note)
    {
    }

    void OnGameResume(Notification note)
    {
    }

    void OnClonedAnEnemy(Notification note)
    {
        // The payload must be the clone's PoolObject; its Enemy joins the list so it gets ticked
        // and tested for collisions.
        PoolObject enemyPoolObject = (PoolObject)note.data;
        enemies.Add(enemyPoolObject.GetComponent<Enemy>());
    }

    public override void CustomFixedUpdate()
    {
        Vector3 pos = progressTransform.localPosition;
        // Near the end of the level the marker moves at full speed, whatever the scrolling factor.
        float deltaTimeFactor = (TimeManager.Instance.IsReachingEndOfLevel)? 1: ScrollingManager.Instance.CurrentScrollingSpeedFactor;
        // With factor 1 and a deltaTime of 0.02, the marker moves 700 × 0.02 = 14 units per step.
        pos.x += PROGRESS_SPEED * deltaTimeFactor * Time.deltaTime;

        progressTransform.localPosition = pos;

        // A record with pos.x = -1000 spawns once the marker's X passes 1000; since the marker
        // starts at 512, records below that threshold spawn on the first step. Several records can
        // spawn in one step, and the loop stops at the first one not yet reached in list order.
        while (_spawnDataIndex < _spawnDataList.Count && pos.x > -_spawnDataList[_spawnDataIndex].pos.x)
        {
            Spawn(_spawnDataList[_spawnDataIndex++]);
        }

        UpdateGameEntities();
    }

    /// <summary>
    /// For enemies, obstacles and pickups, in that order, the file holds a 4-byte count read with
    /// BitConverter in platform byte order, then that many records. LoadSpawnData parses each
    /// record and advances index. An empty name or a missing asset only logs, and the earlier spawn
    /// data stays.
    /// </summary>
    public void LoadFromDisk(string levelName)
    {
        if (string.IsNullOrEmpty(levelName))
        {
            AVDebug.LogError("Load error: Level name cannot be empty");
            return;
        }

        AVDebug.Log("Loading " + levelName);

        // The as cast gives null both when nothing is found and when the asset is not a TextAsset.
        TextAsset file = Resources.Load(levelName) as TextAsset;
        if(file == null)
        {
            AVDebug.LogWarning("File for level " + levelName + " does not exist?");
            return;
        }
        byte[] data = file.bytes;
        int index = 0;
        List<SpawnData> spawnDataList = new List<SpawnData>(1024);

        int enemiesQty = BitConverter.ToInt32(data, index);
        index += 4;
        for (int i = 0; i < enemiesQty; i++)
        {
            SpawnData spawnData = SpawnData.LoadSpawnData(data, ref index, LevelEditorGameEntityType.Enemy);
            spawnDataList.Add(spawnData);
        }
        int obstaclesQty = BitConverter.ToInt32(data, index);
        index += 4;
        for (int i = 0; i < obstaclesQty; i++)
        {
            SpawnData spawnData = SpawnData.LoadSpawnData(data, ref index, LevelEditorGameEntityType.Obstacle);
            spawnDataList.Add(spawnData);
        }

        int pickupsQty = BitConverter.ToInt32(data, index);
        index += 4;
        for (int i = 0; i < pickupsQty; i++)
        {
            SpawnData spawnData = SpawnData.LoadSpawnData(data, ref index, LevelEditorGameEntityType.Pickup);
            spawnDataList.Add(spawnData);
        }

        AVDebug.Log("Loaded entities: " + spawnDataList.Count);
        SetSpawnData(spawnDataList);
    }

    public void SetSpawnData(List<SpawnData> spawnDataList)
    {
        // Sorts the caller's list in place with SpawnData's comparison and keeps that same list
        // object. The cursor is not reset here; GameStart does that.
        spawnDataList.Sort();
        _spawnDataList = spawnDataList;
    }

    //Note that here we're fixing the Y position to the screen's proportion.
    void Spawn(SpawnData data)
    {
        // Stays null for an unsupported entity type.
        Transform entity = null;

        switch (data.gameEntityType)
        {
            case LevelEditorGameEntityType.Enemy:
                Enemy enemy = null;

                // Handed to the pool's Spawn so that SpawnData.ContinueGameEntitySetup can apply
                // this record to the pooled GameObject.
                Action<PoolObject> actionEnemy = (PoolObject poolObject) =>
                {
                    SpawnData.ContinueGameEntitySetup(data, poolObject.gameObject);
                };

                EnemyType enemyType = (EnemyType)data.type;
                
                // The indexer throws KeyNotFoundException when no pool is registered for the type,
                // for example before SkinApplied has run.
                enemy = _enemyTypeToPool[enemyType].Spawn(actionEnemy).GetComponent<Enemy>();
                
                if (enemy == null)
                {
                    return;
                }
                entity = enemy.transform;
                enemies.Add(enemy);
                break;
            case LevelEditorGameEntityType.Obstacle:
                Obstacle obstacle = null;

                Action<PoolObject> actionObstacle = (PoolObject poolObject) =>
                {
                    SpawnData.ContinueGameEntitySetup(data, poolObject.gameObject);
                };

                ObstacleType obstacleType = (ObstacleType)data.type;
                    
                // The else branch runs only for a type mapped to null; an unmapped type throws
                // from the indexer itself.
                if (_obstacleTypeToPool[obstacleType] != null)
                {
                    PoolObject obstaclePoolObject = _obstacleTypeToPool[obstacleType].Spawn(actionObstacle);
                    if (obstaclePoolObject != null)
                    {
                        obstacle = obstaclePoolObject.GetComponent<Obstacle>();
                    }
                }
                else
                {
                    return;
                }

                // The obstacle's list is chosen from its enum name. Names containing
                // CondomObstacle are later tested against condoms, and names containing
                // DispenserObstacle against the dispenser. Any other name logs an error and pauses
                // the editor.
                if(obstacleType.ToString().Contains("CondomObstacle"))
                {
                    condomObstacles.Add(obstacle);
                }
                else if (obstacleType.ToString().Contains("DispenserObstacle"))
                {
                    dispenserObstacles.Add(obstacle);
                }
                else
                {
                    AVDebug.LogError("Make sure the type has eith CondomObstacle or DispenserObstacle in the name: " + obstacleType);
                    Debug.Break();
                }

                // A null obstacle may already be in a list by this point; the update and collision
                // loops skip null entries.
                if (obstacle == null)
                {
                    return;
                }
                entity = obstacle.transform;
                break;
            case LevelEditorGameEntityType.Pickup:
                Pickup pickup = null;

                Action<PoolObject> actionPickup = (PoolObject poolObject) =>
                {
                    SpawnData.ContinueGameEntitySetup(data, poolObject.gameObject);
                };

                PickupType pickupType = (PickupType)data.type;

                pickup = _pickupTypeToPool[pickupType].Spawn(actionPickup).GetComponent<Pickup>();
                
                if (pickup == null)
                {
                    return;
                }
                entity = pickup.transform;
                _pickups.Add(entity);
                break;
            default:
                AVDebug.LogError("Type not yet supported " + data.gameEntityType);
                break;
        }

        float originalZ;
        PositionInAppropriateAnchor(entity, out originalZ);

        // Rescales Y by the reference aspect divided by the screen aspect. A screen with the
        // reference aspect gives a proportion of 1, and a screen twice as wide relative to its
        // height gives 0.5, halving Y.
        const float REFERENCE_X = GameConstants.GAME_WIDTH;
        const float REFERENCE_Y = GameConstants.GAME_HEIGHT;
        float xProportion = REFERENCE_X / Screen.width;
        float yProportion = REFERENCE_Y / Screen.height;
        float proportion = xProportion / yProportion;
        float originalY = data.pos.y;
        float yFixed = originalY * proportion;
        // X is always SPAWN_X_POS; the record's X only decides when the entity spawns.
        entity.localPosition = new Vector3(SPAWN_X_POS, yFixed, originalZ);
    }

    public void ResetProgressMarker()
    {
        // The marker restarts at local X 512, the point from which records are compared.
        progressTransform.localPosition = new Vector3(512f, 0);
    }
    /// <summary>
    /// The celebrity sits at Y 0 with no aspect rescaling.
    /// </summary>
    void SpawnCeleb()
    {
        Transform celebTransform = GetRandomCeleb();       
        float originalZ;
        PositionInAppropriateAnchor(celebTransform, out originalZ);
        celebTransform.localPosition = new Vector3(SPAWN_X_POS, 0, originalZ);
    }
    /// <summary>
    /// Same as SpawnCeleb, but a non-virus celebrity goes under the after-game-over anchor.
    /// </summary>
    public void SpawnCelebAfterGameOver()
    {
        Transform celebTransform = GetRandomCeleb();
        float originalZ;
        PositionInAppropriateAnchorAfterGameOver(celebTransform, out originalZ);
        celebTransform.localPosition = new Vector3(SPAWN_X_POS, 0, originalZ);
    }
    Transform GetRandomCeleb()
    {
        // Uses UnityEngine.Random, not the seeded RandomSingleton, so the choice does not follow
        // the seed set at GameStart. celebrityPrefabs must be non-empty and the pools must already
        // have been built by SkinApplied.
        int i = UnityEngine.Random.Range(0, celebrityPrefabs.Length);
        PoolObject poolObj =  celebrityPools[i].Spawn(false, null);
        return poolObj.transform;
    }
}
