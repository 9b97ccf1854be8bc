using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's own base classes running on the engine stand-in by Unity's rules.</summary>
    public class CoreTests
    {
        public CoreTests()
        {
            Run.NewScene();
        }

        [Fact]
        public void ScreenSlidesItsElementsInAndTurnsItselfOffWhenHidden()
        {
            GameObject root = new GameObject("Screen");
            // Built inactive so that both elements exist before the screen's Awake and OnEnable
            // run, which happens when it is switched on.
            root.SetActive(false);
            ScreenBase screen = root.AddComponent<ScreenBase>();
            Transform panel = Kit.Element(root.transform, "Panel", 10, 20).transform;
            UISprite icon = Kit.Sprite(Kit.Element(root.transform, "Fading", 0, 0, true).transform, "Icon", "icon");
            bool hidden = false;
            screen.OnHideComplete = () => hidden = true;

            root.SetActive(true);
            // One second is 60 frames, which the test expects to be enough for the slide-in to
            // settle on the panel's own position.
            PlayerLoop.Run(1f);
            Assert.Equal(new Vector3(10, 20, 0), panel.localPosition);

            screen.Hide();
            // After 0.4 s the panel has moved up but the hide is still running; by 0.7 s in all it
            // must have finished and switched the object off.
            PlayerLoop.Run(0.4f);
            Assert.True(panel.localPosition.y > 20 && root.activeSelf);
            PlayerLoop.Run(0.3f);
            Assert.True(hidden);
            Assert.False(root.activeSelf);

            screen.Show();
            PlayerLoop.Run(1f);
            Assert.True(root.activeSelf);
            Assert.Equal(new Vector3(10, 20, 0), panel.localPosition);

            // Shown again before a hide has finished, it stays; hidden while the game is paused, its widgets fade out.
            screen.Hide();
            // Show comes 0.2 s into the hide, so the hide must not finish later and switch the
            // screen off.
            PlayerLoop.Run(0.2f);
            screen.Show();
            PlayerLoop.Run(1f);
            Assert.True(root.activeSelf);
            Assert.Equal(1f, icon.alpha);
            // Game time stops here but frames still run, so the fade is expected to advance on
            // unscaled time.
            Time.timeScale = 0f;
            screen.Hide();
            PlayerLoop.Run(1f);
            Assert.InRange(icon.alpha, 0f, 0.01f);
        }

        [Fact]
        public void PoolClonesThePrefabWithItsValuesAndTakesObjectsBack()
        {
            GameObject holder = new GameObject("Prefabs");
            holder.SetActive(false);
            GameObject prefab = Kit.Node(holder.transform, "Sperm");
            Kit.Add<PoolObject>(prefab);
            Kit.Add<EnemyBounds>(prefab, b => { b.minY = -100; b.maxY = 50; });

            // Capacity 2, so a third Spawn while both are out gives null.
            Pool pool = Pool.Create(prefab.GetComponent<PoolObject>(), 2);
            PoolObject a = pool.Spawn();
            PoolObject b = pool.Spawn();

            Assert.Null(pool.Spawn());
            Assert.Null(a.GetClone());
            GameObject lootHolder = new GameObject("Loot");
            lootHolder.SetActive(false);
            PooledLootTable loot = Kit.Add<PooledLootTable>(lootHolder, t => { t.useRandomSingleton = false; t.items.Add(new LootTable.LootItem { transform = prefab.transform, weight = 1, poolCapacity = 2 }); });
            lootHolder.SetActive(true);
            // Both objects from the prefab are still out when the table is asked.
            Assert.Null(loot.GetRandomItem());
            Assert.NotSame(a.gameObject, prefab);
            Assert.True(a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy);
            // The clone carries the prefab's field values, not defaults.
            Assert.Equal(50, b.GetComponent<EnemyBounds>().maxY);

            b.Despawn();
            // One frame runs before the check, so a despawn that is carried out inside the loop
            // still counts.
            PlayerLoop.Frame();
            Assert.False(b.gameObject.activeSelf);
            Assert.Single(pool.activeObjects);
            // The despawned object is handed out again, not a new clone.
            Assert.Same(b, pool.Spawn());
        }

        [Fact]
        public void MyTweenMovesAnObjectOverGameTimeAndCallsBack()
        {
            EnemyBounds mover = new GameObject("Mover").AddComponent<EnemyBounds>();
            bool done = false;
            mover.MoveTo(new Vector3(100, 0, 0), 1f, 0f, MyTween.CoordinateSystem.Local, MyTween.Ease.linear, () => done = true);

            // 30 frames of a 1 s linear move to 100 put x near 50; the range allows for frame
            // rounding.
            PlayerLoop.Run(0.5f);
            Assert.InRange(mover.transform.localPosition.x, 40f, 60f);
            Assert.False(done);
            // 1.1 s in all is past the end, so x must sit exactly on 100 and the callback must
            // have run.
            PlayerLoop.Run(0.6f);
            Assert.Equal(100f, mover.transform.localPosition.x, 3);
            Assert.True(done);

            // Stopped while it waits out its delay, a tween never starts; on real time its delay runs while paused.
            done = false;
            // Stopped before its 0.5 s delay is over, the move never starts, so y stays 0 and the
            // callback never runs.
            mover.StopAnimation(mover.MoveTo(new Vector3(100, 50, 0), 0.2f, 0.5f, MyTween.CoordinateSystem.Local, MyTween.Ease.linear, () => done = true));
            PlayerLoop.Run(1f);
            Assert.Equal(0f, mover.transform.localPosition.y);
            Assert.False(done);
            Time.timeScale = 0f;
            // The last argument asks for unscaled time: delay 0.5 + duration 0.2 = 0.7 s, which
            // fits within the 60 frames even at timeScale 0.
            mover.MoveTo(Vector3.zero, 0.2f, 0.5f, MyTween.CoordinateSystem.Local, MyTween.Ease.linear, null, MyTween.Loop.none, 1, true);
            PlayerLoop.Run(1f);
            Time.timeScale = 1f;
            // x was 100 before, so 0 proves the move ran while paused.
            Assert.Equal(0f, mover.transform.localPosition.x, 3);
        }

        [Fact]
        public void NotificationsReachBothFormsAndSurviveRemovalDuringAPost()
        {
            List<string> heard = new List<string>();
            System.Action<Notification> second = n => heard.Add("second");
            System.Action<Notification> first = n =>
            {
                heard.Add("first " + n.data);
                // Removing the second listener during the post must take effect in that same post,
                // so "second" is never heard.
                GenericNotificationCenter.RemoveListener(second, NotificationType.TimeBonus);
            };
            // The two registration forms are expected to share one table, so a listener added by
            // one is reached by a post from the other.
            NotificationCenter.AddListener(first, NotificationType.TimeBonus);
            GenericNotificationCenter<NotificationType, Notification>.AddListener(second, NotificationType.TimeBonus);

            GenericNotificationCenter.Post(NotificationType.TimeBonus, 5);
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.TimeBonus, 7);
            GenericNotificationCenter.RemoveListener(first, NotificationType.TimeBonus);
            // Removing a listener twice must not throw.
            GenericNotificationCenter.RemoveListener(first, NotificationType.TimeBonus);
            // Both listeners are gone by now, so this post adds nothing.
            NotificationCenter.Post(NotificationType.TimeBonus, 9);

            Assert.Equal(new[] { "first 5", "first 7" }, heard);
        }

        [Fact]
        public void StateMachineIgnoresMissingTransitionsAndAllowsChainedOnes()
        {
            FSMSystem<MenuManager.MenuTransition, MenuManager.MenuState> fsm = new FSMSystem<MenuManager.MenuTransition, MenuManager.MenuState>("test");
            FSMState<MenuManager.MenuTransition, MenuManager.MenuState> menu = new FSMState<MenuManager.MenuTransition, MenuManager.MenuState>(MenuManager.MenuState.MainMenu);
            FSMState<MenuManager.MenuTransition, MenuManager.MenuState> choosing = new FSMState<MenuManager.MenuTransition, MenuManager.MenuState>(MenuManager.MenuState.ChoosingPlayMode);
            FSMState<MenuManager.MenuTransition, MenuManager.MenuState> scores = new FSMState<MenuManager.MenuTransition, MenuManager.MenuState>(MenuManager.MenuState.ViewingScoresBeforeGame);
            menu.AddTransition(MenuManager.MenuTransition.ChoosePlayMode, MenuManager.MenuState.ChoosingPlayMode);
            choosing.AddTransition(MenuManager.MenuTransition.SelectLevel, MenuManager.MenuState.ViewingScoresBeforeGame);
            List<string> log = new List<string>();
            menu.DoBeforeLeaving += () => log.Add("leave menu");
            // A transition started from inside DoBeforeEntering must complete, ending in scores
            // with choosing as the previous state.
            choosing.DoBeforeEntering += () => { log.Add("enter choosing"); fsm.PerformTransition(MenuManager.MenuTransition.SelectLevel); };
            scores.DoBeforeEntering += () => log.Add("enter scores");
            fsm.AddState(menu);
            fsm.AddState(choosing);
            fsm.AddState(scores);

            // MainMenu has no Back transition; the call must be ignored and leave the state
            // unchanged.
            fsm.PerformTransition(MenuManager.MenuTransition.Back);
            Assert.Equal(MenuManager.MenuState.MainMenu, fsm.CurrentStateID);
            fsm.PerformTransition(MenuManager.MenuTransition.ChoosePlayMode);

            Assert.Equal(MenuManager.MenuState.ViewingScoresBeforeGame, fsm.CurrentStateID);
            Assert.Equal(MenuManager.MenuState.ChoosingPlayMode, fsm.PreviousStateID);
            Assert.Equal(new[] { "leave menu", "enter choosing", "enter scores" }, log);
        }

        [Fact]
        public void ShuffleBagDrawsEveryItemOnceBeforeRefilling()
        {
            ShuffleBag<int> bag = new ShuffleBag<int>(5);
            // Item 1 twice and item 2 three times, 5 in all, so every 5 draws must hold exactly
            // these.
            bag.Add(1, 2);
            bag.Add(2, 3);
            for (int round = 0; round < 3; round++)
            {
                List<int> drawn = new List<int>();
                for (int i = 0; i < 5; i++)
                {
                    drawn.Add(bag.Next());
                }
                drawn.Sort();
                Assert.Equal(new[] { 1, 1, 2, 2, 2 }, drawn);
            }
        }

        [Fact]
        public void SecureValueIsKeptAcrossARestartWithoutShowingItself()
        {
            // A fresh folder, so no earlier run's saved value is read.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
            SecureIntValue lives = new SecureIntValue("lives", 77, 1234, 2);
            Assert.Equal(2, lives.Value);
            // 2 + 3 - 1 = 4.
            lives.Value += 3;
            lives.Value--;

            Application.persistentDataPath = Application.persistentDataPath;
            // A new instance with the same key, salt and default must read back the stored 4, not
            // the default 2.
            Assert.Equal(4, new SecureIntValue("lives", 77, 1234, 2).Value);
            // The stored preference must not be the plain value.
            Assert.NotEqual(4, PlayerPrefs.GetInt("lives"));
        }
    }
}
