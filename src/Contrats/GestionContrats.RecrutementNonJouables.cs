/*
 * Fills the rosters of clubs that are not played and renews expiring contracts, all inside
 * database transactions that are committed even when an error is logged. Recruitment takes one
 * shared list of free players per pass, ranked by Moyenne. It walks competitions by falling
 * reputation, so stronger leagues pick first, and each signing removes the player from that list
 * so no later club can take him. A lookup method picks the N-th best eligible player, and a
 * signing method builds the contract by recruitment type. Renewal groups clubs by championship and
 * sends expiring contracts to a playable or non-playable handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LibBDD;
using LibDAO.Joueurs;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.NBA;
using LibMETIER.Competitions.Regles;
using LibMETIER.Contrats;
using LibMETIER.Contrats.ContratsNBA;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibSVC.Competitions;
using LibSVC.Classements;
using LibSVC.Competitions.Clubs;
using LibSVC.Equipes;
using LibSVC.Joueurs;
using LibTRANSVERSE.Helper;

namespace LibSVC.Contrats
{
    public partial class GestionContrats
    {
        /// <summary>
        /// Runs two passes. The first uses pro free agents and the type-0 team query, and the
        /// second repeats the work with the type-1 pool and query. Each pass groups clubs by
        /// championship and recruitment type, ranks the groups by competition reputation, and fills
        /// each club up to the target size of the average-level record. The elapsed time is written
        /// to the console.
        /// </summary>
        public static void FaireLeRecrutementDesEquipesNonJouables()
        {
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            // The transaction is committed in the finally block, so signings made before an
            // exception are kept and not rolled back.
            System.Data.SQLite.SQLiteTransaction myTrans = Connexion_Bdd.CommencerTransaction();

            try
            {

                List<Joueur> joueursLibres = Joueurs_DAO.RechercherTousLesJoueursProsLibres(0, Partie_Memoire.DateActuelle);

                List<EquipeClub> toutesLesEquipesPro = Equipes.EquipesClubs_SVC.RechercherToutesLesEquipesSelonTypeRecrutement(0, true, true, true, new List<byte>{ 1, 0 });
                // Clubs with ChampionnatId 0 are dropped. Grouping on both championship and
                // recruitment type means one competition can yield several groups, and each group
                // gets its own level lookup.
                var liste_championnats = toutesLesEquipesPro.Where(u => u.ChampionnatId != 0).GroupBy(u => new { u.ChampionnatId, u.TypeRecrutement }).Select(u => new { Competition = Competitions_SVC.RechercherCompetitionParId(u.Key.ChampionnatId), u.Key.TypeRecrutement, Liste = u.ToList() }).OrderByDescending(u => u.Competition.Reputation).ToList();

                for (int i = 0; i < liste_championnats.Count; i++)
                {
                    // Within a competition, clubs with higher Renomee recruit first and get first
                    // choice from the shared free-player list.
                    List<EquipeClub> equipes = liste_championnats[i].Liste.OrderByDescending(u => u.Renomee).ToList();

                    CompetitionNiveauMoyen niveau = null;

                    // Types 0 and 1 use the pro level, and type 2 uses the espoir level with the
                    // fixed argument 19. Any other type leaves niveau null, and that group is
                    // skipped entirely.
                    if (liste_championnats[i].TypeRecrutement == 1 || liste_championnats[i].TypeRecrutement == 0)
                    {
                        niveau = CompetitionNiveauMoyen_SVC.RechercherCompetitionProNiveauMoyen(liste_championnats[i].Competition.Reputation, liste_championnats[i].Competition.Sexe);
                    }
                    else if (liste_championnats[i].TypeRecrutement == 2)
                    {
                        niveau = CompetitionNiveauMoyen_SVC.RechercherCompetitionEspoirNiveauMoyen(liste_championnats[i].Competition.Reputation, liste_championnats[i].Competition.Sexe, 19);
                    }

                    if (niveau != null)
                    {
                        // This is the cap on years already played in competition 44 that a recruit
                        // may have: 100 for competition 44 itself, 1 for other first divisions,
                        // and 0 elsewhere. With 0, only players with no years in competition 44
                        // qualify.
                        int nb_annee_nba = 0;

                        if (liste_championnats[i].Competition.Id == 44)
                        {
                            nb_annee_nba = 100;
                        }
                        else if (liste_championnats[i].Competition.Division == 1)
                        {
                            nb_annee_nba = 1;
                        }

                        // Competition 44 fills its clubs in round-robin rounds with a fixed
                        // target. It receives the group list as built, not the Renomee-sorted
                        // copy. Every other competition fills one club completely before moving to
                        // the next.
                        if (liste_championnats[i].Competition.Id == 44)
                        {
                            FaireLeRecrutementDUnesEquipesNonJouablesNBA(liste_championnats[i].Liste, niveau, liste_championnats[i].Competition, joueursLibres, nb_annee_nba);
                        }
                        else
                        {
                            for (int ii = 0; ii < equipes.Count; ii++)
                            {
                                FaireLeRecrutementDUneEquipeNonJouable(equipes[ii], niveau, liste_championnats[i].Competition, joueursLibres, nb_annee_nba);
                            }
                        }
                    }
                }

                // Second pass with a new player pool. Players left over from the first pass are
                // not carried into it.
                joueursLibres = Joueurs_DAO.RechercherTousLesJoueursProsLibres(1, Partie_Memoire.DateActuelle);

                List<EquipeClub> toutesLesEquipesEspoir = Equipes.EquipesClubs_SVC.RechercherToutesLesEquipesSelonTypeRecrutement(1, true, false, true, new List<byte> { 1, 0 });
                liste_championnats = toutesLesEquipesEspoir.Where(u => u.ChampionnatId != 0).GroupBy(u => new { u.ChampionnatId, u.TypeRecrutement }).Select(u => new { Competition = Competitions_SVC.RechercherCompetitionParId(u.Key.ChampionnatId), u.Key.TypeRecrutement, Liste = u.ToList() }).OrderByDescending(u => u.Competition.Reputation).ToList();

                for (int i = 0; i < liste_championnats.Count; i++)
                {
                    List<EquipeClub> equipes = liste_championnats[i].Liste.OrderByDescending(u => u.Renomee).ToList();

                    CompetitionNiveauMoyen niveau = null;

                    if (liste_championnats[i].TypeRecrutement == 1 || liste_championnats[i].TypeRecrutement == 0)
                    {
                        niveau = CompetitionNiveauMoyen_SVC.RechercherCompetitionProNiveauMoyen(liste_championnats[i].Competition.Reputation, liste_championnats[i].Competition.Sexe);
                    }
                    else if (liste_championnats[i].TypeRecrutement == 2)
                    {
                        niveau = CompetitionNiveauMoyen_SVC.RechercherCompetitionEspoirNiveauMoyen(liste_championnats[i].Competition.Reputation, liste_championnats[i].Competition.Sexe, 19);
                    }

                    if (niveau != null)
                    {
                        for (int ii = 0; ii < equipes.Count; ii++)
                        {
                            // The cap of 100 years in competition 44 is used for every espoir-pass
                            // club, whatever its division.
                            FaireLeRecrutementDUneEquipeNonJouable(equipes[ii], niveau, liste_championnats[i].Competition, joueursLibres, 100);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            finally
            {
                Connexion_Bdd.CommiterTransaction(myTrans);
            }

            sw.Stop();

            Console.WriteLine("Recrutement non jouable : " + sw.Elapsed.TotalMilliseconds.ToString() + "ms");
        }

        /// <summary>
        /// Adds players until the club reaches niveau.NbJoueur or 20 attempts have been made. The
        /// attempt counter grows on every iteration, including successful ones, so at most 20
        /// players can be added per call. The local count is incremented on each signing and is not
        /// re-read from the club.
        /// </summary>
        private static void FaireLeRecrutementDUneEquipeNonJouable(EquipeClub equipeClub, CompetitionNiveauMoyen niveau, Competition competition, List<Joueur> _joueursLibres, int nb_annee_nba)
        {
            try
            {
                int erreur = 0;
                Random rd = Partie_Memoire.random;

                int nb_joueurs = equipeClub.ListeJoueurs.Count;
                int nb_joueurs_cible = niveau.NbJoueur;

                while (nb_joueurs < nb_joueurs_cible && erreur < 20)
                {
                    // Base rank offset is 0 to 4, so the pick is one of the five best eligible
                    // players.
                    int offset = rd.Next(0, 5);

                    int nat = -1;

                    // Once the club reaches its USA or foreigner cap, the search is limited to
                    // players holding the club's own country as either nationality.
                    if (equipeClub.NbUSA >= competition.Regles.UsaMax || equipeClub.NbEtrangers >= competition.Regles.EtrangerMax)
                    {
                        nat = equipeClub.PaysId;
                    }

                    if (nat == -1)
                    {
                        // Without a nationality filter, each attempt skips further down the
                        // ranking. For example, on attempt 2 with base 3 and a random factor of
                        // 27, the offset is 3 + 2×27 = 57, so the 58th best player is taken. With
                        // a filter, the offset stays between 0 and 4.
                        offset = offset + ((erreur * rd.Next(25, 30)));
                    }

                    Joueur joueur = RechercherJoueurPourLeRecrutementNonJouable(equipeClub.IdEquipe, equipeClub.Sexe, nat, offset, nb_annee_nba, _joueursLibres);

                    if (joueur != null)
                    {
                        nb_joueurs++;
                        // Removing the player from the shared list is what stops any later club,
                        // in this competition or the next, from signing him again.
                        _joueursLibres.Remove(joueur);
                        // The player is loaded again by id before signing rather than using the
                        // pooled instance.
                        FaireSignerUnJoueurDansUneEquipeNonJouable(Joueurs_SVC.RechercherJoueurParId(joueur.EtatCivil.IdJoueur), equipeClub);
                    }

                    erreur++;
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Fills every club to 14 players, one pick per club per round, so the best free players
        /// are spread across clubs instead of all going to the first one. There is no nationality
        /// filter and no offset growth.
        /// </summary>
        private static void FaireLeRecrutementDUnesEquipesNonJouablesNBA(List<EquipeClub> equipes, CompetitionNiveauMoyen niveau, Competition competition, List<Joueur> _joueursLibres, int nb_annee_nba)
        {
            try
            {
                Random rd = Partie_Memoire.random;

                bool fin = false;
                int nb_joueurs_cible = 14;

                while (!fin)
                {
                    // A round ends the loop unless some club is still under 14 after its attempt.
                    // The club count is re-read after signing, so this depends on the signing
                    // updating ListeJoueurs.
                    fin = true;
                    bool recrutement = false;
                    for (int i = 0; i < equipes.Count; i++)
                    {
                        if (equipes[i].ListeJoueurs.Count < nb_joueurs_cible)
                        {
                            int offset = rd.Next(0, 5);

                            int nat = -1;                           

                            Joueur joueur = RechercherJoueurPourLeRecrutementNonJouable(equipes[i].IdEquipe, equipes[i].Sexe, nat, offset, nb_annee_nba, _joueursLibres);

                            if (joueur != null)
                            {
                                recrutement = true;
                                _joueursLibres.Remove(joueur);
                                FaireSignerUnJoueurDansUneEquipeNonJouable(Joueurs_SVC.RechercherJoueurParId(joueur.EtatCivil.IdJoueur), equipes[i]);
                            }

                            if (equipes[i].ListeJoueurs.Count < nb_joueurs_cible)
                            {
                                fin = false;
                            }
                        }                        
                    }

                    // If a full round signs nobody, for example because the pool is empty, the
                    // loop stops even though clubs remain short. This prevents endless rounds.
                    if (!recrutement)
                    {
                        fin = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }   

        /// <summary>
        /// Returns the free player at position index in Moyenne order among those matching the
        /// nationality (-1 matches anyone) and the competition-44 years cap. It returns null when
        /// index is at or past the number of eligible players (for example index 12 with 10
        /// eligible) or when an exception is logged.
        /// </summary>
        private static Joueur RechercherJoueurPourLeRecrutementNonJouable(int id_equipe, byte sexe, int nat, int index, int nb_annees_nba, List<Joueur> _joueursLibres)
        {
            Joueur joueur = null;

            try
            {
                joueur = _joueursLibres
                .Where(u => (nat == -1 || u.EtatCivil.Nationalite == nat || u.EtatCivil.Nationalite_bis == nat)
                        && u.EtatCivil.RechercherLeCursusDuJoueurDansLaCompetition(44, true).AnneesEffectuees <= nb_annees_nba)
                .OrderByDescending(u => u.EtatCivil.Moyenne)
                .Skip(index)
                .FirstOrDefault();
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return joueur;
        }

        private static void FaireSignerUnJoueurDansUneEquipeNonJouable(Joueur joueur, EquipeClub equipeClub)
        {
            try
            {
                ContratJoueur contrat;

                // Type 1 uses the normal new-player contract, and type 0 and unknown types use the
                // simple contract. For type 2, nothing is created or accepted.
                switch (equipeClub.TypeRecrutement)
                {
                    case 1:
                        // The contract runs from the current game date to 1 July of the following
                        // year. The pay argument is the wanted salary divided by 12 and converted
                        // to int.
                        contrat = new Contrat_Normal_NouveauJoueur(joueur.EtatCivil.IdJoueur, equipeClub.IdEquipe, 0, Partie_Memoire.DateActuelle, new DateTime(Partie_Memoire.DateActuelle.Year + 1, 7, 1), Partie_Memoire.DateActuelle, Convert.ToInt32((Contrats_SVC.GetSalaryWantedPlayer(joueur, equipeClub)) / 12), 0, 0, 0, 0, 0, 0, 0, 1);
                        Contrats_SVC.AccepterContratJoueurLibreContrat(joueur, contrat);
                        break;
                    case 2:
                        break;
                    case 0:
                    default:
                        contrat = new ContratJoueurSimple(joueur.EtatCivil.IdJoueur, equipeClub.IdEquipe, 0, Partie_Memoire.DateActuelle, new DateTime(Partie_Memoire.DateActuelle.Year + 1, 7, 1), Convert.ToInt32((Contrats_SVC.GetSalaryWantedPlayer(joueur, equipeClub)) / 12), false, false, 0, 0, 0, 0, Partie_Memoire.DateActuelle, 0, 0, 0, 0, false, false, 0, 0);
                        Contrats_SVC.AccepterContratJoueurLibreContrat(joueur, contrat);
                        break;
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Renews contracts for all clubs returned by the type-100 team query, grouped by
        /// ChampionnatId. A championship is processed only when no recruitment period is current or
        /// the current period has Renouvellement equal to 0. Type-1 clubs go to the NBA handler and
        /// all others go to the non-NBA handler. Everything runs in one transaction that is always
        /// committed.
        /// </summary>
        public static void RenouvelerContrats()
        {
            System.Data.SQLite.SQLiteTransaction myTrans = Connexion_Bdd.CommencerTransaction();
            try
            {
                List<ContratJoueur> listeContrats = null;

                List<EquipeClub> toutesLesEquipesPro = Equipes.EquipesClubs_SVC.RechercherToutesLesEquipesSelonTypeRecrutement(100, true, true, true, new List<byte> { 1, 0 });
                List<IGrouping<int, EquipeClub>> liste_championnats = toutesLesEquipesPro.GroupBy(u => u.ChampionnatId).ToList();
               
                for (int i = 0; i < liste_championnats.Count; i++)
                {
                    int competitionId = liste_championnats[i].Key;

                    bool isCompetitionJouable = Competitions_SVC.EstCeQueLeChampionnatEstJouable(competitionId);
                    PeriodeRecrutement periode = null;
                    CompetitionClub competition = null;
                    CompetitionNiveauMoyenPro niveauCompetition = null;

                    // Clubs with ChampionnatId 0 or less get no competition, level or period.
                    // Their period stays null, so they are still processed, with null competition
                    // and levels.
                    if (competitionId > 0)
                    {
                        competition = CompetitionsClubs_SVC.RechercherCompetitionParId(competitionId);
                        niveauCompetition = CompetitionNiveauMoyen_SVC.RechercherCompetitionProNiveauMoyen(competition.Reputation, competition.Sexe);
                        periode = competition.Regles.RechercherPeriodeEnCours(Partie_Memoire.DateActuelle);
                    }

                    if (periode == null || periode.Renouvellement == 0)
                    {
                        List<EquipeClub> equipes = liste_championnats[i].ToList();
                        CompetitionNiveauMoyen niveauEquipe = null;

                        for (int ii = 0; ii < equipes.Count; ii++)
                        {
                            // The club-specific level needs the competition, so clubs without a
                            // championship get null.
                            niveauEquipe = competition != null ? CompetitionNiveauMoyen_SVC.RechercherCompetitionProNiveauMoyenDeLEquipePourRecrutement(equipes[ii], competition, niveauCompetition) : null;

                            listeContrats = Contrats_SVC.RechercherContratsEquipe(equipes[ii].IdEquipe);

                            switch (equipes[ii].TypeRecrutement)
                            {
                                case 1:
                                    RenouvelerEquipeNBA(equipes[ii], listeContrats, niveauEquipe, niveauCompetition, competition, isCompetitionJouable);
                                    break;
                                case 0:
                                default:
                                    RenouvelerEquipeNonNBA(equipes[ii], listeContrats, niveauEquipe, niveauCompetition, competition, isCompetitionJouable);
                                    break;
                            }
                            
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            finally
            {
                Connexion_Bdd.CommiterTransaction(myTrans);                
            }
        }

        public static void RenouvelerEquipeNonNBA(EquipeClub equipeClub, List<ContratJoueur> listeContrats, CompetitionNiveauMoyen niveauEquipe, CompetitionNiveauMoyenPro niveauCompetition, Competition competition, bool isCompetitionJouable)
        {
            try
            {                
                // Only contracts ending in the year after the competition's latest year are
                // renewed. For example, if the lookup returns year N, contracts with Fin_annee N+1
                // qualify.
                int fin_annee_contrat = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(equipeClub.ChampionnatId) + 1;

                for (int i = 0; i < listeContrats.Count; i++)
                {                   
                    // Null entries and contracts ending in any other year are skipped. Contracts
                    // whose player can no longer be found are also skipped.
                    if (listeContrats[i] != null && listeContrats[i].Fin_annee == fin_annee_contrat)
                    {
                        Joueur joueur = Joueurs_SVC.RechercherJoueurParId(listeContrats[i].Id_joueur);

                        if (joueur != null)
                        {
                            // Clubs in a playable championship get the renewal path that also uses
                            // the competition, and all others get the non-playable path.
                            if (isCompetitionJouable)
                            {
                                envoyerContratRenouvellementJouable(listeContrats[i], equipeClub, competition, joueur, niveauCompetition);
                            }
                            else
                            {
                                envoyerContratRenouvellementNonJouable(listeContrats[i], equipeClub, joueur, niveauCompetition);
                            }
                        }                       
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
    }
}
