/*
 * Builds readable sentences that say where teams go when a competition phase ends: promotions and
 * relegations to another championship, and qualifications into another competition or phase. Each
 * method gathers the matching entries for the phase, adding the end-of-competition entries stored
 * under order 255 when the phase is the last one. It groups them by destination and origin and
 * sorts each group by position. It then writes one sentence for a contiguous run of positions, or
 * one sentence per team. Texts come from localized resource strings whose placeholders #pos,
 * #pos2, #c1, #groupe and #conference are filled by string replacement. The two string-returning
 * methods join sentences with <BR> and append one LinkSentence per written link key to the
 * caller's liens list, while the third returns pairs of sentence and label instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LibTRANSVERSE.Helper;
using LibMEMOIRE.Partie;
using LibLOCA;


namespace LibSVC.Competitions.Phases
{
    public partial class Phases_SVC
    {
        /// <summary>
        /// Returns the promotion and relegation sentences for a phase, separated by &lt;BR&gt;, and
        /// adds to liens one LinkSentence per link key written into the text. Any exception is
        /// logged through Monitoring and the text built so far is returned, so a failure part-way
        /// yields a partial description instead of an error.
        /// </summary>
        public static string DescriptionGroupeeSansLienDesRelegationsPromotions(LibMETIER.Competitions.Phases.PhaseCompetition phase, ref List<LibMETIER.IHM.LinkSentence> liens)
        {
            // Set after the first sentence so that <BR> is only written between sentences, never
            // before the first one.
            bool premier = false;
            string resultat = "";

            try
            {
                // Link keys are handed out from 999 downwards, so the first link becomes #c999 and
                // the next #c998. Each key replaces #c1 in the text and is recorded in liens under
                // the same key, which lets the caller match them.
                int clef = 999;
                int compet = phase.IdCompetition;
                // Competition of the phase, used for the neighbouring-championship lookups and for
                // the team count of its first phase.
                LibMETIER.Competitions.Competition competition = Competitions_SVC.RechercherCompetitionParId(compet);

                // Order of the last phase; when it equals this phase's order, the entries stored
                // under order 255, which apply at the end of the whole competition, are described
                // here too.
                byte index_max = RechercherLOrdreDeLaDernierePhaseDUneCompetition(phase.IdCompetition);
                List<LibMETIER.Competitions.Regles.CompetitionRelegationPromotion> liste = RechercherToutesLesEquipesDeLaCompetitionQuiSontReleguees(phase.IdCompetition, phase.Ordre);
                if (index_max == phase.Ordre)
                {
                    liste.AddRange(RechercherToutesLesEquipesDeLaCompetitionQuiSontReleguees(phase.IdCompetition, 255));
                }

                // First grouping by Type: type 1 is treated as promotion and type 0 as relegation
                // when choosing resource keys and the neighbouring championship.
                List<Groupement<CleType<byte>, List<LibMETIER.Competitions.Regles.CompetitionRelegationPromotion>>> groupe1 =
                liste.GroupBy(u => new CleType<byte>(u.Type))
                .Select(grp => new Groupement<CleType<byte>, List<LibMETIER.Competitions.Regles.CompetitionRelegationPromotion>>(grp.Key, grp.ToList()))
                .ToList();

                for (int i1 = 0; i1 < groupe1.Count; i1++)
                {
                    byte type = groupe1[i1].Infos.Type;
                    // Second grouping by destination competition, phase order, conference and
                    // group, so each group covers teams leaving the same pool for the same place.
                    List<Groupement<CleRelegation<int, byte, short, byte>, List<LibMETIER.Competitions.Regles.CompetitionRelegationPromotion>>> groupe2 =
                    groupe1[i1].Liste.GroupBy(u => new CleRelegation<int, byte, short, byte>(u.IdCompetitionFuture, u.OrdrePhase, u.IdConference, u.Groupe))
                    .Select(grp => new Groupement<CleRelegation<int, byte, short, byte>, List<LibMETIER.Competitions.Regles.CompetitionRelegationPromotion>>(grp.Key, grp.ToList()))
                    .ToList();

                    for (int i2 = 0; i2 < groupe2.Count; i2++)
                    {
                        LibMETIER.Competitions.Competition competition_future = null;
                        string categorie_next = "";
                        // Only entries with a destination competition id above zero get a target
                        // name. The target is resolved as the division above (promotion) or below
                        // (relegation) the current competition's id, and an empty categorie_next
                        // later suppresses the linked sentences.
                        if (groupe2[i2].Infos.IdCompetitionFuture > 0)
                        {
                            if (type == 1)
                            {
                                competition_future = Clubs.CompetitionsClubs_SVC.RechercherChampionnatDivisionSuperieure(competition.Id);
                            }
                            else if (type == 0)
                            {
                                competition_future = Clubs.CompetitionsClubs_SVC.RechercherChampionnatDivisionInferieure(competition.Id);
                            }

                            if (competition_future != null)
                            {
                                categorie_next = competition_future.NomCompetition;
                            }
                        }

                        // Team count passed to RechercherPosition: the per-group count for a phase
                        // with several groups, the whole phase count otherwise, and for
                        // end-of-competition entries (order 255) the total of the competition's
                        // first phase.
                        int nombre_equipe = phase.NombreEquipesTotal;
                        if (groupe2[i2].Infos.OrdrePhase != 255)
                        {
                            if (phase.NombreGroupes > 1)
                            {
                                nombre_equipe = phase.NombreEquipesParGroupe;
                            }
                        }
                        else
                        {
                            nombre_equipe = competition.Regles.RechercherPhaseDepuisIndex(0).NombreEquipesTotal;
                        }

                        //si groupe alors ranking est différent par groupe
                        int groupe = groupe2[i2].Infos.Groupe;
                        int conf = groupe2[i2].Infos.IdConference;

                        
                        // Sorting by computed position lets the next test detect a contiguous run
                        // of positions.
                        List<LibMETIER.Competitions.Regles.CompetitionRelegationPromotion> groupe3 = groupe2[i2].Liste.OrderBy(u => u.RechercherPosition(nombre_equipe, 0)).ToList();
                        // A contiguous run of at least two positions gets one plural sentence:
                        // positions 18, 19, 20 give 20 - 18 = 2 = 3 - 1, so one sentence from 18
                        // to 20. Positions 1 and 3 give 2, not 1, and fall to the per-team branch,
                        // as does a single team.
                        if (groupe3.Count >= 2 && groupe3[groupe3.Count - 1].RechercherPosition(nombre_equipe, 0) - groupe3[0].RechercherPosition(nombre_equipe, 0) == groupe3.Count - 1)
                        {
                            string className = "";

                            // Plural class names select the EQUIPES_ resource keys.
                            if (type == 1)
                            {
                                className = "PROMUES";
                            }
                            else if (type == 0)
                            {
                                className = "RELEGUEES";
                            }


                            if (premier)
                            {
                                resultat += "<BR>";
                            }
                            else
                            {
                                premier = true;
                            }

                            // No destination competition: the sentence carries no link and no
                            // LinkSentence is added.
                            if (groupe2[i2].Infos.IdCompetitionFuture == 0)
                            {
                                // #pos2 is replaced before #pos because #pos is a prefix of #pos2;
                                // the other order would turn #pos2 into the first position
                                // followed by a 2.
                                resultat += Localisation.GetStringFromResources("EQUIPES_" + className + "_FIN_COMPETITION_0").Replace("#pos2", (groupe3[groupe3.Count - 1].RechercherPosition(nombre_equipe, 0)).ToString()).Replace("#pos", (groupe3[0].RechercherPosition(nombre_equipe, 0)).ToString());
                            }
                            else if (groupe2[i2].Infos.OrdrePhase == 255 && categorie_next.Length > 0)
                            {
                                // End-of-competition move to a named championship: consumes one
                                // link key and records the target competition with its name.
                                string lien = "#c" + clef.ToString(); clef--;
                                resultat += Localisation.GetStringFromResources("EQUIPES_" + className + "_FIN_COMPETITION").Replace("#pos2", (groupe3[groupe3.Count - 1].RechercherPosition(nombre_equipe, 0)).ToString()).Replace("#pos", (groupe3[0].RechercherPosition(nombre_equipe, 0)).ToString()).Replace("#c1", lien);
                                liens.Add(new LibMETIER.IHM.LinkSentence(lien, categorie_next, competition_future, false));
                            }
                            else if (categorie_next.Length > 0)
                            {
                                // End-of-phase move: the template depends on whether the entries
                                // come from a group, a conference or the whole phase, checked in
                                // that order.
                                string lien = "#c" + clef.ToString(); clef--;
                                if (groupe > 0)
                                {
                                    // #groupe is filled with the group name looked up on the
                                    // current phase.
                                    resultat += Localisation.GetStringFromResources("EQUIPES_" + className + "_FIN_PHASE_GROUPE").Replace("#pos2", (groupe3[groupe3.Count - 1].RechercherPosition(nombre_equipe, 0)).ToString()).Replace("#pos", (groupe3[0].RechercherPosition(nombre_equipe, 0)).ToString()).Replace("#c1", lien).Replace("#groupe", RechercherLeNomDuGroupe(groupe, phase));
                                }
                                else if (conf > 0)
                                {
                                    // The conference is fetched by id, and its name fills
                                    // #conference.
                                    resultat += Localisation.GetStringFromResources("EQUIPES_" + className + "_FIN_PHASE_CONFERENCE").Replace("#pos2", (groupe3[groupe3.Count - 1].RechercherPosition(nombre_equipe, 0)).ToString()).Replace("#pos", (groupe3[0].RechercherPosition(nombre_equipe, 0)).ToString()).Replace("#c1", lien).Replace("#conference", Clubs.CompetitionsClubs_SVC.RechercherConferenceParId(conf).Nom);
                                }
                                else
                                {
                                    resultat += Localisation.GetStringFromResources("EQUIPES_" + className + "_FIN_PHASE").Replace("#pos2", (groupe3[groupe3.Count - 1].RechercherPosition(nombre_equipe, 0)).ToString()).Replace("#pos", (groupe3[0].RechercherPosition(nombre_equipe, 0)).ToString()).Replace("#c1", lien);
                                }
                                liens.Add(new LibMETIER.IHM.LinkSentence(lien, categorie_next, competition_future, false));
                            }
                        }
                        else
                        {
                            // Singular class names select the EQUIPE_ keys used for one sentence
                            // per team.
                            string className = "";

                            if (type == 1)
                            {
                                className = "PROMUE";
                            }
                            else if (type == 0)
                            {
                                className = "RELEGUEE";
                            }


                            // Each team gets its own sentence and, in the linked cases, its own
                            // link key, so several keys may point at the same championship.
                            for (int i3 = 0; i3 < groupe3.Count; i3++)
                            {
                                if (premier)
                                {
                                    resultat += "<BR>";
                                }
                                else
                                {
                                    premier = true;
                                }
                                // Same destination cases as the plural branch, with single-team
                                // templates that only take #pos.
                                if (groupe2[i2].Infos.IdCompetitionFuture == 0)
                                {
                                    if (groupe > 0)
                                    {
                                        // The group or conference name is appended to the position
                                        // text that replaces #pos, e.g. "3 " followed by the group
                                        // name, since this template is filled with #pos only.
                                        resultat += Localisation.GetStringFromResources("EQUIPE_" + className + "_FIN_COMPETITION_0").Replace("#pos", (groupe3[i3].RechercherPosition(nombre_equipe, 0)).ToString() + " " + RechercherLeNomDuGroupe(groupe, phase));
                                    }
                                    else if (conf > 0)
                                    {
                                        resultat += Localisation.GetStringFromResources("EQUIPE_" + className + "_FIN_COMPETITION_0").Replace("#pos", (groupe3[i3].RechercherPosition(nombre_equipe, 0)).ToString() + " " + Clubs.CompetitionsClubs_SVC.RechercherConferenceParId(conf).Nom);
                                    }
                                    else
                                    {
                                        resultat += Localisation.GetStringFromResources("EQUIPE_" + className + "_FIN_COMPETITION_0").Replace("#pos", (groupe3[i3].RechercherPosition(nombre_equipe, 0)).ToString());
                                    }
                                }
                                else if (groupe2[i2].Infos.OrdrePhase == 255 && categorie_next.Length > 0)
                                {
                                    string lien = "#c" + clef.ToString(); clef--;
                                    resultat += Localisation.GetStringFromResources("EQUIPE_" + className + "_FIN_COMPETITION").Replace("#pos", (groupe3[i3].RechercherPosition(nombre_equipe, 0)).ToString()).Replace("#c1", lien);
                                    liens.Add(new LibMETIER.IHM.LinkSentence(lien, categorie_next, competition_future, false));
                                }
                                else if (categorie_next.Length > 0)
                                {
                                    string lien = "#c" + clef.ToString(); clef--;
                                    if (groupe > 0)
                                    {
                                        resultat += Localisation.GetStringFromResources("EQUIPE_" + className + "_FIN_PHASE_GROUPE").Replace("#pos", (groupe3[i3].RechercherPosition(nombre_equipe, 0)).ToString()).Replace("#c1", lien).Replace("#groupe", RechercherLeNomDuGroupe(groupe, phase));
                                    }
                                    else if (conf > 0)
                                    {
                                        resultat += Localisation.GetStringFromResources("EQUIPE_" + className + "_FIN_PHASE_CONFERENCE").Replace("#pos", (groupe3[i3].RechercherPosition(nombre_equipe, 0)).ToString()).Replace("#c1", lien).Replace("#conference", Clubs.CompetitionsClubs_SVC.RechercherConferenceParId(conf).Nom);
                                    }
                                    else
                                    {
                                        resultat += Localisation.GetStringFromResources("EQUIPE_" + className + "_FIN_PHASE").Replace("#pos", (groupe3[i3].RechercherPosition(nombre_equipe, 0)).ToString()).Replace("#c1", lien);
                                    }
                                    liens.Add(new LibMETIER.IHM.LinkSentence(lien, categorie_next, competition_future, false));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the exception with the method name and the current game date; the method
                // then returns what was built.
                Monitoring.Exception(ex, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod("DescriptionGroupeeSansLienDesRelegationsPromotions"), Partie_Memoire.DateActuelle);
            }

            return resultat;
        }

        /// <summary>
        /// Returns the sentences for teams of this phase that qualify for another competition or
        /// phase, separated by &lt;BR&gt;, with one link per destination group added to liens. This
        /// method has no exception handling, so any exception from the lookups reaches the caller.
        /// </summary>
        public static string DescriptionGroupeeSansLienDesEquipesQualifieesFinDansUneAutreCompetition(LibMETIER.Competitions.Phases.PhaseCompetition phase, ref List<LibMETIER.IHM.LinkSentence> liens)
        {
            string resultat = "";
            bool premier = false;
            int clef = 999;

            // As for relegations, end-of-competition entries (order 255) are added only when this
            // is the last phase.
            byte index_max = RechercherLOrdreDeLaDernierePhaseDUneCompetition(phase.IdCompetition);
            List<LibMETIER.Competitions.Phases.CompetitionEquipeQualifiee> liste = RechercherToutesLesEquipesDeLaCompetitionQuiSontQualifiees(phase.IdCompetition, phase.Ordre);
            if (index_max == phase.Ordre)
            {
                liste.AddRange(RechercherToutesLesEquipesDeLaCompetitionQuiSontQualifiees(phase.IdCompetition, 255));
            }

            // Grouping key: destination phase id plus origin competition, phase, conference and
            // group, so each group shares one destination and one origin pool.
            List<Groupement<CleQualification<int, int, byte, int, byte>, List<LibMETIER.Competitions.Phases.CompetitionEquipeQualifiee>>> groupe1 =
            liste.GroupBy(u => new CleQualification<int, int, byte, int, byte>(u.IdPhase, u.IdCompetitionOrigine, u.PhaseOrigine, u.IdConferenceOrigine, u.GroupeOrigine))
            .Select(grp => new Groupement<CleQualification<int, int, byte, int, byte>, List<LibMETIER.Competitions.Phases.CompetitionEquipeQualifiee>>(grp.Key, grp.ToList()))
            .ToList();

            for (int i1 = 0; i1 < groupe1.Count; i1++)
            {
                // The destination competition is found from the destination phase id. Its label is
                // the competition name, followed by " - " and the phase name when that phase is
                // found.
                LibMETIER.Competitions.Competition competition = Competitions_SVC.RechercherCompetitionParId(RechercherIdCompetitionDepuisIdPhase(groupe1[i1].Infos.IdPhase));
                string str = competition.NomCompetition;
                LibMETIER.Competitions.Phases.PhaseCompetition phase1 = competition.Regles.RechercherPhaseDepuisId(groupe1[i1].Infos.IdPhase, true);
                if (phase1 != null)
                {
                    str += " - " + phase1.NomPhase;
                }
                // One link key per group, recorded before its sentences. Every sentence of the
                // group reuses it, and since each group holds at least one entry, the key always
                // appears in the text.
                string lien = "#c" + clef.ToString(); clef--;
                liens.Add(new LibMETIER.IHM.LinkSentence(lien, str, competition, phase1, false));

                //si groupe alors ranking est différent par groupe
                int groupe = groupe1[i1].Infos.GroupeOrigine;
                int conf = groupe1[i1].Infos.IdConferenceOrigine;

                // Ordered by PositionOrigine, the stored position in the origin ranking, used as
                // is here.
                List<LibMETIER.Competitions.Phases.CompetitionEquipeQualifiee> liste1 = groupe1[i1].Liste.OrderBy(u => u.PositionOrigine).ToList();
                // Same contiguity test as for relegations: four teams at positions 1 to 4 give 4 -
                // 1 = 3 = 4 - 1, so one plural sentence.
                if (liste1.Count >= 2 && liste1[liste1.Count - 1].PositionOrigine - liste1[0].PositionOrigine == liste1.Count - 1)
                {
                    if (premier)
                    {
                        resultat += "<BR>";
                    }
                    else
                    {
                        premier = true;
                    }

                    // Origin phase 255 means the qualification is taken from the final standing of
                    // the competition. Otherwise the group, then the conference, then the whole
                    // phase is described.
                    if (groupe1[i1].Infos.PhaseOrigine == 255)
                    {
                        resultat += Localisation.GetStringFromResources("EQUIPES_QUALIFIEES_FIN_COMPETITION").Replace("#pos2", (liste1[liste1.Count - 1].PositionOrigine).ToString()).Replace("#pos", (liste1[0].PositionOrigine).ToString()).Replace("#c1", lien);
                    }
                    else if (groupe > 0)
                    {
                        // The group name is taken from the phase passed in, not from the
                        // destination phase.
                        resultat += Localisation.GetStringFromResources("EQUIPES_QUALIFIEES_FIN_PHASE_GROUPE").Replace("#pos2", (liste1[liste1.Count - 1].PositionOrigine).ToString()).Replace("#pos", (liste1[0].PositionOrigine).ToString()).Replace("#c1", lien).Replace("#groupe", RechercherLeNomDuGroupe(groupe, phase));
                    }
                    else if (conf > 0)
                    {
                        resultat += Localisation.GetStringFromResources("EQUIPES_QUALIFIEES_FIN_PHASE_CONFERENCE").Replace("#pos2", (liste1[liste1.Count - 1].PositionOrigine).ToString()).Replace("#pos", (liste1[0].PositionOrigine).ToString()).Replace("#c1", lien).Replace("#conference", Clubs.CompetitionsClubs_SVC.RechercherConferenceParId(conf).Nom);
                    }
                    else
                    {
                        resultat += Localisation.GetStringFromResources("EQUIPES_QUALIFIEES_FIN_PHASE").Replace("#pos2", (liste1[liste1.Count - 1].PositionOrigine).ToString()).Replace("#pos", (liste1[0].PositionOrigine).ToString()).Replace("#c1", lien);
                    }
                }
                else
                {
                    // Non-contiguous or single positions: one sentence per team, all sharing the
                    // group's link key.
                    for (int i2 = 0; i2 < liste1.Count; i2++)
                    {
                        if (premier)
                        {
                            resultat += "<BR>";
                        }
                        else
                        {
                            premier = true;
                        }

                        if (groupe1[i1].Infos.PhaseOrigine == 255)
                        {
                            resultat += Localisation.GetStringFromResources("EQUIPE_QUALIFIEE_FIN_COMPETITION").Replace("#pos", (liste1[i2].PositionOrigine).ToString()).Replace("#c1", lien);
                        }
                        else if (groupe > 0)
                        {
                            resultat += Localisation.GetStringFromResources("EQUIPE_QUALIFIEE_FIN_PHASE_GROUPE").Replace("#pos", (liste1[i2].PositionOrigine).ToString()).Replace("#c1", lien).Replace("#groupe", RechercherLeNomDuGroupe(groupe, phase));
                        }
                        else if (conf > 0)
                        {
                            resultat += Localisation.GetStringFromResources("EQUIPE_QUALIFIEE_FIN_PHASE_CONFERENCE").Replace("#pos", (liste1[i2].PositionOrigine).ToString()).Replace("#c1", lien).Replace("#conference", Clubs.CompetitionsClubs_SVC.RechercherConferenceParId(conf).Nom);
                        }
                        else
                        {
                            resultat += Localisation.GetStringFromResources("EQUIPE_QUALIFIEE_FIN_PHASE").Replace("#pos", (liste1[i2].PositionOrigine).ToString()).Replace("#c1", lien);
                        }
                    }
                }
            }
            return resultat;
        }


        /// <summary>
        /// Returns the qualification sentences as pairs of text and destination competition name,
        /// without &lt;BR&gt; joining and without adding LinkSentence entries. The #c1 placeholder
        /// stays in the text so the caller can place the link to the name given as the second item.
        /// </summary>
        public static List<Tuple<string, string>> DescriptionDesEquipesQualifieesFinDansUneAutreCompetition(LibMETIER.Competitions.Phases.PhaseCompetition phase)
        {
            List<Tuple<string, string>> resultat = new List<Tuple<string, string>>();

            byte index_max = RechercherLOrdreDeLaDernierePhaseDUneCompetition(phase.IdCompetition);
            List<LibMETIER.Competitions.Phases.CompetitionEquipeQualifiee> liste = RechercherToutesLesEquipesDeLaCompetitionQuiSontQualifiees(phase.IdCompetition, phase.Ordre);
            if (index_max == phase.Ordre)
            {
                liste.AddRange(RechercherToutesLesEquipesDeLaCompetitionQuiSontQualifiees(phase.IdCompetition, 255));
            }

            List<Groupement<CleQualification<int, int, byte, int, byte>, List<LibMETIER.Competitions.Phases.CompetitionEquipeQualifiee>>> groupe1 =
            liste.GroupBy(u => new CleQualification<int, int, byte, int, byte>(u.IdPhase, u.IdCompetitionOrigine, u.PhaseOrigine, u.IdConferenceOrigine, u.GroupeOrigine))
            .Select(grp => new Groupement<CleQualification<int, int, byte, int, byte>, List<LibMETIER.Competitions.Phases.CompetitionEquipeQualifiee>>(grp.Key, grp.ToList()))
            .ToList();

            for (int i1 = 0; i1 < groupe1.Count; i1++)
            {
                // Destination competition, resolved from the destination phase id; its name
                // becomes the second item of every tuple built for this group.
                LibMETIER.Competitions.Competition competition = Competitions_SVC.RechercherCompetitionParId(RechercherIdCompetitionDepuisIdPhase(groupe1[i1].Infos.IdPhase));

                // Replacing #c1 with lien keeps the placeholder. When the origin phase is not 255
                // and is found, its name follows it, e.g. "#c1 " plus the phase name.
                string lien = "#c1";
                string texte = competition.NomCompetition;
                if (groupe1[i1].Infos.PhaseOrigine != 255)
                {
                    // The phase is looked up at index PhaseOrigine in the destination
                    // competition's rules.
                    LibMETIER.Competitions.Phases.PhaseCompetition phase1 = competition.Regles.RechercherPhaseDepuisIndex(groupe1[i1].Infos.PhaseOrigine);
                    if (phase1 != null)
                    {
                        lien = lien + " " + phase1.NomPhase;
                    }
                }


                int groupe = groupe1[i1].Infos.GroupeOrigine;
                int conf = groupe1[i1].Infos.IdConferenceOrigine;

                List<LibMETIER.Competitions.Phases.CompetitionEquipeQualifiee> liste1 = groupe1[i1].Liste.OrderBy(u => u.PositionOrigine).ToList();
                // Same contiguity rule as above; each sentence, plural or per team, becomes its
                // own tuple with the same competition name.
                if (liste1.Count >= 2 && liste1[liste1.Count - 1].PositionOrigine - liste1[0].PositionOrigine == liste1.Count - 1)
                {
                    if (groupe1[i1].Infos.PhaseOrigine == 255)
                    {
                        resultat.Add(new Tuple<string, string>(Localisation.GetStringFromResources("EQUIPES_QUALIFIEES_FIN_COMPETITION").Replace("#pos2", (liste1[liste1.Count - 1].PositionOrigine).ToString()).Replace("#pos", (liste1[0].PositionOrigine).ToString()).Replace("#c1", lien), texte));
                    }
                    else if (groupe > 0)
                    {
                        resultat.Add(new Tuple<string, string>(Localisation.GetStringFromResources("EQUIPES_QUALIFIEES_FIN_PHASE_GROUPE").Replace("#pos2", (liste1[liste1.Count - 1].PositionOrigine).ToString()).Replace("#pos", (liste1[0].PositionOrigine).ToString()).Replace("#c1", lien).Replace("#groupe", RechercherLeNomDuGroupe(groupe, phase)), texte));
                    }
                    else if (conf > 0)
                    {
                        resultat.Add(new Tuple<string, string>(Localisation.GetStringFromResources("EQUIPES_QUALIFIEES_FIN_PHASE_CONFERENCE").Replace("#pos2", (liste1[liste1.Count - 1].PositionOrigine).ToString()).Replace("#pos", (liste1[0].PositionOrigine).ToString()).Replace("#c1", lien).Replace("#conference", Clubs.CompetitionsClubs_SVC.RechercherConferenceParId(conf).Nom), texte));
                    }
                    else
                    {
                        resultat.Add(new Tuple<string, string>(Localisation.GetStringFromResources("EQUIPES_QUALIFIEES_FIN_PHASE").Replace("#pos2", (liste1[liste1.Count - 1].PositionOrigine).ToString()).Replace("#pos", (liste1[0].PositionOrigine).ToString()).Replace("#c1", lien), texte));
                    }
                }
                else
                {
                    // One tuple per team when the positions do not form a contiguous run of at
                    // least two.
                    for (int i2 = 0; i2 < liste1.Count; i2++)
                    {
                        if (groupe1[i1].Infos.PhaseOrigine == 255)
                        {
                            resultat.Add(new Tuple<string, string>(Localisation.GetStringFromResources("EQUIPE_QUALIFIEE_FIN_COMPETITION").Replace("#pos", (liste1[i2].PositionOrigine).ToString()).Replace("#c1", lien), texte));
                        }
                        else if (groupe > 0)
                        {
                            resultat.Add(new Tuple<string, string>(Localisation.GetStringFromResources("EQUIPE_QUALIFIEE_FIN_PHASE_GROUPE").Replace("#pos", (liste1[i2].PositionOrigine).ToString()).Replace("#c1", lien).Replace("#groupe", RechercherLeNomDuGroupe(groupe, phase)), texte));
                        }
                        else if (conf > 0)
                        {
                            resultat.Add(new Tuple<string, string>(Localisation.GetStringFromResources("EQUIPE_QUALIFIEE_FIN_PHASE_CONFERENCE").Replace("#pos", (liste1[i2].PositionOrigine).ToString()).Replace("#c1", lien).Replace("#conference", Clubs.CompetitionsClubs_SVC.RechercherConferenceParId(conf).Nom), texte));
                        }
                        else
                        {
                            resultat.Add(new Tuple<string, string>(Localisation.GetStringFromResources("EQUIPE_QUALIFIEE_FIN_PHASE").Replace("#pos", (liste1[i2].PositionOrigine).ToString()).Replace("#c1", lien), texte));
                        }
                    }
                }
            }
            return resultat;
        }

    }
}
