/*
 * Static service over the in-memory club teams held in EquipesClubs_Memoire: ListeEquipe stores
 * the team objects and CorrespondanceIdEquipe maps a team id to its index in that list. Nearly
 * every method resolves ids through RechercherEquipeParId on that shared state. Query methods
 * filter the list by sex, age category, activity, playability or recruitment type, or follow
 * association links between teams (link types 1 and 2). Mutating methods change the in-memory
 * object first and then persist through EquipeClub_DAO or other DAO classes. Most methods catch
 * exceptions, log them through Monitoring.Exception and return an empty or default result.
 */
using LibBDD;
using LibCONSTANTES;
using LibCONSTANTES.Competitions.Clubs;
using LibDAO.Competitions.Clubs;
using LibDAO.Equipes;
using LibDAO.Equipes.Clubs;
using LibDAO.Images;
using LibDAO.Joueurs;
using LibDAO.Tactiques;
using LibLOCA;
using LibMEMOIRE;
using LibMEMOIRE.Equipes;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Phases;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Salle;
using LibMETIER.Equipes.Staffs;
using LibMETIER.Evenements;
using LibMETIER.Geographie;
using LibMETIER.Images;
using LibMETIER.Joueurs;
using LibMETIER.Statistiques;
using LibMETIER.Tactiques;
using LibSVC.Classements;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Comparaisons;
using LibSVC.Contrats;
using LibSVC.Design;
using LibSVC.Equipes.Clubs;
using LibSVC.Evenements;
using LibSVC.Geographie;
using LibSVC.Images;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibSVC.Persons;
using LibSVC.Statistiques;
using LibSVC.Tactiques;
using LibTRANSVERSE;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace LibSVC.Equipes
{
    /// <summary>
    /// Classe de service des équipes de clubs
    /// </summary>
    public class EquipesClubs_SVC
    {
        /// <summary>
        /// Prefix for the Monitoring.Exception messages in most catch blocks below, joined to the
        /// method name by " &gt; "; InstancierEquipe writes its own literal prefix instead.
        /// </summary>
        public const string nomClasse = "EquipesClubs_SVC";

        /// <summary>
        /// Fait renvoyer l'équipe du club avec des vraies données
        /// </summary>
        /// <param name="equ">Equipe du club sans données</param>
        /// <returns>Equipe du club avec les données</returns>
        public static EquipeClub InstancierEquipe(EquipeClub equ, List<StatistiqueComplementaireEquipe> statsComplementaires)
        {
            // The order matters: the stats are attached first, then UpdateNbEtrangers recounts
            // foreign players from ChampionnatId and ListeJoueurs, and the hall is resolved last,
            // possibly from an associated team. Both helpers have their own handlers, so this one
            // mainly catches a failure of the first assignment, such as a null equ. The object
            // passed in is changed in place and returned.
            try
            {
                equ.StatsComplementaires = statsComplementaires;
                UpdateNbEtrangers(equ);
                InstancierSalleEquipe(equ);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "Equipes_SVC > " + MethodInfoHelper.GetCurrentMethod("InstancierEquipe"), Partie_Memoire.DateActuelle);
            }

            return equ;
        }

        /// <summary>
        /// Instancie les données de la salle d'une équipe
        /// </summary>
        /// <param name="equ"></param>
        public static void InstancierSalleEquipe(EquipeClub equ)
        {
            try
            {
                // A team with an associated team (IdEquipeAssociee > 0) takes that team's Salle
                // instead of loading its own, so linked teams report the same hall. If the
                // associated id is not in memory, RechercherEquipeParId returns null, the property
                // access throws and the catch below installs a default hall.
                if (equ.IdEquipeAssociee > 0)
                {
                    equ.Salle = RechercherEquipeParId(equ.IdEquipeAssociee).Salle;
                }
                else if (equ.Salle == null)
                {
                    // Without an association, the hall is built from IdEquipe and IdSalle only
                    // when none is attached yet, so a second call keeps the first hall.
                    equ.Salle = new SalleXML(equ.IdEquipe, equ.IdSalle);
                }
            }
            catch
            {
                // A failure in the lookup or in SalleXML construction falls back to the default
                // hall for the same ids, so the team gets a default hall rather than none.
                equ.Salle = SalleXML.initDefaultSalle(equ.IdEquipe, equ.IdSalle);
            }
        }

        //recherche infos équipe
        /// <summary>
        /// Recherche une équipe de club en fonction de l'id
        /// </summary>
        /// <param name="idt">Id de l'équipe</param>
        /// <returns>Equipe de club</returns>
        public static EquipeClub RechercherEquipeParId(int idt)
        {
            try
            {
                // CorrespondanceIdEquipe maps a team id to its position in ListeEquipe, and the
                // value is cast to int before indexing. The map must stay in step with the list,
                // which AddTeamDataEditor ensures by recording Count - 1 right after appending. An
                // id missing from the map, or any exception during the lookup, gives null. Many
                // callers below use the result without a check, so an unknown id shows up there as
                // a NullReferenceException.
                if (EquipesClubs_Memoire.CorrespondanceIdEquipe.ContainsKey(idt))
                {
                    return EquipesClubs_Memoire.ListeEquipe[(int)EquipesClubs_Memoire.CorrespondanceIdEquipe[idt]];
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Recherche la compétition d'une équipe
        /// </summary>
        /// <param name="idt">Id de l'équipe</param>
        /// <returns>Compétition</returns>
        public static CompetitionClub RechercherChampionnatFromIdDeLEquipe(int idt)
        {
            // The team lookup is not guarded, so an unknown team id throws from
            // RechercherChampionnatIdFromEquipe. A team whose ChampionnatId is 0 or negative
            // returns null without querying the competitions.
            int idchampionnat = RechercherChampionnatIdFromEquipe(idt);

            if (idchampionnat > 0)
            {
                return CompetitionsClubs_SVC.RechercherCompetitionParId(idchampionnat);
            }

            return null;
        }

        /// <summary>
        /// Recherche la liste des équipes d'un championnat
        /// </summary>
        /// <param name="idc">Id du championnat</param>
        /// <returns>Liste d'équipes</returns>
        public static List<EquipeClub> RechercherEquipeParChampionnat(int idc)
        {
            List<EquipeClub> listeEquipes = new List<EquipeClub>();

            // A competition id of 0 or less gives an empty list. Otherwise each id in the
            // competition's ListEquipes is resolved in order. Ids missing from memory add null
            // entries, so the result always has the same length as ListEquipes.
            if (idc > 0)
            {
                CompetitionClub competition = CompetitionsClubs_SVC.RechercherCompetitionParId(idc);

                for (int i = 0; i < competition.ListEquipes.Count; i++)
                {
                    listeEquipes.Add(RechercherEquipeParId(competition.ListEquipes[i]));
                }
            }

            return listeEquipes;
        }

        /// <summary>
        /// Recherche la liste des équipes d'un pays
        /// </summary>
        /// <param name="id_pays">Id du pays</param>
        /// <returns>Liste d'équipes</returns>
        public static List<EquipeClub> RechercherToutesLesEquipesDuPays(int id_pays, byte sexe, byte categorie_age_calendrier = 100)
        {
            // Membership is decided by the country object's EstCeQueLaNationaliteEstContenue on
            // each team's PaysId. The value 100 works as a wildcard for both sexe and
            // categorie_age_calendrier. Example: sexe 100 with the default category returns every
            // team of the country, while sexe 1 with category 0 keeps only teams whose Sexe is 1
            // and CategorieAgeCalendrier is 0.
            Pays nationalite_recherche = Pays_SVC.RechercherPaysParId(id_pays);
            List<EquipeClub> listeEquipes = new List<EquipeClub>();

            for (int i = 0; i < EquipesClubs_Memoire.ListeEquipe.Count; i++)
            {
                if (nationalite_recherche.EstCeQueLaNationaliteEstContenue(EquipesClubs_Memoire.ListeEquipe[i].PaysId))
                {
                    if (sexe == 100 || EquipesClubs_Memoire.ListeEquipe[i].Sexe == sexe)
                    {
                        if (categorie_age_calendrier == 100 || categorie_age_calendrier == EquipesClubs_Memoire.ListeEquipe[i].CategorieAgeCalendrier)
                        {
                            listeEquipes.Add(EquipesClubs_Memoire.ListeEquipe[i]);
                        }
                    }
                }
            }

            return listeEquipes;
        }
        /// <summary>
        /// Recherche la liste des équipes d'un pays pour une catégorie d'âge
        /// </summary>
        /// <param name="id_pays">Id du pays</param>
        /// <returns>Liste d'équipes</returns>
        public static List<EquipeClub> RechercherToutesLesEquipesDuPaysParCategorieAge(int id_pays, byte sexe, byte categorie_age)
        {
            // Same scan as RechercherToutesLesEquipesDuPays, but categorie_age is compared
            // strictly. 100 is still a wildcard for sexe but not for the category, so a category
            // of 100 matches only teams whose CategorieAgeCalendrier is itself 100.
            Pays nationalite_recherche = Pays_SVC.RechercherPaysParId(id_pays);
            List<EquipeClub> listeEquipes = new List<EquipeClub>();

            for (int i = 0; i < EquipesClubs_Memoire.ListeEquipe.Count; i++)
            {
                if (nationalite_recherche.EstCeQueLaNationaliteEstContenue(EquipesClubs_Memoire.ListeEquipe[i].PaysId))
                {
                    if (sexe == 100 || EquipesClubs_Memoire.ListeEquipe[i].Sexe == sexe)
                    {
                        if (categorie_age == EquipesClubs_Memoire.ListeEquipe[i].CategorieAgeCalendrier)
                        {
                            listeEquipes.Add(EquipesClubs_Memoire.ListeEquipe[i]);
                        }
                    }
                }
            }

            return listeEquipes;
        }

        /// <summary>
        /// Recherche les ids des équipes d'un championnat
        /// </summary>
        /// <param name="idc"></param>
        /// <returns></returns>
        public static List<int> RechercherEquipeIdParChampionnat(int idc, bool bdd)
        {
            // With bdd set, the ids come from EquipeClub_DAO. Otherwise the competition's
            // in-memory ListEquipes is returned as the same List instance, so adding or removing
            // ids in the result changes the competition itself.
            if (bdd)
            {
                return EquipeClub_DAO.RechercherEquipeIdParChampionnat(idc);
            }

            return CompetitionsClubs_SVC.RechercherCompetitionParId(idc).ListEquipes;
        }

        /// <summary>
        /// Vérifie si l'équipe appartient au championnat NBA
        /// </summary>
        /// <param name="id_eq"></param>
        /// <returns></returns>
        public static bool EquipeAppartenantAuChampNBA(int id_eq)
        {
            // Tests membership in the fixed id collection NBA_CONSTANTES.IDT_EQUIPES; the team's
            // ChampionnatId is not consulted.
            return NBA_CONSTANTES.IDT_EQUIPES.Contains(id_eq);
        }

        /// <summary>
        /// Recherche le nb de joueurs dans une équipe
        /// </summary>
        /// <param name="idt"></param>
        /// <returns></returns>
        public static int RechercherNbJoueursDansEquipe(int idt)
        {
            // Counts the ids in ListeJoueurs, so players at disposal (ListeJoueursADisposition)
            // are not included. An unknown id throws because the lookup result is used unchecked.
            return RechercherEquipeParId(idt).ListeJoueurs.Count;
        }

        /// <summary>
        /// Recherche l'id du championnat d'une équipe
        /// </summary>
        /// <param name="idt"></param>
        /// <returns></returns>
        public static int RechercherChampionnatIdFromEquipe(int idt)
        {
            // Returns the championship id stored on the team object, which
            // ModifierChampionnatEquipeClub keeps current; unknown ids throw.
            return RechercherEquipeParId(idt).ChampionnatId;
        }

        /// <summary>
        /// Recherche le pays d'une équipe
        /// </summary>
        /// <param name="idEquipe"></param>
        /// <returns></returns>
        public static int RechercherIDPaysEquipe(int idEquipe)
        {
            // Unlike the other lookups, this scans ListeEquipe linearly instead of using
            // CorrespondanceIdEquipe. When no team matches, FirstOrDefault returns null and
            // reading PaysId throws.
            return EquipesClubs_Memoire.ListeEquipe.Where(u => u.IdEquipe == idEquipe).FirstOrDefault().PaysId;
        }

        /// <summary>
        /// Recherche les équipes qui ont des équipes de jeunes associées
        /// </summary>
        /// <param name="isActive"></param>
        /// <param name="jouable"></param>
        /// <returns></returns>
        public static List<EquipeClub> RechercherToutesLesEquipesQuiOntDesEquipesJeunesAssociees(bool isActive, bool jouable, bool inclureNotreEquipe = true)
        {
            List<EquipeClub> listeEquipe = new List<EquipeClub>();

            for (int i = 0; i < EquipesClubs_Memoire.ListeEquipe.Count; i++)
            {
                // Only non-null entries with a positive IdEquipe are considered. A team qualifies
                // when it has at least one type 1 link in EquipesAssociees. The jouable and
                // isActive flags narrow the result only when true. Setting inclureNotreEquipe to
                // false drops the team whose id equals Partie_Memoire.Equipe_id.
                if (EquipesClubs_Memoire.ListeEquipe[i] != null && EquipesClubs_Memoire.ListeEquipe[i].IdEquipe > 0)
                {
                    // EstCeQuUneEquipeEstJouable runs only when jouable is true, because the ||
                    // short-circuits.
                    if (!jouable || Equipes_SVC.EstCeQuUneEquipeEstJouable(EquipesClubs_Memoire.ListeEquipe[i]))
                    {
                        if (!isActive || EquipesClubs_Memoire.ListeEquipe[i].IsEquipeActive)
                        {
                            if (EquipesClubs_Memoire.ListeEquipe[i].EquipesAssociees.Where(u => u.TypeAssociation == 1).Count() > 0)
                            {
                                if (inclureNotreEquipe || EquipesClubs_Memoire.ListeEquipe[i].IdEquipe != Partie_Memoire.Equipe_id)
                                {
                                    listeEquipe.Add(EquipesClubs_Memoire.ListeEquipe[i]);
                                }
                            }
                        }
                    }
                }
            }

            return listeEquipe;
        }

        /// <summary>
        /// Recherche toutes les équipes associée d'une équipe
        /// </summary>
        /// <param name="equipe"></param>
        /// <returns></returns>
        public static List<EquipeClub> RechercherToutesLesEquipesAssociees(Equipe equipe)
        {
            List<EquipeClub> listeEquipe = new List<EquipeClub>();

            // Each direct link adds its own team. A type 2 link is also followed down the chain of
            // first type 2 links, and the teams found there are added before the directly linked
            // team. Example: A links B with type 2, B links C and C links D, both type 2; for A
            // the result is [C, D, B]. A type 1 link adds only its own team.
            for (int i = 0; i < equipe.EquipesAssociees.Count; i++)
            {
                EquipeClub equipeAssociee = RechercherEquipeParId(equipe.EquipesAssociees[i].IdEquipe);
                if (equipe.EquipesAssociees[i].TypeAssociation == 2)
                {
                    if (equipeAssociee.EquipesAssociees.Where(u => u.TypeAssociation == 2).Count() > 0)
                    {
                        EquipeClub equipeAssocieeReserve = RechercherEquipeParId(equipeAssociee.EquipesAssociees.Where(u => u.TypeAssociation == 2).FirstOrDefault().IdEquipe);

                        listeEquipe.Add(equipeAssocieeReserve);

                        // The walk continues until it reaches a team with no type 2 link, taking
                        // the first such link at each step and appending every team it meets.
                        while (equipeAssocieeReserve.EquipesAssociees.Where(u => u.TypeAssociation == 2).Count() > 0)
                        {
                            equipeAssocieeReserve = RechercherEquipeParId(equipeAssocieeReserve.EquipesAssociees.Where(u => u.TypeAssociation == 2).FirstOrDefault().IdEquipe);
                            listeEquipe.Add(equipeAssocieeReserve);
                        }
                    }
                }
                // Appended for every link type, after any reserve chain collected above; an id
                // missing from memory adds null here.
                listeEquipe.Add(equipeAssociee);
            }

            return listeEquipe;
        }

        /// <summary>
        /// Recherche toutes les équipes
        /// </summary>
        /// <param name="isActive"></param>
        /// <param name="jouable"></param>
        /// <returns></returns>
        public static List<EquipeClub> RechercherToutesLesEquipes(byte sexe, bool isActive, bool jouable)
        {
            List<EquipeClub> listeEquipe = new List<EquipeClub>();

            // The filters apply in sequence: null entries and non-positive ids are dropped, sexe
            // 100 matches every sex, and the isActive and jouable flags filter only when true.
            for (int i = 0; i < EquipesClubs_Memoire.ListeEquipe.Count; i++)
            {
                if (EquipesClubs_Memoire.ListeEquipe[i] != null)
                {
                    if (sexe == 100 || sexe == EquipesClubs_Memoire.ListeEquipe[i].Sexe)
                    {
                        if (EquipesClubs_Memoire.ListeEquipe[i].IdEquipe > 0)
                        {
                            if (!isActive || EquipesClubs_Memoire.ListeEquipe[i].IsEquipeActive)
                            {
                                if (!jouable || Equipes_SVC.EstCeQuUneEquipeEstJouable(EquipesClubs_Memoire.ListeEquipe[i]))
                                {
                                    listeEquipe.Add(EquipesClubs_Memoire.ListeEquipe[i]);
                                }
                            }
                        }
                    }
                }
            }

            return listeEquipe;
        }

        /// <summary>
        /// Recherche les équipes selon le type de recrutement
        /// </summary>
        /// <param name="isActive"></param>
        /// <param name="type_recrutement"></param>
        /// <returns></returns>
        public static List<EquipeClub> RechercherToutesLesEquipesSelonTypeRecrutement(byte sexe, bool isActive, bool inclure_jouables, bool inclure_non_jouables, byte type_recrutement, bool inclure_notre_equipe = false)
        {
            // Wraps the single recruitment type in a one-element list. Both overloads default
            // inclure_notre_equipe to false, so the player's team is excluded unless requested.
            return RechercherToutesLesEquipesSelonTypeRecrutement(sexe, isActive, inclure_jouables, inclure_non_jouables, new List<byte>() { type_recrutement }, inclure_notre_equipe);
        }
        /// <summary>
        /// Recherche les équipes selon les types de recrutement
        /// </summary>
        /// <param name="isActive"></param>
        /// <param name="types_recrutement"></param>
        /// <returns></returns>
        public static List<EquipeClub> RechercherToutesLesEquipesSelonTypeRecrutement(byte sexe, bool isActive, bool inclure_jouable, bool inclure_non_jouable, List<byte> types_recrutement, bool inclure_notre_equipe = false)
        {
            List<EquipeClub> listeEquipe = new List<EquipeClub>();

            for (int i = 0; i < EquipesClubs_Memoire.ListeEquipe.Count; i++)
            {
                if (EquipesClubs_Memoire.ListeEquipe[i] != null)
                {
                    if (sexe == 100 || sexe == EquipesClubs_Memoire.ListeEquipe[i].Sexe)
                    {
                        // The recruitment type must be one of the requested values, so an empty
                        // types_recrutement list returns no teams.
                        if (types_recrutement.Contains(EquipesClubs_Memoire.ListeEquipe[i].TypeRecrutement) && EquipesClubs_Memoire.ListeEquipe[i].IdEquipe > 0)
                        {
                            if (!isActive || EquipesClubs_Memoire.ListeEquipe[i].IsEquipeActive)
                            {
                                // inclure_jouable and inclure_non_jouable choose which side of
                                // EstCeQuUneEquipeEstJouable to keep. With both true, every team
                                // passing the other filters is returned; with both false, the list
                                // is empty. Unlike RechercherToutesLesEquipes, the playability
                                // check runs for every team that reaches this point.
                                bool est_jouable = Equipes_SVC.EstCeQuUneEquipeEstJouable(EquipesClubs_Memoire.ListeEquipe[i]);
                                if ((inclure_jouable && est_jouable) || (inclure_non_jouable && !est_jouable))
                                {
                                    listeEquipe.Add(EquipesClubs_Memoire.ListeEquipe[i]);
                                }
                            }
                        }
                    }
                }
            }
            // The player's team is removed after the scan, and only when a player team exists
            // (Equipe_id > 0); RemoveAll drops every entry with that id.
            if (!inclure_notre_equipe && Partie_Memoire.Equipe_id > 0)
            {
                listeEquipe.RemoveAll(u => u.IdEquipe == Partie_Memoire.Equipe_id);
            }

            return listeEquipe;
        }

        /// <summary>
        /// Recherche les équipes non jouables
        /// </summary>
        /// <param name="isActive"></param>
        /// <returns></returns>
        public static List<EquipeClub> RechercherToutesLesEquipesNonJouables(byte sexe, bool isActive)
        {
            List<EquipeClub> listeEquipe = new List<EquipeClub>();

            for (int i = 0; i < EquipesClubs_Memoire.ListeEquipe.Count; i++)
            {
                if (EquipesClubs_Memoire.ListeEquipe[i] != null)
                {
                    if (sexe == 100 || sexe == EquipesClubs_Memoire.ListeEquipe[i].Sexe)
                    {
                        if (EquipesClubs_Memoire.ListeEquipe[i].IdEquipe > 0)
                        {
                            if (!isActive || EquipesClubs_Memoire.ListeEquipe[i].IsEquipeActive)
                            {
                                // Same filtering as RechercherToutesLesEquipes with the
                                // playability test inverted: only teams for which
                                // EstCeQuUneEquipeEstJouable returns false are kept.
                                if (!Equipes_SVC.EstCeQuUneEquipeEstJouable(EquipesClubs_Memoire.ListeEquipe[i]))
                                {
                                    listeEquipe.Add(EquipesClubs_Memoire.ListeEquipe[i]);
                                }
                            }
                        }
                    }
                }
            }

            return listeEquipe;
        }

        /// <summary>
        /// Recherche les ids de toutes les équipes
        /// </summary>
        /// <param name="isActive"></param>
        /// <returns></returns>
        public static List<int> RechercherToutesLesEquipesId(bool bdd, bool isActive)
        {
            List<int> listeEquipe = new List<int>();

            for (int i = 0; i < EquipesClubs_Memoire.ListeEquipe.Count; i++)
            {
                if (EquipesClubs_Memoire.ListeEquipe[i] != null && EquipesClubs_Memoire.ListeEquipe[i].IdEquipe > 0)
                {
                    // Ids come from the in-memory list. With isActive false, every non-null team
                    // with a positive id is returned; with isActive true, only the active ones.
                    if (EquipesClubs_Memoire.ListeEquipe[i].IsEquipeActive || isActive == false)
                    {
                        listeEquipe.Add(EquipesClubs_Memoire.ListeEquipe[i].IdEquipe);
                    }
                }
            }

            return listeEquipe;
        }

        /// <summary>
        /// Recherche les équipes sans coachs
        /// </summary>
        /// <returns></returns>
        public static List<EquipeClub> RechercherEquipeSansCoachs()
        {
            List<EquipeClub> listeEquipe = new List<EquipeClub>();

            try
            {
                // The scan starts at index 1, so the entry at index 0 of ListeEquipe is never
                // examined. A team qualifies when its CoachId is 0 and it is active; inactive
                // teams without a coach are not returned.
                for (int i = 1; i < EquipesClubs_Memoire.ListeEquipe.Count; i++)
                {
                    if (EquipesClubs_Memoire.ListeEquipe[i] != null && EquipesClubs_Memoire.ListeEquipe[i].CoachId == 0 && EquipesClubs_Memoire.ListeEquipe[i].IsEquipeActive)
                    {
                        listeEquipe.Add(EquipesClubs_Memoire.ListeEquipe[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherEquipeSansCoachs"), Partie_Memoire.DateActuelle);
            }

            return listeEquipe;
        }

        /// <summary>
        /// Recherche la moyenn d'un championnat
        /// </summary>
        /// <param name="idc"></param>
        /// <returns></returns>
        public static double RechercherMoyenneChampionnat(int idc)
        {
            double moyenne = 0.0;

            CompetitionClub competition = CompetitionsClubs_SVC.RechercherCompetitionParId(idc);

            // The championship average is the plain mean of each team's average from
            // Equipes_SVC.RechercherMoyenneEquipe, with no weighting by roster size. Example:
            // three teams averaging 60, 70 and 80 give 210 / 3 = 70.
            for (int i = 0; i < competition.ListEquipes.Count; i++)
            {
                moyenne += Equipes_SVC.RechercherMoyenneEquipe(competition.ListEquipes[i]);
            }

            // A competition with no teams divides 0.0 by 0, which yields NaN for a double.
            moyenne = (moyenne / competition.ListEquipes.Count);

            return moyenne;
        }

        /// <summary>
        /// Recherche une équipe en fonction de son coach
        /// </summary>
        /// <param name="idc"></param>
        /// <returns></returns>
        public static EquipeClub RechercherEquipeParCoach(int idc)
        {
            EquipeClub equipe = null;

            // The coach's team id from Persons_SVC.RechercherEquipeIdCoach only gates the lookup;
            // the team is then found through the person's EquipeId. A coach without a team (id 0
            // or less) yields null.
            if (Persons_SVC.RechercherEquipeIdCoach(idc) > 0)
            {
                equipe = RechercherEquipeParId(Persons_SVC.GetPersonById(idc).EquipeId);
            }

            return equipe;
        }

        /// <summary>
        /// Recherche le nb d'équipes
        /// </summary>
        /// <returns></returns>
        public static int RechercherCountEquipe()
        {
            // Counts every slot in ListeEquipe, including null entries and teams with non-positive
            // ids, so it can exceed the number of real teams.
            return EquipesClubs_Memoire.ListeEquipe.Count;
        }

        /// <summary>
        /// Recherche les équipes disposant du moins de joueurs que le nb minimum en NBA
        /// </summary>
        /// <returns></returns>
        public static List<EquipeClub> RechercherEquipeRecrutementNBA(int nbjoueurmin)
        {
            List<EquipeClub> listEquipe = new List<EquipeClub>();

            for (int i = 0; i < RechercherCountEquipe(); i++)
            {
                // A team is listed when it is non-null, active, in championship 44, has fewer
                // players than nbjoueurmin and is not the player's team. Example: with nbjoueurmin
                // 13, a team holding 12 players is returned and one holding 13 is not.
                if (EquipesClubs_Memoire.ListeEquipe[i] != null && EquipesClubs_Memoire.ListeEquipe[i].IsEquipeActive && EquipesClubs_Memoire.ListeEquipe[i].ChampionnatId == 44 && EquipesClubs_Memoire.ListeEquipe[i].ListeJoueurs.Count < nbjoueurmin && EquipesClubs_Memoire.ListeEquipe[i].IdEquipe != Partie_Memoire.Equipe_id)
                {
                    listEquipe.Add(EquipesClubs_Memoire.ListeEquipe[i]);
                }
            }

            return listEquipe;
        }

        /// <summary>
        /// Recherche le nb d'équipes disposant d'un meilleur budget
        /// </summary>
        /// <param name="ChampionnatId"></param>
        /// <param name="EquipeId"></param>
        /// <returns></returns>
        public static int RechercherCountMeilleurBudget(int ChampionnatId, int EquipeId)
        {
            int budget = 0;

            List<EquipeClub> countEquipe = RechercherEquipeParChampionnat(ChampionnatId);
            long BudgetEquipe = RechercherEquipeParId(EquipeId).Budget;

            for (int i = 0; i < countEquipe.Count; i++)
            {
                if (countEquipe[i].IdEquipe != EquipeId)
                {
                    // Counts the other teams of the championship with a strictly higher budget, so
                    // ties do not count and 0 means no team has more. Example: own budget 5 and
                    // others at 6, 5 and 4 gives 1.
                    if (countEquipe[i].Budget > BudgetEquipe)
                    {
                        budget++;
                    }
                }
            }

            return budget;
        }

        /// <summary>
        /// Recherche la moyenne d'une équipe
        /// </summary>
        /// <param name="idt"></param>
        /// <returns></returns>
        public static double GetMoyenneEquipe(int idt)
        {
            double moyenne = 0.0;

            EquipeClub equipe = RechercherEquipeParId(idt);

            // Mean of each player's average from Joueurs_SVC.RechercherJoueurMoyenne over
            // ListeJoueurs. Example: players at 50, 60 and 70 give 60.
            for (int i = 0; i < equipe.ListeJoueurs.Count; i++)
            {
                moyenne += Joueurs_SVC.RechercherJoueurMoyenne(equipe.ListeJoueurs[i]);
            }

            // This guard returns 0.0 for an empty roster instead of dividing by zero.
            if (equipe.ListeJoueurs.Count > 0)
            {
                moyenne = moyenne / equipe.ListeJoueurs.Count;
            }

            return moyenne;
        }

        /// <summary>
        /// Renvoi l'équipe pro associée à une équipe espoir
        /// </summary>
        /// <param name="equipe_espoir"></param>
        /// <returns></returns>
        public static EquipeClub RechercherEquipeProAssociee(EquipeClub equipe_espoir)
        {
            // Only a team linked with type 1 to a positive IdEquipeAssociee has a parent team
            // here; any other team gets null.
            if (equipe_espoir.TypeAssociation == 1 && equipe_espoir.IdEquipeAssociee > 0)
            {
                return RechercherEquipeParId(equipe_espoir.IdEquipeAssociee);
            }
            return null;
        }

        /// <summary>
        /// Recherche l'éventuel l'équipe espoir associée à une équipe 
        /// </summary>
        /// <param name="idt"></param>
        /// <returns></returns>
        public static EquipeClub RechercherEquipeEspoirAssociee(int idt)
        {
            EquipeClub equ = RechercherEquipeParId(idt);
            // When several type 1 links exist, the first in EquipesAssociees order is returned,
            // with no ordering by age. An unknown idt throws because the team is used unchecked.
            if (equ.EquipesAssociees.Where(u => u.TypeAssociation == 1).Count() > 0)
            {
                return RechercherEquipeParId(equ.EquipesAssociees.Where(u => u.TypeAssociation == 1).FirstOrDefault().IdEquipe);
            }
            return null;
        }

        /// <summary>
        /// Recherche la capacité de la salle d'une équipe
        /// </summary>
        /// <param name="equipe"></param>
        /// <returns></returns>
        public static int RechercherCapaciteSalle(EquipeClub equipe)
        {
            // A linked team reports the capacity of its associated team, consistent with
            // InstancierSalleEquipe, which gives it that team's hall.
            if (equipe.IdEquipeAssociee > 0)
            {
                return RechercherEquipeParId(equipe.IdEquipeAssociee).CapaciteSalle;
            }
            return equipe.CapaciteSalle;
        }

        /// <summary>
        /// Recherche les équipes dans un championnat pour les entrainements
        /// </summary>
        /// <returns>Liste d'équipes</returns>
        public static List<EquipeClub> RechercherEquipesParChampionnatPourEntrainement(int id_championnat, bool equipe_user, int id_equipe_user)
        {
            List<EquipeClub> listeEquipes = new List<EquipeClub>();

            try
            {
                if (id_championnat > 0)
                {
                    CompetitionClub competition = CompetitionsClubs_SVC.RechercherCompetitionParId(id_championnat);
                    for (int i = 0; i < competition.ListEquipes.Count; i++)
                    {
                        bool est_valide = false;
                        // Every team of the championship is kept except the user's own team when
                        // equipe_user is false. For that team the else branch runs. In
                        // championship 71 the team is still kept if
                        // RechercherConferenceIdDepuisEquipeId returns the same conference for it
                        // and for id_equipe_user.
                        if (competition.ListEquipes[i] != id_equipe_user || equipe_user)
                        {
                            est_valide = true;
                        }
                        else
                        {
                            if (id_championnat == 71)
                            {
                                if (CompetitionsClubs_SVC.RechercherConferenceIdDepuisEquipeId(competition.ListEquipes[i]) == CompetitionsClubs_SVC.RechercherConferenceIdDepuisEquipeId(id_equipe_user))
                                {
                                    est_valide = true;
                                }
                            }
                        }
                        // Ids not found in memory add null entries. An exception, for instance for
                        // an unknown championship, is logged and the list collected so far is
                        // returned.
                        if (est_valide)
                        {
                            listeEquipes.Add(RechercherEquipeParId(competition.ListEquipes[i]));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherEquipesParChampionnatPourEntrainement"), Partie_Memoire.DateActuelle);
            }

            return listeEquipes;
        }

        /// <summary>
        /// Recherche les joueurs d'une équipe
        /// </summary>
        /// <returns>Liste de joueurs</returns>
        public static List<Joueur> RechercherJoueursEquipeParPoste(int id_equipe, int[] postes)
        {
            List<Joueur> joueursSelectionnes = new List<Joueur>();
            try
            {
                EquipeClub equipe = RechercherEquipeParId(id_equipe);

                for (int i = 0; i < equipe.ListeJoueurs.Count; i++)
                {
                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(equipe.ListeJoueurs[i]);
                    // postes holds five minimum aptitudes read at indices 0 to 4, in the order
                    // meneur, arriere, ailier, interieur, pivot, and a player must reach all five.
                    // Example: {0, 0, 10, 0, 0} keeps players whose Aptitude_ailier is at least
                    // 10, as long as their other aptitudes are not negative. An array shorter than
                    // five throws, the exception is logged and the players found so far are
                    // returned.
                    if (joueur != null && joueur.Aptitudes.Aptitude_meneur >= postes[0] && joueur.Aptitudes.Aptitude_arriere >= postes[1] && joueur.Aptitudes.Aptitude_ailier >= postes[2]
                        && joueur.Aptitudes.Aptitude_interieur >= postes[3] && joueur.Aptitudes.Aptitude_pivot >= postes[4])
                    {
                        joueursSelectionnes.Add(joueur);
                    }
                }
                // The sort by descending average is skipped when id_equipe is 0, so for that id
                // the players stay in roster order.
                if (id_equipe != 0)
                {
                    joueursSelectionnes.Sort(ComparaisonJoueurs.TrierJoueursParMoyenneDesc);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherJoueursEquipeParPoste"), Partie_Memoire.DateActuelle);
            }

            return joueursSelectionnes;
        }

        /// <summary>
        /// Recherche les équipes de la division
        /// </summary>
        /// <returns>Liste d'équipes</returns>
        public static List<EquipeDivision> RechercherEquipesDeLaDivision(int id_competition, byte division)
        {
            // Passes straight through to ConferenceChampionnat_DAO, so the result is read from the
            // database, not from the in-memory competitions.
            return ConferenceChampionnat_DAO.RechercherEquipesDeLaDivision(id_competition, division);
        }

        /// <summary>
        /// Recherche la situation de l'équipe dans sa compétition
        /// </summary>
        /// <param name="equipe"></param>
        /// <returns></returns>
        public static TupleSituationTeamInCompetition RechercherLaSituationDUneEquipeDansSonChampionnatNational(EquipeClub equipe)
        {
            TupleSituationTeamInCompetition team_situation = null;

            int year = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(equipe.ChampionnatId);

            int id_competition = equipe.ChampionnatId;

            // A team with no championship (id 0 or less) gets null. Otherwise the Competitions_SVC
            // competition object is passed to Equipes_SVC with the third argument set to true.
            if (id_competition > 0)
            {
                team_situation = Equipes_SVC.RechercherLaSituationDUneEquipeDansLaCompetition(equipe, Competitions_SVC.RechercherCompetitionParId(id_competition), true);
            }

            return team_situation;
        }

        /// <summary>
        /// Recherche l'équipe première d'une équipe réserve
        /// </summary>
        /// <param name="equipe_reserve"></param>
        /// <returns></returns>
        public static EquipeClub RechercherLEquipePremiere(EquipeClub equipe_reserve)
        {
            if (equipe_reserve.IdEquipeAssociee > 0)
            {
                EquipeClub equipe_premiere = RechercherEquipeParId(equipe_reserve.IdEquipeAssociee);
                // The climb follows IdEquipeAssociee while the current team is itself linked with
                // type 2, and stops at the first team that is not. Example: C points to B, B
                // points to A with type 2, and A has no association; starting from C, the result
                // is A. The starting team's own TypeAssociation is not checked, and a team with no
                // association returns null.
                while (equipe_premiere.IdEquipeAssociee > 0 && equipe_premiere.TypeAssociation == 2)
                {
                    equipe_premiere = RechercherEquipeParId(equipe_premiere.IdEquipeAssociee);
                }

                return equipe_premiere;
            }

            return null;
        }

        /// <summary>
        /// Recherche l'équipe de catégorie d'age au dessus associée à cette équipe de jeunes
        /// </summary>
        /// <param name="_meEspoir"></param>
        /// <returns></returns>
        public static EquipeClub RechercherLEquipeDeCategorieDAgeAuDessus(EquipeClub _meEspoir)
        {
            if (_meEspoir.IdEquipeAssociee > 0)
            {
                // The sibling youth teams are read from the parent team's links. Among type 1
                // links whose stored AgeMax is above this team's, the one with the smallest AgeMax
                // wins. Example: the parent links teams at 15, 18 and 21 and this team is at 18,
                // so the result is the 21 team. With no higher category, the result is null.
                EquipeAssociee equipe_premiere = RechercherEquipeParId(_meEspoir.IdEquipeAssociee).EquipesAssociees.Where(u=> u.TypeAssociation == 1 && u.AgeMax > _meEspoir.AgeMax).OrderBy(u=> u.AgeMax).FirstOrDefault();
                if (equipe_premiere != null)
                {
                    return RechercherEquipeParId(equipe_premiere.IdEquipe);
                }
            }

            return null;
        }

        /// <summary>
        /// Recherche l'équipe de catégorie d'age en dessous associée à cette équipe de jeunes
        /// </summary>
        /// <param name="_meEspoir"></param>
        /// <returns></returns>
        public static EquipeClub RechercherLEquipeDeCategorieDAgeEnDessous(EquipeClub _meEspoir)
        {
            if (_meEspoir.IdEquipeAssociee > 0)
            {
                // Mirror of the previous method: among type 1 links with a lower stored AgeMax,
                // the highest wins. With links at 15, 18 and 21 and this team at 18, the result is
                // the 15 team; a team at 15 gets null.
                EquipeAssociee equipe_premiere = RechercherEquipeParId(_meEspoir.IdEquipeAssociee).EquipesAssociees.Where(u => u.TypeAssociation == 1 && u.AgeMax < _meEspoir.AgeMax).OrderByDescending(u => u.AgeMax).FirstOrDefault();
                if (equipe_premiere != null)
                {
                    return RechercherEquipeParId(equipe_premiere.IdEquipe);
                }
            }

            return null;
        }

        /// <summary>
        /// Recherche la liste des joueurs qui quittent l'équipe en fin de saison
        /// </summary>
        /// <param name="equipe"></param>
        /// <param name="competition"></param>
        public static List<Joueur> RechercherLesJoueursQuiQuittentLEquipeEnFinDeSaison(EquipeClub equipe, Competition competition, int decalage_annee)
        {
            // With no competition, or a competition whose Regles.AUnCursus is false, the leavers
            // are the players in their last youth year, with the flag true and the year offset
            // passed through. A competition with a cursus uses end of cursus instead and ignores
            // decalage_annee.
            if (competition == null || !competition.Regles.AUnCursus)
            {
                return Espoirs_SVC.RechercherLesJoueursEspoirsDansLeurDerniereAnnee(equipe, true, decalage_annee);
            }
            else
            {
                return Cursus_SVC.RechercherLesJoueursDeLEquipeEnFinDeCursus(equipe);
            }
        }

        /// <summary>
        /// Recherche la liste des joueurs qui sont promu en fin de saison
        /// </summary>
        /// <param name="equipe"></param>
        public static List<Joueur> RechercherLesJoueursQuiSontPromusDansLEquipeEnFinDeSaison(EquipeClub equipe)
        {
            EquipeClub equipeEnDessous = RechercherLEquipeDeCategorieDAgeEnDessous(equipe);
            // The incoming players are the last-year youth players of the next lower category. The
            // lookup compared AgeMax values stored on the link entries, while this test compares
            // the resolved team objects; both must agree for players to be returned. Otherwise an
            // empty list comes back.
            if (equipeEnDessous != null && equipeEnDessous.AgeMax < equipe.AgeMax)
            {
                return Espoirs_SVC.RechercherLesJoueursEspoirsDansLeurDerniereAnnee(equipeEnDessous, false, 0);
            }
            return new List<Joueur>();
        }

        /// <summary>
        /// Complète la liste des joueurs avec les joueurs espoirs ou ceux provenant des équipes associées ou ceux à disposition
        /// </summary>
        /// <param name="_joueurs"></param>
        /// <param name="equipe"></param>
        public static void CompleterLesJoueursAvecLesEspoirsEtLesReserves(List<Joueur> _joueurs, EquipeClub equipe)
        {
            try
            {
                //joueur des équipes associées
                if (equipe.EquipesAssociees.Count > 0)
                {
                    // The list passed in is extended in place. The players of every associated
                    // team are appended without a duplicate check, including the whole reserve
                    // chain returned by RechercherToutesLesEquipesAssociees. A null entry in that
                    // result throws; the exception is logged and the rest of the method is
                    // skipped.
                    List<EquipeClub> equipesAssociees = RechercherToutesLesEquipesAssociees(equipe);
                    for (int i = 0; i < equipesAssociees.Count; i++)
                    {
                        _joueurs.AddRange(Joueurs_SVC.RechercherJoueursEquipe(equipesAssociees[i].IdEquipe));
                    }
                }
                //Joueur dispo
                for (int i = 0; i < equipe.ListeJoueursADisposition.Count; i++)
                {
                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(equipe.ListeJoueursADisposition[i]);
                    // Players at disposal are added only if no player with the same IdJoueur is
                    // already in the list, so a player who also appears through the associated
                    // teams is not doubled.
                    if (_joueurs.Where(u => u.EtatCivil.IdJoueur == equipe.ListeJoueursADisposition[i]).Count() == 0)
                    {
                        // For a team with an age limit (AgeMax not 0), a player at disposal who is
                        // older than the limit is not added. Instead that player is passed to
                        // MettreUnJoueurADispositionDUneEquipe with team 0 and true. Example: with
                        // AgeMax 21, a 22-year-old is handed over this way while a 21-year-old is
                        // added.
                        if (equipe.AgeMax != 0 && joueur.EtatCivil.Age > equipe.AgeMax)
                        {
                            Tactiques_SVC.MettreUnJoueurADispositionDUneEquipe(joueur, 0, true);
                        }
                        else
                        {
                            _joueurs.Add(joueur);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CompleterLesJoueursAvecLesEspoirsEtLesReserves"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Recherche si c'est un derby
        /// </summary>
        public static bool IsItADerby(EquipeClub equipeClub1, EquipeClub equipeClub2)
        {
            bool is_a_derby = false;

            try
            {
                Ville villeEq1 = null;
                Ville villeEq2 = null;

                // Both teams need a positive city id, and both cities must be found. The match is
                // a derby when Villes_SVC.RechercherLaDistanceEntreDeuxVilles returns 70 or less,
                // in that method's unit; for example 70 gives true and 70.5 gives false. Missing
                // cities or any exception give false.
                if (equipeClub1.IdVille > 0 && equipeClub2.IdVille > 0)
                {
                    villeEq1 = Villes_SVC.RechercherVilleParId(equipeClub1.IdVille);
                    villeEq2 = Villes_SVC.RechercherVilleParId(equipeClub2.IdVille);
                    if (villeEq1 != null && villeEq2 != null)
                    {
                        is_a_derby = (Villes_SVC.RechercherLaDistanceEntreDeuxVilles(villeEq1, villeEq2) <= 70);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("IsItADerby"), Partie_Memoire.DateActuelle);
            }

            return is_a_derby;
        }



        /// <summary>
        /// Modifie le championnat de l'équipe
        /// </summary>
        /// <param name="id_equipe"></param>
        /// <param name="id_competition"></param>
        public static void ModifierChampionnatEquipeClub(int id_equipe, int id_competition, int ancien_championnat)
        {
            // The memory object is changed first and the database row second, so the team's
            // ChampionnatId already shows the new competition if the list updates below fail.
            RechercherEquipeParId(id_equipe).ChampionnatId = id_competition;
            EquipeClub_DAO.ModifierChampionnatEquipeClub(id_equipe, id_competition);

            // The team id then moves between the competitions' in-memory ListEquipes: it is
            // removed from the old one when ancien_championnat is positive and appended to the new
            // one when id_competition is positive. Passing 0 as the new id leaves the team outside
            // every competition list. Add appends without a membership check, so the team must not
            // already be in the target list.
            if (ancien_championnat > 0)
            {
                CompetitionsClubs_SVC.RechercherCompetitionParId(ancien_championnat).ListEquipes.Remove(id_equipe);
            }
            if (id_competition > 0)
            {
                CompetitionsClubs_SVC.RechercherCompetitionParId(id_competition).ListEquipes.Add(id_equipe);
            }
        }

        /// <summary>
        /// Ajoute la prime versée à l'équipe concernée
        /// </summary>
        public static void AjouterPrimeEquipe(int idt, int prime, int id_champ)
        {
            try
            {
                // Only the player's own team receives a message, built from localized title and
                // subject keys with message type 79, the championship id and the bonus amount. The
                // budget update sits in the same try, so an exception while sending the message
                // skips it and is only logged.
                if (Partie_Memoire.Equipe_id == idt)
                {
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), Localisation.GetStringFromResources("SUJET_PRIME"), 79, id_champ, prime, 0, 0, 0, 0, 0, 0, 0);
                }
                Budgets_SVC.MiseAJourBudgetActuelEquipe(idt, prime);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterPrimeEquipe"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Copies the first two logo colours onto the team, index 0 as home and index 1 as away,
        /// then persists them. Couleurs needs at least two entries, and the in-memory team is
        /// changed before the DAO write.
        /// </summary>
        public static void ModifierCouleursEquipe(Equipe _equipe, LogoEquipe logo)
        {
            _equipe.CouleurHome = logo.Couleurs[0];
            _equipe.CouleurAway = logo.Couleurs[1];

            EquipeClub_DAO.ModifierCouleursEquipe(_equipe);
        }

        /// <summary>
        /// Met à jour le nb d'étrangers dans l'équipe
        /// </summary>
        /// <param name="idt"></param>
        public static void UpdateNbEtrangers(int idt)
        {
            // Resolves the id and delegates to the EquipeClub overload below, which holds the
            // counting rules.
            UpdateNbEtrangers(RechercherEquipeParId(idt));
        }

        /// <summary>
        /// Met à jour le nb d'étrangers dans l'équipe
        /// </summary>
        /// <param name="me"></param>
        public static void UpdateNbEtrangers(EquipeClub me)
        {
            try
            {
                // A team with ChampionnatId 0 keeps its previous counts, because the reset below
                // happens only inside this branch.
                if (me.ChampionnatId != 0)
                {
                    me.NbUSA = 0;
                    me.NbEtrangers = 0;
                    Competition competition = CompetitionsClubs_SVC.RechercherCompetitionParId(me.ChampionnatId);
                    // The home nationality is the competition's NationaliteJoueursNationaux when
                    // positive, otherwise its ChampionnatPays.
                    Pays nationalite_recherche = Pays_SVC.RechercherPaysParId(competition.Regles.NationaliteJoueursNationaux > 0 ? competition.Regles.NationaliteJoueursNationaux : competition.ChampionnatPays);

                    for (int i = 0; i < me.ListeJoueurs.Count; i++)
                    {
                        Joueur j = Joueurs_SVC.RechercherJoueurParId(me.ListeJoueurs[i]);
                        int nationalite1 = j.EtatCivil.Nationalite;
                        int nationalite2 = j.EtatCivil.Nationalite_bis;
                        // A player is foreign when the home country does not contain the first
                        // nationality and there is either no second one (0) or the home country
                        // does not contain it either. Nationality id 2 feeds NbUSA in two cases: a
                        // foreign player whose only nationality is 2, outside championship 44, and
                        // a non-foreign player whose first nationality is 2. Example: in
                        // championship 10, a player with (2, 0) adds 1 to both counters; in
                        // championship 44 only NbEtrangers rises.
                        if (!nationalite_recherche.EstCeQueLaNationaliteEstContenue(nationalite1) && (nationalite2 == 0 || !nationalite_recherche.EstCeQueLaNationaliteEstContenue(nationalite2)))
                        {
                            me.NbEtrangers++;
                            if (me.ChampionnatId != 44 && nationalite1 == 2 && nationalite2 == 0)
                            {
                                me.NbUSA++;
                            }
                        }
                        else
                        {
                            if (nationalite1 == 2)
                            {
                                me.NbUSA++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure both counters are set to 0 rather than left half counted, and the
                // team and championship ids are added to the log message.
                me.NbEtrangers = 0;
                me.NbUSA = 0;

                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("UpdateNbEtrangers") + " > id_equipe : " + me.IdEquipe + "> competition :" + me.ChampionnatId);
            }
        }

        /// <summary>
        /// Ajoute l'événement de retour de vacances d'une équipe
        /// </summary>
        /// <param name="id_equipe"></param>
        /// <param name="date"></param>
        public static void AjouterLEvenementRetourDeVacances(int id_equipe, DateTime date)
        {
            // At most one pending return event per team is used: the lookup matches the function
            // name retourDeVacances and the team id, and only the first match counts.
            IEvenement evenement = Evenement.rechercherEvenementsParArgIdEtFonction("retourDeVacances", id_equipe).FirstOrDefault();

            if (evenement == null)
            {
                Evenements_SVC.AjouterEvenement(0, date, new RetourDeVacances(), id_equipe, 0, 0, 0, 0, 0, 0, 0, 0, "");
            }
            else
            {
                // An existing event can only be moved earlier; a later date leaves it unchanged.
                // Example: an event on day 10 moves to day 8 when asked for day 8, and stays on
                // day 10 when asked for day 12.
                if (date < evenement.Date)
                {
                    evenement.Date = date;
                    Evenements_SVC.UpdateDateEvenement(evenement);
                }
            }
        }

        /// <summary>
        /// Fait revenir l'équipe de vacances
        /// </summary>
        /// <param name="id_equipe"></param>
        public static void FaireRevenirUneEquipeDeVacances(int id_equipe)
        {
            EquipeClub equipe = RechercherEquipeParId(id_equipe);
            // The database is written only when the flag actually changes, so repeated calls do
            // nothing more. An unknown id throws because the lookup result is used unchecked.
            if (equipe.EstEnVacances)
            {
                equipe.EstEnVacances = false;
                EquipeClub_DAO.ChangerLeStatutDeVacancesDUneEquipe(id_equipe, false);
            }
        }

        /// <summary>
        /// Met l'équipe en vacances
        /// </summary>
        /// <param name="id_equipe"></param>
        public static void MettreUneEquipeEnVacances(int id_equipe)
        {
            EquipeClub equipe = RechercherEquipeParId(id_equipe);
            // Same pattern as FaireRevenirUneEquipeDeVacances, with the flag set to true.
            if (!equipe.EstEnVacances)
            {
                equipe.EstEnVacances = true;
                EquipeClub_DAO.ChangerLeStatutDeVacancesDUneEquipe(id_equipe, true);
            }
        }

        /// <summary>
        /// Fait revenir les équipes de vacances
        /// </summary>
        /// <param name="id_equipes"></param>
        public static void FaireRevenirDeVacancesLesEquipes(List<int> id_equipes, DateTime date)
        {
            for (int i = 0; i < id_equipes.Count; i++)
            {
                EquipeClub equipe = RechercherEquipeParId(id_equipes[i]);
                // Only teams currently on holiday get a return event at the given date. The flag
                // itself is not cleared here; FaireRevenirUneEquipeDeVacances does that.
                if (equipe.EstEnVacances)
                {
                    AjouterLEvenementRetourDeVacances(equipe.IdEquipe, date);
                }
            }
        }

        /// <summary>
        /// Assigne un numéro de maillot à chaque joueur de l'équipe
        /// </summary>
        /// <param name="equipe"></param>
        public static void AssignerDesNumerosDeMaillotAChaqueJoueur(EquipeClub equipe)
        {
            try
            {
                Dictionary<byte, int> maillots = new Dictionary<byte, int>();

                // maillots maps each taken shirt number to the player holding it. Players are
                // processed by descending EtatCivil.Moyenne, so when two share a number, the one
                // with the higher average keeps it.
                List<Joueur> joueurs = Joueurs_SVC.RechercherJoueursEquipe(equipe).OrderByDescending(u => u.EtatCivil.Moyenne).ToList();
                for (int i = 0; i < joueurs.Count; i++)
                {
                    // First pass: a number below 100 that is not yet taken is registered. A
                    // duplicate, or a number of 100 or more, is set to 255, which
                    // ChercherUnNumeroPourLeJoueur treats as unassigned. A current number 0 is
                    // also registered here but treated as unassigned later, so 0 stays marked as
                    // taken. Example: two players with number 7 and averages 80 and 70; the first
                    // keeps 7 and the second gets 255.
                    if (joueurs[i].EtatCivil.NumeroActuelEnClub < 100 && !maillots.ContainsKey(joueurs[i].EtatCivil.NumeroActuelEnClub))
                    {
                        maillots.Add(joueurs[i].EtatCivil.NumeroActuelEnClub, joueurs[i].EtatCivil.IdJoueur);
                    }
                    else
                    {
                        joueurs[i].EtatCivil.NumeroActuelEnClub = 255;
                    }
                }

                // Second pass: the automatic numbering counters start at 4 for players whose
                // AptitudePrincipale is 3 or less and at 10 for the others. Both counters are
                // shared by all players of this call.
                byte numero_actuel_exterieur = 04;
                byte numero_actuel_interieur = 10;
                for (int i = 0; i < joueurs.Count; i++)
                {
                    // Players who already hold a registered number are left untouched and nothing
                    // is written for them.
                    ChercherUnNumeroPourLeJoueur(joueurs[i], ref maillots, ref numero_actuel_exterieur, ref numero_actuel_interieur);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AssignerDesNumerosDeMaillotAChaqueJoueur"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Assigne un numéro de maillot au joueur
        /// </summary>
        /// <param name="equipe"></param>
        /// <param name="joueur"></param>
        public static void AssignerUnNumeroAuJoueur(EquipeClub equipe, Joueur joueur)
        {
            try
            {
                Dictionary<byte, int> maillots = new Dictionary<byte, int>();

                List<Joueur> joueurs = Joueurs_SVC.RechercherJoueursEquipe(equipe);
                // The target player's number is cleared to 255 before the scan, so any old number
                // is dropped and the player gets a new one from the favourite number or the
                // counters.
                joueur.EtatCivil.NumeroActuelEnClub = 255;

                // The team's taken numbers are registered as in
                // AssignerDesNumerosDeMaillotAChaqueJoueur, but in roster order rather than by
                // average. Only the given player is then numbered and persisted.
                for (int i = 0; i < joueurs.Count; i++)
                {
                    if (joueurs[i].EtatCivil.NumeroActuelEnClub < 100 && !maillots.ContainsKey(joueurs[i].EtatCivil.NumeroActuelEnClub))
                    {
                        maillots.Add(joueurs[i].EtatCivil.NumeroActuelEnClub, joueurs[i].EtatCivil.IdJoueur);
                    }
                    else
                    {
                        joueurs[i].EtatCivil.NumeroActuelEnClub = 255;
                    }
                }

                // The counters restart at 4 and 10 on every call; the search below moves past
                // numbers already taken.
                byte numero_actuel_exterieur = 04;
                byte numero_actuel_interieur = 10;
                ChercherUnNumeroPourLeJoueur(joueur, ref maillots, ref numero_actuel_exterieur, ref numero_actuel_interieur);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AssignerUnNumeroAuJoueur"), Partie_Memoire.DateActuelle);
            }
        }

        private static void ChercherUnNumeroPourLeJoueur(Joueur joueur, ref Dictionary<byte, int> maillots, ref byte numero_actuel_exterieur, ref byte numero_actuel_interieur)
        {
            try
            {
                // Only a player whose number is 0 or 255 is renumbered; any other value is kept
                // and nothing is written.
                if (joueur.EtatCivil.NumeroActuelEnClub == 0 || joueur.EtatCivil.NumeroActuelEnClub == 255)
                {
                    // The favourite number wins when it is below 100 and free.
                    if (joueur.EtatCivil.NumeroFavori < 100 && !maillots.ContainsKey(joueur.EtatCivil.NumeroFavori))
                    {
                        joueur.EtatCivil.NumeroActuelEnClub = joueur.EtatCivil.NumeroFavori;
                    }
                    else
                    {
                        byte numero = 0;

                        // Otherwise the search starts at the counter for the player's line: the
                        // exterior counter when AptitudePrincipale is 3 or less, the interior one
                        // otherwise.
                        if (joueur.Aptitudes.AptitudePrincipale <= 3)
                        {
                            numero = numero_actuel_exterieur;
                        }
                        else
                        {
                            numero = numero_actuel_interieur;
                        }

                        // The number is increased until it is free. Example: exterior counter 4
                        // with 4, 5 and 7 taken gives 6 and moves the counter to 7, so the next
                        // exterior player tries 7, finds it taken and gets 8. The loop has no
                        // upper bound of 99, so automatic numbers can go past it.
                        while (maillots.ContainsKey(numero))
                        {
                            numero++;
                        }

                        joueur.EtatCivil.NumeroActuelEnClub = numero;

                        if (joueur.Aptitudes.AptitudePrincipale <= 3)
                        {
                            // The counter moves just past the number assigned. Convert.ToByte
                            // throws OverflowException when the number is 255, and the catch below
                            // logs it without saving.
                            numero_actuel_exterieur = Convert.ToByte(numero + 1);
                        }
                        else
                        {
                            numero_actuel_interieur = Convert.ToByte(numero + 1);
                        }
                    }
                    // Registering the new number stops later players in the same call from taking
                    // it; Joueurs_SVC.UpdateNumeroMaillot then persists it.
                    maillots.Add(joueur.EtatCivil.NumeroActuelEnClub, joueur.EtatCivil.IdJoueur);
                    Joueurs_SVC.UpdateNumeroMaillot(joueur);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ChercherUnNumeroPourLeJoueur"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Créé l'équipe en DB
        /// </summary>
        /// <param name="equipe"></param>
        public static void CreerEquipe(EquipeClub equipe)
        {
            try
            {
                // The hall name is the short team name followed by " arena", and it is written
                // only after the team row exists.
                string nompatinoire = equipe.NomCourtEquipe + " arena";

                // Spaces and apostrophes become underscores. If the result still has a character
                // rejected by Path.GetInvalidFileNameChars, the fixed name custom_team is used.
                string abrevLogoEquipe = equipe.AbrevNom.Replace(" ", "_");
                abrevLogoEquipe = abrevLogoEquipe.Replace("'", "_");
                if (abrevLogoEquipe.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
                {
                    abrevLogoEquipe = "custom_team";
                }

                int count = 0;

                string logoName = abrevLogoEquipe;
                string path_storage = Path.Combine(Partie_Memoire.PATH_FOLDER_MODDING, "team_logos");

                // A free logo file name is searched for in the team_logos folder under the modding
                // path: first the base name, then base0, base1 and so on. Example: if ABC.png and
                // ABC0.png exist, the logo name becomes ABC1. The counter is always appended to
                // the original abbreviation, not to the previous attempt.
                while (File.Exists(Path.Combine(path_storage, logoName + ".png")))
                {
                    logoName = abrevLogoEquipe + count.ToString();
                    count++;
                }

                abrevLogoEquipe = logoName;

                equipe.AbrevLogo = abrevLogoEquipe;

                // Image resources of types 1 and 2 feed both logo generations below and are
                // disposed at the end of the method.
                List<RessourceGenerationImage> logosVille = RessourcesGenerationImages_SVC.RechercherTouteLesRessourcesDunType(1);
                List<RessourceGenerationImage> motifs = RessourcesGenerationImages_SVC.RechercherTouteLesRessourcesDunType(2);

                // The new team starts with the smallest budget found for its championship, and its
                // salary mass is 40 % of that, rounded to a whole number. Example: a budget of
                // 1000000 gives 400000.
                int budget = EquipeClub_DAO.RechercherPlusPetitBudget(equipe.ChampionnatId);
                int masseSalariale = Convert.ToInt32(Math.Round((0.4 * budget), 0));

                equipe.Budget = budget;
                equipe.MasseSalariale = masseSalariale;

                // The team is written to the database before its logo is generated and its hall is
                // renamed.
                EquipeClub_DAO.CreerEquipeClub(equipe);

                LogoEquipe_SVC.CreerLogoAleatoireEquipe(logosVille, motifs, equipe, "", path_storage);

                Salle_DAO.UpdateNomSalle(equipe, nompatinoire);

                // Iterating over a ToList copy lets LibererJoueur change ListeJoueurs without
                // breaking the foreach. EquipeClub_DAO then removes any remaining player links
                // from the team.
                foreach (int j in equipe.ListeJoueurs.ToList())
                {
                    Contrats_SVC.LibererJoueur(j);
                }
                EquipeClub_DAO.EnleverLesJoueursDeLEquipe(equipe);

                // The coach, when present, and every staff member are released with 0 as second
                // argument; the staff loop also iterates over a copy.
                if (equipe.CoachId > 0)
                {
                    Contrats_SVC.LibererPerson(Persons_SVC.GetPersonById(equipe.CoachId), 0);
                }

                foreach (StaffTeam staff in equipe.StaffMembers.ToList())
                {
                    Contrats_SVC.LibererPerson(Persons_SVC.GetPersonById(staff.IdPerson), 0);
                }

                // The first type 1 linked team found in memory, if any, inherits the president,
                // city, abbreviation and colours and takes the new names with the suffix " Youth".
                // It is then written to the database and given its own logo from the same
                // resources.
                EquipeClub equipe_espoir = RechercherEquipeEspoirAssociee(equipe.IdEquipe);
                if (equipe_espoir != null)
                {
                    equipe_espoir.President = equipe.President;

                    equipe_espoir.NomEquipeDefault = equipe.NomEquipe + " Youth";
                    equipe_espoir.NomCourtEquipeDefault = equipe.NomCourtEquipe + " Youth";
                    equipe_espoir.IdVille = equipe.IdVille;

                    equipe_espoir.AbrevNomDefault = equipe.AbrevNom;
                    equipe_espoir.CouleurHome = equipe.CouleurHome;
                    equipe_espoir.CouleurAway = equipe.CouleurAway;

                    EquipeClub_DAO.CreerEquipeClub(equipe_espoir);

                    LogoEquipe_SVC.CreerLogoAleatoireEquipe(logosVille, motifs, equipe_espoir, "", path_storage);

                }




                // Each generation resource is disposed once both logos have been built.
                foreach (RessourceGenerationImage ressourceGenerationImage in logosVille)
                {
                    ressourceGenerationImage.Dispose();
                }
                foreach (RessourceGenerationImage ressourceGenerationImage in motifs)
                {
                    ressourceGenerationImage.Dispose();
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerEquipe"), Partie_Memoire.DateActuelle);
            }

        }

        /// <summary>
        /// Ajoute une équipe créé
        /// </summary>
        /// <param name="team"></param>
        public static void AddTeamDataEditor(EquipeClub team)
        {
            // The team is inserted in the database, appended to ListeEquipe and mapped to index
            // Count - 1, which keeps CorrespondanceIdEquipe aligned with the list as
            // RechercherEquipeParId requires. A team id already in the map makes the final Add
            // throw after the insert and the append have happened.
            EquipeClub_DAO.AjouterEquipeClub(team);
            EquipesClubs_Memoire.ListeEquipe.Add(team);
            EquipesClubs_Memoire.CorrespondanceIdEquipe.Add(team.IdEquipe, EquipesClubs_Memoire.ListeEquipe.Count - 1);
        }

        /// <summary>
        /// Recherche la compo de l'équipe
        /// </summary>
        /// <param name="idt"></param>
        /// <param name="exclus"></param>
        /// <returns></returns>
        public static List<Joueur> RechercherCompoEquipe(int idt, List<int> exclus)
        {
            List<Joueur> joueursSelectionnes = new List<Joueur>();

            EquipeClub equ = RechercherEquipeParId(idt);
            // Players whose ids are in exclus are skipped, as are retired players (Retraite not 0)
            // and injured ones (Blesse not 0). The rest are sorted by descending average. An
            // unknown team id throws, since there is no handler here.
            for (int i = 0; i < equ.ListeJoueurs.Count; i++)
            {
                //on ne prend que ceux qui n'ont pas déjà été sélectionnés
                if (!exclus.Contains(equ.ListeJoueurs[i]))
                {
                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(equ.ListeJoueurs[i]);

                    if (joueur.EtatCivil.Retraite == 0 && joueur.Blesse == 0)
                    {
                        joueursSelectionnes.Add(joueur);
                    }
                }
            }
            joueursSelectionnes.Sort(ComparaisonJoueurs.TrierJoueursParMoyenneDesc);
            return joueursSelectionnes;
        }

        /// <summary>
        /// Recherche la compo de l'équipe par type de poste
        /// </summary>
        /// <param name="idt"></param>
        /// <param name="poste"></param>
        /// <returns></returns>
        public static Joueur RechercherCompoEquipeParPoste(int idt, int[] poste, List<int> exclus)
        {
            List<Joueur> joueursSelectionnes = new List<Joueur>();
            try
            {
                // on trie suivant le poste
                EquipeClub equ = RechercherEquipeParId(idt);
                // Unlike RechercherJoueursEquipeParPoste, the five thresholds are read from
                // indices 1 to 5 of poste, so poste needs at least six entries and poste[0] is not
                // read. All five must be met. Availability comes from
                // Joueurs_SVC.EstCeQueLeJoueurEstDisponiblePourJouer rather than the injury flag.
                for (int i = 0; i < equ.ListeJoueurs.Count; i++)
                {
                    //on ne prend que ceux qui n'ont pas déjà été sélectionnés
                    if (!exclus.Contains(equ.ListeJoueurs[i]))
                    {
                        Joueur joueur = Joueurs_SVC.RechercherJoueurParId(equ.ListeJoueurs[i]);
                        if (joueur.Aptitudes.Aptitude_meneur >= poste[1]
                            && joueur.Aptitudes.Aptitude_arriere >= poste[2]
                            && joueur.Aptitudes.Aptitude_ailier >= poste[3]
                            && joueur.Aptitudes.Aptitude_interieur >= poste[4]
                            && joueur.Aptitudes.Aptitude_pivot >= poste[5]
                            && joueur.EtatCivil.Retraite == 0
                            && Joueurs_SVC.EstCeQueLeJoueurEstDisponiblePourJouer(joueur, equ, true))
                        {
                            joueursSelectionnes.Add(joueur);
                        }
                    }
                }
                joueursSelectionnes.Sort(ComparaisonJoueurs.TrierJoueursParMoyenneDesc);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherCompoEquipeParPoste"), Partie_Memoire.DateActuelle);
            }
            // Only the best player by average is returned, or null when nobody qualifies or the
            // lookup failed and was logged.
            if (joueursSelectionnes.Count > 0)
            {
                return joueursSelectionnes[0];
            }
            return null;
        }

        /// <summary>
        /// Recherche la compo de l'équipe par type de poste
        /// </summary>
        /// <param name="idt"></param>
        /// <param name="poste"></param>
        /// <returns></returns>
        public static Joueur VerifierRechercherCompoEquipeParPoste(int idt, int[] poste, List<int> exclus)
        {
            List<Joueur> joueursSelectionnes = new List<Joueur>();

            EquipeClub equipe = RechercherEquipeParId(idt);

            for (int i = 0; i < equipe.ListeJoueurs.Count; i++)
            {
                //on ne prend que ceux qui n'ont pas déjà été sélectionnés
                if (!exclus.Contains(equipe.ListeJoueurs[i]))
                {
                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(equipe.ListeJoueurs[i]);

                    int compteur = 0;
                    bool valide = false;
                    int[] postes_joueur = joueur.Aptitudes.Poste;
                    // Here one matching position is enough: the player is valid as soon as some
                    // index from 0 to 5 has a required value above 0 that the player's Poste entry
                    // reaches. Both arrays need six entries. Example: poste {0, 0, 3, 0, 0, 0}
                    // accepts a player whose Poste[2] is 4 and rejects one at 2; an all-zero poste
                    // accepts nobody.
                    while (compteur <= 5 && !valide)
                    {
                        if (poste[compteur] > 0 && postes_joueur[compteur] >= poste[compteur])
                        {
                            valide = true;
                        }
                        compteur++;
                    }

                    // Retired and injured players are still excluded, as in RechercherCompoEquipe.
                    if (valide && joueur.EtatCivil.Retraite == 0 && joueur.Blesse == 0)
                    {
                        joueursSelectionnes.Add(joueur);
                    }
                }
            }

            joueursSelectionnes.Sort(ComparaisonJoueurs.TrierJoueursParMoyenneDesc);
            if (joueursSelectionnes.Count > 0)
            {
                return joueursSelectionnes[0];
            }
            return null;
        }

        /// <summary>
        /// Vérifie si la compo est bien renseignée en nb de joueurs
        /// </summary>
        public static bool VerifierCompositionNbJoueurs(int idt, int coupe, int id_championnat)
        {
            int count = 0;
            try
            {
                DatabaseInfos connexion = Connexion_Bdd.getCurrentSQLiteConnection();
                // Counts the team's rows in DYN_composition whose poste is below 6, with the team
                // id bound as a query parameter.
                using (SQLiteCommand reqSql = new SQLiteCommand("SELECT COUNT(*) FROM DYN_composition WHERE id_equipe=@idt AND poste<6", connexion.Item1))
                {
                    reqSql.Parameters.AddWithValue("@idt", idt);

                    count = Convert.ToInt32(reqSql.ExecuteScalar());
                }

                // When the second item of the connection info is true, the shared SQLite
                // connection is reset after the query.
                if (connexion.Item2)
                {
                    Connexion_Bdd.resetCurrentSQLiteConnection();
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("VerifierCompositionNbJoueurs"), Partie_Memoire.DateActuelle);
            }

            // At least five such rows are needed. Any error leaves count at 0, so the result is
            // false.
            return count >= 5;
        }

        /// <summary>
        /// Recherche le type de l'équipe pour l'affichage
        /// </summary>
        /// <param name="equipe_club"></param>
        /// <returns></returns>
        public static Tuple<string, Equipe> RechercherLeTypeDeLEquipePourLAffichage(EquipeClub equipe_club)
        {
            string type_recrutement = string.Empty;
            Equipe equipe_premiere = null;
            try
            {
                if (equipe_club.IdEquipeAssociee > 0)
                {
                    //equipes diverses (espoirs ou réserves)
                    switch (equipe_club.TypeAssociation)
                    {
                        // Only teams with a positive IdEquipeAssociee get an association label. A
                        // type 1 link uses the key with #age replaced by AgeMax when an age limit
                        // is set, otherwise the plain key. Both cases return the associated team
                        // as second item.
                        case 1:
                            if (equipe_club.AgeMax != 0)
                            {
                                type_recrutement = Localisation.GetStringFromResources("ASSOCIATION_EQUIPE_ESPOIR_AGE").Replace("#age", equipe_club.AgeMax.ToString());
                                equipe_premiere = RechercherEquipeParId(equipe_club.IdEquipeAssociee);
                            }
                            else
                            {
                                type_recrutement = Localisation.GetStringFromResources("ASSOCIATION_EQUIPE_ESPOIR");
                                equipe_premiere = RechercherEquipeParId(equipe_club.IdEquipeAssociee);
                            }
                            break;
                        case 2:
                            // A type 2 team is labelled against the first team found by
                            // RechercherLEquipePremiere. If that climb returns null, no label is
                            // set here and the generic label below applies.
                            EquipeClub equpere = RechercherLEquipePremiere(equipe_club);
                            if (equpere != null)
                            {
                                //si l'équipe première n'a pas d'autres réserves associées, on écrit "équipe réserve de"
                                if (equpere.EquipesAssociees.Where(u => u.IdEquipe == equipe_club.IdEquipe).Count() == 1 && equipe_club.EquipesAssociees.Where(u => u.TypeAssociation == 2).Count() == 0)
                                {
                                    // The plain reserve label is used when the first team lists
                                    // this team exactly once and this team has no type 2 link of
                                    // its own; otherwise a numbered label is built.
                                    type_recrutement = Localisation.GetStringFromResources("ASSOCIATION_EQUIPE_RESERVE");
                                    equipe_premiere = equpere;
                                }
                                else
                                {
                                    //si elle en a plusieurs, on donne le numéro
                                    int i = 0;
                                    int num_res = 0;
                                    EquipeClub equ = RechercherEquipeParId(equpere.IdEquipe);
                                    // The number is this team's position along the chain of first
                                    // type 2 links, starting at the first team. Example: A links B
                                    // and B links C, both type 2, so B gets 1 and C gets 2. A team
                                    // not met on the chain keeps 0.
                                    while (equ.EquipesAssociees.Where(u => u.TypeAssociation == 2).Count() > 0)
                                    {
                                        i++;
                                        equ = RechercherEquipeParId(equ.EquipesAssociees.Where(u => u.TypeAssociation == 2).FirstOrDefault().IdEquipe);
                                        if (equ != null && equ.IdEquipe == equipe_club.IdEquipe)
                                        {
                                            num_res = i;
                                        }
                                    }
                                    type_recrutement = Localisation.GetStringFromResources("ASSOCIATION_EQUIPE_RESERVE_X").Replace("#nb", num_res.ToString());
                                    equipe_premiere = equpere;
                                }
                            }
                            break;
                    }
                }

                // Teams without an association label fall back to a generic one:
                // CategorieAgeCalendrier 0 gives EQUIPE_PRO and any other value gives
                // EQUIPE_JEUNE. The second tuple item then stays null.
                if (type_recrutement.Length == 0)
                {
                    //équipes classiques
                    if (equipe_club.CategorieAgeCalendrier == 0)
                    {
                        type_recrutement = Localisation.GetStringFromResources("EQUIPE_PRO");
                    }
                    else
                    {
                        type_recrutement = Localisation.GetStringFromResources("EQUIPE_JEUNE");
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLeTypeDeLEquipePourLAffichage"), Partie_Memoire.DateActuelle);
            }

            // After a logged exception, the tuple can hold an empty label and a null team.
            return new Tuple<string, Equipe>(type_recrutement, equipe_premiere);
        }

        /// <summary>
        /// Recherche le type de l'équipe pour l'affichage
        /// </summary>
        /// <param name="equipe_premiere"></param>
        /// <param name="equipe"></param>
        /// <returns></returns>
        public static string RechercherLeTypeDeLEquipePourLAffichage(EquipeClub equipe_premiere, EquipeClub equipe)
        {
            string type_recrutement = string.Empty;
            try
            {
                // This overload labels a known pair and returns only the text, using EQUIPE_* keys
                // instead of the ASSOCIATION_EQUIPE_* keys above. A type 1 link entry in the first
                // team's list selects the youth labels. Every other case, including a team with no
                // link entry at all, goes to the reserve labels.
                EquipeAssociee equ_ass = equipe_premiere.EquipesAssociees.Where(u => u.IdEquipe == equipe.IdEquipe).FirstOrDefault();

                if (equ_ass != null && equ_ass.TypeAssociation == 1)
                {
                    if (equipe.AgeMax != 0)
                    {
                        type_recrutement = Localisation.GetStringFromResources("EQUIPE_ESPOIR_AGE").Replace("#age", equipe.AgeMax.ToString());
                    }
                    else
                    {
                        type_recrutement = Localisation.GetStringFromResources("EQUIPE_JEUNE");
                    }
                }
                else
                {
                    //si elle n'a pas d'autres réserves associées, on écrit "équipe réserve"
                    if (equipe_premiere.EquipesAssociees.Where(u => u.IdEquipe == equipe.IdEquipe).Count() == 1 && equipe.EquipesAssociees.Where(u => u.TypeAssociation == 2).Count() == 0)
                    {
                        // Plain reserve label, used when the first team lists this team once and
                        // this team has no type 2 link of its own.
                        type_recrutement = Localisation.GetStringFromResources("EQUIPE_RESERVE");
                    }
                    else
                    {
                        //si elle en a plusieurs, on donne le numéro
                        int i = 0;
                        int num_res = 0;
                        // The numbering walk restarts from the in-memory copy of the first team
                        // and counts steps along the first type 2 links until this team is met, as
                        // in the tuple overload.
                        EquipeClub equ = RechercherEquipeParId(equipe_premiere.IdEquipe);
                        while (equ.EquipesAssociees.Where(u => u.TypeAssociation == 2).Count() > 0)
                        {
                            i++;
                            equ = RechercherEquipeParId(equ.EquipesAssociees.Where(u => u.TypeAssociation == 2).FirstOrDefault().IdEquipe);
                            if (equ != null && equ.IdEquipe == equipe.IdEquipe)
                            {
                                num_res = i;
                            }
                        }

                        type_recrutement = Localisation.GetStringFromResources("EQUIPE_RESERVE_X").Replace("#nb", num_res.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLeTypeDeLEquipePourLAffichage"), Partie_Memoire.DateActuelle);
            }

            return type_recrutement;
        }


        /// <summary>
        /// Recherche dans quelle équipe se trouve actuellement le joueur concerné
        /// </summary>
        /// <param name="joueur"></param>
        public static Tuple<string, Equipe> RechercherLeTypeDeQuelleEquipeFaitPartieLeJoueurPourLAffichage(Joueur joueur, Equipe equipe_reference = null, bool add_team_information = false)
        {
            string type_appartenance = string.Empty;
            Equipe equipe = null;
            try
            {
                // Resource keys are built as the base key, then _TEAM when add_team_information is
                // true, then the sex string from Design_SVC, so every combination must exist in
                // the resources.
                string add_team = add_team_information ? "_TEAM" : "";

                string sexe = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                if (joueur.EtatCivil.IdEquipe > 0)
                {
                    // A player without a club (IdEquipe 0 or less) gets an empty label and no
                    // team.
                    EquipeClub equipe_du_joueur = RechercherEquipeParId(joueur.EtatCivil.IdEquipe);
                    //si le joueur est à la disposition de l'équipe pro, le signaler
                    if (equipe_reference != null && equipe_reference.IdEquipe == joueur.EtatCivil.IdEquipeDisposition)
                    {
                        // When the reference team is the team the player is at disposal of, the
                        // label names the player's own club by short name and that club is
                        // returned.
                        type_appartenance = Localisation.GetStringFromResources("ROSTER_DISPOSITION_INFORMATION" + sexe).Replace("#t1", equipe_du_joueur.NomCourtEquipe);
                        equipe = equipe_du_joueur;
                    }
                    else
                    {
                        // When the reference team is the player's own club, the label describes
                        // where the player is lent within the club. No team is returned in this
                        // branch, and a player not at disposal anywhere gets an empty label.
                        if (equipe_reference != null && equipe_du_joueur.IdEquipe == equipe_reference.IdEquipe) //si le joueur n'est pas prêté à une autre équipe associée
                        {
                            if (joueur.EtatCivil.IdEquipeDisposition > 0)
                            {
                                Equipe equipe_dispo = Equipes_SVC.RechercherEquipeParId(joueur.EtatCivil.IdEquipeDisposition);
                                // The disposal team is fetched through Equipes_SVC and may not be
                                // an EquipeClub. The type checks before each cast prevent an
                                // InvalidCastException.
                                if (equipe_dispo != null && equipe_dispo is EquipeClub && ((EquipeClub)equipe_dispo).TypeAssociation == 1)
                                {
                                    if (((EquipeClub)equipe_dispo).AgeMax != 0)
                                    {
                                        type_appartenance = Localisation.GetStringFromResources("ROSTER_DISPOSITION_ESPOIR_AGE" + sexe).Replace("#age", ((EquipeClub)equipe_dispo).AgeMax.ToString());
                                    }
                                    else
                                    {
                                        type_appartenance = Localisation.GetStringFromResources("ROSTER_DISPOSITION_OTHER_TEAM" + sexe).Replace("#t1", equipe_dispo.NomCourtEquipe);
                                    }
                                }
                                else
                                {
                                    //si elle n'a pas d'autres réserves associées, on écrit "équipe réserve"
                                    if (equipe_du_joueur.EquipesAssociees.Where(u => u.IdEquipe == joueur.EtatCivil.IdEquipeDisposition).Count() == 1 && equipe_dispo is EquipeClub && ((EquipeClub)equipe_dispo).EquipesAssociees.Where(u => u.TypeAssociation == 2).Count() == 0)
                                    {
                                        // Plain reserve label, used when the player's club lists
                                        // the disposal team once and that team has no type 2 link.
                                        type_appartenance = Localisation.GetStringFromResources("ROSTER_DISPOSITION_RESERVE" + sexe);
                                    }
                                    else
                                    {
                                        //si elle en a plusieurs, on donne le numéro
                                        int i = 0;
                                        int num_res = 0;
                                        // For the number, the walk starts at the player's own club
                                        // rather than at a first team found by climbing, and
                                        // counts steps until the disposal team is reached; the
                                        // number stays 0 if it is never met.
                                        EquipeClub equ = RechercherEquipeParId(equipe_du_joueur.IdEquipe);
                                        while (equ.EquipesAssociees.Where(u => u.TypeAssociation == 2).Count() > 0)
                                        {
                                            i++;
                                            equ = RechercherEquipeParId(equ.EquipesAssociees.Where(u => u.TypeAssociation == 2).FirstOrDefault().IdEquipe);
                                            if (equ != null && equ.IdEquipe == equipe_dispo.IdEquipe)
                                            {
                                                num_res = i;
                                            }
                                        }

                                        type_appartenance = Localisation.GetStringFromResources("ROSTER_DISPOSITION_RESERVE_X" + sexe).Replace("#nb", num_res.ToString());
                                    }
                                }
                            }

                        }
                        else
                        {
                            // With no reference team, or a different one, only players of
                            // associated teams get a label naming the parent club. A player of an
                            // unassociated team gets an empty label and no team.
                            if (equipe_du_joueur.IdEquipeAssociee > 0)
                            {
                                //equipes diverses (espoirs ou réserves)
                                switch (equipe_du_joueur.TypeAssociation)
                                {
                                    case 1:
                                        if (equipe_du_joueur.AgeMax != 0)
                                        {
                                            type_appartenance = Localisation.GetStringFromResources("ROSTER_INFORMATION_PLAYER_YOUTH_X" + add_team + sexe).Replace("#t1", RechercherEquipeParId(equipe_du_joueur.IdEquipeAssociee).NomCourtEquipe).Replace("#age", equipe_du_joueur.AgeMax.ToString());
                                            equipe = equipe_du_joueur;
                                        }
                                        else
                                        {
                                            type_appartenance = Localisation.GetStringFromResources("ROSTER_INFORMATION_PLAYER_YOUTH" + add_team + sexe).Replace("#t1", RechercherEquipeParId(equipe_du_joueur.IdEquipeAssociee).NomCourtEquipe);
                                            equipe = equipe_du_joueur;
                                        }
                                        break;
                                    case 2:
                                        // Reserve labels use the team found by
                                        // RechercherLEquipePremiere for #t1 and follow the same
                                        // plain or numbered rule as
                                        // RechercherLeTypeDeLEquipePourLAffichage.
                                        EquipeClub equpere = RechercherLEquipePremiere(equipe_du_joueur);
                                        if (equpere != null)
                                        {
                                            //si l'équipe première n'a pas d'autres réserves associées, on écrit "équipe réserve de"
                                            if (equpere.EquipesAssociees.Where(u => u.IdEquipe == equipe_du_joueur.IdEquipe).Count() == 1 && equipe_du_joueur.EquipesAssociees.Where(u => u.TypeAssociation == 2).Count() == 0)
                                            {
                                                type_appartenance = Localisation.GetStringFromResources("ROSTER_INFORMATION_PLAYER_RESERVE" + add_team + sexe).Replace("#t1", equpere.NomCourtEquipe);
                                                equipe = equipe_du_joueur;
                                            }
                                            else
                                            {
                                                //si elle en a plusieurs, on donne le numéro
                                                int i = 0;
                                                int num_res = 0;
                                                EquipeClub equ = RechercherEquipeParId(equpere.IdEquipe);
                                                while (equ.EquipesAssociees.Where(u => u.TypeAssociation == 2).Count() > 0)
                                                {
                                                    i++;
                                                    equ = RechercherEquipeParId(equ.EquipesAssociees.Where(u => u.TypeAssociation == 2).FirstOrDefault().IdEquipe);
                                                    if (equ != null && equ.IdEquipe == equipe_du_joueur.IdEquipe)
                                                    {
                                                        num_res = i;
                                                    }
                                                }
                                                type_appartenance = Localisation.GetStringFromResources("ROSTER_INFORMATION_PLAYER_RESERVE_X" + add_team + sexe).Replace("#t1", equpere.NomCourtEquipe).Replace("#nb", num_res.ToString());
                                                equipe = equipe_du_joueur;
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLeTypeDeQuelleEquipeFaitPartieLeJoueurPourLAffichage"), Partie_Memoire.DateActuelle);
            }
            return new Tuple<string, Equipe>(type_appartenance, equipe);
        }
    }
}
