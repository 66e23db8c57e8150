using System.Collections.Generic;

namespace LibMETIER.Calendrier
{
    /// <summary>
    /// Rule of a recruitment window of a competition, from which each season's dated window is made.
    /// A date is a rule string read according to its type (type 0: "day;month").
    /// </summary>
    public class PeriodeRecrutementTheorique
    {
        public int Id { get; set; }
        public int IdCompetition { get; set; }
        public byte TypeDateDebutNegociations { get; set; }
        public string DateDebutNegociations { get; set; }
        public byte TypeDateDebutSignature { get; set; }
        public string DateDebutSignature { get; set; }
        public byte TypeDateFin { get; set; }
        public string DateFin { get; set; }
        /// <summary>Most signings allowed per contract type; null when no type is limited.</summary>
        public Dictionary<byte, byte> LimitesContratsPossibles { get; set; }
        public List<byte> TypesDeContratsSansLimites { get; set; }
        /// <summary>Most signings in the window; 255 for no limit.</summary>
        public byte LimitesNbJoueurs { get; set; }
        /// <summary>1 when contract renewals are allowed in the window.</summary>
        public byte Renouvellement { get; set; }
        /// <summary>Most foreign players signed in the window; 255 for no limit.</summary>
        public byte LimitesNbJoueursEtrangers { get; set; }
        /// <summary>1 when trades are allowed in the window.</summary>
        public byte Trades { get; set; }
        public byte TypePeriode { get; set; }

        public PeriodeRecrutementTheorique(int idCompetition, byte typeDateDebutNegociations, string dateDebutNegociations,
            byte typeDateDebutSignature, string dateDebutSignature, byte typeDateFin, string dateFin,
            Dictionary<byte, byte> limitesContratsPossibles, List<byte> typesDeContratsSansLimites, byte limitesNbJoueurs,
            byte renouvellement, byte limitesNbJoueursEtrangers, byte trades, byte typePeriode)
        {
            IdCompetition = idCompetition;
            TypeDateDebutNegociations = typeDateDebutNegociations;
            DateDebutNegociations = dateDebutNegociations;
            TypeDateDebutSignature = typeDateDebutSignature;
            DateDebutSignature = dateDebutSignature;
            TypeDateFin = typeDateFin;
            DateFin = dateFin;
            LimitesContratsPossibles = limitesContratsPossibles;
            TypesDeContratsSansLimites = typesDeContratsSansLimites;
            LimitesNbJoueurs = limitesNbJoueurs;
            Renouvellement = renouvellement;
            LimitesNbJoueursEtrangers = limitesNbJoueursEtrangers;
            Trades = trades;
            TypePeriode = typePeriode;
        }
    }
}
