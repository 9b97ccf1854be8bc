using System;
using System.IO;
using System.Linq;
using Host;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Facebook and leaderboard jobs (11 to 16), played by the graph's friends, each a session of its own.</summary>
    public class SocialTests
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        // A run of the game (or of a test bench) as that Facebook user (an app start: no Facebook session open yet), logged
        // in through the login-required dialog of a Facebook screen unless asked otherwise.
        private Session As(string userId, bool logIn = true, string bench = null)
        {
            FacebookAndroid.logout();
            Prime31.SocialGraph.UserId = userId;
            Session s = Session.Start(bench, _folder);
            if (logIn && bench == null)
            {
                s.Type("tap ButtonChallenges", "wait 1", "tap ButtonLogin", "wait 3");
            }
            return s;
        }

        // Level 1 played to its end (started from the main menu, or by the commands given), tapping the sperms that show
        // until that many are caught: all that come win it (10 sperms and 30 s), a few lose it.
        private static void PlayLevel1(Session s, int catches, params string[] start)
        {
            if (start.Length > 0)
            {
                s.Type(start);
            }
            else
            {
                s.Play("ButtonLevel1").Type("wait 1");
            }
            s.CatchSperms(catches);
            s.Type("wait 3");
        }

        [Fact]
        public void AWonLevelsScoreGoesWithItsReplayToTheServerAndFacebook()
        {
            Session s = As("100004");
            PlayLevel1(s, int.MaxValue);
            Assert.Contains("\"Level 1 complete!\"", s.Show());
            int facebookScore = GameServer.GameServerHost.GetFacebookScore("100004");
            Score saved = null;
            GameDatabaseManager.Instance.LoadScore("100004", "0", (ok, score) => saved = score);
            s.Type("wait 1", "tap ButtonExit", "wait 1", "tap ButtonPlay", "wait 1", "tap ButtonLevel1", "wait 3");
            Assert.Matches("\"David Evans\"\n  \"#\\d+\"\n  \"" + facebookScore.ToString("0,000") + "\"", s.Show());
            Assert.True(facebookScore > 0);
            Assert.Equal(facebookScore, saved.score);
            Assert.Equal(RecordingManager.Instance.GetReplayData(), saved.replayData);
            s.Stop();
        }

        [Fact]
        public void LeaderboardsShowTheServersScoresWorldOrFriendsWithAvatarsAndFocusOnThePlayer()
        {
            Session s = As("100003", logIn: false);
            // Ben and ten strangers ahead of the player on level 1's board, so that the list goes past the top ten.
            for (int i = 0; i < 12; i++)
            {
                string id = i == 0 ? "100002" : i == 11 ? "100003" : "2000" + i.ToString("D2");
                int score = i == 11 ? 100 : 9000 - 500 * i;
                GameDatabaseManager.Instance.RegisterUser(id, i == 0 ? "Ben" : i == 11 ? "Clara" : "Player" + i, i == 0 ? "Carter" : i == 11 ? "Diaz" : "Stranger", "u" + id,
                    (ok, error) => GameDatabaseManager.Instance.ReportScore(id, score, "0", "replay", done => { }));
            }
            s.Type("wait 1", "tap ButtonLeaderboard", "wait 3");
            string world = s.Show();
            Assert.Contains("\"All levels - World scores\"", world);
            Assert.Contains("\"Ben Carter\"\n  \"#1\"\n  \"9,000\"", world);
            Assert.DoesNotContain("Clara Diaz", world);
            // The combined board loads no friends' scores, so it keeps its switch off.
            Assert.Contains("(ButtonFriendsScores)", world);

            // A row reused before its last player's picture came shows the new player's picture.
            ScoreAvatar row = UnityEngine.Object.FindObjectsOfType(typeof(ScoreAvatar)).OfType<ScoreAvatar>().First(a => a.playerName.text == "Ben Carter");
            UnityEngine.Texture picture = row.avatar.mainTexture;
            row.SetData(new Score { user = new User { id = "100004", name = "David", surname = "Evans" } });
            row.SetData(new Score { user = new User { id = "100002", name = "Ben", surname = "Carter" }, rank = 1, score = 9000 });
            s.Type("wait 0.1");
            Assert.Same(picture, row.avatar.mainTexture);

            // Not logged in, a level's friends list finds no friends and gives back the switch.
            s.Type("tap ButtonScoresBack", "wait 1", "tap ButtonPlay", "wait 1", "tap ButtonLevel1", "wait 3", "tap ButtonFriendsScores", "wait 3");
            Assert.Contains("<tap ButtonWorldScores>", s.Show());

            // Logged in, the player's own avatar is the one the list can focus on.
            s.Type("tap ButtonScoresBack", "wait 1", "tap ButtonChallenges", "wait 1", "tap ButtonLogin", "wait 3", "tap ButtonLeaderboard", "wait 3", "tap ButtonMe", "wait 1");
            string me = s.Show();
            Assert.Matches("\\[sprite ScoresPlayerBg\\]\n  \\[texture picture\\]\n  \"Clara Diaz\"\n  \"#1[2-4]\"\n  \"0,100\"", me);
            Assert.Contains("<tap ButtonTop10>", me);

            s.Type("tap ButtonScoresBack", "wait 1", "tap ButtonPlay", "wait 1", "tap ButtonLevel1", "wait 3", "tap ButtonFriendsScores", "wait 3");
            string friends = s.Show();
            Assert.Contains("\"Level 1 - Friends scores\"", friends);
            Assert.Contains("\"Ben Carter\"\n  \"#1\"", friends);
            Assert.Contains("\"Clara Diaz\"", friends);
            Assert.DoesNotContain("Stranger", friends);
            s.Stop();
        }

        [Fact]
        public void FacebookScreensAskForTheLoginAndTheSettingsToggleLogsOut()
        {
            Session s = As("100001", logIn: false);
            // A session with the read permissions alone (the publish permission declined) is no login.
            FacebookAndroid.loginWithReadPermissions(new[] { "public_profile", "email" });
            s.Type("wait 1", "tap ButtonLifeBank", "wait 1");
            Assert.Contains("== FacebookLoginRequiredDialog ==", s.Show());

            s.Type("tap ButtonLogin", "wait 3", "tap ButtonLifeBank", "wait 1");
            string bank = s.Show();
            Assert.Contains("\"No lives or requests yet.\"", bank);
            Assert.DoesNotContain("FacebookLoginRequiredDialog", bank);

            s.Type("tap ButtonLifeBankBack", "wait 1", "tap ButtonSettings", "wait 1", "tap ButtonFacebook", "wait 1", "tap ButtonResults", "wait 1");
            Assert.Contains("== FacebookLoginRequiredDialog ==", s.Show());
            s.Stop();
        }

        [Fact]
        public void LifeBankCountsAFriendsRequestSendsHimALifeAndHeAcceptsItOnce()
        {
            Session ben = As("100002", bench: "MessageCenterStub");
            ben.Type("gui Login", "wait 3", "gui Send Life Demand", "wait 2");
            ben.Stop();

            Session anna = As("100001");
            anna.Type("wait 10");
            Assert.Contains("\"Life bank\" \"1\"", anna.Show());
            anna.Type("tap ButtonLifeBank", "wait 1");
            Assert.Contains("\"Ben Carter asks you for a life.\"", anna.Show());
            // Opened again, the bank lists its rows again.
            anna.Type("tap ButtonLifeBankBack", "wait 1", "tap ButtonLifeBank", "wait 1");
            Assert.Contains("\"Ben Carter asks you for a life.\"", anna.Show());
            anna.Type("tap ButtonLife", "wait 2");
            string sent = anna.Show();
            Assert.Contains("\"Life sent\"", sent);
            Assert.Contains("\"Sent\"", sent);
            anna.Stop();

            ben = As("100002");
            ben.Type("wait 10", "tap ButtonLifeBank", "wait 1", "tap ButtonLife", "wait 2");
            string accepted = ben.Show();
            Assert.Contains("\"Anna Berg sent you a life.\"", accepted);
            Assert.Contains("\"Accepted\"", accepted);
            Assert.DoesNotContain("<tap ButtonLife>", accepted);
            ben.Type("tap ButtonLifeBankBack", "wait 1");
            Assert.DoesNotContain("\"Life bank\" \"1\"", ben.Show());
            ben.Stop();
        }

        [Fact]
        public void ChallengeSentAfterALevelIsAcceptedPlayedWonSharedAndListedOrDeclined()
        {
            Session anna = As("100001");
            PlayLevel1(anna, 2);
            anna.Type("tap ButtonSendChallenge", "wait 2");
            Assert.Contains("\"Challenge sent\"", anna.Show());
            anna.Stop();

            // Clara declines first: that hides only her own result, not Ben's nor Anna's of Ben.
            Session clara = As("100003");
            clara.Type("wait 10", "tap ButtonChallenges", "wait 1", "tap ButtonDecline", "wait 11", "tap ButtonChallengesBack", "wait 1", "tap ButtonChallenges", "wait 1");
            Assert.Contains("\"No challenges yet.\"", clara.Show());
            clara.Stop();

            Session ben = As("100002");
            ben.Type("wait 10");
            Assert.Contains("\"Challenges\" \"1\"", ben.Show());
            ben.Type("tap ButtonChallenges", "wait 1");
            Assert.Matches("\"Anna Berg scored [1-9]\\d* on level 1. Can you beat it\\?\"", ben.Show());
            ben.Type("tap ButtonAccept", "wait 2");
            PlayLevel1(ben, int.MaxValue, "tap ButtonPlayLevel", "wait 1");
            Assert.Contains("\"You beat Anna Berg!\"", ben.Show());
            ben.Type("tap ButtonShare", "wait 1", "tap ButtonExit", "wait 10");
            Assert.Contains("\"Results\" \"1\"", ben.Show());
            ben.Type("tap ButtonResults", "wait 1");
            Assert.Contains("\"You beat Anna Berg!\"", ben.Show());
            ben.Stop();

            anna = As("100001");
            anna.Type("wait 10");
            Assert.Contains("\"Results\" \"1\"", anna.Show());
            anna.Type("tap ButtonResults", "wait 1");
            string results = anna.Show();
            Assert.Contains("\"Ben Carter beat you!\"", results);
            Assert.DoesNotContain("Clara", results);
            anna.Stop();
        }

        [Fact]
        public void AchievementsUnlockedWhenALevelEndsGoToFacebookAndPopUpOneByOne()
        {
            Session s = As("100001");
            // The network drops in the last seconds of a level lost on time: the unlock fails, and the next such game over sends it.
            s.Play("ButtonLevel1").Type("wait 62");
            UnityEngine.WWW.serverOverride = "http://127.0.0.1:1";
            s.Type("wait 4");
            UnityEngine.WWW.serverOverride = GameServer.GameServerHost.BaseUrl;
            Assert.Empty(GameServer.GameServerHost.GetUnlockedAchievements("100001"));
            PlayLevel1(s, 0, "tap ButtonReplay", "wait 1");
            string unlocked = "https://game.example/iCTS/FbScripts/Achievements/FinishedTimedModeWithoutCapturingASingleSperm.html";
            Assert.Contains(unlocked, GameServer.GameServerHost.GetUnlockedAchievements("100001"));
            // A level won, then the next one lost to a virus: its Continue brings the popups of what the two games unlocked.
            PlayLevel1(s, int.MaxValue, "tap ButtonReplay", "wait 1");
            s.Type("tap ButtonReplay", "wait 60", "tap ButtonContinueScore", "wait 1");
            Assert.Matches("\"1/([23]) Finished Timed Mode Without Capturing A Single Sperm\"", s.Show());
            s.Type("tap ButtonAchievementOk", "wait 1");
            Assert.Matches("\"2/[23] ", s.Show());
            s.Type("tap ButtonAchievementOk", "wait 1", "tap ButtonAchievementOk", "wait 1");
            Assert.DoesNotContain("UnlockedAchievementPopup", s.Show());
            s.Stop();
        }
    }
}
