using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// A developer's test benches, each in a scene of its own, named by the host's first argument: the bench's
    /// component with the managers and objects its code uses, and the loading scene.
    /// </summary>
    internal static class Benches
    {
        internal static readonly string[] Names =
        {
            "GameDatabaseManagerStub", "MessageCenterStub", "RequestTester", "AchievementDemo", "DummyStoreUI",
            "DummyAssetBundleStoreUI", "AssetBundleLoaderTest", "TestCrashDetection", "Loading"
        };

        private static Transform _bench;

        internal static string Build(string name)
        {
            if (!Names.Contains(name))
            {
                throw new ArgumentException("no test bench named '" + name + "'; the benches: " + string.Join(", ", Names));
            }
            GameObject bench = new GameObject(name);
            bench.SetActive(false);
            _bench = bench.transform;
            switch (name)
            {
                case "GameDatabaseManagerStub":
                    Manager<GameDatabaseManager>();
                    Manager<GameDatabaseManagerStub>(s =>
                    {
                        s._userId = "100001";
                        s._firstName = "Bench";
                        s._lastName = "Tester";
                        s._username = "benchtester";
                    });
                    break;
                case "MessageCenterStub":
                    Social();
                    Manager<LivesManager>();
                    Manager<ImageManager>();
                    Manager<MessageCenterStub>();
                    break;
                case "RequestTester":
                    Manager<FaceBookRequester>();
                    Manager<RequestTester>();
                    break;
                case "AchievementDemo":
                    Social();
                    Manager<AchievementDemo>();
                    break;
                case "DummyStoreUI":
                    Manager<DebugViewManager>();
                    Manager<DummyStoreManager>();
                    Manager<DummyInventoryManager>();
                    Manager<DummyStoreUI>();
                    break;
                case "DummyAssetBundleStoreUI":
                    Manager<DebugViewManager>();
                    Manager<SkinDownloadManager>();
                    Manager<DummyAssetBundleStoreUI>();
                    break;
                case "AssetBundleLoaderTest":
                    GameObject cube = Kit.Node(_bench, "Cube");
                    Kit.Add<MeshRenderer>(cube);
                    Manager<AssetBundleLoaderTest>(t => t.cube = cube);
                    break;
                case "TestCrashDetection":
                    Manager<Logger>();
                    Manager<DebugViewManager>();
                    GameObject target = Kit.Node(_bench, "Target");
                    Kit.Sprite(target.transform, "Sprite", "target");
                    Manager<TestCrashDetection>(t => Set(t, "go", target));
                    break;
                default:
                    Loading();
                    break;
            }
            bench.SetActive(true);
            return name + " (test bench)";
        }

        // The component on an object of its own name under the bench.
        private static T Manager<T>(Action<T> setup = null) where T : Component
        {
            return Kit.Add(Kit.Node(_bench, typeof(T).Name), setup);
        }

        // An inspector value of a [SerializeField] private field.
        private static void Set(Component c, string field, object value)
        {
            c.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, value);
        }

        // The social managers: the Facebook session, the requests, the game server; the login's progress indicator and
        // info dialog are given where it logs in.
        private static FacebookHelper Social()
        {
            Manager<ConnectivityPollManager>();
            Manager<SocialManager>();
            Manager<GameDatabaseManager>();
            Manager<MessageCenter>();
            return Manager<FacebookHelper>();
        }

        // The game's loading scene: background sperms drifting and darkened by their size, the progress sperm, the
        // loading label, the loader of the next level, and the Facebook login started there.
        private static void Loading()
        {
            Scene.Sounds(Kit.Node(_bench, "SoundManager"));
            FacebookHelper facebook = Social();
            GameObject prefabs = Kit.Node(_bench, "Prefabs");
            prefabs.SetActive(false);
            GameObject sperm = Kit.Node(prefabs.transform, "BackgroundSperm");
            PoolObject spermPrefab = Kit.Add<PoolObject>(sperm);
            Kit.Add<HorizontalMovementAccordingToScale>(sperm);
            Kit.Add<DespawnWhenOutOfScreen>(sperm);
            GameObject body = Kit.Node(sperm.transform, "Body");
            Kit.Add<MeshRenderer>(body).material.mainTexture = new Texture2D(64, 32) { name = "backgroundSperm" };
            Kit.Add<FadeOutAccordingToScale>(body);

            Transform screen = Kit.Node(_bench, "LoadingScreen").transform;
            Transform anchor = Kit.Node(screen, "BackgroundSperms").transform;
            Kit.Add<LoadingBackgroundSpermsManager>(Kit.Node(screen, "LoadingBackgroundSpermsManager"), m =>
            {
                m.backgroundSpermPrefab = spermPrefab;
                m.anchor = anchor;
                m.minY = -0.4f;
                m.maxY = 0.4f;
            });
            // The progress sperm runs from minX 0 to maxX 634 along the bar, centred on the screen.
            Transform bar = Kit.Node(screen, "ProgressBar", -317, -300).transform;
            Kit.Add<LoadingProgressSperm>(Kit.Sprite(bar, "ProgressSperm", "progressSperm").gameObject);
            Kit.Add<FadeOutLoading>(Kit.Label(screen, "LoadingLabel", "Loading...", 0, -250).gameObject);
            facebook.progressIndicator = Menus.ProgressIndicator(screen, 0);
            facebook.commonInfoDialog = Menus.InfoDialog(screen, 0);
            Manager<NextLevelLoader>(l => l.fadeOutTime = 2f);
            Manager<LoadFacebookInOtherScene>();
        }
    }
}
