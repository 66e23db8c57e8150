/*
 * Applies the outcome of a simulated match to the game state. InsererStats goes through both sides
 * of a MatchSimule player by player. For each player it stores statistics, updates satisfaction,
 * fatigue and form for playable teams, rolls and records injuries with their notifications, and
 * finally lowers the morale of fit squad members left off the sheet. FaireHommeDuMatchSimule picks
 * the top player across both sides, and InsererResultat persists the final score and may publish
 * it as a news item. Shared state is read from Partie_Memoire (current date, controlled team ids,
 * player league, random generator), and failures are logged through Monitoring instead of being
 * rethrown.
 */
using LibCONSTANTES.Competitions;
using LibDAO.Matchs;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Contrats;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Nationales;
using LibMETIER.Joueurs;
using LibMETIER.Joueurs.Blessures;
using LibMETIER.Joueurs.Morals;
using LibMETIER.Joueurs.Morals.Negatifs;
using LibMETIER.Joueurs.Morals.Positifs;
using LibMETIER.Matchs;
using LibMETIER.Matchs.Simule;
using LibMETIER.Persons;
using LibMETIER.Simulations;
using LibMETIER.Statistiques;
using LibSVC.Comparaisons;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Competitions.Nationales;
using LibSVC.Contrats;
using LibSVC.Design;
using LibSVC.Entrainements;
using LibSVC.Equipes;
using LibSVC.Joueurs;
using LibSVC.Matchs;
using LibSVC.Messageries;
using LibSVC.Persons;
using LibSVC.Simulations;
using LibSVC.Statistiques;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LibSVC.Matchs
{
    /// <summary>
    /// Les utilitaires sur les matchs
    /// </summary>
    public partial class Matchs_SVC
    {
        #region PARTIE VIRTUELLE

        /// <summary>
        /// Handles side 0 and then side 1 of ms. For each listed player, stats are stored first,
        /// then satisfaction and the injury roll (playable teams only), then training gains, then
        /// injury consequences. Bench satisfaction runs after all listed players because it needs
        /// the highest average found among them. An exception in the injury section is logged and
        /// the loop moves on to the next player. Any other exception reaches the outer catch and
        /// stops all remaining players and sides.
        /// </summary>
        public static void InsererStats(MatchSimule ms)
        {
            try
            {
                // The average-level record is looked up only for club competitions; for any other
                // competition type cnm stays null and is passed as null to the training update.
                CompetitionNiveauMoyen cnm = ms.CompetitionDuMatch is CompetitionClub ? CompetitionNiveauMoyen_SVC.RechercherCompetitionNiveauMoyen(ms.CompetitionDuMatch) : null;

                // Index 0 and 1 are the two sides; the opponent of side i is the other index, as
                // used for the record messages.
                for (int i = 0; i <= 1; i++)
                {
                    // Ends as the highest EtatCivil.Moyenne among this side's listed players,
                    // starting from 0, and later becomes the threshold for judging players left
                    // out.
                    double moyenne = 0;

                    bool joueable = Equipes_SVC.EstCeQuUneEquipeEstJouable(ms.Equipes[i].ObjetEquipe);

                    int id_competition = 0;
                    int index = 0;

                    // Any competition id of zero or below is stored as 0 in the player statistics.
                    if (ms.ObjetMatch.IdCompetition > 0)
                    {
                        id_competition = ms.ObjetMatch.IdCompetition;
                    }
                    else
                    {
                        id_competition = 0;
                    }

                    // Snapshot of this side's match players, used for teammate comparisons in
                    // satisfaction handling, for record messages and to tell who was left off the
                    // sheet.
                    List<JoueurMatch> _joueurs = ms.Equipes[i].Joueurs.Select(u => u.JoueurObjetMatch).ToList();

                    // A team is matched to home or away by comparing its id with EquipeHome and
                    // EquipeAway; on a draw both flags stay false.
                    bool gagne = (ms.ObjetMatch.EquipeHome == ms.Equipes[i].ObjetEquipe.IdEquipe && ms.ScoreHome > ms.ScoreAway) || (ms.ObjetMatch.EquipeAway == ms.Equipes[i].ObjetEquipe.IdEquipe && ms.ScoreAway > ms.ScoreHome);
                    bool perd = (ms.ObjetMatch.EquipeHome == ms.Equipes[i].ObjetEquipe.IdEquipe && ms.ScoreHome < ms.ScoreAway) || (ms.ObjetMatch.EquipeAway == ms.Equipes[i].ObjetEquipe.IdEquipe && ms.ScoreAway < ms.ScoreHome);

                    // Record messages are prepared only for a team the player controls, comparing
                    // its players with the opposing side's players.
                    if (Equipes_SVC.EstCeQueJeControleCetteEquipe(ms.Equipes[i].ObjetEquipe))
                    {
                        List<JoueurMatch> _joueurs_adverses = ms.Equipes[i == 0 ? 1 : 0].Joueurs.Select(u => u.JoueurObjetMatch).ToList();
                        EnvoyerLesMessagesPourLesRecordsDeMonEquipe(ms.ObjetMatch, ms.CompetitionDuMatch, ms.Equipes[i].ObjetEquipe, _joueurs, _joueurs_adverses);
                    }


                    // Walks players by index up to NbJoueur through GetJoueur, so index has to be
                    // advanced at the end of every pass, including after a caught injury
                    // exception.
                    while (index < ms.Equipes[i].NbJoueur)
                    {
                        JoueurMatch jm = ms.Equipes[i].GetJoueur(index);

                        if (moyenne < jm.ObjetJoueur.EtatCivil.Moyenne)
                        {
                            moyenne = jm.ObjetJoueur.EtatCivil.Moyenne;
                        }

                        // The last argument is passed as false for every player stored here.
                        Statistiques_SVC.AjouterStatistiqueJoueur(
                            jm.Stats,
                            ms.ObjetMatch.IdMatch, 
                            jm.ObjetJoueur.EtatCivil.IdJoueur, 
                            ms.Equipes[i].ObjetEquipe.IdEquipe, 
                            id_competition, 
                            ms.ObjetMatch.Type_competition, 
                            ms.ObjetMatch.Pays_id, 
                            jm.CinqDepart, 
                            ms.ObjetMatch.IdPhase, 
                            false
                            );

                        // Satisfaction, the injury roll and fatigue/form changes happen only for
                        // teams accepted by EstCeQuUneEquipeEstJouable; statistics and training
                        // gains apply to every team.
                        if (joueable)
                        {
                            // Runs before this match's injury roll, so it sees the player's injury
                            // state from before the roll below.
                            GererLaSatisfactionDeFinDeMatch(ms.CompetitionDuMatch, jm.ObjetJoueur, jm.Stats, ms.Equipes[i].ObjetEquipe, ms.Equipes[i].Coach.CoachObjet, _joueurs, ms.Regles, gagne, perd);

                            double max = 3;
                            // Linear in fatigue: 0.8973 at Fatigue 0, 1.0593 at Fatigue 20 and
                            // 1.7073 at Fatigue 100, so a more tired player is more exposed.
                            double taux_exposition_blessure = -0.0081 * (100 - jm.ObjetJoueur.EtatDuJoueur.Fatigue) + 1.7073;
                            // Grows exponentially with FrequenceBlessureMatch: about 0.43 at 0 and
                            // about 1.11 at 10.
                            double taux_blessure_prevenance = 0.4307 * Math.Exp(0.0946 * jm.ObjetJoueur.Attributs.FrequenceBlessureMatch);
                            double coeff_blesse = 1;

                            // A player already flagged as injured has the probability doubled.
                            if (jm.ObjetJoueur.Blesse != 0) {
                                coeff_blesse = 2;
                            }

                            // Worked example: Fatigue 20, FrequenceBlessureMatch 10 and no current
                            // injury give 3 × 1 × 1.0593 × 1.1092 ≈ 3.52.
                            double proba = (max) * (coeff_blesse) * (taux_exposition_blessure) * (taux_blessure_prevenance);

                            // Next(0, 101) returns 0 to 100. With proba 3.52 the draws 0, 1, 2 and
                            // 3 succeed, a chance of 4 in 101. A proba below 0 never succeeds, and
                            // one of 100 or more always does.
                            if (Partie_Memoire.random.Next(0, 101) <= proba)
                            {
                                // Once injured, one draw in four (the value 3) sets Blesse to 2;
                                // the other three set it to 1.
                                if (Partie_Memoire.random.Next(0, 4) == 3)
                                {
                                    jm.Blesse = 2;
                                }
                                else
                                {
                                    jm.Blesse = 1;
                                }
                            }

                            //Fatigue, forme des joueurs de l'équipe
                            EtatJoueurs_SVC.ModifierFormeEtFatigueJoueurApresMatch(ms.Equipes[i].ObjetEquipe, jm.Stats);
                        }

                        //Statistiques, Entrainement, moyenne des joueurs
                        Entrainement_SVC.AugmenterStatistiquesJoueurApresMatch(jm.Stats, cnm);


                        try
                        {
                            //BLESSURES
                            Blessure blessure = Blessure.FindInjuryGames(jm.Blesse, jm.ObjetJoueur);
                            // FindInjuryGames receives jm.Blesse, which the roll above sets for
                            // playable teams. A null result means no injury is recorded for this
                            // player and the rest of the block is skipped.
                            if (blessure != null)
                            {
                                Blessures_SVC.AjouterFacteurMoralRepetitionBlessure(jm.ObjetJoueur);

                                // The upper bound is JourMax + 1 because Next excludes its upper
                                // bound, so the duration runs from JourMini to JourMax inclusive.
                                int temps_indisponibilite = Partie_Memoire.random.Next(blessure.JourMini, blessure.JourMax + 1);

                                // The history entry bh carries the duration that the notification
                                // rules below compare through DureeBlessure.
                                BlessureHistorique bh = Blessures_SVC.AjouterBlessureHistorique(jm.ObjetJoueur, ms.ObjetMatch.DateDuMatch, temps_indisponibilite, blessure);

                                // Sets the player's stored injury state to 2, whatever value
                                // between 1 and 2 was drawn on jm.Blesse.
                                Blessures_SVC.UpdateBlessureJoueur(jm.ObjetJoueur, 2);

                                // The branches form one else-if chain, so only the first one that
                                // matches runs. The player's own club or national team gets an
                                // email and a news item. Otherwise, a long injury of a contracted
                                // squad member triggers a replacement search. Otherwise, club and
                                // national-team rules decide whether a news item is posted.
                                // Example: a 50-day injury at another club with a contract in
                                // progress goes to the replacement search and posts no news.
                                if (ms.Equipes[i].ObjetEquipe.IdEquipe == Partie_Memoire.Equipe_id || ms.Equipes[i].ObjetEquipe.IdEquipe == Partie_Memoire.EquipeNationaleId)
                                {
                                    string exp = Localisation.GetStringFromResources("EMAIL_PREPARATEUR");
                                    string sujet = Localisation.GetStringFromResources("SUJET_BLESSURE").Replace("#j1", jm.ObjetJoueur.EtatCivil.Joueur_nom);
                                    Messagerie_SVC.envoyerEmail(
                                                                Partie_Memoire.DateActuelle, 
                                                                exp, 
                                                                sujet, 
                                                                5002,
                                                                jm.ObjetJoueur.EtatCivil.IdJoueur, 
                                                                blessure.Id, 
                                                                temps_indisponibilite, 
                                                                ms.Equipes[i].ObjetEquipe.IdEquipe, 
                                                                0,  
                                                                0, 
                                                                0, 
                                                                0, 
                                                                0
                                                                );
                                    SimulationInformations_SVC.AjouterInformation(new SimulationInformation(jm.ObjetJoueur, bh, (byte)10));
                                }
                                else if (bh.DureeBlessure > 45 && jm.ObjetJoueur.EtatCivil.IdEquipe == ms.Equipes[i].ObjetEquipe.IdEquipe && Contrats_SVC.RechercherContratJoueurEnCours(jm.ObjetJoueur.EtatCivil.IdJoueur) != null)
                                {
                                    // Reached only for teams the player does not control, when the
                                    // injury lasts over 45 days, the player still belongs to this
                                    // team and a contract is in progress.
                                    BesoinJoueurEquipe_SVC.RechercherUnPigisteMedical(jm.ObjetJoueur, bh.DureeBlessure);
                                }
                                else if (ms.Equipes[i].ObjetEquipe is EquipeClub && ((EquipeClub)ms.Equipes[i].ObjetEquipe).ChampionnatId > 0)
                                {
                                    // In the player's own league, any injury over 14 days is
                                    // posted with value 9. In another championship that passes
                                    // EstCeQueLeChampionnatEstJouable, only injuries over 30 days
                                    // are posted.
                                    int id_comp = ((EquipeClub)ms.Equipes[i].ObjetEquipe).ChampionnatId;
                                    if (id_comp == Partie_Memoire.LigueJoueur && bh.DureeBlessure > 14)
                                    {
                                        SimulationInformations_SVC.AjouterInformation(new SimulationInformation(jm.ObjetJoueur, bh, (byte)9));
                                    }
                                    else if (Competitions_SVC.EstCeQueLeChampionnatEstJouable(id_comp) && bh.DureeBlessure > 30)
                                    {
                                        // The value is 4, raised to 6 beyond 42 days; for example
                                        // 35 days gives 4 and 60 days gives 6.
                                        byte iteration = (byte)(4 + ((bh.DureeBlessure > 42) ? 2 : 0));
                                        SimulationInformations_SVC.AjouterInformation(new SimulationInformation(jm.ObjetJoueur, bh, iteration));
                                    }
                                }
                                else if(ms.Equipes[i].ObjetEquipe is EquipeNationale && bh.DureeBlessure >= 14)
                                {
                                    // National teams post injuries of at least 14 days with 6, or
                                    // 8 beyond 42 days; for example 14 days gives 6 and 50 days
                                    // gives 8.
                                    byte iteration = (byte)(6 + ((bh.DureeBlessure > 42) ? 2 : 0));
                                    SimulationInformations_SVC.AjouterInformation(new SimulationInformation(jm.ObjetJoueur, bh, iteration));
                                }

                                // Runs after the chain and independently of it: national teams
                                // other than Partie_Memoire.EquipeNationaleId replace the injured
                                // player.
                                if (ms.Equipes[i].ObjetEquipe is EquipeNationale && ms.Equipes[i].ObjetEquipe.IdEquipe != Partie_Memoire.EquipeNationaleId)
                                {
                                    EquipesNationales_SVC.RemplacerUnJoueurSuiteAUneBlessure(jm.ObjetJoueur, ms.Equipes[i].ObjetEquipe);
                                }

                                // League news is sent for any competition with a positive id,
                                // whichever notification branch ran before, and uses the player's
                                // short name in the subject.
                                if (ms.ObjetMatch.IdCompetition > 0)
                                {
                                    int id_comp = ms.ObjetMatch.IdCompetition;
                                    string sujet = Localisation.GetStringFromResources("SUJET_BLESSURE").Replace("#j1", jm.ObjetJoueur.EtatCivil.NomCourt);
                                    InformationsChampionnat_SVC.envoyerInformationLigue(
                                                                Partie_Memoire.DateActuelle,
                                                                id_comp,
                                                                sujet,
                                                                8,
                                                                jm.ObjetJoueur.EtatCivil.IdJoueur,
                                                                jm.ObjetJoueur.EtatCivil.IdEquipe,
                                                                blessure.Id,
                                                                temps_indisponibilite,  
                                                                0,
                                                                0,
                                                                0,
                                                                0,
                                                                0,
                                                                string.Empty
                                                                );
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Logged per player, so one failing injury does not stop the remaining
                            // players of the side.
                            Monitoring.Exception(ex, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("InsererStats"), Partie_Memoire.DateActuelle);
                        }
                        index++;
                    }


                    // Called once per side after all listed players, with the highest average
                    // found; roster players missing from _joueurs are judged against it.
                    GererLaSatisfactionDesJoueursHorsDeLaFeuille(ms.CompetitionDuMatch, ms.Equipes[i].ObjetEquipe, ms.Equipes[i].Coach.CoachObjet, _joueurs, moyenne);
                }
            }
            catch (Exception ex)
            {
                // Catches everything outside the per-player injury block; the remaining players
                // and the other side are then left unprocessed.
                Monitoring.Exception(ex, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("InsererStats"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Gathers every non-null match player of both sides and sorts them with
        /// TrierStatistiquesParValeurHommeDuMatchDesc. It then stores the id of the first one in
        /// HommeDuMatch. If neither side has a player, HommeDuMatch keeps its previous value.
        /// </summary>
        public static void FaireHommeDuMatchSimule(MatchSimule ms, Random r)
        {
            try
            {
                List<JoueurMatch> _joueurs = new List<JoueurMatch>();

                for (int i = 0; i <= 1; i++)
                {
                    for (int j = 0; j < ms.Equipes[i].Joueurs.Count; j++)
                    {
                        if(ms.Equipes[i].Joueurs[j] != null)
                        {
                            _joueurs.Add(ms.Equipes[i].Joueurs[j].JoueurObjetMatch);
                        }
                    }
                }

                // Descending order puts the highest-ranked player at index 0.
                _joueurs.Sort(ComparaisonStatistiques.TrierStatistiquesParValeurHommeDuMatchDesc);

                if (_joueurs.Count > 0)
                {
                    ms.HommeDuMatch = _joueurs[0].ObjetJoueur.EtatCivil.IdJoueur;
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("FaireHommeDuMatchSimule"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Persists the final score, quarter scores, player of the match and largest leads through
        /// Matchs_DAO, then may add a news item about the result.
        /// </summary>
        public static void InsererResultat(CalendrierMatch game, short ScoreHome, short ScoreAway, int homme_du_match, short avance_max_home, short avance_max_away, List<ScoreQT> scoreQT)
        {
            ResultatMatch resultat = new ResultatMatch(game.IdMatch, ScoreHome, ScoreAway, homme_du_match, avance_max_home, avance_max_away, scoreQT);
            
            Matchs_DAO.InsererResultat(resultat);

            //3 = Amical / 2 = Coupe / 1 = championnat / 0 = Tournoi
            if (game.Type_competition == 2 || simulation.match_equipe == null || simulation.match_equipe.IdCompetition != game.IdCompetition)
            {
                // The news item is considered only when the competition type is 2, when
                // simulation.match_equipe is null, or when it belongs to another competition than
                // game. It is then added only if both scores are above zero.
                if (resultat.ScoreHome > 0 && resultat.ScoreAway > 0)
                {

                    // Uses 10 when the match belongs to Partie_Memoire.LigueJoueur and 5
                    // otherwise.
                    SimulationInformations_SVC.AjouterInformation(new SimulationInformation(resultat, game, (byte)(game.IdCompetition == Partie_Memoire.LigueJoueur ? 10 : 5)));
                }
            }
        }

        /// <summary>
        /// Adjusts the morale of squad players who were not on the match sheet by comparing each
        /// one's average with moyenne_min, the highest average among the listed players. Nothing
        /// happens when competition.Id is 0 or below.
        /// </summary>
        private static void GererLaSatisfactionDesJoueursHorsDeLaFeuille(Competition competition, Equipe equipe, Person coach, List<JoueurMatch> _joueurs, double moyenne_min)
        {
            try
            {
                if (competition.Id > 0)
                {
                    // Roster ids missing from _joueurs are loaded with RechercherJoueurParId. They
                    // are kept only when not injured, with Forme above 65 and Fatigue below 20, so
                    // unfit players are not penalised.
                    List<Joueur> _joueurs_hors_feuille = equipe.ListeJoueurs
                                                   .Where(u => _joueurs.FindIndex(v => v.ObjetJoueur.EtatCivil.IdJoueur == u) == -1)
                                                   .Select(u => Joueurs_SVC.RechercherJoueurParId(u)).Where(u => u.Blesse == 0 && u.EtatDuJoueur.Forme > 65 && u.EtatDuJoueur.Fatigue < 20).ToList();

                    for (int i = 0; i < _joueurs_hors_feuille.Count; i++)
                    {
                        FacteurMoral fm;

                        // There are two bands: more than 2 points above the best listed player is
                        // the strong case, more than 0.5 is the mild case, and anything else is
                        // left untouched. Example with moyenne_min 72: 74.5 is strong, 73 is mild
                        // and 72.4 is ignored.
                        if(_joueurs_hors_feuille[i].EtatCivil.Moyenne > moyenne_min + 2)
                        {
                            // A positive playing-time factor, if present, absorbs the penalty
                            // before any negative factor is created.
                            fm = _joueurs_hors_feuille[i].EtatDuJoueur.ListeFacteursMoral.Where(u => u is FacteurMoralPositifTempsJeu).FirstOrDefault();

                            // In the strong case the positive factor is lowered twice when its
                            // iteration is above 1; at 1 or below it is removed instead.
                            if (fm != null && fm.Iteration > 1)
                            {
                                fm.BaisserIteration(Partie_Memoire.DateActuelle, _joueurs_hors_feuille[i]);
                                fm.BaisserIteration(Partie_Memoire.DateActuelle, _joueurs_hors_feuille[i]);
                                EtatJoueurs_SVC.PersisterFacteurMoral(fm);
                            }
                            else if (fm != null)
                            {
                                EtatJoueurs_SVC.SupprimerFacteurMoral(fm, _joueurs_hors_feuille[i]);
                            }
                            else
                            {
                                // Without a positive factor, a negative playing-time factor is
                                // created with 1 as its starting argument. The instance returned
                                // by AjouterMoralJoueur is the one checked and updated below.
                                fm = new FacteurMoralNegatifTempsDeJeu(_joueurs_hors_feuille[i].EtatCivil.IdJoueur, Partie_Memoire.DateActuelle, 1, _joueurs_hors_feuille[i]);
                                fm = EtatJoueurs_SVC.AjouterMoralJoueur(_joueurs_hors_feuille[i], fm);

                                // An email goes out only when the factor has reached
                                // NombreIterationMax, the team is one the player controls, and the
                                // last such email is over 35 days old. DateDernierMail is then
                                // stamped and persisted, so the next email waits another 35 days.
                                if (fm.Iteration == fm.NombreIterationMax)
                                {
                                    if (equipe.IdEquipe == Partie_Memoire.Equipe_id || equipe.IdEquipe == Partie_Memoire.EquipeNationaleId)
                                    {
                                        if (fm.DateDernierMail < Partie_Memoire.DateActuelle.AddDays(-35))
                                        {
                                            string sexe = Design_SVC.RechercherStringSexe(_joueurs_hors_feuille[i].EtatCivil.Sexe);
                                            Messagerie_SVC.envoyerEmail(
                                                                            Partie_Memoire.DateActuelle,
                                                                            _joueurs_hors_feuille[i].EtatCivil.NomComplet,
                                                                            Localisation.GetStringFromResources("SUJET_MESSAGE_129" + sexe).Replace("#j1", _joueurs_hors_feuille[i].EtatCivil.NomCourt),
                                                                            129,
                                                                            string.Empty,
                                                                            _joueurs_hors_feuille[i].EtatCivil.IdJoueur,
                                                                            0,
                                                                            0,
                                                                            0,
                                                                            0,
                                                                            0,
                                                                            0,
                                                                            0
                                                                        );
                                            fm.DateDernierMail = Partie_Memoire.DateActuelle;
                                            EtatJoueurs_SVC.PersisterFacteurMoral(fm);
                                        }
                                    }
                                }

                                // The coach relationship suffers only when a negative factor was
                                // added, with weight 2 in the strong case.
                                ImpactNegatifSurLaRelationAvecLeCoach(coach, _joueurs_hors_feuille[i], 2);
                            }
                        }
                        else if (_joueurs_hors_feuille[i].EtatCivil.Moyenne > moyenne_min + 0.5)
                        {
                            fm = _joueurs_hors_feuille[i].EtatDuJoueur.ListeFacteursMoral.Where(u => u is FacteurMoralPositifTempsJeu).FirstOrDefault();

                            // In the mild case the positive factor is lowered once while its
                            // iteration is above 0, and removed at 0 or below.
                            if (fm != null && fm.Iteration > 0)
                            {
                                fm.BaisserIteration(Partie_Memoire.DateActuelle, _joueurs_hors_feuille[i]);
                                EtatJoueurs_SVC.PersisterFacteurMoral(fm);
                            }
                            else if (fm != null)
                            {
                                EtatJoueurs_SVC.SupprimerFacteurMoral(fm, _joueurs_hors_feuille[i]);
                            }
                            else
                            {
                                // Same flow as the strong case, but created with 0 as the starting
                                // argument.
                                fm = new FacteurMoralNegatifTempsDeJeu(_joueurs_hors_feuille[i].EtatCivil.IdJoueur, Partie_Memoire.DateActuelle, 0, _joueurs_hors_feuille[i]);
                                fm = EtatJoueurs_SVC.AjouterMoralJoueur(_joueurs_hors_feuille[i], fm);

                                if (fm.Iteration == fm.NombreIterationMax)
                                {
                                    if (equipe.IdEquipe == Partie_Memoire.Equipe_id || equipe.IdEquipe == Partie_Memoire.EquipeNationaleId)
                                    {
                                        if (fm.DateDernierMail < Partie_Memoire.DateActuelle.AddDays(-35))
                                        {
                                            string sexe = Design_SVC.RechercherStringSexe(_joueurs_hors_feuille[i].EtatCivil.Sexe);
                                            Messagerie_SVC.envoyerEmail(
                                                                            Partie_Memoire.DateActuelle,
                                                                            _joueurs_hors_feuille[i].EtatCivil.NomComplet,
                                                                            Localisation.GetStringFromResources("SUJET_MESSAGE_129" + sexe).Replace("#j1", _joueurs_hors_feuille[i].EtatCivil.NomCourt),
                                                                            129,
                                                                            string.Empty,
                                                                            _joueurs_hors_feuille[i].EtatCivil.IdJoueur,
                                                                            0,
                                                                            0,
                                                                            0,
                                                                            0,
                                                                            0,
                                                                            0,
                                                                            0
                                                                            );
                                            fm.DateDernierMail = Partie_Memoire.DateActuelle;
                                            EtatJoueurs_SVC.PersisterFacteurMoral(fm);
                                        }
                                    }
                                }
                                // Weight 1 for the mild case.
                                ImpactNegatifSurLaRelationAvecLeCoach(coach, _joueurs_hors_feuille[i], 1);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("GererLaSatisfactionDesJoueursHorsDeLaFeuille"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Works out where a non-injured player stands among the match list, both by average and by
        /// playing time. It passes these counts to the playing-time, performance and
        /// win/loss-streak satisfaction handlers.
        /// </summary>
        private static void GererLaSatisfactionDeFinDeMatch(Competition competition, Joueur joueur, StatistiquesJoueur statistiquesJoueur, Equipe equipe, Person coach, List<JoueurMatch> list, ReglesCompetition regles, bool equipe_qui_gagne, bool equipe_qui_perd)
        {
            try
            {
                // Skipped only when the competition Id is 71, the phase is below 2 and the team is
                // not Partie_Memoire.Equipe_id; in every other combination the player is
                // processed.
                if (competition.Id != 71 || statistiquesJoueur.IdPhase >= 2 || equipe.IdEquipe == Partie_Memoire.Equipe_id)
                {
                    // Uses the player's stored injury flag, not the value drawn for this match,
                    // which is rolled later.
                    if (joueur.Blesse == 0)
                    {
                        int nb_joueur_equipe_plus_forte = 0;
                        int nb_joueur_equipe_plus_forte_chaud = 0;
                        int nb_joueur_equipe_moins_forte_chaud = 0;
                        // Counts teammates, leaving out the player by id. plus_forte counts higher
                        // averages, plus_forte_chaud those more than 0.3 higher, and
                        // moins_forte_chaud those equal or lower by less than 0.3.
                        foreach (var jm in list)
                        {
                            if (joueur.EtatCivil.IdJoueur != jm.ObjetJoueur.EtatCivil.IdJoueur)
                            {
                                if (joueur.EtatCivil.Moyenne < jm.ObjetJoueur.EtatCivil.Moyenne)
                                {
                                    nb_joueur_equipe_plus_forte++;
                                    if (joueur.EtatCivil.Moyenne < jm.ObjetJoueur.EtatCivil.Moyenne - 0.3)
                                    {
                                        nb_joueur_equipe_plus_forte_chaud++;
                                    }
                                }
                                else if (joueur.EtatCivil.Moyenne < jm.ObjetJoueur.EtatCivil.Moyenne + 0.3)
                                {
                                    nb_joueur_equipe_moins_forte_chaud++;
                                }
                            }
                        }

                        // After this sum, moins_forte_chaud counts every teammate whose average is
                        // above the player's minus 0.3. Example: a player at 70.0 against 71,
                        // 70.2, 69.8 and 69.5 gives plus_forte 2, plus_forte_chaud 1 and
                        // moins_forte_chaud 1 + 2 = 3.
                        nb_joueur_equipe_moins_forte_chaud += nb_joueur_equipe_plus_forte;

                        // Divides TempsDeJeu by 1000 and then by 60, turning milliseconds into
                        // minutes, so the bands below are in minutes.
                        double tdj = (double)statistiquesJoueur.TempsDeJeu / 1000 / 60;

                        int nb_joueur_equipe_plus_forte_tdj = 0;
                        int nb_joueur_equipe_plus_forte_chaud_tdj = 0;
                        int nb_joueur_equipe_moins_forte_chaud_tdj = 0;
                        // Same three counts by playing time, with a 4-minute band in place of 0.3
                        // points of average.
                        foreach (var jm in list)
                        {
                            if (joueur.EtatCivil.IdJoueur != jm.ObjetJoueur.EtatCivil.IdJoueur)
                            {
                                double tdj_xx = (double)jm.Stats.TempsDeJeu / 1000 / 60;

                                if (tdj < tdj_xx)
                                {
                                    nb_joueur_equipe_plus_forte_tdj++;
                                    if (tdj < tdj_xx - 4)
                                    {
                                        nb_joueur_equipe_plus_forte_chaud_tdj++;
                                    }
                                }
                                else if (tdj < tdj_xx + 4)
                                {
                                    nb_joueur_equipe_moins_forte_chaud_tdj++;
                                }
                            }
                        }

                        // Afterwards this counts every teammate who played more than the player's
                        // time minus 4 minutes.
                        nb_joueur_equipe_moins_forte_chaud_tdj += nb_joueur_equipe_plus_forte_tdj;

                        // The current contract is fetched once and shared by the two handlers that
                        // take it; when no contract is in progress it can be null.
                        ContratJoueur cj = Contrats_SVC.RechercherContratJoueurEnCours(joueur.EtatCivil.IdJoueur);

                        GererLaSatisfactionTempsDeJeu(competition, joueur, cj, statistiquesJoueur, equipe, coach, list, regles, nb_joueur_equipe_plus_forte, nb_joueur_equipe_plus_forte_chaud, nb_joueur_equipe_moins_forte_chaud, nb_joueur_equipe_plus_forte_tdj, nb_joueur_equipe_plus_forte_chaud_tdj, nb_joueur_equipe_moins_forte_chaud_tdj);

                        GererLaSatisfactionSurLesPerformances(competition, joueur, cj, statistiquesJoueur, equipe, list, nb_joueur_equipe_plus_forte, nb_joueur_equipe_plus_forte_chaud, nb_joueur_equipe_moins_forte_chaud, nb_joueur_equipe_plus_forte_tdj, nb_joueur_equipe_plus_forte_chaud_tdj, nb_joueur_equipe_moins_forte_chaud_tdj);

                        // Streak handling receives the win and loss flags; both false means a
                        // draw.
                        GererLaSatisfactionSurLesSeriesDeVictoiresDefaites(competition, joueur, statistiquesJoueur, equipe, list, equipe_qui_gagne, equipe_qui_perd);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("GererLaSatisfactionDeFinDeMatch"), Partie_Memoire.DateActuelle);
            }
        }

        #endregion
    }
}
