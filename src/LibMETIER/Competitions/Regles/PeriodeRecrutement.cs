using System;
using System.Collections.Generic;

namespace LibMETIER.Competitions.Regles
{
    /// <summary>Dated transfer window of a competition (DYN_periode_recrutement), built from a theoretical window's rules.</summary>
    public class PeriodeRecrutement
    {
        public PeriodeRecrutement(int idCompetition, int idPeriodeTheorique, DateTime dateDebutNegociations,
            DateTime dateDebutSignature, DateTime dateFin, Dictionary<byte, byte> limitesContratsPossibles,
            List<byte> typesDeContratsSansLimites, byte limitesNbJoueurs, byte renouvellement,
            byte limiteRenouvellements, byte trades, byte typePeriode)
        {
            IdCompetition = idCompetition;
            IdPeriodeTheorique = idPeriodeTheorique;
            DateDebutNegociations = dateDebutNegociations;
            DateDebutSignature = dateDebutSignature;
            DateFin = dateFin;
            LimitesContratsPossibles = limitesContratsPossibles;
            TypesDeContratsSansLimites = typesDeContratsSansLimites;
            LimitesNbJoueurs = limitesNbJoueurs;
            Renouvellement = renouvellement;
            LimiteRenouvellements = limiteRenouvellements;
            Trades = trades;
            TypePeriode = typePeriode;
        }

        /// <summary>
        /// Window built in memory only (e.g. a stand-in when no window is open). It has no limits until they are set;
        /// LimitesContratsPossibles stays null, which means no limit per contract type.
        /// </summary>
        public PeriodeRecrutement()
        {
            LimitesNbJoueurs = 255;
            LimiteRenouvellements = 255;
        }

        /// <summary>Copy of another window.</summary>
        public PeriodeRecrutement(PeriodeRecrutement periode)
            : this(periode.IdCompetition, periode.IdPeriodeTheorique, periode.DateDebutNegociations, periode.DateDebutSignature,
                periode.DateFin, periode.LimitesContratsPossibles == null ? null : new Dictionary<byte, byte>(periode.LimitesContratsPossibles),
                periode.TypesDeContratsSansLimites == null ? null : new List<byte>(periode.TypesDeContratsSansLimites),
                periode.LimitesNbJoueurs, periode.Renouvellement, periode.LimiteRenouvellements, periode.Trades, periode.TypePeriode)
        {
            Id = periode.Id;
        }

        public int Id { get; set; }
        public int IdCompetition { get; set; }
        public int IdPeriodeTheorique { get; set; }
        public DateTime DateDebutNegociations { get; set; }
        public DateTime DateDebutSignature { get; set; }
        public DateTime DateFin { get; set; }
        /// <summary>Contract type → number of such contracts a team may sign in the window.</summary>
        public Dictionary<byte, byte> LimitesContratsPossibles { get; set; }
        public List<byte> TypesDeContratsSansLimites { get; set; }
        /// <summary>Players a team may sign in the window, 255 = no limit.</summary>
        public byte LimitesNbJoueurs { get; set; }
        /// <summary>1: renewals are not allowed in the window, 0: they are.</summary>
        public byte Renouvellement { get; set; }
        /// <summary>Renewals allowed in the window, 255 = no limit.</summary>
        public byte LimiteRenouvellements { get; set; }
        /// <summary>1: trades are allowed in the window.</summary>
        public byte Trades { get; set; }
        /// <summary>Squad size the window lets a team fill up to (set on stand-in windows, not stored).</summary>
        public byte LimiteNbJoueursEffectif { get; set; }
        public byte TypePeriode { get; set; }
    }
}
