using System.Collections.Generic;

namespace LibDAO.Equipes
{
    /// <summary>Data shared by clubs (DYN_equipe) and national teams (DYN_equipe_nationale): colours and current streaks.</summary>
    public class Equipe_DAO
    {
        /// <summary>Home and away colours (ARGB) of the team, the first two of <paramref name="couleurs"/>.</summary>
        public static void ModifierLesCouleursEquipe(int id_equipe, List<int> couleurs)
        {
            if (couleurs == null || couleurs.Count < 2)
                return;
            var parametres = new { home = couleurs[0], away = couleurs[1], id = id_equipe };
            Requete.Modifier("UPDATE DYN_equipe SET couleur_home=@home, couleur_away=@away WHERE id_equipe=@id", parametres);
            Requete.Modifier("UPDATE DYN_equipe_nationale SET couleur_home=@home, couleur_away=@away WHERE id_equipe=@id", parametres);
        }

        /// <summary>
        /// Current streak of the team in the competition (DYN_statistique_complementaire_equipe.serie: wins above 0,
        /// losses below); type_competition and pays_id are no longer needed since competition ids are unique.
        /// </summary>
        public static int SerieEnCours(int id_championnat, int id_equipe, byte type_competition, int pays_id)
        {
            return Requete.Entier("SELECT serie FROM DYN_statistique_complementaire_equipe WHERE id_equipe=@equipe AND id_competition=@competition",
                new { equipe = id_equipe, competition = id_championnat });
        }
    }
}
