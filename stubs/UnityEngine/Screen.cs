// Stand-in for the Unity engine host (UnityEngine), which is not rebuilt here.
namespace UnityEngine
{
    /// <summary>Display state; headless, so it only remembers the requested mode.</summary>
    public static class Screen
    {
        private static FullScreenMode _mode = FullScreenMode.FullScreenWindow;

        // As in the engine, switching fullScreen off means Windowed and on means a full-screen window.
        public static bool fullScreen
        {
            get => _mode != FullScreenMode.Windowed;
            set => _mode = value ? (_mode == FullScreenMode.Windowed ? FullScreenMode.FullScreenWindow : _mode) : FullScreenMode.Windowed;
        }

        public static FullScreenMode fullScreenMode
        {
            get => _mode;
            set => _mode = value;
        }
    }
}
