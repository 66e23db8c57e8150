/*
 * Bundles four values fixed at construction into a key that compares by content. Rows with the
 * same target competition, phase order, conference and group then fall into one GroupBy group. The
 * properties have no setters, which keeps a key's hash stable while it is stored.
 */
using System.Collections.Generic;

namespace LibSVC.Competitions.Phases
{
    /// <summary>GroupBy key of promotion/relegation rows: target, phase order, conference and group (value equality).</summary>
    public class CleRelegation<TCompetition, TOrdre, TConference, TGroupe>
    {
        public CleRelegation(TCompetition idCompetitionFuture, TOrdre ordrePhase, TConference idConference, TGroupe groupe)
        {
            IdCompetitionFuture = idCompetitionFuture;
            OrdrePhase = ordrePhase;
            IdConference = idConference;
            Groupe = groupe;
        }

        public TCompetition IdCompetitionFuture { get; }
        public TOrdre OrdrePhase { get; }
        public TConference IdConference { get; }
        public TGroupe Groupe { get; }

        public override bool Equals(object obj)
        {
            // Null or a key with other type arguments is never equal; otherwise all four fields
            // must match under their default comparers.
            return obj is CleRelegation<TCompetition, TOrdre, TConference, TGroupe> autre
                && EqualityComparer<TCompetition>.Default.Equals(IdCompetitionFuture, autre.IdCompetitionFuture)
                && EqualityComparer<TOrdre>.Default.Equals(OrdrePhase, autre.OrdrePhase)
                && EqualityComparer<TConference>.Default.Equals(IdConference, autre.IdConference)
                && EqualityComparer<TGroupe>.Default.Equals(Groupe, autre.Groupe);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Each step multiplies by 31 and adds the next field's hash, so field order
                // matters. With int fields hashing to themselves, (1, 2, 0, 0) gives 31713 while
                // (2, 1, 0, 0) gives 60543.
                int hash = EqualityComparer<TCompetition>.Default.GetHashCode(IdCompetitionFuture);
                hash = hash * 31 + EqualityComparer<TOrdre>.Default.GetHashCode(OrdrePhase);
                hash = hash * 31 + EqualityComparer<TConference>.Default.GetHashCode(IdConference);
                return hash * 31 + EqualityComparer<TGroupe>.Default.GetHashCode(Groupe);
            }
        }
    }
}
