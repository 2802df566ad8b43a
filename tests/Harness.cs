using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game as the host does, on a fresh data folder: the engine is reset, the local
    /// servers run, scene 0 is loaded and the frames are stepped by the host's commands.
    /// </summary>
    public static class Harness
    {
        public static void Start(Action beforeStart = null)
        {
            Engine.Reset();
            Engine.DataPath = Path.Combine(Path.GetTempPath(), "rover-tests", Guid.NewGuid().ToString("N"));
            Engine.Reset();
            beforeStart?.Invoke();
            Host.Game.Start();
        }

        /// <summary>Runs typed commands and returns what the last one printed.</summary>
        public static string Run(params string[] commands)
        {
            string output = null;
            foreach (string command in commands)
            {
                output = Host.Game.Run(command);
            }
            return output;
        }
    }
}
