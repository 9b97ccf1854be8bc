using System;
using System.IO;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The menus and dialogs of the game, driven by typed commands as a user drives them.</summary>
    public class MenusTests
    {
        [Fact]
        public void StartsOnTheMainMenuWithTheLivesCounterAndItsButtonsLeadToTheirScreens()
        {
            Session s = Run.Start();
            string menu = s.Show();
            Assert.Contains("== MainMenuScreen ==", menu);
            Assert.Contains("<tap ButtonPlay>", menu);
            // A new player starts with 2 lives, shown as full.
            Assert.Matches("== LivesCounterScreen ==\\s+\\[sprite lives_circle\\]\\s+\\[sprite heart\\]\\s+\"2\"\\s+\"Full\"", menu);

            // Each "wait 1" lets the screen change finish before it is shown.
            Assert.Contains("== ChoosePlayModeScreen ==", s.Type("tap ButtonPlay", "wait 1", "show"));
            Assert.Contains("== MainMenuScreen ==", s.Type("tap ButtonLevelsBack", "wait 1", "show"));
            string help = s.Type("tap ButtonHelp", "wait 1", "show");
            Assert.Contains("== HelpScreen ==", help);
            // Help replaces the main menu rather than covering it.
            Assert.DoesNotContain("== MainMenuScreen ==", help);
        }

        [Fact]
        public void LevelEndShowsTheSummaryThatDecidesLossOrWinAndUnlocksTheNextLevel()
        {
            Session s = Run.Start();
            s.Play("ButtonLevel1").Type("wait 2");
            // With no catch the level runs out failed, at 0 of 10 captures and no stars.
            string lost = Flat(s.Type("wait 70", "show"));
            Assert.Contains("\"Level 1 failed\"", lost);
            Assert.Contains("\"Score: 0 \" [sprite objective_not_met] \"Capture\" [sprite icon_anySperm] \" 0 /10\" [sprite objective_not_met]", lost);
            Assert.DoesNotContain("star_full", lost);

            // Played again with every objective met but the score under the target: each shot that misses costs points.
            s.Type("tap ButtonReplay", "wait 1");
            s.CatchSperms(otherwise: "tap 100 700");
            string lostOnScore = Flat(s.Type("wait 8", "show"));
            Assert.Contains("\"Level 1 failed\"", lostOnScore);
            Assert.Contains("\" 10 /10\" [sprite objective_met]", lostOnScore);
            Assert.DoesNotContain("star_full", lostOnScore);
            // Only a won level writes "Level completed" to the log.
            Assert.DoesNotContain("Level completed", Run.Log());

            // Played again, catching every sperm that shows.
            s.Type("tap ButtonReplay", "wait 1");
            s.CatchSperms();
            string won = Flat(s.Type("wait 8", "show"));
            Assert.Contains("\"Level 1 complete!\"", won);
            Assert.Contains("Level completed", Run.Log());
            Assert.Contains("\" 10 /10\" [sprite objective_met] \"Survive\" \" 30 /30\" [sprite objective_met]", won);
            Assert.Contains("[sprite star_full]", won);
            // The next level's button appears only after a win.
            Assert.Contains("<tap ButtonLevel2>", s.Type("tap ButtonExit", "wait 1", "tap ButtonPlay", "wait 1", "show"));
        }

        [Fact]
        public void PauseStopsTheGameAndShowsTheObjectivesProgressUntilResumed()
        {
            Session s = Run.Start();
            s.Play("ButtonLevel1").Type("wait 2");
            string paused = Flat(s.Type("wait 8", "tap ButtonPause", "wait 1", "show"));
            Assert.Contains("== PausedScreen == [sprite dialog_background] \"Paused\"", paused);
            Assert.Contains("\"Capture\" [sprite icon_anySperm] \" 0 /10\"", paused);
            // While paused, five more seconds change nothing on screen.
            Assert.Equal(paused, Flat(s.Type("wait 5", "show")));

            Assert.DoesNotContain("PausedScreen", s.Type("tap ButtonResume", "wait 1", "show"));
            string again = s.Type("wait 2", "tap ButtonPause", "wait 1", "show");
            // The range allows for the taps and waits around the pause, which count towards the
            // survived time as well.
            Assert.InRange(Survived(again) - Survived(paused), 2, 4);

            // Resumed while the server can't be reached: back on the main menu, no longer paused.
            string server = WWW.serverOverride;
            // The override is restored at once, before the assertions, so later sessions reach the
            // usual server.
            WWW.serverOverride = "http://127.0.0.1:1";
            string failed = s.Type("tap ButtonResume", "wait 1", "show");
            WWW.serverOverride = server;
            Assert.Contains("\"Server error\"", failed);
            Assert.Contains("== MainMenuScreen ==", failed);
            Assert.DoesNotContain("PausedScreen", failed);
            // Leaving the pause this way must still put the time scale back to 1.
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void QuittingCostsALifeALifeComesBackAfterTwentyMinutesAndPlayIsRefusedWithNone()
        {
            Session s = Run.Start();
            s.Play("ButtonLevel1").Type("wait 2");
            string one = Flat(s.Type("tap ButtonPause", "wait 1", "tap ButtonExit", "wait 2", "show"));
            // A few seconds may already have passed on the 20-minute refill timer, hence 19:5x.
            Assert.Matches("== LivesCounterScreen == .* \"1\" \"(20:00|19:5\\d)\"", one);

            // Twenty minutes later, as the clock has it.
            PlayerPrefs.SetString("timestamp", (DateTime.Now - TimeSpan.FromMinutes(20)).Ticks.ToString());
            Assert.Contains("\"2\" \"Full\"", Flat(s.Type("wait 2", "show")));

            // Two more quits use up both lives, leaving 0.
            for (int i = 0; i < 2; i++)
            {
                s.Play("ButtonLevel1").Type("wait 2");
                s.Type("tap ButtonPause", "wait 1", "tap ButtonExit", "wait 2");
            }
            string none = Flat(s.Type("tap ButtonPlay", "wait 1", "show"));
            Assert.Contains("\"0\"", none);
            Assert.Contains("== NoLivesLeftScreen == [sprite dialog_background] \"No lives left!", none);
            Assert.DoesNotContain("ChoosePlayModeScreen", none);

            // A life given (here from the debug view) is one life.
            string given = Flat(s.Type("tap ButtonNoLivesClose", "touch 4", "gui Show Life Options...", "gui Add Life", "wait 1", "show"));
            // The refill timer starts over once a life is given.
            Assert.Matches("== LivesCounterScreen == .* \"1\" \"(20:00|19:\\d\\d)\"", given);
        }

        [Fact]
        public void StoreSellsLivesAndWavesOnlyWhenPaid()
        {
            Session s = Run.Start();
            string store = Flat(s.Type("tap ButtonStore", "wait 1", "show"));
            Assert.Contains("\"5 lives\" <tap ButtonBuyLives> [sprite button] \"Buy for $0.99\"", store);
            // An unpaid purchase fails and leaves the lives at 2.
            Assert.Contains("\"Purchase failed\"", s.Type("tap ButtonBuyLives", "wait 1", "show"));
            Assert.Contains("\"2\" \"Full\"", Flat(s.Show()));

            int waves = InventoryManager.Instance.GetItemCount(InventoryItem.specialwave);
            // The paid flag goes back in the finally block, so other tests see purchases fail.
            GoogleIAB.SetPaidForTest(true);
            try
            {
                string bought = Flat(s.Type("tap ButtonInfoOk", "wait 1", "tap ButtonBuyLives", "wait 2", "show"));
                Assert.Contains("\"Thank you!\" \"Your purchase was successful.\"", bought);
                // 2 lives plus the 5 bought make 7.
                Assert.Contains("\"7\"", bought);
                Assert.DoesNotContain("StoreScreen", bought);
                Assert.Contains("\"You got 5 spermicidal waves.\"", s.Type("tap ButtonInfoOk", "tap ButtonStore", "wait 1", "tap ButtonBuyWaves", "wait 1", "show"));
                Assert.Equal(waves + 5, InventoryManager.Instance.GetItemCount(InventoryItem.specialwave));
            }
            finally
            {
                GoogleIAB.SetPaidForTest(false);
            }
        }

        [Fact]
        public void MusicAndSoundTogglesAreKeptBetweenRuns()
        {
            // A new folder keeps out settings from other runs; reusing it for the second session
            // is what shows them kept.
            string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Session s = Session.Start(null, folder);
            string settings = s.Type("tap ButtonSettings", "wait 1", "show");
            Assert.Contains("[sprite music_on]", settings);
            Assert.Contains("[sprite sound_on]", settings);
            // Sound off turns both off; music then back on.
            string set = s.Type("tap ButtonSound", "tap ButtonMusic", "show");
            Assert.Contains("[sprite music_on]", set);
            Assert.Contains("[sprite sound_off]", set);
            s.Stop();

            s = Session.Start(null, folder);
            string kept = s.Type("tap ButtonSettings", "wait 1", "show");
            Assert.Contains("[sprite music_on]", kept);
            Assert.Contains("[sprite sound_off]", kept);
            Assert.Contains("[sprite sound_on]", s.Type("tap ButtonSound", "show"));

            // Off again: a sound first played now is silent too, and one never played stops without an error.
            s.Type("tap ButtonSound", "tap ButtonPlay", "wait 1", "tap ButtonLevel1");
            // A sound source first created while sound is off still gets volume 0.
            Assert.Equal(0f, SoundManager.Instance.GetAudioSourceFor(SoundEvent.button).volume);
            SoundManager.Stop(SoundEvent.torpedo);
        }

        [Fact]
        public void InfoScreensShowHelpWithATipCreditsCompetitionVersionAndTheVirusPages()
        {
            Session s = Run.Start();
            Assert.Contains("\"v1.0\"", s.Show());
            Assert.Matches("== HelpScreen ==.*How to play.* \"Tip: [^\"]+\"", Flat(s.Type("tap ButtonHelp", "wait 1", "show")));
            Assert.Contains("\"Competition rules\"", s.Type("tap ButtonHelpBack", "wait 1", "tap ButtonCompetitionInfo", "wait 1", "show"));
            Assert.Contains("== CreditsScreen ==", s.Type("tap ButtonInfoOk", "tap ButtonSettings", "wait 1", "tap ButtonCredits", "wait 1", "show"));

            // A virus let through in level 3 shows its page, and costs the last life (one taken here from the debug view).
            PlayerPrefs.SetInt("Level", 3);
            s.Type("tap ButtonCreditsClose", "touch 4", "gui Show Life Options...", "gui Remove Life", "touch 4", "wait 1");
            s.Play("ButtonLevel3").Type("wait 2");
            string virus = Flat(s.Type("wait 70", "show"));
            // The virus page's texture is named after its EnemyType, and the next page shows the
            // following enum value.
            EnemyType type = Enum.Parse<EnemyType>(Regex.Match(virus, "== VirusInfoScreen == \\[texture (\\w+)\\]").Groups[1].Value);
            // Show prints line breaks inside a text as " / ".
            Assert.Contains(Localization.instance.Get("virus." + type + ".info").Replace("\n", " / "), virus);
            string next = Flat(s.Type("tap ButtonVirusNext", "show"));
            Assert.Contains("[texture " + (type + 1) + "]", next);
            Assert.Contains(Localization.instance.Get("virus." + (type + 1) + ".info").Replace("\n", " / "), next);
            Assert.Contains(Localization.instance.Get("virus." + type + ".info").Replace("\n", " / "), Flat(s.Type("tap ButtonVirusBack", "show")));
            string summary = Flat(s.Type("tap ButtonContinueScore", "wait 1", "show"));
            Assert.Matches("== LivesCounterScreen == .* \"0\" \"(20:00|19:\\d\\d)\"", summary);
            Assert.Contains("== GameOverSummaryScreen ==", summary);
        }

        [Fact]
        public void ALevelWithLimitedAmmoEndsOnceTheLastShotHasFlown()
        {
            Session s = Run.Start();
            PlayerPrefs.SetInt("Level", 2);
            s.Play("ButtonLevel2").Type("wait 2");
            string started = s.Type("wait 4", "show");
            // The skin applied at the start has put its backgrounds on.
            Assert.Contains("[texture texture0]\n  [texture texture1]\n  [texture texture2]", started);
            Assert.Contains("\"Ammo: 25\"", started);
            // Each shot costs one round, and the summary waits until the last shot has flown.
            for (int shot = 1; shot <= 25; shot++)
            {
                string shown = s.Type("tap 900 300", "wait 0.3", "show");
                Assert.DoesNotContain("GameOverSummaryScreen", shown);
                Assert.Contains("\"Ammo: " + (25 - shot) + "\"", shown);
            }
            Assert.Contains("\"Level 2 failed\"", s.Type("wait 4", "show"));
        }

        [Fact]
        public void TheVersionCheckTellsOfANewerVersionOnTheServerOnly()
        {
            Assert.DoesNotContain("A new version", Run.Start().Type("wait 1", "show"));
            // These are statics of the game server host; the finally block puts back "1.0" and an
            // empty text, which match the client, so other tests get no notice.
            GameServer.GameServerHost.Version = "1.5";
            GameServer.GameServerHost.WhatsNew = "Ten new levels";
            try
            {
                Assert.Contains("\"A new version is out\" \"Version 1.5 is available in the store. / Ten new levels\"", Flat(Run.Start().Type("wait 1", "show")));
            }
            finally
            {
                GameServer.GameServerHost.Version = "1.0";
                GameServer.GameServerHost.WhatsNew = "";
            }
        }

        // The seconds survived, as the pause screen shows them.
        private static int Survived(string shown)
        {
            // The first number before " /30", the Survive objective's target.
            return int.Parse(Regex.Match(shown, "\" (\\d+) /30\"").Groups[1].Value);
        }

        // What show printed, an item after the other on one line per screen.
        private static string Flat(string shown)
        {
            // Show puts each item after a newline and two spaces.
            return shown.Replace("\n  ", " ");
        }
    }
}
