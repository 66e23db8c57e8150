/*
 * Loads the competition given by Arg_id, finds the phase given by Arg_id3 in its rules and, if one
 * is found, builds the next round's schedule from Arg_id2 and Arg_id4.
 */
namespace LibSVC.Evenements
{
	using LibMETIER.Competitions;
	using LibMETIER.Evenements;
	using LibSVC.Competitions;
	using System.Runtime.CompilerServices;

	public class FinTourPhase : FonctionEvenement
    {
        // Methods
        public FinTourPhase()
        {
            this.Nom = "fin_tour_phase";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement repEvenement = new RepEvenement();
            Competition competition = Competitions_SVC.RechercherCompetitionParId(req.Evenement.Arg_id);
            LibMETIER.Competitions.Phases.PhaseCompetition phaseCompetition = competition.Regles.RechercherPhaseDepuisId(req.Evenement.Arg_id3, true);
            // If the rules resolve no phase for that id, the event does nothing.
            if (phaseCompetition != null)
            {
                // Arg_id2 is cast to byte without a check, so it wraps past 255: 256 becomes 0 and
                // 300 becomes 44.
                phaseCompetition.CreerCalendrierTourSuivant(competition, (byte)req.Evenement.Arg_id2, req.Evenement.Arg_id4);
            }
            return repEvenement;
        }
    }
}
