using LibMETIER.Joueurs.Morals;
using System;

namespace LibMETIER.Joueurs.Morals.Positifs
{
    /// <summary>
    /// The player gets the playing time he wants.
    /// </summary>
    public class FacteurMoralPositifTempsJeu : FacteurMoral
    {
        public FacteurMoralPositifTempsJeu(int id_joueur, DateTime date, byte iteration, Joueur joueur)
            : base(id_joueur, date, iteration, TYPE_POSITIF_TEMPS_JEU, SIGNE_POSITIF, 2, 5, 45, 10)
        {
            ValeurFacteur = CalculerValeur(joueur);
        }
    }
}
