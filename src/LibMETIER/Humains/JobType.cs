namespace LibMETIER.Humains
{
    /// <summary>
    /// Job of a staff member (ContratPerson.Job).
    /// </summary>
    public enum JobType : byte
    {
        Null = 0,
        // The head coach: stored as job_type 0 (world rows, new career); the code names it in all four ways.
        Coach = 0,
        Principal = 0,
        Unknown = 0,
        AssistantCoach = 4,
        OffenseCoach = 5,
        DefenseCoach = 6,
        OffensiveSystemJob = 7,
        DefensiveSystemJob = 8,
        FitnessTrainer = 9,
        PreparateurPhysique = 10,
        Physio = 11,
        Physiotherapist = 12,
        Soigneur = 13,
        Medic = 14,
        MentalSkillTrainer = 15,
        MatchAnalysisTrainer = 16,
        HeadScout = 17,
        ScoutTop = 18,
        Recruteur = 19,
        CuratorTrainingCenter = 20
    }
}
