using System;
using System.Data.SQLite;
using LibMETIER.Classements;

namespace LibMETIER.Competitions.Phases
{
    /// <summary>
    /// Rule that qualifies a team for a phase from a position in another competition or phase
    /// (table STA_competition_phase_equipes_qualifiees).
    /// </summary>
    public class CompetitionEquipeQualifiee
    {
        public CompetitionEquipeQualifiee(SQLiteDataReader r)
        {
            Id = Convert.ToInt32(r["id"]);
            IdPhase = Convert.ToInt32(r["id_phase"]);
            IdCompetitionOrigine = Convert.ToInt32(r["id_competition_origine"]);
            PhaseOrigine = Convert.ToByte(r["phase_origine"]);
            PositionOrigine = Convert.ToInt16(r["position_origine"]);
            TypePositionOrigine = Convert.ToByte(r["type_position_origine"]);
            GroupeOrigine = Convert.ToByte(r["groupe_origine"]);
            IdConferenceOrigine = Convert.ToInt32(r["id_conference_origine"]);
            TypeQualification = Convert.ToByte(r["type_qualification"]);
            TypeAnteriorite = Convert.ToByte(r["type_anteriorite"]);
            EstCeOptionnel = Convert.ToByte(r["est_ce_optionnel"]);
            IdEquipeOrigine = Convert.ToInt32(r["id_equipe_origine"]);
        }

        public int Id { get; set; }
        public int IdPhase { get; set; }
        public int IdCompetitionOrigine { get; set; }
        /// <summary>Order of the origin phase, or EnumPhaseOrigine.PASDEPHASE for the competition's final ranking.</summary>
        public byte PhaseOrigine { get; set; }
        public short PositionOrigine { get; set; }
        /// <summary>EnumTypePosition value.</summary>
        public byte TypePositionOrigine { get; set; }
        public byte GroupeOrigine { get; set; }
        public int IdConferenceOrigine { get; set; }
        /// <summary>EnumTypeQualification value.</summary>
        public byte TypeQualification { get; set; }
        /// <summary>EnumTypeAnteriorite value: which season of the origin is read.</summary>
        public byte TypeAnteriorite { get; set; }
        /// <summary>EnumEstCeOptionnelle value: how a missing team is replaced.</summary>
        public byte EstCeOptionnel { get; set; }
        /// <summary>Fixed team (qualification POURVU), 0 if none.</summary>
        public int IdEquipeOrigine { get; set; }
        /// <summary>Team found for this rule during the last search (not stored).</summary>
        public int IdEquipeCorrespondante { get; set; }

        /// <summary>Season of the origin ranking to read: the current one, or the previous one.</summary>
        public short RechercherLAnneeDepuisLeType(short annee_actuelle)
        {
            return TypeAnteriorite == (byte)EnumTypeAnteriorite.SAISONPRECEDENTE ? (short)(annee_actuelle - 1) : annee_actuelle;
        }

        /// <summary>Normalises an edited rule: positions start at 1, a rule without origin competition reads no phase.</summary>
        public void Fix()
        {
            if (PositionOrigine < 1)
                PositionOrigine = 1;
            if (IdCompetitionOrigine <= 0)
                PhaseOrigine = (byte)EnumPhaseOrigine.PASDEPHASE;
            if (TypeQualification != (byte)EnumTypeQualification.POURVU)
                IdEquipeOrigine = 0;
        }
    }
}
