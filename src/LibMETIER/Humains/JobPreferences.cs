/*
 * Holds a liking from 1 to 20 for each of seven staff job families, all starting at the neutral
 * 10. Moyenner resets them so that only the family of the given JobType gets 20, with several
 * JobType values mapped to the same family.
 */
using System;

namespace LibMETIER.Humains
{
    /// <summary>
    /// How much a person likes each kind of staff job, from 1 (refuses) to 20 (loves).
    /// </summary>
    [Serializable]
    public class JobPreferences
    {
        /// <summary>
        /// Only three landmark values are named; a preference byte can hold any value between them.
        /// </summary>
        public enum JobPreferencesValeurs : byte
        {
            Refus = 1,
            Neutre = 10,
            Adore = 20
        }

        public byte PreferenceCoach { get; set; } = (byte)JobPreferencesValeurs.Neutre;
        public byte PreferenceAssistantCoach { get; set; } = (byte)JobPreferencesValeurs.Neutre;
        public byte PreferenceOffenseCoach { get; set; } = (byte)JobPreferencesValeurs.Neutre;
        public byte PreferenceDefenseCoach { get; set; } = (byte)JobPreferencesValeurs.Neutre;
        public byte PreferencePhysicalTrainer { get; set; } = (byte)JobPreferencesValeurs.Neutre;
        public byte PreferencePhysio { get; set; } = (byte)JobPreferencesValeurs.Neutre;
        public byte PreferenceScout { get; set; } = (byte)JobPreferencesValeurs.Neutre;

        /// <summary>Sets every preference to the neutral value, then the given job (if any) to the maximum.</summary>
        public void Moyenner(JobType job)
        {
            byte neutre = (byte)JobPreferencesValeurs.Neutre, adore = (byte)JobPreferencesValeurs.Adore;
            // JobType.Coach, Principal, Unknown and Null all equal 0, so passing any of them, even
            // Null, sets the head-coach preference to 20.
            PreferenceCoach = job == JobType.Coach || job == JobType.Principal ? adore : neutre;
            PreferenceAssistantCoach = job == JobType.AssistantCoach ? adore : neutre;
            PreferenceOffenseCoach = job == JobType.OffenseCoach || job == JobType.OffensiveSystemJob ? adore : neutre;
            PreferenceDefenseCoach = job == JobType.DefenseCoach || job == JobType.DefensiveSystemJob ? adore : neutre;
            PreferencePhysicalTrainer = job == JobType.FitnessTrainer || job == JobType.PreparateurPhysique || job == JobType.CuratorTrainingCenter ? adore : neutre;
            PreferencePhysio = job == JobType.Physio || job == JobType.Physiotherapist || job == JobType.Soigneur || job == JobType.Medic ? adore : neutre;
            // Jobs outside every family, such as MentalSkillTrainer (15) or MatchAnalysisTrainer
            // (16), leave all seven preferences at 10.
            PreferenceScout = job == JobType.HeadScout || job == JobType.ScoutTop || job == JobType.Recruteur ? adore : neutre;
        }
    }
}
