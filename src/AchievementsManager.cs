using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Unlocks achievements at game over and queues the ones unlocked in that match. After the player
/// continues past the game-over screens, it shows them one at a time in a single popup.
/// </summary>
public class AchievementsManager : MonoBehaviour
{
    #region Serialized Fields
    public UnlockedAchievementPopup unlockedAchievementPopupPrefab;
    public Transform popupAnchor;
    #endregion Serialized Fields

    #region Private Fields
    private UnlockedAchievementPopup _unlockedAchievementPopup;
    /// <summary>
    /// Filled asynchronously from the social service and needed for popup data; achievements
    /// missing from it are skipped when shown.
    /// </summary>
    private Dictionary<AchievementType, FaceBookAchievement> _registeredAchievements = new Dictionary<AchievementType, FaceBookAchievement>();
    private List<AchievementType> _unlockedAchievements = new List<AchievementType>();
    private List<AchievementType> _unlockedAchievementsInJustPlayedGame = new List<AchievementType>();
    /// <summary>
    /// A 1-based position of the popup currently shown, counted against
    /// _totalAchievementsUnlockedInLastPlay, for example 2 of 3.
    /// </summary>
    private int _achievementUnlockedInLastPlayIndex; 
    private int _totalAchievementsUnlockedInLastPlay;
    #endregion Private Fields

    #region Thresholds
    public int gotXAutomaticWeaponUpgradesThreshold = 3;
    public int gotXHomingWeaponUpgradesThreshold = 3;
    public int gotXRocketWeaponUpgradesThreshold = 3;
    public int gotXGiantWeaponUpgradesThreshold = 3;

    public int capturedATotalOfXGonorrheaThreshold = 50;
    public int capturedATotalOfXSyphilisThreshold = 50;
    public int capturedATotalOfXHPVThreshold = 50;
    public int capturedATotalOfXHIVThreshold = 50;
    public int capturedATotalOfXChlamydiaThreshold = 50;
    public int capturedATotalOfXHerpesThreshold = 50;

    public int usedSpermicidalWaveForCoupleOfTimesThreshold = 10;
    public int usedSpermicidalWaveForSomeTimesThreshold = 30;
    public int usedSpermicidalWaveForSeveralTimes = 50;

    public int destroyedCoupleOfSpermsWithSpermicidalWaveThreshold = 5;
    public int destroyedSomeSpermsWithSpermicidalWaveThreshold = 10;
    public int destroyedSeveralSpermsWithSpermicidalWaveThreshold = 15;

    public int destroyedXEnemiesWithRocketProjectileThreshold = 3;
    public int caughtXEnemiesWithGiantProjectileThreshold = 3;
    #endregion Thresholds


    
    void Awake()
    {
        Prime31.FacebookManager.sessionOpenedEvent += OnSessionOpened;
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnTransitToGameOver, NotificationType.TransitToGameOver);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnContinueAfterGameOver, NotificationType.MenuTransition);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnShowNextUnlockedAchievement, NotificationType.ShowNextUnlockedAchievement);
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.AddListener(OnResetData, CoreNotificationType.ResetData);

        DebugViewManager.OnDebugView += OnDebugView;

        // Get registered achievements so we know exactly how many they are
        AVDebug.Log("Querying for registered achievements");
        SocialManager.Instance.LoadRegisteredAchievements((isSuccessful, achievements) =>
        {
            if (isSuccessful)
            {
                AVDebug.Log("Got registered achievements: " + achievements.Length);

                foreach (FaceBookAchievement achievement in achievements)
                {
                    // The service IDs must equal AchievementType names exactly, or Enum.Parse
                    // throws.
                    AchievementType achievementType = (AchievementType)Enum.Parse(typeof(AchievementType), achievement.AchievementID);
                    _registeredAchievements[achievementType] = achievement;
                }
            }
        });

        // Get locally unlocked achievements so no queries to Facebook are needed for this
        AchievementType[] achievements = (AchievementType[])Enum.GetValues(typeof(AchievementType));
        foreach (AchievementType achievement in achievements)
        {
            // Unlocks are cached under the key "Unlocked" plus the enum name, stored as 1 or 0.
            // The same key is used in every method below.
            if (PlayerPrefs.GetInt("Unlocked" + achievement, 0) == 1)
            {
                _unlockedAchievements.Add(achievement);
            }
        }
    }

    void OnDestroy()
    {
        Prime31.FacebookManager.sessionOpenedEvent -= OnSessionOpened;
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnTransitToGameOver, NotificationType.TransitToGameOver);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnContinueAfterGameOver, NotificationType.MenuTransition);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnShowNextUnlockedAchievement, NotificationType.ShowNextUnlockedAchievement);
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.RemoveListener(OnResetData, CoreNotificationType.ResetData);
        DebugViewManager.OnDebugView -= OnDebugView;
    }

    void OnResetData(CoreNotification note)
    {
        AVDebug.Log("Resetting unlocked achievements locally");
        AchievementType[] achievements = (AchievementType[])Enum.GetValues(typeof(AchievementType));
        foreach (AchievementType achievement in achievements)
        {
            PlayerPrefs.SetInt("Unlocked" + achievement, 0);
        }
        _unlockedAchievements.Clear();
    }

    void OnDebugView()
    {
        if (GUILayout.Button("Lock Back Achievements"))
        {
            SocialManager.Instance.LockAchievements((str, obj) =>
            {
                _unlockedAchievements.Clear();
                AVDebug.Log("Lock Achievements completed");
                AVDebug.Log(str);
            });
        }
    }

    // The session needs to be validated before we query for achievements
    void OnSessionOpened()
    {
        if (SocialManager.Instance.isSessionValid)
        {
            AVDebug.Log("Querying for unlocked achievements");
            SocialManager.Instance.LoadAchievements((isSuccessful, achievements) =>
            {
                if (isSuccessful)
                {
                    AVDebug.Log("Got unlocked achievements: " + achievements.Length);
                    StringBuilder stringBuilder = new StringBuilder();

                    foreach (FaceBookUnlockedAchievement achievement in achievements)
                    {
                        AVDebug.Log(achievement);
                        stringBuilder.AppendLine("Unlocked achievement: " + achievement.AchievementID);
                        AchievementType achievementType = (AchievementType)Enum.Parse(typeof(AchievementType), achievement.AchievementID);
                        // No duplicate check is made, so an achievement already cached locally can
                        // appear twice in the list; Contains still behaves correctly.
                        _unlockedAchievements.Add(achievementType);
                        PlayerPrefs.SetInt("Unlocked" + achievementType, 1);
                    }
                    PlayerPrefs.Save();

                    AVDebug.Log(stringBuilder.ToString());
                }
            });
        }
    }

    void OnTransitToGameOver(Notification note)
    {
        GameOverData data = (GameOverData)note.data;
        CheckForAchievements(data.reason);
    }

    void OnContinueAfterGameOver(Notification note)
    {
        MenuManager.MenuTransition transition = (MenuManager.MenuTransition)note.data;

        if (MenuManager.CurrentState == MenuManager.MenuState.ViewingTimeUp || 
            MenuManager.CurrentState == MenuManager.MenuState.ViewingVirusInfo)
            // when tapping back, we might be coming from a menu with information that was requested from the game (high scores, virus info, etc.)
        {
            if (transition == MenuManager.MenuTransition.Continue)
            {
                // This list is filled by UnlockAchievement during CheckForAchievements. It stays
                // empty when the player is not logged in.
                if (_unlockedAchievementsInJustPlayedGame.Count > 0)
                {
                    _unlockedAchievementPopup = Instantiate(unlockedAchievementPopupPrefab);
                    Transform popupTransform = _unlockedAchievementPopup.transform;
                    Vector3 prefabLocalScale = popupTransform.localScale;
                    popupTransform.parent = popupAnchor;
                    popupTransform.localScale = prefabLocalScale;
                    popupTransform.localPosition = unlockedAchievementPopupPrefab.transform.localPosition;
                    _unlockedAchievementPopup.Show();
                    _achievementUnlockedInLastPlayIndex = 0;
                    _totalAchievementsUnlockedInLastPlay = _unlockedAchievementsInJustPlayedGame.Count;
                    // Shows the first queued achievement. Each later ShowNextUnlockedAchievement
                    // notification advances the queue until it is empty.
                    OnShowNextUnlockedAchievement(null);
                }//if we don't have any achievements unlocked (edge case that happens when we don't get network)
                else
                {
                    // Listeners still need the finished signal even when there is nothing to show.
                    GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.AchievementsPopupsFinished);
                }
            }
        }
    }

    /// <summary>
    /// Takes achievements from the front of the queue. Unregistered ones are skipped by recursion,
    /// and the counter still advances for them. When the queue is empty it hides the popup and
    /// posts the finished notification.
    /// </summary>
    void OnShowNextUnlockedAchievement(Notification note)
    {
        if (_unlockedAchievementsInJustPlayedGame.Count > 0)
        {
            _achievementUnlockedInLastPlayIndex++;
            AchievementType achievementType = _unlockedAchievementsInJustPlayedGame[0];
            _unlockedAchievementsInJustPlayedGame.RemoveAt(0);

            if (_registeredAchievements.ContainsKey(achievementType))
            {
                _unlockedAchievementPopup.SetData(_registeredAchievements[achievementType], _achievementUnlockedInLastPlayIndex, _totalAchievementsUnlockedInLastPlay);
            }
            else
            {
                AVDebug.LogError("Registered achievements does not have " + achievementType + ". Registered achievements must have failed to load. " +
                    "Current registeredAchievements size is " + _registeredAchievements.Count);
                OnShowNextUnlockedAchievement(null);
            }
        }
        else
        {
            // Assumes the popup was created in OnContinueAfterGameOver; it is null otherwise.
            _unlockedAchievementPopup.Hide();
            _unlockedAchievementPopup = null;
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.AchievementsPopupsFinished);
        }
    }

    void UnlockAchievement(AchievementType achievementType)
    {
        // The local list is updated at once, before the request and without waiting for the server
        // reply, so repeated checks in one game over never send the same unlock twice. A failed
        // unlock, even one answered at once, leaves both lists again, so that a later game over
        // retries it.
        if (!_unlockedAchievements.Contains(achievementType))
        {
            AVDebug.Log("Unlocking achievement " + achievementType);
            _unlockedAchievements.Add(achievementType);
            // Queued for the popups shown after the match.
            _unlockedAchievementsInJustPlayedGame.Add(achievementType);
            SocialManager.Instance.UnlockAchievement(achievementType.ToString(), (isSuccessful, msg) =>
            {
                // The preference is written only when the request succeeded.
                if (isSuccessful)
                {
                    PlayerPrefs.SetInt("Unlocked" + achievementType, 1);
                    PlayerPrefs.Save();
                }
                else
                {
                    _unlockedAchievements.Remove(achievementType);
                    _unlockedAchievementsInJustPlayedGame.Remove(achievementType);
                }

                AVDebug.Log("Unlock successful : " + isSuccessful);
                AVDebug.Log("Unlock msg : " + msg);
            });
        }
        else
        {
            AVDebug.Log("Ignore achievement " + achievementType + ". Already unlocked");
        }
    }

    void CheckForAchievements(GameOverData.Reason gameOverReason)
    {
        if (!FacebookHelper.Instance.IsLoggedIn())
        {
            return;
        }

        // Did you get all weapon upgrades?
        GameDataManager gameDataManager = GameDataManager.Instance;
        // Requires at least one pickup of every PickupType apart from DefaultWeapon. Adding a new enum
        // value makes this harder to reach.
        PickupType[] pickupTypes = (PickupType[])Enum.GetValues(typeof(PickupType));
        bool gotAllWeaponUpgrades = true;
        foreach (PickupType pickupType in pickupTypes)
        {
            if (pickupType != PickupType.DefaultWeapon && gameDataManager.GetWeaponUpgradeTypePickedUp(pickupType) == 0)
            {
                gotAllWeaponUpgrades = false;
                break;
            }
        }
        if (gotAllWeaponUpgrades)
        {
            UnlockAchievement(AchievementType.GotAllWeaponUpgrades);
        }

        // Did you get X "automatic" weapon upgrades?
        if (gameDataManager.GetWeaponUpgradeTypePickedUp(PickupType.Automatic) >= gotXAutomaticWeaponUpgradesThreshold)
        {
            UnlockAchievement(AchievementType.GotXAutomaticWeaponUpgrades);
        }

        // Did you get X "homing" weapon upgrades?
        if (gameDataManager.GetWeaponUpgradeTypePickedUp(PickupType.Homing) >= gotXHomingWeaponUpgradesThreshold)
        {
            UnlockAchievement(AchievementType.GotXHomingWeaponUpgrades);
        }

        // Did you get X "rocket" weapon upgrades?
        if (gameDataManager.GetWeaponUpgradeTypePickedUp(PickupType.Rocket) >= gotXRocketWeaponUpgradesThreshold)
        {
            UnlockAchievement(AchievementType.GotXRocketWeaponUpgrades);
        }

        // Did you get X "giant" weapon upgrades?
        if (gameDataManager.GetWeaponUpgradeTypePickedUp(PickupType.GiantCondom) >= gotXGiantWeaponUpgradesThreshold)
        {
            UnlockAchievement(AchievementType.GotXGiantWeaponUpgrades);
        }

        // Did you end the time ("timer" run out) without (captured) a single sperm?            
        if (gameOverReason == GameOverData.Reason.TimeUp &&
            gameDataManager.GetEnemyTypeCaught(EnemyType.standardSperm) == 0 &&
            gameDataManager.GetEnemyTypeCaught(EnemyType.bronzeSperm) == 0 &&
            gameDataManager.GetEnemyTypeCaught(EnemyType.silverSperm) == 0 &&
            gameDataManager.GetEnemyTypeCaught(EnemyType.goldSperm) == 0)
        {
            UnlockAchievement(AchievementType.FinishedTimedModeWithoutCapturingASingleSperm);
        }

        // Did you end the time ("timer" run out) capturing all special sperms?
        if (gameOverReason == GameOverData.Reason.TimeUp && gameDataManager.SpecialSpermsGoneThrough == 0)
        {
            UnlockAchievement(AchievementType.CapturedAllSpecialSpermsInASinglePlay);
        }

        // Did you end the time ("timer" run out) capturing all enemies without dying?
        if (gameOverReason == GameOverData.Reason.TimeUp && gameDataManager.SpermsGoneThrough == 0)
        {
            UnlockAchievement(AchievementType.CapturedAllSpermsAndEnemiesInASinglePlay);
        }

        PersistedGameDataManager dataManager = PersistedGameDataManager.Instance;

        // Did you capture a total of X gonorrea's?
        if (dataManager.GetTotalCaught(EnemyType.gonorrhea) >= capturedATotalOfXGonorrheaThreshold)
        {
            UnlockAchievement(AchievementType.CapturedATotalOfXGonorrhea);
        }

        // Did you capture a total of X syphilis?
        if (dataManager.GetTotalCaught(EnemyType.syphilis) >= capturedATotalOfXSyphilisThreshold)
        {
            UnlockAchievement(AchievementType.CapturedATotalOfXSyphilis);
        }

        // Did you capture a total of X hpv's?
        if (dataManager.GetTotalCaught(EnemyType.hpv) >= capturedATotalOfXHPVThreshold)
        {
            UnlockAchievement(AchievementType.CapturedATotalOfXHPV);
        }

        // Did you capture a total of X hiv's?
        if (dataManager.GetTotalCaught(EnemyType.hiv) >= capturedATotalOfXHIVThreshold)
        {
            UnlockAchievement(AchievementType.CapturedATotalOfXHIV);
        }

        // Did you capture a total of X chlamydea's?
        if (dataManager.GetTotalCaught(EnemyType.chlamydia) >= capturedATotalOfXChlamydiaThreshold)
        {
            UnlockAchievement(AchievementType.CapturedATotalOfXChlamydia);
        }

        // Did you capture a total of X herpes'?
        if (dataManager.GetTotalCaught(EnemyType.herpes) >= capturedATotalOfXHerpesThreshold)
        {
            UnlockAchievement(AchievementType.CapturedATotalOfXHerpes);
        }

        // Did you use the spermicidal wave for a coupe of times?
        if (dataManager.SpermicidalWavesFired >= usedSpermicidalWaveForCoupleOfTimesThreshold)
        {
            UnlockAchievement(AchievementType.UsedSpermicidalWaveForCoupleOfTimes);
        }

        // Did you use the spermicidal wave for some times?
        if (dataManager.SpermicidalWavesFired >= usedSpermicidalWaveForSomeTimesThreshold)
        {
            UnlockAchievement(AchievementType.UsedSpermicidalWaveForSomeTimes);
        }

        // Did you use the spermicidal wave for several times?
        if (dataManager.SpermicidalWavesFired >= usedSpermicidalWaveForSeveralTimes)
        {
            UnlockAchievement(AchievementType.UsedSpermicidalWaveForSeveralTimes);
        }

        // Did you destroyed a couple of sperms with a spermicidal wave(an upgrade your weapon got)?
        if (gameDataManager.BiggestCountOfSpermsHitBySpermicidalWave >= destroyedCoupleOfSpermsWithSpermicidalWaveThreshold)
        {
            UnlockAchievement(AchievementType.DestroyedCoupleOfSpermsWithSpermicidalWave);
        }

        // Did you destroyed some sperms with a spermicidal wave(an upgrade your weapon got)?
        if (gameDataManager.BiggestCountOfSpermsHitBySpermicidalWave >= destroyedSomeSpermsWithSpermicidalWaveThreshold)
        {
            UnlockAchievement(AchievementType.DestroyedSomeSpermsWithSpermicidalWave);
        }

        // Did you destroyed sevral sperms with a spermicidal wave(an upgrade your weapon got)?
        if (gameDataManager.BiggestCountOfSpermsHitBySpermicidalWave >= destroyedSeveralSpermsWithSpermicidalWaveThreshold)
        {
            UnlockAchievement(AchievementType.DestroyedSeveralSpermsWithSpermicidalWave);
        }

        // Did you destroyed X enemies in one single play with a rocket(an upgrade your weapon got) projectile?
        if (gameDataManager.BiggestCountOfEnemiesHitByRocket >= destroyedXEnemiesWithRocketProjectileThreshold)
        {
            UnlockAchievement(AchievementType.DestroyedXEnemiesWithRocketProjectile);
        }

        // Did you caught X enemies in one single play with a giant(an upgrade your weapon got) projectile?
        if (gameDataManager.BiggestCountOfEnemiesCaughtByGiantCondom >= caughtXEnemiesWithGiantProjectileThreshold)
        {
            UnlockAchievement(AchievementType.CaughtXEnemiesWithGiantProjectile);
        }
    }
}
