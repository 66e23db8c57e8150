namespace LibCONSTANTES.Humains
{
    /// <summary>Sex codes of a person (0 man, 1 woman).</summary>
    public static class Homme
    {
        public const byte CONSTANTE_SEXE_HOMME = 0;
        public const byte CONSTANTE_SEXE_FEMME = 1;
    }
}
