using System;

namespace LibMETIER.Joueurs
{
    /// <summary>
    /// One attribute of a player: Item1 = attribute type (JoueurAttributs.ATTRIBUT_*), Item2 = value (0-20).
    /// </summary>
    public class AttributePlayer : Tuple<byte, double>
    {
        public AttributePlayer(byte type, double valeur) : base(type, valeur)
        {
        }
    }
}
