/*
 * Sets, grades and closes teams' season objectives in competitions. A ladder of standard
 * objectives per competition, each with a rank threshold, is read from Objectif_DAO or built from
 * phase, promotion and relegation rules. A team's rank by budget, renown or average among
 * participants picks its rung, which is copied to both board and coach. During a competition a
 * monthly note grades the coach's objective from the current phase. At its end a final note up to
 * 20, shifted by the gap between the coach's and board's choices, feeds satisfaction and coach
 * reputation, and a coach choice earlier in the ladder can raise the player's budget. Most methods
 * log exceptions through Monitoring and return a default.
 */
using LibDAO.Calendriers;
using LibDAO.Equipes.Clubs;
using LibDAO.Objectifs;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Clubs.Europe;
using LibMETIER.Competitions.Coupes;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Competitions.Phases;
using LibMETIER.Competitions.Regles;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Evenements;
using LibMETIER.Objectifs;
using LibMETIER.Persons;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Competitions.Phases;
using LibSVC.Equipes;
using LibSVC.Equipes.Clubs;
using LibSVC.Evenements;
using LibSVC.Messageries;
using LibSVC.Persons;
using LibSVC.Statistiques;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LibSVC.Objectifs
{
    /// <summary>
    /// Static service with no instance state: every method reads and writes through the DAO and
    /// service classes and the shared game state in Partie_Memoire.
    /// </summary>
    public class Objectifs_SVC
    {
        #region Constructeur et paramètres
        /// <summary>
        /// Prefix of every Monitoring.Exception message in this class, followed by the method name.
        /// </summary>
        private const string nomClasse = "Objectifs_SVC";

        #endregion
        
        #region Récupération des données

        /// <summary>
        /// Pass-through to Objectif_DAO; ResetObjectifCoursDeLaSaison reads the same list from the
        /// DAO directly.
        /// </summary>
        public static List<Objectif> RechercheTousLesObjectifsByEquipe(int id_eq)
        {
            return Objectif_DAO.RechercheTousLesObjectifsByEquipe(id_eq);
        }

        /// <summary>
        /// Names an objective of a given type, but the phase and competition always come from the
        /// board-side fields OrdrePhaseObjectif and IdCompetitionObjectif, so passing
        /// Objectif_coach still resolves #c1 from the board's phase and target competition, not
        /// from the coach fields.
        /// </summary>
        public static string RechercherLeNomDeLObjectif(byte type_objectif,Objectif objectif)
        {
            return RechercherLeNomDeLObjectif(type_objectif, objectif.OrdrePhaseObjectif, objectif.IdCompetitionObjectif);
        }
        /// <summary>
        /// Names a ladder entry from its own type, phase order and target competition.
        /// </summary>
        public static string RechercherLeNomDeLObjectif(ObjectifCompetition objectif)
        {
            return RechercherLeNomDeLObjectif(objectif.TypeObjectif, objectif.OrdrePhaseObjectif, objectif.IdCompetitionObjectif);
        }
        /// <summary>
        /// Maps an objective type code to a localized label; types 0 and 1 share the same text, and
        /// types 5, 8 and 10 fill the #c1 placeholder from the competition found by
        /// id_competition_objectif. Type 3 and any unlisted code return the empty initial value.
        /// Nothing here catches exceptions, so a missing competition or phase surfaces to the
        /// caller.
        /// </summary>
        public static string RechercherLeNomDeLObjectif(byte type_objectif,byte phase_objectif, int id_competition_objectif)
        {
            string objectif = "";

            switch (type_objectif)
            {
                case 0:
                case 1:
                    objectif = Localisation.GetStringFromResources("REUNION_OBJECTIF_AUCUN");
                    break;
                case 2:
                    objectif = Localisation.GetStringFromResources("REUNION_COMBO_MAINTIEN");
                    break;
                case 4:
                    objectif = Localisation.GetStringFromResources("REUNION_COMBO_VENTREMOU");
                    break;
                case 5:
                    objectif = Localisation.GetStringFromResources("OBJECTIF_QUALIFICATION");
                    // The phase whose Ordre equals phase_objectif supplies NomPhase; with no such
                    // phase FirstOrDefault yields null and the property access throws.
                    var competition = Competitions_SVC.RechercherCompetitionParId(id_competition_objectif);
                    objectif = objectif.Replace("#c1", competition.Regles.ListePhases.Where(u => u.Ordre == phase_objectif).FirstOrDefault().NomPhase);
                    break;
                case 3:
                    break;
                // Types 10 and 8 use the same competition lookup but substitute the competition's
                // own name rather than a phase name.
                case 10:
                    objectif = Localisation.GetStringFromResources("OBJECTIF_QUALIFICATION");
                    var competition2 = Competitions_SVC.RechercherCompetitionParId(id_competition_objectif);
                    objectif = objectif.Replace("#c1", competition2.NomCompetition);
                    break;
                case 9:
                    objectif = Localisation.GetStringFromResources("REUNION_OBJECTIF_BILAN_POSITIF");
                    break;
                case 6:
                    objectif = Localisation.GetStringFromResources("REUNION_OBJECTIF_TOP4");
                    break;
                case 7:
                    objectif = Localisation.GetStringFromResources("OBJECTIF_VICTOIRE");
                    break;
                case 8:
                    objectif = Localisation.GetStringFromResources("OBJECTIF_PROMOTION");
                    var competition3 = Competitions_SVC.RechercherCompetitionParId(id_competition_objectif);
                    objectif = objectif.Replace("#c1", competition3.NomCompetition);
                    break;
                default:
                    break;
            }
            return objectif;
        }

        /// <summary>
        /// Loads one team's objective in one competition;
        /// SatisfactionsDesObjectifsFinChampionnatByEquipe checks the same DAO result for null,
        /// while MettreLaFinDePossibiliteDeChangerLEvenement lets a null reach its own catch.
        /// </summary>
        public static Objectif RechercherObjectifEnFonctionDesparametres(int id_equipe, int id_competition)
        {
            return Objectif_DAO.RechercheObjectifByIdEquipeChamp(id_equipe, id_competition);
        }

        /// <summary>
        /// Builds the objectives a team may pick in the competition's current state: the ladder
        /// minus phase qualifications already reached. With ajouter_null, a type-0 entry is
        /// appended when neither type 0 nor type 1 is present, so a no-objective choice always has
        /// an index. On an exception the list is returned as it stood, empty if the ladder lookup
        /// itself failed.
        /// </summary>
        public static List<ObjectifCompetition> RechercherTousLesObjectifsPossiblePourUneCompetition(Competition competition, bool ajouter_null=false)
        {
            List<ObjectifCompetition> list = new List<ObjectifCompetition>();
            try
            {
                // RechercherAvancementDeLaCompetition supplies the current phase order, which the
                // ladder lookup uses to drop type-5 entries for that phase and earlier ones.
                list = RechercherTousLesObjectifsSTADUneCompetition(competition, Competitions_SVC.RechercherAvancementDeLaCompetition(competition.Id));

                if (ajouter_null)
                {
                    if (list.Count(u => u.TypeObjectif == 0 || u.TypeObjectif == 1) == 0)
                    {
                        // Arguments follow the order used by the other ObjectifCompetition
                        // constructions in this class: competition, phase order, type, rank
                        // threshold, target competition; the threshold 30000 sorts this entry past
                        // any realistic rank.
                        ObjectifCompetition ajout = new ObjectifCompetition(competition.Id, 0, 0, 30000, 0);
                        list.Add(ajout);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("RechercherTousLesObjectifsPossiblePourUneCompetition")}", Partie_Memoire.DateActuelle);
            }

            return list;
        }

        /// <summary>
        /// End-of-season cleanup in a fixed order: both satisfaction reconciliations run first,
        /// then the renown values read by the DAOs are copied onto the team objects returned by the
        /// service layer, and the objective table is deleted last.
        /// </summary>
        public static void ViderLaTableObjectifEtMAJSatisfaction()
        {
            Satisfaction_DAO.MAJEntreDynSatisfactionEtDynEquipe();
            Satisfaction_DAO.MAJEntreDynSatisfactionEtDynEquipeNationale();

            //On met à jou dynclub et dyneq
            var listeEquipesClub = EquipeClub_DAO.RechercherToutesLesEquipes(null, false);
            // Loops by index over the DAO rows; each club team fetched by IdEquipe takes both
            // renown values, while national teams in the next loop take only Renomee.
            for (int i = 0; i < listeEquipesClub.Count; i++)
            {
                var temp = EquipesClubs_SVC.RechercherEquipeParId(listeEquipesClub[i].IdEquipe);
                temp.Renomee = listeEquipesClub[i].Renomee;
                temp.RenomeeNationale = listeEquipesClub[i].RenomeeNationale;
            }
            //On met à jou dynsel et dyneq
            var listeEquipesNationale = LibDAO.Equipes.Nationales.EquipesNationales_DAO.RechercherToutesLesEquipes();
            for (int i = 0; i < listeEquipesNationale.Count; i++)
            {
                var temp = EquipesNationales_SVC.RechercherEquipeNationaleParId(listeEquipesNationale[i].IdEquipe);
                temp.Renomee = listeEquipesNationale[i].Renomee;
            }
            // In this class, only DefinirObjectif inserts objectives again after this deletion.
            Objectif_DAO.DeleteTable();
        }

        #region Boutons

        /// <summary>
        /// Entry point for assigning one team's objective in a competition. The existence check
        /// turns repeated calls for the same team and competition into no-ops, so neither a
        /// duplicate objective nor an extra stat row is created. The team is taken from the
        /// participant list by id; if it is absent the null reaches DefinirObjectif, whose handler
        /// logs the failure, and is still passed to the stat insertion.
        /// </summary>
        public static void AjouterObjectifAUneEquipe(Competition competition, int id_equipe, PhaseCompetition phaseActuelle, List<ObjectifCompetition> objectifsSTA, List<Equipe> listeEquipesQuiParticipentALaCompetition, int decalage_budget_renomee)
        {
            try
            {
                if (!Objectif_DAO.RechercheExistanceObjetObjectif(competition.Id, id_equipe))
                {
                    var championnat_pays = competition.ChampionnatPays;
                    var equipe = listeEquipesQuiParticipentALaCompetition.Where(u => u.IdEquipe == id_equipe).FirstOrDefault();
                    DefinirObjectif(equipe, competition, phaseActuelle.Ordre, objectifsSTA, listeEquipesQuiParticipentALaCompetition, decalage_budget_renomee);

                    // The stat row is inserted after the objective attempt whether or not it
                    // succeeded, since DefinirObjectif swallows its own exceptions.
                    StatistiqueComplementaireEquipe_SVC.InsererStatComplementaireEquipe(equipe, competition.Id);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("AjouterObjectifAUneEquipe")}", Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Builds and inserts one objective. The competition kind decides the ranking metric and
        /// the weight Poid_competition (1 by default, 5 for cups, 3 to 5 in European competitions),
        /// which later scales reputation gains and budget rises. The team's rank then picks a
        /// ladder entry, the board objective is copied to the coach, and for the player's club or
        /// national team a message and a closing event are created before the row is inserted.
        /// Teams with IdEquipe 0 or below get nothing.
        /// </summary>
        public static void DefinirObjectif(Equipe equipe, Competition competition, byte ordre_phase_actuelle, List<ObjectifCompetition> objectifsSTA, List<Equipe> listeEquipesQuiParticipentALaCompetition, int decalage_budget_renomee)
        {
            try
            {
                if (equipe.IdEquipe > 0)
                {

                    // 255 marks an objective not taken from the ladder; it stays in
                    // Objectif_dirigeant when no entry is found or when the entry is a
                    // qualification for the phase now being played.
                    byte objectif_type_pre_decale = byte.MaxValue; //255
                    // Constructor arguments here are team, competition, phase order 0, board type
                    // 255, weight 0, note 0 and target competition 0, matching the copy built in
                    // DeterminerLInFluenceDeLArrogance.
                    Objectif objectifDefini = new Objectif(equipe.IdEquipe, competition.Id, (byte)0, (byte)objectif_type_pre_decale, 0, 0, 0);
                    objectifDefini.Poid_competition = 1;
                    ObjectifCompetition objectifDeBase = null;
                    // Branch order matters: a competition matching several tests takes the first,
                    // so internationals never reach the age-category, id 44 or European tests, and
                    // a European competition is ranked before the generic CompetitionClub branch.
                    // Cups leave objectifDeBase null, so the ladder is not consulted for them.
                    if (competition is CompetitionCoupe)
                    {
                        objectifDefini.Objectif_dirigeant = DefinirObjectifCoupe(objectifDefini.Id_equipe, (CompetitionCoupe)competition);
                        objectifDefini.Poid_competition = 5;
                    }
                    else if (competition is CompetitionInternationale)
                    {
                        // Rank is the number of other participants with renown at least equal,
                        // plus one, plus decalage_budget_renomee. Ties push both teams down: with
                        // renowns 80, 70, 70 and no offset, each 70 team counts two others and
                        // gets rank 3. The renown lookup returns null when no threshold reaches
                        // the rank, leaving the 255 marker.
                        objectifDeBase = RechercherObjectifSTAEnFonctionDeLaRenomee(listeEquipesQuiParticipentALaCompetition.Where(u => u.IdEquipe != equipe.IdEquipe && u.Renomee >= equipe.Renomee).Count() + 1 + decalage_budget_renomee, objectifsSTA);
                    }
                    else if (competition.CategorieAgeCalendrier == 1)
                    {
                        // Age category 1 ranks by RenomeeNationale and casts every participant to
                        // EquipeClub; a non-club entry throws, the handler logs it, and no
                        // objective is inserted.
                        objectifDeBase = RechercherObjectifSTAEnFonctionDeLaRenomee(listeEquipesQuiParticipentALaCompetition.Where(u => u.IdEquipe != equipe.IdEquipe && ((EquipeClub)u).RenomeeNationale >= ((EquipeClub)equipe).RenomeeNationale ).Count() + 1 + decalage_budget_renomee, objectifsSTA);
                    }
                    else if (competition.Id == 44)
                    {
                        // Competition id 44 ranks by GetMoyenneEquipe, fetched once for this team
                        // and once per other participant, and goes through the budget lookup with
                        // its type-0 fallback.
                        var moyenne = EquipesClubs_SVC.GetMoyenneEquipe(equipe.IdEquipe);
                        objectifDeBase = RechercherObjectifSTAEnFonctionDuBudget(listeEquipesQuiParticipentALaCompetition.Where(u => u.IdEquipe != equipe.IdEquipe && EquipesClubs_SVC.GetMoyenneEquipe(u.IdEquipe) >= moyenne).Count() + 1 + decalage_budget_renomee, objectifsSTA);
                    }
                    else if (competition is CompetitionEuropeenne)
                    {
                        // European weight follows the budget rank including the offset: ranks 1 to
                        // 5 give 3, 6 to 11 give 4, 12 and beyond give 5. Example: budgets 90, 60,
                        // 60, 40 with offset 0 give the 40 team rank 4 and weight 3.
                        var position = listeEquipesQuiParticipentALaCompetition.Where(u => u.IdEquipe != equipe.IdEquipe && ((EquipeClub)u).Budget >= ((EquipeClub)equipe).Budget).Count() + 1 + decalage_budget_renomee;
                        objectifDeBase = RechercherObjectifSTAEnFonctionDuBudget(position, objectifsSTA);
                        if (position < 6)
                        {
                            objectifDefini.Poid_competition = 3;
                        }
                        else if (position < 12)
                        {
                            objectifDefini.Poid_competition = 4;
                        }
                        else
                        {
                            objectifDefini.Poid_competition = 5;
                        }
                    }
                    else if (competition is CompetitionClub)
                    {//c'est pour les competitions nationales
                        // The budget lookup never returns null, because it falls back to a type-0
                        // entry at the team's rank, but an empty ladder makes it throw.
                        objectifDeBase = RechercherObjectifSTAEnFonctionDuBudget(listeEquipesQuiParticipentALaCompetition.Where(u => u.IdEquipe != equipe.IdEquipe && ((EquipeClub)u).Budget >= ((EquipeClub)equipe).Budget).Count() + 1 + decalage_budget_renomee, objectifsSTA);
                    }

                    if (objectifDeBase != null)
                    {
                        // A type-5 entry for the phase already being played is skipped; any other
                        // entry supplies type, phase and target competition together, so the three
                        // board fields always describe the same rung.
                        if (objectifDeBase.OrdrePhaseObjectif != ordre_phase_actuelle || objectifDeBase.TypeObjectif != 5)
                        {
                            objectifDefini.Objectif_dirigeant = objectifDeBase.TypeObjectif;
                            objectifDefini.OrdrePhaseObjectif = objectifDeBase.OrdrePhaseObjectif;
                            objectifDefini.IdCompetitionObjectif = objectifDeBase.IdCompetitionObjectif;
                        }
                    }

                    // The coach starts on the board's objective; the two can later diverge, and
                    // their distance in the ladder is what DeterminerLInFluenceDeLArrogance and
                    // DefinirLeBudgetApresChangementDObjectif measure.
                    objectifDefini.Objectif_coach = objectifDefini.Objectif_dirigeant;
                    objectifDefini.OrdrePhaseObjectifCoach = objectifDefini.OrdrePhaseObjectif;
                    objectifDefini.IdCompetitionObjectifCoach = objectifDefini.IdCompetitionObjectif;

                    // Only the player's club or national team gets the board message and the
                    // FinDeModificationDesObjectifs event dated ten days after the current date;
                    // the event is given the team and competition ids, the pair
                    // MettreLaFinDePossibiliteDeChangerLEvenement reads back from Arg_id and
                    // Arg_id2.
                    if (objectifDefini.Id_equipe == Partie_Memoire.Equipe_id || objectifDefini.Id_equipe == Partie_Memoire.EquipeNationaleId)
                    {
                        objectifDefini.UpdateSatisfactionNonBornee(objectif_type_pre_decale);
                        string msg = Localisation.GetStringFromResources("SUJET_MESSAGE_110").Replace("#c1", competition.NomCompetition);
                        var titre = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre, msg, 5012, "0", objectifDefini.Id_equipe, competition.Id, (int)competition.TypeCompetition, competition.ChampionnatPays, 10);
                        Evenements_SVC.AjouterEvenement(0, Partie_Memoire.DateActuelle.AddDays(10), new FinDeModificationDesObjectifs(), objectifDefini.Id_equipe, objectifDefini.IdCompetition, 0, 0, 0, 0, 0, 0, 0, "");
                    }

                    // Insertion comes last, so a failure in the messaging or event calls above
                    // leaves no objective row for the team.
                    Objectif_DAO.InsererUnObjectif(objectifDefini);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("DefinirObjectif")}", Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Closes the change window for one objective. For the player's teams the coach's pick
        /// stands and the budget may be raised. For every other team the coach type is reset to the
        /// board type, while the coach phase and coach target competition keep their values. The
        /// objective is saved in both cases; a missing objective throws into the handler and
        /// nothing is saved.
        /// </summary>
        public static void MettreLaFinDePossibiliteDeChangerLEvenement(ReqEvenement req)
        {
            try
            {
                var objectif = RechercherObjectifEnFonctionDesparametres(req.Evenement.Arg_id, req.Evenement.Arg_id2);
                objectif.UpdateSatisfactionNonBornee(0);
                if (objectif.Id_equipe == Partie_Memoire.Equipe_id || objectif.Id_equipe == Partie_Memoire.EquipeNationaleId)
                {   // le joueur peut survoler l'objectif choisi sur les autres
                    DefinirLeBudgetApresChangementDObjectif(objectif);
                }
                else
                {//seul le gestion objectif du dashboard modifie l'objectif
                    objectif.Objectif_coach = objectif.Objectif_dirigeant;
                }
                Objectif_DAO.UpdateUnObjectif(objectif);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("MettreLaFinDePossibiliteDeChangerLEvenement")}", Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Sets both the coach and board types of every objective of the team to 1, which
        /// RechercherLeNomDeLObjectif names like 0; phase, target competition and notes are left as
        /// they were, and each row is saved on its own.
        /// </summary>
        public static void ResetObjectifCoursDeLaSaison(int id_equipe)
        {
            var objectifs = Objectif_DAO.RechercheTousLesObjectifsByEquipe(id_equipe);
            for (int i = 0; i < objectifs.Count; i++)
            {
                byte type_objectif = 1;
                objectifs[i].Objectif_coach = type_objectif;
                objectifs[i].Objectif_dirigeant = type_objectif;
                Objectif_DAO.UpdateUnObjectif(objectifs[i]);
            }
        }

        public static void UpdateUnObjectif(Objectif obj)
        {
            Objectif_DAO.UpdateUnObjectif(obj);
        }
        #endregion

        #region note de réussite

        /// <summary>
        /// Returns the stored final note when the advancement is byte.MaxValue, the value
        /// SatisfactionObjectifFinChamp also passes for a finished competition; otherwise it grades
        /// the current phase. The float carries a byte value either way.
        /// </summary>
        public static float RechercherNoteActuelleObjectif(Objectif obj, Equipe equipe)
        {
            var phase_actuelle_competition = Competitions_SVC.RechercherAvancementDeLaCompetition(obj.IdCompetition);
            if (phase_actuelle_competition == byte.MaxValue)
            {
                return obj.Note_satisfaction;
            }
            return FaireLaCorrespondanceEntreClassementEtObjectifs(obj, equipe, phase_actuelle_competition);
        }

        /// <summary>
        /// Monthly grade of the coach's objective, dispatched on Objectif_coach. Grades mostly step
        /// through 5, 8, 10 and 13, with 17 reachable only for a positive record. The default 10 is
        /// returned when the team has not yet played in the competition, for types 0, 1 and 3, for
        /// unknown codes, and when an exception is logged here.
        /// </summary>
        public static byte FaireLaCorrespondanceEntreClassementEtObjectifs(Objectif obj, Equipe equipe, byte phase_actuelle_competition)
        {
            byte resultat = 10;
            try
            {
                var cc = Competitions_SVC.RechercherCompetitionParId(obj.IdCompetition);
                var mpj = Calendrier_SVC.RechercherLeDernierMatchJoueParLEquipeDansLaCompetition(equipe, cc);
                if (mpj == null){ return resultat; } //si le joueur n'a pas joué de match on sort direct des fonctions

                switch (obj.Objectif_coach)
                {
                    case 0://null
                    case 1:// aucun objectif
                        resultat = 10;
                        break;
                    case 2://non rélégable
                        resultat = RechercherLaNoteMensuelleObjectifNonRelegable(cc, equipe, obj, phase_actuelle_competition);
                        break;
                    case 4://ventremou
                        resultat = RechercherLaNoteMensuelleObjectifVentreMou(cc, equipe, obj, phase_actuelle_competition);
                        break;
                    case 5://qualif a une phase precise
                        resultat = RechercherLaNoteMensuelleObjectifQualificationPhase(cc, equipe, obj, phase_actuelle_competition);
                        break;
                    case 10://qualif a une competition precise
                        resultat = RechercherLaNoteMensuelleObjectifQualificationCompetition(cc, equipe, obj, phase_actuelle_competition);
                        break;
                    case 9://bilan +
                        resultat = RechercherLaNoteMensuelleObjectifBilanPositif(cc, obj, phase_actuelle_competition);
                        break;
                    case 6://top4
                        resultat = RechercherLaNoteMensuelleObjectifTop4(cc, equipe, obj, phase_actuelle_competition);
                        break;
                    case 7://victoire competition
                        resultat = RechercherLaNoteMensuelleObjectifVictoireCompetition(cc, equipe, obj, phase_actuelle_competition);
                        break;
                    case 8://promotion coupe
                        resultat = RechercherLaNoteMensuelleObjectifPromotion(cc, equipe, obj, phase_actuelle_competition);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("FaireLaCorrespondanceEntreClassementEtObjectifs")}", Partie_Memoire.DateActuelle);
            }
            return resultat;
        }



        /// <summary>
        /// Monthly non-relegation grade measured against the coach's objective phase. Before that
        /// phase: 5 if the team is out of contention, 0 otherwise. During it, the rank against the
        /// last safe place decides. After it: 13 when still in contention, 10 when it was in
        /// contention in the previous phase, 8 otherwise. An objective phase of byte.MaxValue,
        /// which ladder entries built from a season-wide relegation rule carry, keeps every current
        /// phase in the first case.
        /// </summary>
        private static byte RechercherLaNoteMensuelleObjectifNonRelegable(Competition competition, Equipe equipe, Objectif obj, byte phase_actuelle_competition)
        {
            byte note = 0;
            try
            {
                var phase_actuelle = competition.Regles.RechercherPhaseDepuisIndex(phase_actuelle_competition);

                if (phase_actuelle_competition < obj.OrdrePhaseObjectifCoach)
                {
                    if (!phase_actuelle.EstCeQueLEquipeEstEnLicePourCettePhase(equipe, competition))
                    {
                        note = 5;
                    }
                }
                else if (phase_actuelle_competition == obj.OrdrePhaseObjectifCoach)
                {
                    short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                    // The last safe rank starts as the phase's team count minus RelegueNb and is
                    // lowered to the smallest position any relegation rule yields for its own
                    // phase's size. Example: 16 teams and RelegueNb 2 give 14; a rule giving 13
                    // makes it 13, then rank 11 scores 10, rank 10 or better 13, and rank 14 or
                    // worse 8.
                    int nb_equipe = phase_actuelle.NombreEquipesTotal - competition.Regles.RelegueNb;
                    var relegations = competition.Regles.RechercherRelegations();
                    for (int i = 0; i < relegations.Count; i++)
                    {
                        var nb_equipe_reel = relegations[i].RechercherPosition(competition.Regles.RechercherPhaseDepuisIndex(relegations[i].OrdrePhase).NombreEquipesTotal, 0);
                        if (nb_equipe_reel < nb_equipe)
                        {
                            nb_equipe = nb_equipe_reel;
                        }
                    }
                    var classement = Classements_SVC.RechercherLeClassementDeLEquipe(competition.Id, annee, equipe.IdEquipe);
                    if (classement != null)
                    {
                        if (classement.Position <= nb_equipe && classement.Position > nb_equipe - 3)
                        {
                            note = 10;
                        }
                        else if (classement.Position <= nb_equipe - 3)
                        {
                            note = 13;
                        }
                        else if (classement.Position >= nb_equipe)
                        {
                            note = 8;
                        }
                        else
                        {
                            note = 8;
                        }
                    }
                    else
                    {
                        note = 5;
                    }
                }
                else
                {
                    if (phase_actuelle.EstCeQueLEquipeEstEnLicePourCettePhase(equipe, competition))
                    {
                        note = 13;
                    }
                    else
                    {
                        // The previous phase is always valid here: this branch runs only when the
                        // current order exceeds the objective phase, so it is at least 1 and the
                        // byte subtraction cannot wrap.
                        if (competition.Regles.RechercherPhaseDepuisIndex((byte)(phase_actuelle_competition - 1)).EstCeQueLEquipeEstEnLicePourCettePhase(equipe, competition))
                        {
                            note = 10;
                        }
                        else
                        {
                            note = 8;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("RechercherLaNoteMensuelleObjectifNonRelegable")}", Partie_Memoire.DateActuelle);
            }
            return note;
        }
        /// <summary>
        /// Mid-table grade, scored before and after the objective phase exactly like the
        /// non-relegation grade. During it, the band is five places wide below the limit and no
        /// relegation rule lowers that limit: with 16 teams and RelegueNb 2 the limit is 14, so
        /// ranks 10 to 14 score 10, rank 9 or better 13, and worse ranks 8.
        /// </summary>
        private static byte RechercherLaNoteMensuelleObjectifVentreMou(Competition competition, Equipe equipe, Objectif obj, byte phase_actuelle_competition)
        {
            byte note = 0;
            try
            {
                var phase_objectif = competition.Regles.RechercherPhaseDepuisIndex(phase_actuelle_competition);

                if (phase_actuelle_competition < obj.OrdrePhaseObjectifCoach)
                {
                    if (!phase_objectif.EstCeQueLEquipeEstEnLicePourCettePhase(equipe, competition))
                    {
                        note = 5;
                    }
                }
                else if (phase_actuelle_competition == obj.OrdrePhaseObjectifCoach)
                {
                    short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                    int nb_equipe = phase_objectif.NombreEquipesTotal - competition.Regles.RelegueNb;
                    var classement = Classements_SVC.RechercherLeClassementDeLEquipe(competition.Id, annee, equipe.IdEquipe);
                    if (classement != null)
                    {
                        if (classement.Position <= nb_equipe && classement.Position > nb_equipe - 5)
                        {
                            note = 10;
                        }
                        else if (classement.Position <= nb_equipe - 5)
                        {
                            note = 13;
                        }
                        else
                        {
                            note = 8;
                        }
                    }
                    else
                    {
                        note = 5;
                    }
                }
                else
                {
                    if (phase_objectif.EstCeQueLEquipeEstEnLicePourCettePhase(equipe, competition))
                    {
                        note = 13;
                    }
                    else
                    {
                        if (competition.Regles.RechercherPhaseDepuisIndex((byte)(phase_actuelle_competition - 1)).EstCeQueLEquipeEstEnLicePourCettePhase(equipe, competition))
                        {
                            note = 10;
                        }
                        else
                        {
                            note = 8;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("RechercherLaNoteMensuelleObjectifVentreMou")}", Partie_Memoire.DateActuelle);
            }

            return note;
        }

        /// <summary>
        /// Monthly promotion grade. Before the last phase, a team out of contention or eliminated
        /// scores 5 and one still alive 0. In the last phase a team still in it scores 10; one
        /// outside scores 5 when that phase has at least as many teams as there are promotion rules
        /// and 8 otherwise, so with 3 rules a 4-team final phase gives 5 and a 2-team one gives 8.
        /// </summary>
        private static byte RechercherLaNoteMensuelleObjectifPromotion(Competition competition, Equipe equipe, Objectif obj, byte phase_actuelle_competition)
        {
            byte note = 0;
            try
            {
                var nombre_promotion = competition.Regles.RechercherPromotions().Count;
                if (phase_actuelle_competition < competition.Regles.ListePhases.Count - 1)
                {
                    var phase = competition.Regles.RechercherPhaseDepuisIndex((byte)(phase_actuelle_competition));
                    if (!phase.EstCeQueLEquipeEstEnLicePourCettePhase(equipe, competition) || phase.EstCeQueLEquipeEstElimineeDeLaPhase(equipe, competition))
                    {
                        note = 5;
                    }
                    else
                    {
                        note = 0;
                    }
                }
                else
                {
                    var phase = competition.Regles.RechercherPhaseDepuisIndex((byte)(competition.Regles.ListePhases.Count - 1));
                    if (!phase.EstCeQueLEquipeEstEnLicePourCettePhase(equipe, competition))
                    {
                        if (phase.NombreEquipesTotal >= nombre_promotion)
                        {
                            note = 5;
                        }
                        else
                        {
                            note = 8;
                        }
                    }
                    else
                    {
                        if (phase.NombreEquipesTotal >= nombre_promotion)
                        {
                            note = 10;
                        }
                        else
                        {
                            note = 10;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("RechercherLaNoteMensuelleObjectifPromotion")}", Partie_Memoire.DateActuelle);
            }
            return note;
        }

        private static byte RechercherLaNoteMensuelleObjectifQualificationCompetition(Competition competition, Equipe equipe, Objectif obj, byte phase_actuelle_competition)
        {
            return 0;
        }

        /// <summary>
        /// Top-four grade following the promotion grade with a fixed count of 4: outside a final
        /// phase of 4 or more teams scores 5, outside a smaller one 8, inside it 10; earlier phases
        /// give 5 if out or eliminated, else 0.
        /// </summary>
        private static byte RechercherLaNoteMensuelleObjectifTop4(Competition competition, Equipe equipe, Objectif obj, byte phase_actuelle_competition)
        {
            byte note = 0;
            try
            {
                if (phase_actuelle_competition < competition.Regles.ListePhases.Count - 1)
                {
                    var phase = competition.Regles.RechercherPhaseDepuisIndex((byte)(phase_actuelle_competition));
                    if (!phase.EstCeQueLEquipeEstEnLicePourCettePhase(equipe, competition) || phase.EstCeQueLEquipeEstElimineeDeLaPhase(equipe, competition))
                    {
                        note = 5;
                    }
                    else
                    {
                        note = 0;
                    }
                }
                else
                {
                    var phase = competition.Regles.RechercherPhaseDepuisIndex((byte)(competition.Regles.ListePhases.Count - 1));
                    if (!phase.EstCeQueLEquipeEstEnLicePourCettePhase(equipe, competition))
                    {
                        if (phase.NombreEquipesTotal >= 4)
                        {
                            note = 5;
                        }
                        else
                        {
                            note = 8;
                        }
                    }
                    else
                    {
                        if (phase.NombreEquipesTotal >= 4)
                        {
                            note = 10;
                        }
                        else
                        {
                            note = 10;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("RechercherLaNoteMensuelleObjectifTop4")}", Partie_Memoire.DateActuelle);
            }

            return note;
        }

        /// <summary>
        /// Monthly grade for reaching the coach's target phase. After it: 13 if the team is in the
        /// current phase, 10 if the calendar shows it played in the target phase, 8 otherwise.
        /// During it: 10 in contention, 8 out. Before it: 5 if out of contention; if eliminated, 8
        /// when this is the phase just before the target in a competition of more than two phases,
        /// else 5; still alive gives 10.
        /// </summary>
        private static byte RechercherLaNoteMensuelleObjectifQualificationPhase(Competition competition, Equipe equipe, Objectif obj, byte phase_actuelle_competition)
        {
            byte note = 0;
            try
            {
                // The year is used only by the calendar check on the target phase.
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                var phase_actuelle = competition.Regles.RechercherPhaseDepuisIndex(phase_actuelle_competition);
                if (phase_actuelle_competition > obj.OrdrePhaseObjectifCoach)
                {// pour calculer premier si je suis qualifié 
                    var phase_calcul = competition.Regles.RechercherPhaseDepuisIndex(obj.OrdrePhaseObjectifCoach);

                    if (phase_actuelle.EstCeQueLEquipeEstEnLicePourCettePhase(equipe, competition))
                    {
                        note = 13;
                    }
                    else
                    {
                        if (Calendrier_DAO.EstCeQueLEquipeADejaJoueDansCettePhase(equipe.IdEquipe, annee, competition.Id, phase_calcul.Id))
                        {
                            note = 10;
                        }
                        else
                        {
                            note = 8;
                        }
                    }

                }
                else if (phase_actuelle_competition == obj.OrdrePhaseObjectifCoach)
                {
                    if (phase_actuelle.EstCeQueLEquipeEstEnLicePourCettePhase(equipe, competition))
                    {
                        note = 10;
                    }
                    else
                    {
                        note = 8;
                    }
                }
                else
                {
                    if (!phase_actuelle.EstCeQueLEquipeEstEnLicePourCettePhase(equipe, competition))
                    {
                        note = 5;
                    }
                    else if (phase_actuelle.EstCeQueLEquipeEstElimineeDeLaPhase(equipe, competition))
                    {
                        // The subtraction is done in int, so a target phase 0 gives -1 and simply
                        // never matches.
                        if (phase_actuelle.Ordre == obj.OrdrePhaseObjectifCoach - 1 && competition.Regles.ListePhases.Count > 2)
                        {
                            note = 8;
                        }
                        else
                        {
                            note = 5;
                        }
                    }
                    else
                    {
                        note = 10;
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("RechercherLaNoteMensuelleObjectifQualificationPhase")}", Partie_Memoire.DateActuelle);
            }
            return note;
        }

        /// <summary>
        /// Monthly victory grade: out of contention 5; eliminated 8 in the last phase and 5 before
        /// it; still alive 13 in the last phase and 10 before it.
        /// </summary>
        private static byte RechercherLaNoteMensuelleObjectifVictoireCompetition(Competition competition, Equipe equipe, Objectif obj, byte phase_actuelle_competition)
        {
            byte note = 0;
            try
            {
                var phase_actuelle = competition.Regles.RechercherPhaseDepuisIndex(phase_actuelle_competition);
                if (!phase_actuelle.EstCeQueLEquipeEstEnLicePourCettePhase(equipe, competition))
                {
                    note = 5;
                }
                else if (phase_actuelle.EstCeQueLEquipeEstElimineeDeLaPhase(equipe, competition))
                {
                    if (phase_actuelle_competition == competition.Regles.ListePhases.Count - 1)
                    {
                        note = 8;
                    }
                    else
                    {
                        note = 5;
                    }
                }
                else
                {
                    if (phase_actuelle_competition == competition.Regles.ListePhases.Count - 1)
                    {
                        note = 13;
                    }
                    else
                    {
                        note = 10;
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("RechercherLaNoteMensuelleObjectifVictoireCompetition")}", Partie_Memoire.DateActuelle);
            }
            return note;
        }

        /// <summary>
        /// Monthly record grade over the phases played so far: wins and losses from each phase's
        /// ranking of the year are summed up to the current order, and the phase-count bound makes
        /// byte.MaxValue sum all phases. A record with no loss counts as ratio 1, so 5-0 scores 10.
        /// Example: 12 wins and 8 losses give 1.5, so 17; 9 and 10 give 0.9, so 10; 7 and 10 give
        /// 0.7, so 5.
        /// </summary>
        private static byte RechercherLaNoteMensuelleObjectifBilanPositif(Competition competition, Objectif obj, byte phase_actuelle_competition)
        {
            byte note = 0;
            try
            {
                var victoires = 0;
                var defaites = 0;
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                for (int i = 0; i < competition.Regles.ListePhases.Count && i <= phase_actuelle_competition; i++)
                {
                    var classement = Classements_SVC.RechercherLeClassementDeLEquipe(competition.Regles.ListePhases[i], annee, obj.Id_equipe);
                    if (classement != null)
                    {
                        victoires += (int)classement.Victoires;
                        defaites += (int)classement.Defaites;
                    }
                }
                double diff = defaites > 0 ? (double)victoires / defaites : 1;
                if (diff >= 1.4)
                {
                    note = 17;
                }
                else if (diff >= 1.2)
                {
                    note = 13;
                }
                else if (diff >= 0.9)
                {
                    note = 10;
                }
                else if (diff >= 0.8)
                {
                    note = 8;
                }
                else
                {
                    note = 5;
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("RechercherLaNoteMensuelleObjectifBilanPositif")}", Partie_Memoire.DateActuelle);
            }
            return note;
        }

        #endregion

        #region Satisfaction/Renommée fin de JA
        /// <summary>
        /// Final grading for a finished competition. The ladder is fetched with byte.MaxValue, so
        /// no qualification entry is removed and, when it must be generated, every phase after the
        /// first gets one. Each team of the final ranking is then graded with the whole ranking as
        /// context; failures are logged inside the per-team method, so the loop goes on to the next
        /// team.
        /// </summary>
        public static void SatisfactionObjectifFinChamp(Competition competition)
        {
            try
            {
                var objectifsSTA = RechercherTousLesObjectifsSTADUneCompetition(competition, byte.MaxValue);

                var classements = Classements_SVC.RechercherClassementFinalDepuisCompetition(competition.Id, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition));
                for (int i = 0; i < classements.Count; i++)
                {
                    SatisfactionsDesObjectifsFinChampionnatByEquipe(classements[i].IdEquipe, competition, classements[i], objectifsSTA, classements);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("SatisfactionObjectifFinChamp")}", Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Grades one team: the final note is stored on the objective, supporter satisfaction is
        /// updated, the coach's home reputation changes, internationals also adjust board
        /// satisfaction, and the objective is saved last. A team with no stored objective is
        /// skipped entirely; one with CoachId 0 keeps its note but no reputation changes.
        /// </summary>
        public static void SatisfactionsDesObjectifsFinChampionnatByEquipe(int id_equipe, Competition competition, ClassementFinal classement, List<ObjectifCompetition> objectifsSTA, List<ClassementFinal> _classementsFinaux)
        {
            try
            {
                var championnat_pays = competition.ChampionnatPays;
                var obj = Objectif_DAO.RechercheObjectifByIdEquipeChamp(id_equipe, competition.Id);
                if (obj != null) //verif anti bug
                {
                    float note_reussite_objectifs = RechercherLaNoteDeReussiteDeLObjectif(competition, classement, obj, _classementsFinaux, objectifsSTA);
                    // The cast truncates the 0.5 to 20 float: 12.7 becomes 12 and the 0.5 floor
                    // becomes 0. The objective passed to supporter satisfaction and the reputation
                    // gain both see the truncated value.
                    obj.Note_satisfaction = (byte)note_reussite_objectifs;

                    Satisfaction_SVC.SatisfactionSupporterFinChampionnat(obj, classement, _classementsFinaux);

                    var eq = Equipes_SVC.RechercherEquipeParId(id_equipe);
                    if (eq.CoachId > 0)
                    {
                        var coach = Persons_SVC.GetPersonById(eq.CoachId);
                        // The gain is added before PersistReputation saves it; for an
                        // international competition the board satisfaction update runs in between.
                        coach.HomeReputation += GainRenomeeCoachALaFinDeLaCompetition(coach, competition, obj.Note_satisfaction, obj.Poid_competition);
                        if (competition is CompetitionInternationale)
                        {
                            Satisfaction_SVC.Impact_SatisfactionDirigeant_FinCompetition(Satisfaction_DAO.RechercheSatisfactionByIdEquipe(id_equipe), obj);
                        }
                        Persons_SVC.PersistReputation(coach);
                    }

                    Objectif_DAO.UpdateUnObjectif(obj);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("SatisfactionsDesObjectifsFinChampionnatByEquipe")}", Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Reputation change from the final note: 0.4 × note − 2.8 is zero at note 7, −2.8 at 0 and
        /// 5.2 at 20. It is multiplied by a weight factor (1.1, 0.9, 0.8, 0.65, 0.5 for weights 1
        /// to 5, 1 otherwise) that is halved for losses. Example: note 15 with weight 3 gives 3.2 ×
        /// 0.8 = 2.56; note 5 with weight 1 gives −0.8 × 0.55 = −0.44.
        /// </summary>
        private static float GainRenomeeCoachALaFinDeLaCompetition(Person coach, Competition competition, byte note_satisfaction, byte poids_competition)
        {
            float score = 1;
            switch (poids_competition)
            {
                case 1:
                    score = 1.1f;
                    break;
                case 2:
                    score = 0.9f;
                    break;
                case 3:
                    score = 0.8f;
                    break;
                case 4:
                    score = 0.65f;
                    break;
                case 5:
                    score = 0.5f;
                    break;
                default:
                    break;
            }
            float renomee = Convert.ToSingle((0.4 * note_satisfaction - 2.8));
            if (renomee < 0)
            {
                score /= 2;
            }
            return renomee * score;
        }
        #region notes
        /// <summary>
        /// The final note is the base success note (0.5 to 17, or exactly 20 for a first place on
        /// any objective but victory) plus the arrogance adjustment (−3 to 3), held between 0.5 and
        /// 20. A first place keeps its 20, since a base note of 10 or more never draws a negative
        /// adjustment.
        /// </summary>
        private static float RechercherLaNoteDeReussiteDeLObjectif(Competition competition, ClassementFinal classement, Objectif obj, List<ClassementFinal> _classements, List<ObjectifCompetition> _objectifsSTA)
        {
            float note = 0;
            try
            {
                note = DeterminerLaNoteDeReussiteDeLObjectif(obj.Objectif_coach, obj, competition, classement, _classements);
                note += DeterminerLInFluenceDeLArrogance(competition, classement, obj, _objectifsSTA, _classements, note);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("RechercherLaNoteDeReussiteDeLObjectif")}", Partie_Memoire.DateActuelle);
            }
            if (note > 20)
            {
                note = 20;
            }
            else if (note < 0.5)
            {
                note = 0.5f;
            }
            return note;
        }

        /// <summary>
        /// Base success note on the final ranking. Any first place returns 20 at once, bypassing
        /// the 17 cap, except for victory objectives, which grade first place themselves. Types 0
        /// and 1 give 10; type 3, unknown codes and any sub-note below 0.5 end at 0.5. The type is
        /// passed separately so DeterminerLInFluenceDeLArrogance can grade the board's type on a
        /// copy of the objective.
        /// </summary>
        private static float DeterminerLaNoteDeReussiteDeLObjectif(byte type_objectif, Objectif obj, Competition competition, ClassementFinal classement, List<ClassementFinal> _classements)
        {
            float note = 0;
            try
            {
                if (type_objectif != 7 && classement.Position == 1)
                {
                    return 20;
                }
                switch (type_objectif)
                {
                    case 0://null
                    case 1:// aucun objectif
                        note = 10;
                        break;
                    case 2://non rélégable
                        note = RechercherLaNoteObjectifNonRelegable(competition, classement, obj, _classements);
                        break;
                    case 4://ventremou
                        note = RechercherLaNoteObjectifVentreMou(competition, classement, obj, _classements);
                        break;
                    case 5://qualif a une phase precise
                        note = RechercherLaNoteObjectifQualificationPhase(competition, classement, obj, _classements);
                        break;
                    case 10://qualif a une competition precise
                        note = RechercherLaNoteObjectifQualificationCompetition(competition, classement, obj, _classements);
                        break;
                    case 9://bilan +
                        note = RechercherLaNoteObjectifBilanPositif(competition, classement, obj, _classements);
                        break;
                    case 6://top4
                        note = RechercherLaNoteObjectifTop4(competition, classement, obj, _classements);
                        break;
                    case 7://victoire
                        note = RechercherLaNoteObjectifVictoireCompetition(competition, classement, obj, _classements);
                        break;
                    case 8://promotion
                        note = RechercherLaNoteObjectifPromotion(competition, classement, obj, _classements);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("DeterminerLaNoteDeReussiteDeLObjectif")}", Partie_Memoire.DateActuelle);
            }
            if (note > 17)
            {
                note = 17;
            }
            else if (note < 0.5)
            {
                note = 0.5f;
            }
            return note;
        }

        #region note_objectif
        /// <summary>
        /// Final promotion note. Each promotion rule is checked in turn: the team's ranking comes
        /// from the rule's phase, or from the final ranking for a byte.MaxValue rule, and the
        /// rule's position is computed from that phase's team count or from the final ranking's
        /// size. Landing exactly on a rule's position gives 10, or 13 at first place, and stops the
        /// loop; otherwise the closest signed gap, team rank minus rule position, is kept.
        /// </summary>
        private static float RechercherLaNoteObjectifPromotion(Competition competition, ClassementFinal classement, Objectif obj, List<ClassementFinal> _classements)
        {
            float note = 0;
            try
            {
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                var promotions = competition.Regles.RechercherPromotions();
                bool fait = false;
                int minDif = 10000;
                for (int i = 0; i < promotions.Count && !fait; i++)
                {
                    Classement classementRD = classement;
                    if (promotions[i].OrdrePhase != byte.MaxValue)
                    {
                        classementRD = Classements_SVC.RechercherLeClassementDeLEquipe(competition.Regles.RechercherPhaseDepuisIndex(promotions[i].OrdrePhase), annee, obj.Id_equipe);
                    }
                    var pos = promotions[i].RechercherPosition(promotions[i].OrdrePhase == byte.MaxValue ? _classements.Count : competition.Regles.ListePhases[promotions[i].OrdrePhase].NombreEquipesTotal, 0);
                    if (classementRD != null && pos == classementRD.Position)
                    {
                        if (classement.Position == 1)
                        {
                            note = 13;
                        }
                        else
                        {
                            note = 10;
                        }
                        fait = true;
                    }
                    else if (classementRD != null && classementRD.Position - pos < minDif)
                    {
                        minDif = classementRD.Position - pos;
                    }
                }
                // With rules but no exact hit, a gap under 4 gives 8 and anything else 5; a
                // negative gap, with the team ranked above a rule's position, also counts as under
                // 4.
                if (!fait)
                {
                    if (promotions.Count > 0)
                    {
                        if (minDif < 4)
                        {
                            note = 8;
                        }
                        else
                        {
                            note = 5;
                        }
                    }
                    else// changement des notes, ca fonctionnera de meme avec les deux et que le premier tu valides ta candid
                    {
                        // Without promotion rules the note follows distance from the bottom: with
                        // 12 teams, rank 10 leaves 2 below and scores 10, rank 8 leaves 4 and
                        // scores 13, rank 3 leaves 9 and scores 17. The last test holds for any
                        // rank inside the ranking, so it acts as the fallback.
                        var ecart = _classements.Count - classement.Position;
                        if (ecart < 3)
                        {
                            note = 10;
                        }
                        else if (classement.Position > 2 && ecart < 6)
                        {
                            note = 13;
                        }
                        else if (classement.Position <= 2 || ecart <= _classements.Count)
                        {
                            note = 17;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("RechercherLaNoteObjectifPromotion")}", Partie_Memoire.DateActuelle);
            }
            return note;
        }
        /// <summary>
        /// Final victory note by rank: 1 gives 13, as the caller's early 20 does not apply to this
        /// type; 2 gives 10; 3 to 5 give 8; worse gives 5. A team scoring 5 is raised to 8 when it
        /// sits exactly on any promotion rule's position, checked as in
        /// RechercherLaNoteObjectifPromotion.
        /// </summary>
        private static float RechercherLaNoteObjectifVictoireCompetition(Competition competition, ClassementFinal classement, Objectif obj, List<ClassementFinal> _classements)
        {
            float note = 0;
            try
            {
                if (classement.Position == 1)
                {
                    note = 13;
                }
                else if (classement.Position == 2)
                {
                    note = 10;
                }
                else if (classement.Position <= 5)
                {
                    note = 8;
                }
                else
                {
                    note = 5;
                }
                if (note < 8)
                {
                    short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                    var promotions = competition.Regles.RechercherPromotions();
                    bool fait = false;
                    int minDif = 10000;
                    for (int i = 0; i < promotions.Count && !fait; i++)
                    {
                        Classement classementRD = classement;
                        if (promotions[i].OrdrePhase != byte.MaxValue)
                        {
                            classementRD = Classements_SVC.RechercherLeClassementDeLEquipe(competition.Regles.RechercherPhaseDepuisIndex(promotions[i].OrdrePhase), annee, obj.Id_equipe);
                        }
                        var pos = promotions[i].RechercherPosition(promotions[i].OrdrePhase == byte.MaxValue ? _classements.Count : competition.Regles.ListePhases[promotions[i].OrdrePhase].NombreEquipesTotal, 0);
                        if (classementRD != null && pos == classementRD.Position)
                        {
                            fait = true;
                        }
                        else if (classementRD != null && classementRD.Position - pos < minDif)
                        {
                            minDif = classementRD.Position - pos;
                        }
                    }
                    if (fait)
                    {
                        note = 8;
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("RechercherLaNoteObjectifVictoireCompetition")}", Partie_Memoire.DateActuelle);
            }
            return note;
        }
        /// <summary>
        /// Final top-four note: rank 2 gives 17, 3 gives 13, 4 gives 10, 5 to 7 give 8 and worse 5,
        /// so finishing inside the four scores at least 10.
        /// </summary>
        private static float RechercherLaNoteObjectifTop4(Competition competition, ClassementFinal classement, Objectif obj, List<ClassementFinal> _classements)
        {
            float note = 0;
            try
            {
                // Place 1 is already handled earlier.
                if (classement.Position < 3)// un des deux premier passe pas si normal
                {
                    note = 17;
                }
                else if (classement.Position == 3)
                {
                    note = 13;
                }
                else if (classement.Position <= 4)
                {
                    note = 10;
                }
                else if (classement.Position <= 7)
                {
                    note = 8;
                }
                else
                {
                    note = 5;
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("RechercherLaNoteObjectifTop4")}", Partie_Memoire.DateActuelle);
            }
            return note;
        }
        /// <summary>
        /// Final record note. With a season-wide objective phase the ratio comes from the final
        /// ranking; otherwise from the team's ranking in the coach's target phase for the year, and
        /// a missing row leaves 0.5, which scores 5. No losses count as ratio 1, and the thresholds
        /// match the monthly record grade.
        /// </summary>
        private static float RechercherLaNoteObjectifBilanPositif(Competition competition, ClassementFinal classement, Objectif obj, List<ClassementFinal> _classements)
        {
            float note = 0;
            try
            {
                double ratio = 0.5;
                if (obj.OrdrePhaseObjectifCoach == byte.MaxValue)
                {
                    ratio = classement.Defaites > 0 ? (double)classement.Victoires / classement.Defaites : 1;
                }
                else
                {
                    var ph = competition.Regles.ListePhases[obj.OrdrePhaseObjectifCoach];
                    short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                    Classement cla = Classements_SVC.RechercherLeClassementDeLEquipe(ph, annee, obj.Id_equipe);
                    if (cla != null)
                    {
                        ratio = cla.Defaites > 0 ? (double)cla.Victoires / cla.Defaites : 1;
                    }
                    else
                    {
                        ratio = 0.5;
                    }
                }
                if (ratio >= 1.4)
                {
                    note = 17;
                }
                else if (ratio >= 1.2)
                {
                    note = 13;
                }
                else if (ratio >= 0.9)
                {
                    note = 10;
                }
                else if (ratio >= 0.8)
                {
                    note = 8;
                }
                else
                {
                    note = 5;
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("RechercherLaNoteObjectifBilanPositif")}", Partie_Memoire.DateActuelle);
            }
            return note;
        }
        /// <summary>
        /// Final note for qualifying to another competition, based on the teams already qualified
        /// from the coach's target phase. Ranking at or above the best qualifier scores 13 when
        /// strictly better and 10 when level; otherwise the worst qualifier's position decides: at
        /// or above it 10, within 2 places 8, further 5. With a single qualifier a team below it
        /// gets 8; with none the note stays 0 and the caller raises it to 0.5.
        /// </summary>
        private static float RechercherLaNoteObjectifQualificationCompetition(Competition competition, ClassementFinal classement, Objectif obj, List<ClassementFinal> _classements)
        {
            float note = 0;
            try
            {
                Competitions_SVC.RechercherCompetitionParId(obj.IdCompetitionObjectifCoach);
                var idPhasesPossibles = competition.Regles.ListePhases.Select(u => u.Id).ToList();
                // Qualifiers come from Phases_SVC for this competition and the coach's target
                // phase order; keeping only ids of this competition's phases and sorting by
                // PositionOrigine makes qualifiees[0] the best-placed qualifier and the last one
                // the worst.
                var qualifiees = Phases_SVC.RechercherToutesLesEquipesDeLaCompetitionQuiSontQualifiees(competition.Id, obj.OrdrePhaseObjectifCoach).Where(u => idPhasesPossibles.Contains(u.IdPhase)).OrderBy(u => u.PositionOrigine).ToList();

                if (qualifiees.Count > 0)
                {
                    if (qualifiees[0].PositionOrigine >= classement.Position)
                    {
                        if (classement.Position == 1)
                        {
                            note = 17;
                        }
                        else if (classement.Position < qualifiees[0].PositionOrigine)
                        {
                            note = 13;
                        }
                        else
                        {
                            note = 10;
                        }
                    }
                    else if (qualifiees.Count > 1)
                    {
                        var tt = qualifiees[qualifiees.Count - 1].PositionOrigine;
                        if (tt >= classement.Position)
                        {
                            note = 10;
                        }
                        else if (classement.Position - tt < 3)
                        {
                            note = 8;
                        }
                        else
                        {
                            note = 5;
                        }
                    }
                    else
                    {
                        note = 8;
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("RechercherLaNoteObjectifQualificationCompetition")}", Partie_Memoire.DateActuelle);
            }
            return note;
        }
        private static float RechercherLaNoteObjectifQualificationPhase(Competition competition, ClassementFinal classement, Objectif obj, List<ClassementFinal> _classements)
        {
            float note = 0;
            try
            {
                // posMax/posMin are the best and worst final positions among teams eliminated in
                // the target phase. When the final ranking holds none there (a phase that adds no
                // team to it, or the 255 order), the teams ranked past it are used; with none, 0
                // leaves the objective missed.
                var eliminees = _classements.Where(u => u.PhaseElimination == obj.OrdrePhaseObjectifCoach).ToList();
                if (eliminees.Count == 0) eliminees = _classements.Where(u => u.PhaseElimination > obj.OrdrePhaseObjectifCoach).ToList();
                short posMax = eliminees.OrderBy(u => u.Position).FirstOrDefault()?.Position ?? 0;
                short posMin = eliminees.OrderBy(u => u.Position).LastOrDefault()?.Position ?? 0;

                // Example: teams eliminated in the target phase finished 5th to 8th, so posMax is
                // 5 and posMin 8 over a span of 4. Rank 8 gives a relative ratio of 4/4 and 10,
                // rank 7 gives 0.75 and 13, rank 5 gives 0.25 and 17, and rank 3 gives a negative
                // ratio and 17. Ranks 1 and 2 take 17 and 13 directly.
                if (classement.Position <= posMin)// s'il elimine la coupe haute il a rempli son objectif
                {
                    if (classement.Position == 1)
                    {
                        note = 17;
                    }
                    else if (classement.Position == 2)
                    {
                        note = 13;
                    }
                    else
                    {
                        var posRel = classement.Position - posMax + 1;
                        var tailleCompet = posMin - posMax + 1;
                        if (tailleCompet > 0)
                        {
                            double ratio = Convert.ToDouble(posRel) / Convert.ToDouble(tailleCompet);
                            if (ratio >= 0.8)
                            {
                                note = 10;
                            }
                            else if (ratio >= 0.5)
                            {
                                note = 13;
                            }
                            else
                            {
                                note = 17;
                            }
                        }
                        else
                        {
                            note = 10;
                        }
                    }
                }
                else
                {
                    // Below every target-phase team, the phase the team went out in decides:
                    // leaving two or more phases before the target gives 5. Otherwise, ranking
                    // types 0 and 1 give 8 up to three places below posMax and 5 beyond;
                    // conference rankings (type 2) measure the conference position against its
                    // playoff spots the same way, with 5 when no conference row exists; other
                    // ranking types leave 0.
                    var phaseOrigine = competition.Regles.RechercherPhaseDepuisIndex(classement.PhaseElimination);
                    if (phaseOrigine.Ordre + 1 < obj.OrdrePhaseObjectifCoach)
                    {// la phase precedente est avant avant la phase prece que l'objectif a dit, il se peut que je travaille encore que je n'ai pas valider.
                        note = 5;
                    }
                    else
                    {
                        switch (phaseOrigine.TypeClassement)
                        {
                            case 0:
                            case 1:
                                var ecart = classement.Position - posMax;
                                if (ecart <= 0)
                                {
                                    note = 8;
                                }
                                else if (ecart <= 3)
                                {
                                    note = 8;
                                }
                                else
                                {
                                    note = 5;
                                }
                                break;
                            case 2:
                                // The conference row is looked up for this team in the phase it
                                // went out in and the year stored on its final ranking; ecartPo
                                // counts the places past the conference's playoff spots.
                                var confe = Classements_SVC.RechercherClassementConference(competition.Id, classement.IdEquipe, phaseOrigine.Id, classement.Annee);
                                if (confe != null)
                                {
                                    var conference = Competitions.Clubs.CompetitionsClubs_SVC.RechercherConferenceParId(confe.Conference);
                                    var ecartPo = confe.PositionConference - conference.NombreEquipesPlayoffs;
                                    if (ecartPo <= 0)//s'il est 3 ou 4 il va dans les playoff
                                    {
                                        note = 8;
                                    }
                                    else if (ecartPo <= 3)//en gros il est 5-6-7, il a deja fait beaucoup d'effort
                                    {
                                        note = 8;
                                    }
                                    else//il est 8e ou pire
                                    {
                                        note = 5;
                                    }
                                }
                                else
                                {
                                    note = 5;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > competition:{ competition.Id}>classements:{_classements.Count}>" + $"{MethodInfoHelper.GetCurrentMethod("RechercherLaNoteObjectifQualificationPhase")}", Partie_Memoire.DateActuelle);
            }
            return note;
        }
        /// <summary>
        /// Final mid-table note against the relegation rules, checked rule by rule like the
        /// promotion note, but with the gap measured as rule position minus team rank, so a team
        /// above the cut has a positive gap. Sitting exactly on a rule's position ends at 5.
        /// Otherwise a gap of at most 1 gives 8, under 4 gives 10, under 7 gives 13 below second
        /// place, and 17 beyond; for example, a cut at 15 and rank 11 give a gap of 4 and 13.
        /// </summary>
        private static float RechercherLaNoteObjectifVentreMou(Competition competition, ClassementFinal classement, Objectif obj, List<ClassementFinal> _classements)
        {
            float note = 0;
            try
            {
                bool fait = false;
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                var relegations = competition.Regles.RechercherRelegations();
                int minDif = 10000;
                for (int i = 0; i < relegations.Count && !fait; i++)
                {
                    Classement classementRD = classement;
                    if (relegations[i].OrdrePhase != byte.MaxValue)
                    {
                        classementRD = Classements_SVC.RechercherLeClassementDeLEquipe(competition.Regles.ListePhases[relegations[i].OrdrePhase], annee, obj.Id_equipe);
                    }
                    var pos = relegations[i].RechercherPosition(relegations[i].OrdrePhase == byte.MaxValue ? _classements.Count : competition.Regles.ListePhases[relegations[i].OrdrePhase].NombreEquipesTotal, 0);
                    if (classementRD != null && pos == classementRD.Position)
                    {
                        if (competition is CompetitionInternationale)
                        {
                            //comment finis ton championnat
                            var tt = _classements.Select(u => new EquipeRenommee<int, float>(u.IdEquipe, Equipes_SVC.RechercherEquipeParId(u.IdEquipe).Renomee)).OrderByDescending(u => u.Renomee).ToList();
                            if (tt.Count - 1 - tt.FindIndex(u => u.IdEquipe == obj.Id_equipe) < relegations.Count)
                            {
                                note = 8;
                            }
                            else
                            {
                                note = 5;
                            }
                        }
                        else
                        {
                            // ta relegation classique en France/allemagne...
                            var tt = _classements.Select(u => new EquipeBudget<int, int>(u.IdEquipe, EquipesClubs_SVC.RechercherEquipeParId(u.IdEquipe).Budget)).OrderByDescending(u => u.Budget).ToList();
                            if (tt.Count - 1 - tt.FindIndex(u => u.IdEquipe == obj.Id_equipe) < relegations.Count)
                            {
                                note = 8;
                            }
                            else
                            {
                                note = 5;
                            }
                        }
                        fait = true;
                    }
                    else if (classementRD != null && pos - classementRD.Position < minDif)
                    {
                        minDif = pos - classementRD.Position;
                    }
                }
                if (fait)
                {
                    note = 5;
                }
                else if (relegations.Count > 0)
                {
                    if (minDif <= 1)
                    {
                        note = 8;
                    }
                    else if (minDif < 4)
                    {
                        note = 10;
                    }
                    else if (classement.Position > 2 && minDif < 7)
                    {
                        note = 13;
                    }
                    else if (classement.Position <= 2 || minDif <= _classements.Count)
                    {
                        note = 17;
                    }
                }
                else// changement des notes, ca fonctionnera de meme avec les deux et que le premier tu valides ta candid
                {
                    // Without relegation rules, the distance from the bottom uses the same bands:
                    // with 14 teams, rank 13 leaves 1 and scores 8, rank 12 leaves 2 and scores
                    // 10, rank 9 leaves 5 and scores 13, rank 3 leaves 11 and scores 17.
                    var ecart = _classements.Count - classement.Position;
                    if (ecart <= 1)
                    {
                        note = 8;
                    }
                    else if (ecart < 4)
                    {
                        note = 10;
                    }
                    else if (classement.Position > 2 && ecart < 7)
                    {
                        note = 13;
                    }
                    else if (classement.Position <= 2 || ecart <= _classements.Count)
                    {
                        note = 17;
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("RechercherLaNoteObjectifVentreMou")}", Partie_Memoire.DateActuelle);
            }
            return note;
        }
        /// <summary>
        /// Final non-relegation note, checked rule by rule like the mid-table note. Landing exactly
        /// on a relegation position gives 8 when the team was among the weakest by budget, or by
        /// renown for internationals, and 5 otherwise. Missing it uses the gap to the closest cut.
        /// Without rules, the distance from the bottom gives the same bands as the promotion note.
        /// </summary>
        private static float RechercherLaNoteObjectifNonRelegable(Competition competition, ClassementFinal classement, Objectif obj, List<ClassementFinal> _classements)
        {
            float note = 0;
            try
            {
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                var relegations = competition.Regles.RechercherRelegations();
                bool fait = false;
                int minDif = 10000;
                for (int i = 0; i < relegations.Count && !fait; i++)
                {
                    Classement classementRD = classement;
                    if (relegations[i].OrdrePhase != byte.MaxValue)
                    {
                        classementRD = Classements_SVC.RechercherLeClassementDeLEquipe(competition.Regles.RechercherPhaseDepuisIndex(relegations[i].OrdrePhase), annee, obj.Id_equipe);
                    }
                    var pos = relegations[i].RechercherPosition(relegations[i].OrdrePhase == byte.MaxValue ? _classements.Count : competition.Regles.ListePhases[relegations[i].OrdrePhase].NombreEquipesTotal, 0);
                    if (classementRD != null && pos == classementRD.Position)
                    {
                        if (competition is CompetitionInternationale)
                        {
                            //comment finis ton championnat
                            var tt = _classements.Select(u => new EquipeRenommee<int, float>(u.IdEquipe, Equipes_SVC.RechercherEquipeParId(u.IdEquipe).Renomee)).OrderByDescending(u => u.Renomee).ToList();
                            // tt.Count - 1 - index counts the teams below this one in descending
                            // order; 8 needs that count to be at most the number of relegation
                            // rules. Example: 16 teams and 2 rules, a team 14th by budget has
                            // index 13 and 2 teams below it, so 8; 13th has 3 below and gets 5. A
                            // team absent from the list has index -1 and gets 5.
                            if (tt.Count - 1 - tt.FindIndex(u => u.IdEquipe == obj.Id_equipe) <= relegations.Count)
                            {
                                note = 8;
                            }
                            else
                            {
                                note = 5;
                            }
                        }
                        else
                        {
                            // ta relegation classique en France/allemagne...
                            var tt = _classements.Select(u => new EquipeBudget<int, int>(u.IdEquipe, EquipesClubs_SVC.RechercherEquipeParId(u.IdEquipe).Budget)).OrderByDescending(u => u.Budget).ToList();
                            if (tt.Count - 1 - tt.FindIndex(u => u.IdEquipe == obj.Id_equipe) <= relegations.Count)
                            {
                                note = 8;
                            }
                            else
                            {
                                note = 5;
                            }
                        }
                        fait = true;
                    }
                    else if (classementRD != null && pos - classementRD.Position < minDif)
                    {
                        minDif = pos - classementRD.Position;
                    }
                }
                if (!fait)
                {
                    if (relegations.Count > 0)
                    {
                        // Gap is rule position minus rank: with 16 teams and a cut at 16, rank 14
                        // gives 2 and 10, rank 12 gives 4 and 13, rank 5 gives 11 and 17. With no
                        // ranking row found, minDif stays 10000 and ranks below second keep 0.
                        if (minDif < 3)
                        {
                            note = 10;
                        }
                        else if (classement.Position > 2 && minDif < 6)
                        {
                            note = 13;
                        }
                        else if (classement.Position <= 2 || minDif <= _classements.Count)
                        {
                            note = 17;
                        }
                    }
                    else// changement des notes, ca fonctionnera de meme avec les deux et que le premier tu valides ta candid
                    {
                        var ecart = _classements.Count - classement.Position;
                        if (ecart < 3)
                        {
                            note = 10;
                        }
                        else if (classement.Position > 2 && ecart < 6)
                        {
                            note = 13;
                        }
                        else if (classement.Position <= 2 || ecart <= _classements.Count)
                        {
                            note = 17;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("RechercherLaNoteObjectifNonRelegable")}", Partie_Memoire.DateActuelle);
            }
            return note;
        }
        #endregion
        private static bool EstCeQueLEquipeEstReleguee(Competition competition, Classement classement, Objectif obj, List<ClassementFinal> _classements)
        {
            bool retour = false;
            try
            {
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                var promotions = competition.Regles.RechercherPromotions().Where(u => u.IdCompetitionFuture == obj.IdCompetitionObjectifCoach).ToList();
                int minDif = 0;
                for (int i = 0; i < promotions.Count && !retour; i++)
                {
                    Classement classementRD = classement;
                    if (promotions[i].OrdrePhase != byte.MaxValue)
                    {
                        classementRD = Classements_SVC.RechercherLeClassementDeLEquipe(competition.Regles.ListePhases[promotions[i].OrdrePhase], annee, obj.Id_equipe);
                    }
                    var pos = promotions[i].RechercherPosition(promotions[i].OrdrePhase == byte.MaxValue ? _classements.Count : competition.Regles.ListePhases[promotions[i].OrdrePhase].NombreEquipesTotal, 0);
                    if (classementRD != null && pos == classementRD.Position)
                    {
                        retour = true;
                    }
                    else if (classementRD != null && classementRD.Position - pos > minDif)
                    {
                        minDif = pos - classementRD.Position;
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("EstCeQueLEquipeEstReleguee")}", Partie_Memoire.DateActuelle);
            }
            return retour;
        }

        /// <summary>
        /// Arrogance adjustment, from −3 to 3. position_dirigeant holds the coach objective's
        /// ladder index; position_objectif_coach holds the board objective's index minus it,
        /// positive when the coach picked an earlier rung. On success (note 10 or more) the
        /// absolute gap is added, whichever way it points. On failure with a gap, the board's
        /// objective is graded too: gap − 2 if it would have been met, −2 otherwise. An objective
        /// missing from the ladder has index −1 and still enters the difference.
        /// </summary>
        private static float DeterminerLInFluenceDeLArrogance(Competition competition, ClassementFinal classement, Objectif obj, List<ObjectifCompetition> objectifsSTA, List<ClassementFinal> _classements, float note_reussite_objectifs)
        {
            float score = 0;
            try
            {
                var position_dirigeant = objectifsSTA.FindIndex(u => u.TypeObjectif == obj.Objectif_coach && u.OrdrePhaseObjectif == obj.OrdrePhaseObjectifCoach && u.IdCompetitionObjectif == obj.IdCompetitionObjectifCoach);
                var position_objectif_coach = objectifsSTA.FindIndex(u => u.TypeObjectif == obj.Objectif_dirigeant && u.OrdrePhaseObjectif == obj.OrdrePhaseObjectif && u.IdCompetitionObjectif == obj.IdCompetitionObjectif) - position_dirigeant;

                // Example: coach at index 1 and board at 3 give a gap of 2; success adds 2,
                // failure with the board's goal met adds 0, failure on both adds −2. A gap of 5 on
                // success is capped at 3.
                if (note_reussite_objectifs >= 10)
                {
                    score = Math.Abs(position_objectif_coach);
                }
                else
                {
                    //s'il echoue on recheche la note de l'objectif du dir
                    if (position_objectif_coach != 0)
                    {
                        // The board's objective is rated at its own phase and competition.
                        if (DeterminerLaNoteDeReussiteDeLObjectif(obj.Objectif_dirigeant, new Objectif(obj.Id_equipe, obj.IdCompetition, obj.OrdrePhaseObjectif, obj.Objectif_dirigeant, obj.Poid_competition, obj.Note_satisfaction, obj.IdCompetitionObjectif), competition, classement, _classements) >= 10)
                        {
                            position_objectif_coach -= 2;
                            score = position_objectif_coach;
                        }
                        else
                        {
                            score = -2;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("DeterminerLInFluenceDeLArrogance")}", Partie_Memoire.DateActuelle);
            }
            if (score > 3)
            {
                score = 3;
            }
            else if (score < -3)
            {
                score = -3;
            }
            return score;
        }
        #endregion

        #endregion

        #region Specialisation
        private static byte DefinirObjectifCoupe(int equipe, CompetitionCoupe compet) // determine l'objectif d'une equipe pour une phase de coupe
        {
            byte nOb = 0;
            return nOb;
        }

        /// <summary>
        /// Budget reward once the change window closes for a player's club team, when the coach's
        /// objective sits earlier in the ladder than the board's. The ladder is rebuilt with the
        /// no-objective entry so that a type 0 or 1 choice has an index. The multiplier is 1 +
        /// gap/10, scaled by weight (1.1, 1, 0.9, 0.85, 0.8 for weights 1 to 5) and held between
        /// 1.02 and 1.4. Non-club teams and non-positive gaps change nothing.
        /// </summary>
        private static void DefinirLeBudgetApresChangementDObjectif(Objectif objectif)
        {
            try
            {
                var an1 = Equipes_SVC.RechercherEquipeParId(objectif.Id_equipe);
                var objC = RechercherTousLesObjectifsPossiblePourUneCompetition(Competitions_SVC.RechercherCompetitionParId(objectif.IdCompetition), true);
                // positionC is the coach objective's index and difference is the board's index
                // minus it, the same measure DeterminerLInFluenceDeLArrogance uses.
                var positionC = objC.FindIndex(u => u.TypeObjectif == objectif.Objectif_coach && u.OrdrePhaseObjectif == objectif.OrdrePhaseObjectifCoach && u.IdCompetitionObjectif == objectif.IdCompetitionObjectifCoach);
                var difference = objC.FindIndex(u => u.TypeObjectif == objectif.Objectif_dirigeant && u.OrdrePhaseObjectif == objectif.OrdrePhaseObjectif && u.IdCompetitionObjectif == objectif.IdCompetitionObjectif) - positionC;
                if (difference > 0 && an1 is EquipeClub)
                {
                    // Example: gap 2 and weight 4 give 1.2 × 0.85 = 1.02; gap 3 and weight 1 give
                    // 1.43, capped to 1.4. Dividing by 10.0 keeps the gap from being cut by
                    // integer division.
                    double multiplicateur = 1 + (difference / 10.0);
                    switch (objectif.Poid_competition)
                    {
                        case 1:
                            multiplicateur *= 1.1;
                            break;
                        case 2:
                            multiplicateur *= 1;
                            break;
                        case 3:
                            multiplicateur *= 0.9;
                            break;
                        case 4:
                            multiplicateur *= 0.85;
                            break;
                        case 5:
                            multiplicateur *= 0.8;
                            break;
                        default:
                            break;
                    }
                    if (multiplicateur < 1.02)
                    {
                        multiplicateur = 1.02;
                    }
                    else if (multiplicateur > 1.4)
                    {
                        multiplicateur = 1.4;
                    }
                    var budget = Budgets_SVC.RechercherBudgetParEquipe(objectif.Id_equipe);
                    int facteur = 0;
                    int facteur2 = 0;
                    // For category 0 the rise is (multiplier − 1) × initial budget, computed
                    // before Budget_init changes and added to both initial and current budget, and
                    // half of it, rounded, goes to the wage bill: with 1.02 and an initial
                    // 1,000,000 that is 20,000 and 10,000.
                    if (((EquipeClub)an1).CategorieAgeCalendrier == 0)
                    {
                        facteur = Convert.ToInt32((multiplicateur - 1) * budget.Budget_init);
                        budget.Budget_init += facteur;
                        budget.Budget_actuel += facteur;
                        facteur2 = Convert.ToInt32(facteur / 2.0);
                        budget.Masse_salariale += facteur2;
                    }
                    else
                    {
                        // For other categories the budget rises in the same way, but the wage bill
                        // is left unchanged.
                        facteur = Convert.ToInt32((multiplicateur - 1) * budget.Budget_init);
                        budget.Budget_init += facteur;
                        budget.Budget_actuel += facteur;
                    }
                    // Saved through the budget service before messaging; the message goes out only
                    // for a positive rise and carries the rise and the wage-bill change, which
                    // stays 0 outside category 0.
                    Budgets_SVC.MiseAJourDYNEquipeETDYNBudget((EquipeClub)an1, budget);
                    if (facteur > 0)
                    {
                        string titre = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                        string sujet = Localisation.GetStringFromResources("SUJET_MESSAGE_111");
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre, sujet, 111, "0", facteur, facteur2, budget.Id_equipe, objectif.IdCompetition);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("DefinirLeBudgetApresChangementDObjectif")}", Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        /// <summary>
        /// Ladder for a competition: the stored entries when Objectif_DAO has any, otherwise a list
        /// generated from the rules, which nothing here saves, so it is rebuilt on each call while
        /// none are stored. Unless the phase is byte.MaxValue, qualification entries (type 5) for
        /// the current phase and earlier ones are removed from whichever list was obtained.
        /// </summary>
        public static List<ObjectifCompetition> RechercherTousLesObjectifsSTADUneCompetition(Competition competition, byte phase_actuelle)
        {
            var objectifs = Objectif_DAO.RechercherTousLesObjectifsSTADUneCompetition(competition.Id);
            if (objectifs.Count == 0)
            {
                // At season end (byte.MaxValue) every phase after the first gets its goal.
                objectifs = GenererDesObjectifsSTAPourLaCompetition(competition, phase_actuelle == byte.MaxValue ? (byte)0 : phase_actuelle);
            }
            if (phase_actuelle != byte.MaxValue)
            {
                objectifs.RemoveAll(u => u.OrdrePhaseObjectif <= phase_actuelle && u.TypeObjectif == 5);
            }
            return objectifs;
        }


        /// <summary>
        /// Generates the ladder in a fixed order: victory first, then one promotion entry, one
        /// qualification entry per phase from the last down to the one after phase_actuelle, then
        /// one non-relegation entry. Rank lookups sort by threshold, and equal thresholds keep this
        /// order, while the gap measures use list indexes directly. An exception returns the
        /// entries built so far.
        /// </summary>
        private static List<ObjectifCompetition> GenererDesObjectifsSTAPourLaCompetition(Competition competition, byte phase_actuelle)
        {
            var objectifs = new List<ObjectifCompetition>();
            try
            {
                // Season-wide victory entry: phase byte.MaxValue, type 7, threshold 3, no target
                // competition.
                objectifs.Add(new ObjectifCompetition(competition.Id, byte.MaxValue, 7, 3, 0));

                var promotions = competition.Regles.RechercherPromotions();
                if (promotions.Count > 0)
                {
                    // The promotion threshold is the deepest position any promotion rule yields
                    // plus 3, a season-wide rule being sized on the largest phase: rules at
                    // positions 1 and 2 give 5. The entry takes the phase and target competition
                    // of the first rule only.
                    short pos = 0;
                    for (int i = 0; i < promotions.Count; i++)
                    {
                        int nb_equipe = int.MaxValue;
                        if (promotions[i].OrdrePhase == byte.MaxValue)
                        {
                            nb_equipe = competition.Regles.ListePhases.Max(u => u.NombreEquipesTotal);
                        }
                        else
                        {
                            nb_equipe = competition.Regles.ListePhases[promotions[i].OrdrePhase].NombreEquipesTotal;
                        }
                        short temp = promotions[i].RechercherPosition(nb_equipe, 0);
                        if (temp > pos)
                        {
                            pos = temp;
                        }
                    }
                    pos += 3;
                    objectifs.Add(new ObjectifCompetition(competition.Id, promotions[0].OrdrePhase, 8, pos, promotions[0].IdCompetitionFuture));
                }

                int total_equipe_exclue = 0;
                // Qualification thresholds run from the last phase backwards: the last phase's
                // threshold is its own team count, each earlier one its count minus the count of
                // the phase after it. Example: phases of 16, 8 and 4 teams with phase_actuelle 0
                // give phase 2 threshold 4 and phase 1 threshold 4 (8 − 4); phase 0 gets none.
                for (int i = competition.Regles.ListePhases.Count - 1; i > phase_actuelle; i--)
                {
                    objectifs.Add(new ObjectifCompetition(competition.Id, (byte)i, 5, (short)(competition.Regles.ListePhases[i].NombreEquipesTotal - total_equipe_exclue), competition.Id));
                    total_equipe_exclue = competition.Regles.ListePhases[i].NombreEquipesTotal;
                }

                // The non-relegation threshold is the deepest position any relegation rule yields
                // plus 10, so a rule at 16 gives 26; the entry takes the first rule's phase and
                // target competition.
                var relegations = competition.Regles.RechercherRelegations();
                if (relegations.Count > 0)
                {
                    short pos = 0;
                    for (int i = 0; i < relegations.Count; i++)
                    {
                        int nb_equipe = int.MaxValue;
                        if (relegations[i].OrdrePhase == byte.MaxValue)
                        {
                            nb_equipe = competition.Regles.ListePhases.Max(u => u.NombreEquipesTotal);
                        }
                        else
                        {
                            nb_equipe = competition.Regles.ListePhases[relegations[i].OrdrePhase].NombreEquipesTotal;
                        }
                        short temp = relegations[i].RechercherPosition(nb_equipe, 0);
                        if (temp > pos)
                        {
                            pos = temp;
                        }
                    }
                    pos += 10;
                    objectifs.Add(new ObjectifCompetition(competition.Id, relegations[0].OrdrePhase, 2, pos, relegations[0].IdCompetitionFuture));
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, $"{nomClasse} > {MethodInfoHelper.GetCurrentMethod("GenererDesObjectifsSTAPourLaCompetition")}", Partie_Memoire.DateActuelle);
            }
            return objectifs;
        }

        /// <summary>
        /// The smallest threshold at or above the rank wins, ties keeping list order. Example:
        /// thresholds 3, 4, 5, 24 and rank 4 pick the 4 entry; rank 30 finds none and returns null.
        /// </summary>
        private static ObjectifCompetition RechercherObjectifSTAEnFonctionDeLaRenomee(int positionRenomee, List<ObjectifCompetition> objectifsSTA)
        {
            return objectifsSTA.Where(u => u.PositionBudgetOuRenomee >= positionRenomee).OrderBy(u => u.PositionBudgetOuRenomee).FirstOrDefault();
        }

        /// <summary>
        /// Same choice as the renown lookup, but a rank past every threshold gets a new type-0
        /// entry with a threshold equal to the rank and the competition of the first ladder entry;
        /// an empty ladder makes objectifsSTA[0] throw.
        /// </summary>
        private static ObjectifCompetition RechercherObjectifSTAEnFonctionDuBudget(int positionBudget, List<ObjectifCompetition> objectifsSTA)
        {
            var objectif = objectifsSTA.Where(u => u.PositionBudgetOuRenomee >= positionBudget).OrderBy(u => u.PositionBudgetOuRenomee).FirstOrDefault();
            if (objectif == null)
            {
                objectif = new ObjectifCompetition(objectifsSTA[0].IdCompetition, 0, 0, (short)positionBudget, 0);
            }
            return objectif;
        }
        #endregion   
    }
}
