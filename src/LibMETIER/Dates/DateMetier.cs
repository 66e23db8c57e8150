using System;

namespace LibMETIER.Dates
{
    /// <summary>
    /// Dates stored in the database as whole seconds since 1 January 1970 (the time of day is kept).
    /// </summary>
    public static class DateMetier
    {
        private static readonly DateTime Origine = new DateTime(1970, 1, 1);

        /// <summary>Seconds from the origin to the date; throws past 2038, where an int no longer holds it.</summary>
        public static int RechercherNombreSecondesDansLaDate(DateTime date)
        {
            return checked((int)Math.Floor((date - Origine).TotalSeconds));
        }

        public static DateTime RechercherDateDepuisSecondes(int secondes)
        {
            return Origine.AddSeconds(secondes);
        }
    }
}
