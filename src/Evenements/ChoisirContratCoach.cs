/*
 * Event function that passes only the event's Arg_id to GestionContrats.Choisir_contrat_coach and
 * returns a new, unfilled RepEvenement; no other event argument is read.
 */
namespace LibSVC.Evenements
{
	using System.Runtime.CompilerServices;
	using LibMEMOIRE.Partie;
	using LibMETIER.Contrats;
	using LibMETIER.Evenements;
	using LibSVC.Contrats;
	
	public class ChoisirContratCoach : FonctionEvenement
	{
		public ChoisirContratCoach()
		{
			this.Nom = "choisir_contrat_coach";
		}

        public override RepEvenement Start(ReqEvenement req)
        {
			var repEvenement = new RepEvenement();
			GestionContrats.Choisir_contrat_coach(req.Evenement.Arg_id);
			return repEvenement;
		}
	}
}
