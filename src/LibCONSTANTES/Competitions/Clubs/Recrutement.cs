namespace LibCONSTANTES.Competitions.Clubs
{
    /// <summary>Recruitment mode of a club (DYN_equipe.type_recrutement) read at new game.</summary>
    public enum Recrutement : byte
    {
        /// <summary>Roster kept as in the database; players without a contract get one.</summary>
        manuel = 0,
        /// <summary>
        /// Club outside the played world: its player contracts are removed. Not a recruitment type of the played
        /// teams (0 European, 1 NBA, 2 youth: LibMETIER.Contrats.TypeRecrutement), whose contracts are kept.
        /// </summary>
        off = 3
    }
}
