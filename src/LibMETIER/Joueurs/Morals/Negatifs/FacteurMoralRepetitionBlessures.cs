using LibMETIER.Joueurs.Morals;
using System;

namespace LibMETIER.Joueurs.Morals.Negatifs
{
    /// <summary>
    /// The player keeps getting injured (2 points per consecutive injury).
    /// </summary>
    public class FacteurMoralRepetitionBlessures : FacteurMoral
    {
        public FacteurMoralRepetitionBlessures(int id_joueur, DateTime date, byte iteration, int nombre_de_blessures_consecutives)
            : base(id_joueur, date, iteration, TYPE_REPETITION_BLESSURES, SIGNE_NEGATIF, 2 * nombre_de_blessures_consecutives, 0, 90, 30)
        {
        }
    }
}
