/*
 * Classifies an upcoming conference-phase match by what is still at stake for one team, returning
 * a numeric sub-type and the id of the competition or phase the team is heading to. The method
 * reads the team's conference standing and the whole conference ranking. For every rival, it
 * compares best and worst possible point totals over the remaining matches to learn which places
 * are already decided. Checks run in a fixed order: outcomes that are certain now come before
 * outcomes that one more win would secure. The first check that holds sets the result and stops
 * the rest through a shared flag, and any failure is logged and the values set so far are
 * returned.
 */
namespace LibSVC.Competitions.Phases
{
    #region using Systèmes
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;
    using System.Linq;
    #endregion
    #region using Classes Externes

    using LibMETIER.Competitions.Phases;
    using LibMETIER.Competitions.Clubs;

    using LibCONSTANTES.Calendriers;
    using LibCONSTANTES.Competitions;
    using LibCONSTANTES.Competitions.Clubs;
    using LibCONSTANTES.Equipes;

    using LibTRANSVERSE.Helper;

    using LibSVC.Competitions.Clubs;
    using LibSVC.Competitions.Phases;

    using LibMETIER.Competitions;

    using LibMEMOIRE.Partie;
    #endregion

    public partial class Phases_SVC
    {
        #region Méthodes
        /// <summary>
        /// The future id means different things by case: a promotion or relegation rule's
        /// IdCompetitionFuture, or the next phase order (Ordre + 1) in playoff cases, and 0 when
        /// nothing is decided. importanceGame carries a finer label than the sub-type, for example
        /// splitting on how many matches remain.
        /// </summary>
        private static int[] DeterminerSousTypeAvantMatchPhaseClassementConference(Competition competition, PhaseClassement phaseClassement, LibMETIER.Equipes.Equipe equipe, LibMETIER.Calendrier.CalendrierMatch match_a_jouer, short annee, int nombre_matchs_a_jouer_dans_la_phase, int nombre_matchs_restants, out Calendrier_CONSTANTES.ImportanceGame importanceGame)
        {
            //On recherche les stats de mon équipe
            LibMETIER.Classements.ClassementConference classement_de_notre_equipe;
            ConferenceChampionnat conference;
            // Assigned first so the out parameter holds Undefined when no case applies or a lookup
            // throws.
            importanceGame = Calendrier_CONSTANTES.ImportanceGame.Undefined;

            // Both stay 0 when no case matches, giving the caller {0, 0, 0, 0}.
            int id_sous_type_match = 0;
            int id_phase_future = 0;

            try
            {
                //Recherche du classement de mon équipe
                classement_de_notre_equipe = LibSVC.Classements.Classements_SVC.RechercherClassementConference(competition.Id, equipe.IdEquipe, phaseClassement.Id, annee);

                //On recherche la conference
                conference = CompetitionsClubs_SVC.RechercherConferenceParId(classement_de_notre_equipe.Conference);

                // A null rule means no restriction for this team, so both moves count as allowed;
                // otherwise the rule is asked separately about promotion and about relegation.
                LibMETIER.Competitions.Regles.CompetitionEquipeNonRelegable _reglesEquipesNonRelegables_de_notre_equipe = competition.Regles.RechercherEquipeQuiNePeutPasDescendreOuMonter(equipe.IdEquipe);
                bool _notreEquipePeutMonter = _reglesEquipesNonRelegables_de_notre_equipe == null || _reglesEquipesNonRelegables_de_notre_equipe.EstCeQueLEquipePeutMonterOuDescendre((byte)AttributionPointsPromotionRelegation_CONSTANTES.eTypePromotionRelegation.Promotion);
                bool _notreEquipePeutDescendre = _reglesEquipesNonRelegables_de_notre_equipe == null || _reglesEquipesNonRelegables_de_notre_equipe.EstCeQueLEquipePeutMonterOuDescendre((byte)AttributionPointsPromotionRelegation_CONSTANTES.eTypePromotionRelegation.Relegation);

                // Set by whichever check first succeeds; every later check tests it, so the
                // earliest case in the sequence wins.
                bool classementTermine = false;

                // Rows come ordered by conference position ascending, one per team including ours.
                // The ahead flag means the rival winning every remaining game still scores less
                // than we do losing every one; the behind flag is the reverse. Example with 2
                // points a win, 0 a loss and 4 games left: a rival on 20 reaches at most 28, we on
                // 30 keep at least 30, so we finish ahead.
                var _classements = (from u in LibSVC.Classements.Classements_SVC.RechercherLesClassementsConferencesOrderByPositionConfAsc(competition.Id, annee, classement_de_notre_equipe.Conference, phaseClassement.Id)
                                select new
                                {
                                    // The one-more-victory flag assumes we win exactly one
                                    // remaining game and lose the rest; in the example above the
                                    // rival's 28 is compared with 30 + 2 = 32.
                                    ClassementCourant = u,
                                    NotreEquipe = (u.Id == classement_de_notre_equipe.Id),
                                    NotreEquipeEstAssureeDeFinirDevant = (u.Points+ (nombre_matchs_restants * competition.Regles.NombrePointsVictoire) < classement_de_notre_equipe.Points + (nombre_matchs_restants * competition.Regles.NombrePointsDefaite)),
                                    NotreEquipeEstAssureeDeFinirDerriere = (u.Points + (nombre_matchs_restants * competition.Regles.NombrePointsDefaite) >  classement_de_notre_equipe.Points + (nombre_matchs_restants * competition.Regles.NombrePointsVictoire)),
                                    NotreEquipeEstAssureeDeFinirDevantAvecUneVictoireDePlus = (u.Points+(nombre_matchs_restants * competition.Regles.NombrePointsVictoire)< classement_de_notre_equipe.Points + competition.Regles.NombrePointsVictoire+((nombre_matchs_restants-1) * competition.Regles.NombrePointsDefaite))
                                }).ToList();

                // Position counts as locked when the number of rivals we are sure to stay ahead of
                // equals the number of teams ranked below us; for example 3rd of 10 needs 7 such
                // rivals. The last-placed team has nobody below it, so the second test keeps it
                // out of this branch.
                if (_classements.Count(u => u.NotreEquipeEstAssureeDeFinirDevant == true && !u.NotreEquipe) == ( _classements.Count-classement_de_notre_equipe.PositionConference)  &&  ( _classements.Count-classement_de_notre_equipe.PositionConference) != 0)
                { 
                    //assurance de finir dans le top (promotion, playoffs)
                    if(_notreEquipePeutMonter && competition.Regles.EstCeQueCettePositionEstPromue(phaseClassement.Ordre, _classements.Count, (short)classement_de_notre_equipe.PositionConference, 0, conference.Id)==true)
                    {
                        importanceGame = Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreQualifiedForPromotion;
                        id_sous_type_match = 175;
                        // The rule is chosen by phase order, conference and the place it resolves
                        // to for this conference size. If none matches, the dereference throws
                        // into the catch below with the sub-type already set to 175 and the future
                        // id still 0.
                        id_phase_future = competition.Regles.RechercherPromotions().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.IdConference == classement_de_notre_equipe.Conference && u.RechercherPosition(_classements.Count, 0) == classement_de_notre_equipe.PositionConference).FirstOrDefault().IdCompetitionFuture;
                    }
                    else if(_notreEquipePeutDescendre && competition.Regles.EstCeQueCettePositionEstReleguee(phaseClassement.Ordre, _classements.Count, (short)classement_de_notre_equipe.PositionConference, 0, conference.Id) == true)
                    {
                        importanceGame = Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreQualifiedForRelegation;
                        // Here the future id is assigned before the sub-type, so a failed lookup
                        // leaves both at 0.
                        id_phase_future = competition.Regles.RechercherRelegations().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.IdConference == classement_de_notre_equipe.Conference && u.RechercherPosition(_classements.Count, 0) == classement_de_notre_equipe.PositionConference).FirstOrDefault().IdCompetitionFuture;
                        id_sous_type_match = 173;
                    }
                    else if (phaseClassement.Ordre != (competition.Regles.ListePhases.Count - 1) && conference.HasPlayoffs && classement_de_notre_equipe.PositionConference <= (conference.NombreEquipesPlayoffs))
                    {
                        // Playoffs only count when Ordre differs from ListePhases.Count - 1, so
                        // not in the last phase; the future id is then the next phase order rather
                        // than a competition id.
                        id_phase_future = phaseClassement.Ordre + 1;
                        importanceGame = Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreQualifiedForPlayoffs;
                        id_sous_type_match = 170;
                    }
                    else
                    {
                        //sans enjeu
                        importanceGame = Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreFinishing_Top;
                        // Locked but neither promoted, relegated nor in a playoff place, so no
                        // future id is set.
                        id_sous_type_match = 174;
                    }

                    classementTermine = true;
                }
                else
                {
                    //On recherche des promotions/relegations/playoffs
                    List<LibMETIER.Competitions.Regles.CompetitionRelegationPromotion> _EtapesPromotionsDuGroupe = competition.Regles.RechercherPromotions().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.IdConference == conference.Id).ToList();
                    // Both lists are filtered by conference.Id, the conference loaded from our
                    // standing, while the later rule lookups filter by the standing's Conference
                    // value directly.
                    List<LibMETIER.Competitions.Regles.CompetitionRelegationPromotion> _EtapesRelegationsDuGroup = competition.Regles.RechercherRelegations().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.IdConference == conference.Id).ToList();

                    // Whatever the names say, the first ends up holding the smallest position over
                    // the relegation rules (from a start of 10000). The second holds the largest
                    // position over the promotion rules (from a start of 0).
                    int _positionLaPlusBasseDansConferenceActuellePourEtreEnPromotion = 10000;
                    int _positionLaPlusHauteDansConferenceEnAutrePourEtreEnRelegation=0;

                    if (_EtapesPromotionsDuGroupe.Count > 0 && _notreEquipePeutMonter)
                    {
                        //Pour chacun calcul la position la plus haute dans le groupe actuel où l'equipe pourrait s'échapper sinon
                        for (int i = 0; i < _EtapesPromotionsDuGroupe.Count; i++)
                        {
                            // Each rule resolves its place from the conference size; the largest,
                            // the worst-ranked promoted place, is kept.
                            int p = _EtapesPromotionsDuGroupe[i].RechercherPosition(_classements.Count, 0);
                            if (p > _positionLaPlusHauteDansConferenceEnAutrePourEtreEnRelegation)
                            {
                                _positionLaPlusHauteDansConferenceEnAutrePourEtreEnRelegation = p;
                            }
                        }
                        //On regarde si l'equipe est assurée de finir à cette position
                        if (_classements.Count(u => u.NotreEquipeEstAssureeDeFinirDevant == true && !u.NotreEquipe) >= (_classements.Count- _positionLaPlusHauteDansConferenceEnAutrePourEtreEnRelegation) )
                        {
                            //Si c'est le cas on détermine l'importance du match
                            importanceGame = (nombre_matchs_restants < 5 ? Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreFinishing_TopPlus5moins : Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreFinishing_TopMoins5);
                            // Settled when at least as many rivals are locked below us as there
                            // are places below the worst promoted one; for example, 12 teams
                            // promoting down to 3rd need 9. The importance then splits on fewer
                            // than five remaining games, and the rule is looked up for our current
                            // position exactly.
                            id_phase_future = competition.Regles.RechercherPromotions().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.IdConference == classement_de_notre_equipe.Conference && u.RechercherPosition(_classements.Count, 0) == classement_de_notre_equipe.PositionConference).FirstOrDefault().IdCompetitionFuture;
                            id_sous_type_match = 175;
                            classementTermine = true;
                        }
                    }
                    // Runs only if promotion was not settled; the loop keeps the smallest
                    // relegated position.
                    if (!classementTermine && _EtapesRelegationsDuGroup.Count > 0 && _notreEquipePeutDescendre)
                    {
                        //Pour chacun calcul la position la plus basse dans le groupe actuel où l'equipe pourrait s'échapper sinon
                        for (int i = 0; i < _EtapesRelegationsDuGroup.Count; i++)
                        {
                            int p = _EtapesRelegationsDuGroup[i].RechercherPosition(_classements.Count, 0);
                            if (p < _positionLaPlusBasseDansConferenceActuellePourEtreEnPromotion)
                            {
                                _positionLaPlusBasseDansConferenceActuellePourEtreEnPromotion = p;
                            }
                        }
                        //On regarde si l'equipe est assurée de finir à cette position
                        if (_classements.Count(u => u.NotreEquipeEstAssureeDeFinirDerriere == true && !u.NotreEquipe) >= (_positionLaPlusBasseDansConferenceActuellePourEtreEnPromotion-1))
                        {
                            //Si c'est le cas on détermine l'importance du match
                            importanceGame = (nombre_matchs_restants < 5 ? Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreFinishing_BottomPlus5moins : Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreFinishing_BottomMoins5);
                            // Settled when at least p - 1 rivals are sure to finish ahead, leaving
                            // us p-th or worse; for example, relegation from 10th needs 9 such
                            // rivals. The future id again comes from the rule for our current
                            // position.
                            id_phase_future = competition.Regles.RechercherRelegations().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.IdConference == classement_de_notre_equipe.Conference && u.RechercherPosition(_classements.Count, 0) == classement_de_notre_equipe.PositionConference).FirstOrDefault().IdCompetitionFuture;
                            id_sous_type_match = 173;

                            classementTermine = true;
                        }
                    }
                    if (!classementTermine && phaseClassement.Ordre != (competition.Regles.ListePhases.Count - 1) && conference.HasPlayoffs)
                    {
                        // Uses Position when it is non-zero and PositionConference otherwise,
                        // unlike the other playoff tests, which read PositionConference only.
                        if ((classement_de_notre_equipe.Position != 0 && classement_de_notre_equipe.Position  <= (conference.NombreEquipesPlayoffs)) || (classement_de_notre_equipe.Position == 0 && classement_de_notre_equipe.PositionConference <= (conference.NombreEquipesPlayoffs)))
                        {
                            //On regarde si on a besoin de tous les matchs
                            if (_classements.Count(u => u.NotreEquipeEstAssureeDeFinirDevant == true && !u.NotreEquipe) >= (_classements.Count- (conference.NombreEquipesPlayoffs)) )
                            {
                                //Si c'est le cas on détermine l'importance du match
                                importanceGame = (nombre_matchs_restants < 5 ? Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreFinishing_PlayoffsPlus5moins : Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreFinishing_PlayoffsMoins5);
                                // Certain when rivals locked below us fill at least every place
                                // outside the playoff spots; for example, 8 teams with 4 spots
                                // need 4. The future id is the next phase order.
                                id_phase_future = phaseClassement.Ordre + 1;
                                id_sous_type_match = 170;

                                classementTermine = true;
                            }
                        }   
                    }
                    // From here the checks repeat the ones above with the one-more-victory flag,
                    // asking what a win in this match would secure; certain outcomes were tried
                    // first, so they take precedence.
                    if (!classementTermine)
                    {
                        // Same lock test as the first branch, but assuming one extra win.
                        if (_classements.Count(u => u.NotreEquipeEstAssureeDeFinirDevantAvecUneVictoireDePlus == true && !u.NotreEquipe) == (_classements.Count-classement_de_notre_equipe.PositionConference) && (_classements.Count-classement_de_notre_equipe.PositionConference) != 0)
                        {
                            // This promotion test passes 0 instead of conference.Id as the last
                            // argument.
                            if (_notreEquipePeutMonter && competition.Regles.EstCeQueCettePositionEstPromue(phaseClassement.Ordre, _classements.Count, (short)classement_de_notre_equipe.PositionConference, 0, 0) == true)
                            {
                                importanceGame = Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreQualifiedForPromotionWithOneVictoryMore;
                                id_phase_future = competition.Regles.RechercherPromotions().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.IdConference == classement_de_notre_equipe.Conference && u.RechercherPosition(_classements.Count, 0) == classement_de_notre_equipe.PositionConference).FirstOrDefault().IdCompetitionFuture;
                                id_sous_type_match = 179;
                            }
                            else if (phaseClassement.Ordre != (competition.Regles.ListePhases.Count- 1) && conference.HasPlayoffs && classement_de_notre_equipe.PositionConference <= conference.NombreEquipesPlayoffs)
                            {
                                importanceGame = Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreQualifiedForPlayoffsWithOneVictoryMore;
                                id_phase_future = phaseClassement.Ordre + 1;
                                id_sous_type_match = 176;
                            }
                            else
                            {
                                //sans enjeu
                                importanceGame = Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreFinishing_TopWith1VictoryMore_NoPromotion;
                                // No future id in this case.
                                id_sous_type_match = 178;
                            }

                            classementTermine = true;
                        }
                    }

                    // The worst promoted place used here comes from the promotion loop above,
                    // which ran under the same two conditions, so it is populated.
                    if (!classementTermine && _notreEquipePeutMonter && _EtapesPromotionsDuGroupe.Count > 0)
                    {
                        if (_classements.Count(u => u.NotreEquipeEstAssureeDeFinirDevantAvecUneVictoireDePlus == true && !u.NotreEquipe) >= (_classements.Count - _positionLaPlusHauteDansConferenceEnAutrePourEtreEnRelegation))
                        {
                            //Si c'est le cas on détermine l'importance du match
                            importanceGame = Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreQualifiedForPromotionWithOneVictoryMore;
                            id_phase_future = competition.Regles.RechercherPromotions().Where(u => u.OrdrePhase == phaseClassement.Ordre && u.IdConference == classement_de_notre_equipe.Conference && u.RechercherPosition(_classements.Count, 0) == classement_de_notre_equipe.PositionConference).FirstOrDefault().IdCompetitionFuture;
                            id_sous_type_match = 179;

                            classementTermine = true;
                        }
                    }

                    // Uses PositionConference only, and compares the one-more-victory flag against
                    // the number of places outside the playoff spots.
                    if (!classementTermine && phaseClassement.Ordre != (competition.Regles.ListePhases.Count - 1) && conference.HasPlayoffs && classement_de_notre_equipe.PositionConference <= (conference.NombreEquipesPlayoffs))
                    {
                        //On regarde si on a besoin de tous les matchs
                        if (_classements.Count(u => u.NotreEquipeEstAssureeDeFinirDevantAvecUneVictoireDePlus == true && !u.NotreEquipe) >= (_classements.Count - conference.NombreEquipesPlayoffs))
                        {
                            //Si c'est le cas on détermine l'importance du match
                            importanceGame = Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreQualifiedForPlayoffsWithOneVictoryMore;
                            id_phase_future = phaseClassement.Ordre + 1;
                            id_sous_type_match = 176;

                            classementTermine = true;
                        }
                    }
                    // Relies on the smallest relegated position p from the relegation loop, which
                    // ran because no earlier check had succeeded and its conditions match. Both
                    // tests ask whether at least count - p + 1 rivals, the number of teams from
                    // place p down, are locked below us, which keeps us at p - 1 or better. For
                    // example, 12 teams relegating from 10th need 3. The first test uses the plain
                    // flag, the second the one-win flag.
                    if (!classementTermine && _notreEquipePeutDescendre && _EtapesRelegationsDuGroup.Count > 0)
                    {
                        //On regarde si on a besoin de tous les matchs
                        if (_classements.Count(u => u.NotreEquipeEstAssureeDeFinirDevant == true && !u.NotreEquipe) >= (_classements.Count - _positionLaPlusBasseDansConferenceActuellePourEtreEnPromotion + 1))
                        {
                            //Si c'est le cas on détermine l'importance du match
                            importanceGame = (nombre_matchs_restants <6 ? Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreFinishing_BottomPlus5moinsWith1VictoryMore : Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreFinishing_BottomMoins5With1VictoryMore);

                            // Neither safety outcome sets a future id, and here the importance
                            // splits at fewer than six remaining games rather than five.
                            id_sous_type_match = 172;
                            classementTermine = true;
                        }
                        else if (_classements.Count(u => u.NotreEquipeEstAssureeDeFinirDevantAvecUneVictoireDePlus == true && !u.NotreEquipe) >= (_classements.Count - _positionLaPlusBasseDansConferenceActuellePourEtreEnPromotion + 1))
                        {
                            //Si c'est le cas on détermine l'importance du match
                            importanceGame = (nombre_matchs_restants <6 ? Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreSafeFromRelegationPlus5moinsWith1VictoryMore : Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreSafeFromRelegationMoins5With1VictoryMore);

                            id_sous_type_match = 177;
                            classementTermine = true;
                        }
                    }

                    // Only for teams currently outside the playoff places.
                    if (!classementTermine && phaseClassement.Ordre != (competition.Regles.ListePhases.Count - 1) && conference.HasPlayoffs && classement_de_notre_equipe.PositionConference > (conference.NombreEquipesPlayoffs))
                    {
                        if (_classements.Count(u => u.NotreEquipeEstAssureeDeFinirDerriere == true && !u.NotreEquipe) >=conference.NombreEquipesPlayoffs)
                        {
                            // Out of the playoffs when at least as many rivals as there are
                            // playoff spots are sure to finish ahead; the future id is still set
                            // to the next phase order.
                            importanceGame = Calendrier_CONSTANTES.ImportanceGame.Nothing_WeAreNotQualifiedForPlayoffs;
                            id_phase_future = phaseClassement.Ordre + 1;
                            id_sous_type_match = 171;

                            classementTermine = true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Builds a context string for the log from the inputs, including both match
                // counts, which appear nowhere else in the method.
                string debug = "Ctx: competition :" + (competition == null ? "null" : competition.Id.ToString()) + ", PhaseClassement:" + (phaseClassement == null ? "null" : phaseClassement.Ordre.ToString()) + ", id_equipe=" + equipe.IdEquipe.ToString() + ", match_a_jouer=" + (match_a_jouer == null ? "null" : match_a_jouer.IdMatch.ToString()) + ", nb_a_jouer_dans_la_phase=" + nombre_matchs_a_jouer_dans_la_phase.ToString() + ", nombre_matchs_restants=" + nombre_matchs_restants.ToString();

                // The exception is logged with the current game date and not rethrown, so the
                // caller receives whatever values were set before the failure.
                Monitoring.Exception(exc, debug + " > " + MethodInfoHelper.GetCurrentMethod("DeterminerSousTypeAvantMatchPhaseClassementConference"), Partie_Memoire.DateActuelle);
            }

            // Index 0 is the sub-type and index 1 the future id; indexes 2 and 3 are always 0
            // here.
            return new int[4] { id_sous_type_match, id_phase_future, 0, 0 };
        }
        #endregion
    }
}
