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
    public class PhasePoulesFIBAEuropeCupTop32 : PhasePoules
    {

        public PhasePoulesFIBAEuropeCupTop32(SQLiteDataReader r) : base(r)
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

                if (_listeBrackets.Count != _nombreEquipesTotal)
                {
                    groupes = CreerLesGroupesEnFonctionDesQualifies(listeIdEquipesTotales);
                }
                else
                {
                    groupes = RechercherLesGroupesAPartirDesBrackets(competition, annee, phase_precedente);
                }

                var debut_phase = RechercherDateDebutPhase(competition, annee);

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

                // Third-placed teams of the previous phase, ranked by points, then by the ratio of
                // points scored to conceded, then by points scored. The ratio uses integer
                // division only if the types are integers, and conceded points of zero will throw.
                var equipes_meilleur_3 = Classements_SVC.RechercherTousLesClassementsDeLaPhase(
                    competition.Regles.RechercherPhaseDepuisIndex((byte)(_ordre - 1)), false, 0).Where(u => u.Position == 3).
                    Select(u => new
                    {
                        Classement = u,
                        Attaque = Classements_SVC.RechercherLesPointsMarquesParUneEquipe(u.IdCompetition, u.IdEquipe, u.IdPhase),
                        Defense = Classements_SVC.RechercherLesPointsEncaissesParUneEquipe(u.IdCompetition, u.IdEquipe, u.IdPhase)
                    }).OrderByDescending(u => u.Classement.Points).ThenByDescending(u => u.Attaque / u.Defense).
                    ThenByDescending(u => u.Attaque).ToList();

                for (int i = 0; i < ListeBrackets.Count; i++)
                {
                    int id_equipe = 0;
                    // For third-place brackets, GroupeEquipePhasePrecedente is used as a 0-based
                    // rank among the best thirds, not as a group.
                    if (ListeBrackets[i].PositionEquipePhasePrecedente == 3)
                    {
                        id_equipe = equipes_meilleur_3[(int)ListeBrackets[i].GroupeEquipePhasePrecedente].Classement.IdEquipe;
                    }
                    else
                    {
                        id_equipe = Phases_SVC.RechercherIdEquipeQualifieeDepuisBracket(this, ListeBrackets[i],
                        phase_precedente, annee, new List<int>());
                    }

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
    }
}
