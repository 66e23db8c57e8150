/*
 * Event function that ignores every argument of the request, calls
 * Evenements_SVC.AjouterLesClassementsNonJouables and returns a new RepEvenement that nothing
 * fills.
 */
namespace LibSVC.Evenements
{
	using System.Runtime.CompilerServices;
	using LibMEMOIRE.Partie;
	using LibMETIER.Evenements;
	
	public class AjouterLesClassementsNonJouables : FonctionEvenement
	{
		public AjouterLesClassementsNonJouables()
		{
			this.Nom = "ajouterLesClassementsNonJouables";
		}

		public override RepEvenement Start(ReqEvenement req)
		{
			RepEvenement repEvenement = new RepEvenement();
			Evenements_SVC.AjouterLesClassementsNonJouables();
			return repEvenement;
		}
	}
}
