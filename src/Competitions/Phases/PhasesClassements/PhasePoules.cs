using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Phases;
using LibMETIER.Equipes;
using LibSVC.Calendriers;
using LibSVC.Classements;
using LibSVC.Equipes;
using LibSVC.Evenements;
using LibSVC.Objectifs;
using LibTRANSVERSE.Helper;

namespace LibSVC.Competitions.Phases.PhasesClassements
{
    /// <summary>
    /// Group phase: the qualified teams are split into groups (drawn, or placed by the brackets), each group
    /// plays a round robin on shared matchdays, and each group keeps its own standings (ClassementPoule).
    /// </summary>
    public class PhasePoules : PhaseClassementServices
    {
        public PhasePoules(SQLiteDataReader r) : base(r)
        {
        }

        /// <summary>
        /// Draws or reads the groups, schedules them with their standings and the end-of-phase event, then
        /// records that the competition has reached this phase.
        /// </summary>
        public override void CreerCalendrierPhase(Competition competition)
        {
            try
            {
                short annee = Phases_SVC.GetYearFromPreviousPhase(competition, this);
                InformationsChampionnat_SVC.envoyerInformationLigue(Partie_Memoire.DateActuelle, competition.Id,
                    Localisation.GetStringFromResources("INFO_LIGUE_CALENDRIER"), 5, 0, 0, 0, 0, 0, 0, 0, 0, 0);

                List<int> equipes = RechercherLesEquipesQualifieesAuDebut(competition, new List<int>(), annee);

                // Brackets that place every team decide the groups; otherwise the qualified teams are drawn.
                List<List<int>> groupes = _listeBrackets.Count > 0 && _listeBrackets.Count == _nombreEquipesTotal
                    ? RechercherLesGroupesAPartirDesBrackets(competition, annee, equipes)
                    : CreerLesGroupesEnFonctionDesQualifies(equipes);

                if (groupes.Sum(u => u.Count) > 0)
                {
                    CreerLeCalendrierPhasePoules(competition, groupes, RechercherDateDebutPhase(competition, annee), annee, true);
                    Competitions_SVC.UpdateAvancementChampionnat(competition.Id, _ordre);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod("CreerCalendrierPhase"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Splits the teams into NombreGroupes groups (at least one) in serpentine order: with 3 groups the
        /// teams go A B C C B A A B C..., so a seeded list spreads its best teams. Callers wanting a draw
        /// shuffle the list first.
        /// </summary>
        protected virtual List<List<int>> CreerLesGroupesEnFonctionDesQualifies(List<int> equipesQualifiees)
        {
            var groupes = new List<List<int>>();
            try
            {
                int nbGroupes = Math.Max(1, (int)_nombreGroupes);
                for (int i = 0; i < nbGroupes; i++)
                    groupes.Add(new List<int>());

                var equipes = equipesQualifiees.Where(u => u > 0).Distinct().ToList();
                for (int i = 0; i < equipes.Count; i++)
                {
                    int tour = i / nbGroupes;
                    int position = i % nbGroupes;
                    groupes[tour % 2 == 0 ? position : nbGroupes - 1 - position].Add(equipes[i]);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod("CreerLesGroupesEnFonctionDesQualifies"), Partie_Memoire.DateActuelle);
            }
            return groupes;
        }

        /// <summary>Groups filled from the brackets: a bracket's group is its IdGroupe, or its IndexMatch when it has none.</summary>
        private List<List<int>> RechercherLesGroupesAPartirDesBrackets(Competition competition, short annee, List<int> equipesQualifiees)
        {
            var groupes = new List<List<int>>();
            try
            {
                PhaseCompetition phase_precedente = _ordre > 0 ? competition.Regles.RechercherPhaseDepuisIndex((byte)(_ordre - 1)) : null;
                var placees = new List<int>();
                foreach (var groupe in _listeBrackets.GroupBy(u => u.IdGroupe > 0 ? (int)u.IdGroupe : (int)u.IndexMatch).OrderBy(u => u.Key))
                {
                    var equipes = new List<int>();
                    foreach (var bracket in groupe)
                    {
                        int id_equipe = Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(this, bracket, phase_precedente, annee, equipesQualifiees);
                        if (id_equipe > 0 && !placees.Contains(id_equipe))
                        {
                            equipes.Add(id_equipe);
                            placees.Add(id_equipe);
                        }
                    }
                    groupes.Add(equipes);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesGroupesAPartirDesBrackets"), Partie_Memoire.DateActuelle);
            }
            return groupes;
        }

        /// <summary>
        /// Schedules the groups: standings are created (groups numbered from NumeroDepartGroupes), club
        /// teams are called back from holidays, then every group plays a round robin of NombreMatchs legs on
        /// matchdays shared by all groups. Returns the last match date plus three days; with finDePhase the
        /// end-of-phase event is placed on that date.
        /// </summary>
        protected DateTime CreerLeCalendrierPhasePoules(Competition competition, List<List<int>> groupes, DateTime debut, short annee, bool finDePhase)
        {
            var date_fin_phase = debut;
            try
            {
                groupes = groupes.Where(u => u != null).ToList();
                InitialiserLesClassementsDesGroupes(competition, groupes, debut, annee);

                // Each group's rounds: a list of (home, away) pairs per matchday of one leg.
                var tours = groupes.Select(u => CreerLesToursDUnGroupe(u)).ToList();
                int journeesParManche = tours.Count > 0 ? tours.Max(u => u.Count) : 0;
                int manches = Math.Max(1, (int)_nombreMatchs);
                var determinerDateMatch = new DeterminerDateMatch(groupes, -3, 10, _ecartMatchs <= 1);

                var dateJournee = new DateTime(debut.Year, debut.Month, debut.Day, 1, 0, 0);
                DateTime? derniereDate = null;
                for (int manche = 0; manche < manches; manche++)
                {
                    for (int tour = 0; tour < journeesParManche; tour++)
                    {
                        int journee = manche * journeesParManche + tour + 1;
                        dateJournee = AjusterAuJourDeMatch(dateJournee, journee);

                        for (int g = 0; g < groupes.Count; g++)
                        {
                            if (tour >= tours[g].Count)
                                continue;
                            byte numeroGroupe = (byte)(NumeroDepartGroupes + g);
                            foreach (var paire in tours[g][tour])
                            {
                                // The venue swaps from one leg to the next.
                                int domicile = manche % 2 == 0 ? paire.Item1 : paire.Item2;
                                int exterieur = manche % 2 == 0 ? paire.Item2 : paire.Item1;
                                var match = new CalendrierMatch(competition.Id, domicile, exterieur,
                                    Phases_SVC.GetArenaIDForGame(competition, this, annee, Equipes_SVC.RechercherEquipeParId(domicile), exterieur, numeroGroupe),
                                    dateJournee, competition.ChampionnatPays, 0, 0, competition.TypeCompetition, journee, 0, _id, numeroGroupe);
                                determinerDateMatch.DeterminerDateDuMatch(match);
                                if (!derniereDate.HasValue || match.DateDuMatch > derniereDate.Value)
                                    derniereDate = match.DateDuMatch;
                                Calendrier_SVC.PersisterUnMatch(match);
                                // National teams are gathered for their matches, as in the international playoffs.
                                if (Equipes_SVC.RechercherEquipeParId(domicile) is LibMETIER.Equipes.Nationales.EquipeNationale)
                                {
                                    EquipesNationales_SVC.AjouterUnMatchAUneEquipeNationale(domicile, match, this);
                                    EquipesNationales_SVC.AjouterUnMatchAUneEquipeNationale(exterieur, match, this);
                                }
                            }
                        }
                        dateJournee = RechercherLaProchaineDate(dateJournee, journee, annee, 0, _ecartMatchs);
                    }
                }

                date_fin_phase = (derniereDate ?? debut).AddDays(3);
                if (finDePhase)
                    Evenements_SVC.AjouterEvenement(0, date_fin_phase.Day, date_fin_phase.Month, date_fin_phase.Year, new FinPhase(), competition.Id, _id);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod("CreerLeCalendrierPhasePoules"), Partie_Memoire.DateActuelle);
            }
            return date_fin_phase;
        }

        /// <summary>
        /// One round robin over all the teams, starting on the first Saturday from First, with the return
        /// leg when isRetour is set. nombreMatchs_ is the number of matchdays already played in the phase:
        /// the new matchdays are numbered after them.
        /// </summary>
        protected DateTime CreerCalendrierSansGroupes(DateTime First, Competition competition, List<int> equipes, short annee,
            bool isRetour, int nombreMatchs_)
        {
            // The base schedule plays _nombreMatchs legs, so the leg count is swapped for the call.
            byte manches = _nombreMatchs;
            try
            {
                _nombreMatchs = (byte)(isRetour ? 2 : 1);
                return base.CreerCalendrierSansGroupes(First, competition, equipes, annee, true, nombreMatchs_);
            }
            finally
            {
                _nombreMatchs = manches;
            }
        }

        /// <summary>
        /// Splits the teams into nbClusters geographic clusters (k-means on latitude and longitude, seeded with
        /// the teams farthest apart). The result holds two entries per team, in the order of donnees: its
        /// cluster index, then its distance in km to that cluster's centre.
        /// </summary>
        protected int[] Cluster(List<GeographicSort> donnees, int nbClusters)
        {
            var retour = new int[donnees.Count * 2];
            try
            {
                int n = donnees.Count;
                int k = Math.Max(1, Math.Min(nbClusters, n));
                if (n == 0)
                    return retour;

                var points = donnees.Select(u => u.Valeurs ?? new double[2]).ToArray();
                var centres = new List<double[]> { (double[])points[0].Clone() };
                // Farthest-point seeding: each new centre is the team farthest from the centres chosen so far.
                while (centres.Count < k)
                {
                    int loin = Enumerable.Range(0, n).OrderByDescending(i => centres.Min(c => Distance(points[i], c))).First();
                    centres.Add((double[])points[loin].Clone());
                }

                var affectation = new int[n];
                for (int iteration = 0; iteration < 100; iteration++)
                {
                    bool change = false;
                    for (int i = 0; i < n; i++)
                    {
                        int proche = Enumerable.Range(0, k).OrderBy(c => Distance(points[i], centres[c])).First();
                        if (proche != affectation[i])
                        {
                            affectation[i] = proche;
                            change = true;
                        }
                    }
                    for (int c = 0; c < k; c++)
                    {
                        var membres = Enumerable.Range(0, n).Where(i => affectation[i] == c).ToList();
                        if (membres.Count > 0)
                            centres[c] = new[] { membres.Average(i => points[i][0]), membres.Average(i => points[i][1]) };
                    }
                    if (!change && iteration > 0)
                        break;
                }

                for (int i = 0; i < n; i++)
                {
                    retour[i * 2] = affectation[i];
                    retour[i * 2 + 1] = (int)Math.Round(Distance(points[i], centres[affectation[i]]));
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod("Cluster"), Partie_Memoire.DateActuelle);
            }
            return retour;
        }

        private static double Distance(double[] a, double[] b)
            => Geography_Utilities.RechercherLaDistanceEntreDeuxVilles(a[0], a[1], b[0], b[1]);

        /// <summary>
        /// Group standings rows, positions in the group order; a phase that is not ranked in groups gets its
        /// usual standings for all the teams instead. Club teams are called back from holidays a month before
        /// debut and every team gets its qualification mail.
        /// </summary>
        private void InitialiserLesClassementsDesGroupes(Competition competition, List<List<int>> groupes, DateTime debut, short annee)
        {
            var toutes = groupes.SelectMany(u => u).ToList();
            if (_typeClassement != TypeClassement.GROUPE)
            {
                InitialiserLesClassements(competition, toutes, debut, annee);
                return;
            }

            int decalage_budget_renomee = Phases_SVC.RechercherDecalageBudget(competition, (byte)(_ordre + 1));
            List<ObjectifCompetition> objectifs = Objectifs_SVC.RechercherTousLesObjectifsSTADUneCompetition(competition, _ordre);
            List<Equipe> participants = toutes.Select(u => Equipes_SVC.RechercherEquipeParId(u)).Where(u => u != null).ToList();
            for (int g = 0; g < groupes.Count; g++)
            {
                for (int j = 0; j < groupes[g].Count; j++)
                {
                    Classements_SVC.AjouterClassementEquipePoules(competition, groupes[g][j], annee, (byte)(NumeroDepartGroupes + g), this,
                        (byte)(j + 1), 0, 0, 0, objectifs, participants, decalage_budget_renomee);
                }
            }
            FaireRevenirLesEquipesClubsDeVacances(competition, groupes, debut);
            foreach (int id_equipe in toutes)
                Phases_SVC.EnvoyerUnEmailPourLaQualificationLEquipe(competition, this, id_equipe);
        }

        /// <summary>
        /// Circle method over one group: team 0 stays put while the others rotate; an odd group gets a bye
        /// (0) so one team rests each round. The fixed team's venue alternates from round to round.
        /// </summary>
        private static List<List<Tuple<int, int>>> CreerLesToursDUnGroupe(List<int> groupe)
        {
            var equipes = new List<int>(groupe);
            if (equipes.Count % 2 != 0)
                equipes.Add(0);
            int n = equipes.Count;
            var tours = new List<List<Tuple<int, int>>>();
            for (int tour = 0; tour < n - 1; tour++)
            {
                var paires = new List<Tuple<int, int>>();
                for (int i = 0; i < n / 2; i++)
                {
                    int a = equipes[i];
                    int b = equipes[n - 1 - i];
                    if (a == 0 || b == 0)
                        continue;
                    bool inverser = i == 0 ? tour % 2 == 1 : i % 2 == 1;
                    paires.Add(inverser ? Tuple.Create(b, a) : Tuple.Create(a, b));
                }
                tours.Add(paires);
                // Rotation: the last team moves to the second slot.
                int derniere = equipes[n - 1];
                equipes.RemoveAt(n - 1);
                equipes.Insert(1, derniere);
            }
            return tours;
        }

        /// <summary>The teams of the groups that a later phase did not rank follow, in the order of the groups' standings.</summary>
        public override List<int> RetournerLeClassementFinalDeLaPhase(List<int> classement)
        {
            var suivantes = Classements_SVC.RechercherTousLesClassementsDeLaPhase(this, true).Select(c => c.IdEquipe)
                .Where(e => !classement.Contains(e)).Distinct().ToList();
            classement.AddRange(suivantes);
            return classement;
        }

        /// <summary>Moves the date to the week number and weekday set for the matchday, when the phase sets one.</summary>
        private DateTime AjusterAuJourDeMatch(DateTime date, int journee)
        {
            var jour = RechercherLeJourAuquelSeDisputeLeMatch(0, 0, 0, journee, date.DayOfWeek);
            if (jour == null)
                return date;
            if (jour.WeekNumber > 0)
            {
                // At most one year ahead, the week numbers repeat yearly.
                for (int i = 0; i < 371 && Date_Utils.GetWeekNumber(date) != jour.WeekNumber; i++)
                    date = date.AddDays(1);
            }
            for (int i = 0; i < 7 && date.DayOfWeek != jour.JourDeLaSemaine; i++)
                date = date.AddDays(1);
            return date;
        }
    }
}
