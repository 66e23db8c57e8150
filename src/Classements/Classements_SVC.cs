using LibBDD;
using LibCONSTANTES.Calendriers;
using LibCONSTANTES.Competitions.Regles;
using LibDAO.Classements;
using LibDAO.Competitions.Clubs;
using LibDAO.Equipes.Clubs;
using LibMEMOIRE.Championnats;
using LibMEMOIRE.Partie;
using LibMETIER.Achievements;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Competitions.Phases;
using LibMETIER.Competitions.Regles;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Persons;
using LibMETIER.Statistiques;
using LibSVC.Achievements;
using LibSVC.Calendriers;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Competitions.Nationales;
using LibSVC.Competitions.Phases;
using LibSVC.Equipes;
using LibSVC.Equipes.Clubs;
using LibSVC.Joueurs;
using LibSVC.Objectifs;
using LibSVC.Persons;
using LibSVC.Recompenses;
using LibTRANSVERSE.Helper;
using Helper = LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using static LibMEMOIRE.IHM.IHM_Memoire;

namespace LibSVC.Classements
{


    /// <summary>
    /// Classe des services de l'objet Classements
    /// </summary>
    public class Classements_SVC
    {
        #region champs

        private const string nomClasse = "Classements_SVC";
        #endregion


        #region Méthodes dont l'attribution du mode de calcul du classement se fait dans la règle de compétition 

        #region Méthodes de recherches communes à tous les modes de classement (classique,poules, conférences)



        #endregion

        #region Méthodes spécifiques au classement classique



        /// <summary>
        /// Rechercher le classement classique d'une équipe dans la BDD
        /// </summary>
        /// <param name="id_competition">identifiant de la compétition</param>
        /// <param name="id_equipe">identifiant de l'équipe</param>
        /// <param name="annee">année</param>
        /// <returns>le classement classique de l'équipe</returns>
        public static ClassementClassique RechercherClassementClassique(int id_competition, int id_equipe, int id_phase, short annee)
        {
            return Classements_DAO.RechercherClassementClassique(id_competition, id_equipe, id_phase, annee);
          
        }

        /// <summary>
        /// Rechercher le classement classique d'une position du classement dans la BDD
        /// </summary>
        /// <param name="id_competition">identifiant de la compétition</param>
        /// <param name="position">position de l'équipe</param>
        /// <param name="annee">année</param>
        /// <returns>le classement classique de la position donnée</returns>
        public static ClassementClassique RechercherClassementClassiqueDepuisPosition(int id_competition, short position, int id_phase, short annee)
        {
            return Classements_DAO.RechercherClassementClassiqueDepuisPosition(id_competition, position, id_phase, annee);

        }






        /// <summary>
        /// mettre à jour le classement victoires d'une équipe dans la BDD
        /// </summary>
        /// <param name="id_equipe">identifiant de l'équipe</param>
        /// <param name="competition">compétition</param>
        /// <param name="annee">année</param>
        public static void UpdateClassementVictoireClassique(int id_equipe, LibMETIER.Competitions.Competition competition, short annee, int id_phase)
        {
            Classements_DAO.UpdateClassementVictoireClassique(id_equipe, competition, annee, id_phase);
         }


        /// <summary>
        /// mettre à jour le classement défaites d'une équipe dans la BDD
        /// </summary>
        /// <param name="id_equipe">identifiant de l'équipe</param>
        /// <param name="competition">compétition</param>
        /// <param name="annee">année</param>
        public static void UpdateClassementDefaiteClassique(int id_equipe, LibMETIER.Competitions.Competition competition, short annee, int id_phase)
        {
            Classements_DAO.UpdateClassementDefaiteClassique(id_equipe, competition, annee, id_phase);
  
        }

        /// <summary>
        /// rechercher l'id de l'équipe à partir du classement en classique
        /// </summary>
        /// <param name="id_competition">id de la competition</param>
        /// <param name="annee">annee actuelle de la ligue en cours</param>
        /// <param name="positionClassement">position dans le classement de l'équipe recherchée</param>
        /// <returns></returns>
        public static int RechercherEquipeAPartirDeLaPositionClassique(int id_competition, int positionClassement, short annee, int id_phase)
        {
            return Classements_DAO.RechercherEquipeParPositionClassique(id_competition, (byte)positionClassement, annee, id_phase);

        }

        /// <summary>
        /// Insérer le classement initial d'une compétition en mode classique
        /// </summary>
        /// <param name="competition">la compétition</param>
        /// <param name="listeEquipesQuiParticipentALaCompetition">liste des équipes qui participent à la compétition</param>
        /// <param name="competition">competition en cours</param>
        /// <param name="year">annnée</param>
        public static void InsererClassementsCompetitionClassique(LibMETIER.Competitions.Competition competition, PhaseCompetition phase, List<Equipe> _equipes, short year)
        {
            try
            {
                int decalage_budget_renomee = LibSVC.Competitions.Phases.Phases_SVC.RechercherDecalageBudget(competition, (byte)(phase.Ordre + 1));

                //on recherche tous les objectifs du stade de la compétition
                List<ObjectifCompetition> objectifsSTACompetition = LibSVC.Objectifs.Objectifs_SVC.RechercherTousLesObjectifsSTADUneCompetition(competition, phase.Ordre);


                //chaque équipe ajoutée est à 0 victoire et 0 défaite
                for (int i = 0; i < _equipes.Count; i++)
                {

                    AjouterClassementEquipeClassique(competition, _equipes[i].IdEquipe, year, (byte)(i + 1), 0, 0, 0, phase, objectifsSTACompetition, _equipes, decalage_budget_renomee);
                }
            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + "> competition :" + competition.Id.ToString() + " > teams:" + _equipes.Count.ToString() + " > " + MethodInfoHelper.GetCurrentMethod("InsererClassementsCompetitionClassique"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

        }

        /// <summary>
        /// ajouter le classement initial pour une équipe de la compétition classique
        /// </summary>
        /// <param name="competition">la compétition</param>
        /// <param name="id_equipe">l'identifiant de l'équipe</param>
        /// <param name="annee">année</param>
        /// <param name="position">position de l'équipe</param>
        /// <param name="victoires">nombre de victoires</param>
        /// <param name="defaites">nombre de défaites</param>
        /// <param name="phase_elimination">le type de classement</param>
        /// <param name="objectifsSTACompetition">liste des objectifs du stade de la compétition</param>
        /// <param name="listeEquipesQuiParticipentALaCompetition">liste des équipes qui participent à la compétition</param>
        public static void AjouterClassementEquipeClassique(LibMETIER.Competitions.Competition competition, int id_equipe, short annee, byte position, byte victoires, byte defaites, byte points, PhaseCompetition phase, List<ObjectifCompetition> objectifsSTACompetition, List<Equipe> listeEquipesQuiParticipentALaCompetition, int decalage_budget_renomee)
        {
            try
            {

                ClassementClassique c = new ClassementClassique()
                  {
                      IdCompetition = competition.Id,
                      IdEquipe= id_equipe,
                      Annee= annee,
                      Position= (short)position,
                      Victoires= victoires,
                      Defaites= defaites,
                      Points= points,
                      IdPhase= phase.Id
                  };
                  


                Classements_DAO.PersisterClassement(c);

                LibSVC.Objectifs.Objectifs_SVC.AjouterObjectifAUneEquipe(competition, id_equipe, phase, objectifsSTACompetition,
                  listeEquipesQuiParticipentALaCompetition, decalage_budget_renomee);

               
                
            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterClassementEquipeClassique"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }



        /// <summary>
        /// recherche tous les classements d'une compétition classique dans la BDD
        /// </summary>
        /// <param name="id_competition">Id de la compétition</param>
        /// <param name="annee">Année</param>
        /// <returns>le classement classique de la compétition</returns>
        public static List<ClassementClassique> RechercherLesClassementsClassiques(int id_competition, short annee, int id_phase)
        {
            return Classements_DAO.RechercherLesClassementsClassiques(id_competition, annee, id_phase);

        }

        #endregion

        #region Méthodes spécifiques aux classement classique


        public static void FaireLeClassementClassique(PhaseClassement phaseObjet)
        {

            try
            {

                short year = GetLatestYearFromCompetitionOrYearStart(phaseObjet.IdCompetition);

                // on recherche le classement actuel
                List<ClassementClassique> classement = RechercherLesClassementsClassiques(phaseObjet.IdCompetition, year,phaseObjet.Id);

                // Teams are sorted by points, and at equal points the team with more games played
                // comes first. This sort must run before the tie scan below, which only finds ties
                // between neighbouring rows.
                classement = classement.OrderByDescending(u => u.Points).ThenByDescending(o => o.Victoires + o.Defaites).ToList();

                // This holds the points of the current run of equal rows. It is compared with ==
                // and is safe here because it only ever receives values copied from Points.
                double points = 0;

                // -1 means no tie run is open. Otherwise it is the index of the first row of the
                // run, and the run ends at the row just before the points change.
                int debut_egalite = -1;
                for (int i = 0; i < classement.Count; i++)
                {
                  

                    if (i == 0)
                    {
                        points = classement[i].Points;

                    }
                    else
                    {

                        if (points == classement[i].Points)
                        {
                            if (debut_egalite == -1)
                            {
                                // The run starts one row earlier, because the row before this one
                                // has the same points. For example, with points 10, 8, 8, 8, 5 the
                                // run opens at i = 2 with debut_egalite = 1.
                                debut_egalite = i - 1;

                            }
                            // If a tie run reaches the end of the list, no later row can close it,
                            // so it is resolved here. In the 10, 8, 8, 8 example it covers rows 1
                            // to 3.
                            if (debut_egalite != -1 && i == (classement.Count - 1))
                            {
                                TrierLEgalite(ref classement, phaseObjet.Id, debut_egalite, i);
                            }

                        }
                        else
                        {

                            // The points changed, so the open run ends at i - 1. TrierLEgalite
                            // reorders only that slice in place, so rows before debut_egalite and
                            // from i onward keep their positions.
                            if (debut_egalite != -1)
                            {
                                TrierLEgalite(ref classement, phaseObjet.Id, debut_egalite, (i - 1));
                            }
                            else if (debut_egalite != -1 && i == (classement.Count - 1))
                            {
                                TrierLEgalite(ref classement, phaseObjet.Id, debut_egalite, i);
                            }



                            // Reset the run and start comparing from this row's points. The row at
                            // i may open the next run.
                            debut_egalite = -1;

                            points = classement[i].Points;
                        }
                    }
                }


                // debut_journee is the first day with no history entry yet. For example, if the
                // latest stored day is 4, it is 5. With no history it stays 0, so every team
                // counts as started.
                int debut_journee = 0;
                if (classement.Count > 0 && classement[0].EtatsHistorique.Count > 0)
                {
                    // LastOrDefault after OrderBy gives the highest Journee. The guard above
                    // ensures the list is not empty, so the result is never null.
                    debut_journee = classement[0].EtatsHistorique.OrderBy(u => u.Journee).LastOrDefault().Journee + 1;
                }


                int equipesCommencees = 0;
                for (int i = 0; i < classement.Count; i++)
                {
                    // A team counts as having started the new day once its games played (wins plus
                    // losses) reach debut_journee. For example, with debut_journee 5, a team at
                    // 3-2 counts and a team at 3-1 does not.
                    if ((classement[i].Victoires + classement[i].Defaites) >= debut_journee)
                    {
                        equipesCommencees++;
                    }
                }

                // History is added only when every team has reached the new day. This keeps one
                // snapshot per day even if the ranking runs several times while a day is partly
                // played.
                Boolean estTousLesEquipesCommencees = (equipesCommencees == classement.Count);


                for (int i = 0; i < classement.Count; i++)
                {
                    if (estTousLesEquipesCommencees)
                    {
                        // The snapshot key is the games played by this team, and it stores rank i
                        // + 1 and the points cut to short.
                        classement[i].AjouterEtatHistorique((short)(classement[i].Defaites + classement[i].Victoires), (byte)(i + 1), (short)(classement[i].Points));
                    }
                    // on met à jour le classement dans la BDD
                    Classements_DAO.UpdatePositionClassique(phaseObjet.IdCompetition, classement[i].IdEquipe, (byte)(i + 1), year, phaseObjet.Id,classement[i].EtatsHistoriqueString);
                }

                //on enregistre que le classement a été fait pour cette compétition pour cette journée
                LibMEMOIRE.Championnats.Competitions_Memoire.LeClassementAEteFait(phaseObjet.IdCompetition);
            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FaireLeClassementClassique"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

        }


        /// <summary>
        /// trier le classement en cas d'égalité de points
        /// </summary>
        /// <param name="_classements">classements des équipes</param>
        /// <param name="debut_egalite">le premier rang ou il y a eu une égalité</param>
        /// <param name="fin_egalite">le dernier rang ou il y a eu une égalité</param>
        private static void TrierLEgalite(ref List<ClassementClassique> _classements, int id_phase, int debut_egalite, int fin_egalite)
        {
            try
            {
                // The competition is read from row 0. This assumes every row in the list belongs
                // to the same competition.
                int id_competition = _classements[0].IdCompetition;


                List<ClassementClassique> _ClassementAEgalite = new List<ClassementClassique>();

                List<int> _EquipesAEgalite = new List<int>();

                // Both the rows and their team ids are copied before the slice is removed. The
                // rows are needed to put the objects back in the new order.
                for (int egalite = debut_egalite; egalite <= fin_egalite; egalite++)
                {

                    _ClassementAEgalite.Add(_classements[egalite]);
                    _EquipesAEgalite.Add(_classements[egalite].IdEquipe);
                }

                // The tie-break works on team ids only. It reorders _EquipesAEgalite in place, and
                // that order is then applied to the copied rows.
                TrierLEgaliteParConfrontations(id_competition, id_phase, debut_egalite, fin_egalite, ref _EquipesAEgalite);


               

            
                // The tied slice is cut out, then refilled at the same start index. The list
                // length is unchanged as long as each id is found again.
                _classements.RemoveRange(debut_egalite, (1 + fin_egalite - debut_egalite));

                for (int t = 0; t < _EquipesAEgalite.Count; t++)
                {
                    // Inserting at debut_egalite and then incrementing it places the teams in the
                    // order of _EquipesAEgalite. For example, ids [7, 3] at start 4 give row 4 =
                    // team 7 and row 5 = team 3.
                    _classements.Insert(debut_egalite, _ClassementAEgalite.Where(u => u.IdEquipe == _EquipesAEgalite[t]).FirstOrDefault());
                    debut_egalite++;
                }
            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("TrierLEgalite"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }


        #endregion

        #region Méthodes spécifiques au classement poules


        /// <summary>
        /// faire le classement en poules d'une phase de classement
        /// </summary>
        /// <param name="phaseObjet">la phase de classement</param>
        public static void DoClassementPoules(PhaseClassement phaseObjet)
        {
            try
            {
                // Only group-type phases are handled. A null phase or another ranking type does
                // nothing.
                if (phaseObjet != null && phaseObjet.TypeClassement == CLASSEMENT.POULES)
                {
                    DoClassementPoules(phaseObjet.IdCompetition, phaseObjet.Id, phaseObjet.NombreGroupes, phaseObjet.NumeroDepartGroupes);
                }
            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("DoClassementPoules"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }


        #region Méthodes de recherches uniquement pour le mode de classement poules


        /// <summary>
        /// rechercher le nombre de groupes dans la compétition de poules
        /// </summary>
        /// <param name="id_competition">id de la compétition</param>
        /// <returns>le nombre de groupes (compétition de poules)</returns>
        public static byte RechercherLeNombreDeGroupesDeLaCompetition(int id_competition, int id_phase, short annee)
        {
            return Classements_DAO.RechercherLeNombreDeGroupeDelaCompetition(id_competition, id_phase, annee);

        }

        /// <summary>
        /// recherche le classement d'une équipe dans une compétition de poules dans la BDD
        /// </summary>
        /// <param name="id_competition">Id de la compétition</param>
        /// <param name="annee">Année</param>
        /// <returns>le classement en poules de l'équipe</returns>
        public static ClassementPoule RechercherClassementPoule(int id_competition, int id_equipe, int id_phase, short annee)
        {
            return Classements_DAO.RechercherClassementPoule(id_competition, id_equipe, id_phase, annee);

        }


        #endregion


        /// <summary>
        /// faire le classement en poules d'une compétition
        /// </summary>
        /// <param name="id_competition">id de la compétition</param>
        /// <param name="id_phase"></param>
        public static void DoClassementPoules(int id_competition, int id_phase, byte nbpoule, byte nombre_premiere_poule)
        {
            try
            {

                short year = GetLatestYearFromCompetitionOrYearStart(id_competition);

                // Groups are numbered from nombre_premiere_poule. The bound is inclusive, so the
                // loop reads groups first through first + nbpoule.
                for (int poule = nombre_premiere_poule; poule <= nombre_premiere_poule + nbpoule; poule++)
                {
                    // Each group is read and ranked on its own, so positions restart at 1 in every
                    // group.
                    List<ClassementPoule> classement = RechercherLesClassementsPoules(id_competition, year, (byte)poule, id_phase);

                    // The order rule is the same as for the plain table: points, then games
                    // played, then the tie-break below.
                    classement = classement.OrderByDescending(u => u.Points).ThenByDescending(o => o.Victoires + o.Defaites).ToList();

                    double points = 0;

                    int debut_egalite = -1;
                    for (int i = 0; i < classement.Count; i++)
                    {


                        if (i == 0)
                        {
                            points = classement[i].Points;

                        }
                        else
                        {

                            if (points == classement[i].Points)
                            {
                                if (debut_egalite == -1)
                                {
                                    debut_egalite = i - 1;

                                }
                                // A tie run that reaches the last row of the group is closed here,
                                // because no later row will change the points.
                                if (debut_egalite != -1 && i == (classement.Count - 1))
                                {
                                    TrierLEgalite(ref classement, id_phase, debut_egalite, i);
                                }

                            }
                            else
                            {

                                // The points changed, so the tie run ending at i - 1 is reordered
                                // in place before the scan goes on.
                                if (debut_egalite != -1)
                                {
                                    TrierLEgalite(ref classement, id_phase, debut_egalite, (i - 1));
                                }
                                else if (debut_egalite != -1 && i == (classement.Count - 1))
                                {
                                    TrierLEgalite(ref classement, id_phase, debut_egalite, i);
                                }



                                debut_egalite = -1;

                                points = classement[i].Points;
                            }
                        }
                    }

                    int debut_journee = 0;
                    if (classement.Count > 0 && classement[0].EtatsHistorique.Count > 0)
                    {
                        // This is the highest day already stored in the group's history, plus 1.
                        // It is read from the team in row 0 only.
                        debut_journee = classement[0].EtatsHistorique.OrderBy(u => u.Journee).LastOrDefault().Journee + 1;
                    }

                    int equipesCommencees= 0;
                    for (int i = 0; i < classement.Count; i++)
                    {
                        if ((classement[i].Victoires + classement[i].Defaites) >= debut_journee)
                        {
                            equipesCommencees++;
                        }
                    }

                    // History is added for the group only once every team in the group has reached
                    // the new day.
                    Boolean estTousLesEquipesCommencees = (equipesCommencees == classement.Count);

                    for (int i = 0; i < classement.Count; i++)
                    {
                        if (estTousLesEquipesCommencees)
                        {
                            classement[i].AjouterEtatHistorique((short)(classement[i].Defaites + classement[i].Victoires), (byte)(i + 1), (short)(classement[i].Points));
                        }
                       

                        // on met à jour le classement dans la BDD
                        Classements_DAO.UpdatePositionPoules(id_competition, classement[i].IdEquipe, id_phase, (byte)(i + 1), year,classement[i].EtatsHistoriqueString);
                    }
                }

                //on enregistre que le classement a été fait pour cette compétition pour cette journée
                LibMEMOIRE.Championnats.Competitions_Memoire.LeClassementAEteFait(id_competition);

            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("DoClassementPoules"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// trier le classement en cas d'égalité de points
        /// </summary>
        /// <param name="_classements">classements des équipes</param>
        /// <param name="debut_egalite">le premier rang ou il y a eu une égalité</param>
        /// <param name="fin_egalite">le dernier rang ou il y a eu une égalité</param>
        private static void TrierLEgalite(ref List<ClassementPoule> _classements, int id_phase, int debut_egalite, int fin_egalite)
        {
            try
            {
                // Competition, year and group are read from row 0. The slice must come from a
                // single group list.
                int id_competition = _classements[0].IdCompetition;
                short annee= _classements[0].Annee;
                byte groupe = _classements[0].Groupe;


                //on récupère toutes les équipes à l'égalité,leur id dans un tableau,
                List<int> _EquipesAEgalite = new List<int>();
                List<ClassementPoule> _ClassementAEgalite = new List<ClassementPoule>();

                for (int egalite = debut_egalite; egalite <= fin_egalite; egalite++)
                {
                    _EquipesAEgalite.Add(_classements[egalite].IdEquipe);
                    _ClassementAEgalite.Add(_classements[egalite]);

                }

                // The head-to-head tie-break only needs the competition and phase. Year and group
                // are not passed on.
                TrierLEgaliteParConfrontations(id_competition, id_phase, debut_egalite, fin_egalite, ref _EquipesAEgalite);


              

              

               
                    //ON SUPPRIME LES CLASSEMENTS À L'EGALITÉ
                    _classements.RemoveRange(debut_egalite, (1 + fin_egalite - debut_egalite));

                    for (int t = 0; t < _EquipesAEgalite.Count; t++)
                    {
                        // The rows are rebuilt in the order of the team ids. A team id with no
                        // matching row would insert null.
                        _classements.Insert(debut_egalite, _ClassementAEgalite.Where(u => u.IdEquipe == _EquipesAEgalite[t]).FirstOrDefault());
                        debut_egalite++;
                    }
                
            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("TrierLEgalite"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        #region Méthodes de mise à jour uniquement pour le mode de classement poules



        /// <summary>
        /// mettre à jour le classement victoire d'une équipe
        /// </summary>
        /// <param name="id_equipe">identifiant de l'équipe</param>
        /// <param name="competition">compétition</param>
        /// <param name="id_phase"></param>
        /// <param name="annee">année</param>
        public static void UpdateClassementVictoirePoules(int id_equipe, LibMETIER.Competitions.Competition competition, int id_phase, short annee)
        {
            Classements_DAO.UpdateClassementVictoirePoules(id_equipe, competition, id_phase, annee);
        


        }


        /// <summary>
        /// mettre à jour le classement défaite d'une équipe
        /// </summary>
        /// <param name="id_equipe">identifiant de l'équipe</param>
        /// <param name="competition">compétition</param>
        /// <param name="id_phase"></param>
        /// <param name="annee">année</param>
        public static void UpdateClassementDefaitePoules(int id_equipe, LibMETIER.Competitions.Competition competition, int id_phase, short annee)
        {
            Classements_DAO.UpdateClassementDefaitePoules(id_equipe, competition, id_phase, annee);
          
        }

        #endregion


        #region Méthodes de mise à jour uniquement pour le mode de classement poules



        /// <summary>
        /// ajouter le classement initial pour une équipe de la compétition classique/poules
        /// </summary>
        /// <param name="id_competition"></param>
        /// <param name="competition">la compétition</param>
        /// <param name="annee">année</param>
        /// <param name="groupe">groupe</param>
        /// <param name="position_classement_groupe">position dans le classement</param>
        /// <param name="victoires">nombre de victoires</param>
        /// <param name="defaites">nombre de défaites</param>
        /// <param name="id_equipe">l'identifiant de l'équipe</param>
        /// <param name="id_phase"></param>
        /// <param name="phase_elimination">reference à la phase d'élimination</param>
        /// <param name="objectifsSTACompetition">liste des objectifs du stade de la compétition</param>
        /// <param name="listeEquipesQuiParticipentALaCompetition">liste des équipes qui participent à la compétition</param>
        public static void AjouterClassementEquipePoules(LibMETIER.Competitions.Competition competition, int id_equipe, short annee, byte groupe, PhaseCompetition phase,
          byte position, byte victoires, byte defaites, byte points, List<ObjectifCompetition> objectifsSTACompetition, List<Equipe> listeEquipesQuiParticipentALaCompetition, int decalage_budget_renomee)
        {
            try
            {

               

                // A new group row starts with the wins, losses and points given by the caller. The
                // group number sets which group list it appears in.
                ClassementPoule c = new ClassementPoule()
                    
                       {
                           IdCompetition = competition.Id,
                           IdEquipe = id_equipe, Annee = annee,
                           Groupe = groupe, IdPhase = phase.Id,
                       Position = (short)position,
                       Victoires = victoires,
                       Defaites = defaites,
                       Points = points

                   };
                  
                Classements_DAO.PersisterClassement(c);

                // Objectives are attached right after the row is saved, using the stage objectives
                // and the budget offset computed once by the caller.
                LibSVC.Objectifs.Objectifs_SVC.AjouterObjectifAUneEquipe(competition, id_equipe, phase, objectifsSTACompetition,
                  listeEquipesQuiParticipentALaCompetition, decalage_budget_renomee);



              

            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterClassementEquipePoules"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// recherche tous les classements d'une compétition sur poules dans la BDD
        /// </summary>
        /// <param name="id_competition">Id de la compétition</param>
        /// <param name="annee">Année</param>
        /// <returns>le classement du groupe de la compétition</returns>
        public static List<ClassementPoule> RechercherLesClassementsPoules(int id_competition, short annee, byte groupe, int id_phase)
        {
            return Classements_DAO.RechercherLesClassementsPoules(id_competition, annee, groupe, id_phase);

        }



        /// <summary>
        /// Récupérer le groupe d'une équipe dans une compétition de poules en retour d'une recherche dans la BDD
        /// </summary>
        /// <param name="id_competition">id de la compétition</param>
        /// <param name="annee">année actuelle de la ligue</param>
        /// <param name="id_equipe">id de l'équipe</param>
        /// <returns>le groupe de l'équipe</returns>
        public static byte RechercherLeGroupeDUneEquipeClassementPoule(int id_competition, short annee, int id_equipe, int id_phase)
        {
            return Classements_DAO.RechercherLeGroupeDUneEquipeClassementPoule(id_competition, annee, id_equipe, id_phase);
 
        }


        /// <summary>
        /// Recherche de tous les classements de la phase en cours (COMPETITION POULES)
        /// </summary>
        /// <param name="phaseObjet">La phase objet en cours</param>
        /// <param name="annee">L'année en cours</param>
        /// <returns>le classement j-1 de la phase en cours (COMPETITION POULES)</returns>
        private static List<ClassementPoule> RechercherTousLesClassementsDeLaPhasePoules(PhaseCompetition phase_precedente, short annee)
        {

            return Classements_DAO.RechercherTousLesClassementsDeLaPhasePoules(phase_precedente, annee);


        }

        #endregion



        #endregion


        #region Méthodes spécifiques au classement conférence


        #region Méthodes de recherches uniquement pour le mode de classement conférence



        /// <summary>
        /// recherche le classement d'une équipe dans un championnat de conférences dans la BDD
        /// </summary>
        /// <param name="id_competition">Id de la compétition</param>
        /// <param name="annee">Année</param>
        /// <returns>le classement en conférence de l'équipe</returns>
        public static ClassementConference RechercherClassementConference(int id_competition, int id_equipe, int id_phase, 
            short annee)
        {
            return Classements_DAO.RechercherClassementConference(id_competition, id_equipe, id_phase, annee);
 

        }


        #endregion
        #region Méthodes spécifiques aux classements de conférences

        /// <summary>
        /// Done le classement des divisions d'un championnat ainsi que le powerranking pour avoir le classement des conférences d'un championnat "normal"
        /// </summary>
        /// <param name="competition">Competition</param>
        public static void FaireLeClassementDesDivisions(int id_competition,int id_phase)
        {
            try
            {

                short year = GetLatestYearFromCompetitionOrYearStart(id_competition);

                // Divisions are ranked one at a time. Positions inside a division are independent
                // of the conference ranking done afterwards.
                List<DivisionChampionnat> divisionsChampionnat = ConferenceChampionnat_DAO.RechercherLesDivisionsDuChampionnat(id_competition);

                for (int i = 0; i < divisionsChampionnat.Count; i++)
                {
                    int div = divisionsChampionnat[i].Id;

                    //on recherche le classement actuel
                    List<ClassementConference> classement = RechercherLesClassementsConferencesOrderByPositionDivAsc(id_competition, year, (byte)div,id_phase);

                    // Divisions are ranked by win percentage, not by points. At equal percentage,
                    // the team with more games played comes first.
                    classement = classement.OrderByDescending(u => u.Pourcentage).ThenByDescending(o => o.Victoires + o.Defaites).ToList();

                    // This holds the percentage of the current tie run. Equality here means the
                    // exact same double value.
                    double pourcentage = 0;

                    int debut_egalite = -1;
                    for (int j = 0; j < classement.Count; j++)
                    {


                        if (j == 0)
                        {
                            pourcentage = classement[j].Pourcentage;

                        }
                        else
                        {

                            // Only teams with exactly the same percentage are treated as tied. For
                            // example, 0.6 and 0.6000001 are not tied.
                            if (pourcentage == classement[j].Pourcentage)
                            {
                                if (debut_egalite == -1)
                                {
                                    debut_egalite = j - 1;

                                }
                                if (debut_egalite != -1 && j == (classement.Count - 1))
                                {
                                    // A tie run that reaches the last team of the division is
                                    // closed here.
                                    TrierLEgalite(ref classement, id_phase, debut_egalite, j);
                                }

                            }
                            else
                            {

                                if (debut_egalite != -1)
                                {
                                    // The run ending at j - 1 is reordered by the head-to-head
                                    // tie-break before the scan moves on.
                                    TrierLEgalite(ref classement, id_phase, debut_egalite, (j - 1));
                                }
                                else if (debut_egalite != -1 && j == (classement.Count - 1))
                                {
                                    TrierLEgalite(ref classement, id_phase, debut_egalite, j);
                                }



                                debut_egalite = -1;

                                pourcentage = classement[j].Pourcentage;
                            }
                        }
                    }


                    //on met à jour le classement dans la BDD
                    

                    for (int j = 0; j < classement.Count; j++)
                    {
                        // Only changed division positions are written, to save database updates.
                        // No history is kept at division level.
                        if (j + 1 != classement[j].PositionDivision)
                        {
                            Classements_DAO.UpdatePositionDivisionConferences(id_competition, classement[j].IdEquipe, id_phase, (byte)(j + 1), year);
                        }
                    }



                }


            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FaireLeClassementDesDivisions"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }


        }


        /// <summary>
        /// trier le classement en cas d'égalité de points
        /// </summary>
        /// <param name="_classements">classements des équipes</param>
        /// <param name="debut_egalite">le premier rang ou il y a eu une égalité</param>
        /// <param name="fin_egalite">le dernier rang ou il y a eu une égalité</param>
        private static void TrierLEgalite(ref List<ClassementConference> _classements, int id_phase, int debut_egalite, int fin_egalite)
        {
            try
            {
                // The competition and year are read from row 0, so all rows must share them.
                int id_competition = _classements[0].IdCompetition;
                short annee = _classements[0].Annee;
                short division = _classements[0].Division;
                short conference = _classements[0].Conference;

                List<ClassementConference> _ClassementAEgalite = new List<ClassementConference>();
                //on récupère toutes les équipes à l'égalité,leur id dans un tableau,
                List<int> _EquipesAEgalite = new List<int>();

                for (int egalite = debut_egalite; egalite <= fin_egalite; egalite++)
                {

                    _ClassementAEgalite.Add(_classements[egalite]);
                    _EquipesAEgalite.Add(_classements[egalite].IdEquipe);
                }

                // The same head-to-head tie-break is used for divisions and conferences, limited
                // to the given competition and phase.
                TrierLEgaliteParConfrontations(id_competition, id_phase, debut_egalite, fin_egalite, ref _EquipesAEgalite);



               

                    //ON SUPPRIME LES CLASSEMENTS À L'EGALITÉ
                    _classements.RemoveRange(debut_egalite, (1 + fin_egalite - debut_egalite));

                    for (int i = 0; i < _EquipesAEgalite.Count; i++)
                    {
                        // The row is taken from the copy made before removal, matched by team id.
                        ClassementConference c = _ClassementAEgalite.Where(u => u.IdEquipe == _EquipesAEgalite[i]).FirstOrDefault(); ;
                        _classements.Insert(debut_egalite, c);
                        debut_egalite++;
                    }

               


            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("TrierLEgalite"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }



        /// <summary>
        /// Recherche de tous les classements de la phase en cours (CHAMPIONNAT CONFÉRENCES)
        /// </summary>
        /// <param name="phaseObjet">La phase objet en cours</param>
        /// <param name="annee">L'année en cours</param>
        /// <returns>le classement j-1 de la phase en cours (CHAMPIONNAT CONFÉRENCES)</returns>
        private static List<ClassementConference> RechercherTousLesClassementsDeLaPhaseConference(PhaseCompetition phase_precedente, short annee)
        {

            return Classements_DAO.RechercherTousLesClassementsDeLaPhaseConferences(phase_precedente, annee);


        }


        /// <summary>
        /// Done le classement des conférences d'un championnat
        /// </summary>
        /// <param name="competition">Competition</param>
        public static void FaireLeClassementDesConferences(int id_competition, int id_phase)
        {
            try
            {

                // The year comes from the competition or from its start year. Every conference is
                // read for that same year.
                short year = GetLatestYearFromCompetitionOrYearStart(id_competition);


                //on recherche toutes les conférences du championnat de conférence
                List<ConferenceChampionnat> conferencesChampionnat = LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(id_competition);



                for (int i = 0; i < conferencesChampionnat.Count; i++)
                {

                    int conf = conferencesChampionnat[i].Id;

                    //on recherche le classement actuel
                    List<ClassementConference> classement = RechercherLesClassementsConferencesOrderByPositionConfAsc(id_competition, year, (byte)conf, id_phase);

                    // Conferences are ranked by overall percentage (Pourcentage) and then by games
                    // played. The NCAA version uses the conference-only fields instead.
                    classement = classement.OrderByDescending(u => u.Pourcentage).ThenByDescending(o => o.Victoires + o.Defaites).ToList();


                    double pourcentage = 0;

                    int debut_egalite = -1;
                    for (int j = 0; j < classement.Count; j++)
                    {


                        if (j == 0)
                        {
                            pourcentage = classement[j].Pourcentage;

                        }
                        else
                        {

                            if (pourcentage == classement[j].Pourcentage)
                            {
                                if (debut_egalite == -1)
                                {
                                    debut_egalite = j - 1;

                                }
                                if (debut_egalite != -1 && j == (classement.Count - 1))
                                {
                                    // A tie run at the end of the conference list is closed here.
                                    TrierLEgalite(ref classement, id_phase, debut_egalite, j);
                                }

                            }
                            else
                            {

                                if (debut_egalite != -1)
                                {
                                    // The run ending at j - 1 is reordered in place by the
                                    // tie-break.
                                    TrierLEgalite(ref classement, id_phase, debut_egalite, (j - 1));
                                }
                                else if (debut_egalite != -1 && j == (classement.Count - 1))
                                {
                                    TrierLEgalite(ref classement, id_phase, debut_egalite, j);
                                }



                                debut_egalite = -1;

                                pourcentage = classement[j].Pourcentage;
                            }
                        }
                    }

                    Boolean estTousLesEquipesCommencees = false;
                    Boolean estLigueConferences = false;

                    // For this league, history depends on the pending match list shown to the
                    // player, not on games played per team.
                    if (id_competition == GAMEPLAY.COMPETITIONS.ID_ASB_LIGUE)
                    {
                        estLigueConferences = true;

                        // The controls list is cast to Tuple<String, Object> pairs. Only entries
                        // with key "JouerUnMatch" are looked at.
                        List<System.Tuple<String, Object>> selContenuElementsExistantsGUI = (List<System.Tuple<String, Object>>)GetControlesAAfficher();
                        List<System.Tuple<String, Object>> modif1 = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(selContenuElementsExistantsGUI, u => u.Item1 == "JouerUnMatch"));

                        // Start with true and clear it as soon as a pending match of this
                        // competition is found. That also ends the loop.
                        estTousLesEquipesCommencees = true;

                        //tant qu'un match de la compétition reste à jouer, le classement n'est pas historisé
                        for (int c = 0; c < modif1.Count && estTousLesEquipesCommencees; c++)
                        {
                            // Entries whose payload is null or not a CalendrierMatch are ignored
                            // and do not block history.
                            if (modif1[c].Item2 != null && modif1[c].Item2 is CalendrierMatch)
                            {
                                // A pending match of another competition leaves the flag true.
                                // Only this competition's own matches block the snapshot.
                                estTousLesEquipesCommencees = ((CalendrierMatch)modif1[c].Item2).IdCompetition != id_competition;
                            }
                        }
                    }
                    else
                    {
                        // For other leagues, the rule is the same games-played check as in the
                        // plain table, based on the history of row 0.
                        int debut_journee = 0;
                        if (classement.Count > 0 && classement[0].EtatsHistorique.Count > 0)
                        {
                            debut_journee = classement[0].EtatsHistorique.OrderBy(u => u.Journee).LastOrDefault().Journee + 1;
                        }


                        int equipesCommencees= 0;
                        for (int c = 0; c < classement.Count; c++)
                        {
                            if ((classement[c].Victoires + classement[c].Defaites) >= debut_journee)
                            {
                                equipesCommencees++;
                            }
                        }

                        estTousLesEquipesCommencees = (equipesCommencees == classement.Count);
                    }

                    //on parcourt le classement
                    for (int j = 0; j < classement.Count; j++)
                    {

                        // The position is computed as a byte and then widened to short, so it
                        // wraps after 255 teams.
                        short position_conf = (byte)(j + 1);


                        if (estTousLesEquipesCommencees)
                        {
                            // Conference history also stores the division position. The last flag
                            // marks snapshots taken for this league.
                            classement[j].AjouterEtatHistorique((short)(classement[j].Defaites + classement[j].Victoires), (byte)(j + 1), (short)classement[j].PositionDivision, (short)(classement[j].Points), estLigueConferences);
                        }

                        // The conference position is written on every run. The history string is
                        // saved whether or not a new entry was added.
                        Classements_DAO.UpdatePositionConferences(id_competition, classement[j].IdEquipe, id_phase,
                            (byte)position_conf, year, classement[j].EtatsHistoriqueString);

                    }
                }

                //on enregistre que le classement a été fait pour cette compétition pour cette journée
                LibMEMOIRE.Championnats.Competitions_Memoire.LeClassementAEteFait(id_competition);

            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FaireLeClassementDesConferences"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Done le classement des conférences d'un championnat_NCAA
        /// </summary>
        /// <param name="competition">Competition</param>
        public static void FaireLeClassementDesConferencesNCAA(int id_competition, int id_phase)
        {
            try
            {

                short year = GetLatestYearFromCompetitionOrYearStart(id_competition);


                //on recherche toutes les conférences du championnat de conférence
                List<ConferenceChampionnat> conferencesChampionnat = CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(id_competition);



                for (int i = 0; i < conferencesChampionnat.Count; i++)
                {

                    int conf = conferencesChampionnat[i].Id;

                    //on recherche le classement actuel
                    List<ClassementConference> classement = Ncaa_SVC.RechercherLesClassementsConferencesOrderByPositionConfAsc(id_competition, year, (short)conf, id_phase);

                    // NCAA conferences are ranked by the in-conference percentage. At equal
                    // percentage, the team with more in-conference games comes first.
                    classement = classement.OrderByDescending(u => u.PourcentageConference).ThenByDescending(o => o.VictoiresConference + o.DefaitesConference).ToList();


                    double pourcentage = 0;

                    int debut_egalite = -1;
                    for (int j = 0; j < classement.Count; j++)
                    {


                        if (j == 0)
                        {
                            pourcentage = classement[j].PourcentageConference;

                        }
                        else
                        {

                            // Ties are detected on PourcentageConference, so the overall record
                            // has no effect on the tie runs here.
                            if (pourcentage == classement[j].PourcentageConference)
                            {
                                if (debut_egalite == -1)
                                {
                                    debut_egalite = j - 1;

                                }
                                if (debut_egalite != -1 && j == (classement.Count - 1))
                                {
                                    TrierLEgalite(ref classement, id_phase, debut_egalite, j);
                                }

                            }
                            else
                            {

                                if (debut_egalite != -1)
                                {
                                    TrierLEgalite(ref classement, id_phase, debut_egalite, (j - 1));
                                }
                                else if (debut_egalite != -1 && j == (classement.Count - 1))
                                {
                                    TrierLEgalite(ref classement, id_phase, debut_egalite, j);
                                }



                                debut_egalite = -1;

                                pourcentage = classement[j].PourcentageConference;
                            }
                        }
                    }

                    int debut_journee = 0;
                    if (classement.Count > 0 && classement[0].EtatsHistorique.Count > 0)
                    {
                        debut_journee = classement[0].EtatsHistorique.OrderBy(u => u.Journee).LastOrDefault().Journee + 1;
                    }


                    int equipesCommencees = 0;
                    for (int c = 0; c < classement.Count; c++)
                    {
                        // The started-day check uses overall wins plus losses, not the
                        // in-conference record used for sorting.
                        if ((classement[c].Victoires + classement[c].Defaites) >= debut_journee)
                        {
                            equipesCommencees++;
                        }
                    }

                    Boolean estTousLesEquipesCommencees = (equipesCommencees == classement.Count);
                   


                    for (int j = 0; j < classement.Count; j++)
                    {

                       


                        if (estTousLesEquipesCommencees)
                        {
                            // NCAA snapshots pass false as the league flag, so they are never
                            // marked like the conference league ones.
                            classement[j].AjouterEtatHistorique((short)(classement[j].Defaites + classement[j].Victoires), (byte)(j + 1), (short)classement[j].PositionDivision, (short)(classement[j].Points),false);
                        }

                        Classements_DAO.UpdatePositionConferences(id_competition, classement[j].IdEquipe, id_phase,
                            (byte)(j + 1), year, classement[j].EtatsHistoriqueString);

                    }
                }

                //on enregistre que le classement a été fait pour cette compétition pour cette journée
                LibMEMOIRE.Championnats.Competitions_Memoire.LeClassementAEteFait(id_competition);

            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FaireLeClassementDesConferencesNCAA"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }
        #endregion



        #region Méthodes de mise à jour uniquement pour le mode de classement conférence

        /// <summary>
        /// mettre à jour le classement victoire d'une équipe
        /// </summary>
        /// <param name="id_equipe">identifiant de l'équipe</param>
        /// <param name="competition">compétition</param>
        /// <param name="id_phase"></param>
        /// <param name="annee">année</param>
        public static void UpdateClassementVictoireConferences(int id_equipe, LibMETIER.Competitions.Competition competition, int id_phase, short annee)
        {
            Classements_DAO.UpdateClassementVictoireConferences(id_equipe, competition, id_phase, annee);
            


        }


        /// <summary>
        /// mettre à jour le classement défaite d'une équipe
        /// </summary>
        /// <param name="id_equipe">identifiant de l'équipe</param>
        /// <param name="competition">compétition</param>
        /// <param name="id_phase"></param>
        /// <param name="annee">année</param>
        public static void UpdateClassementDefaiteConferences(int id_equipe, LibMETIER.Competitions.Competition competition, int id_phase, short annee)
        {
            Classements_DAO.UpdateClassementDefaiteConferences(id_equipe, competition, id_phase, annee);
           
        }

        #endregion



        #region Méthodes de mise à jour uniquement pour le mode de classement conférence



        /// <summary>
        /// ajouter le classement initial pour une équipe de la compétition classique/poules
        /// </summary>
        /// <param name="id_competition"></param>
        /// <param name="competition">la compétition</param>
        /// <param name="annee">année</param>
        /// <param name="position_div">la position en division</param>
        /// <param name="position_conf">la position en conférence</param>
        /// <param name="conference">la conférence</param>
        /// <param name="division">la division</param>
        /// <param name="victoires">nombre de victoires</param>
        /// <param name="defaites">nombre de défaites</param>
        /// <param name="id_equipe">l'identifiant de l'équipe</param>
        /// <param name="id_phase"></param>
        /// <param name="phase_elimination">reference à la phase d'élimination</param>
        /// <param name="objectifsSTACompetition">liste des objectifs du stade de la compétition</param>
        /// <param name="listeEquipesQuiParticipentALaCompetition">liste des équipes qui participent à la compétition</param>
        public static void AjouterClassementEquipeConferences(LibMETIER.Competitions.Competition competition, int id_equipe, short annee,
        byte position_div, byte position_conf, short conference, short division, byte victoires, byte defaites, byte points, PhaseCompetition phase,
        List<ObjectifCompetition> objectifsSTACompetition, List<Equipe> listeEquipesQuiParticipentALaCompetition, int decalage_budget_renomee)
        {
            try
            {
                ClassementConference c = new ClassementConference()
               {
                   IdCompetition = competition.Id,
                   IdEquipe = id_equipe,
                   Annee = annee,
                   PositionDivision = position_div,
                   PositionConference = position_conf,
                   Conference = conference,
                   Division = division,

                   Victoires = victoires,
                   Defaites = defaites,
                   Points = points,
                   IdPhase = phase.Id

               };
              

                Classements_DAO.PersisterClassement(c);

                LibSVC.Objectifs.Objectifs_SVC.AjouterObjectifAUneEquipe(competition, id_equipe, phase, objectifsSTACompetition,
                  listeEquipesQuiParticipentALaCompetition, decalage_budget_renomee);

               
            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterClassementEquipeConferences"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        

        #endregion

        #region méthodes spécifique aux recherches de tous les classements de compétition conférences en fonction de critères divers

        /// <summary>
        /// recherche les classements de la compétition conférence bien ordonnés ASC selon la position en division en retour de sélection BDD
        /// </summary>
        /// <param name="id_competition">id de la compétition</param>
        /// <param name="annee">annee actuelle de la ligue</param>
        /// <param name="division">id division sélectionnée</param>
        /// <returns>les classements de la compétition en mode conférence bien ordonnés ASC</returns>
        public static List<ClassementConference> RechercherLesClassementsConferencesOrderByPositionDivAsc(int id_competition, short annee, Int32 division,int id_phase)
        {
            return Classements_DAO.RechercherLesClassementsConferencesOrderByPositionDivAsc(id_competition, annee, division, id_phase);

        }

        /// <summary>
        /// recherche les classements de la compétition conférence bien ordonnés ASC selon la position en conférence en retour de sélection BDD
        /// </summary>
        /// <param name="id_competition">id de la compétition</param>
        /// <param name="annee">annee actuelle de la ligue</param>
        /// <param name="conference">id conférence sélectionnée</param>
        /// <returns>les classements de la compétition en mode conférence bien ordonnés ASC</returns>
        public static List<ClassementConference> RechercherLesClassementsConferencesOrderByPositionConfAsc(int id_competition, short annee, Int32 conference,int id_phase)
        {
            return Classements_DAO.RechercherLesClassementsConferencesOrderByPositionConfAsc(id_competition, annee, conference, id_phase);
         
        }
        #endregion
        #region méthodes spécifique aux recherches d'un classement de la compétition sélectionnée en fonction de critères divers

        /// <summary>
        /// rechercher l'id de l'équipe à partir du classement en conférence
        /// </summary>
        /// <param name="id_competition">id de la competition</param>
        /// <param name="annee">annee actuelle de la ligue</param>
        /// <param name="positionClassement">position dans le classement de l'équipe recherchée</param>
        /// <returns></returns>
        public static int RechercherEquipeAPartirDeLaPositionConference(int id_competition, int positionClassement, short annee, int id_phase, int id_conference)
        {
            return Classements_DAO.RechercherEquipeParPositionConference(id_competition, (byte)positionClassement, annee, id_phase, id_conference);

        }



        #endregion





        /// <summary>
        /// Insérer le classement initial d'une compétition en mode conférences
        /// </summary>
        /// <param name="competition">la compétition</param>
        /// <param name="listeEquipesQuiParticipentALaCompetition">liste des équipes qui participent à la compétition</param>
        /// <param name="competition">competition en cours</param>
        /// <param name="year">annnée</param>
        public static void InsererClassementInitialConferences(LibMETIER.Competitions.Competition competition, PhaseCompetition phase, List<Equipe> listeEquipesQuiParticipentALaCompetition, short year)
        {

            int id_competition = competition.Id;
            if (competition != null)
            {

                try
                {

                    // The budget offset is looked up for the phase after this one (Ordre + 1). It
                    // is computed once and shared by every team inserted.
                    int decalage_budget_renomee = LibSVC.Competitions.Phases.Phases_SVC.RechercherDecalageBudget(competition, (byte)(phase.Ordre + 1));

                    //on recherche tous les objectifs du stade de la compétition
                    List<ObjectifCompetition> objectifsSTACompetition = LibSVC.Objectifs.Objectifs_SVC.RechercherTousLesObjectifsSTADUneCompetition(competition, phase.Ordre);


                    // This counter is the starting conference position. It is reset for each
                    // conference, so positions restart at 1 in every conference.
                    int compteur_division = 1;
                    List<ConferenceChampionnat> conferences = LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherLesConferencesDuChampionnat(id_competition);
                    for (int i = 0; i < conferences.Count; i++)
                    {

                        //chaque équipe va et un classement de 0 victoire et 0 défaite
                        compteur_division = 1;

                        List<int> equipes = LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.getEquipesByConferences(conferences[i].Id, id_competition);

                        for (int j = 0; j < equipes.Count; j++)
                        {

                            int id_eq = equipes[j];

                            int divisionEquipe = 0;
                            // A team with no division row gets division 0.
                            EquipeDivision equipeDivision = ConferenceChampionnat_DAO.RechercherLaDivisionDuChampionnatParEquipe(id_competition, id_eq);
                            if(equipeDivision != null)
                            {
                                divisionEquipe = equipeDivision.Division;
                            }

                            // The division position starts at 0 and the conference position
                            // follows the order of getEquipesByConferences. Wins, losses and
                            // points start at 0.
                            AjouterClassementEquipeConferences(competition, id_eq, year, 0, (byte)(compteur_division), (short)conferences[i].Id, (short)divisionEquipe, 0, 0, 0, phase,
                                objectifsSTACompetition, listeEquipesQuiParticipentALaCompetition, decalage_budget_renomee);

                            StatistiquesEquipeMoyenne statistiqueEquipe = new StatistiquesEquipeMoyenne();

                            statistiqueEquipe.IdChampionnat = id_competition;
                            statistiqueEquipe.IdEquipe = id_eq;
                            statistiqueEquipe.Coupe = 0;

                            compteur_division++;
                        }
                    }
                }
                catch (Exception e)
                {

                    Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("InsererClassementInitialConferences"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                }
            }
        }

        #endregion

        #region Méthodes utilisées pour les classements des compétitions en mode classique ou mode poules ou mode conférences

        /// <summary>
        /// faire le tri des classements lorsqu'il y a une égalité de points
        /// </summary>
        /// <param name="_classements">les classements des équipes</param>
        /// <param name="_competition">la compétition</param>
        /// <param name="id_phase"></param>
        /// <returns>le classement trié</returns>
        public static List<Classement> TrierLEgalite(List<Classement> _classements, PhaseCompetition phase)
        {
            try
            {
                //on fait le tri en fonction des points
                _classements = _classements.OrderByDescending(u => u.Points).ThenByDescending(o => o.Victoires + o.Defaites).ToList();




                double points = 0;

                int debut_egalite = -1;


                //on trie les équipes à égalité, on commence par les points
                for (int i = 0; i < _classements.Count; i++)
                {
                    if (i == 0)
                    {
                        // The first row opens the comparison. A single row, or an empty list,
                        // never calls the tie-break.
                        points = _classements[i].Points;

                    }
                    else
                    {

                        if (points == _classements[i].Points)
                        {
                            if (debut_egalite == -1)
                            {
                                debut_egalite = i - 1;

                            }
                            // A tie run that reaches the end of the list is closed here.
                            if (debut_egalite != -1 && i == (_classements.Count - 1))
                            {
                                TrierLEgalite(ref _classements, phase.Id, debut_egalite, i);
                            }
                        }
                        else
                        {

                            if (debut_egalite != -1)
                            {
                                // The run ending at i - 1 is reordered in place. Rows outside it
                                // are left as they are.
                                TrierLEgalite(ref _classements, phase.Id, debut_egalite, (i - 1));
                            }
                            else if (debut_egalite != -1 && i == (_classements.Count - 1))
                            {
                                TrierLEgalite(ref _classements, phase.Id, debut_egalite, i);
                            }



                            debut_egalite = -1;
                            points = _classements[i].Points;
                        }


                    }



                }

            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("TrierLEgalite"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }



            // The list is returned even after an exception, in whatever order it had reached at
            // that point.
            return _classements;

        }


        /// <summary>
        /// c'est un petit algo pour traiter le cas d'égalité entre équipes
        /// </summary>
        /// <param name="_classements">liste des classements</param>
        /// <param name="debut_egalite">debut de l'égalité</param>
        /// <param name="fin_egalite">fin de l'égalité</param>
        private static void TrierLEgalite(ref List<Classement> _classements, int id_phase, int debut_egalite, int fin_egalite)
        {
            try
            {
                // The competition id is read from row 0, so the slice must come from a single
                // competition list.
                int id_competition = _classements[0].IdCompetition;
                short annee = _classements[0].Annee;


                List<Classement> _ClassementAEgalite = new List<Classement>();
                //on récupère toutes les équipes à l'égalité,leur id dans un tableau,
                List<int> _EquipesAEgalite = new List<int>();

                for (int egalite = debut_egalite; egalite <= fin_egalite; egalite++)
                {

                    _ClassementAEgalite.Add(_classements[egalite]);
                    _EquipesAEgalite.Add(_classements[egalite].IdEquipe);
                }

                // The tie-break reorders team ids only, limited to matches of this competition and
                // phase.
                TrierLEgaliteParConfrontations(id_competition, id_phase, debut_egalite, fin_egalite, ref _EquipesAEgalite);


                    //ON SUPPRIME LES CLASSEMENTS À L'EGALITÉ
                    _classements.RemoveRange(debut_egalite, (1 + fin_egalite - debut_egalite));

                    for (int i = 0; i < _EquipesAEgalite.Count; i++)
                    {

                        // Rows are matched back by team id. The tied ids are distinct, so each one
                        // selects exactly one row.
                        Classement c = _ClassementAEgalite.Where(u => u.IdEquipe == _EquipesAEgalite[i]).FirstOrDefault();
                        _classements.Insert(debut_egalite, c);
                        debut_egalite++;
                    }
                
            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("TrierLEgalite"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// Trier le classement dans un ordre choisi par l'utilisateur le cas d'égalité entre équipes avec le tri des confrontations directes entre les équipes ou bien la différence (ou plutot rapport) entre les points marqués/points encaissés
        /// </summary>
        /// <param name="id_competition">id de la compétition</param>
        /// <param name="debut_egalite">Place de départ du classement de l'égalité</param>
        /// <param name="fin_egalite">Place de fin du classement de l'égalité</param>
        /// <param name="id_phase">L'id de la phase</param>
        /// <param name="_EquipesAEgalite">les equipes à égalité</param>
        private static void TrierLEgaliteParConfrontations(int id_competition, int id_phase, int debut_egalite, int fin_egalite, ref List<Int32> _EquipesAEgalite)
        {
            try
            {

                //On sort le résultat de chaque équipe dans un nouveau tableau, c'est cet array qui servira à classer les équipes par la suite
                List<Int32[]> _points_resul = new List<Int32[]>();

                // Each tied team starts with 0 head-to-head wins, stored as the pair [team id,
                // wins].
                for (int i = 0; i < _EquipesAEgalite.Count; i++)
                {
                    _points_resul.Add(new Int32[] { _EquipesAEgalite[i], 0 });
                }

                short annee = GetLatestYearFromCompetitionOrYearStart(id_competition);

                // Only matches among the tied teams are read, for this phase and year, up to the
                // current game date.
                List<CalendrierMatch> confrontations = LibDAO.Calendriers.Calendrier_DAO.RechercherLesConfrontationsEntrePlusieursEquipes(id_competition, id_phase, annee, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, _EquipesAEgalite);



                foreach (CalendrierMatch confrontation in confrontations)
                {


                    // resultats[0] is taken as the home score and resultats[1] as the away score.
                    int[] resultats = LibSVC.Calendriers.Calendrier_SVC.RechercherResultatMatch((int)confrontation.IdMatch);



                    //on regarde les matches entre les équipes ayant la même égalité en points
                    //on le place dans le résultat si le match est gagné
                    if (resultats[0] > resultats[1])
                    {
                        // A home win credits the home team. FindIndex relies on the home team
                        // being one of the tied teams, which the query above is meant to ensure.
                        _points_resul[_points_resul.FindIndex(u => u[0] == confrontation.EquipeHome)][1]++;

                    }
                    else
                    {
                        // Any result where the home score is not higher, including equal scores,
                        // credits the away team.
                        _points_resul[_points_resul.FindIndex(u => u[0] == confrontation.EquipeAway)][1]++;
                    }
                }

              

                //resultat de chaque équipe dans l'ordre
                _points_resul = _points_resul.OrderByDescending(u => u[1]).ToList();

                // The id list is rebuilt in win order. The caller's list object is reused, so the
                // ref target does not change.
                _EquipesAEgalite.Clear();

                for (int i = 0; i < _points_resul.Count; i++)
                {
                    _EquipesAEgalite.Add(_points_resul[i][0]);
                }

                int points = 0;

                // This marks the start of a run of teams with equal head-to-head wins. Those teams
                // go to the score-ratio tie-break.
                int debut_egalite_2 = -1;


                //on trie les équipes à égalité en fonction des résultats des confrontations directes
                for (int i = 0; i < _points_resul.Count; i++)
                {

                    if (i == 0)
                    {
                        points = _points_resul[i][1];

                    }
                    else
                    {

                        // For example, with wins 2, 1, 1, 0 the run is indices 1 to 2. Only those
                        // two are compared by score ratio.
                        if (points == _points_resul[i][1])
                        {
                            if (debut_egalite_2 == -1)
                            {
                                debut_egalite_2 = i - 1;

                            }
                            // A run of equal wins at the end of the list is closed here.
                            if (debut_egalite_2 != -1 && i == (_points_resul.Count - 1))
                            {

                                TrierLEgaliteParDifference(id_competition, id_phase, ref _EquipesAEgalite, debut_egalite_2, i);
                            }

                        }
                        else
                        {

                            if (debut_egalite_2 != -1)
                            {
                                // The run ending at i - 1 is reordered by score ratio. The indices
                                // are positions in _EquipesAEgalite, not in the full table.
                                TrierLEgaliteParDifference(id_competition, id_phase, ref _EquipesAEgalite, debut_egalite_2, (i - 1));
                            }
                            else if (debut_egalite_2 != -1 && i == (_points_resul.Count - 1))
                            {

                                TrierLEgaliteParDifference(id_competition, id_phase, ref _EquipesAEgalite, debut_egalite_2, i);
                            }



                            debut_egalite_2 = -1;
                            points = _points_resul[i][1];
                        }

                    }

                }




            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("TrierLEgaliteParConfrontations"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// trier un classement à égalité de points selon la différence des points marqués et des points encaissés
        /// </summary>
        /// <param name="id_competition">id de la compétition</param>
        /// <param name="debut_egalite_fin">début de l'égalité</param>
        /// <param name="fin_egalite">fin de l'egalité</param>
        /// <param name="id_phase">l'id de la phase</param>
        /// <param name="_EquipesAEgalite">equipes à égalité</param>
        private static void TrierLEgaliteParDifference(int id_competition, int id_phase, ref List<int> _EquipesAEgalite, int debut_egalite_fin, int fin_egalite)
        {
            try
            {
                List<int> equipesTemp = new List<int>();

                for (int i = debut_egalite_fin; i <= fin_egalite; i++)
                {
                    // Only the teams in the sub-run are sent to the score lookup.
                    equipesTemp.Add(_EquipesAEgalite[i]);
                }

                short annee = GetLatestYearFromCompetitionOrYearStart(id_competition);

                // Each row is [team id, points scored, points conceded] from this phase and year,
                // counting matches up to the current game date.
                List<int[]> diff_points = LibDAO.Calendriers.Calendrier_DAO.RechercherLesPointsAveragesDesEquipes(id_competition, id_phase, annee, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, equipesTemp);

                // The ratio is scored / (conceded + 1). The + 1 avoids dividing by zero when a
                // team has conceded nothing. For example, 850 scored and 799 conceded gives 850 /
                // 800 = 1.0625. At equal ratio, more points scored ranks higher.
                diff_points = (diff_points.OrderByDescending(u => (double)u[1] / (double)(u[2] + 1))).ThenByDescending(c => c[1]).ToList();

                // The sub-run is replaced in place by the ratio order, starting at the same index.
                _EquipesAEgalite.RemoveRange(debut_egalite_fin, (1 + fin_egalite - debut_egalite_fin));

                for (int j = 0; j < diff_points.Count; j++)
                {

                    // Each insert goes one slot further, so diff_points[0] lands at
                    // debut_egalite_fin.
                    _EquipesAEgalite.Insert(debut_egalite_fin, diff_points[j][0]);
                    debut_egalite_fin++;

                }


            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("TrierLEgaliteParDifference"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// Rechercher les points marqués et les points encaissés par une équipe en retour de sélection BDD
        /// </summary>
        /// <param name="id_competition">id de la competition</param>
        /// <param name="id_equipe">id de l'équipe</param>
        /// <param name="id_phase">id de la phase en cours</param>
        /// <returns>les points marqués et les points encaissés par une équipe en retour de sélection BDD</returns>
        public static Double[] RechercherLesPointsMarquesEtEncaissesParUneEquipe(int id_competition, int id_equipe, int id_phase)
        {
            return Classements_DAO.RechercherLesPointsMarquesEtEncaissesParUneEquipeParMatch(id_competition, id_equipe, id_phase);

        }


        /// <summary>
        /// Rechercher les points marqués  par une équipe en retour de sélection BDD
        /// </summary>
        /// <param name="id_competition">id de la competition</param>
        /// <param name="id_equipe">id de l'équipe</param>
        /// <param name="id_phase">id de la phase en cours</param>
        /// <returns>les points marqués  par une équipe en retour de sélection BDD</returns>
        public static Double RechercherLesPointsMarquesParUneEquipe(int id_competition, int id_equipe, int id_phase)
        {
            return Classements_DAO.RechercherLesPointsMarquesParUneEquipeParMatch(id_competition, id_equipe, id_phase);

        }


        /// <summary>
        /// Rechercher les points encaissés par une équipe en retour de sélection BDD
        /// </summary>
        /// <param name="id_competition">id de la competition</param>
        /// <param name="id_equipe">id de l'équipe</param>
        /// <param name="id_phase">id de la phase en cours</param>
        /// <returns>  les points encaissés par une équipe en retour de sélection BDD</returns>
        public static Double RechercherLesPointsEncaissesParUneEquipe(int id_competition, int id_equipe, int id_phase)
        {
            return Classements_DAO.RechercherLesPointsEncaissesParUneEquipeParMatch(id_competition, id_equipe, id_phase);

        }


        /// <summary>
        /// recherche l'année début du championnat ou l'année de la première journée de la phase de classement
        /// </summary>
        /// <param name="phase">phase</param>
        /// <returns>l'année</returns>
        public static short GetLatestYearFromPhase(PhaseCompetition phase)
        {
            // Only ranking phases and elimination phases have a year lookup. Any other phase, or
            // an unmatched ranking type, returns 0.
            if(phase is PhaseClassement)
            {
                switch (phase.TypeClassement)
                {
                    case CLASSEMENT.CLASSIQUE:
                        return Classements_DAO.GetLatestYearFromPhaseClassic(phase);

                    case CLASSEMENT.POULES:
                        return Classements_DAO.GetLatestYearFromPhaseGroups(phase);

                    case CLASSEMENT.CONFERENCES:
                        return Classements_DAO.GetLatestYearFromPhaseConferences(phase);

                }
            }
            else if (phase is PhaseElimination){
                return LibDAO.Calendriers.Calendrier_DAO.GetLatestYearFromPhasePlayoffs(phase);
            }
           

            // 0 means no year was found. Callers treat 0 as the signal to fall back to the start
            // year.
            return 0;
            
        }

        /// <summary>
        /// recherche l'année de la dernière journée jouée de la dernière phase de la compétition ou l'année début du championnat
        /// </summary>
        /// <param name="idCompetition">id de la compétition</param>
        /// <returns>l'année</returns>
        public static short GetLatestYearFromCompetitionOrYearStart(int idCompetition)
        {
            return GetLatestYearFromCompetitionOrYearStart(LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(idCompetition));
        }

        /// <summary>
        /// recherche l'année de la dernière journée jouée de la dernière phase de la compétition ou l'année début du championnat
        /// </summary>
        /// <param name="competition">competition</param>
        /// <returns>l'année</returns>
        public static short GetLatestYearFromCompetitionOrYearStart(LibMETIER.Competitions.Competition competition)
        {
            // International competitions take the year from their first phase. All others go
            // straight to the start year.
            if(competition is CompetitionInternationale && competition.Regles.ListePhases.Count > 0)
            {
                return GetLatestYearFromPhaseOrYearStart(competition.Regles.ListePhases[0], competition);
            }
            else
            {
                return GetLatestYearFromPhaseOrYearStart(null, competition);
            }
            
        }

        /// <summary>
        /// recherche l'année de la dernière journée jouée de la phase ou l'année début du championnat
        /// </summary>
        /// <param name="competition">compétition</param>
        ///  <param name="phase">phase</param>
        /// <returns>l'année</returns>
        internal static short GetLatestYearFromPhaseOrYearStart(PhaseCompetition phase, LibMETIER.Competitions.Competition competition = null)
        {
            short year = 0;

            if(competition == null && phase != null)
            {
                competition = LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(phase.IdCompetition);
            }

            // Only international competitions read the year from a phase. For clubs, year stays 0
            // here.
            if(competition is CompetitionInternationale && phase != null)
            {
                year = GetLatestYearFromPhase(phase);
            }
         

            // This fallback always gives a year. With competition left null, the result depends on
            // GetAnneeDebut.
            if(year == 0)
            {
                year = Calculs.GetAnneeDebut(competition);
            }

            return year;

        }



        /// <summary>
        /// créer le classement final d'une compétition à la fin d'une phase
        /// </summary>
        /// <param name="competition">compétition</param>
        /// <param name="phaseFinished">la phase terminée</param>
        public static void CreerLeClassementFinal(LibMETIER.Competitions.Competition competition, LibMETIER.Competitions.Phases.PhaseCompetition phaseFinished)
        {
            try
            {
                // The year of the finished phase takes priority. If it is 0, the competition year
                // or start year is used.
                short latestYear = GetLatestYearFromPhase(phaseFinished);
                if (latestYear == 0)
                {
                    latestYear = GetLatestYearFromCompetitionOrYearStart(competition);
                }

                int idCompetition = competition.Id;
                List<int> classements = new List<int>();
                short dateDebutLigueCompetitionPrestigeuse = latestYear;
                // A club season spans two years, for example start 2030 and end 2031.
                short dateFinLigueCompetitionPrestigeuse = (short)(latestYear + 1);

                if (competition is CompetitionInternationale)
                {
                     // International trophies are dated by the current game year, with end year 0.
                     dateDebutLigueCompetitionPrestigeuse = (short)LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Year;
                    dateFinLigueCompetitionPrestigeuse = 0;
                }

                List<Tuple<byte, int>> lstPositionsFinPhases = new List<Tuple<byte, int>>();

                //on recherche d'abord le classement de la dernière phase
                classements = MettreLesClassementsFinauxImposes(competition, classements, latestYear);

                

                // Phases are walked from last to first. Each one appends its teams after the list
                // so far, so later phases rank higher.
                for (int i = competition.Regles.ListePhases.Count-1; i >=0; i--)
                {

                    classements = competition.Regles.ListePhases[i].RetournerLeClassementFinalDeLaPhase(classements);


                    // The pair stores the phase index and the total number of teams ranked once
                    // that phase is done. For example, phases 2, 1, 0 giving 2, 8 and 16 teams
                    // store (2,2), (1,8), (0,16).
                    lstPositionsFinPhases.Add(new Tuple<byte, int>((byte)i, classements.Count));
                }

                for (int i = 0; i < classements.Count; i++)
                {
                   
                    int position = i + 1;

                    
                    if(i == 0)
                    {
                        // Only the winner's players get the morale bonus.
                        LibSVC.Joueurs.EtatJoueurs_SVC.AjouterLeMoralAuxJoueursDeLEquipeApresVictoireCompetition(classements[i], competition);

                    }

                    // Trophies go to the top two places. International competitions also reward
                    // third place.
                    if(i <= 1 || (competition is CompetitionInternationale && i ==2))
                    {
                       //enregistrement des trophés
                        int id_coach = Persons_SVC.RechercherCoachIdEquipe(classements[i]);

                        LibSVC.Competitions.Trophee_SVC.AjouterUnNouveauTrophe(classements[i], idCompetition, i + 1, 0,
                            dateDebutLigueCompetitionPrestigeuse, dateFinLigueCompetitionPrestigeuse, id_coach,classements);

                        // si l'équipe a un coach, on augmente sa renommée
                        if (id_coach > 0)
                        {
                            LibMETIER.Persons.Person coach = Persons_SVC.GetPersonById(id_coach);
                            // The coach gains reputation based on the competition's reputation and
                            // the final place. Places other than 1 and 2 gain 0.
                            coach.HomeReputation += GainRenomeeCoachALaFinDeLaCompetition(coach, competition, i + 1);

                            Persons_SVC.PersistReputation(coach);
                        }
                        

                      

                      
                    }else if(i == classements.Count -1 && classements[i] == LibMEMOIRE.Partie.Partie_Memoire.Equipe_id && LibMEMOIRE.Partie.Partie_Memoire.Equipe_id > 0
                        && competition.Id == LibSVC.Equipes.EquipesClubs_SVC.RechercherEquipeParId(LibMEMOIRE.Partie.Partie_Memoire.Equipe_id).ChampionnatId)
                    {
                        //l'équipe du joueur termine dernière de son championnat
                        LibSVC.Achievements.Achievements_SVC.AjouterAchievment("TANT_PIS");
                    }


                    // This finds the phase where the team finished: the first entry whose running
                    // count covers its position. With (2,2), (1,8), (0,16), position 5 gives phase
                    // 1.
                    byte positionFinalEquipe = lstPositionsFinPhases.Where(u => u.Item2 >= position).FirstOrDefault().Item1;

                    AjouterClassementEquipeFinal(idCompetition, classements[i], latestYear, (short)(position), positionFinalEquipe);

                    //si le championnat a des coupes ou des championnats sous-jacents et qu'une équipe du championnat actuellement traitée n'existe plus dans ces 
                    //compétitions, on la met en vacances
                    if (competition is CompetitionClub)
                    {
                        // A club team that is out of every other competition is put on holiday.
                        if (LibDAO.Calendriers.Calendrier_DAO.EstCeQueLEquipeEstElimineeDesAutresCompetitions(competition.Id, classements[i]))
                        {
                        LibSVC.Equipes.EquipesClubs_SVC.MettreUneEquipeEnVacances(classements[i]);
                        }
                    }

                  
                }

                //on effectue tous les bilans de récompenses par poste des joueurs
                if (competition.Regles.InformationsRecompenses.OrdrePhaseGenererRecompensesAnnuelles == 255)
                {
                    Recompenses_SVC.GenererRecompensesAnnee(idCompetition);
                }

                //on regarde les objectifs grâce au nouveau classement
                LibSVC.Objectifs.Objectifs_SVC.SatisfactionObjectifFinChamp(competition);




                LibSVC.Competitions.Phases.Phases_SVC.AjouterLeMessageDeResumeDeLaCompetition(competition, latestYear, classements);

                //on met à jour l'historique de l'avancement du championnat
                LibSVC.Competitions.Competitions_SVC.UpdateAvancementChampionnat(idCompetition, 255);
            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerLeClassementFinal"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// mettre les classements finaux imposés
        /// </summary>
        /// <param name="competition">compétition</param>
        /// <param name="arrayListe">classements</param>
        /// <param name="anneeDebut">année de début</param>
        /// <returns>les classements finaux imposés</returns>
        private static List<int> MettreLesClassementsFinauxImposes(LibMETIER.Competitions.Competition competition, List<int> classement, short annee)
        {
            try
            {
                if (competition.Regles.ListeClassementsFinauxImposes.Count > 0)
                {

                    //on trie le classement final imposé par position finale croissante
                    competition.Regles.ListeClassementsFinauxImposes = (competition.Regles.ListeClassementsFinauxImposes.OrderBy(u => u.PositionFinale)).ToList();

                    for (int i = 0; i < competition.Regles.ListeClassementsFinauxImposes.Count; i++)
                    {
                        //on recherche l'équipe à l'endroit de son classement
                        int eq = RechercherEquipeIdClassementDepuisPosition

                            (competition.Regles.RechercherPhaseDepuisIndex(competition.Regles.ListeClassementsFinauxImposes[i].OrdrePhase), competition.Regles.ListeClassementsFinauxImposes[i].PositionEquipePhase,
                            0, annee, competition.Regles.ListeClassementsFinauxImposes[i].ConferenceEquipe,
                            competition.Regles.ListeClassementsFinauxImposes[i].GroupeEquipe);


                        // A position with no team (id 0) is skipped, so later imposed teams move
                        // up one place.
                        if (eq > 0)
                        {

                            //et on l'ajoute au classement
                            classement.Add(eq);

                        }
                    }


                }
            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("MettreLesClassementsFinauxImposes"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
            return classement;
        }


        /// <summary>
        /// calcul de la renommée à la fin de la compétition pour le coach
        /// </summary>
        /// <param name="coach">person</param>
        /// <param name="competition">compétition</param>
        /// <param name="position_finale">position finale</param>
        /// <returns>la renommée gagnée</returns>
        private static float GainRenomeeCoachALaFinDeLaCompetition(Person coach, LibMETIER.Competitions.Competition competition, int position_finale)
        {


            // on recalcule la renommee
            int niveausimule = competition.Reputation;
            // This polynomial turns the competition reputation into a gain. For reputation 50:
            // 4.375 - 11.25 + 7.5 + 5.645 + 2.9161 = 9.1861.
            float renomee = Convert.ToSingle(((0.0000007 * Math.Pow(niveausimule, 4)) - (0.00009 * Math.Pow(niveausimule, 3)) + (0.003 * Math.Pow(niveausimule, 2)) + (0.1129 * niveausimule) + 2.9161));
            // on génère une valeur sure la renommée
            if (position_finale == 2)
            {
                // Second place gets half the gain, for example 4.593 for reputation 50.
                renomee = renomee / 2f;
            }
            else if (position_finale != 1)
            {
                renomee = 0;
            }
          
            return renomee;
        }


        /// <summary>
        /// rechercher le classement final de l'équipe dans une compétition
        /// </summary>
        /// <param name="id_equipe">id de l'équipe</param>
        /// <param name="id_championnat">identifiant de la compétition</param>
        /// <param name="annee">année</param>
        /// <returns>le classement final</returns>
        public static short RechercherClassementFinalDepuisEquipeId(int id_equipe, int id_championnat, short annee)
        {
            return Classements_DAO.RechercherClassementFinalDepuisEquipeId(id_equipe, id_championnat, annee);

        }


        /// <summary>
        /// recherche les classements finaux dans la BDD
        /// </summary>
        /// <param name="id_competition">id de la compétition</param>
        /// <param name="annee">année</param>
        /// <returns>les classements finaux</returns>
        public static List<ClassementFinal> RechercherClassementFinalDepuisCompetition(int id_competition, short annee)
        {
            return Classements_DAO.RechercherClassementFinal(id_competition, annee);

        }

        /// <summary>
        /// ajouter le classement final pour une équipe de la compétition
        /// </summary>
        /// <param name="id_competition"></param>
        /// <param name="id_equipe">l'identifiant de l'équipe</param>
        /// <param name="annee">année</param>
        /// <param name="position">la position finale</param>
        /// <param name="phase_elimination">reference à la phase d'élimination</param>
        public static void AjouterClassementEquipeFinal(int id_competition, int id_equipe, short annee,
           short position, byte phase_elimination)
        {
            try
            {


                ClassementFinal c = new ClassementFinal(id_competition, id_equipe, position, annee, phase_elimination);

                Classements_DAO.PersisterClassement(c);
            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterClassementEquipeFinal"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// Rechercher le classement provisoire d'une compétition non terminée en retour de sélection BDD
        /// </summary>
        /// <param name="id_competition">id de la compétition</param>
        /// <param name="annee"> l'année de référence</param>
        /// <returns>le classement final</returns>
        public static List<ClassementFinal> RechercherClassementFinalProvisoireDepuisCompetition(int id_competition, short annee)
        {

            List<ClassementFinal> classements_finaux = new List<ClassementFinal>();
     
            LibMETIER.Competitions.Competition competition = Competitions_SVC.RechercherCompetitionParId(id_competition);
            List<int> classements = new List<int>();
           

            List<Tuple<byte,int>> lstPositionsFinPhases = new List<Tuple<byte, int>>();

            // This is the same phase walk as the final ranking, but nothing is saved. It gives the
            // current order of a competition that is not finished.
            for (int i = competition.Regles.ListePhases.Count - 1; i >= 0; i--)
            {

                classements = competition.Regles.ListePhases[i].RetournerLeClassementFinalDeLaPhase(classements);

                lstPositionsFinPhases.Add(new Tuple<byte,int>((byte) i, classements.Count));
            }

            for (int i = 0; i < classements.Count; i++)
            {
                short position = (short)(i + 1);
               

                // The phase is found the same way as in CreerLeClassementFinal: the first running
                // count that reaches the position.
                byte positionFinalEquipe = lstPositionsFinPhases.Where(u => u.Item2 >= position).FirstOrDefault().Item1;
                classements_finaux.Add(new ClassementFinal(id_competition, classements[i], position, annee, positionFinalEquipe));
             
            }

      

            return classements_finaux;

        }



        /// <summary>
        /// rechercher l'id de l'équipe à partir du classement final
        /// </summary>
        /// <param name="id_competition">id de la competition</param>
        /// <param name="annee">annee actuelle de la ligue en cours</param>
        /// <param name="positionClassement">position dans le classement de l'équipe recherchée</param>
        /// <returns></returns>
        public static int RechercherEquipeAPartirDuClassementFinal(int id_competition, int positionClassement, short annee)
        {
            return Classements_DAO.RechercherEquipeParPositionFinal(id_competition, (byte)positionClassement, annee);

        }

        /// <summary>
        /// mettre à jour le classement victoires et défaites suite à un match ou une FA dans les types de compétitions classique, poules, conférences
        /// </summary>
        /// <param name="id_vic">identifiant du vainqueur</param>
        /// <param name="id_def">identifiant du battu</param>
        /// <param name="cm">Calendrier match</param>
        /// <param name="phase_objet">la phase objet</param>
        public static void MettreAJourLesVictoiresDefaitesApresUnMatch(LibMETIER.Competitions.Competition competition,
            LibMETIER.Calendrier.CalendrierMatch cm, int id_vic, int id_def, PhaseCompetition phase_objet)
        {
            try
            {

                // The year is resolved from the phase passed in, while the updates use cm.IdPhase.
                // These two are expected to match.
                short annee = GetLatestYearFromPhaseOrYearStart(phase_objet);

                // The winner is updated before the loser for every mode. A ranking type not listed
                // here changes nothing.
                switch (phase_objet.TypeClassement)
                {
                    case CLASSEMENT.POULES:

                        UpdateClassementVictoirePoules(id_vic, competition, cm.IdPhase, annee);


                        UpdateClassementDefaitePoules(id_def, competition, cm.IdPhase, annee);
                        break;


                    case CLASSEMENT.CLASSIQUE:

                        //update sur la table classement

                        UpdateClassementVictoireClassique(id_vic, competition, annee, cm.IdPhase);

                        UpdateClassementDefaiteClassique(id_def, competition, annee, cm.IdPhase);
                break;


                    case CLASSEMENT.CONFERENCES:

                        UpdateClassementVictoireConferences(id_vic, competition, cm.IdPhase, annee);


                        UpdateClassementDefaiteConferences(id_def, competition, cm.IdPhase, annee);

                        break;

                }
            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("MettreAJourLesVictoiresDefaitesApresUnMatch"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }




        /// <summary>
        /// rechercher le classement de l'équipe sélectionnée dans sa compétition
        /// </summary>
        /// <param name="id_equipe">id de l'équipe</param>
        /// <param name="id_competition">id de la compétition</param>
        /// <param name="annee">annee de la ligue</param>
        /// <param name="id_phase">id de la phase en cours</param>
        /// <returns>le classement</returns>
        public static Int16 RechercherLeClassementDeLEquipe(int id_equipe, int id_competition, short annee, int id_phase)
        {
            // The default is 1. An unknown competition or phase, or an error, reports first place.
            Int16 classement = 1;
            try
            {
                if (id_competition > 0)
                {


                    PhaseCompetition phaseObjet = LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(id_competition).Regles.RechercherPhaseDepuisId(id_phase, true);

                    if (phaseObjet != null)
                    {
                        classement = RechercherClassementEquipe(phaseObjet, id_equipe, annee);

                    }

                }


            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLeClassementDeLEquipe"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }



            return classement;
        }

        /// <summary>
        /// Rechercher le classement en solo d'une équipe dans une phase en fonction du type de classement
        /// </summary>
        /// <param name="phase">la phase</param>
        /// <param name="id_equipe">l'identifiant de l'équipe recherchée</param>
        /// <param name="annee">année</param>
        /// <returns>la position du classement de l'équipe</returns>
        public static Int16 RechercherClassementEquipe(PhaseCompetition phase, int id_equipe, short annee)
        {
            // The default is 0 when the ranking type is not listed or the lookup throws.
            Int16 classement = 0;



            try
            {
                switch (phase.TypeClassement)
                {
                    case CLASSEMENT.CLASSIQUE:

                        classement = Classements_DAO.RechercherPositionClassique(phase.IdCompetition, id_equipe, annee, phase.Id);

                        break;

                    case CLASSEMENT.CONFERENCES:
                        classement = Classements_DAO.RechercherPositionConference(id_equipe, phase.IdCompetition, annee, phase.Id);

                        break;

                    case CLASSEMENT.POULES:

                        classement = Classements_DAO.RechercherPositionPoule(id_equipe, phase.IdCompetition, annee, phase.Id);

                        break;
                }
            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherClassementEquipe"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
            return classement;
        }

        /// <summary>
        /// recherche tous les classements de la phase suivant le mode de classement
        /// </summary>
        /// <param name="phase">la phase</param>
        /// <param name="gerer_les_egalites">avec ou sans gestion des égalités</param>
        /// <param name="annee">l'année pour la recherche dans la BDD</param>
        /// <returns>la liste des classements de la phase</returns>
        public static List<Classement> RechercherTousLesClassementsDeLaPhase(PhaseCompetition phase, bool gerer_les_egalites = false, short annee = 0)
        {

            List<Classement> classement_phase = new List<Classement>();

            

            // Year 0 means use the competition's latest or start year.
            if (annee == 0)
            {
                annee = GetLatestYearFromCompetitionOrYearStart(phase.IdCompetition);
            }

            switch (phase.TypeClassement)
            {
                case CLASSEMENT.CLASSIQUE:

                    classement_phase = RechercherLesClassementsClassiques(phase.IdCompetition, annee,phase.Id).Cast<Classement>().ToList();

                    break;

                case CLASSEMENT.CONFERENCES:
                    classement_phase = RechercherTousLesClassementsDeLaPhaseConference(phase, annee).Cast<Classement>().ToList();

                    break;

                case CLASSEMENT.POULES:

                    classement_phase = RechercherTousLesClassementsDeLaPhasePoules(phase, annee).Cast<Classement>().ToList();

                    break;
            }

            // Tie-breaking is optional. Without it, the rows keep the order the database returned.
            if (gerer_les_egalites)
            {
                classement_phase = TrierLEgalite(classement_phase, phase);
            }


            return classement_phase;


        }

        /// <summary>
        /// rechecher le classement d'une compétition avec la phase ouverte ou le classement final
        /// </summary>
        /// <param name="id_competition">la compétition</param>
        /// <returns></returns>
        public static List<Classement> RechercherLeClassementDeLaCompetition(int id_competition, int id_phase)
        {
            //on recherche le classement correspondant au dernier état du championnat 
            List<Classement> classement = new List<Classement>();


            // Phase id 255 asks for the overall standing. It is final if the competition progress
            // is 255, and provisional otherwise.
            if (id_phase == 255)
            {
                if (LibSVC.Competitions.Competitions_SVC.RechercherAvancementDeLaCompetition(id_competition) == 255)
                {
                    classement = RechercherClassementFinalDepuisCompetition(id_competition, GetLatestYearFromCompetitionOrYearStart(id_competition)).Cast<Classement>().ToList();
                }
                else
                {
                    classement = RechercherClassementFinalProvisoireDepuisCompetition(id_competition, GetLatestYearFromCompetitionOrYearStart(id_competition)).Cast<Classement>().ToList();
                }
            }
            else
            {
                // The tie-break is always applied for a single phase, so the order matches the one
                // shown during ranking.
                classement = RechercherTousLesClassementsDeLaPhase(LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(id_competition).Regles.RechercherPhaseDepuisId(id_phase, true), true);

            }



            return classement;


        }


        /// <summary>
        /// rechercher l'id de l'équipe depuis l'id du classement sélectionné
        /// </summary>
        /// <param name="competition">la phase de la compétition</param>
        /// <param name="position">la position du classement de l'équipe</param>
        /// <param name="annee">l'année</param>
        /// <returns></returns>
        public static int RechercherEquipeIdClassementDepuisPosition(PhaseCompetition phase, short position, byte type_position, short annee, int id_conference, int groupe)
        {
            int id_equipe = 0;

            try
            {
                if(phase is PhaseClassement)
                {
                    switch (type_position)
                    {

                        case GAMEPLAY.CLASSEMENTS.TYPE_POSITION_CLASSEMENT_GENERAL:

                            List<Classement> classements = RechercherTousLesClassementsDeLaPhase(phase, true);

                            // Positions are 1-based. A position past the end leaves the id at 0.
                            if (position <= classements.Count)
                            {
                                id_equipe = classements[position - 1].IdEquipe;
                            }
                            break;

                        case GAMEPLAY.CLASSEMENTS.TYPE_POSITION_CLASSEMENT_CONFERENCE:


                            // In the conference position type, the team is filtered by its
                            // ChampionnatId, which is compared with id_conference.
                            List<Classement> classementsConference = RechercherTousLesClassementsDeLaPhase(phase, true).Where(u => LibSVC.Equipes.EquipesClubs_SVC.RechercherEquipeParId(u.IdEquipe).ChampionnatId == id_conference).ToList();

                            if (position <= classementsConference.Count)
                            {
                                id_equipe = classementsConference[position - 1].IdEquipe;
                            }
                            break;



                        default:

                            // Any other position type uses the stored position for the phase's
                            // ranking mode.
                            switch (phase.TypeClassement)
                            {
                                case CLASSEMENT.CLASSIQUE:
                                    id_equipe = Classements_DAO.RechercherEquipeParPositionClassique(phase.IdCompetition, position, annee, phase.Id);
                                    break;

                                case CLASSEMENT.CONFERENCES:
                                    id_equipe = Classements_DAO.RechercherEquipeParPositionConference(phase.IdCompetition, position, annee, phase.Id, id_conference);
                                    break;

                                case CLASSEMENT.POULES:
                                    id_equipe = Classements_DAO.RechercherEquipeParPositionPoule(phase.IdCompetition, position, (byte)groupe, annee, phase.Id);
                                    break;

                            }
                            break;
                    }
                }else if(phase is PhaseElimination)
                {
                    List<Classement> classements = phase.RechercherLeClassementDeLaPhase(id_conference, groupe);

                    // In an elimination phase, a row that already has this exact position wins
                    // over the list order.
                    Classement classement_recherche = classements.Where(u => u.Position == position).FirstOrDefault();

                    if (classement_recherche != null)
                    {
                        //il y avait déjà un classement (donc ce doit être un classement bis)
                        id_equipe = classement_recherche.IdEquipe;

                    }
                    else if (classements.Count >= position)
                    {
                        // Otherwise the position is taken as a 1-based index in the list.
                        id_equipe = classements[position - 1].IdEquipe;
                    }
                }
            }
            catch (Exception e)
            {
                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherEquipeIdClassementDepuisPosition"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
            return id_equipe;

        }

        /// <summary>
        /// rechercher le classement de l'équipe sélectionnée dans sa compétition
        /// </summary>
        /// <param name="id_equipe">id de l'équipe</param>
        /// <param name="id_competition">id de la compétition</param>
        /// <param name="annee">annee de la ligue</param>
        /// <returns>le classement</returns>
        public static Classement RechercherLeClassementDeLEquipe(int id_competition, short annee, int id_equipe)
        {
            Classement classement = null;



            try
            {
                if (id_competition > 0)
                {
                    LibMETIER.Competitions.Competition competition = LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(id_competition);
                    // The progress value is used directly as a phase index.
                    byte etat_avancement_championnat = LibSVC.Competitions.Competitions_SVC.RechercherAvancementDeLaCompetition(id_competition);
                    //categorie de la phase
                    classement = RechercherLeClassementDeLEquipe(competition.Regles.RechercherPhaseDepuisIndex(etat_avancement_championnat), annee, id_equipe);


                }


            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLeClassementDeLEquipe"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }



            return classement;
        }


        /// <summary>
        /// rechercher le classement de l'équipe sélectionnée dans sa phase en cours
        /// </summary>
        /// <param name="id_equipe">id de l'équipe</param>
        /// <param name="id_competition">id de la compétition</param>
        /// <param name="annee">annee de la ligue</param>
        /// <returns>le classement</returns>
        public static Classement RechercherLeClassementDeLEquipe(PhaseCompetition phase_objet, short annee, int id_equipe)
        {
            Classement classement = null;



            try
            {


                switch (phase_objet.TypeClassement)
                {
                    case CLASSEMENT.CLASSIQUE:

                        classement = RechercherClassementClassique(phase_objet.IdCompetition, id_equipe, phase_objet.Id, annee);

                        break;

                    case CLASSEMENT.CONFERENCES:

                        classement = RechercherClassementConference(phase_objet.IdCompetition, id_equipe, phase_objet.Id, annee);

                        break;

                    case CLASSEMENT.POULES:

                        classement = RechercherClassementPoule(phase_objet.IdCompetition,
                            id_equipe, phase_objet.Id, annee);
                        break;
                }


            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLeClassementDeLEquipe"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }



            return classement;
        }

        /// <summary>
        /// recherche le nombre de victoires d'une équipe dans une compétition
        /// </summary>
        /// <param name="id_equipe">id de l'équipe</param>
        /// <param name="id_competition">id de la compétition</param>
        /// <param name="annee">annee de la ligue</param>
        /// <returns>le nombre de victoires de l'équipe dans la compétition</returns>
        public static int RechercherNombreDeVictoiresDeLEquipeDansLaCompetition(int id_equipe, int id_competition, short annee_debut)
        {
            return LibDAO.Calendriers.Calendrier_DAO.RechercherNombreDeVictoiresDeLEquipeDansLaCompetition(id_equipe, id_competition, annee_debut);
        }

        /// <summary>
        /// recherche le nombre de défaites d'une équipe dans une compétition
        /// </summary>
        /// <param name="id_equipe">id de l'équipe</param>
        /// <param name="id_competition">id de la compétition</param>
        /// <param name="annee">annee de la ligue</param>
        /// <returns>le nombre de défaites de l'équipe dans la compétition</returns>
        public static int RechercherNombreDeDefaitesDeLEquipeDansLaCompetition(int id_equipe, int id_competition, short annee_debut)
        {
            return LibDAO.Calendriers.Calendrier_DAO.RechercherNombreDeDefaitesDeLEquipeDansLaCompetition(id_equipe, id_competition, annee_debut);
        }


        /// <summary>
        /// calculer le classement général de la compétition pour la journée
        /// </summary>
        /// <param name="competition">competition de la ligue active</param>
        public static void DoClassement(LibMETIER.Competitions.Competition competition)
        {
            try
            {


                // The phase to rank is chosen from the competition's progress value. A null phase
                // does nothing.
                LibMETIER.Competitions.Phases.PhaseCompetition phaseObjet = competition.Regles.RechercherPhaseDepuisIndex(LibSVC.Competitions.Competitions_SVC.RechercherAvancementDeLaCompetition(competition.Id));


                if (phaseObjet != null)
                {

                    if (phaseObjet.TypeClassement != CLASSEMENT.SANS_CLASSEMENT)
                    {
                        // Two competitions have their own ranking flows. All others follow the
                        // phase's ranking type, and conference types do nothing in that branch.
                        switch (competition.Id)
                        {
                            case GAMEPLAY.COMPETITIONS.ID_ASB_LIGUE:
                                // Divisions are ranked before conferences, because conference
                                // history stores the division position.
                                FaireLeClassementDesDivisions(competition.Id, phaseObjet.Id);
                                FaireLeClassementDesConferences(competition.Id, phaseObjet.Id);

                                break;
                            case GAMEPLAY.COMPETITIONS.ID_NCAA:
                                FaireLeClassementDesConferencesNCAA(competition.Id, phaseObjet.Id);
                                break;

                            default:
                                switch (phaseObjet.TypeClassement)
                                {
                                    case CLASSEMENT.CLASSIQUE:

                                        FaireLeClassementClassique((PhaseClassement)phaseObjet);

                                        break;

                                    case CLASSEMENT.POULES:
                                        DoClassementPoules((PhaseClassement)phaseObjet);

                                        break;
                                }
                                break;

                        }
                    }
                }
            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("DoClassement"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// faire les classements de chaque championnat du pays de la ligue
        /// </summary>
        public static void MettreAJourTousLesClassements(int debut)
        {
            // All ranking writes share one transaction. The commit in finally runs even after a
            // logged exception, so the partial writes are kept.
            SQLiteTransaction _transaction = Connexion_Bdd.CommencerTransaction();
            try
            {
                List<CompetitionClub> competitionsClubs = LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherToutesLesCompetitions(true);

                for (int i = 0; i < competitionsClubs.Count; i++)
                {

                    // debut == 1 forces every competition to be ranked, whether or not it is
                    // flagged.
                    if (Competitions_Memoire.DoitOnFaireLeClassementDeCetteCompetition(competitionsClubs[i].Id) || debut == 1)
                    {
                        LibSVC.Classements.Classements_SVC.DoClassement(competitionsClubs[i]);




                        // Daily awards are skipped on the forced first pass.
                        if (debut != 1)
                        {
                            LibSVC.Recompenses.Recompenses_SVC.GenererRecompensesJourneesPourLaCompetition(competitionsClubs[i].Id);
                        }

                        if (competitionsClubs[i].Id == LibMEMOIRE.Partie.Partie_Memoire.LigueJoueur)
                        {
                            // This tells the screen layer that the player's league ranking
                            // changed.
                            Classement_a_change = 1;
                        }



                        Competitions_Memoire.LeClassementAEteFait(competitionsClubs[i].Id);
                    }

                }

                //pour les compétitions internationales
                List<CompetitionInternationale> competitionsInternationales = LibSVC.Competitions.Nationales.CompetitionsNationales_SVC.RechercherToutesLesCompetitions();

                for (int i = 0; i < competitionsInternationales.Count; i++)
                {
                    if (Competitions_Memoire.DoitOnFaireLeClassementDeCetteCompetition(competitionsInternationales[i].Id) || debut == 1)
                    {
                        LibSVC.Classements.Classements_SVC.DoClassement(competitionsInternationales[i]);

                        Competitions_Memoire.LeClassementAEteFait(competitionsInternationales[i].Id);


                    }

                }

            }
            catch (Exception e)
            {

                Helper.Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("MettreAJourTousLesClassements"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
            finally
            {
                Connexion_Bdd.CommiterTransaction(_transaction);
            }




        }

        #endregion

        #endregion
    }
}
