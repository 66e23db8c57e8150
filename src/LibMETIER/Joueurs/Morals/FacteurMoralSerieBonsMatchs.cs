/*
 * Positive morale factor for a run of good games; the value 1 given to the base is overwritten by
 * CalculerValeur(joueur) once the base constructor has run.
 */
using System;

namespace LibMETIER.Joueurs.Morals
{
    /// <summary>
    /// The player strings good games together.
    /// </summary>
    public class FacteurMoralSerieBonsMatchs : FacteurMoral
    {
        public FacteurMoralSerieBonsMatchs(int id_joueur, DateTime date, byte iteration, Joueur joueur)
            : base(id_joueur, date, iteration, TYPE_SERIE_BONS_MATCHS, SIGNE_POSITIF, 1, 5, 21, 7)
        {
            ValeurFacteur = CalculerValeur(joueur);
        }
    }
}
