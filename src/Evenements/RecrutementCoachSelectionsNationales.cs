/*
 * Event function that calls BesoinJoueurEquipe_SVC.RechercherLesCoachsDesSelectionsNationales
 * without reading the request, returning an empty response.
 */
namespace LibSVC.Evenements
{
	using System.Runtime.CompilerServices;
	using LibMEMOIRE.Partie;
	using LibMETIER.Evenements;
	using LibSVC.Contrats;
	
	public class RecrutementCoachSelectionsNationales : FonctionEvenement
    {
		// Methods
		public RecrutementCoachSelectionsNationales()
		{
			this.Nom = "recrutementCoachSelectionsNationales";
		}

		public override RepEvenement Start(ReqEvenement req)
		{
			RepEvenement repEvenement = new RepEvenement();
			BesoinJoueurEquipe_SVC.RechercherLesCoachsDesSelectionsNationales();
			return repEvenement;
		}
	}
}
