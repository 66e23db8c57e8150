/*
 * Event function that passes the event's Arg_id and Arg_id2 to
 * GestionContrats.DateButoireNegocierContratStaff and returns an empty RepEvenement.
 */
namespace LibSVC.Evenements
{
	using System.Runtime.CompilerServices;
	using LibMETIER.Evenements;
	using LibSVC.Contrats;
	
	public class LimiteEnvoiContratStaff : FonctionEvenement
	{
		// Methods
		public LimiteEnvoiContratStaff()
		{
			this.Nom = "limite_envoi_contrat_staff";
		}

		public override RepEvenement Start(ReqEvenement req)
		{
			RepEvenement repEvenement = new RepEvenement();
			GestionContrats.DateButoireNegocierContratStaff(req.Evenement.Arg_id, req.Evenement.Arg_id2);
			return repEvenement;
		}
	}
}
