using LibCONSTANTES.Tactiques;

namespace LibMETIER.Calendrier
{
    /// <summary>
    /// A player's own offensive instruction within his team's tactics.
    /// </summary>
    public class IndividualOffensiveTacticsPlayer
    {
        public int IdJoueur { get; set; }
        public int IdEquipe { get; set; }
        /// <summary>Which shots the player is allowed to take; 0 while none is chosen, the match then goes by his shooting.</summary>
        public Tactiques_CONSTANTES.PlayerShotTactic ShotAuthorization { get; set; }

        public IndividualOffensiveTacticsPlayer(int idJoueur, int idEquipe)
        {
            IdJoueur = idJoueur;
            IdEquipe = idEquipe;
        }
    }
}
