/*
 * Passes the whole request, not just its ids, to
 * Objectifs_SVC.MettreLaFinDePossibiliteDeChangerLEvenement and returns an empty RepEvenement.
 */
namespace LibSVC.Evenements
{
	using System.Runtime.CompilerServices;
	using LibMETIER.Evenements;
	using LibSVC.Objectifs;

	public class FinDeModificationDesObjectifs : FonctionEvenement
	{
		public FinDeModificationDesObjectifs()
		{
			this.Nom = "finDeModificationDesObjectifs";
		}

        public override RepEvenement Start(ReqEvenement req)
        {
			var repEvenement = new RepEvenement();
			Objectifs_SVC.MettreLaFinDePossibiliteDeChangerLEvenement(req);
			return repEvenement;
		}
	}
}
