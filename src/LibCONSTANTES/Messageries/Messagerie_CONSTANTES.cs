namespace LibCONSTANTES.Messageries
{
    /// <summary>Mail vocabulary.</summary>
    public static class Messagerie_CONSTANTES
    {
        /// <summary>Mail type ids (DYN_messagerie type) named after their number.</summary>
        public enum emails_vocabulaire
        {
            // Records set by a player of the user's team: 146 in the club's history, 147 in a competition.
            Messagerie_146 = 146,
            Messagerie_147 = 147
        }
    }
}
