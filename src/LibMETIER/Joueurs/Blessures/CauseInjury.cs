namespace LibMETIER.Joueurs.Blessures
{
    /// <summary>
    /// What caused an injury suffered in individual training (ALL stands for every cause, as a filter).
    /// </summary>
    public enum CauseInjury : byte
    {
        TRAINING_INDIVIDUAL_ALL = 0,
        TRAINING_INDIVIDUAL_PLAYERCONTACT = 1,
        TRAINING_INDIVIDUAL_FALLIMPACT = 2,
        TRAINING_INDIVIDUAL_LIFTING = 3,
        TRAINING_INDIVIDUAL_RUNNING = 4,
        TRAINING_INDIVIDUAL_JUMPING = 5,
        TRAINING_INDIVIDUAL_TIREDNESS = 6,
        TRAINING_INDIVIDUAL_BALLHANDLING = 7,
        TRAINING_INDIVIDUAL_BADLUCK = 8
    }
}
