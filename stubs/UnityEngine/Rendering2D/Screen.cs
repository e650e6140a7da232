// Stand-in for Unity's core display settings (UnityEngine): Screen, Resolution, FullScreenMode, QualitySettings,
// Cursor and CursorLockMode. The display is 1920x1080; these keep plain values, nothing is shown.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        private const int DisplayWidth = 1920;
        private const int DisplayHeight = 1080;

        private static int _width = DisplayWidth;
        private static int _height = DisplayHeight;

        static Screen()
        {
            Engine.Resetting += () =>
            {
                _width = DisplayWidth;
                _height = DisplayHeight;
            };
        }

        public static int width => _width;
        public static int height => _height;

        /// <summary>The display has no notch or rounded corners: the whole screen is safe.</summary>
        public static Rect safeArea => new Rect(0f, 0f, _width, _height);

        public static Resolution currentResolution => new Resolution { width = DisplayWidth, height = DisplayHeight };

        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = DisplayWidth, height = DisplayHeight }
        };

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            _width = width;
            _height = height;
        }
    }

    public static class QualitySettings
    {
        static QualitySettings()
        {
            Engine.Resetting += () => vSyncCount = 1;
        }

        /// <summary>Unity's default quality levels.</summary>
        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static int vSyncCount { get; set; } = 1;

        /// <summary>Nothing is rendered, so a quality level changes nothing.</summary>
        public static void SetQualityLevel(int index)
        {
        }
    }

    public enum CursorLockMode
    {
        None = 0
    }

    public static class Cursor
    {
        static Cursor()
        {
            Engine.Resetting += () =>
            {
                lockState = CursorLockMode.None;
                visible = true;
            };
        }

        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }
}
