using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The loading screen (job 22), the developer's benches and debug view (23), analytics and ads (24).</summary>
    public class BenchesTests
    {
        [Fact]
        public void LoadingScreen_SpermsDriftTheProgressSpermLeavesAndTheLabelFadesOut()
        {
            Session s = Run.Start("Loading");
            Transform sperm = GameObject.Find("BackgroundSperms").transform.Cast<Transform>().First(t => t.gameObject.activeSelf);
            float x = sperm.localPosition.x;
            Assert.Contains("\"Loading...\"", s.Show());
            s.Type("wait 2");
            Assert.True(sperm.localPosition.x > x);
            Assert.Null(GameObject.Find("ProgressSperm"));
            Assert.DoesNotContain("Loading...", s.Show());
            Assert.Contains("LoadLevel 1", Run.Log());
            s.Stop();
        }

        [Fact]
        public void Benches_RunTheirTools_AndTheGamesDebugViewOpensOnFourFingers()
        {
            Assert.Contains("DummyStoreUI", Assert.Throws<ArgumentException>(() => Run.Start("NoSuchBench")).Message);

            Session s = Run.Start("DummyStoreUI");
            Assert.DoesNotContain("Buy Test Product 1", s.Show());
            s.Type("touch 4", "gui Buy Test Product 1 0.99", "wait 1");
            Assert.Contains("[Flurry] Purchase Failed {sku: testproduct1}", Run.Log());
            s.Stop();

            // A request sent by one friend is listed on the other's request tester.
            string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Prime31.SocialGraph.UserId = "100002";
            s = Session.Start("RequestTester", folder);
            s.Type("gui Login", "wait 1", "gui Send Request", "wait 1");
            s.Stop();
            Prime31.SocialGraph.UserId = "100001";
            s = Session.Start("RequestTester", folder);
            s.Type("gui Login", "wait 4");
            Assert.Contains("Name: Ben Carter", s.Show());
            // The session drops for a poll and opens again: the polls go on and show the requests deleted.
            FacebookAndroid.logout();
            s.Type("wait 4", "gui Login", "wait 1", "gui Delete All Requests", "wait 4");
            Assert.DoesNotContain("Name: Ben Carter", s.Show());
            s.Stop();
            Prime31.SocialGraph.UserId = null;

            // The game's debug view: the log viewer, the last exception mailed, the managers' tools.
            s = Run.Start();
            // A scene holding a Logger of its own loads again: the duplicate goes, the log stays caught.
            new GameObject("Logger").AddComponent<Logger>();
            s.Type("wait 0.1");
            Debug.LogException(new InvalidOperationException("a crash"));
            s.Type("touch 4", "gui Show Log", "wait 0.1");
            string shown = s.Show();
            Assert.Contains("[button] Hide Log", shown);
            Assert.Contains("[button] Show Life Options...", shown);
            Assert.Contains("[button] Reset Lives", shown);
            s.Type("gui Email Last Exception", "wait 0.1");
            Assert.Contains("OpenURL mailto:", Run.Log());
            // Not logged in, the dummy challenge's failure is reported, not thrown.
            Assert.DoesNotContain("error", s.Type("gui Send Dummy Challenge", "wait 1"));
            Assert.Contains("Error: Failed Registering Challenge", Run.Log());
            s.Stop();
        }

        [Fact]
        public void AnalyticsAndAds_ReachTheLogDuringAGame()
        {
            Session s = Run.Start();
            s.Type("wait 2", "tap ButtonPlay", "wait 1", "tap ButtonLevel1", "wait 1", "tap ButtonBuyWave", "wait 1",
                "tap ButtonContinue", "wait 2", "tap ButtonPlayLevel", "wait 8", "tap 512 300", "wait 70");
            string log = Run.Log();
            Assert.Contains("[Flurry] session started", log);
            Assert.Contains("[Vungle] playing an ad", log);
            Assert.Contains("onAdEndedEvent", log);
            Assert.Contains("[Flurry] CondomSpawned {Type: DefaultWeapon}", log);
            Assert.Contains("[Flurry] EnemySpawned", log);
            Assert.Contains("[MoPub] interstitial requested", log);
            s.Stop();
        }
    }
}
