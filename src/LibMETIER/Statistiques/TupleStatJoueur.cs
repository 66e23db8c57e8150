using System;

namespace LibMETIER.Statistiques
{
    /// <summary>
    /// A player id (Item1) with one total (Item2) in a leader board; it travels in serialized mail payloads.
    /// </summary>
    [Serializable]
    public class TupleStatJoueur
    {
        public int Item1 { get; set; }
        public int Item2 { get; set; }

        public TupleStatJoueur()
        {
        }

        public TupleStatJoueur(int idJoueur, int valeur)
        {
            Item1 = idJoueur;
            Item2 = valeur;
        }
    }
}
