namespace LibMETIER.Options
{
    /// <summary>What this version of the game lets the user play: every competition and the national teams.</summary>
    public class AutorisationsVersionsDuJeu
    {
        /// <summary>Every competition can be played by the user in this version.</summary>
        public bool EstCeQueCetteCompetitionEstJouable(int idCompetition) => idCompetition >= 0;

        /// <summary>National teams can be coached in this version.</summary>
        public bool IsSelectionNationaleJouables => true;
    }
}
