/*
 * Keeps, for each team, a Satisfaction record with supporter and board satisfaction plus
 * championship and world renown, read and written through Satisfaction_DAO. The match handlers
 * change the winner's and loser's records in place through ref parameters and do not save them.
 * The monthly and season-end passes load each record, run a fixed chain of adjustments and save
 * it, and at season end they also roll club budgets forward. Board satisfaction and a weighted
 * average of goal notes then drive coach firing, warnings and contract renewal through
 * Contrats_SVC, Messagerie_SVC and league news. The current date, the player's club and national
 * team ids and a shared Random come from Partie_Memoire, and most entry points log exceptions
 * through Monitoring instead of throwing.
 */
using LibBDD;
using LibDAO.Calendriers;
using LibDAO.Classements;
using LibDAO.Equipes.Clubs;
using LibDAO.Objectifs;
using LibDAO.Recompenses;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Clubs.Jeunes;
using LibMETIER.Contrats;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Nationales;
using LibMETIER.Humains;
using LibMETIER.Objectifs;
using LibMETIER.Persons;
using LibMETIER.Recompenses;
using LibSVC.Achievements;
using LibSVC.Classements;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Equipes;
using LibSVC.Equipes.Clubs;
using LibSVC.Messageries;
using LibSVC.Persons;
using LibTRANSVERSE.Helper;
using System;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Linq;
using LibSVC.Design;
using LibSVC.Contrats;

namespace LibSVC.Objectifs
{
    /// <summary>
    /// Every member is static and the class holds only a name constant, so all state lives in the
    /// database records and in Partie_Memoire.
    /// </summary>
    public class Satisfaction_SVC
    {
        private const string nomClasse = "Satisfaction_SVC";
        /// <summary>
        /// Seeds a team's record at game start with 50 supporter and 50 board satisfaction. A
        /// national team passes its Renomee as both renown arguments, while any other team is cast
        /// to EquipeClub and passes RenomeeNationale then Renomee. Nothing here catches errors, so
        /// a team of neither type (the cast gives null) or a failing insert throws to the caller.
        /// </summary>
        public static void MAJSatisfactionDebutJeu(Equipe e)
        {
            Satisfaction sat;
            if(e is EquipeNationale)
                sat = new Satisfaction(e.IdEquipe, 50f, 50f, (e as EquipeNationale).Renomee, (e as EquipeNationale).Renomee);
            else
                sat = new Satisfaction(e.IdEquipe, 50f, 50f, (e as EquipeClub).RenomeeNationale, (e as EquipeClub).Renomee);
            Satisfaction_DAO.InsererUneSatisfaction(sat);
        }

        /// <summary>
        /// The read methods below are thin wrappers: each returns whatever Satisfaction_DAO finds
        /// for the team id, with no defaulting or logging here.
        /// </summary>
        public static Satisfaction RechercherSatisfactionDUneEquipe(int id_equipe)
        {
             return Satisfaction_DAO.RechercheSatisfactionByIdEquipe(id_equipe);
        }

        public static double GetSatisfactionDirigeantByIdEquipe(int id_eq)
        {
            return Satisfaction_DAO.RechercherSatisfactionDirigeantByEquipe(id_eq);
        }

        public static double GetSatisfactionSupporterByIdEquipe(int id_eq)
        {
            return Satisfaction_DAO.RechercherSatisfactionSupporterByEquipe(id_eq);
        }

        public static double GetRenomeeChampionnatByIdEquipe(int id_eq)
        {
            return Satisfaction_DAO.RechercherRenommeeChampByEquipe(id_eq);
        }

        public static double GetRenomeeMondialeByIdEquipe(int id_eq)
        {
            return Satisfaction_DAO.RechercherRenommeeMondialeByEquipe(id_eq);
        }

        /// <summary>
        /// Applies one finished match to the winner (objVic) and the loser (objDef) records in
        /// place; nothing is saved here, so the caller must persist both objects. The streak,
        /// margin and rivalry steps all add to the same supporter value, and the combined change is
        /// compared afterwards with the value captured before them.
        /// </summary>
        public static void SatisfactionSupporterApresMatch1(CalendrierMatch cm, ref Satisfaction objVic, ref Satisfaction objDef, int score_home, int score_away, bool playoff)
        {
            try
            {
                // SerieEnCours gives each team a signed streak in this competition, and
                // SatisfactionSupp_Serie raises or lowers supporters from that sign, not from
                // which side won this match.
                int sVict = Equipes_SVC.SerieEnCours(cm.IdCompetition, objVic.Id_equipe, cm.Type_competition, cm.Pays_id);
                int sDef = Equipes_SVC.SerieEnCours(cm.IdCompetition, objDef.Id_equipe, cm.Type_competition, cm.Pays_id);
                // The year is resolved once from the competition and reused for both teams'
                // standing lookups.
                short year = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(cm.IdCompetition);
                int cVict = Classements_SVC.RechercherLeClassementDeLEquipe(objVic.Id_equipe, cm.IdCompetition, year, cm.IdPhase);
                int cDef = Classements_SVC.RechercherLeClassementDeLEquipe(objDef.Id_equipe, cm.IdCompetition, year, cm.IdPhase);
                bool amical = cm.Type_competition == (int)TypeCompetition.Amical;
                // Snapshots are taken before any adjustment, so the 1.3 thresholds below measure
                // the total swing from streak, margin and rivalry together.
                double oldSatVict = objVic.Satisfaction_supporter;
                double oldSatDef = objDef.Satisfaction_supporter;

                // Streaks are applied before the margin bonus, so a multiplicative streak change
                // acts on the pre-match value, and the margin points are added afterwards.
                SatisfactionSupp_Serie(ref objVic, cm.IdCompetition, sVict, amical, playoff);
                SatisfactionSupp_Serie(ref objDef, cm.IdCompetition, sDef, amical, playoff);
                SatisfactionSupp_EcartMatch(cm, ref objVic, ref objDef, score_home, score_away, amical, playoff);
                bool rivalite = Equipes_SVC.RivaliteEntreEquipe(objVic.Id_equipe, objDef.Id_equipe);
                // A derby moves both teams by mult supporter points and one championship renown
                // point in opposite directions: mult is 1 for a normal match, 0.5 for a friendly,
                // 2 for a playoff and 1.5 for a friendly playoff.
                if(rivalite)
                {
                    float mult = 1f;
                    if(amical)
                        mult = mult / 2;
                    if (playoff)
                        mult = mult + 1;
                    objVic.Satisfaction_supporter = objVic.Satisfaction_supporter + mult;
                    objVic.Renommee_champ++;
                    objDef.Satisfaction_supporter = objDef.Satisfaction_supporter - mult;
                    objDef.Renommee_champ--;
                }
                // Because the two tests form an else-if chain, at most one supporters' mail is
                // sent per match. A drop of more than 1.3 for the player's losing team sends
                // message 82 variant "1" naming the winner, and a gain of more than 1.3 for the
                // player's winning team sends variant "0" naming the loser. Example: a fall from
                // 55.0 to 53.5 is -1.5, so the defeat mail goes out.
                if (objDef.Id_equipe == Partie_Memoire.Equipe_id || objDef.Id_equipe == Partie_Memoire.EquipeNationaleId)
                {
                    if (objDef.Satisfaction_supporter - oldSatDef < -1.3)
                    {
                        string auteur = Localisation.GetStringFromResources("MESSAGE_AUTEUR_82");
                        string sujet = Localisation.GetStringFromResources("MESSAGE_SUJET_82_1");
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, auteur, sujet, 82, "1", objVic.Id_equipe);
                    }
                }
                else if (objVic.Id_equipe == Partie_Memoire.Equipe_id || objVic.Id_equipe == Partie_Memoire.EquipeNationaleId)
                {
                    if (objVic.Satisfaction_supporter - oldSatVict > 1.3)
                    {
                        string auteur = Localisation.GetStringFromResources("MESSAGE_AUTEUR_82");
                        string sujet = Localisation.GetStringFromResources("MESSAGE_SUJET_82_0");
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, auteur, sujet, 82, "0", objDef.Id_equipe);
                    }
                }
            }
            catch (Exception ex)
            {
                // The log records the competition, both team ids, the score and whether each
                // Satisfaction is non-null. Any change made before the exception stays on the
                // objects.
                Monitoring.Exception(ex, "Satisfaction_SVC > " + MethodInfoHelper.GetCurrentMethod() + ", comp:" + cm.IdCompetition.ToString() + ", id1:" + cm.EquipeHome.ToString() + ", id2:" + cm.EquipeAway.ToString() + ", score home:" + score_home.ToString() + ", score away:" + score_away.ToString() + " sat victoire:" + (objVic != null).ToString() + ", sat defaite:" + (objDef != null).ToString());
            }
        }

        /// <summary>
        /// Gives +0.5 supporter satisfaction to each team ranked 8th or better in the current
        /// phase, winner and loser alike. It uses the same year lookup as
        /// SatisfactionSupporterApresMatch1, saves nothing, and has no try block, so lookup
        /// failures reach the caller.
        /// </summary>
        public static void SatisfactionSupporterApresMatch2(CalendrierMatch cm, ref Satisfaction objVic, ref Satisfaction objDef)
        {
            short year = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(cm.IdCompetition);
            if (Classements_SVC.RechercherLeClassementDeLEquipe(objVic.Id_equipe, cm.IdCompetition, year, cm.IdPhase) <= 8)
                objVic.Satisfaction_supporter = objVic.Satisfaction_supporter + 0.5f;
            if (Classements_SVC.RechercherLeClassementDeLEquipe(objDef.Id_equipe, cm.IdCompetition, year, cm.IdPhase) <= 8)
                objDef.Satisfaction_supporter = objDef.Satisfaction_supporter + 0.5f;
        }

        /// <summary>
        /// Monthly pass over all teams. A team is processed only while at least one of its goals
        /// still has note 0, and each processed record is loaded, adjusted and written once with
        /// UpdateUneSatisfaction.
        /// </summary>
        public static void SatisfactionEquipeMensuel()
        {
            try
            {
                List<Equipe> equipes = Equipes_SVC.RechercherToutesLesEquipes(100, true, true);
                for (int i = 0; i < equipes.Count; i++)
                {
                    List<Objectif> goals = Objectif_DAO.RechercheTousLesObjectifsByEquipe(equipes[i].IdEquipe);
                    // Teams with no goals, or with every goal already graded, are skipped
                    // entirely, including the board check that can fire the coach.
                    if (EquipeEncoreEnCompetitition(goals, equipes[i].IdEquipe))
                    {
                        Satisfaction sat = Satisfaction_DAO.RechercheSatisfactionByIdEquipe(equipes[i].IdEquipe);
                        // Order matters here. Goal progress and monthly awards move supporter
                        // satisfaction first, and the next two steps derive board changes from
                        // that updated value. Supporters below 40 are hit twice: at 37, the board
                        // loses 1.5 from SatisfactionDiri_SatisSuppMensuel and 1 from
                        // Impact_SatisfactionSupporter, 2.5 in all.
                        SatisfactionSuppDiri_ObjectifMensuel(goals, ref sat);
                        SatisfactionSupp_RecompenseIndivMensuel(ref sat);
                        SatisfactionDiri_SatisSuppMensuel(ref sat);
                        Impact_SatisfactionSupporter(ref sat);
                        // The firing check reads the in-memory board value after this month's
                        // changes but before they are saved. It may fire or warn the coach, but it
                        // does not change sat.
                        Impact_SatisfactionDirigeant_Mensuel(equipes[i], sat);
                        Impact_RenommeChamp(ref sat);
                        Impact_RenommeMondiale(ref sat);
                        Satisfaction_DAO.UpdateUneSatisfaction(sat);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Satisfaction_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Season-end bonus for one team's final championship position; this method loads and saves
        /// the record itself. Only the top half gets anything, using integer halving: 9 teams give
        /// 9/2 = 4, so positions 1 to 4 qualify.
        /// </summary>
        public static void SatisfactionSupporterFinChampionnat(Objectif ob, ClassementFinal classement, List<ClassementFinal> _listeClassements)
        {
            try
            {
                // An empty standings list gives 0, so no position qualifies.
                int nbEquipesDansLeChamp = _listeClassements.Count;

                // Pour les 50% de l'embas on a pas de bonus, on a que la concurrence des points raquis dans la compet
                if (classement.Position <= nbEquipesDansLeChamp / 2)
                {
                    Satisfaction sat = Satisfaction_DAO.RechercheSatisfactionByIdEquipe(ob.Id_equipe);
                    // facile sur petit championnat
                    if (classement.Position == 1)
                    {
                        sat.Satisfaction_supporter = sat.Satisfaction_supporter + 3f;
                        sat.Renommee_champ = sat.Renommee_champ + 1f;
                        sat.Renommee_mondiale = sat.Renommee_mondiale + 1f;
                    }
                    else if (classement.Position == 2)
                    {
                        sat.Satisfaction_supporter = sat.Satisfaction_supporter + 2f;
                        sat.Renommee_champ = sat.Renommee_champ + 0.5f;
                        sat.Renommee_mondiale = sat.Renommee_mondiale + 0.5f;
                    }
                    else
                        sat.Satisfaction_supporter = sat.Satisfaction_supporter + 2 * (1 - (classement.Position + ob.Poid_competition - 1) / 50f);
                    
                    Satisfaction_DAO.UpdateUneSatisfaction(sat);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Satisfaction_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Season-end pass run inside one SQLite transaction, over three groups in turn: senior
        /// clubs recruiting as REC or REC_COACH, youth clubs grouped by championship, and national
        /// teams. Each team gets annual award bonuses, season-end board scoring, the
        /// supporters-to-board step and the coach decision. Clubs then have their budget rolled
        /// into the next season.
        /// </summary>
        public static void SatisfactionFinSaison()
        {
            // The commit runs in finally, so after an exception everything written before the
            // failure is still committed, while teams later in the loops are not processed.
            SQLiteTransaction trans = Connexion_Bdd.CommencerTransaction();
            try
            {
                // This runs once, before any team is processed.
                CompetitionsClubs_SVC.FindTeamsPlayingInBetterCompetitions();

                // Dans les compétitions en annuelle on applique les gains financiers et sportifs pour chaque équipe.
                List<EquipeClub> equipes = EquipesClubs_SVC.RechercherToutesLesEquipesSelonTypeRecrutement(100, true, true, false, new List<byte> { (byte)TypeRecrutement.REC, (byte)TypeRecrutement.REC_COACH }, true);
                for (int i = 0; i < equipes.Count; i++)
                {
                    // The record is saved before the budget is read, so
                    // EvolutionBudgetFinSaisonByEquipePro receives the final satisfaction values
                    // for the season.
                    Satisfaction sat = Satisfaction_DAO.RechercheSatisfactionByIdEquipe(equipes[i].IdEquipe);
                    SatisfactionSupp_RecompenseIndivAnnuel(ref sat);
                    SatisfactionDirigeantFinSaison(ref sat);
                    Impact_SatisfactionSupporter(ref sat);
                    Impact_SatisfactionDirigeant_FinSaison(equipes[i], sat);
                    Impact_RenommeChamp(ref sat);
                    Satisfaction_DAO.UpdateUneSatisfaction(sat);
                    // Budget_init is replaced by the season-end evolution,
                    // GererBudgetNextSaisonPro then works from b, and a monthly budget entry dated
                    // one month after the current game date is inserted with Budget_actuel.
                    Budget b = Budget_DAO.RechercheObjetBudgetByIdEquipe(sat.Id_equipe);
                    b.Budget_init = Budgets_SVC.EvolutionBudgetFinSaisonByEquipePro(equipes[i], b, sat);
                    Budgets_SVC.GererBudgetNextSaisonPro(equipes[i], b);
                    Budgets_SVC.InsertionBudgetMensuel(b.Id_equipe, Partie_Memoire.DateActuelle.AddMonths(1), b.Budget_actuel);
                }

                // Dans les compétitions en annuelle on applique les gains financiers et sportifs pour chaque équipe.
                List<EquipeClub> equipesJeunes = EquipesClubs_SVC.RechercherToutesLesEquipesSelonTypeRecrutement(100, true, true, false, new List<byte> { (byte)TypeRecrutement.REC_JEUNES }, true);
                // Youth clubs are grouped by ChampionnatId, so the competition and its youth
                // budget split are fetched once per championship instead of once per team.
                List<EquipesDuChampionnat<int, List<EquipeClub>>> groups = equipesJeunes.GroupBy(u => u.ChampionnatId).Select(u => new EquipesDuChampionnat<int, List<EquipeClub>>(u.Key, u.ToList())).ToList();
                for (int i = 0; i < groups.Count; i++)
                {
                    Competition competition = null;
                    // A championship id of 0 or below leaves competition null, and that null is
                    // passed on to EvolutionBudgetFinSaisonByEquipeJeunes; the split lookup still
                    // runs with the same id.
                    if (groups[i].IdCompetition > 0)
                        competition = Competitions_SVC.RechercherCompetitionParId(groups[i].IdCompetition);
                    List<RepartitionBudgetJeunes> repartitions = Budgets_SVC.RechercherLesRepartitionBudgetJeuneParCompetition(groups[i].IdCompetition);
                    for (int j = 0; j < groups[i].ListeEquipes.Count; j++)
                    {
                        // This is the same satisfaction chain as for senior clubs; only the budget
                        // calls differ, since they take the competition and the shared split.
                        Satisfaction sat = Satisfaction_DAO.RechercheSatisfactionByIdEquipe(groups[i].ListeEquipes[j].IdEquipe);
                        SatisfactionSupp_RecompenseIndivAnnuel(ref sat);
                        SatisfactionDirigeantFinSaison(ref sat);
                        Impact_SatisfactionSupporter(ref sat);
                        Impact_SatisfactionDirigeant_FinSaison(groups[i].ListeEquipes[j], sat);
                        Impact_RenommeChamp(ref sat);
                        Satisfaction_DAO.UpdateUneSatisfaction(sat);
                        Budget b = Budget_DAO.RechercheObjetBudgetByIdEquipe(sat.Id_equipe);
                        b.Budget_init = Budgets_SVC.EvolutionBudgetFinSaisonByEquipeJeunes(groups[i].ListeEquipes[j], b, sat, competition, repartitions);
                        Budgets_SVC.GererBudgetNextSaisonJeunes(groups[i].ListeEquipes[j], b, repartitions);
                        Budgets_SVC.InsertionBudgetMensuel(b.Id_equipe, Partie_Memoire.DateActuelle.AddMonths(1), b.Budget_actuel);
                    }
                }

                // Dans les compétitions en annuelle on applique les gains financiers et sportifs pour chaque équipe.
                List<EquipeNationale> equipesNat = EquipesNationales_SVC.RechercherToutesLesEquipesNationales(100, true);
                // National teams go through the same satisfaction chain but have no budget step.
                for (int i = 0; i < equipesNat.Count; i++)
                {
                    Satisfaction sat = Satisfaction_DAO.RechercheSatisfactionByIdEquipe(equipesNat[i].IdEquipe);
                    SatisfactionSupp_RecompenseIndivAnnuel(ref sat);
                    SatisfactionDirigeantFinSaison(ref sat);
                    Impact_SatisfactionSupporter(ref sat);
                    Impact_SatisfactionDirigeant_FinSaison(equipesNat[i], sat);
                    Impact_RenommeChamp(ref sat);
                    Satisfaction_DAO.UpdateUneSatisfaction(sat);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Satisfaction_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }finally
            {
                Connexion_Bdd.CommiterTransaction(trans);
            }
        }

        /// <summary>
        /// Scores the board at season end from the team's graded goals. Each goal's note becomes
        /// -8, -4, 7, 10 or 0 points, scaled by competition weight: weights 1 to 5 give 1, 0.8,
        /// 0.6, 0.45 and 0.3. Points count only for a weight 1 or 2 competition or a note of 13 or
        /// more, so minor competitions can add but never subtract. Examples: weight 2 with note 6
        /// gives -4 * 0.8 = -3.2, weight 4 with note 15 gives 4.5, and weight 4 with note 10 adds
        /// nothing.
        /// </summary>
        public static void SatisfactionDirigeantFinSaison(ref Satisfaction sat)
        {
            try
            {
                List<Objectif> objectifs = Objectif_DAO.RechercheTousLesObjectifsByEquipe(sat.Id_equipe);
                // coef lives outside the loop and is not reset, so a weight outside 1 to 5 reuses
                // the previous goal's coefficient, or 0 for the first goal.
                float coef = 0;
                for (int i = 0; i < objectifs.Count; i++)
                {
                    int addSat = CorrespondanceSatisfactionObjectif_SatisfDiri(objectifs[i].Note_satisfaction);
                    switch (objectifs[i].Poid_competition)
                    {
                        case 1: coef = 1f; break;
                        case 2: coef = 0.8f; break;
                        case 3: coef = 0.6f; break;
                        case 4: coef = 0.45f; break;
                        case 5: coef = 0.3f; break;
                    }
                    if (addSat > 8 || objectifs[i].Poid_competition < 3)
                        sat.Satisfaction_dirigeant = sat.Satisfaction_dirigeant + (addSat * coef);
                }
                // After the goals, the monthly supporters-to-board rule is applied once more as
                // part of the season-end result.
                SatisfactionDiri_SatisSuppMensuel(ref sat);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Satisfaction_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Supporters below 40 cost the board 1 point. Above 70, they add 0.5 to the board, plus
        /// 0.5 championship renown at 90 or more, or 0.1 from 80 up to 90. From 40 to 70 inclusive
        /// nothing changes. Example: supporters at 85 give the board +0.5 and renown +0.1.
        /// </summary>
        public static void Impact_SatisfactionSupporter(ref Satisfaction sat)
        {
            if (sat.Satisfaction_supporter < 40f)
                sat.Satisfaction_dirigeant = sat.Satisfaction_dirigeant - 1f;
            if (sat.Satisfaction_supporter > 70f)
            {
                sat.Satisfaction_dirigeant = sat.Satisfaction_dirigeant + 0.5f;
                if (sat.Satisfaction_supporter >= 90f)
                    sat.Renommee_champ = sat.Renommee_champ + 0.5f;
                else if (sat.Satisfaction_supporter >= 80f)
                    sat.Renommee_champ = sat.Renommee_champ + 0.1f;
            }
        }

        // Attention cette fonction n'est que pour la fin de saison
        public static void Impact_SatisfactionDirigeant_FinSaison(Equipe team, Satisfaction sat)
        {
            // Takes the firing path when the board is at 20 or below, or below 55 while the goal
            // average is under 8; otherwise it takes the renewal path. Example: board 50 with
            // average 7.5 goes to firing, and board 50 with average 9 goes to renewal. The firing
            // path itself acts only on an average below 10.
            try
            {
                float satisfactionGoals = GetSatisfactionDirigeantsObjectifs(team);

                if (sat.Satisfaction_dirigeant <= 20f || (sat.Satisfaction_dirigeant < 55f && satisfactionGoals < 8f))
                    evenementLicencierCoachsFinSaison(sat, satisfactionGoals);
                else
                    evenementRenouvelerCoachs(sat, satisfactionGoals, true);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Satisfaction_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// After a competition ends, the firing path runs when the board is below 50 or that goal's
        /// note is 8 or less. The called method then also requires a note below 10 and a
        /// competition weight of at most 1, and it catches its own errors.
        /// </summary>
        public static void Impact_SatisfactionDirigeant_FinCompetition(Satisfaction sat, Objectif goal)
        {
            if (sat.Satisfaction_dirigeant < 50f || goal.Note_satisfaction <= 8)
                evenementLicencierCoachsFinCompetition(sat, goal);
        }

        /// <summary>
        /// The monthly check needs both a board below 50 and a goal average below 8, which is
        /// stricter than the season-end test.
        /// </summary>
        public static void Impact_SatisfactionDirigeant_Mensuel(Equipe team, Satisfaction sat)
        {
            float satisfactionGoals = GetSatisfactionDirigeantsObjectifs(team);
            if (sat.Satisfaction_dirigeant < 50f && satisfactionGoals < 8f)
                evenementLicencierCoachsMensuel(sat, satisfactionGoals);
        }

        public static void Impact_RenommeChamp(ref Satisfaction sat)
        {
        }

        public static void Impact_RenommeMondiale(ref Satisfaction sat)
        {
        }

        /// <summary>
        /// At the start of a club championship, each entered team's supporters are clamped into 45
        /// to 60: 30 becomes 45, 75 becomes 60, and 52 is kept. ListEquipes holds team ids. A
        /// competition that is not a CompetitionClub fails the cast, and only the log entry
        /// results.
        /// </summary>
        public static void ResetSatisfactionDebutChampCLub(int id_compet)
        {
            try
            {
                CompetitionClub compet = (CompetitionClub)Competitions_SVC.RechercherCompetitionParId(id_compet);
                for (int j = 0; j < compet.ListEquipes.Count; j++)
                {
                    Satisfaction sat = Satisfaction_DAO.RechercheSatisfactionByIdEquipe(compet.ListEquipes[j]);
                    if (sat.Satisfaction_supporter <= 45f)
                        sat.Satisfaction_supporter = 45f;
                    else if (sat.Satisfaction_supporter >= 60f)
                        sat.Satisfaction_supporter = 60f;
                    Satisfaction_DAO.UpdateUneSatisfaction(sat);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Satisfaction_SVC > " + MethodInfoHelper.GetCurrentMethod() + ">id comp:" + id_compet.ToString(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// After a signing, the board restarts at 50 and supporters gain 1 point; the record is
        /// saved at once.
        /// </summary>
        public static void ResetSatisfactionDiriSignature(int id_equipe)
        {
            try
            {
                Satisfaction sat = Satisfaction_DAO.RechercheSatisfactionByIdEquipe(id_equipe);
                sat.Satisfaction_dirigeant = 50f;
                sat.Satisfaction_supporter = sat.Satisfaction_supporter + 1f;
                Satisfaction_DAO.UpdateUneSatisfaction(sat);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Satisfaction_SVC > " + MethodInfoHelper.GetCurrentMethod() + ">" + id_equipe.ToString(), Partie_Memoire.DateActuelle);
            }
        }

        #region call Event
        /// <summary>
        /// Llicencier les coachs si le dirigeant est trop mécontent.
        /// </summary>
        /// <param name="sat"></param>
        /// <param name="satisfactionObjectifs"></param>
        public static void evenementLicencierCoachsFinSaison(Satisfaction sat, float satisfactionObjectifs)
        {
            // Chooses, for the team's current coach, between firing, a warning, or nothing.
            // Nothing happens when the team has no coach or the goal average is 10 or more. The
            // whole decision is also skipped when the coach's contract for this kind of team ends
            // within 60 days.
            try
            {
                // Random comes from Partie_Memoire, so every draw in these methods advances the
                // game's shared sequence.
                Random rand = Partie_Memoire.random;
                Equipe team = Equipes_SVC.RechercherEquipeParId(sat.Id_equipe);
                bool nationale = team is EquipeNationale;

                if (team.CoachId == 0)
                    return;
                Person coach = Persons_SVC.GetPersonById(team.CoachId);
                bool licenciement = false, envoiEmail = false;

                // Doit avoir atteint le seuil de satisfaction pour remercier le coach par défaut.
                if (satisfactionObjectifs < 10f)
                {
                    // Id fait une correction par rapport au temps passé dans l'équipe pour limiter les licenciements dans les clubs par exemple.
                    double nbMonthsInTheTeam = Contrats_SVC.GetNumberOfMonthsPersonInTheTeam(coach.IdPerson, team.IdEquipe);
                    // Tenure bonus added to the goal average in the club tests: more than 11
                    // months gives 1, more than 23 gives 3, more than 35 gives 4, and more than 47
                    // gives 5. Example: 30 months gives 3, so an average of 6 becomes 9 and no
                    // longer meets the below-8 tests.
                    int corrNbMonths = 0;
                    if (nbMonthsInTheTeam > 47) corrNbMonths = 5;
                    else if (nbMonthsInTheTeam > 35) corrNbMonths = 4;
                    else if (nbMonthsInTheTeam > 23) corrNbMonths = 3;
                    else if (nbMonthsInTheTeam > 11) corrNbMonths = 1;

                    // National teams ignore tenure. The coach is fired at board 20 or below, at 40
                    // or below with an average of 5 or less, or at 35 or below on a 1-in-4 draw,
                    // since Next(0,4) returns 0 to 3. Otherwise an average of 5 or less earns only
                    // a warning.
                    if (nationale)
                    {
                        if (sat.Satisfaction_dirigeant <= 20f)
                            licenciement = true;
                        else if (sat.Satisfaction_dirigeant <= 40f && satisfactionObjectifs <= 5f)
                            licenciement = true;
                        else if (sat.Satisfaction_dirigeant <= 35f && rand.Next(0, 4) == 1)
                            licenciement = true;
                        else if (satisfactionObjectifs <= 5f)
                            envoiEmail = true;
                    }
                    else
                    {
                        // Club coaches are fired at board 20 or below, at 40 or below when average
                        // plus tenure is under 8, or at 45 or below with an average of 5 or less
                        // on a 1-in-3 draw. Otherwise a low average, or a low average plus tenure,
                        // earns a warning. Example: board 38, average 6 and 13 months give 6 + 1 =
                        // 7, which is under 8, so the coach is fired.
                        if (sat.Satisfaction_dirigeant <= 20f)
                            licenciement = true;
                        else if (sat.Satisfaction_dirigeant <= 40f && satisfactionObjectifs + corrNbMonths < 8f)
                            licenciement = true;
                        else if (sat.Satisfaction_dirigeant <= 45f && satisfactionObjectifs <= 5f && rand.Next(0, 3) == 1)
                            licenciement = true;
                        else if (satisfactionObjectifs <= 5f)
                            envoiEmail = true;
                        else if (satisfactionObjectifs + corrNbMonths < 8f)
                            envoiEmail = true;
                    }

                    // needRenewContract ends up true only when the coach's contract for this kind
                    // of team began less than four months ago (the club contract for a club, the
                    // international contract for a national team). That recent start shields the
                    // coach from being fired.
                    bool needRenewContract;
                    // Pour voir si il est déjà sous contrat car un coach peut avoir plusieurs contrats, il faut vérifier que ce contrat est actif.
                    if (nationale || coach.ContratClub == null || coach.ContratClub.DateDebutContrat.AddMonths(4) <= Partie_Memoire.DateActuelle)
                        needRenewContract = nationale && coach.ContratInternational != null && coach.ContratInternational.DateDebutContrat.AddMonths(4) > Partie_Memoire.DateActuelle;
                    else
                        needRenewContract = true;

                    // Everything is skipped when the contract for this kind of team ends in under
                    // 60 days. Example: with 45 days left, there is no firing and no warning this
                    // season.
                    if (!(!nationale && coach.ContratClub != null && coach.ContratClub.DateFinContrat - Partie_Memoire.DateActuelle < TimeSpan.FromDays(60)
                        || nationale && coach.ContratInternational != null && coach.ContratInternational.DateFinContrat - Partie_Memoire.DateActuelle < TimeSpan.FromDays(60)))
                    {
                        // A shielded coach is never fired, and is warned only when the rules asked
                        // for a warning. An unshielded coach who is not fired always reaches the
                        // warning branch, even when the rules set neither flag.
                        if (!needRenewContract && licenciement)
                            Contrats_SVC.LicencierCoach(coach, sat.Id_equipe);
                        else if (!needRenewContract || envoiEmail)
                        {

                            // Env d'un mail indiqua que le dirigeant commence à douter des capacités du coach
                            if (coach.IdPerson == Partie_Memoire.Coach_id && coach.IdPerson > 0)
                                Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), Localisation.GetStringFromResources("MESSAGE_SUBJECT_5037"), 5037, string.Empty, Partie_Memoire.Coach_id, sat.Id_equipe);
                            //Pour les autres coachs on envoie message d'info pour la ligue
                            if(coach.IdPerson == Partie_Memoire.Coach_id || rand.Next(0, 3) == 1)
                                if (team is EquipeClub && (team as EquipeClub).ChampionnatId > 0)
                                {
                                    // The league news picks a random text variant from 0 to 4 with
                                    // the coach's sex suffix, fills #c1 with the coach's short
                                    // name and #t1 with the team's, and goes to the club's
                                    // championship. It is always sent for the player's coach and
                                    // on a 1-in-3 draw for other coaches, and never for national
                                    // teams or clubs without a championship.
                                    string sex = Design_SVC.RechercherStringSexe(coach.Sexe);
                                    InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, (team as EquipeClub).ChampionnatId, Localisation.GetStringFromResources("INFO_LEAGUE_SUBJECT_33_" + rand.Next(0, 5).ToString() + sex).Replace("#c1", coach.NomCourt).Replace("#t1", team.NomCourtEquipe), 34, coach.IdPerson, team.IdEquipe, rand.Next(0, 3), 0, 0, 0, 0, 0, 0, "");
                                }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Satisfaction_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Licencier les coachs si le dirigeant est trop mécontent.
        /// </summary>
        /// <param name="sat"></param>
        public static void evenementLicencierCoachsMensuel(Satisfaction sat, float satisfactionObjectifs)
        {
            // Monthly form of the firing decision. It runs only for a goal average below 10, and a
            // team without a coach returns at once.
            try
            {
                if (satisfactionObjectifs < 10f)
                {
                    Random rand = Partie_Memoire.random;
                    Equipe team = Equipes_SVC.RechercherEquipeParId(sat.Id_equipe);
                    bool nationale = team is EquipeNationale;

                    if (team.CoachId == 0)
                        return;
                    Person coach = Persons_SVC.GetPersonById(team.CoachId);

                    bool licenciement = false;

                    // On fait une correction par rapport au temps passé dans l'équipe pour limiter les licenciements dans les clubs par exemple.
                    double nbMonthsInTheTeam = Contrats_SVC.GetNumberOfMonthsPersonInTheTeam(coach.IdPerson, team.IdEquipe);
                    // Same tenure bonus as at season end, but here it applies to national teams
                    // too. Example: 13 months gives 1, so an average of 4 becomes 5 and still
                    // meets the 5-or-less tests.
                    int corrNbMonths = 0;
                    if (nbMonthsInTheTeam > 47) corrNbMonths = 5;
                    else if (nbMonthsInTheTeam > 35) corrNbMonths = 4;
                    else if (nbMonthsInTheTeam > 23) corrNbMonths = 3;
                    else if (nbMonthsInTheTeam > 11) corrNbMonths = 1;

                    // Board 20 or below fires the coach. Board 35 or below for a national team, or
                    // 40 or below for a club, fires when average plus tenure is 5 or less. The
                    // last test's below-10 condition is already guaranteed by the outer check, so
                    // any coach reaching it faces a plain 1-in-7 draw each month.
                    if (nationale)
                    {
                        if (sat.Satisfaction_dirigeant <= 20f)
                            licenciement = true;
                        else if (sat.Satisfaction_dirigeant <= 35f && satisfactionObjectifs + corrNbMonths <= 5f)
                            licenciement = true;
                        else if (satisfactionObjectifs < 10f && rand.Next(0, 7) == 1)
                            licenciement = true;
                    }
                    else
                    {
                        if (sat.Satisfaction_dirigeant <= 20f)
                            licenciement = true;
                        else if (sat.Satisfaction_dirigeant <= 40f && satisfactionObjectifs + corrNbMonths <= 5f)
                            licenciement = true;
                        else if (satisfactionObjectifs < 10f && rand.Next(0, 7) == 1)
                            licenciement = true;
                    }

                    // The monthly shield covers a club contract less than four months old, or for
                    // a national team an international contract less than two months old.
                    bool needRenewContract;
                    // Pour voir si il est déjà sous contrat car un sélecitoneur peut avoir plusieurs contrats, il faut vérifier que ce contrat est actif.
                    if (nationale || coach.ContratClub == null || coach.ContratClub.DateDebutContrat.AddMonths(4) <= Partie_Memoire.DateActuelle)
                        needRenewContract = nationale && coach.ContratInternational != null && coach.ContratInternational.DateDebutContrat.AddMonths(2) > Partie_Memoire.DateActuelle;
                    else
                        needRenewContract = true;

                    // On n'est pas licenciés à des périodes pas propices, ortnt surtuot , début d'équipe national et coupure b'ete pour l'équipe de club.
                    bool coupureEte = false;
                    // Clubs are never fired from July through November. A flagged coach who is not
                    // shielded then falls through to the warning branch instead.
                    if (!nationale && (Partie_Memoire.DateActuelle.Month >= 7 && Partie_Memoire.DateActuelle.Month <= 11))
                        coupureEte = true;

                    if (coach != null && !needRenewContract && !coupureEte && licenciement)
                    {
                        // Firing resets the team's goals for the current season before the
                        // contract is ended. Example: a club with board 38, average 4 and 13
                        // months, in March and with an older contract, gives 4 + 1 = 5, so the
                        // coach is fired.
                        Objectifs_SVC.ResetObjectifCoursDeLaSaison(sat.Id_equipe);
                        Contrats_SVC.LicencierCoach(coach, sat.Id_equipe);
                    }
                    else if (!needRenewContract)
                    {
                        // Env d'un mail indiqua que le dirigeant commence à douter des capacités du coach
                        if (coach.IdPerson == Partie_Memoire.Coach_id && coach.IdPerson > 0)
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), Localisation.GetStringFromResources("MESSAGE_SUBJECT_5036"), 5036, string.Empty, Partie_Memoire.Coach_id, sat.Id_equipe);
                        //Pour les autres coachs on envoie message d'info pour la ligue
                        if (coach.IdPerson == Partie_Memoire.Coach_id || rand.Next(0, 3) == 1)
                            if (team is EquipeClub && (team as EquipeClub).ChampionnatId > 0)
                            {
                                // The league news is built as at season end; the warning mail uses
                                // subject 5036 instead of 5037.
                                string sex = Design_SVC.RechercherStringSexe(coach.Sexe);
                                InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, (team as EquipeClub).ChampionnatId, Localisation.GetStringFromResources("INFO_LEAGUE_SUBJECT_33_" + rand.Next(0, 5).ToString() + sex).Replace("#c1", coach.NomCourt).Replace("#t1", team.NomCourtEquipe), 34, coach.IdPerson, team.IdEquipe, rand.Next(0, 3), 0, 0, 0, 0, 0, 0, "");
                            }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Satisfaction_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// Firing decision after one competition ends, judged on that competition's goal note
        /// instead of the goal average.
        /// </summary>
        public static void evenementLicencierCoachsFinCompetition(Satisfaction sat, Objectif goal)
        {
            try
            {
                // It acts only when this goal's note is below 10 and its competition weight is at
                // most 1.
                if (goal.Note_satisfaction < 10 && goal.Poid_competition <= 1)
                {
                    bool licenciement = false, email = false;
                    Random rand = Partie_Memoire.random;
                    Equipe team = Equipes_SVC.RechercherEquipeParId(sat.Id_equipe);
                    bool nationale = team is EquipeNationale;

                    Person coach = Persons_SVC.GetPersonById(team.CoachId);
                    // On fait une correction par rapport au temps passé dans l'équipe pour limiter les licenciements dans les clubs par exemple.
                    double nbMonthsInTheTeam = Contrats_SVC.GetNumberOfMonthsPersonInTheTeam(coach.IdPerson, team.IdEquipe);
                    // Same tenure bonus as in the other firing checks.
                    int corrNbMonths = 0;
                    if (nbMonthsInTheTeam > 47) corrNbMonths = 5;
                    else if (nbMonthsInTheTeam > 35) corrNbMonths = 4;
                    else if (nbMonthsInTheTeam > 23) corrNbMonths = 3;
                    else if (nbMonthsInTheTeam > 11) corrNbMonths = 1;

                    // National teams: board 30 or below fires the coach, as does a note plus
                    // tenure of 8 or less on a 1-in-4 draw. Example: note 6 with 14 months gives 6
                    // + 1 = 7, so the coach has a one-in-four chance of being fired.
                    if (nationale)
                    {
                        if (sat.Satisfaction_dirigeant <= 30f)
                            licenciement = true;
                        else if (goal.Note_satisfaction + corrNbMonths <= 8 && rand.Next(0, 4) == 1)
                            licenciement = true;
                    }
                    else
                    {
                        // Clubs are judged only before August; from August on both flags stay
                        // false and nothing follows. Before then, the coach is fired at board 30
                        // or below, at 35 or below with a note of 5 or less, on a 1-in-3 draw when
                        // note plus tenure is 8 or less, or at 45 or below with a note of 5 or
                        // less on a further 1-in-3 draw. Otherwise board 45 or below, or a note of
                        // 5 or less, earns a warning.
                        if (Partie_Memoire.DateActuelle.Month < 8)
                        {
                            if (sat.Satisfaction_dirigeant <= 30f)
                                licenciement = true;
                            else if (sat.Satisfaction_dirigeant <= 35f && goal.Note_satisfaction <= 5)
                                licenciement = true;
                            else if (goal.Note_satisfaction + corrNbMonths <= 8 && rand.Next(0, 3) == 1)
                                licenciement = true;
                            else if (sat.Satisfaction_dirigeant <= 45f && goal.Note_satisfaction <= 5 && rand.Next(0, 3) == 1)
                                licenciement = true;
                            else if (sat.Satisfaction_dirigeant <= 45f || goal.Note_satisfaction <= 5)
                                email = true;
                        }
                    }

                    // Same shield as the monthly check: four months for a club contract, two for
                    // an international one.
                    bool needRenewContract;
                    // Pour voir si il est déjà sous contrat car un coach peut avoir plusieurs contrats, il faut vérifier que ce contrat est actif.
                    if (nationale || coach.ContratClub == null || coach.ContratClub.DateDebutContrat.AddMonths(4) <= Partie_Memoire.DateActuelle)
                        needRenewContract = nationale && coach.ContratInternational != null && coach.ContratInternational.DateDebutContrat.AddMonths(2) > Partie_Memoire.DateActuelle;
                    else
                        needRenewContract = true;

                    // Firing resets the season goals first, as in the monthly check. The second
                    // branch is reached only with email set, since an unshielded flagged coach is
                    // already fired by the first.
                    if (!needRenewContract && licenciement)
                    {
                        Objectifs_SVC.ResetObjectifCoursDeLaSaison(sat.Id_equipe);
                        Contrats_SVC.LicencierCoach(coach, sat.Id_equipe);
                    }
                    else if (!needRenewContract && (email || licenciement))
                    {
                        // Env d'un mail indiqua que le dirigeant commence à douter des capacités du coach
                        if (coach.IdPerson == Partie_Memoire.Coach_id && coach.IdPerson > 0 && goal.IdCompetition > 0)
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), Localisation.GetStringFromResources("MESSAGE_SUBJECT_5035").Replace("#c1", Competitions_SVC.RechercherCompetitionParId(goal.IdCompetition).NomCompetition), 5035, String_Utils.SerializeObject(goal), Partie_Memoire.Coach_id, sat.Id_equipe);
                        //Pour les autres coachs on envoie message d'info pour la ligue
                        if (coach.IdPerson == Partie_Memoire.Coach_id || rand.Next(0, 3) == 1)
                            if (team is EquipeClub && (team as EquipeClub).ChampionnatId > 0 && goal.IdCompetition > 0)
                            {
                                // The warning mail 5035 names the competition through #c1 and
                                // carries the serialized goal. Both the mail and the league news
                                // (type 33 here) require a competition id above 0.
                                string sex = Design_SVC.RechercherStringSexe(coach.Sexe);
                                InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, (team as EquipeClub).ChampionnatId, Localisation.GetStringFromResources("INFO_LEAGUE_SUBJECT_33_" + rand.Next(0, 5).ToString() + sex).Replace("#c1", coach.NomCourt).Replace("#t1", team.NomCourtEquipe), 33, coach.IdPerson, team.IdEquipe, rand.Next(0, 3), 0, 0, 0, 0, 0, 0, String_Utils.SerializeObject(goal));
                            }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Satisfaction_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// Season-end contract renewal for the team's coach, reached when the board has not taken
        /// the firing path.
        /// </summary>
        public static void evenementRenouvelerCoachs(Satisfaction sat, float satisfactionGoals, bool fin_saison)
        {
            try
            {
                // Only the season-end call does anything. The coach's contract of type 0 for a
                // club or 1 for a national team is examined, and nothing happens without a coach
                // or without such a contract.
                if (fin_saison)
                {
                    Equipe team = Equipes_SVC.RechercherEquipeParId(sat.Id_equipe);
                    if (team.CoachId > 0)
                    {
                        Person coach = Persons_SVC.GetPersonById(team.CoachId);
						byte typeContrat = 0;
						if(team is EquipeNationale)
							typeContrat = 1;
                        ContratPerson contractPerson = coach.RechercherContratFromType(typeContrat);
                        if (contractPerson != null)
                        {
                            Random rand = Partie_Memoire.random;
                            // Setting renew to true leaves the contract alone, and
                            // Contrats_SVC.renouvelerCoach is called only when it stays false. The
                            // tests run in order: a goal average of 5 or less, or 400 or more days
                            // left, leave the contract alone, and an average of 13 or more renews
                            // it.
                            bool renew = false;
                            if (satisfactionGoals <= 5f)
                                renew = true;
                            else if (contractPerson.DateFinContrat - Partie_Memoire.DateActuelle >= new TimeSpan(400, 0, 0, 0))
                                renew = true;
                            else if (satisfactionGoals >= 13f)
                                renew = false;
                            else if (contractPerson.DateFinContrat - Partie_Memoire.DateActuelle <= new TimeSpan(60, 0, 0, 0))
                            {
                                // With 60 days or less left, including an already expired
                                // contract, the contract is renewed when the average is 10 or
                                // more, the board is 60 or more, or supporters are 70 or more.
                                // Otherwise Next(0,6) <= 1 leaves it alone two times in six.
                                // Example: an average of 11 with 30 days left renews.
                                if (satisfactionGoals >= 10f)
                                    renew = false;

                                else if (sat.Satisfaction_dirigeant >= 60f || sat.Satisfaction_supporter >= 70f)
                                    renew = false;
                                else if (rand.Next(0, 6) <= 1)
                                    renew = true;
                            }
                            else if (contractPerson.DateFinContrat - Partie_Memoire.DateActuelle <= new TimeSpan(400, 0, 0, 0))
                            {
                                // With more than 60 but under 400 days left, a board below 40 or
                                // supporters below 50 leave the contract alone; otherwise
                                // Next(0,4) <= 1 leaves it alone half the time. Example: average
                                // 8, 200 days left, board 55 and supporters 60 give a 50% chance
                                // of renewal.
                                if (sat.Satisfaction_dirigeant < 40f || sat.Satisfaction_supporter < 50f)
                                    renew = true;
                                else if (rand.Next(0, 4) <= 1)
                                    renew = true;
                            }

                            if (!renew)
                                Contrats_SVC.renouvelerCoach(coach, team);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Satisfaction_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Calcul une note moyenne de satisfaction visant à évaluer si les objectifs sont atteints selon le poids de la compétition.
        /// </summary>
        /// <param name="team"></param>
        /// <returns></returns>
        public static float GetSatisfactionDirigeantsObjectifs(Equipe team)
        {
            // Each goal's current note is weighted by competition and by whether the note is below
            // 10. Failing notes use 1, 0.7, 0.1, 0 and 0 for weights 1 to 5, and passing notes use
            // 1, 0.7, 0.4, 0.3 and 0.2, so a failing goal in a weight 4 or 5 competition drops
            // out. Example: weight 1 at note 6 and weight 3 at note 14 give (6 + 5.6) / 1.4 ≈
            // 8.29.
            try
            {
                float result = 0f;
                float diviseur = 0f;
                List<Objectif> goals = Objectifs_SVC.RechercheTousLesObjectifsByEquipe(team.IdEquipe);
                foreach (Objectif goal in goals)
                {
                    // Both multipliers are reset for each goal, so a weight outside 1 to 5 counts
                    // fully with factor 1.
                    float multSat = 1f, multCoach = 1f;
                    switch (goal.Poid_competition)
                    {
                        case 1: multSat = 1f; multCoach = 1f; break;
                        case 2: multSat = 0.7f; multCoach = 0.7f; break;
                        case 3: multSat = 0.4f; multCoach = 0.1f; break;
                        case 4: multSat = 0.3f; multCoach = 0f; break;
                        case 5: multSat = 0.2f; multCoach = 0f; break;
                    }
                    // The note comes from Objectifs_SVC.RechercherNoteActuelleObjectif, not from
                    // the stored Note_satisfaction.
                    float noteNow = Objectifs_SVC.RechercherNoteActuelleObjectif(goal, team);
                    if (noteNow < 10f)
                    {
                        result = result + noteNow * multCoach;
                        diviseur = diviseur + multCoach;
                    }
                    else
                    {
                        result = result + noteNow * multSat;
                        diviseur = diviseur + multSat;
                    }
                }

                // With no goals, or only zero-weight ones, the result stays 0, which is below
                // every threshold the callers use (8 and 10).
                if (diviseur > 0)
                    // On calcul une moyenne
                    result = result / diviseur;

                return result;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Satisfaction_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
                // On failure the result is 10, so the monthly and season-end firing checks take no
                // action for this team.
                return 10f;
            }
        }
        #endregion

        #region IMPACT SATISFACTION MENSUELLE
        /// <summary>
        /// Maps a goal note to board points: 0 to 5 gives -8, 6 to 8 gives -4, 9 to 12 gives 7, 13
        /// to 20 gives 10, and any note above 20 gives 0.
        /// </summary>
        private static int CorrespondanceSatisfactionObjectif_SatisfDiri(byte note_satisfaction)
        {
            int toAdd = 0;
            if (note_satisfaction <= 5)
                toAdd = -8;
            else if (note_satisfaction <= 8)
                toAdd = -4;
            else if (note_satisfaction < 13)
                toAdd = 7;
            else if (note_satisfaction <= 17)
                toAdd = 10;
            else if (note_satisfaction <= 20)
                toAdd = 10;
            return toAdd;
        }

        /// <summary>
        /// Season-end award bonus. It reads the team's awards for the current month of the latest
        /// year of its championship and adds a fixed increment per award type. Several awards add
        /// up, and types not listed change nothing.
        /// </summary>
        private static void SatisfactionSupp_RecompenseIndivAnnuel(ref Satisfaction satis)
        {
            Equipe team = Equipes_SVC.RechercherEquipeParId(satis.Id_equipe);
            // A team that is not a club passes championship id 0 to the year lookup.
            short year = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(team is EquipeClub ? (team as EquipeClub).ChampionnatId : 0);
            List<RecompenseIndividuelleJoueur> palmares = Recompense_Indiv_DAO.RecherchePalmaresMoisParIdEquipe(satis.Id_equipe, (byte)Partie_Memoire.DateActuelle.Month, year);
            for (int i = 0; i < palmares.Count; i++)
            {
                switch (palmares[i].Type_recompense)
                {
                    case 126:
                        satis.Satisfaction_supporter += 1f;
                        satis.Renommee_champ += 0.6f;
                        satis.Renommee_mondiale += 1f;
                        break;

                    case 0:
                    case 3:
                    case 4:
                    case 100:
                        satis.Satisfaction_supporter += 2.5f;
                        satis.Renommee_champ += 1f;
                        satis.Renommee_mondiale += 0.1f;
                        break;

                    case 1:
                    case 2:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 30:
                        satis.Satisfaction_supporter += 2f;
                        satis.Renommee_champ += 0.5f;
                        break;

                    case 125:
                        satis.Satisfaction_supporter += 0.8f;
                        satis.Renommee_mondiale += 0.5f;
                        break;

                    case 31:
                    case 33:
                        satis.Satisfaction_supporter += 0.8f;
                        break;

                    case 32:
                    case 34:
                        satis.Satisfaction_supporter += 0.6f;
                        break;
                }
            }
        }
        private static void GestionSatisfactionDebutChamp(ref Satisfaction satis)
        {
            if (satis.Satisfaction_supporter <= 45f)
                satis.Satisfaction_supporter = 50f;
            else if (satis.Satisfaction_supporter <= 70f)
                satis.Satisfaction_supporter = 60f;
        }
        private static void TradeJoueurSatisfaction()
        {
        }

        #region SATISFACTION SUPPORTER
        /// <summary>
        /// Si nouveau record de série alors on ajoute un achievement
        /// </summary>
        private static void SatisfactionSupp_Serie(ref Satisfaction objEq, int id_champ, int serie, bool amical, bool playoff)
        {
            // Turns a signed streak into a supporter change. The streak length picks a base value
            // from SatisfactionSuppSerie_EqMoyenne, and a playoff adds 0.5. Winning teams at 70 or
            // more get that value added minus 0.085; all others are multiplied by 1 ± value/100,
            // with the value halved for friendlies. Example: supporters 60 with streak +4 give 60
            // * 1.006 = 60.36, streak -4 gives 0.615 and ≈ 59.63, and supporters 75 with +4 give
            // 75.515.
            try
            {
                // si championnat amical alors on multiplie par 2 sinon normal
                int multAmical = amical ? 2 : 1;
                // nbAnneeCoach stays 0, so the losing-streak surcharge in the table is always the
                // full 0.015.
                int nbAnneeCoach = 0;
                int seriePos = Math.Abs(serie);
                float plus = 0;
                float renomChamp = 0;
                int signe = 1;
                // A streak of 0 keeps the sign at +1 and takes the smallest table value of 0.3, so
                // it counts as a short winning streak.
                if (serie < 0) signe = signe * -1;

                plus = plus + SatisfactionSuppSerie_EqMoyenne(seriePos, signe, ref renomChamp, nbAnneeCoach);
                
                if (playoff)
                    plus = plus + 0.5f;

                if (objEq.Satisfaction_supporter >= 70f && signe == 1)
                    objEq.Satisfaction_supporter = objEq.Satisfaction_supporter + plus - 0.085f;
                else
                {
                    // On calcul l'impact en fonction de l'importance de la série comme si le nombre de match était 5 en fonction d'une série de taille 12 (serie +3 = 12 - 9 avec 9 le nb de match max)
                    float newmult = Convert.ToSingle(1 + signe * ((plus / multAmical) / 100d));
                    objEq.Satisfaction_supporter = objEq.Satisfaction_supporter * newmult;
                }

                // Renown moves only when the streak length is exactly 4, 8, 10, 15, 20 or 25,
                // because the table sets renomChamp only at those values. Example: a streak of
                // exactly -10 removes 1.8 championship renown, while -11 removes nothing.
                objEq.Renommee_champ = objEq.Renommee_champ + signe * renomChamp;

                // ajout d'achievement si serie de 5 victoires
                if (Partie_Memoire.Equipe_id == objEq.Id_equipe || Partie_Memoire.EquipeNationaleId == objEq.Id_equipe)
                {
                    if (seriePos == 5 && !amical)
                    {
                        // on envoie un email si record de série bravo
                        if (signe == 1)
                        {
                            Achievements_SVC.AjouterAchievment("SERIE_VICTOIRES_5");
                            if(id_champ > 0)
                                Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("MESSAGE_AUTEUR_82"), Localisation.GetStringFromResources("SUJET_MESSAGE_122_0"), 122, "0", objEq.Id_equipe, id_champ, seriePos);
                        }
                        else
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("MESSAGE_AUTEUR_82"), Localisation.GetStringFromResources("SUJET_MESSAGE_123_0"), 123, "0", objEq.Id_equipe, id_champ, seriePos);
                    }
                    else if (seriePos == 15 && !amical && signe == 1)
                        Achievements_SVC.AjouterAchievment("SERIE_VICTOIRES_15");
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Satisfaction_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// gain de satisfaction pour match serré
        /// gain de satisfaction pour réaliser l'exploit
        /// </summary>
        private static void SatisfactionSupp_Classement(ref Satisfaction satisV, ref Satisfaction satisD, int classV, int classD)
        {
            float plus = 0, renomChamp = 0;
            // On fait gagner de la satisfaction si la diff de points est fine
            // 1er 2eme, 2eme 3eme etc . 1 vs 3
            if (classD + 1 == classV || classD - 1 == classV || classD == classV)
            {
                plus = plus + 0.3f; renomChamp = renomChamp + 0.2f;
            }
            // On fait gagner de la satisfaction si l'exploit est réalisé
            if (classD <= 3 && classV <= 3)
            {
                // le 3eme bat le 2eme
                plus = plus + 0.5f; renomChamp = renomChamp + 0.5f;
            }
            else if ((classV - classD) >= 8)
            {
                // le 10eme bat le 2 gros plus.
                plus = plus + 1.2f; renomChamp = renomChamp + 2;
            }

            satisV.Satisfaction_supporter = satisV.Satisfaction_supporter + plus;
            satisD.Satisfaction_supporter = satisD.Satisfaction_supporter - plus;

            satisV.Renommee_champ = satisV.Renommee_champ + renomChamp;
            satisD.Renommee_champ = satisD.Renommee_champ - renomChamp;
        }
        /// <summary>
        /// A margin of 15 or more moves supporters only when both teams scored, so a shutout never
        /// counts. Example: 60-38 is a margin of 22, worth 3 points: the winner gains 3 and the
        /// loser loses 3, or 1.5 each in a friendly. Renown changes by +1 and -1.5 and is not
        /// halved for friendlies.
        /// </summary>
        private static void SatisfactionSupp_EcartMatch(CalendrierMatch cm, ref Satisfaction objVic, ref Satisfaction objDef, int score_home, int score_away, bool amical, bool playoff)
        {
            int ecart = Math.Abs(score_home - score_away);
            int multAmical = amical ? 2 : 1;
            // Pour les matchs de basket et rugby ecart+ les pts victoire bonus sont déjà comptabilisé
            // Si ecart > 15 qqchose buteur +2 sat sup défaite -1.5 victoire +1
            if (score_home != 0 && score_away != 0 && ecart >= 15)
            {
                objVic.Satisfaction_supporter = objVic.Satisfaction_supporter + EcartBlowOut(ecart, playoff) / multAmical;
                objDef.Satisfaction_supporter = objDef.Satisfaction_supporter - EcartBlowOut(ecart) / multAmical;
                objVic.Renommee_champ++;
                objDef.Renommee_champ = objDef.Renommee_champ - 1.5f;
            }
        }
        /// <summary>
        /// Margin bands: 15 to 19 gives 2.5, 20 to 24 gives 3, 25 to 39 gives 4, 40 and above gives
        /// 6, and anything below 15 gives 0.
        /// </summary>
        private static float EcartBlowOut(int score, bool playoff = false)
        {
            float result = 0;
            int boost = 2;
            if (score >= 40)
                result = 4 + boost;
            else if (score >= 25)
                result = 2 + boost;
            else if (score >= 20)
                result = 1 + boost;
            else if (score >= 15)
                result = 0.5f + boost;
            return result;
        }
        #endregion

        #region SATISFACTION REALISTE
        private static float SatisfactionSuppSerie_EqMauvaise(int abs, int signe, ref float renom, int nb_annee_coach)
        {
            float result = 0f;
            if (abs >= 25)
            {
                result = 3.3f;
                if (abs == 25) renom = 6f;
            }
            else if (abs >= 20)
            {
                result = 2.7f;
                if (abs == 20) renom = 5f;
            }
            else if (abs >= 15)
            {
                result = 1.9f;
                if (abs == 15) renom = 4f;
            }
            else if (abs >= 10)
            {
                result = 1.5f;
                if (abs == 10) renom = 3f;
            }
            else if (abs >= 8)
            {
                result = 1.2f;
                if (abs == 8) renom = 2f;
            }
            else if (abs >= 4)
            {
                result = 0.8f;
                if (abs == 4) renom = 1.2f;
            }
            else
                result = 0.5f;

            if (signe == -1)
                result = result + 0.085f * (1 - nb_annee_coach / 50);
            return result;
        }
        /// <summary>
        /// Base value by streak length: under 4 gives 0.3, 4 to 7 gives 0.6, 8 and 9 give 1, 10 to
        /// 14 give 1.5, 15 to 19 give 2, 20 to 24 give 2.5, and 25 and above give 2.9. renom is
        /// written only at the exact band starts 4, 8, 10, 15, 20 and 25 and is otherwise left as
        /// the caller set it, which is 0 in SatisfactionSupp_Serie.
        /// </summary>
        private static float SatisfactionSuppSerie_EqMoyenne(int abs, int signe, ref float renom, int nb_annee_coach)
        {
            float result = 0f;
            if (abs >= 25)
            {
                result = 2.9f;
                if (abs == 25) renom = 4f;
            }
            else if (abs >= 20)
            {
                result = 2.5f;
                if (abs == 20) renom = 3.2f;
            }
            else if (abs >= 15)
            {
                result = 2f;
                if (abs == 15) renom = 2.4f;
            }
            else if (abs >= 10)
            {
                result = 1.5f;
                if (abs == 10) renom = 1.8f;
            }
            else if (abs >= 8)
            {
                result = 1f;
                if (abs == 8) renom = 1.3f;
            }
            else if (abs >= 4)
            {
                result = 0.6f;
                if (abs == 4) renom = 0.8f;
            }
            else
                result = 0.3f;

            // nb_annee_coach / 50 is integer division, so any value below 50 contributes 0 and the
            // surcharge stays the full 0.015.
            if (signe == -1)
                result = result + 0.015f * (1 - nb_annee_coach / 50);
            return result;
        }
        private static float SatisfactionSuppSerie_EqTop(int abs, int signe, ref float renom, int nb_annee_coach)
        {
            float result = 0f;
            if (abs >= 25)
            {
                result = 2.5f;
                if (abs == 25) renom = 3f;
            }
            else if (abs >= 20)
            {
                result = 2.05f;
                if (abs == 20) renom = 2.55f;
            }
            else if (abs >= 15)
            {
                result = 1.625f;
                if (abs == 15) renom = 2f;
            }
            else if (abs >= 10)
            {
                result = 1.275f;
                if (abs == 10) renom = 1.45f;
            }
            else if (abs >= 8)
            {
                result = 0.925f;
                if (abs == 8) renom = 0.9f;
            }
            else if (abs >= 4)
            {
                result = 0.785f;
                if (abs == 4) renom = 0.4f;
            }
            else
                result = 0.358f;

            if (signe == -1)
                result = result + 0.165f * (1 - nb_annee_coach / 50);
            return result;
        }
        #endregion
        #endregion

        /// <summary>
        /// Returns true as soon as one goal still has note 0, and false for an empty list.
        /// </summary>
        private static bool EquipeEncoreEnCompetitition(List<Objectif> _objectifs, int id_equipe)
        {
            bool result = false;
            for (int i = 0; i < _objectifs.Count && !result; i++)
            {
                if (_objectifs[i].Note_satisfaction == 0)
                    result = true;
            }

            return result;
        }
        /// <summary>
        /// Asks Calendrier_DAO about the team's matches in the competition, using the current game
        /// date.
        /// </summary>
        private static bool EquipeAEncoreDesMatchs(int equipe, int id_champ)
        {
            return Calendrier_DAO.EquipeAEncoreDesMatchs(equipe, id_champ, Partie_Memoire.DateActuelle);
        }
        /// <summary>
        /// Supporters above 60 add 0.5 to the board, and supporters between 40 and 60 change
        /// nothing. Below 40 the penalty grows with the gap: 37 supporters give diff 3 and -1.5,
        /// 32 give diff 8 and -3, and 25 give diff 15 and -5.
        /// </summary>
        private static void SatisfactionDiri_SatisSuppMensuel(ref Satisfaction sat)
        {
            float toAdd = 0f;
            int satisfactionMinimale = 40;
            int satisfactionMaximale = 60;
            // The tests are strict, so exactly 40 or 60 changes nothing, a gap of exactly 10 gives
            // -3, and a gap of exactly 5 gives -1.5.
            if (sat.Satisfaction_supporter < satisfactionMinimale)
            {
                float diff = satisfactionMinimale - sat.Satisfaction_supporter;
                if (diff > 10)
                    toAdd = -5f;
                else if (diff > 5)
                    toAdd = -3f;
                else
                    toAdd = -1.5f;
            }
            else if (sat.Satisfaction_supporter > satisfactionMaximale)
                toAdd = 0.5f;
            sat.Satisfaction_dirigeant = sat.Satisfaction_dirigeant + toAdd;
        }

        #region SATISFACTION DIRIGEANT MENSUEL
        /// <summary>
        /// Monthly goal progress. For each goal, the team's stat entry for that competition is
        /// looked up, and a missing entry or one with Serie 0 counts as not started. Only goals
        /// still at note 0, in a started competition with remaining matches and a known progress
        /// value, change anything.
        /// </summary>
        private static void SatisfactionSuppDiri_ObjectifMensuel(List<Objectif> listObj, ref Satisfaction sat)
        {
            try
            {
                Equipe team = Equipes_SVC.RechercherEquipeParId(sat.Id_equipe);
                for (int i = 0; i < listObj.Count; i++)
                {
                    // A position of -1 is treated as no stats entry for this competition.
                    int position = team.RechercherStatParIdCompetition(listObj[i].IdCompetition);
                    if (position != -1 && team.StatsComplementaires[position].Serie == 0)
                        position = -1;

                    // Si pas de note actuelle alors pas de pénalité on donne le temperps jusqu'au mois suivant pour atteindre ses objectifs.
                    if (listObj[i].Note_satisfaction == 0 && position != -1 && EquipeAEncoreDesMatchs(sat.Id_equipe, listObj[i].IdCompetition))
                    {
                        // byte.MaxValue from the progress lookup is treated as unknown progress,
                        // and the goal is skipped.
                        byte avancementCompet = Competitions_SVC.RechercherAvancementDeLaCompetition(listObj[i].IdCompetition);
                        // Si pas d'avancement sur une compétition en étoile par exemple.
                        if (avancementCompet != byte.MaxValue)
                        {
                            // ajout ou soustrait de satisfaction
                            float addS = 0, addSD = 0;
                            // The current standing is graded on the goal scale. Grades 17, 13 and
                            // 10 reward both supporters and board; grade 5, and any unlisted value
                            // including 8, penalise only competitions of weight 1 or 2; and grade
                            // 0 does nothing.
                            switch (Objectifs_SVC.FaireLaCorrespondanceEntreClassementEtObjectifs(listObj[i], team, avancementCompet))
                            {
                                case 17:
                                    addS = addS + 8f;
                                    addSD = addSD + 7f;
                                    break;
                                case 13:
                                    addS = addS + 6f;
                                    addSD = addSD + 5f;
                                    break;
                                case 10:
                                    addS = addS + 2.5f;
                                    addSD = addSD + 2f;
                                    break;
                                case 8:
                                default:
                                    if (listObj[i].Poid_competition < 3)
                                    {
                                        addS = addS - 3f;
                                        addSD = addSD - 3f;
                                    }
                                    break;
                                case 5:
                                    if (listObj[i].Poid_competition < 3)
                                    {
                                        addS = addS - 6f;
                                        addSD = addSD - 6f;
                                    }
                                    break;
                                case 0:
                                    break;
                            }

                            // Both changes are scaled by 1.1 - weight / 10 before they are added.
                            sat.Satisfaction_supporter = sat.Satisfaction_supporter + addS * (1.1f - (listObj[i].Poid_competition / 10));
                            sat.Satisfaction_dirigeant = sat.Satisfaction_dirigeant + addSD * (1.1f - (listObj[i].Poid_competition / 10));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Satisfaction_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// Monthly award bonus. It uses the same month and year lookup as the annual version but
        /// its own award types. Increments are summed over all awards and applied once, and
        /// unlisted types add nothing.
        /// </summary>
        private static void SatisfactionSupp_RecompenseIndivMensuel(ref Satisfaction sat)
        {
            try
            {
                Equipe team = Equipes_SVC.RechercherEquipeParId(sat.Id_equipe);
                short year = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(team is EquipeClub ? (team as EquipeClub).ChampionnatId : 0);
                float addS = 0, addR = 0;
                List<RecompenseIndividuelleJoueur> palmares = Recompense_Indiv_DAO.RecherchePalmaresMoisParIdEquipe(sat.Id_equipe, (byte)Partie_Memoire.DateActuelle.Month, year);
                for (int i = 0; i < palmares.Count; i++)
                {
                    switch (palmares[i].Type_recompense)
                    {
                        case 76:
                        case 88:
                            addS = addS + 0.5f;
                            addR = addR + 0.2f;
                            break;

                        case 57:
                        case 58:
                        case 90:
                            addS = addS + 0.2f;
                            break;

                        case 53:
                            addS = addS + 1.4f;
                            addR = addR + 1.5f;
                            break;

                        case 54:
                            addS = addS + 0.8f;
                            addR = addR + 0.8f;
                            break;
                    }
                }
                sat.Satisfaction_supporter = sat.Satisfaction_supporter + addS;
                sat.Renommee_champ = sat.Renommee_champ + addR;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Satisfaction_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
        #endregion
    }
}
