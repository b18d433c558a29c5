using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Games.Tests
{
    /// <summary>A fresh engine for each test: no objects, a new data folder for PlayerPrefs.</summary>
    public abstract class Engine : IDisposable
    {
        protected Engine()
        {
            EngineLoop.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "games-tests-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>Steps the loop in engine time (no waiting) for the given seconds.</summary>
        protected static void Run(float seconds, float step = 0.05f)
        {
            for (float t = 0; t < seconds; t += step) EngineLoop.Step(step);
        }

        /// <summary>Runs the loop at the wall clock's pace until the condition holds (network replies).</summary>
        protected static void RunUntil(Func<bool> condition, float timeoutSeconds = 30f)
        {
            EngineLoop.Run(timeoutSeconds, condition);
            Assert.True(condition(), "timed out waiting");
        }

        /// <summary>Starts a scene as host/ does, with the server stand-in running.</summary>
        protected static GamesHost.Session Start(string scene)
        {
            GamesHost.ServerStandIn.EnsureRunning();
            return new GamesHost.Session(scene, TextWriter.Null);
        }

        public virtual void Dispose()
        {
            EngineLoop.Reset();
        }
    }
}
