/*
 * Applies the result of a player picking a winning contract offer. ChosirSonContrat_Gagnant picks
 * a path from the contract type, the player's status, the former team and the contract's Accepte
 * value. It accepts the contract through Contrats_SVC, posts league news and mails, then clears
 * the player's "choisir_contrat" events and all remaining offers. When Accepte is 3 it hands off
 * to ChoisirSonContrat_Gagnant_transfert, which accepts a transfer, books the fee when the managed
 * team (Partie_Memoire.Equipe_id) buys or sells, and validates the transfer record.
 * MailsPourEquipeRefusee tells the managed team about rival offers for its own player, and
 * CoeffTemporel returns an integer from 30 to 90 based on the game date.
 */
using System;
using System.Collections.Generic;
using LibMETIER.Contrats;
using LibMETIER.Joueurs;
using LibTRANSVERSE.Helper;
using LibDAO.Contrats;
using LibBDD;
using LibMETIER.Dates;
using LibLOCA;
using LibDAO.Joueurs;
using LibMEMOIRE.Partie;
using LibSVC.Equipes;
using LibSVC.Equipes.Clubs;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibSVC.Evenements;
using LibSVC.Competitions;
using LibSVC.Classements;
using LibSVC.Achievements;
using LibSVC.Design;

namespace LibSVC.Contrats
{
    public partial class GestionContrats
    {
        /// <summary>
        /// Finalises the winning offer for one player. id_transfert is only used on the Accepte ==
        /// 3 transfer path. When index_eq is not -1 and another team wins, a refusal mail is sent.
        /// Exceptions are logged and swallowed, so calls made before a failure are not undone here.
        /// </summary>
        private static void ChosirSonContrat_Gagnant(Joueur joueur, int id_transfert, ContratChoix.ContratChoixJoueur contrat, int index_eq)
        {
            try
            {
                // Suffix appended to every resource key below to pick the wording that matches the
                // player's sex.
                string sexe_string = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                // Team id read before any acceptance call. The branch tests and the achievement
                // check use this copy, while some message arguments read joueur.EtatCivil.IdEquipe
                // again.
                int ancienne_equipe = joueur.EtatCivil.IdEquipe;
                int idequipe_concernee = 0;
                // Despite its name, this holds the message type code (5022, 5023, 5024, 7 or 134)
                // for the closing mail. Paths that send their own mail leave it at 0, which stops
                // the closing managed-team mail from being sent twice.
                int idClubConcerne = 0;
                int idj = joueur.EtatCivil.IdJoueur;
                string messageSubject = string.Empty;
                string messageBody = string.Empty;
                // Cleared on every path before the contract is handed to any acceptance call.
                contrat.Contrat.IdBesoinAssocie = 0;
                if (contrat.Contrat is ContratJoueurEspoir)
                {
                    // Youth contract that starts in the future: accepted as a non-free move
                    // alongside the player's current contract. A start of today or earlier is
                    // accepted as free.
                    if (contrat.Contrat.DateDebutContrat > Partie_Memoire.DateActuelle)
                    {
                        ContratJoueur contratJoueur_actuel = Contrats_SVC.RechercherContratJoueurEnCours(contrat.Joueur.EtatCivil.IdJoueur);
                        Contrats_SVC.AccepterContratJoueurNonLibre(idj, contrat, contratJoueur_actuel);
                        if (contrat.Equipe.IdEquipe == Partie_Memoire.Equipe_id)
                        {
                            string _message_admin = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                            string _message = Localisation.GetStringFromResources("TITRE_MESSAGE_135_0" + sexe_string).Replace("#j1", joueur.EtatCivil.NomCourt);
                            // The fifth argument carries the contract start date as a seconds
                            // count in a string. The immediate-start branch below passes 0
                            // instead.
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, _message_admin, _message, 135, DateMetier.RechercherNombreSecondesDansLaDate(contrat.Contrat.DateDebutContrat).ToString(), idj, contrat.Contrat.Id_equipe, 0, 0, 0, 0, 0, 0);
                        }
                    }
                    else
                    {
                        Contrats_SVC.AccepterContratJoueurLibre(contrat);
                        if (contrat.Equipe.IdEquipe == Partie_Memoire.Equipe_id)
                        {
                            string _message_admin = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                            string _message = Localisation.GetStringFromResources("TITRE_MESSAGE_135_0" + sexe_string).Replace("#j1", joueur.EtatCivil.NomCourt);
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, _message_admin, _message, 135, 0, idj, contrat.Contrat.Id_equipe, 0, 0, 0, 0, 0, 0);
                        }
                    }
                }
                else
                {
                    // A player still in ESPOIRS status who wins a non-youth contract is first
                    // promoted. idj is replaced by the id EspoirToPro returns, and that new id is
                    // used by every later call, including the cleanup at the end.
                    if (joueur.Statut == (byte)JoueurStatut.ESPOIRS)
                    {
                        idj = Espoirs_SVC.EspoirToPro(joueur, 1);
                        Contrats_SVC.AccepterContratJoueurLibre(contrat);
                        // Next(0, 5) picks one of five key variants, 0 to 4. For example, a roll
                        // of 3 gives "TITRE_INFO_LIGUE_6_3" plus the sex suffix, with #t1 and #j1
                        // filled with the team and player names.
                        string messageNewjoueur = Localisation.GetStringFromResources("TITRE_INFO_LIGUE_6_" + Partie_Memoire.random.Next(0, 5).ToString() + sexe_string).Replace("#t1", contrat.Equipe.NomCourtEquipe).Replace("#j1", contrat.Joueur.EtatCivil.NomCourt);
                        int id_ch = EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(contrat.Equipe.IdEquipe);
                        InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, id_ch, messageNewjoueur, 1, idj, contrat.Equipe.IdEquipe, 0, 0, 0, 0, 0, 0, 0);
                        if (contrat.Equipe.IdEquipe == Partie_Memoire.Equipe_id)
                        {
                            string _message_admin = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                            string _message = Localisation.GetStringFromResources("MESSAGE_NOUVEAU_JOUEUR" + sexe_string).Replace("#j1", joueur.EtatCivil.NomComplet);
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, _message_admin, _message, 5022, idj, 0, contrat.Equipe.IdEquipe, 0, 0, 0, 0, 0, 0);
                        }
                    }
                    else if (ancienne_equipe == 0)
                    {
                        Contrats_SVC.AccepterContratJoueurLibre(contrat);
                        idequipe_concernee = contrat.Equipe.IdEquipe;
                        int id_ch = EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(contrat.Equipe.IdEquipe);
                        string messageNewjoueur = Localisation.GetStringFromResources("TITRE_INFO_LIGUE_6_" + Partie_Memoire.random.Next(0, 5).ToString() + sexe_string).Replace("#t1", contrat.Equipe.NomCourtEquipe).Replace("#j1", contrat.Joueur.EtatCivil.NomCourt);
                        InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, id_ch, messageNewjoueur, 1, idj, contrat.Equipe.IdEquipe, 0, 0, 0, 0, 0, 0, 0);
                        messageSubject = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                        messageBody = Localisation.GetStringFromResources("MESSAGE_NOUVEAU_JOUEUR" + sexe_string).Replace("#j1", joueur.EtatCivil.NomCourt);
                        idClubConcerne = 5022;
                    }
                    else if (ancienne_equipe > 0 && contrat.Contrat.Accepte == 2)
                    {
                        ContratJoueur contratJoueur_actuel = Contrats_SVC.RechercherContratJoueurEnCours(joueur.EtatCivil.IdJoueur);
                        // No current contract was found, so this is handled exactly like a free
                        // signing.
                        if (contratJoueur_actuel == null)
                        {
                            Contrats_SVC.AccepterContratJoueurLibre(contrat);
                            idequipe_concernee = contrat.Equipe.IdEquipe;
                            int id_ch = EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(contrat.Equipe.IdEquipe);
                            string messageNewjoueur = Localisation.GetStringFromResources("TITRE_INFO_LIGUE_6_" + Partie_Memoire.random.Next(0, 5).ToString() + sexe_string).Replace("#t1", contrat.Equipe.NomCourtEquipe).Replace("#j1", contrat.Joueur.EtatCivil.NomCourt);
                            InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, id_ch, messageNewjoueur, 1, idj, contrat.Equipe.IdEquipe, 0, 0, 0, 0, 0, 0, 0);
                            messageSubject = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                            messageBody = Localisation.GetStringFromResources("MESSAGE_NOUVEAU_JOUEUR" + sexe_string).Replace("#j1", joueur.EtatCivil.NomCourt);
                            idClubConcerne = 5022;
                        }
                        else if (contratJoueur_actuel.Id_equipe == joueur.EtatCivil.IdEquipe || Contrats_SVC.EstCeQueCestUnContratFinissant(contratJoueur_actuel))
                        {
                            Contrats_SVC.AccepterContratJoueurNonLibre(idj, contrat, contratJoueur_actuel);
                            int id_ch = EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(contrat.Equipe.IdEquipe);

                            string messageInfoLigue = string.Empty;
                            // Same team as the current contract means a renewal: the texts mention
                            // the new end year. Any other team gets the new-player texts.
                            if (contratJoueur_actuel.Id_equipe == contrat.Joueur.EtatCivil.IdEquipe)
                            {
                                messageBody = Localisation.GetStringFromResources("SUJET_MESSAGE_5023" + sexe_string).Replace("#j1", joueur.EtatCivil.NomCourt).Replace("#year", contrat.Contrat.DateFinContrat.Year.ToString());
                                messageInfoLigue = Localisation.GetStringFromResources("SUJET_INFO_LIGUE_2" + sexe_string).Replace("#j1", joueur.EtatCivil.NomCourt).Replace("#t1", contrat.Equipe.NomCourtEquipe).Replace("#year", contrat.Contrat.DateFinContrat.Year.ToString());
                            }
                            else
                            {
                                messageInfoLigue = Localisation.GetStringFromResources("INFO_LIGUE_TITRE_14" + sexe_string).Replace("#j1", joueur.EtatCivil.NomCourt).Replace("#t1", contrat.Equipe.NomCourtEquipe);
                                messageBody = Localisation.GetStringFromResources("MESSAGE_NOUVEAU_JOUEUR" + sexe_string).Replace("#j1", joueur.EtatCivil.NomCourt);
                            }
                            // League info type 2 carries the new team, the player's current team
                            // and the contract id, so it can describe both renewals and moves.
                            InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, id_ch, messageInfoLigue, 2, idj, contrat.Equipe.IdEquipe, joueur.EtatCivil.IdEquipe, contrat.Contrat.Id, 0, 0, 0, 0, 0);
                            messageSubject = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                            idClubConcerne = 5023;
                        }
                    }
                    else if (ancienne_equipe > 0 && contrat.Contrat.Accepte == 3)
                    {
                        // Accepte == 3 is a paid transfer. The former team id is passed so the fee
                        // can be credited to it, and it is then kept as idequipe_concernee for the
                        // closing mail.
                        ChoisirSonContrat_Gagnant_transfert(idj, joueur.EtatCivil.IdEquipe, contrat, id_transfert);
                        messageSubject = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                        messageBody = Localisation.GetStringFromResources("MESSAGE_NOUVEAU_JOUEUR" + sexe_string).Replace("#j1", joueur.EtatCivil.NomCourt);
                        idClubConcerne = 5024;
                        idequipe_concernee = joueur.EtatCivil.IdEquipe;
                    }
                }

                // Three mutually exclusive closing cases, tested in this order: the managed team
                // won with a deferred mail, another team won while index_eq is set, or another
                // team signed a player the user follows.
                if (contrat.Equipe.IdEquipe == Partie_Memoire.Equipe_id && idClubConcerne > 0)
                {
                    // A renewal with the same team earns no recruitment achievement; only a real
                    // change of team does.
                    if(ancienne_equipe != contrat.Equipe.IdEquipe)
                    {
                        Achievements_SVC.AjouterAchievment("RECRUTEMENT");
                    }

                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, messageSubject, messageBody, idClubConcerne, idj, idClubConcerne, idequipe_concernee, joueur.EtatCivil.IdEquipe, contrat.Contrat.Id, 0, 0, 0, 0);
                }
                else if (index_eq != -1 && contrat.Equipe.IdEquipe != Partie_Memoire.Equipe_id)
                {
                    // Reached only when index_eq is not -1 and the winning team is not the managed
                    // one. Type 7 is the refusal notice.
                    messageSubject = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                    messageBody = Localisation.GetStringFromResources("TITRE_CONTRAT_REFUSE" + sexe_string).Replace("#j1", joueur.EtatCivil.NomCourt);
                    idClubConcerne = 7;
                    // The refusal reason enum is passed as an int so the message can show why.
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, messageSubject, messageBody, idClubConcerne, idj, contrat.Equipe.IdEquipe, (int)contrat.Refus, 0, 0, 0, 0, 0, 0);
                }
                else if (JoueursSuivis_SVC.isJoueurSuivi(idj) && contrat.Equipe.IdEquipe != Partie_Memoire.Equipe_id)
                {
                    // Followed player: type 134 uses variant _1 when the player moves to another
                    // team and _0 when the player stays.
                    if (joueur.EtatCivil.IdEquipe != contrat.Equipe.IdEquipe)
                    {
                        messageSubject = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                        messageBody = Localisation.GetStringFromResources("TITRE_MESSAGE_134_1" + sexe_string).Replace("#j1", joueur.EtatCivil.NomCourt).Replace("#t1", contrat.Equipe.NomCourtEquipe);
                        idClubConcerne = 134;
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, messageSubject, messageBody, idClubConcerne, string.Empty, idj, contrat.Equipe.IdEquipe, joueur.EtatCivil.IdEquipe);
                    }
                    else
                    {
                        messageSubject = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                        messageBody = Localisation.GetStringFromResources("TITRE_MESSAGE_134_0" + sexe_string).Replace("#j1", joueur.EtatCivil.NomCourt).Replace("#t1", contrat.Equipe.NomCourtEquipe);
                        idClubConcerne = 134;
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, messageSubject, messageBody, idClubConcerne, string.Empty, idj, contrat.Equipe.IdEquipe, joueur.EtatCivil.IdEquipe);
                    }
                }

                // Cleanup runs on every path that reaches here without an exception, so the player
                // gets no further contract-choice events or offers.
                Evenement.supprimerEvenementsParArgIdEtFonction("choisir_contrat", idj);
                SupprimerToutesLesOffresContratsJoueur(idj);
            }
            catch (Exception exc)
            {
                Monitoring.Exception(exc, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod("ChosirSonContrat_Gagnant"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Transfer path for ChosirSonContrat_Gagnant. It accepts the contract, announces the move,
        /// moves the fee for the managed team, then settles the transfer records.
        /// </summary>
        private static void ChoisirSonContrat_Gagnant_transfert(int idj, int ancienne_equipe, ContratChoix.ContratChoixJoueur ccj, int id_transfert)
        {
            try
            {
                // Acceptance comes first. The transfer lookup below uses the buying team's id to
                // find the transfer it issued for this player.
                Contrats_SVC.AccepterContratJoueurTransfert(idj, ccj);

                Transfert transfert = Transfert_DAO.RechercheTransfertEnCoursByIdjEtEmisParIdt(idj, ccj.Equipe.IdEquipe);

                // Championship of the buying team, so the league news (type 14) is posted where
                // the player arrives.
                int id_ch = EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(ccj.Equipe.IdEquipe);
                string sexe_string = Design_SVC.RechercherStringSexe(ccj.Joueur.EtatCivil.Sexe);
                string messageInfoLigue = Localisation.GetStringFromResources("INFO_LIGUE_TITRE_14" + sexe_string).Replace("#j1", ccj.Joueur.EtatCivil.NomCourt).Replace("#t1", ccj.Equipe.NomCourtEquipe);
                InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, id_ch, messageInfoLigue, 14, idj, ccj.Equipe.IdEquipe, ancienne_equipe, 0, 0, 0, 0, 0, 0);

                // Managed team is the buyer: the fee is recorded as a negative bank transaction
                // and taken off the current budget.
                if (Partie_Memoire.Equipe_id == ccj.Equipe.IdEquipe)
                {
                    // sortie d'argent
                    Banque_SVC.addTransaction(Partie_Memoire.Equipe_id, (byte)TypeTransaction.TRANSFERTS, Partie_Memoire.DateActuelle, -transfert.Montant, true);
                    Budgets_SVC.MiseAJourBudgetActuelEquipe(ccj.Equipe.IdEquipe, -transfert.Montant);
                }

                // Managed team is the seller: the same amount is credited and added to its budget.
                if (Partie_Memoire.Equipe_id == ancienne_equipe)
                {
                    // entrée d'argent
                    Banque_SVC.addTransaction(Partie_Memoire.Equipe_id, (byte)TypeTransaction.TRANSFERTS, Partie_Memoire.DateActuelle, transfert.Montant, true);
                    Budgets_SVC.MiseAJourBudgetActuelEquipe(ancienne_equipe, transfert.Montant);
                }

                // Both pending event kinds for this player are removed, so no further contract
                // choice or transfer-offer deadline fires.
                Evenement.supprimerEvenementsParArgIdEtFonction("choisir_contrat", idj);
                Evenement.supprimerEvenementsParArgIdEtFonction("fin_envoi_offres_transfert", idj);

                // The winning transfer is validated before the player's other transfer records are
                // deleted, with the buying team's id passed along.
                Transfert_DAO.ValiderUnTransfert(id_transfert);
                Transfert_DAO.DeleteAllTransfertExceptAncienByIdJoueur(idj, ccj.Equipe.IdEquipe);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod("ChoisirSonContrat_Gagnant_transfert"), Partie_Memoire.DateActuelle);
            }
        }

        #region Traitement contrat

        /// <summary>
        /// Sends one mail, type 45, per offer from another team, but only when the player belongs
        /// to the managed team and that team id is positive. For example, three offers with one
        /// from the managed team give two mails.
        /// </summary>
        private static void MailsPourEquipeRefusee(Joueur joueur, List<ContratChoix.ContratChoixJoueur> Contrats)
        {
            try
            {
                if (joueur.EtatCivil.IdEquipe == Partie_Memoire.Equipe_id && Partie_Memoire.Equipe_id > 0)
                {
                    for (int index_a = 0; index_a < Contrats.Count; index_a++)
                    {
                        // Offers made by the managed team itself are skipped. The sex suffix and
                        // texts are rebuilt for each mail.
                        if (Contrats[index_a].Equipe.IdEquipe != Partie_Memoire.Equipe_id && Partie_Memoire.Equipe_id > 0)
                        {
                            string sexe_string = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                            string _message_admin = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                            string _message = Localisation.GetStringFromResources("MESSAGE_JOUEUR_REFUS_OFFRE" + sexe_string).Replace("#j1", joueur.EtatCivil.NomCourt).Replace("#t1", Equipes_SVC.RechercherNomCourtEquipe(Contrats[index_a].Equipe.IdEquipe));
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, _message_admin, _message, 45, 0, joueur.EtatCivil.IdJoueur, Contrats[index_a].Equipe.IdEquipe, 0, 0, 0, 0, 0, 0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod("MailsPourEquipeRefusee"), Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        #region utils

        /// <summary>
        /// Returns a date-based coefficient for a contract. Youth contracts use season windows tied
        /// to the team's championship year. All other contracts use calendar windows in the current
        /// year, defaulting to 40.
        /// </summary>
        private static int CoeffTemporel(ContratJoueur contrat)
        {
            int retour = 0;
            DateTime date_actuelle = Partie_Memoire.DateActuelle;

            if (contrat is ContratJoueurEspoir)
            {
                // For a club team, the season year comes from its championship. For any other
                // team, 0 is passed to the year lookup.
                LibMETIER.Equipes.Equipe e = Equipes_SVC.RechercherEquipeParId(contrat.Id_equipe);
                short year = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(e is LibMETIER.Equipes.Clubs.EquipeClub ? ((LibMETIER.Equipes.Clubs.EquipeClub)e).ChampionnatId : 0);

                // Youth windows: after 15 June and before 1 August gives 90; 1 August up to 12
                // October gives 70; after 13 October through 1 January of the next year gives 60.
                // Exactly midnight on 15 June matches none of these and falls through to the month
                // checks.
                if (date_actuelle > new DateTime(year, 6, 15) && new DateTime(year, 8, 1) > date_actuelle)
                {
                    retour = 90;
                }
                else if (new DateTime(year, 8, 1) <= date_actuelle && date_actuelle < new DateTime(year, 10, 13))
                {
                    retour = 70;
                }
                else if (new DateTime(year, 10, 13) < date_actuelle && new DateTime(year + 1, 1, 1) >= date_actuelle)
                {
                    retour = 60;
                }
                else if (date_actuelle.Month <= 2)
                {
                    retour = 50;
                }
                else if (date_actuelle.Month <= 4)
                {
                    retour = 45;
                }
                else if (date_actuelle.Month <= 5)
                {
                    retour = 40;
                }
                else
                {
                    retour = 30;
                }
            }
            else
            {
                // Bounds are inclusive and compared against midnight DateTimes, so shared boundary
                // moments go to the first branch that matches. For example, midnight on 3 July
                // gives 70, not 75.
                if (date_actuelle >= new DateTime(date_actuelle.Year, 6, 1) && date_actuelle <= new DateTime(date_actuelle.Year, 7, 3))
                {
                    retour = 70;
                }
                else if (date_actuelle >= new DateTime(date_actuelle.Year, 7, 3) && date_actuelle <= new DateTime(date_actuelle.Year, 7, 13))
                {
                    retour = 75;
                }
                else if (date_actuelle >= new DateTime(date_actuelle.Year, 7, 13) && date_actuelle <= new DateTime(date_actuelle.Year, 7, 25))
                {
                    retour = 65;
                }
                else if (date_actuelle >= new DateTime(date_actuelle.Year, 7, 25) && date_actuelle <= new DateTime(date_actuelle.Year, 8, 4))
                {
                    retour = 60;
                }
                else if (date_actuelle >= new DateTime(date_actuelle.Year, 8, 4) && date_actuelle <= new DateTime(date_actuelle.Year, 8, 15))
                {
                    retour = 55;
                }
                else if (date_actuelle >= new DateTime(date_actuelle.Year, 8, 16) && date_actuelle <= new DateTime(date_actuelle.Year, 9, 1))
                {
                    retour = 50;
                }
                else if (date_actuelle >= new DateTime(date_actuelle.Year, 9, 1) && date_actuelle <= new DateTime(date_actuelle.Year, 9, 30))
                {
                    retour = 45;
                }
                else
                {
                    retour = 40;
                }
            }
            return retour;
        }
        #endregion
    }
}
