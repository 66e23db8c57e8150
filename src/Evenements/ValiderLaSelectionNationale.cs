/*
 * Sends the selection-validation message only when the event concerns the national team held in
 * Partie_Memoire.
 */
namespace LibSVC.Evenements
{
	using System.Runtime.CompilerServices;
	using LibMEMOIRE.Partie;
	using LibMETIER.Evenements;
	using LibSVC.Contrats;
	using LibSVC.Equipes;
	
	public class ValiderLaSelectionNationale : FonctionEvenement
	{
		public ValiderLaSelectionNationale()
		{
			this.Nom = "validerLaSelectionNationale";
		}

		public override RepEvenement Start(ReqEvenement req)
		{
			RepEvenement repEvenement = new RepEvenement();
			// Events for any other national team id return an empty response with no action.
			if (Partie_Memoire.EquipeNationaleId == req.Evenement.Arg_id)
			{
				EquipesNationales_SVC.EnvoyerUnMessagePourValiderLaSelection(req.Evenement.Arg_id, req.Evenement.Arg_id2);
			}
			return repEvenement;
		}
	}
}
