namespace LibCONSTANTES.Humains
{
    /// <summary>Person-type code of a player in the affinities (Affinite.TypePersonneQuiAime / TypePersonneAimee).</summary>
    public static class Joueur
    {
        public const byte CONSTANTE_TYPE_JOUEUR = 1;
    }
}
