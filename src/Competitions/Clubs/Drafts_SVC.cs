using System;
using System.Collections.Generic;
using System.Linq;
using LibCONSTANTES.Parties;
using LibDAO.Competitions.Clubs;
using LibDAO.Equipes.Clubs;
using LibMEMOIRE.Joueurs;
using LibMEMOIRE.Partie;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibSVC.Classements;
using LibSVC.Equipes;
using LibSVC.Joueurs;
using LibTRANSVERSE.Helper;

namespace LibSVC.Competitions.Clubs
{
    /// <summary>
    /// The rookie draft of the NBA-style league: picks (DYN_draft_pick) of the coming drafts, the lottery, the declared
    /// players (DYN_draft_inscrit) and the draft itself.
    /// </summary>
    public static class Drafts_SVC
    {
        private const string nomClasse = "Drafts_SVC";
        private const byte NB_TOURS = 2;
        /// <summary>Drafts whose picks exist at any time (and can be traded).</summary>
        private const int NB_DRAFTS_A_VENIR = 4;
        /// <summary>First-round positions drawn in the lottery.</summary>
        private const int NB_PICKS_TIRES = 4;

        /// <summary>
        /// The draft closes the season: it takes place the year after the season's start year (from the game date while
        /// the competition is not loaded, e.g. during a new game's set-up).
        /// </summary>
        private static int AnneeDeLaDraft(Competition competition)
        {
            if (competition == null)
                return Partie_Memoire.DateActuelle.Month >= 7 ? Partie_Memoire.DateActuelle.Year + 1 : Partie_Memoire.DateActuelle.Year;
            return Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition) + 1;
        }

        /// <summary>
        /// Creates the missing picks (two rounds) of every team of the league for the next drafts, a draft counting as held
        /// from its day on (the draft then creates the picks of a new future draft). Works from the save
        /// alone (date and teams), as it also runs while a new game is set up, before the world is in memory.
        /// </summary>
        public static void GenererTousLesPicks(int id_competition)
        {
            try
            {
                DateTime date = Date_SVC.RecupererLaDate();
                int premiereAnnee = date.Month >= 7 ? date.Year + 1 : date.Year;
                if (JourDeLaDraft(premiereAnnee) <= date.Date)
                    premiereAnnee++;
                foreach (int idEquipe in EquipeClub_DAO.RechercherEquipeIdParChampionnat(id_competition))
                    for (int annee = premiereAnnee; annee < premiereAnnee + NB_DRAFTS_A_VENIR; annee++)
                        for (byte tour = 1; tour <= NB_TOURS; tour++)
                            NBA_DAO.AjouterUnPickSiAbsent(id_competition, annee, idEquipe, tour);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("GenererTousLesPicks"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>Unused picks the team owns in the drafts of years annee_min to annee_max.</summary>
        public static List<DraftPick> rechercherDraftPickFromIdt(int idt, int annee_min, int annee_max)
        {
            return NBA_DAO.RechercherLesPicksDeLEquipe(idt, annee_min, annee_max);
        }

        /// <summary>Position of the player's first-round pick in that draft, -1 when he was not a first-round pick.</summary>
        public static int PositionAuPremierTourDraft(int id_joueur, int annee, int id_competition)
        {
            return NBA_DAO.RechercherPositionAuPremierTour(id_joueur, annee, id_competition);
        }

        /// <summary>
        /// The draft is held the day after the season's end (DATE_FIN_SAISON), once the schooling years are over and the
        /// players whose schooling ended are free; once past, the next year's.
        /// </summary>
        public static DateTime RechercherLaDateDeLaProchaineDraft(Competition competition)
        {
            int annee = AnneeDeLaDraft(competition);
            DateTime date = JourDeLaDraft(annee);
            return date < Partie_Memoire.DateActuelle.Date ? JourDeLaDraft(annee + 1) : date;
        }

        private static DateTime JourDeLaDraft(int annee)
        {
            return new DateTime(annee, Partie_CONSTANTES.DATE_FIN_SAISON.Month, Partie_CONSTANTES.DATE_FIN_SAISON.Day).AddDays(1);
        }

        /// <summary>
        /// Sets the positions of this year's picks from the season's standings, worst team first. In the first round the
        /// first positions are drawn among the lower half of the league, the worse teams having more chances; the second
        /// round follows the standings. The positions are saved when persister is set (missing picks are always created).
        /// </summary>
        public static List<DraftPick> GenererTirageAuSortDraft(int id_competition, bool persister)
        {
            var picks = new List<DraftPick>();
            try
            {
                Competition competition = Competitions_SVC.RechercherCompetitionParId(id_competition);
                int annee = RechercherLaDateDeLaProchaineDraft(competition).Year;
                GenererTousLesPicks(id_competition);
                picks = NBA_DAO.RechercherLesPicks(id_competition, annee);
                Dictionary<int, int> origines = NBA_DAO.RechercherLesEquipesDOrigineDesPicks(id_competition, annee);
                List<int> ordre = OrdreInverseDuClassement(competition, (short)(annee - 1));

                var ordrePremierTour = new List<int>();
                var loterie = ordre.Take(Math.Max(NB_PICKS_TIRES, ordre.Count / 2)).ToList();
                for (int i = 0; i < NB_PICKS_TIRES && loterie.Count > 0; i++)
                {
                    // Weights n, n-1, ..., 1 in the order of the remaining lottery teams.
                    int total = loterie.Count * (loterie.Count + 1) / 2;
                    int tirage = Partie_Memoire.random.Next(0, total);
                    int index = 0;
                    for (int poids = loterie.Count; tirage >= poids; poids--)
                    {
                        tirage -= poids;
                        index++;
                    }
                    ordrePremierTour.Add(loterie[index]);
                    loterie.RemoveAt(index);
                }
                ordrePremierTour.AddRange(ordre.Where(u => !ordrePremierTour.Contains(u)));

                foreach (DraftPick pick in picks)
                {
                    int origine = origines.TryGetValue(pick.id, out int idt) ? idt : pick.idt;
                    List<int> ordreDuTour = pick.tour == 1 ? ordrePremierTour : ordre;
                    int index = ordreDuTour.IndexOf(origine);
                    pick.position = index >= 0 ? index + 1 : ordreDuTour.Count + 1;
                    if (persister)
                        NBA_DAO.ModifierUnPick(pick);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("GenererTirageAuSortDraft"), Partie_Memoire.DateActuelle);
            }
            return picks.OrderBy(u => u.tour).ThenBy(u => u.position).ToList();
        }

        /// <summary>Teams of the league from the worst to the best record of the season (its first phase, the regular season).</summary>
        private static List<int> OrdreInverseDuClassement(Competition competition, short saison)
        {
            List<Classement> classement = Classements_SVC.RechercherTousLesClassementsDeLaPhase(competition.Regles.ListePhases[0], false, saison);
            List<int> equipes = EquipesClubs_SVC.RechercherEquipeParChampionnat(competition.Id).Select(u => u.IdEquipe).ToList();
            // Only the league's teams draft.
            List<int> ordre = classement.OrderBy(u => (double)u.Victoires / Math.Max(1, u.Victoires + u.Defaites)).Select(u => u.IdEquipe).Where(equipes.Contains).Distinct().ToList();
            // Teams absent from the standings draft last, in random order.
            ordre.AddRange(equipes.Where(u => !ordre.Contains(u)).OrderBy(u => Partie_Memoire.random.Next()));
            return ordre;
        }

        /// <summary>
        /// Chance (0-100) that the player declares for the draft: high for a projected lottery pick, lower down the
        /// rounds, plus 10 points per year of age above 19; players of 22 and more always declare, under 19 never.
        /// </summary>
        public static double RechercherLePourcentageDeChancesDeSInscrire(Joueur joueur, Competition competition, int rangProjete, DateTime dateDraft)
        {
            int age = AgeALaDate(joueur, dateDraft);
            if (age < 19)
                return 0d;
            if (age >= 22)
                return 100d;
            int nbEquipes = Math.Max(1, EquipesClubs_SVC.RechercherEquipeParChampionnat(competition.Id).Count);
            double chance;
            if (rangProjete <= nbEquipes / 2)
                chance = 95d;
            else if (rangProjete <= nbEquipes)
                chance = 80d;
            else if (rangProjete <= nbEquipes * 3 / 2)
                chance = 55d;
            else if (rangProjete <= nbEquipes * NB_TOURS)
                chance = 35d;
            else
                chance = 10d;
            chance += (age - 19) * 10d;
            return Math.Max(0d, Math.Min(100d, chance));
        }

        private static int AgeALaDate(Joueur joueur, DateTime date)
        {
            if (joueur.EtatCivil.AnneeNaissance <= 0)
                return joueur.EtatCivil.Age;
            int mois = Math.Max(1, Math.Min(12, (int)joueur.EtatCivil.MoisNaissance));
            int jour = Math.Max(1, Math.Min(DateTime.DaysInMonth(joueur.EtatCivil.AnneeNaissance, mois), (int)joueur.EtatCivil.JourNaissance));
            DateTime naissance = new DateTime(joueur.EtatCivil.AnneeNaissance, mois, jour);
            int age = date.Year - naissance.Year;
            return naissance.AddYears(age) > date ? age - 1 : age;
        }

        /// <summary>
        /// Prospects of a draft, best first (by value): players of the league's sex, 19 to 22 at the draft, not retired,
        /// never in the league and not in one of its teams.
        /// </summary>
        private static List<Joueur> RechercherLesProspects(Competition competition, DateTime dateDraft)
        {
            var equipesDeLaLigue = new HashSet<int>(EquipesClubs_SVC.RechercherEquipeParChampionnat(competition.Id).Select(u => u.IdEquipe));
            return (Joueurs_Memoire.ListeJoueurs ?? new List<Joueur>())
                .Where(j => j != null && j.EtatCivil.Retraite == 0 && j.EtatCivil.Sexe == competition.Sexe && !equipesDeLaLigue.Contains(j.EtatCivil.IdEquipe)
                    && j.EtatCivil.RechercherLeCursusDuJoueurDansLaCompetition(competition.Id, false) == null)
                .Where(j => { int age = AgeALaDate(j, dateDraft); return age >= 19 && age <= 22; })
                .OrderByDescending(j => j.Valeur)
                .ToList();
        }

        /// <summary>Registers the prospects who declare for the coming draft, each with his chance at his projected rank.</summary>
        public static void GenererJoueursInscritsALaDraft(int id_competition)
        {
            try
            {
                Competition competition = Competitions_SVC.RechercherCompetitionParId(id_competition);
                DateTime dateDraft = RechercherLaDateDeLaProchaineDraft(competition);
                List<Joueur> prospects = RechercherLesProspects(competition, dateDraft);
                var inscrits = new List<int>();
                for (int i = 0; i < prospects.Count; i++)
                {
                    if (Partie_Memoire.random.Next(0, 100) < RechercherLePourcentageDeChancesDeSInscrire(prospects[i], competition, inscrits.Count + 1, dateDraft))
                        inscrits.Add(prospects[i].EtatCivil.IdJoueur);
                }
                NBA_DAO.EnregistrerLesInscritsALaDraft(id_competition, dateDraft.Year, inscrits);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("GenererJoueursInscritsALaDraft"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Runs the coming draft: picks in order (drawing the lottery first if not done), each team taking the best
        /// player left, preferring a position it lacks among near-equal players. Without declared players the best
        /// prospects stand in (projection). With persister the choices are saved, the drafted players get their
        /// contracts and the picks of a new future draft are created.
        /// </summary>
        public static List<DraftPick> SimulerLaDraft(Competition competition, bool persister)
        {
            var picks = new List<DraftPick>();
            try
            {
                DateTime dateDraft = RechercherLaDateDeLaProchaineDraft(competition);
                picks = NBA_DAO.RechercherLesPicks(competition.Id, dateDraft.Year);
                if (picks.Count == 0 || picks.Any(u => u.position <= 0))
                    picks = GenererTirageAuSortDraft(competition.Id, persister);
                picks = picks.OrderBy(u => u.tour).ThenBy(u => u.position).ToList();

                List<int> inscrits = NBA_DAO.RechercherLesInscritsALaDraft(competition.Id, dateDraft.Year);
                List<Joueur> disponibles = inscrits.Count > 0
                    ? inscrits.Select(Joueurs_SVC.RechercherJoueurParId).Where(j => j != null).OrderByDescending(j => j.Valeur).ToList()
                    : RechercherLesProspects(competition, dateDraft);

                foreach (DraftPick pick in picks)
                {
                    if (pick.joueur_choisi > 0)
                    {
                        disponibles.RemoveAll(j => j.EtatCivil.IdJoueur == pick.joueur_choisi);
                        continue;
                    }
                    if (disponibles.Count == 0)
                        break;
                    Joueur choisi = ChoisirUnJoueur(pick.idt, disponibles);
                    disponibles.Remove(choisi);
                    pick.joueur_choisi = choisi.EtatCivil.IdJoueur;
                    pick.IdtOrigineJoueur = choisi.EtatCivil.IdEquipe;
                    if (persister)
                    {
                        NBA_DAO.ModifierUnPick(pick);
                        Nba_SVC.EnvoyerContratAuJoueurDrafte(pick);
                    }
                }
                if (persister)
                    GenererTousLesPicks(competition.Id);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("SimulerLaDraft"), Partie_Memoire.DateActuelle);
            }
            return picks;
        }

        /// <summary>Best player left; among those within 5% of his value, the one whose best position the team has the fewest of.</summary>
        private static Joueur ChoisirUnJoueur(int idt, List<Joueur> disponibles)
        {
            double meilleur = disponibles[0].Valeur;
            EquipeClub equipe = EquipesClubs_SVC.RechercherEquipeParId(idt);
            if (equipe == null)
                return disponibles[0];
            var postesDeLEquipe = equipe.ListeJoueurs.Select(Joueurs_SVC.RechercherJoueurParId).Where(j => j != null).Select(PosteFavori).ToList();
            return disponibles.TakeWhile(j => j.Valeur >= meilleur * 0.95)
                .OrderBy(j => postesDeLEquipe.Count(p => p == PosteFavori(j)))
                .ThenByDescending(j => j.Valeur)
                .First();
        }

        private static int PosteFavori(Joueur joueur)
        {
            int[] aptitudes = joueur.Aptitudes.Poste;
            int poste = 1;
            for (int i = 2; i < aptitudes.Length; i++)
                if (aptitudes[i] > aptitudes[poste])
                    poste = i;
            return poste;
        }
    }
}
