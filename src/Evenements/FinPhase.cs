/*
 * Event function that ends a phase by passing the event's Arg_id and Arg_id2 to
 * Phases_SVC.TerminerUnePhase.
 */
namespace LibSVC.Evenements
{
	using System.Runtime.CompilerServices;
	using LibMETIER.Evenements;
	using LibSVC.Competitions.Phases;

	public class FinPhase : FonctionEvenement
    {
		public FinPhase()
		{
			this.Nom = "fin_phase";
		}

		public override RepEvenement Start(ReqEvenement req)
		{
			RepEvenement repEvenement = new RepEvenement();
			Phases_SVC.TerminerUnePhase(req.Evenement.Arg_id, req.Evenement.Arg_id2);
			return repEvenement;
		}
	}
}
