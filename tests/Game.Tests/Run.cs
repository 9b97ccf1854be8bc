using System;
using System.IO;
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
            return Session.Start(bench, Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
        }

        /// <summary>An empty scene: the last one's objects destroyed and its pools cleared.</summary>
        internal static void NewScene()
        {
            UnityEngine.PlayerLoop.Reset();
            Pool.ClearAllPools();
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
    }
}
