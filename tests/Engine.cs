using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine is one static world: tests run one at a time, each with a data folder of its own.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: Tests.OwnDataFolder]

namespace Tests
{
    /// <summary>Starts the stand-in engine on a scene built by the test, and collects what the code logs.</summary>
    public static class Engine
    {
        /// <summary>Starts on the test's scene in a new world, as GameStart.Run does.</summary>
        public static List<string> Start(Action build)
        {
            Game.GameStart.NewWorld();
            var log = new List<string>();
            Debug.logMessageReceived = (type, text) => log.Add(text);
            EngineLoop.AddScene("Test", build);
            EngineLoop.Start("Test");
            return log;
        }
    }
}
