/*
 * Moving the game date inside a committed transaction should update memory and the working copy at
 * once, while the career's save file only shows the new day after the game is saved.
 */
using System;
using System.Data.SQLite;
using LibBDD;
using LibMEMOIRE.Partie;
using Xunit;

namespace LibSVC.Tests
{
    [Collection("Carriere")]
    public class DateTests
    {
        [Fact]
        public void LaDateAvanceEnMemoireEtDansLaSauvegarde()
        {
            string nom = Carriere.Nouvelle("date");
            Assert.Equal(new DateTime(2024, 7, 1, 1, 0, 0), Date_SVC.RecupererLaDate());

            // The change is committed before the reads below, so both the memory and the database
            // reads see it.
            var transaction = Connexion_Bdd.CommencerTransaction();
            Date_SVC.MiseAJourDeLaDate(new DateTime(2024, 7, 2));
            Connexion_Bdd.CommiterTransaction(transaction);

            Assert.Equal(new DateTime(2024, 7, 2, 1, 0, 0), Partie_Memoire.DateActuelle);
            Assert.Equal(new DateTime(2024, 7, 2, 1, 0, 0), Date_SVC.RecupererLaDate());

            // Not in the save until it is saved.
            Assert.Equal(1, JourSauvegarde(nom));
            Connexion_Bdd.SauvegarderPartie();
            Assert.Equal(2, JourSauvegarde(nom));
        }

        /// <summary>
        /// Reads the day of month from the career's save file, not from the working copy, so it
        /// shows what was last saved.
        /// </summary>
        private static int JourSauvegarde(string nom)
        {
            using (SQLiteConnection cnx = Connexion_Bdd.ProvisoireDocument(nom))
            using (var cmd = new SQLiteCommand("SELECT date_jour FROM DYN_date", cnx))
                return Convert.ToInt32(cmd.ExecuteScalar());
        }
    }
}
