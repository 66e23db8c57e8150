using LibDAO.Contrats;
using LibLOCA;
using LibMEMOIRE.Contrats;
using LibMEMOIRE.Partie;
using LibMETIER.Contrats;
using LibMETIER.Contrats.ContratsNBA;
using LibMETIER.Contrats.RaisonsRefus;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Evenements;
using LibSVC.Competitions;
using LibSVC.Contrats.ContratChoix;
using LibSVC.Design;
using LibSVC.Equipes;
using LibSVC.Evenements;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LibSVC.Contrats
{
    public partial class GestionContrats
    {
        private const string nomClasse = "GestionContrats";

        /// <summary>
        /// Makes the player choose among his pending offers. The most attractive offer that beats
        /// the time-based threshold is signed. Otherwise every offer is refused, with transfer
        /// counters, mails, league notices and a new-offer deadline handled per team.
        /// </summary>
        public static void Choisir_contrat(int idj, int id_transfert)
        {
            try
            {
                LibMETIER.Joueurs.Joueur joueur = Joueurs_SVC.RechercherJoueurParId(idj);
                // Offers with TypeNegociation 2 are left out. This method sets that value when it
                // refuses an offer from the managed team, so such an offer is not weighed again.
                List<ContratJoueur> lstContratTmp = Contrats_SVC.rechercherContratsPendingsJoueur(idj).Where(u => u.TypeNegociation != 2).ToList();
                for (int i = 0; i < lstContratTmp.Count; i++)
                {
                    // Start dates already in the past are moved to today before anything else
                    // reads them.
                    if (lstContratTmp[i].DateDebutContrat < Partie_Memoire.DateActuelle)
                    {
                        lstContratTmp[i].DateDebutContrat = Partie_Memoire.DateActuelle;
                    }
                }
                Contrats_SVC.SupprimerLesContratsDontLeBesoinNExistePlus(joueur, lstContratTmp);

                // This runs only when at least one offer is left after pruning and the player has
                // not already signed a contract.
                if (lstContratTmp.Count > 0 && Contrats_SVC.rechercherContratSigneJoueur(idj) == null)
                {
                    int idEquipeSelectionne = 0;
                    List<ContratChoixJoueur> lstContratChoixJoueur = new List<ContratChoixJoueur>();
                    List<ContratChoixJoueur> lstInteret = new List<ContratChoixJoueur>();
                    int indexContratMonEquipe = -1;
                    ContratChoixJoueur ContratChoix = null;
                    double interet = 0;
                    int nbJeunes = 0;
                    // A player with Statut 1 weighs at most 8 offers, those from the clubs with
                    // the highest national renown. Each offer's club is looked up once while
                    // sorting.
                    if (lstContratTmp.Count > 8 && joueur.Statut == 1)
                    {
                        lstContratTmp = lstContratTmp.OrderByDescending(u => EquipesClubs_SVC.RechercherEquipeParId(u.Id_equipe).RenomeeNationale).Take(8).ToList();
                    }
                    for (int i = 0; i < lstContratTmp.Count; i++)
                    {
                        if (lstContratTmp[i] is ContratJoueurNBA)
                        {
                            lstContratChoixJoueur.Add(new ContratChoixJoueurNBA((ContratJoueurNBA)lstContratTmp[i]));

                        }
                        else
                        {
                            if (lstContratTmp[i] is ContratJoueurEspoir)
                            {
                                nbJeunes++;
                                lstContratChoixJoueur.Add(new ContratChoixJoueurJeune((ContratJoueurEspoir)lstContratTmp[i]));
                            }
                            else
                            {
                                if (lstContratTmp[i] is ContratJoueurPigisteMedical)
                                {
                                    lstContratChoixJoueur.Add(new ContratChoixJoueurPigisteMedical((ContratJoueurPigisteMedical)lstContratTmp[i]));
                                }
                                else
                                {
                                    lstContratChoixJoueur.Add(new ContratChoixJoueurSimple((ContratJoueurSimple)(lstContratTmp[i]), true));
                                }
                            }
                        }
                        if (Partie_Memoire.Equipe_id == lstContratTmp[i].Id_equipe)
                        {
                            indexContratMonEquipe = i;
                        }
                        // The two lists grow in step, one entry per offer, so index i in
                        // lstContratChoixJoueur matches lstContratTmp[i] and
                        // indexContratMonEquipe. Since interet is never raised above 0, an offer
                        // qualifies when its rounded interest is positive and reaches the
                        // time-based threshold of CoeffTemporel.
                        if (lstContratChoixJoueur[i].InteretGlobal > interet && lstContratChoixJoueur[i].InteretGlobal >= CoeffTemporel(lstContratTmp[i]))
                        {
                            lstInteret.Add(lstContratChoixJoueur[i]);
                        }
                        // Every team that made an offer is queued for update, whether it wins or
                        // loses.
                        Contrats_Memoire.AddDistinctMAJequipeJoueur(lstContratTmp[i].Id_equipe, false);
                    }

                    if (lstInteret.Count > 0)
                    {
                        // Among qualifying offers the unrounded interest decides, so two offers
                        // tied after rounding are still ordered.
                        ContratChoix = lstInteret.OrderByDescending(u => u.InteretGlobalNonArrondi).FirstOrDefault();
                    }
                    if (ContratChoix != null)
                    {
                        ChosirSonContrat_Gagnant(joueur, id_transfert, ContratChoix, indexContratMonEquipe);
                        idEquipeSelectionne = ContratChoix.Equipe.IdEquipe;
                        // Clubs with TypeRecrutement 2 do not get a new needs analysis after
                        // signing.
                        if (((EquipeClub)ContratChoix.Equipe).TypeRecrutement != 2)
                        {
                            BesoinJoueurEquipe_SVC.AjouterUneAnalyse(idEquipeSelectionne);
                        }
                    }
                    else
                    {
                        // Refusal mails for all teams go out once, before the per-offer handling
                        // below.
                        MailsPourEquipeRefusee(joueur, lstContratChoixJoueur);
                        for (int i = 0; i < lstContratChoixJoueur.Count; i++)
                        {
                            int idEquipeRefusee = 0;
                            // The transfer path applies only when the player already has a club
                            // and the call came from a transfer.
                            if (joueur.EtatCivil.IdEquipe > 0 && id_transfert > 0)
                            {
                                Transfert t = Transfert_DAO.RechercheTransfertEnCoursByIdjEtEmisParIdt(joueur.EtatCivil.IdJoueur, lstContratChoixJoueur[i].Equipe.IdEquipe);
                                // Accepte counts how many times this transfer bid has been
                                // refused. On the fourth refusal the bid is closed: other pending
                                // transfers, pending contracts and the end-of-offers event for
                                // this pair are removed.
                                t.Accepte++;
                                if (t.Accepte == 4)
                                {
                                    if (i == indexContratMonEquipe)
                                    {
                                        string titre = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                                        string message = Localisation.GetStringFromResources("MESSAGE_OFFRE_ACHAT_FIN");
                                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre, message, 41, joueur.EtatCivil.IdJoueur, joueur.EtatCivil.IdEquipe, 0, 0, 0, 0, 0, 0, 0);
                                    }
                                    //On supprime les transferts encore en cours pour ce joueur
                                    Transfert_DAO.DeleteAllTransfertExceptAncienByIdJoueur(joueur.EtatCivil.IdJoueur, lstContratChoixJoueur[i].Equipe.IdEquipe);
                                    Contrats_SVC.supprimerContratsPendingsJoueurEquipe(joueur.EtatCivil.IdJoueur, lstContratChoixJoueur[i].Equipe.IdEquipe);
                                    Contrats_SVC.supprimerContratPending(lstContratChoixJoueur[i].Contrat);
                                    LibSVC.Evenements.Evenement.supprimerEvenementsParArgIdEtArgId2EtFonction("fin_envoi_offres_transfert", t.Id_Joueur, t.Idt_Reception);
                                }
                                else if (t.Accepte > 0)
                                {
                                    if (lstContratChoixJoueur[i].Equipe.IdEquipe == Partie_Memoire.Equipe_id && Partie_Memoire.Equipe_id > 0)
                                    {
                                        if (joueur.EtatCivil.IdEquipe > 0 && joueur.EtatCivil.IdEquipe == Partie_Memoire.Equipe_id)
                                        {
                                            string titre = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                                            string message = Localisation.GetStringFromResources("SUJET_MESSAGE_5034").Replace("#j1", joueur.EtatCivil.NomCourt);
                                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre, message, 5034, String_Utils.SerializeObject(lstContratChoixJoueur[i].RaisonsDuRefus), idj, joueur.EtatCivil.IdEquipe, 0, 0, 0, 0, 0, 0);
                                        }
                                        else
                                        {
                                            string titre = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                                            string message = Localisation.GetStringFromResources("MESSAGE_REFUS_CONTRAT").Replace("#j1", joueur.EtatCivil.NomCourt);
                                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre, message, 46, String_Utils.SerializeObject(lstContratChoixJoueur[i].RaisonsDuRefus), idj, 0, 0, 0, 0, 0, 0, 0);
                                            LibSVC.Evenements.Evenement.supprimerEvenementsParArgIdEtArgId2EtFonction("fin_envoi_offres_transfert", t.Id_Joueur, t.Idt_Reception);
                                            // The deadline for new offers is ten days from today,
                                            // for example day 100 gives day 110. An existing
                                            // limite_envoi_contrat event is moved to that date
                                            // instead of adding a second one.
                                            DateTime dateLimite = Partie_Memoire.DateActuelle.AddDays(10.0);
                                            List<IEvenement> lstEvent = LibSVC.Evenements.Evenement.rechercherEvenementsParArgIdEtFonction("limite_envoi_contrat", joueur.EtatCivil.IdJoueur);
                                            if ((lstEvent != null) && (lstEvent.Count > 0))
                                            {
                                                lstEvent[0].Date = dateLimite;
                                                Evenements_SVC.UpdateDateEvenement(lstEvent[0]);
                                            }
                                            else
                                            {

                                                Evenements_SVC.AjouterEvenement(0, dateLimite, new LimiteEnvoiContrat(), joueur.EtatCivil.IdJoueur, 0, 0, 0, 0, 0, 0, 0, 0, "");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        EnvoyerOffreTransfert(Transfert_DAO.RechercheObjetTransfertById(idEquipeRefusee));
                                    }
                                }
                                Transfert_SVC.UpdateObjetTransfert(t);
                            }
                            else if (lstContratChoixJoueur[i].Equipe.IdEquipe == Partie_Memoire.Equipe_id && lstContratChoixJoueur[i].Equipe is EquipeClub && ((EquipeClub)lstContratChoixJoueur[i].Equipe).TypeRecrutement == 2)
                            {
                                string titre = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                                string message = Localisation.GetStringFromResources("SUJET_MESSAGE_44").Replace("#j1", joueur.EtatCivil.NomCourt);
                                Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre, message, 44, idj, lstContratChoixJoueur[i].Equipe.IdEquipe, 0, 0, 0, 0, 0, 0, 0);
                                Contrats_SVC.supprimerContratPending(lstContratChoixJoueur[i].Contrat);
                            }
                            else
                            {

                                if (lstContratChoixJoueur[i].Equipe.IdEquipe == Partie_Memoire.Equipe_id)
                                {
                                    string titre = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                                    string message = Localisation.GetStringFromResources("MESSAGE_REFUS_CONTRAT").Replace("#j1", joueur.EtatCivil.NomCourt);
                                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre, message, 46, String_Utils.SerializeObject(lstContratChoixJoueur[i].RaisonsDuRefus), idj, 0, 0, 0, 0, 0, 0, 0);

                                    // Marking the refused offer with TypeNegociation 2 keeps it
                                    // stored but leaves it out of the next call, which filters on
                                    // that value.
                                    lstContratChoixJoueur[i].Contrat.TypeNegociation = 2;

                                    Contrats_SVC.PersistContratJoueur(lstContratChoixJoueur[i].Contrat);
                                    DateTime dateLimite = Partie_Memoire.DateActuelle.AddDays(10.0);
                                    List<IEvenement> lstEvent = LibSVC.Evenements.Evenement.rechercherEvenementsParArgIdEtFonction("limite_envoi_contrat", joueur.EtatCivil.IdJoueur);
                                    if ((lstEvent != null) && (lstEvent.Count > 0))
                                    {
                                        lstEvent[0].Date = dateLimite;
                                        Evenements_SVC.UpdateDateEvenement(lstEvent[0]);
                                    }
                                    else
                                    {

                                        Evenements_SVC.AjouterEvenement(0, dateLimite, new LimiteEnvoiContrat(), joueur.EtatCivil.IdJoueur, 0, 0, 0, 0, 0, 0, 0, 0, "");
                                    }

                                }
                                else
                                {
                                    // An offer refused with interest below 30 is kept and marked
                                    // with Accepte 5. Any other refused offer from a team that is
                                    // not the managed one is deleted.
                                    if (lstContratChoixJoueur[i].InteretGlobal < 30)
                                    {
                                        lstContratChoixJoueur[i].Contrat.Accepte = 5;
                                        Contrats_SVC.PersistContratJoueur(lstContratChoixJoueur[i].Contrat);
                                    }
                                    else
                                    {
                                        Contrats_SVC.supprimerContratPending(lstContratChoixJoueur[i].Contrat);
                                    }
                                }
                                // This is the player's current club, so the refusal is of a
                                // renewal. Leagues and followers are told only in this case.
                                if (lstContratChoixJoueur[i].Equipe.IdEquipe == joueur.EtatCivil.IdEquipe && joueur.EtatCivil.IdEquipe > 0)
                                {

                                    string char_dir = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                                    bool joueurSuivi = JoueursSuivis_SVC.isJoueurSuivi(joueur.EtatCivil.IdJoueur);
                                    // The refusal is announced to the league only when the
                                    // player's average reaches the competition's star minimum. The
                                    // refusal must also be a renewal turned down to test the
                                    // market.
                                    if ((((lstContratChoixJoueur[i] is ContratChoixJoueurSimple) && ((ContratChoixJoueurSimple)lstContratChoixJoueur[i]).niveauMoyenCompetitionDeLEquipe.Min_star <= joueur.EtatCivil.Moyenne)
                                        || ((lstContratChoixJoueur[i] is ContratChoixJoueurNBA) && ((ContratChoixJoueurNBA)lstContratChoixJoueur[i]).niveauCompetition.Min_star <= joueur.EtatCivil.Moyenne)))
                                    {
                                        if ((lstContratChoixJoueur[i].Equipe is EquipeClub) && ((EquipeClub)lstContratChoixJoueur[i].Equipe).ChampionnatId > 0)
                                        {
                                            if (lstContratChoixJoueur[i].RaisonsDuRefus.Where(u => u is RenouvellementRefusePourTesterLeMarche).Count() > 0)
                                            {
                                                string titre = Localisation.GetStringFromResources("TITRE_INFO_COMPETITION_32" + char_dir).Replace("#j1", joueur.EtatCivil.NomComplet).Replace("#t1", lstContratChoixJoueur[i].Equipe.NomCourtEquipe);
                                                InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, ((EquipeClub)lstContratChoixJoueur[i].Equipe).ChampionnatId, titre, 32, joueur.EtatCivil.IdJoueur, lstContratChoixJoueur[i].Equipe.IdEquipe, 0, 0, 0, 0, 0, 0, 0, String_Utils.SerializeObject(lstContratChoixJoueur[i].RaisonsDuRefus));
                                            }
                                        }

                                    }
                                    // Followers are mailed only for teams other than the managed
                                    // one, which gets its own refusal message above.
                                    if (joueurSuivi &&
                                        (lstContratChoixJoueur[i].Equipe.IdEquipe != Partie_Memoire.Equipe_id))
                                    {
                                        string message = string.Empty;
                                        if (lstContratChoixJoueur[i].Equipe is EquipeClub && ((EquipeClub)lstContratChoixJoueur[i].Equipe).ChampionnatId > 0)
                                        {
                                            if (lstContratChoixJoueur[i].RaisonsDuRefus.Where(u => u is RenouvellementRefusePourTesterLeMarche).Count() > 0)
                                            {
                                                message = Localisation.GetStringFromResources("TITRE_INFO_COMPETITION_32" + char_dir).Replace("#j1", joueur.EtatCivil.NomComplet);
                                            }
                                            else
                                            {
                                                message = Localisation.GetStringFromResources("SUJET_MESSAGE_142" + char_dir).Replace("#j1", joueur.EtatCivil.NomCourt).Replace("#t1", lstContratChoixJoueur[i].Equipe.NomCourtEquipe);
                                            }
                                        }
                                        else
                                        {
                                            message = Localisation.GetStringFromResources("SUJET_MESSAGE_142" + char_dir).Replace("#j1", joueur.EtatCivil.NomCourt).Replace("#t1", lstContratChoixJoueur[i].Equipe.NomCourtEquipe);
                                        }
                                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), message, 142, String_Utils.SerializeObject(lstContratChoixJoueur[i].RaisonsDuRefus), joueur.EtatCivil.IdJoueur, lstContratChoixJoueur[i].Equipe.IdEquipe, 0, 0, 0, 0, 0, 0);
                                    }
                                }
                            }
                        }
                    }
                    // This runs after both outcomes. When no offer was chosen, idEquipeSelectionne
                    // is still 0.
                    BesoinJoueurEquipe_SVC.UpdateApresChoixJoueur(idj, idEquipeSelectionne);
                    // The pending choisir_contrat event is removed so the choice is not triggered
                    // again for this player.
                    LibSVC.Evenements.Evenement.supprimerEvenementsParArgIdEtFonction("choisir_contrat", idj);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed. Changes persisted before it are not
                // undone here.
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
    }
}
