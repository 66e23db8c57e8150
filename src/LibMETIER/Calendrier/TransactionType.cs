namespace LibMETIER.Calendrier
{
    /// <summary>
    /// Bank lines written by the monthly pay: same column as <see cref="EnumBanqueType"/>.
    /// </summary>
    public enum TransactionType : byte
    {
        /// <summary>A player's salary: Complement is the player, labelled like a salary line.</summary>
        PayPlayers = EnumBanqueType.SalaireJoueur,
        /// <summary>The coach's salary: Complement is the coach.</summary>
        PayCoach = 18
    }
}
