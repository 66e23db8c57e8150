// Stand-in for the Unity engine host (UnityEngine), which is not rebuilt here.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Hardware facts of the host machine (no graphics device when headless).</summary>
    public static class SystemInfo
    {
        public static int processorCount => Environment.ProcessorCount;

        /// <summary>CPU name, from PROCESSOR_IDENTIFIER (Windows) or /proc/cpuinfo.</summary>
        public static string processorType =>
            Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? CpuInfo("model name") ?? "Unknown";

        /// <summary>CPU frequency in MHz, 0 when unknown.</summary>
        public static int processorFrequency =>
            double.TryParse(CpuInfo("cpu MHz"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var mhz) ? (int)mhz : 0;

        // The engine reports this name when it runs without a graphics device.
        public static string graphicsDeviceName => "Null Device";

        private static string CpuInfo(string key)
        {
            try
            {
                if (!File.Exists("/proc/cpuinfo")) return null;
                var line = File.ReadLines("/proc/cpuinfo").FirstOrDefault(l => l.StartsWith(key));
                return line?.Substring(line.IndexOf(':') + 1).Trim();
            }
            catch (IOException)
            {
                return null;
            }
        }
    }
}
