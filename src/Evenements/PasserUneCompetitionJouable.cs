/*
 * Sets the simulation type of the competition given by Arg_id to the byte value of Arg_id2 and
 * saves it. For club competitions it then gathers the championship's teams, adds the playable
 * associated teams reachable from them, and hands the list to
 * Evenements_SVC.DefinirObjectifsNouvellesEquipesJouables.
 */
namespace LibSVC.Evenements
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using LibMETIER.Competitions;
    using LibMETIER.Competitions.Clubs;
    using LibMETIER.Equipes;
    using LibMETIER.Evenements;
    using LibSVC.Competitions;
    using LibSVC.Competitions.Clubs;
    using LibSVC.Design;
    using LibSVC.Equipes;
    using LibSVC.Messageries;

    public class PasserUneCompetitionJouable : FonctionEvenement
    {
        // Methods
        public PasserUneCompetitionJouable()
        {
            this.Nom = "competitionJouableAPartirDeLaSaisonProchaine";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement repEvenement = new RepEvenement();
            Competition competition = Competitions_SVC.RechercherCompetitionParId(req.Evenement.Arg_id);
            // Arg_id2 is narrowed to byte before being stored, and is saved by the next call.
            competition.TypeDeSimulation = (byte)req.Evenement.Arg_id2;
            Competitions_SVC.MettreAJourLeTypeDeSimulationDUneCompetition(competition);
            // Other competitions get only the simulation-type update.
            if (competition is CompetitionClub)
            {
                List<Equipe> equipes = EquipesClubs_SVC.RechercherEquipeParChampionnat(competition.Id).Cast<Equipe>().ToList<Equipe>();
                // Count is re-read each pass, so appended teams are visited too: if A lists B and
                // B lists C, B is added on A's turn and C on B's; the loop stops once nothing new
                // is added.
                for (int i = 0; i < equipes.Count; i++)
                {
                    // Only associated teams that are themselves playable and not already in the
                    // list are appended.
                    equipes.AddRange((from u in (from u in equipes[i].EquipesAssociees
                                                 where !equipes.Any(e => e.IdEquipe == u.IdEquipe)
                                                 select Equipes_SVC.RechercherEquipeParId(u.IdEquipe)).ToList<Equipe>()
                                      where Equipes_SVC.EstCeQuUneEquipeEstJouable(u)
                                      select u).ToList<Equipe>());
                }
                // Receives the championship's teams and every associated team added above.
                Evenements_SVC.DefinirObjectifsNouvellesEquipesJouables(equipes);
            }
            return repEvenement;
        }
    }
}
