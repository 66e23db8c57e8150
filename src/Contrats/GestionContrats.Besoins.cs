/*
 * Refreshes the player needs of computer-run club teams and starts their recruitment searches,
 * with each phase in its own database transaction that is committed in a finally block even after
 * a caught exception. MAJBesoinEquipe first gathers team ids to analyse into a dictionary of ids
 * and flags and runs one needs analysis per team. It then loads the teams searching for players,
 * groups them by reference competition and league, and launches a search suited to each
 * recruitment type. The remaining public methods run standalone batches for youth teams and NBA
 * trades. Errors are logged through Monitoring and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibBDD;
using LibCONSTANTES.Basket;
using LibDAO.Contrats;
using LibDAO.Joueurs;
using LibMEMOIRE.Contrats;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Regles;
using LibMETIER.Equipes.Clubs;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Competitions.Regles;
using LibSVC.Equipes;
using LibSVC.Equipes.Clubs;
using LibTRANSVERSE.Helper;

namespace LibSVC.Contrats
{
    public partial class GestionContrats
    {
        /// <summary>
        /// Runs two phases in sequence: part 1 builds and analyses team needs, and part 2 searches
        /// for players. Because part 1 catches its own exceptions, part 2 still runs when part 1
        /// fails.
        /// </summary>
        public static void MAJBesoinEquipe() 
        {
            try
            {
                // Committed in the finally block, so whatever part 1 wrote before an exception is
                // still kept.
                var transac = Connexion_Bdd.CommencerTransaction();

                try
                {
                    // Maps team id to the flag passed to AnalyseBesoinEnJoueur; only
                    // GenererLesAnalysesPourLesGrosFreeAgents sets it to true, and every other
                    // source adds false.
                    var equipesQuiOntBesoinDUneAnalyse = new Dictionary<int, bool>();

                    List<int> demandesDAnalysesNonTraitees = BesoinJoueurEquipe_DAO.RechercherToutesLesEquipesEnBesoinDAnalyse();
                    // Add throws on a repeated key, so a duplicate id here would jump to the part
                    // 1 catch and skip the whole analysis phase.
                    for (var i = 0; i < demandesDAnalysesNonTraitees.Count; i++)
                        equipesQuiOntBesoinDUneAnalyse.Add(demandesDAnalysesNonTraitees[i], false);
  
                    // Adds teams only when they are not already keys, so pending requests keep
                    // their false flag.
                    GenererLesAnalysesPourLesPeriodesDebutantes(equipesQuiOntBesoinDUneAnalyse);

                    // DayOfWeek runs from Sunday=0 to Saturday=6, so the modulo is 0 on Sunday
                    // (0), Wednesday (3) and Saturday (6); June is excluded on every day.
                    if ((int)Partie_Memoire.DateActuelle.DayOfWeek % 3 == 0 && Partie_Memoire.DateActuelle.Month != 6)
                    {
                        // Can turn existing false flags into true, in addition to adding new ids.
                        GenererLesAnalysesPourLesGrosFreeAgents(equipesQuiOntBesoinDUneAnalyse);
                    }

                    // The player's own team is removed last, so none of the sources above can put
                    // it back; the guard skips the removal when Equipe_id is not positive.
                    if (Partie_Memoire.Equipe_id > 0 && equipesQuiOntBesoinDUneAnalyse.ContainsKey(Partie_Memoire.Equipe_id))
                        equipesQuiOntBesoinDUneAnalyse.Remove(Partie_Memoire.Equipe_id);

                    // Each id is resolved to its team object and grouped by ChampionnatId, so the
                    // competition lookup and period lookup below run once per league rather than
                    // once per team.
                    var listeEquipesGroupees = equipesQuiOntBesoinDUneAnalyse.Select(u => new
                    {
                        EquipeObjet = EquipesClubs_SVC.RechercherEquipeParId(u.Key),
                        u.Value
                    }).GroupBy(u => u.EquipeObjet.ChampionnatId).Select(u => new
                    {
                        u.Key,
                        Liste = u.ToList()
                    }).ToList();

                    for (var i = 0; i < listeEquipesGroupees.Count; i++)
                    {
                        PeriodeRecrutement periodeRecrutement = null;
                        var championnatJouable = false;
                        // A group whose key is zero or negative leaves championnatJouable false
                        // and is skipped by the next check.
                        if (listeEquipesGroupees[i].Key > 0)
                        {
                            var championnat = (Competition)Competitions_SVC.RechercherCompetitionParId(listeEquipesGroupees[i].Key);
                            periodeRecrutement = championnat.Regles.RechercherPeriodeEnCours(Partie_Memoire.DateActuelle);
                            championnatJouable = Competitions_SVC.EstCeQueLeChampionnatEstJouable(championnat);
                        }

                        if (!championnatJouable) continue;

                        // With no current recruitment period, a default period is built with both
                        // player limits at 10, tied to this league and ending today.
                        if (periodeRecrutement == null)
                        {
                            periodeRecrutement = new PeriodeRecrutement
                            {
                                LimiteNbJoueursEffectif = (byte)10,
                                LimitesNbJoueurs = (byte)10,
                                IdCompetition = listeEquipesGroupees[i].Key,
                                DateFin = Partie_Memoire.DateActuelle
                            };
                        }

                        for (var j = 0; j < listeEquipesGroupees[i].Liste.Count; j++)
                        {
                            // Each team is analysed with the league's period and its own flag from
                            // the dictionary.
                            BesoinJoueurEquipe_SVC.AnalyseBesoinEnJoueur(listeEquipesGroupees[i].Liste[j].EquipeObjet,
                                periodeRecrutement, listeEquipesGroupees[i].Liste[j].Value);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logged with a part1 marker so it can be told apart from part 2 failures in
                    // the log.
                    Monitoring.Exception(ex, "GestionContrats > part1 > " + MethodInfoHelper.GetCurrentMethod("MAJBesoinEquipe"));
                }
                finally
                {
                    Connexion_Bdd.CommiterTransaction(transac);
                }


                // A separate transaction, so part 2 commits independently of part 1.
                var contrat_transac = Connexion_Bdd.CommencerTransaction();
                try
                {
                    // RemoveAll drops every occurrence of the player's team id, not just the first
                    // one.
                    var equipesQuiOntBesoinJoueur = BesoinJoueurEquipe_DAO.RechercherToutesLesEquipesEnRechercheDeJoueurs();

                    if (Partie_Memoire.Equipe_id > 0)
                        equipesQuiOntBesoinJoueur.RemoveAll(u => u == Partie_Memoire.Equipe_id);
                    
                    // Groups are keyed by an anonymous pair of reference competition and league
                    // id, which compare by value. Sorting by descending reputation makes teams of
                    // higher-reputation competitions run their searches first; for example, a
                    // group at reputation 90 is processed before one at 40.
                    var listeEquipesEnBesoin = equipesQuiOntBesoinJoueur.Select(u => EquipesClubs_SVC.RechercherEquipeParId(u)).Select(u => new
                    {
                        TeamObject = u,
                        CompetitionReference = Budgets_SVC.GetCompetitionReferenceForTeam(u)
                    }).GroupBy(u => new
                    {
                        u.CompetitionReference,
                        ChampionnatId = u.TeamObject.ChampionnatId
                    })
                        .Select(u => new
                        {
                            CompetitionReferences = u.Key,
                            Liste = u.ToList()
                        }).OrderByDescending(u => u.CompetitionReferences.CompetitionReference.Reputation)
                        .ToList();

                    // Filled once, before any team's search starts in the loop below.
                    Contrats_Memoire.SetAllNeeds(BesoinJoueurEquipe_DAO.RechercherAllBesoinEquipeEnRecherche());

                    for (var i = 0; i < listeEquipesEnBesoin.Count; i++)
                    {
                        PeriodeRecrutement periodeRecrutement = null;
                        Competition competition = null;
                        CompetitionNiveauMoyen niveauCompetition = null;
                        if (listeEquipesEnBesoin[i].CompetitionReferences != null)
                        {
                            // The reference competition, and the average level derived from it,
                            // are shared by every team in the group.
                            competition = listeEquipesEnBesoin[i].CompetitionReferences.CompetitionReference;

                            niveauCompetition = CompetitionNiveauMoyen_SVC.RechercherCompetitionNiveauMoyen(competition);
                        }


                        // A league id of zero or less leaves the period null, and the searches
                        // below receive that null.
                        if (listeEquipesEnBesoin[i].CompetitionReferences.ChampionnatId > 0)
                        {
                            periodeRecrutement = ((Competition)CompetitionsClubs_SVC.RechercherChampionnatParId(listeEquipesEnBesoin[i].CompetitionReferences.ChampionnatId)).Regles.RechercherPeriodeEnCours(Partie_Memoire.DateActuelle);
                        }

                        for (var j = 0; j < listeEquipesEnBesoin[i].Liste.Count; j++)
                        {
                            // Only LNB and NBA recruitment types start a search; teams of any
                            // other type are passed over with no action.
                            switch (listeEquipesEnBesoin[i].Liste[j].TeamObject.TypeRecrutement)
                            {
                                case EquipeClub.c_RECRUTEMENT_LNB:
                                    {
                                        BesoinJoueurEquipe_SVC.RechercheJoueurParEquipePro(listeEquipesEnBesoin[i].Liste[j].TeamObject, periodeRecrutement, competition, niveauCompetition);
                                        break;
                                    }
                                case EquipeClub.c_RECRUTEMENT_NBA:
                                    {
                                        // The NBA search needs the pro subtype of the level; a
                                        // null level stays null through the cast.
                                        BesoinJoueurEquipe_SVC.RechercheJoueurParEquipeNBA(listeEquipesEnBesoin[i].Liste[j].TeamObject, periodeRecrutement, competition, (CompetitionNiveauMoyenPro)niveauCompetition);
                                        break;
                                    }
                            }
                        }
                    }

                    // Every team queued in memory gets an analysis request, and the list is then
                    // cleared so the next call starts empty.
                    foreach (var equipeId in Contrats_Memoire.ListeDesEquipesQuiOntBesoinDUneAnalyse)
                    {
                        BesoinJoueurEquipe_SVC.AjouterUneAnalyse(equipeId);
                    }

                    // fin des analyses
                    Contrats_Memoire.ListeDesEquipesQuiOntBesoinDUneAnalyse.Clear();
                }
                catch (Exception ex)
                {
                    // Logged with a part2 marker; the finally block still commits what part 2
                    // wrote.
                    Monitoring.Exception(ex, "GestionContrats > part2 > " + MethodInfoHelper.GetCurrentMethod("MAJBesoinEquipe"));
                }
                finally
                {
                    Connexion_Bdd.CommiterTransaction(contrat_transac);
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the two inner blocks, such as an error opening a
                // transaction, and adds the current game date.
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod("MAJBesoinEquipe"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Sends each team linked to youth teams to Send_Espoir with 0d, skipping the player's team
        /// and teams whose ChampionnatId is not positive.
        /// </summary>
        public static void EnvoyerA_Contrat_espoir(System.Data.SQLite.SQLiteConnection connev)
        {
            var transac = Connexion_Bdd.CommencerTransaction();
            try
            {
                // The three flags are passed through as given; their filtering is decided inside
                // EquipesClubs_SVC.
                var lEquipeJeune = EquipesClubs_SVC.RechercherToutesLesEquipesQuiOntDesEquipesJeunesAssociees(true, true, true);

                for (var i = 0; i < lEquipeJeune.Count; i++)
                {
                    if (lEquipeJeune[i].IdEquipe != Partie_Memoire.Equipe_id && lEquipeJeune[i].ChampionnatId > 0)
                        Send_Espoir(lEquipeJeune[i], 0d);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex,
                    "GestionContrats > " + MethodInfoHelper.GetCurrentMethod("EnvoyerA_Contrat_espoir"),
                    Partie_Memoire.DateActuelle);
            }
            finally
            {
                Connexion_Bdd.CommiterTransaction(transac);
            }
        }
        
        /// <summary>
        /// Runs the youth needs analysis for each team returned by the recruitment-type query,
        /// inside one transaction committed in the finally block.
        /// </summary>
        public static void GenererAnalyseToutesLesEquipesJeunes()
        {
            var transac = Connexion_Bdd.CommencerTransaction();
            try
            {
                // The byte 100 and the list holding 2 are query arguments used exactly as given;
                // their meaning is set inside EquipesClubs_SVC.
                var lEquipes = EquipesClubs_SVC.RechercherToutesLesEquipesSelonTypeRecrutement((byte)100, true, true, false, new List<byte> { (byte)2 }, false);
                for (var i = 0; i < lEquipes.Count; i++)
                {
                    BesoinJoueurEquipe_SVC.AnalyseBesoinEnJoueurJeunes(lEquipes[i]);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex,
                    "GestionContrats > " + MethodInfoHelper.GetCurrentMethod("GenererAnalyseToutesLesEquipesJeunes"),
                    Partie_Memoire.DateActuelle);
            }
            finally
            {
                Connexion_Bdd.CommiterTransaction(transac);
            }
        }

        /// <summary>
        /// Runs a trade-mode needs analysis for every team of competition 44 except the player's
        /// team, inside one transaction.
        /// </summary>
        public static void GenererAnalyseToutesLesEquipesTradeNBA()
        {
            var transac = Connexion_Bdd.CommencerTransaction();
            try
            {

                // The current period is looked up once and shared by all teams; it may be null
                // when no period is in progress.
                var periodeRecrutement = Competitions_SVC.RechercherCompetitionParId(44).Regles.RechercherPeriodeEnCours(Partie_Memoire.DateActuelle);

                var lEquipes = EquipesClubs_SVC.RechercherEquipeParChampionnat(44); // NBA

                for (var i = 0; i < lEquipes.Count; i++)
                {
                    if (lEquipes[i].IdEquipe != Partie_Memoire.Equipe_id)
                        BesoinJoueurEquipe_SVC.AnalyseBesoinEnJoueurNBA(periodeRecrutement, lEquipes[i], true);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex,
                    "GestionContrats > " + MethodInfoHelper.GetCurrentMethod("GenererAnalyseToutesLesEquipesTradeNBA"),
                    Partie_Memoire.DateActuelle);
            }
            finally
            {
                Connexion_Bdd.CommiterTransaction(transac);
            }
        }
        
        /// <summary>
        /// Adds the teams of playable leagues whose recruitment period starts today, with the flag
        /// false. Ids already present are left untouched, so no duplicate-key exception arises and
        /// existing flags are kept. On an exception the dictionary keeps whatever was added before
        /// the failure.
        /// </summary>
        private static void GenererLesAnalysesPourLesPeriodesDebutantes(Dictionary<int, bool> equipesQuiOntBesoinDUneAnalyse)
        {
            try
            {
                var periodesQuiCommenceAujourdhui = PeriodesRecrutement_SVC.RechercherLesPeriodesDeRecrutementQuiDebutentAujourdhui();

                for (var j = 0; j < periodesQuiCommenceAujourdhui.Count; j++)
                {
                    var championnat = Competitions_SVC.RechercherCompetitionParId(periodesQuiCommenceAujourdhui[j].IdCompetition);
                    
                    // Leagues that are not playable add no teams, even if their period starts
                    // today.
                    if (!Competitions_SVC.EstCeQueLeChampionnatEstJouable(championnat)) continue;

                    var equipes = EquipesClubs_SVC
                        .RechercherEquipeParChampionnat(championnat.Id);

                    for (var k = 0; k < equipes.Count; k++)
                    {
                        if (equipesQuiOntBesoinDUneAnalyse.ContainsKey(equipes[k].IdEquipe))
                            continue;
                        // NBA and LNB types break out of the switch and reach the Add below; every
                        // other type hits default and continue skips the Add.
                        switch (equipes[k].TypeRecrutement)
                        {
                            case EquipeClub.c_RECRUTEMENT_NBA:
                            case EquipeClub.c_RECRUTEMENT_LNB:
                                {
                                    break;
                                }
                            default:
                                {
                                    continue;
                                }
                        }

                        equipesQuiOntBesoinDUneAnalyse.Add(equipes[k].IdEquipe, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex,
                    "GestionContrats > " + MethodInfoHelper.GetCurrentMethod("GenererLesAnalysesPourLesPeriodesDebutantes"),
                    Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// For each competition that may sign free agents and has free players at its level, flags
        /// all of its NBA and LNB teams true. The flag is forced to true whether the team id is new
        /// or already present.
        /// </summary>
        private static void GenererLesAnalysesPourLesGrosFreeAgents(Dictionary<int, bool> listeEquipesQuiOntBesoinDUneAnalyse)
        {
            try
            {
                var lesCompetitions = CompetitionsClubs_SVC.RechercherToutesLesCompetitions(true);

                for (var i = 0; i < lesCompetitions.Count; i++)
                {
                    // A null period means no restriction, so the competition stays eligible; only
                    // a current period with a limit of zero or below excludes it.
                    PeriodeRecrutement periodeEnCours = ((CompetitionClub)lesCompetitions[i]).Regles.RechercherPeriodeEnCours(Partie_Memoire.DateActuelle);
                    
                    if (periodeEnCours != null && periodeEnCours.LimitesNbJoueurs <= 0)
                        continue; // il est interdit à la compétition visée de signer un free agent

                    CompetitionNiveauMoyen niveauCompetition = CompetitionNiveauMoyen_SVC.RechercherCompetitionNiveauMoyen(lesCompetitions[i]);

                    // Counts free players of the competition's sex between the level bounds
                    // Min_bon and Max_star; a count of zero skips the competition.
                    if (Joueurs_DAO.RechercherLeNombreDeJoueursLibres(((CompetitionClub)lesCompetitions[i]).Sexe, niveauCompetition.Min_bon, niveauCompetition.Max_star) <= 0)
                        continue; // il n'y a pas de joueurs libres pour ce championnat

                    var lesEquipesDuChampionnat = EquipesClubs_SVC.RechercherEquipeParChampionnat(((CompetitionClub)lesCompetitions[i]).Id);

                    for (var j = 0; j < lesEquipesDuChampionnat.Count; j++)
                    {
                        // Types other than NBA and LNB fall out of the switch, leaving the
                        // dictionary unchanged.
                        switch (lesEquipesDuChampionnat[j].TypeRecrutement)
                        {
                            case EquipeClub.c_RECRUTEMENT_NBA:
                            case EquipeClub.c_RECRUTEMENT_LNB:
                                {
                                    if (!listeEquipesQuiOntBesoinDUneAnalyse.ContainsKey(lesEquipesDuChampionnat[j].IdEquipe))
                                        listeEquipesQuiOntBesoinDUneAnalyse.Add(lesEquipesDuChampionnat[j].IdEquipe, true);
                                    else
                                        listeEquipesQuiOntBesoinDUneAnalyse[lesEquipesDuChampionnat[j].IdEquipe] = true;
                                    break;
                                }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex,
                    "GestionContrats > " + MethodInfoHelper.GetCurrentMethod("GenererLesAnalysesPourLesGrosFreeAgents"),
                    Partie_Memoire.DateActuelle);
            }
        }
    }
}
