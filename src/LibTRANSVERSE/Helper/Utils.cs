using System;
using System.IO;
using System.Security.Cryptography;
using LibLOCA;

namespace LibTRANSVERSE.Helper
{
    /// <summary>Miscellaneous helpers: application folder, file checksum, loading progress, ages and number display.</summary>
    public static class Utils
    {
        /// <summary>Folder the application runs from (where its images, includes and data sit), without a trailing separator.</summary>
        public static string RechercherLePathDeLApplication()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>MD5 digest of a file's content.</summary>
        public static byte[] CalculateChecksum(string chemin)
        {
            using (var md5 = MD5.Create())
            using (var flux = File.OpenRead(chemin))
            {
                return md5.ComputeHash(flux);
            }
        }

        /// <summary>Maps a step's own percentage (0..100) into the caller's slice [min, max] of the overall progress bar.</summary>
        public static int ConvertPercentageForLoading(int pourcentage, double minPercentage, double maxPercentage)
        {
            return (int)Math.Round(minPercentage + (maxPercentage - minPercentage) * pourcentage / 100.0);
        }

        /// <summary>Path of the blank image shown where there is nothing to show.</summary>
        public static string GetTransparentImage()
        {
            return Path.Combine(RechercherLePathDeLApplication(), "images", "decor", "transparent.png");
        }

        /// <summary>Age in whole years, on the given date, of someone born on jour/mois/annee.</summary>
        public static int CalculAge(int jour, int mois, int annee, DateTime date)
        {
            int age = date.Year - annee;
            if (date.Month < mois || (date.Month == mois && date.Day < jour)) age--;
            return age;
        }

        /// <summary>Number with the game culture's thousands separators and the given count of decimals.</summary>
        public static string Pointf(double montant, int precision)
        {
            return montant.ToString("N" + Math.Max(0, precision), Localisation.CurrentCulture);
        }
    }
}
