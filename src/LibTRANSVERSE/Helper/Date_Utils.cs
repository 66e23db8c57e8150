using System;
using System.Globalization;

namespace LibTRANSVERSE.Helper
{
    /// <summary>ISO 8601 week helpers (weeks start on Monday; week 1 holds the year's first Thursday).</summary>
    public static class Date_Utils
    {
        public static int GetWeekNumber(DateTime date)
        {
            // Moving Monday..Wednesday to the Thursday of the same week gives the ISO number with the .NET rule.
            DayOfWeek jour = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(date);
            if (jour >= DayOfWeek.Monday && jour <= DayOfWeek.Wednesday) date = date.AddDays(3);
            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        /// <summary>Monday of the given ISO week of the given year.</summary>
        public static DateTime GetFirstDateOfWeek(int annee, int semaine)
        {
            var quatreJanvier = new DateTime(annee, 1, 4);
            int decalage = ((int)quatreJanvier.DayOfWeek + 6) % 7;
            return quatreJanvier.AddDays(-decalage).AddDays(7 * (semaine - 1));
        }
    }
}
