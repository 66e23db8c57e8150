using System.Collections;
using System.Collections.Generic;
using LibMETIER.Joueurs;

namespace LibMEMOIRE.Joueurs
{
    /// <summary>Players in memory, with the id → list index map, and the players the user follows.</summary>
    public static class Joueurs_Memoire
    {
        /// <summary>Null until the career's players are loaded (new players then only go to the database).</summary>
        public static List<Joueur> ListeJoueurs;

        /// <summary>Player id → index in ListeJoueurs.</summary>
        public static Hashtable CorrespondanceIdJoueurs = new Hashtable();

        /// <summary>Ids of the players on the user's shortlist.</summary>
        public static List<int> listeJoueurSuivis = new List<int>();

        /// <summary>Appends the player and maps his id to his index; a player already mapped keeps his slot, which is replaced.</summary>
        public static void AjouterJoueurEnMemoire(Joueur joueur)
        {
            if (ListeJoueurs == null) ListeJoueurs = new List<Joueur>();
            lock (ListeJoueurs)
            {
                int id = joueur.EtatCivil.IdJoueur;
                if (CorrespondanceIdJoueurs.ContainsKey(id))
                {
                    int index = (int)CorrespondanceIdJoueurs[id];
                    if (index < ListeJoueurs.Count && (ListeJoueurs[index] == null || ListeJoueurs[index].EtatCivil.IdJoueur == id))
                    {
                        ListeJoueurs[index] = joueur;
                        return;
                    }
                    CorrespondanceIdJoueurs.Remove(id);
                }
                ListeJoueurs.Add(joueur);
                CorrespondanceIdJoueurs.Add(id, ListeJoueurs.Count - 1);
            }
        }
    }
}
