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
                                        EnvoyerOffreTransfert(t);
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

        /// <summary>
        /// A coach decides on his pending offers. National-team offers go through
        /// Choisir_contrat_coach_international. Among club offers, the highest positive Calcul wins,
        /// and a refused offer wins only with an interest of 50 or more. When every club offer is
        /// refused, the user's club is told why and keeps ten days to improve its offer. The other
        /// clubs' offers are withdrawn so that those clubs can approach another coach.
        /// </summary>
        public static void Choisir_contrat_coach(int idc)
        {
            try
            {
                List<ContratPerson> contratspendings = Contrats_SVC.rechercherContratsPendingsPerson(idc).Where(u => u.TypeNegociation != 2).ToList();
                List<ContratPerson> contratsNationaux = contratspendings.Where(u => u.TypeContrat == (byte)Contrat_Person.TYPE_CONTRAT_PERSON.COACH_NATIONAL).ToList();
                if (contratsNationaux.Count > 0)
                {
                    Choisir_contrat_coach_international(idc, contratsNationaux);
                }

                byte type = (byte)Contrat_Person.TYPE_CONTRAT_PERSON.COACH_CLUB;
                List<ContratChoixCoachClub> contrats = contratspendings.Where(u => u.TypeContrat == type).Select(u => new ContratChoixCoachClub(u)).ToList();
                if (contrats.Count == 0 || Contrats_SVC.rechercherContratsSignesCoach(idc, type) != null)
                {
                    return;
                }

                LibMETIER.Persons.Person person = LibSVC.Persons.Persons_SVC.GetPersonById(idc);
                string sexe = Design_SVC.RechercherStringSexe(person.Sexe);
                int ancienne_equipe = person.EquipeId;
                // A head-coach offer from a club that has since signed another coach is withdrawn unsigned: a club has one head coach.
                foreach (ContratChoixCoachClub caduque in contrats.Where(u => u.Contrat.Job == LibMETIER.Humains.JobType.Coach && u.Equipe.CoachId != 0 && u.Equipe.CoachId != idc).ToList())
                {
                    Contrats_SVC.supprimerContratPending(caduque.Contrat);
                    contrats.Remove(caduque);
                }
                // The sort is stable, so the earliest offer wins a tie, as in the national choice.
                ContratChoixCoachClub choisi = contrats.Where(u => u.Calcul > 0 && (u.Refus == 0 || u.InteretGlobal >= 50)).OrderByDescending(u => u.Calcul).FirstOrDefault();

                if (choisi != null)
                {
                    int type_email = 0;
                    if (ancienne_equipe == 0)
                    {
                        Contrats_SVC.AccepterContratCoachLibre(idc, choisi);
                        type_email = 5038;
                    }
                    else if (choisi.Contrat.Accepte == 2)
                    {
                        Contrats_SVC.AccepterContratCoachNonLibre(idc, choisi);
                        type_email = 5039;
                    }
                    // The club has its head coach: its offer to the user, if any, is withdrawn with its mail.
                    ContratPerson offreAuCoach = Contrats_SVC.rechercherContratsPendingsPersonneEquipe(Partie_Memoire.Coach_id, choisi.Equipe.IdEquipe);
                    if (type_email > 0 && choisi.Contrat.Job == LibMETIER.Humains.JobType.Coach && offreAuCoach != null)
                    {
                        Contrats_SVC.supprimerContratPending(offreAuCoach);
                        Messagerie_SVC.SupprimerEmailsParType(0x2711, offreAuCoach.Id.ToString());
                    }

                    if (type_email > 0 && choisi.Equipe.IdEquipe == Partie_Memoire.Equipe_id)
                    {
                        string contenu_email = Localisation.GetStringFromResources("MESSAGE_NOUVEAU_JOUEUR" + sexe).Replace("#j1", person.NomCourt);
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("MESSAGE_ADMIN"), contenu_email, type_email, 0, person.IdPerson, choisi.Equipe.IdEquipe, ancienne_equipe, choisi.Contrat.Id, 0, 0, 0, 0);
                    }
                    else
                    {
                        ContratChoixCoachClub offreUtilisateur = contrats.FirstOrDefault(u => u.Equipe.IdEquipe == Partie_Memoire.Equipe_id && u != choisi);
                        if (offreUtilisateur != null)
                        {
                            string contenu_email = Localisation.GetStringFromResources("TITRE_CONTRAT_REFUSE" + sexe).Replace("#j1", person.NomCourt);
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("MESSAGE_ADMIN"), contenu_email, 0x98, 0, person.IdPerson, choisi.Equipe.IdEquipe, (int)choisi.Refus, offreUtilisateur.Equipe.IdEquipe, 0, 0, 0, 0);
                        }
                    }

                    SupprimerContratsCoach(idc, type);
                }
                else
                {
                    for (int j = 0; j < contrats.Count; j++)
                    {
                        if (contrats[j].Equipe.IdEquipe != Partie_Memoire.Equipe_id)
                        {
                            Contrats_SVC.supprimerContratPending(contrats[j].Contrat);
                            continue;
                        }

                        string contenu_email = Localisation.GetStringFromResources("MESSAGE_REFUS_CONTRAT").Replace("#j1", person.NomCourt);
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("MESSAGE_ADMIN"), contenu_email, 0x97, String_Utils.SerializeObject(contrats[j].RaisonsDuRefus), person.IdPerson, contrats[j].Equipe.IdEquipe, 0, 0, 0, 0, 0, 0);

                        // Marked as refused, the offer is left out of the next choice until the
                        // club sends a new one.
                        contrats[j].Contrat.TypeNegociation = 2;
                        Contrats_SVC.PersistContratPerson(contrats[j].Contrat);

                        DateTime date_limite = Partie_Memoire.DateActuelle.AddDays(10);
                        List<IEvenement> evenements = LibSVC.Evenements.Evenement.rechercherEvenementsParArgId12EtFonction("limite_envoi_contrat_staff", person.IdPerson, contrats[j].Equipe.IdEquipe);
                        if (evenements != null && evenements.Count > 0)
                        {
                            evenements[0].Date = date_limite;
                            Evenements_SVC.UpdateDateEvenement(evenements[0]);
                        }
                        else
                        {
                            Evenements_SVC.AjouterEvenement(0, date_limite, new LimiteEnvoiContratStaff(), person.IdPerson, contrats[j].Equipe.IdEquipe, 0, 0, 0, 0, 0, 0, 0, "");
                        }
                    }
                    // Decided: a later offer to the coach queues its own decision.
                    LibSVC.Evenements.Evenement.supprimerEvenementsParArgIdEtFonction("choisir_contrat_coach", idc);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("Choisir_contrat_coach"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Withdraws the coach's pending offers of this kind (club or national). The decision event
        /// is removed once no offer at all is left.
        /// </summary>
        private static void SupprimerContratsCoach(int idc, byte type_contrat)
        {
            Contrats_SVC.supprimerContratsPendingsPersonne(idc, type_contrat);
            if (Contrats_SVC.rechercherContratsPendingsPerson(idc).Count == 0)
            {
                LibSVC.Evenements.Evenement.supprimerEvenementsParArgIdEtFonction("choisir_contrat_coach", idc);
            }
        }

        /// <summary>
        /// The club offers its coach a renewal of one or two more seasons.
        /// </summary>
        public static void envoyerRenouvellementCoachClub(LibMETIER.Persons.Person coach, Equipe equipe)
        {
            EnvoyerRenouvellementCoach(coach, equipe, (byte)Contrat_Person.TYPE_CONTRAT_PERSON.COACH_CLUB, 1, 3);
        }

        /// <summary>
        /// The national team offers its coach a renewal of two or three more seasons, which covers
        /// the next international cycle.
        /// </summary>
        public static void envoyerRenouvellementCoachInternational(LibMETIER.Persons.Person coach, Equipe equipe)
        {
            EnvoyerRenouvellementCoach(coach, equipe, (byte)Contrat_Person.TYPE_CONTRAT_PERSON.COACH_NATIONAL, 2, 4);
        }

        /// <summary>
        /// Writes the renewal offer. It adds annees_min to annees_max - 1 seasons to the current
        /// contract, ends on 1 July, and raises the salary by 0 to 10 percent. The user's coach
        /// gets the offer by mail, and any other coach decides on it within two to four days. A
        /// coach without a dated contract of this kind, or with an offer from this team already
        /// pending, gets nothing.
        /// </summary>
        private static void EnvoyerRenouvellementCoach(LibMETIER.Persons.Person coach, Equipe equipe, byte type_contrat, int annees_min, int annees_max)
        {
            try
            {
                ContratPerson actuel = coach.RechercherContratFromType(type_contrat);
                if (actuel == null || !actuel.HasExpirationDate || Contrats_SVC.isContractSentBetweenPersonTeam(coach.IdPerson, equipe.IdEquipe))
                {
                    return;
                }

                Random random = Partie_Memoire.random;
                DateTime date_fin = new DateTime(actuel.DateFinContrat.AddYears(random.Next(annees_min, annees_max)).Year, 7, 1);
                int salaire = (int)(actuel.Salaire * (1 + random.Next(0, 11) / 100.0));
                ContratPerson offre = new ContratPerson(coach.IdPerson, equipe.IdEquipe, Partie_Memoire.DateActuelle, date_fin, salaire, 2, Partie_Memoire.DateActuelle,
                    actuel.Prime, actuel.Victoire_championnat, actuel.Victoire_coupe, actuel.Job, type_contrat);
                Contrats_SVC.PersistContratPerson(offre);

                if (coach.IdPerson == Partie_Memoire.Coach_id)
                {
                    string contenu_email = Localisation.GetStringFromResources("MESSAGE_TITRE_81").Replace("#t1", equipe.NomCourtEquipe);
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("MESSAGE_ADMIN"), contenu_email, 0x2711, offre.Id, 0, 0, 0, 0, 0, 0, 0, 0);
                }
                else if (LibSVC.Evenements.Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat_coach", coach.IdPerson).Count == 0)
                {
                    Evenements_SVC.AjouterEvenement(0, Partie_Memoire.DateActuelle.AddDays(random.Next(2, 5)), new ChoisirContratCoach(), coach.IdPerson);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EnvoyerRenouvellementCoach"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Weekly recruitment of the youth teams of playable championships. Each computer-run youth
        /// team that is short of players renews its youth need and approaches young players.
        /// </summary>
        public static void RecrutementDesEquipesJeunesJouables()
        {
            GenererAnalyseToutesLesEquipesJeunes();
        }

        /// <summary>
        /// NBA renewals. Contracts ending after this season are offered again, best players first,
        /// so that the stars are renewed before the payroll fills up. Players below the weakest
        /// band of the team (niveauEquipe, or else the league's) are let go.
        /// </summary>
        public static void RenouvelerEquipeNBA(EquipeClub equipeClub, List<ContratJoueur> listeContrats, LibMETIER.Competitions.Clubs.CompetitionNiveauMoyen niveauEquipe, LibMETIER.Competitions.Clubs.CompetitionNiveauMoyenPro niveauCompetition, LibMETIER.Competitions.Competition competition, bool isCompetitionJouable)
        {
            try
            {
                int fin_annee_contrat = LibSVC.Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(equipeClub.ChampionnatId) + 1;
                LibMETIER.Competitions.Clubs.CompetitionNiveauMoyen niveau = niveauEquipe ?? niveauCompetition;

                var renouvellements = listeContrats.Where(u => u != null && u.Fin_annee == fin_annee_contrat)
                    .Select(u => new { Contrat = u, Joueur = Joueurs_SVC.RechercherJoueurParId(u.Id_joueur) })
                    .Where(u => u.Joueur != null && (niveau == null || u.Joueur.EtatCivil.Moyenne >= niveau.Min_Mauvais))
                    .OrderByDescending(u => u.Joueur.EtatCivil.Moyenne).ToList();

                for (int i = 0; i < renouvellements.Count; i++)
                {
                    if (isCompetitionJouable)
                    {
                        envoyerContratRenouvellementJouable(renouvellements[i].Contrat, equipeClub, competition, renouvellements[i].Joueur, niveauCompetition);
                    }
                    else
                    {
                        envoyerContratRenouvellementNonJouable(renouvellements[i].Contrat, equipeClub, renouvellements[i].Joueur, niveauCompetition);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RenouvelerEquipeNBA"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Renewal in a playable championship. The offer is written as pending when the current
        /// window allows renewals, and the player answers in two to four days like any other offer,
        /// so other clubs and the user can still compete.
        /// </summary>
        public static void envoyerContratRenouvellementJouable(ContratJoueur ancien_contrat, EquipeClub equipe, LibMETIER.Competitions.Competition competition, LibMETIER.Joueurs.Joueur joueur, LibMETIER.Competitions.Clubs.CompetitionNiveauMoyenPro niveauCompetition)
        {
            try
            {
                if (competition != null && !LibSVC.Competitions.Regles.PeriodesRecrutement_SVC.EstCeQueJePeuxRenouvelerCeJoueur(joueur, competition.Regles.RechercherPeriodeEnCours(Partie_Memoire.DateActuelle)))
                {
                    return;
                }

                if (EcrireLOffreDeRenouvellement(ancien_contrat, equipe, joueur, niveauCompetition)
                    && LibSVC.Evenements.Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat", joueur.EtatCivil.IdJoueur).Count == 0)
                {
                    Evenements_SVC.AjouterEvenement(0, Partie_Memoire.DateActuelle.AddDays(Partie_Memoire.random.Next(2, 5)), new ChoisirContrat(), joueur.EtatCivil.IdJoueur);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("envoyerContratRenouvellementJouable"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Renewal in a computer-run championship. The offer is written and the player decides on
        /// it at once, together with any other offer he has.
        /// </summary>
        public static void envoyerContratRenouvellementNonJouable(ContratJoueur ancien_contrat, EquipeClub equipe, LibMETIER.Joueurs.Joueur joueur, LibMETIER.Competitions.Clubs.CompetitionNiveauMoyenPro niveauCompetition)
        {
            try
            {
                if (EcrireLOffreDeRenouvellement(ancien_contrat, equipe, joueur, niveauCompetition))
                {
                    Choisir_contrat(joueur.EtatCivil.IdJoueur, 0);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("envoyerContratRenouvellementNonJouable"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Writes the pending renewal offer that fits the current contract. An NBA contract is
        /// renewed under the Rose rule when the rookie is eligible, otherwise as a veteran contract
        /// within the payroll left without him. A simple contract gets a simple renewal. Youth
        /// contracts, the user's club (which renews its players itself) and a club with an offer
        /// already pending for the player get nothing. Returns whether an offer was written.
        /// </summary>
        private static bool EcrireLOffreDeRenouvellement(ContratJoueur ancien_contrat, EquipeClub equipe, LibMETIER.Joueurs.Joueur joueur, LibMETIER.Competitions.Clubs.CompetitionNiveauMoyenPro niveauCompetition)
        {
            if (equipe.IdEquipe == Partie_Memoire.Equipe_id || ancien_contrat is ContratJoueurEspoir
                || Contrats_SVC.isContractSentBetweenPlayerTeam(joueur.EtatCivil.IdJoueur, equipe.IdEquipe))
            {
                return false;
            }

            if (ancien_contrat is ContratJoueurNBA)
            {
                ContratJoueurNBA ancien_nba = (ContratJoueurNBA)ancien_contrat;
                int masseSalariale = Contrats_SVC.RechercherContratsEquipe(equipe.IdEquipe).Where(u => u != null && u.Id != ancien_contrat.Id).Sum(u => u.SalaireAnnuel);
                ContratJoueur offre = null;
                if (ancien_contrat is Contrat_Rookie_scale && ContratNBA_SVC.EligibleALaRoseRule(joueur.EtatCivil.IdJoueur))
                {
                    offre = cr_NBA_contratRoseRule(ancien_nba, masseSalariale);
                }
                if (offre == null)
                {
                    // The best offer the club could reasonably make caps the renewal salary.
                    int salaireMax = ContratNBA_SVC.RechercherLaMeilleureOffreRaisonablePossiblePourCeJoueur(joueur, equipe, niveauCompetition, null, ancien_contrat)[1];
                    offre = cr_NBA_contratAncien(ancien_nba, joueur, niveauCompetition, salaireMax, masseSalariale);
                }
                return offre != null;
            }

            if (ancien_contrat is ContratJoueurSimple)
            {
                contratRenouvellementSimple((ContratJoueurSimple)ancien_contrat, equipe);
                return true;
            }

            return false;
        }
    }
}
