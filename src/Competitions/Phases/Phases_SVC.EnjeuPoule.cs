/*
 * Works out what is at stake for one team before a match in a cup's pool phase. It returns a
 * numeric match sub-type and a target, plus an importance level through the out parameter. It
 * first reads the team's standing and every standing in the same group and phase. It then tags
 * each rival with flags saying whether the gap in points is already decided, given the matches
 * left and the competition's points for a win and a loss. The checks run in a fixed order (locked
 * outcomes, then promotion, relegation, qualification, then the same ideas with one extra win) and
 * the first one that applies sets the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibTRANSVERSE.Helper;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Phases;
using LibMETIER.Competitions.Regles;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibCONSTANTES.Calendriers;
using LibMETIER.Equipes;

namespace LibSVC.Competitions.Phases
{
    public partial class Phases_SVC
    {
        /// <summary>
        /// Déterminer le sous type du match dans le cas de phases en poules des coupes
        /// </summary>
        /// <param name="competition">Competition</param>
        /// <param name="phaseClassement">Phase de correspondant</param>
        /// <param name="equipe">Equipe</param>
        /// <param name="match_a_jouer">Match a jouer</param>
        /// <param name="annee">annee</param>
        /// <returns>Id du sous type de match</returns>
        private static int[] DeterminerSousTypeAvantMatchPhaseClassementPoule(Competition competition, PhaseClassement phaseClassement, Equipe equipe, CalendrierMatch match_a_jouer, short annee, int nombre_matchs_a_jouer_dans_la_phase, int nombre_matchs_restants, out Calendrier_CONSTANTES.ImportanceGame importanceGame)
        {
            // Set before the try, so it is still the result when no rule applies. If an exception
            // is thrown partway through, the out value keeps whatever was assigned before the
            // throw.
            importanceGame = Calendrier_CONSTANTES.ImportanceGame.JOURNEE_SANS_INTERET;
            // Sub-type code returned in slot 0 of the array; it stays 0 when no case applies.
            int id_match_find = 0;
            // Returned in slot 1. Promotion and relegation cases store the future competition's id
            // from the rule. Qualification cases store the next phase's order (Ordre + 1). Some
            // outcomes leave it at 0.
            int id_competition = 0;

            try
            {
                // The team's own pool row; its Groupe selects which rival rows and which promotion
                // and relegation rules are used below.
                ClassementPoule classement_de_notre_equipe = Classements.Classements_SVC.RechercherClassementPoule(competition.Id, equipe.IdEquipe, phaseClassement.Id, annee);
                bool find = false;
                // A null result means the team has no restriction, so both peut_monter and
                // peut_descendre are true.
                CompetitionEquipeNonRelegable equipe_non_releguable = competition.Regles.RechercherEquipeQuiNePeutPasDescendreOuMonter(equipe.IdEquipe);
                // The argument 1 asks about moving up and 0 about moving down; each flag gates the
                // matching promotion or relegation branches.
                bool peut_monter = equipe_non_releguable == null || equipe_non_releguable.EstCeQueLEquipePeutMonterOuDescendre(1);
                bool peut_descendre = equipe_non_releguable == null || equipe_non_releguable.EstCeQueLEquipePeutMonterOuDescendre(0);

                // For each row in the group, the four flags are, in order: the row is our team;
                // the rival cannot catch us even if it wins every remaining match while we lose
                // every one; the rival stays ahead even if it loses all while we win all; and the
                // rival cannot catch us if we win one more match and lose the rest. All
                // comparisons are strict, so a possible tie never counts as decided. Example: 3
                // matches left, 3 points per win, 0 per loss, rival on 10, us on 20: 10 + 9 = 19 <
                // 20, so we are assured to finish ahead.
                List<ClassementProjete<ClassementPoule, bool, bool, bool, bool>> _classements = Classements.Classements_SVC.RechercherLesClassementsPoules(competition.Id, annee, classement_de_notre_equipe.Groupe, phaseClassement.Id).Select(u =>
                            new ClassementProjete<ClassementPoule, bool, bool, bool, bool>(u,
                            (u.Id == classement_de_notre_equipe.Id),
                            (u.Points + (nombre_matchs_restants * competition.Regles.NombrePointsVictoire)) < (classement_de_notre_equipe.Points + (nombre_matchs_restants * competition.Regles.NombrePointsDefaite)),
                            (u.Points + (nombre_matchs_restants * competition.Regles.NombrePointsDefaite)) > (classement_de_notre_equipe.Points + (nombre_matchs_restants * competition.Regles.NombrePointsVictoire)),
                            (u.Points + (nombre_matchs_restants * competition.Regles.NombrePointsVictoire)) < (classement_de_notre_equipe.Points + competition.Regles.NombrePointsVictoire + ((nombre_matchs_restants - 1) * competition.Regles.NombrePointsDefaite))
                            )).ToList();

                //determination si phase finie, si notre equipe est relegable ou qualifiable pour le prochain phase
                //d'abord on determine les qualifies et relegues prochains de la phase
                if (_classements.Count(u => (!u.NotreEquipe && u.NotreEquipeEstAssureeDeFinirDevant)) == _classements.Count - classement_de_notre_equipe.Position
                    && (_classements.Count - classement_de_notre_equipe.Position) != 0)
                {
                    // Reached only when the number of rivals certain to end behind us equals the
                    // number of places below us. Our current position is then the worst we can
                    // finish. Example: 8 teams, we are 3rd, 5 rivals certainly behind. A
                    // last-placed team is excluded by the != 0 test.
                    if (peut_monter && competition.Regles.EstCeQueCettePositionEstPromue(phaseClassement.Ordre, _classements.Count, classement_de_notre_equipe.Position, (int)classement_de_notre_equipe.Groupe, 0))
                    {
                        importanceGame = Calendrier_CONSTANTES.ImportanceGame.VERTICALE_ACQUISE;
                        // Takes the promotion rule of this phase and group whose slot equals our
                        // current position, and stores its future competition id.
                        id_competition = competition.Regles.RechercherPromotions().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.Groupe == classement_de_notre_equipe.Groupe && u.RechercherPosition(_classements.Count, 0) == classement_de_notre_equipe.Position).FirstOrDefault().IdCompetitionFuture;
                        id_match_find = 145;
                    }
                    else if (peut_descendre && competition.Regles.EstCeQueCettePositionEstReleguee(phaseClassement.Ordre, _classements.Count, classement_de_notre_equipe.Position, (int)classement_de_notre_equipe.Groupe, 0))
                    {
                        // The relegation counterpart of the case above: our locked position is a
                        // relegated slot, so the rule for that slot gives the target competition.
                        importanceGame = Calendrier_CONSTANTES.ImportanceGame.VERTICALE_INCORPORABLE;
                        id_competition = competition.Regles.RechercherRelegations().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.Groupe == classement_de_notre_equipe.Groupe && u.RechercherPosition(_classements.Count, 0) == classement_de_notre_equipe.Position).FirstOrDefault().IdCompetitionFuture;
                        id_match_find = 143;
                    }
                    else if (phaseClassement.Ordre != competition.Regles.ListePhases.Count - 1
                        && classement_de_notre_equipe.Position <= ((PhaseCompetition)phaseClassement).NombreEquipesQualifieesParGroupe)
                    {
                        // Not the last phase and within the qualified places per group, so
                        // qualification is secured; the target is the next phase's order, not a
                        // competition id.
                        importanceGame = Calendrier_CONSTANTES.ImportanceGame.HORIZONTALE_ACQUISE;
                        id_competition = phaseClassement.Ordre + 1;
                        id_match_find = 140;
                    }
                    else
                    {
                        // Position locked but it brings no promotion, relegation or qualification;
                        // id_competition stays 0.
                        importanceGame = Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_HORIZONTALE_PHASE_SUIVANTE;
                        id_match_find = 144;
                    }

                    find = true;
                }
                else
                {
                    // Rules limited to this phase and this group; they feed both the threshold
                    // searches and the id lookups below.
                    List<CompetitionRelegationPromotion> liste_promotions = competition.Regles.RechercherPromotions().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.Groupe == classement_de_notre_equipe.Groupe).ToList();
                    List<CompetitionRelegationPromotion> liste_relegations = competition.Regles.RechercherRelegations().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.Groupe == classement_de_notre_equipe.Groupe).ToList();

                    // 10000 acts as a "no relegation slot" sentinel that the loop below lowers to
                    // the best-ranked relegated slot. position_equipe_min_qualifiable likewise
                    // rises to the worst-ranked promoted slot.
                    int position_equipe_max_relegable = 10000;
                    int position_equipe_min_qualifiable = 0;

                    if (liste_promotions.Count > 0 & peut_monter)
                    {
                        for (int i = 0; i < liste_promotions.Count; i++)
                        {
                            // RechercherPosition is called with the group size and 0, the same
                            // arguments used everywhere in this method, so slots are compared
                            // consistently.
                            int position_promotion = liste_promotions[i].RechercherPosition(_classements.Count, 0);
                            if (position_promotion > position_equipe_min_qualifiable)
                                position_equipe_min_qualifiable = position_promotion;
                        }

                        //au moins une equipe est hors course pour la position ou est notre equipe
                        if (_classements.Count(u => (!u.NotreEquipe && u.NotreEquipeEstAssureeDeFinirDevant)) >= (_classements.Count - position_equipe_min_qualifiable))
                        {
                            // We cannot drop below the last promoted slot if enough rivals are
                            // certain to end behind us. Example: 8 teams, promoted slots 1 and 2
                            // give 2, so 6 rivals must be certainly behind. Fewer than 5 matches
                            // left marks the game as hot, otherwise as low on suspense.
                            importanceGame = nombre_matchs_restants < 5 ? Calendrier_CONSTANTES.ImportanceGame.VERTICALE_CHAUDE : Calendrier_CONSTANTES.ImportanceGame.PEU_DE_SUSPENS_POUR_LA_VERTICALE_CHAUDE;
                            // Prefers the rule for our exact current slot and otherwise falls back
                            // to the rule of the last promoted slot, which First requires to
                            // exist.
                            id_competition = (liste_promotions.FirstOrDefault(u => u.RechercherPosition(_classements.Count, 0) == classement_de_notre_equipe.Position)
                                ?? liste_promotions.First(u => u.RechercherPosition(_classements.Count, 0) == position_equipe_min_qualifiable)).IdCompetitionFuture;
                            id_match_find = 145;
                            find = true;
                        }
                    }

                    if (!find && liste_relegations.Count > 0 & peut_descendre)
                    {
                        for (int i = 0; i < liste_relegations.Count; i++)
                        {
                            // Keeps the smallest slot number, i.e. the highest-ranked relegated
                            // place.
                            int position_relegation = liste_relegations[i].RechercherPosition(_classements.Count, 0);
                            if (position_relegation < position_equipe_max_relegable)
                                position_equipe_max_relegable = position_relegation;
                        }

                        //au moins une equipe est hors course pour la position ou est notre equipe
                        if (_classements.Count(u => (!u.NotreEquipe && u.NotreEquipeEstAssureeDeFinirDerriere)) >= (position_equipe_max_relegable - 1))
                        {
                            // Reached when at least (first relegated slot - 1) rivals are certain
                            // to finish above us. Example: 8 teams, relegation from 7th gives 6
                            // rivals. The lookup matches the rule for our current position.
                            id_competition = competition.Regles.RechercherRelegations().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.Groupe == classement_de_notre_equipe.Groupe && u.RechercherPosition(_classements.Count, 0) == classement_de_notre_equipe.Position).FirstOrDefault().IdCompetitionFuture;
                            id_match_find = 143;
                            find = true;
                            importanceGame = nombre_matchs_restants < 5 ? Calendrier_CONSTANTES.ImportanceGame.HORIZONTALE_CHAUDE : Calendrier_CONSTANTES.ImportanceGame.PEU_DE_SUSPENS_POUR_LA_HORIZONTALE_CHAUDE;
                        }
                    }

                    // Only for a non-final phase while we sit in a qualified place. We need at
                    // least (group size - qualified per group) rivals certainly behind; with 8
                    // teams and 2 qualified that is 6.
                    if (!find && phaseClassement.Ordre != competition.Regles.ListePhases.Count - 1
                        && classement_de_notre_equipe.Position <= ((PhaseCompetition)phaseClassement).NombreEquipesQualifieesParGroupe)
                    {
                        //au moins une equipe est hors course pour la position ou est notre equipe
                        if (_classements.Count(u => (!u.NotreEquipe && u.NotreEquipeEstAssureeDeFinirDevant)) >= (_classements.Count - ((PhaseCompetition)phaseClassement).NombreEquipesQualifieesParGroupe))
                        {
                            id_competition = phaseClassement.Ordre + 1;
                            id_match_find = 140;
                            find = true;
                            importanceGame = nombre_matchs_restants < 5 ? Calendrier_CONSTANTES.ImportanceGame.PHASE_CHAUDE : Calendrier_CONSTANTES.ImportanceGame.PEU_DE_SUSPENS_POUR_JOUER_LA_PHASE_SUIVANTE;
                        }
                    }

                    if (!find)
                    {
                        // Same locked-floor test as the first branch, but using the flag that
                        // assumes we win one more match. It is tried only after the certain
                        // outcomes above have failed.
                        if (_classements.Count(u => (!u.NotreEquipe && u.NotreEquipeEstAssureeDeFinirDevantAvecUneVictoireDePlus))
                            == _classements.Count - classement_de_notre_equipe.Position && (_classements.Count - classement_de_notre_equipe.Position) != 0)
                        {
                            if (peut_monter && competition.Regles.EstCeQueCettePositionEstPromue(phaseClassement.Ordre, _classements.Count, classement_de_notre_equipe.Position, (int)classement_de_notre_equipe.Groupe, 0))
                            {
                                // Promotion is secured provided we win one more match; this uses
                                // sub-type 149 rather than the 145 of a certain promotion.
                                importanceGame = Calendrier_CONSTANTES.ImportanceGame.VERTICALE_ASSUREE_POTENTIELLEMENT;
                                id_competition = competition.Regles.RechercherPromotions().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.Groupe == classement_de_notre_equipe.Groupe && u.RechercherPosition(_classements.Count, 0) == classement_de_notre_equipe.Position).FirstOrDefault().IdCompetitionFuture;
                                id_match_find = 149;
                            }
                            else if (phaseClassement.Ordre != competition.Regles.ListePhases.Count - 1
                                    && classement_de_notre_equipe.Position <= ((PhaseCompetition)phaseClassement).NombreEquipesQualifieesParGroupe)
                            {

                                id_competition = phaseClassement.Ordre + 1;
                                importanceGame = Calendrier_CONSTANTES.ImportanceGame.HORIZONTALE_ASSUREE_POTENTIELLEMENT;
                                id_match_find = 146;
                            }
                            else
                            {
                                // Neither promotion nor qualification applies; the top of the
                                // group gets its own importance value and all others the vertical
                                // one, both with sub-type 148.
                                importanceGame = classement_de_notre_equipe.Position == 1 ? Calendrier_CONSTANTES.ImportanceGame.DERNIER_MATCH_DERNIER_VICTOIRE_DE_PLUS_EN_TETE : Calendrier_CONSTANTES.ImportanceGame.DERNIER_MATCH_DERNIER_VICTOIRE_DE_PLUS_VERTICALEMENT;
                                id_match_find = 148;

                            }

                            find = true;
                        }
                    }

                    if (!find)
                    {
                        // Threshold versions of the promotion and qualification tests, now
                        // counting rivals we would certainly beat after one extra win.
                        if (peut_monter && liste_promotions.Count > 0)
                        {
                            //au moins une equipe est hors course pour la position ou est notre equipe
                            if (_classements.Count(u => (!u.NotreEquipe && u.NotreEquipeEstAssureeDeFinirDevantAvecUneVictoireDePlus)) >= (_classements.Count - position_equipe_min_qualifiable))
                            {
                                importanceGame = Calendrier_CONSTANTES.ImportanceGame.VERTICALE_ASSUREE_POTENTIELLEMENT;
                                id_competition = (liste_promotions.FirstOrDefault(u => u.RechercherPosition(_classements.Count, 0) == classement_de_notre_equipe.Position)
                                    ?? liste_promotions.First(u => u.RechercherPosition(_classements.Count, 0) == position_equipe_min_qualifiable)).IdCompetitionFuture;
                                id_match_find = 149;
                                find = true;
                            }
                        }

                        // Uses the same qualified-places threshold as the earlier qualification
                        // test, with the one-extra-win flag.
                        if (!find && phaseClassement.Ordre != competition.Regles.ListePhases.Count - 1
                            && classement_de_notre_equipe.Position <= ((PhaseCompetition)phaseClassement).NombreEquipesQualifieesParGroupe)
                        {
                            if (_classements.Count(u => (!u.NotreEquipe && u.NotreEquipeEstAssureeDeFinirDevantAvecUneVictoireDePlus)) >= (_classements.Count - ((PhaseCompetition)phaseClassement).NombreEquipesQualifieesParGroupe))
                            {
                                importanceGame = Calendrier_CONSTANTES.ImportanceGame.HORIZONTALE_ASSUREE_POTENTIELLEMENT;
                                id_competition = phaseClassement.Ordre + 1;
                                id_match_find = 146;
                                find = true;
                            }
                        }

                        //il y a suffisemment de poules pour que la derniere position relegable soit assuree puisqu'on a du au moins une defaite de plus
                        if (!find && liste_relegations.Count > 0 & peut_descendre)
                        {
                            // Compares rivals certainly behind us with (group size - first
                            // relegated slot); with 8 teams and relegation from 7th, one such
                            // rival is enough. id_competition is not set in this branch or the
                            // next, so it stays 0.
                            if (_classements.Count(u => (!u.NotreEquipe && u.NotreEquipeEstAssureeDeFinirDevant)) >= (_classements.Count - position_equipe_max_relegable))
                            {
                                importanceGame = nombre_matchs_restants < 5 ? Calendrier_CONSTANTES.ImportanceGame.HORIZONTALE_ASSUREE_INCORPORABLE : Calendrier_CONSTANTES.ImportanceGame.JAMAIS_AVANT_LE_DERNIER_MATCH_HORIZONTALE_ASSUREE_INCORPORABLE;
                                id_match_find = 142;
                                find = true;
                            }
                            else if (_classements.Count(u => (!u.NotreEquipe && u.NotreEquipeEstAssureeDeFinirDevantAvecUneVictoireDePlus)) >= (_classements.Count - position_equipe_max_relegable))
                            {
                                // Weaker version of the previous test using the one-extra-win
                                // flag; its "hot" cut-off is under 6 matches left instead of 5.
                                importanceGame = nombre_matchs_restants < 6 ? Calendrier_CONSTANTES.ImportanceGame.HORIZONTALE_ASSUREE_POTENTIELLEMENT_INCORPORABLE : Calendrier_CONSTANTES.ImportanceGame.JAMAIS_AVANT_LE_DERNIER_MATCH_HORIZONTALE_ASSUREE_POTENTIELLEMENT_INCORPORABLE;
                                id_match_find = 147;
                                find = true;
                            }
                        }
                    }

                    // Runs only when nothing matched, in a non-final phase, while we sit below the
                    // qualified places.
                    if (!find && phaseClassement.Ordre != competition.Regles.ListePhases.Count - 1
                        && classement_de_notre_equipe.Position > ((PhaseCompetition)phaseClassement).NombreEquipesQualifieesParGroupe)
                    {
                        // If at least as many rivals are certain to finish above us as there are
                        // qualifying places, we cannot qualify. Example: 2 qualify per group and 2
                        // rivals are certainly ahead.
                        if (_classements.Count(u => (!u.NotreEquipe && u.NotreEquipeEstAssureeDeFinirDerriere)) >= ((PhaseCompetition)phaseClassement).NombreEquipesQualifieesParGroupe)
                        {
                            id_competition = phaseClassement.Ordre + 1;
                            importanceGame = Calendrier_CONSTANTES.ImportanceGame.HORIZONTALE_INCORPORABLE;
                            id_match_find = 141;
                            find = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Builds a log context from the competition, phase order, team, match and match
                // counts; null competition, phase or match are written as "null".
                string contexte = "Ctx: competition :" + (competition == null ? "null" : competition.Id.ToString()) + ", PhaseClassement:" + (phaseClassement == null ? "null" : phaseClassement.Ordre.ToString())
                    + ", id_equipe=" + equipe.IdEquipe.ToString() + ", match_a_jouer=" + (match_a_jouer == null ? "null" : match_a_jouer.IdMatch.ToString())
                    + ", nb_a_jouer_dans_la_phase=" + nombre_matchs_a_jouer_dans_la_phase.ToString() + ", nombre_matchs_restants=" + nombre_matchs_restants.ToString();

                Monitoring.Exception(ex, contexte + " > " + MethodInfoHelper.GetCurrentMethod("DeterminerSousTypeAvantMatchPhaseClassementPoule"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            // Slots 2 and 3 are always 0. After an exception the first two slots hold whatever was
            // assigned before the throw.
            return new int[] { id_match_find, id_competition, 0, 0 };
        }
    }
}
