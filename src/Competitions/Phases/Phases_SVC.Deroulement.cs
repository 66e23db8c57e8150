/*
 * Manages the lifecycle of competition phases. It decides whether a phase must wait for other
 * competitions, closes a finished phase, starts the next phase or builds the final ranking, picks
 * arenas for games, and sends qualification and end-of-competition messages. Control runs from
 * TerminerUnePhase through EstCeQueLaPhaseDoitAttendre and DoitOnAttendreCetteCompetition, which
 * records each wait in storage. The schedule is built at once through CreateSchedulePhase, or
 * later when VerifierLesCompetitionsQuiAttendent re-checks the stored waits without recording them
 * again. Shared game state comes from Partie_Memoire: the current date, the random generator and
 * the ids of the player's club and national team.
 */
using LibBDD;
using LibDAO.Calendriers;
using LibDAO.Competitions.Regles;
using LibDAO.Equipes;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Calendriers.ChampionnatV2;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Competitions.Phases;
using LibMETIER.Competitions.Regles;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Evenements;
using LibMETIER.Options;
using LibSVC.Calendriers;
using LibSVC.Competitions.Nationales;
using LibSVC.Equipes;
using LibSVC.Evenements;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibSVC.Recompenses;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace LibSVC.Competitions.Phases
{
    public partial class Phases_SVC
    {
        #region Qualification
        /// <summary>
        /// Recherche l'id de l'équipe qualifiée depuis le bracket de départ demandé, en fonction de la phase de départ du bracket, ainsi que de la phase sur laquelle ce bracket a été appelée.
        /// Doit être utilisé à partir du moment où on a généré le bracket de départ.
        /// </summary>
        /// <param name="phase_future"></param>
        /// <param name="competitionBracket"></param>
        /// <param name="phase_precedente"></param>
        /// <returns></returns>
        public static int RechercherIdEquipeQualifieeDepuisBracketDepuisPhasePrecedenteGroupe(PhaseCompetition phase_future, CompetitionBracket competitionBracket, PhaseCompetition phase_precedente, short annee, int id_groupe)
        {
            // The lookup is delegated to the DAO using the bracket, the year, the group and the id
            // of the previous phase.
            return (Calendrier_DAO.RechercherIdEquipeQualifieeDepuisTourPrecedentGroupe(competitionBracket, annee, id_groupe, phase_precedente.Id));
        }

        /// <summary>
        /// A partir du moment où on sait qu'on peut démarrer une phase (dans le cas d'un championnat secondaire qui démarre à la fin de la phase primaire), on regarde
        /// si le bracket est correct. Ca permet de lancer les calendriers.
        /// </summary>
        /// <param name="phase"></param>
        /// <returns></returns>
        public static bool EstCeQueLaPhaseDoitAttendre(PhaseCompetition phase)
        {
            // Starts false and becomes true as soon as any awaited competition still blocks the
            // phase.
            bool doitAttendre = false;

            try
            {
                if (phase.ListeCompetitionsAAttendre.Count > 0)
                {
                    for (int i = 0; i < phase.ListeCompetitionsAAttendre.Count; i++)
                    {
                        // The call sits on the left of the OR so that every awaited competition is
                        // evaluated, and its wait recorded, even after an earlier one has already
                        // returned true. With the operands swapped, short-circuiting would skip
                        // recording the later waits.
                        doitAttendre = DoitOnAttendreCetteCompetition(phase, phase.ListeCompetitionsAAttendre[i], true) || doitAttendre;
                    }
                }
            }
            catch (Exception e)
            {
                // On failure the method returns whatever was accumulated before the exception.
                Monitoring.Exception(e, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return doitAttendre;
        }

        /// <summary>
        /// Méthode mère pour agir sur l'attente d'une compétition.
        /// </summary>
        /// <param name="phase_qui_attend"></param>
        /// <param name="competitionAAttendre"></param>
        /// <returns></returns>
        private static bool DoitOnAttendreCetteCompetition(PhaseCompetition phase_qui_attend, CompetitionAAttendre competitionAAttendre, bool ajouter)
        {
            bool doitAttendre = false;

            try
            {
                //Avancement de la compétition d'attente
                byte avancementCompetition = Competitions_SVC.RechercherAvancementDeLaCompetition(competitionAAttendre.IdCompetitionAAttendre);

                // If the awaited competition has already moved past the awaited phase, nothing
                // blocks. For example, progress 3 against OrdrePhaseAAttendre 2 gives no wait.
                if (avancementCompetition > competitionAAttendre.OrdrePhaseAAttendre)
                    doitAttendre = false;
                else if (competitionAAttendre.TypeAttente == 1) //Avancement
                {
                    // A byte can never exceed 255, so with OrdrePhaseAAttendre at 255 the first
                    // test never passes. This branch then waits until the progress equals 255
                    // exactly.
                    if (competitionAAttendre.OrdrePhaseAAttendre == 255)
                        doitAttendre = avancementCompetition != 255;
                    else
                        doitAttendre = avancementCompetition <= competitionAAttendre.OrdrePhaseAAttendre;
                }
                else if (competitionAAttendre.TypeAttente == 0) //Journée de championnat
                {
                    // An id of zero or less skips the lookup and leaves the competition null.
                    Competition competition_journee = competitionAAttendre.IdCompetitionAAttendre <= 0 ? null : Competitions_SVC.RechercherCompetitionParId(competitionAAttendre.IdCompetitionAAttendre);
                    // The awaited phase is found by its order index, not by its id. The matching
                    // phase id is what the matchday lookup below needs.
                    PhaseCompetition phase_attente = competition_journee == null ? null : competition_journee.Regles.RechercherPhaseDepuisIndex(competitionAAttendre.OrdrePhaseAAttendre);

                    // Waits while the current matchday of the awaited phase is less than
                    // JourneeAAttendre. The phase is looked up from OrdrePhaseAAttendre, so an id
                    // of zero or less leaves phase_attente null and the access throws, which the
                    // catch below logs before returning false.
                    doitAttendre = (Calendrier_SVC.RechercherJourneeActuelleDUnChampionnat(competitionAAttendre.IdCompetitionAAttendre, Partie_Memoire.DateActuelle, phase_attente.Id) < competitionAAttendre.JourneeAAttendre);
                }

                // Waits are stored only when ajouter is true. VerifierLesCompetitionsQuiAttendent
                // passes false, so re-checking an existing wait does not add a second record.
                if (doitAttendre & ajouter)
                {
                    // The stored record pairs the waiting phase with the awaited condition.
                    // Records are later grouped by competition id and phase id.
                    CompetitionsEnAttente_DAO.AjouterCompetitionEnAttente(new CompetitionEnAttente(phase_qui_attend, competitionAAttendre));
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            // Returns the value computed before any failure. An exception thrown before the
            // condition is evaluated leaves it false.
            return doitAttendre;
        }

        public static void EnvoyerUnEmailPourLaQualificationLEquipe(Competition competition, PhaseCompetition phase, int id_equipe)
        {
            try
            {
                // Order 0 is excluded, so entering the first phase of a competition triggers
                // neither the satisfaction update nor a message. A team id of zero or less is also
                // ignored.
                if (phase.Ordre > 0 && id_equipe > 0)
                {
                    /////////////////////////
                    // SATISFACTION JOUEURS
                    /////////////////////////
                    EtatJoueurs_SVC.AjouterLaSatisfactionApresQualificationDeLEquipe(competition, phase, id_equipe);

                    /////////////////////
                    // MESSAGES EMAIL
                    /////////////////////
                    if (id_equipe == Partie_Memoire.Equipe_id || id_equipe == Partie_Memoire.EquipeNationaleId)
                    {
                        string redacteur = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                        
                        // The #c1 placeholder becomes the competition name, followed by " - " and
                        // the phase name when the phase has one. Example: a competition "Cup" with
                        // a phase "Final" gives "Cup - Final"; an empty phase name gives just
                        // "Cup".
                        string titre = Localisation.GetStringFromResources("TITRE_MESSAGE_115").Replace("#c1", Competitions_SVC.RechercherCompetitionParId(phase.IdCompetition).NomCompetition + (phase.NomPhase.Length > 0 ? " - " + phase.NomPhase : ""));
                        // The competition id and the phase order travel as message parameters, so
                        // the message can point back to this phase.
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, redacteur, titre, (short)TypeMessageEnumere.QUALIFICATION_CHAMPIONNAT, 0, phase.IdCompetition, phase.Ordre, id_equipe, 0, 0, 0, 0, 0);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
        #endregion

        #region Arenas
        /// <summary>
        /// Méthode permettant de récupérer l'ID de l'arène pour l'avenir.
        /// </summary>
        internal static int GetArenaIDForGame(Competition competition, PhaseCompetition phase, short annee, Equipe equipe_home, int equipe_away, int idGroup = 0)
        {
            try
            {
                // Arena choice follows a priority order. First the phase's arenas for the given
                // group, then any of the phase's arenas. When the phase has no arenas, it uses the
                // hosting team, or else the home team's own venue.
                if (phase != null && phase.ArenasToUse != null && phase.ArenasToUse.Count > 0)
                {
                    if (idGroup > 0)
                    {
                        // A group-specific filter applies only when idGroup is positive. A group
                        // with no matching arenas falls through to the whole list.
                        List<ArenaToUse> arenasGroupe = phase.ArenasToUse.Where(u => u.IdGroup == idGroup).ToList();

                        if (arenasGroupe.Count > 0)
                            return arenasGroupe[Partie_Memoire.random.Next(0, arenasGroupe.Count)].IdArena;
                    }

                    return phase.ArenasToUse[Partie_Memoire.random.Next(0, phase.ArenasToUse.Count)].IdArena;
                }
                else
                {
                    // A hosting team set on the phase replaces the real home team as the source of
                    // the venue.
                    if (phase != null && phase.IdTeamHosting > 0)
                        equipe_home = Equipes_SVC.RechercherEquipeParId(phase.IdTeamHosting);
                    
                    // Clubs play in their IdSalle. Any other team is cast to a national team. A
                    // null team or another subtype throws here, and the catch returns 0.
                    if (equipe_home is EquipeClub)
                        return ((EquipeClub)equipe_home).IdSalle;
                    else
                        return ((LibMETIER.Equipes.Nationales.EquipeNationale)equipe_home).IdBiggestArena; //Le nationale
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
                // Any failure yields arena id 0.
                return 0;
            }
        }
        #endregion

        #region End of phase
        public static void TerminerUnePhase(int id_competition, int id_phase)
        {
            try
            {
                Competition competition = Competitions_SVC.RechercherCompetitionParId(id_competition);
                
                //Phase que l'on termine.
                PhaseCompetition phase = competition.Regles.RechercherPhaseDepuisId(id_phase, true);
                if (phase != null)
                {
                    // The phase is closed first, then its rewards are generated, then the deferred
                    // schedule events are queued.
                    phase.TerminerPhase();
                
                    LibSVC.Recompenses.Recompenses_SVC.GenererLesRecompensesDeLaPhase(phase);
                
                    //On crée les calendriers anticipés
                    generateSchedulesEndPhase(phase);
                }

                // The next phase is looked up by order + 1. A null result means the phase just
                // closed was the last one.
                PhaseCompetition phase_future = competition.Regles.RechercherPhaseDepuisIndex((byte)(phase.Ordre + 1));
                
                // One transaction covers either starting the next phase or building the final
                // ranking.
                SQLiteTransaction SQLtransaction = LibBDD.Connexion_Bdd.CommencerTransaction();
                
                try
                {
                    //Si il y a une suite à la compétition.
                    if (phase_future != null)
                    {
                        // Passing through EstCeQueLaPhaseDoitAttendre also stores any pending
                        // waits. When the phase must wait, its schedule is created later by
                        // VerifierLesCompetitionsQuiAttendent instead of here.
                        if (!EstCeQueLaPhaseDoitAttendre(phase_future))
                        {
                            //On crée les compétitions d'argents, si on est en fin d'année
                            if (competition.Regles.InformationsRecompenses.OrdrePhaseGenererRecompensesAnnuelles == phase_future.Ordre)
                                Recompenses_SVC.GenererRecompensesAnnee(competition.Id);

                            CreateSchedulePhase(phase_future, competition);
                        }
                    }
                    else
                    {
                        // With no following phase, the competition ends with its final ranking
                        // built from the closed phase.
                        LibSVC.Classements.Classements_SVC.CreerLeClassementFinal(competition, phase);
                    }
                }
                catch (Exception e)
                {
                    Monitoring.Exception(e, "Phases_SVC > part2 > " + MethodInfoHelper.GetCurrentMethod());
                }
                finally
                {
                    // The commit sits in finally, so it runs even after a logged exception. Any
                    // writes already made inside the block are kept.
                    LibBDD.Connexion_Bdd.CommiterTransaction(SQLtransaction);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod(),Partie_Memoire.DateActuelle);
            }
        }

        public static void CreateSchedulePhase(PhaseCompetition phase, Competition competition)
        {
            try
            {
                //On va chercher l'année de la phase précédente utile pour certaines demandes
                short annee = GetYearFromPreviousPhase(competition, phase);

                // Hosting is set before the calendar is built, so the phase already carries its
                // host team and arena list when CreerCalendrierPhase runs.
                SetHostingInformation(phase, competition, annee);

                phase.CreerCalendrierPhase(competition);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod(),Partie_Memoire.DateActuelle);
            }
        }

        private static void SetHostingInformation(PhaseCompetition phase, Competition competition, short year)
        {
            try
            {
                // Only international competitions get a host. Other competitions leave the phase
                // unchanged.
                if (competition is CompetitionInternationale)
                {
                    int countryID = CompetitionsNationales_SVC.RechercherLeLieuDeLaCompetition(competition.Id, year);
                    // A country id of zero or less means no host was found, and nothing is set.
                    if (countryID > 0)
                    {
                        phase.IdTeamHosting = EquipesNationales_SVC.RechercherEquipeNationaleIdParPays(countryID, competition.Sexe);
                        // The arenas are added under group 0. GetArenaIDForGame therefore reaches
                        // them through the whole-list pick, not through a group-specific filter.
                        phase.AddArenasToUse(Salle_DAO.GetTheBiggestArenasOfTheCountry(countryID, 5), 0);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        private static void generateSchedulesEndPhase(PhaseCompetition phase_terminee)
        {
            //Cas spécial, on lance des calendriers anticipés pour pouvoir t'inscrire.
            //On appelle RechercherLaListeDesCalendriersAGenererADateDesActus pour continuer à créer des calendriers que l'on a pas pu générer
            foreach (ScheduleToGenerateAtTheEnd list in phase_terminee.ListSchedulesToGenerateAtTheEnd)
            {
                // Each entry schedules a calendar-creation event NbDaysToWait days after the
                // current game date. For example, a value of 3 creates the event three days later.
                DateTime dateCreationCalendrier = Partie_Memoire.DateActuelle.AddDays(list.NbDaysToWait);
                // Only the target competition id is passed. The remaining event parameters are
                // zero or empty.
                Evenements_SVC.AjouterEvenement(0, dateCreationCalendrier, new CreerCalendrierCompetition(), list.IdCompetitionToGenerate, 0, 0, 0, 0, 0, 0, 0, 0, String.Empty);
            }
        }
        #endregion
        
        #region End Competition
        public static void AjouterLeMessageDeResumeDeLaCompetition(Competition competition, short annee, List<int> _classementFinal)
        {
            try
            {
                // Stays 0 when neither of the player's teams appears in the final ranking, and
                // then no personal message is sent.
                int equipe_id = 0;

                // The player's club is checked before the national team, so if both appear, the
                // club gets the message.
                if (_classementFinal.Contains(Partie_Memoire.Equipe_id))
                    equipe_id = Partie_Memoire.Equipe_id;
                else if (_classementFinal.Contains(Partie_Memoire.EquipeNationaleId))
                    equipe_id = Partie_Memoire.EquipeNationaleId;

                if (equipe_id > 0)
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, competition.NomCompetition, Localisation.GetStringFromResources("TITRE_MESSAGE_113").Replace("#c1", competition.NomCompetition), (short)TypeMessageEnumere.SUMMARY_END_OF_THE_COMPETITION, 0, competition.Id, annee, equipe_id, 0, 0, 0, 0, 0);

                //Message global à la compétition
                string titre = Localisation.GetStringFromResources("TITRE_MESSAGE_113").Replace("#c1", competition.NomCompetition);
                // The league-wide information is sent on every call, whether or not a player's
                // team took part.
                InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, competition.Id, titre, (short)TypeMessageInformationChampionnatEnumere.RESUMENATION_FIN_COMPETITION, 0, annee, 0, 0, 0, 0, 0, 0, 0,"");

            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
        #endregion

        #region Equipes
        public static List<CompetitionEquipeQualifiee> RechercherToutesLesEquipesDeLaCompetitionQuiSontQualifiees(int id_competition, byte phase)
        {
            List<CompetitionEquipeQualifiee> listeEquipes = new List<CompetitionEquipeQualifiee>();

            // Every competition is scanned, because teams qualified from one competition are
            // listed in the phases of the competitions they enter.
            List<Competition> competitions = Competitions_SVC.RechercherToutesLesCompetitions(false);

            for (int i = 0; i < competitions.Count; i++)
                for (int j = 0; j < competitions[i].Regles.ListePhases.Count; j++)
                {
                    // An entry is kept only when both its origin competition and its origin phase
                    // order match. Matches from several phases of several competitions are all
                    // added.
                    listeEquipes.AddRange(competitions[i].Regles.ListePhases[j].ListeEquipesQualifiees.Where(u => u.IdCompetitionOrigine == id_competition && u.PhaseOrigine == phase).ToList());
                }

            return listeEquipes;
        }

        public static List<CompetitionRelegationPromotion> RechercherToutesLesEquipesDeLaCompetitionQuiSontReleguees(int id_competition, byte ordre_phase)
        {
            List<CompetitionRelegationPromotion> listeEquipes = new List<CompetitionRelegationPromotion>();

            Competition competition = Competitions_SVC.RechercherCompetitionParId(id_competition);

            // Only this competition's relegation and promotion rules are read, filtered on the
            // phase order.
            listeEquipes.AddRange(competition.Regles.ListeRelegationsPromotions.Where(u => u.OrdrePhase == ordre_phase).ToList());

            return listeEquipes;
        }
        #endregion
        
        #region Autres méthodes
        
        public static byte RechercherLOrdreDeLaDernierePhaseDUneCompetition(int id_competition)
        {
            return RechercherLOrdreDeLaDernierePhaseDUneCompetition(Competitions_SVC.RechercherCompetitionParId(id_competition));
        }

        public static byte RechercherLOrdreDeLaDernierePhaseDUneCompetition(Competition competition)
        {
            // The last element of ListePhases is taken as the final phase. An empty list makes the
            // index -1 and throws.
            return competition.Regles.ListePhases[competition.Regles.ListePhases.Count - 1].Ordre;
        }

        public static int RechercherIdCompetitionDepuisIdPhase(int id_phase)
        {
            return Phases_DAO.RechercherIdCompetitionDepuisIdPhase(id_phase);
        }
        
        public static void VerifierLesCompetitionsQuiAttendent()
        {
            try
            {
                //On recherche toute la liste des compétitions d'attente, que l'on regroupe par compétition et id de phase commençante.
                List<MonoKeyValue<CompetitionPhaseKey<int, int>, List<CompetitionEnAttente>>> listComp = CompetitionsEnAttente_DAO.RechercherLaListeDesCompetitionsEnAttente().GroupBy(u => new CompetitionPhaseKey<int, int>(u.IdCompetition, u.IdPhase)).Select(u => new MonoKeyValue<CompetitionPhaseKey<int, int>, List<CompetitionEnAttente>>(u.Key, u.ToList())).ToList();

                // Each group holds every stored wait for one competition and one phase.
                for (int i = 0; i < listComp.Count; i++)
                {
                    Competition competition = Competitions_SVC.RechercherCompetitionParId(listComp[i].Infos.IdCompetition);

                    // A competition that can no longer be found is skipped, and its stored waits
                    // stay in place.
                    if (competition == null)
                        continue;

                    bool phaseDoitAttendre = false;
                    // If the phase is not found, its waits are neither checked nor removed.
                    PhaseCompetition phase = competition.Regles.RechercherPhaseDepuisId(listComp[i].Infos.IdPhase, true);

                    if (phase != null)
                    {
                        for (int j = 0; j < listComp[i].Liste.Count; j++)
                        {
                            // The awaited condition is rebuilt from the phase using the IdAttente
                            // kept in the stored record.
                            CompetitionAAttendre attente = phase.RechercherLaCompetitionAAttendreDepuisId(listComp[i].Liste[j].IdAttente);
                            // Passing false re-evaluates the condition without storing a new wait.
                            bool doitAttendre = DoitOnAttendreCetteCompetition(phase, attente, false);

                            if (!doitAttendre) //Si on doit plus attendre, on le supprimera de la liste d'attente.
                                CompetitionsEnAttente_DAO.SupprimerCompetitionEnAttente(listComp[i].Liste[j]);

                            // The fresh result is placed on the left of the OR so that every wait
                            // in the group is evaluated, and resolved ones are deleted one by one,
                            // even while another still blocks.
                            phaseDoitAttendre = doitAttendre || phaseDoitAttendre;
                        }
                        //Si on doit plus attendre aucune compétition, on crée le bracket de la phase.
                        if (!phaseDoitAttendre)
                            CreateSchedulePhase(phase, competition);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod(),Partie_Memoire.DateActuelle);
            }
        }

        public static int RechercherDecalageBudget(Competition competition, byte ordre_phase)
        {
            int delta_budget = 0;
            try
            {
                // The phase order is compared with the phase count, as if it were an index. For
                // example, three phases accept orders 0 to 2, and order 3 returns 0.
                if (competition.Regles.ListePhases.Count > ordre_phase)
                    delta_budget = competition.Regles.RechercherPhaseDepuisIndex(ordre_phase).ListeEquipesQualifiees.Where(u => u.IdCompetitionOrigine != competition.Id && u.PhaseOrigine != ordre_phase - 1).Count();
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod(),Partie_Memoire.DateActuelle);
            }

            // Returns 0 when the order is out of range or the lookup fails.
            return delta_budget;
        }
        
        public static int RechercherLeNombreDeJourneesTotalesDansLaPhase(PhaseCompetition phase)
        {
            // For ranking phases, the highest matchday stored in the calendar is used when there
            // is one.
            if (phase is PhaseClassement)
            {
                int journeeMax = Calendrier_DAO.RechercherJourneeMaxDUnChampionnat(phase.IdCompetition, phase.Id);
                
                // A stored maximum of zero or less means no calendar exists yet. The count then
                // falls back to the phase's own computation.
                if (journeeMax > 0)
                    return journeeMax;
            }

            return phase.RechercherLeNombreDeJourneesTotalesDansLaPhase();
        }
        #endregion
    }
}
