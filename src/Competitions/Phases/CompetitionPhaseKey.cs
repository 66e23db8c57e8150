/*
 * Pairs a competition and a phase into a key compared by content. Rows of the same competition and
 * phase then land in one group or dictionary slot.
 */
using System.Collections.Generic;

namespace LibSVC.Competitions.Phases
{
    /// <summary>GroupBy key on a competition and one of its phases (value equality).</summary>
    public class CompetitionPhaseKey<TCompetition, TPhase>
    {
        public CompetitionPhaseKey(TCompetition idCompetition, TPhase idPhase)
        {
            IdCompetition = idCompetition;
            IdPhase = idPhase;
        }

        public TCompetition IdCompetition { get; }
        public TPhase IdPhase { get; }

        public override bool Equals(object obj)
        {
            return obj is CompetitionPhaseKey<TCompetition, TPhase> autre
                && EqualityComparer<TCompetition>.Default.Equals(IdCompetition, autre.IdCompetition)
                && EqualityComparer<TPhase>.Default.Equals(IdPhase, autre.IdPhase);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Weighting the first hash by 31 keeps swapped pairs apart: int ids 3 and 5 give
                // 3·31+5 = 98, while 5 and 3 give 158. unchecked lets large hashes wrap instead of
                // throwing.
                return EqualityComparer<TCompetition>.Default.GetHashCode(IdCompetition) * 31
                    + EqualityComparer<TPhase>.Default.GetHashCode(IdPhase);
            }
        }
    }
}
