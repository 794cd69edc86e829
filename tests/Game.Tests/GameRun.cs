using System;
using System.Globalization;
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

        /// <summary>Where the first line with this text stands in the log; a text never logged fails the test.</summary>
        public int IndexOf(string text)
        {
            int index = Host.Log.FindIndex(line => line.Contains(text));
            Assert.True(index >= 0, "not logged: " + text);
            return index;
        }

        /// <summary>A line of an input script, its time written as the script's parser reads it.</summary>
        public static string At(double time, string command) => time.ToString("0.000", CultureInfo.InvariantCulture) + " " + command + "\n";

        /// <summary>A pressed and released every 0.3 s, from one time to before another.</summary>
        public static string Mash(double from, double to)
        {
            string script = "";
            for (double t = from; t < to; t += 0.3) script += At(t, "button Secondary down") + At(t + 0.1, "button Secondary up");
            return script;
        }

        /// <summary>The lines of a script from a time on.</summary>
        public static string From(string script, float time) =>
            string.Join("\n", script.Split('\n').Where(line => float.Parse(line.Split(' ')[0], CultureInfo.InvariantCulture) >= time));

        public void Dispose()
        {
            // The pause flags and the raptors' callout cooldown are statics that outlive a run, as they would outlive a scene.
            PauseController.Resume();
            PauseController.AllowPause(false);
            typeof(TurretTerrorRaptor).GetField("LastCalloutTime", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, float.NegativeInfinity);
            EngineHost.Reset();
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}
