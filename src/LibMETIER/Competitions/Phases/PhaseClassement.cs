/*
 * Ranking phase that adds no behaviour of its own to PhaseCompetition: its three constructors
 * forward to the base reader, copy and settings constructors. The settings constructor then fills
 * the group fields, which the base settings constructor leaves at their defaults apart from the
 * group count of 1.
 */
using System.Data.SQLite;

namespace LibMETIER.Competitions.Phases
{
    /// <summary>Base of the ranking phases (league tables, groups, conferences).</summary>
    public class PhaseClassement : PhaseCompetition
    {
        public PhaseClassement(SQLiteDataReader r) : base(r)
        {
        }

        public PhaseClassement(PhaseCompetition phase) : base(phase)
        {
        }

        public PhaseClassement(int id, int id_competition, byte ordre, byte provenance_equipes,
            byte ecart_matchs, int date_debut, byte type_date_debut, byte type_repartition, byte type,
            byte nombre_matchs, byte nombre_equipe_total, byte type_classement, byte nombre_equipe_par_groupe,
            byte nombre_groupes, byte numero_depart_groupes,
            byte nombre_equipes_qualifiees_par_groupe, byte type_nommage_groupes)
            : base(id, id_competition, ordre, provenance_equipes, ecart_matchs, date_debut, type_date_debut,
                type_repartition, type, nombre_matchs, nombre_equipe_total, type_classement)
        {
            _nombreEquipeParGroupe = nombre_equipe_par_groupe;
            // The body runs after the base constructor, so this replaces its default of 1 group.
            // Passing 0 leaves zero groups, which RechercherLesEquipesQualifieesALaFin still reads
            // as one group because of its Math.Max.
            _nombreGroupes = nombre_groupes;
            NumeroDepartGroupes = numero_depart_groupes;
            _nombreEquipesQualifieesParGroupe = nombre_equipes_qualifiees_par_groupe;
            TypeNommageGroupes = type_nommage_groupes;
        }
    }
}
