// Stand-in for Unity's core module (UnityEngine): simulated time, Application and Debug.
using System;

namespace UnityEngine
{
    /// <summary>Simulated, never read from the wall clock: the player loop advances it one frame at a time.</summary>
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            unscaledTime += step;
            realtimeSinceStartup += step;
            time += deltaTime;
        }
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Always false here, unlike Unity, where it is true while running in the Editor.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Both paths give one folder here, while in Unity the data folder and the persistent data
        /// folder differ.
        /// </summary>
        public static string dataPath => StandIn.Engine.DataFolder;
        public static string persistentDataPath => StandIn.Engine.DataFolder;

        internal static bool QuitRequested { get; private set; }

        public static void Quit()
        {
            if (QuitRequested)
                return;
            QuitRequested = true;
            quitting?.Invoke();
        }

        internal static void Reset()
        {
            quitting = null;
            QuitRequested = false;
            targetFrameRate = -1;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write("Log", message);
        /// <summary>
        /// The context is ignored here, while Unity uses it to link the console message to that
        /// object.
        /// </summary>
        public static void Log(object message, Object context) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogWarning(object message, Object context) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogError(object message, Object context) => Write("Error", message);
        public static void LogException(Exception exception) => Write("Exception", exception);
        public static void LogException(Exception exception, Object context) => Write("Exception", exception);

        private static void Write(string kind, object message) => StandIn.Engine.Output.WriteLine($"[{kind}] {message}");
    }
}
