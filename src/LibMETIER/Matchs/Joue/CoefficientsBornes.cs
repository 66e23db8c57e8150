using System;

namespace LibMETIER.Matchs.Joue
{
    /// <summary>
    /// Bounds the real-time engine puts on each side's success rates, from the ratio of the two sides' averages.
    /// </summary>
    public class CoefficientsBornes
    {
        public const double COEFFICIENT_MIN = 0.85;
        public const double COEFFICIENT_MAX = 1.15;

        private readonly MatchJoue _match;

        public double CoefficientHome { get; private set; } = 1;
        public double CoefficientAway { get; private set; } = 1;

        public CoefficientsBornes(MatchJoue match)
        {
            _match = match;
        }

        /// <summary>Each side's coefficient is its average over the other's, kept within 0.85-1.15 (1 when unknown).</summary>
        public void InitialiserLesCoefficients()
        {
            double home = _match.Equipes?[0]?.Moyennej ?? 0;
            double away = _match.Equipes?[1]?.Moyennej ?? 0;
            CoefficientHome = home > 0 && away > 0 ? Math.Max(COEFFICIENT_MIN, Math.Min(COEFFICIENT_MAX, home / away)) : 1;
            CoefficientAway = home > 0 && away > 0 ? Math.Max(COEFFICIENT_MIN, Math.Min(COEFFICIENT_MAX, away / home)) : 1;
        }
    }
}
