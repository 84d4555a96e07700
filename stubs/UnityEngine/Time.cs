// Stand-in for Unity's Time, Input and Debug: simulated clock advanced by EngineLoop.Frame, host-driven input, console logging.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, realD;
        public static float deltaTime { get; internal set; }
        public static float time => (float)timeD;
        public static float realtimeSinceStartup => (float)realD;
        static float scale = 1f;
        //Unity ignores a negative time scale and keeps the old one
        public static float timeScale { get => scale; set { if (value >= 0f) scale = value; } }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            timeD = realD = 0; deltaTime = 0; timeScale = 1f; frameCount = 0;
        }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly bool[] held = new bool[3];
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static void PressKey(KeyCode key) => keys.Add(key);

        public static void SetMouseButton(int button, bool isDown) => held[button] = isDown;

        internal static void EndFrame() => keys.Clear();

        internal static void Reset()
        {
            EndFrame();
            Array.Clear(held);
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        static bool Verbose => Environment.GetEnvironmentVariable("QQDEFENSE_LOG") == "1";
        /// <summary>
        /// Prints only when QQDEFENSE_LOG is "1", unlike Unity, which always writes the message to
        /// its log.
        /// </summary>
        public static void Log(object message) { if (Verbose) Console.WriteLine(message); }
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }
}
