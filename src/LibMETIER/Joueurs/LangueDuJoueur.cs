using LibMETIER.Geographie;

namespace LibMETIER.Joueurs
{
    /// <summary>
    /// A language spoken by a player, with its learning level (0-100).
    /// </summary>
    public class LangueDuJoueur : LangueDeLHumain
    {
        public LangueDuJoueur(int id_joueur, int id_langue, int apprentissage)
            : base(id_joueur, id_langue, apprentissage)
        {
        }
    }
}
