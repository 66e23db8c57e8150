using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace LibTRANSVERSE.Helper
{
    /// <summary>Name of the running method, for log messages.</summary>
    public static class MethodInfoHelper
    {
        /// <summary>Returns the given name, or when none is given the name of the calling method read from the stack.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrentMethod(string nomMethode = null)
        {
            if (!string.IsNullOrEmpty(nomMethode)) return nomMethode;
            var methode = new StackFrame(1, false).GetMethod();
            return methode == null ? "?" : methode.Name;
        }
    }
}
