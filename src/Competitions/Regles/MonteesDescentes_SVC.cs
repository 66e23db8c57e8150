using System;
using System.Collections.Generic;
using System.Linq;

using LibBDD;


using LibMEMOIRE.Partie;

using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Phases;
using LibMETIER.Competitions.Regles;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Geographie;
using LibMETIER.Joueurs;
using LibMETIER.Objectifs;

using LibTRANSVERSE.Helper;

using LibSVC.Competitions.Clubs;
using LibDAO.Objectifs;
using LibSVC.Classements;
using LibSVC.Equipes;
using LibSVC.Equipes.Staffs;
using LibSVC.Joueurs;
using LibSVC.Objectifs;

namespace LibSVC.Competitions.Regles
{
    public class MonteesDescentes_SVC
    {
        private const String nomClasse = "MonteesDescentes_SVC";

        public static List<CompetitionRelegationPromotion> RechercherToutesLesEquipesRelegueesEtPromuesDeLaPhase(int id_competition, byte phase)
        {
            return MonteesDescentes_SVC.RechercherToutesLesEquipesRelegueesEtPromuesDeLaPhase(Competitions_SVC.RechercherCompetitionParId(id_competition), phase);
        }

        public static List<CompetitionRelegationPromotion> RechercherToutesLesEquipesRelegueesEtPromuesDeLaPhase(Competition competition, byte phase)
        {
            return competition.Regles.ListeRelegationsPromotions.Where(u => u.OrdrePhase == phase).ToList();
        }

        public static Competition RechercherLaCompetitionAssociee(Competition competition_actuelle, CompetitionRelegationPromotion objet_relegation_promotion)
        {
            Competition ccg_associee = null;

            // Je cherche d'abord la compétition par son id
            if(objet_relegation_promotion.IdCompetitionFuture > 0)
            {
                ccg_associee = Competitions_SVC.RechercherCompetitionParId(objet_relegation_promotion.IdCompetitionFuture);
            }
            // Si la compétition est un championnat
            else if (competition_actuelle is CompetitionClub)
            {
                // Je récupère la compétition
                CompetitionClub ccg = competition_actuelle as CompetitionClub;

                switch (objet_relegation_promotion.Type)
                {
                    // Descente
                    case 0:
                        // j'obtiens la division
                        int division_inferieure = ((Competition)ccg).Division;
                        // j'obtiens le championnat associé
                        ccg_associee = CompetitionsClubs_SVC.RechercherChampionnatDivisionInferieure(competition_actuelle.Id);
                        break;
                    // Promotion
                    case 1:
                        // j'obtiens la division
                        int division_superieure = ((Competition)ccg).Division;
                        // j'obtiens le championnat associé
                        ccg_associee = CompetitionsClubs_SVC.RechercherChampionnatDivisionSuperieure(competition_actuelle.Id);
                        break;
                }
            }
            
            return ccg_associee;
        }

        /// <summary>
        /// Entry point for the end of the season. It visits every country with at least one
        /// championship, for both the country and continental types and for both principal and
        /// mixed championships. It applies each division's moves, then refills divisions that fell
        /// short. Any exception is logged and ends the whole run.
        /// </summary>
        public static void EffectuerLesMonteesDescentesPourToutesLesCompetitionsClubs()
        {
            try
            {
                // je récupère tous les pays qui ont l'organisation des championnats activée
                List<Pays> liste_pays_divisionnaire = CompetitionsClubs_SVC.RechercherLesPaysAvecAuMoinsUnChampionnat();

                // Déclaration de notre monoliste (contient toutes les compétitions)
                List<Tuple<CompetitionClub, int>> listeCompetitions = new List<Tuple<CompetitionClub, int>>();

                // Je fais une boucle sur chacun de ces pays
                foreach (Pays pays in liste_pays_divisionnaire)
                {
                    // Pour chaque type de championnat
                    foreach (byte type_championnat in new byte[] { (byte)TypeChampionnat.Pays, (byte)TypeChampionnat.Continental })
                    {
                        // Pour chaque championnat principal ou mixte
                        foreach (byte mixte in new byte[] { (byte)TypeChampionnatMixte.Principal, (byte)TypeChampionnatMixte.Mixte })
                        {
                            // je récupère la liste des compétitions jouées dans ce pays
                            List<CompetitionClub> liste_competitions_jouees = CompetitionsClubs_SVC.RechercherLesChampionnatsDuPays(pays.Id, mixte, type_championnat).OrderBy(u => u.Division).ToList();
                            // Je récupère le nb de divisions du Championnat
                            int nb_division = liste_competitions_jouees.Count;

                            foreach (CompetitionClub competition in liste_competitions_jouees)
                            {
                                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);

                                // je fais l'info dans mon tuple Competition
                                listeCompetitions.Add(new Tuple<CompetitionClub, int>(competition, competition.ListEquipes.Count));
                            }

                            // je fais une deuxième boucle sur les compétitions (attention, doit être faite à part pour gérer les promotions/relégations à l'étranger
                            foreach (CompetitionClub competition in liste_competitions_jouees)
                            {
                                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                                EffectuerLesMonteesDescenteDeLaCompetitionClub(competition, nb_division, annee);
                            }
                        }
                    }
                }

                // Je complète les divisions qui ont perdu des équipes
                for (int i = 0; i < listeCompetitions.Count; i++)
                {
                    // The counter is reset for each division, so every short division gets its own
                    // 10 failed tries.
                    int nb_tentatives = 0;

                    // nombre d'équipes avant relegation/promotion
                    int nb_equipes_final = listeCompetitions[i].Item2;

                    // Each pass either adds one team or counts a failed try. After 10 empty
                    // searches the division is left short rather than looping forever.
                    while (listeCompetitions[i].Item1.ListEquipes.Count < nb_equipes_final && nb_tentatives < 10)
                    {
                        byte id_category = listeCompetitions[i].Item1.CategorieAgeCalendrier;

                        // Only active teams with no championship (ChampionnatId == 0) are
                        // candidates. Ordering by new Guid() gives every item the same all-zero
                        // key, so the stable OrderBy keeps the repository order and FirstOrDefault
                        // takes the first free team.
                        EquipeClub equipeToAdd = EquipesClubs_SVC.RechercherToutesLesEquipesDuPays(listeCompetitions[i].Item1.ChampionnatPays, listeCompetitions[i].Item1.Sexe, id_category).Where(u => u.ChampionnatId == 0 && u.IsEquipeActive).OrderBy(u => new Guid()).FirstOrDefault();

                        if (equipeToAdd != null)
                        {
                            PromouvoirUneEquipe(equipeToAdd, listeCompetitions[i].Item1);
                        }
                        else
                        {
                            nb_tentatives++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Log
                Monitoring.Exception(ex, "MonteesDescentes_SVC > " + MethodInfoHelper.GetCurrentMethod("EffectuerLesMonteesDescentesPourToutesLesCompetitionsClubs"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// La méthode qui effectue les montées/descentes d'une classe précise
        /// </summary>
        /// <param name="competition"></param>
        private static void EffectuerLesMonteesDescenteDeLaCompetitionClub(CompetitionClub competition, int nbDivision, short annee)
        {
            // Any exception is logged and ends the moves for this competition only, so the other
            // competitions are still processed.
            int idT = competition.Id;
            int division = ((Competition)competition).Division;
            int nbEquipes = competition.ListEquipes.Count;

            // je récupère si le championnat est joué ou pas
            bool championnatJouable = Competitions_SVC.EstCeQueLeChampionnatEstJouable(idT);

            try
            {
                // Rankings are read for the latest year of the competition, or for the starting
                // year when no later one exists, as provided by the caller.
                List<ClassementFinal> liste_classement = Classements_SVC.RechercherClassementFinalDepuisCompetition(((Competition)competition).Id, annee);

                // S'il y a des promotions
                if (((Competition)competition).Regles.RechercherPromotions().Count > 0)
                {
                    // je récupère les id des équipes qui descendent écrite sous la forme d'un liste de triplés <id equipe, description de la relegation/promotion>
                    List<Tuple<int, CompetitionRelegationPromotion>> liste_equipes_promues = RechercherLesEquipesPromuesOuReleguees(competition, (byte)TypeRelegationPromotion.Promotion, liste_classement, championnatJouable, annee);

                    // je finalise les promotions (SQL Update et autres marrons glacés)
                    FinaliserLesPromotionsDeLaCompetition(competition, liste_equipes_promues);
                }

                // S'il y a des relégations
                if (((Competition)competition).Regles.RechercherRelegations().Count > 0)
                {
                    // je récupère les id des équipes qui descendent écrite sous la forme d'un liste de triplés <id equipe, description de la relegation/promotion>
                    List<Tuple<int, CompetitionRelegationPromotion>> liste_equipes_relegensg = RechercherLesEquipesPromuesOuReleguees(competition, (byte)TypeRelegationPromotion.Relegation, liste_classement, championnatJouable, annee);

                    // je finalise les relégations (SQL Update et autres joyeusetés BetaBlockantes)
                    FinaliserLesRelegationsDeLaCompetition(competition, annee, liste_equipes_relegensg);
                }
            }
            catch (Exception ex)
            {
                // Log
                Monitoring.Exception(ex, "MonteesDescentes_SVC > " + MethodInfoHelper.GetCurrentMethod("EffectuerLesMonteesDescenteDeLaCompetitionClub"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Recherche les équipes de cette compétition qui doivent monter ou descendre
        /// </summary>
        /// <param name="competition"></param>
        /// <param name="annee"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<Tuple<int, CompetitionRelegationPromotion>> RechercherLesEquipesPromuesOuReleguees(CompetitionClub competition, byte type, List<ClassementFinal> _listeClassementsFinaux, bool championnatJouable, short annee)
        {
            // Déclaration
            List<Tuple<int, CompetitionRelegationPromotion>> liste_equipes_promues_ou_releguees = new List<Tuple<int, CompetitionRelegationPromotion>>();

            // Returns the pairs of team id and matching rule, in the order the rules were
            // processed. If an error occurs, it returns the pairs found so far.
            try
            {
                // Je récupère la liste des promotions/relégations de la compétition actuelle de type ($type)
                List<CompetitionRelegationPromotion> liste_relegations_promotions = competition.Regles.ListeRelegationsPromotions.Where(u => u.Type == type).OrderByDescending(u => u.OrdrePhase).ToList();

                // S'il y a des promotions
                if (liste_relegations_promotions.Count > 0)
                {
                    for (int id_regle = 0; id_regle < liste_relegations_promotions.Count; id_regle++)
                    {
                        // Je vérifie déjà si ce n'est pas une promotion/relégation de phase
                        if (liste_relegations_promotions[id_regle].OrdrePhase == (byte)OrdrePhaseRelegationPromotion.Classement || !championnatJouable)
                        {
                            // Déclaration
                            int idT = 0;
                            bool find = true;
                            int nbFuite = 0;

                            while (find)
                            {
                                idT = 0;

                                // This inner loop looks for a ranking row at the position the rule
                                // gives for attempt nbFuite. An empty slot or a missing row sends
                                // it to the next attempt. Past 1000 attempts, or once the position
                                // goes beyond the ranking size, nbFuite jumps to 2000 and find
                                // becomes false, which ends both loops.
                                while (idT == 0 && nbFuite < 1500)
                                {
                                    // Je récupère la position recherchée
                                    int position_a_chercher = liste_relegations_promotions[id_regle].RechercherPosition(_listeClassementsFinaux.Count, nbFuite);

                                    // Je récupère la position recherchée
                                    ClassementFinal classement_avec_la_bonne_position = _listeClassementsFinaux.Where(u => u.Position == position_a_chercher).FirstOrDefault();

                                    if (classement_avec_la_bonne_position != null)
                                    {
                                        // Je récupère l'id de l'équipe
                                        idT = classement_avec_la_bonne_position.IdEquipe;
                                    }

                                    if (idT == 0)
                                    {
                                        nbFuite++;
                                        find = true;

                                        // The position is compared with the final-ranking size.
                                        // For example, with 18 teams in the ranking, a computed
                                        // position of 19 stops the search for this rule, so that
                                        // rule selects no team.
                                        if (nbFuite > 1000 || position_a_chercher > _listeClassementsFinaux.Count)
                                        {
                                            find = false;
                                            nbFuite = 2000;
                                        }
                                    }
                                }

                                // Je vérifie que l'équipe n'est pas déjà retenue et qu'elle peut effectivement monter ou descendre
                                if (idT > 0 && liste_equipes_promues_ou_releguees.Where(u => u.Item1 == idT).Count() == 0 && competition.Regles.EstCeQueLEquipePeutMonterOuDescendre(idT, type))
                                {
                                    // Je termine le while car on a trouve ce qu'on cherchait
                                    find = false;

                                    // J'ajoute l'équipe à la liste de celles qui vont monter
                                    liste_equipes_promues_ou_releguees.Add(new Tuple<int, CompetitionRelegationPromotion>(idT, liste_relegations_promotions[id_regle]));
                                }
                                else
                                {
                                    // Both loops rely on nbFuite only ever increasing. This is
                                    // what guarantees that the outer while ends: either a team is
                                    // accepted or the 1500 cap is reached.
                                    nbFuite++;
                                }
                            }
                        }
                        else
                        {
                            // je trouve la phase associée à la division
                            PhaseCompetition phase_asoc = competition.Regles.RechercherPhaseDepuisIndex(liste_relegations_promotions[id_regle].OrdrePhase);

                            // When no phase matches the rule's OrdrePhase, the rule is skipped and
                            // selects no team.
                            if(phase_asoc != null)
                            {
                                // je récupère le classement de la phase
                                List<Classement> liste_classement_phase = phase_asoc.RechercherLeClassementDeLaPhase((int)liste_relegations_promotions[id_regle].IdConference, (int)liste_relegations_promotions[id_regle].Groupe);

                                // Déclaration
                                int idT = 0;
                                bool find = true;
                                int nbFuite = 0;

                                while (find)
                                {
                                    idT = 0;

                                    // This is the same capped search as for the final ranking, but
                                    // positions come from the phase ranking of the rule's
                                    // conference and group.
                                    while (idT == 0 && nbFuite < 1500)
                                    {
                                        // Je récupère la position recherchée
                                        int position_a_chercher = liste_relegations_promotions[id_regle].RechercherPosition(liste_classement_phase.Count, nbFuite);

                                        // Je récupère la position recherchée
                                        Classement classement_avec_la_bonne_position = liste_classement_phase.Where(u => u.Position == position_a_chercher).FirstOrDefault();

                                        if (classement_avec_la_bonne_position != null)
                                        {
                                            // Je récupère l'id de l'équipe
                                            idT = classement_avec_la_bonne_position.IdEquipe;
                                        }

                                        if (idT == 0)
                                        {
                                            nbFuite++;
                                            find = true;

                                            // The end test still uses the size of the final
                                            // ranking, not the size of the phase ranking, so the
                                            // two searches stop on the same bound.
                                            if (nbFuite > 1000 || position_a_chercher > _listeClassementsFinaux.Count)
                                            {
                                                find = false;
                                                nbFuite = 2000;
                                            }
                                        }
                                    }

                                    // Je vérifie que l'équipe n'est pas déjà retenue et qu'elle peut effectivement monter ou descendre
                                    if (idT > 0 && liste_equipes_promues_ou_releguees.Where(u => u.Item1 == idT).Count() == 0 && competition.Regles.EstCeQueLEquipePeutMonterOuDescendre(idT, type))
                                    {
                                        // Je termine le while car on a trouve ce qu'on cherchait
                                        find = false;

                                        // J'ajoute l'équipe à la liste de celles qui vont monter
                                        liste_equipes_promues_ou_releguees.Add(new Tuple<int, CompetitionRelegationPromotion>(idT, liste_relegations_promotions[id_regle]));
                                    }
                                    else
                                    {
                                        nbFuite++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Log
                Monitoring.Exception(ex, "MonteesDescentes_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherLesEquipesPromuesOuReleguees"), Partie_Memoire.DateActuelle);
            }

            // The result never holds the same team id twice.
            return liste_equipes_promues_ou_releguees;
        }

        /// <summary>
        /// La méthode qui finalise les relégations de la compétition. C'est à dire que sont effectuées les 
        /// transferts des équipes de leur championnat de départ vers leur championnat d'arrivée...
        /// </summary>
        /// <param name="competition"></param>
        /// <param name="annee"></param>
        private static int FinaliserLesRelegationsDeLaCompetition(CompetitionClub competition, short annee, List<Tuple<int, CompetitionRelegationPromotion>> EquipesReleguees)
        {
            // Déclaration
            int nb_relegations = 0;

            // Returns how many teams with a positive id were processed, whether or not a
            // destination was found.
            try
            {
                // Je fais une boucle sur toutes les équipes reléguées
                for (int i = 0; i < EquipesReleguees.Count; i++)
                {
                    // Je récupère la compétition associée
                    Competition competition_associee = RechercherLaCompetitionAssociee(competition, EquipesReleguees[i].Item2);

                    // Je récupère l'id de l'équipe que je dois reléguer
                    int id_equipe = EquipesReleguees[i].Item1;
                    // Je récupère la compétition de destination
                    int id_competition_destination = competition_associee != null ? competition_associee.Id : 0;

                    // id_competition_destination can be 0 when no lower division is found. The
                    // team is then left with no championship and becomes a candidate for the
                    // refill step.
                    if (id_equipe > 0)
                    {
                        // je met à jour le championnat sur l'équipe
                        EquipesClubs_SVC.ModifierChampionnatEquipeClub(id_equipe, id_competition_destination, competition.Id);

                        // je libère mes joueurs si j'ai été relegué
                        Joueurs_SVC.LibererJoueursApresRelegation(id_equipe);

                        // si c'est mon équipe
                        if (id_equipe == Partie_Memoire.Equipe_id && id_equipe > 0)
                        {
                            // je met à jour ma nouvelle league pour la partie
                            Partie_Memoire.LigueJoueur = id_competition_destination;

                            // j'ai été relegué
                            if (id_competition_destination == 0 || !Competitions_SVC.EstCeQueLeChampionnatEstJouable(id_competition_destination))
                            {
                                // je me retire aussi de mes contrat en tant qu'entraineur
                                LibSVC.Contrats.Contrats_SVC.LicencierCoach(LibSVC.Persons.Persons_SVC.GetPersonById(Partie_Memoire.Coach_id), id_equipe, 0);
                            }
                        }
                        else
                        {
                            // je libère ses entraineurs
                            if (id_competition_destination > 0 && !Competitions_SVC.EstCeQueLeChampionnatEstJouable(id_competition_destination))
                            {
                                // je libère ses entraineurs
                                Staff_SVC.LibererTousLesMembresDuStaff(Equipes_SVC.RechercherEquipeParId(id_equipe));
                            }
                        }

                        // Recalcul de la satisfaction de l'équipe
                        Satisfaction satisfaction_mon_equipe = Satisfaction_SVC.RechercherSatisfactionDUneEquipe(id_equipe);
                        // A relegated team loses 2 points of both championship and world renown,
                        // for example going from 50 to 48.
                        if (satisfaction_mon_equipe != null)
                        {
                            satisfaction_mon_equipe.Renommee_champ -= 2f;
                            satisfaction_mon_equipe.Renommee_mondiale -= 2f;
                            Satisfaction_DAO.UpdateUneSatisfaction(satisfaction_mon_equipe);
                        }

                        nb_relegations++;

                        // je transfère l'équipe vers le championnat inférieur
                        EquipeClub equipe_espoir_asoc = null;
                        // je recherche s'il y a une equipe espoir associée
                        EquipeClub equipeEspoir_Asociada = EquipesClubs_SVC.RechercherEquipeEspoirAssociee(id_equipe);
                        equipe_espoir_asoc = equipeEspoir_Asociada;

                        // A youth team already in a championship is detached (set to 0) rather
                        // than moved down along with the first team.
                        if (equipe_espoir_asoc != null && equipe_espoir_asoc.ChampionnatId > 0)
                        {
                            // je transfère l'équipe espoir
                            EquipesClubs_SVC.ModifierChampionnatEquipeClub(equipe_espoir_asoc.IdEquipe, 0, equipe_espoir_asoc.ChampionnatId);

                            // The youth-coach contract (last argument 1) ends only if the youth
                            // team is the player's, and its new youth competition is not played or
                            // does not exist.
                            if (equipe_espoir_asoc.IdEquipe == Partie_Memoire.Equipe_id)
                            {
                                // je récupère l'id de la compet espoir associée à la compétition actuelle
                                int id_compet_espoir_associee = 0;

                                if(id_competition_destination != 0)
                                {
                                    int idCompetitionEspoir = LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherIdCompetitionEspoirAssociee(id_competition_destination);
                                    id_compet_espoir_associee = idCompetitionEspoir;

                                    // si l'espoir est joué, la suite ne màj rien
                                    if (id_compet_espoir_associee != 0 && Competitions_SVC.EstCeQueLeChampionnatEstJouable(id_compet_espoir_associee))
                                    {
                                        // Here continue skips straight to the next relegated team.
                                        // Everything after this point in the iteration is for the
                                        // player's youth team only, so nothing else is lost by
                                        // skipping it.
                                        continue;
                                    }
                                }

                                // je suis relegue
                                LibSVC.Contrats.Contrats_SVC.LicencierCoach(LibSVC.Persons.Persons_SVC.GetPersonById(Partie_Memoire.Coach_id), equipe_espoir_asoc.IdEquipe, 1);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Log
                Monitoring.Exception(ex, "MonteesDescentes_SVC > " + MethodInfoHelper.GetCurrentMethod("FinaliserLesRelegationsDeLaCompetition"), Partie_Memoire.DateActuelle);
            }

            return nb_relegations;
        }

        /// <summary>
        /// La méthode qui finalise les promotions de la compétition. C'est à dire que sont effectuées les 
        /// transferts des équipes de leur championnat de départ vers leur championnat d'arrivée...
        /// </summary>
        /// <param name="competition"></param>
        private static int FinaliserLesPromotionsDeLaCompetition(CompetitionClub competition, List<Tuple<int, CompetitionRelegationPromotion>> EquipesPromues)
        {
            // Déclaration
            int nb_promotions = 0;

            // Returns the number of teams actually moved up.
            try
            {
                // Je fais une boucle sur toutes les équipes promues
                for (int i = 0; i < EquipesPromues.Count; i++)
                {
                    // Je récupère la compétition associée
                    Competition competition_associee = RechercherLaCompetitionAssociee(competition, EquipesPromues[i].Item2);

                    // Je récupère l'id de l'équipe à promouvoir
                    int id_equipe = EquipesPromues[i].Item1;

                    // A promotion is applied only when a target competition exists, so a rule with
                    // no division above moves no team.
                    if (id_equipe != 0 && competition_associee != null)
                    {
                        // je promeus l'équipe
                        PromouvoirUneEquipe(LibSVC.Equipes.EquipesClubs_SVC.RechercherEquipeParId(id_equipe), competition_associee);

                        nb_promotions++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Log
                Monitoring.Exception(ex, "MonteesDescentes_SVC > " + MethodInfoHelper.GetCurrentMethod("FinaliserLesPromotionsDeLaCompetition"), Partie_Memoire.DateActuelle);
            }

            return nb_promotions;
        }

        /// <summary>
        /// La méthode qui promeut l'équipe demandée
        /// </summary>
        /// <param name="equipeQuiMonte"></param>
        /// <param name="competitionSuperieure"></param>
        private static void PromouvoirUneEquipe(EquipeClub equipeQuiMonte, Competition competitionSuperieure)
        {
            try
            {
                // si c'est mon équipe
                if (equipeQuiMonte.IdEquipe == LibMEMOIRE.Partie.Partie_Memoire.Equipe_id)
                {
                    // je met à jour ma nouvelle league pour la partie
                    LibMEMOIRE.Partie.Partie_Memoire.LigueJoueur = competitionSuperieure.Id;
                }

                // je recupere l'id de championnat associé à l'équipe si il existait
                int id_team_competition = equipeQuiMonte.ChampionnatId;

                // je met à jour le championnat sur l'équipe
                if (id_team_competition == 0 || !LibSVC.Competitions.Competitions_SVC.EstCeQueLeChampionnatEstJouable(id_team_competition))
                {
                    // si le championnat supérieure est joué, je cree le staff
                    if (LibSVC.Competitions.Competitions_SVC.EstCeQueLeChampionnatEstJouable(competitionSuperieure.Id))
                    {
                        // je cree le staff pour cette equipe
                        LibSVC.Equipes.Staffs.Staff_SVC.CreerLeStaffDUneEquipe(equipeQuiMonte);
                    }
                }

                // je met à jour le championnat sur l'équipe
                LibSVC.Equipes.EquipesClubs_SVC.ModifierChampionnatEquipeClub(equipeQuiMonte.IdEquipe, competitionSuperieure.Id, id_team_competition);

                // je met à jour le niveau des joueurs (selon 20/renommee)
                LibSVC.Joueurs.AfficherNotes_SVC.UpdateEquipeSelonReputation(equipeQuiMonte.IdEquipe);

                // je transfère l'équipe vers le championnat supérieure
                EquipeClub equipe_espoir_asoc = null;
                // je recherche s'il y a une equipe espoir associée
                EquipeClub EquipeEspoir_Associee = LibSVC.Equipes.EquipesClubs_SVC.RechercherEquipeEspoirAssociee(equipeQuiMonte.IdEquipe);
                equipe_espoir_asoc = EquipeEspoir_Associee;

                // As with relegation, an attached youth team is detached from its championship
                // rather than promoted.
                if (equipe_espoir_asoc != null && equipe_espoir_asoc.ChampionnatId > 0)
                {
                    // je transfère l'équipe espoir
                    LibSVC.Equipes.EquipesClubs_SVC.ModifierChampionnatEquipeClub(equipe_espoir_asoc.IdEquipe, 0, equipe_espoir_asoc.ChampionnatId);
                }
            }
            catch (Exception ex)
            {
                // Log
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, "MonteesDescentes_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("PromouvoirUneEquipe"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }
    }
}
