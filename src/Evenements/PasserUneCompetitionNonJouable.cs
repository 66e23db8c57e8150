/*
 * Marks the competition given by the event's Arg_id as non-playable by setting its simulation type
 * to 0 and saving it.
 */
namespace LibSVC.Evenements
{
    using System.Runtime.CompilerServices;
    using LibMETIER.Competitions;
    using LibMETIER.Evenements;
    using LibSVC.Competitions;

    public class PasserUneCompetitionNonJouable : FonctionEvenement
    {
        // Methods
        public PasserUneCompetitionNonJouable()
        {
            this.Nom = "competitionNonJouableAPartirDeLaSaisonProchaine";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement repEvenement = new RepEvenement();
            Competition competition = Competitions_SVC.RechercherCompetitionParId(req.Evenement.Arg_id);
            // Fixed at 0, unlike PasserUneCompetitionJouable, which takes the value from Arg_id2;
            // no team objectives are touched here.
            competition.TypeDeSimulation = 0;
            Competitions_SVC.MettreAJourLeTypeDeSimulationDUneCompetition(competition);
            return repEvenement;
        }
    }
}
