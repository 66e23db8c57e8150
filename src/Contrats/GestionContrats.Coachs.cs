/*
 * Runs coach hiring and the contract cycles that follow it. A team with no pending offer picks a
 * coach, by salary range for clubs or by renown for national teams, and persists an offer for that
 * coach. If the coach is the player's coach, a message is sent; otherwise a ChoisirContratCoach
 * event is scheduled, and later the best pending national offer is chosen and accepted, or the
 * refusals are sent out. Negotiation deadlines remove the expiry events and the leftover pending
 * contracts, and a yearly pass raises player salaries inside one database transaction. All shared
 * state (current date, random generator, the player's coach and team ids) comes from
 * Partie_Memoire, and most methods log exceptions without rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

using LibBDD;

using LibDAO.Competitions.Clubs;
using LibDAO.Contrats;
using LibDAO.Equipes.Nationales;
using LibDAO.Persons;

using LibLOCA;

using LibMEMOIRE.Options;
using LibMEMOIRE.Partie;

using LibMETIER.Calendrier;
using LibMETIER.Coachs;
using LibMETIER.Competition;
using LibMETIER.Contrats;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Nationales;
using LibMETIER.Evenements;
using LibMETIER.Joueurs;

using LibSVC.Calendriers;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Contrats.ContratChoix;
using LibSVC.Design;
using LibSVC.Equipes;
using LibSVC.Evenements;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibSVC.Partie;
using LibSVC.Persons;

using LibTRANSVERSE.Helper;

namespace LibSVC.Contrats
{
    public partial class GestionContrats
    {

        /// <summary>
        /// Empty constructor. Every member shown is static and reads its state from Partie_Memoire,
        /// so an instance carries nothing.
        /// </summary>
        public GestionContrats()
        {
        }

        /// <summary>
        /// Choisir le contrat de coach international
        /// </summary>
        /// <param name="idc">Identifiant de la personne</param>
        /// <param name="contratspendings">Liste des contrats</param>
        private static void Choisir_contrat_coach_international(int idc, List<ContratPerson> contratspendings)
        {
            // Any exception below is logged in the catch and swallowed, so steps already persisted
            // before the failure stay in place and the caller sees no error.
            try
            {
                // The same national coach type is used for the signed-contract check here and for
                // deleting the pending contracts at the end, so both act on the same category.
                byte type = (byte)Coach.E_TYPE_COACH.COACH_NATIONAL;
                // On regarde s'il a deja un club
                if (Contrats_SVC.rechercherContratsSignesCoach(idc, type) == null)
                {
                    // On ecrit le contrat qu'il a choisi
                    ContratChoixCoachInternational[] contrats = new ContratChoixCoachInternational[contratspendings.Count];

                    // The person is read once and reused for three things: the sex suffix appended
                    // to resource keys, the short name in messages, and the national team id that
                    // drives the switch below.
                    LibMETIER.Persons.Person person = Persons_SVC.GetPersonById(idc);
                    string sexe = Design_SVC.RechercherStringSexe(person.Sexe);

                    // idxEquipePlayer keeps the index of the last offer coming from the player's
                    // national team, or -1 if there is none. It later decides whether a refusal
                    // message is sent when another team wins.
                    int i = 0, idxEquipePlayer = -1, nbContratsEquipePlayer = 0;
                    foreach (ContratPerson cp in contratspendings)
                    {
                        // Each pending contract is wrapped so that its Calcul, Refus,
                        // InteretGlobal and Equipe values can be read in the selection loop. The
                        // array keeps the order of contratspendings.
                        contrats[i] = new ContratChoixCoachInternational(cp);
                        if (Partie_Memoire.EquipeNationaleId == cp.Id_equipe)
                        {
                            idxEquipePlayer = i;
                            nbContratsEquipePlayer++;
                        }
                        i++;
                    }

                    // Choisit le contrat pour le calcul le plus eleve
                    int index = -1;
                    // Starting at 0 means only offers with a strictly positive Calcul can win, and
                    // the strict comparison keeps the earlier offer on a tie. Example: Calcul 12
                    // with Refus 1 and InteretGlobal 40 is skipped, then Calcul 8 with Refus 0 is
                    // taken, so index ends at 1.
                    double calculMax = 0;
                    i = 0;
                    while (i < contrats.Length)
                    {
                        if (contrats[i].Calcul > calculMax)
                        {                            
                            // An offer carrying a refusal can still win when InteretGlobal is at
                            // least 50. An offer with Refus 0 qualifies on Calcul alone.
                            if (contrats[i].Refus == 0 || (contrats[i].Refus != 0 && contrats[i].InteretGlobal >= 50))
                            {
                                index = i;
                                calculMax = contrats[i].Calcul;
                            }
                        }
                        i++;
                    }
                    int num = index;

                    // S'il y avait un contrat d'une equipe disponible
                    if (index >= 0)
                    {                        
                        int type_email = 0;
                        string titre_email = string.Empty, contenu_email = string.Empty;
                        
                        // The switch uses the coach's current national team, not the team making
                        // the offer. A value of 0 takes the free-coach acceptance path; any other
                        // value takes the non-free path.
                        int id_club = person.EquipeNationaleId;                                                

                        switch (id_club)
                        {
                            // Sans club
                            case 0:

                                if (num >= 0)
                                {
                                    Contrats_SVC.AccepterContratCoachLibre(idc, contrats[num]);
                                
                                    // type_email stays 0 unless a contract was accepted, and the
                                    // send block below requires a positive type, so no acceptance
                                    // message goes out when nothing was accepted.
                                    type_email = 5038;
                                    titre_email = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                                    contenu_email = Localisation.GetStringFromResources("MESSAGE_NOUVEAU_JOUEUR" + sexe).Replace("#j1", person.NomCourt);                                    

                                    // On supprime les evenements envoyes pour un choix du contrat         
                                    Evenement.supprimerEvenementsParArgIdEtFonction("choisir_contrat_coach", idc);
                                }

                                break;

                            // Avec club
                            default:

                                // num is already non-negative in this branch, so the test reduces
                                // to id_club being positive. A negative id falls to the else
                                // branch, which only removes the choice events.
                                if (num >= 0 && id_club > 0)
                                {
                                    // The non-free acceptance requires the offer's Accepte flag to
                                    // equal 2. Otherwise nothing is accepted and the choice events
                                    // are left in place.
                                    if (contrats[num].Contrat.Accepte == (byte)0x02)
                                    {
                                        Contrats_SVC.AccepterContratCoachNonLibre(idc, contrats[num]);

                                        type_email = 5039;
                                        titre_email = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                                        contenu_email = Localisation.GetStringFromResources("MESSAGE_NOUVEAU_JOUEUR" + sexe).Replace("#j1", person.NomCourt);
                                                                                
                                        // On supprime les evenements envoyes pour un choix du contrat         
                                        Evenement.supprimerEvenementsParArgIdEtFonction("choisir_contrat_coach", idc);
                                    }
                                }
                                else
                                {
                                    // On supprime les evenements envoyes pour un choix du contrat         
                                    Evenement.supprimerEvenementsParArgIdEtFonction("choisir_contrat_coach", idc);
                                }

                                break;
                        }

                        // num equals index, which is non-negative here, so this element always
                        // exists.
                        ContratChoixCoachInternational detaille = contrats[num];
                        
                        // On envoi l'email
                        if (detaille.Equipe.IdEquipe == Partie_Memoire.EquipeNationaleId && type_email > 0)
                        {
                            // Sent only when the winning offer comes from the player's national
                            // team and an acceptance set a message type. The contract id and both
                            // team ids travel as message arguments.
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre_email, contenu_email,
                                                          type_email, 0, person.IdPerson, detaille.Equipe.IdEquipe, person.EquipeNationaleId, ((LibMETIER.Contrats.Contrat)detaille.Contrat).Id, 0, 0, 0, 0);
                        }
                        else if (idxEquipePlayer != -1 && detaille.Equipe.IdEquipe != Partie_Memoire.EquipeNationaleId)
                        {
                            // Reached when the player's national team made an offer but another
                            // team's offer won. The message carries the winner's Refus value and
                            // the team id of the offer at idxEquipePlayer.
                            titre_email = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                            contenu_email = Localisation.GetStringFromResources("TITRE_CONTRAT_REFUSE" + sexe).Replace("#j1", person.NomCourt);
                            type_email = 0x98;

                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre_email, contenu_email, 
                                type_email, 0, person.IdPerson, detaille.Equipe.IdEquipe, (int)detaille.Refus, contrats[idxEquipePlayer].Equipe.IdEquipe, 0, 0, 0, 0);
                        }

                        // On supprimer tous les contrats Pendings au Coach
                        SupprimerContratsCoach(idc, type);
                    }
                    else
                    {
                        // On traite les contrats refuses
                        for (int j = 0; j < contrats.Length; j++)
                        {
                            // S'il y a un email a envoyer pour l'equipe 
                            if (contrats[j].Equipe.IdEquipe == Partie_Memoire.Equipe_id || contrats[j].Equipe.IdEquipe == Partie_Memoire.EquipeNationaleId)
                            {
                                // With no acceptable offer, only offers from the player's club or
                                // national team produce messages. The serialized refusal reasons
                                // travel as the second message argument.
                                string titre_email = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                                string contenu_email = Localisation.GetStringFromResources("MESSAGE_REFUS_CONTRAT").Replace("#j1", person.NomCourt);
                                Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre_email, contenu_email,
                                                            0x97, String_Utils.SerializeObject(contrats[j].RaisonsDuRefus), person.IdPerson, contrats[j].Equipe.IdEquipe, 0, 0, 0, 0, 0, 0);

                                // Nouveau type de negociation
                                ((LibMETIER.Contrats.Contrat)contrats[j].Contrat).TypeNegociation = (byte)2;
                                // The contract is kept with negotiation type 2 and persisted, so
                                // it stays pending in its new negotiation state.
                                Contrats_SVC.PersistContratPerson(contrats[j].Contrat);

                                // On met a jour la date si elle existe deja                            
                                DateTime date_limite = Partie_Memoire.DateActuelle.AddDays(10);

                                // The deadline is the current date plus 10 days. An existing
                                // "limite_envoi_contrat_staff" event for this person and team has
                                // its date moved, so repeated refusals push the deadline back
                                // instead of adding events. Only the first match is updated.
                                List<IEvenement> evenements = Evenement.rechercherEvenementsParArgId12EtFonction("limite_envoi_contrat_staff", person.IdPerson, contrats[j].Equipe.IdEquipe);
                                if (evenements != null && evenements.Count > 0)
                                {
                                    evenements[0].Date = date_limite;
                                    Evenements_SVC.UpdateDateEvenement(evenements[0]);
                                }
                                else
                                {
                                    // On met l'evenement LIMITE_ENVOI_CONTRAT_STAFF pour finir la negociation
                                    Evenements_SVC.AjouterEvenement(0, date_limite, new LimiteEnvoiContratStaff(), person.IdPerson, contrats[j].Equipe.IdEquipe, 0, 0, 0, 0, 0, 0, 0, "");
                                }
                            }
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                // Logged with the current game date; the exception is not rethrown.
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Recruter le coach d'une équipe
        /// </summary>
        /// <param name="_me">Équipe</param>
        /// <param name="salaire_max">Salaire maximum</param>
        public static void recruterCoach(EquipeClub _me, double salaire_max)
        {
            try
            {
                // A team that already has a pending offer is skipped, so each call creates at most
                // one new offer per team.
                int id_equipe = _me.IdEquipe;
                int id_championship = _me.ChampionnatId;

                // On regarde si l'equipe n'a pas deja un contrat pending 
                if (Contrats_SVC.rechercherContratsPendingsEquipeParPerson(id_equipe).Count == 0)
                {
                    Random random = Partie_Memoire.random;

                    // salaire_n and salaire_m are passed as the two salary arguments of the coach
                    // search. nbUneAnnees stays 0 unless championship 44 sets it.
                    double salaire_m = 0;
                    double salaire_n = 0;

                    int nbUneAnnees = 0;

                    // Championship 44 ignores salaire_max for the search and uses fixed values of
                    // 500000 and 10000000 with nbUneAnnees 30.
                    switch (id_championship)
                    {
                        // NBA                        
                        case 44:                            
                            // On fixe un salaire superieur a 10M€ pour trouver un coach 
                            salaire_m = 10000000;
                            salaire_n = 500000;

                            nbUneAnnees = 30;
                            
                            break;

                        default:                            
                            // The default case widens salaire_max by an independent draw of 0 to
                            // 4999 on each side. Example: salaire_max 20000 with draws 3000 and
                            // 1000 gives salaire_m 23000 and salaire_n 19000.
                            salaire_m = salaire_max + random.Next(0, 5000);
                            salaire_n = salaire_max - random.Next(0, 5000);

                            break;
                    }                    

                    int id_coach = Persons_SVC.RechercherCoachHasardPourRecrutementClub(id_equipe, salaire_n, salaire_m, nbUneAnnees);
                    // On teste de nouveau
                    if (id_coach <= 0)
                    {
                        // The retry doubles salaire_m and adds 20 to nbUneAnnees. In the example
                        // above it searches with 19000 and 46000 and nbUneAnnees 20, or 50 for
                        // championship 44.
                        id_coach = Persons_SVC.RechercherCoachHasardPourRecrutementClub(id_equipe, salaire_n, salaire_m * 2, nbUneAnnees + 20);
                    }

                    // The player's own coach gets an offer only from the senior team of a playable
                    // championship. Any other coach passes this test directly.
                    if (id_coach > 0)
                    {
                        // Si la personne est le coach joueur, on envoi le contrat que si le championnat est jouable
                        if (id_coach != Partie_Memoire.Coach_id || 
                            (Competitions_SVC.EstCeQueLeChampionnatEstJouable(_me.ChampionnatId) && _me.CategorieAgeCalendrier == CategorieAge.Senior))
                        {
                            // An offer is sent only if no contract has already passed between this
                            // coach and team and the coach holds no signed general-coach contract.
                            // The salary sent is salaire_max, not the searched range.
                            if (!Contrats_SVC.isContractSentBetweenPersonTeam(id_coach, id_equipe) &&
                                Contrats_SVC.rechercherContratsSignesCoach(id_coach, (byte)Coach.E_TYPE_COACH.COACH_GENERAL) == null)
                            {                                
                                EnvoyerContratCoach(salaire_max, id_coach, id_equipe);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// National-team overload. The candidate is found by minimum renown instead of salary, with
        /// the same pending-offer guard and the same send path.
        /// </summary>
        public static void recruterCoach(EquipeNationale _me, float renomee_min, double salaire_max)
        {
            try
            {
                int id_equipe = _me.IdEquipe;                

                // On regarde si l'equipe n'a pas deja un contrat pending 
                if (Contrats_SVC.rechercherContratsPendingsEquipeParPerson(id_equipe).Count == 0)
                {
                    int id_joueur = Persons_DAO.RechercherCoachHasardEquipeNationale(_me.IdEquipe, renomee_min);
                    // On reteste car il n'y a pas de joueur disponible
                    if (id_joueur <= 0 && renomee_min > 0)
                    {
                        // Single relaxation step: the renown minimum drops by 10 with a floor of
                        // 3. Example: 40 becomes 30 and 8 becomes 3. This step is skipped when
                        // renomee_min is 0 or less.
                        renomee_min = renomee_min - 10 < 3 ? 3 : renomee_min - 10;
                        id_joueur = Persons_DAO.RechercherCoachHasardEquipeNationale(_me.IdEquipe, renomee_min);
                    }

                    // On verifie que lajoueur trouve se n'est pas le joueur player
                    if (id_joueur == Partie_Memoire.Coach_id)
                    {
                        // The player's coach stays the candidate only if four conditions hold:
                        // national selections are playable, international offers are not ignored,
                        // the team has a next match, and the coach has fewer than 7 pending
                        // contracts of type 1. Otherwise another coach is drawn.
                        if (!(Options_Memoire.AutorisationsVersionsDuJeu.IsSelectionNationaleJouables && !Partie_Memoire.IgnorerOffresInternationales 
                              && Calendrier_SVC.RechercherProchainMatchEquipe(_me.IdEquipe) != null
                              && Contrats_SVC.rechercherContratsPendingsPerson(id_joueur).Count(u => (u.TypeContrat == 1)) < 7))
                        {
                            // Up to four more searches with the same renown minimum, stopping as
                            // soon as a different id comes back. The search call sits in the
                            // loop's iteration clause, so the body is empty.
                            for (int i = 0; id_joueur == Partie_Memoire.Coach_id && i < 4; i++, id_joueur = Persons_DAO.RechercherCoachHasardEquipeNationale(_me.IdEquipe, renomee_min))
                            {
                                
                            }

                            if (id_joueur == Partie_Memoire.Coach_id)
                            {
                                // If every draw returned the player's coach, the id is zeroed so
                                // the offer step below is skipped.
                                id_joueur = 0;
                            }
                        }
                    }

                    // Le coach va être trouvé
                    if (id_joueur > 0)
                    {
                        // On regarde si la personne n'a pas deja un contrat pendign ou en cours ailleurs
                        if (!Contrats_SVC.isContractSentBetweenPersonTeam(id_joueur, id_equipe) &&
                            Contrats_SVC.rechercherContratsSignesCoach(id_joueur, (byte)Coach.E_TYPE_COACH.COACH_NATIONAL) == null)
                        {
                            // salaire_max is passed unchanged, and EnvoyerContratCoach resolves
                            // the team type again before building the offer.
                            EnvoyerContratCoach(salaire_max, id_joueur, id_equipe);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Mettre une offre de contrat à l'équipe qu'il manque un coach
        /// </summary>
        /// <param name="salaire">Salaire</param>
        /// <param name="id_coach">Identifiant du coach concerné</param>
        /// <param name="id_team">Identifiant de l'équipe concernée</param>
        public static void EnvoyerContratCoach(double salaire, int id_coach, int id_team)
        {
            // The concrete team type chooses the builder. A result that is neither EquipeClub nor
            // EquipeNationale, including null, gets no offer and raises no error.
            Equipe equipe = Equipes_SVC.RechercherEquipeParId(id_team);

            if (equipe is EquipeClub)
            {
                EnvoyerContratCoachClub(salaire, id_coach, equipe);
            }
            else if (equipe is EquipeNationale)
            {
                EnvoyerContratCoachInternational(salaire, id_coach, equipe);
            }
        }

        /// <summary>
        /// Mettre une offre de contrat à l'équipe club qu'il manque un coach
        /// </summary>
        /// <param name="salaire">Salaire</param>
        /// <param name="id_coach">Identifiant du coach concerné</param>
        /// <param name="equipe">Équipe club concernée</param>
        private static void EnvoyerContratCoachClub(double salaire, int id_coach, Equipe equipe)
        {
            try
            {
                DateTime date_actuelle = Partie_Memoire.DateActuelle;
                Random random = Partie_Memoire.random;

                // Offered salary is salaire plus a draw from -1000 to 1499, rounded, with a floor
                // of 1000. Example: 800 with a draw of -500 gives 300, raised to 1000; 50000 with
                // a draw of 1200 gives 51200.
                int sal = Convert.ToInt32(Math.Round(salaire + random.Next(-1000, 1500), 0));
                if (sal < 1000)
                {
                    sal = 1000;                    
                }

                // For teams where EquipeAppartenantAuChampNBA is true, the computed figure is
                // replaced by a draw from 70000 to 89999.
                if (EquipesClubs_SVC.EquipeAppartenantAuChampNBA(equipe.IdEquipe))
                {
                    sal = random.Next(70000, 90000);
                }

                // random.Next(1, 3) gives 1 or 2, so an offer made in year Y ends on 1 July of Y+1
                // or Y+2.
                DateTime dateFin = new DateTime(date_actuelle.AddYears(random.Next(1, 3)).Year, 7, 1);

                // Two independent draws from 0 to 9999 are stored in the contract. The national
                // builder passes 0 in these positions.
                int food_m = random.Next(0, 10000), food_y = random.Next(0, 10000);

                // The offer is created with status byte 2 and the COACH_CLUB type, then persisted
                // before any message refers to it.
                ContratPerson contratperson = new ContratPerson(id_coach, equipe.IdEquipe, date_actuelle, dateFin, 
                                                                sal, (byte)2, date_actuelle, 0, 
                                                                food_m, food_y, 0, (byte)Contrat_Person.TYPE_CONTRAT_PERSON.COACH_CLUB);

                Contrats_SVC.PersistContratPerson(contratperson);

                // Si la personne est le coach joueur, on envoi le mail
                if (Partie_Memoire.Coach_id == id_coach)
                {
                    // Setter message
                    string titre_email = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                    // The player's coach is told by message, with the contract id as an argument.
                    // Other coaches get a ChoisirContratCoach event 2 to 4 days ahead, created
                    // only if none is already scheduled, so several offers share one choice event.
                    string contenu_email = Localisation.GetStringFromResources("MESSAGE_TITRE_81").Replace("#t1", Equipes_SVC.RechercherNomCourtEquipe(contratperson.Id_equipe));
                    // On envoi l'email                     
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre_email, contenu_email, 0x2711, contratperson.Id, 0, 0, 0, 0, 0, 0, 0, 0);
                }
                else if (Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat_coach", id_coach).Count == 0)
                {
                    // On met un evenement pour l'acceptation du contrat
                    DateTime date_choisir = date_actuelle.AddDays(random.Next(2, 5));
                    Evenements_SVC.AjouterEvenement(0, date_choisir.Day, date_choisir.Month, date_choisir.Year,
                         new ChoisirContratCoach(), id_coach, 0, 0, 0, 0, 0, 0, 0, 0, "");
                }

                // One chance in four (draw 1 out of 0 to 3) to publish league news.
                // choix_info_ligue, from 0 to 9, selects the resource key variant and is also
                // passed to the news call.
                if (random.Next(0, 4) == 1)
                {
                    int idChamp = EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(equipe.IdEquipe);
                    int choix_info_ligue = random.Next(0, 10);
                    LibMETIER.Persons.Person person = Persons_SVC.GetPersonById(id_coach);
                    string sexe = Design_SVC.RechercherStringSexe(person.Sexe);
                    string titre_info_ligue = Localisation.GetStringFromResources("INFO_LIGUE_TITRE_22_" + choix_info_ligue + sexe).Replace("#c1", person.NomCourt).Replace("#t1", equipe.NomCourtEquipe);
                    InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, idChamp, titre_info_ligue, 22, id_coach, equipe.IdEquipe, choix_info_ligue, 0, 0, 0, 0, 0, 0, "");
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Mettre une offre de contrat à l'équipe nationale qu'il manque un coach
        /// </summary>
        /// <param name="salaire">Salaire</param>
        /// <param name="id_coach">Identifiant du coach concerné</param>
        /// <param name="equipe">Équipe nationale concernée</param>
        private static void EnvoyerContratCoachInternational(double salaire, int id_coach, Equipe equipe)
        {
            try
            {
                DateTime date_actuelle = Partie_Memoire.DateActuelle;
                Random random = Partie_Memoire.random;

                // Same rounding and 1000 floor as the club builder, with no override for any
                // championship.
                int sal = Convert.ToInt32(Math.Round(salaire + random.Next(-1000, 1500), 0));
                if (sal < 1000)
                {
                    sal = 1000;                    
                }

                // random.Next(1, 4) gives one to three years, still ending on 1 July.
                DateTime dateFin = new DateTime(date_actuelle.AddYears(random.Next(1, 4)).Year, 7, 1);

                // Built with zero values where the club builder passes its two draws, and with the
                // COACH_NATIONAL type.
                ContratPerson contratperson = new ContratPerson(id_coach, equipe.IdEquipe, date_actuelle, dateFin, 
                    sal, (byte)2, date_actuelle, 0, 0, 0, 0, (byte)Contrat_Person.TYPE_CONTRAT_PERSON.COACH_NATIONAL);

                Contrats_SVC.PersistContratPerson(contratperson);

                // Si la personne est le coach joueur, on envoi le mail
                if (Partie_Memoire.Coach_id == id_coach)
                {
                    // Setter message
                    string titre_email = Localisation.GetStringFromResources("MESSAGE_ADMIN");
                    string contenu_email = Localisation.GetStringFromResources("MESSAGE_TITRE_81").Replace("#t1", Equipes_SVC.RechercherNomCourtEquipe(contratperson.Id_equipe));

                    // On envoi l'email                     
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre_email, contenu_email, 0x2711, contratperson.Id, 0, 0, 0, 0, 0, 0, 0, 0);
                }
                else if (Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat_coach", id_coach).Count == 0)
                {
                    // On met un evenement pour l'acceptation du contrat
                    DateTime date_choisir = date_actuelle.AddDays(random.Next(1, 4));
                    // The choice event is scheduled 1 to 3 days ahead, one day earlier on each
                    // bound than for clubs.
                    Evenements_SVC.AjouterEvenement(0, date_choisir.Day, date_choisir.Month, date_choisir.Year,
                         new ChoisirContratCoach(), id_coach, 0, 0, 0, 0, 0, 0, 0, 0, "");
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Date butoire de la négociation du contrat
        /// </summary>
        /// <param name="idPerson"></param>
        /// <param name="idTeam"></param>
        public static void DateButoireNegocierContratStaff(int idPerson, int idTeam)
        {
            try
            {
                // Envoi d'une lettre pour dire que la négociation est fini 
                Equipe my_equipe = Equipes_SVC.RechercherEquipeParId(idTeam);
                // The letter goes only to the player's club or national team, but the cleanup that
                // follows runs for any team. It first deletes the deadline events for this person
                // and team, then their pending contracts.
                if (idTeam == Partie_Memoire.Equipe_id || idTeam == Partie_Memoire.EquipeNationaleId)
                {
                    // Setter message
                    string titre_email = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                    string contenu_email = Localisation.GetStringFromResources("MESSAGE_OFFRE_ACHAT_FIN_PERSON").Replace("#c1", Persons_SVC.GetPersonById(idPerson).NomCourt);
                    
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre_email, contenu_email, 
                    150, 0, idPerson, idTeam, 0, 0, 0, 0, 0, 0);

                }
                // On supprime les notifications de fin de negociations
                Evenement.supprimerEvenementsParArgIdEtArgId2EtFonction("limite_envoi_contrat_staff", idPerson, idTeam);

                // On supprime tous les contrats encours qui n'ont pas ete termines entre l'equipe et le joueur
                Contrats_SVC.supprimerContratsPendingsPersonneEquipe(idPerson, idTeam);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Augmenter le salaire des joueurs
        /// </summary>
        public static void AugmenterSalaire()
        {
            // The transaction opens before the try and is committed in finally, so the commit runs
            // even after a logged exception, and every update persisted before the failure is
            // kept.
            SQLiteTransaction transaction = Connexion_Bdd.CommencerTransaction();
            try
            {
                // Only non-null contracts with a positive Augmentation_annuelle are changed; null
                // and zero entries are skipped.
                List<ContratJoueur> contrats = Contrats_SVC.RechercherContratsAugmentationSalaire();

                for (int i = 0; i < contrats.Count; i++)
                {
                    // On regarde si l'augmentation annuelle est differente de 0
                    if (contrats[i] != null && contrats[i].Augmentation_annuelle > 0)
                    {
                        // Cas special du premier pick de la draft NBA
                        if (contrats[i] is LibMETIER.Contrats.ContratsNBA.Contrat_Rookie_scale)
                        {
                            // For rookie-scale contracts, age counts years since the contract
                            // start: started in Y and now Y+2 gives age 2. The salary is replaced
                            // from the draft table only for ages 1 to 3 with a first-round
                            // position in championship 44's draft of year Y. This branch writes
                            // SalaireAnnuel, while the other branch writes Salaire.
                            int idYearNba = contrats[i].DateDebutContrat.Year;
                            int age = Partie_Memoire.DateActuelle.Year - idYearNba;
                            if (age > 0)
                            {
                                // -1 means no first-round position was found, and the salary is
                                // left as it is.
                                int pickNba = Drafts_SVC.PositionAuPremierTourDraft(contrats[i].Id_joueur, idYearNba, 44);
                                if (pickNba != -1)
                                {
                                    if (age < 4)
                                    {
                                        ((LibMETIER.Contrats.Contrat)contrats[i]).SalaireAnnuel = NBA_DAO.RechercherSalairePremierTourDraft(pickNba, age);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // On augmente le salaire                        
                            double salaire = ((LibMETIER.Contrats.Contrat)contrats[i]).Salaire + (((LibMETIER.Contrats.Contrat)contrats[i]).Salaire * (double)contrats[i].Augmentation_annuelle) / 100;
                            ((LibMETIER.Contrats.Contrat)contrats[i]).Salaire = Convert.ToInt32(Math.Round(salaire, 0));
                        }

                        // Persisted inside the shared transaction, including rookie contracts
                        // whose salary did not change. For other contracts Salaire grows by
                        // Augmentation_annuelle percent and is rounded. Example: 33333 at 3 gives
                        // 34332.99, stored as 34333.
                        Contrats_SVC.PersistContratJoueur(contrats[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            finally
            {
                Connexion_Bdd.CommiterTransaction(transaction);
            }
        }

        /// <summary>
        /// Date butoire de la négociation du contrat
        /// </summary>
        /// <param name="idj"></param>
        public static void DateButoireNegocierContrat(int idj)
        {
            try
            {
                // t, the player's current team, is only used when no transfer record exists.
                int t = Joueurs_SVC.RechercherEquipeIdJoueur(idj);
                // Envoi d'une lettre pour dire que la négociation est fini 
                Transfert obj_tr = Transfert_DAO.RechercheObjetTransfertById(idj);
                // A transfer record with Accepte 0 sends the letter, with Idt_Reception as an
                // argument. Without a record, the letter goes only when the player is not at the
                // managed club and a managed club exists. 0x31 in the second branch is the same
                // value as 49.
                if (obj_tr != null && obj_tr.Accepte == (byte)0)
                {
                    // Setter message
                    string titre_email = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                    string j1 = ((LibMETIER.Joueurs.JoueurEtatCivil)Joueurs_SVC.RechercherJoueurParId(idj).EtatCivil).NomCourt;
                    string contenu_email = Localisation.GetStringFromResources("MESSAGE_OFFRE_ACHAT_FIN_PERSON").Replace("#c1", j1);
                    // On envoi l'email 
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre_email, contenu_email,
                        49, idj, obj_tr.Idt_Reception, 0, 0, 0, 0, 0, 0, 0);
                }
                else if (obj_tr == null && (t != Partie_Memoire.Equipe_id && Partie_Memoire.Equipe_id > 0))
                {
                    // Setter message
                    string titre_email = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                    // After either branch, the cleanup removes the player's "limite_envoi_contrat"
                    // events and the pending contracts between the player and
                    // Partie_Memoire.Equipe_id, not team t.
                    string j1 = ((LibMETIER.Joueurs.JoueurEtatCivil)Joueurs_SVC.RechercherJoueurParId(idj).EtatCivil).NomCourt;
                    string contenu_email = Localisation.GetStringFromResources("MESSAGE_OFFRE_ACHAT_FIN_PERSON").Replace("#c1", j1);
                    // On envoi l'email                     
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titre_email, contenu_email,
                        0x31, idj, 0, 0, 0, 0, 0, 0, 0, 0);
                }

                // On supprime les notifications de fin de negociations
                Evenement.supprimerEvenementsParArgIdEtFonction("limite_envoi_contrat", idj);

                // On supprime tous les contrats encours qui n'ont pas ete termines entre l'equipe et le joueur
                Contrats_SVC.supprimerContratsPendingsJoueurEquipe(idj, Partie_Memoire.Equipe_id);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Supprimer toutes les offres de contrat faites a un joueur
        /// </summary>
        /// <param name="idj">Identifiant du joueur</param>
        private static void SupprimerToutesLesOffresContratsJoueur(int idj)
        {
            // Removes pending offers, then transfer and loan records other than old ones. There is
            // no try/catch here, so exceptions reach the caller.
            Contrats_SVC.supprimerContratsPendingsJoueur(idj);
            Transfert_DAO.DeleteAllTransfertExceptAncienByIdJoueur(idj);
            Pret_DAO.DeleteAllPretExceptAncienByIdJoueur(idj);
        }

        
    }
}
