/*
 * Drives the game's screen flow as a finite-state machine built once in Awake, where each
 * MenuState lists the MenuTransitions it accepts and has entering and leaving hooks that show or
 * hide the matching UI screens. Transitions arrive mostly through notification-center events, such
 * as level selection, menu transitions, game over and finished achievement popups, and are applied
 * with PerformTransition while Update ticks the machine each frame. Entering Playing from a fresh
 * start, and entering or leaving Paused, first fetch the server clock and store it in TimeManager
 * before the game starts, pauses or resumes; a failed fetch shows an error dialog. Vungle ad
 * callbacks mute and restore sound and grant a reward chosen by CurState, while MoPub
 * interstitials are requested on the game-over summary and shown when the virus screen closes. A
 * static instance lets other code read the current state.
 */
#define LOG_ALL
using System.Collections;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Every state the menu machine can be in. NULL is what CurrentState reports when no instance
    /// exists, and CreateFSM registers no state for it.
    /// </summary>
    public enum MenuState
    {
        NULL,
        MainMenu,
        ChoosingPlayMode,
        ViewingScoresBeforeGame,
        DelayBeforeViewingScoresBeforeGame,
        Playing,
        Paused,
        ViewingVirusInfo,
        ViewingGameOverSummary,
        ViewingGlobalLeaderboard,
        ViewingTimeUp,
        ViewingAchievements,
        ViewingHelp,
        ViewingChallengeRequests,
        ViewingChallengeResults,
        ViewingLifeBank,
        ViewingScoresAfterGame,
        ViewingLevelObjectives,
    }
    /// <summary>
    /// Inputs to the machine. Each state's AddTransition calls in CreateFSM map a transition to a
    /// target, so the same transition can lead to different places: Continue goes to Playing from
    /// ViewingLevelObjectives but to ViewingGameOverSummary from ViewingVirusInfo.
    /// </summary>
    public enum MenuTransition
    {
        NULL,
        ChoosePlayMode,
        SelectLevel,
        VirusPassed,
        Pause,
        Continue,
        Replay,
        ExitToMainMenu,
        Back,
        BackPageVirus,
        NextPageVirus,
        TimeUp,
        ViewGlobalLeaderboard,
        ViewHelp,
        ViewChallengeRequests,
        ViewChallengeResults,
        ViewLifeBank,
        GameOver,
    }
    /// <summary>
    /// Chooses what onAdEndedEvent grants when an ad finishes. The values are pinned to 0, 1 and 2,
    /// so the field default of CurState is SpermKiller.
    /// </summary>
    public enum StateAd
    {
        SpermKiller = 0,
        Life = 1,
        GameOver = 2,
    }

    /// <summary>
    /// PlayerPrefs key for the competition-info flag. A value of 0, or no value at all (it is read
    /// with a default of 0), means not seen, and 1 means seen. OnEnteringMainMenuState sets the
    /// flag and OnResetData clears it.
    /// </summary>
    public const string HAS_ALREADY_SEEN_COMPETITION_INFO = "SeenCompetitionInfo";

    public AudioSource AudioIntro;

    public bool ExitToMainMenu;

    public AudioListener AudioListener;

    public bool Finish;
    /// <summary>
    /// Set in Awake to the most recently woken instance; CurrentState reads the machine through it.
    /// </summary>
    public static MenuManager _instance;

    /// <summary>
    /// Reports NULL instead of throwing while _instance is null, for example before any MenuManager
    /// has run Awake.
    /// </summary>
    public static MenuState CurrentState
    {
        get
        {
            if (_instance == null)
            {
                return MenuState.NULL;
            }
            return _instance._fsm.CurrentStateID;
        }
    }

    // High Score Variables
    private GameUpdateManager _gameUpdateManager;
    /// <summary>
    /// Taken from the scores screen in Awake. State hooks set its scoreViewMode to choose what the
    /// shared scores screen shows: HowToPlay, GameOver or CombinedLeaderboard.
    /// </summary>
    private HighScoreUIManager _scoresUIManager;
    private bool LoadedMopub = false;

    /// <summary>
    /// Extra seconds that OnEnteringViewingScoresAfterGameStateEnumerator waits after its fixed
    /// 2-second wait.
    /// </summary>
    public float CurrentTimeCelebSpermAfterGameOver = 0;
    /// <summary>
    /// Starts at 4, outside the counting range, so exits from the virus screen are not counted
    /// until onAdEndedEvent resets it to 0.
    /// </summary>
    private int _virusInfoExitsSinceAd = 4;

    /// <summary>
    /// Taken from timeUpScreen in Start and used by OnEnteringViewingTimeUpState to set the
    /// screen's label.
    /// </summary>
    private FinishedTransaction _timeUpFinishedTransaction;

    public int RandomIndexIntro = 0;
    public int Count = 0;

    private string UIDANDROIDMOPUB = "MOPUB_AD_UNIT_ID";
    /// <summary>
    /// Ad unit id last requested in OnEnteringViewingGameOverSummaryState; CoroutineMopubTime shows
    /// the interstitial for this id.
    /// </summary>
    public string curUIDMopub;
    public UILabel LabelDebug;

    public ScreenBase logoScreen;
    public ScreenBase mainMenuScreen;

    public GameObject playScreen;
    public ObjectivesDialog pausedScreen;
    public ScreenBase choosePlayModeScreen;
    public ScreenBase choosePlayModeForScoresScreen;
    public ScreenBase scoresScreen;
    public ScreenBase virusInfoScreen;
    public ScreenBase timeUpScreen;
    public ObjectivesDialog gameOverSummaryScreen;
    public ScreenBase helpScreen;
    public ScreenBase challengeRequestsScreen;
    public ScreenBase whoWonChallengeScreen;
    public ScreenBase challengeResultsScreen;
    public ScreenBase lifeBankScreen;
    public ScreenBase livesCounterScreen;
    public ScreenBase competitionInfoScreen;
    public ScreenBase progressIndicator;
    public CommonInfoDialog commonInfoDialog;
    public ObjectivesDialog objectivesDialog;
    public ObjectiveMetNotification objectiveMetNotification;

    /// <summary>
    /// The menu machine, built in CreateFSM. Every transition in this class goes through it.
    /// </summary>
    FSMSystem<MenuTransition, MenuState> _fsm;
    /// <summary>
    /// Time.timeScale saved on entering Paused, before it is set to 0. Resuming, or the failure
    /// path in OnLeavingPausedState, puts back the earlier speed. For example, a stored 1.5 is
    /// restored as 1.5, not as a fixed 1.
    /// </summary>
    float _previousTimeScale;

    /// <summary>
    /// True from the end of an ad until the third virus-screen exit after it.
    /// </summary>
    public bool ShowVungleAll;
    

    /// <summary>
    /// Read by onAdEndedEvent to pick the reward. Nothing in this class assigns it, so it keeps
    /// SpermKiller unless other code changes it.
    /// </summary>
    public StateAd CurState;



    /// <summary>
    /// Unity runs Awake before OnEnable and Start. The singleton, the scores UI manager and the
    /// machine therefore all exist before OnEnable subscribes handlers that call _fsm, and before
    /// Update ticks it.
    /// </summary>
    void Awake()
    {
        PlayerPrefs.Save();

        _instance = this;
        _scoresUIManager = scoresScreen.GetComponent<HighScoreUIManager>();

        CreateFSM();
        _gameUpdateManager = GetComponent<GameUpdateManager>();
    }

    /// <summary>
    /// Vungle setup is deferred through a coroutine. The debug-view hook registered here is removed
    /// again in OnDestroy.
    /// </summary>
    void Start()
    {
        StartCoroutine(VungleInit());

        DebugViewManager.OnDebugView += OnDebugView;

        _timeUpFinishedTransaction = timeUpScreen.GetComponent<FinishedTransaction>();
    }

    IEnumerator VungleInit()
    {
        // WaitForSeconds counts scaled time, so while Time.timeScale is 0 this delay does not run
        // out.
        yield return new WaitForSeconds(2f);

        Vungle.init("VUNGLE_ANDROID_APP_ID", "VUNGLE_IOS_APP_ID");
    }

    void OnDestroy()
    {
        DebugViewManager.OnDebugView -= OnDebugView;
    }

    /// <summary>
    /// Draws one IMGUI button in the debug view; pressing it asks the notification center to output
    /// its listener count.
    /// </summary>
    void OnDebugView()
    {
        if (GUILayout.Button("Output Notification Center Count"))
        {
            GenericNotificationCenter<NotificationType, Notification>.OutputNumOfListeners();
        }
    }

    void Update()
    {
        // Forwards Unity's per-frame update to the machine.
        _fsm.Update();
    }

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable with the same handler and
    /// notification type; without it, a handler would remain registered on a disabled object.
    /// OnSelectLevel listens to two notifications, so loading a level from disk and loading one
    /// with stage effects both fire SelectLevel.
    /// </summary>
    void OnEnable()
    {
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnSelectLevel, NotificationType.SelectLevelFromDisk);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnSelectLevel, NotificationType.SelectLevelWithStageEffects);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnMenuTransition, NotificationType.MenuTransition);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnTransitToGameOver, NotificationType.TransitToGameOver);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnShowWhoWonChallenge, NotificationType.ShowWhoWonChallenge);
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.AddListener(OnResetData, CoreNotificationType.ResetData);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnObjectiveMet, NotificationType.ObjectiveMet);
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.AddListener(OnPurchaseSuccessful, CoreNotificationType.PurchaseSuccessful);
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.AddListener(OnPurchaseFailed, CoreNotificationType.PurchaseFailed);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnAchievementsPopupsFinished,NotificationType.AchievementsPopupsFinished);

        Vungle.onAdStartedEvent += onAdStartedEvent;
        Vungle.onAdEndedEvent += onAdEndedEvent;
        Vungle.onAdViewedEvent += onAdViewedEvent;
        Vungle.onCachedAdAvailableEvent += onCachedAdAvailableEvent;

    }

    void OnDisable()
    {

        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnSelectLevel, NotificationType.SelectLevelFromDisk);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnSelectLevel, NotificationType.SelectLevelWithStageEffects);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnMenuTransition, NotificationType.MenuTransition);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnTransitToGameOver, NotificationType.TransitToGameOver);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnShowWhoWonChallenge, NotificationType.ShowWhoWonChallenge);
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.RemoveListener(OnResetData, CoreNotificationType.ResetData);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnObjectiveMet, NotificationType.ObjectiveMet);
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.RemoveListener(OnPurchaseSuccessful, CoreNotificationType.PurchaseSuccessful);
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.RemoveListener(OnPurchaseFailed, CoreNotificationType.PurchaseFailed);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnAchievementsPopupsFinished,NotificationType.AchievementsPopupsFinished);

        Vungle.onAdStartedEvent -= onAdStartedEvent;
        Vungle.onAdEndedEvent -= onAdEndedEvent;
        Vungle.onAdViewedEvent -= onAdViewedEvent;
        Vungle.onCachedAdAvailableEvent -= onCachedAdAvailableEvent;
    }

    /// <summary>
    /// Mutes both music and effects while the ad plays; onAdEndedEvent turns them back on.
    /// </summary>
    void onAdStartedEvent()
    {
        
        SoundManager.Instance.SetMusicVolume(0);
        SoundManager.Instance.SetSfxVolume(0);
        
        Debug.Log("onAdStartedEvent");
        
    }

    /// <summary>
    /// Sets both volumes back to 1 rather than to their values before the ad, then grants the
    /// reward chosen by CurState.
    /// </summary>
    void onAdEndedEvent()
    {
        
        SoundManager.Instance.SetMusicVolume(1);
        SoundManager.Instance.SetSfxVolume(1);
        
        // An ended ad starts a new count: the next three exits from the virus screen increment
        // _virusInfoExitsSinceAd from 0, and the third clears ShowVungleAll.
        ShowVungleAll = true;
        _virusInfoExitsSinceAd = 0;
        Debug.Log(CurState);
        // In the SpermKiller case, either branch adds two specialwave items, and only when the
        // player holds none; with 1 or more on hand nothing is added, whatever the Level value is.
        // Life recharges one life, and GameOver grants nothing.
        switch (CurState)
        {
            case StateAd.SpermKiller:
                // Highest unlocked level from PlayerPrefs, or 0 when the key is absent.
                int unlockedLevels=PlayerPrefs.GetInt("Level");
                if (unlockedLevels < 5 && GenericInventoryManager<StoreProductId, InventoryItem>.Instance.GetItemCount(InventoryItem.specialwave) < 1)
                {
                    GenericInventoryManager<StoreProductId, InventoryItem>.Instance.Increment(InventoryItem.specialwave);
                    GenericInventoryManager<StoreProductId, InventoryItem>.Instance.Increment(InventoryItem.specialwave);
                }
                else if (GenericInventoryManager<StoreProductId, InventoryItem>.Instance.GetItemCount(InventoryItem.specialwave) < 1)
                {
                    GenericInventoryManager<StoreProductId, InventoryItem>.Instance.Increment(InventoryItem.specialwave);
                    GenericInventoryManager<StoreProductId, InventoryItem>.Instance.Increment(InventoryItem.specialwave);
                }
                break;
            case StateAd.Life:
                LivesManager.Instance.RechargeLife();
                break;
            case StateAd.GameOver:
                break;
        }


        
        Debug.Log("onAdEndedEvent");
       
    }

    void onAdViewedEvent(double watched, double length)
    {
        Debug.Log("onAdViewedEvent. watched: " + watched + ", length: " + length);
    }

    void onCachedAdAvailableEvent()
    {
        Debug.Log("onCachedAdAvailableEvent");
    }


    /// <summary>
    /// Both level-selection notifications end up as the same SelectLevel transition. Its target
    /// depends on the state: ViewingScoresBeforeGame from ChoosingPlayMode, or
    /// ViewingLevelObjectives from the challenge requests or the game-over summary.
    /// </summary>
    void OnSelectLevel(Notification note)
    {
        _fsm.PerformTransition(MenuTransition.SelectLevel);
    }

    void OnMenuTransition(Notification note)
    {
        // The data carries the transition as a boxed int. A value that cannot be unboxed as int
        // makes this cast throw InvalidCastException.
        MenuTransition transition = (MenuTransition)(int)note.data;
        _fsm.PerformTransition(transition);
    }

    /// <summary>
    /// Splits the end of a round: a virus that got through leads to the virus-info screen, and any
    /// other reason leads to the game-over summary.
    /// </summary>
    void OnTransitToGameOver(Notification note)
    {
        GameOverData data = (GameOverData)note.data;
        if (data.reason == GameOverData.Reason.VirusPassed)
        {
            VirusInfoScreen virusScreen = virusInfoScreen.GetComponent<VirusInfoScreen>();
            // Set before the transition so the virus screen already holds the right virus when its
            // entering hook shows it. That hook also posts GameOver and hides the play screen.
            virusScreen.SetVirus(data.virus.type);
            _fsm.PerformTransition(MenuTransition.VirusPassed);
        }
        else
        {
            // From Playing, GameOver leads to ViewingGameOverSummary. The GameOver notification is
            // posted, and the play screen hidden, only after the transition call returns.
            _fsm.PerformTransition(MenuTransition.GameOver);
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.GameOver);
            playScreen.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the who-won screen on top of the current state without any transition. It fills the
    /// screen with the challenger's name, score and Facebook id from the request, plus the player's
    /// current score.
    /// </summary>
    void OnShowWhoWonChallenge(Notification note)
    {
        // Show the screen now.
        whoWonChallengeScreen.Show();

        // Set the challenge Result info
        ChallengeResultItem challengeResultItem = whoWonChallengeScreen.GetComponent<ChallengeResultItem>();

        ChallengeRequestUIData challengeRequestData = (ChallengeRequestUIData)(note.data);

        ChallengeResultUIData challengeResultUIData = new ChallengeResultUIData();
        challengeResultUIData.otherName = challengeRequestData.name;
        challengeResultUIData.otherScore = challengeRequestData.score;
        challengeResultUIData.playerScore = GameDataManager.Instance.Score;
        challengeResultUIData.otherFacebookId = challengeRequestData.otherFacebookId;

        challengeResultItem.SetData(challengeResultUIData);
    }

    void OnResetData(CoreNotification note)
    {
        AVDebug.Log("Resetting HasAlreadySeenCompetitionInfo");
        // Clearing the flag to 0 makes the next main-menu entry treat the competition info as
        // unseen again; Save writes it out at once.
        PlayerPrefs.SetInt(MenuManager.HAS_ALREADY_SEEN_COMPETITION_INFO, 0);
        PlayerPrefs.Save();
    }

    void OnObjectiveMet(Notification note)
    {
        // The notification data must be the LevelObjective that was met.
        LevelObjective objectiveMet = (LevelObjective)(note.data);
        objectiveMetNotification.Show();
        objectiveMetNotification.ShowObjectiveMet(objectiveMet);
    }

    void OnPurchaseSuccessful(CoreNotification note)
    {
        // The product id arrives as a boxed int. Only specialwave_5 gets its own text, with 5
        // passed as its format argument; any other product gets the generic text with no
        // arguments.
        StoreProductId productId = (StoreProductId)(int)note.data;
        if (productId == StoreProductId.specialwave_5)
        {
            commonInfoDialog.SetTitleAndText("purchaseSuccessful.title", "purchaseSuccessful.specialWave.text", UIWidget.Pivot.Center, new object[] { 5 });
        }
        else
        {
            commonInfoDialog.SetTitleAndText("purchaseSuccessful.title", "purchaseSuccessful.text", UIWidget.Pivot.Center, null);
        }
        
        commonInfoDialog.Show();
    }

    void OnPurchaseFailed(CoreNotification note)
    {
        commonInfoDialog.SetTitleAndText("purchaseFailed.title", "purchaseFailed.text", UIWidget.Pivot.Center, null);

        commonInfoDialog.Show();
    }

    void OnAchievementsPopupsFinished(Notification note)
    {
        // Continue means different things in different states. It leads to Playing from
        // ViewingLevelObjectives or Paused, to ViewingGameOverSummary from the virus, time-up or
        // achievements states, and to ViewingScoresBeforeGame from the delay state.
        _fsm.PerformTransition(MenuTransition.Continue);
    }
    
    /// <summary>
    /// Builds the whole menu graph once. The main path is MainMenu, ChoosingPlayMode,
    /// ViewingScoresBeforeGame, ViewingLevelObjectives, then Playing. From Playing the game can
    /// move to Paused, ViewingVirusInfo or ViewingGameOverSummary, and most screens have a Back or
    /// ExitToMainMenu edge to MainMenu.
    /// </summary>
    void CreateFSM()
    {
        _fsm = new FSMSystem<MenuTransition, MenuState>("Menu FSM");

        FSMState<MenuTransition, MenuState> state;

        state = new FSMState<MenuTransition, MenuState>(MenuState.MainMenu);
        state.AddTransition(MenuTransition.ChoosePlayMode, MenuState.ChoosingPlayMode);
        state.AddTransition(MenuTransition.ViewGlobalLeaderboard, MenuState.ViewingGlobalLeaderboard);
        state.AddTransition(MenuTransition.ViewHelp, MenuState.ViewingHelp);
        state.AddTransition(MenuTransition.ViewChallengeRequests, MenuState.ViewingChallengeRequests);
        state.AddTransition(MenuTransition.ViewChallengeResults, MenuState.ViewingChallengeResults);
        state.AddTransition(MenuTransition.ViewLifeBank, MenuState.ViewingLifeBank);
        state.DoBeforeEntering += OnEnteringMainMenuState;
        state.DoBeforeLeaving += OnLeavingMainMenuState;
        _fsm.AddState(state);


        state = new FSMState<MenuTransition, MenuState>(MenuState.ViewingHelp);
        state.AddTransition(MenuTransition.Back, MenuState.MainMenu);
        state.DoBeforeEntering += OnEnteringViewingHelpState;
        state.DoBeforeLeaving += OnLeavingViewingHelpState;
        _fsm.AddState(state);

        state = new FSMState<MenuTransition,MenuState>(MenuState.ViewingChallengeRequests);
        state.AddTransition(MenuTransition.Back, MenuState.MainMenu);
        // Accepting a challenge skips the play-mode and scores screens and goes straight to the
        // level objectives.
        state.AddTransition(MenuTransition.SelectLevel, MenuState.ViewingLevelObjectives);
        state.DoBeforeEntering += OnEnteringViewingChallengeRequestsState;
        state.DoBeforeLeaving += OnLeavingViewingChallengeRequestsState;
        _fsm.AddState(state);

        state = new FSMState<MenuTransition,MenuState>(MenuState.ViewingChallengeResults);
        state.AddTransition(MenuTransition.Back, MenuState.MainMenu);
        state.DoBeforeEntering += OnEnteringViewingChallengeResultsState;
        state.DoBeforeLeaving += OnLeavingViewingChallengeResultsState;
        _fsm.AddState(state);

        state = new FSMState<MenuTransition, MenuState>(MenuState.ViewingLifeBank);
        state.AddTransition(MenuTransition.Back, MenuState.MainMenu);
        state.DoBeforeEntering += OnEnteringViewingLifeBankState;
        state.DoBeforeLeaving += OnLeavingViewingLifeBankState;
        _fsm.AddState(state);

        // View the Play Mode Selection screen
        state = new FSMState<MenuTransition, MenuState>(MenuState.ChoosingPlayMode);
        state.AddTransition(MenuTransition.SelectLevel, MenuState.ViewingScoresBeforeGame);
        state.AddTransition(MenuTransition.Back, MenuState.MainMenu);
        state.DoBeforeEntering += OnEnteringChoosingPlayModeState;
        state.DoBeforeLeaving += OnLeavingChoosingPlayModeState;
        _fsm.AddState(state);

        // View the scores before starting a game
        state = new FSMState<MenuTransition, MenuState>(MenuState.ViewingScoresBeforeGame);
        state.AddTransition(MenuTransition.Continue, MenuState.ViewingLevelObjectives);
        state.AddTransition(MenuTransition.ExitToMainMenu, MenuState.MainMenu);
        // Before a game, the scores screen is shown in its HowToPlay view mode, which is where
        // these hook names come from.
        state.DoBeforeEntering += OnEnteringHowToPlayState;
        state.DoBeforeLeaving += OnLeavingHowToPlayState;
        _fsm.AddState(state);

		// View objectives
		state = new FSMState<MenuTransition, MenuState>(MenuState.ViewingLevelObjectives);
		// Continue is the only transition registered to leave the objectives screen.
		state.AddTransition(MenuTransition.Continue, MenuState.Playing);
        state.DoBeforeEntering += OnEnteringViewingLevelObjectives;
        state.DoBeforeLeaving += OnLeavingViewingLevelObjectives;
		_fsm.AddState(state);

        // Playing
        state = new FSMState<MenuTransition, MenuState>(MenuState.Playing);
        state.AddTransition(MenuTransition.Pause, MenuState.Paused);
        state.AddTransition(MenuTransition.VirusPassed, MenuState.ViewingVirusInfo);
        state.AddTransition(MenuTransition.GameOver, MenuState.ViewingGameOverSummary);
        state.AddTransition(MenuTransition.ExitToMainMenu, MenuState.MainMenu);
        // Playing has no leaving hook; pausing and ending a round are handled by the hooks of the
        // states it moves to.
        state.DoBeforeEntering += OnEnteringPlayingState;
        _fsm.AddState(state);

        // Paused
        state = new FSMState<MenuTransition, MenuState>(MenuState.Paused);
        state.AddTransition(MenuTransition.ExitToMainMenu, MenuState.MainMenu);
        // Resuming returns to Playing, whose entering hook skips the server-time fetch when the
        // previous state was Paused.
        state.AddTransition(MenuTransition.Continue, MenuState.Playing);
        state.DoBeforeEntering += OnEnteringPausedState;
        state.DoBeforeLeaving += OnLeavingPausedState;
        _fsm.AddState(state);

        state = new FSMState<MenuTransition, MenuState>(MenuState.ViewingVirusInfo);
        state.AddTransition(MenuTransition.Continue, MenuState.ViewingGameOverSummary);
        state.DoBeforeEntering += OnEnteringViewingVirusInfoState;
        state.DoBeforeLeaving += OnLeavingViewingVirusInfoState;
        _fsm.AddState(state);

        // This state has no hooks, so entering it shows nothing by itself; Continue moves on to
        // the summary.
        state = new FSMState<MenuTransition, MenuState>(MenuState.ViewingAchievements);
        state.AddTransition(MenuTransition.Continue, MenuState.ViewingGameOverSummary);
        _fsm.AddState(state);
        
        state = new FSMState<MenuTransition, MenuState>(MenuState.ViewingTimeUp);
        state.AddTransition(MenuTransition.Continue, MenuState.ViewingGameOverSummary);
        state.DoBeforeEntering += OnEnteringViewingTimeUpState;
        state.DoBeforeLeaving += OnLeavingViewingTimeUpState;
        _fsm.AddState(state);

        state = new FSMState<MenuTransition, MenuState>(MenuState.ViewingGameOverSummary);
        // GameOver here leads back to Playing, so a new round starts through the server-time fetch
        // in OnEnteringPlayingState. SelectLevel passes through the objectives screen first.
        state.AddTransition(MenuTransition.GameOver, MenuState.Playing);
        state.AddTransition(MenuTransition.SelectLevel, MenuState.ViewingLevelObjectives);
        state.AddTransition(MenuTransition.ExitToMainMenu, MenuState.MainMenu);
        state.DoBeforeEntering += OnEnteringViewingGameOverSummaryState;
        state.DoBeforeLeaving += OnLeavingViewingGameOverSummaryState;
        _fsm.AddState(state);

        state = new FSMState<MenuTransition, MenuState>(MenuState.ViewingGlobalLeaderboard);
        // Only ExitToMainMenu is registered to leave the leaderboard, not Back.
        state.AddTransition(MenuTransition.ExitToMainMenu, MenuState.MainMenu);
        state.DoBeforeEntering += OnEnteringViewingGlobalLeaderboardState;
        state.DoBeforeLeaving += OnLeavingViewingGlobalLeaderboardState;
        _fsm.AddState(state);

        state = new FSMState<MenuTransition, MenuState>(MenuState.ViewingScoresAfterGame);
        state.AddTransition(MenuTransition.Replay, MenuState.ViewingLevelObjectives);
        state.AddTransition(MenuTransition.SelectLevel, MenuState.DelayBeforeViewingScoresBeforeGame);
        state.AddTransition(MenuTransition.ExitToMainMenu, MenuState.MainMenu);
        state.DoBeforeEntering += OnEnteringViewingScoresAfterGameState;
        state.DoBeforeLeaving += OnLeavingViewingScoresAfterGameState;
        _fsm.AddState(state);

        state = new FSMState<MenuTransition, MenuState>(MenuState.DelayBeforeViewingScoresBeforeGame);
        state.AddTransition(MenuTransition.Continue, MenuState.ViewingScoresBeforeGame);
        // A lambda hook: entering the delay state starts
        // DelayBeforeViewingScoresBeforeGameCoroutine. The state has no leaving hook.
        state.DoBeforeEntering += () =>
        {
            StartCoroutine(DelayBeforeViewingScoresBeforeGameCoroutine());
        };
        _fsm.AddState(state);
    }

    /// <summary>
    /// After half a second of scaled time, performs Continue, which moves the delay state to
    /// ViewingScoresBeforeGame.
    /// </summary>
    IEnumerator DelayBeforeViewingScoresBeforeGameCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        _fsm.PerformTransition(MenuTransition.Continue);
    }

    /// <summary>
    /// Stops the intro music if it belongs to the SoundManager object and marks the competition
    /// info as seen. It ends the round if the menu was reached from Paused. It shows the logo,
    /// lives counter and menu while hiding the play screen.
    /// </summary>
    void OnEnteringMainMenuState()
    {

        if (AudioIntro != null)
        {
            AudioSource[] audioSources = SoundManager.Instance.gameObject.GetComponents<AudioSource>();
            // Compares each AudioSource on the SoundManager object with AudioIntro, so the intro
            // is stopped only when it is one of them.
            foreach (AudioSource source in audioSources)
            {
                if (source == AudioIntro)
                {
                    source.Stop();
                }
            }


        }

        if (PlayerPrefs.GetInt(HAS_ALREADY_SEEN_COMPETITION_INFO, 0) == 0)
        {
            PlayerPrefs.SetInt(HAS_ALREADY_SEEN_COMPETITION_INFO, 1);
            PlayerPrefs.Save();
        }

        // Only an arrival from Paused posts GameOver here; the other routes into the menu do not.
        if (_fsm.PreviousStateID == MenuState.Paused)
        {
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.GameOver);
        }

        // The logo is shown, and the banner hidden, only when the logo is not already active, so
        // these steps are not repeated when it is already visible.
        if (!logoScreen.gameObject.activeSelf)
        {
            logoScreen.Show();
            MoPub.showBanner(false);
        }
        livesCounterScreen.Show();
        mainMenuScreen.Show();

        playScreen.SetActive(false);
    }

    void OnLeavingMainMenuState()
    {
        logoScreen.Hide();
        mainMenuScreen.Hide();
    }

    void OnEnteringViewingHelpState()
    {
        logoScreen.Hide();
        helpScreen.Show();
    }

    void OnLeavingViewingHelpState()
    {
        helpScreen.Hide();
    }

    void OnEnteringViewingChallengeRequestsState()
    {
        logoScreen.Hide();
        challengeRequestsScreen.Show();
    }

    void OnLeavingViewingChallengeRequestsState()
    {
        challengeRequestsScreen.Hide();
    }

    void OnEnteringViewingChallengeResultsState()
    {
        logoScreen.Hide();
        challengeResultsScreen.Show();
    }

    void OnLeavingViewingChallengeResultsState()
    {
        challengeResultsScreen.Hide();
    }

    void OnEnteringViewingLifeBankState()
    {
        logoScreen.Hide();
        lifeBankScreen.Show();
    }

    void OnLeavingViewingLifeBankState()
    {
        lifeBankScreen.Hide();
    }

    void OnEnteringChoosingPlayModeState()
    {
        choosePlayModeScreen.Show();
    }

    void OnLeavingChoosingPlayModeState()
    {
        choosePlayModeScreen.Hide();
    }

    void OnEnteringHowToPlayState()
    {
        logoScreen.Hide();
        _scoresUIManager.scoreViewMode = HighScoreUIManager.ScoreViewMode.HowToPlay;
        scoresScreen.Show();
    }

    void OnLeavingHowToPlayState()
    {
        scoresScreen.Hide();
    }

    /// <summary>
    /// Shows the dialog, then fills it with the current level's objectives. This entry passes true,
    /// where the pause and game-over screens pass false, and then sets the dialog up for the
    /// pre-level summary.
    /// </summary>
    void OnEnteringViewingLevelObjectives()
    {
        objectivesDialog.Show();
        objectivesDialog.SetObjectives(LevelsManager.Instance.CurrentLevel, true);
        objectivesDialog.SetupForPreLevelObjectivesSummary();
    }

    void OnLeavingViewingLevelObjectives()
    {
        objectivesDialog.Hide();
    }

    /// <summary>
    /// A fresh start from the objectives or summary screen waits for the server clock before the
    /// round begins. A resume from Paused skips this, because OnLeavingPausedState fetches the time
    /// for that case.
    /// </summary>
    void OnEnteringPlayingState()
    {
        if (_fsm.PreviousStateID != MenuState.Paused)
        {
            progressIndicator.Show();
            ServerTime.Instance.RetrieveServerTime((long serverTime) =>
            {
                progressIndicator.Hide();
                // The code treats -1 as a failed fetch. On success the time is stored as the
                // round's start before ContinueToPlay. On failure an error dialog is shown and the
                // machine goes back to MainMenu.
                if (serverTime != -1)
                {
                    TimeManager.Instance.StartServerTime = serverTime;
                    ContinueToPlay();
                }
                else
                {
                    // Error dialog.
                    commonInfoDialog.SetTitleAndText("serverError.title", "serverError.text", UIWidget.Pivot.Center, null);
                    commonInfoDialog.Show();
                    _fsm.PerformTransition(MenuTransition.ExitToMainMenu);
                }
            }
            );
        }
    }

    /// <summary>
    /// Sets the scores screen to GameOver mode for later, then activates the play screen before
    /// posting GameStart, so listeners find the play screen active.
    /// </summary>
    void ContinueToPlay()
    {
        _scoresUIManager.scoreViewMode = HighScoreUIManager.ScoreViewMode.GameOver;

        playScreen.SetActive(true);
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.GameStart);
    }

    /// <summary>
    /// Freezes the game at once, with time scale 0 and GamePause posted, before asking the server
    /// for the pause start time. The pause screen and the audio pause come only after the answer,
    /// in ContinueToPause.
    /// </summary>
    void OnEnteringPausedState()
    {
        _previousTimeScale = Time.timeScale;
        Time.timeScale = 0f;
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.GamePause);

        progressIndicator.Show();
        ServerTime.Instance.RetrieveServerTime((long serverTime) =>
        {
            progressIndicator.Hide();
            if (serverTime != -1)
            {
                TimeManager.Instance.PauseStartServerTime = serverTime;
                ContinueToPause();
            }
            else
            {
                // Error dialog.
                commonInfoDialog.SetTitleAndText("serverError.title", "serverError.text", UIWidget.Pivot.Center, null);
                commonInfoDialog.Show();
                // A failed fetch sends the machine from Paused to MainMenu, whose entering hook
                // then posts GameOver because the previous state is Paused.
                _fsm.PerformTransition(MenuTransition.ExitToMainMenu);
            }
        }
        );
    }

    /// <summary>
    /// Shows the pause screen with the current level's objectives and pauses all audio through
    /// AudioListener.pause.
    /// </summary>
    void ContinueToPause()
    {
        pausedScreen.Show();
        pausedScreen.SetObjectives(LevelsManager.Instance.CurrentLevel, false);
        pausedScreen.UpdateObjectivesStateForPauseScreen();
        AudioListener.pause = true;
    }

    /// <summary>
    /// Runs when Paused is left by either Continue or ExitToMainMenu. The callback may run after
    /// the machine has moved on, so its failure path checks whether the new state is Playing.
    /// </summary>
    void OnLeavingPausedState()
    {
        // Time scale and audio stay paused until the server answers.
        progressIndicator.Show();
        ServerTime.Instance.RetrieveServerTime((long serverTime) =>
        {
            progressIndicator.Hide();
            if (serverTime != -1)
            {
                // Stored before ContinueToExitPause lets the game run again.
                TimeManager.Instance.PauseEndServerTime = serverTime;
                ContinueToExitPause();
            }
            else
            {
                // Time, audio and the pause screen are restored on the way to the main menu as well.
                Time.timeScale = _previousTimeScale;
                AudioListener.pause = false;
                pausedScreen.Hide();
                // Error dialog.
                commonInfoDialog.SetTitleAndText("serverError.title", "serverError.text", UIWidget.Pivot.Center, null);
                commonInfoDialog.Show();
                // A failed resume ends the game, as the pause screen's exit does (that exit is
                // already on the main menu).
                if (_fsm.CurrentStateID == MenuState.Playing)
                {
                    GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.GameOver);
                    _fsm.PerformTransition(MenuTransition.ExitToMainMenu);
                }
            }
        }
        );
    }

    void ContinueToExitPause()
    {
        // Time and audio resume here once the pause end time has been stored.
        Time.timeScale = _previousTimeScale;
        // The pause screen is hidden and GameResume posted after the time scale is back, and only
        // then is audio unpaused.
        pausedScreen.Hide();
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.GameResume);
        AudioListener.pause = false;

    }
    /// <summary>
    /// Entering the virus screen uses up one life, then shows the screen, posts GameOver and hides
    /// the play screen.
    /// </summary>
    void OnEnteringViewingVirusInfoState()
    {
        LivesManager.Instance.ConsumeLife();

        virusInfoScreen.Show();
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.GameOver);
        playScreen.SetActive(false);

    }

    void OnLeavingViewingVirusInfoState()
    {

        // Every exit from the virus screen shows the interstitial for curUIDMopub; the coroutine
        // then hides the banner five seconds later.
        StartCoroutine(CoroutineMopubTime(5));

        // Counts only while an ended ad has set ShowVungleAll; with _virusInfoExitsSinceAd at 4
        // nothing changes.
        if (_virusInfoExitsSinceAd <= 2 && ShowVungleAll)
        {
            _virusInfoExitsSinceAd++;
        }
        else
        {

        }
        // Reached on the third exit after an ad: 0, 1, 2, then 3, when the flag is cleared and
        // _virusInfoExitsSinceAd is parked at 4.
        if (_virusInfoExitsSinceAd == 3)
        {
            ShowVungleAll = false;
            _virusInfoExitsSinceAd = 4;
        }




        virusInfoScreen.Hide();
        AVDebug.LogWarning("OnLeavingViewingVirusInfoState");

    }
    /// <summary>
    /// Reuses the summary's entering hook, so entering this state also requests an interstitial and
    /// shows the game-over summary before GameOver is posted and the play screen hidden.
    /// </summary>
    void OnEnteringViewingTimeUpState()
    {
        _timeUpFinishedTransaction.SetLabelText();
        Debug.Log(CurLevel);
        OnEnteringViewingGameOverSummaryState();
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.GameOver);
        playScreen.SetActive(false);
    }



    public void OnLeavingViewingTimeUpState()
    {
        timeUpScreen.Hide();
    }

    public int CurLevel = 0;
    /// <summary>
    /// Shows the lives counter, requests an interstitial and records its unit id in curUIDMopub for
    /// CoroutineMopubTime. It then shows the summary with the current level's objectives and posts
    /// ShowingScoresAfterGameOver. It runs both as a state hook and as a direct call from
    /// OnEnteringViewingTimeUpState.
    /// </summary>
    public void OnEnteringViewingGameOverSummaryState()
    {
        livesCounterScreen.Show();
        MoPub.requestInterstitialAd(UIDANDROIDMOPUB, string.Empty);
        curUIDMopub = UIDANDROIDMOPUB;
       


        gameOverSummaryScreen.Show();
        gameOverSummaryScreen.SetObjectives(LevelsManager.Instance.CurrentLevel, false);
        gameOverSummaryScreen.UpdateObjectivesStateForGameOverScreen();
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.ShowingScoresAfterGameOver);
        AVDebug.LogWarning("OnEnteringViewingGameOverSummaryState");
        
    }

    /// <summary>
    /// Every exit from the summary, whether to Playing, to the objectives or to the main menu,
    /// calls the game update manager's OnSelectLevelFromDisk before hiding the screen.
    /// </summary>
    void OnLeavingViewingGameOverSummaryState()
    {
        _gameUpdateManager.OnSelectLevelFromDisk();
        gameOverSummaryScreen.Hide();

    
        AVDebug.LogWarning("Sound OFF OnLeavingViewingGameOverSummaryState");
    }

    /// <summary>
    /// The scores screen shows the combined leaderboard. As in the HowToPlay entry, the view mode
    /// is set before Show.
    /// </summary>
    void OnEnteringViewingGlobalLeaderboardState()
    {
        _scoresUIManager.scoreViewMode = HighScoreUIManager.ScoreViewMode.CombinedLeaderboard;
        logoScreen.Hide();
        livesCounterScreen.Show();

        scoresScreen.Show();
    }

    void OnLeavingViewingGlobalLeaderboardState()
    {
        scoresScreen.Hide();
    }

    void OnEnteringViewingScoresAfterGameState()
    {
        livesCounterScreen.Show();

        scoresScreen.Show();
    }

    /// <summary>
    /// Mutes music, waits 2 seconds and then CurrentTimeCelebSpermAfterGameOver more seconds, all
    /// in scaled time. It then shows the lives counter and scores and sets music back to full. With
    /// the field at 3, that is about 5 seconds in total.
    /// </summary>
    IEnumerator OnEnteringViewingScoresAfterGameStateEnumerator()
    {
        SoundManager.Instance.SetMusicVolume(0);

        yield return new WaitForSeconds(2);


        yield return new WaitForSeconds(CurrentTimeCelebSpermAfterGameOver);

        livesCounterScreen.Show();
        scoresScreen.Show();
        SoundManager.Instance.SetMusicVolume(1);
    }

    void OnLeavingViewingScoresAfterGameState()
    {
        scoresScreen.Hide();
    }

    /// <summary>
    /// Shows the interstitial for curUIDMopub at once, then hides the banner after five seconds of
    /// scaled time.
    /// </summary>
    IEnumerator CoroutineMopubTime(int Time)
    {
        MoPub.showInterstitialAd(curUIDMopub);

        yield return new WaitForSeconds(5);

        MoPub.showBanner(false);
    }
}
