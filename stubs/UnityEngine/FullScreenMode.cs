// Stand-in for the Unity engine host (UnityEngine), which is not rebuilt here.
namespace UnityEngine
{
    /// <summary>Window modes of the engine.</summary>
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }
}
