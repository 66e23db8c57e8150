/*
 * Updates a player's mood factors after a match, based on the result, the minutes played and the
 * match rating. Each mood factor is a FacteurMoral object kept in
 * joueur.EtatDuJoueur.ListeFacteursMoral. Every handler follows one pattern. It first looks for a
 * factor of the opposite kind and weakens it by one step with BaisserIteration and
 * PersisterFacteurMoral. It deletes that factor with SupprimerFacteurMoral once its Iteration is
 * 0. Only when no opposite factor exists does it add a new one through AjouterMoralJoueur.
 * GererLaSatisfactionTempsDeJeu gets its scores from CalculerLaSatisfactionSurLeTempsDeJeu, and
 * every handler logs exceptions through Monitoring.Exception instead of rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using LibTRANSVERSE.Helper;


using LibMEMOIRE.Partie;

using LibMETIER.Competitions;
using LibMETIER.Contrats;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Nationales;
using LibMETIER.Joueurs;
using LibMETIER.Joueurs.Morals;
using LibMETIER.Joueurs.Morals.Negatifs;
using LibMETIER.Joueurs.Morals.Positifs;
using LibMETIER.Persons;
using LibMETIER.Statistiques;
using LibMETIER.Matchs;

using LibLOCA;
using LibCONSTANTES.Matchs;



using LibSVC.Partie;
using LibCONSTANTES.Contrats;

namespace LibSVC.Matchs
{
    public partial class Matchs_SVC
    {
        #region Satisfaction
        /// <summary>
        /// Chooses one of three paths from the two flags: a win, a loss, or neither (a draw). A win
        /// only clears an existing losing streak and does not start a winning streak in that same
        /// call. A winning streak is created only if there was no losing streak to remove. Losses
        /// work the same way in reverse. When neither flag is set, the existing streak fades by one
        /// step or is deleted, and no new factor is created.
        /// </summary>
        private static void GererLaSatisfactionSurLesSeriesDeVictoiresDefaites(Competition competition, Joueur joueur, StatistiquesJoueur statistiquesJoueur, Equipe equipe, List<JoueurMatch> list, bool equipe_qui_gagne, bool equipe_qui_perd)
        {
            try
            {
                #region Gestion du facteur moral selon la série de victoire/défaite
                if (equipe_qui_gagne)
                {
                    // The "as ... != null" test is a type filter, and FirstOrDefault returns null
                    // when the player has no factor of that type, which the following branch
                    // relies on.
                    FacteurMoral facteurMoralSerieDefaites = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u as FacteurMoralSerieDefaites != null).FirstOrDefault();

                    if (facteurMoralSerieDefaites != null)
                    {
                        //Suppression du facteur de la série de défaite
                        Joueurs.EtatJoueurs_SVC.SupprimerFacteurMoral(facteurMoralSerieDefaites, joueur);
                    }
                    else
                    {
                        //Récupération du facteur de la série de victoire
                        FacteurMoral facteurMoralSerieVictoires = new FacteurMoralSerieVictoires(joueur.EtatCivil.IdJoueur, Partie_Memoire.DateActuelle, 0, 0, joueur);
                        facteurMoralSerieVictoires = Joueurs.EtatJoueurs_SVC.AjouterMoralJoueur(joueur, facteurMoralSerieVictoires);
                    }
                }
                else if (equipe_qui_perd)
                {
                    // Mirror of the win branch: an existing winning streak is removed outright
                    // rather than decremented, so a single loss ends it.
                    FacteurMoral facteurMoralSerieVictoires = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u as FacteurMoralSerieVictoires != null).FirstOrDefault();

                    if (facteurMoralSerieVictoires != null)
                    {
                        //Suppression du facteur de la série de victoire
                        Joueurs.EtatJoueurs_SVC.SupprimerFacteurMoral(facteurMoralSerieVictoires, joueur);
                    }
                    else
                    {
                        //Récupération du facteur de la série de défaite
                        FacteurMoral facteurMoralSerieDefaites = new FacteurMoralSerieDefaites(joueur.EtatCivil.IdJoueur, Partie_Memoire.DateActuelle, 0, 0, joueur);
                        facteurMoralSerieDefaites = Joueurs.EtatJoueurs_SVC.AjouterMoralJoueur(joueur, facteurMoralSerieDefaites);
                    }
                }
                else
                {
                    // On a draw the victory streak is checked first, and the defeat streak is
                    // looked at only when no victory streak exists. At most one streak factor is
                    // touched per call.
                    FacteurMoral facteurMoralSerieVictoires = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u as FacteurMoralSerieVictoires != null).FirstOrDefault();

                    //Cas de la série de victoire
                    if (facteurMoralSerieVictoires != null && facteurMoralSerieVictoires.Iteration > 0)
                    {
                        // Lowers the factor by one iteration and then persists it, so the change
                        // is stored and not only held on the in-memory object.
                        facteurMoralSerieVictoires.BaisserIteration(Partie_Memoire.DateActuelle, joueur);
                        Joueurs.EtatJoueurs_SVC.PersisterFacteurMoral(facteurMoralSerieVictoires);
                    }
                    else if (facteurMoralSerieVictoires != null)
                    {
                        // An existing streak whose Iteration is already 0 is deleted instead of
                        // being decremented further.
                        Joueurs.EtatJoueurs_SVC.SupprimerFacteurMoral(facteurMoralSerieVictoires, joueur);
                    }
                    else
                    {
                        FacteurMoral facteurMoralSerieDefaites = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u as FacteurMoralSerieDefaites != null).FirstOrDefault();
                        // The victory-streak variable is reused to hold the defeat-streak factor,
                        // so the two branches below act on the defeat streak even though they use
                        // the victory variable's name.
                        facteurMoralSerieVictoires = facteurMoralSerieDefaites;

                        //Cas de la série de défaite
                        if (facteurMoralSerieDefaites != null && facteurMoralSerieVictoires.Iteration > 0)
                        {
                            facteurMoralSerieVictoires.BaisserIteration(Partie_Memoire.DateActuelle, joueur);
                            Joueurs.EtatJoueurs_SVC.PersisterFacteurMoral(facteurMoralSerieVictoires);
                        }
                        else if (facteurMoralSerieVictoires != null)
                        {
                            Joueurs.EtatJoueurs_SVC.SupprimerFacteurMoral(facteurMoralSerieVictoires, joueur);
                        }
                    }
                }
                #endregion
            }
            catch (Exception e)
            {
                // The exception is logged with the method name and the game date and is not
                // rethrown. Any factor change already persisted before the failure stays in place.
                Monitoring.Exception(e, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("GererLaSatisfactionSurLesSeriesDeVictoiresDefaites"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Runs only for club teams in a competition with a positive Id, and only for a player who
        /// is fresh (Fatigue under 25) and in form (Forme over 65). The first score from
        /// CalculerLaSatisfactionSurLeTempsDeJeu picks a band: under 8 is poor, 8 to 12 is
        /// acceptable, and 13 or more is very good. A separate check on the status gap then adds or
        /// fades the role-not-respected factor.
        /// </summary>
        private static void GererLaSatisfactionTempsDeJeu(Competition competition, Joueur joueur, ContratJoueur contrat, StatistiquesJoueur statistiquesJoueur, Equipe equipe, Person coach, List<JoueurMatch> list, ReglesCompetition regles, int index_moyenne, int index_moyenne_min, int index_moyenne_max, int index_temps_jeu, int index_temps_jeu_min, int index_temps_jeu_max)
        {
            try
            {
                // When this guard fails, the method returns without changing any playing-time
                // factor or the role factor.
                if (equipe is EquipeClub && competition.Id > 0 && joueur.EtatDuJoueur.Fatigue < 25 && joueur.EtatDuJoueur.Forme > 65)
                {
                    int[] satisfaction = CalculerLaSatisfactionSurLeTempsDeJeu(joueur, contrat, statistiquesJoueur, equipe,
                                                   list, regles, index_moyenne, index_moyenne_min,
                                                   index_moyenne_max, index_temps_jeu, index_temps_jeu_min, index_temps_jeu_max);

                    // 0-7 : Mauvais temps de jeu
                    if (satisfaction[0] < 8)
                    {
                        // In the poor band an existing positive playing-time factor is worn down
                        // first, and a negative factor is only considered once no positive factor
                        // remains.
                        FacteurMoral facteurMoralPositifTempsJeu = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u as FacteurMoralPositifTempsJeu != null).FirstOrDefault();

                        if (facteurMoralPositifTempsJeu != null && facteurMoralPositifTempsJeu.Iteration > 0)
                        {
                            facteurMoralPositifTempsJeu.BaisserIteration(Partie_Memoire.DateActuelle, joueur);
                            Joueurs.EtatJoueurs_SVC.PersisterFacteurMoral(facteurMoralPositifTempsJeu);
                        }
                        else if (facteurMoralPositifTempsJeu != null)
                        {
                            Joueurs.EtatJoueurs_SVC.SupprimerFacteurMoral(facteurMoralPositifTempsJeu, joueur);
                        }
                        else if (satisfaction[1] <= 0 || satisfaction[2] <= 0)
                        {
                            // This branch is reached only when no positive factor exists and
                            // either the promise gap or the status gap is 0 or less. Both gaps
                            // default to 0 when there is no contract, no promise, or a status of
                            // 7, so such a player with a score below 8 still gets a negative
                            // factor.
                            FacteurMoral facteurMoralNegatifTempsJeu = new FacteurMoralNegatifTempsDeJeu(joueur.EtatCivil.IdJoueur, Partie_Memoire.DateActuelle, 0, joueur);
                            facteurMoralNegatifTempsJeu = Joueurs.EtatJoueurs_SVC.AjouterMoralJoueur(joueur, facteurMoralNegatifTempsJeu);

                            // The message fires only when the factor has just reached its
                            // NombreIterationMax and the player belongs to the user's club or
                            // national team.
                            if (facteurMoralNegatifTempsJeu.Iteration == facteurMoralNegatifTempsJeu.NombreIterationMax)
                            {
                                if (equipe.IdEquipe == Partie_Memoire.Equipe_id || equipe.IdEquipe == Partie_Memoire.EquipeNationaleId)
                                {
                                    // Throttles the message to at most one every 35 days per
                                    // factor, based on DateDernierMail.
                                    if (facteurMoralNegatifTempsJeu.DateDernierMail < Partie_Memoire.DateActuelle.AddDays(-35))
                                    {
                                        // The sex string is appended to the resource key to pick
                                        // the gendered subject text. "#j1" in that text is then
                                        // replaced by the player's short name.
                                        String sexe = Design.Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);

                                        //Envoi d'un mail
                                        Messageries.Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                                                                 joueur.EtatCivil.NomComplet,
                                                                 Localisation.GetStringFromResources("SUJET_MESSAGE_129" + sexe).Replace("#j1", joueur.EtatCivil.NomCourt),
                                                                 129, String.Empty, joueur.EtatCivil.IdJoueur, 0, 0, 0, 0, 0, 0, 0);

                                        // Stamping and persisting the mail date restarts the
                                        // 35-day window. Without this step the same message would
                                        // go out after every qualifying match.
                                        facteurMoralNegatifTempsJeu.DateDernierMail = Partie_Memoire.DateActuelle;
                                        Joueurs.EtatJoueurs_SVC.PersisterFacteurMoral(facteurMoralNegatifTempsJeu);
                                    }
                                }
                            }

                            // The coach relationship worsens by 1 only when the new factor carries
                            // a positive value.
                            if (facteurMoralNegatifTempsJeu.ValeurFacteur > 0)
                            {
                                ImpactNegatifSurLaRelationAvecLeCoach(coach, joueur, 1);
                            }
                        }
                        // 8-12 : Temps de jeu convenable
                    } 
                    else if (satisfaction[0] < 13)
                    {
                        // The acceptable band never creates a factor. It fades the positive factor
                        // first and, only if there is none, fades or removes the negative one.
                        FacteurMoral facteurMoralPositifTempsJeu = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u as FacteurMoralPositifTempsJeu != null).FirstOrDefault();

                        if (facteurMoralPositifTempsJeu != null && facteurMoralPositifTempsJeu.Iteration > 0)
                        {
                            facteurMoralPositifTempsJeu.BaisserIteration(Partie_Memoire.DateActuelle, joueur);
                            Joueurs.EtatJoueurs_SVC.PersisterFacteurMoral(facteurMoralPositifTempsJeu);
                        }
                        else if (facteurMoralPositifTempsJeu != null)
                        {
                            Joueurs.EtatJoueurs_SVC.SupprimerFacteurMoral(facteurMoralPositifTempsJeu, joueur);
                        }
                        else
                        {
                            FacteurMoral facteurMoralNegatifTempsJeu = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u as FacteurMoralNegatifTempsDeJeu != null).FirstOrDefault();
                            // The positive-factor variable is reused to hold the negative factor,
                            // so the branches below weaken the negative factor.
                            facteurMoralPositifTempsJeu = facteurMoralNegatifTempsJeu;

                            if (facteurMoralNegatifTempsJeu != null && facteurMoralPositifTempsJeu.Iteration > 0)
                            {
                                facteurMoralPositifTempsJeu.BaisserIteration(Partie_Memoire.DateActuelle, joueur);
                                Joueurs.EtatJoueurs_SVC.PersisterFacteurMoral(facteurMoralPositifTempsJeu);
                            }
                            else if (facteurMoralPositifTempsJeu != null)
                            {
                                Joueurs.EtatJoueurs_SVC.SupprimerFacteurMoral(facteurMoralPositifTempsJeu, joueur);
                            }
                        }
                        // 13-20 : Très bon temps de jeu
                    } 
                    else
                    {
                        // The very good band mirrors the poor band. It wears down a negative
                        // factor first, and a positive factor is created only once none remains.
                        FacteurMoral facteurMoralNegatifTempsJeu = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u as FacteurMoralNegatifTempsDeJeu != null).FirstOrDefault();

                        if (facteurMoralNegatifTempsJeu != null && facteurMoralNegatifTempsJeu.Iteration > 0)
                        {
                            facteurMoralNegatifTempsJeu.BaisserIteration(Partie_Memoire.DateActuelle, joueur);
                            Joueurs.EtatJoueurs_SVC.PersisterFacteurMoral(facteurMoralNegatifTempsJeu);
                        }
                        else if (facteurMoralNegatifTempsJeu != null)
                        {
                            Joueurs.EtatJoueurs_SVC.SupprimerFacteurMoral(facteurMoralNegatifTempsJeu, joueur);
                        }
                        else
                        {
                            FacteurMoral facteurMoralPositifTempsJeu = new FacteurMoralPositifTempsJeu(joueur.EtatCivil.IdJoueur, Partie_Memoire.DateActuelle, 0, joueur);
                            facteurMoralPositifTempsJeu = Joueurs.EtatJoueurs_SVC.AjouterMoralJoueur(joueur, facteurMoralPositifTempsJeu);

                            // The coach relationship improves by 1 only when the newly added
                            // positive factor has a positive value.
                            if (facteurMoralPositifTempsJeu.ValeurFacteur > 0)
                            {
                                ImpactPositifSurLaRelationAvecLeCoach(coach, joueur, 1);
                            }
                        }
                    }

                    // Gestion du rôle non respecté
                    if (satisfaction[2] < -1)
                    {
                        // A status gap below -1 can only be -3, meaning the player played at or
                        // under the minimum for his contract status. A new factor is passed to
                        // AjouterMoralJoueur on every such match.
                        FacteurMoral facteurMoralRoleNonRespecte = new FacteurMoralRoleNonRespecte(joueur.EtatCivil.IdJoueur, Partie_Memoire.DateActuelle, 0, joueur);
                        Joueurs.EtatJoueurs_SVC.AjouterMoralJoueur(joueur, facteurMoralRoleNonRespecte);
                    }
                    else
                    {
                        // For any other status gap, an existing role factor fades by one step, or
                        // is deleted once its Iteration reaches 0.
                        FacteurMoral facteurMoralRoleNonRespecte = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u as FacteurMoralRoleNonRespecte != null).FirstOrDefault();

                        if (facteurMoralRoleNonRespecte != null && facteurMoralRoleNonRespecte.Iteration > 0)
                        {
                            facteurMoralRoleNonRespecte.BaisserIteration(Partie_Memoire.DateActuelle, joueur);
                            Joueurs.EtatJoueurs_SVC.PersisterFacteurMoral(facteurMoralRoleNonRespecte);
                        }
                        else if (facteurMoralRoleNonRespecte != null)
                        {
                            Joueurs.EtatJoueurs_SVC.SupprimerFacteurMoral(facteurMoralRoleNonRespecte, joueur);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed here too, so a failure partway through leaves
                // the earlier factor changes applied.
                Monitoring.Exception(e, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("GererLaSatisfactionTempsDeJeu"), Partie_Memoire.DateActuelle);
            }
        }

        #region Méthodes based
        /// Les index doivent être en valeurs brutes et non normalisées
        /// tableau[0] satisfaction temps de jeu
        /// tableau[1] écart entre le temps de jeu et les minutes promises (entre -4 et 4)
        /// tableau[2] écart entre le temps de jeu et le statut du joueur
        private static int[] CalculerLaSatisfactionSurLeTempsDeJeu(Joueur joueur, ContratJoueur contrat, StatistiquesJoueur stats, Equipe equipe, List<JoueurMatch> list, ReglesCompetition r, int indMoy, int indMoyMin, int indMoyMax, int indtdj, int indtdjMin, int indtdjMax)
        {
            // The three results are set before the try block, so the array is returned even after
            // a logged exception. It then holds 10, 0, 0 or whatever was assigned before the
            // throw.
            int satis = 10;
            int def = 0;
            int tmp = 0;

            try
            {
                // TempsDeJeu is in milliseconds, so dividing by 60000 gives minutes: for example,
                // 1,800,000 becomes 30.0.
                double minutesJouees = stats.TempsDeJeu / 60000d;

                //Cas du contrat promis
                if (contrat != null && contrat.Id_equipe == equipe.IdEquipe)
                {
                    // A Promesse of 0 means no minutes were promised, and the promise gap stays 0.
                    if (contrat.Promesse != 0)
                    {
                        int minutesPromises = Contrats_CONSTANTES.RechercherLeNombreDeMinutesPromises(contrat.Promesse);

                        // Ratio of minutes played to minutes promised: for example, 15 played
                        // against 30 promised gives 0.5.
                        double pourcentage = ((double)minutesJouees) / ((double)minutesPromises);

                        // The ratio is capped at 2 so that heavy overplaying cannot push the curve
                        // past its peak.
                        if (pourcentage > 2)
                            pourcentage = 2;

                        // A quadratic curve, rounded by Convert.ToInt32, that maps the ratio to a
                        // gap score. Ratio 0 gives -6.86, which is clamped to -4. Ratio 0.5 gives
                        // about -1.57, which rounds to -2. Ratio 1 gives about 2.0, which rounds
                        // to 2. Ratio 1.5 gives about 3.86, which rounds to 4. Ratio 2 gives about
                        // 4.0, which rounds to 4.
                        def = Convert.ToInt32((-3.4286 * pourcentage * pourcentage) + 12.286 * pourcentage - 6.8571);

                        if (def < -4)
                            def = -4;
                        else if (def > 4)
                            def = 4;
                    }

                    //Temps de jeu du joueur selon son statut
                    if (contrat.Statut != 7)
                    {
                        Double tempsMaxEnMinutes = (r.NbQuartTemps / 2.0) * r.QuartTempsDuree;
                        Double tempsMidEnMinutes = tempsMaxEnMinutes / 2.0;
                        Double tempsMinEnMinutes = tempsMidEnMinutes / 2.0;

                        switch (contrat.Statut)
                        {
                            //Cas du Capitaine
                            case 0:
                                // Captain: with 4 periods of 10 minutes, max is 36, mid is 30 and
                                // min is 18.
                                tempsMaxEnMinutes = 0.9 * (r.QuartTempsDuree * r.NbQuartTemps);
                                tempsMidEnMinutes = r.QuartTempsDuree * (r.NbQuartTemps - 1);
                                tempsMinEnMinutes = tempsMaxEnMinutes / 2.0;
                                break;
                            //Cas de l'Indiscutable
                            case 1:
                                // With 4 periods of 10 minutes: max is 32, mid is 0.9 × 10 × 3 =
                                // 27, and min is 16.
                                tempsMaxEnMinutes = 0.8 * (r.QuartTempsDuree * r.NbQuartTemps);
                                tempsMidEnMinutes = 0.9 * r.QuartTempsDuree * (r.NbQuartTemps - 1);
                                tempsMinEnMinutes = tempsMaxEnMinutes / 2.0;
                                break;
                            //Cas du Titulaire
                            case 2:
                                // With 4 periods of 10 minutes: max is 28, mid is 21 and min is
                                // 14.
                                tempsMaxEnMinutes = 0.7 * (r.QuartTempsDuree * r.NbQuartTemps);
                                tempsMidEnMinutes = 0.7 * r.QuartTempsDuree * (r.NbQuartTemps - 1);
                                tempsMinEnMinutes = tempsMaxEnMinutes / 2.0;
                                break;
                            //Cas du Remplacant
                            case 3:
                                // With 4 periods of 10 minutes: max is 24, mid is 18 and min is
                                // 12.
                                tempsMaxEnMinutes = 0.6 * (r.QuartTempsDuree * r.NbQuartTemps);
                                tempsMidEnMinutes = 0.6 * r.QuartTempsDuree * (r.NbQuartTemps - 1);
                                tempsMinEnMinutes = tempsMaxEnMinutes / 2.0;
                                break;
                            //Cas du Cadre
                            case 4:
                                // With 4 periods of 10 minutes: max is 10 × 2 = 20, mid is 10 and
                                // min is 5.
                                tempsMaxEnMinutes = r.QuartTempsDuree * (r.NbQuartTemps - 2);
                                tempsMidEnMinutes = tempsMaxEnMinutes / 2.0;
                                tempsMinEnMinutes = tempsMaxEnMinutes / 4.0;
                                break;
                            //Cas de la Doublure
                            default:
                                // With max and mid at 100 and min at -5, a match shorter than 100
                                // minutes always falls to the final else branch. Any other status
                                // therefore scores -1.
                                tempsMaxEnMinutes = 100;
                                tempsMidEnMinutes = 100;
                                tempsMinEnMinutes = -5;
                                break;
                        }

                        // The checks run in this order: at or above max gives +2, above mid gives
                        // 0, at or below min gives -3, and anything else gives -1. For example, a
                        // Cadre at 20/10/5 with 7 minutes played scores -1, and with 4 minutes
                        // scores -3.
                        if (minutesJouees >= tempsMaxEnMinutes)
                            tmp = tmp + 2;
                        else if (minutesJouees > tempsMidEnMinutes)
                            tmp = 0;
                        else if (minutesJouees <= tempsMinEnMinutes)
                            tmp = -3;
                        else
                            tmp = -1;
                    }
                }

                // Bonus > 80% durée match
                // BONUS > 50% & Coefficient match >= 6

                double bonus0p8tmpsJeu = r.QuartTempsDuree * r.NbQuartTemps * 0.8;
                // Thresholds are in minutes: a match of 4 periods of 10 minutes gives 32 for 80
                // percent and 20 for 50 percent.
                double bonus0p5tmpsJeu = r.QuartTempsDuree * r.NbQuartTemps * 0.5;

                // Playing 80 percent of the match, or half of it when indMoyMax is at least 6,
                // gives the top score of 20 before any index comparison.
                if (minutesJouees >= bonus0p8tmpsJeu || (minutesJouees >= bonus0p5tmpsJeu && indMoyMax >= 6))
                {
                    satis = 20;
                } 
                else if (indtdj <= indMoy)
                {
                    // Compares the player's raw index with the team's raw indexes. Below indMoyMin
                    // gives 20, below indMoy gives 15, and equal to indMoy gives 10.
                    if (indtdj < indMoyMin)
                        satis = 20;
                    else if (indtdj < indMoy)
                        satis = 15;
                    else
                        satis = 10;
                }
                else if (indtdj <= indMoyMax)
                {
                    // A player index above the average but within indMoyMax scores the neutral 10.
                    satis = 10;
                }
                else if (indtdjMax <= indMoyMax)
                {
                    satis = 10;
                }
                else if (indtdjMax > indMoyMax)
                {
                    // A score of 5 is the only result from this chain that lands in the poor band
                    // below 8.
                    satis = 5;
                }

                // On bonifie les résultats pour avoir une vision réaliste de la situation (je ne tiens pas compte de l'âge, du niveau du joueur, environnement social, etc ...)
                // La base est de 10 pts

                // Bonus si le joueur est proche de l'exclusion pour fautes
                if (satis < 8 && stats.Fautes >= (r.Faute_max - 1))
                    satis = satis + 5;
            }
            catch (Exception e)
            {
                // The exception is logged and the values gathered so far are still returned.
                Monitoring.Exception(e, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("CalculerLaSatisfactionSurLeTempsDeJeu"), Partie_Memoire.DateActuelle);
            }
            
            // Index 0 is the satisfaction score, index 1 is the promise gap from -4 to 4, and
            // index 2 is the status gap, which is one of 2, 0, -1 or -3.
            return new int[3] { satis, def, tmp };
        }

        #endregion

        /// <summary>
        /// Gestion de la satisfaction en fonction des performances
        /// </summary>
        /// <param name="competition">Compétition du match en cours</param>
        /// <param name="joueur">Joueur dont on doit gérer le moral</param>
        /// <param name="statistiquesJoueur">Statistiques du joueur</param>
        /// <param name="equipe">Club du joueur</param>
        /// <param name="list">Liste des titulaires pour l'équipe du joueur</param>
        /// <param name="index_moyenne">Moyenne de l'équipe dont le joueur fait partie</param>
        /// <param name="index_temps_jeu">Temps de jeu du joueur</param>
        private static void GererLaSatisfactionSurLesPerformances(Competition competition, Joueur joueur, ContratJoueur contrat, StatistiquesJoueur statistiquesJoueur, Equipe equipe, List<JoueurMatch> list, int index_moyenne, int index_moyenne_min, int index_moyenne_max, int index_temps_jeu, int index_temps_jeu_min, int index_temps_jeu_max)
        {
            try
            {
                // Runs only in a competition with a positive Id and only for players with more
                // than 7 minutes on court. The score from CalculerLaSatisfactionSurLesPerformances
                // uses the same bands as playing time: under 8, 8 to 12, and 13 or more.
                if (competition.Id > 0 && ((statistiquesJoueur.TempsDeJeu / 60000d) > 7))
                {
                    int satisfaction_performances = CalculerLaSatisfactionSurLesPerformances(joueur, contrat, statistiquesJoueur, equipe,
                                                        list, index_moyenne, index_moyenne_min, index_moyenne_max, index_temps_jeu,
                                                        index_temps_jeu_min, index_temps_jeu_max);

                    //0-7 : Mauvais match
                    if (satisfaction_performances < 8)
                    {
                        // After a poor match an existing good-match streak is worn down first, and
                        // a bad-match streak starts only when no good streak remains.
                        FacteurMoral facteurMoralSerieBonsMatchs = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u as FacteurMoralSerieBonsMatchs != null).FirstOrDefault();

                        if (facteurMoralSerieBonsMatchs != null && facteurMoralSerieBonsMatchs.Iteration > 0)
                        {
                            facteurMoralSerieBonsMatchs.BaisserIteration(Partie_Memoire.DateActuelle, joueur);
                            Joueurs.EtatJoueurs_SVC.PersisterFacteurMoral(facteurMoralSerieBonsMatchs);
                        }
                        else if (facteurMoralSerieBonsMatchs != null)
                        {
                            Joueurs.EtatJoueurs_SVC.SupprimerFacteurMoral(facteurMoralSerieBonsMatchs, joueur);
                        }
                        else
                        {
                            // A new bad-match series factor is added through AjouterMoralJoueur,
                            // and the returned factor is the one checked against
                            // NombreIterationMax.
                            FacteurMoral facteurMoralSerieMauvaisMatchs = new FacteurMoralSerieMauvaisMatchs(joueur.EtatCivil.IdJoueur, Partie_Memoire.DateActuelle, 0, joueur);
                            facteurMoralSerieMauvaisMatchs = Joueurs.EtatJoueurs_SVC.AjouterMoralJoueur(joueur, facteurMoralSerieMauvaisMatchs);

                            // When the series reaches its maximum for the user's club or national
                            // team, a message is sent at most once every 90 days, based on
                            // DateDernierMail.
                            if (facteurMoralSerieMauvaisMatchs.Iteration == facteurMoralSerieMauvaisMatchs.NombreIterationMax)
                            {
                                if (equipe.IdEquipe == Partie_Memoire.Equipe_id || equipe.IdEquipe == Partie_Memoire.EquipeNationaleId)
                                {
                                    if (facteurMoralSerieMauvaisMatchs.DateDernierMail < Partie_Memoire.DateActuelle.AddDays(-90))
                                    {
                                        String sexe = Design.Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);

                                        //Envoi d'un mail
                                        Messageries.Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                                                                 joueur.EtatCivil.NomComplet,
                                                                 Localisation.GetStringFromResources("SUJET_MESSAGE_128" + sexe).Replace("#j1", joueur.EtatCivil.NomCourt),
                                                                 128, String.Empty, joueur.EtatCivil.IdJoueur, 0, 0, 0, 0, 0, 0, 0);

                                        // The mail date is persisted so that the 90-day window
                                        // counts from this message.
                                        facteurMoralSerieMauvaisMatchs.DateDernierMail = Partie_Memoire.DateActuelle;
                                        Joueurs.EtatJoueurs_SVC.PersisterFacteurMoral(facteurMoralSerieMauvaisMatchs);
                                    }
                                }
                            }
                        }
                    }
                    //8-12 : Bon match
                    else if (satisfaction_performances < 13)
                    {
                        // An average match never creates a factor. It fades the good streak first
                        // and, if there is none, fades or removes the bad streak.
                        FacteurMoral facteurMoralSerieBonsMatchs = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u as FacteurMoralSerieBonsMatchs != null).FirstOrDefault();

                        if (facteurMoralSerieBonsMatchs != null && facteurMoralSerieBonsMatchs.Iteration > 0)
                        {
                            facteurMoralSerieBonsMatchs.BaisserIteration(Partie_Memoire.DateActuelle, joueur);
                            Joueurs.EtatJoueurs_SVC.PersisterFacteurMoral(facteurMoralSerieBonsMatchs);
                        }
                        else if (facteurMoralSerieBonsMatchs != null)
                        {
                            Joueurs.EtatJoueurs_SVC.SupprimerFacteurMoral(facteurMoralSerieBonsMatchs, joueur);
                        }
                        else
                        {
                            FacteurMoral facteurMoralSerieMauvaisMatchs = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u as FacteurMoralSerieMauvaisMatchs != null).FirstOrDefault();

                            // The good-streak variable is reused to hold the bad-streak factor, so
                            // the branches below act on the bad streak.
                            facteurMoralSerieBonsMatchs = facteurMoralSerieMauvaisMatchs;

                            if (facteurMoralSerieMauvaisMatchs != null && facteurMoralSerieBonsMatchs.Iteration > 0)
                            {
                                facteurMoralSerieBonsMatchs.BaisserIteration(Partie_Memoire.DateActuelle, joueur);
                                Joueurs.EtatJoueurs_SVC.PersisterFacteurMoral(facteurMoralSerieBonsMatchs);
                            }
                            else if (facteurMoralSerieBonsMatchs != null)
                            {
                                Joueurs.EtatJoueurs_SVC.SupprimerFacteurMoral(facteurMoralSerieBonsMatchs, joueur);
                            }
                        }
                    }
                    //13-20 : Très bon match
                    else
                    {
                        // After a very good match an existing bad streak is worn down first. A
                        // good-match series starts only when no bad streak remains.
                        FacteurMoral facteurMoralSerieMauvaisMatchs = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u as FacteurMoralSerieMauvaisMatchs != null).FirstOrDefault();

                        if (facteurMoralSerieMauvaisMatchs != null && facteurMoralSerieMauvaisMatchs.Iteration > 0)
                        {
                            facteurMoralSerieMauvaisMatchs.BaisserIteration(Partie_Memoire.DateActuelle, joueur);
                            Joueurs.EtatJoueurs_SVC.PersisterFacteurMoral(facteurMoralSerieMauvaisMatchs);
                        }
                        else if (facteurMoralSerieMauvaisMatchs != null)
                        {
                            Joueurs.EtatJoueurs_SVC.SupprimerFacteurMoral(facteurMoralSerieMauvaisMatchs, joueur);
                        }
                        else
                        {
                            FacteurMoral facteurMoralSerieBonsMatchs = new FacteurMoralSerieBonsMatchs(joueur.EtatCivil.IdJoueur, Partie_Memoire.DateActuelle, 0, joueur);
                            facteurMoralSerieBonsMatchs = Joueurs.EtatJoueurs_SVC.AjouterMoralJoueur(joueur, facteurMoralSerieBonsMatchs);

                            // Same notice rule as the bad series: the factor must be at its
                            // NombreIterationMax, the player must be on the user's club or
                            // national team, and 90 days must have passed since the last message.
                            if (facteurMoralSerieBonsMatchs.Iteration == facteurMoralSerieBonsMatchs.NombreIterationMax)
                            {
                                if (equipe.IdEquipe == Partie_Memoire.Equipe_id || equipe.IdEquipe == Partie_Memoire.EquipeNationaleId)
                                {
                                    if (facteurMoralSerieBonsMatchs.DateDernierMail < Partie_Memoire.DateActuelle.AddDays(-90))
                                    {
                                        String sexe = Design.Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);

                                        //Envoi d'un mail
                                        Messageries.Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                                                                 joueur.EtatCivil.NomComplet,
                                                                 Localisation.GetStringFromResources("SUJET_MESSAGE_127" + sexe).Replace("#j1", joueur.EtatCivil.NomCourt),
                                                                 127, String.Empty, joueur.EtatCivil.IdJoueur, 0, 0, 0, 0, 0, 0, 0);

                                        // Recording and persisting the send date keeps a long good
                                        // streak from triggering the message after every match.
                                        facteurMoralSerieBonsMatchs.DateDernierMail = Partie_Memoire.DateActuelle;
                                        Joueurs.EtatJoueurs_SVC.PersisterFacteurMoral(facteurMoralSerieBonsMatchs);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged with the game date and not rethrown, so the caller carries on
                // with the next player.
                Monitoring.Exception(e, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("GererLaSatisfactionSurLesPerformances"), Partie_Memoire.DateActuelle);
            }
        }
        #endregion
    }
}
