/*
 * Service layer for the game's inbox. It passes lookups, updates and deletions of MessageEmail
 * records to Messagerie_DAO, and it writes the messages the simulation sends the user: upcoming
 * matches, expiring contracts, players finishing their training, transfer windows, career
 * summaries and signing rumours. Every message is sent through envoyerEmail, which stores it
 * through the DAO and then, for some type ranges, pushes a SimulationInformation to the
 * simulation. IHM_Memoire.ListeDesMessagesToleres is shared state: the counting method reads it,
 * and the add and remove methods keep it in step with the current inbox. Game context (current
 * date, managed club and national team ids, random generator) comes from Partie_Memoire. Most
 * message-building methods catch every exception and report it to Monitoring, so a failure drops
 * that message without reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibCONSTANTES.Calendriers;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Contrats;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Nationales;
using LibMETIER.Equipes.Staffs;
using LibMETIER.IHM;
using LibMETIER.Joueurs;
using LibMETIER.Joueurs.Blessures;
using LibMETIER.Messagerie;
using LibMETIER.Simulations;


namespace LibSVC.Messageries
{
    public partial class Messagerie_SVC
    {
        #region Constantes
   
        /// <summary>
        /// Prefix for the location string given to Monitoring.Exception, so reports read
        /// "Messagerie_SVC &gt; method name".
        /// </summary>
        private const string nomClasse = "Messagerie_SVC";
        #endregion

        #region Rechercher
        
        /// <summary>
        /// Passes the call straight to the DAO; what comes back for an id with no stored message is
        /// decided there.
        /// </summary>
        public static MessageEmail RechercherEmailParId(int id)
        {
            return LibDAO.Messagerie_DAO.RechercherEmailParId(id);
        }

        /// <summary>
        /// Loads every stored message. SupprimerTousLesMessagesNonBloquants filters this list in
        /// memory before deleting.
        /// </summary>
        public static List<LibMETIER.Messagerie.MessageEmail> RechercherTousLesEmails()
        {
            return LibDAO.Messagerie_DAO.RechercherTousLesEmails();
        }

        /// <summary>
        /// Blocking messages of one type whose interaction has not been done yet, as selected by
        /// the DAO.
        /// </summary>
        public static List<MessageEmail> RechercherEmailsBloquantsSansInteractionParType(int type)
        {
            return LibDAO.Messagerie_DAO.RechercherEmailsBloquantsSansInteractionParType(type);
        }

        /// <summary>
        /// Counts by loading the full list from the DAO and taking its Count. The two flags choose
        /// whether blocking messages, important messages, or both are included.
        /// </summary>
        public static int RechercherLeNombreDeMessagesQuiStoppentLaSimulation(bool inclure_bloquants, bool inclure_importants)
        {
            return LibDAO.Messagerie_DAO.RechercherLesMessagesQuiStoppentLaSimulation(inclure_bloquants, inclure_importants).Count;
        }
        public static List<MessageEmail> RechercherLesMessagesQuiStoppentLaSimulation(bool inclure_bloquants, bool inclure_importants)
        {
            return LibDAO.Messagerie_DAO.RechercherLesMessagesQuiStoppentLaSimulation(inclure_bloquants, inclure_importants);
        }
        /// <summary>
        /// Unlike the count above, this count comes straight from the DAO and does not load a list
        /// here.
        /// </summary>
        public static int RechercherLeNombreDeMessagesQuiBloquentLaSimulation()
        {
            return LibDAO.Messagerie_DAO.RechercherLeNombreDeMessagesQuiBloquentLaSimulation();
        }

        /// <summary>
        /// For messages built in this class, info2 holds the match id (pre-match messages) or a
        /// team id (transfer window, contract and training messages). Callers can therefore find,
        /// for example, the pre-match message of one match.
        /// </summary>
        public static List<MessageEmail> RechercherLesMessagesParTypeEtInfo2(int type, int info2)
        {
            return LibDAO.Messagerie_DAO.RechercherLesMessagesParTypeEtInfo2(type, info2);
        }

        /// <summary>
        /// Counts the messages that still need the user's attention and are not tolerated. An
        /// important message counts while Lu is 0, and a blocking one while InteractionEffectuee is
        /// false. Example: unread important id 5 (tolerated), unread important id 6 (not
        /// tolerated), blocking id 8 not yet handled → 2. An empty list gives 0.
        /// </summary>
        public static int RechercherLeNombreDeMessagesNonToleres(List<MessageEmail> _messagesActuels)
        {
            int nombre_de_messages_non_tolerees = 0;
            for (int i = 0; i < _messagesActuels.Count; i++)
            {
                // A plain MessageEmail that is neither important nor blocking never counts,
                // whatever its read state.
                if ((_messagesActuels[i].Lu == 0 && _messagesActuels[i] is MessageEmailImportant) || (!_messagesActuels[i].InteractionEffectuee && _messagesActuels[i] is MessageEmailBloquant))
                {
                    // Tolerance is matched by Id, not by reference, so a freshly loaded copy of a
                    // tolerated message is still recognised. The tolerated list is scanned once
                    // per message.
                    if (LibMEMOIRE.IHM.IHM_Memoire.ListeDesMessagesToleres.Count(u => u.Id == _messagesActuels[i].Id) == 0)
                    {
                        nombre_de_messages_non_tolerees += 1;
                    }
                }
            }
            return nombre_de_messages_non_tolerees;
        }

        /// <summary>
        /// Keeps the tolerated list equal to the important messages of the given list that were
        /// already tolerated or are being added now. Blocking messages are never added, so they can
        /// never be tolerated away. Example: tolerated {3}, list {4 important, 5 blocking} → 4 is
        /// added, then 3 is dropped because it is no longer in the inbox, leaving {4}.
        /// </summary>
        public static void AjouterDeNouveauxMessagesToleres(List<MessageEmail> list)
        {
            // The Where is evaluated lazily while AddRange adds, so the Id check already sees
            // earlier additions. An important message that appears twice in the list is therefore
            // added only once.
            LibMEMOIRE.IHM.IHM_Memoire.ListeDesMessagesToleres.AddRange(list.Where(u => u is MessageEmailImportant && (LibMEMOIRE.IHM.IHM_Memoire.ListeDesMessagesToleres.Count(v => v.Id == u.Id) == 0)));
            // Runs after the addition. Entries whose Id no longer appears in the list are removed,
            // so the tolerated list never outlives the inbox it was built from.
            LibMEMOIRE.IHM.IHM_Memoire.ListeDesMessagesToleres.RemoveAll(u => (list.Count(v => v.Id == u.Id) == 0));
        }

        public static void NePlusTolererUnMessage(MessageEmail me2)
        {
            // Removes every entry with that Id. Nothing happens when the message was not
            // tolerated.
            LibMEMOIRE.IHM.IHM_Memoire.ListeDesMessagesToleres.RemoveAll(u => u.Id == me2.Id);
        }
        #endregion

        #region Envoyer
        /// <summary>
        /// Overload for callers whose first info value is numeric. It is turned into a string and
        /// stored like the string overload stores it, and here every info field must be given.
        /// </summary>
        public static void envoyerEmail(DateTime date, string auteur, string sujet, int type, int info_complet, int info2, int info3, int info4, int info5, int info6, int info7, int info8, int info9)
        {
            // This in-memory copy has id 0, read state 0 and no interaction. It only serves to
            // decide on the simulation notice; the stored row is written by the DAO call below,
            // which takes the type as a short.
            MessageEmail ma = new MessageEmail(0, sujet, auteur, type, date, 0, info_complet.ToString(), info2, info3, info4, info5, info6, info7, info8, info9, false);
            LibDAO.Messagerie_DAO md = new LibDAO.Messagerie_DAO();
            md.envoyerEmail(date, auteur, sujet, (short)type, info_complet.ToString(), info2, info3, info4, info5, info6, info7, info8, info9);
            // The notice is raised after the row is written, so anything reacting to it can
            // already find the message through the DAO.
            AvertirLUtilisateurDansLaSimulation(ma);
        }

        /// <summary>
        /// Main send path. The info fields after info_complet default to 0, so callers give only
        /// the fields their message type uses.
        /// </summary>
        public static void envoyerEmail(DateTime date, string auteur, string sujet, int type, string info_complet, int info2 = 0, int info3 = 0, int info4 = 0, int info5 = 0, int info6 = 0, int info7 = 0, int info8 = 0, int info9 = 0)
        {
            MessageEmail ma = new MessageEmail(0, sujet, auteur, type, date, 0, info_complet, info2, info3, info4, info5, info6, info7, info8, info9, false);
            LibDAO.Messagerie_DAO md = new LibDAO.Messagerie_DAO();
            md.envoyerEmail(date, auteur, sujet, (short)type, info_complet, info2, info3, info4, info5, info6, info7, info8, info9);
            AvertirLUtilisateurDansLaSimulation(ma);
        }

        /// <summary>
        /// Decides from the type alone whether the simulation is told about a new message. Types
        /// below 5000 never qualify, nor do 5001 and 5002; from 5000 up, every other type passes
        /// the second test. Of the literal types sent in this class, 114 (transfer window) raises
        /// nothing and 5018 (expiring contracts) does.
        /// </summary>
        private static void AvertirLUtilisateurDansLaSimulation(MessageEmail email)
        {
            if ((email.TypeEmail >= 10000 && email.TypeEmail != 10002) || (email.TypeEmail >= 5000 && email.TypeEmail != 5001 && email.TypeEmail != 5002))
            {
                LibSVC.Simulations.SimulationInformations_SVC.AjouterInformation(new SimulationInformation(email, (byte)10));
            }
        }
        #endregion

        #region Update 
        /// <summary>
        /// Stores the read flag. RechercherLeNombreDeMessagesNonToleres treats 0 as unread for
        /// important messages.
        /// </summary>
        public static void UpdateLuEmail(int id, byte valeur)
        {
            LibDAO.Messagerie_DAO md = new LibDAO.Messagerie_DAO();
            md.UpdateLuEmail(id, valeur);
        }

        /// <summary>
        /// Once set to true, a blocking message stops counting in
        /// RechercherLeNombreDeMessagesNonToleres.
        /// </summary>
        public static void UpdateInteractionEmail(int id, bool valeur)
        {
            LibDAO.Messagerie_DAO md = new LibDAO.Messagerie_DAO();
            md.UpdateInteractionEmail(id, valeur);
        }

        /// <summary>
        /// Persists the message's current arguments through the DAO.
        /// </summary>
        public static void UpdateArgsEmail(MessageEmail message)
        {
            LibDAO.Messagerie_DAO.UpdateArgsEmail(message);
        }

        /// <summary>
        /// The DAO receives the date 60 days before the one given. Example: 1 March of a non-leap
        /// year gives 31 December of the previous year as the cut-off.
        /// </summary>
        public static void supprimerMails(DateTime dateTime)
        {
            LibDAO.Messagerie_DAO md = new LibDAO.Messagerie_DAO();
            md.supprimerEmails(dateTime.AddDays(-60));
        }

        /// <summary>
        /// Deletes by type alone. The overload below also narrows the deletion by the info
        /// complement string.
        /// </summary>
        public static void SupprimerEmailsParType(int type)
        {
            LibDAO.Messagerie_DAO.SupprimerEmailsParType(type);
        }

        public static void SupprimerEmailParId(int id)
        {
            LibDAO.Messagerie_DAO.SupprimerEmailParId(id);
        }

        public static void SupprimerEmailsParType(int type, string info_comple)
        {
            LibDAO.Messagerie_DAO.SupprimerEmailsParType(type, info_comple);
        }

        /// <summary>
        /// Permet de supprimer tous les messages non bloquants pour la section IHM
        /// </summary>
        public static void SupprimerTousLesMessagesNonBloquants()
        {
            try
            {
                // Blocking messages are kept. Important and plain messages are both removed, since
                // only MessageEmailBloquant is excluded. A failure is logged and swallowed, so the
                // caller cannot tell whether anything was deleted.
                LibDAO.Messagerie_DAO.SupprimerEmails(RechercherTousLesEmails().Where(u => (!(u is MessageEmailBloquant))).ToList());
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }
        #endregion

        #region Gestion de messages d'avant match

        /// <summary>
        /// Permet d'envoyer un message pour indiquer les faits et données importantes avant le match
        /// </summary>
        public static void EnvoyerUnMessageAvantLeMatch()
        {
            try
            {
                // A managed club id of 0 or less means no club is managed, so no club match is
                // looked up.
                if (LibMEMOIRE.Partie.Partie_Memoire.Equipe_id > 0)
                {
                    // MatchEnFctDuJour returns null on days the team does not play, and then
                    // nothing is sent.
                    CalendrierMatch match_a_jouer = LibSVC.Calendriers.Calendrier_SVC.MatchEnFctDuJour(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, LibMEMOIRE.Partie.Partie_Memoire.Equipe_id);
                    if (match_a_jouer != null)
                    {
                        EnvoyerUnMessageAvantLeMatch(LibMEMOIRE.Partie.Partie_Memoire.Equipe_id, match_a_jouer);
                    }
                }
                // The national team is checked separately from the club. On a day when both play,
                // the user gets two pre-match messages.
                if (LibMEMOIRE.Partie.Partie_Memoire.EquipeNationaleId > 0)
                {
                    CalendrierMatch match_a_jouer = LibSVC.Calendriers.Calendrier_SVC.MatchEnFctDuJour(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, LibMEMOIRE.Partie.Partie_Memoire.EquipeNationaleId);
                    if (match_a_jouer != null)
                    {
                        EnvoyerUnMessageAvantLeMatch(LibMEMOIRE.Partie.Partie_Memoire.EquipeNationaleId, match_a_jouer);
                    }
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Builds the pre-match message for one team and one match. The competition's phase decides
        /// which message variant is used.
        /// </summary>
        private static void EnvoyerUnMessageAvantLeMatch(int id_equipe, CalendrierMatch match_a_jouer)
        {
            try
            {
                // Matches without a competition (IdCompetition 0) produce no message.
                if (match_a_jouer.IdCompetition > 0)
                {
                    LibMETIER.Competitions.Competition compet = LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(match_a_jouer.IdCompetition);
                    LibMETIER.Competitions.Phases.PhaseCompetition phasecouranteCompet = compet.Regles.RechercherPhaseDepuisId(match_a_jouer.IdPhase, true);
                    // Odds are filled in only when either side is still 0. calculerLesCotesDuMatch
                    // receives this match object, so the later steps work with the computed odds.
                    if (match_a_jouer.CoteHome == 0 || match_a_jouer.CoteAway == 0)
                    {
                        LibSVC.Calendriers.Calendrier_SVC.calculerLesCotesDuMatch(match_a_jouer, LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(match_a_jouer.EquipeHome), LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(match_a_jouer.EquipeAway), compet);
                    }
                    // A ranking phase leads to message 125 and an elimination phase to message
                    // 124. A phase of any other type, or a null phase, sends nothing. The casts
                    // choose the overload at compile time.
                    if (phasecouranteCompet is LibMETIER.Competitions.Phases.PhaseClassement)
                    {
                        EnvoyerUnMessageAvantLeMatchSelonPhase(compet, (LibMETIER.Competitions.Phases.PhaseClassement)phasecouranteCompet, id_equipe, match_a_jouer);
                    }
                    else if (phasecouranteCompet is LibMETIER.Competitions.Phases.PhaseElimination)
                    {
                        EnvoyerUnMessageAvantLeMatchSelonPhase(compet, (LibMETIER.Competitions.Phases.PhaseElimination)phasecouranteCompet, id_equipe, match_a_jouer);
                    }
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Elimination-phase variant (type 124). It records the match id, the user's team and four
        /// situation figures in info2 to info7.
        /// </summary>
        private static void EnvoyerUnMessageAvantLeMatchSelonPhase(LibMETIER.Competitions.Competition competition, LibMETIER.Competitions.Phases.PhaseElimination phaseElimination, int id_equipe, CalendrierMatch match_a_jouer)
        {
            try
            {
                LibMETIER.Equipes.Equipe equipe = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(id_equipe);
                // The opponent is whichever side of the match is not id_equipe. If it cannot be
                // found, no message is sent.
                LibMETIER.Equipes.Equipe equipe_adversaire = match_a_jouer.EquipeHome == id_equipe ? LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(match_a_jouer.EquipeAway) : LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(match_a_jouer.EquipeHome);
                if (equipe_adversaire != null)
                {
                    int type_event = (int)MessageEmailConstantes.TypeEmail_Message_124;
                    string emetteur = LibLOCA.Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                    string sujet = LibLOCA.Localisation.GetStringFromResources("SUJET_MESSAGE_124").Replace("#t1", equipe_adversaire.NomCourtEquipe);
                    string complement_info1 = string.Empty;
                    int info2 = match_a_jouer.IdMatch;
                    int info3 = id_equipe;
                    int info4 = 0;
                    int info5 = 0;
                    int info6 = 0;
                    int info7 = 0;
                    int info8 = 0;
                    int info9 = 0;
                    Calendrier_CONSTANTES.ImportanceGame importance_match;
                    // Returns the team's situation before the match. Its first four values are
                    // copied into info4 to info7 as they stand.
                    int[] stats = LibSVC.Competitions.Phases.Phases_SVC.RechercherLaSituationDUneEquipeAvantUnMatch(competition, equipe, phaseElimination, match_a_jouer, out importance_match);
                    info4 = stats[0];
                    info5 = stats[1];
                    info6 = stats[2];
                    info7 = stats[3];
                    if (type_event > 0)
                    {
                        // Home and away are restored from the match, so the complement string
                        // always lists the home side first, whichever side the user's team plays
                        // on.
                        complement_info1 = RechercherLesSeriesEtJoueursIndisponibles(competition, phaseElimination, match_a_jouer.EquipeHome == id_equipe ? equipe : equipe_adversaire, match_a_jouer.EquipeAway == id_equipe ? equipe : equipe_adversaire, match_a_jouer);
                        envoyerEmail(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, emetteur, sujet, type_event, complement_info1, info2, info3, info4, info5, info6, info7, info8, info9);
                    }
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Ranking-phase variant (type 125). Same layout as the elimination variant, but only the
        /// first two situation figures are kept (info4 and info5); info6 to info9 stay 0.
        /// </summary>
        private static void EnvoyerUnMessageAvantLeMatchSelonPhase(LibMETIER.Competitions.Competition competition, LibMETIER.Competitions.Phases.PhaseClassement phaseClassement, int id_equipe, CalendrierMatch match_a_jouer)
        {
            try
            {
                LibMETIER.Equipes.Equipe equipe = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(id_equipe);
                LibMETIER.Equipes.Equipe equipe_adversaire = match_a_jouer.EquipeHome == id_equipe ? LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(match_a_jouer.EquipeAway) : LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(match_a_jouer.EquipeHome);
                if (equipe_adversaire != null)
                {
                    int type_event = (int)MessageEmailConstantes.TypeEmail_Message_125;
                    string emetteur = LibLOCA.Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                    string sujet = LibLOCA.Localisation.GetStringFromResources("SUJET_MESSAGE_124").Replace("#t1", equipe_adversaire.NomCourtEquipe);
                    string complement_info1 = string.Empty;
                    int info2 = match_a_jouer.IdMatch;
                    int info3 = id_equipe;
                    int info4 = 0;
                    int info5 = 0;
                    int info6 = 0;
                    int info7 = 0;
                    int info8 = 0;
                    int info9 = 0;
                    Calendrier_CONSTANTES.ImportanceGame importance_match;
                    int[] stats = LibSVC.Competitions.Phases.Phases_SVC.RechercherLaSituationDUneEquipeAvantUnMatch(competition, equipe, phaseClassement, match_a_jouer, out importance_match);
                    info4 = stats[0];
                    info5 = stats[1];
                    if (type_event > 0)
                    {
                        complement_info1 = RechercherLesSeriesEtJoueursIndisponibles(competition, phaseClassement, match_a_jouer.EquipeHome == id_equipe ? equipe : equipe_adversaire, match_a_jouer.EquipeAway == id_equipe ? equipe : equipe_adversaire, match_a_jouer);
                        envoyerEmail(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, emetteur, sujet, type_event, complement_info1, info2, info3, info4, info5, info6, info7, info8, info9);
                    }
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Builds the complement string
        /// "streakHome,overallStreakHome,streakAway,overallStreakAway|homeAbsent|awayAbsent". Each
        /// absent player is written "id,b,injuryId;" when injured or "id,s,nationalTeamId;" when
        /// away with a national team. Example: streaks 3,5,2,1, home player 12 injured with injury
        /// 7, nobody absent away → "3,5,2,1|12,b,7;|".
        /// </summary>
        private static string RechercherLesSeriesEtJoueursIndisponibles(LibMETIER.Competitions.Competition competition, LibMETIER.Competitions.Phases.PhaseCompetition phase, LibMETIER.Equipes.Equipe equipe_home, LibMETIER.Equipes.Equipe equipe_away, CalendrierMatch match_a_jouer)
        {
            string ret = string.Empty;
            try
            {
                // The first streak of each team is limited to this competition. The "overall" one
                // covers all competitions.
                int serie_home = LibSVC.Equipes.Equipes_SVC.RechercherSerieEnCours(equipe_home, competition.Id);
                int serie_away = LibSVC.Equipes.Equipes_SVC.RechercherSerieEnCours(equipe_away, competition.Id);
                int serie_globale_home = LibSVC.Equipes.Equipes_SVC.RechercherSerieToutesCompetitionsConfonduesEnCours(equipe_home);
                int serie_globale_away = LibSVC.Equipes.Equipes_SVC.RechercherSerieToutesCompetitionsConfonduesEnCours(equipe_away);
                ret += serie_home.ToString() + "," + serie_globale_home.ToString() + "," + serie_away.ToString() + "," + serie_globale_away.ToString() + "|";

                List<Joueur> joueurs_absents_home = LibSVC.Equipes.Equipes_SVC.RechercherLesJoueursIndisponiblesPourJouer(equipe_home);
                for (int i = 0; i < joueurs_absents_home.Count; i++)
                {
                    // An injury takes priority: an injured player is written with "b" even if he
                    // is also with a national team. Unavailable players who are neither injured
                    // nor selected are left out of the string.
                    if (joueurs_absents_home[i].Blesse != 0)
                    {
                        BlessureHistorique bh = LibSVC.Joueurs.Blessures_SVC.RechercherDerniereBlessureDuJoueur(joueurs_absents_home[i].EtatCivil.IdJoueur);
                        ret += joueurs_absents_home[i].EtatCivil.IdJoueur.ToString() + ",b," + bh.IdBlessure.ToString() + ";";
                    }
                    else if (LibSVC.Joueurs.Joueurs_SVC.EstCeQueLeJoueurEstEnSelection(joueurs_absents_home[i].EtatCivil.IdJoueur))
                    {
                        // The national team is found from the player's chosen national team id,
                        // and its IdEquipe is written into the string.
                        LibMETIER.Equipes.Nationales.EquipeNationale en = LibSVC.Equipes.EquipesNationales_SVC.RechercherEquipeNationaleParId(joueurs_absents_home[i].EtatCivil.EquipeNationaleChoisie);
                        ret += joueurs_absents_home[i].EtatCivil.IdJoueur.ToString() + ",s," + en.IdEquipe.ToString() + ";";
                    }
                }

                // The separator is added even when the home list is empty, so readers can always
                // split the string into three parts on "|".
                ret += "|";

                // Same encoding as the home side, applied to the away team.
                List<Joueur> joueurs_absents_away = LibSVC.Equipes.Equipes_SVC.RechercherLesJoueursIndisponiblesPourJouer(equipe_away);
                for (int i = 0; i < joueurs_absents_away.Count; i++)
                {
                    if (joueurs_absents_away[i].Blesse != 0)
                    {
                        BlessureHistorique bh = LibSVC.Joueurs.Blessures_SVC.RechercherDerniereBlessureDuJoueur(joueurs_absents_away[i].EtatCivil.IdJoueur);
                        ret += joueurs_absents_away[i].EtatCivil.IdJoueur.ToString() + ",b," + bh.IdBlessure.ToString() + ";";
                    }
                    else if (LibSVC.Joueurs.Joueurs_SVC.EstCeQueLeJoueurEstEnSelection(joueurs_absents_away[i].EtatCivil.IdJoueur))
                    {
                        LibMETIER.Equipes.Nationales.EquipeNationale en = LibSVC.Equipes.EquipesNationales_SVC.RechercherEquipeNationaleParId(joueurs_absents_away[i].EtatCivil.EquipeNationaleChoisie);
                        ret += joueurs_absents_away[i].EtatCivil.IdJoueur.ToString() + ",s," + en.IdEquipe.ToString() + ";";
                    }
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
            // If an exception occurs, the part built so far is returned. A reader may then get
            // fewer than three "|"-separated parts.
            return ret;
        }
        #endregion

        #region Gestion de messages pour les joueurs finissants et les membres du staff arrivant en fin de contrat

        /// <summary>
        /// Permet de signaler les joueurs arrivant en fin de contrat dans les 30 prochains jours, les joueurs en fin de cursus et les membres du staff en fin de contrat
        /// </summary>
        public static void EnvoyerUnMessagePourLesJoueursFinissants()
        {
            try
            {
                // Nothing is checked when no club is managed, not even staff contracts.
                if (LibMEMOIRE.Partie.Partie_Memoire.Equipe_id > 0)
                {
                    List<Joueur> joueurs_finissants_cursus = null;
                    List<ContratJoueur> liste_contrats_joueurs_en_fin_de_contrat = null;
                    List<Joueur> joueurs_finissants_espoirs = null;
                    List<Joueur> joueurs_finissants_espoirs_selon_equipe_sup = null;
                    LibMETIER.Equipes.Clubs.EquipeClub equipe_club = LibSVC.Equipes.EquipesClubs_SVC.RechercherEquipeParId(LibMEMOIRE.Partie.Partie_Memoire.Equipe_id);

                    // Player contracts of the club that end within the next 30 days of the current
                    // date.
                    liste_contrats_joueurs_en_fin_de_contrat = LibSVC.Contrats.Contrats_SVC.RechercherContratsJoueursFinissants(LibMEMOIRE.Partie.Partie_Memoire.Equipe_id, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 30);
                    // When contracts are ending, only the contract message is sent. The training
                    // and youth checks below run only on days when no contract ends within 30
                    // days.
                    if (liste_contrats_joueurs_en_fin_de_contrat.Count > 0)
                    {
                        string sexe_txt = LibSVC.Design.Design_SVC.RechercherStringSexe(equipe_club.Sexe);
                        // Type 5018, with info2 the club and info3 the 30-day window. The subject
                        // key is chosen for one or several contracts and suffixed by the club's
                        // sex string; the numeric info_complet 0 is stored as "0".
                        Messagerie_SVC.envoyerEmail(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, LibLOCA.Localisation.GetStringFromResources("TITRE_DIRIGEANT"), liste_contrats_joueurs_en_fin_de_contrat.Count == 1 ? LibLOCA.Localisation.GetStringFromResources("TITRE_MESSAGE_116_1" + sexe_txt) : LibLOCA.Localisation.GetStringFromResources("TITRE_MESSAGE_116_0" + sexe_txt), 5018, 0, LibMEMOIRE.Partie.Partie_Memoire.Equipe_id, 30, 0, 0, 0, 0, 0, 0);
                    }
                    else
                    {
                        // The training and youth checks run only from the 1st to the 7th of June
                        // or July, so they repeat on each of those days that reaches this branch.
                        if ((LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Month == 7 && LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Day <= 7) || (LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Month == 6 && LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Day <= 7))
                        {
                            /*Joueurs issus des cursus*/
                            bool est_un_cursus_formateur = false;
                            // A club without a league cannot have a training track and falls
                            // through to the youth branches.
                            if (equipe_club.ChampionnatId > 0)
                            {
                                est_un_cursus_formateur = LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(equipe_club.ChampionnatId).Regles.AUnCursus;
                            }
                            if (est_un_cursus_formateur)
                            {
                                // The assignment inside the test keeps the list for the loop
                                // below. Both a null result and an empty list send nothing.
                                if ((joueurs_finissants_cursus = LibSVC.Joueurs.Cursus_SVC.RechercherLesJoueursDeLEquipeEnFinDeCursus(equipe_club)) != null && joueurs_finissants_cursus.Count > 0)
                                {
                                    string liste_id_joueurs = string.Empty;
                                    // Comma-joined player ids with no trailing comma, for example
                                    // "14,27,31". This string becomes the message's info_complet.
                                    for (int i = 0; i < joueurs_finissants_cursus.Count; i++)
                                    {
                                        if (i > 0)
                                        {
                                            liste_id_joueurs += ",";
                                        }
                                        liste_id_joueurs += joueurs_finissants_cursus[i].EtatCivil.IdJoueur.ToString();
                                    }
                                    string sexe_txt = LibSVC.Design.Design_SVC.RechercherStringSexe(equipe_club.Sexe);
                                    Messagerie_SVC.envoyerEmail(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, LibLOCA.Localisation.GetStringFromResources("TITRE_DIRIGEANT"), joueurs_finissants_cursus.Count == 1 ? LibLOCA.Localisation.GetStringFromResources("TITRE_MESSAGE_118_0" + sexe_txt) : LibLOCA.Localisation.GetStringFromResources("TITRE_MESSAGE_118_1" + sexe_txt), (int)(MessageEmailConstantes.TypeEmail_Message_118), liste_id_joueurs, LibMEMOIRE.Partie.Partie_Memoire.Equipe_id, equipe_club.ChampionnatId);
                                }
                            }
                            else if (equipe_club.TypeRecrutement == 2 && equipe_club.IdEquipeAssociee > 0)
                            {
                                if ((joueurs_finissants_espoirs = LibSVC.Joueurs.Espoirs_SVC.RechercherLesJoueursEspoirsDansLeurDerniereAnnee(equipe_club, false, 0)).Count > 0)
                                {
                                    string liste_id_joueurs = string.Empty;
                                    for (int i = 0; i < joueurs_finissants_espoirs.Count; i++)
                                    {
                                        if (i > 0)
                                        {
                                            liste_id_joueurs += ",";
                                        }
                                        liste_id_joueurs += joueurs_finissants_espoirs[i].EtatCivil.IdJoueur.ToString();
                                    }
                                    string sexe_txt = LibSVC.Design.Design_SVC.RechercherStringSexe(equipe_club.Sexe);
                                    Messagerie_SVC.envoyerEmail(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, LibLOCA.Localisation.GetStringFromResources("TITRE_DIRIGEANT"), joueurs_finissants_espoirs.Count == 1 ? LibLOCA.Localisation.GetStringFromResources("TITRE_MESSAGE_118_2" + sexe_txt) : LibLOCA.Localisation.GetStringFromResources("TITRE_MESSAGE_118_3" + sexe_txt), (int)(MessageEmailConstantes.TypeEmail_Message_118), liste_id_joueurs, LibMEMOIRE.Partie.Partie_Memoire.Equipe_id, equipe_club.ChampionnatId);
                                }
                                /*Demander aussi à l'équipe d'en dessous*/
                                LibMETIER.Equipes.Clubs.EquipeClub equ_inferieure = LibSVC.Equipes.EquipesClubs_SVC.RechercherLEquipeDeCategorieDAgeEnDessous(equipe_club);
                                if (equ_inferieure != null)
                                {
                                    if ((joueurs_finissants_espoirs_selon_equipe_sup = LibSVC.Joueurs.Espoirs_SVC.RechercherLesJoueursEspoirsDansLeurDerniereAnnee(equ_inferieure, false, 0)).Count > 0)
                                    {
                                        string liste_id_joueurs = string.Empty;
                                        for (int i = 0; i < joueurs_finissants_espoirs_selon_equipe_sup.Count; i++)
                                        {
                                            if (i > 0)
                                            {
                                                liste_id_joueurs += ",";
                                            }
                                            liste_id_joueurs += joueurs_finissants_espoirs_selon_equipe_sup[i].EtatCivil.IdJoueur.ToString();
                                        }
                                        string sexe_txt = LibSVC.Design.Design_SVC.RechercherStringSexe(equipe_club.Sexe);
                                        // Type 5027, with info2 the user's club and info3 the
                                        // lower team. The subject has no singular/plural variant,
                                        // unlike the other messages here.
                                        Messagerie_SVC.envoyerEmail(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, LibLOCA.Localisation.GetStringFromResources("TITRE_DIRIGEANT"), LibLOCA.Localisation.GetStringFromResources("TITRE_MESSAGE_5027" + sexe_txt), (int)(MessageEmailConstantes.TypeEmail_Messsage_5027), liste_id_joueurs, equipe_club.IdEquipe, equ_inferieure.IdEquipe);
                                    }
                                }
                            }
                            else
                            {
                                /*On envoi un message indiquant les joueurs de l'équipe associé en fin de cursus*/
                                List<EquipeAssociee> liste_interview = equipe_club.EquipesAssociees.Where(u => u.TypeAssociation == 1).ToList();
                                for (int i = 0; i < liste_interview.Count; i++)
                                {
                                    var specimen = LibSVC.Equipes.EquipesClubs_SVC.RechercherEquipeParId(liste_interview[i].IdEquipe);
                                    if (specimen.TypeRecrutement == 2)
                                    {
                                        if ((joueurs_finissants_espoirs = LibSVC.Joueurs.Espoirs_SVC.RechercherLesJoueursEspoirsDansLeurDerniereAnnee(specimen, true, 0)).Count > 0)
                                        {
                                            string liste_id_joueurs = string.Empty;
                                            for (int j = 0; j < joueurs_finissants_espoirs.Count; j++)
                                            {
                                                if (j > 0)
                                                {
                                                    liste_id_joueurs += ",";
                                                }
                                                liste_id_joueurs += joueurs_finissants_espoirs[j].EtatCivil.IdJoueur.ToString();
                                            }
                                            string sexe_txt = LibSVC.Design.Design_SVC.RechercherStringSexe(equipe_club.Sexe);
                                            // One type 118 message per qualifying associated team.
                                            // info2 is that team's id, not the user's club.
                                            Messagerie_SVC.envoyerEmail(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, LibLOCA.Localisation.GetStringFromResources("TITRE_DIRIGEANT"), joueurs_finissants_espoirs.Count == 1 ? LibLOCA.Localisation.GetStringFromResources("TITRE_MESSAGE_118_6" + sexe_txt) : LibLOCA.Localisation.GetStringFromResources("TITRE_MESSAGE_118_7" + sexe_txt), (int)(MessageEmailConstantes.TypeEmail_Message_118), liste_id_joueurs, specimen.IdEquipe, equipe_club.ChampionnatId);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    /*Membres du staff*/
                    LibSVC.Equipes.Staffs.Staff_SVC.EnvoyerUnMessagePourLesMembresDuStaffQuiArriventEnFinDeContrat(equipe_club, 30);
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }
        #endregion

        #region Gestion de messages de carrière de joueurs
        /// <summary>
        /// Permet de retourner un message indiquant la carrière du joueur avant qu'il soit acheté
        /// </summary>
        public static List<Sentence> RechercherDescriptionCarriereJoueurLorsSignature(Joueur joueur, LibMETIER.Equipes.Clubs.EquipeClub equipe, DateTime date_max)
        {
            List<Sentence> liste_phrases_stats = null;
            if (equipe.ChampionnatId > 0)
            {
                liste_phrases_stats = RechercherDescriptionCarriereJoueurDansCompetition(joueur, equipe.ChampionnatId, date_max, equipe.IdEquipe);
            }
            if (liste_phrases_stats == null || liste_phrases_stats.Count == 0)
            {
                liste_phrases_stats = RechercherDescriptionCarriereJoueur(joueur, date_max);
            }
            return liste_phrases_stats;
        }

        /// <summary>
        /// Career of the player in one competition up to date_max: games and averages there, then those
        /// with the given team when the player already played for it there. Empty when he never played in it.
        /// </summary>
        public static List<Sentence> RechercherDescriptionCarriereJoueurDansCompetition(Joueur joueur, int id_competition, DateTime date_max, int id_equipe)
        {
            List<Sentence> phrases = new List<Sentence>();
            // Keeps only games dated up to date_max (Item2) and played in this competition
            // (Item1).
            List<LibMETIER.Statistiques.StatistiquesJoueur> stats = LibSVC.Statistiques.Statistiques_SVC.RechercherToutesLesStatistiquesDUnJoueur(joueur.EtatCivil.IdJoueur)
                .Where(u => u.Item2 <= date_max && u.Item1.IdCompetition == id_competition).Select(u => u.Item1).ToList();
            if (stats.Count > 0)
            {
                Competition competition = LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(id_competition);
                // The resource placeholder #c1 is renamed #c500 so the sentence's link, added
                // next, can match it to the competition.
                Sentence phrase = new Sentence { Text = LibLOCA.Localisation.GetStringFromResources("MESSAGE_PLAYER_CAREER_COMPETITION").Replace("#c1", "#c500") + LibLOCA.Localisation.GetColon() + DecrireLesStatistiquesDeCarriere(stats) };
                phrase.Links.Add(new LinkSentence("#c500", competition.NomCompetition, competition, false));
                phrases.Add(phrase);
                // The team figures are a subset of the competition figures above. They never
                // include games with this team in other competitions.
                List<LibMETIER.Statistiques.StatistiquesJoueur> stats_equipe = stats.Where(u => u.IdEquipe == id_equipe).ToList();
                Equipe equipe = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(id_equipe);
                if (stats_equipe.Count > 0 && equipe != null)
                {
                    // The "<BR>" prefix puts the team sentence on its own line after the
                    // competition sentence.
                    Sentence phrase_equipe = new Sentence { Text = "<BR>" + LibLOCA.Localisation.GetStringFromResources("MESSAGE_PLAYER_CAREER_TEAM").Replace("#t1", "#t500") + LibLOCA.Localisation.GetColon() + DecrireLesStatistiquesDeCarriere(stats_equipe) };
                    phrase_equipe.Links.Add(new LinkSentence("#t500", equipe.NomCourtEquipe, equipe, false));
                    phrases.Add(phrase_equipe);
                }
            }
            return phrases;
        }

        /// <summary>
        /// Whole career of the player up to date_max: games and averages over all his official matches, then
        /// the same in each of the (at most three) competitions he played in most recently.
        /// </summary>
        public static List<Sentence> RechercherDescriptionCarriereJoueur(Joueur joueur, DateTime date_max)
        {
            List<Sentence> phrases = new List<Sentence>();
            // Games without a competition (IdCompetition 0) are left out, along with any game
            // dated after date_max.
            List<LibMETIER.Statistiques.TupleStatsAndDatePlayer> stats = LibSVC.Statistiques.Statistiques_SVC.RechercherToutesLesStatistiquesDUnJoueur(joueur.EtatCivil.IdJoueur)
                .Where(u => u.Item2 <= date_max && u.Item1.IdCompetition > 0).ToList();
            if (stats.Count > 0)
            {
                phrases.Add(new Sentence { Text = LibLOCA.Localisation.GetStringFromResources("MESSAGE_PLAYER_CAREER") + LibLOCA.Localisation.GetColon() + DecrireLesStatistiquesDeCarriere(stats.Select(u => u.Item1).ToList()) });
                // Link tokens count down from #c500, so each competition sentence gets its own
                // token: #c500, #c499, #c498. A competition that is skipped because it cannot be
                // found does not use up a number.
                int cpt_link = 500;
                // Groups are ranked by the date of their latest game, newest first. Take(3) is
                // applied before the null check below, so a missing competition leaves fewer than
                // three sentences.
                foreach (IGrouping<int, LibMETIER.Statistiques.TupleStatsAndDatePlayer> groupe in stats.GroupBy(u => u.Item1.IdCompetition).OrderByDescending(g => g.Max(u => u.Item2)).Take(3))
                {
                    Competition competition = LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(groupe.Key);
                    if (competition == null)
                        continue;
                    Sentence phrase = new Sentence { Text = "<BR>#c" + cpt_link + LibLOCA.Localisation.GetColon() + DecrireLesStatistiquesDeCarriere(groupe.Select(u => u.Item1).ToList()) };
                    phrase.Links.Add(new LinkSentence("#c" + cpt_link, competition.NomCompetition, competition, false));
                    cpt_link--;
                    phrases.Add(phrase);
                }
            }
            return phrases;
        }

        /// <summary>
        /// "N games, " then the per-game averages (points, rebounds, assists, minutes; playing time is in
        /// milliseconds) rounded to one decimal, as in the award descriptions.
        /// </summary>
        private static string DecrireLesStatistiquesDeCarriere(List<LibMETIER.Statistiques.StatistiquesJoueur> stats)
        {
            // Every caller here passes a non-empty list, so tot_match is at least 1 for the
            // divisions below.
            double tot_match = stats.Count;
            string matchs = tot_match == 1 ? LibLOCA.Localisation.GetStringFromResources("MESSAGE_PLAYER_CAREER_NB_GAMES_1") : LibLOCA.Localisation.GetStringFromResources("MESSAGE_PLAYER_CAREER_NB_GAMES_X").Replace("#nb", tot_match.ToString());
            // Example: 4 games with 10, 12, 8 and 14 points → 44 / 4 = 11; total playing time
            // 7,200,000 ms → 7,200,000 / (60000 × 4) = 30 minutes. The numbers are formatted with
            // the current culture, so the decimal separator follows it.
            return matchs + ", " + LibLOCA.Localisation.GetStringFromResources("STATS_DESCRIPTION")
                .Replace("#nb4", Math.Round(stats.Sum(u => (double)u.TempsDeJeu) / (60000 * tot_match), 1).ToString())
                .Replace("#nb3", Math.Round(stats.Sum(u => (double)u.PassesDecisives) / tot_match, 1).ToString())
                .Replace("#nb2", Math.Round(stats.Sum(u => (double)u.Rebonds) / tot_match, 1).ToString())
                .Replace("#nb1", Math.Round(stats.Sum(u => (double)u.Points) / tot_match, 1).ToString());
        }

        #endregion

        #region Gestion de messages de fins de période de recrutement

        /// <summary>
        /// Daily: warns the user's club that the current transfer window of its league closes in seven days,
        /// and again on its last day (type 114; info2 the team, info3 the days left, info4 the window).
        /// </summary>
        public static void EnvoyerUnMessagePourLesFinsDePeriodeDeRecrutement()
        {
            try
            {
                if (LibMEMOIRE.Partie.Partie_Memoire.Equipe_id > 0)
                {
                    // Only a managed club with a league can have a transfer window to report.
                    EquipeClub equipe_club = LibSVC.Equipes.EquipesClubs_SVC.RechercherEquipeParId(LibMEMOIRE.Partie.Partie_Memoire.Equipe_id);
                    if (equipe_club != null && equipe_club.ChampionnatId > 0)
                    {
                        Competition championnat = LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(equipe_club.ChampionnatId);
                        // RechercherPeriodeEnCours returns null outside a window, and then nothing
                        // is sent.
                        LibMETIER.Competitions.Regles.PeriodeRecrutement periode = championnat.Regles.RechercherPeriodeEnCours(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                        if (periode != null)
                        {
                            // Only the date parts are compared, so the time of day cannot shift
                            // the count. Example: window ends on the 15th, today is the 8th → 7,
                            // warning sent; on the 15th → 0, last-day message.
                            int nb_jours = (periode.DateFin.Date - LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Date).Days;
                            if (nb_jours == 7 || nb_jours == 0)
                            {
                                // Only the seven-day subject carries #nb; both subjects have the
                                // league name in place of #c1.
                                string sujet = (nb_jours == 0 ? LibLOCA.Localisation.GetStringFromResources("TITRE_MESSAGE_114_1") : LibLOCA.Localisation.GetStringFromResources("TITRE_MESSAGE_114_0").Replace("#nb", nb_jours.ToString())).Replace("#c1", championnat.NomCompetition);
                                // Type 114 is below 5000, so AvertirLUtilisateurDansLaSimulation
                                // raises no simulation notice for it.
                                envoyerEmail(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, LibLOCA.Localisation.GetStringFromResources("TITRE_DIRIGEANT"), sujet, 114, 0, equipe_club.IdEquipe, nb_jours, periode.Id, 0, 0, 0, 0, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// League rumour about an offer just sent: the player is linked with the club in the club's
        /// league news (type 29, the signing counterpart of trade rumours, type 28). One headline
        /// variant is drawn among those that the situation allows.
        /// </summary>
        public static void EnvoyerRumeurDeSignature(Joueur joueur, EquipeClub equipe, ContratJoueur contrat, BesoinJoueurEquipe bje)
        {
            try
            {
                // The rumour is posted as league news, so a club without a league gets none.
                if (equipe.ChampionnatId <= 0)
                    return;

                // 0: the club is interested, 1: talks are advanced, 2: the offer's yearly salary
                // is leaked. 3 (leaving his club) needs a player under contract elsewhere, 4 (the
                // club filling a gap in its squad) needs the need behind the offer.
                List<int> types_rumeur = new List<int> { 0, 1, 2 };
                Equipe ancienne_equipe = null;
                // A player with no club (IdEquipe 0) or one already at this club cannot get
                // variant 3. Variant 3 is also dropped when his club cannot be found.
                if (joueur.EtatCivil.IdEquipe > 0 && joueur.EtatCivil.IdEquipe != equipe.IdEquipe)
                {
                    ancienne_equipe = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(joueur.EtatCivil.IdEquipe);
                    if (ancienne_equipe != null)
                        types_rumeur.Add(3);
                }
                if (bje != null)
                    types_rumeur.Add(4);
                // Random.Next excludes its upper bound, so each allowed variant has the same
                // chance. Example: {0,1,2,3,4} gives each a one-in-five chance, and with no former
                // club and no need the draw is among {0,1,2}.
                int type_rumeur = types_rumeur[LibMEMOIRE.Partie.Partie_Memoire.random.Next(0, types_rumeur.Count)];

                string sexe_traduction = LibSVC.Design.Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                // The subject key combines the variant number with the player's sex string. #t2
                // becomes empty when there is no former club. "N0" prints the salary with group
                // separators and no decimals, for example 1,250,000 in an English culture.
                string message_subject = LibLOCA.Localisation.GetStringFromResources("MESSAGE_RUMOR_SIGNING_SUBJECT_" + type_rumeur.ToString() + sexe_traduction)
                    .Replace("#j1", joueur.EtatCivil.NomCourt).Replace("#t1", equipe.NomCourtEquipe)
                    .Replace("#t2", ancienne_equipe != null ? ancienne_equipe.NomCourtEquipe : string.Empty)
                    .Replace("#s", contrat.SalaireAnnuel.ToString("N0"));

                // Info fields: player, club, former club, yearly salary, rumour type, need id; the
                // sex is taken from the club, as for trade rumours.
                LibSVC.Competitions.InformationsChampionnat_SVC.envoyerInformationLigue(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, equipe.ChampionnatId, message_subject, 29,
                    joueur.EtatCivil.IdJoueur, equipe.IdEquipe, ancienne_equipe != null ? ancienne_equipe.IdEquipe : 0, contrat.SalaireAnnuel, type_rumeur, bje != null ? bje.Id : 0, 0, 0, equipe.Sexe);
            }
            catch (Exception ex)
            {
                // The method name is passed explicitly to GetCurrentMethod here, unlike the other
                // handlers in this class.
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("EnvoyerRumeurDeSignature"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        #endregion
    }

}
