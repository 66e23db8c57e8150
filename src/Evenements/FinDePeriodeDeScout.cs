/*
 * Event function that ends a scouting period by passing the event's Arg_id and Arg_id2 to
 * Scouting_SVC.FinDePeriodeDeScoutSurUnpays, returning an empty response.
 */
namespace LibSVC.Evenements
{
	using LibMEMOIRE.Partie;
	using LibMETIER.Competitions;
	using LibMETIER.Competitions.Nationales;
	using LibMETIER.Evenements;
	using LibSVC.Competitions;
	using LibSVC.Design;
	using LibSVC.Evenements;
	using LibSVC.Messageries;
	using LibSVC.Scouting;
	using System.Runtime.CompilerServices;

	public class FinDePeriodeDeScout : FonctionEvenement
    {
        // Methods
        public FinDePeriodeDeScout()
        {
            this.Nom = "fin_periode_scout";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement repEvenement = new RepEvenement();
            // Argument order matters: Arg_id goes first and Arg_id2 second.
            Scouting_SVC.FinDePeriodeDeScoutSurUnpays(req.Evenement.Arg_id, req.Evenement.Arg_id2);
            return repEvenement;
        }
    }
}
