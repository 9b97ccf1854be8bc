using System;
using System.IO;
using System.Text.RegularExpressions;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>The game (or a test bench) started as the host starts it, in a data folder of its own.</summary>
    internal static class Run
    {
        internal static Session Start(string bench = null)
        {
            // An app start as the graph's first user, with no Facebook session left open by an earlier test.
            FacebookAndroid.logout();
            Prime31.SocialGraph.UserId = null;
            return Session.Start(bench, Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
        }

        /// <summary>An empty scene: the last one's objects destroyed and its pools cleared.</summary>
        internal static void NewScene()
        {
            UnityEngine.PlayerLoop.Reset();
            Pool.ClearAllPools();
        }

        /// <summary>The session's log (game.log in its data folder), read while the session writes it.</summary>
        internal static string Log()
        {
            string path = Path.Combine(Path.GetDirectoryName(UnityEngine.Application.persistentDataPath), "game.log");
            using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>Runs the commands, one a line, and returns what they printed.</summary>
        internal static string Type(this Session session, params string[] commands)
        {
            string printed = "";
            foreach (string command in commands)
            {
                printed += session.Execute(command);
            }
            return printed;
        }

        /// <summary>From the main menu into the level of that button, up to the tap that starts it.</summary>
        internal static Session Play(this Session session, string levelButton)
        {
            session.Type("tap ButtonPlay", "wait 1", "tap " + levelButton, "wait 2", "tap ButtonContinue", "wait 1", "tap ButtonPlayLevel");
            return session;
        }

        /// <summary>Taps the sperms that show, up to that many, until the level's summary comes up; otherwise waits or types that.</summary>
        internal static void CatchSperms(this Session session, int catches = int.MaxValue, string otherwise = "wait 0.2")
        {
            string shown;
            for (int i = 0; i < 400 && !(shown = session.Show()).Contains("GameOverSummaryScreen"); i++)
            {
                Match sperm = Regex.Match(shown, @"<tap (\w+Sperm\(Clone\)_\d+)>");
                session.Type(sperm.Success && catches-- > 0 ? "tap " + sperm.Groups[1].Value : otherwise, "wait 0.3");
            }
        }
    }
}
