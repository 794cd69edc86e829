// The example host: arguments, the input script and the frame loop; it prints what the player would see and hear.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Turns the command line into one Host run: read options, optionally load an input script,
    /// start a scene, then step frames for the requested time.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Returns 0 after a full run and 2 as soon as an argument is not one of the six options,
        /// printing the usage line to standard error.
        /// </summary>
        public static int Main(string[] args)
        {
            string scene = null, inputFile = null, data = null, watch = null;
            float seconds = 20f;
            int seed = 1;
            for (int i = 0; i < args.Length; i++)
            {
                // Every option takes the following argument as its value, and the i++ in each case
                // skips that value, so "--seconds 5" consumes two entries.
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--scene": scene = value; i++; break;
                    case "--input": inputFile = value; i++; break;
                    case "--seconds": seconds = float.Parse(value, CultureInfo.InvariantCulture); i++; break;
                    case "--data": data = value; i++; break;
                    case "--seed": seed = int.Parse(value, CultureInfo.InvariantCulture); i++; break;
                    case "--watch": watch = value; i++; break;
                    default:
                        Console.Error.WriteLine("usage: [--scene NAME] [--input FILE] [--seconds N] [--data DIR] [--seed N] [--watch NAME,...]");
                        return 2;
                }
            }
            // Path.GetFullPath resolves a relative directory against the current working directory
            // before it becomes the persistent data path.
            if (data != null) Application.persistentDataPath = Path.GetFullPath(data);
            // Without --input the script has no commands, so the run only steps frames and logs
            // what the game reports.
            InputScript script = inputFile != null ? InputScript.Parse(File.ReadAllText(inputFile)) : new InputScript();
            Host host = new Host(Console.Out, seed);
            // Names are split on commas only, so "--watch Jeep,Seat" watches two objects and any
            // spaces stay part of a name passed to GameObject.Find.
            if (watch != null) host.Watched = watch.Split(',');
            // The scene must be loaded before Run, because Run only steps the engine and applies
            // input to whatever is already loaded.
            host.Start(scene);
            host.Run(script, seconds);
            return 0;
        }
    }

    /// <summary>One command per line: "&lt;seconds&gt; &lt;command&gt; [args]"; '#' starts a comment.</summary>
    public sealed class InputScript
    {
        public readonly List<(float Time, string[] Words)> Commands = new List<(float, string[])>();

        public static InputScript Parse(string text)
        {
            InputScript script = new InputScript();
            // Splitting on '\n' alone still handles CRLF text, because '\r' is among the word
            // separators below.
            foreach (string raw in text.Split('\n'))
            {
                string line = raw;
                int hash = line.IndexOf('#');
                // Everything from the first '#' onward is dropped, including a '#' that appears
                // inside an argument.
                if (hash >= 0) line = line.Substring(0, hash);
                string[] words = line.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                // A command needs a time and at least one word, so blank lines, comment-only lines
                // and lines holding only a time are skipped.
                if (words.Length < 2) continue;
                // The invariant culture makes "1.5" parse the same whatever the machine's locale;
                // text that is not a number throws and ends the parse.
                float time = float.Parse(words[0], CultureInfo.InvariantCulture);
                // words[1..] drops the time, so the command name sits at index 0, where Apply
                // reads it.
                script.Commands.Add((time, words[1..]));
            }
            // List.Sort is not a stable sort, so commands sharing a time are not guaranteed to
            // keep their file order.
            script.Commands.Sort((a, b) => a.Time.CompareTo(b.Time));
            return script;
        }
    }

    /// <summary>Runs the game on the engine stand-in, as Unity's player does on the device.</summary>
    public sealed class Host
    {
        /// <summary>
        /// Every printed line is kept here as well as written to Output, so a caller can inspect
        /// the whole run after it ends.
        /// </summary>
        public readonly List<string> Log = new List<string>();
        private readonly TextWriter Output;
        /// <summary>
        /// Keys pressed by "home" and "key" commands; Run releases them at the start of the next
        /// frame, so each press lasts exactly one frame.
        /// </summary>
        private readonly List<KeyCode> KeysToRelease = new List<KeyCode>();
        private GameStateBase LastState;
        private MissionCompletionState LastCompletion;
        private float LastTimeScale = 1f;
        /// <summary>Objects whose local position is printed once a second of game time when it changed.</summary>
        public string[] Watched = new string[0];
        /// <summary>
        /// The last printed position of each watched name; a name is printed again only when its
        /// local position differs from this.
        /// </summary>
        private readonly Dictionary<string, Vector3> WatchedAt = new Dictionary<string, Vector3>();
        private float NextWatchTime;
        private Renderer WatchedOverlay;
        private Color LastFade;
        private float LastFadeTime;
        private bool Fading;
        private Color FadeFrom;
        private float FadeStart;
        private float FadeEnd;
        /// <summary>
        /// Non-null only while Apply runs, so lines printed for a command carry the time of the
        /// frame it applies to rather than Time.time.
        /// </summary>
        private float? ApplyingTime;

        public Host(TextWriter output, int seed = 1)
        {
            Output = output;
            EngineHost.Reset();
            // Seeding Unity's random generator here makes two runs with the same seed and script
            // draw the same random sequence.
            UnityEngine.Random.InitState(seed);
            Application.isEditor = false;
            // Engine reports and the end-of-frame checks in Watch both go through Print, so they
            // share one timestamped log.
            EngineHost.Reported += Print;
            EngineHost.FrameEnded += Watch;
            Scenes.RegisterAll();
        }

        /// <summary>With no scene, the boot scene as on the device; else that scene, as the editor's Play button.</summary>
        public void Start(string sceneName) => EngineHost.LoadFirstScene(sceneName ?? Scenes.Boot);

        public void Run(InputScript script, float seconds)
        {
            int next = 0;
            // With a step of 0.02 s, 20 seconds gives 1000 frames; rounding means the run can end
            // up to half a step before or after the requested time.
            int frames = (int)Math.Round(seconds / Time.FrameStep);
            for (int frame = 0; frame < frames; frame++)
            {
                // Keys from the previous frame are released before this frame's commands, so a key
                // pressed again in this frame stays down.
                foreach (KeyCode key in KeysToRelease) Input.SetKey(key, false);
                KeysToRelease.Clear();
                // The game time of the frame about to be stepped, computed from the frame count
                // rather than read from Time.time.
                float upcoming = Time.frameCount * Time.FrameStep;
                // The 1E-4 tolerance keeps a command at 0.1 from slipping a frame when the float
                // product lands just below it; every command that is due runs before the step, and
                // commands past the run's end never run.
                while (next < script.Commands.Count && script.Commands[next].Time <= upcoming + 1E-4f)
                {
                    ApplyingTime = upcoming;
                    Apply(script.Commands[next].Words);
                    ApplyingTime = null;
                    next++;
                }
                EngineHost.Step();
            }
        }

        private void Apply(string[] w)
        {
            // The command is echoed first, stamped with the frame time, so its effects appear
            // after it in the log.
            Print("input", string.Join(" ", w));
            switch (w[0])
            {
                case "button":
                    // "button A down" presses "A Button"; any third word other than "down"
                    // releases it.
                    Input.SetButton(w[1] + " Button", w[2] == "down");
                    break;
                case "dpad":
                    // One dpad word sets both axes: "left" gives horizontal -1 and vertical 0, and
                    // a word such as "none" zeroes both.
                    Input.SetAxis(InputController.horizontal_axis_definition, w[1] == "left" ? -1f : w[1] == "right" ? 1f : 0f);
                    Input.SetAxis(InputController.vertical_axis_definition, w[1] == "down" ? -1f : w[1] == "up" ? 1f : 0f);
                    break;
                case "home":
                    Press(KeyCode.Escape);
                    break;
                case "key":
                    // Enum.TryParse is case-sensitive here, so names must match KeyCode members
                    // exactly, such as "Space"; an unknown name is logged and ignored.
                    if (Enum.TryParse(w[1], out KeyCode key)) Press(key);
                    else Print("error", "unknown key " + w[1]);
                    break;
                case "head":
                    // With no ALPSController in the scene, the null-conditional call makes the
                    // command do nothing.
                    UnityEngine.Object.FindObjectOfType<ALPSController>()?.HostSetHeadRotation(Euler(w));
                    break;
                case "controller":
                    ToyBLE.Instance?.HostSetOrientation(Euler(w));
                    break;
                case "connect":
                    // With no argument, the connect command uses Scenes.BatonGameID as the game
                    // ID.
                    ToyBLE.Instance?.HostConnect(w.Length > 1 ? byte.Parse(w[1], CultureInfo.InvariantCulture) : Scenes.BatonGameID);
                    break;
                case "disconnect":
                    ToyBLE.Instance?.HostDisconnect();
                    break;
                case "battery":
                    // Unlike "key", an unknown battery status name throws from Enum.Parse instead
                    // of being logged.
                    ToyBLE.Instance?.HostSetBattery((ToyBLE.BatteryStatus)Enum.Parse(typeof(ToyBLE.BatteryStatus), w[1]));
                    break;
                case "ota-error":
                    OTAPlugin.Instance?.HostFail(int.Parse(w[1], CultureInfo.InvariantCulture));
                    break;
                case "click":
                    // The click is sent with null event data; a missing object or one without a
                    // Button is ignored.
                    GameObject.Find(w[1])?.GetComponent<UnityEngine.UI.Button>()?.OnPointerClick(null);
                    break;
                case "mouse":
                    Input.SetAxis("Mouse X", float.Parse(w[1], CultureInfo.InvariantCulture));
                    Input.SetAxis("Mouse Y", float.Parse(w[2], CultureInfo.InvariantCulture));
                    break;
                case "gizmos":
                    EngineHost.DrawGizmos();
                    break;
                default:
                    Print("error", "unknown input command " + w[0]);
                    break;
            }
        }

        /// <summary>
        /// Sets the key down now and queues it, so Run releases it at the start of the next frame.
        /// </summary>
        private void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            KeysToRelease.Add(key);
        }

        /// <summary>
        /// Reads words 1 to 3 as x, y and z angles in degrees, so "head 0 90 0" yaws 90 degrees.
        /// </summary>
        private static Quaternion Euler(string[] w) => Quaternion.Euler(
            float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture));

        private void Print(string category, string text) => Print(category, text, ApplyingTime ?? Time.time);

        private void Print(string category, string text, float time)
        {
            // Time 1.5, category "input" and text "home" give "[  1.500] input: home": the time is
            // padded to seven characters with three decimals.
            string line = string.Format(CultureInfo.InvariantCulture, "[{0,7:0.000}] {1}: {2}", time, category, text);
            Log.Add(line);
            Output?.WriteLine(line);
        }

        /// <summary>At the end of each frame: state changes, fail/succeed, the time scale and the black fader's fades.</summary>
        private void Watch()
        {
            // NextWatchTime starts at 0, so positions are sampled on the first frame and then at
            // most once per second of game time.
            if (Watched.Length > 0 && Time.time >= NextWatchTime)
            {
                NextWatchTime = Time.time + 1f;
                foreach (string name in Watched)
                {
                    GameObject go = GameObject.Find(name);
                    // A missing object is skipped without touching WatchedAt, so it prints once it
                    // appears; an object that has not moved is also skipped.
                    if (go == null || WatchedAt.TryGetValue(name, out Vector3 last) && last == go.transform.localPosition) continue;
                    WatchedAt[name] = go.transform.localPosition;
                    Print("watch", name + " at " + go.transform.localPosition.ToString("F2"));
                }
            }
            // LastTimeScale starts at 1, so a run at normal speed prints no time line until the
            // scale changes.
            if (Time.timeScale != LastTimeScale)
            {
                LastTimeScale = Time.timeScale;
                Print("time", "scale " + LastTimeScale.ToString(CultureInfo.InvariantCulture));
            }
            GameStateBase state = GameStateManager.GetCurrentState();
            if (state != LastState)
            {
                LastState = state;
                // Resetting the completion to InProgress on each state change means a new state
                // prints its completion only when it differs from InProgress.
                LastCompletion = MissionCompletionState.InProgress;
                if (state != null) Print("state", state.GetType().Name + " (" + state.GetStateType() + ")");
            }
            if (state != null && state.GetCompletionState() != LastCompletion)
            {
                LastCompletion = state.GetCompletionState();
                Print("state", state.GetStateType() + " " + LastCompletion);
            }
            Renderer overlay = Scenes.FadeOverlay;
            // Without a fader, fade tracking stops here, after the watch, time and state checks
            // have run.
            if (overlay == null) return;
            // A disabled overlay counts as transparent black, so enabling or disabling it reads as
            // a fade.
            Color now = overlay.enabled ? overlay.material.color : new Color(0f, 0f, 0f, 0f);
            if (overlay != WatchedOverlay)
            {
                // First sight of the fader: what it shows now is where the next fade starts.
                WatchedOverlay = overlay;
                LastFade = now;
            }
            // A fade is a run of frames in which the colour changes, and it is printed on the
            // first frame the colour holds. With alpha 0 at 1.0 s, 0.5 at 1.1 s, 1 at 1.2 s and 1
            // at 1.3 s, it prints "clear -> black over 0.20 s".
            if (now != LastFade)
            {
                if (!Fading)
                {
                    Fading = true;
                    FadeFrom = LastFade;
                    FadeStart = LastFadeTime;
                }
                else if ((now.a - LastFade.a) * (LastFade.a - FadeFrom.a) < 0f)
                {
                    // It turned back after its first step: that step was a cut, where the fade starts.
                    FadeFrom = LastFade;
                    // With alpha 0, then 1, then 0.9, the product is (0.9 - 1) * (1 - 0) = -0.1,
                    // so the fade is reported from black, starting at the frame that showed 1;
                    // later steps in the same direction give a positive product and leave it
                    // there.
                    FadeStart = LastFadeTime;
                }
                // Unscaled time is used, so fades that run while the time scale is 0 still get a
                // duration.
                FadeEnd = Time.unscaledTime;
            }
            else if (Fading)
            {
                Fading = false;
                Print("fade", string.Format(CultureInfo.InvariantCulture, "{0} -> {1} over {2:0.00} s", Describe(FadeFrom), Describe(now), FadeEnd - FadeStart));
            }
            LastFade = now;
            // These two are updated on every frame, so the next change measures its start from the
            // last unchanged frame.
            LastFadeTime = Time.unscaledTime;
        }

        /// <summary>
        /// Any alpha at or below 0 is "clear" whatever the RGB; only opaque pure black is "black";
        /// every other colour prints as rgba with two decimals.
        /// </summary>
        private static string Describe(Color c) =>
            c.a <= 0f ? "clear" : c.r == 0f && c.g == 0f && c.b == 0f && c.a >= 1f ? "black"
            : string.Format(CultureInfo.InvariantCulture, "rgba({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", c.r, c.g, c.b, c.a);
    }
}
