namespace LibCONSTANTES.Basket
{
    /// <summary>Basketball skill vocabulary.</summary>
    public static class Competences
    {
        /// <summary>Playing positions, numbered 1 (point guard) to 5 (center) as in the line-ups.</summary>
        public enum Postes : byte
        {
            MENEUR = 1,
            ARRIERE = 2,
            AILIER = 3,
            INTERIEUR = 4,
            PIVOT = 5
        }
    }
}
