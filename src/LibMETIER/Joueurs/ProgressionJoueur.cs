using System;

namespace LibMETIER.Joueurs
{
    /// <summary>
    /// A value reached by one characteristic of a player on a date (TypeCaracteristique 255 = his average).
    /// </summary>
    public class ProgressionJoueur
    {
        public int Id { get; set; }
        public int IdJoueur { get; set; }
        public byte TypeCaracteristique { get; set; }
        public float Valeur { get; set; }
        public byte TypeValeur { get; set; }
        public byte TypeEvolution { get; set; }
        public DateTime Date { get; set; }

        public ProgressionJoueur(int id_joueur, byte type_caracteristique, float valeur, byte type_valeur, byte type_evolution, DateTime date)
        {
            IdJoueur = id_joueur;
            TypeCaracteristique = type_caracteristique;
            Valeur = valeur;
            TypeValeur = type_valeur;
            TypeEvolution = type_evolution;
            Date = date;
        }
    }
}
