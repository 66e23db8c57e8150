/*
 * Renews the contracts of each team in the competition given by Arg_id, apart from the user's own,
 * inside one database transaction. Each team's contracts go to GestionContrats: the NBA renewal
 * when TypeRecrutement is 1 and the non-NBA one otherwise, with the competition's average pro
 * level passed twice, the competition itself, and whether the championship is playable. Exceptions
 * are logged through Monitoring, and the transaction is committed in finally in every case.
 */
namespace LibSVC.Evenements
{
	using LibBDD;
	using LibMEMOIRE.Partie;
	using LibMETIER.Competitions;
	using LibMETIER.Competitions.Clubs;
	using LibMETIER.Equipes;
	using LibMETIER.Equipes.Clubs;
	using LibMETIER.Evenements;
	using LibSVC.Competitions;
	using LibSVC.Competitions.Clubs;
	using LibSVC.Contrats;
	using LibSVC.Equipes;
	using LibTRANSVERSE.Helper;
	using System;
	using System.Data.SQLite;
	using System.Runtime.CompilerServices;

	public class ForcerLeRenouvellementDesJoueurs : FonctionEvenement
    {
		public ForcerLeRenouvellementDesJoueurs()
		{
			this.Nom = "forcerLeRenouvellementDesJoueurs";
		}

        public override RepEvenement Start(ReqEvenement req)
        {
			var repEvenement = new RepEvenement();
			// Opened before any lookup so all the renewals below run inside it.
			var transaction = Connexion_Bdd.CommencerTransaction();
			try
			{
				var compet = Competitions_SVC.RechercherCompetitionParId(req.Evenement.Arg_id);
				var random = Partie_Memoire.random;
				var niveauParRapportAuxCompetitionsProNiveauMoyen = CompetitionNiveauMoyen_SVC.RechercherCompetitionProNiveauMoyen(compet.Reputation, compet.Sexe);
				var peutEtreMiseAJourEquipe = Competitions_SVC.EstCeQueLeChampionnatEstJouable(req.Evenement.Arg_id);
				var equipes = EquipesClubs_SVC.RechercherEquipeParChampionnat(req.Evenement.Arg_id);
				// Drops the user's team, so only the other teams are renewed.
				equipes.RemoveAll(u => u.IdEquipe == Partie_Memoire.Equipe_id);
				for (int k = 0; k < equipes.Count; k++)
				{
					var selectionContratsEquipe = Contrats_SVC.RechercherContratsEquipe(equipes[k].IdEquipe);
					// Default is listed first but matches any TypeRecrutement other than 1.
					switch (equipes[k].TypeRecrutement)
					{
						default:
							GestionContrats.RenouvelerEquipeNonNBA(equipes[k], selectionContratsEquipe, niveauParRapportAuxCompetitionsProNiveauMoyen, niveauParRapportAuxCompetitionsProNiveauMoyen, compet, peutEtreMiseAJourEquipe);
							break;
						case 1:
							GestionContrats.RenouvelerEquipeNBA(equipes[k], selectionContratsEquipe, niveauParRapportAuxCompetitionsProNiveauMoyen, niveauParRapportAuxCompetitionsProNiveauMoyen, compet, peutEtreMiseAJourEquipe);
							break;
					}
				}
			}
			catch (Exception exception)
			{
				// The exception is logged and not rethrown, so the event still returns a response
				// and the work done before the failure is committed.
				Monitoring.Exception(exception, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("Start"), Partie_Memoire.DateActuelle);
			}
			finally
			{
				// Runs after success or failure alike; nothing here rolls back.
				Connexion_Bdd.CommiterTransaction(transaction);
			}
			return repEvenement;
		}
    }
}
