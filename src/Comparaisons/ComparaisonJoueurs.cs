/*
 * Comparison delegates that sort players by average (either direction), by name (either direction)
 * or by potential. Most read values from the player's EtatCivil cast to JoueurEtatCivil, while one
 * variant works on bare player ids and fetches each average through Joueurs_SVC.
 */
using LibMETIER.Joueurs;
using LibSVC.Joueurs;
using System;

namespace LibSVC.Comparaisons
{
    public class ComparaisonJoueurs
    {
        public static Comparison<Joueur> TrierJoueursParMoyenneDesc = delegate (Joueur p1, Joueur p2)
        {
            return -1 * ((JoueurEtatCivil)p1.EtatCivil).Moyenne.CompareTo(((JoueurEtatCivil)p2.EtatCivil).Moyenne);
        };

        /// <summary>
        /// Works on ids instead of Joueur objects and queries both averages through Joueurs_SVC on
        /// each call, so a list of ids can be sorted highest average first without loading players
        /// up front.
        /// </summary>
        public static Comparison<int> TrierJoueursIntParMoyenneDesc = delegate (int id_joueur1, int id_joueur2)
        {
            return -1 * Joueurs_SVC.RechercherJoueurMoyenne(id_joueur1).CompareTo(Joueurs_SVC.RechercherJoueurMoyenne(id_joueur2));
        };

        public static Comparison<Joueur> TrierJoueursParMoyenneAsc = delegate (Joueur p1, Joueur p2)
        {
            return ((JoueurEtatCivil)p1.EtatCivil).Moyenne.CompareTo(((JoueurEtatCivil)p2.EtatCivil).Moyenne);
        };

        public static Comparison<Joueur> TrierJoueursParNomAsc = delegate (Joueur p1, Joueur p2)
        {
            return ((JoueurEtatCivil)p1.EtatCivil).Joueur_nom.CompareTo(((JoueurEtatCivil)p2.EtatCivil).Joueur_nom);
        };

        public static Comparison<Joueur> TrierJoueursParNomDesc = delegate (Joueur p1, Joueur p2)
        {
            return -1 * ((JoueurEtatCivil)p1.EtatCivil).Joueur_nom.CompareTo(((JoueurEtatCivil)p2.EtatCivil).Joueur_nom);
        };

        public static Comparison<Joueur> TrierJoueursParPotentiel = delegate (Joueur p1, Joueur p2)
        {
            // Negation makes this order descending: the highest PotentielDouble comes first,
            // unlike the Asc variants above.
            return -1 * p1.Attributs.PotentielDouble.CompareTo(p2.Attributs.PotentielDouble);
        };
    }
}
