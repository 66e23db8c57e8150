using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LibMETIER.Competitions;

namespace LibDAO.Competitions
{
    /// <summary>Trophies (1st to 3rd place) won by the teams and their coaches in the seasons of a competition (table DYN_trophee).</summary>
    public class Trophée_DAO
    {
        private static Trophee Lire(SQLiteDataReader r)
        {
            return new Trophee(Convert.ToInt32(r["id_equipe"]), Convert.ToInt32(r["pays_id"]), Convert.ToInt32(r["id_competition"]), Convert.ToInt16(r["saison_debut"]),
                Convert.ToInt16(r["saison_fin"]), Convert.ToByte(r["position"]), Convert.ToInt32(r["id_coach"]));
        }

        private static List<Trophee> Trophees(string condition, object parametres)
        {
            return Requete.Lire("SELECT * FROM DYN_trophee WHERE " + condition + " ORDER BY saison_debut DESC, position, id_competition", parametres, Lire);
        }

        public static void AjouterUnNouveauTrophe(int id_equipe, int id_competition, byte position, int pays_id, short saison_debut, short saison_fin, int id_coach)
        {
            Requete.Modifier("INSERT INTO DYN_trophee (id_equipe, id_competition, position, pays_id, saison_debut, saison_fin, id_coach) " +
                "VALUES (@equipe, @competition, @position, @pays, @debut, @fin, @coach)",
                new { equipe = id_equipe, competition = id_competition, position, pays = pays_id, debut = saison_debut, fin = saison_fin, coach = id_coach });
        }

        /// <summary>The team with the most titles (first places) in the competition and their number, null when none was given.</summary>
        public static Tuple<int, int> RechercherLEquipeLaPlusTitreeDeLaCompetition(int id_competition)
        {
            return Requete.Premier("SELECT id_equipe, COUNT(*) AS titres FROM DYN_trophee WHERE id_competition=@competition AND position=1 GROUP BY id_equipe " +
                "ORDER BY titres DESC, MAX(saison_debut) DESC LIMIT 1", new { competition = id_competition },
                r => Tuple.Create(Convert.ToInt32(r["id_equipe"]), Convert.ToInt32(r["titres"])));
        }

        public static List<Trophee> RechercherLesTropheesDuCoachParAnnee(int id_coach, int saison_debut)
        {
            return Trophees("id_coach=@coach AND saison_debut=@debut", new { coach = id_coach, debut = saison_debut });
        }

        /// <summary>The team's trophies, latest season first.</summary>
        public static List<Trophee> RechercherTropheesParSaisonDesc(int id_equipe)
        {
            return Trophees("id_equipe=@equipe", new { equipe = id_equipe });
        }

        /// <summary>The team's trophies from season annee_min on, latest first.</summary>
        public static List<Trophee> RechercherTropheesParSaisonDesc(int id_equipe, int annee_min)
        {
            return Trophees("id_equipe=@equipe AND saison_debut>=@min", new { equipe = id_equipe, min = annee_min });
        }

        /// <summary>The trophy of that place in that season of the competition (null when not given).</summary>
        public Trophee RechercherTropheeFromChampionnatAndAnnee(int id_competition, int position, int saison_debut)
        {
            return Requete.Premier("SELECT * FROM DYN_trophee WHERE id_competition=@competition AND position=@position AND saison_debut=@debut",
                new { competition = id_competition, position, debut = saison_debut }, Lire);
        }

        public List<Trophee> RechercherTropheesParCoach(int id_coach)
        {
            return Trophees("id_coach=@coach", new { coach = id_coach });
        }

        /// <summary>The coach's trophies from season annee_debut on.</summary>
        public List<Trophee> RechercherTropheesParCoach(int id_coach, short annee_debut)
        {
            return Trophees("id_coach=@coach AND saison_debut>=@debut", new { coach = id_coach, debut = annee_debut });
        }
    }
}
