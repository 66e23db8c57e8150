using System.Collections.Generic;
using LibCONSTANTES.Tactiques;

namespace LibMETIER.Calendrier
{
    /// <summary>
    /// A team's collective tactics and, by player id, each player's individual offensive tactic.
    /// </summary>
    public class TacticsTeam
    {
        public int IdEquipe { get; set; }
        public Tactiques_CONSTANTES.OffenseFormation TypeFormation { get; set; }
        public Tactiques_CONSTANTES.OffensePace DureePossession { get; set; }
        public Tactiques_CONSTANTES.DistanceShots DistanceShots { get; set; }
        public Tactiques_CONSTANTES.OffensiveRebounds OffensiveRebounds { get; set; }
        public Tactiques_CONSTANTES.OnBallPressureTactic OnBallPressure { get; set; }
        public Tactiques_CONSTANTES.OffBallPressureTactic OffBallPressure { get; set; }
        public Dictionary<int, IndividualOffensiveTacticsPlayer> IndividualTactics { get; set; }

        /// <summary>New tactics of a team: every choice at its first value, no individual tactic yet.</summary>
        public TacticsTeam(int idEquipe)
        {
            IdEquipe = idEquipe;
            IndividualTactics = new Dictionary<int, IndividualOffensiveTacticsPlayer>();
        }
    }
}
