using System;
using System.Collections.Generic;
using LibMETIER.Geographie;
using LibMETIER.Joueurs;

namespace LibDAO.Geographie
{
    /// <summary>
    /// Languages spoken by players (table DYN_langue_joueur: id, id_joueur, id_langue, apprentissage) and by coaches
    /// and staff (table DYN_langue_person: id, id_person, id_langue, apprentissage).
    /// </summary>
    public static class Langues_DAO
    {
        public static List<LangueDeLHumain> RechercherToutesLesLanguesParleesParLesJoueurs()
        {
            return Requete.Lire("SELECT id, id_joueur, id_langue, apprentissage FROM DYN_langue_joueur", null, r =>
                (LangueDeLHumain)new LangueDuJoueur(Convert.ToInt32(r["id_joueur"]), Convert.ToInt32(r["id_langue"]), Convert.ToInt32(r["apprentissage"]))
                {
                    Id = Convert.ToInt32(r["id"])
                });
        }

        /// <summary>Languages of every coach and staff member, by person id.</summary>
        internal static Dictionary<int, List<LangueDeLHumain>> RechercherToutesLesLanguesParleesParLesPersonnes()
        {
            var parPersonne = new Dictionary<int, List<LangueDeLHumain>>();
            foreach (LangueDeLHumain langue in Requete.Lire("SELECT id, id_person, id_langue, apprentissage FROM DYN_langue_person", null, r =>
                new LangueDuCoach(Convert.ToInt32(r["id_person"]), Convert.ToInt32(r["id_langue"]), Convert.ToInt32(r["apprentissage"])) { Id = Convert.ToInt32(r["id"]) }))
            {
                if (!parPersonne.TryGetValue(langue.IdHumain, out List<LangueDeLHumain> liste))
                    parPersonne[langue.IdHumain] = liste = new List<LangueDeLHumain>();
                liste.Add(langue);
            }
            return parPersonne;
        }

        /// <summary>Inserts the language in the table of its speaker's kind and gives it its new id.</summary>
        public static void AjouterLangue(LangueDeLHumain langue)
        {
            langue.Id = langue is LangueDuCoach
                ? Requete.Inserer("INSERT INTO DYN_langue_person (id_person, id_langue, apprentissage) VALUES (@id_humain, @id_langue, @apprentissage)", Parametres(langue))
                : Requete.Inserer("INSERT INTO DYN_langue_joueur (id_joueur, id_langue, apprentissage) VALUES (@id_humain, @id_langue, @apprentissage)", Parametres(langue));
        }

        /// <summary>Stores the learning level; a language not stored yet (id 0) is inserted.</summary>
        public static void PersisterLangue(LangueDeLHumain langue)
        {
            if (langue.Id == 0)
            {
                AjouterLangue(langue);
                return;
            }
            string table = langue is LangueDuCoach ? "DYN_langue_person" : "DYN_langue_joueur";
            Requete.Modifier("UPDATE " + table + " SET apprentissage=@apprentissage WHERE id=@id", new { apprentissage = langue.Apprentissage, id = langue.Id });
        }

        private static object Parametres(LangueDeLHumain langue)
        {
            return new { id_humain = langue.IdHumain, id_langue = langue.IdLangue, apprentissage = langue.Apprentissage };
        }
    }
}
