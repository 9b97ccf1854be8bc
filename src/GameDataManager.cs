/*
 * Keeps the statistics for one run of a level: score, time since enemies began spawning, catches
 * per enemy type split by weapon, enemies that got through, upgrades picked up, and the best
 * single-event counts for three weapons. One component instance claims a static slot in Awake and
 * survives scene loads. Awake zeroes the stats and subscribes handlers to the notification
 * centers, and OnDestroy removes them again. Game events arrive only as notifications, and each
 * handler casts the notification's data to the type it expects. GameStart and ResetData zero the
 * stats, StartSpawningEnemies starts the clock, and GameOver logs a text summary and may store a
 * new best score in PlayerPrefs, keyed by level index.
 */
#define DEBUG
#define LOG_ALL
#define UNITY_EDITOR

using UnityEngine;
using System;
using System.Text;
using System.Reflection;
using System.Diagnostics;

public class GameDataManager : MonoBehaviour
{
    # region singleton

    /// <summary>
    /// Finds the instance lazily with a scene search on first access. If none exists it logs an
    /// error and returns null, so callers get null rather than a new component.
    /// </summary>
    public static GameDataManager Instance
    {
        get
        {
            // if instance has not already been set, search for an instance in the scene
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(GameDataManager)) as GameDataManager;
                // at this point, if the instance was not found, adding this gameObject would result in
                // a memory leak, so we show an error. It's expected that that this gameObject is already
                // in the scene anyway
                if (_instance == null)
                {
                    // The StackFrame is taken inside this getter, so its declaring type puts this
                    // class name into the message.
                    AVDebug.LogError(string.Format("No gameObject with {0} component exists. Make sure to create " +
                                             "a gameObject with {0} component",
                                             new StackFrame().GetMethod().DeclaringType));
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// A duplicate destroys its own gameObject and returns before registering listeners, so only
    /// the surviving instance counts events. Destroy takes effect later in the frame, which is why
    /// the return is needed.
    /// </summary>
    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            AVDebug.LogWarning(string.Format("{0} Instance already exists on another gameObject. " +
                                       "Destroying this gameObject {1}",
                                       GetType().Name, gameObject.name));
            Destroy(gameObject);
            return;
        }

        _instance = this;
        // Keeping the gameObject across scene loads lets the stats and listeners outlive the level
        // scene that produced them.
        DontDestroyOnLoad(gameObject);

        // The stats start zeroed, so a hit or a getter before the first GameStart finds them.
        ResetData();
        RegisterListeners();
    }


    /// <summary>
    /// Removing the handlers stops the notification centers and the debug view event from calling
    /// into a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        UnregisterListeners();
    }

    # endregion // singleton

    /// <summary>
    /// The sum of every scoreDelta received since the last reset. No clamp is applied, so negative
    /// deltas can push it below zero.
    /// </summary>
    public int Score
    {
        get { return _score; }
    }

    public int SpecialSpermsGoneThrough
    {
        get
        {
            // These are only the three special types. It does not read the anySperm aggregate
            // slot, which OnEnemyGoneThrough fills only if that value is posted.
            return
                GetEnemyTypeGoneThrough(EnemyType.bronzeSperm) +
                    GetEnemyTypeGoneThrough(EnemyType.silverSperm) +
                    GetEnemyTypeGoneThrough(EnemyType.goldSperm);
        }
    }

    /// <summary>
    /// For example, 2 standard, 1 bronze and 1 gold gone through gives 1 + 0 + 1 = 2 special and 4
    /// in total.
    /// </summary>
    public int SpermsGoneThrough
    {
        get { return SpecialSpermsGoneThrough + GetEnemyTypeGoneThrough(EnemyType.standardSperm); }
    }

    /// <summary>
    /// Seconds added by Update only after StartSpawningEnemies. It goes back to 0 on each reset.
    /// </summary>
    public float TimePassed
    {
        get { return _timePassed; }
    }

    /// <summary>
    /// The largest number of hits in a single wave since the last reset.
    /// </summary>
    public int BiggestCountOfSpermsHitBySpermicidalWave
    {
        get { return _biggestCountOfSpermsHitBySpermicidalWave; }
    }

    public int BiggestCountOfEnemiesHitByRocket
    {
        // The largest count reported by one RocketHitEnemies notification since the last reset.
        get { return _biggestCountOfEnemiesHitByRocket; }
    }

    /// <summary>
    /// The largest count reported by one GiantCondomCaughtEnemies notification since the last
    /// reset.
    /// </summary>
    public int BiggestCountOfEnemiesCaughtByGiantCondom
    {
        get { return _biggestCountOfEnemiesCaughtByGiantCondom; }
    }

    //---------------------------------------
    // Notifications
    //---------------------------------------
    private void RegisterListeners()
    {
        // Notifications
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameOver, NotificationType.GameOver);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnAddToScore, NotificationType.AddToScore);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnHitSomething, NotificationType.HitSomething);

        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnPickedUpWeaponUpgrade, NotificationType.PickedUpWeaponUpgrade);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnEnemyGoneThrough, NotificationType.EnemyGoneThrough);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnFiredSpermicidalWave, NotificationType.FireSpermicidalWave);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnSpermHitBySpermicidalWave, NotificationType.SpermHitBySpermicidalWave);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnRocketHitEnemies, NotificationType.RocketHitEnemies);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGiantCondomCaughtEnemies, NotificationType.GiantCondomCaughtEnemies);

        // This is a plain C# event, so the same method group must be removed in
        // UnregisterListeners or the delegate keeps a reference to this component.
        DebugViewManager.OnDebugView += OnDebugView;
        // ResetData listens on the CoreNotificationType channel, so its handler takes a
        // CoreNotification rather than a Notification.
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.AddListener(OnResetData, CoreNotificationType.ResetData);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnStartSpawningEnemies, NotificationType.StartSpawningEnemies);
    }

    /// <summary>
    /// Mirrors RegisterListeners entry for entry. A handler added there has to be removed here with
    /// the same type and method.
    /// </summary>
    private void UnregisterListeners()
    {
        // Notifications
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameOver, NotificationType.GameOver);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnAddToScore, NotificationType.AddToScore);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnHitSomething, NotificationType.HitSomething);

        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnPickedUpWeaponUpgrade, NotificationType.PickedUpWeaponUpgrade);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnEnemyGoneThrough, NotificationType.EnemyGoneThrough);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnFiredSpermicidalWave, NotificationType.FireSpermicidalWave);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnSpermHitBySpermicidalWave, NotificationType.SpermHitBySpermicidalWave);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnRocketHitEnemies, NotificationType.RocketHitEnemies);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGiantCondomCaughtEnemies, NotificationType.GiantCondomCaughtEnemies);

        DebugViewManager.OnDebugView -= OnDebugView;
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.RemoveListener(OnResetData, CoreNotificationType.ResetData);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnStartSpawningEnemies, NotificationType.StartSpawningEnemies);
    }

    //---------------------------------------
    // Game Data
    //---------------------------------------
    void Update()
    {
        // The clock runs only from StartSpawningEnemies until the next reset. Time.deltaTime is
        // scaled, so a time scale of 0 adds nothing.
        if (_hasStartedSpawningEnemies)
        {
            _timePassed += Time.deltaTime;
        }
    }

    void OnDebugView()
    {
        // GUILayout.Button returns true only on the GUI pass where it is clicked. The values are
        // written straight into the fields, bypassing every handler, e.g. 6000 seconds of play
        // time.
        if (GUILayout.Button("Fake Game Data for Simulating Achievements"))
        {
            // This applies to every EnemyType row, including the any* aggregate rows. Only the
            // first weapon column is set, so AnyWeapon stays unchanged.
            EnemyType[] enemyTypes = (EnemyType[]) Enum.GetValues(typeof (EnemyType));
            foreach (EnemyType enemyType in enemyTypes)
            {
                _enemiesCaughtWithWeapon[(int) enemyType][0] = 100;
                _enemiesGoneThrough[(int) enemyType] = 0;
            }
            // Every PickupType slot, AnyWeapon included, is set to 100 upgrades.
            PickupType[] pickupTypes = (PickupType[]) Enum.GetValues(typeof (PickupType));
            foreach (PickupType pickupType in pickupTypes)
            {
                _weaponUpgradesPickedUp[(int) pickupType] = 100;
            }
            _timePassed = 6000;
            _biggestCountOfEnemiesCaughtByGiantCondom = 100;
            _biggestCountOfEnemiesHitByRocket = 100;
            _biggestCountOfSpermsHitBySpermicidalWave = 100;
        }
    }

    /// <summary>
    /// Resetting also clears the spawning flag, so the clock stays stopped until
    /// StartSpawningEnemies arrives. The label post then shows the zeroed score.
    /// </summary>
    void OnGameStart(Notification note)
    {
        ResetData();
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.UpdateScoreLabel);
    }

    void OnStartSpawningEnemies(Notification note)
    {
        _hasStartedSpawningEnemies = true;
    }

    /// <summary>
    /// The summary and the best-score key both use the level index read here.
    /// </summary>
    void OnGameOver(Notification note)
    {
        int levelIndex = LevelsManager.Instance.CurrentLevelIndex;
        var sb = new StringBuilder();
        sb.AppendLine("Game Stats");
        sb.AppendLine("==========");
        sb.AppendLine("Level:" + levelIndex);
        sb.AppendLine("Score: " + _score);
        sb.AppendLine("Time: " + _timePassed);
        sb.AppendLine("Biggest Spermicidal Wave: " + _biggestCountOfSpermsHitBySpermicidalWave);
        sb.AppendLine("Biggest Rocket hit: " + _biggestCountOfEnemiesHitByRocket);
        sb.AppendLine("Biggest Giant Condom catch: " + _biggestCountOfEnemiesCaughtByGiantCondom);

        sb.AppendLine("Enemies Caught/PassedThrough:");
        EnemyType[] enemyTypes = (EnemyType[]) Enum.GetValues(typeof (EnemyType));
        foreach (EnemyType enemyType in enemyTypes)
        {
            // Each row shows the AnyWeapon column as caught, so spermicidal wave hits, which skip
            // that column, do not appear in it.
            sb.AppendLine(string.Format("-{0}: {1}/{2}", enemyType, GetEnemyTypeCaught(enemyType), GetEnemyTypeGoneThrough(enemyType)));
        }

        sb.AppendLine("Weapon Upgrades picked up");
        PickupType[] pickupTypes = (PickupType[])Enum.GetValues(typeof(PickupType));
        foreach (PickupType weaponUpgrade in pickupTypes)
        {
            sb.AppendLine(string.Format("-{0}: {1}", weaponUpgrade, GetWeaponUpgradeTypePickedUp(weaponUpgrade)));
        }
		
        Logger.LogFlurryEvent("Game Stats", "summary", sb.ToString());
        // The completion event is sent only when the current level reports every objective met.
        // The stats summary is sent either way.
        if (LevelsManager.Instance.CurrentLevel.AreAllObjectivesMet())
        {
            Logger.LogFlurryEvent("Level completed", "level", LevelsManager.Instance.CurrentLevelIndex.ToString());
        }

        AVDebug.Log(sb.ToString());

        // The check is strictly greater and the stored best defaults to 0, so a score of 0 or
        // below is never saved. For example, best 120 and score 150 on level 3 stores 150 under
        // "bestScore_3".
        if (_score > GetBestScoreForCurrentLevel())
        {
            PlayerPrefs.SetInt(bestScoreKeyPrefix + levelIndex, _score);
        }
    }

    void OnResetData(CoreNotification note)
    {
        AVDebug.Log("Resetting Game Data");
        ResetData();
    }

    /// <summary>
    /// The payload must be a ScoreChangeData, or the cast throws.
    /// </summary>
    void OnAddToScore(Notification note)
    {
        var scoreDetails = (ScoreChangeData) note.data;
        _score += scoreDetails.scoreDelta;

        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.UpdateScoreLabel);
    }

    void OnHitSomething(Notification note)
    {
        // The hit object must carry an Enemy component, otherwise hitEnemy is null and the next
        // line throws.
        var hitEvent = (HitEvent) note.data;
        var hitEnemy = hitEvent.hitObject.GetComponent<Enemy>();
        // The enum value is used directly as a row index, and the projectile type as a column
        // index.
        var enemyType = (int) hitEnemy.type;

        // Each hit is counted in up to six cells: the enemy's own row (by weapon and in the
        // AnyWeapon column), the anyEnemy row, and either the anySperm or the anyVirus aggregate
        // row. For example, a goldSperm hit by the rocket adds 1 to [goldSperm][Rocket],
        // [goldSperm][AnyWeapon], [anyEnemy][AnyWeapon], [anyEnemy][Rocket],
        // [anySperm][AnyWeapon] and [anySperm][Rocket].
        _enemiesCaughtWithWeapon[enemyType][(int) hitEvent.projectile.type]++;

        // Increment the Total Caught for this enemy
        _enemiesCaughtWithWeapon[enemyType][(int) PickupType.AnyWeapon]++;

        // Increment the TOTAL ENEMIES CAUGHT for each weapon
        _enemiesCaughtWithWeapon[(int) EnemyType.anyEnemy][(int) PickupType.AnyWeapon]++;
        // Together with the line above, this makes the anyEnemy row a running total of hits per
        // weapon.
        _enemiesCaughtWithWeapon[(int) EnemyType.anyEnemy][(int) hitEvent.projectile.type]++;

        // Sperm total and by weapon
        if (enemyType >= (int) EnemyType.standardSperm && enemyType <= (int) EnemyType.goldSperm)
        {
            // The range check depends on EnemyType order: sperm kinds run contiguously from
            // standardSperm to goldSperm, and any value below standardSperm counts as a virus. A
            // type whose value lies above goldSperm adds to neither the anySperm row nor the
            // anyVirus row.
            _enemiesCaughtWithWeapon[(int) EnemyType.anySperm][(int) PickupType.AnyWeapon]++;
            _enemiesCaughtWithWeapon[(int)EnemyType.anySperm][(int)hitEvent.projectile.type]++;
        }

        // Virus total and by weapon
        if (enemyType < (int) EnemyType.standardSperm)
        {
            // Any type valued below standardSperm lands here.
            _enemiesCaughtWithWeapon[(int) EnemyType.anyVirus][(int) PickupType.AnyWeapon]++;
            _enemiesCaughtWithWeapon[(int) EnemyType.anyVirus][(int) hitEvent.projectile.type]++;
        }
    }

    void OnPickedUpWeaponUpgrade(Notification note)
    {
        // The payload is unboxed as an int and used as an array index. A value outside the
        // PickupType range throws IndexOutOfRangeException.
        var type = (PickupType)(int)note.data;
        _weaponUpgradesPickedUp[(int)type]++;
    }

    void OnEnemyGoneThrough(Notification note)
    {
        // The payload is unboxed as an int like the upgrade handler's, and indexes the
        // gone-through array.
        var type = (EnemyType) (int)note.data;
        _enemiesGoneThrough[(int) type]++;

        // Each escape is logged on its own with the type name and the current level index.
        Logger.LogFlurryEvent("Enemy Gone Through", "Virus", type.ToString(), "Level", LevelsManager.Instance.CurrentLevelIndex.ToString()); 
    }

    /// <summary>
    /// This must be posted before the wave's hits. Otherwise the hits keep adding to the previous
    /// wave's counter.
    /// </summary>
    void OnFiredSpermicidalWave(Notification note)
    {
        _spermsHitInCurrentSpermicidalWave = 0;
    }

    void OnSpermHitBySpermicidalWave(Notification note)
    {
        // Unlike the other handlers, the payload here is the Enemy component itself.
        var enemy = (Enemy)note.data;
        // A wave hit is credited only to the enemy's own row under SpermicidalWave. It does not
        // touch the AnyWeapon column or the aggregate rows that OnHitSomething updates.
        _enemiesCaughtWithWeapon[(int)enemy.type][(int)PickupType.SpermicidalWave]++;

        // This counter covers only the current wave. OnFiredSpermicidalWave sets it back to 0, so
        // the best value is the largest single wave, not a running sum.
        _spermsHitInCurrentSpermicidalWave++;

        if (_spermsHitInCurrentSpermicidalWave > _biggestCountOfSpermsHitBySpermicidalWave)
        {
            _biggestCountOfSpermsHitBySpermicidalWave = _spermsHitInCurrentSpermicidalWave;
        }
    }

    /// <summary>
    /// Only the maximum is kept. For example, reports of 3, 5 and 2 leave 5. These counts are not
    /// added to any per-type row.
    /// </summary>
    void OnRocketHitEnemies(Notification note)
    {
        var countOfEnemiesHit = (int) note.data;

        if (countOfEnemiesHit > _biggestCountOfEnemiesHitByRocket)
        {
            _biggestCountOfEnemiesHitByRocket = countOfEnemiesHit;
        }
    }

    /// <summary>
    /// Works like the rocket handler: the largest single catch is kept and nothing is summed.
    /// </summary>
    void OnGiantCondomCaughtEnemies(Notification note)
    {
        var countOfEnemiesCaught = (int)note.data;

        if (countOfEnemiesCaught > _biggestCountOfEnemiesCaughtByGiantCondom)
        {
            _biggestCountOfEnemiesCaughtByGiantCondom = countOfEnemiesCaught;
        }
    }

    /// <summary>
    /// Called from Awake, OnGameStart and OnResetData. It clears every counter and stops the clock.
    /// </summary>
    void ResetData()
    {
        _score = 0;
        _timePassed = 0.0f;

        _hasStartedSpawningEnemies = false;
        _biggestCountOfSpermsHitBySpermicidalWave = 0;
        _spermsHitInCurrentSpermicidalWave = 0;
        _biggestCountOfEnemiesHitByRocket = 0;
        _biggestCountOfEnemiesCaughtByGiantCondom = 0;

        // The arrays are created once and then only zeroed. Their sizes come from the enum name
        // counts, so enum values must run from 0 without gaps or the casts used as indices go out
        // of range. Awake runs the first reset, so the arrays exist for every getter below.
        if (_enemiesCaughtWithWeapon == null)
        {
            // There is one row per EnemyType, aggregate rows included, and one column per
            // PickupType, AnyWeapon included.
            int rowCount = System.Enum.GetNames(typeof (EnemyType)).Length;
            _enemiesGoneThrough = new int[rowCount];
            int colCount = System.Enum.GetNames(typeof(PickupType)).Length;
            _weaponUpgradesPickedUp = new int[colCount];
            _enemiesCaughtWithWeapon = new int[rowCount][];
            for (int i = 0; i < rowCount; i++)
            {
                _enemiesCaughtWithWeapon[i] = new int[colCount];
            }
        }
        else
        {
            // Zeroing in place keeps the same array objects. _enemiesGoneThrough shares the row
            // count, so it is cleared inside the row loop.
            for (int i = 0; i < _enemiesCaughtWithWeapon.Length; i++)
            {
                for (int j = 0; j < _enemiesCaughtWithWeapon[i].Length; j++)
                {
                    _enemiesCaughtWithWeapon[i][j] = 0;
                }
                _enemiesGoneThrough[i] = 0;
            }
            for (int j = 0; j < _weaponUpgradesPickedUp.Length; j++)
            {
                _weaponUpgradesPickedUp[j] = 0;
            }
        }
    }

    /// <summary>
    /// Reads the AnyWeapon column, which OnHitSomething updates and wave hits do not.
    /// </summary>
    public int GetEnemyTypeCaught(EnemyType enemyType)
    {
        return _enemiesCaughtWithWeapon[(int)enemyType][(int)PickupType.AnyWeapon];
    }

    /// <summary>
    /// Reads a single weapon column. Wave hits count here only in the SpermicidalWave column of the
    /// enemy's own row.
    /// </summary>
    public int GetEnemyTypeCaughtWithWeapon(EnemyType enemyType, PickupType weaponType)
    {
        return _enemiesCaughtWithWeapon[(int)enemyType][(int)weaponType];
    }

    /// <summary>
    /// Counts exactly what OnEnemyGoneThrough received for that type. Aggregate slots are not
    /// filled from the individual types.
    /// </summary>
    public int GetEnemyTypeGoneThrough(EnemyType enemyType)
    {
        return _enemiesGoneThrough[(int) enemyType];
    }

    /// <summary>
    /// Counts OnPickedUpWeaponUpgrade notifications per type since the last reset.
    /// </summary>
    public int GetWeaponUpgradeTypePickedUp(PickupType pickupType)
    {
        return _weaponUpgradesPickedUp[(int) pickupType];
    }

    /// <summary>
    /// Returns 0 when no best score has been saved for the level.
    /// </summary>
    public int GetBestScoreForCurrentLevel()
    {
        return PlayerPrefs.GetInt(bestScoreKeyPrefix + LevelsManager.Instance.CurrentLevelIndex, 0);
    }

    //---------------------------------------
    // Member Variables - Game Data
    //---------------------------------------
    private const String bestScoreKeyPrefix = "bestScore_";

    /// <summary>
    /// Set in Awake, or found lazily by Instance if that runs first.
    /// </summary>
    private static GameDataManager _instance;

    private int _score; // Score Data
    /// <summary>
    /// Rows are indexed by EnemyType and columns by PickupType. The arrays are built by the first
    /// ResetData.
    /// </summary>
    private int[][] _enemiesCaughtWithWeapon;
    private int[] _weaponUpgradesPickedUp;
    private int[] _enemiesGoneThrough; // enemies that could not be stopped
    private bool _hasStartedSpawningEnemies;
    private float _timePassed; // Time since level was started
    private int _biggestCountOfSpermsHitBySpermicidalWave;
    /// <summary>
    /// Holds the hit count of the wave in progress. The best value above is updated from it on
    /// every hit.
    /// </summary>
    private int _spermsHitInCurrentSpermicidalWave;
    private int _biggestCountOfEnemiesHitByRocket;
    private int _biggestCountOfEnemiesCaughtByGiantCondom;
}
