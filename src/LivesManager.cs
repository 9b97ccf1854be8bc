/*
 * Keeps the player's life count, stored through SecureIntValue, and recharges lives over real time
 * up to MAX_RECHARGABLE_LIVES. Spending a life while no recharge is running saves the current time
 * in PlayerPrefs and starts a coroutine. Once a second, the coroutine converts the whole
 * LIFE_RECHARGE_TIME periods passed since that timestamp into lives, up to the cap. On startup the
 * same check runs against the saved timestamp, so time spent while the game was closed still
 * counts. Purchased life packs add lives directly, without the cap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class LivesManager : MonoBehaviour
{
    #region Constants

    public const string LIVES_KEY = "dfgiken";
    private const string TIMESTAMP_KEY = "timestamp";
    public const int LIFE_RECHARGE_TIME = 20 * 60;
    public const int MAX_RECHARGABLE_LIVES = 2;

    #endregion

    #region Singleton

    static LivesManager _instance;
    /// <summary>
    /// Looks for an existing component in the scene first and creates a new GameObject only if
    /// there is none.
    /// </summary>
    public static LivesManager Instance
    {
        get
        {
            //lazy instantiation
            if (_instance == null)
            {
                _instance = (LivesManager)FindObjectOfType(typeof(LivesManager));
                if (_instance == null)
                {
                    GameObject lifeGo = new GameObject("LiveManager");
                    _instance = lifeGo.AddComponent<LivesManager>();
                }
            }

            //guarenteed to be a valid ref
            return _instance;
        }
    }

    #endregion

    #region Vars

    SecureIntValue _lives;

    /// <summary>
    /// True while ReplenishLifeCoroutine runs; ConsumeLife uses it to avoid resetting the timestamp
    /// mid-recharge, and reaching the cap through Lives clears it so the loop stops.
    /// </summary>
    bool _isReplenishing;

    bool showLifeOptions;

    #endregion

    #region Unity Methods

    private void Awake()
    {
        if (_lives == null)
        {
            RestoreState();
        }

        DebugViewManager.OnDebugView += OnDebugView;
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.AddListener(OnPurchaseSuccessful, CoreNotificationType.PurchaseSuccessful);
    }

    private void OnDestroy()
    {
        DebugViewManager.OnDebugView -= OnDebugView;
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.RemoveListener(OnPurchaseSuccessful, CoreNotificationType.PurchaseSuccessful);
    }

    #endregion

    #region Events

    /// <summary>
    /// Any product whose id name starts with "lives_" counts as a life pack; the number after the
    /// first underscore is added to Lives, with no cap.
    /// </summary>
    void OnPurchaseSuccessful(CoreNotification note)
    {
        StoreProductId productId = (StoreProductId)note.data;
        string productIdStr = productId.ToString();

        const string LIVES_PACK = "lives_";
        if (productIdStr.StartsWith(LIVES_PACK))
        {
            int lives = GetQuantityForLifePack(productId);
            AVDebug.Log("Incremented lives by "+lives);
            Lives += lives;
        }
    }

    /// <summary>
    /// For example lives_5 gives "5" and so 5; int.Parse throws if the text after the first
    /// underscore is not a number.
    /// </summary>
    int GetQuantityForLifePack(StoreProductId productId)
    {
        string nameStr = productId.ToString();
        int indOfUnderscore = nameStr.IndexOf('_');

        string lifePack = nameStr.Substring(indOfUnderscore + 1);	// skip the first underscore
        return int.Parse(lifePack);
    }

    #endregion

    #region Private Methods

    void RestoreState()
    {
        // Restores only when lives are below the cap and a timestamp was saved earlier; otherwise
        // there is nothing to recharge from.
        if (Lives < MAX_RECHARGABLE_LIVES && PlayerPrefs.HasKey(TIMESTAMP_KEY))
        {
            CheckForRechargingLives();

            if (Lives < MAX_RECHARGABLE_LIVES)
            {
                StartCoroutine(ReplenishLifeCoroutine(LIFE_RECHARGE_TIME));
            }
        }
    }

    void CheckForRechargingLives()
    {
        AVDebug.Assert(Lives < MAX_RECHARGABLE_LIVES, "We should never check for recharging lives, if lives >= maxRechargeableLives");

        float timePassed = GetSecondsFromLastLivesModification();
        TimePassed(timePassed);
    }

    /// <summary>
    /// Example with a 1200-second period, a cap of 2 and 0 lives: 2700 seconds give 2700/1200 = 2
    /// lives, capped to 2. The leftover 2700 % 1200 = 300 seconds go into a new timestamp set 300
    /// seconds before now, so partial progress is kept.
    /// </summary>
    void TimePassed(float timePassed)
    {
        if (Lives < MAX_RECHARGABLE_LIVES && timePassed >= LIFE_RECHARGE_TIME)
        {
            int livesRecharged = (int)timePassed / LIFE_RECHARGE_TIME;
            AVDebug.Log("Current lives is "+Lives+". Recharging by "+livesRecharged);

            //don't allow recharging to give lives past the max rechargeable lives
            Lives = Mathf.Min(MAX_RECHARGABLE_LIVES, Lives + livesRecharged);
            AVDebug.Log("Lives is now "+Lives+" (always capping to "+MAX_RECHARGABLE_LIVES+")");

            long secondsOver = (int)timePassed % LIFE_RECHARGE_TIME;

            // Yield time for lives refund
            TimeSpan secondOverTimeSpan = new TimeSpan(0, 0, (int)secondsOver);

            PlayerPrefs.SetString(TIMESTAMP_KEY, (DateTime.Now.Ticks - secondOverTimeSpan.Ticks).ToString());
            PlayerPrefs.Save();
        }
    }

    #endregion

    #region Properties

    public int Lives
    {
        get
        {
            //lazy instantiation
            if (_lives == null)
            {
                // Created on first read; RestoreState then applies any recharge owed since the
                // saved timestamp.
                _lives = new SecureIntValue(LIVES_KEY, -5343, 0x2D, MAX_RECHARGABLE_LIVES);
                RestoreState();
            }

            return _lives.Value;
        }
        // Setting the value at or above the cap clears _isReplenishing, which makes a running
        // recharge coroutine stop at its next one-second check.
        internal set
        {
            _lives.Value = value;

            if (_lives.Value >= MAX_RECHARGABLE_LIVES)
            {
                _isReplenishing = false;
            }
        }
    }

    public bool CanPlay{get{return _lives.Value > 0;}}

    public bool IsFull{get{return Lives >= MAX_RECHARGABLE_LIVES;}}

    public int SecondsLeftToReplenishALife
    {
        get
        {
            // Time still needed for the next life within the current period; for example 1500
            // seconds since the timestamp gives 1200 - 300 = 900.
            return LIFE_RECHARGE_TIME - (int)GetSecondsFromLastLivesModification() % LIFE_RECHARGE_TIME;
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Does nothing at zero lives. The timestamp is reset only when no recharge is running, so a
    /// life lost mid-recharge does not delay the life already in progress.
    /// </summary>
    public void ConsumeLife()
    {
        if (CanPlay)
        {
            Lives--;

            if (!_isReplenishing)
            {
                //timestamp lastLostLifeTime
                PlayerPrefs.SetString(TIMESTAMP_KEY, DateTime.Now.Ticks.ToString());
                PlayerPrefs.Save();

                //start replenishing lives
                StartCoroutine(ReplenishLifeCoroutine(LIFE_RECHARGE_TIME));
            }
        }
    }

    public void RechargeLife()
    {
        if (Lives < MAX_RECHARGABLE_LIVES)
        {
            Lives++;
        }
    }

    #endregion

    #region Coroutines

    IEnumerator ReplenishLifeCoroutine(int secondsToReplenish)
    {
        // A second start while a loop runs exits at once, keeping one loop per manager.
        if (_isReplenishing)
        {
            AVDebug.Log("Already replenishing");
            yield break;
        }

        AVDebug.Log("Starting replenishing");

        _isReplenishing = true;

        // Checks every second rather than waiting a full period, because lives come from the saved
        // timestamp and not from time spent in the coroutine.
        while (!IsFull)
        {
            yield return new WaitForSeconds(1);
            if (!_isReplenishing)
            {
                break;
            }

            CheckForRechargingLives();
        }

        _isReplenishing = false;
    }

    #endregion

    #region Utility Methods

    float GetSecondsFromLastLivesModification()
    {
        string ticksStr = PlayerPrefs.GetString(TIMESTAMP_KEY, DateTime.Now.Ticks.ToString()); //if the data doesn't exist, return the current time for difference to be 0
        long ticks = Int64.Parse(ticksStr);
        return (float)new TimeSpan(DateTime.Now.Ticks - ticks).TotalSeconds;
    }

    #endregion

    #region Debug

    private void OnDebugView()
    {
        if (GUILayout.Button(showLifeOptions ? "Hide Life Options" : "Show Life Options...", GameConstants.DebugButtonWidth, GameConstants.DebugButtonHeight))
        {
            showLifeOptions = !showLifeOptions;
        }

        if (showLifeOptions)
        {
            GUILayout.BeginHorizontal("box");

                if (GUILayout.Button("Remove Life", GameConstants.DebugButtonWidth, GameConstants.DebugButtonHeight))
                {
                    ConsumeLife();
                }
                if (GUILayout.Button("Add Life", GameConstants.DebugButtonWidth, GameConstants.DebugButtonHeight))
                {
                    RechargeLife();
                }
                if (GUILayout.Button("Simulate Buy Life Pack", GameConstants.DebugButtonWidth, GameConstants.DebugButtonHeight))
                {
                    //usually we'd be setting the timestamp when buying a life pack. but due to debugging reasons. we wouldn't be able to
                    //replenish properly because of TIMESTAMP = DateTime.Now.Ticks (meaning time hasn't passed yet)
                    GenericNotificationCenter<CoreNotificationType, CoreNotification>.Post(CoreNotificationType.PurchaseSuccessful, StoreProductId.lives_5);
                }
            GUILayout.EndHorizontal();
        }
    }

    #endregion
}
