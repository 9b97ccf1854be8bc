using System;
using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The game's scene, built in code as the editor would have saved it: the UI root with its camera (a world unit is
    /// a pixel of the 1024x768 layout), the managers that live across scenes, the screens, the play field and the
    /// prefabs. The scene fades in through FadeInManager, which turns on the UI root and the game, as in the editor.
    /// Depth: the play field at z 0, its HUD at -10, the menu screens at -20, dialogs at -50 (a smaller z is on top).
    /// </summary>
    internal static class Scene
    {
        internal static Transform UI;
        internal static Transform Prefabs;
        internal static GameObject Game;
        internal static GameObject Managers;

        internal static string Build()
        {
            Prefabs = new GameObject("Prefabs").transform;
            Prefabs.gameObject.SetActive(false);

            GameObject uiRoot = new GameObject("UI Root");
            uiRoot.SetActive(false);
            Kit.Add<UIRoot>(uiRoot);
            Kit.Add<AspectRatioFixer>(uiRoot);
            // The reference atlas and fonts (project prefabs) that the widgets use; a skin swaps their replacements.
            Kit.Add<ResolutionSwitchController>(uiRoot, r =>
            {
                r.referenceAtlases = new[] { Kit.Add<UIAtlas>(Kit.Prefab("GameAtlas")) };
                r.referenceFonts = new[] { "ButtonFont", "TextFont", "ScoreFont" }.Select(n => Kit.Add<UIFont>(Kit.Prefab(n))).ToArray();
            });
            UI = uiRoot.transform;
            GameObject camera = Kit.Node(UI, "Camera", 0, 0, -1000);
            Kit.Add<Camera>(camera);
            Kit.Add<UICamera>(camera);

            Game = new GameObject("Game");
            Game.SetActive(false);

            Managers = new GameObject("Managers");
            Managers.SetActive(false);

            Play.Build();
            Menus.Build();
            Social.Build();
            BuildManagers();

            Kit.Add<MenuManager>(Game, m =>
            {
                m.logoScreen = Menus.logoScreen;
                m.mainMenuScreen = Menus.mainMenuScreen;
                m.playScreen = Play.playScreen;
                m.pausedScreen = Menus.pausedScreen;
                m.choosePlayModeScreen = Menus.choosePlayModeScreen;
                m.choosePlayModeForScoresScreen = Menus.choosePlayModeForScoresScreen;
                m.scoresScreen = Social.scoresScreen;
                m.virusInfoScreen = Menus.virusInfoScreen;
                m.timeUpScreen = Menus.timeUpScreen;
                m.gameOverSummaryScreen = Menus.gameOverSummaryScreen;
                m.helpScreen = Menus.helpScreen;
                m.challengeRequestsScreen = Social.challengeRequestsScreen;
                m.whoWonChallengeScreen = Social.whoWonChallengeScreen;
                m.challengeResultsScreen = Social.challengeResultsScreen;
                m.lifeBankScreen = Social.lifeBankScreen;
                m.livesCounterScreen = Menus.livesCounterScreen;
                m.competitionInfoScreen = Menus.competitionInfoScreen;
                m.progressIndicator = Menus.progressIndicator;
                m.commonInfoDialog = Menus.commonInfoDialog;
                m.objectivesDialog = Menus.objectivesDialog;
                m.objectiveMetNotification = Menus.objectiveMetNotification;
            });

            // The fader and the scene's start: the managers wake first, then FadeInManager turns on the rest.
            MeshRenderer fader = Kit.Add<MeshRenderer>(Kit.Node(UI, "SceneFader", 0, 0, -900));
            GameObject fadeIn = new GameObject("FadeInManager");
            fadeIn.SetActive(false);
            Kit.Add<FadeInManager>(fadeIn, f =>
            {
                f.uiRoot = uiRoot;
                f.backgroundManager = Play.background;
                f.objectsToEnable = new[] { Game };
                f.sceneFaderRenderer = fader;
                f.runFromMainScene = true;
            });
            Managers.SetActive(true);
            fadeIn.SetActive(true);
            return "The game";
        }

        // The sound manager with a clip, named after it, for every sound event (the loading scene has one too).
        internal static SoundManager Sounds(GameObject go)
        {
            return Kit.Add<SoundManager>(go, s => s.soundConfigs = Enum.GetValues(typeof(SoundEvent)).Cast<SoundEvent>()
                .Select(e => new SoundConfig { soundEvent = e, clip = new AudioClip { name = e.ToString() } }).ToArray());
        }

        private static GameObject Manager(string name)
        {
            return Kit.Node(Managers.transform, name);
        }

        // The singletons that live across scenes, each on its own object as in the editor.
        private static void BuildManagers()
        {
            Sounds(Manager("SoundManager"));
            GameObject music = Manager("MusicManager");
            Kit.Add<MusicManager>(music, m =>
            {
                m.menuMusic = new AudioClip { name = "menuMusic", length = 60 };
                m.gameMusic = new AudioClip { name = "gameMusic", length = 60 };
            });
            music.AddComponent<AudioSource>();
            music.AddComponent<AudioSource>();
            Kit.Add<LivesManager>(Manager("LivesManager"));
            Kit.Add<GameDataManager>(Manager("GameDataManager"));
            Kit.Add<PersistedGameDataManager>(Manager("PersistedGameDataManager"));
            Kit.Add<StoreManager>(Manager("StoreManager"), s => s.progressIndicator = Menus.progressIndicator);
            Kit.Add<InventoryManager>(Manager("InventoryManager"));
            Kit.Add<ConnectivityPollManager>(Manager("ConnectivityPollManager"));
            Kit.Add<SocialManager>(Manager("SocialManager"));
            Kit.Add<GameDatabaseManager>(Manager("GameDatabaseManager"));
            Kit.Add<MessageCenter>(Manager("MessageCenter"));
            Kit.Add<FacebookHelper>(Manager("FacebookHelper"), f =>
            {
                f.progressIndicator = Menus.progressIndicator;
                f.commonInfoDialog = Menus.commonInfoDialog;
                f.facebookLoginRequiredScreen = Social.facebookLoginRequiredScreen;
            });
            Kit.Add<AchievementsManager>(Manager("AchievementsManager"), a =>
            {
                a.unlockedAchievementPopupPrefab = Social.unlockedAchievementPopupPrefab;
                a.popupAnchor = Social.popupAnchor;
            });
            Kit.Add<ChallengesManager>(Manager("ChallengesManager"));
            Kit.Add<ImageManager>(Manager("ImageManager"));
            Kit.Add<ServerTime>(Manager("ServerTime"));
            Kit.Add<Logger>(Manager("Logger"));
            Kit.Add<DebugViewManager>(Manager("DebugViewManager"));
            Kit.Add<DebugLanguageSwitcher>(Manager("DebugLanguageSwitcher"));
            Kit.Add<SkinDownloadManager>(Manager("SkinDownloadManager"), s =>
            {
                s.applyingSkinProgressIndicator = Menus.progressIndicator;
                s.sceneryAnchor = Play.sceneryAnchor;
            });
            Kit.Add<DummyAssetBundleStoreUI>(Manager("DummyAssetBundleStoreUI"));
            Kit.Add<AnalyticsSetup>(Manager("AnalyticsSetup"));
            GameObject version = Manager("VersionChecker");
            Kit.Add<ClientUpdateNotifier>(version, n =>
            {
                n.versionChecker = Kit.Add<VersionChecker>(version);
                n.commonInfoDialog = Menus.commonInfoDialog;
            });
            Kit.Add<FrameRateSetter>(Manager("FrameRateSetter"));
        }
    }
}
