using System.Collections.Generic;
using System.Linq;

namespace LibMETIER.Joueurs
{
    /// <summary>
    /// A type of player (e.g. shooter, rebounder) defined by the attributes that must be among his best.
    /// </summary>
    public class ProfilJoueur
    {
        public int Id { get; set; }
        public string Nom { get; set; }
        /// <summary>Position the profile suits (1-5), 255 for any.</summary>
        public byte Poste { get; set; } = 255;
        /// <summary>Attribute types (JoueurAttributs.ATTRIBUT_*) that characterise the profile.</summary>
        public List<byte> AttributsPrincipaux { get; set; } = new List<byte>();

        /// <summary>
        /// True when every main attribute of the profile is among the player's best ones: the first
        /// (number of main attributes + <paramref name="marge"/>) of <paramref name="notes_triees"/>, sorted best first.
        /// </summary>
        public bool EstCeQueLeJoueurEstDeCeProfil(List<AttributePlayer> notes_triees, int marge)
        {
            if (AttributsPrincipaux.Count == 0 || notes_triees == null)
                return false;
            var meilleures = notes_triees.Take(AttributsPrincipaux.Count + marge).Select(u => u.Item1).ToList();
            return AttributsPrincipaux.All(a => meilleures.Contains(a));
        }
    }
}
