namespace LibCONSTANTES.Humains
{
    /// <summary>Person-type code of a coach in the affinities (Affinite.TypePersonneQuiAime / TypePersonneAimee).</summary>
    public static class Coach
    {
        public const byte CONSTANTE_TYPE_COACH = 2;
    }
}
