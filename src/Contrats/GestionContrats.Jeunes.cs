/*
 * Handles youth contracts in two ways: offering a young player a place in a team, and filling
 * non-playable youth teams with unattached young players. The offer path creates or refreshes a
 * pending contract starting the season after the team's latest competition year. It then raises
 * the player's interest record for that team and schedules or delays a "choisir_contrat" event so
 * the player decides later. The assignment path groups youth teams by competition and sex, then
 * hands out players per country so teams with smaller rosters receive more picks. Every method
 * except the player query logs exceptions to Monitoring and does not rethrow.
 */
using LibCONSTANTES.Parties;
using LibDAO.Contrats;
using LibMEMOIRE.Joueurs;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Contrats;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Evenements;
using LibMETIER.Joueurs;
using LibSVC.Classements;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Equipes;
using LibSVC.Evenements;
using LibSVC.Joueurs;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace LibSVC.Contrats
{
    public partial class GestionContrats
    {

        #region Méthode PersistContratJoueurEspoir

        /// <summary>
        /// Offers the player a youth contract with the given team and need id, updating contract,
        /// interest and decision event in that order; when the offering team is
        /// Partie_Memoire.Equipe_id, the offer is repeated for every other team the player has
        /// interest in.
        /// </summary>
        public static void ProposerAUnJeuneDeVenirDansLEquipe(Joueur joueur, int id_besoin, int id_equipe)
        {
            try
            {
                // Reusing an existing pending contract for this player and team means a repeated
                // offer updates it instead of adding a second one.
                ContratJoueur contrat = Contrats_SVC.rechercherContratsPendingsJoueurEquipe(joueur.EtatCivil.IdJoueur, id_equipe);
                DateTime date_debut_contrat = Partie_Memoire.DateActuelle;
                Equipe equipe = Equipes_SVC.RechercherEquipeParId(id_equipe);
                // Teams that are not EquipeClub pass competition id 0 to the year lookup.
                Int16 annee_debut_saison = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(equipe is EquipeClub ? ((EquipeClub)equipe).ChampionnatId : 0);
                // If the lookup returns year Y, the contract starts on July 1 of Y+1.
                date_debut_contrat = new DateTime(annee_debut_saison + 1, 7, 1);

                #region Contrat

                if (contrat == null)
                {
                    // Uses the same fixed terms as
                    // FaireSignerUnJoueurDansUneEquipeJeuneNonJouable, except that it carries the
                    // need id and starts next season instead of today.
                    Contrats_SVC.PersistContratJoueur(new ContratJoueurEspoir(
                    joueur.EtatCivil.IdJoueur,
                    id_equipe,
                    id_besoin,
                    date_debut_contrat,
                    0,
                    7,
                    6,
                    0,
                    2,
                    Partie_Memoire.DateActuelle,
                    0,
                    (Byte)ContratJoueur.TypeSigningNegotiationEnum.ProposerVenirDansLEquipe
                    ));
                }
                else
                {
                    // Only the start date and the need are refreshed; the other terms of the
                    // existing offer are kept.
                    contrat.DateDebutContrat = date_debut_contrat;
                    contrat.IdBesoinAssocie = id_besoin;
                    Contrats_SVC.PersistContratJoueur(contrat);
                }

                #endregion

                #region Interet

                JoueurInteret interet = joueur.Mental.ListeInterets.Where(u => u.IdEquipe == id_equipe).FirstOrDefault();
                if (interet == null)
                {
                    // A new interest record expires on the season-end month and day of year Y+1,
                    // matching the contract's season.
                    interet = new JoueurInteret(joueur.EtatCivil.IdJoueur, id_equipe, 0, 0, new DateTime(annee_debut_saison + 1, Partie_CONSTANTES.DATE_FIN_SAISON.Month, Partie_CONSTANTES.DATE_FIN_SAISON.Day), 0, 0, 0);
                }
                // The proposal count grows with each call, while the approach count is set to 4
                // whatever its previous value.
                interet.NombrePropositionsContrat++;
                interet.NombreApprochesEquipe = 4;

                Joueurs.Interets_Equipes_SVC.PersisterInteretJoueur(joueur, interet);

                #endregion

                // The recursive calls pass other team ids, so they do not reach this branch again
                // and the recursion is one level deep.
                if (id_equipe == Partie_Memoire.Equipe_id)
                {
                    // ToList takes a snapshot, so records added during the recursive calls are not
                    // iterated.
                    List<JoueurInteret> list = joueur.Mental.ListeInterets.Where(u => u.IdEquipe != id_equipe).ToList();
                    for (int i = 0; i < list.Count; i++)
                    {
                        // Each other team's offer is linked to that team's own need for this
                        // player.
                        Int32 id_besoin_tmp = BesoinJoueurEquipe_DAO.RechercherLIdDuBesoin(list[i].IdEquipe, list[i].IdJoueur);
                        ProposerAUnJeuneDeVenirDansLEquipe(joueur, id_besoin_tmp, list[i].IdEquipe);
                    }
                }

                #region Evenement de validation de contrat

                // Only the first matching event is considered when several exist.
                List<IEvenement> evenements = Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat", joueur.EtatCivil.IdJoueur);

                if (evenements.Count > 0)
                {
                    // Example: if the event is due tomorrow or earlier, it moves two days later;
                    // an event further away is left unchanged.
                    if (Partie_Memoire.DateActuelle.AddDays(1) >= evenements[0].Date)
                    {
                        evenements[0].Date = evenements[0].Date.AddDays(2);
                        evenements[0].Persist();
                    }
                }
                else
                {
                    // With no pending decision event, a new ChoisirContrat event is set three days
                    // ahead for this player.
                    Evenements_SVC.AjouterEvenement(0, Partie_Memoire.DateActuelle.AddDays(3), new ChoisirContrat(), joueur.EtatCivil.IdJoueur, 0, 0, 0, 0, 0, 0, 0, 0, "");
                }

                #endregion
            }
            catch (Exception e)
            {
                // Steps already persisted before a failure stay in place, because nothing is
                // rolled back here.
                Monitoring.Exception(e, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        /// <summary>
        /// equipesBloquees works as an inclusion filter: when it is non-null, only teams whose id
        /// appears in it are processed.
        /// </summary>
        public static void FaireLAffectationDesEquipesDeJeunes(Boolean equipes_jouables = false, Boolean equipes_non_jouables = true, List<Equipe> equipesBloquees = null)
        {
            try
            {
                Stopwatch stopWatch;

                stopWatch = new Stopwatch();
                stopWatch.Start();

                #region Récupère les compétitions jeunes affiliées

                // Teams are grouped by championship and sex; sorting by descending id places the
                // group with competition id 0 after every positive id.
                var listes = EquipesClubs_SVC.RechercherToutesLesEquipesSelonTypeRecrutement(100, true, equipes_jouables, equipes_non_jouables, 2, true)
                    .Where(u => equipesBloquees == null || equipesBloquees.Where(v => v.IdEquipe == u.IdEquipe).Count() > 0)
                    .GroupBy(u => new { u.ChampionnatId, u.Sexe })
                    .Select(u => new { Sexe = u.Key.Sexe, CompetitionId = u.Key.ChampionnatId, Liste = u.ToList() })
                    .OrderByDescending(u => u.CompetitionId).ToList();

                #endregion

                for (int i = 0; i < listes.Count; i++)
                {
                    Byte sexe = listes[i].Sexe;

                    #region Récupère les compétitions jeunes affiliées

                    // Youth teams without their own championship are recruited at the level of
                    // their associated pro team's competition.
                    if (listes[i].CompetitionId == 0)
                    {
                        #region Récupère les relais des équipes jeunes

                        var relais = listes[i].Liste.Select(u => new { EquipeProAssociee = EquipesClubs_SVC.RechercherEquipeProAssociee(u), EquipeEspoir = u }).ToList();
                        // Inside this group ChampionnatId is always 0, so this removes exactly the
                        // youth teams without an associated pro team; the GroupBy below would fail
                        // on a null one.
                        relais.RemoveAll(u => u.EquipeProAssociee == null && u.EquipeEspoir.ChampionnatId == 0);

                        #endregion

                        #region Récupère les compétitions des équipes jeunes

                        var compets = relais
                            .GroupBy(u => u.EquipeProAssociee.ChampionnatId)
                            .Select(u => new { CompetitionId = u.Key, Liste = u.ToList() }).ToList();

                        #endregion

                        #region Faire le recrutement des compétitions jeunes

                        for (int j = 0; j < compets.Count; j++)
                        {
                            Int32 competitionIdPro = compets[j].CompetitionId;
                            List<EquipeClub> listeEquipeJeunes = compets[j].Liste.Select(u => u.EquipeEspoir).ToList();

                            FaireLeRecrutementDelaCompetitionJeuneNonJouable(competitionIdPro, sexe, listeEquipeJeunes);
                        }

                        #endregion
                    }
                    else
                    {
                        #region Faire le recrutement des compétitions jeunes

                        FaireLeRecrutementDelaCompetitionJeuneNonJouable(listes[i].CompetitionId, sexe, listes[i].Liste);

                        #endregion
                    }

                    #endregion
                }

                stopWatch.Stop();
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Picks the level row for the competition, then for each country builds a pick order over
        /// its teams and gives each entry at most one player from that country's shared pool.
        /// </summary>
        private static void FaireLeRecrutementDelaCompetitionJeuneNonJouable(Int32 competition_id, Byte sexe, List<EquipeClub> _listeEquipes)
        {
            try
            {
                // A non-positive id means no competition, so the level lookup uses reputation 0
                // and minimum age 18.
                Competition competition = competition_id > 0 ? Competitions_SVC.RechercherCompetitionParId(competition_id) : null;
                Byte niveau_nation = Convert.ToByte(competition != null ? competition.Reputation : 0);
                Byte age_min_jeune = Convert.ToByte(competition != null ? competition.Regles.AgeMinEspoirs : (Byte)18);

                CompetitionNiveauMoyenEspoir niveau = CompetitionNiveauMoyen_SVC.RechercherCompetitionEspoirNiveauMoyen(niveau_nation, sexe, age_min_jeune);

                var listeEquipes = _listeEquipes
                    .GroupBy(u => u.PaysId)
                    .Select(u => new { IdPays = u.Key, Liste = u.ToList() }).ToList();

                for (int i = 0; i < listeEquipes.Count; i++)
                {
                    // Highest renown first, so within each pass the more renowned teams pick
                    // before the others.
                    List<EquipeClub> equipesClubsParPays = listeEquipes[i].Liste.OrderByDescending(u => u.Renomee).ToList();
                    // Only players with no team (IdEquipe 0) are candidates.
                    List<Joueur> listeJoueursDisposParPays = RechercherJoueursJeunesNonJouables(listeEquipes[i].IdPays, sexe).Where(u => u.EtatCivil.IdEquipe == 0).ToList();

                    List<EquipeClub> equipesEligibles = new List<EquipeClub>();

                    // Pass k adds every team whose roster size plus k is below NbJoueur, so a team
                    // with s players appears NbJoueur minus s times. Example: with NbJoueur 5, A
                    // at 3 and B at 4, the order is A, B, A. If every team is already full, the
                    // list stays empty.
                    Int32 iteration = 0;
                    Boolean stop = false;
                    while (!stop)
                    {
                        Int32 nb_ajoutees = 0;
                        for (Int32 j = 0; j < equipesClubsParPays.Count; j++)
                        {
                            if (equipesClubsParPays[j].ListeJoueurs.Count + iteration < niveau.NbJoueur)
                            {
                                equipesEligibles.Add(equipesClubsParPays[j]);
                                nb_ajoutees++;
                            }
                        }

                        iteration++;
                        stop = nb_ajoutees == 0;
                    }

                    // The order is fixed before any signing, and the shared pool shrinks as
                    // players are taken, so later entries may get no one.
                    for (Int32 j = 0; j < equipesEligibles.Count; j++)
                    {
                        FaireLeRecrutementDUneEquipeJeuneNonJouable(equipesEligibles[j], niveau, competition, listeJoueursDisposParPays);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Keeps players of the given sex with Statut 1 whose first or second nationality matches
        /// the country; it has no exception handling of its own.
        /// </summary>
        private static List<Joueur> RechercherJoueursJeunesNonJouables(Int32 id_pays, Byte sexe)
        {
            return new List<Joueur>(Joueurs_Memoire.ListeJoueurs.Where(u => u.EtatCivil.Sexe == sexe
                    && u.Statut == 1 && (u.EtatCivil.Nationalite == id_pays || u.EtatCivil.Nationalite_bis == id_pays)).ToList());
        }

        private static void FaireLeRecrutementDUneEquipeJeuneNonJouable(EquipeClub equipeClub, CompetitionNiveauMoyenEspoir niveau, Competition competition, List<Joueur> _listeJoueursDispos)
        {
            try
            {
                Random random = Partie_Memoire.random;

                int nombreDeJoueurs = equipeClub.ListeJoueurs.Count;

                #region Tirer au hasard

                // Draws among the first five candidates. Example: with three candidates, a draw of
                // 4 falls back to the first candidate; an empty pool signs no one.
                int random_shift = random.Next(0, 5);
                Joueur joueurChoisi = null;
                if (random_shift < _listeJoueursDispos.Count)
                {
                    joueurChoisi = _listeJoueursDispos[random_shift];
                }
                else if (_listeJoueursDispos.Count > 0)
                {
                    joueurChoisi = _listeJoueursDispos[0];
                }
                #endregion

                #region Signature d'un joueur dans l'équipe

                if (joueurChoisi != null)
                {
                    nombreDeJoueurs++;
                    FaireSignerUnJoueurDansUneEquipeJeuneNonJouable(joueurChoisi, equipeClub);
                    // Removing the player from the shared pool keeps the next team in this country
                    // from signing the same player.
                    _listeJoueursDispos.Remove(joueurChoisi);
                }

                #endregion
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Signs the player immediately, with a contract starting today and no need id, then moves
        /// the player to the team.
        /// </summary>
        private static void FaireSignerUnJoueurDansUneEquipeJeuneNonJouable(Joueur joueur, EquipeClub equipeClub)
        {
            try
            {
                Contrats_SVC.PersistContratJoueur(new ContratJoueurEspoir(
                                            joueur.EtatCivil.IdJoueur,
                                            equipeClub.IdEquipe,
                                            0,
                                            Partie_Memoire.DateActuelle,
                                            0,
                                            7,
                                            6,
                                            0,
                                            2,
                                            Partie_Memoire.DateActuelle,
                                            0,
                                            (Byte)ContratJoueur.TypeSigningNegotiationEnum.ProposerVenirDansLEquipe
                                            ));

                Joueurs_SVC.UpdateTeamId(joueur, equipeClub.IdEquipe);
                // Adding the id to the in-memory roster updates ListeJoueurs.Count for later
                // roster-size checks on this team.
                equipeClub.ListeJoueurs.Add(joueur.EtatCivil.IdJoueur);
                AfficherNotes_SVC.UpdateSignature(joueur);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

    }
}
