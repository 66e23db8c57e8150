/*
 * Feeds the simulation screen with short news items. A slotted queue in
 * IHM_Memoire.InformationsSimulees holds SimulationInformation entries that other code adds, and
 * RechercherInformationAAfficher takes one at random from the highest non-empty slot.
 * ChercherLeTexteAssocie turns an entry's associated object into localized title and subtitle text
 * according to its type, and calls GetDetailsHommeDuMatch for the post-match best-player line.
 * ChercherUneStatistiqueAAfficher builds a statistic item by drawing a stat type, a competition
 * and a team from weighted lists, where an id repeated n times is n times as likely to be drawn.
 * The static _typeDerniereStatAffichee carries the last shown stat type between calls, so two
 * consecutive statistics from that method never share a type.
 */
using LibCONSTANTES.Matchs;
using LibCONSTANTES.Parties;
using LibCONSTANTES.Ressources.Technique;
using LibDAO.Statistiques;
using LibLOCA;
using LibMEMOIRE;
using LibMEMOIRE.IHM;
using LibMEMOIRE.Options;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.NBA;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Competitions.Phases;
using LibMETIER.Contrats;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibMETIER.Joueurs.Blessures;
using LibMETIER.Matchs;
using LibMETIER.Messagerie;
using LibMETIER.Simulations;
using LibMETIER.Statistiques;
using LibMETIER.Statistiques.Totaux;
using LibSVC.Classements;
using LibSVC.Competitions;
using LibSVC.Competitions.Phases;
using LibSVC.Design;
using LibSVC.Equipes;
using LibSVC.Joueurs;
using LibSVC.Statistiques;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LibSVC.Simulations
{
    /// <summary>
    /// All members are static and work on shared game memory (IHM_Memoire, Partie_Memoire,
    /// Options_Memoire) and on other services, so the class holds no per-instance state. Every
    /// random choice in it goes through Partie_Memoire.random.
    /// </summary>
    public class SimulationInformations_SVC
    {
        /// <summary>
        /// Class name placed before the method name in the labels that both catch blocks send to
        /// Monitoring.Exception.
        /// </summary>
        private const string nomClasse = "SimulationInformations_SVC";

        /// <summary>
        /// Stat type of the last statistic item returned by ChercherUneStatistiqueAAfficher. It
        /// starts at ID_ZERO_255 and is overwritten only when an item is actually built, so a
        /// search that finds nothing leaves the previous type in force for the next call.
        /// </summary>
        private static byte _typeDerniereStatAffichee = Constantes_Ressources.ID_ZERO_255;

        /// <summary>
        /// Takes one pending information to show. Slots are scanned from index 10 down to 1, so a
        /// higher index wins. Within the first non-empty slot, one entry is chosen uniformly at
        /// random and removed, so each entry is returned at most once. The method returns null when
        /// slots 1 to 10 are all empty. The array must have at least 11 slots, each holding a list.
        /// </summary>
        public static SimulationInformation RechercherInformationAAfficher()
        {
            // Locks the array object itself, which is the same lock that
            // ResetInformationsSimulation and AjouterInformation take. Reset swaps the lists
            // inside the array but keeps the array, so all three methods keep locking the same
            // object.
            lock (IHM_Memoire.InformationsSimulees)
            {
                for (int i = 10; i > 0; i--)
                {
                    if (IHM_Memoire.InformationsSimulees[i].Count > 0)
                    {
                        // The upper bound of Next is exclusive, so index runs from 0 to Count-1.
                        // For example, a Count of 3 gives 0, 1 or 2.
                        int index = Partie_Memoire.random.Next(0, IHM_Memoire.InformationsSimulees[i].Count);
                        SimulationInformation info = IHM_Memoire.InformationsSimulees[i][index];
                        // The entry is picked and removed under one lock, so two callers going
                        // through this class cannot both receive the same entry.
                        IHM_Memoire.InformationsSimulees[i].RemoveAt(index);
                        return info;
                    }
                }
            }

            // Reached only when every scanned slot is empty, so callers must handle null.
            return null;
        }

        /// <summary>
        /// Gives every slot a new empty list and drops all pending items. The lists it creates are
        /// the ones that AjouterInformation and RechercherInformationAAfficher index into directly.
        /// </summary>
        public static void ResetInformationsSimulation()
        {
            lock (IHM_Memoire.InformationsSimulees)
            {
                for (int i = 0; i < IHM_Memoire.InformationsSimulees.Length; i++)
                {
                    IHM_Memoire.InformationsSimulees[i] = new List<SimulationInformation>();
                }
            }
        }

        /// <summary>
        /// Adds info to the slot numbered by its Priorite. A Priorite outside the bounds of the
        /// array throws. For example, ChercherUneStatistiqueAAfficher builds its items with
        /// PRIORITE_10_INFOS.
        /// </summary>
        public static void AjouterInformation(SimulationInformation info)
        {
            lock (IHM_Memoire.InformationsSimulees)
            {
                IHM_Memoire.InformationsSimulees[info.Priorite].Add(info);
            }
        }

        /// <summary>
        /// Fills info.Titre, and for post-match items info.SousTitre, from info.AssociatedObject.
        /// The runtime type of that object depends on TypeInformation: an object[] of ResultatMatch
        /// and CalendrierMatch for post-match, a MessageEmail for mail, a ContratJoueur for
        /// extensions and signings, and an object[] of Joueur and BlessureHistorique for injuries.
        /// A TypeInformation not listed in the switch leaves the info untouched. A cast throws if
        /// the object does not match what its type expects.
        /// </summary>
        public static void ChercherLeTexteAssocie(SimulationInformation info)
        {
            switch (info.TypeInformation)
            {
                #region POST MATCH : INFORMATIONS SUR LE MATCH JOUE RECEMMENT (POUR L'EQUIPE DE L'UTILISATEUR OU UNE AUTRE AUSSI)

                case SimulationInformation.TYPE_INFO_POST_MATCH:

                    // Element 0 must be the ResultatMatch and element 1 the CalendrierMatch; this
                    // order is set by whoever builds the info.
                    object[] listeObjects = (object[])info.AssociatedObject;
                    ResultatMatch matchRecent = (ResultatMatch)listeObjects[0];
                    CalendrierMatch matchObjet = (CalendrierMatch)listeObjects[1];
                    Equipe home = null;
                    Equipe away = null;

                    // The display option decides which side of the score each team appears on.
                    // With EXT_INT, the calendar's home team is printed first. With INT_EXT, the
                    // calendar's away team is printed first. So home and away here mean left and
                    // right of the score, not the venue.
                    switch (Options_Memoire.Params.TYPE_AFFICHAGE_MATCHS)
                    {
                        case Constantes_Matchs.MATCH_AFFICHER_EXT_INT:
                            home = Equipes_SVC.RechercherEquipeParId(matchObjet.EquipeHome);
                            away = Equipes_SVC.RechercherEquipeParId(matchObjet.EquipeAway);
                            break;
                        case Constantes_Matchs.MATCH_AFFICHER_INT_EXT:
                            away = Equipes_SVC.RechercherEquipeParId(matchObjet.EquipeHome);
                            home = Equipes_SVC.RechercherEquipeParId(matchObjet.EquipeAway);
                            break;
                    }

                    // The title is the left short name, the score string and the right short name,
                    // separated by single spaces. For example, short names A and B with ScoreStr S
                    // give "A S B".
                    info.Titre = home.NomCourtEquipe + " " + matchRecent.ScoreStr + " " + away.NomCourtEquipe;
                    info.SousTitre = string.Empty;

                    // A positive HommeDuMatch is a player id. Otherwise SousTitre stays as the
                    // empty string set just above.
                    if (matchRecent.HommeDuMatch > 0)
                    {
                        Joueur joueur = Joueurs_SVC.RechercherJoueurParId(matchRecent.HommeDuMatch);
                        // Reads that player's stats for this match id. Both this lookup and the
                        // player lookup must return non-null, or the subtitle stays empty.
                        StatistiquesJoueur statsMVP = Statistiques_SVC.RechercherLesStatistiquesDUnMatchPourUnJoueur(matchRecent.IdMatch, matchRecent.HommeDuMatch);

                        if (joueur != null && statsMVP != null)
                        {
                            // home and away are passed as the left and right teams, so the MVP's
                            // team tag is the same short name shown in the title.
                            info.SousTitre = GetDetailsHommeDuMatch(joueur, statsMVP, home, away);
                        }
                    }
                    break;

                #endregion POST MATCH : INFORMATIONS SUR LE MATCH JOUE RECEMMENT (POUR L'EQUIPE DE L'UTILISATEUR OU UNE AUTRE AUSSI)

                #region MESSAGERIE : NOUVEAU MESSAGE EMAIL DETECTE

                case SimulationInformation.TYPE_INFO_MESSAGERIE:
                    // Only the subject is used. A null email leaves Titre as it was.
                    MessageEmail email = (MessageEmail)info.AssociatedObject;
                    if (email != null)
                    {
                        info.Titre = email.Sujet;
                    }
                    break;

                #endregion MESSAGERIE : NOUVEAU MESSAGE EMAIL DETECTE

                #region NBA TRADE : INFORMATIONS SUR LE DERNIER TRADE NBA

                case SimulationInformation.TYPE_INFO_TRADE_NBA:
                    Trade_NBA tradeNBA = (Trade_NBA)info.AssociatedObject;

                    break;

                #endregion NBA TRADE : INFORMATIONS SUR LE DERNIER TRADE NBA

                #region PROLONGATION : INFORMATIONS SUR UN JOUEUR PROLONGE PAR UNE EQUIPE

                case SimulationInformation.TYPE_INFO_PROLONGATION:
                    // The player and team ids come from the contract. The text is then chosen with
                    // a sex suffix on the resource key, and the placeholders are filled with short
                    // names.
                    ContratJoueur contrat = (ContratJoueur)info.AssociatedObject;
                    Joueur joueurObj = Joueurs_SVC.RechercherJoueurParId(contrat.Id_joueur);
                    Equipe equipeObj = Equipes_SVC.RechercherEquipeParId(contrat.Id_equipe);
                    if (joueurObj != null)
                    {
                        string sexe = Design_SVC.RechercherStringSexe(joueurObj.EtatCivil.Sexe);
                        // The suffix from Design_SVC.RechercherStringSexe is appended to the key,
                        // so each message has one resource per sex value. #j1 gets the player's
                        // short name and #t1 the team's short name. The signing and injury texts
                        // below follow the same pattern.
                        info.Titre = Localisation.GetStringFromResources("SIMULATION_INFORMATION_PROLONGATION" + sexe)
                            .Replace("#j1", joueurObj.EtatCivil.NomCourt)
                            .Replace("#t1", equipeObj.NomCourtEquipe);
                    }
                    break;

                #endregion PROLONGATION : INFORMATIONS SUR UN JOUEUR PROLONGE PAR UNE EQUIPE

                #region SIGNATURE : INFORMATIONS SUR UN JOUEUR SIGNE PAR UNE EQUIPE

                // Same steps as the extension case, with the SIMULATION_INFORMATION_SIGNATURE key.
                case SimulationInformation.TYPE_INFO_SIGNATURE:
                    ContratJoueur contrat2 = (ContratJoueur)info.AssociatedObject;
                    Joueur joueurSigne = Joueurs_SVC.RechercherJoueurParId(contrat2.Id_joueur);
                    Equipe equipe = Equipes_SVC.RechercherEquipeParId(contrat2.Id_equipe);
                    if (joueurSigne != null)
                    {
                        string sexe = Design_SVC.RechercherStringSexe(joueurSigne.EtatCivil.Sexe);
                        info.Titre = Localisation.GetStringFromResources("SIMULATION_INFORMATION_SIGNATURE" + sexe)
                            .Replace("#j1", joueurSigne.EtatCivil.NomCourt)
                            .Replace("#t1", equipe.NomCourtEquipe);
                    }
                    break;

                #endregion SIGNATURE : INFORMATIONS SUR UN JOUEUR SIGNE PAR UNE EQUIPE

                #region BLESSURE : INFORMATIONS SUR UNE BLESSURE/MALADIE D'UN JOUEUR

                case SimulationInformation.TYPE_INFO_BLESSURE_MALADIE:
                    // Element 0 is the injured Joueur and element 1 the BlessureHistorique. Both
                    // must be non-null for a title to be written.
                    object[] objects = (object[])info.AssociatedObject;
                    Joueur joueurBlesse = (Joueur)objects[0];
                    BlessureHistorique blessure = (BlessureHistorique)objects[1];

                    if (joueurBlesse != null && blessure != null)
                    {
                        string sexe = Design_SVC.RechercherStringSexe(joueurBlesse.EtatCivil.Sexe);
                        // There are three wordings by length. A DureeBlessure up to 10 is shown as
                        // is. From 11 to 55 it is converted to weeks. At 56 or more it is
                        // converted to months.
                        if (blessure.DureeBlessure <= 10)
                        {
                            int index1 = Partie_Memoire.random.Next(0, 1);
                            // The variant number is appended to the key before the sex suffix, and
                            // #nb gets the raw DureeBlessure.
                            info.Titre = Localisation.GetStringFromResources("INJURY_INFO_SHORT_NB_" + index1 + sexe)
                                .Replace("#j1", joueurBlesse.EtatCivil.NomCourt)
                                .Replace("#nb", blessure.DureeBlessure.ToString())
                                .Replace("#injury", blessure.BlessureObjet.NomBlessure);
                        }
                        else if (blessure.DureeBlessure < 56)
                        {
                            // Weeks are rounded up. A duration of 20 gives 20/7 = 2.86, shown as
                            // 3. A duration of 14 gives exactly 2.
                            int weeks = Convert.ToInt32(Math.Ceiling(blessure.DureeBlessure / 7d));
                            // Picks one of three wording variants, numbered 0 to 2.
                            int index2 = Partie_Memoire.random.Next(0, 3);
                            info.Titre = Localisation.GetStringFromResources("INJURY_INFO_WEEKS_NB_" + index2 + sexe)
                                .Replace("#j1", joueurBlesse.EtatCivil.NomCourt)
                                .Replace("#nb", weeks.ToString())
                                .Replace("#injury", blessure.BlessureObjet.NomBlessure);
                        }
                        else
                        {
                            // Months are rounded up over 30. A duration of 56 gives 1.87, shown as
                            // 2. A duration of 100 gives 3.33, shown as 4.
                            int months = Convert.ToInt32(Math.Ceiling(blessure.DureeBlessure / 30d));
                            // Picks wording variant 30, 31, 32 or 33. Variant 31 is kept only when
                            // the injury ends after the season end date, as enforced by the loop
                            // below.
                            int index3 = Partie_Memoire.random.Next(30, 34);
                            // The championship id of the player's club is needed to find the
                            // season year. It stays 0 when the player has no team or when the team
                            // is not an EquipeClub.
                            int idEquipeAffiliee = joueurBlesse.EtatCivil.IdEquipe;
                            int idChampionnat = 0;
                            if (idEquipeAffiliee > 0)
                            {
                                Equipe equipeAffiliee = Equipes_SVC.RechercherEquipeParId(idEquipeAffiliee);
                                if (equipeAffiliee is EquipeClub)
                                {
                                    idChampionnat = ((EquipeClub)equipeAffiliee).ChampionnatId;
                                }
                            }
                            // Builds the season end date from two parts: the year returned by
                            // Classements_SVC.GetLatestYearFromCompetitionOrYearStart for that
                            // championship, and the month and day of DATE_FIN_SAISON.
                            // letSecretAgentWorkItOut is true when that date is earlier than
                            // DateFinBlessure, meaning the injury lasts past that season end.
                            bool letSecretAgentWorkItOut = new DateTime(Convert.ToInt32(Classements_SVC.GetLatestYearFromCompetitionOrYearStart(idChampionnat)), Partie_CONSTANTES.DATE_FIN_SAISON.Month, Partie_CONSTANTES.DATE_FIN_SAISON.Day) < blessure.DateFinBlessure;
                            // Draws again while variant 31 was drawn for an injury that ends on or
                            // before the season end. Variants 30, 32 and 33 can still be drawn, so
                            // the loop ends.
                            while (!letSecretAgentWorkItOut && index3 == 31)
                                index3 = Partie_Memoire.random.Next(30, 34);

                            info.Titre = Localisation.GetStringFromResources("INJURY_INFO_MONTHS_NB_" + index3 + sexe)
                                .Replace("#j1", joueurBlesse.EtatCivil.NomCourt)
                                .Replace("#nb", months.ToString())
                                .Replace("#injury", blessure.BlessureObjet.NomBlessure);
                        }
                    }
                    break;

                    #endregion BLESSURE : INFORMATIONS SUR UNE BLESSURE/MALADIE D'UN JOUEUR
            }
        }

        /// <summary>
        /// Builds the best-player subtitle in this order: the full name, the short name of
        /// whichever of the two teams matches the stat line's IdEquipe, one scoring phrase, then
        /// Rebonds, PassesDecisives and Interceptions, each only when it reaches 5, 5 and 3
        /// respectively. On any exception the error is logged and the text built so far is
        /// returned, which may be empty.
        /// </summary>
        private static string GetDetailsHommeDuMatch(Joueur joueur, StatistiquesJoueur statsMVP, Equipe equipe_gauche, Equipe equipe_droite)
        {
            string timeSex = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);

            StringBuilder sb = new StringBuilder();

            try
            {
                sb.Append(joueur.EtatCivil.NomComplet);

                // When IdEquipe matches neither team, no team tag is written, and the name is
                // followed directly by the scoring phrase with no space.
                if (statsMVP.IdEquipe == equipe_gauche.IdEquipe)
                {
                    sb.Append(" (" + equipe_gauche.NomCourtEquipe + ") ");
                }
                else if (statsMVP.IdEquipe == equipe_droite.IdEquipe)
                {
                    sb.Append(" (" + equipe_droite.NomCourtEquipe + ") ");
                }

                // The three scoring phrases exclude each other and are checked in order. First
                // comes a two-point percentage above 50. Next comes a three-point percentage above
                // 45 with more than 3 made. Otherwise plain points are shown. For example, 48 % on
                // twos and 50 % on threes with 4 made picks the three-point phrase, while the same
                // figures with 3 made fall to plain points.
                if (statsMVP._Pourcentage2pts > 50.0f)
                {
                    // Placeholders are replaced longest first: #nb4, then #nb3, then #nb2, then
                    // #nb. #nb is a prefix of the other three, so replacing it first would also
                    // rewrite them and break the figures.
                    sb.Append(Localisation.GetStringFromResources("STATS_POINTS_ABREV").Replace("#nb4", statsMVP._Pourcentage2pts.ToString()).Replace("#nb3", statsMVP.TirsTentes.ToString()).Replace("#nb2", statsMVP.TirsReussis.ToString()).Replace("#nb", statsMVP.Points.ToString()));
                }
                else if (statsMVP._Pourcentage3pts > 45.0f && statsMVP.TroisPtsReussi > 3)
                {
                    sb.Append(Localisation.GetStringFromResources("STATS_POINTS_ABREV_3PTS").Replace("#nb4", statsMVP._Pourcentage3pts.ToString()).Replace("#nb3", statsMVP.TroisPtsTente.ToString()).Replace("#nb2", statsMVP.TroisPtsReussi.ToString()).Replace("#nb", statsMVP.Points.ToString()));
                }
                else
                {
                    // The fallback is the point count, a space, and the lower-cased STATS_POINTS
                    // text.
                    sb.Append(statsMVP.Points.ToString() + " " + Localisation.GetStringFromResources("STATS_POINTS").ToLower());
                }

                // Each extra stat is appended as a comma, the value and the lower-cased label. For
                // example, 7 rebounds adds ", 7 " followed by the lower-cased STAT_REBOUND text.
                if (statsMVP.Rebonds >= 5)
                {
                    sb.Append(", " + statsMVP.Rebonds.ToString() + " " + Localisation.GetStringFromResources("STAT_REBOND").ToLower());
                }
                if (statsMVP.PassesDecisives >= 5)
                {
                    sb.Append(", " + statsMVP.PassesDecisives.ToString() + " " + Localisation.GetStringFromResources("CARRIERE_T_9").ToLower());
                }
                if (statsMVP.Interceptions >= 3)
                {
                    sb.Append(", " + statsMVP.Interceptions.ToString() + " " + Localisation.GetStringFromResources("CARRIERE_T_8").ToLower());
                }
            }
            catch (Exception ex)
            {
                // Logs with the class name, the method name and the current game date, then falls
                // through to return the partial text.
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return sb.ToString();
        }

        #region PLUS DE STATS

        /// <summary>
        /// Builds one statistic news item. It returns null when the game is not loaded, when
        /// loading is unfinished, when 20 counted attempts produce no text, or on a logged
        /// exception. Each attempt draws a stat type from the weighted list. A draw equal to
        /// _typeDerniereStatAffichee is discarded and does not count as an attempt. Most types then
        /// draw a team or a competition from their weighted lists, and produce text only when the
        /// leading figure passes a threshold.
        /// </summary>
        public static SimulationInformation ChercherUneStatistiqueAAfficher()
        {
            SimulationInformation statistique = null;

            try
            {
                // Both flags must be set, because every query below reads the loaded game.
                if (LibBDD.Connexion_Bdd.IsPartieLoaded() == false || LibSVC.Partie.Charger_SVC.IsLoadingDone == false) return null;

                // These club teams serve two purposes: they feed the team weight list, and they
                // are passed as the scope of the shooting-percentage queries.
                List<EquipeClub> listeEquipes = EquipesClubs_SVC.RechercherToutesLesEquipes(100, true, true);

                // The three weighted lists are built once per call and reused by every attempt.
                List<byte> listeTypeDeStatsPourPriorite = DeterminerLaPrioriteDesTypesDeStat();
                List<int> listeCompetitionsPourPriorite = DeterminerLaPrioriteDesCompetitions();
                List<int> listeEquipePourPriorite = DeterminerLaPrioriteDesEquipes(listeEquipes);

                bool statTrouvee = false;
                int nbEssais = 0;

                // Leaves as soon as a title is produced, or after 20 attempts whose type differed
                // from the last shown one.
                while (!statTrouvee && nbEssais < 20)
                {
                    // Weighted draw over the 35 entries of the type list. A type listed 4 times
                    // has a 4 in 35 chance on each draw.
                    byte typeStatAffichee = listeTypeDeStatsPourPriorite[Partie_Memoire.random.Next(0, listeTypeDeStatsPourPriorite.Count)];

                    // idTitre is used only when a title is produced, and every path that produces
                    // one sets it to 9 or 10 first.
                    byte idTitre = Constantes_Ressources.ID_ZERO_255;
                    object objetAssocie = null;

                    // Skips a type equal to the last shown one, so consecutive statistics differ.
                    // The loop then draws again without incrementing nbEssais.
                    if (typeStatAffichee != _typeDerniereStatAffichee)
                    {
                        string titre = string.Empty;

                        #region TEXTE STAT

                        switch (typeStatAffichee)
                        {
                            // Season top scorer of a team drawn from the weighted team list. The
                            // method takes the team totals row with IdCompetition 0 and IdPhase
                            // ID_ZERO_255. The first NbPoints entry in that row is a (player id,
                            // total) pair, and its total must exceed 1000.
                            case SimulationInformation.TYPE_STAT_MEILLEUR_SCORER_EQUIPE:
                                if (listeEquipePourPriorite.Count > 0)
                                {
                                    idTitre = 9;
                                    int idEquipe = listeEquipePourPriorite[Partie_Memoire.random.Next(0, listeEquipePourPriorite.Count)];
                                    // The two _HISTORIQUE cases call the same service with 15
                                    // instead of 1 as the third argument. Only the first row
                                    // matching the filter is used.
                                    TotauxStatistiquesEquipe stats = Statistiques.Records_Equipes_SVC.RechercherLesTotauxDUneEquipe(idEquipe, null, 1).Where(u => u.IdCompetition == 0 && u.IdPhase == Constantes_Ressources.ID_ZERO_255).FirstOrDefault();
                                    if (stats != null && stats.NbPoints != null && stats.NbPoints.Count > 0 && stats.NbPoints[0].Item2 > 1000)
                                    {
                                        Joueur j = Joueurs_SVC.RechercherJoueurParId(stats.NbPoints[0].Item1);
                                        string sex = Design_SVC.RechercherStringSexe(j.EtatCivil.Sexe);
                                        // #nb gets the point total, #j1 the player's full name and
                                        // #t1 the team's short name.
                                        titre = Localisation.GetStringFromResources("SIMULATION_STAT_0_0" + sex).Replace("#nb", stats.NbPoints[0].Item2.ToString()).Replace("#j1", j.EtatCivil.NomComplet).Replace("#t1", Equipes_SVC.RechercherEquipeParId(idEquipe).NomCourtEquipe);
                                        objetAssocie = j;
                                    }
                                }
                                break;

                            // Same as the team version, but reads the totals row with IdPhase
                            // ID_ZERO_255 of a competition drawn from the weighted competition
                            // list. #c1 gets the competition name.
                            case SimulationInformation.TYPE_STAT_MEILLEUR_SCORER_COMPET:
                                if (listeCompetitionsPourPriorite.Count > 0)
                                {
                                    idTitre = 9;
                                    int idCompetition = listeCompetitionsPourPriorite[Partie_Memoire.random.Next(0, listeCompetitionsPourPriorite.Count)];
                                    TotauxStatistiquesCompetition stats = Statistiques.Records_Competitions_SVC.RechercherLesTotauxDUneCompetition(idCompetition, null, 1).Where(u => u.IdPhase == Constantes_Ressources.ID_ZERO_255).FirstOrDefault();
                                    if (stats != null && stats.NbPoints != null && stats.NbPoints.Count > 0 && stats.NbPoints[0].Item2 > 1000)
                                    {
                                        Joueur j = Joueurs_SVC.RechercherJoueurParId(stats.NbPoints[0].Item1);
                                        string sex = Design_SVC.RechercherStringSexe(j.EtatCivil.Sexe);
                                        titre = Localisation.GetStringFromResources("SIMULATION_STAT_1_0" + sex).Replace("#nb", stats.NbPoints[0].Item2.ToString()).Replace("#j1", j.EtatCivil.NomComplet).Replace("#c1", Competitions_SVC.RechercherCompetitionParId(idCompetition).NomCompetition);
                                        objetAssocie = j;
                                    }
                                }
                                break;

                            // Only competitions with more than one phase qualify. A phase Ordre is
                            // drawn from DeterminerLesPhasesPossiblesParPriorite and mapped back
                            // to a phase by RechercherPhaseDepuisIndex. The totals row whose
                            // IdPhase equals that phase's Id is then used. The threshold of 1000
                            // points and the key are the same as in the whole-competition case.
                            case SimulationInformation.TYPE_STAT_MEILLEUR_SCORER_COMPET_PHASE:
                                if (listeCompetitionsPourPriorite.Count > 0)
                                {
                                    idTitre = 9;
                                    int idCompetition = listeCompetitionsPourPriorite[Partie_Memoire.random.Next(0, listeCompetitionsPourPriorite.Count)];
                                    Competition competition = Competitions_SVC.RechercherCompetitionParId(idCompetition);
                                    if (competition.Regles.ListePhases.Count > 1)
                                    {
                                        List<byte> listeDesPhasesPourPriorite = DeterminerLesPhasesPossiblesParPriorite(competition);
                                        byte idPhaseAletoire = listeDesPhasesPourPriorite[Partie_Memoire.random.Next(0, listeDesPhasesPourPriorite.Count)];
                                        PhaseCompetition phaseObjet = competition.Regles.RechercherPhaseDepuisIndex(idPhaseAletoire);
                                        TotauxStatistiquesCompetition stats = Statistiques.Records_Competitions_SVC.RechercherLesTotauxDUneCompetition(idCompetition, null, 1).Where(u => u.IdPhase == phaseObjet.Id).FirstOrDefault();
                                        if (stats != null && stats.NbPoints != null && stats.NbPoints.Count > 0 && stats.NbPoints[0].Item2 > 1000)
                                        {
                                            Joueur j = Joueurs_SVC.RechercherJoueurParId(stats.NbPoints[0].Item1);
                                            string sex = Design_SVC.RechercherStringSexe(j.EtatCivil.Sexe);
                                            // The competition name and the phase name are joined
                                            // with " - " to fill #c1.
                                            titre = Localisation.GetStringFromResources("SIMULATION_STAT_1_0" + sex).Replace("#nb", stats.NbPoints[0].Item2.ToString()).Replace("#j1", j.EtatCivil.NomComplet).Replace("#c1", competition.NomCompetition + " - " + Phases_SVC.RechercherNomDelaPhase(competition, phaseObjet.Id, false));
                                            objetAssocie = j;
                                        }
                                    }
                                }
                                break;


                            // Historical variant, called with 15 instead of 1. Text is produced
                            // only when the player of the first entry is retired (Retraite 1). In
                            // that case the first later entry whose player is active (Retraite 0)
                            // and has more than 500 points is reported. If the leader is active,
                            // or if no later active player passes 500, the attempt yields nothing.
                            case SimulationInformation.TYPE_STAT_MEILLEUR_SCORER_COMPET_HISTORIQUE:
                                if (listeCompetitionsPourPriorite.Count > 0)
                                {
                                    idTitre = 9;
                                    int idCompetition = listeCompetitionsPourPriorite[Partie_Memoire.random.Next(0, listeCompetitionsPourPriorite.Count)];
                                    TotauxStatistiquesCompetition stats = Statistiques.Records_Competitions_SVC.RechercherLesTotauxDUneCompetition(idCompetition, null, 15).Where(u => u.IdPhase == Constantes_Ressources.ID_ZERO_255).FirstOrDefault();
                                    if (stats != null && stats.NbPoints != null && stats.NbPoints.Count > 0 && Joueurs_SVC.RechercherJoueurParId(stats.NbPoints[0].Item1).EtatCivil.Retraite == 1)
                                    {
                                        // Starts at 1 because entry 0 is the retired leader. The
                                        // break keeps only the first entry that qualifies.
                                        for (int i = 1; i < stats.NbPoints.Count; i++)
                                        {
                                            var joueur = Joueurs_SVC.RechercherJoueurParId(stats.NbPoints[i].Item1);
                                            if (joueur != null && joueur.EtatCivil.Retraite == 0 && stats.NbPoints[i].Item2 > 500)
                                            {
                                                objetAssocie = joueur;
                                                string sex = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                                                titre = Localisation.GetStringFromResources("SIMULATION_STAT_3_0" + sex).Replace("#nb", stats.NbPoints[i].Item2.ToString()).Replace("#j1", joueur.EtatCivil.NomComplet).Replace("#c1", Competitions_SVC.RechercherCompetitionParId(idCompetition).NomCompetition);
                                                break;
                                            }
                                        }
                                    }
                                }
                                break;

                            // Team counterpart of the historical competition case. It uses the
                            // team totals row with IdCompetition 0 and the SIMULATION_STAT_4_0
                            // key.
                            case SimulationInformation.TYPE_STAT_MEILLEUR_SCORER_EQUIPE_HISTORIQUE:
                                if (listeEquipePourPriorite.Count > 0)
                                {
                                    idTitre = 9;
                                    int idEquipe = listeEquipePourPriorite[Partie_Memoire.random.Next(0, listeEquipePourPriorite.Count)];
                                    TotauxStatistiquesEquipe stats = Statistiques.Records_Equipes_SVC.RechercherLesTotauxDUneEquipe(idEquipe, null, 15).Where(u => u.IdCompetition == 0 && u.IdPhase == Constantes_Ressources.ID_ZERO_255).FirstOrDefault();
                                    if (stats != null && stats.NbPoints != null && stats.NbPoints.Count > 0 && Joueurs_SVC.RechercherJoueurParId(stats.NbPoints[0].Item1).EtatCivil.Retraite == 1)
                                    {
                                        for (int i = 1; i < stats.NbPoints.Count; i++)
                                        {
                                            var joueur = Joueurs_SVC.RechercherJoueurParId(stats.NbPoints[i].Item1);
                                            if (joueur != null && joueur.EtatCivil.Retraite == 0 && stats.NbPoints[i].Item2 > 500)
                                            {
                                                objetAssocie = joueur;
                                                string sex = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                                                titre = Localisation.GetStringFromResources("SIMULATION_STAT_4_0" + sex).Replace("#nb", stats.NbPoints[i].Item2.ToString()).Replace("#j1", joueur.EtatCivil.NomComplet).Replace("#t1", Equipes_SVC.RechercherEquipeParId(idEquipe).NomCourtEquipe);
                                                break;
                                            }
                                        }
                                    }
                                }
                                break;

                            // The rebound, pass and games-played cases follow the scorer pattern.
                            // Each reads its own list (NbRebonds, NbPasses or MatchsJoues) and
                            // needs more than 500. The competition and competition-phase
                            // games-played cases are the exception: they only need more than 200.
                            case SimulationInformation.TYPE_STAT_MEILLEUR_REBOUND_EQUIPE:
                                if (listeEquipePourPriorite.Count > 0)
                                {
                                    idTitre = 9;
                                    int idEquipe = listeEquipePourPriorite[Partie_Memoire.random.Next(0, listeEquipePourPriorite.Count)];
                                    TotauxStatistiquesEquipe stats = Statistiques.Records_Equipes_SVC.RechercherLesTotauxDUneEquipe(idEquipe, null, 1).Where(u => u.IdCompetition == 0 && u.IdPhase == Constantes_Ressources.ID_ZERO_255).FirstOrDefault();
                                    if (stats != null && stats.NbRebonds != null && stats.NbRebonds.Count > 0 && stats.NbRebonds[0].Item2 > 500)
                                    {
                                        Joueur j = Joueurs_SVC.RechercherJoueurParId(stats.NbRebonds[0].Item1);
                                        objetAssocie = j;
                                        string sex = Design_SVC.RechercherStringSexe(j.EtatCivil.Sexe);
                                        titre = Localisation.GetStringFromResources("SIMULATION_STAT_5_0" + sex).Replace("#nb", stats.NbRebonds[0].Item2.ToString()).Replace("#j1", j.EtatCivil.NomComplet).Replace("#t1", Equipes_SVC.RechercherEquipeParId(idEquipe).NomCourtEquipe);
                                    }
                                }
                                break;

                            // Competition rebounds use the same totals row as the competition
                            // scorer case, but read NbRebonds.
                            case SimulationInformation.TYPE_STAT_MEILLEUR_REBOUND_COMPET:
                                if (listeCompetitionsPourPriorite.Count > 0)
                                {
                                    idTitre = 9;
                                    int idCompetition = listeCompetitionsPourPriorite[Partie_Memoire.random.Next(0, listeCompetitionsPourPriorite.Count)];
                                    TotauxStatistiquesCompetition stats = Statistiques.Records_Competitions_SVC.RechercherLesTotauxDUneCompetition(idCompetition, null, 1).Where(u => u.IdPhase == Constantes_Ressources.ID_ZERO_255).FirstOrDefault();
                                    if (stats != null && stats.NbRebonds != null && stats.NbRebonds.Count > 0 && stats.NbRebonds[0].Item2 > 500)
                                    {
                                        Joueur j = Joueurs_SVC.RechercherJoueurParId(stats.NbRebonds[0].Item1);
                                        objetAssocie = j;
                                        string sex = Design_SVC.RechercherStringSexe(j.EtatCivil.Sexe);
                                        titre = Localisation.GetStringFromResources("SIMULATION_STAT_6_0" + sex).Replace("#nb", stats.NbRebonds[0].Item2.ToString()).Replace("#j1", j.EtatCivil.NomComplet).Replace("#c1", Competitions_SVC.RechercherCompetitionParId(idCompetition).NomCompetition);
                                    }
                                }
                                break;

                            // Team passes read NbPasses from the team totals row with
                            // IdCompetition 0.
                            case SimulationInformation.TYPE_STAT_MEILLEUR_PASSEURS_EQUIPE:
                                if (listeEquipePourPriorite.Count > 0)
                                {
                                    idTitre = 9;
                                    int idEquipe = listeEquipePourPriorite[Partie_Memoire.random.Next(0, listeEquipePourPriorite.Count)];
                                    TotauxStatistiquesEquipe stats = Statistiques.Records_Equipes_SVC.RechercherLesTotauxDUneEquipe(idEquipe, null, 1).Where(u => u.IdCompetition == 0 && u.IdPhase == Constantes_Ressources.ID_ZERO_255).FirstOrDefault();
                                    if (stats != null && stats.NbPasses != null && stats.NbPasses.Count > 0 && stats.NbPasses[0].Item2 > 500)
                                    {
                                        Joueur j = Joueurs_SVC.RechercherJoueurParId(stats.NbPasses[0].Item1);
                                        objetAssocie = j;
                                        string sex = Design_SVC.RechercherStringSexe(j.EtatCivil.Sexe);
                                        titre = Localisation.GetStringFromResources("SIMULATION_STAT_7_0" + sex).Replace("#nb", stats.NbPasses[0].Item2.ToString()).Replace("#j1", j.EtatCivil.NomComplet).Replace("#t1", Equipes_SVC.RechercherEquipeParId(idEquipe).NomCourtEquipe);
                                    }
                                }
                                break;

                            // Competition passes read NbPasses from the whole-competition row with
                            // IdPhase ID_ZERO_255.
                            case SimulationInformation.TYPE_STAT_MEILLEUR_PASSEURS_COMPET:
                                if (listeCompetitionsPourPriorite.Count > 0)
                                {
                                    idTitre = 9;
                                    int idCompetition = listeCompetitionsPourPriorite[Partie_Memoire.random.Next(0, listeCompetitionsPourPriorite.Count)];
                                    TotauxStatistiquesCompetition stats = Statistiques.Records_Competitions_SVC.RechercherLesTotauxDUneCompetition(idCompetition, null, 1).Where(u => u.IdPhase == Constantes_Ressources.ID_ZERO_255).FirstOrDefault();
                                    if (stats != null && stats.NbPasses != null && stats.NbPasses.Count > 0 && stats.NbPasses[0].Item2 > 500)
                                    {
                                        Joueur j = Joueurs_SVC.RechercherJoueurParId(stats.NbPasses[0].Item1);
                                        objetAssocie = j;
                                        string sex = Design_SVC.RechercherStringSexe(j.EtatCivil.Sexe);
                                        titre = Localisation.GetStringFromResources("SIMULATION_STAT_8_0" + sex).Replace("#nb", stats.NbPasses[0].Item2.ToString()).Replace("#j1", j.EtatCivil.NomComplet).Replace("#c1", Competitions_SVC.RechercherCompetitionParId(idCompetition).NomCompetition);
                                    }
                                }
                                break;

                            // Team games played read MatchsJoues from the team totals row, and the
                            // leader must exceed 500.
                            case SimulationInformation.TYPE_STAT_MEILLEUR_ASSIDUITE_EQUIPE:
                                if (listeEquipePourPriorite.Count > 0)
                                {
                                    idTitre = 9;
                                    int idEquipe = listeEquipePourPriorite[Partie_Memoire.random.Next(0, listeEquipePourPriorite.Count)];
                                    TotauxStatistiquesEquipe stats = Statistiques.Records_Equipes_SVC.RechercherLesTotauxDUneEquipe(idEquipe, null, 1).Where(u => u.IdCompetition == 0 && u.IdPhase == Constantes_Ressources.ID_ZERO_255).FirstOrDefault();
                                    if (stats != null && stats.MatchsJoues != null && stats.MatchsJoues.Count > 0 && stats.MatchsJoues[0].Item2 > 500)
                                    {
                                        Joueur j = Joueurs_SVC.RechercherJoueurParId(stats.MatchsJoues[0].Item1);
                                        objetAssocie = j;
                                        string sex = Design_SVC.RechercherStringSexe(j.EtatCivil.Sexe);
                                        titre = Localisation.GetStringFromResources("SIMULATION_STAT_9_0" + sex).Replace("#nb", stats.MatchsJoues[0].Item2.ToString()).Replace("#j1", j.EtatCivil.NomComplet).Replace("#t1", Equipes_SVC.RechercherEquipeParId(idEquipe).NomCourtEquipe);
                                    }
                                }
                                break;

                            // Competition games played need more than 200, a lower bar than the
                            // 500 of the team version.
                            case SimulationInformation.TYPE_STAT_MEILLEUR_ASSIDUITE_COMPET:
                                if (listeCompetitionsPourPriorite.Count > 0)
                                {
                                    idTitre = 9;
                                    int idCompetition = listeCompetitionsPourPriorite[Partie_Memoire.random.Next(0, listeCompetitionsPourPriorite.Count)];
                                    TotauxStatistiquesCompetition stats = Statistiques.Records_Competitions_SVC.RechercherLesTotauxDUneCompetition(idCompetition, null, 1).Where(u => u.IdPhase == Constantes_Ressources.ID_ZERO_255).FirstOrDefault();
                                    if (stats != null && stats.MatchsJoues != null && stats.MatchsJoues.Count > 0 && stats.MatchsJoues[0].Item2 > 200)
                                    {
                                        Joueur j = Joueurs_SVC.RechercherJoueurParId(stats.MatchsJoues[0].Item1);
                                        objetAssocie = j;
                                        string sex = Design_SVC.RechercherStringSexe(j.EtatCivil.Sexe);
                                        titre = Localisation.GetStringFromResources("SIMULATION_STAT_10_0" + sex).Replace("#nb", stats.MatchsJoues[0].Item2.ToString()).Replace("#j1", j.EtatCivil.NomComplet).Replace("#c1", Competitions_SVC.RechercherCompetitionParId(idCompetition).NomCompetition);
                                    }
                                }
                                break;

                            // Phase version of the previous case, with phase selection as in the
                            // scorer phase case. It reuses the SIMULATION_STAT_10_0 key and
                            // appends the phase name to the competition name.
                            case SimulationInformation.TYPE_STAT_MEILLEUR_ASSIDUITE_COMPET_PHASE:
                                if (listeCompetitionsPourPriorite.Count > 0)
                                {
                                    idTitre = 9;
                                    int idCompetition = listeCompetitionsPourPriorite[Partie_Memoire.random.Next(0, listeCompetitionsPourPriorite.Count)];

                                    Competition competition = Competitions_SVC.RechercherCompetitionParId(idCompetition);
                                    if (competition.Regles.ListePhases.Count > 1)
                                    {
                                        List<byte> listeDesPhasesPourPriorite = DeterminerLesPhasesPossiblesParPriorite(competition);
                                        byte idPhaseAletoire = listeDesPhasesPourPriorite[Partie_Memoire.random.Next(0, listeDesPhasesPourPriorite.Count)];
                                        PhaseCompetition phaseObjet = competition.Regles.RechercherPhaseDepuisIndex(idPhaseAletoire);
                                        TotauxStatistiquesCompetition stats = Statistiques.Records_Competitions_SVC.RechercherLesTotauxDUneCompetition(idCompetition, null, 1).Where(u => u.IdPhase == phaseObjet.Id).FirstOrDefault();
                                        if (stats != null && stats.MatchsJoues != null && stats.MatchsJoues.Count > 0 && stats.MatchsJoues[0].Item2 > 200)
                                        {
                                            Joueur j = Joueurs_SVC.RechercherJoueurParId(stats.MatchsJoues[0].Item1);
                                            objetAssocie = j;
                                            string sex = Design_SVC.RechercherStringSexe(j.EtatCivil.Sexe);
                                            titre = Localisation.GetStringFromResources("SIMULATION_STAT_10_0" + sex).Replace("#nb", stats.MatchsJoues[0].Item2.ToString()).Replace("#j1", j.EtatCivil.NomComplet).Replace("#c1", competition.NomCompetition + " - " + Phases_SVC.RechercherNomDelaPhase(competition, phaseObjet.Id, false));
                                        }
                                    }
                                }
                                break;

                            // The shooting cases do not use the weighted team or competition
                            // lists. A DAO query over listeEquipes returns qualifying players and
                            // one is drawn uniformly. Item2 is rounded to a whole number and
                            // followed by " %". For example, 41.6 shows as "42 %", and because
                            // Math.Round rounds half to even, 42.5 shows as "42 %".
                            case SimulationInformation.TYPE_STAT_MEILLEUR_TIREUR_3_POINTS:
                                idTitre = 9;
                                List<TupleStatJoueurDouble> listeMeilleursTireur3Points = Statistiques_DAO.RechercherTousLesJoueursEnFonctionDeLeurMoyenneA3Pts(40, listeEquipes, 25, false);
                                if (listeMeilleursTireur3Points.Count > 0)
                                {
                                    TupleStatJoueurDouble statJoueur = listeMeilleursTireur3Points[Partie_Memoire.random.Next(0, listeMeilleursTireur3Points.Count)];
                                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(statJoueur.Item1);
                                    objetAssocie = joueur;
                                    string sex = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                                    titre = Localisation.GetStringFromResources("SIMULATION_STAT_16_0" + sex).Replace("#nb", Math.Round(statJoueur.Item2).ToString() + " %").Replace("#j1", joueur.EtatCivil.NomComplet);
                                }
                                break;

                            // Free-throw version. It calls the DAO with its own arguments and uses
                            // the SIMULATION_STAT_17_0 key.
                            case SimulationInformation.TYPE_STAT_MEILLEUR_TIREUR_LF:
                                idTitre = 9;
                                List<TupleStatJoueurDouble> listeMeilleursTireurLF = Statistiques_DAO.RechercherTousLesJoueursEnFonctionDeLeurMoyenneAuxLF(85, listeEquipes, 40, false);
                                if (listeMeilleursTireurLF.Count > 0)
                                {
                                    TupleStatJoueurDouble statJoueur = listeMeilleursTireurLF[Partie_Memoire.random.Next(0, listeMeilleursTireurLF.Count)];
                                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(statJoueur.Item1);
                                    objetAssocie = joueur;
                                    string sex = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                                    titre = Localisation.GetStringFromResources("SIMULATION_STAT_17_0" + sex).Replace("#nb", Math.Round(statJoueur.Item2).ToString() + " %").Replace("#j1", joueur.EtatCivil.NomComplet);
                                }
                                break;

                            // Field-goal version, from
                            // RechercherTousLesJoueursEnFonctionDeLeurMoyenneAuxTirs, with the
                            // SIMULATION_STAT_18_0 key.
                            case SimulationInformation.TYPE_STAT_MEILLEUR_TIREUR_FG:
                                idTitre = 9;
                                List<TupleStatJoueurDouble> listeMeilleursTireur = Statistiques_DAO.RechercherTousLesJoueursEnFonctionDeLeurMoyenneAuxTirs(55, listeEquipes, 40, false);
                                if (listeMeilleursTireur.Count > 0)
                                {
                                    TupleStatJoueurDouble statJoueur = listeMeilleursTireur[Partie_Memoire.random.Next(0, listeMeilleursTireur.Count)];
                                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(statJoueur.Item1);
                                    objetAssocie = joueur;
                                    string sex = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                                    titre = Localisation.GetStringFromResources("SIMULATION_STAT_18_0" + sex).Replace("#nb", Math.Round(statJoueur.Item2).ToString() + " %").Replace("#j1", joueur.EtatCivil.NomComplet);
                                }
                                break;


                            // Calls the same query as TIREUR_LF, but with different arguments and
                            // true as the last one, and uses the SIMULATION_STAT_19_0 key.
                            case SimulationInformation.TYPE_STAT_MEILLEUR_TIREUR_24_SEC:
                                idTitre = 9;
                                List<TupleStatJoueurDouble> listeMeilleursTireur24Sec = Statistiques_DAO.RechercherTousLesJoueursEnFonctionDeLeurMoyenneAuxLF(55, listeEquipes, 40, true);
                                if (listeMeilleursTireur24Sec.Count > 0)
                                {
                                    TupleStatJoueurDouble statJoueur = listeMeilleursTireur24Sec[Partie_Memoire.random.Next(0, listeMeilleursTireur24Sec.Count)];
                                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(statJoueur.Item1);
                                    objetAssocie = joueur;
                                    string sex = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                                    titre = Localisation.GetStringFromResources("SIMULATION_STAT_19_0" + sex).Replace("#nb", Math.Round(statJoueur.Item2).ToString() + " %").Replace("#j1", joueur.EtatCivil.NomComplet);
                                }
                                break;

                            // Uses idTitre 10 and reports a team rather than a player: the most
                            // titled team of a competition drawn from the weighted list. Text is
                            // shown only when the team id is positive and the team has more than 2
                            // titles, so a count of 3 is the lowest shown. The key has no sex
                            // suffix because no player is involved.
                            case SimulationInformation.TYPE_STAT_MEILLEUR_ANCIEN_CHAMPION:
                                idTitre = 10;
                                Competition compet = Competitions_SVC.RechercherCompetitionParId(listeCompetitionsPourPriorite[Partie_Memoire.random.Next(0, listeCompetitionsPourPriorite.Count)]);
                                Tuple<int, int> tupleInfos = Trophee_SVC.RechercherLEquipeLaPlusTitreeDeLaCompetition(compet.Id);
                                if (tupleInfos != null && tupleInfos.Item1 > 0 && tupleInfos.Item2 > 2)
                                {
                                    Equipe equipe = Equipes_SVC.RechercherEquipeParId(tupleInfos.Item1);
                                    titre = Localisation.GetStringFromResources("SIMULATION_STAT_20_0").Replace("#nb", tupleInfos.Item2.ToString()).Replace("#c1", compet.NomCompetition).Replace("#t1", equipe.NomCourtEquipe);
                                    objetAssocie = equipe;
                                }
                                break;
                        }

                        #endregion TEXTE STAT

                        // An empty title means this attempt failed. Only a non-empty title creates
                        // the item, with priority PRIORITE_10_INFOS, and records its type as the
                        // last shown.
                        if (titre.Length > 0)
                        {
                            statistique = new SimulationInformation(idTitre, typeStatAffichee, objetAssocie, SimulationInformation.PRIORITE_10_INFOS);
                            statistique.Titre = titre;
                            _typeDerniereStatAffichee = typeStatAffichee;
                            statTrouvee = true;
                        }

                        // Counts only attempts whose type passed the repeat check above.
                        nbEssais += 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the error. The method then returns whatever statistique holds, which is
                // null unless an item was already built.
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return statistique;
        }

        /// <summary>
        /// Weights phases by their position in ListePhases. The first phase appears once, the
        /// second twice, and the third and every later one three times each. For example, phases
        /// with Ordre a, b and c give [a, b, b, c, c, c], so c is drawn half the time. The list
        /// stores each phase's Ordre, which the caller resolves with RechercherPhaseDepuisIndex.
        /// </summary>
        private static List<byte> DeterminerLesPhasesPossiblesParPriorite(Competition competition)
        {
            List<byte> listeDesPossibles = new List<byte>();

            for (int p = 0; p < competition.Regles.ListePhases.Count; p++)
            {
                switch (p)
                {
                    case 0:
                        listeDesPossibles.Add(competition.Regles.ListePhases[p].Ordre);
                        break;
                    case 1:
                        listeDesPossibles.Add(competition.Regles.ListePhases[p].Ordre);
                        listeDesPossibles.Add(competition.Regles.ListePhases[p].Ordre);
                        break;
                    case 2:
                        listeDesPossibles.Add(competition.Regles.ListePhases[p].Ordre);
                        listeDesPossibles.Add(competition.Regles.ListePhases[p].Ordre);
                        listeDesPossibles.Add(competition.Regles.ListePhases[p].Ordre);
                        break;
                    default:
                        listeDesPossibles.Add(competition.Regles.ListePhases[p].Ordre);
                        listeDesPossibles.Add(competition.Regles.ListePhases[p].Ordre);
                        listeDesPossibles.Add(competition.Regles.ListePhases[p].Ordre);
                        break;
                }
            }

            return listeDesPossibles;
        }

        /// <summary>
        /// Fixed weighted list of stat types with 35 entries in total. Each competition type and
        /// ANCIEN_CHAMPION appears once, SCORER_EQUIPE four times and SCORER_EQUIPE_HISTORIQUE
        /// twice. REBOUND_EQUIPE, PASSEURS_EQUIPE, ASSIDUITE_EQUIPE and the four shooting types
        /// appear three times each. Together, the 8 single entries have an 8 in 35 chance per draw,
        /// and the 12 shooting entries a 12 in 35 chance.
        /// </summary>
        private static List<byte> DeterminerLaPrioriteDesTypesDeStat()
        {
            List<byte> listeDesPossibles = new List<byte>();

            #region PRIORITE 0

            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_SCORER_COMPET);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_SCORER_COMPET_PHASE);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_SCORER_COMPET_HISTORIQUE);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_REBOUND_COMPET);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_PASSEURS_COMPET);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_ASSIDUITE_COMPET);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_ASSIDUITE_COMPET_PHASE);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_ANCIEN_CHAMPION);

            #endregion PRIORITE 0

            #region PRIORITE 1

            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_SCORER_EQUIPE);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_SCORER_EQUIPE);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_SCORER_EQUIPE);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_SCORER_EQUIPE_HISTORIQUE);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_SCORER_EQUIPE_HISTORIQUE);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_REBOUND_EQUIPE);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_REBOUND_EQUIPE);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_REBOUND_EQUIPE);
            // A fourth SCORER_EQUIPE entry, added to the three above, which makes it the most
            // frequent type.
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_SCORER_EQUIPE);

            #endregion PRIORITE 1

            #region PRIORITE 2

            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_PASSEURS_EQUIPE);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_PASSEURS_EQUIPE);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_PASSEURS_EQUIPE);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_ASSIDUITE_EQUIPE);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_ASSIDUITE_EQUIPE);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_ASSIDUITE_EQUIPE);

            #endregion PRIORITE 2

            #region PRIORITE 3

            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_TIREUR_LF);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_TIREUR_LF);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_TIREUR_LF);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_TIREUR_3_POINTS);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_TIREUR_3_POINTS);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_TIREUR_3_POINTS);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_TIREUR_FG);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_TIREUR_FG);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_TIREUR_FG);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_TIREUR_24_SEC);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_TIREUR_24_SEC);
            listeDesPossibles.Add(SimulationInformation.TYPE_STAT_MEILLEUR_TIREUR_24_SEC);

            #endregion PRIORITE 3

            return listeDesPossibles;
        }

        /// <summary>
        /// Weighted competition list that leaves out cups. Each CompetitionInternationale appears
        /// once. Other competitions are weighted by reputation: exactly 100 gives 10 entries, at
        /// least 80 gives 6, at least 60 gives 4, at least 30 gives 2, and anything lower gives 1.
        /// For example, leagues with reputations 100 and 45 give 10 and 2 entries, so the first is
        /// drawn five times as often.
        /// </summary>
        private static List<int> DeterminerLaPrioriteDesCompetitions()
        {
            List<int> listeDesPossibles = new List<int>();

            List<Competition> competitions = Competitions_SVC.RechercherToutesLesCompetitions(true).Where(u => u.TypeCompetition != Constantes_Ressources.COMPETITION_TYPE_COUPE).ToList();
            for (int i = 0; i < competitions.Count; i++)
            {
                // The international check comes first, so such a competition gets a single entry
                // even with a reputation of 100.
                if (competitions[i] is CompetitionInternationale)
                {
                    listeDesPossibles.Add(competitions[i].Id);
                }
                else if (competitions[i].Reputation == 100)
                {
                    for (int p = 0; p < 10; p++)
                        listeDesPossibles.Add(competitions[i].Id);
                }
                else if (competitions[i].Reputation >= 80)
                {
                    for (int p = 0; p < 6; p++)
                        listeDesPossibles.Add(competitions[i].Id);
                }
                else if (competitions[i].Reputation >= 60)
                {
                    for (int p = 0; p < 4; p++)
                        listeDesPossibles.Add(competitions[i].Id);
                }
                else if (competitions[i].Reputation >= 30)
                {
                    for (int p = 0; p < 2; p++)
                        listeDesPossibles.Add(competitions[i].Id);
                }
                else
                {
                    listeDesPossibles.Add(competitions[i].Id);
                }
            }

            return listeDesPossibles;
        }

        /// <summary>
        /// Applies the same reputation-to-weight table as DeterminerLaPrioriteDesCompetitions to
        /// each team, using its championship's reputation. Teams whose ChampionnatId is 0 or less
        /// get one entry.
        /// </summary>
        private static List<int> DeterminerLaPrioriteDesEquipes(List<EquipeClub> equipes)
        {
            List<int> listeDesPossibles = new List<int>();

            //On regroupe les équipes par championnat et on créé des petites tables de priorité au sein des championnats.
            //Ainsi, chaque championnat possède ses propres équipes avec ses propre priorité et on évite de trop favoriser les championnats de grosses reputation si on les additionnait/multipliait en un seul gros championnat
            List<Tuple<int, List<EquipeClub>>> listesEquipesParChampionnat = equipes
                                .GroupBy(u => u.ChampionnatId)
                                .Select(u => new Tuple<int, List<EquipeClub>>(u.Key, u.ToList()))
                                .ToList();

            for (int i = 0; i < listesEquipesParChampionnat.Count; i++)
            {
                // The championship is looked up once per group rather than once per team, and an
                // id of 0 or less skips the lookup.
                Competition compet = listesEquipesParChampionnat[i].Item1 > 0 ? Competitions_SVC.RechercherCompetitionParId(listesEquipesParChampionnat[i].Item1) : null;

                for (int u = 0; u < listesEquipesParChampionnat[i].Item2.Count; u++)
                {
                    // For example, a championship with a reputation of 85 and 12 clubs adds 72
                    // entries, 6 per club.
                    int idEquipe = listesEquipesParChampionnat[i].Item2[u].IdEquipe;

                    if (compet == null)
                    {
                        listeDesPossibles.Add(idEquipe);
                    }
                    else if (compet.Reputation == 100)
                    {
                        for (int p = 0; p < 10; ++p)
                            listeDesPossibles.Add(idEquipe);
                    }
                    else if (compet.Reputation >= 80)
                    {
                        for (int p = 0; p < 6; p++)
                            listeDesPossibles.Add(idEquipe);
                    }
                    else if (compet.Reputation >= 60)
                    {
                        for (int p = 0; p < 4; p++)
                            listeDesPossibles.Add(idEquipe);
                    }
                    else if (compet.Reputation >= 30)
                    {
                        for (int p = 0; p < 2; p++)
                            listeDesPossibles.Add(idEquipe);
                    }
                    else
                    {
                        listeDesPossibles.Add(idEquipe);
                    }
                }
            }

            return listeDesPossibles;
        }

        #endregion PLUS DE STATS
    }
}
