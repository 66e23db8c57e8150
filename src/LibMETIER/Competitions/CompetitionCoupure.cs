using System;
using System.Data.SQLite;

namespace LibMETIER.Competitions
{
    /// <summary>
    /// Break in a phase's schedule, given as day/month so it applies every season (table STA_competition_coupure:
    /// id_phase, jour_debut, mois_debut, jour_fin, mois_fin). Months from August belong to the season's first year.
    /// </summary>
    public class CompetitionCoupure
    {
        public CompetitionCoupure(SQLiteDataReader r)
        {
            IdPhase = Convert.ToInt32(r["id_phase"]);
            JourDebut = Convert.ToByte(r["jour_debut"]);
            MoisDebut = Convert.ToByte(r["mois_debut"]);
            JourFin = Convert.ToByte(r["jour_fin"]);
            MoisFin = Convert.ToByte(r["mois_fin"]);
        }

        public int IdPhase { get; set; }
        public byte JourDebut { get; set; }
        public byte MoisDebut { get; set; }
        public byte JourFin { get; set; }
        public byte MoisFin { get; set; }

        public DateTime DateDebutDansLaSaison(short anneeDebutSaison) => DateDansLaSaison(anneeDebutSaison, JourDebut, MoisDebut);

        public DateTime DateFinDansLaSaison(short anneeDebutSaison)
        {
            var fin = DateDansLaSaison(anneeDebutSaison, JourFin, MoisFin);
            var debut = DateDebutDansLaSaison(anneeDebutSaison);
            return fin < debut ? fin.AddYears(1) : fin;
        }

        private static DateTime DateDansLaSaison(short anneeDebutSaison, byte jour, byte mois)
        {
            int annee = mois >= 8 ? anneeDebutSaison : anneeDebutSaison + 1;
            return new DateTime(annee, mois, Math.Min((int)jour, DateTime.DaysInMonth(annee, mois)));
        }
    }
}
