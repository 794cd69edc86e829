// Stand-in for Unity's Time, Debug, Application, Screen, Input and QualitySettings, with the state the host sets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static float FrameTime;
        internal static float FrameUnscaledTime;
        internal static float FixedTimeValue;
        internal static bool InFixedStep;
        internal static int Frame;
        private static float TimeScaleValue = 1f;

        /// <summary>The fixed frame step of the stand-in's loop.</summary>
        public const float FrameStep = 1f / 60f;

        public static float timeScale
        {
            get => TimeScaleValue;
            set => TimeScaleValue = Math.Max(0f, value);
        }

        /// <summary>
        /// In this stub every frame lasts the fixed 1/60 s, scaled by timeScale. Unity instead
        /// measures the real time the last frame took.
        /// </summary>
        public static float deltaTime => InFixedStep ? fixedDeltaTime : FrameStep * TimeScaleValue;
        public static float unscaledDeltaTime => FrameStep;
        public static float time => InFixedStep ? FixedTimeValue : FrameTime;
        public static float unscaledTime => FrameUnscaledTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => Frame;

        internal static void Reset()
        {
            FrameTime = 0f;
            FrameUnscaledTime = 0f;
            FixedTimeValue = 0f;
            InFixedStep = false;
            Frame = 0;
            TimeScaleValue = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Report("log", Convert.ToString(message));
        public static void LogWarning(object message) => EngineHost.Report("warning", Convert.ToString(message));
        public static void LogError(object message) => EngineHost.Report("error", Convert.ToString(message));
        public static void LogException(Exception exception) => EngineHost.Report("exception", exception.ToString());
        /// <summary>
        /// In this stub DrawLine and DrawRay draw nothing. Unity draws the line in the editor's
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }

    public static class Application
    {
        private static string DataPath;

        /// <summary>The host sets the folder; by default one under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (DataPath == null)
                {
                    DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dinogame");
                }
                Directory.CreateDirectory(DataPath);
                return DataPath;
            }
            set => DataPath = value;
        }

        public static bool isEditor { get; set; }
        /// <summary>
        /// In this stub isPlaying is always true. Unity gives false in the editor outside play
        /// mode.
        /// </summary>
        public static bool isPlaying => true;
        public static bool isMobilePlatform => !isEditor;
    }

    /// <summary>The device's language, with the values Unity gives them.</summary>
    public enum SystemLanguage
    {
        Danish = 7, Dutch = 9, English = 10, Finnish = 13, French = 14, German = 15, Italian = 21,
        Norwegian = 27, Russian = 30, Spanish = 34, Swedish = 35
    }

    public enum ScreenOrientation
    {
        LandscapeLeft = 3,
        AutoRotation = 5
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6,
        C = 99,
        S = 115
    }

    /// <summary>Answers from the state that the host sets from the input script.</summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        private static readonly HashSet<string> ButtonsHeld = new HashSet<string>();
        private static readonly Dictionary<string, int> ButtonDownFrame = new Dictionary<string, int>();
        private static readonly Dictionary<string, int> ButtonUpFrame = new Dictionary<string, int>();

        /// <summary>
        /// An axis or button name that was never set reads as 0 or false in this stub. Unity throws
        /// an ArgumentException for a name that is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetButtonDown(string buttonName) => ButtonDownFrame.TryGetValue(buttonName, out int f) && f == Time.frameCount;
        public static bool GetButtonUp(string buttonName) => ButtonUpFrame.TryGetValue(buttonName, out int f) && f == Time.frameCount;
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(KeyName(key));
        public static bool GetKeyUp(KeyCode key) => GetButtonUp(KeyName(key));

        /// <summary>Keys are kept as buttons under a name of their own.</summary>
        private static string KeyName(KeyCode key) => "key " + key;

        /// <summary>Host side: the value an axis reads from the next frame on.</summary>
        public static void SetAxis(string axisName, float value) => Axes[axisName] = value;

        /// <summary>Host side: presses or releases a button; the down/up edge is seen in the next frame.</summary>
        public static void SetButton(string buttonName, bool held)
        {
            if (held == ButtonsHeld.Contains(buttonName)) return;
            if (held)
            {
                ButtonsHeld.Add(buttonName);
                ButtonDownFrame[buttonName] = Time.frameCount + 1;
            }
            else
            {
                ButtonsHeld.Remove(buttonName);
                ButtonUpFrame[buttonName] = Time.frameCount + 1;
            }
        }

        /// <summary>Host side: presses or releases a key; the down/up edge is seen in the next frame.</summary>
        public static void SetKey(KeyCode key, bool held) => SetButton(KeyName(key), held);

        internal static void Reset()
        {
            Axes.Clear();
            ButtonsHeld.Clear();
            ButtonDownFrame.Clear();
            ButtonUpFrame.Clear();
        }
    }

    public static class QualitySettings
    {
        private static int Level = 2;
        public static readonly string[] names = { "Low", "Medium", "High" };

        public static void SetQualityLevel(int index)
        {
            Level = Mathf.Clamp(index, 0, names.Length - 1);
            EngineHost.Report("quality", names[Level]);
        }
    }
}
