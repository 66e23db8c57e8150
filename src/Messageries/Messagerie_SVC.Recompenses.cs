/*
 * Builds the sentences that describe one individual award for a player, as seen at date_max. The
 * first sentence places the award in the player's history. The second sums up the player's average
 * statistics over the period the award covers. Texts come from localised resources, chosen by
 * award history and by a gender suffix. Placeholders such as #c1, #year or #list are replaced by
 * values or by link tags, and each tag is registered in the sentence's Links list, with counters
 * shared by both sentences.
 */
using LibCONSTANTES.IHM;
using LibLOCA;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.IHM;
using LibMETIER.Joueurs;
using LibMETIER.Recompenses;
using LibMETIER.Statistiques;
using LibSVC.Design;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LibSVC.Messageries
{
    public partial class Messagerie_SVC
    {
        #region Award

        /// <summary>
        /// Everything used here is limited to date_max: the award list, the record lookup and the
        /// games used for statistics. The result holds zero, one or two sentences, history first.
        /// </summary>
        public static List<Sentence> RechercherDescriptionRecompense(Joueur joueur, RecompenseIndividuelleJoueur recompense, DateTime date_max)
        {
            // Appended to each resource key, so every key used below must exist in each gendered
            // variant.
            string suffixe_sexe = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
            List<Sentence> descriptions = new List<Sentence> ();

            // Déclarations
            Competition competition = Competitions.Competitions_SVC.RechercherCompetitionParId(recompense.Id_competition);
            // Decides which side of the competition id 10000 boundary the other awards are taken
            // from in the filter below.
            bool isClub = competition is CompetitionClub;
            // Link tags count down from 500 (#c500, #c499, ...) and are shared by both sentences,
            // so each link in the result has its own tag. Starting this high keeps inserted tags
            // free of the substrings #c1 and #c2 for the first few hundred links, so later Replace
            // calls on those placeholders cannot hit a tag already inserted.
            int cpt_link = 500;
            // Separate counter for player links, giving #j tags.
            int cpt_link_player = 500;
            // Reference year used by the month and week checks below, which place the later months
            // of the season in the following year.
            short annee_debut = Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(recompense.Id_competition);

            // Nombre de fois où le joueur a eu cette récompense.
            List<RecompenseIndividuelleJoueur> palmares = Recompenses.RecompensesJoueur_SVC.RecherchePalmaresParIdJoueurHorsJournees(joueur.EtatCivil.IdJoueur, date_max);
            // Counts earlier awards of the same type in this same competition, excluding this
            // award itself; zero, one, or two and more pick the three history branches below.
            int nb_recompenses = palmares.Where(u => u.Type_recompense == recompense.Type_recompense && u.Id != recompense.Id && u.Id_competition == recompense.Id_competition).Count();

            // Description de la récompense
            List<RecompenseIndividuelleJoueur> autres_recompenses = palmares.Where(u => u.Type_recompense == recompense.Type_recompense && u.Id != recompense.Id && ((isClub && u.Id_competition < 10000) || (!isClub && u.Id_competition >= 10000))).OrderByDescending(u => u.Annee).ToList();
            // autres_recompenses holds awards of the same type, other than this one, whose
            // competition id is below 10000 when the current competition is a club competition and
            // 10000 or above otherwise, newest year first.
            int nb_autres_recompenses = autres_recompenses.Count();
            Sentence description = new Sentence();
            // First time in this competition: non statistical awards get the plain text, while
            // statistical ones mention the other competitions where the player already won this
            // type of award.
            if (nb_recompenses == 0)
            {
                // Première fois que le joueur obtient cette récompense
                if (recompense.Type_recompense != (int)TypeRecompenses.Statistiques)
                    // Non spécifique aux stats (ex : meilleur joueur)
                    description.Text = Localisation.GetStringFromResources("MESSAGE_PLAYER_AWARD_DESCRIPTION_0" + suffixe_sexe);
                else if (nb_autres_recompenses == 1)
                {
                    // Exactly one other award: with cpt_link at 500, #c2 becomes #c500 linking the
                    // other competition, and #c1 becomes #c499 linking the current one.
                    RecompenseIndividuelleJoueur recompense1 = autres_recompenses.FirstOrDefault();
                    Competition competition1 = Competitions.Competitions_SVC.RechercherCompetitionParId(recompense1.Id_competition);
                    description.Text = Localisation.GetStringFromResources("MESSAGE_PLAYER_AWARD_DESCRIPTION_4" + suffixe_sexe).Replace("#c2", "#c" + cpt_link).Replace("#year", Recompenses.Recompenses_SVC.RechercherSaisonAAfficher(competition1, recompense1));
                    description.Links.Add(new LinkSentence("#c" + cpt_link, competition1.NomCompetition, competition1, false));
                    cpt_link--;
                    description.Text = description.Text.Replace("#c1", "#c" + cpt_link);
                    description.Links.Add(new LinkSentence("#c" + cpt_link, competition.NomCompetition, competition, false));
                    cpt_link--;
                }
                else if (nb_autres_recompenses > 1)
                {
                    // On regroupe toutes les compétitions.
                    List<IGrouping<int, RecompenseIndividuelleJoueur>> competitions = autres_recompenses.GroupBy(u => u.Id_competition).ToList();
                    // Groups keep the order of first appearance, so the competition of the most
                    // recent award comes first.
                    int nb_competitions = competitions.Count();
                    if (nb_competitions == 1)
                    {
                        // All other awards share one competition here, so the first one gives it.
                        Competition competition1 = Competitions.Competitions_SVC.RechercherCompetitionParId(autres_recompenses[0].Id_competition);
                        string str_list_saisons = string.Empty;
                        // Walks the newest-first list backwards to list seasons oldest first. For
                        // seasons A, B, C (C newest, index 0) it builds A, then ", B", then the
                        // LIST_AND text and C, giving "A, B and C"; with two seasons no comma is
                        // added, giving "A and B".
                        for (int u = autres_recompenses.Count - 1; u >= 0; u--)
                        {
                            if (u > 0 && u < autres_recompenses.Count - 1)
                                str_list_saisons += ", ";
                            else if (u == 0)
                                str_list_saisons += " " + Localisation.GetStringFromResources("LIST_AND") + " ";
                            str_list_saisons += Recompenses.Recompenses_SVC.RechercherSaisonAAfficher(competition1, autres_recompenses[u]);
                        }
                        // #c2 takes the listed competition and #c1 the current one, as in the
                        // single award case.
                        description.Text = Localisation.GetStringFromResources("MESSAGE_PLAYER_AWARD_DESCRIPTION_5" + suffixe_sexe).Replace("#c2", "#c" + cpt_link).Replace("#list", str_list_saisons);
                        description.Links.Add(new LinkSentence("#c" + cpt_link, competition1.NomCompetition, competition1, false));
                        cpt_link--;
                        description.Text = description.Text.Replace("#c1", "#c" + cpt_link);
                        description.Links.Add(new LinkSentence("#c" + cpt_link, competition.NomCompetition, competition, false));
                        cpt_link--;
                    }
                    else if (nb_competitions > 1)
                    {
                        string str_list_competitions = string.Empty;
                        // One link tag per competition, joined with "; " and the localised
                        // conjunction before the last: three competitions give "#c500; #c499 and
                        // #c498", two give "#c500 and #c499".
                        for (int u = 0; u < competitions.Count; u++)
                        {
                            if (u == competitions.Count - 1)
                                str_list_competitions += " " + Localisation.GetStringFromResources("LIST_AND") + " ";
                            else if (u > 0)
                                str_list_competitions += "; ";
                            str_list_competitions += "#c" + cpt_link;
                            Competition competition1 = Competitions.Competitions_SVC.RechercherCompetitionParId(competitions[u].Key);
                            description.Links.Add(new LinkSentence("#c" + cpt_link, competition1.NomCompetition, competition1, false));
                            cpt_link--;
                        }
                        // The current competition takes the next free tag after the list (#c497 in
                        // the three competition example), and #nb the number of competitions.
                        description.Text = Localisation.GetStringFromResources("MESSAGE_PLAYER_AWARD_DESCRIPTION_6" + suffixe_sexe).Replace("#c1", "#c" + cpt_link).Replace("#nb", nb_competitions.ToString()).Replace("#list", str_list_competitions);
                        description.Links.Add(new LinkSentence("#c" + cpt_link, competition.NomCompetition, competition, false));
                        cpt_link--;
                    }
                }
                else
                    description.Text = Localisation.GetStringFromResources("MESSAGE_PLAYER_AWARD_DESCRIPTION_0" + suffixe_sexe);
            }                
            else if (nb_recompenses == 1)
            {
                // Takes the earlier award in this competition from autres_recompenses; the list
                // being newest first, this is the most recent one. The branch needs that award to
                // be present there, as derniere_palme is read below.
                RecompenseIndividuelle derniere_palme = autres_recompenses.Where(u => u.Id_competition == competition.Id).FirstOrDefault();
                bool consecutif = false;
                // Whether the earlier award directly precedes this one depends on periodicity: the
                // previous year for seasons, the same year for phases, and for months and weeks a
                // date inside the current season window. Other periodicities leave it false.
                switch (derniere_palme.Periodicite)
                {
                    case (int)PeriodicityTypeEnum.Season:
                        consecutif = derniere_palme.Annee == recompense.Annee - 1;
                        break;
                    case (int)PeriodicityTypeEnum.Month:
                        // A month award counts as consecutive when dated after July of annee_debut
                        // or anywhere in annee_debut + 1.
                        consecutif = (derniere_palme.Annee == annee_debut && derniere_palme.Mois > 7) || derniere_palme.Annee == annee_debut + 1;
                        break;
                    case (int)PeriodicityTypeEnum.Phase:
                        consecutif = derniere_palme.Annee == recompense.Annee;
                        break;
                    case (int)PeriodicityTypeEnum.Week:
                        DateTime debut_semaine = Date_Utils.GetFirstDateOfWeek(derniere_palme.Annee, derniere_palme.Journee);
                        // Uses the first day of the earlier award's week; a week starting in July
                        // matches neither side of the test.
                        consecutif = (debut_semaine.Month > 7 && debut_semaine.Year == annee_debut) || (debut_semaine.Month < 7 && debut_semaine.Year == annee_debut + 1);
                        break;
                }
                // A consecutive award gets a text without a date; otherwise #year shows the season
                // of the earlier award.
                if (consecutif)
                    // Consécutif
                    description.Text = Localisation.GetStringFromResources("MESSAGE_PLAYER_AWARD_DESCRIPTION_2" + suffixe_sexe); // "Il a déjà remporté cette récompense, juste avant."
                else
                    // Pas consécutif
                    description.Text = Localisation.GetStringFromResources("MESSAGE_PLAYER_AWARD_DESCRIPTION_1" + suffixe_sexe).Replace("#year", Recompenses.Recompenses_SVC.RechercherSaisonAAfficher(competition, derniere_palme));
            }                
            else
            {
                // Gives the record holder's id and award count for this type in this competition
                // up to date_max, read through RecordManKeys indexes.
                int[] record_man = Recompenses.Recompenses_SVC.RechercherLeRecordManPourCeTypeDeRecompense(competition.Id, recompense.Type_recompense, date_max);
                if (record_man[(int)RecordManKeys.IdJoueur] == joueur.EtatCivil.IdJoueur)
                {
                    // The player already holds the record: #nb is the new total, so two earlier
                    // awards give 3.
                    description.Text = Localisation.GetStringFromResources("MESSAGE_PLAYER_AWARD_DESCRIPTION_7" + suffixe_sexe).Replace("#nb", (nb_recompenses + 1).ToString()).Replace("#c1", "#c" + cpt_link); 
                    description.Links.Add(new LinkSentence("#c" + cpt_link, competition.NomCompetition, competition, false));
                    cpt_link--;
                }
                else if (record_man[(int)RecordManKeys.IdJoueur] != joueur.EtatCivil.IdJoueur && record_man[(int)RecordManKeys.NbRecompenses] - (nb_recompenses + 1) <= 2 && record_man[(int)RecordManKeys.IdJoueur] > 0)
                {
                    // Another player holds the record, the id test excluding the case with no
                    // holder, and the new total is at most two below it. With a record of 5 a
                    // player reaching 3 qualifies; with a record of 6 the gap is 3 and the generic
                    // text below is used.
                    description.Text = Localisation.GetStringFromResources("MESSAGE_PLAYER_AWARD_DESCRIPTION_8" + suffixe_sexe).Replace("#nb", record_man[(int)RecordManKeys.NbRecompenses].ToString()).Replace("#c1", "#c" + cpt_link).Replace("#j1", "#j" + cpt_link_player);
                    // Writes the player's new total as an ordinal number in the current culture.
                    description.Text = IHM_CONSTANTES.ReplaceOrdinalNumber(description.Text, nb_recompenses + 1, Localisation.CurrentCulture); // On remplace avec l'outil générique de numéro ordinal.
                    description.Links.Add(new LinkSentence("#c" + cpt_link, competition.NomCompetition, competition, false));
                    // On recherche également le joueur détenteur du record.
                    cpt_link--;
                    // The record holder gets a #j link using the separate player counter.
                    Joueur record_joueur = Joueurs.Joueurs_SVC.RechercherJoueurParId(record_man[(int)RecordManKeys.IdJoueur]);
                    description.Links.Add(new LinkSentence("#j" + cpt_link_player, record_joueur.EtatCivil.NomCourt, record_joueur, false));
                    cpt_link_player--;
                }
                else
                    description.Text = Localisation.GetStringFromResources("MESSAGE_PLAYER_AWARD_DESCRIPTION_3" + suffixe_sexe).Replace("#nb", (nb_recompenses + 1).ToString());
            }

            // The history sentence is kept only when its text is not empty.
            if (description.Text.Length > 0)
                descriptions.Add(description);

            // Statistiques
            // Récupérer les statistiques correspondant à l'id compétition, l'id phase, la journée et dont la date le match est <= date_max
            List<TupleStatsAndDatePlayer> stats = Statistiques.Statistiques_SVC.RechercherToutesLesStatistiquesDUnJoueur(joueur.EtatCivil.IdJoueur).Where(u => u.Item2 <= date_max).ToList();

            // Games are already limited to date_max; the switch narrows them to the award's
            // period. A periodicity without a case keeps all those games and leaves the header
            // text empty.
            Sentence description_stats = new Sentence();
            switch (recompense.Periodicite)
            {
                case (int)PeriodicityTypeEnum.CareerEvent:
                    // Each stat's match is looked up to compare its matchday with the award's
                    // matchday.
                    stats = stats.Where(u => u.Item1.IdCompetition == recompense.Id_competition && u.Item1.IdPhase == recompense.IdPhase && (Calendriers.Calendrier_SVC.RechercherMatchParId(u.Item1.IdMatch)).Journee == recompense.Journee).ToList();
                    description_stats.Text = Localisation.GetStringFromResources("MESSAGE_PLAYER_MONTH_DESCRIPTION_STATS") + Localisation.GetColon();
                    break;
                // With Mois 3, only March games of annee_debut + 1 count; with Mois 10, only
                // October games of annee_debut. July itself falls in annee_debut.
                case (int)PeriodicityTypeEnum.Month:
                    stats = stats.Where(u => u.Item1.IdCompetition == recompense.Id_competition && u.Item1.IdPhase == recompense.IdPhase && ((recompense.Mois < 7 && u.Item2.Month == recompense.Mois 
                        && u.Item2.Year == annee_debut + 1) || (recompense.Mois >= 7 && u.Item2.Month == recompense.Mois && u.Item2.Year == annee_debut))).ToList();
                    description_stats.Text = Localisation.GetStringFromResources("MESSAGE_PLAYER_MONTH_DESCRIPTION_STATS") + Localisation.GetColon();
                    break;
                case (int)PeriodicityTypeEnum.Week:
                    DateTime date_debut = Date_Utils.GetFirstDateOfWeek(recompense.Annee, recompense.Journee);
                    // The window runs seven days from the first day of the award's week, end date
                    // excluded.
                    DateTime date_fin = date_debut.AddDays(7);
                    stats = stats.Where(u => u.Item1.IdCompetition == recompense.Id_competition && u.Item1.IdPhase == recompense.IdPhase && u.Item2 >= date_debut && u.Item2 < date_fin).ToList();
                    description_stats.Text = Localisation.GetStringFromResources("MESSAGE_PLAYER_WEEK_DESCRIPTION_STATS") + Localisation.GetColon();
                    break;
                case (int)PeriodicityTypeEnum.Season:
                    // With IdPhase 255 every phase of the competition counts and the link carries
                    // no phase; otherwise only that phase counts and the link points to it.
                    stats = stats.Where(u => u.Item1.IdCompetition == recompense.Id_competition && (recompense.IdPhase == 255 || u.Item1.IdPhase == recompense.IdPhase)).ToList();
                    if (recompense.IdPhase == 255)
                    {
                        description_stats.Text = Localisation.GetStringFromResources("MESSAGE_PLAYER_SEASON_DESCRIPTION_STATS_C1").Replace("#c1", "#c" + cpt_link) + Localisation.GetColon();
                        description_stats.Links.Add(new LinkSentence("#c" + cpt_link, competition.NomCompetition, competition, false));
                    }
                    else
                    {
                        description_stats.Text = Localisation.GetStringFromResources("MESSAGE_PLAYER_SEASON_DESCRIPTION_STATS_PHASE").Replace("#c1", "#c" + cpt_link) + Localisation.GetColon();
                        description_stats.Links.Add(new LinkSentence("#c" + cpt_link, competition.NomCompetition, competition, competition.Regles.RechercherPhaseDepuisId(recompense.IdPhase), false));
                    }
                    // One competition tag is used in either case.
                    cpt_link--;
                    break;
                case (int)PeriodicityTypeEnum.Phase:
                    stats = stats.Where(u => u.Item1.IdCompetition == recompense.Id_competition && u.Item1.IdPhase == recompense.IdPhase).ToList();
                    description_stats.Text = Localisation.GetStringFromResources("MESSAGE_PLAYER_SEASON_DESCRIPTION_STATS_PHASE").Replace("#c1", "#c" + cpt_link) + Localisation.GetColon();
                    description_stats.Links.Add(new LinkSentence("#c" + cpt_link, competition.NomCompetition, competition, competition.Regles.RechercherPhaseDepuisId(recompense.IdPhase), false));
                    cpt_link--;
                    break;
            }
            // Each average divides a total by the number of games and is rounded to one decimal
            // with Math.Round's default midpoint-to-even rule. For example, 20 and 15 points over
            // two games give 17.5. Playing time is also divided by 60000. Only the games-count
            // phrase differs between one and several games.
            if (stats.Count > 0)
            {
                double tot_match = stats.Count();
                if (tot_match == 1)
                    // 1 match
                    description_stats.Text = description_stats.Text + Localisation.GetStringFromResources("MESSAGE_PLAYER_CAREER_NB_GAMES_1") + ", " + Localisation.GetStringFromResources("STATS_DESCRIPTION").Replace("#nb4", (Math.Round((double)stats.Sum(u => u.Item1.TempsDeJeu) / (60000 * tot_match), 1)).ToString()).Replace("#nb3", (Math.Round((double)stats.Sum(u => u.Item1.PassesDecisives) / tot_match, 1)).ToString()).Replace("#nb2", (Math.Round((double)stats.Sum(u => u.Item1.Rebonds) / tot_match, 1)).ToString()).Replace("#nb1", (Math.Round((double)stats.Sum(u => u.Item1.Points) / (tot_match), 1)).ToString());
                else
                    // X matchs
                    description_stats.Text = description_stats.Text + Localisation.GetStringFromResources("MESSAGE_PLAYER_CAREER_NB_GAMES_X").Replace("#nb", tot_match.ToString()) + ", " + Localisation.GetStringFromResources("STATS_DESCRIPTION").Replace("#nb4", (Math.Round((double)stats.Sum(u => u.Item1.TempsDeJeu) / (60000 * tot_match), 1)).ToString()).Replace("#nb3", (Math.Round((double)stats.Sum(u => u.Item1.PassesDecisives) / tot_match, 1)).ToString()).Replace("#nb2", (Math.Round((double)stats.Sum(u => u.Item1.Rebonds) / tot_match, 1)).ToString()).Replace("#nb1", (Math.Round((double)stats.Sum(u => u.Item1.Points) / (tot_match), 1)).ToString());

                // A lone statistics sentence gets no leading break.
                if (descriptions.Count > 0) // Si une phrase précède, on passe à la ligne.
                    description_stats.Text = "<BR>" + description_stats.Text;

                descriptions.Add(description_stats);
            }

            // The list can be empty when the history text is empty and no game matches the period.
            return descriptions;
        }

        #endregion
    }
}
