using LibMEMOIRE.Partie;
using LibSVC.Classements;
using LibSVC.Equipes;
using LibSVC.Geographie;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace LibSVC.Competitions.Phases.PhasesClassements
{
    public class PhasePoulesFIBAEuropeCup : PhasePoules
    {
        private int _nombreConference = 2;

        public PhasePoulesFIBAEuropeCup(SQLiteDataReader r) : base(r)
        {
        }

        private void CreerLeCalendrierDeLaCompetition(LibMETIER.Competitions.Competition competition)
        {
            try
            {
                var annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);

                List<int> listeIdEquipesTotales = RechercherLesEquipesQualifieesAuDebut(competition, new List<int>(), annee);

                List<List<int>> groupes = null;

                LibMETIER.Competitions.Phases.PhaseCompetition phase_precedente = null;

                if (_ordre > 0)
                {
                    phase_precedente = competition.Regles.RechercherPhaseDepuisIndex((byte)(_ordre - 1));
                }

                // When the brackets do not cover every team, the groups are drawn from the
                // qualified teams. Otherwise each team comes from its bracket's link to the
                // previous phase.
                if (_listeBrackets.Count != _nombreEquipesTotal)
                {
                    groupes = CreerLesGroupesEnFonctionDesQualifies(listeIdEquipesTotales);
                }
                else
                {
                    groupes = RechercherLesGroupesAPartirDesBrackets(competition, annee, phase_precedente);
                }

                var debut_phase = RechercherDateDebutPhase(competition, annee);

                // Groups are null when the bracket lookup failed; then nothing is scheduled.
                if (groupes != null)
                {
                    CreerLeCalendrierPhasePoules(competition, groupes, debut_phase, annee, true);

                    Competitions_SVC.UpdateAvancementChampionnat(competition.Id,
                              _ordre);
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        private List<List<int>> RechercherLesGroupesAPartirDesBrackets(LibMETIER.Competitions.Competition competition,
            short annee, LibMETIER.Competitions.Phases.PhaseCompetition phase_precedente)
        {
            List<List<int>> groupes = new List<List<int>>();

            try
            {
                for (int i = 0; i < _nombreGroupes; i++)
                {
                    groupes.Add(new List<int>());
                }

                for (int i = 0; i < ListeBrackets.Count; i++)
                {
                    int id_equipe = Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(this, ListeBrackets[i],
                        phase_precedente, annee, new List<int>());

                    // IndexMatch is 1-based and picks the group. A bracket that resolves to no
                    // team (id 0 or less) is skipped, which leaves that group short.
                    if (id_equipe > 0)
                        groupes[ListeBrackets[i].IndexMatch - 1].Add(id_equipe);
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
                groupes = null;
            }
            return groupes;
        }

        /// <summary>
        /// Splits teams into _nombreConference geographic halves first, then draws the groups
        /// inside each half, so groups never mix halves.
        /// </summary>
        protected override List<List<int>> CreerLesGroupesEnFonctionDesQualifies(List<int> equipesQualifiees)
        {
            List<List<int>> groupes = new List<List<int>>();
            try
            {
                var equipesQualifieesParGeographie = CreerLesGroupesEnFonctionDesQualifiesGeographie(equipesQualifiees);

                for (int i = 0; i < equipesQualifieesParGeographie.Count; i++)
                {
                    groupes.AddRange(CreerLesGroupesEnFonctionDesQualifiesDefaut(equipesQualifieesParGeographie[i]));
                }

            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return groupes;
        }

        private List<List<int>> CreerLesGroupesEnFonctionDesQualifiesDefaut(List<int> equipesQualifiees)
        {
            List<List<int>> groupes = new List<List<int>>();
            try
            {
                // Shuffles the caller's list in place.
                Listes_SVC.Shuffle(equipesQualifiees);

                groupes = new List<List<int>>();

                // Each half gets _nombreGroupes / _nombreConference groups, filled in order with
                // NombreEquipesParGroupe teams each. The half must hold at least that many teams,
                // or the index overruns and the exception is logged with partial groups.
                for (int i = 0; i < _nombreGroupes / _nombreConference; i++)
                {
                    groupes.Add(new List<int>());
                }

                int t = 0;
                for (int i = 0; i < groupes.Count; i++)
                {
                    groupes[i] = new List<int>();
                    for (int j = 0; j < NombreEquipesParGroupe; j++)
                    {
                        groupes[i].Add(equipesQualifiees[t]);
                        t++;
                    }
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return groupes;
        }

        private List<List<int>> CreerLesGroupesEnFonctionDesQualifiesGeographie(List<int> equipesQualifiees)
        {
            List<List<int>> groupes = new List<List<int>>();
            try
            {
                var clustered_results = new List<GeographicSort>();
                for (int i = 0; i < equipesQualifiees.Count; i++)
                {
                    var team = EquipesClubs_SVC.RechercherEquipeParId(equipesQualifiees[i]);
                    var ville = Villes_SVC.RechercherVilleParId(team.IdVille);
                    clustered_results.Add(new GeographicSort(team, ville));
                }

                // The indexer array is read with a stride of 2. Entry i*2 is taken as the cluster
                // of team i, and extra entries are ignored.
                var indexers = Cluster(clustered_results, _nombreConference);

                var clusters = new List<GeographicalCluster>();
                for (int i = 0; i < _nombreConference; i++)
                {
                    groupes.Add(new List<int>());
                    clusters.Add(new GeographicalCluster());
                }

                for (int i = 0; i < indexers.Length; i += 2)
                {
                    int group_index = indexers[i];
                    if (i / 2 < clustered_results.Count)
                        clusters[group_index].Donnees.Add(clustered_results[i / 2]);
                }

                // A centre is computed for each cluster from its members. Every town then records
                // its distance to each centre.
                for (int i = 0; i < clusters.Count; i++)
                {
                    clusters[i].CalculerCentre();
                }

                var results = new List<GeographicalTown>();

                for (int i = 0; i < clustered_results.Count; i++)
                {
                    var t = new GeographicalTown(clustered_results[i]);
                    for (int j = 0; j < clusters.Count; j++)
                    {
                        t.CalculerValeurParRapportAuCentre(clusters[j].ObjectCenter);
                    }

                    results.Add(t);
                }

                // Clusters pick greedily in order. Each takes the _nombreEquipesTotal /
                // _nombreConference nearest teams still left, so later clusters get whatever
                // remains. With 32 teams and 2 conferences, each takes 16.
                int index_cluster = 0;
                while (index_cluster < clusters.Count)
                {
                    // The centre is matched by reference equality on ObjectCenter, so the values
                    // in ValeursAuxCentres must hold the same instances.
                    var results_cluster = results.OrderBy(u => u.ValeursAuxCentres.Where(v => v.Item1 == clusters[index_cluster].ObjectCenter).
                          FirstOrDefault().Item2).Take(_nombreEquipesTotal / _nombreConference).ToList();

                    for (int j = 0; j < results_cluster.Count; j++)
                    {
                        groupes[index_cluster].Add(results_cluster[j].Valeur.Equipe.IdEquipe);
                        results.Remove(results_cluster[j]);
                    }

                    index_cluster++;
                }

            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return groupes;
        }

        public override void CreerCalendrierPhase(LibMETIER.Competitions.Competition competition)
        {
            try
            {
                CreerLeCalendrierDeLaCompetition(competition);
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Pairs group i with the mirror group (NombreGroupes + 1 - i) and reverses the positions.
        /// With 4 groups and 2 qualifiers, the pairs are 1st A vs 2nd D, 2nd A vs 1st D, 1st B vs
        /// 2nd C, and 2nd B vs 1st C.
        /// </summary>
        public override List<List<int>> RechercherLesEquipesQualifieesALaFin(LibMETIER.Competitions.Competition competition)
        {
            List<List<int>> vainqueurs = new List<List<int>>();

            try
            {
                var annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);

                int nombre_vainqueurs = NombreEquipesQualifieesParGroupe * NombreGroupes;

                // The list is sized to half the qualifiers, rounded up by the double comparison,
                // so each pair takes one slot.
                for (int i = 0; i < nombre_vainqueurs / 2d; i++)
                {
                    vainqueurs.Add(new List<int>());
                }

                int moitie = (int)Math.Ceiling(NombreGroupes / 2d);

                int index_vainqueurs = 0;
                for (int i = 1; i <= moitie; i++)
                {
                    int i_1 = NombreGroupes + 1 - i;

                    for (int j = 1; j <= NombreEquipesQualifieesParGroupe; j++)
                    {
                        int j_1 = NombreEquipesQualifieesParGroupe + 1 - j;
                        if (i == i_1 && j > j_1)
                            break;

                        vainqueurs[index_vainqueurs] = new List<int>() {
                            LibDAO.Classements.Classements_DAO.RechercherEquipeIdEnFonctionDuClassementPoule(competition.Id, (byte)i, (byte)j, annee, Id),
                            LibDAO.Classements.Classements_DAO.RechercherEquipeIdEnFonctionDuClassementPoule(competition.Id, (byte)i_1, (byte)j_1, annee,Id) };

                        index_vainqueurs++;
                    }
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            return vainqueurs;
        }

        public override string NomPhase
        {
            get
            {
                if (NomPhaseForce.Length > 0)
                {
                    return NomPhaseForce;
                }
                return LibLOCA.Localisation.GetStringFromResources("PHASE_POULES_NOM");
            }
        }

        public override string DescriptionFormat
        {
            get
            {
                return LibLOCA.Localisation.GetStringFromResources("PHASE_POULES_DESCRIPTION").Replace("#nb", _nombreGroupes.ToString());
            }
        }

        public override string DescriptionQualificationFin
        {
            get
            {
                // The text hard-codes the number 4, whatever the group count.
                var textePlusieurs = LibLOCA.Localisation.GetStringFromResources("PHASE_POULES_QUALIFICATION_TROISIEME_FIN_PLURIEL").Replace("#nb", "4");
                List<LibMETIER.IHM.LinkSentence> liens = new List<LibMETIER.IHM.LinkSentence>();
                return Phases_SVC.EnleverLesLiens(textePlusieurs + "<BR>" + Phases_SVC.DescriptionGroupeeSansLienDesEquipesQualifieesFinDansUneAutreCompetition(this, ref liens),
                    liens);
            }
        }
    }
}
