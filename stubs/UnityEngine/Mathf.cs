// Stand-in for the Unity engine host (UnityEngine), which is not rebuilt here.
using System;

namespace UnityEngine
{
    /// <summary>Float maths helpers of the engine.</summary>
    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }
}
