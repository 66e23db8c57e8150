using System.Linq;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Phases;
using LibDAO.Competitions.Regles;
using LibCONSTANTES.Calendriers;
using LibTRANSVERSE.Helper;
using LibMETIER.Equipes;
using LibMETIER.IHM;
using LibMEMOIRE.Partie;
using LibLOCA;
using LibSVC.Equipes;
using LibMETIER;
using LibCONSTANTES.Competitions;
using LibBDD;
using System;
using LibSVC.Competitions;

namespace LibSVC.Competitions.Phases
{
    /// <summary>
    /// Services for managing competition rounds preview
    /// </summary>
    public partial class Phases_SVC
    {
        #region Fonctions Statiques

        /// <summary>
        /// Generates the preview (planning) which will appear in the currently playable competitions menu.
        /// </summary>
        /// <param name="competition">the competition</param>
        /// <param name="equipe">the team</param>
        /// <param name="phase">the phase (can be null)</param>
        /// <param name="match_a_jouer">current playable match</param>
        /// <returns>the message to display</returns>
        public static Sentence RechercherLaSituationTextuelleDUneEquipeAvantUnMatch(Competition competition, Equipe equipe, PhaseCompetition phase, CalendrierMatch match_a_jouer)
        {
            // The returned sentence always carries Text, even when no case matches; in that
            // situation Text is the empty string and Links stays empty, so callers should expect
            // an empty preview rather than null.
            Sentence phrase = new Sentence();
            string message = string.Empty;

            // Recherche de la situation du match actuel
            Calendrier_CONSTANTES.ImportanceGame importance;
            // rang[0] selects the situation and picks the resource key below; rang[1] is an extra
            // value whose meaning depends on that situation: a phase index, a competition id or a
            // count. The importance value returned through the out parameter is not used when
            // building the text.
            int[] rang = RechercherLaSituationDUneEquipeAvantUnMatch(competition, equipe, phase, match_a_jouer, out importance);
            // Codes that are not listed here, such as 109, 111, or anything between 20 and 99,
            // fall through without a case and produce an empty message. Any new situation code has
            // to be added here and also get a resource key.
            switch (rang[0])
            {

                #region Situations liées au type classement par brackets (arbre/coupe)

                // The team is eliminated only on first match
                case 1:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_1");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    break;

                // A team which entered this round on a direct qualification, plays its first match. This match will try to make it pass to next round
                case 2:
                    // Here rang[1] is read as a phase index and cast to byte, so any value above
                    // 255 wraps around. The phase that is found is attached to the "#phase" link
                    // so the UI can point to the round the team qualified from.
                    PhaseCompetition previous = competition.Regles.RechercherPhaseDepuisIndex((byte)rang[1]);
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_2");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    phrase.Links.Add(new LinkSentence("#phase", competition.NomCompetition, competition, previous));
                    break;

                // The team is eliminated on second match.
                case 3:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_3");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    break;

                // The team has played only the match where it could be qualified to next round.
                case 4:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_4");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    break;

                // The team has been qualified and will receive his direct qualification at next match.
                // The team has been qualified and has received its direct qualification, playing just a match.
                case 5:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_5");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    break;

                // The team has been qualified or has received his direct qualification, and has played a match alone or two matches.
                case 6:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_6");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    break;

                // The team will play a match to qualify its opponent.
                case 7:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_7");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    break;

                // The team has already met its opponent on first match.
                case 8:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_8");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    break;

                // The opponent has been qualified after a unique match and will receive a direct qualification for next round.
                case 9:
                    PhaseCompetition previous_2 = competition.Regles.RechercherPhaseDepuisIndex((byte)rang[1]);
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_9");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    phrase.Links.Add(new LinkSentence("#phase", competition.NomCompetition, competition, previous_2));
                    break;

                // After first match, the opponent has been qualified.
                case 10:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_10");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    break;

                // After first match, the opponent has not been qualified for now.
                case 11:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_11");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    break;

                // The opponent has received a direct qualification for next round due to previous round's result.
                case 12:
                    PhaseCompetition previous_3 = competition.Regles.RechercherPhaseDepuisIndex((byte)rang[1]);
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_12");
                    phrase.Links.Add(new LinkSentence("#phase", competition.NomCompetition, competition, previous_3));
                    break;

                // It is the final match.
                case 13:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_13");
                    break;

                // 3rd place match
                case 14:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_14");
                    break;
                case 15:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_15");
                    break;
                case 16:
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    // When rang[1] is 1 the "_1" variant of the key is used, which is the singular
                    // wording; other counts use the base key. For example, rang[1] = 3 looks up
                    // "..._16" and every "#nb" becomes "3". The "#t1" link is added before the
                    // text is set, but the order has no effect because Text is only assigned after
                    // the switch.
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_16" + (rang[1] == 1 ? "_1" : "")).Replace("#nb", rang[1].ToString());
                    break;
                case 17:
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_17" + (rang[1] == 1 ? "_1" : "")).Replace("#nb", rang[1].ToString());
                    break;
                case 18:
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_18" + (rang[1] == 1 ? "_1" : "")).Replace("#nb", rang[1].ToString());
                    break;
                case 19:
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_PLAYOFFS_SOUSTYPE_19" + (rang[1] == 1 ? "_1" : "")).Replace("#nb", rang[1].ToString());
                    break;
                #endregion

                #region Situations liées au type classement par brackets + rankings
                // The team will play another match, may be always the same one, or another one...
                // Remark : this team was qualified before this match.
                case 100:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_STANDINGS_TYPE_100");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    break;

                // The team has to win against its opponent in order to be qualified for the next phase
                // Remark : this team was not qualified before this match.
                case 101:
                // Codes 140 and 170 are handled exactly like 101. The same holds for the parallel
                // groups further down: 141/171 with 102, 142/172 with 103, and so on. Only the
                // hundreds block differs; the message key is shared.
                case 140:
                case 170:
                    PhaseCompetition prev_1 = competition.Regles.RechercherPhaseDepuisIndex((byte)rang[1]);
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_STANDINGS_TYPE_101");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    phrase.Links.Add(new LinkSentence("#c1", competition.NomCompetition, competition, prev_1));
                    break;

                // The team has to win against its opponent in order to be qualified for the final phase
                // Remark : this team was not qualified before this match, nor eliminated.
                case 102:
                case 141:
                case 171:
                    PhaseCompetition prev_2 = competition.Regles.RechercherPhaseDepuisIndex((byte)rang[1]);
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_STANDINGS_TYPE_102");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    phrase.Links.Add(new LinkSentence("#c1", competition.NomCompetition, competition, prev_2));
                    break;

                // The tram has to win against its opponent in order to be qualified for the final phase
                // Remark : this team was not qualified before this match, nor eliminated.
                // It is the unique match of the team for this phase.
                case 103:
                case 142:
                case 172:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_STANDINGS_TYPE_103");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    phrase.Links.Add(new LinkSentence("#c1", competition.NomCompetition, competition));
                    break;

                // The team may re-qualify... by being saved or continuing qualification process
                // Remark : this team was qualified previously, but is no more qualified after this match (re-qualification only allowed on 2nd match)
                // The team plays the 2nd-2nd match.
                case 104:
                case 143:
                case 173:
                    // In this case rang[1] is a competition id, not a phase index. The lookup
                    // result is dereferenced without a check, so an id that returns no competition
                    // will throw here.
                    Competition count_cpt_104 = Competitions_SVC.RechercherCompetitionParId(rang[1]);
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_STANDINGS_TYPE_104");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    phrase.Links.Add(new LinkSentence("#c1", count_cpt_104.NomCompetition, count_cpt_104));
                    break;

                // The team may re-qualify... by being saved
                // Remark : this team was qualified previously, but is not qualified since after this match, and can re-qualify on this match only.
                // Its the unique match for this team, but a second one is provided to people to allow re-qualification process.
                // It is the 2nd-2nd match for this team.
                case 105:
                case 144:
                case 174:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_STANDINGS_TYPE_105");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    break;

                // The team may re-qualify... by being saved
                // Remark : this team was qualified previously, but is not qualified since after this match, and can re-qualify on this match only.
                // 2nd match for this team
                case 106:
                case 145:
                case 175:
                    Competition count_cpt_106 = Competitions_SVC.RechercherCompetitionParId(rang[1]);
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_STANDINGS_TYPE_106");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    phrase.Links.Add(new LinkSentence("#c1", count_cpt_106.NomCompetition, count_cpt_106));
                    break;

                // The team is now assured to be qualified for the final phase
                // Remark : this team was qualified previously, and is so qualified after this match.
                case 107:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_STANDINGS_TYPE_107");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    break;

                // The team may be qualified to the next round... without regarding the game end result
                // Remark : this team was not qualified for this competition before this match.
                // 1st match for this team
                case 108:
                case 146:
                case 176:
                    PhaseCompetition prev_108 = competition.Regles.RechercherPhaseDepuisIndex((byte)rang[1]);
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_STANDINGS_TYPE_108");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    phrase.Links.Add(new LinkSentence("#c1", competition.NomCompetition, competition, prev_108));
                    break;

                // The team can be qualified to the next round... but may be also eliminated
                // Remark : this team was not qualified for this competition before this match.
                // It is the unique match for this team for this phase.
                case 110:
                case 147:
                case 177:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_STANDINGS_TYPE_110");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    phrase.Links.Add(new LinkSentence("#c1", competition.NomCompetition, competition));
                    break;

                // The team can be qualified to the next round... but may be also eliminated
                // Remark : this team has a direct qualification for this competition.
                case 112:
                case 148:
                case 178:
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_STANDINGS_TYPE_112");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    break;

                // The team can be qualified to the next round... but may be also eliminated
                // Remark : this team has a direct qualification for the next phase.
                case 113:
                case 149:
                case 179:
                    // The result of this call is discarded; the "#c1" link below always uses the
                    // current competition.
                    Competitions_SVC.RechercherCompetitionParId((byte)rang[1]);
                    message = Localisation.GetStringFromResources("MESSAGE_CONTEXT_STANDINGS_TYPE_113");
                    phrase.Links.Add(new LinkSentence("#t1", equipe.NomCourtEquipe, equipe));
                    phrase.Links.Add(new LinkSentence("#c1", competition.NomCompetition, competition));
                    break;

                #endregion
            }
            // The message is assigned only once, after the switch, so every case only has to set
            // the message and the links.
            phrase.Text = message;

            return phrase;
        }

        /// <summary>
        /// Get some coefficients based on teams and importance
        /// </summary>
        /// <param name="importance">Importance game</param>
        /// <param name="teamHome">Id team home</param>
        /// <param name="teamAway">Id team away</param>
        /// <returns>A coefficient</returns>
        public static float GetCoefficientImportanceGame(Calendrier_CONSTANTES.ImportanceGame importance, int teamHome, int teamAway)
        {
            // The importance coefficient is on a 0–100 scale. The switch gives a base value for
            // each kind of stake, and rivalry can then raise it.
            float coeff;

            switch (importance)
            {
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CENTRALE:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CHALLENGER:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_FORTUNA_2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_TACA_2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_GROUPE_TYPE_1:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_KO:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ROUND_ROBIN_NAVAL:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_OBOSA:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_GROUPE_TYPE_2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_PRELIMINARIES:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_OPTIONAL:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CLASSEMENT_COUPE_T1:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ROUND_ROBIN_NAVAL_T2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CHAMPION_1:
                    coeff = (float)50;
                    break;
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_TOURNOI_COUPE:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ARBRE:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_FORTUNA:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_TACA:
                    coeff = (float)0;
                    break;
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CLASSEMENT_COUPE:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CLASSEMENT_COUPE_T2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_GROUPE_TYPE_T2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ROUND_ROBIN_NAVAL_T3:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ROUND_ROBIN_NAVAL_T4:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ROUND_ROBIN_NAVAL_T5:
                    coeff = (float)90;
                    break;
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_TOURNOI_COUPE_VERSION_3:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_FINALE:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_FINALE_SECONDE_CHANCE:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_TOURNOI_COUPE_VERSION_2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_PETITE_FINALE:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_1ER_TOUR_2EME_CHANCE:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_1:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CLASSEMENT_COUPE_T3:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_PHASE_1_1:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_TOURNOI_COUPE_VERSION_4:
                    coeff = (float)100;
                    break;
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ROUND_ROBIN_NAVAL_T6:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ARBRE_2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ARBRE_3:
                    coeff = (float)30;
                    break;
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_PLAYOFFS:
                    coeff = (float)15;
                    break;
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CLASSEMENT_COUPE_T4:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CLASSEMENT_COUPE_T5:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_GROUPE_TYPE_T3:
                    coeff = (float)60;
                    break;
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_3:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_4:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_5:
                    coeff = (float)70;
                    break;
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_6:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CHAMPION_3:
                    coeff = (float)60;
                    break;
                // Any importance value not listed here, including values added to the enum later,
                // gets the neutral 50.
                default:
                    coeff = (float)50;
                    break;
            }

            // More attention if rivary between teams is present
            if (Equipes_SVC.RivaliteEntreEquipe(teamHome, teamAway))
            {
                // With a rivalry, a low-stake match is raised to at least 50, while a match at or
                // above 50 is multiplied by 1.5 and capped at 100. For example, 30 becomes 50, 60
                // becomes 90, and 90 becomes 135 and is then capped to 100. A base of 0 also ends
                // at 50.
                if (coeff < 50)
                {
                    coeff = 50;
                }
                else
                {
                    coeff *= (float)1.5;
                    if (coeff > 100)
                    {
                        coeff = 100;
                    }
                }
            }

            return coeff;
        }

        /// <summary>
        /// Get some coefficients based on teams and importance
        /// </summary>
        /// <param name="importance">Importance game</param>
        /// <param name="teamHome">Id team home</param>
        /// <param name="teamAway">Id team away</param>
        /// <returns>A coefficient</returns>
        public static float GetCoefficientAttendanceFans(Calendrier_CONSTANTES.ImportanceGame importance, int teamHome, int teamAway)
        {
            // The attendance coefficient is a multiplier around 1.0, using the same grouping of
            // importance values as GetCoefficientImportanceGame; the two switches must be kept in
            // step if one of them changes.
            float coeff;

            switch (importance)
            {
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CENTRALE:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CHALLENGER:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_FORTUNA_2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_TACA_2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_GROUPE_TYPE_1:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_KO:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ROUND_ROBIN_NAVAL:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_OBOSA:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_GROUPE_TYPE_2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_PRELIMINARIES:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_OPTIONAL:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CLASSEMENT_COUPE_T1:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ROUND_ROBIN_NAVAL_T2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CHAMPION_1:
                    coeff = (float)1.0;
                    break;
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_TOURNOI_COUPE:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ARBRE:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_FORTUNA:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_TACA:
                    coeff = (float)0.5;
                    break;
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CLASSEMENT_COUPE:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CLASSEMENT_COUPE_T2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_GROUPE_TYPE_T2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ROUND_ROBIN_NAVAL_T3:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ROUND_ROBIN_NAVAL_T4:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ROUND_ROBIN_NAVAL_T5:
                    coeff = (float)1.2;
                    break;
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_TOURNOI_COUPE_VERSION_3:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_FINALE:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_FINALE_SECONDE_CHANCE:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_TOURNOI_COUPE_VERSION_2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_PETITE_FINALE:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_1ER_TOUR_2EME_CHANCE:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_1:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CLASSEMENT_COUPE_T3:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_PHASE_1_1:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_TOURNOI_COUPE_VERSION_4:
                    coeff = (float)1.3;
                    break;
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ROUND_ROBIN_NAVAL_T6:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ARBRE_2:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_ARBRE_3:
                    coeff = (float)1.1;
                    break;
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_PLAYOFFS:
                    coeff = (float)1.0;
                    break;
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CLASSEMENT_COUPE_T4:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CLASSEMENT_COUPE_T5:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_GROUPE_TYPE_T3:
                    coeff = (float)1.1;
                    break;
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_3:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_4:
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_5:
                    coeff = (float)1.15;
                    break;
                case Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_6:
                case Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_CHAMPION_3:
                    coeff = (float)1.1;
                    break;
                default:
                    coeff = (float)1.0;
                    break;
            }

            // More attention if rivary between teams is present
            if (Equipes_SVC.RivaliteEntreEquipe(teamHome, teamAway))
            {
                // With a rivalry, any value below 1.1 is raised to 1.1, and anything at or above
                // 1.1 is multiplied by 1.1 and capped at 1.3. For example, 0.5 becomes 1.1, 1.15
                // becomes about 1.265, and 1.2 becomes 1.32 and is capped to 1.3.
                if (coeff < (float)1.1)
                {
                    coeff = (float)1.1;
                }
                else
                {
                    coeff *= (float)1.1;
                    // The comparison is made against a double literal, so the float is widened
                    // first. The cap result is the same either way.
                    if (coeff > 1.3)
                    {
                        coeff = (float)1.3;
                    }
                }
            }

            return coeff;
        }

        /// <summary>
        /// Delete a phase from the database
        /// </summary>
        /// <param name="phase">Phase to delete</param>
        public static void DeletePhase(PhaseCompetition phase)
        {
            // Only the database row is removed; no competition's ListePhases is touched here,
            // unlike InsertPhase.
            Phases_DAO.DeletePhase(phase);
        }

        /// <summary>
        /// Update a phase in the database
        /// </summary>
        /// <param name="phase">Phase to update</param>
        public static void UpdatePhase(PhaseCompetition phase)
        {
            Phases_DAO.UpdatePhase(phase);
        }

        /// <summary>
        /// Create a phase in the database
        /// </summary>
        /// <param name="phase">Phase to create</param>
        /// <param name="competition">Competition to which the phase belongs</param>
        public static void InsertPhase(PhaseCompetition phase, Competition competition)
        {
            // The row is written first, and the phase is then added to the in-memory rule list
            // only if it is not already there. Calling this twice therefore does not duplicate the
            // entry in ListePhases.
            Phases_DAO.InsertPhase(phase);
            if (!competition.Regles.ListePhases.Contains(phase))
            {
                competition.Regles.ListePhases.Add(phase);
            }
        }

        /// <summary>
        /// Update the order of appearence of all the phases
        /// </summary>
        /// <param name="phase">A phase having the right order</param>
        public static void UpdateOrderPhase(PhaseCompetition phase)
        {
            Phases_DAO.UpdateOrderPhase(phase);
        }

        /// <summary>
        /// Fix all the data of the phase
        /// </summary>
        /// <param name="phaseEdited">Phase to calculate</param>
        public static void FixPhase(PhaseCompetition phaseEdited)
        {
            // Any failure while normalizing is logged and swallowed, so the phase can be left
            // partly fixed and the caller gets no error.
            try
            {
                // A phase without brackets cannot be of a kind that feeds brackets, so PLAYOFF is
                // always turned into ROUND_DE_GROUPE. CLASSEMENT_FINAL is turned into
                // ROUND_DE_GROUPE only when Ordre is 0 and is left unchanged otherwise.
                if (phaseEdited.ListeBrackets.Count == 0)
                {
                    if (phaseEdited.TypeRepartition == Calendrier_CONSTANTES.RepartitionCompetition.ROUND_DE_GROUPE ||
                        phaseEdited.TypeRepartition == Calendrier_CONSTANTES.RepartitionCompetition.CLASSEMENT_FINAL ||
                            phaseEdited.TypeRepartition == Calendrier_CONSTANTES.RepartitionCompetition.PLAYOFF)
                    {
                        // Not possible to create a round robin phase in aim to fill brackets, or to create a play-off phase in aim to fill a bracket
                        if (phaseEdited.TypeRepartition == Calendrier_CONSTANTES.RepartitionCompetition.PLAYOFF)
                        {
                            phaseEdited.TypeRepartition = Calendrier_CONSTANTES.RepartitionCompetition.ROUND_DE_GROUPE;
                        }
                        else if (phaseEdited.TypeRepartition == Calendrier_CONSTANTES.RepartitionCompetition.CLASSEMENT_FINAL)
                        {
                            // Valid only for the first phase
                            if (phaseEdited.Ordre == 0)
                            {
                                phaseEdited.TypeRepartition = Calendrier_CONSTANTES.RepartitionCompetition.ROUND_DE_GROUPE;
                            }
                        }
                    }
                }

                // Type repartition par défaut
                if (phaseEdited is PhaseElimination) // eliminatoire (arbre, play-offs, challenge, ...)
                {
                    // Elimination phases have a single group with no per-group size. The count
                    // of qualified teams entered per group becomes the phase's count, capped to
                    // the total; the per-group count is then capped to 0 below.
                    phaseEdited.TypeClassement = Calendrier_CONSTANTES.ClassementType.BRACKET;
                    phaseEdited.NombreEquipesParGroupe = 0;
                    phaseEdited.NombreGroupes = 1;
                    phaseEdited.NumeroDepartGroupes = 0;
                    ((PhaseElimination)phaseEdited).NombreEquipesQualifiees = phaseEdited.NombreEquipesQualifieesParGroupe;
                    if (((PhaseElimination)phaseEdited).NombreEquipesQualifiees > phaseEdited.NombreEquipesTotal)
                    {
                        ((PhaseElimination)phaseEdited).NombreEquipesQualifiees = (byte)phaseEdited.NombreEquipesTotal;
                    }
                }
                else if (phaseEdited is PhaseClassement)
                {
                    switch (phaseEdited.Type)
                    {
                        case Calendrier_CONSTANTES.TypePhase.GROUPES_GROUPE:
                        case Calendrier_CONSTANTES.TypePhase.GROUPES_ELIMINATOIRE:
                        case Calendrier_CONSTANTES.TypePhase.TYPE_5:
                        case Calendrier_CONSTANTES.TypePhase.TYPE_6:
                        case Calendrier_CONSTANTES.TypePhase.TYPE_9:
                        case Calendrier_CONSTANTES.TypePhase.TYPE_10:
                        case Calendrier_CONSTANTES.TypePhase.TYPE_11:
                            phaseEdited.TypeClassement = Calendrier_CONSTANTES.ClassementType.RANKING;
                            // This is integer division, so any remainder is dropped; for example,
                            // 10 teams in 3 groups gives 3 per group. A NombreGroupes of 0 throws
                            // DivideByZeroException, which the catch below logs. The byte cast
                            // wraps around above 255.
                            phaseEdited.NombreEquipesParGroupe = (byte)(phaseEdited.NombreEquipesTotal / phaseEdited.NombreGroupes);
                            // Group numbering starts at 1 or above. Zero or negative values are
                            // reset to 1.
                            if (phaseEdited.NumeroDepartGroupes <= 0)
                            {
                                phaseEdited.NumeroDepartGroupes = 1;
                            }
                            // Only letter naming is accepted for group phases; any other naming
                            // style is forced to upper-case letters.
                            if (phaseEdited.TypeNommageGroupes != (byte)EnumNomGroupe.LETTRE_MAJUSCULE &&
                                phaseEdited.TypeNommageGroupes != (byte)EnumNomGroupe.LETTRE_MINUSCULE)
                            {
                                phaseEdited.TypeNommageGroupes = (byte)EnumNomGroupe.LETTRE_MAJUSCULE;
                            }
                            break;
                        case Calendrier_CONSTANTES.TypePhase.ROUND_ROBIN:
                            // A round robin is a single group that holds every team, so
                            // NombreGroupes is forced to 1 whatever value was entered.
                            phaseEdited.NombreEquipesParGroupe = (byte)phaseEdited.NombreEquipesTotal;
                            phaseEdited.NombreGroupes = 1;
                            phaseEdited.TypeClassement = Calendrier_CONSTANTES.ClassementType.ROUND_ROBIN;
                            break;
                        case Calendrier_CONSTANTES.TypePhase.ELIMINATION_ROUND_ROBIN:
                        case Calendrier_CONSTANTES.TypePhase.ELIMINATION_LOSER_BRACKET:
                        case Calendrier_CONSTANTES.TypePhase.GROUPES_ELIMINATOIRE_ET_GROUPE:
                            phaseEdited.TypeClassement = Calendrier_CONSTANTES.ClassementType.RANKING_BRACKET;
                            break;
                        default:
                            // Unknown phase types are logged and keep their previous
                            // TypeClassement, which is then copied into TypeGroupe below.
                            Monitoring.Warning("Type phase standings not implemented", "FixPhase", null);
                            break;
                    }
                }

                // Type date de début default
                switch (phaseEdited.TypeDateDebut)
                {

                    // For the default and the follow-on start modes the start date is derived
                    // elsewhere, so any stored offset is cleared to 0.
                    case (byte)Calendrier_CONSTANTES.TypeDateCalculPhase.PAR_DEFAUT:
                    case (byte)Calendrier_CONSTANTES.TypeDateCalculPhase.PAR_SUITE:
                        phaseEdited.DateDebut = 0;
                        break;
                    case (byte)Calendrier_CONSTANTES.TypeDateCalculPhase.PAR_SUITE_AVEC_DECALAGE:
                        // With an offset, a negative value falls back to 3. Other TypeDateDebut
                        // values keep DateDebut unchanged.
                        if (phaseEdited.DateDebut < 0)
                        {
                            phaseEdited.DateDebut = 3;
                        }
                        break;
                }

                // type groupe = type classement
                phaseEdited.TypeGroupe = phaseEdited.TypeClassement;

                // control max number
                if (phaseEdited.NombreEquipesQualifieesParGroupe > phaseEdited.NombreEquipesParGroupe)
                {
                    phaseEdited.NombreEquipesQualifieesParGroupe = phaseEdited.NombreEquipesParGroupe;
                }
                if (phaseEdited.NombreEquipesQualifieesParGroupe > phaseEdited.NombreEquipesTotal)
                {
                    phaseEdited.NombreEquipesQualifieesParGroupe = (byte)phaseEdited.NombreEquipesTotal;
                }

                // Each qualified-team entry normalizes itself. This comes last so that it sees the
                // phase settings already corrected above.
                foreach (CompetitionEquipeQualifiee elem in phaseEdited.ListeEquipesQualifiees)
                {
                    elem.Fix();
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod("FixPhase"), Partie_Memoire.DateActuelle);
            }
        }

        #endregion
    }
}
