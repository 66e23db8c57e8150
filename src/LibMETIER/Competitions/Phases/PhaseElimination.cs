/*
 * Extends the shared phase data with three byte settings used by knockout phases: qualified team
 * count, length of the final series and the last round played. Each of the three constructors
 * fills the base part first, then these fields. The properties only read and write the protected
 * fields, so subclasses can use either.
 */
using System;
using System.Data.SQLite;

namespace LibMETIER.Competitions.Phases
{
    /// <summary>
    /// Base of the knockout phases. Extra columns of STA_competition_phase: nombre_equipes_qualifiees,
    /// nombre_matchs_finale, tour_max (round code of the last round played, 0 = up to the final).
    /// </summary>
    public class PhaseElimination : PhaseCompetition
    {
        protected byte _nombreEquipesQualifiees;
        protected byte _nombreMatchsFinale;
        protected byte _tourMax;

        public PhaseElimination(SQLiteDataReader r) : base(r)
        {
            // Convert.ToByte throws if a column holds a value outside 0-255 or a database null, so
            // the whole row fails to load.
            _nombreEquipesQualifiees = Convert.ToByte(r["nombre_equipes_qualifiees"]);
            _nombreMatchsFinale = Convert.ToByte(r["nombre_matchs_finale"]);
            _tourMax = Convert.ToByte(r["tour_max"]);
        }

        public PhaseElimination(PhaseCompetition phase) : base(phase)
        {
            // A source that is not a knockout phase leaves all three fields at 0, which for
            // TourMax means play up to the final.
            if (phase is PhaseElimination elimination)
            {
                _nombreEquipesQualifiees = elimination._nombreEquipesQualifiees;
                _nombreMatchsFinale = elimination._nombreMatchsFinale;
                _tourMax = elimination._tourMax;
            }
        }

        public PhaseElimination(int id, int id_competition, byte ordre, byte provenance_equipes, byte ecart_matchs,
            int date_debut, byte type_date_debut, byte type_repartition, byte type, byte nombre_matchs,
            byte nombre_equipe_total, byte type_classement, byte nombre_equipes_qualifiees, byte nombre_matchs_finale,
            byte tour_max)
            : base(id, id_competition, ordre, provenance_equipes, ecart_matchs, date_debut, type_date_debut,
                type_repartition, type, nombre_matchs, nombre_equipe_total, type_classement)
        {
            _nombreEquipesQualifiees = nombre_equipes_qualifiees;
            _nombreMatchsFinale = nombre_matchs_finale;
            _tourMax = tour_max;
        }

        public byte NombreEquipesQualifiees { get => _nombreEquipesQualifiees; set => _nombreEquipesQualifiees = value; }
        /// <summary>Number of games of the final series.</summary>
        public byte NombreMatchsFinale { get => _nombreMatchsFinale; set => _nombreMatchsFinale = value; }
        /// <summary>Code of the last round played (Calendrier_CONSTANTES round codes), 0 = no limit.</summary>
        public byte TourMax { get => _tourMax; set => _tourMax = value; }
    }
}
