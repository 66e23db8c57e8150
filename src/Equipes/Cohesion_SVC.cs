/*
 * Adjusts a team's offensive and defensive cohesion after matches, signings, departures, training
 * and holidays, and saves each change through Cohesion_DAO.ModifierValeurCohesionEquipe. Match,
 * training and holiday changes scale with Math.Exp of minus a constant times the current cohesion,
 * so they shrink as cohesion grows. A relationship bonus, counted from player affinities, is added
 * only to the match-time copies set in InitCohesionGame and is never stored on the team. Each
 * method catches any exception, logs it with the class and method name and the current game date,
 * and returns normally.
 */
using LibMETIER.Calendrier;
using LibMETIER.Contrats;
using LibMETIER.Entrainements;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Humains.Affinites;
using LibMETIER.Joueurs;
using LibMETIER.Matchs;
using LibTRANSVERSE.Helper;
using System;
using System.Linq;

namespace LibSVC.Equipes
{
    public class Cohesion_SVC
    {
        /// <summary>
        /// Prefix for the method name in every logged exception.
        /// </summary>
        const string nomClasse = "Cohesion_SVC";

        /// <summary>
        /// Returns a whole-number bonus: one per player with a strong tie to the current coach,
        /// plus one per player with a strong tie to a current teammate, so a single player adds at
        /// most 2.
        /// </summary>
        public static float CalculateImpactRelationshipsOnCohesion(LibMETIER.Equipes.Equipe team)
        {
            float eval = 0;
            try
            {

                // Ids that do not resolve to a player give null entries, which both counts skip.
                var joueurs = team.ListeJoueurs.Select(u => LibSVC.Joueurs.Joueurs_SVC.RechercherJoueurParId(u)).ToList();

                if (team.CoachId > 0)
                {
                    // Each player with an affinity above 70 for the current coach (type 2) adds 1.
                    // The lambda skips null players, like the teammate count below.
                    var coachrelation = joueurs.Where(v => v != null && v.EtatDuJoueur.ListeDAffinites.Any(u => u.ValeurAffinite > 70 && u.IdPersonneAimee == team.CoachId && u.TypePersonneAimee == 2)).Count();
                    eval += coachrelation;
                }
                // The liked player is looked up again for each affinity, and only counts if that
                // player's current team id equals this team's id; Any makes several such teammates
                // still count once per player.
                var jrelations = joueurs.Where(v => v != null && v.EtatDuJoueur.ListeDAffinites.Any(u => u.ValeurAffinite > 70 && u.TypePersonneAimee == 1 && LibSVC.Joueurs.Joueurs_SVC.RechercherJoueurParId(u.IdPersonneAimee)?.EtatCivil.IdEquipe == team.IdEquipe)).Count();
                eval += jrelations;
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("CalculateImpactRelationshipsOnCohesion"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            // If an exception is thrown after the coach count, that partial sum is still returned.
            return eval;
        }

        /// <summary>
        /// The winner is decided only by id_vic, so a team whose id differs from id_vic is scored
        /// as a loss, and that includes both teams when id_vic matches neither.
        /// </summary>
        public static void UpdateCohesionAfterAGame(CalendrierMatch game, int score_home, int score_away, int id_vic, int id_def, bool Playoff, Equipe team1, Equipe team2)
        {
            try
            {
                // Each delta is computed from the value before its own update, and offensive and
                // defensive cohesion do not affect each other.
                team1.OffensiveCohesion += impactGameOnOffensiveCohesion(team1.OffensiveCohesion, id_vic == team1.IdEquipe, game, Playoff);
                team1.DefensiveCohesion += impactGameOnDefensiveCohesion(team1.DefensiveCohesion, id_vic == team1.IdEquipe, game, Playoff);
                team2.OffensiveCohesion += impactGameOnOffensiveCohesion(team2.OffensiveCohesion, id_vic == team2.IdEquipe, game, Playoff);
                team2.DefensiveCohesion += impactGameOnDefensiveCohesion(team2.DefensiveCohesion, id_vic == team2.IdEquipe, game, Playoff);

                // Both teams are saved only after all four values are updated.
                LibDAO.Equipes.Cohesion_DAO.ModifierValeurCohesionEquipe(team1);
                LibDAO.Equipes.Cohesion_DAO.ModifierValeurCohesionEquipe(team2);
            } catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("UpdateCohesionAfterAGame"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        internal static void UpdateCohesionAfterNewSignature(Equipe equipe, Joueur mj, ContratJoueur mc)
        {
            try
            {
                // Penalty is 9.953·e^(−0.117·(count−1)): 2 players give about 8.85, 12 players
                // about 2.75, and a roster of one or none changes nothing.
                int quattier = equipe.ListeJoueurs.Count - 1;
                if (quattier > 0)
                {
                    float psubtract = Convert.ToSingle(9.95300f * Math.Exp((-0.117000f * quattier)));
                    equipe.DefensiveCohesion -= psubtract;
                    equipe.OffensiveCohesion -= psubtract;
                    LibDAO.Equipes.Cohesion_DAO.ModifierValeurCohesionEquipe(equipe);
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("UpdateCohesionAfterNewSignature"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        public static void UpdateCohesionAfterDeparture(LibMETIER.Equipes.Equipe team, LibMETIER.Contrats.ContratJoueur contract, LibMETIER.Joueurs.Joueur player)
        {
            try
            {
                // A null contract or a Duree of 6 or less leaves cohesion untouched and unsaved.
                if (contract != null && contract.Duree > 6)
                {
                    // diff is negative for every Duree above 6, so subtracting it raises both
                    // values; Duree 12 gives diff ≈ −3.0 and a rise of about 3.0.
                    float diff = (-(float)0.1667 * contract.Duree) - 1;
                    team.DefensiveCohesion -= diff;
                    team.OffensiveCohesion -= diff;
                    LibDAO.Equipes.Cohesion_DAO.ModifierValeurCohesionEquipe(team);
                }
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("UpdateCohesionAfterDeparture"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        private static float impactGameOnOffensiveCohesion(float cohesion, bool isWin, CalendrierMatch game, bool playoffs)
        {

            // At cohesion 50 the base is 4.982·e^(−0.8) ≈ 2.24; a win adds 2.24, a loss removes
            // 1.12, playoffs multiply by 1.5 and Type_competition 2 halves the result.
            return Convert.ToSingle(4.982 * Math.Exp((-0.016) * cohesion) * (isWin ? 1 : -0.5) * (playoffs ? 1.5 : 1.0f) * (game.Type_competition == 2 ? 0.5f : 1.0f));
        }

        private static float impactGameOnDefensiveCohesion(float cohesion, bool isWin, CalendrierMatch game, bool playoffs)
        {
            // Unlike the offensive delta this one stays positive, so defensive cohesion also rises
            // after a loss: at cohesion 50, about +2.69 for a win and +1.12 for a loss.
            return Convert.ToSingle(4.982 * Math.Exp((-0.016) * cohesion) * (isWin ? 1.2f: 0.5f) * (playoffs ? 1.5 : 1.0f) * (game.Type_competition == 2 ? 0.5f : 1.0f));
        }

        public static void ModificationCohesionEquipeParUnEntrainement(Equipe equipe, Entrainement entrainement, int nbJour)
        {
            try
            {
                // With no team hours nothing is computed or saved.
                if(entrainement.NombreHeureEquipe > 0)
                {
                    var infoEntrainement = LibSVC.Entrainements.Entrainement_SVC.RechercherInformationEntrainement(entrainement);

                    float cohesionTempsForce = infoEntrainement.CohesionAttaque;
                    float cohesionTempsDefense = infoEntrainement.CohesionDefense;

                    // Intensity values not listed below keep the neutral multiplier 1.0.
                    float delta = 1.0f;
                    switch(entrainement.Intensite)
                    {
                        case (byte)LibMETIER.Entrainements.NiveauIntensite.Repos:
                            delta = 0.6f;
                            break;
                        case (byte)LibMETIER.Entrainements.NiveauIntensite.Facile:
                            delta = 0.8f;
                            break;
                        case (byte)LibMETIER.Entrainements.NiveauIntensite.Difficile:
                            delta = 1.2f;
                            break;
                        case (byte)LibMETIER.Entrainements.NiveauIntensite.Impossible:
                            delta = 1.4f;
                            break;
                    }

                    // The gain is recomputed each day from the updated value, so it shrinks day by
                    // day: 2 hours, coefficient 1, delta 1 give about +5.56 at cohesion 0 and
                    // about +0.53 at cohesion 50.
                    for (int j = 0; j < nbJour; j++)
                    {
                        if (cohesionTempsForce > 0)
                        {
                            equipe.OffensiveCohesion += delta * cohesionTempsForce * Convert.ToSingle(entrainement.NombreHeureEquipe * (2.78020 * Math.Exp((-0.047000 * equipe.OffensiveCohesion))));
                        }
                        if (cohesionTempsDefense > 0)
                        {
                            equipe.DefensiveCohesion += delta * cohesionTempsDefense * Convert.ToSingle(entrainement.NombreHeureEquipe * (2.78020 * Math.Exp((-0.047000 * equipe.DefensiveCohesion))));
                        }
                    }                 

                    // Saved once after the loop, also when nbJour is 0 or negative and nothing
                    // changed.
                    LibDAO.Equipes.Cohesion_DAO.ModifierValeurCohesionEquipe(equipe);
                }

            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("ModificationCohesionEquipeParUnEntrainement"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        public static void InitCohesionGame(EquipeMatch team)
        {
            try
            {
                // The same bonus is added to both match values; the team's stored cohesion is left
                // unchanged.
                float relationship = LibSVC.Equipes.Cohesion_SVC.CalculateImpactRelationshipsOnCohesion(team.ObjetEquipe);
                team.CohesionDefensive = team.ObjetEquipe.DefensiveCohesion + relationship;
                team.CohesionOffensive = team.ObjetEquipe.OffensiveCohesion + relationship;
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("InitCohesionGame"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        public static void DecreaseCohesionHolidays(LibMETIER.Equipes.Equipe team, int nbDays = 1)
        {
            try
            {
                // Both losses use the values from before either subtraction: at cohesion 50 one
                // day costs 1.3839·e^(−1.5) ≈ 0.31.
                float defensive = nbDays * Convert.ToSingle(1.3839000 * Math.Exp(-0.030 * team.DefensiveCohesion));
                float offensive = nbDays * Convert.ToSingle(1.3839000 * Math.Exp(-0.030 * team.OffensiveCohesion));

                // Any team that is not an EquipeClub loses only a quarter of that amount.
                if (!(team is EquipeClub))
                {
                    defensive /= 4;
                    offensive /= 4;
                }

                team.OffensiveCohesion -= offensive;
                team.DefensiveCohesion -= defensive;
                LibDAO.Equipes.Cohesion_DAO.ModifierValeurCohesionEquipe(team);

            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("DecreaseCohesionHolidays"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }
    }
}
