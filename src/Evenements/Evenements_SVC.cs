using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using LibDAO.Evenements;
using LibDAO.Equipes;
using LibMEMOIRE.Evenements;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Phases;
using LibMETIER.Contrats;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Salle;
using LibMETIER.Evenements;
using LibMETIER.Joueurs;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Contrats;
using LibSVC.Equipes;
using LibSVC.Joueurs;
using LibSVC.Objectifs;
using LibTRANSVERSE.Helper;

namespace LibSVC.Evenements
{
    /// <summary>
    /// Scheduled events (DYN_evenement + Evenements_Memoire): creation, rescheduling, deletion, the daily dispatcher,
    /// and the season-level routines that events and the day loop trigger.
    /// </summary>
    public static class Evenements_SVC
    {
        private const string nomClasse = "Evenements_SVC";

        #region Stockage

        public static IEvenement AjouterEvenement(int id, DateTime date, FonctionEvenement fonction, int arg_id = 0, int arg_id2 = 0, int arg_id3 = 0, int arg_id4 = 0, int arg_id5 = 0, int arg_id6 = 0, int arg_id7 = 0, int arg_id8 = 0, int arg_id9 = 0, string arg_id10 = "")
        {
            return AjouterEvenement(id, date.Day, date.Month, date.Year, fonction, arg_id, arg_id2, arg_id3, arg_id4, arg_id5, arg_id6, arg_id7, arg_id8, arg_id9, arg_id10);
        }

        /// <summary>Stores the event (id 0 inserts a row) and adds it to the in-memory list.</summary>
        public static IEvenement AjouterEvenement(int id, int jour, int mois, int annee, FonctionEvenement fonction, int arg_id = 0, int arg_id2 = 0, int arg_id3 = 0, int arg_id4 = 0, int arg_id5 = 0, int arg_id6 = 0, int arg_id7 = 0, int arg_id8 = 0, int arg_id9 = 0, string arg_id10 = "")
        {
            try
            {
                var evenement = new Evenement(id, (byte)jour, (byte)mois, (short)annee, fonction, arg_id, arg_id2, arg_id3, arg_id4, arg_id5, arg_id6, arg_id7, arg_id8, arg_id9, arg_id10 ?? string.Empty);
                evenement.Persist();
                Evenements_Memoire.ListeEvenements.Add(evenement);
                return evenement;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterEvenement"), Partie_Memoire.DateActuelle);
                return null;
            }
        }

        /// <summary>Saves the new date the caller has set on the event.</summary>
        public static void UpdateDateEvenement(IEvenement evenement)
        {
            if (evenement != null)
                evenement.Persist();
        }

        /// <summary>Deletes the row and takes the event out of memory, so it is no longer dispatched.</summary>
        public static void SupprimerEvenement(IEvenement evenement)
        {
            try
            {
                if (evenement == null) return;
                if (evenement.Id > 0)
                    Evenements_DAO.SupprimerEvenement(evenement.Id);
                Evenements_Memoire.ListeEvenements.Remove(evenement);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("SupprimerEvenement"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>Purges every event dated before the given day (the day itself is kept).</summary>
        public static void SupprimerEvenements(DateTime date)
        {
            try
            {
                Evenements_DAO.SupprimerEvenementsAvant(date.Date);
                Evenements_Memoire.ListeEvenements.RemoveAll(e => e.Date < date.Date);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("SupprimerEvenements"), Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        #region Dispatcher

        /// <summary>
        /// Runs one of the day's events. An event deleted earlier in the day (no longer in memory) or whose handler
        /// name was unknown is skipped. Executed events stay stored until the monthly purge.
        /// </summary>
        public static void GererJourSuivant(SQLiteConnection connexion, IEvenement evenement)
        {
            if (evenement == null || evenement.Fonction == null)
                return;
            if (!Evenements_Memoire.ListeEvenements.Contains(evenement))
                return;
            evenement.Fonction.Start(new ReqEvenement { Evenement = evenement, SQLiteConnection = connexion });
        }

        #endregion

        #region Calendrier de la saison

        /// <summary>
        /// Queues, for the next day, the schedule creation of every active competition that starts the season; the
        /// competitions generated at the end of another phase (ScheduleToGenerateAtTheEnd) are queued by that phase; then
        /// the season's draft.
        /// </summary>
        public static void creer_calendrier()
        {
            try
            {
                // Players over 31 state at the start of the season whether they want to retire at its end.
                LibSVC.Humains.Retraite_SVC.VerifierVolonteDepartRetraiteJoueursDebutSaison();
                var competitions = Competitions_SVC.RechercherToutesLesCompetitions().Where(c => c != null && c.IsActive).ToList();
                var genereesEnFinDePhase = new HashSet<int>(competitions
                    .Where(c => c.Regles != null)
                    .SelectMany(c => c.Regles.ListePhases)
                    .SelectMany(p => p.ListSchedulesToGenerateAtTheEnd)
                    .Select(s => s.IdCompetitionToGenerate));
                DateTime date = Partie_Memoire.DateActuelle.AddDays(1);
                // Purged before the schedules run: a past return from holiday would keep the season's return from being queued.
                AjouterEvenement(0, date, new LibSVC.Evenements.SupprimerEvenements());
                foreach (var competition in competitions)
                {
                    // The season starts from the first phase (ViderLesAvancements emptied the last one's progress).
                    Competitions_SVC.AjouterAvancementChampionnat(competition.Id, 0);
                    if (genereesEnFinDePhase.Contains(competition.Id))
                        continue;
                    if (Evenement.rechercherEvenementsParArgIdEtFonction("calendrier_competition", competition.Id).Any(e => e.Date >= Partie_Memoire.DateActuelle.Date))
                        continue;
                    AjouterEvenement(0, date, new CreerCalendrierCompetition(), competition.Id);
                }
                foreach (var nba in competitions.Where(c => c.Id == LibCONSTANTES.Competitions.Regles.GAMEPLAY.COMPETITIONS.ID_ASB_LIGUE))
                    AjouterLesEvenementsDeLaDraft(nba);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("creer_calendrier"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Queues the season's draft of the NBA (competition 44), from the date of the coming draft: the messages on the
        /// user's likely draftees at mid-season (six months before), the players' registration (two months before), the
        /// lottery once the season is over (one month before) and the draft on its day.
        /// </summary>
        private static void AjouterLesEvenementsDeLaDraft(Competition nba)
        {
            DateTime draft = Drafts_SVC.RechercherLaDateDeLaProchaineDraft(nba);
            AjouterEvenement(0, draft.AddMonths(-6), new EnvoyerDesMessagesSurLesJoueursProbablesALaDraftMilieuDeSaison(), nba.Id);
            AjouterEvenement(0, draft.AddMonths(-2), new GenererJoueursInscritsALaDraft(), nba.Id);
            AjouterEvenement(0, draft.AddMonths(-1), new GenererTirageAuSortDraft(), nba.Id);
            AjouterEvenement(0, draft, new SimulerLaDraft(), nba.Id);
        }

        /// <summary>
        /// Gives a standing row (no match played, ranked by budget) to every team of the current phase of each
        /// non-playable championship that has none yet; the row also sets the team's objective.
        /// </summary>
        public static void AjouterLesClassementsNonJouables()
        {
            try
            {
                short annee = AnneeDeLaSaison();
                foreach (CompetitionClub competition in CompetitionsClubs_SVC.RechercherTousLesChampionnatsNonJouables())
                {
                    PhaseCompetition phase = PhaseActuelle(competition);
                    if (phase == null || competition.ListEquipes.Count == 0) continue;
                    List<Equipe> equipes = EquipesDeLaCompetition(competition);
                    var objectifs = Objectifs_SVC.RechercherTousLesObjectifsSTADUneCompetition(competition, phase.Ordre);
                    var ordre = equipes.OrderByDescending(u => (u as EquipeClub)?.Budget ?? 0).ToList();
                    for (int i = 0; i < ordre.Count; i++)
                        Classements_SVC.AjouterClassementEquipeClassique(competition, ordre[i].IdEquipe, annee, (byte)(i + 1), 0, 0, 0, phase, objectifs, equipes, 0);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterLesClassementsNonJouables"), Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        #region Objectifs

        /// <summary>
        /// Sets the board's objective of every team of the active competitions (only the playable ones when
        /// seulementJouables) for the competition's current phase. Teams that already have one keep it.
        /// </summary>
        public static void DefinirObjectifs(bool seulementJouables)
        {
            try
            {
                foreach (var competition in Competitions_SVC.RechercherToutesLesCompetitions(seulementJouables).Where(c => c != null && c.IsActive))
                {
                    List<Equipe> equipes = EquipesDeLaCompetition(competition);
                    DefinirObjectifsDesEquipes(competition, equipes, equipes);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("DefinirObjectifs"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>Objectives of teams that just became playable, in every competition they are engaged in.</summary>
        public static void DefinirObjectifsNouvellesEquipesJouables(List<Equipe> equipes)
        {
            try
            {
                foreach (var equipe in equipes.Where(u => u != null).GroupBy(u => u.IdEquipe).Select(g => g.First()))
                {
                    foreach (var competition in Competitions_SVC.RechercherToutesLesCompetitionsDansLesquellesLEquipeEstEngagee(equipe))
                        DefinirObjectifsDesEquipes(competition, new List<Equipe> { equipe }, EquipesDeLaCompetition(competition));
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("DefinirObjectifsNouvellesEquipesJouables"), Partie_Memoire.DateActuelle);
            }
        }

        private static void DefinirObjectifsDesEquipes(Competition competition, List<Equipe> equipes, List<Equipe> participants)
        {
            PhaseCompetition phase = PhaseActuelle(competition);
            if (phase == null || participants.Count == 0) return;
            var objectifs = Objectifs_SVC.RechercherTousLesObjectifsSTADUneCompetition(competition, phase.Ordre);
            if (!participants.Any(p => equipes.Any(e => e.IdEquipe == p.IdEquipe)))
                participants = participants.Concat(equipes).ToList();
            foreach (var equipe in equipes)
                Objectifs_SVC.AjouterObjectifAUneEquipe(competition, equipe.IdEquipe, phase, objectifs, participants, 0);
        }

        #endregion

        #region Contrats

        /// <summary>
        /// The selling club answers the bid id_transfert for player idj (the event's keys, as the bid's cancellation
        /// deletes it): it accepts when the amount reaches the player's value, otherwise the offer lapses.
        /// </summary>
        public static void ChoisirTransfert(int id_transfert, int idj)
        {
            try
            {
                Transfert offre = Transfert_SVC.RechercheObjetTransfertById(id_transfert);
                if (offre == null || offre.Id_Joueur != idj) return;
                Joueur joueur = Joueurs_SVC.RechercherJoueurParId(idj);
                if (joueur != null && offre.Montant >= joueur.Valeur)
                {
                    Transfert_SVC.AccepterTransfert(offre, joueur);
                    Evenement.supprimerEvenementsParArgIdEtFonction("limite_reponse_transfert", offre.Id);
                }
                else
                {
                    Transfert_SVC.DateButoireReponseTransfert(offre.Id, idj, offre.Idt_Emission, null);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ChoisirTransfert"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// The owning club answers a loan offer made by team idt for player idj: it lends a player below its
        /// team's average, and lets the offer lapse for the others.
        /// </summary>
        public static void ChoisirPret(int idj, int idt)
        {
            try
            {
                Pret offre = Pret_SVC.RecherchePropositionPretFaitParEquipe(idj, idt);
                if (offre == null) return;
                Joueur joueur = Joueurs_SVC.RechercherJoueurParId(idj);
                if (joueur != null && joueur.EtatCivil.Moyenne < EquipesClubs_SVC.GetMoyenneEquipe(offre.IdtReception))
                {
                    Pret_SVC.DebutPret(idj, idt, offre, joueur);
                    Evenement.supprimerEvenementsParArgIdEtFonction("limite_reponse_pret", offre.Id);
                }
                else
                {
                    Pret_SVC.DateButoireReponsePret(offre.Id, idj, idt);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ChoisirPret"), Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        #region Salles

        /// <summary>
        /// End of the arena works accepted by simuAgrandissementSalleAccepte (same slots): the comfort level
        /// (1-5) and the new seat price apply, and the arena moves to the target city when one is given.
        /// </summary>
        public static void FinirDesTravaux(int confort, int idEquipe, int idSalle, int prixPlace, string idVilleCible)
        {
            try
            {
                EquipeClub equipe = EquipesClubs_SVC.RechercherEquipeParId(idEquipe);
                if (equipe == null) return;
                SalleXML salle = equipe.Salle ?? SalleXML.initDefaultSalle(idEquipe, idSalle > 0 ? idSalle : equipe.IdSalle);
                XElement proprietes = string.IsNullOrEmpty(salle.ProprieteSalle) ? new XElement("salle") : XElement.Parse(salle.ProprieteSalle);
                proprietes.SetAttributeValue("confort", Math.Max(1, Math.Min(5, confort)));
                if (prixPlace > 0)
                    foreach (var tribune in proprietes.Elements("tribune"))
                        tribune.SetAttributeValue("prix", prixPlace);
                salle.ProprieteSalle = proprietes.ToString(SaveOptions.DisableFormatting);
                int idVille;
                if (int.TryParse(idVilleCible, NumberStyles.Integer, CultureInfo.InvariantCulture, out idVille) && idVille > 0)
                    salle.IdVille = idVille;
                Salle_DAO.PersisterSalle(salle);
                equipe.Salle = salle;
                equipe.CapaciteSalle = salle.getTribuneCapaciteTotale();
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FinirDesTravaux"), Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        #region Fin de saison

        /// <summary>
        /// End of the season (DATE_FIN_SAISON): board and supporters' season review and budgets, retirements,
        /// schooling years, youth players at the age limit (up a category, pro or released), promotions and relegations
        /// (youth teams follow their club), then the season's data is cleared and archived, the new school year's young
        /// players are created and the next season is queued ("calendrier" on 1 July, as a new game does for its first
        /// season).
        /// </summary>
        public static void routineThread27Juin()
        {
            Etape("SatisfactionFinSaison", LibSVC.Objectifs.Satisfaction_SVC.SatisfactionFinSaison);
            Etape("MettreDesJoueursALaRetraite", LibSVC.Humains.Retraite_SVC.MettreDesJoueursALaRetraite);
            Etape("MettreDesJoueursALaRetraiteInternationale", LibSVC.Humains.Retraite_SVC.MettreDesJoueursALaRetraiteInternationale);
            Etape("MettreVieuxCoachsALaRetraite", LibSVC.Humains.Retraite_SVC.MettreVieuxCoachsALaRetraite);
            Etape("IncrementerLesCursusEnFinDeSaison", Competitions_SVC.IncrementerLesCursusEnFinDeSaison);
            Etape("FairePasserLesEspoirsPros", Espoirs_SVC.FairePasserLesEspoirsPros);
            Etape("SupprimerTousLesEspoirsTropVieux", Joueurs_SVC.SupprimerTousLesEspoirsTropVieux);
            Etape("MonteesDescentes", LibSVC.Competitions.Regles.MonteesDescentes_SVC.EffectuerLesMonteesDescentesPourToutesLesCompetitionsClubs);
            Etape("AffecterLesEquipesEspoirsDansLeurChampionnat", AffecterLesEquipesEspoirsDansLeurChampionnat);
            Etape("ViderLaTableObjectifEtMAJSatisfaction", Objectifs_SVC.ViderLaTableObjectifEtMAJSatisfaction);
            Etape("ProgressionAnnuelleNonJouables", Joueurs_SVC.FaireProgresserTousLesJoueursNonJouablesAnnuellementLanguesEtAffinites);
            Etape("NettoyerLaSaison", LibSVC.Partie.Partie_SVC.NettoyerLaSaison);
            Etape("ViderLesAvancements", Competitions_SVC.ViderLesAvancements);
            Etape("ResetInformationsSimulation", LibSVC.Simulations.SimulationInformations_SVC.ResetInformationsSimulation);
            Etape("GenererTousLesJoueursJeunesEnDebutDeSaison", () => Generations_Joueurs_SVC.GenererTousLesJoueursJeunesEnDebutDeSaison());
            Etape("CalendrierDeLaSaisonSuivante", AjouterLeCalendrierDeLaSaisonSuivante);
        }

        /// <summary>Queues the next season's start (1 July) unless it is already queued.</summary>
        private static void AjouterLeCalendrierDeLaSaisonSuivante()
        {
            DateTime debut = new DateTime(Partie_Memoire.DateActuelle.Month >= 7 ? Partie_Memoire.DateActuelle.Year + 1 : Partie_Memoire.DateActuelle.Year, 7, 1);
            if (!Evenement.rechercherEvenementsParFonction("calendrier").Any(e => e.Date == debut))
                AjouterEvenement(0, debut, new CreerCalendrier());
        }

        // Each step is logged on its own so that one failing step does not stop the season change.
        private static void Etape(string nom, Action etape)
        {
            try
            {
                etape();
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > routineThread27Juin > " + nom, Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>Marks as archived every match already played that is not yet archived.</summary>
        public static void ArchiverMatchs()
        {
            try
            {
                foreach (var match in Calendrier_SVC.RechercherMatchAArchiver())
                    Calendrier_SVC.ArchiverMatch(match.IdMatch, false);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ArchiverMatchs"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Puts each club's youth team (association type 1) in the youth league linked to the club's league
        /// (a youth competition with TypeAssociation 1 whose IdCompetitionAssociee is the pro league).
        /// </summary>
        public static void AffecterLesEquipesEspoirsDansLeurChampionnat()
        {
            try
            {
                foreach (var ligueEspoir in CompetitionsClubs_SVC.RechercherToutesLesCompetitionsEspoirsAssocieesAUneCompetitionPro(false, 100))
                {
                    CompetitionClub pro = CompetitionsClubs_SVC.RechercherCompetitionParId(ligueEspoir.IdCompetitionAssociee);
                    if (pro == null) continue;
                    foreach (int idEquipe in pro.ListEquipes.ToList())
                    {
                        EquipeClub espoir = EquipesClubs_SVC.RechercherEquipeEspoirAssociee(idEquipe);
                        if (espoir != null && espoir.ChampionnatId != ligueEspoir.Id)
                            EquipesClubs_SVC.ModifierChampionnatEquipeClub(espoir.IdEquipe, ligueEspoir.Id, espoir.ChampionnatId);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AffecterLesEquipesEspoirsDansLeurChampionnat"), Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        #region Outils

        /// <summary>Starting year of the season being played: from July on it is the current year.</summary>
        private static short AnneeDeLaSaison()
        {
            DateTime date = Partie_Memoire.DateActuelle;
            return (short)(date.Month >= 7 ? date.Year : date.Year - 1);
        }

        private static PhaseCompetition PhaseActuelle(Competition competition)
        {
            if (competition?.Regles == null) return null;
            return competition.Regles.RechercherPhaseDepuisIndex(Competitions_SVC.RechercherAvancementDeLaCompetition(competition.Id))
                ?? competition.Regles.ListePhases.OrderBy(p => p.Ordre).FirstOrDefault();
        }

        /// <summary>Teams of a club competition from its list; for the others, from this season's fixtures.</summary>
        private static List<Equipe> EquipesDeLaCompetition(Competition competition)
        {
            IEnumerable<int> ids = competition is CompetitionClub club
                ? club.ListEquipes
                : Competitions_SVC.RechercherLesEquipesDeLaCompetitionDepuisLeCalendrier(competition);
            return ids.Distinct().Select(Equipes_SVC.RechercherEquipeParId).Where(u => u != null).ToList();
        }

        #endregion
    }
}
