/*
 * Builds and sends a randomly worded league rumour about a pending trade, naming players and teams
 * drawn from the trade itself. The trade's entries are resolved into players grouped by sending
 * team and ranked by average. A subject variant is then drawn from the variants the player counts
 * allow and filled from localized text. A rumour type is drawn separately and decides which player
 * and team ids go into a semicolon-separated string. Both results, with the trade and team ids,
 * are handed to the league information service, and the shared game random source drives both
 * draws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LibSVC.Messageries
{
    public partial class Messagerie_SVC
    {

        public static void EnvoyerRumeurDeTrade(LibMETIER.Competitions.NBA.Trade_NBA _trade)
        {
            // Every id below stays 0 unless the drawn rumour type fills it, and those zeros are
            // written as-is into the final id string. sexe_traduction stays empty unless a
            // player's sex is looked up, so the resource key then gets no suffix.
            int type_rumeur = 0;
            int type_sujet = 0;
            int nb_equipes = 0;
            string sexe_traduction = string.Empty;
            string message_subject = string.Empty;
            int id_j1_message = 0;
            int id_j2_message = 0;
            int id_j3_message = 0;
            int id_t1_message = 0;
            int id_t2_message = 0;
            int id_t3_message = 0;



            // Each list skips trade entries with no player (Idj 0 or less), resolves the rest and
            // sorts them by Moyenne descending, so FirstOrDefault gives that side's
            // highest-averaged player or null when the side sends nobody.
            var listejoueur1 = _trade.ListeJoueurs.Where(u => u.Idj > 0 && u.IdtEmet == _trade.Idt1).Select(u => LibSVC.Joueurs.Joueurs_SVC.RechercherJoueurParId(u.Idj)).OrderByDescending(u => u.Moyenne).ToList();
            var listejoueur2 = _trade.ListeJoueurs.Where(u => u.Idj > 0 && u.IdtEmet == _trade.Idt2).Select(u => LibSVC.Joueurs.Joueurs_SVC.RechercherJoueurParId(u.Idj)).OrderByDescending(u => u.Moyenne).ToList();
            var listejoueur3 = _trade.ListeJoueurs.Where(u => u.Idj > 0 && u.IdtEmet == _trade.Idt3).Select(u => LibSVC.Joueurs.Joueurs_SVC.RechercherJoueurParId(u.Idj)).OrderByDescending(u => u.Moyenne).ToList();
            // Gathers moving players from every side regardless of sending team, looking each one
            // up again rather than reusing the three lists above.
            var listejoueurTOTAL = _trade.ListeJoueurs.Where(u => u.Idj > 0).Select(u => LibSVC.Joueurs.Joueurs_SVC.RechercherJoueurParId(u.Idj)).OrderByDescending(u => u.Moyenne).ToList();



            List<int> types_rumeur = new List<int>();
            // A positive third team id selects the three-team wording and rumour types (50 to 54),
            // and it fixes nb_equipes in the resource key.
            if (_trade.Idt3 > 0)
            {
                nb_equipes = 3;
                // Type 6 uses only team ids, so it is always offered and the list is never empty
                // when Next draws from it.
                types_rumeur.Add(6);
                if (listejoueurTOTAL.Count > 0)
                {
                    types_rumeur.AddRange(new int[]
                    {
                    51,
                    53
                    });
                }
                // Type 52 reads listejoueurTOTAL[1], so it needs at least two players.
                if (listejoueurTOTAL.Count >= 2)
                {
                    types_rumeur.AddRange(new int[]
                    {
                    52
                    });
                }
                // Type 54 reads indexes 0 to 2, so it needs three players. Type 50 uses no player
                // but is gated the same way.
                if (listejoueurTOTAL.Count >= 3)
                {
                    types_rumeur.AddRange(new int[]
                    {
                    50,
                    54
                    });
                }
                // The subject draw is independent of the rumour type draw: subjects 0 and 1
                // dereference listejoueurTOTAL.FirstOrDefault(), so they are only kept when at
                // least one player moves; subject 4 reads it only for the sex suffix.
                List<int> types_sujet_3 = new List<int>
                {
                    0,
                    1,
                    4
                };
                if (listejoueurTOTAL.Count == 0)
                {
                    types_sujet_3.Remove(0);
                    types_sujet_3.Remove(1);
                }
                // Subject 3 prints the total count (#nb), so with six players the text reports 6.
                if (listejoueurTOTAL.Count >= 6)
                {
                    types_sujet_3.Add(3);
                }
                // Next(0, Count) returns an index from 0 to Count - 1, so each remaining subject
                // is equally likely. With no players only subject 4 remains.
                type_sujet = types_sujet_3[LibMEMOIRE.Partie.Partie_Memoire.random.Next(0, types_sujet_3.Count)];
                switch (type_sujet)
                {

                    case 0:
                        var joueur_echange = listejoueurTOTAL.FirstOrDefault();
                        sexe_traduction = LibSVC.Design.Design_SVC.RechercherStringSexe(joueur_echange.EtatCivil.Sexe);
                        // The key appends the sex string, so the same subject can have separate
                        // gendered texts. For example, a three-team subject 0 looks up
                        // MESSAGE_RUMOR_TRADE_SUBJECT_3_0 followed by the sex string.
                        message_subject = LibLOCA.Localisation.GetStringFromResources("MESSAGE_RUMOR_TRADE_SUBJECT_" + nb_equipes.ToString() + "_" + type_sujet.ToString() + sexe_traduction).Replace("#j1", joueur_echange.EtatCivil.NomCourt);
                        break;

                    case 1:
                        LibMETIER.Joueurs.Joueur j1 = listejoueurTOTAL.FirstOrDefault();
                        // The team that receives the top player is found by matching that player's
                        // Id against the trade entries' Idj, and its name fills #t2.
                        LibMETIER.Equipes.Equipe equipe2 = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(_trade.ListeJoueurs.Where(u => u.Idj == j1.Id).FirstOrDefault().IdtRecep);
                        sexe_traduction = LibSVC.Design.Design_SVC.RechercherStringSexe(j1.EtatCivil.Sexe);
                        message_subject = LibLOCA.Localisation.GetStringFromResources("MESSAGE_RUMOR_TRADE_SUBJECT_" + nb_equipes.ToString() + "_" + type_sujet.ToString() + sexe_traduction).Replace("#j1", j1.EtatCivil.NomCourt).Replace("#t2", equipe2.NomCourtEquipe);
                        break;

                    case 3:
                        sexe_traduction = LibSVC.Design.Design_SVC.RechercherStringSexe(listejoueurTOTAL.FirstOrDefault().EtatCivil.Sexe);
                        LibMETIER.Equipes.Equipe equipe1 = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(_trade.Idt1);
                        LibMETIER.Equipes.Equipe equipe3 = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(_trade.Idt2);
                        LibMETIER.Equipes.Equipe equipe4 = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(_trade.Idt3);
                        message_subject = LibLOCA.Localisation.GetStringFromResources("MESSAGE_RUMOR_TRADE_SUBJECT_" + nb_equipes.ToString() + "_" + type_sujet.ToString()).Replace("#nb", listejoueurTOTAL.Count.ToString()).Replace("#t1", equipe1.NomCourtEquipe).Replace("#t2", equipe3.NomCourtEquipe).Replace("#t3", equipe4.NomCourtEquipe);
                        break;

                    case 4:
                    // Subject 4 is also the fallback. Its key carries no sex suffix and no player
                    // placeholder, and the sex lookup runs only when a player exists.
                    default:
                        if (listejoueurTOTAL.Count > 0)
                            sexe_traduction = LibSVC.Design.Design_SVC.RechercherStringSexe(listejoueurTOTAL.FirstOrDefault().EtatCivil.Sexe);
                        LibMETIER.Equipes.Equipe equipe5 = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(_trade.Idt1);
                        LibMETIER.Equipes.Equipe equipe6 = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(_trade.Idt2);
                        LibMETIER.Equipes.Equipe equipe7 = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(_trade.Idt3);
                        message_subject = LibLOCA.Localisation.GetStringFromResources("MESSAGE_RUMOR_TRADE_SUBJECT_" + nb_equipes.ToString() + "_" + type_sujet.ToString()).Replace("#t1", equipe5.NomCourtEquipe).Replace("#t2", equipe6.NomCourtEquipe).Replace("#t3", equipe7.NomCourtEquipe);
                        break;
                }
            }
            else
            {
                // Two-team trade: nb_equipes becomes 2 and a different set of rumour numbers (0 to
                // 6) is offered.
                types_rumeur.Add(6);
                if (listejoueurTOTAL.Count > 0)
                {
                    types_rumeur.AddRange(new int[]
                    {
                    1,
                    2,
                    4,
                    5
                    });
                }
                // Type 3 needs more than three moving players, so four qualifies and three does
                // not.
                if (listejoueurTOTAL.Count > 3)
                {
                    types_rumeur.Add(3);
                }
                // Type 0 reads the top player of each side, so both sides must send someone.
                if (listejoueur1.Count > 0 && listejoueur2.Count > 0)
                {
                    types_rumeur.Add(0);
                }
                nb_equipes = 2;
                // Subjects 2 and 5 are always offered. The others read listejoueur1 and
                // listejoueur2 by FirstOrDefault and dereference the result, so they are
                // guarded below.
                List<int> types_sujet_2 = new List<int>
                {
                    2,
                    5
                };
                // Subjects 0, 1, 3, 4, 7 and 8 name the best player of each side. For example, one
                // player from each side gives eight candidates.
                if (listejoueur1.Count > 0 && listejoueur2.Count > 0)
                {
                    types_sujet_2.AddRange(new int[]
                    {
                    0,
                    4,
                    1,
                    3,
                    7,
                    8
                    });
                }
                // Subject 6 needs at least one player from the first team and three or more from
                // the second.
                if (listejoueur1.Count > 0 && listejoueur2.Count > 2 && listejoueur1.Count + listejoueur2.Count >= 3)
                {
                    types_sujet_2.Add(6);
                }
                type_sujet = types_sujet_2[LibMEMOIRE.Partie.Partie_Memoire.random.Next(0, types_sujet_2.Count)];
                switch (type_sujet)
                {
                    // Subjects 0 and 4 share one text shape: #j1 is the first team's best player,
                    // #j2 the second team's best, and the sex suffix follows #j1.
                    case 0:
                    case 4:
                        LibMETIER.Joueurs.Joueur j3 = listejoueur1.FirstOrDefault();
                        LibMETIER.Joueurs.Joueur j4 = listejoueur2.FirstOrDefault();
                        sexe_traduction = LibSVC.Design.Design_SVC.RechercherStringSexe(j3.EtatCivil.Sexe);
                        message_subject = LibLOCA.Localisation.GetStringFromResources("MESSAGE_RUMOR_TRADE_SUBJECT_" + nb_equipes.ToString() + "_" + type_sujet.ToString() + sexe_traduction).Replace("#j1", j3.EtatCivil.NomCourt).Replace("#j2", j4.EtatCivil.NomCourt);
                        break;

                    case 6:
                        LibMETIER.Joueurs.Joueur joueur_plus_fort = listejoueur1.FirstOrDefault();
                        LibMETIER.Joueurs.Joueur joueur_moins_fort = listejoueur2.FirstOrDefault();
                        sexe_traduction = LibSVC.Design.Design_SVC.RechercherStringSexe(joueur_plus_fort.EtatCivil.Sexe);
                        int nb_joueurs = 0;
                        // The second team's best is named instead only if that player's
                        // EtatCivil.Moyenne is higher and the first team sends more than two
                        // players. Then #nb counts the first team's players. Example: the first
                        // side sends 3 players whose best has an average of 15, and the second
                        // sends 4 whose best has 20; #j1 is the second side's player and #nb is 3.
                        // Otherwise #nb is the second side's count.
                        if (joueur_moins_fort.EtatCivil.Moyenne > joueur_plus_fort.EtatCivil.Moyenne && listejoueur1.Count > 2)
                        {
                            joueur_plus_fort = joueur_moins_fort;
                            joueur_moins_fort = listejoueur1.FirstOrDefault();
                            nb_joueurs = listejoueur1.Count;
                        }
                        else
                        {
                            nb_joueurs = listejoueur2.Count;
                        }
                        message_subject = LibLOCA.Localisation.GetStringFromResources("MESSAGE_RUMOR_TRADE_SUBJECT_" + nb_equipes.ToString() + "_" + type_sujet.ToString() + sexe_traduction).Replace("#nb", nb_joueurs.ToString()).Replace("#j1", joueur_plus_fort.EtatCivil.NomCourt);
                        break;

                    // These subjects only name the two teams, which is why they are offered even
                    // when no player moves.
                    case 2:
                    case 5:
                        LibMETIER.Equipes.Equipe ref_equipe1 = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(_trade.Idt1);
                        LibMETIER.Equipes.Equipe ref_equipe2 = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(_trade.Idt2);
                        message_subject = LibLOCA.Localisation.GetStringFromResources("MESSAGE_RUMOR_TRADE_SUBJECT_" + nb_equipes.ToString() + "_" + type_sujet.ToString()).Replace("#t1", ref_equipe1.NomCourtEquipe).Replace("#t2", ref_equipe2.NomCourtEquipe);
                        break;

                    case 8:
                        LibMETIER.Joueurs.Joueur joueur_fort1 = listejoueur1.FirstOrDefault();
                        LibMETIER.Joueurs.Joueur joueur_fort2 = listejoueur2.FirstOrDefault();
                        LibMETIER.Equipes.Equipe equipe10 = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(_trade.Idt1);
                        LibMETIER.Equipes.Equipe equipe11 = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(_trade.Idt2);
                        sexe_traduction = LibSVC.Design.Design_SVC.RechercherStringSexe(joueur_fort1.EtatCivil.Sexe);
                        // Whichever best player has the higher EtatCivil.Moyenne becomes #j1, and
                        // the team names swap with them so that #t1 stays that player's sending
                        // team and #t2 the other side.
                        if (joueur_fort2.EtatCivil.Moyenne > joueur_fort1.EtatCivil.Moyenne)
                        {
                            joueur_fort1 = joueur_fort2;
                            joueur_fort2 = listejoueur1.FirstOrDefault();
                            equipe11 = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(_trade.Idt1);
                            equipe10 = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(_trade.Idt2);
                        }
                        message_subject = LibLOCA.Localisation.GetStringFromResources("MESSAGE_RUMOR_TRADE_SUBJECT_" + nb_equipes.ToString() + "_" + type_sujet.ToString() + sexe_traduction).Replace("#j1", joueur_fort1.EtatCivil.NomCourt).Replace("#t2", equipe11.NomCourtEquipe).Replace("#t1", equipe10.NomCourtEquipe);
                        break;

                    // Reached by subjects 1, 3 and 7. #j1 is the higher-averaged of the two best
                    // players, and #t2 is the side that did not send them.
                    default:
                        LibMETIER.Joueurs.Joueur joueur_fort3 = listejoueur1.FirstOrDefault();
                        LibMETIER.Joueurs.Joueur joueur_fort4 = listejoueur2.FirstOrDefault();
                        LibMETIER.Equipes.Equipe equipe12 = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(_trade.Idt2);
                        sexe_traduction = LibSVC.Design.Design_SVC.RechercherStringSexe(joueur_fort3.EtatCivil.Sexe);
                        if (joueur_fort4.EtatCivil.Moyenne > joueur_fort3.EtatCivil.Moyenne)
                        {
                            joueur_fort3 = joueur_fort4;
                            joueur_fort4 = listejoueur1.FirstOrDefault();
                            equipe12 = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(_trade.Idt1);
                        }
                        message_subject = LibLOCA.Localisation.GetStringFromResources("MESSAGE_RUMOR_TRADE_SUBJECT_" + nb_equipes.ToString() + "_" + type_sujet.ToString() + sexe_traduction).Replace("#j1", joueur_fort3.EtatCivil.NomCourt).Replace("#t2", equipe12.NomCourtEquipe);
                        break;
                }
            }
            // The rumour type is drawn independently of the subject, from the list built in
            // whichever branch ran, so the two are not matched.
            type_rumeur = types_rumeur[LibMEMOIRE.Partie.Partie_Memoire.random.Next(0, types_rumeur.Count)];
            switch (type_rumeur)
            {
                case 0:
                    // Type 0 is offered only in two-team trades where both sides send players, so
                    // both FirstOrDefault results are non-null here.
                    id_j1_message = listejoueur1.FirstOrDefault().EtatCivil.IdJoueur;
                    id_j2_message = listejoueur2.FirstOrDefault().EtatCivil.IdJoueur;
                    id_t1_message = _trade.Idt1;
                    id_t2_message = _trade.Idt2;
                    break;

                case 1:
                case 2:
                case 5:
                    id_j1_message = listejoueurTOTAL.FirstOrDefault().EtatCivil.IdJoueur;
                    id_t1_message = _trade.Idt1;
                    id_t2_message = _trade.Idt2;
                    break;

                case 3:
                    id_j1_message = listejoueurTOTAL.FirstOrDefault().EtatCivil.IdJoueur;
                    // The receiving team is the IdtRecep of the first trade entry whose Idj equals
                    // the top player's EtatCivil.IdJoueur. Types 3, 4, 51 and 53 leave id_t1 at 0.
                    id_t2_message = _trade.ListeJoueurs.Where(u => u.Idj == id_j1_message).FirstOrDefault().IdtRecep;
                    break;

                case 6:
                    // Type 6 carries only the two team ids, so the player ids stay 0.
                    id_t1_message = _trade.Idt1;
                    id_t2_message = _trade.Idt2;
                    break;

                case 4:
                    id_j1_message = listejoueurTOTAL.FirstOrDefault().EtatCivil.IdJoueur;
                    id_t2_message = _trade.ListeJoueurs.Where(u => u.Idj == id_j1_message).FirstOrDefault().IdtRecep;
                    break;

                case 50:
                    id_t1_message = _trade.Idt1;
                    id_t2_message = _trade.Idt2;
                    id_t3_message = _trade.Idt3;
                    break;

                case 52:
                    id_j1_message = listejoueurTOTAL.FirstOrDefault().EtatCivil.IdJoueur;
                    // Index 1 exists because type 52 is added only when two or more players move.
                    id_j2_message = listejoueurTOTAL[1].EtatCivil.IdJoueur;
                    id_t1_message = _trade.Idt1;
                    id_t2_message = _trade.Idt2;
                    id_t3_message = _trade.Idt3;
                    break;

                case 54:
                    // Indexes 0 to 2 exist because type 54 is added only when at least three
                    // players move.
                    id_j1_message = listejoueurTOTAL[0].EtatCivil.IdJoueur;
                    id_j2_message = listejoueurTOTAL[1].EtatCivil.IdJoueur;
                    id_j3_message = listejoueurTOTAL[2].EtatCivil.IdJoueur;
                    id_t1_message = _trade.Idt1;
                    id_t2_message = _trade.Idt2;
                    id_t3_message = _trade.Idt3;
                    break;

                case 51:
                case 53:
                    id_j1_message = listejoueurTOTAL.FirstOrDefault().EtatCivil.IdJoueur;
                    id_t2_message = _trade.ListeJoueurs.Where(u => u.Idj == id_j1_message).FirstOrDefault().IdtRecep;
                    break;
            }
            // Produces six ids in the fixed order j1;j2;j3;t1;t2;t3. For example, type 6 between
            // teams 12 and 7 gives "0;0;0;12;7;0".
            string chaine = id_j1_message.ToString() + ";" + id_j2_message.ToString() + ";" + id_j3_message.ToString() + ";" + id_t1_message.ToString() + ";" + id_t2_message.ToString() + ";" + id_t3_message.ToString();




            // Sends the rumour dated at the current game date, with the subject text, the trade
            // id, all three team ids, the drawn rumour type, the first team's Sexe and the id
            // string. The first team is looked up once more here.
            LibSVC.Competitions.InformationsChampionnat_SVC.envoyerInformationLigue(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 44, message_subject, 28, _trade.Id, _trade.Idt1, _trade.Idt2, _trade.Idt3, type_rumeur, 0, 0, 0, LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(_trade.Idt1).Sexe, chaine);
        }

    }
}
