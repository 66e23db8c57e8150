/*
 * Works out what is still at stake for one team before its next match in a points-table phase. It
 * compares the team's points with each other team's best and worst possible totals over the
 * remaining matches. Outcomes are tried in a fixed order, stopping at the first that holds through
 * the trouve flag: a position already settled (title, promotion, relegation, next-phase
 * qualification); then outcomes one more win would settle; then relegation and play-off cases. The
 * result is a numeric type code, a target id and an importance level returned through the out
 * parameter.
 */
using System;
using System.Linq;
using LibMEMOIRE.Partie;
using LibTRANSVERSE.Helper;
using LibCONSTANTES.Calendriers;
using LibMETIER.Competitions;
using LibMETIER.Equipes;
using LibCONSTANTES.Competitions;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMETIER.Competitions.Phases;
using LibSVC.Classements;

namespace LibSVC.Competitions.Phases
{
    public partial class Phases_SVC
    {    

        /// <summary>
        /// Slot 0 of the result is the type code, which stays 0 when no case applies. Slot 1 is the
        /// target competition id, or the next phase order for next-phase cases. Slots 2 and 3 are
        /// always 0. Every point projection below uses nombre_matchs_restants together with the win
        /// and defeat points from competition.Regles.
        /// </summary>
        private static int[] DeterminerSousTypeAvantMatchPhaseClassementClassique(Competition competition, PhaseClassement phaseClassement, Equipe equipe, CalendrierMatch match_a_jouer, Classement classement_de_notre_equipe, short annee, int nombre_matchs_a_jouer_dans_la_phase, int nombre_matchs_restants, out LibCONSTANTES.Calendriers.Calendrier_CONSTANTES.ImportanceGame importanceGame)
        {
            // These defaults are what the caller gets when no case matches, or when an exception
            // is thrown before any branch assigns a value.
            importanceGame = Calendrier_CONSTANTES.ImportanceGame.Aucune;
            int type = 0;
            int idcompetition_future = 0;
            try
            {
                // A null result means the rules name no restriction for this team, so both
                // promotion and relegation stay possible in the two flags below.
                var _equipenonrelegable = competition.Regles.RechercherEquipeQuiNePeutPasDescendreOuMonter(equipe.IdEquipe);

                bool equipecanmonte = _equipenonrelegable == null || _equipenonrelegable.EstCeQueLEquipePeutMonterOuDescendre(true);
                bool equipecandescend = _equipenonrelegable == null || _equipenonrelegable.EstCeQueLEquipePeutMonterOuDescendre(false);
                bool trouve = false;

                // Each table row is paired with three strict comparisons against our team. With
                // win=3, defeat=0, 4 matches left and our 40 points: a team on 27 can reach at
                // most 39 < 40, so it is sure to finish below. A team on 30 can reach 42, below
                // our 43 from one win and three defeats, so only the one-more-win flag holds. A
                // team on 53 has a floor of 53 > our ceiling of 52, so it is sure to finish above
                // us. Ties never satisfy any flag.
                var _classements = Classements_SVC.RechercherLesClassementsClassiques(competition.Id, annee, phaseClassement.Id)
                    .Select(u => new
                    {
                        Classement = u,
                        NotreEquipe = u.Id == classement_de_notre_equipe.Id,
                        NotreEquipeEstAssureeDeFinirDevantAvecUneVictoireDePlus = (u.Points + (nombre_matchs_restants * competition.Regles.NombrePointsVictoire) < classement_de_notre_equipe.Points + competition.Regles.NombrePointsVictoire + (nombre_matchs_restants - 1) * competition.Regles.NombrePointsDefaite),
                        NotreEquipeEstAssureeDeFinirDevant = (u.Points + (nombre_matchs_restants * competition.Regles.NombrePointsVictoire) < classement_de_notre_equipe.Points + (nombre_matchs_restants * competition.Regles.NombrePointsDefaite)),
                        NotreEquipeEstAssureeDeFinirDerriere = (u.Points + (nombre_matchs_restants * competition.Regles.NombrePointsDefaite) > classement_de_notre_equipe.Points + (nombre_matchs_restants * competition.Regles.NombrePointsVictoire))
                    }).ToList();

                // Title already won: we are first, every other team is sure to finish below, and
                // this is the last phase, meaning Ordre equals the phase count minus one.
                if (classement_de_notre_equipe.Position == 1 && _classements.Count(u => (u.NotreEquipe == false && u.NotreEquipeEstAssureeDeFinirDevant)) == _classements.Count - 1 && phaseClassement.Ordre == competition.Regles.ListePhases.Count - 1)
                {
                    importanceGame = Calendrier_CONSTANTES.ImportanceGame.TitreDejaQualifie;
                    type = 100;
                    trouve = true;
                }
                else if (_classements.Count(u => (u.NotreEquipe == false && u.NotreEquipeEstAssureeDeFinirDevant)) == _classements.Count - classement_de_notre_equipe.Position && _classements.Count - classement_de_notre_equipe.Position != 0)
                {
                    // Reaching here, the count of teams sure to finish below equals the number of
                    // places below ours and is non-zero. For example, with 20 teams and position
                    // 5, 15 teams are sure below. The current position is then treated as final
                    // and its meaning is checked: promotion, then relegation, then next-phase
                    // qualification, else nothing at stake.
                    if (equipecanmonte && competition.Regles.EstCeQueCettePositionEstPromue(phaseClassement.Ordre, _classements.Count, classement_de_notre_equipe.Position))
                    {
                        importanceGame = Calendrier_CONSTANTES.ImportanceGame.PromotionDejaQualifie;
                        type = 106;

                        // Takes the first promotion rule of this phase whose position, for this
                        // number of teams, equals ours, and reads its target competition.
                        idcompetition_future = competition.Regles.RechercherPromotions().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.RechercherPosition(_classements.Count,0) == classement_de_notre_equipe.Position).FirstOrDefault().IdCompetitionFuture;
                    }
                    else if (equipecandescend && competition.Regles.EstCeQueCettePositionEstReleguee(phaseClassement.Ordre, _classements.Count, classement_de_notre_equipe.Position))
                    {
                        importanceGame = Calendrier_CONSTANTES.ImportanceGame.RelegationDejaQualifie;
                        idcompetition_future = competition.Regles.RechercherRelegations().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.RechercherPosition(_classements.Count,0) == classement_de_notre_equipe.Position).FirstOrDefault().IdCompetitionFuture;
                        type = 104;
                    }
                    else if (phaseClassement.Ordre != competition.Regles.ListePhases.Count - 1 && classement_de_notre_equipe.Position <= phaseClassement.NombreEquipesQualifieesParGroupe)
                    {
                        importanceGame = Calendrier_CONSTANTES.ImportanceGame.PhaseFinaleDejaQualifiee;
                        // For next-phase qualification, slot 1 carries the next phase order rather
                        // than a competition id.
                        idcompetition_future = phaseClassement.Ordre + 1;

                        type = 101;
                    }
                    else
                    {
                        importanceGame = Calendrier_CONSTANTES.ImportanceGame.PlusRienAEnjeu;
                        type = 105;
                    }

                    trouve = true;

                }
                else
                {
                    // Only promotion and relegation rules attached to the current phase order are
                    // considered from here on.
                    var _promotions = competition.Regles.RechercherPromotions().Where(u => u.OrdrePhase == phaseClassement.Ordre).ToList();

                    var _relegations = competition.Regles.RechercherRelegations().Where(u => u.OrdrePhase == phaseClassement.Ordre).ToList();

                    // After the loops below, _last_relegation holds the smallest relegated
                    // position and _least_promotion the largest promoted position. Each loop runs
                    // under the same conditions that guard the later reads of its value, so the
                    // sentinels are never compared as they stand.
                    int _last_relegation = 10000;
                    int _least_promotion = 0;

                    //Promotions qualificatives
                    if (_promotions.Count > 0 && equipecanmonte)
                    {
                        for (int i = 0; i < _promotions.Count; i++)
                        {
                            int _position_p = _promotions[i].RechercherPosition(_classements.Count,0);

                            if (_position_p > _least_promotion)
                            {
                                _least_promotion = _position_p;
                            }
                        }

                        // With 20 teams and promotion places 1 to 3, _least_promotion is 3. At
                        // least 17 other teams must be sure to finish below, which leaves us no
                        // worse than third.
                        if (_classements.Count(u => (u.NotreEquipe == false && u.NotreEquipeEstAssureeDeFinirDevant)) >= _classements.Count - _least_promotion)
                        {
                            // Fewer than five remaining matches selects the PiegeAMort variant
                            // instead of the AQualification one.
                            importanceGame = (nombre_matchs_restants < 5 ? Calendrier_CONSTANTES.ImportanceGame.PromotionPiegeAMortQualif : Calendrier_CONSTANTES.ImportanceGame.PromotionAQualificationQualif);
                            idcompetition_future = competition.Regles.RechercherPromotions().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.RechercherPosition(_classements.Count, 0) == classement_de_notre_equipe.Position).FirstOrDefault().IdCompetitionFuture;
                            type = 106;
                            trouve = true;
                        }
                    }

                    //Relégation qualificatives
                    if (trouve == false && _relegations.Count > 0 && equipecandescend)
                    {
                        for (int i = 0; i < _relegations.Count; i++)
                        {
                            int _position_d = _relegations[i].RechercherPosition(_classements.Count,0);

                            if (_position_d < _last_relegation)
                            {
                                _last_relegation = _position_d;
                            }
                        }

                        // The flag counted here marks teams sure to finish above us. With
                        // relegation places 18 to 20, 17 such teams mean we cannot finish higher
                        // than 18th.
                        if (_classements.Count(u => (u.NotreEquipe == false && u.NotreEquipeEstAssureeDeFinirDerriere)) >= _last_relegation - 1)
                        {
                            importanceGame = (nombre_matchs_restants < 5 ? Calendrier_CONSTANTES.ImportanceGame.RelegationPiegeAMortQualif : Calendrier_CONSTANTES.ImportanceGame.RelegationAQualificationQualif);
                            idcompetition_future = competition.Regles.RechercherRelegations().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.RechercherPosition(_classements.Count,0) == classement_de_notre_equipe.Position).FirstOrDefault().IdCompetitionFuture;
                            type = 104;
                            trouve = true;

                        }
                    }

                    //Phase Finale
                    if (trouve == false && phaseClassement.Ordre != competition.Regles.ListePhases.Count - 1 && classement_de_notre_equipe.Position <= phaseClassement.NombreEquipesQualifieesParGroupe)
                    {
                        // With 16 teams and 4 qualifying per group, 12 other teams must be sure to
                        // finish below for qualification to be settled.
                        if (_classements.Count(u => (u.NotreEquipe == false && u.NotreEquipeEstAssureeDeFinirDevant)) >= _classements.Count - phaseClassement.NombreEquipesQualifieesParGroupe)
                        {
                            importanceGame = (nombre_matchs_restants < 5 ? Calendrier_CONSTANTES.ImportanceGame.PhaseFinalePiegeAMortQualif : Calendrier_CONSTANTES.ImportanceGame.PhaseFinaleAQualificationQualif);
                            idcompetition_future = phaseClassement.Ordre + 1;
                            type = 101;
                            trouve = true;
                        }
                    }

                    // From here the same questions are asked with the one-more-win flag: these
                    // outcomes become settled if the team wins its next match and loses the rest.
                    if (trouve == false)
                    {
                        // Title decided by the next win: we are first, every other team would be
                        // sure to finish below after one more win, and this is the last phase.
                        if (classement_de_notre_equipe.Position == 1 && _classements.Count(u => (u.NotreEquipe == false && u.NotreEquipeEstAssureeDeFinirDevantAvecUneVictoireDePlus)) == _classements.Count - 1 && phaseClassement.Ordre == competition.Regles.ListePhases.Count - 1)
                        {
                            type = 107;
                            trouve = true;
                            importanceGame = Calendrier_CONSTANTES.ImportanceGame.Titre;
                        }
                        else if (_classements.Count(u => (u.NotreEquipe == false && u.NotreEquipeEstAssureeDeFinirDevantAvecUneVictoireDePlus)) == _classements.Count - classement_de_notre_equipe.Position && _classements.Count - classement_de_notre_equipe.Position > 0)
                        {
                            if (equipecanmonte && competition.Regles.EstCeQueCettePositionEstPromue(phaseClassement.Ordre, _classements.Count, classement_de_notre_equipe.Position))
                            {
                                // The threshold for the PiegeAMort variant is six remaining
                                // matches here, against five in the settled cases above.
                                importanceGame = (nombre_matchs_restants < 6 ? Calendrier_CONSTANTES.ImportanceGame.PromotionPiegeAMort : Calendrier_CONSTANTES.ImportanceGame.PromotionAttente);
                                idcompetition_future = competition.Regles.RechercherPromotions().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.RechercherPosition(_classements.Count, 0) == classement_de_notre_equipe.Position).FirstOrDefault().IdCompetitionFuture;
                                type = 113;
                            }
                            else if (phaseClassement.Ordre != competition.Regles.ListePhases.Count - 1 && classement_de_notre_equipe.Position <= phaseClassement.NombreEquipesQualifieesParGroupe)
                            {
                                importanceGame = (nombre_matchs_restants < 6 ? Calendrier_CONSTANTES.ImportanceGame.PhaseFinalePiegeAMort : Calendrier_CONSTANTES.ImportanceGame.PhaseFinaleAttente);
                                idcompetition_future = phaseClassement.Ordre + 1;
                                type = 108;
                            }
                            else
                            {
                                // Position would be final after one more win but carries neither
                                // promotion nor next-phase qualification.
                                importanceGame = Calendrier_CONSTANTES.ImportanceGame.DerniereHeureClassementDefinitifEtablie;
                                type = 112;
                            }
                            trouve = true;
                        }
                    }

                    // Zone-based version of the one-more-win check. It asks whether a win would
                    // lock the team inside the promotion places, then inside the qualifying
                    // places, rather than at its exact position.
                    if (!trouve)
                    {
                        if (equipecanmonte && _promotions.Count > 0)
                        {
                            //Promotions qualificatives

                            if (_classements.Count(u => (u.NotreEquipe == false && u.NotreEquipeEstAssureeDeFinirDevantAvecUneVictoireDePlus)) >= _classements.Count - _least_promotion)
                            {
                                importanceGame = (nombre_matchs_restants < 6 ? Calendrier_CONSTANTES.ImportanceGame.PromotionPiegeAMort : Calendrier_CONSTANTES.ImportanceGame.PromotionAttente);
                                idcompetition_future = competition.Regles.RechercherPromotions().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.RechercherPosition(_classements.Count, 0) == classement_de_notre_equipe.Position).FirstOrDefault().IdCompetitionFuture;
                                type = 113;
                                trouve = true;
                            }
                        }

                        // Only tried when the team currently sits in a qualifying place of a phase
                        // that is not the last.
                        if (trouve == false && phaseClassement.Ordre != competition.Regles.ListePhases.Count - 1 && classement_de_notre_equipe.Position <= phaseClassement.NombreEquipesQualifieesParGroupe)
                        {
                            if (_classements.Count(u => (u.NotreEquipe == false && u.NotreEquipeEstAssureeDeFinirDevantAvecUneVictoireDePlus)) >= _classements.Count - phaseClassement.NombreEquipesQualifieesParGroupe)
                            {
                                importanceGame = (nombre_matchs_restants < 6 ? Calendrier_CONSTANTES.ImportanceGame.PhaseFinalePiegeAMort : Calendrier_CONSTANTES.ImportanceGame.PhaseFinaleAttente);
                                idcompetition_future = phaseClassement.Ordre + 1;
                                type = 108;
                                trouve = true;
                            }
                        }
                    }


                    if (!trouve)
                    {
                        // Relegation fallback. With 20 teams and _last_relegation at 18, at least
                        // 2 other teams must be sure to finish below. Type 103 applies when this
                        // holds with certainty, and type 110 when it only holds after one more
                        // win.
                        if (equipecandescend && _relegations.Count > 0)
                        {
                            //Relégation qualificatives

                            if (_classements.Count(u => (u.NotreEquipe == false && u.NotreEquipeEstAssureeDeFinirDevant)) >= _classements.Count - _last_relegation)
                            {
                                importanceGame = (nombre_matchs_restants < 6 ? Calendrier_CONSTANTES.ImportanceGame.RelegationPiegeAMort : Calendrier_CONSTANTES.ImportanceGame.RelegationAttente);

                                type = 103;
                                trouve = true;
                            }
                            else if (_classements.Count(u => (u.NotreEquipe == false && u.NotreEquipeEstAssureeDeFinirDevantAvecUneVictoireDePlus)) >= _classements.Count - _last_relegation)
                            {
                                importanceGame = (nombre_matchs_restants < 6 ? Calendrier_CONSTANTES.ImportanceGame.RelegationNonAcquisePiegeAMort : Calendrier_CONSTANTES.ImportanceGame.RelegationNonAcquiseAttente);
                                type = 110;
                                trouve = true;
                            }
                        }

                        // Play-off case: not the last phase, and the team currently sits outside
                        // the qualifying places.
                        if (!trouve && phaseClassement.Ordre != competition.Regles.ListePhases.Count - 1 && classement_de_notre_equipe.Position > phaseClassement.NombreEquipesQualifieesParGroupe)
                        {

                            // With 4 qualifying places, 4 teams sure to finish above us mean those
                            // places are out of reach. The stake then becomes the play-off, and
                            // slot 1 takes the next phase order.
                            if (_classements.Count(u => (u.NotreEquipe == false && u.NotreEquipeEstAssureeDeFinirDerriere)) >= phaseClassement.NombreEquipesQualifieesParGroupe)
                            {
                                idcompetition_future = phaseClassement.Ordre + 1;
                                importanceGame = Calendrier_CONSTANTES.ImportanceGame.PlusRienAEnjeuDevientBarrage;
                                type = 102;
                                trouve = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The context string records the inputs at the moment of failure, writing "null"
                // for the arguments that are checked.
                string ctx = "Ctx: competition :" + (competition == null ? "null" : competition.Id.ToString()) +
                    ", PhaseClassement:" + (phaseClassement == null ? "null" : phaseClassement.Ordre.ToString()) +
                    ", id_equipe=" + equipe.IdEquipe.ToString() +
                    ", match_a_jouer=" + (match_a_jouer == null ? "null" : match_a_jouer.IdMatch.ToString()) +
                    ", classement_notre_equipe=" + (classement_de_notre_equipe == null ? "null" : classement_de_notre_equipe.Position.ToString()) + ", nb_a_jouer_dans_la_phase=" + nombre_matchs_a_jouer_dans_la_phase + ", nombre_matchs_restants=" + nombre_matchs_restants;

                // The exception is logged with the current game date and not rethrown. Execution
                // falls through to the return with whatever type, target and importance had been
                // set before the failure.
                Monitoring.Exception(ex,
                    ctx + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);

            }


            // The output importance and this array are filled by the same branch. A caller can
            // rely on the pair only when type is non-zero.
            return new int[] { type, idcompetition_future, 0, 0 };
        }

    }
}
