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
        public Tactiques_CONSTANTES.OffensePace DureePossession { get; set; } = Tactiques_CONSTANTES.OffensePace.Average;
        public Tactiques_CONSTANTES.DistanceShots DistanceShots { get; set; } = Tactiques_CONSTANTES.DistanceShots.Average;
        public Tactiques_CONSTANTES.OffensiveRebounds OffensiveRebounds { get; set; } = Tactiques_CONSTANTES.OffensiveRebounds.Average;
        public Tactiques_CONSTANTES.OnBallPressureTactic OnBallPressure { get; set; } = Tactiques_CONSTANTES.OnBallPressureTactic.Average;
        public Tactiques_CONSTANTES.OffBallPressureTactic OffBallPressure { get; set; } = Tactiques_CONSTANTES.OffBallPressureTactic.Average;
        public Dictionary<int, IndividualOffensiveTacticsPlayer> IndividualTactics { get; set; }

        /// <summary>New tactics of a team: the standard formation, every other choice at Average (the neutral default), no individual tactic yet.</summary>
        public TacticsTeam(int idEquipe)
        {
            IdEquipe = idEquipe;
            IndividualTactics = new Dictionary<int, IndividualOffensiveTacticsPlayer>();
        }
    }
}
