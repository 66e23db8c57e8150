/*
 * Prepares and settles simulated matches. CreateMatchSimule fills the MatchSimule with two
 * EquipeMatchSimule sides: it sets which side the player controls, computes each side's game
 * importance, builds a lineup through CreateCompositionSimule, and sets up cohesion. MAJResultat
 * must run afterwards because it reads those sides and their continuer flags. It either simulates
 * the game and records it through InsertionStats, or declares a forfeit through DefaiteForfait and
 * DefaiteParForfait. In both cases it then advances the playoff bracket. VerifierMatchsAR gives
 * the simulation the point margin from an earlier leg. Partie_Memoire's Equipe_id,
 * EquipeNationaleId and DateActuelle are read throughout, and most failures are logged through
 * Monitoring.Exception instead of being thrown.
 */
using LibCONSTANTES.Calendriers;
using LibCONSTANTES.Matchs;
using LibCONSTANTES.Tactiques;
using LibDAO.Calendriers;
using LibDAO.Competitions;
using LibDAO.Equipes;
using LibDAO.Joueurs;
using LibDAO.Matchs;
using LibDAO.Statistiques;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Phases;
using LibMETIER.Entrainements;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibMETIER.Matchs;
using LibMETIER.Matchs.Simule;
using LibMETIER.Partie;
using LibMETIER.Scouting;
using LibMETIER.Statistiques;
using LibMETIER.Tactiques;
using LibSVC.Calendriers;
using LibSVC.Competitions;
using LibSVC.Competitions.Phases;
using LibSVC.Equipes;
using LibSVC.Equipes.Clubs;
using LibSVC.Joueurs;
using LibSVC.Matchs;
using LibSVC.Partie;
using LibSVC.Persons;
using LibSVC.Tactiques;
using LibSVC.Online;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using static LibCONSTANTES.Calendriers.Calendrier_CONSTANTES;
using static LibCONSTANTES.Tactiques.Tactiques_CONSTANTES;

namespace LibSVC.Matchs
{
    public partial class Matchs_SVC
    {

        /// <summary>
        /// Builds both sides of a simulated game in place on ms; nothing is returned, so callers
        /// see success only through ms.Equipes and each side's continuer flag.
        /// </summary>
        public static void CreateMatchSimule(MatchSimule ms)
        {
            try
            {
               int equ0 = ms.ObjetMatch.EquipeHome;
                int equ1 = ms.ObjetMatch.EquipeAway;
                // UserId is 0 when the player's club or national team is at home, 1 when it is
                // away, and 10 otherwise; MAJResultat later uses 10 to keep other teams' games out
                // of the online standings.
                if (Partie_Memoire.Equipe_id == equ0 || Partie_Memoire.EquipeNationaleId == equ0)
                {
                    ms.UserId = 0;

                }
                else if (Partie_Memoire.Equipe_id == equ1 || Partie_Memoire.EquipeNationaleId == equ1)
                {
                    ms.UserId = 1;
                }
                else
                {
                    ms.UserId = 10;
                }
                // Index 0 is always the home side and index 1 the away side; MAJResultat,
                // DefaiteForfait and InsertionStats all rely on this order.
                ms.Equipes = new EquipeMatchSimule[2];

                // Stored on ms so that MAJResultat can advance the bracket after either a played
                // or a forfeited game; it is also the playoff fallback in getImportanceGameTeam.
                bool isPlayoffs = Calendrier_SVC.RechercherMatchIsPlayoff(ms.ObjetMatch.IdMatch);
                ms.Playoffs = isPlayoffs;
                Equipe eq_home = Equipes_SVC.RechercherEquipeParId(equ0);
                // The competition is resolved with the home team's Sexe, and the away side reuses
                // the same competition object.
                ms.CompetitionDuMatch = Competitions_SVC.RechercherCompetitionDepuisLesParametres(ms.ObjetMatch.IdCompetition, ms.ObjetMatch.Type_competition, ms.ObjetMatch.Pays_id, eq_home.Sexe);
                // isSimulated is passed as true, so the costly situation lookup only happens for
                // the player's league or for games involving a controlled team.
                ImportanceGame importanceGameHome = getImportanceGameTeam(ms.ObjetMatch, ms.CompetitionDuMatch, eq_home, isPlayoffs, true);
                ms.Equipes[0] = new EquipeMatchSimule(eq_home, Persons_SVC.RechercherCoachParEquipe(equ0), ms.ObjetMatch, importanceGameHome, Phases_SVC.GetCoefficientImportanceGame(importanceGameHome, ms.ObjetMatch.EquipeHome, ms.ObjetMatch.EquipeAway));

                // A team id of 0 gets no lineup; its false continuer flag sends MAJResultat to
                // DefaiteForfait, which treats a home id of 0 as the side that forfeits.
                if (equ0 == 0)
                {
                    ms.Equipes[0].continuer = false;
                }
                else
                {
                    CreateCompositionSimule(ms.Equipes[0], ms.ObjetMatch, ms.CompetitionDuMatch);
                    // Averages are computed only when the lineup survived; CreateCompositionSimule
                    // clears continuer when fewer than five players were added.
                    if (ms.Equipes[0].continuer)
                    {
                        ms.Equipes[0].CalculerMoyenne();
                    }
                }
                Equipe eq_away = Equipes_SVC.RechercherEquipeParId(equ1);
                ImportanceGame importanceGameAway = getImportanceGameTeam(ms.ObjetMatch, ms.CompetitionDuMatch, eq_away, isPlayoffs, true);
                ms.Equipes[1] = new EquipeMatchSimule(eq_away, Persons_SVC.RechercherCoachParEquipe(equ1), ms.ObjetMatch, importanceGameAway, Phases_SVC.GetCoefficientImportanceGame(importanceGameAway, ms.ObjetMatch.EquipeHome, ms.ObjetMatch.EquipeAway));

                if (equ1 == 0)
                {
                    ms.Equipes[1].continuer = false;
                }
                else
                {
                    CreateCompositionSimule(ms.Equipes[1], ms.ObjetMatch, ms.CompetitionDuMatch);
                    if (ms.Equipes[1].continuer)
                    {
                        ms.Equipes[1].CalculerMoyenne();
                    }
                }
                //3 pour recuperer les données très spécifiques pour un match simulé et dont nous n'aurons jamais l'utilité pour un match réel
                Cohesion_SVC.InitCohesionGame(ms.Equipes[0]);
                // Cohesion is initialised for both sides even when one of them has continuer set
                // to false.
                Cohesion_SVC.InitCohesionGame(ms.Equipes[1]);

            }
            catch (System.Exception ex)
            {
                // Because the exception is swallowed, ms can be left half built (for example
                // Equipes[1] still null), and MAJResultat will then fail and log again.
                Monitoring.Exception(ex, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("CreateMatchSimule"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Méthode avec le même but que le getImportanceGame de CalendrierMatch
        /// </summary>
        /// <param name="objetMatch"></param>
        /// <param name="competition"></param>
        /// <param name="team"></param>
        /// <param name="isPlayoffs"></param>
        /// <param name="isSimulated"></param>
        /// <returns></returns>
        private static ImportanceGame getImportanceGameTeam(CalendrierMatch objetMatch, Competition competition, Equipe team, bool isPlayoffs, bool isSimulated)
        {
            // The full lookup is used when the game is not simulated, belongs to the player's
            // league, or either team is controlled by the player, so both sides of such a game get
            // it regardless of which team is passed in.
            if (isSimulated == false || competition.Id == Partie_Memoire.LigueJoueur || Equipes_SVC.EstCeQueJeControleCetteEquipe(objetMatch.EquipeHome) || Equipes_SVC.EstCeQueJeControleCetteEquipe(objetMatch.EquipeAway))
            {
                // Despite its name, the out value is the importance for whichever team was passed,
                // home or away.
                Phases_SVC.RechercherLaSituationDUneEquipeAvantUnMatch(competition, team, competition.Regles.RechercherPhaseDepuisId(objetMatch.IdPhase, true), objetMatch, out ImportanceGame importanceGameHome);

                return importanceGameHome;
            }
            else
            {
                // Cheap fallback for other games: competition type 2 gives NATIONAL, otherwise a
                // playoff game gives PLAYOFFS and anything else gives AUCUNE.
                if (objetMatch.Type_competition == 2)
                {
                    return ImportanceGame.NATIONAL;
                }
                else if (isPlayoffs)
                {
                    return ImportanceGame.PLAYOFFS;
                }
                else
                {
                    return ImportanceGame.AUCUNE;
                }
            }
        }

        /// <summary>
        /// Méthode permettant de créer la liste de joueurs de l'équipe pour un match simulé
        /// </summary>
        /// <param name="equ"></param>
        /// <param name="_cm"></param>
        /// <param name="competition"></param>
        public static void CreateCompositionSimule(EquipeMatchSimule equ, CalendrierMatch _cm, Competition competition)
        {
            try
            {
                List<CompositionEquipe> list_cp = new List<CompositionEquipe>();
                // Only the player's club or national team tries its saved compositions; every
                // other team starts from an empty list and goes straight to generation.
                if (equ.ObjetEquipe.IdEquipe == Partie_Memoire.Equipe_id || equ.ObjetEquipe.IdEquipe == Partie_Memoire.EquipeNationaleId)
                {
                    list_cp = Tactiques_SVC.RechercherLesCompositionsDeLEquipe(equ.ObjetEquipe.IdEquipe);
                }
                // A saved lineup is kept only if it is non-empty and the first item of
                // VerifierLaComposition's result is true; otherwise a lineup is generated.
                if (list_cp.Count == 0 || !Tactiques_SVC.VerifierLaComposition(list_cp, competition, equ.ObjetEquipe.Sexe, true).Item1)
                {
                    // Because && binds tighter than ||, this reads as (competition is a
                    // CompetitionClub) or (the home team is an EquipeClub); both generators make
                    // the same CreerComposition call, so the choice mainly changes the log label
                    // on failure.
                    if (competition != null && competition is CompetitionClub || Equipes_SVC.RechercherEquipeParId(_cm.EquipeHome) is EquipeClub)
                    {
                        list_cp = CreerCompositionSimuleClubs(equ, _cm);
                    }
                    else
                    {
                        list_cp = CreerCompositionSimuleNationales(equ, _cm);
                    }
                }
                else
                {
                    // Saved compositions carry only player ids, so each entry gets a JoueurMatch
                    // built from the current player record for this competition and phase.
                    for (int i = 0; i < list_cp.Count; i++)
                    {
                        list_cp[i].JoueurObjetMatch = new JoueurMatch(Joueurs_SVC.RechercherJoueurParId(list_cp[i].IdJoueur), equ.ObjetEquipe.IdEquipe, _cm.IdCompetition, _cm.IdPhase, 0, list_cp[i]);
                    }
                }
                //dans le cas d'un club l'objet contient des informations de composition du joueur que nous n'avons pas
                //dans le cas d'une nationale , l'objet contient les informations du joueur qui pourrait jouer dans un club

                //cataloguer les joueurs par poste
                list_cp.RemoveAll(u => u.Poste == 7);
                // Entries with Poste 7 were removed just before this loop; each remaining entry is
                // handed to AjouterJoueur.
                for (int i = 0; i < list_cp.Count; i++)
                {
                    equ.AjouterJoueur(list_cp[i], _cm);
                }
                // Below five players the side cannot play. NbJoueur is then reassigned to the real
                // count, so a three-player side ends with continuer false and NbJoueur 3, which
                // DefaiteForfait's NbJoueur < 5 test still catches.
                if (equ.Joueurs.Count < 5)
                {
                    equ.continuer = false;
                    equ.NbJoueur = 0;
                }
                equ.NbJoueur = equ.Joueurs.Count;
            }
            catch (System.Exception e)
            {
                // An exception here leaves continuer untouched, so the side may still look
                // playable with whatever players were added before the failure.
                Monitoring.Exception(e, equ.GetType() + " > " + MethodInfoHelper.GetCurrentMethod("CreateCompositionSimule"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Returns an empty list if CreerComposition throws; the caller then adds no players, the
        /// side falls below five, and the game becomes a forfeit.
        /// </summary>
        public static List<CompositionEquipe> CreerCompositionSimuleClubs(EquipeMatchSimule equ, CalendrierMatch _cm)
        {
            List<CompositionEquipe> list_cp = new List<CompositionEquipe>();
            try
            {
                list_cp = Tactiques_SVC.CreerComposition(equ.ObjetEquipe.IdEquipe, _cm, false, out OffenseFormation _, false);
            }
            catch (System.Exception e)
            {
                Monitoring.Exception(e, equ.GetType() + " > " + MethodInfoHelper.GetCurrentMethod("CreerCompositionSimuleClubs"), Partie_Memoire.DateActuelle);
            }
            return list_cp;


        }

        /// <summary>
        /// Same CreerComposition call and arguments as the club version; only the logged method
        /// name differs.
        /// </summary>
        public static List<CompositionEquipe> CreerCompositionSimuleNationales(EquipeMatchSimule equ, CalendrierMatch _cm)
        {
            List<CompositionEquipe> list_cp = new List<CompositionEquipe>();
            try
            {
                list_cp = Tactiques_SVC.CreerComposition(equ.ObjetEquipe.IdEquipe, _cm, false, out OffenseFormation _, false);

            }
            catch (System.Exception e)
            {
                Monitoring.Exception(e, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("CreerCompositionSimuleNationales"), Partie_Memoire.DateActuelle);
            }
            return list_cp;
        }

        /// <summary>
        /// Settles a game prepared by CreateMatchSimule: it simulates the game when both sides can
        /// play and forfeits it otherwise, then handles playoff progression in both cases.
        /// </summary>
        public static void MAJResultat(MatchSimule ms)
        {
            try
            {
                // A single side with continuer false is enough to turn the whole game into a
                // forfeit.
                if (ms.Equipes[0].continuer && ms.Equipes[1].continuer)
                {
                    // The side playing at home is decided by Calendrier_SVC for this competition
                    // and can differ from index 0; if the id matches neither side, the field keeps
                    // its previous value, and InsertionStats uses it only when it is above -1.
                    int idEquipeHome = Calendrier_SVC.RechercherLEquipeQuiJoueADomicile(ms.ObjetMatch, ms.CompetitionDuMatch);
                    if (idEquipeHome == ms.Equipes[0].ObjetEquipe.IdEquipe)
                    {
                        ms.EquipeQuiJoueADomicile = 0;
                    }
                    else if (idEquipeHome == ms.Equipes[1].ObjetEquipe.IdEquipe)
                    {
                        ms.EquipeQuiJoueADomicile = 1;
                    }
                    // The margin from an earlier leg of a two-game series is passed to the
                    // simulation; it is 0 in every other case.
                    int mmMatch = VerifierMatchsAR(ms.ObjetMatch, ms.CompetitionDuMatch);
                    ms.SimulerMatch(mmMatch);
                    ms.TrouverStatPrelim();
                    ms.StatIndiv();
                    FaireHommeDuMatchSimule(ms, ms._random);
                    // The result is recorded only when the simulated score equals each side's
                    // summed stat points; on a mismatch no result or stats are stored, and no
                    // forfeit is declared either.
                    if (ms.ScoreHome == ms.Equipes[0].Stats.Points && ms.ScoreAway == ms.Equipes[1].Stats.Points)
                    {
                        InsertionStats(ms);
                        // Online standings receive only games in which one side is the player's
                        // club or national team.
                        if (ms.UserId != 10)
                        {
                            LibSVC.Online.OnlineStandings_SVC.AjouterUnMatch(ms);
                        }
                    }
                }
                else
                {
                    DefaiteForfait(ms);
                }
                // Runs after both branches, so forfeited playoff games still move the bracket
                // forward.
                if (ms.Playoffs)
                {
                    Competitions_SVC.AvancerVirerPlayoff(ms.ObjetMatch.IdMatch);
                }
            }
            catch (System.Exception e)
            {
                Monitoring.Exception(e, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("MAJResultat"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Compare le resultat de deux matchs afin d'identiier un possible avantage après le calcul des stats du joueurs (résultat retour)
        /// </summary>
        /// <param name="objetMatch">Le match concerné</param>
        /// <param name="competitionDuMatch"></param>
        /// <returns>so=0 (swift 0) si pas trouvé, so=x (ecart de point) si on a réussi à identifier l'ecart de points</returns>
        public static int VerifierMatchsAR(CalendrierMatch objetMatch, Competition competitionDuMatch)
        {
            // so stays 0 unless a two-game elimination series with a recorded result is found.
            int so = 0;
            try
            {
                if (objetMatch.IdPhase > 0 && competitionDuMatch != null)
                {
                    PhaseCompetition phaseMatch = competitionDuMatch.Regles.RechercherPhaseDepuisId(objetMatch.IdPhase, true);
                    // Only elimination phases with exactly two matches per series are considered;
                    // league phases and single or longer series return 0.
                    if (phaseMatch != null && phaseMatch is PhaseElimination && phaseMatch.NombreMatchs == 2)
                    {
                        byte mmj2 = (byte)objetMatch.Journee;
                        PlayoffsCorrespondance mm_p2 = Calendrier_SVC.RechercherPlayoffsCorrespondance(objetMatch.IdMatch);
                        // Gathers the games of the same round and series, matched on round, series
                        // index, year, conference, competition and phase.
                        List<PlayoffsCorrespondance> list_au0 = Calendrier_SVC.RechercherMatchsPlayoffsEnFonctionDuTourEtDeLaSerie(mmj2, mm_p2.IndexMatch, objetMatch.IdCompetition, mm_p2.Annee, mm_p2.Conference, objetMatch.IdPhase);

                        int gaw_so = 0;
                        int la_so = 0;
                        int cs = 0;
                        int ls = 0;

                        // For each game that has a result, cs and ls are taken from the point of
                        // view of objetMatch's home team (its own score, then the opponent's),
                        // swapping the scores when that team played away; only the last game with
                        // a result is kept.
                        for (int u = 0; u < list_au0.Count; u++)
                        {
                            ResultatMatch rm = Calendrier_SVC.RechercherResultatCompletMatch(list_au0[u].IdMatch);
                            if (rm != null)
                            {
                                if (Calendrier_SVC.RechercherMatchParId(list_au0[u].IdMatch).EquipeHome == objetMatch.EquipeHome)
                                {
                                    if (rm.ScoreHome > rm.ScoreAway)
                                    {
                                        gaw_so++;
                                    }
                                    else
                                    {
                                        la_so++;
                                    }
                                    cs = rm.ScoreHome;
                                    ls = rm.ScoreAway;
                                }
                                else
                                {
                                    if (rm.ScoreAway > rm.ScoreHome)
                                    {
                                        gaw_so++;
                                    }
                                    else
                                    {
                                        la_so++;
                                    }
                                    cs = rm.ScoreAway;
                                    ls = rm.ScoreHome;
                                }
                            }
                        }
                        // Worked example: if the current home team lost the first leg 70-82 on the
                        // road, cs=70 and ls=82, so so=12, a deficit of 12; had it won 90-80, so
                        // would be -10.
                        so = ls - cs;
                    }
                }
            }

            catch (System.Exception e)
            {
                Monitoring.Exception(e, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("VerifierMatchsAR"), Partie_Memoire.DateActuelle);
            }

            return so;
        }

        #region forfait

        /// <summary>
        /// Home forfeits if its id is 0 or it has fewer than five players; otherwise the away side
        /// forfeits, even when both sides are short.
        /// </summary>
        public static void DefaiteForfait(MatchSimule ms)
        {
            try
            {
                int winner = 0;
                int loser = 0;
                if (ms.Equipes[0].ObjetEquipe.IdEquipe == 0 || ms.Equipes[0].NbJoueur < 5)
                {
                    ms.ScoreHome = 0;
                    ms.ScoreAway = 30;
                    winner = ms.Equipes[1].ObjetEquipe.IdEquipe;
                    loser = ms.Equipes[0].ObjetEquipe.IdEquipe;
                }
                else
                {
                    ms.ScoreHome = 30;
                    ms.ScoreAway = 0;
                    winner = ms.Equipes[0].ObjetEquipe.IdEquipe;
                    loser = ms.Equipes[1].ObjetEquipe.IdEquipe;
                }
                // DefaiteParForfait works out the stored 30-0 score again from cm.EquipeHome and
                // the loser; the values set on ms only serve callers that read ms.
                DefaiteParForfait(loser, winner, ms.ObjetMatch, ms.Playoffs);
            }
            catch (System.Exception e)
            {
                Monitoring.Exception(e, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("DefaiteForfait"), Partie_Memoire.DateActuelle);
            }
        }



        /// <summary>
        /// Records a 30-0 forfeit, tells the player's club by message when it is involved, and
        /// closes the game through FinMatchs.
        /// </summary>
        public static void DefaiteParForfait(int equipe_qui_perd, int equipe_qui_gagne, CalendrierMatch cm, bool Playoff)
        {
            try
            {
                int sh = 30;
                int sa = 0;
                if (cm.EquipeHome == equipe_qui_perd)
                {
                    sa = 30;
                    sh = 0;
                }
                // The result is stored with zeros and a null per-quarter score list, since no game
                // was played.
                Matchs_SVC.InsererResultat(cm, Convert.ToInt16(sh), Convert.ToInt16(sa), 0,0,0, null);
                int idPartie = 0;
                // Equipe_id is read under MatchSimule._lock, the same lock object used by
                // MatchSimule.
                lock (MatchSimule._lock)
                {
                    idPartie = Partie_Memoire.Equipe_id;
                }


                // Only the player's club (Equipe_id, not the national team) gets a forfeit
                // message, and only when that id is positive; the loss and win cases use different
                // message keys and codes, and each names the opposing team.
                if (equipe_qui_perd == idPartie && idPartie > 0)
                {
                    string message_0 = "";
                    string message_1 = "";
                    message_0 = Localisation.GetStringFromResources("TITRE_LIGUE");
                    message_1 = Localisation.GetStringFromResources("MESSAGE_FORFAIT_1");
                    LibSVC.Messageries.Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, message_0, message_1, 16, equipe_qui_gagne, 0, 0, 0, 0, 0, 0, 0, 0);
                }
                else if (equipe_qui_gagne == idPartie && idPartie > 0)
                {
                    string message_0 = "";
                    string message_1 = "";
                    message_0 = Localisation.GetStringFromResources("TITRE_LIGUE");
                    message_1 = Localisation.GetStringFromResources("MESSAGE_FORFAIT_0");
                    LibSVC.Messageries.Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, message_0, message_1, 15, equipe_qui_perd, 0, 0, 0, 0, 0, 0, 0, 0);
                }

                // The standings and competition are updated with the teams in home/away order and
                // the forfeit score.
                Competitions_SVC.FinMatchs(cm, Equipes_SVC.RechercherEquipeParId(cm.EquipeHome), Equipes_SVC.RechercherEquipeParId(cm.EquipeAway), equipe_qui_gagne, equipe_qui_perd, sh, sa, Playoff, false);

            }
            catch (System.Exception e)
            {
                Monitoring.Exception(e, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("DefaiteParForfait"), Partie_Memoire.DateActuelle);
            }
        }

        #endregion




        #region MAJ

        /// <summary>
        /// Stores a played game: it simulates attendance, inserts stats, then the result, then
        /// closes the game; stats go first as the inline comment requires.
        /// </summary>
        public static void InsertionStats(MatchSimule ms)
        {
            try
            {
                // Attendance is simulated only for club games where the home index is known and
                // the home club's loaded Salle matches its own IdSalle.
                if (ms.Equipes[0].ObjetEquipe is EquipeClub && ms.EquipeQuiJoueADomicile > -1 &&
                    ((EquipeClub)ms.Equipes[ms.EquipeQuiJoueADomicile].ObjetEquipe).Salle != null &&
                    ((EquipeClub)ms.Equipes[ms.EquipeQuiJoueADomicile].ObjetEquipe).Salle.IdSalle == ((EquipeClub)ms.Equipes[ms.EquipeQuiJoueADomicile].ObjetEquipe).IdSalle)
                {
                    // The opposing side's index comes from Match.GetRankOtherTeam, and the home
                    // club id is passed twice.
                    Salle_SVC.simuAffluence(ms.ObjetMatch.IdSalle, ms.Equipes[ms.EquipeQuiJoueADomicile].ObjetEquipe.IdEquipe, ms.Equipes[ms.EquipeQuiJoueADomicile].ObjetEquipe.IdEquipe, ms.Equipes[(int)Match.GetRankOtherTeam((byte)ms.EquipeQuiJoueADomicile)].ObjetEquipe.IdEquipe, ms.ObjetMatch.Type_competition, ms.ObjetMatch.DateDuMatch, ms.ObjetMatch, ms.Equipes[ms.EquipeQuiJoueADomicile].ImportanceGameForTeam, ms.Equipes[ms.EquipeQuiJoueADomicile].ImportanceGameForTeamCoefficient, ms.CompetitionDuMatch);
                }
                //doit être exécuté avant calcul stat pour eviter un match 0/0
                InsererStats(ms);
            }
            catch (System.Exception e)
            {
                Monitoring.Exception(e, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("InsertionStats"), Partie_Memoire.DateActuelle);
            }
            // InsererResultat sits outside both try blocks, so an exception from it reaches
            // MAJResultat's handler and skips FinMatchs.
            InsererResultat(ms.ObjetMatch, Convert.ToInt16(ms.ScoreHome), Convert.ToInt16(ms.ScoreAway), ms.HommeDuMatch, 0, 0, ms.ScoresParQT);
            try
            {
                int winner = 0;
                int loser = 0;
                // A tie falls to the else branch, making side 0 the winner.
                if (ms.ScoreAway > ms.ScoreHome)
                {
                    winner = ms.Equipes[1].ObjetEquipe.IdEquipe;
                    loser = ms.Equipes[0].ObjetEquipe.IdEquipe;

                }
                else
                {
                    winner = ms.Equipes[0].ObjetEquipe.IdEquipe;
                    loser = ms.Equipes[1].ObjetEquipe.IdEquipe;
                }
                // When the player's national team played, the notes of its players and its youth
                // players are released.
                if (ms.Equipes[0].ObjetEquipe.IdEquipe == Partie_Memoire.EquipeNationaleId || ms.Equipes[1].ObjetEquipe.IdEquipe == Partie_Memoire.EquipeNationaleId)
                {
                    AfficherNotes_SVC.LibererLesNotesDesJoueurs(Equipes_SVC.RechercherTousLesJoueursDeLEquipeEtDeLEquipeEspoir(Partie_Memoire.EquipeNationaleId));
                }

                // FinMatchs receives the teams in index order, home first, along with the winner,
                // the loser and the simulated score.
                Competitions_SVC.FinMatchs(ms.ObjetMatch, ms.Equipes[0].ObjetEquipe, ms.Equipes[1].ObjetEquipe, winner, loser, ms.ScoreHome, ms.ScoreAway, ms.Playoffs, false);
            }
            catch (System.Exception e)
            {
                Monitoring.Exception(e, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("InsertionStats"), Partie_Memoire.DateActuelle);
            }
        }








        #endregion

    }
}
