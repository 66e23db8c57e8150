using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Nationales;
using LibSVC.Competitions.Nationales;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LibLOCA;
using PM = LibMEMOIRE.Partie.Partie_Memoire;

namespace LibSVC.Competitions.Phases.PhasesClassements
{
    /// <summary>
    /// Classe PhasePoulesInternationales
    /// </summary>
    public class PhasePoulesInternationales : PhasePoules
    {


        #region Accesseurs


        /// <summary>
        /// DescriptionQualificationDebut
        /// </summary>
        public override string DescriptionQualificationDebut
        {
            get
            {
                // When _type is 5 the description is the base text alone. Any other type first
                // adds the line saying the host team is qualified.
                if (_type == 5)
                {
                    return base.DescriptionQualificationDebut;
                }
                else
                {
                    return " - " + Localisation.GetStringFromResources("PHASE_EQUIPE_ORGANISATRICE_QUALIFIEE") + "<BR>" + base.DescriptionQualificationDebut;
                }
            }

        }

        /// <summary>
        /// DescriptionQualificationDebutDetaillee
        /// </summary>
        /// <param name="liens"></param>
        public override string DescriptionQualificationDebutDetaillee(ref List<LibMETIER.IHM.LinkSentence> liens)
        {
            // Same rule as DescriptionQualificationDebut. The link list is handed to the base
            // method unchanged in both branches.
            if (_type == 5)
            {
                return base.DescriptionQualificationDebutDetaillee(ref liens);
            }
            else
            {
                return " - " + Localisation.GetStringFromResources("PHASE_EQUIPE_ORGANISATRICE_QUALIFIEE") + "<BR>" + base.DescriptionQualificationDebutDetaillee(ref liens);
            }
        }

        #endregion Accesseurs

        #region Constructeurs

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="r"></param>
        public PhasePoulesInternationales(SQLiteDataReader r) : base(r) { }

        #endregion Constructeurs

        #region Méthodes

        /// <summary>
        /// CreerLeCalendrierDeLaCompetition
        /// </summary>
        /// <param name="competition"></param>
        private void CreerLeCalendrierDeLaCompetition(CompetitionInternationale competition)
        {
            // Exceptions are logged and swallowed, so the caller never sees a failure. Progress is
            // only updated if every earlier step succeeds.
            try
            {
                //Tout d'abord on récupère l'année de la phrase d'avant
                short annee = Phases_SVC.GetYearFromPreviousPhase(competition, this);

                //On vérifie si une équipe nationale a gagné la compétition
                List<int> classements = RechercherLesEquipesQualifieesPourLaCompetition(competition);

                // The search returns null for an inactive competition. Nothing is scheduled in
                // that case. Qualification is recorded in search order, before the shuffle; only
                // the groups use the shuffled order.
                if (classements != null)
                {
                    //On qualifie les équipes pour la compétition
                    CompetitionsNationales_SVC.QualifierLesEquipesPourUneCompetition(competition.Id, annee, classements);

                    //On mélange au hasard les équipes
                    Listes_SVC.Shuffle(classements);

                    //On en fait des groupes
                    List<List<int>> poules = CreerLesGroupesEnFonctionDesQualifies(classements);

                    //On génère le calendrier pour la compétition
                    DateTime dateDebutPhase = RechercherDateDebutPhase(competition, annee);
                    //On crée le calendrier de la phase
                    CreerLeCalendrierPhasePoules(competition, poules, dateDebutPhase, annee, true);


                    //On met à jour l'avancement
                    Competitions_SVC.UpdateAvancementChampionnat(competition.Id, Ordre);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerLeCalendrierDeLaCompetition"), PM.DateActuelle);
            }
        }


        /// <summary>
        /// RechercherLesEquipesQualifieesPourLaCompetition
        /// </summary>
        /// <parameter name="competition"></parameter>
        /// <parameter name="annee"></parameter>
        /// <returns></returns>
        public virtual List<int> RechercherLesEquipesQualifieesPourLaCompetition(Competition competition, short annee = (short)0)
        {
            // Returns null when the competition is inactive. After an exception it returns
            // whatever was collected up to that point.
            var listeDesIdsDesEquipesQualifiees = new List<int>();

            try
            {
                if (competition.IsActive == false)
                    return null;

                // A year of 0 means the latest year known for the competition.
                if (annee == 0)
                    annee = (short)LibSVC.Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);   



                //On récupère la compétition
                CompetitionInternationale competitionInternationale = (CompetitionInternationale)competition;

                //Nombre d'équipe total de la compétition
                int nombreEquipeTotal = _nombreEquipeParGroupe * _nombreGroupes;

                //On vérifie si une équipe nationale a gagnee la derniere competition
                int idEquipeNationaleAGagneLaDerniereCompetition = Equipes.EquipesNationales_SVC.RechercherEquipeNationaleIdParPays(LibDAO.Competitions.Nationales.CompetitionsNationales_DAO.RechercherLeLieuDeLaCompetition(_idCompetition, annee), competition.Sexe);


                // The host country's national team is found from the competition's venue for that
                // year. It gets an automatic place only when an id above 0 is found.
                List<int> idEquipeAQualifierParDefaut = new List<int>();
                if (idEquipeNationaleAGagneLaDerniereCompetition > 0)
                    idEquipeAQualifierParDefaut.Add(idEquipeNationaleAGagneLaDerniereCompetition);


                //On ajoute les équipes dans le classement par défaut et je récupère le classement depuis la phase de qualification précedente
                listeDesIdsDesEquipesQualifiees = RechercherLesEquipesQualifieesAuDebut(competition, idEquipeAQualifierParDefaut, annee);

                //S'il reste des places, on les complétes avec les N équipes restantes
                while (listeDesIdsDesEquipesQualifiees != null && listeDesIdsDesEquipesQualifiees.Count < nombreEquipeTotal)
                {
                    // The current list is passed so that teams already taken are not proposed
                    // again. The continent and sex narrow the candidates.
                    int id = CompetitionsNationales_SVC.TrouverUneEquipeSupplementaire(listeDesIdsDesEquipesQualifiees, competitionInternationale.IdContinent, competition.Sexe);
                    if (id > 0)
                    {
                        listeDesIdsDesEquipesQualifiees.Add(id);
                    }
                    else
                    {
                        idEquipeAQualifierParDefaut = null;
                        break;
                    }
                }
                

                //On Reset la recherche en mémoire
                CompetitionsNationales_SVC.ResetRechercheEquipeSupplementaire();

            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesEquipesQualifieesPourLaCompetition"), PM.DateActuelle);
            }

            // The list holds at most nombreEquipeTotal ids only if the default list from
            // RechercherLesEquipesQualifieesAuDebut was not already larger.
            return listeDesIdsDesEquipesQualifiees;
        }




        /// <summary>
        /// CreerCalendrierPhase
        /// </summary>
        public override void CreerCalendrierPhase(Competition competition)
        {
            try
            {
                CompetitionInternationale compet = (CompetitionInternationale)competition;

                // The year goes through short before being widened back to int.
                int anneeActuelle = (short)LibSVC.Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                // This is the distance in years from the first edition, tested against Frequence.
                // Example: start 2020, Frequence 4. In 2028, 8 % 4 = 0 and the tournament is
                // scheduled. In 2026, 6 % 4 = 2, so only the qualifier is scheduled. A Frequence
                // of 0 throws, and the error is only logged.
                int anneeCalcule = Math.Abs(anneeActuelle - competition.Regles.DateDebutChampionnat.Year);

                //Si la compétition se déroule cette année la
                if ((anneeCalcule % compet.Frequence) == 0)
                {
                    //On crée le calendrier de la compétition
                    CreerLeCalendrierDeLaCompetition(compet);
                }
                else
                {
                    //On vérifie si pour y participer il y a eu un tournoi de qualification
                    CompetitionInternationale tournoiDeQualication = CompetitionsNationales_SVC.RechercherLesQualificationsAssocieesACetteCompetition(competition.Id);
                    
                    // In an off year with no associated qualifying competition, nothing is
                    // created.
                    if (tournoiDeQualication != null)
                    {
                        //On va créer le calendrier du tournoi de qualification pour cette année la
                        Competitions_SVC.CreateScheduleCompetition(tournoiDeQualication.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerCalendrierPhase"), PM.DateActuelle);
            }
        }



        /// <summary>
        /// RechercherLesEquipesQualifieesALaFin
        /// </summary>
        /// <param name="competition"></param>
        /// <returns></returns>
        public override List<List<int>> RechercherLesEquipesQualifieesALaFin(Competition competition)
        {
            List<List<int>> listeDesRencontres = new List<List<int>>();

            try
            {
                short annee = LibSVC.Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);

                //On prépare une rencontre pour deux équipes qualifiées
                int nombreEquipesQualifiees = NombreEquipesQualifieesParGroupe * NombreGroupes;
                // Creates ceil(qualified / 2) empty pairings. Example: 4 groups with 2 qualified
                // each gives 8 teams and 4 pairings.
                for (int i = 0; i < nombreEquipesQualifiees / 2d; i++)
                {
                    listeDesRencontres.Add(new List<int>());
                }

                // Groups are paired first with last: with 4 groups, 1 meets 4 and 2 meets 3. With
                // an odd count such as 5, ceil(2.5) = 3, so group 3 is paired with itself.
                int nombreDeGroupesAApparier = Convert.ToInt32(Math.Ceiling(NombreGroupes / 2d));
                int indexRencontre = 0;
                for (int groupe = 1; groupe <= nombreDeGroupesAApparier; groupe++)
                {
                    //Le groupe opposé
                    int groupeOppose = NombreGroupes + 1 - groupe;

                    //Le premier d'un groupe affronte le dernier qualifié du groupe opposé
                    for (int rang = 1; rang <= NombreEquipesQualifieesParGroupe; rang++)
                    {
                        // The best rank meets the lowest qualifying rank of the opposite group.
                        // With 2 qualified per group, A1 meets D2 and A2 meets D1.
                        int rangOppose = NombreEquipesQualifieesParGroupe + 1 - rang;
                        if (groupe == groupeOppose && rang > rangOppose)
                            break;
                        // Replaces the placeholder list. indexRencontre fills the slots in group
                        // order, then rank order.
                        listeDesRencontres[indexRencontre] = new List<int>()
                        {
                            LibDAO.Classements.Classements_DAO.RechercherEquipeIdEnFonctionDuClassementPoule(competition.Id, (byte)groupe, (byte)rang, annee, Id),
                            LibDAO.Classements.Classements_DAO.RechercherEquipeIdEnFonctionDuClassementPoule(competition.Id, (byte)groupeOppose, (byte)rangOppose, annee, Id)
                        };
                        indexRencontre++;
                    }

                    //Les équipes éliminées terminent leur rassemblement
                    for (int rang = NombreEquipesQualifieesParGroupe + 1; rang <= NombreEquipesParGroupe; rang++)
                    {
                        // Ranks below the qualifying ones are looked up in both paired groups.
                        // Each of those teams ends its gathering immediately.
                        int idEquipeEliminee = LibDAO.Classements.Classements_DAO.RechercherEquipeIdEnFonctionDuClassementPoule(competition.Id, (byte)groupe, (byte)rang, annee, Id);
                        int idEquipeElimineeOpposee = LibDAO.Classements.Classements_DAO.RechercherEquipeIdEnFonctionDuClassementPoule(competition.Id, (byte)groupeOppose, (byte)rang, annee, Id);
                        Equipes.EquipesNationales_SVC.FinDuRassemblement(idEquipeEliminee);
                        Equipes.EquipesNationales_SVC.FinDuRassemblement(idEquipeElimineeOpposee);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesEquipesQualifieesALaFin"), PM.DateActuelle);
            }

            // After an exception, the slots not yet filled stay as empty lists.
            return listeDesRencontres;
        }

        /// <summary>
        /// RetournerLeClassementFinalDeLaPhase
        /// </summary>
        /// <param name="classement"></param>
        /// <returns></returns>
        public override List<int> RetournerLeClassementFinalDeLaPhase(List<int> classement)
        {
            try
            {
                var annee = Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(IdCompetition);
                // All standings of this phase are read from the database. The teams already in
                // classement are dropped, and the rest are appended in the order returned.
                List<LibMETIER.Classements.Classement> doubleListe = Classements.Classements_SVC.RechercherTousLesClassementsDeLaPhase(this, gerer_les_egalites: true);
                //On met les équipes qui ne sont pas encore dans la liste en suivant leur points
                doubleListe.RemoveAll(u => classement.Contains(u.IdEquipe));
                //On ajoute toutes les équipes dans l'ordre pour le reste
                for (int i = 0; i < doubleListe.Count; i++)
                {
                    classement.Add(doubleListe[i].IdEquipe);
                }


            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("RetournerLeClassementFinalDeLaPhase"), PM.DateActuelle);
            }

            // The list passed in is modified in place and also returned.
            return classement;
        }



        #endregion



        /// <summary>
        /// veux savoir si l'équipe joue le prochaine matchs
        /// </summary>
        /// <param name="equipe"></param>
        /// <param name="competition"></param>
        /// <returns></returns>
        public override bool EstCeQueLEquipeEstEnLicePourCettePhase(LibMETIER.Equipes.Equipe equipe, Competition competition)
        {
            return base.EstCeQueLEquipeEstEnLicePourCettePhase(equipe, competition);
        }

    }
}
