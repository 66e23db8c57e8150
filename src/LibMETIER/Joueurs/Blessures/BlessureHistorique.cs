using System;

namespace LibMETIER.Joueurs.Blessures
{
    /// <summary>
    /// One injury suffered by a player: when, how long and which kind.
    /// </summary>
    public class BlessureHistorique
    {
        public int Id { get; set; }
        public int IdJoueur { get; set; }
        public int IdBlessure { get; set; }
        public DateTime DateDebutBlessure { get; set; }
        /// <summary>Days out.</summary>
        public short DureeBlessure { get; set; }
        public DateTime DateFinBlessure => DateDebutBlessure.AddDays(DureeBlessure);
        /// <summary>The kind of injury, filled from the reference list.</summary>
        public Blessure BlessureObjet { get; set; }

        public BlessureHistorique(int id_joueur, DateTime date_debut, short duree, Blessure blessure)
        {
            IdJoueur = id_joueur;
            DateDebutBlessure = date_debut;
            DureeBlessure = duree;
            BlessureObjet = blessure;
            IdBlessure = blessure == null ? 0 : blessure.Id;
        }
    }
}
