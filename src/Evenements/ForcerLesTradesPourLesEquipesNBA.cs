/*
 * Event function that calls GestionContrats.GenererAnalyseToutesLesEquipesTradeNBA, reading none
 * of the request, and returns an empty response.
 */
namespace LibSVC.Evenements
{
	using System.Runtime.CompilerServices;
	using LibMETIER.Evenements;
	using LibSVC.Contrats;
	
	public class ForcerLesTradesPourLesEquipesNBA : FonctionEvenement
	{
		// Methods
		public ForcerLesTradesPourLesEquipesNBA()
		{
			this.Nom = "forcerLesTradesPourLesEquipesNBA";
		}

		public override RepEvenement Start(ReqEvenement req)
		{
			RepEvenement repEvenement = new RepEvenement();
			GestionContrats.GenererAnalyseToutesLesEquipesTradeNBA();
			return repEvenement;
		}
	}
}
