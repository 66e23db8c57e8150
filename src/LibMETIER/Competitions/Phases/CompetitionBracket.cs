using System;
using System.Data.SQLite;

namespace LibMETIER.Competitions.Phases
{
    /// <summary>
    /// One slot of a knockout or group draw (table STA_competition_phase_brackets): where the team that
    /// fills it comes from (previous phase position, previous round winner, other competition, fixed team).
    /// </summary>
    public class CompetitionBracket
    {
        public CompetitionBracket(SQLiteDataReader r)
            : this(Convert.ToInt32(r["id"]), Convert.ToInt32(r["id_phase"]), Convert.ToByte(r["tour"]),
                Convert.ToInt16(r["position_equipe_phase_precedente"]), Convert.ToInt16(r["position_adversaire"]),
                Convert.ToByte(r["groupe_equipe_phase_precedente"]), Convert.ToInt32(r["id_competition_phase_precedente"]),
                Convert.ToByte(r["ordre_phase_precedente"]), Convert.ToByte(r["type_provenance_equipe"]),
                Convert.ToByte(r["index_match_tour_precedent"]), Convert.ToByte(r["tour_precedent"]),
                Convert.ToInt16(r["index_match"]), Convert.ToByte(r["type_position_phase_precedente"]),
                Convert.ToInt32(r["id_conference"]), Convert.ToByte(r["id_groupe"]), Convert.ToInt32(r["id_competition_equipe_qualifiee"]))
        {
        }

        public CompetitionBracket(int id, int id_phase, byte tour, short position_equipe_phase_precedente,
            short position_adversaire, byte groupe_equipe_phase_precedente, int id_competition_phase_precedente,
            byte ordre_phase_precedente, byte type_provenance_equipes, byte index_match_tour_precedent,
            byte tour_precedent, short index_match, byte type_position_phase_precedente, int id_conference,
            byte id_groupe, int id_equipe_qualifiee)
        {
            Id = id;
            IdPhase = id_phase;
            Tour = tour;
            PositionEquipePhasePrecedente = position_equipe_phase_precedente;
            PositionAdversaire = position_adversaire;
            GroupeEquipePhasePrecedente = groupe_equipe_phase_precedente;
            IdCompetitionPhasePrecedente = id_competition_phase_precedente;
            OrdrePhasePrecedente = ordre_phase_precedente;
            TypeProvenanceEquipes = type_provenance_equipes;
            IndexMatchTourPrecedent = index_match_tour_precedent;
            TourPrecedent = tour_precedent;
            IndexMatch = index_match;
            TypePositionPhasePrecedente = type_position_phase_precedente;
            IdConference = id_conference;
            IdGroupe = id_groupe;
            IdEquipeQualifiee = id_equipe_qualifiee;
        }

        public int Id { get; set; }
        public int IdPhase { get; set; }
        /// <summary>Round code of the slot (Calendrier_CONSTANTES round codes).</summary>
        public byte Tour { get; set; }
        public short PositionEquipePhasePrecedente { get; set; }
        public short PositionAdversaire { get; set; }
        public byte GroupeEquipePhasePrecedente { get; set; }
        public int IdCompetitionPhasePrecedente { get; set; }
        public byte OrdrePhasePrecedente { get; set; }
        /// <summary>EnumTypeProvenanceEquipe value.</summary>
        public byte TypeProvenanceEquipes { get; set; }
        /// <summary>Game of the previous round whose winner fills the slot.</summary>
        public byte IndexMatchTourPrecedent { get; set; }
        public byte TourPrecedent { get; set; }
        /// <summary>Game (1-based) of the round, or group number for group draws.</summary>
        public short IndexMatch { get; set; }
        /// <summary>EnumTypePosition value.</summary>
        public byte TypePositionPhasePrecedente { get; set; }
        public int IdConference { get; set; }
        public byte IdGroupe { get; set; }
        /// <summary>Fixed team, or the qualification entry the slot was built from.</summary>
        public int IdEquipeQualifiee { get; set; }
    }
}
