using System.Collections.Generic;
using System.Linq;
using LibMETIER.Tutoriels;

namespace LibDAO.Tutoriels
{
    /// <summary>
    /// Tutorial steps (table STA_tutoriel; annee is the game year they were last set for) and the championships a
    /// tutorial is limited to (STA_tutoriel_championnat).
    /// </summary>
    public class Tutoriels_DAO
    {
        /// <summary>Every tutorial step with its championships, by page and order.</summary>
        public static List<Tutoriel> RechercherTousLesTutoriels()
        {
            return BaseCourante.Executer(connexion =>
            {
                List<Tutoriel> tutoriels = Requete.Lire("SELECT * FROM STA_tutoriel ORDER BY id_page, ordre, id", null, r => new Tutoriel(r), connexion);
                ILookup<int, TutorielChampionnat> championnats = Requete.Lire("SELECT * FROM STA_tutoriel_championnat", null, r => new TutorielChampionnat(r), connexion)
                    .ToLookup(c => c.IdTutoriel);
                foreach (Tutoriel tutoriel in tutoriels)
                    tutoriel.ListeChampionnats = championnats[tutoriel.Id].ToList();
                return tutoriels;
            });
        }

        /// <summary>Marks every tutorial as done, so none is shown any more.</summary>
        public static void DesactiverTousLesTutoriels()
        {
            BaseCourante.Executer(connexion => Requete.Modifier("UPDATE STA_tutoriel SET est_realise=1", null, connexion));
        }

        public static void SetDateTousLesTutoriels(int annee)
        {
            BaseCourante.Executer(connexion => Requete.Modifier("UPDATE STA_tutoriel SET annee=@annee", new { annee }, connexion));
        }

        public static void ChangerLaRealisationDUnTutoriel(int id_tutoriel, bool realise)
        {
            BaseCourante.Executer(connexion => Requete.Modifier("UPDATE STA_tutoriel SET est_realise=@realise WHERE id=@id",
                new { realise = realise ? 1 : 0, id = id_tutoriel }, connexion));
        }
    }
}
