using System;
using LibMETIER.Persons;

namespace LibMETIER.Matchs.Joue.Coachs
{
    /// <summary>
    /// A side's coach during a match: the coach himself, his composure and his irritation (0-100).
    /// </summary>
    public class CoachMatch
    {
        public Person CoachObjet { get; }
        /// <summary>Composure 0-20 (10 = neutral): his experience, capped at 20; 10 for an unknown coach.</summary>
        public float SangFroid { get; }
        public float Enervement { get; set; }
        /// <summary>Irritation the coach never calms down below during the match.</summary>
        public float EnervementMin { get; set; }

        /// <param name="coefficientImportance">Stake of the match for the side, 0-100.</param>
        public CoachMatch(Person coach, float coefficientImportance)
        {
            CoachObjet = coach;
            SangFroid = coach == null || coach.IdPerson == 0 ? 10f : (float)Math.Max(0, Math.Min(20, coach.AttributExperience));
            // The bigger the stake, the more nervous the coach starts (0 to 20).
            Enervement = Math.Max(0, Math.Min(100, coefficientImportance)) / 5f;
            EnervementMin = 0;
        }
    }
}
