/*
 * Holds five values set once in the constructor and treats two keys as equal when every field
 * matches. LINQ GroupBy or a dictionary can therefore gather the qualified teams that share a
 * target phase and an origin into one group. Equals and GetHashCode must stay in step: a field
 * added to one must also be added to the other, or equal keys could hash apart.
 */
using System.Collections.Generic;

namespace LibSVC.Competitions.Phases
{
    /// <summary>GroupBy key of qualified teams: target phase and origin competition, phase, conference and group (value equality).</summary>
    public class CleQualification<TPhase, TCompetition, TPhaseOrigine, TConference, TGroupe>
    {
        public CleQualification(TPhase idPhase, TCompetition idCompetitionOrigine, TPhaseOrigine phaseOrigine, TConference idConferenceOrigine, TGroupe groupeOrigine)
        {
            IdPhase = idPhase;
            IdCompetitionOrigine = idCompetitionOrigine;
            PhaseOrigine = phaseOrigine;
            IdConferenceOrigine = idConferenceOrigine;
            GroupeOrigine = groupeOrigine;
        }

        public TPhase IdPhase { get; }
        public TCompetition IdCompetitionOrigine { get; }
        public TPhaseOrigine PhaseOrigine { get; }
        public TConference IdConferenceOrigine { get; }
        public TGroupe GroupeOrigine { get; }

        /// <summary>
        /// A key is equal only to a key with exactly the same type arguments. Each field is
        /// compared with its type's default comparer, which also accepts null fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is CleQualification<TPhase, TCompetition, TPhaseOrigine, TConference, TGroupe> autre
                && EqualityComparer<TPhase>.Default.Equals(IdPhase, autre.IdPhase)
                && EqualityComparer<TCompetition>.Default.Equals(IdCompetitionOrigine, autre.IdCompetitionOrigine)
                && EqualityComparer<TPhaseOrigine>.Default.Equals(PhaseOrigine, autre.PhaseOrigine)
                && EqualityComparer<TConference>.Default.Equals(IdConferenceOrigine, autre.IdConferenceOrigine)
                && EqualityComparer<TGroupe>.Default.Equals(GroupeOrigine, autre.GroupeOrigine);
        }

        public override int GetHashCode()
        {
            // unchecked lets the repeated multiplications by 31 wrap on overflow instead of
            // throwing when the project is built with overflow checking. Large field hashes
            // overflow often.
            unchecked
            {
                int hash = EqualityComparer<TPhase>.Default.GetHashCode(IdPhase);
                hash = hash * 31 + EqualityComparer<TCompetition>.Default.GetHashCode(IdCompetitionOrigine);
                hash = hash * 31 + EqualityComparer<TPhaseOrigine>.Default.GetHashCode(PhaseOrigine);
                hash = hash * 31 + EqualityComparer<TConference>.Default.GetHashCode(IdConferenceOrigine);
                return hash * 31 + EqualityComparer<TGroupe>.Default.GetHashCode(GroupeOrigine);
            }
        }
    }
}
