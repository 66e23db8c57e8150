namespace LibCONSTANTES.Tactiques
{
    /// <summary>Team tactic choices (stored as bytes with the team tactics and line-ups).</summary>
    public static class Tactiques_CONSTANTES
    {
        /// <summary>Offensive set-up; the standard one is the FIBA 3-2 (CompositionEquipe.Tactique).</summary>
        public enum OffenseFormation : byte
        {
            Default = 0,
            FIBA_3_2 = Default,
            FourOut = 1
        }

        /// <summary>Length of possessions.</summary>
        public enum OffensePace : byte
        {
            Slow = 0,
            Average = 1,
            Fast = 2
        }

        /// <summary>Preferred shooting distance; Average is the neutral default.</summary>
        public enum DistanceShots : byte
        {
            Close = 0,
            Default = 1,
            Average = Default,
            Far = 2
        }

        /// <summary>How many players crash the offensive glass; Average is the neutral default.</summary>
        public enum OffensiveRebounds : byte
        {
            Backcourt = 0,
            Default = 1,
            Average = Default,
            All = 2
        }

        /// <summary>Shot freedom given to one player.</summary>
        public enum PlayerShotTactic : byte
        {
            GetTheBall = 1,
            SimpleShots = 2,
            TakeNoPainIn3Pts = 3
        }

        /// <summary>Pressure on the ball handler; Average is the neutral level (Moderate).</summary>
        public enum OnBallPressureTactic : byte
        {
            Gap = 0,
            Moderate = 1,
            Average = Moderate,
            Tight = 2,
            Smother = 3
        }

        /// <summary>Pressure on the players without the ball; Average is the neutral level (Moderate).</summary>
        public enum OffBallPressureTactic : byte
        {
            Gap = 0,
            Moderate = 1,
            Average = Moderate,
            Tight = 2,
            DenyBall = 3
        }

        /// <summary>Answer to screens on the ball handler.</summary>
        public enum OnBallScreenTactic : byte
        {
            Automatic = 0,
            GoOver = 1,
            GoUnder = 2,
            SwitchAll = 3,
            SwitchBigs = 4,
            SwitchGuards = 5
        }

        /// <summary>Answer to screens away from the ball.</summary>
        public enum OffBallScreenTactic : byte
        {
            Automatic = 0,
            SwitchAll = 1,
            SwitchBigs = 2,
            SwitchGuards = 3
        }

        /// <summary>How the screener's defender shows on pick-and-rolls.</summary>
        public enum HedgeTactic : byte
        {
            Automatic = 0,
            NoHedge = 1,
            SoftHedge = 2,
            HardHedge = 3
        }
    }
}
