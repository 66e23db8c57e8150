/*
 * Static service over the in-memory list of international competitions held in
 * CompetitionsNationales_Memoire, with lookups by id, type, continent and sex, plus the yearly
 * tasks that build on them. The year of a competition's next edition comes from its frequency and
 * the latest year of its first phase. That year then drives the host-team lookup and the
 * start-date calculation. TrouverUneEquipeSupplementaire keeps a sorted team list in static fields
 * keyed by continent and sex, and ResetRechercheEquipeSupplementaire clears it. Host countries are
 * pre-generated year by year through the DAO, and schedules are created only for competitions
 * whose cycle falls on the current year. Most methods catch exceptions, report them to Monitoring
 * and return a default such as null, an empty list or 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibDAO.Competitions.Nationales;
using LibMEMOIRE.Championnats;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Equipes.Nationales;
using LibSVC.Classements;
using LibSVC.Equipes;
using LibSVC.Geographie;
using LibSVC.Joueurs;
using LibSVC.Partie;
using LibTRANSVERSE.Helper;

namespace LibSVC.Competitions.Nationales
{
    public class CompetitionsNationales_SVC
    {
        private const string nomClasse = "CompetitionsNationales_SVC";

        /// <summary>
        /// Cache key for TrouverUneEquipeSupplementaire: the list in _equipes is reused only while
        /// both the continent and the sex match the previous call.
        /// ResetRechercheEquipeSupplementaire puts these start values back.
        /// </summary>
        private static int _lastIdContinent = -1;
        private static byte _lastSexe = 255;
        /// <summary>
        /// Pairs of (team id, Item2) as returned by
        /// RechercherLeNombreDeJoueursDeToutesLesEquipesNationales, sorted by Item2 from highest to
        /// lowest.
        /// </summary>
        private static List<Tuple<int, int>> _equipes;

        public static CompetitionInternationale RechercherCompetitionParId(int id_competition)
        {
            CompetitionInternationale competition = null;
            try
            {
                // The correspondence table maps a competition id to its index in
                // ListeCompetitionsInternationales. Any failure in the lookup, such as an unknown
                // id, goes to the catch, and null is returned.
                competition = CompetitionsNationales_Memoire.ListeCompetitionsInternationales[(int)CompetitionsNationales_Memoire.CorrespondanceIdCompetitionsInternationales[id_competition]];
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "CompetitionsNationales_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherCompetitionParId"), Partie_Memoire.DateActuelle);
            }
            return competition;
        }

        public static CompetitionInternationale RechercherLesQualificationsAssocieesACetteCompetition(int id_competition)
        {
            CompetitionInternationale competition = null;
            try
            {
                // Matches on Type rather than Id and keeps the first hit; the "competition ==
                // null" test stops the scan as soon as a match is found.
                for (int i = 0; i < CompetitionsNationales_Memoire.ListeCompetitionsInternationales.Count && competition == null; ++i)
                {
                    if (CompetitionsNationales_Memoire.ListeCompetitionsInternationales[i].Type == id_competition)
                    {
                        competition = CompetitionsNationales_Memoire.ListeCompetitionsInternationales[i];
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "CompetitionsNationales_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherLesQualificationsAssocieesACetteCompetition"), Partie_Memoire.DateActuelle);
            }
            return competition;
        }

        /// <summary>
        /// Unlike the other overloads, this one also drops inactive competitions, so
        /// CreerTousLesCalendriers and GenererLesLieuxDesCompetitions only ever see active ones.
        /// </summary>
        public static List<CompetitionInternationale> RechercherToutesLesCompetitions()
        {
            var liste = new List<CompetitionInternationale>();
            try
            {
                for (int i = 0; i < CompetitionsNationales_Memoire.ListeCompetitionsInternationales.Count; ++i)
                {
                    if (CompetitionsNationales_Memoire.ListeCompetitionsInternationales[i] != null && CompetitionsNationales_Memoire.ListeCompetitionsInternationales[i].IsActive)
                    {
                        liste.Add(CompetitionsNationales_Memoire.ListeCompetitionsInternationales[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "CompetitionsNationales_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherToutesLesCompetitions"), Partie_Memoire.DateActuelle);
            }
            return liste;
        }

        public static List<CompetitionInternationale> RechercherToutesLesCompetitionsDuContinent(int id_continent)
        {
            var liste = new List<CompetitionInternationale>();
            try
            {
                for (int i = 0; i < CompetitionsNationales_Memoire.ListeCompetitionsInternationales.Count; ++i)
                {
                    if (CompetitionsNationales_Memoire.ListeCompetitionsInternationales[i] != null && CompetitionsNationales_Memoire.ListeCompetitionsInternationales[i].IdContinent == id_continent)
                    {
                        liste.Add(CompetitionsNationales_Memoire.ListeCompetitionsInternationales[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "CompetitionsNationales_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherToutesLesCompetitionsDuContinent"), Partie_Memoire.DateActuelle);
            }
            return liste;
        }

        public static List<CompetitionInternationale> RechercherToutesLesCompetitions(byte sexe, int id_continent)
        {
            var liste = new List<CompetitionInternationale>();
            try
            {
                for (int i = 0; i < CompetitionsNationales_Memoire.ListeCompetitionsInternationales.Count; ++i)
                {
                    // A sexe of 100 accepts either sex; the continent must always match.
                    if (
                        CompetitionsNationales_Memoire.ListeCompetitionsInternationales[i] != null
                        && CompetitionsNationales_Memoire.ListeCompetitionsInternationales[i].IdContinent == id_continent
                        && (sexe == 100 || CompetitionsNationales_Memoire.ListeCompetitionsInternationales[i].Sexe == sexe)
                    )
                    {
                        liste.Add(CompetitionsNationales_Memoire.ListeCompetitionsInternationales[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "CompetitionsNationales_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherToutesLesCompetitions"), Partie_Memoire.DateActuelle);
            }
            return liste;
        }

        public static List<CompetitionInternationale> RechercherToutesLesCompetitions(byte sexe)
        {
            var liste = new List<CompetitionInternationale>();
            try
            {
                for (int i = 0; i < CompetitionsNationales_Memoire.ListeCompetitionsInternationales.Count; ++i)
                {
                    // A sexe of 100 or 10 returns every non-null competition; any other value
                    // keeps only those with that exact Sexe. The continent is not checked here.
                    if (
                        CompetitionsNationales_Memoire.ListeCompetitionsInternationales[i] != null
                        && (sexe == 100 || sexe == 10 || CompetitionsNationales_Memoire.ListeCompetitionsInternationales[i].Sexe == sexe))
                    {
                        liste.Add(CompetitionsNationales_Memoire.ListeCompetitionsInternationales[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "CompetitionsNationales_SVC > " + MethodInfoHelper.GetCurrentMethod("RechercherToutesLesCompetitions"), Partie_Memoire.DateActuelle);
            }
            return liste;
        }

        public static short RechercherLAnneeQuandSeJoueLaProchaineCompetition(CompetitionInternationale competition)
        {
            // With a frequency of 0 or 1, the current year is returned unchanged.
            short annee = (short)Partie_Memoire.DateActuelle.Year;
            if (competition.Frequence == 0)
            {
                return annee;
            }
            if (competition.Frequence >= 2)
            {
                if (competition.Regles.ListePhases.Count > 0)
                {
                    // The next edition is the latest year recorded for the first phase plus the
                    // frequency. With no phases, annee stays at the current year.
                    annee = (short)(Classements_SVC.GetLatestYearFromPhase(competition.Regles.ListePhases[0]) + competition.Frequence);
                }

                // A result below 100 is not treated as a real year. For example, a latest year of
                // 0 plus a frequency of 4 gives 4, so the year is rebuilt from the championship
                // start date instead.
                if(annee < 100)
                {
                    annee = Convert.ToInt16(Partie_Memoire.DateActuelle.Year + competition.Frequence - 1);
                    // Steps down from current year + frequency - 1 to the first year that lies on
                    // the cycle. Example: current year 2025, frequency 4, start year 2002. 2028
                    // gives 26 % 4 = 2, 2027 gives 1, and 2026 gives 24 % 4 = 0, so 2026 is
                    // returned. At most frequency - 1 steps are taken.
                    while (System.Math.Abs(annee - competition.Regles.DateDebutChampionnat.Year) % competition.Frequence != 0)
                    {
                        annee--;
                    }
                }
            }

            return annee;
        }

        public static EquipeNationale RechercherLEquipeQuiOrganiseLaProchaineCompetition(CompetitionInternationale competition)
        {
            // The DAO gives the host country id stored for that year, and the national team of
            // that country and of the competition's sex is looked up from it.
            short annee = RechercherLAnneeQuandSeJoueLaProchaineCompetition(competition);
            return Equipes.EquipesNationales_SVC.RechercherEquipeNationaleParPays(
                CompetitionsNationales_DAO.RechercherLeLieuDeLaCompetition(competition.Id, annee),
                competition.Sexe
            );
        }

        public static DateTime RechercherLaDateDeDebutDeLaProchaineCompetition(CompetitionInternationale competitionInternationale)
        {
            short annee = RechercherLAnneeQuandSeJoueLaProchaineCompetition(competitionInternationale);
            DateTime dateDebut = competitionInternationale.Regles.DateDebutChampionnat;

            // Moves the start date forward by whole years, keeping its month and day. For example,
            // 2002-06-10 with annee 2026 becomes 2026-06-10. If annee is not after the start year,
            // the start date is returned unchanged.
            while (dateDebut.Year < annee)
            {
                dateDebut = dateDebut.AddYears(1);
            }

            return dateDebut;
        }

        public static int RechercherLeLieuDeLaCompetition(int id_competition, short annee)
        {
            return CompetitionsNationales_DAO.RechercherLeLieuDeLaCompetition(id_competition, annee);
        }

        public static int TrouverUneEquipeSupplementaire(List<int> equipes_actuelles, int id_continent, byte sexe)
        {
            var idEquipe = 0;
            try
            {
                // Rebuilds the sorted list only when the continent or sex differs from the cached
                // one, so repeated calls for the same draw skip the service query.
                if (_lastIdContinent != id_continent || _lastSexe != sexe)
                {
                    _equipes =
                        Equipes.EquipesNationales_SVC.RechercherLeNombreDeJoueursDeToutesLesEquipesNationales(10, sexe, id_continent)
                            .OrderByDescending(u => u.Item2).ToList();
                    _lastIdContinent = id_continent;
                    _lastSexe = sexe;
                }
                // Returns the first team in sorted order that is not already in equipes_actuelles,
                // or 0 if all are taken. Example: _equipes [(5,40),(8,30),(3,25)] with
                // equipes_actuelles [5] gives 8.
                for (int i = 0; idEquipe == 0 && i < _equipes.Count; ++i)
                {
                    int id_equipe_a_ajouter = _equipes[i].Item1;
                    if (!equipes_actuelles.Contains(id_equipe_a_ajouter))
                    {
                        idEquipe = id_equipe_a_ajouter;
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "CompetitionsNationales_SVC > " + MethodInfoHelper.GetCurrentMethod("TrouverUneEquipeSupplementaire"), Partie_Memoire.DateActuelle);
            }
            return idEquipe;
        }

        /// <summary>
        /// Forces the next TrouverUneEquipeSupplementaire call to rebuild its list even for the
        /// same continent and sex, so changes to team data since the last build are picked up.
        /// </summary>
        public static void ResetRechercheEquipeSupplementaire()
        {
            _lastIdContinent = -1;
            _lastSexe = 255;
            _equipes = null;
        }

        /// <summary>
        /// The parameter _equipes hides the static field of the same name, so this method works
        /// only on the list passed in.
        /// </summary>
        public static void QualifierLesEquipesPourUneCompetition(int id_competition, short annee, List<int> _equipes, byte type_qualification = 0)
        {
            try
            {
                // Teams are inserted one by one. If an insert throws, the remaining teams are
                // skipped, but those already inserted stay recorded.
                for (int i = 0; i < _equipes.Count; ++i)
                {
                    CompetitionsNationales_DAO.AjouterEquipeQualifiee(id_competition, _equipes[i], annee, type_qualification);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "CompetitionsNationales_SVC > " + MethodInfoHelper.GetCurrentMethod("QualifierLesEquipesPourUneCompetition"), Partie_Memoire.DateActuelle);
            }
        }

        public static void LibererToutesLesEquipes(int id_competition)
        {
            try
            {
                // The year of the qualified teams comes from Classements_SVC for this competition.
                // FinDuRassemblement is then called for each of those teams.
                List<int> equipes = CompetitionsNationales_DAO.RechercherEquipesQualifiees(id_competition, Classements_SVC.GetLatestYearFromCompetitionOrYearStart(id_competition));
                for (int i = 0; i < equipes.Count; ++i)
                {
                    Equipes.EquipesNationales_SVC.FinDuRassemblement(equipes[i]);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "CompetitionsNationales_SVC > " + MethodInfoHelper.GetCurrentMethod("LibererToutesLesEquipes"), Partie_Memoire.DateActuelle);
            }
        }

        public static void CreerCalendriersNationaux()
        {
            try
            {
                // Any exception already caught inside CreerTousLesCalendriers is logged there, so
                // this outer catch only sees what escapes it.
                CreerTousLesCalendriers();
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "CompetitionsNationales_SVC > " + MethodInfoHelper.GetCurrentMethod("CreerCalendriersNationaux"), Partie_Memoire.DateActuelle);
            }
        }

        public static void CreerTousLesCalendriers()
        {
            try
            {
                int currentYear = Partie_Memoire.DateActuelle.Year;
                // Keeps type-0 competitions that are flagged for schedule generation and whose
                // cycle includes the current year. Example: start year 2002 and frequency 4 pass
                // in 2026 (24 % 4 = 0) but not in 2027. A competition with a non-zero frequency
                // and no Regles is excluded rather than throwing.
                var competitions = RechercherToutesLesCompetitions()
                    .Where(u => u.IsActive &&
                                u.Type == 0 &&
                                u.GenerateScheduleOnJuly1st &&
                                (u.Frequence == 0 || (u.Regles != null && (currentYear - u.Regles.DateDebutChampionnat.Year) % u.Frequence == 0))
                    )
                    .OrderBy(u => u.IdContinent)
                    .ToList();

                // Schedules are created in continent order because of the OrderBy above.
                for (int j = 0; j < competitions.Count; ++j)
                {
                    Competitions_SVC.CreateScheduleCompetition(competitions[j].Id);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "CompetitionsNationales_SVC > " + MethodInfoHelper.GetCurrentMethod("CreerTousLesCalendriers"), Partie_Memoire.DateActuelle);
            }
        }

        private static void NettoyerLesEquipesInternationales()
        {
            try
            {
                List<EquipeNationale> equipes = Equipes.EquipesNationales_SVC.RechercherToutesLesEquipesNationales(100, true);
                for (int i = 0; i < equipes.Count; ++i)
                {
                    // After SupprimerLaSelectionActuelle, each team also gets a fresh empty player
                    // list.
                    Equipes.EquipesNationales_SVC.SupprimerLaSelectionActuelle(equipes[i]);
                    equipes[i].ListeJoueurs = new List<int>();
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "CompetitionsNationales_SVC > " + MethodInfoHelper.GetCurrentMethod("NettoyerLesEquipesInternationales"), Partie_Memoire.DateActuelle);
            }
        }

        public static void GenererLesLieuxDesCompetitions()
        {
            try
            {
                // Grouping by continent only sets the order in which hosts are chosen. Within a
                // group, competitions keep their list order.
                var competitions = RechercherToutesLesCompetitions()
                    .GroupBy(u => u.IdContinent)
                    .Select(grp => new { Key = grp.Key, List = grp.ToList() })
                    .ToList();

                for (int i = 0; i < competitions.Count; ++i)
                {
                    for (int j = 0; j < competitions[i].List.Count; ++j)
                    {
                        var competition = competitions[i].List[j];
                        // Only active competitions that have a host country get host years
                        // generated.
                        if (competition.AUnPaysOrganisateur && competition.IsActive)
                        {
                            ChoisirLeLieuDeLaCompetition(competition);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "CompetitionsNationales_SVC > " + MethodInfoHelper.GetCurrentMethod("GenererLesLieuxDesCompetitions"), Partie_Memoire.DateActuelle);
            }
        }

        private static void ChoisirLeLieuDeLaCompetition(CompetitionInternationale competition)
        {
            try
            {
                // A competition with reputation of 90 or more needs a country with more than 40
                // players of its sex and at least 10 arenas. Otherwise more than 20 players and at
                // least 1 arena are enough.
                int nbPlayersNeeded = competition.Reputation >= 90 ? 40 : 20;
                int nbArenasNeeded = competition.Reputation >= 90 ? 10 : 1;
                var pays =
                    LibSVC.Geographie.Pays_SVC.RechercherPaysParContinent(competition.IdContinent, false)
                        .Select(u => new { EquipeNationaleAssociee = EquipesNationales_SVC.RechercherEquipeNationaleParPays(u.Id, competition.Sexe), Objet = u })
                        .Where(u => u.EquipeNationaleAssociee != null
                            && u.EquipeNationaleAssociee.IsEquipeActive
                            && Joueurs_SVC.RechercherLeNombreDeJoueursParPays(u.Objet.Id, true, competition.Sexe) > nbPlayersNeeded
                            && Salle_SVC.GetCountArenasCountry(u.Objet.Id) >= nbArenasNeeded)
                        .ToList();
                // Host years are generated from the championship start year up to 100 years after
                // the value returned by RechercherDateDebutPartie, stepping by the frequency, or
                // by 1 when the frequency is 0.
                int dateFinSimulation = NouvellePartie_SVC.RechercherDateDebutPartie() + 100;
                List<int> lastCountries = new List<int>();
                // lastCountries holds the most recent hosts of this competition. A random pick
                // that hits one of them is rejected, which spreads hosting across countries.
                for (int annee = competition.Regles.DateDebutChampionnat.Year; annee < dateFinSimulation; annee += competition.Frequence > 0 ? competition.Frequence : 1)
                {
                    int tentatives = 0;
                    bool success = false;
                    // A year that already has a stored host (non-zero) is left as is, so running
                    // this again only fills the gaps.
                    if (CompetitionsNationales_DAO.RechercherLeLieuDeLaCompetition(competition.Id, annee) == 0)
                    {
                        while (!success)
                        {
                            int indicePays = Partie_Memoire.random.Next(0, pays.Count);
                            // An eligible country that has not hosted recently is accepted at
                            // once. After more than 30 tries, the fallback below is used. With an
                            // empty eligible list, the short-circuit skips the indexing until the
                            // fallback starts.
                            if ((pays.Count > 0 && !lastCountries.Contains(pays[indicePays].Objet.Id)) || tentatives > 30)
                            {
                                var idPays = 0;
                                if (tentatives > 30)
                                {
                                    int n = 0;
                                    //choisit un pays au hasard
                                    for (; n < 20 && (idPays == 0 || EquipesNationales_SVC.RechercherEquipeNationaleParPays(idPays, competition.Sexe) == null || !EquipesNationales_SVC.RechercherEquipeNationaleParPays(idPays, competition.Sexe).IsEquipeActive); n++)
                                    {
                                        var listePays = Pays_SVC.RechercherPaysParContinent(competition.IdContinent, false);
                                        idPays = listePays[Partie_Memoire.random.Next(0, listePays.Count)].Id;
                                    }

                                    // When the draws run out, the oldest recent host is reused. If
                                    // there is none, the first eligible country with an active
                                    // team is used, and idPays stays 0 if none is found.
                                    if (n >= 20)
                                    {
                                        if (lastCountries.Count > 0)
                                        {
                                            idPays = lastCountries[0];
                                        }
                                        else
                                        {
                                            idPays = 0;
                                            for (int i = 0; idPays == 0 && i < pays.Count; ++i)
                                            {
                                                if (EquipesNationales_SVC.RechercherEquipeNationaleParPays(pays[i].Objet.Id, competition.Sexe).IsEquipeActive)
                                                {
                                                    idPays = pays[i].Objet.Id;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    idPays = pays[indicePays].Objet.Id;
                                }
                                // The chosen country is written even when it is 0, which marks
                                // that year as attempted.
                                CompetitionsNationales_DAO.InsererLieuCompetition(idPays, competition.Id, annee);
                                lastCountries.Add(idPays);
                                success = true;
                                // Keeps only the last 10 hosts by removing the oldest, so a
                                // country becomes eligible again after 10 other editions.
                                if (lastCountries.Count > 10)
                                {
                                    lastCountries.RemoveAt(0);
                                }
                            }
                            // Counts every loop pass, accepted or not. The fallback therefore
                            // starts on the 32nd attempt.
                            tentatives++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "CompetitionsNationales_SVC > " + MethodInfoHelper.GetCurrentMethod("ChoisirLeLieuDeLaCompetition"), Partie_Memoire.DateActuelle);
            }
        }

    }
}
