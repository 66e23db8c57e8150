/*
 * Event function that forwards the event's Arg_id and Arg_id2, in that order, to
 * GestionContrats.Choisir_contrat, then returns a new RepEvenement that nothing fills.
 */
namespace LibSVC.Evenements
{
	using System.Runtime.CompilerServices;
	using LibMEMOIRE.Partie;
	using LibMETIER.Contrats;
	using LibMETIER.Evenements;
	using LibSVC.Contrats;
	
	public class ChoisirContrat : FonctionEvenement
	{
		// Methods
		public ChoisirContrat()
		{
			this.Nom = "choisir_contrat";
		}

		public override RepEvenement Start(ReqEvenement req)
		{
			RepEvenement repEvenement = new RepEvenement();
			GestionContrats.Choisir_contrat(req.Evenement.Arg_id, req.Evenement.Arg_id2);
			return repEvenement;
		}
	}
}
