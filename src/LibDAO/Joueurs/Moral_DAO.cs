/*
 * Reads and writes players' morale factors and the form and fatigue of players or whole teams.
 * Rows become factor objects through the private reader, which drops rows whose type is not
 * recognised. The persisting method updates a factor's row by id and inserts a new row when
 * nothing was updated, storing the new id on the object. The deletion and form/fatigue methods
 * each issue their statements directly, and the multi-delete runs all its deletes inside one
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibMETIER.Equipes;
using LibMETIER.Joueurs.Morals;

namespace LibDAO.Joueurs
{
    /// <summary>
    /// Players' morale factors (table DYN_facteur_moral: id, id_joueur, type_facteur, signe_facteur, valeur_facteur,
    /// valeur_par_iteration, iteration, nombre_iteration_max, duree_en_jours, jours_par_iteration, date_debut, date_fin,
    /// date_derniere_iteration, date_dernier_mail, id_joueur_associe, id_coach_associe, id_equipe_associee,
    /// id_competition_associee, complement_facteur) and the forme/fatigue columns of DYN_joueur.
    /// </summary>
    public static class Moral_DAO
    {
        private static FacteurMoral Lire(SQLiteDataReader r)
        {
            // The type is read first because Creer chooses the factor object from it. A null means
            // an unknown type: the row is then dropped here and filtered out by the caller,
            // instead of the other columns being read.
            FacteurMoral f = FacteurMoral.Creer(Convert.ToByte(r["type_facteur"]));
            if (f == null)
                return null;
            f.Id = Convert.ToInt32(r["id"]);
            f.IdJoueur = Convert.ToInt32(r["id_joueur"]);
            f.SigneFacteur = Convert.ToByte(r["signe_facteur"]);
            f.ValeurParIteration = Convert.ToInt32(r["valeur_par_iteration"]);
            // Convert.ToByte throws an OverflowException for stored values outside 0–255. This
            // applies to the type, sign, iteration and maximum iteration columns.
            f.NombreIterationMax = Convert.ToByte(r["nombre_iteration_max"]);
            f.Iteration = Convert.ToByte(r["iteration"]);
            f.ValeurFacteur = Convert.ToInt32(r["valeur_facteur"]);
            f.DureeEnJours = Convert.ToInt32(r["duree_en_jours"]);
            f.NombreDeJoursPourEnleverUneIteration = Convert.ToInt32(r["jours_par_iteration"]);
            f.DateDebut = Requete.Date(r["date_debut"]);
            f.DateFin = Requete.Date(r["date_fin"]);
            f.DateDerniereIteration = Requete.Date(r["date_derniere_iteration"]);
            f.DateDernierMail = Requete.Date(r["date_dernier_mail"]);
            f.IdJoueurAssocie = Convert.ToInt32(r["id_joueur_associe"]);
            f.IdCoachAssocie = Convert.ToInt32(r["id_coach_associe"]);
            f.IdEquipeAssociee = Convert.ToInt32(r["id_equipe_associee"]);
            f.IdCompetitionAssociee = Convert.ToInt32(r["id_competition_associee"]);
            f.ComplementFacteur = Convert.ToInt32(r["complement_facteur"]);
            return f;
        }

        /// <summary>Every stored factor of a known type.</summary>
        public static List<FacteurMoral> RechercherTousLesFacteurs()
        {
            // Ordering by id_joueur keeps each player's factors together, in creation order. The
            // Where removes the nulls that Lire returns for rows of unknown type.
            return Requete.Lire("SELECT * FROM DYN_facteur_moral ORDER BY id_joueur, id", null, Lire).Where(u => u != null).ToList();
        }

        /// <summary>Inserts the factor (giving it its id) or updates the stored one.</summary>
        public static void PersisterFacteurMoral(FacteurMoral f)
        {
            // The UPDATE and the INSERT share one parameter set. The last mail date is the only
            // date converted here: DateTime.MinValue (no mail sent yet) is stored as 0, and any
            // other value goes through DateVersEntier.
            var parametres = new { id = f.Id, id_joueur = f.IdJoueur, type = f.TypeFacteur, signe = f.SigneFacteur, valeur = f.ValeurFacteur,
                valeur_iteration = f.ValeurParIteration, iteration = f.Iteration, iteration_max = f.NombreIterationMax, duree = f.DureeEnJours,
                jours_iteration = f.NombreDeJoursPourEnleverUneIteration, debut = f.DateDebut, fin = f.DateFin, derniere_iteration = f.DateDerniereIteration,
                dernier_mail = f.DateDernierMail == DateTime.MinValue ? 0 : Requete.DateVersEntier(f.DateDernierMail), joueur_associe = f.IdJoueurAssocie,
                coach_associe = f.IdCoachAssocie, equipe_associee = f.IdEquipeAssociee, competition_associee = f.IdCompetitionAssociee, complement = f.ComplementFacteur };
            // An UPDATE is tried only for an id above 0. The code falls through to the INSERT when
            // Modifier returns 0 or less, so a factor whose row no longer exists is stored again
            // under a new id.
            if (f.Id > 0 && Requete.Modifier("UPDATE DYN_facteur_moral SET id_joueur=@id_joueur, type_facteur=@type, signe_facteur=@signe, valeur_facteur=@valeur, " +
                "valeur_par_iteration=@valeur_iteration, iteration=@iteration, nombre_iteration_max=@iteration_max, duree_en_jours=@duree, " +
                "jours_par_iteration=@jours_iteration, date_debut=@debut, date_fin=@fin, date_derniere_iteration=@derniere_iteration, " +
                "date_dernier_mail=@dernier_mail, id_joueur_associe=@joueur_associe, id_coach_associe=@coach_associe, id_equipe_associee=@equipe_associee, " +
                "id_competition_associee=@competition_associee, complement_facteur=@complement WHERE id=@id", parametres) > 0)
                return;
            // The id column is left out so the database assigns it. The returned id is stored on
            // the factor, which makes later calls take the UPDATE path.
            f.Id = Requete.Inserer("INSERT INTO DYN_facteur_moral (id_joueur, type_facteur, signe_facteur, valeur_facteur, valeur_par_iteration, iteration, " +
                "nombre_iteration_max, duree_en_jours, jours_par_iteration, date_debut, date_fin, date_derniere_iteration, date_dernier_mail, id_joueur_associe, " +
                "id_coach_associe, id_equipe_associee, id_competition_associee, complement_facteur) VALUES (@id_joueur, @type, @signe, @valeur, @valeur_iteration, " +
                "@iteration, @iteration_max, @duree, @jours_iteration, @debut, @fin, @derniere_iteration, @dernier_mail, @joueur_associe, @coach_associe, " +
                "@equipe_associee, @competition_associee, @complement)", parametres);
        }

        /// <summary>
        /// Deletes by id only. A factor that was never persisted (id 0) matches no row.
        /// </summary>
        public static void SupprimerFacteurMoral(FacteurMoral facteur)
        {
            Requete.Modifier("DELETE FROM DYN_facteur_moral WHERE id=@id", new { id = facteur.Id });
        }

        public static void SupprimerFacteursMoral(List<FacteurMoral> facteurs)
        {
            // Every delete is given the connection supplied by EnTransaction, so the whole list is
            // removed within a single transaction rather than one statement at a time.
            Requete.EnTransaction(cnx =>
            {
                foreach (FacteurMoral facteur in facteurs)
                    Requete.Modifier("DELETE FROM DYN_facteur_moral WHERE id=@id", new { id = facteur.Id }, cnx);
            });
        }

        /// <summary>
        /// Writes both columns in one statement, matching the row on joueur_id.
        /// </summary>
        public static void ModifierFormeEtFatigueJoueur(int id_joueur, float fatigue, float forme)
        {
            Requete.Modifier("UPDATE DYN_joueur SET fatigue=@fatigue, forme=@forme WHERE joueur_id=@id", new { fatigue, forme, id = id_joueur });
        }

        /// <summary>Sets the same form for every player of the team.</summary>
        public static void ModifierFormeEquipe(Equipe equipe, float forme)
        {
            // Matches on team_id, so every player row of the team gets the same value.
            Requete.Modifier("UPDATE DYN_joueur SET forme=@forme WHERE team_id=@id_equipe", new { forme, id_equipe = equipe.IdEquipe });
        }

        /// <summary>Sets the same fatigue for every player of the team.</summary>
        public static void ModifierFatigueEquipe(Equipe equipe, float fatigue)
        {
            Requete.Modifier("UPDATE DYN_joueur SET fatigue=@fatigue WHERE team_id=@id_equipe", new { fatigue, id_equipe = equipe.IdEquipe });
        }
    }
}
