/*
 * Stores and reads players' interest in teams and the actions the user's team takes toward
 * players, all through Requete. Interest rows of DYN_interet_joueur become JoueurInteret objects
 * through Lire. PersisterInteretJoueur updates a row by its id and falls back to an insert, and
 * rows whose end date has passed are deleted. Each action is inserted with its week and year, and
 * the weekly hours total filters on those two columns. Actions read back are wrapped in
 * ManifestationInteretPassee, which keeps the effect stored at the time instead of working out a
 * new one.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibMETIER.Joueurs.ManifestationInterets;

namespace LibDAO.Joueurs
{
    /// <summary>
    /// Players' interest for the teams that approach them (table DYN_interet_joueur: id, id_joueur, id_equipe, valeur_interet,
    /// nombre_approches, date_fin, nombre_propositions, nombre_heures) and the user's actions to show interest
    /// (table DYN_manifestation_interet: id, id_joueur, id_equipe, date_action, semaine, annee, type_manifestation,
    /// cout_en_heures, cout_en_euros, effet, reponse_du_joueur, orientation_sujet_conversation, informations_complementaires).
    /// </summary>
    public static class Interets_Equipes_DAO
    {
        /// <summary>An action read back from the history: its effect is the one it had when it was made.</summary>
        private sealed class ManifestationInteretPassee : ManifestationInteret
        {
            /// <summary>
            /// Effect as read from the row. Both overrides restore _effet from it, so a past action
            /// never takes a new effect.
            /// </summary>
            private readonly short _effetEnregistre;

            /// <summary>
            /// Built from one DYN_manifestation_interet row. The columns read here are the ones
            /// PersisterManifestationInteret writes.
            /// </summary>
            public ManifestationInteretPassee(SQLiteDataReader r)
                : base(Convert.ToInt32(r["id_joueur"]), Convert.ToInt32(r["id_equipe"]), Requete.Date(r["date_action"]), Convert.ToByte(r["type_manifestation"]),
                      Convert.ToByte(r["cout_en_heures"]), Convert.ToInt32(r["cout_en_euros"]), Convert.ToByte(r["orientation_sujet_conversation"]),
                      Convert.ToByte(r["informations_complementaires"]))
            {
                _effetEnregistre = Convert.ToInt16(r["effet"]);
                // Set after the base constructor has run, so the stored effect replaces whatever
                // the base left in _effet.
                _effet = _effetEnregistre;
                _reponseDuJoueur = Convert.ToString(r["reponse_du_joueur"]);
            }

            /// <summary>
            /// Recalculating a past action gives back the recorded effect unchanged.
            /// </summary>
            public override void CalculerEffetManifestationInteret()
            {
                _effet = _effetEnregistre;
            }

            /// <summary>
            /// The team passed in is not used: simulating a past action also restores the recorded
            /// effect.
            /// </summary>
            public override void SimulerLEffetDeLaManifestation(EquipeClub equipe)
            {
                _effet = _effetEnregistre;
            }
        }

        /// <summary>
        /// Maps one DYN_interet_joueur row and keeps the row id, so a later PersisterInteretJoueur
        /// on this object updates the row instead of inserting a new one.
        /// </summary>
        private static JoueurInteret Lire(SQLiteDataReader r)
        {
            return new JoueurInteret(Convert.ToInt32(r["id_joueur"]), Convert.ToInt32(r["id_equipe"]), Convert.ToInt16(r["valeur_interet"]),
                Convert.ToByte(r["nombre_approches"]), Requete.Date(r["date_fin"]), Convert.ToByte(r["nombre_propositions"]),
                Convert.ToInt16(r["nombre_heures"]), Convert.ToInt32(r["id"]));
        }

        public static List<JoueurInteret> RechercherTousLesInteretsDUnJoueur(int id_joueur)
        {
            return Requete.Lire("SELECT * FROM DYN_interet_joueur WHERE id_joueur=@id_joueur", new { id_joueur }, Lire);
        }

        public static List<JoueurInteret> RechercherTousLesInterets()
        {
            return Requete.Lire("SELECT * FROM DYN_interet_joueur", null, Lire);
        }

        /// <summary>Interests of players for the given teams.</summary>
        public static List<JoueurInteret> RechercherTousLesInterets(List<EquipeClub> equipes)
        {
            // Only the team ids are passed as parameters, so an interest for a team outside the
            // list is left out.
            return Requete.Lire("SELECT * FROM DYN_interet_joueur WHERE id_equipe IN (@equipe)", new { equipe = equipes.Select(u => u.IdEquipe) }, Lire);
        }

        /// <summary>Every interest, grouped by player id.</summary>
        public static Dictionary<int, List<JoueurInteret>> RechercherTousLesInteretsParJoueur()
        {
            // Loads every interest once and groups them in memory. A player with no interest gets
            // no key, and indexing the dictionary with his id throws KeyNotFoundException.
            return RechercherTousLesInterets().GroupBy(u => u.IdJoueur).ToDictionary(u => u.Key, u => u.ToList());
        }

        /// <summary>Inserts the interest (giving it its id) or updates the stored one.</summary>
        public static void PersisterInteretJoueur(JoueurInteret i)
        {
            // One parameter object serves both statements. The insert does not use @id, because
            // the row id comes from the database.
            var parametres = new { id = i.Id, id_joueur = i.IdJoueur, id_equipe = i.IdEquipe, valeur = i.ValeurInteret, approches = i.NombreApprochesEquipe,
                date_fin = i.DateFin, propositions = i.NombrePropositionsContrat, heures = i.NombreHeuresPassees };
            // The update is tried only for an interest that already has an id, and it counts as
            // done only when a row was actually changed.
            if (i.Id > 0 && Requete.Modifier("UPDATE DYN_interet_joueur SET id_joueur=@id_joueur, id_equipe=@id_equipe, valeur_interet=@valeur, " +
                "nombre_approches=@approches, date_fin=@date_fin, nombre_propositions=@propositions, nombre_heures=@heures WHERE id=@id", parametres) > 0)
                return;
            // Reached for a new interest (id 0 or below) and for one whose row is gone. For
            // example, an object with id 12 whose row was deleted as expired is inserted again and
            // takes the new id.
            i.Id = Requete.Inserer("INSERT INTO DYN_interet_joueur (id_joueur, id_equipe, valeur_interet, nombre_approches, date_fin, nombre_propositions, nombre_heures) " +
                "VALUES (@id_joueur, @id_equipe, @valeur, @approches, @date_fin, @propositions, @heures)", parametres);
        }

        public static void SupprimerLesInteretsDontLaDateEstTerminee(DateTime date)
        {
            // The comparison is strict, so an interest whose end date equals the given date is
            // kept until a later call.
            Requete.Modifier("DELETE FROM DYN_interet_joueur WHERE date_fin<@date", new { date });
        }

        /// <summary>Stores an action of the user's team in the history, with its week for the weekly time budget.</summary>
        public static void PersisterManifestationInteret(ManifestationInteret m)
        {
            // No id is read back for the action. semaine and annee are stored so the weekly total
            // can sum by week without date arithmetic in SQL; an action costing 3 hours in week 10
            // adds 3 to that week's total.
            Requete.Modifier("INSERT INTO DYN_manifestation_interet (id_joueur, id_equipe, date_action, semaine, annee, type_manifestation, cout_en_heures, " +
                "cout_en_euros, effet, reponse_du_joueur, orientation_sujet_conversation, informations_complementaires) VALUES (@id_joueur, @id_equipe, @date, " +
                "@semaine, @annee, @type, @heures, @euros, @effet, @reponse, @orientation, @informations)",
                new { id_joueur = m.IdJoueur, id_equipe = m.IdEquipe, date = m.DateAction, semaine = LibTRANSVERSE.Helper.Date_Utils.GetWeekNumber(m.DateAction),
                annee = m.DateAction.Year, type = m.TypeManifestation, heures = m.CoutEnHeures, euros = m.CoutEnEuros, effet = m.Effet,
                reponse = m.ReponseDuJoueur, orientation = m.OrientationSujetConversation, informations = m.InformationsComplementaires });
        }

        public static List<ManifestationInteret> RechercherLesManifestationsDInteretEffectueesACeJoueur(int id_joueur, int id_equipe)
        {
            // Returns the oldest action first. Each row becomes a ManifestationInteretPassee, so
            // every action shows the effect stored when it was made.
            return Requete.Lire("SELECT * FROM DYN_manifestation_interet WHERE id_joueur=@id_joueur AND id_equipe=@id_equipe ORDER BY date_action",
                new { id_joueur, id_equipe }, r => (ManifestationInteret)new ManifestationInteretPassee(r));
        }

        /// <summary>Hours of the weekly time budget the user's actions took in the given week.</summary>
        public static int RechercherLeNombreDHEuresUtiliseesCetteSemaine(int semaine, int annee)
        {
            // Matches on the stored semaine and annee, so the week asked for must be counted the
            // way Date_Utils.GetWeekNumber counted it when the action was saved.
            return Requete.Entier("SELECT SUM(cout_en_heures) FROM DYN_manifestation_interet WHERE semaine=@semaine AND annee=@annee", new { semaine, annee });
        }
    }
}
