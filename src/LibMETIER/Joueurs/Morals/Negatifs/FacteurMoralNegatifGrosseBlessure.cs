using LibMETIER.Joueurs.Morals;
using System;

namespace LibMETIER.Joueurs.Morals.Negatifs
{
    /// <summary>
    /// The player suffers a long injury (one point of morale per 20 days, at least 5).
    /// </summary>
    public class FacteurMoralNegatifGrosseBlessure : FacteurMoral
    {
        public FacteurMoralNegatifGrosseBlessure(int id_joueur, DateTime date, byte iteration, int duree)
            : base(id_joueur, date, iteration, TYPE_GROSSE_BLESSURE, SIGNE_NEGATIF, Math.Max(5, duree / 20), 0, duree, 30)
        {
        }
    }
}
