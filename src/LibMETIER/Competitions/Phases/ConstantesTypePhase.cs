/*
 * Byte-valued phase kinds numbered 0 to 25 without gaps, so a stored type_phase byte maps straight
 * to a member by casting. A byte outside that range still casts without error but matches no named
 * member, so any switch on this enum has to handle that case itself.
 */
namespace LibMETIER.Competitions.Phases
{
    /// <summary>
    /// Phase class to build for a row of STA_competition_phase (column type_phase); Phases_SVC.CreerObjetPhase
    /// switches on it.
    /// </summary>
    public enum ConstantesTypePhase : byte
    {
        /// <summary>
        /// The numbers are read from stored rows, so renumbering or reordering a member changes
        /// which phase class existing rows map to.
        /// </summary>
        PhaseSaisonReguliereClassique = 0,
        PhaseSaisonReguliereClassiqueEspoir = 1,
        PhasePoules = 2,
        PhasePoulesFIBAEuropeCup = 3,
        PhasePoulesFIBAEuropeCupTop32 = 4,
        PhasePlayoffs = 5,
        PhaseCoupeNationale = 6,
        Phase2N1France = 7,
        PhaseSaisonReguliereArgentine = 8,
        PhaseSaisonReguliereNBA = 9,
        PhaseSaisonReguliereNBA90s = 10,
        PhasePlayoffsNBA = 11,
        PhaseFinaleNBA = 12,
        PhaseSaisonReguliereNCAA = 13,
        PhasePlayoffsNCAA = 14,
        PhaseFinaleNCAA = 15,
        PhasePoulesNationales = 16,
        PhasePlayoffsInternational = 17,
        PhaseQualificationCompetitionContinentale = 18,
        PhasePoulesNationalesCoupeDuMonde = 19,
        PhasePoulesNationalesJeuxOlympiques = 20,
        PhaseQualificationEuropeWorldCupPreQualifiers = 21,
        PhaseQualificationWorldCupQualifiers = 22,
        PhasePreQualifiersEuroBasket = 23,
        PhasePreQualifiersAfroBasket = 24,
        PhasePreQualifiersAsiaCup = 25
    }
}
