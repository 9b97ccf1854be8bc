using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The Facebook and leaderboard screens (built under the UI root): the scores screen (before a game, after it and the
    /// combined leaderboard), the challenge requests and results, the life bank, who won a challenge, the login-required
    /// dialog, the badges on the main menu's Facebook buttons, the send-challenge button of the game-over summary and the
    /// unlocked-achievement popup.
    /// </summary>
    internal static class Social
    {
        internal static ScreenBase scoresScreen, challengeRequestsScreen, whoWonChallengeScreen, challengeResultsScreen, lifeBankScreen,
            facebookLoginRequiredScreen;
        internal static UnlockedAchievementPopup unlockedAchievementPopupPrefab;
        internal static Transform popupAnchor;

        private static readonly Color NameColor = new Color(1f, 1f, 1f, 1f), InfoColor = new Color(1f, 0.9f, 0.4f, 1f);

        /// <summary>
        /// Run after Menus has built the main menu and the game-over summary, and only once
        /// Scene.Game carries a PrePooler. BuildBadges finds buttons by name on those screens, and
        /// Pooled adds to that pre-pooler.
        /// </summary>
        internal static void Build()
        {
            BuildScoresScreen();
            challengeRequestsScreen = List<ChallengeRequestList>("ChallengeRequestsScreen", "Challenges", "No challenges yet.", "ButtonChallengesBack",
                l => l.challengeRequestItemPrefab = ChallengeRequestItemPrefab());
            challengeResultsScreen = List<ChallengeResultsList>("ChallengeResultsScreen", "Challenge results", "No challenge results yet.", "ButtonResultsBack",
                l => l.challengeResultItemPrefab = ResultItem<ChallengeResultItem>(Kit.Prefab("ChallengeResultItem"), null));
            lifeBankScreen = List<LifeMessagesList>("LifeBankScreen", "Life bank", "No lives or requests yet.", "ButtonLifeBankBack", l =>
            {
                l.lifeRequestItemPrefab = LifeItem<LifeRequestItem>("LifeRequestItem", "Send");
                l.lifeGivenItemPrefab = LifeItem<LifeGivenItem>("LifeGivenItem", "Accept");
            });
            BuildDialogs();
            BuildBadges();
        }

        /// <summary>
        /// A button that asks MenuManager for the given transition when pressed; the caller gets
        /// its GameObject.
        /// </summary>
        private static GameObject Transition(Transform parent, string name, string caption, float x, float y, MenuManager.MenuTransition transition)
        {
            return Kit.Button<ButtonMenuTransitionEvent>(parent, name, caption, x, y, b => b.transition = transition).gameObject;
        }

        private static void BuildScoresScreen()
        {
            ScreenBase screen = Menus.Screen<ScreenBase>("ScoresScreen", -20);
            scoresScreen = screen;
            Transform t = screen.transform;
            // The avatars and rings line up leftwards from the screen's right edge; the list scrolls by moving the anchor.
            Transform right = Kit.Node(t, "RightEdge", 462).transform;
            Transform rings = Kit.Node(right, "Rings", 0, 0, 5).transform;
            Transform avatars = Kit.Node(right, "Avatars", 0, 0, -1).transform;
            Transform top = Kit.Element(t, "Top", 0, 330).transform;
            UILabel title = Kit.Label(top, "Title", "", 0, 0);
            Transform bottom = Kit.Element(t, "Bottom", 0, -330).transform;
            GameObject howToPlay = Kit.Node(bottom, "HowToPlay");
            // Play here and Next under GameOver both sit at x 300, so the layout relies on only
            // one of the HowToPlay and GameOver nodes being shown at a time.
            Transition(howToPlay.transform, "ButtonContinue", "Play", 300, 0, MenuManager.MenuTransition.Continue);
            GameObject buyWave = Kit.Node(howToPlay.transform, "BuyWave", 0, 0);
            Kit.Label(buyWave.transform, "Label", "Watch a video for 2 spermicidal waves", 0, 60);
            Kit.Button<BuySpermicidalWave>(buyWave.transform, "ButtonBuyWave", "Buy Wave", 0, 0);
            GameObject gameOver = Kit.Node(bottom, "GameOver");
            ButtonLevelSelector next = Kit.Button<ButtonLevelSelector>(gameOver.transform, "ButtonNext", "", 300, 0);
            Transition(gameOver.transform, "ButtonScoresReplay", "Replay", 0, 0, MenuManager.MenuTransition.Replay);
            Transition(bottom, "ButtonScoresBack", "Back", -380, 0, MenuManager.MenuTransition.ExitToMainMenu);
            Kit.Add<HighScoreUIManager>(screen.gameObject, h =>
            {
                h.gameOverUI = gameOver;
                h.howToPlay = howToPlay;
                h.WaveButtonBuy = buyWave;
                h.nextButton = next;
                // Relies on Kit.Button naming its caption child "Label". Find gives null
                // otherwise, and GetComponent on it throws NullReferenceException.
                h.ButtonLabelNext = next.transform.Find("Label").GetComponent<UILabel>();
                // An empty array rather than null: this screen has no extra buttons to toggle.
                h.miscellaneousButtons = new GameObject[0];
            });
            Kit.Add<RingsManager>(screen.gameObject, r =>
            {
                r.ringsAnchor = rings;
                r.ringPrefab = RingPrefab();
            });
            HighScoreList list = Kit.Add<HighScoreList>(screen.gameObject);
            list.avatarPrefab = AvatarPrefab();
            list.anchor = avatars;
            list.title = title;
            list.progressIndicator = Menus.progressIndicator;
            // The four messages go to the screen's object, where HighScoreList sits. Friends and
            // World share x 380 and Me and Top 10 share x -380, so only one of each pair should be
            // visible at once.
            list.buttonFacebook = Kit.Message(top, "ButtonFriendsScores", "Friends", 380, 0, screen.gameObject, "ShowFacebookResultsMsg");
            list.buttonGlobal = Kit.Message(top, "ButtonWorldScores", "World", 380, 0, screen.gameObject, "ShowGlobalResultsMsg");
            list.buttonMe = Kit.Message(top, "ButtonMe", "Me", -380, 0, screen.gameObject, "FocusOnPlayerAvatarMsg");
            list.buttonTop10 = Kit.Message(top, "ButtonTop10", "Top 10", -380, 0, screen.gameObject, "FocusBackOnTop10Msg");
            // 20 avatars and 6 rings are made ahead of use.
            Pooled(list.avatarPrefab, 20);
            // Reads back the ring prefab given to RingsManager above, so the pool holds the same
            // object it spawns from.
            Pooled(screen.GetComponent<RingsManager>().ringPrefab, 6);
        }

        // The pooled prefabs join the scene's pre-pooler (one for the whole scene: a skin change rebuilds every pool).
        private static void Pooled(PoolObject prefab, int quantity)
        {
            PrePooler prePooler = Scene.Game.GetComponent<PrePooler>();
            // Each call copies the array with one more entry. A prefab already listed is not
            // checked for, so running Build twice lists every prefab twice.
            prePooler.prePools = prePooler.prePools.Append(new PrePooler.PrePoolInfo { prefab = prefab, quantity = quantity }).ToArray();
        }

        private static PoolObject RingPrefab()
        {
            GameObject ring = Kit.Prefab("Ring");
            Kit.Add<Ring>(ring, r =>
            {
                r.backgroundSprite = Kit.Sprite(ring.transform, "Background", "ring background");
                r.borderSprite = Kit.Sprite(ring.transform, "Border", "ring border");
            });
            return Kit.Add<PoolObject>(ring);
        }

        private static PoolObject AvatarPrefab()
        {
            GameObject avatar = Kit.Prefab("ScoreAvatar");
            Kit.Collider(avatar, 90, 120);
            // One atlas, with a new blank 512x512 texture, is shared by every avatar built from
            // this prefab.
            UIAtlas atlas = Kit.Node<UIAtlas>(Scene.Prefabs, "ScoresAtlas", 0, 0, a => a.spriteMaterial = new Material { mainTexture = new Texture2D(512, 512) { name = "ScoresAtlas" } });
            GameObject sperm = Kit.Node(avatar.transform, "Sperm", 0, -40);
            Kit.Add<MeshRenderer>(sperm, r => r.sharedMaterial = new Material());
            Kit.Add<ScoreAvatar>(avatar, a =>
            {
                a.background = Kit.Sprite(avatar.transform, "Background", "ScoresOthersBg");
                a.avatar = Kit.Texture(avatar.transform, "Picture", "anonymous avatar", 0, 20);
                // Starts as the very texture Kit.Texture just put on the picture. The cast throws
                // InvalidCastException if that texture is not a Texture2D.
                a.anonymousAvatar = (Texture2D)a.avatar.mainTexture;
                a.playerName = Kit.Label(avatar.transform, "Name", "", 0, 70);
                a.rank = Kit.Label(avatar.transform, "Rank", "", -40, 40);
                a.score = Kit.Label(avatar.transform, "Score", "", 0, -70);
                a.sperm = Kit.Add<ReadTextureCoordinatesFromNGUI>(sperm, s =>
                {
                    s.atlas = atlas;
                    s.spriteName = "standard sperm";
                });
                // The player's own avatar and the others' get the same colours, and the same
                // background sprite above.
                a.myNameColor = a.theirNameColor = NameColor;
                a.myInfoColor = a.theirInfoColor = InfoColor;
            });
            return Kit.Add<PoolObject>(avatar);
        }

        // A list screen: its title, the rows' anchor, the empty-list label and the way back to the main menu. The list sits
        // on the rows' element, so that it rebuilds them each time that element is turned on at the screen's show.
        private static ScreenBase List<T>(string name, string caption, string empty, string back, System.Action<T> setup) where T : ListBase
        {
            ScreenBase screen = Menus.Screen<ScreenBase>(name, -20);
            Transform t = screen.transform;
            Kit.Label(Kit.Element(t, "Top", 0, 330).transform, "Title", caption);
            Transform panel = Kit.Element(t, "Items", 0, 100).transform;
            Transform items = Kit.Node(panel, "Rows").transform;
            GameObject emptyLabel = Kit.Label(panel, "Empty", empty).gameObject;
            // List screens go back with Back, whereas the scores screen's back button uses
            // ExitToMainMenu.
            Transition(Kit.Element(t, "Bottom", 0, -330).transform, back, "Back", -380, 0, MenuManager.MenuTransition.Back);
            Kit.Add<T>(panel.gameObject, l =>
            {
                l.itemsAnchor = items;
                l.listEmptyLabel = emptyLabel;
                // setup runs last, after the rows' anchor and the empty label are in place.
                setup(l);
            });
            return screen;
        }

        private static ChallengeRequestItem ChallengeRequestItemPrefab()
        {
            GameObject item = Kit.Prefab("ChallengeRequestItem");
            // Both buttons send their message to the item itself, where ChallengeRequestItem is
            // added below.
            Kit.Message(item.transform, "ButtonAccept", "Accept", 250, 0, item, "OnAcceptButtonMsg");
            Kit.Message(item.transform, "ButtonDecline", "Decline", 250, -60, item, "OnDeclineButtonMsg");
            return Kit.Add<ChallengeRequestItem>(item, c =>
            {
                c.avatar = Kit.Texture(item.transform, "Picture", "anonymous avatar", -350, 0);
                c.label = Kit.Label(item.transform, "Text", "", -50, 0);
            });
        }

        // Both players' scores and pictures, a crown for the winner (the widgets under the panel, else under the item).
        private static T ResultItem<T>(GameObject item, Transform panel) where T : ChallengeResultItem
        {
            // With no panel, as for the result rows, the widgets hang straight under the item.
            Transform p = panel ?? item.transform;
            return Kit.Add<T>(item, r =>
            {
                r.whoWonLabel = Kit.Label(p, "WhoWon", "", 0, 50);
                r.playerAvatar = Kit.Texture(p, "PlayerPicture", "anonymous avatar", -250, 0);
                // Each crown sits 40 above its picture: -250 for the player, 250 for the other.
                r.playerCrown = Kit.Sprite(p, "PlayerCrown", "crown", -250, 40);
                r.playerScoreLabel = Kit.Label(p, "PlayerScore", "", -120, 0);
                r.otherScoreLabel = Kit.Label(p, "OtherScore", "", 120, 0);
                r.otherCrown = Kit.Sprite(p, "OtherCrown", "crown", 250, 40);
                r.otherAvatar = Kit.Texture(p, "OtherPicture", "anonymous avatar", 250, 0);
            });
        }

        private static T LifeItem<T>(string name, string action) where T : LifeBankItem
        {
            GameObject item = Kit.Prefab(name);
            // The same prefab shape serves both kinds of life item; only the caption differs, and
            // it is reachable through buttonLabel.
            GameObject button = Kit.Message(item.transform, "ButtonLife", action, 250, 0, item, "OnButtonMsg");
            return Kit.Add<T>(item, l =>
            {
                l.avatar = Kit.Texture(item.transform, "Picture", "anonymous avatar", -350, 0);
                l.label = Kit.Label(item.transform, "Text", "", -50, 0);
                l.buttonLabel = button.transform.Find("Label").GetComponent<UILabel>();
            });
        }

        private static void BuildDialogs()
        {
            ScreenBase whoWon = Menus.Screen<ScreenBase>("WhoWonChallengeScreen", -50);
            whoWonChallengeScreen = whoWon;
            Transform panel = Kit.Element(whoWon.transform, "Panel").transform;
            Kit.Label(panel, "Title", "Challenge over", 0, 150);
            // Its widgets go under the dialog's panel, and the component sits on the screen's own
            // object beside the ScreenBase, so the OK and Share messages reach both.
            ResultItem<WhoWonChallengeScreen>(whoWon.gameObject, panel);
            Kit.Message(panel, "ButtonOk", "OK", -150, -150, whoWon.gameObject, "OnOkButtonMsg");
            Kit.Message(panel, "ButtonShare", "Share", 150, -150, whoWon.gameObject, "OnShareButtonMsg");

            FacebookLoginRequiredDialog login = Menus.Screen<FacebookLoginRequiredDialog>("FacebookLoginRequiredDialog", -50);
            facebookLoginRequiredScreen = login;
            panel = Kit.Element(login.transform, "Panel").transform;
            Kit.Label(panel, "Text", "Log in to Facebook to play with your friends.", 0, 80);
            Kit.Message(panel, "ButtonLogin", "Log in", -150, -80, login.gameObject, "OnLoginButtonMsg");
            // Close sends "Hide" to the dialog's object itself.
            Kit.Message(panel, "ButtonLoginClose", "Close", 150, -80, login.gameObject, "Hide");

            popupAnchor = Kit.Node(Scene.UI, "PopupAnchor", 0, 0, -60).transform;
            GameObject popup = Kit.Prefab("UnlockedAchievementPopup");
            panel = Kit.Element(popup.transform, "Panel").transform;
            Kit.Sprite(panel, "Badge", "achievement", 0, 120);
            // showOnStart is set on the prefab, so every popup made from it starts shown.
            unlockedAchievementPopupPrefab = Kit.Add<UnlockedAchievementPopup>(popup, p =>
            {
                p.showOnStart = true;
                p.title = Kit.Label(panel, "Title", "", 0, 60);
                p.description = Kit.Label(panel, "Description", "", 0, 0);
            });
            // Added after the component, but the message targets the popup's object, so it reaches
            // UnlockedAchievementPopup either way.
            Kit.Message(panel, "ButtonAchievementOk", "OK", 0, -100, popup, "OnButtonOKMessage");
        }

        // The badges on the main menu's Facebook buttons and the send-challenge button of the game-over summary.
        private static void BuildBadges()
        {
            Badge<ChallengeRequestsCounter>("ButtonChallenges", (c, l) => c.notificationCount = l);
            Badge<ChallengeResultsCounter>("ButtonResults", (c, l) => c.notificationCount = l);
            Badge<LivesRequestsCounter>("ButtonLifeBank", (c, l) => c.notificationCount = l);
            // The message center's count (requests and new results) heads the main menu's Facebook buttons.
            GameObject messages = Kit.Element(Menus.mainMenuScreen.transform, "MessageCenter", 380, 190);
            Kit.Sprite(messages.transform, "Icon", "message_center");
            // Must follow the element made above, since Badge finds "MessageCenter" by name under
            // the main menu.
            Badge<MessageCenterNotificationsCounter>("MessageCenter", (c, l) => c.notificationCount = l);

            Transform summary = Menus.gameOverSummaryScreen.transform;
            Menus.Button<ButtonSendChallenge>(summary, "ButtonSendChallenge", "Challenge", 400, -280);
        }

        private static void Badge<T>(string button, System.Action<T, UILabel> setup) where T : Component
        {
            // The name must match a button already on the main menu screen.
            Transform target = Kit.Find(Menus.mainMenuScreen.transform, button);
            UILabel count = Kit.Label(target, "Badge", "");
            // Set after creation, so every badge sits at the same offset from its button, whatever
            // position Kit.Label gave it.
            count.transform.localPosition = new Vector3(90, 35, -2);
            Kit.Add<T>(target.gameObject, c => setup(c, count));
        }
    }
}
