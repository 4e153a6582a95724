// Stand-in for Unity's Time, Screen, Input/Touch and Application: values the host sets and steps.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_timeScale = 1f;
        internal static float s_deltaTime;
        internal static float s_unscaledDeltaTime;
        internal static float s_time;
        internal static float s_realtime;
        internal static float s_levelTime;
        internal static int s_frameCount;

        public static float deltaTime { get { return s_deltaTime; } }
        public static float timeScale { get { return s_timeScale; } set { s_timeScale = value; } }
        public static float realtimeSinceStartup { get { return s_realtime; } }
        public static float timeSinceLevelLoad { get { return s_levelTime; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920, with dpi 0, until the host sets them; Unity reports the device's
        /// screen.
        /// </summary>
        internal static int s_width = 1080;
        internal static int s_height = 1920;
        internal static float s_dpi;

        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
        public static float dpi { get { return s_dpi; } }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        internal TouchPhase m_phase;

        public TouchPhase phase { get { return m_phase; } }
    }

    public static partial class Input
    {
        internal static readonly HashSet<int> s_mouseDown = new HashSet<int>();
        internal static readonly List<Touch> s_touches = new List<Touch>();

        public static bool GetMouseButtonDown(int button) { return s_mouseDown.Contains(button); }
        public static int touchCount { get { return s_touches.Count; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at 1.0 unless the host sets it; Unity returns the version from the player
        /// settings.
        /// </summary>
        internal static string s_version = "1.0";
        internal static string s_streamingAssetsPath = System.IO.Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets");
        internal static string s_persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-persistent");
        internal static readonly List<string> s_openedUrls = new List<string>();

        public static string version { get { return s_version; } }
        public static string streamingAssetsPath { get { return s_streamingAssetsPath; } }
        public static string persistentDataPath { get { return s_persistentDataPath; } }

        public static void OpenURL(string url)
        {
            // Only records and logs the URL; Unity opens it.
            s_openedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }
    }
}
