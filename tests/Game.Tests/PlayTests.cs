using Host;
using Xunit;

namespace Game.Tests
{
    /// <summary>The play field's jobs, played from the main menu as a user would (times are from the Play tap).</summary>
    public class PlayTests
    {
        [Fact]
        public void Job2_ChooseALevelAndPlayIt()
        {
            Session s = Run.Start();
            s.Type("tap ButtonPlay", "wait 1");
            // Level 2 is locked on a first run, so it has no button to tap.
            Assert.DoesNotContain("<tap ButtonLevel2>", s.Show());
            // A tap on an empty spot only reports that nothing is there.
            Assert.Equal("nothing to tap there\n", s.Type("tap 312 504"));
            s.Type("tap ButtonLevel1", "wait 2", "tap ButtonContinue", "wait 1");
            Assert.Contains("\"Target: 500 points\"\n  \"Capture\"", s.Show());
            s.Type("tap ButtonPlayLevel", "wait 1");
            Assert.Contains("[sprite celebSperm_", s.Show());
            s.Type("wait 3.5");
            Assert.Contains("\"GO!\"", s.Show());
            s.Type("wait 4");
            string playing = s.Show();
            // Spawned clones are named by their prefab with "(Clone)" and a running index.
            Assert.Contains("<tap goldSperm(Clone)_0>", playing);
            Assert.Contains("\"56\"", playing);
        }

        [Fact]
        public void Job3_TapToFireCatchesAndScores()
        {
            // The debug view's fake stats, before any level has started them.
            Session s = Run.Start();
            // The fake stats must not raise an error even before any level has set them up.
            Assert.DoesNotContain("error", s.Type("touch 4", "gui Fake Game Data for Simulating Achievements", "touch 4"));
            s.Play("ButtonLevel1");
            s.Type("wait 2", "tap 900 400", "wait 1");
            string intro = s.Show();
            // A tap during the intro fires nothing and scores nothing.
            Assert.DoesNotContain("[sprite Condom]", intro);
            Assert.Contains("\"00000\"", intro);
            s.Type("wait 5", "tap goldSperm(Clone)_0", "wait 1");
            string caught = s.Show();
            // The score is padded to five digits; one gold catch puts it in the 500s.
            Assert.Matches("\"00[5-9][0-9][0-9]\"", caught);
            Assert.Matches("\"5[5-9][0-9]\"", caught);
            Assert.Contains("[sprite StarFull]\n  [sprite StarEmpty]\n  [sprite StarEmpty]", caught);
        }

        [Fact]
        public void Job4_APickupArmsTheAutomaticUntilItRunsOut()
        {
            Session s = Run.Start().Play("ButtonLevel1");
            s.Type("wait 19", "tap PickupAutomatic(Clone)_0", "wait 1");
            string armed = s.Show();
            // The automatic shows its seconds left, and after they run out the plain condom is
            // back.
            Assert.Contains("\"Time: 7\"", armed);
            Assert.Contains("[sprite AutomaticCondom]", armed);
            s.Type("wait 8", "tap 900 400", "wait 0.5");
            string after = s.Show();
            Assert.DoesNotContain("Time:", after);
            Assert.Contains("[sprite Condom]", after);
        }

        [Fact]
        public void Job5_TheSpermicidalWave()
        {
            Session s = Run.Start().Play("ButtonLevel1");
            s.Type("wait 6", "tap ButtonSpermicidalWave", "tap ButtonSpermicidalWave", "wait 0.5");
            string fired = s.Show();
            Assert.Contains("[sprite SpermicidalWave]", fired);
            // The two quick taps leave 2 waves; two more are fired, so the third tap finds none
            // left.
            Assert.Matches("<tap ButtonSpermicidalWave>( \\[sprite spermicidalWave\\])? \"2\"", fired);
            s.Type("wait 2.5", "tap ButtonSpermicidalWave", "wait 3", "tap ButtonSpermicidalWave", "wait 3", "tap ButtonSpermicidalWave", "wait 0.5");
            Assert.Contains("\"No spermicidal waves left. Get more in the store!\"", s.Show());
            // A pickup tapped twice adds only one wave.
            s.Type("wait 26", "tap PickupSpermicidalWave(Clone)_0", "wait 0.1", "tap PickupSpermicidalWave(Clone)_0", "wait 1");
            Assert.Matches("<tap ButtonSpermicidalWave>( \\[sprite spermicidalWave\\])? \"1\"", s.Show());
        }

        [Fact]
        public void Job6_WallsBreakAndCheckpointsAddTime()
        {
            Session s = Run.Start().Play("ButtonLevelWithStageEffects");
            s.Type("wait 14.5");
            for (int i = 0; i < 5; i++)
            {
                // Five taps break the wall; the score can go below zero and is shown with a sign.
                s.Type("tap DestructableCondomObstacle(Clone)_0", "wait 0.4");
            }
            string broken = s.Show();
            Assert.DoesNotContain("DestructableCondomObstacle(Clone)_0", broken);
            Assert.Contains("\"-00250\"", broken);
            s.Type("wait 5.75");
            string bonus = s.Show();
            Assert.Contains("\"+10 seconds!\"", bonus);
            // Passing the checkpoint adds 10 seconds to the clock.
            Assert.Contains("\"32\"", bonus);
        }

        [Fact]
        public void Job17_ARecordedGameIsPlayedBack()
        {
            Session s = Run.Start().Play("ButtonLevel1");
            s.Type("wait 8", "tap goldSperm(Clone)_0", "wait 70");
            string recorded = s.Show();
            // Playback must reach the same score, with no cheat warning.
            Assert.Contains("\"Score: 519 \"", recorded);
            // A tap made during playback leaves the recorded score unchanged.
            s.Type("touch 4", "gui Play Back Last Game", "wait 8", "tap 900 400", "wait 2");
            Assert.Contains("\"00519\"", s.Show());
            s.Type("wait 70");
            string replayed = s.Show();
            Assert.Contains("\"Score: 519 \"", replayed);
            Assert.DoesNotContain("Player may have cheated", replayed);
        }

        [Fact]
        public void Job21_ALevelWithStageEffects()
        {
            Session s = Run.Start();
            s.Type("tap ButtonPlay", "wait 1", "tap ButtonLevelWithStageEffects", "tap ButtonLevelWithStageEffects", "wait 2", "tap ButtonContinue", "wait 1",
                "tap ButtonPlayLevel", "wait 14");
            // The gold sperm shows up only between these two checks.
            Assert.DoesNotContain("goldSperm", s.Show());
            s.Type("wait 10");
            Assert.Contains("[sprite goldSperm]", s.Show());
            s.Type("wait 18");
            Assert.Contains("[texture levelEnd]", s.Show());
            s.Type("wait 15");
            Assert.Contains("GameOverSummaryScreen", s.Show());

            // The summary's Play reloads a level from disk, which runs on its own timer.
            s.Type("tap ButtonReplay", "wait 12");
            Assert.Contains("<tap ButtonPause>", s.Show());
        }
    }
}
