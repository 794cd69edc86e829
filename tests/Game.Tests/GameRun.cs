using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>A fresh game on the example host, with its own save folder.</summary>
    public sealed class GameRun : IDisposable
    {
        public readonly Host Host;
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        public GameRun(string scene = null, string saveJson = null)
        {
            Application.persistentDataPath = DataPath;
            // As in a fresh process: no save loaded yet.
            typeof(SaveManager).GetField("SaveData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            SaveManager.HasLoaded = false;
            if (saveJson != null) File.WriteAllText(Path.Combine(Application.persistentDataPath, "JW_SaveData"), saveJson);
            Host = new Host(null);
            Host.Start(scene);
        }

        public void Run(string script, float seconds) => Host.Run(InputScript.Parse(script), seconds);

        public bool Logged(string text) => Host.Log.Any(line => line.Contains(text));

        public int IndexOf(string text) => Host.Log.FindIndex(line => line.Contains(text));

        public void Dispose()
        {
            // The pause flags and the raptors' callout cooldown are statics that outlive a run, as they would outlive a scene.
            PauseController.Resume();
            PauseController.AllowPause(false);
            typeof(TurretTerrorRaptor).GetField("LastCalloutTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .SetValue(null, float.NegativeInfinity);
            EngineHost.Reset();
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}
