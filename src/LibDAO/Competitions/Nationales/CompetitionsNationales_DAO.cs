using System;
using System.Collections.Generic;

namespace LibDAO.Competitions.Nationales
{
    /// <summary>
    /// National-team competitions: host country of each season (DYN_lieu_competition: id_competition, annee, id_pays) and
    /// qualified teams (DYN_equipe_qualifiee: id_competition, id_equipe, annee, type_qualification).
    /// </summary>
    public static class CompetitionsNationales_DAO
    {
        /// <summary>Host country of the competition's season, 0 when none was chosen.</summary>
        public static int RechercherLeLieuDeLaCompetition(int id_competition, int annee)
        {
            return Requete.Entier("SELECT id_pays FROM DYN_lieu_competition WHERE id_competition=@idl AND annee=@annee", new { idl = id_competition, annee });
        }

        public static void InsererLieuCompetition(int id_pays, int id_competition, int annee)
        {
            Requete.Modifier("INSERT OR REPLACE INTO DYN_lieu_competition (id_competition, annee, id_pays) VALUES (@idl, @annee, @pays)", new { idl = id_competition, annee, pays = id_pays });
        }

        /// <summary>Records a team as qualified for the season (once).</summary>
        public static void AjouterEquipeQualifiee(int id_competition, int id_equipe, short annee, byte type_qualification)
        {
            Requete.Modifier("INSERT OR REPLACE INTO DYN_equipe_qualifiee (id_competition, id_equipe, annee, type_qualification) VALUES (@idl, @idt, @annee, @type)",
                new { idl = id_competition, idt = id_equipe, annee, type = type_qualification });
        }

        public static List<int> RechercherEquipesQualifiees(int id_competition, short annee)
        {
            return Requete.Lire("SELECT id_equipe FROM DYN_equipe_qualifiee WHERE id_competition=@idl AND annee=@annee ORDER BY id_equipe",
                new { idl = id_competition, annee }, r => Convert.ToInt32(r["id_equipe"]));
        }

        /// <summary>Removes the national-team gathering events ("reunion_equipe_nationale") of teams that do not exist.</summary>
        public static void CorrigerLesReunionsDEquipesManquantes()
        {
            Requete.Modifier("DELETE FROM DYN_evenement WHERE fonction='reunion_equipe_nationale' AND arg_id NOT IN (SELECT id_equipe FROM DYN_equipe_nationale)", null);
        }
    }
}
