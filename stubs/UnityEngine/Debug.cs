// Stand-in for the Unity engine host (UnityEngine), which is not rebuilt here.
using System;

namespace UnityEngine
{
    /// <summary>Engine log: plain messages go to the trace listeners, warnings and errors to stderr.</summary>
    public static class Debug
    {
        public static void Log(object message) => System.Diagnostics.Trace.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }
}
