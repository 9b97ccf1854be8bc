/*
 * Keeps lifetime game statistics in PlayerPrefs: games played, waves fired and a caught count per
 * EnemyType. Awake loads the stored values and then subscribes; each GameOver adds the finished
 * game's catches from GameDataManager, writes everything back and logs a summary.
 * FireSpermicidalWave only bumps the in-memory counter, which reaches PlayerPrefs at the next
 * Save. A ResetData notification zeroes the stored keys and reloads, and the debug view offers
 * buttons to fake or clear the counts.
 */
using System;
using System.Text;
using UnityEngine;

public class PersistedGameDataManager : MonoBehaviour
{
    private static PersistedGameDataManager _instance;
    /// <summary>
    /// Looks up the component in the scene on first access and caches it; if none exists it logs an
    /// error and returns null.
    /// </summary>
    public static PersistedGameDataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(PersistedGameDataManager)) as PersistedGameDataManager;
                if (_instance == null)
                {
                    AVDebug.LogError(string.Format("No gameObject with {0} component exists. Make sure to create a gameObject with {0} component", new System.Diagnostics.StackFrame().GetMethod().DeclaringType));
                }
            }

            return _instance;
        }
    }

    private int _totalGamesPlayed;
    /// <summary>
    /// Indexed by the int value of each EnemyType, so it relies on the enum's values running 0 to
    /// count minus 1.
    /// </summary>
    private int[] _totalCaught;
    private int _spermicidalWavesFired;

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

        // Loading before subscribing makes sure _totalCaught exists before any GameOver handler
        // can index it.
        Load();
        RegisterListeners();
    }

    void OnDestroy()
    {
        UnregisterListeners();
    }

    public int SpermicidalWavesFired
    {
        get { return _spermicidalWavesFired; }
    }

    private void RegisterListeners()
    {
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameEnded, NotificationType.GameOver);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnFiredSpermicidalWave, NotificationType.FireSpermicidalWave);

        DebugViewManager.OnDebugView += OnDebugView;
        
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.AddListener(OnResetData, CoreNotificationType.ResetData);
    }

    private void UnregisterListeners()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameEnded, NotificationType.GameOver);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnFiredSpermicidalWave, NotificationType.FireSpermicidalWave);
        
        DebugViewManager.OnDebugView -= OnDebugView;

        GenericNotificationCenter<CoreNotificationType, CoreNotification>.RemoveListener(OnResetData, CoreNotificationType.ResetData);
    }

    private void OnDebugView()
    {
        // Fakes 10000 for every counter except games played; these values are only written out by
        // a later Save, such as at the next game over.
        if (GUILayout.Button("Fake Persisted Game Data for Simulating Achievements"))
        {
            EnemyType[] enemyTypes = GetEnemyTypes();
            foreach (EnemyType enemyType in enemyTypes)
            {
                _totalCaught[(int)enemyType] = 10000;
            }

            _spermicidalWavesFired = 10000;
        }
        
        // Unlike the fake button, this one saves at once, though games played is left as it was.
        if (GUILayout.Button("Reset Persisted Game Data"))
        {
            EnemyType[] enemyTypes = GetEnemyTypes();
            foreach (EnemyType enemyType in enemyTypes)
            {
                _totalCaught[(int)enemyType] = 0;
            }

            _spermicidalWavesFired = 0;

            Save();
        }
    }

    private void OnGameEnded(Notification note)
    {
        _totalGamesPlayed++;

        EnemyType[] enemyTypes = GetEnemyTypes();
        foreach (EnemyType enemyType in enemyTypes)
        {
            // Adds this game's catches per type to the lifetime totals before saving.
            _totalCaught[(int)enemyType] += GameDataManager.Instance.GetEnemyTypeCaught(enemyType);
        }

        Save();

        StringBuilder sb = new StringBuilder();
        sb.AppendLine("Persisted Game Stats");
        sb.AppendLine("====================");
        sb.AppendLine("Total Games Played: "+_totalGamesPlayed);
        sb.AppendLine("Spermicidal Waves Fired: "+_spermicidalWavesFired);
        sb.AppendLine("Total Caught:");
        foreach (EnemyType enemyType in enemyTypes)
        {
            sb.AppendLine(string.Format("-{0}: {1}", enemyType, GetTotalCaught(enemyType)));
        }
        AVDebug.Log(sb.ToString());
    }

    private void OnFiredSpermicidalWave(Notification note)
    {
        _spermicidalWavesFired++;
    }
    
    private void OnResetData(CoreNotification note)
    {
        AVDebug.Log("Resetting Persisted Game Data");

        // Writes zeros straight into storage and flushes, then Load copies them back so the
        // in-memory fields match.
        PlayerPrefs.SetInt("totalGamesPlayed", 0);
        PlayerPrefs.SetInt("spermicidalWavesFired", 0);
        EnemyType[] enemyTypes = GetEnemyTypes();
        foreach (EnemyType enemyType in enemyTypes)
        {
            PlayerPrefs.SetInt("total" + enemyType.ToString() + "Caught", 0);
        }
        PlayerPrefs.Save();
        
        Load();
    }

    private void Load()
    {
        _totalGamesPlayed = PlayerPrefs.GetInt("totalGamesPlayed", 0);
        _spermicidalWavesFired = PlayerPrefs.GetInt("spermicidalWavesFired", 0);
        
        EnemyType[] enemyTypes = GetEnemyTypes();
        // Reallocated on every load, sized to the number of EnemyType values.
        _totalCaught = new int[enemyTypes.Length];
        foreach (EnemyType enemyType in enemyTypes)
        {
            // Keys are built from the enum name, so a value named A is stored under
            // "totalACaught"; missing keys read as 0.
            _totalCaught[(int)enemyType] = PlayerPrefs.GetInt("total" + enemyType.ToString() + "Caught", 0);
        }
    }

    private void Save()
    {
        // Writes the keys without calling PlayerPrefs.Save.
        PlayerPrefs.SetInt("totalGamesPlayed", _totalGamesPlayed);
        PlayerPrefs.SetInt("spermicidalWavesFired", _spermicidalWavesFired);

        EnemyType[] enemyTypes = GetEnemyTypes();
        foreach (EnemyType enemyType in enemyTypes)
        {
            PlayerPrefs.SetInt("total" + enemyType.ToString() + "Caught", _totalCaught[(int)enemyType]);
        }
    }

    private EnemyType[] GetEnemyTypes()
    {
        return (EnemyType[])Enum.GetValues(typeof(EnemyType));
    }

    public int GetTotalCaught(EnemyType enemyType)
    {
        return _totalCaught[(int)enemyType];
    }
}
