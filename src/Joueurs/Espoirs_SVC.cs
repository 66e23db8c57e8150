/*
 * Moves youth players who have reached their age limit up to the next age-category team, or turns
 * them professional or deletes them when no such team exists. The season compared against is
 * always the competition's latest year plus one, and a player qualifies when birth year plus the
 * maximum youth age is at or below it. FairePasserLesEspoirsPros drives the batch pass: it groups
 * every team by championship and hands leavers to EspoirToPro, which either calls
 * AjouterEspoirToPro or deletes the player. Messages go out only when the player's team is
 * Partie_Memoire.Equipe_id or its highest associated team.
 */
using LibMEMOIRE.Partie;
using LibLOCA;
using LibMETIER.Competitions;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Contrats;
using LibSVC.Equipes;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
namespace LibSVC.Joueurs
{
    public class Espoirs_SVC
    {
        /// <summary>
        /// Prefix for the method names that the catch blocks pass to Monitoring.
        /// </summary>
        private const string nomClasse = "Espoirs_SVC";

        /// <summary>
        /// Returns the players from the team's roster who reach the youth age limit in the coming
        /// season, with decalage_annee shifting that season forward or back.
        /// </summary>
        public static List<Joueur> RechercherLesJoueursEspoirsDansLeurDerniereAnnee(EquipeClub equipe,  bool prendre_en_compte_les_autres_equipes, int decalage_annee = 0)
        {
            List<Joueur> liste_espoirs = new List<Joueur>();
            byte age_max = CompetitionsClubs_SVC.RechercherLAgeMaxDesEspoirsDepuisEquipe(equipe);
            // Season being tested is the championship's latest year plus one, so it checks who is
            // over age for the next season rather than the current one.
            short annee = (short)(Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(equipe.ChampionnatId) + 1);
            EquipeClub equipeAssociee = null;
            if (equipe.IdEquipeAssociee > 0)
            {
                equipeAssociee = Equipes.EquipesClubs_SVC.RechercherEquipeParId(equipe.IdEquipeAssociee);
            }
            for (int i = 0; i < equipe.ListeJoueurs.Count; i++)
            {
                Joueur joueur = Joueurs_SVC.RechercherJoueurParId(equipe.ListeJoueurs[i]);
                // With age_max 19 and a season year Y, players born in Y-19 or earlier match; a
                // decalage_annee of 1 widens this to birth year Y-18.
                if ((joueur.EtatCivil.AnneeNaissance + age_max) <= annee + decalage_annee)
                {
                    // equipeAssociee is only used as a flag here; the stricter limit actually
                    // comes from equipe.EquipesAssociees below.
                    if (!prendre_en_compte_les_autres_equipes || equipeAssociee == null)
                    {
                        liste_espoirs.Add(joueur);
                    }
                    else
                    {
                        // Picks the associated entry of type 1 with the highest AgeMax above the
                        // team's own limit; if none exists, the player is left out of the list.
                        EquipeAssociee equipeAssocieeSup = equipe.EquipesAssociees.Where(u => u.TypeAssociation == 1 && u.AgeMax > age_max).OrderByDescending(u => u.AgeMax).FirstOrDefault();
                        if (equipeAssocieeSup != null)
                        {
                            if (joueur.EtatCivil.AnneeNaissance + equipeAssocieeSup.AgeMax <= annee + decalage_annee)
                            {
                                liste_espoirs.Add(joueur);
                            }
                        }
                    }
                }
            }
            return liste_espoirs;
        }

        /// <summary>
        /// Frees the youth player from the youth system: sets status 0, releases the contract by id
        /// and updates the signature notes.
        /// </summary>
        public static void AjouterEspoirToPro(Joueur espoir)
        {
            try
            {
                int id = espoir.EtatCivil.IdJoueur;

                Joueurs_SVC.UpdateStatutJoueur(espoir, 0);

                Contrats_SVC.LibererJoueur(id);

                LibSVC.Joueurs.AfficherNotes_SVC.UpdateSignature(espoir.EtatCivil.IdJoueur);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so any steps already done before the failure
                // stay applied.
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterEspoirToPro"), Partie_Memoire.DateActuelle);

            }
        }

        /// <summary>
        /// Runs the promotion pass over every team returned by the recruitment-type search and
        /// sends messages only for the team in Partie_Memoire.Equipe_id and its top associated
        /// team.
        /// </summary>
        public static void FairePasserLesEspoirsPros()
        {
            try
            {
                List<EquipeClub> toutesLesEquipes = LibSVC.Equipes.EquipesClubs_SVC.RechercherToutesLesEquipesSelonTypeRecrutement(100, true, true, true, 2, true);
                int equipe_id_associe = 0;
                List<Tuple<EquipeClub, List<int>>> equipes_associees_joueur_ids = new List<Tuple<EquipeClub, List<int>>>();
                // The associated team with the highest AgeMax becomes equipe_id_associe, which
                // later selects the alternate message key.
                if (Partie_Memoire.Equipe_id > 0)
                {
                    List<EquipeAssociee> associees = LibSVC.Equipes.EquipesClubs_SVC.RechercherEquipeParId(Partie_Memoire.Equipe_id).EquipesAssociees.Where(u => u.TypeAssociation == 1).OrderByDescending(u => u.AgeMax).ToList();
                    if (associees.Count > 0)
                    {
                        equipe_id_associe = associees[0].IdEquipe;
                    }
                    for (int i = 0; i < associees.Count; i++)
                    {
                        equipes_associees_joueur_ids.Add(new Tuple<EquipeClub, List<int>>(LibSVC.Equipes.EquipesClubs_SVC.RechercherEquipeParId(associees[i].IdEquipe), new List<int>()));
                    }
                }

                // Grouping by ChampionnatId lets each competition's rules and season year be read
                // once for all its teams.
                var competitionsAvecEquipesClub = toutesLesEquipes.GroupBy(u => u.ChampionnatId).Select(u => new { u.Key, Liste = u.ToList() }).ToList();

                for (int k = 0; k < competitionsAvecEquipesClub.Count; k++)
                {
                    Competition competition = Competitions_SVC.RechercherCompetitionParId(competitionsAvecEquipesClub[k].Liste[0].ChampionnatId);
                    short annee = (short)(Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition) + 1);
                    // Competitions whose rules have a cursus are skipped entirely, so their
                    // players are neither moved nor promoted here.
                    if (competition == null || !competition.Regles.AUnCursus)
                    {
                        // The age limit falls back to the first team of the group when no
                        // competition is found.
                        byte ageMaxEspoirs = competition != null ? competition.Regles.AgeMaxEspoirs : CompetitionsClubs_SVC.RechercherLAgeMaxDesEspoirsDepuisEquipe(competitionsAvecEquipesClub[k].Liste[0]);

                        for (int j = 0; j < competitionsAvecEquipesClub[k].Liste.Count; j++)
                        {
                            EquipeClub equipe = competitionsAvecEquipesClub[k].Liste[j];
                            EquipeClub equipeSup = LibSVC.Equipes.EquipesClubs_SVC.RechercherLEquipeDeCategorieDAgeAuDessus(equipe);

                            // Walking from the end keeps the remaining indexes valid if moving or
                            // deleting a player removes them from ListeJoueurs.
                            for (int i = equipe.ListeJoueurs.Count - 1; i >= 0; i--)
                            {
                                Joueur joueur = Joueurs_SVC.RechercherJoueurParId(equipe.ListeJoueurs[i]);
                                if ((joueur.EtatCivil.AnneeNaissance + ageMaxEspoirs) <= annee)
                                {
                                    if (equipeSup != null)
                                    {
                                        // Message 5025 is sent before the move, while the player
                                        // still belongs to the managed team.
                                        if (joueur.EtatCivil.IdEquipe == Partie_Memoire.Equipe_id)
                                        {
                                            string genre = LibSVC.Design.Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                                            LibSVC.Messageries.Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), Localisation.GetStringFromResources("MESSAGE_5025_TITRE" + genre).Replace("#j1", joueur.EtatCivil.NomCourt), 5025, 0, joueur.EtatCivil.IdJoueur, equipeSup.IdEquipe, 0, 0, 0, 0, 0, 0);
                                        }
                                        // The old team id is captured before the transfer changes
                                        // it, so message 5026 can name the team the player came
                                        // from.
                                        int ancienEquipeId = joueur.EtatCivil.IdEquipe;
                                        Contrats_SVC.FaireChangerUnJoueurDEquipeEspoir(joueur, equipeSup);
                                        if (equipeSup.IdEquipe == Partie_Memoire.Equipe_id)
                                        {
                                            string genre = LibSVC.Design.Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                                            LibSVC.Messageries.Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), Localisation.GetStringFromResources("MESSAGE_5026_TITRE" + genre).Replace("#j1", joueur.EtatCivil.NomCourt), 5026, 0, joueur.EtatCivil.IdJoueur, equipeSup.IdEquipe, ancienEquipeId, 0, 0, 0, 0, 0);
                                        }
                                    }
                                    else
                                    {
                                        // A result above zero means the player was kept; zero
                                        // means EspoirToPro deleted them for a low average.
                                        bool promu = EspoirToPro(joueur, 0) > 0;
                                        if (equipe.IdEquipe > 0 && (equipe.IdEquipe == Partie_Memoire.Equipe_id || equipe.IdEquipe == equipe_id_associe))
                                        {
                                            string nomJoueur = joueur.EtatCivil.NomComplet;
                                            byte sexe = joueur.EtatCivil.Sexe;
                                            string titreMessage = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
                                            string genre = LibSVC.Design.Design_SVC.RechercherStringSexe(sexe);
                                            // Players leaving the associated team get the
                                            // SUJET_MESSAGE_118_0 text, those leaving the managed
                                            // team the SUJET_MESSAGE_118 text, each suffixed by
                                            // the gender string.
                                            string message = equipe.IdEquipe == equipe_id_associe ? Localisation.GetStringFromResources("SUJET_MESSAGE_118_0" + genre) : Localisation.GetStringFromResources("SUJET_MESSAGE_118" + genre);
                                            if (promu)
                                            {
                                                LibSVC.Messageries.Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titreMessage, message.Replace("#j1", joueur.EtatCivil.NomComplet), 5015, 0, equipe.IdEquipe, equipe.ChampionnatId, joueur.EtatCivil.IdJoueur, 0, 0, 0, 0, (int)sexe);
                                            }
                                            else
                                            {
                                                // Message 5014 reports a deleted player, passing the
                                                // saved name instead of a player id.
                                                LibSVC.Messageries.Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, titreMessage, message.Replace("#j1", nomJoueur), 5014, nomJoueur, equipe.IdEquipe, equipe.ChampionnatId, 0, 0, 0, 0, 0, (int)sexe);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FairePasserLesEspoirsPros"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Returns the player's id when kept and 0 when deleted; players whose Statut is not 1 are
        /// left untouched and still return their id.
        /// </summary>
        public static int EspoirToPro(Joueur joueur, int pro)
        {
            int id = 0;
            id = joueur.EtatCivil.IdJoueur;
            if (joueur.Statut == 1)
            {
                // Passing pro as 1 forces promotion whatever the average; otherwise an average of
                // 8.2 or more is needed, so 8.1 leads to deletion.
                if (joueur.Aptitudes.Moyenne >= 8.2 || pro == 1)
                {
                    AjouterEspoirToPro(joueur);
                }
                else
                {
                    Joueurs_SVC.SupprimerUnJoueur(joueur);
                    id = 0;
                }
            }
            return id;
        }
    }
}
