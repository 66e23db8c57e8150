/*
 * Writes a new game date through Date_DAO and copies it into Partie_Memoire.DateActuelle, so code
 * reading the in-memory date sees the same day. RecupererLaDate reads the date back from the DAO,
 * not from the memory copy.
 */
#region using

using System;
using LibDAO;

#endregion

namespace LibSVC
{
    #region

    public class Date_SVC
    {
        public static void MiseAJourDeLaDate(Byte date_jour, Byte date_mois, Int16 date_annee)
        {
            var temp = new Date_DAO();

            temp.MiseAJourDeLaDate(date_jour, date_mois, date_annee);

            LibMEMOIRE.Partie.Partie_Memoire.DateActuelle = new DateTime(date_annee, date_mois, date_jour, 1, 0, 0);

        }

        public static void MiseAJourDeLaDate(System.DateTime d)
        {
            var temp = new Date_DAO();

            temp.MiseAJourDeLaDate((Byte)d.Day, (Byte)d.Month, (Int16)d.Year);

            // Only the day, month and year of d are kept: any time part is dropped, and the memory
            // copy is set to 01:00 of that day, as in the other overload.
            LibMEMOIRE.Partie.Partie_Memoire.DateActuelle = new DateTime((Int16)d.Year, (Byte)d.Month, (Byte)d.Day, 1, 0, 0);

        }


        public static DateTime RecupererLaDate()
        {
            var temp = new Date_DAO();
            return temp.RecupererLaDate();
        }

    }

    #endregion
}
