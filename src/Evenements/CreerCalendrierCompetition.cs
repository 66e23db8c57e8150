/*
 * Event function that builds a competition's schedule by passing the event's Arg_id to
 * Competitions_SVC.CreateScheduleCompetition, returning an empty response.
 */
namespace LibSVC.Evenements
{
	using System.Runtime.CompilerServices;
	using LibMETIER.Evenements;
	using LibSVC.Competitions;
	
	public class CreerCalendrierCompetition : FonctionEvenement
	{
		// Methods
		public CreerCalendrierCompetition()
		{
			this.Nom = "calendrier_competition";
		}

		public override RepEvenement Start(ReqEvenement req)
		{
			RepEvenement repEvenement = new RepEvenement();
			Competitions_SVC.CreateScheduleCompetition(req.Evenement.Arg_id);
			return repEvenement;
		}
	}
}
