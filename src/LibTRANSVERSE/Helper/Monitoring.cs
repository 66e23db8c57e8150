using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace LibTRANSVERSE.Helper
{
    /// <summary>
    /// Log of the game: exceptions, errors, warnings and time measures, written to the console and appended to a log file.
    /// </summary>
    public static class Monitoring
    {
        private const string NomFichierLog = "monitoring.log";
        private static readonly object verrou = new object();

        [ThreadStatic]
        private static Stopwatch chrono;

        /// <summary>Logs a caught exception (null logs the message alone) with the place it was caught and the game date.</summary>
        public static void Exception(Exception e, string source, DateTime? date_to_save = null)
        {
            string texte = e == null ? source : source + " : " + e.GetType().Name + " : " + e.Message + Environment.NewLine + e.StackTrace;
            Ecrire("EXCEPTION", texte, date_to_save, true);
        }

        public static void Error(string message, string source)
        {
            Ecrire("ERROR", source + " : " + message, null, true);
        }

        public static void Warning(string message, string source, DateTime? date_to_save = null)
        {
            Ecrire("WARNING", source + " : " + message, date_to_save, false);
        }

        /// <summary>Starts (or restarts) the current thread's time measure.</summary>
        public static void DebuterMesureTemps()
        {
            chrono = Stopwatch.StartNew();
        }

        /// <summary>Stops the current thread's time measure and returns the elapsed milliseconds (0 if none was started).</summary>
        public static long ArreterMesureTemps()
        {
            if (chrono == null) return 0;
            chrono.Stop();
            long ms = chrono.ElapsedMilliseconds;
            chrono = null;
            return ms;
        }

        private static void Ecrire(string niveau, string texte, DateTime? dateJeu, bool erreur)
        {
            var ligne = new StringBuilder();
            ligne.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).Append(' ').Append(niveau);
            if (dateJeu.HasValue) ligne.Append(" [game ").Append(dateJeu.Value.ToString("yyyy-MM-dd")).Append(']');
            ligne.Append(' ').Append(texte);
            string message = ligne.ToString();
            lock (verrou)
            {
                if (erreur) Console.Error.WriteLine(message);
                else Console.WriteLine(message);
                try
                {
                    File.AppendAllText(Path.Combine(Utils.RechercherLePathDeLApplication(), NomFichierLog), message + Environment.NewLine, Encoding.UTF8);
                }
                catch (IOException)
                {
                    // The console line is kept even when the log file cannot be written.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
