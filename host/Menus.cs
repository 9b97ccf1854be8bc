using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>The menu screens and dialogs of the game's flow (built under the UI root).</summary>
    internal static class Menus
    {
        /// <summary>
        /// Set by Build; each stays null until Build has run.
        /// </summary>
        internal static ScreenBase logoScreen, mainMenuScreen, choosePlayModeScreen, choosePlayModeForScoresScreen, virusInfoScreen,
            timeUpScreen, helpScreen, livesCounterScreen, competitionInfoScreen, progressIndicator;
        internal static ObjectivesDialog objectivesDialog, pausedScreen, gameOverSummaryScreen;
        internal static CommonInfoDialog commonInfoDialog;
        internal static ObjectiveMetNotification objectiveMetNotification;

        /// <summary>
        /// The local z of each kind of screen under the UI root. More negative is nearer the front,
        /// as the HUD at -10 and the fire input at 5 in Play show, so popups sit over dialogs and
        /// dialogs over menus.
        /// </summary>
        private const float MenuZ = -20, DialogZ = -50, PopupZ = -60;

        internal static void Build()
        {
            // Popups first: the menu buttons refer to them.
            progressIndicator = ProgressIndicator(Scene.UI, PopupZ);
            commonInfoDialog = InfoDialog(Scene.UI, PopupZ);

            // The credits and store screens are built before the main menu, because its buttons
            // are handed them as they are set up.
            ScreenBase credits = Screen<ScreenBase>("CreditsScreen", DialogZ);
            Transform creditsPanel = Kit.Element(credits.transform, "Panel").transform;
            Kit.Sprite(creditsPanel, "Background", "dialog_background");
            Kit.Label(creditsPanel, "Text", "Credits\nGame design, code and art: the studio\nMusic and sounds: the studio", 0, 60);
            Close(creditsPanel, "ButtonCreditsClose", "Close", 0, -160, credits);

            ScreenBase store = BuildStore();
            BuildLivesScreens();

            logoScreen = Screen<ScreenBase>("LogoScreen", MenuZ);
            Kit.Texture(Kit.Element(logoScreen.transform, "Logo", 0, 250).transform, "Texture", "logo");

            mainMenuScreen = Screen<ScreenBase>("MainMenuScreen", MenuZ);
            Transform menu = mainMenuScreen.transform;
            Button<ButtonMenuTransitionEvent>(menu, "ButtonPlay", "Play", 0, 60, b => b.transition = MenuManager.MenuTransition.ChoosePlayMode);
            Button<ButtonMenuTransitionEvent>(menu, "ButtonLeaderboard", "Leaderboard", 0, -40, b => b.transition = MenuManager.MenuTransition.ViewGlobalLeaderboard);
            Button<ButtonMenuTransitionEvent>(menu, "ButtonHelp", "Help", 0, -140, b => b.transition = MenuManager.MenuTransition.ViewHelp);
            Button<ButtonMenuTransitionEventWithFacebookRequired>(menu, "ButtonChallenges", "Challenges", 380, 100, b => b.transition = MenuManager.MenuTransition.ViewChallengeRequests);
            Button<ButtonMenuTransitionEventWithFacebookRequired>(menu, "ButtonResults", "Results", 380, 0, b => b.transition = MenuManager.MenuTransition.ViewChallengeResults);
            Button<ButtonMenuTransitionEventWithFacebookRequired>(menu, "ButtonLifeBank", "Life bank", 380, -100, b => b.transition = MenuManager.MenuTransition.ViewLifeBank);
            Button<CreditsButton>(menu, "ButtonStore", "Store", 380, -200, b => b.creditsScreen = store);
            Button<CompetitionInfoButton>(menu, "ButtonCompetitionInfo", "Competition", 380, -320, b => b.commonInfoDialog = commonInfoDialog);
            // The settings button gets the slide transitions of the four buttons made inside its
            // own setup. Each of them is made by Button, which adds a UIElementTransition, so none
            // of these lookups comes back empty.
            Button<SettingsButton>(menu, "ButtonSettings", "Settings", -440, -300, b => b.elements = new[]
            {
                Toggle<MusicToggle>(menu, "ButtonMusic", "Music", "music", -440, -200).GetComponent<UIElementTransition>(),
                Toggle<SoundToggle>(menu, "ButtonSound", "Sound", "sound", -440, -100).GetComponent<UIElementTransition>(),
                Toggle<FacebookToggle>(menu, "ButtonFacebook", "Facebook", "facebook", -440, 0).GetComponent<UIElementTransition>(),
                Button<CreditsButton>(menu, "ButtonCredits", "Credits", -440, 100, c => c.creditsScreen = credits, 90, 90).GetComponent<UIElementTransition>(),
            }, 90, 90);
            // The label starts empty, and VersionDisplay sits on the label's own object.
            Kit.Add<VersionDisplay>(Kit.Label(Kit.Element(menu, "Version", -470, -370).transform, "VersionDisplay", "").gameObject);

            BuildLevelScreens();
            BuildGameOverScreens();

            // The help screen shows a random tip each time it is shown.
            RandomPromoInfo help = Screen<RandomPromoInfo>("HelpScreen", MenuZ);
            helpScreen = help;
            Transform helpPanel = Kit.Element(help.transform, "Panel").transform;
            Kit.Label(helpPanel, "Text", "How to play\nTap the screen to fire condoms at the sperms and viruses.\n"
                + "Catch them before they get through: a virus that gets through ends the game.\n"
                + "Tap a pickup to collect it. Meet the level's objectives to win stars.", 0, 120);
            help.info = Kit.Label(helpPanel, "Tip", "", 0, -60);
            // The tip keys run from "promo.tip1" to "promo.tip5", since Range(1, 5) counts five
            // values from 1.
            help.infoKeys = Enumerable.Range(1, 5).Select(i => "promo.tip" + i).ToArray();
            Button<ButtonMenuTransitionEvent>(help.transform, "ButtonHelpBack", "Back", 0, -250, b => b.transition = MenuManager.MenuTransition.Back);

            objectiveMetNotification = Screen<ObjectiveMetNotification>("ObjectiveMetNotification", PopupZ);
            // The notification has a single objective row, at the panel's centre.
            objectiveMetNotification.objectiveUI = Objective(Kit.Element(objectiveMetNotification.transform, "Panel", 0, 250).transform, "Objective", 0, 0);

            // The toast listens from its Awake, so it is awake from the start, its text waiting off screen.
            ScreenBase toast = Screen<ScreenBase>("NotificationToast", PopupZ, true, s => s.showOnStart = false);
            Kit.Label(Kit.Element(toast.transform, "Panel", 0, 200).transform, "Text", "");
            Kit.Add<GenericUINotification>(toast.gameObject);
        }

        // The progress indicator is awake from the start (its elements waiting off screen), since the scores list hides it
        // before anything has shown it.
        internal static ScreenBase ProgressIndicator(Transform parent, float z)
        {
            ScreenBase indicator = Kit.Screen<ScreenBase>(parent, "ProgressIndicator", true, s => s.showOnStart = false);
            indicator.transform.localPosition = new Vector3(0, 0, z);
            Transform spinner = Kit.Element(indicator.transform, "Spinner", 0, 0, true).transform;
            Kit.Sprite(spinner, "Sprite", "spinner");
            Kit.Label(spinner, "Label", "Please wait...", 0, -60);
            return indicator;
        }

        internal static CommonInfoDialog InfoDialog(Transform parent, float z)
        {
            // The dialog is built hidden, and its title and text start empty here.
            CommonInfoDialog dialog = Kit.Screen<CommonInfoDialog>(parent, "CommonInfoDialog", false);
            dialog.transform.localPosition = new Vector3(0, 0, z);
            Transform info = Kit.Element(dialog.transform, "Panel").transform;
            Kit.Sprite(info, "Background", "dialog_background");
            dialog.title = Kit.Label(info, "Title", "", 0, 120);
            dialog.text = Kit.Label(info, "Text", "", 0, 20);
            // The OK button sends Hide to the dialog, as every Close button does to its screen.
            Close(info, "ButtonInfoOk", "OK", 0, -120, dialog);
            return dialog;
        }

        // The store: the packs with their prices and the video that gives waves; it closes when a purchase succeeds.
        private static ScreenBase BuildStore()
        {
            ScreenBase store = Screen<ScreenBase>("StoreScreen", DialogZ);
            // This screen and the no-lives screen both carry CloseOnPurchaseSuccessful.
            Kit.Add<CloseOnPurchaseSuccessful>(store.gameObject);
            Transform panel = Kit.Element(store.transform, "Panel").transform;
            Kit.Sprite(panel, "Background", "dialog_background");
            Kit.Label(panel, "Title", "Store", 0, 220);
            Kit.Label(panel, "LivesPack", "5 lives", -150, 120);
            // Buy leaves the caption empty and gives the product id to the BuyLabel on the
            // button's label.
            Buy(panel, "ButtonBuyLives", StoreProductId.lives_5, 150, 120);
            Kit.Label(panel, "WavesPack", "5 spermicidal waves", -150, 10);
            Buy(panel, "ButtonBuyWaves", StoreProductId.specialwave_5, 150, 10);
            Kit.Label(panel, "FreeWaves", "Watch a video: 2 free waves", -150, -100);
            // This uses Kit.Button rather than Button, so the buy and watch buttons get no slide
            // transition of their own.
            Kit.Button<BuySpermicidalWave>(panel, "ButtonFreeWaves", "Watch", 150, -100);
            Close(panel, "ButtonStoreClose", "Close", 0, -220, store);
            return store;
        }

        // The lives counter, and the screen shown when the player tries to play without lives.
        private static void BuildLivesScreens()
        {
            livesCounterScreen = Screen<ScreenBase>("LivesCounterScreen", MenuZ);
            Transform counter = Kit.Element(livesCounterScreen.transform, "LivesCounter", -400, 320).transform;
            Kit.Add<LivesCounterUI>(counter.gameObject, l =>
            {
                l.livesCircle = Kit.Sprite(counter, "LivesCircle", "lives_circle");
                Kit.Sprite(counter, "Heart", "heart");
                // The feedback heart starts at alpha 0, so it is invisible until its alpha is
                // raised.
                l.feedbackHeart = Kit.Node<UISprite>(counter, "FeedbackHeart", 0, 0, s => { s.spriteName = "heart_feedback"; s.alpha = 0; }).transform;
                l.livesCountLabel = Kit.Label(counter, "LivesCount", "", 0, 0);
                l.timeLeftLabel = Kit.Label(counter, "TimeLeft", "", 100, 0);
            });

            ScreenBase noLives = Screen<ScreenBase>("NoLivesLeftScreen", DialogZ);
            Kit.Add<CloseOnPurchaseSuccessful>(noLives.gameObject);
            Transform panel = Kit.Element(noLives.transform, "Panel").transform;
            Kit.Sprite(panel, "Background", "dialog_background");
            Kit.Label(panel, "Text", "No lives left!\nA new life comes every 20 minutes, or get 5 lives now.", 0, 100);
            Buy(panel, "ButtonNoLivesBuy", StoreProductId.lives_5, 0, -40);
            Close(panel, "ButtonNoLivesClose", "Close", 0, -160, noLives);
            // The detector lives on its own node under the UI root, outside the screen it is
            // given.
            Kit.Add<NoLivesLeftDetector>(Kit.Node(Scene.UI, "NoLivesLeftDetector"), d => d.noLivesLeftScreen = noLives);
        }

        // Choosing a level, the level's objectives before play.
        private static void BuildLevelScreens()
        {
            choosePlayModeScreen = Screen<ScreenBase>("ChoosePlayModeScreen", MenuZ);
            Transform choose = choosePlayModeScreen.transform;
            Kit.Label(Kit.Element(choose, "Title", 0, 300).transform, "Label", "Choose a level");
            // LevelSelector lays its buttons 120 apart downwards: scaled so that ten fit on the screen.
            GameObject levels = Kit.Element(choose, "Levels", -200, 200);
            // At this scale the 120 spacing becomes 72 on screen.
            levels.transform.localScale = new Vector3(0.6f, 0.6f, 1);
            Kit.Add<LevelSelector>(choosePlayModeScreen.gameObject, l =>
            {
                l.parent = levels;
                // LevelSelector sits on the screen's object, but its buttons go under the Levels
                // node.
                l.levelButtonPrefab = LevelButtonPrefab();
            });
            // This sits on Levels, where the clones go, so that GetComponentsInChildren finds
            // them.
            Kit.Add<LevelButtonNames>(levels);
            // Play.stageLevel is read as this button is set up. Play.Build has to run before this
            // Build, or the button's level is null.
            Button<ButtonLevelWithStageEffectsLauncher>(choose, "ButtonLevelWithStageEffects", "Timed level", 250, 100, b => b.level = Play.stageLevel);
            Button<ButtonMenuTransitionEvent>(choose, "ButtonLevelsBack", "Back", 250, -250, b => b.transition = MenuManager.MenuTransition.Back);

            objectivesDialog = Dialog("ObjectivesDialog", "Objectives");
            // Play from here goes through the lives check. The virus screen's Continue does not.
            Button<LifeCheckerButton>(objectivesDialog.transform, "ButtonPlayLevel", "Play", 0, -280, b => b.transition = MenuManager.MenuTransition.Continue);
        }

        // A level button as LevelSelector clones it: a two-state button with its caption.
        private static GameObject LevelButtonPrefab()
        {
            GameObject button = Kit.Prefab("ButtonLevel");
            Kit.Collider(button, 240, 90);
            Kit.Sprite(button.transform, "BackgroundNormal", "button");
            // Only the normal background starts active; the pressed one starts hidden.
            Kit.Sprite(button.transform, "BackgroundPressed", "button_pressed").gameObject.SetActive(false);
            // A z of -1 keeps the caption in front of both backgrounds.
            Kit.Label(button.transform, "Label", "").transform.localPosition = new Vector3(0, 0, -1);
            Kit.Add<ButtonWithTwoStates>(button);
            Kit.Add<ButtonLevelSelector>(button);
            return button;
        }

        // Pause, the virus that got through, time up and the end-of-level summary.
        private static void BuildGameOverScreens()
        {
            pausedScreen = Dialog("PausedScreen", "Paused");
            Button<ButtonMenuTransitionEvent>(pausedScreen.transform, "ButtonResume", "Resume", -150, -280, b => b.transition = MenuManager.MenuTransition.Continue);
            // Only the pause dialog's exit quits a running game, so only it gets InMainMenu.
            ExitButton(pausedScreen.transform, 150, -280, true);

            gameOverSummaryScreen = Dialog("GameOverSummaryScreen", "");
            Transform summary = gameOverSummaryScreen.transform;
            // This finds the "Title" label that Dialog made just above, so renaming that label
            // breaks the lookup.
            Kit.Add<GameOverScreenTitle>(gameOverSummaryScreen.gameObject, t => t.title = Kit.Find(summary, "Title").GetComponent<UILabel>());
            Transform stars = Kit.Element(summary, "Stars", 0, -160).transform;
            Kit.Add<StarsSummary>(stars.gameObject, s => s.stars = Enumerable.Range(0, 3).Select(i =>
            {
                // The stars sit at x -120, 0 and 120 ((i - 1) * 120 for i = 0, 1, 2) and are named
                // Star1 to Star3.
                GameObject star = Kit.Node(stars, "Star" + (i + 1), (i - 1) * 120, 0);
                Kit.Sprite(star.transform, "Empty", "star_empty");
                return Kit.Add<StarAchieved>(star, a =>
                {
                    a.full = Kit.Sprite(star.transform, "Full", "star_full");
                    // Star i plays the i-th summary sound, and the array holds one sound for each
                    // of the three stars.
                    a.starSound = new[] { SoundEvent.scoreSummary_star1, SoundEvent.scoreSummary_star2, SoundEvent.scoreSummary_star3 }[i];
                });
            }).ToArray());
            // The StarsSummary is kept on the dialog as well as on the Stars node.
            gameOverSummaryScreen.starsSummary = stars.GetComponent<StarsSummary>();
            // From the summary, GameOver plays the current level again: the next one after a win.
            Button<LifeCheckerButton>(summary, "ButtonReplay", "Play", -150, -280, b => b.transition = MenuManager.MenuTransition.GameOver);
            // There is no InMainMenu here, so leaving from the summary does not take the life that
            // quitting a game does.
            ExitButton(summary, 150, -280, false);

            virusInfoScreen = Screen<ScreenBase>("VirusInfoScreen", MenuZ);
            Transform virus = virusInfoScreen.transform;
            Kit.Add<VirusInfoScreen>(virusInfoScreen.gameObject, v =>
            {
                // This makes one blank 1024x768 texture for each enemy type whose value is below
                // anyEnemy, named after that type. If anyEnemy were 3, the first three names in
                // value order would be taken.
                v.textures = Enum.GetNames(typeof(EnemyType)).Take((int)EnemyType.anyEnemy).Select(n => new Texture2D(1024, 768) { name = n }).ToArray();
                // The background shows the first texture. With no type below anyEnemy the array
                // would be empty and this index would throw.
                v.background = Kit.Node<UITexture>(virus, "Background", 0, 0, t => t.mainTexture = v.textures[0]);
                v.label = Kit.Label(Kit.Element(virus, "Info", 0, 150).transform, "Label", "");
            });
            // The page buttons are 90 by 90 instead of the default 240 by 90.
            Button<ButtonMenuTransitionEvent>(virus, "ButtonVirusBack", "<", -420, 0, b => b.transition = MenuManager.MenuTransition.BackPageVirus, 90, 90);
            Button<ButtonMenuTransitionEvent>(virus, "ButtonVirusNext", ">", 420, 0, b => b.transition = MenuManager.MenuTransition.NextPageVirus, 90, 90);
            // "ButtonContinueScore" goes on to the score without the lives check (the virus may have taken the last life);
            // it hides the time-up screen, which is therefore awake from the start, off screen.
            Button<ButtonMenuTransitionEvent>(virus, "ButtonContinueScore", "Continue", 0, -300, b => b.transition = MenuManager.MenuTransition.Continue);

            timeUpScreen = Screen<ScreenBase>("TimeUpScreen", MenuZ, true, s => s.showOnStart = false);
            Transform timeUp = Kit.Element(timeUpScreen.transform, "Panel", 0, 250).transform;
            Kit.Label(timeUp, "Title", "Time's up!", 0, 50);
            // The next-level label starts empty.
            Kit.Add<FinishedTransaction>(timeUpScreen.gameObject, f => f.Label = Kit.Label(timeUp, "NextLevel", ""));
        }

        // An objectives dialog: the score row, three objective rows and the target (the rows' grandparent is the dialog).
        private static ObjectivesDialog Dialog(string name, string title)
        {
            ObjectivesDialog dialog = Screen<ObjectivesDialog>(name, DialogZ);
            Transform panel = Kit.Element(dialog.transform, "Panel").transform;
            Kit.Sprite(panel, "Background", "dialog_background");
            // GameOverScreenTitle finds this label by the name "Title".
            Kit.Label(panel, "Title", title, 0, 300);
            dialog.targetScore = Kit.Label(panel, "TargetScore", "", 0, 240);
            dialog.targetObjective = Objective(panel, "ScoreObjective", 0, 150);
            // Only the score row gets met and not-met sounds; the three objective rows get none
            // here.
            dialog.targetObjective.objectiveMetSound = SoundEvent.scoreSummary_targetMet;
            dialog.targetObjective.objectiveNotMetSound = SoundEvent.scoreSummary_targetNotMet;
            dialog.objectives = new[] { Objective(panel, "Objective1", -250, 0), Objective(panel, "Objective2", 0, 0), Objective(panel, "Objective3", 250, 0) };
            return dialog;
        }

        private static LevelObjectiveUI Objective(Transform parent, string name, float x, float y)
        {
            GameObject row = Kit.Node(parent, name, x, y);
            return Kit.Add<LevelObjectiveUI>(row, o =>
            {
                o.title = Kit.Label(row.transform, "Title", "", 0, 40);
                // There are two icon slots, 40 either side of the row's centre, with no sprite
                // name yet.
                o.icons = new[] { Kit.Sprite(row.transform, "Icon1", "", -40, 0), Kit.Sprite(row.transform, "Icon2", "", 40, 0) };
                o.label = Kit.Label(row.transform, "Value", "", 0, -40);
                // The met and not-met marks share the same spot at the row's top right.
                o.objectiveMarkMet = Kit.Sprite(row.transform, "MarkMet", "objective_met", 90, 40);
                o.objectiveMarkNotMet = Kit.Sprite(row.transform, "MarkNotMet", "objective_not_met", 90, 40);
            });
        }

        // Quitting a running game to the main menu costs a life (InMainMenu), after the transition has been asked for.
        private static void ExitButton(Transform screen, float x, float y, bool quitsAGame)
        {
            GameObject button = Button<ButtonMenuTransitionEvent>(screen, "ButtonExit", "Main menu", x, y, b => b.transition = MenuManager.MenuTransition.ExitToMainMenu).gameObject;
            if (quitsAGame)
            {
                Kit.Add<InMainMenu>(button);
            }
        }

        internal static T Screen<T>(string name, float z, bool showing = false, Action<T> setup = null) where T : ScreenBase
        {
            // The screen is hidden by default. Only its z is set here, and x and y stay at 0.
            T screen = Kit.Screen(Scene.UI, name, showing, setup);
            screen.transform.localPosition = new Vector3(0, 0, z);
            return screen;
        }

        /// <summary>A button that slides in and out with its screen.</summary>
        internal static T Button<T>(Transform screen, string name, string caption, float x, float y, Action<T> setup = null, float width = 240, float height = 90)
            where T : Component
        {
            T button = Kit.Button(screen, name, caption, x, y, setup, width, height);
            // The hidden position is the button's own place shifted by Kit.Offscreen, with z
            // coming from Offscreen alone. Buttons made directly with Kit.Button get no such
            // transition and do not slide.
            Kit.Add<UIElementTransition>(button.gameObject, e => e.hiddenPosition = new Vector3(x, y, 0) + Kit.Offscreen);
            return button;
        }

        // A settings toggle: its on and off sprites.
        private static T Toggle<T>(Transform screen, string name, string caption, string sprite, float x, float y) where T : ToggleButton
        {
            return Button<T>(screen, name, caption, x, y, t =>
            {
                // For the sprite "music", the children are "music_on" and "music_off", made under
                // the toggle itself.
                t.enabledSprite = Kit.Sprite(t.transform, "On", sprite + "_on").gameObject;
                t.disabledSprite = Kit.Sprite(t.transform, "Off", sprite + "_off").gameObject;
            }, 90, 90);
        }

        private static void Buy(Transform parent, string name, StoreProductId product, float x, float y)
        {
            // This relies on Kit.Button naming its caption child "Label". If no child has that
            // name, Find returns null and this line throws.
            Kit.Add<BuyLabel>(Kit.Button<BuyButton>(parent, name, "", x, y).transform.Find("Label").gameObject, l => l.productId = product);
        }

        private static void Close(Transform parent, string name, string caption, float x, float y, ScreenBase screen)
        {
            // The button sends "Hide" to the screen's GameObject, so the screen needs a method of
            // that name.
            Kit.Message(parent, name, caption, x, y, screen.gameObject, "Hide");
        }
    }

    /// <summary>Names the level buttons that LevelSelector clones (all "ButtonLevel(Clone)") ButtonLevel1, ButtonLevel2...,
    /// so that a user can tap them by name.</summary>
    internal class LevelButtonNames : MonoBehaviour
    {
        /// <summary>
        /// Yielding null resumes on the next frame, after this frame's Start calls, so buttons
        /// cloned in those get named. Buttons made later keep their clone name.
        /// </summary>
        private IEnumerator Start()
        {
            yield return null;
            // Passing true includes inactive buttons too.
            foreach (ButtonLevelSelector button in GetComponentsInChildren<ButtonLevelSelector>(true))
            {
                // A levelIndex of 0 gives "ButtonLevel1".
                button.name = "ButtonLevel" + (button.levelIndex + 1);
            }
        }
    }
}
