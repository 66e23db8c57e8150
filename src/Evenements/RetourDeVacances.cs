/*
 * Event function that passes the event's Arg_id to
 * EquipesClubs_SVC.FaireRevenirUneEquipeDeVacances and returns an empty RepEvenement.
 */
namespace LibSVC.Evenements
{
	using System.Runtime.CompilerServices;
	using LibMEMOIRE.Partie;
	using LibMETIER.Evenements;
	using LibSVC.Equipes;
	using LibSVC.Evenements;
	using LibSVC.Messageries;
	
	public class RetourDeVacances : FonctionEvenement
	{
		// Methods
		public RetourDeVacances()
		{
			this.Nom = "retourDeVacances";
		}

		public override RepEvenement Start(ReqEvenement req)
		{
			RepEvenement repEvenement = new RepEvenement();
			EquipesClubs_SVC.FaireRevenirUneEquipeDeVacances(req.Evenement.Arg_id);
			return repEvenement;
		}
	}
}
