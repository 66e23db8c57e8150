using System;

namespace LibMETIER.Contrats
{
    /// <summary>
    /// Common part of every contract (player, coach or staff): parties, money, dates and state.
    /// </summary>
    public class Contrat
    {
        public int Id { get; set; }
        public int Id_equipe { get; set; }
        /// <summary>State of the contract (see QueryAccepte: validated, in progress, pending offer, closed...).</summary>
        public byte Accepte { get; set; }
        public byte TypeContrat { get; set; }
        /// <summary>2 marks an offer already refused by the player, left out of his next choice.</summary>
        public byte TypeNegociation { get; set; }

        /// <summary>Monthly salary.</summary>
        public int Salaire { get; set; }

        /// <summary>Yearly salary, kept as twelve monthly salaries (a yearly amount set is rounded down to a multiple of 12).</summary>
        public int SalaireAnnuel
        {
            get { return Salaire * 12; }
            set { Salaire = value / 12; }
        }

        public int Prime { get; set; }
        public int Victoire_championnat { get; set; }
        public int Victoire_coupe { get; set; }

        public DateTime DateDebutContrat { get; set; }
        public DateTime DateFinContrat { get; set; }
        public DateTime DateEmissionContrat { get; set; }

        public byte Debut_jour
        {
            get { return (byte)DateDebutContrat.Day; }
            set { DateDebutContrat = Date(DateDebutContrat.Year, DateDebutContrat.Month, value); }
        }

        public byte Debut_mois
        {
            get { return (byte)DateDebutContrat.Month; }
            set { DateDebutContrat = Date(DateDebutContrat.Year, value, DateDebutContrat.Day); }
        }

        public short Debut_annee
        {
            get { return (short)DateDebutContrat.Year; }
            set { DateDebutContrat = Date(value, DateDebutContrat.Month, DateDebutContrat.Day); }
        }

        public byte Fin_jour
        {
            get { return (byte)DateFinContrat.Day; }
            set { DateFinContrat = Date(DateFinContrat.Year, DateFinContrat.Month, value); }
        }

        public byte Fin_mois
        {
            get { return (byte)DateFinContrat.Month; }
            set { DateFinContrat = Date(DateFinContrat.Year, value, DateFinContrat.Day); }
        }

        public short Fin_annee
        {
            get { return (short)DateFinContrat.Year; }
            set { DateFinContrat = Date(value, DateFinContrat.Month, DateFinContrat.Day); }
        }

        /// <summary>Length of the contract in whole months, from its start to its end (0 without an end).</summary>
        public int Duree
        {
            get
            {
                if (DateFinContrat <= DateDebutContrat)
                    return 0;
                int mois = (DateFinContrat.Year - DateDebutContrat.Year) * 12 + DateFinContrat.Month - DateDebutContrat.Month;
                if (DateFinContrat.Day < DateDebutContrat.Day)
                    mois--;
                return Math.Max(mois, 0);
            }
        }

        // Date parts are set one at a time (year, then month, then day): the day is clamped to the
        // month so that an intermediate date such as 31 June never throws.
        static DateTime Date(int annee, int mois, int jour)
        {
            annee = Math.Min(Math.Max(annee, 1), 9999);
            mois = Math.Min(Math.Max(mois, 1), 12);
            jour = Math.Min(Math.Max(jour, 1), DateTime.DaysInMonth(annee, mois));
            return new DateTime(annee, mois, jour);
        }
    }
}
