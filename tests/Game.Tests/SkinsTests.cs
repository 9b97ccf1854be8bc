using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Skins from the debug view's skin store: bought, downloaded from the game server, applied and kept.</summary>
    public class SkinsTests
    {
        [Fact]
        public void Job18_ASkinIsBoughtDownloadedAppliedAndAppliedAgainAtStart()
        {
            // Its own folder keeps the purchase and the applied skin limited to this test's two
            // sessions.
            string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Session s = Session.Start(null, folder);
            // A level played first, so that its managers hold pools that the skin rebuilds.
            s.Play("ButtonLevel1");
            s.Type("wait 3", "tap ButtonPause", "wait 1", "tap ButtonExit", "wait 2", "touch 4", "gui Buy", "wait 1");
            // Unpaid, the skin is still not available for applying.
            Assert.DoesNotContain("Skin 001 0.99 (AvailableForApplying)", s.Show());
            try
            {
                GoogleIAB.SetPaidForTest(true);
                s.Type("gui Buy", "wait 1");
            }
            finally
            {
                GoogleIAB.SetPaidForTest(false);
            }
            ResolutionSwitchController atlases = (ResolutionSwitchController)UnityEngine.Object.FindObjectOfType(typeof(ResolutionSwitchController));
            // References to the old atlas and scenery are taken before applying; Unity's == null
            // holds for destroyed objects.
            UIAtlas defaultAtlas = atlases.referenceAtlases[0].replacement;
            GameObject defaultScenery = GameObject.Find("Scenery");
            // Empty output means the apply printed no error.
            Assert.Equal("", s.Type("gui Apply", "wait 2"));
            Assert.Contains("Skin 001 0.99 (Applied)", s.Show());
            Assert.True(defaultAtlas == null && defaultScenery == null);
            Assert.Equal("GameAtlasHD", atlases.referenceAtlases[0].replacement.name);
            Assert.Equal("TextFontHD", atlases.referenceFonts[1].replacement.name);
            Assert.NotNull(GameObject.Find("Scenery"));

            // The rebuilt pools serve the next level: a catch scores, the wave fires.
            s.Type("touch 4");
            s.Play("ButtonLevel1");
            Assert.Equal("", s.Type("wait 5", "tap goldSperm(Clone)_0", "tap ButtonSpermicidalWave", "wait 1"));
            Assert.Matches("\"00[5-9][0-9][0-9]\"", s.Show());
            s.Stop();

            s = Session.Start(null, folder);
            Assert.Contains("Skin 001 0.99 (Applied)", s.Type("touch 4", "wait 1", "show"));
            Assert.Equal("TextFontHD", ((ResolutionSwitchController)UnityEngine.Object.FindObjectOfType(typeof(ResolutionSwitchController))).referenceFonts[1].replacement.name);
            // A restart reapplies the skin without leaving a SceneFader behind.
            Assert.Null(GameObject.Find("SceneFader"));
        }
    }
}
