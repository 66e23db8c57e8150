namespace LibMETIER.Competitions
{
    /// <summary>Mail types sent to the user's club about its young players.</summary>
    public static class MessageWelnono
    {
        /// <summary>A player has finished his training cursus (subject SUJET_MESSAGE_118, info: player id).</summary>
        public const int FIN_DE_CURSUS = 118;
        /// <summary>A player finished his cursus without a professional contract (info: his name).</summary>
        public const int FIN_CURSUS_PAS_CONTRAT_PRO = 146;
    }
}
