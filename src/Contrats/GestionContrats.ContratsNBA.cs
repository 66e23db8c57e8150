/*
 * Builds and stores NBA contract offers that a team sends a player to meet one of its recorded
 * needs (bje), with four variants: superstar, ordinary, designated player and rose rule. Each
 * variant fills in the same fields in turn: ids, salary, contract type, the chosen NBA exception,
 * dates, length, role, raises and bonuses. It then persists the offer and returns it, or returns
 * null when the salary, cap space or exception rules rule it out. All variants draw from the
 * shared game random generator and current date in Partie_Memoire. Three of them call
 * DecalerLesDatesSiIlYAUneException after the start date is set, so that it can move that date.
 * Any exception is logged and also yields null, so callers only ever get a persisted contract or
 * null.
 */
using LibCONSTANTES.Competitions.Clubs;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Regles;
using LibMETIER.Contrats;
using LibMETIER.Contrats.ContratsNBA;
using LibMETIER.Contrats.ExceptionNBA;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibMEMOIRE.Partie;
using LibTRANSVERSE.Helper;
using System;
using System.Linq;

namespace LibSVC.Contrats
{
    public partial class GestionContrats
    {
        private static ContratJoueur Send_NBA_ContratSuperstar(Joueur joueur, BesoinJoueurEquipe bje, EquipeClub equipe, ContratJoueur ancien, PeriodeRecrutement periode, Competition competition, CompetitionNiveauMoyen niveau, RecapExceptionsDisponibles exceptionsDisponibles)
        {
            try
            {
                System.Random random = Partie_Memoire.random;
                Contrat_Superstar contrat = new Contrat_Superstar();
                contrat.Id_equipe = bje.Id_equipe;
                contrat.Id_joueur = joueur.EtatCivil.IdJoueur;
                contrat.Accepte = 2;
                contrat.IdBesoinAssocie = bje.Id;
                // The asked salary is the previous salary plus 5%, e.g. 10,000,000 becomes
                // 10,500,000. The offer is dropped when even 90% of that, 9,450,000 here, exceeds
                // the price the team is willing to pay.
                contrat.SalaireAnnuel = (int)(ancien.SalaireAnnuel * 1.05);
                if (contrat.SalaireAnnuel * 0.9 > bje.PrixSouhaite)
                    return null;

                contrat.TypeContrat = 32;
                contrat.TypeException = 1;
                ExceptionNBA exception = ContratNBA_SVC.RechercheExceptionByConstante(contrat.SalaireAnnuel, ancien);
                // The contract cannot start before the signing window opens, so it starts at the
                // later of today and the window's first signing day.
                contrat.DateDebutContrat = Partie_Memoire.DateActuelle < periode.DateDebutSignature ? periode.DateDebutSignature : Partie_Memoire.DateActuelle;
                contrat.DateEmissionContrat = Partie_Memoire.DateActuelle;

                // Random.Next has an exclusive upper bound, so the length is 4 to Duree_max years
                // inclusive, e.g. 4 or 5 when Duree_max is 5. An upper bound below 4 makes Next
                // throw, which the catch turns into null.
                int duree = random.Next(4, exception.Duree_max + 1);
                if (duree == 0)
                    duree = 1;

                // Contracts always end on 1 July, duree years after the current year; a 4-year
                // deal issued in year Y ends on 1 July of Y+4.
                contrat.DateFinContrat = new DateTime((Partie_Memoire.DateActuelle.AddYears(duree)).Year, 7, 1);
                contrat.Statut = (byte)random.Next(0, 4);
                contrat.Responsabilite = (byte)random.Next(3, 3);
                contrat.Promesse = 5;
                // The raise is drawn in whole hundredths from Augmentation_min up to but excluding
                // Augmentation_max; min 0.05 and max 0.08 give 0.05, 0.06 or 0.07.
                contrat.Augmentation_annuelle = random.Next((int)(exception.Augmentation_min * 100d), (int)(exception.Augmentation_max * 100d)) / 100f;
                // The signing bonus ranges from 0 to 190,000 in steps of 10,000, and the
                // championship bonus on the next line from 0 to 450,000 in steps of 50,000.
                contrat.Prime = random.Next(0, 20) * 10000;
                contrat.Victoire_championnat = random.Next(0, 10) * 50000;
                // Only a fully built offer reaches persistence; every early return leaves nothing
                // stored.
                Contrats_SVC.PersistContratJoueur(contrat);
                return contrat;
            }
            catch (Exception ex)
            {
                // Errors are logged with the method name and game date and swallowed, so the
                // method falls through to return null.
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod("Send_NBA_ContratSuperstar"), Partie_Memoire.DateActuelle);
            }
            return null;
        }

        private static ContratJoueur Send_NBA_Contrat_Normal(Joueur joueur, BesoinJoueurEquipe bje, EquipeClub equipe, ContratJoueur ancien, PeriodeRecrutement periode, Competition competition, CompetitionNiveauMoyenPro niveau, RecapExceptionsDisponibles exceptionsDisponibles, int sommeSalaires)
        {
            try
            {
                // Counts the years the player has completed in competition 44, according to his
                // career record; these years set his salary floor and ceiling.
                byte anneesEffectuees = joueur.EtatCivil.RechercherLeCursusDuJoueurDansLaCompetition(44, true).AnneesEffectuees;
                int salaireMin = ContratNBA_SVC.RechercherSalaireMinimum(anneesEffectuees);
                int salaireMax = ContratNBA_SVC.RechercherSalaireMaximum(anneesEffectuees, ancien);
                // Cap space is negative when the payroll is over the cap, e.g. a cap of
                // 100,000,000 and salaries of 110,000,000 give -10,000,000.
                int capSpace = Convert.ToInt32(NBA_CONSTANTES.SALARY_CAP - sommeSalaires);
                System.Random random = Partie_Memoire.random;
                Contrat_Normal_AncienJoueur contrat = new Contrat_Normal_AncienJoueur();
                contrat.Id_equipe = bje.Id_equipe;
                contrat.Id_joueur = joueur.EtatCivil.IdJoueur;
                contrat.IdBesoinAssocie = bje.Id;
                contrat.Accepte = 2;
                // The opening salary is the team's target price, raised to the league minimum for
                // the player's years of service when the price falls below it.
                if (bje.PrixSouhaite < salaireMin)
                    contrat.SalaireAnnuel = salaireMin;
                else
                    contrat.SalaireAnnuel = bje.PrixSouhaite;

                // Type 30 is used when the player has a previous contract and 31 when he has none;
                // the exception choice below receives this type.
                if (ancien != null)
                    contrat.TypeContrat = 30;
                else
                    contrat.TypeContrat = 31;

                ExceptionNBA exception = ContratNBA_SVC.ChoisirExceptionPourContrat(joueur, bje, ancien, equipe, contrat.TypeContrat, niveau, exceptionsDisponibles, salaireMin, salaireMax, contrat.SalaireAnnuel, sommeSalaires);
                // The chosen exception adjusts the salary, and it also decides the length range
                // and raise range used further down.
                contrat.SalaireAnnuel = exception.VerifSalaire(contrat.SalaireAnnuel, random);
                contrat.TypeException = exception.TypeException;
                contrat.DateDebutContrat = Partie_Memoire.DateActuelle < periode.DateDebutSignature ? periode.DateDebutSignature : Partie_Memoire.DateActuelle;
                contrat.DateEmissionContrat = Partie_Memoire.DateActuelle;
                // The start date is shifted before the cap-space check, using the cap space
                // computed from the payroll this method was given.
                DecalerLesDatesSiIlYAUneException(exception, contrat, periode, capSpace);

                // Under exception type 1 the salary must fit inside the cap space. With space
                // left, the offer is cut to exactly that space and checked again against the
                // exception, and it is dropped if the exception pushes it back above. With no
                // space left the offer is always abandoned.
                if (contrat.SalaireAnnuel > capSpace && contrat.TypeException == 1)
                {
                    if (capSpace > 0)
                    {
                        contrat.SalaireAnnuel = capSpace;
                        contrat.SalaireAnnuel = exception.VerifSalaire(contrat.SalaireAnnuel, random);
                        if (contrat.SalaireAnnuel > capSpace)
                            return null;
                    }
                    else
                    {
                        if (contrat.SalaireAnnuel <= 1.5 * salaireMin)
                        {
                            exception = new Null_Exception(contrat.SalaireAnnuel, salaireMin, salaireMax, contrat.TypeContrat);
                            contrat.SalaireAnnuel = exception.VerifSalaire(contrat.SalaireAnnuel, random);
                        }
                        return null;
                    }
                }

                // The length falls between the exception's minimum and maximum, inclusive.
                int duree = random.Next(exception.Duree_min, exception.Duree_max + 1);
                // Weak players, and players paid under 1.4 times the replacement salary, get at
                // most 2 years; with a replacement salary of 1,000,000, an offer of 1,300,000 is
                // capped at 2 years.
                if (joueur.EtatCivil.Moyenne < niveau.Min_bon && duree > 2)
                    duree = 2;
                else if (contrat.SalaireAnnuel < niveau.SalaireAnnuelRemplacant * 1.4 && duree > 2)
                    duree = 2;
                if (duree == 0)
                    duree = 1;

                contrat.DateFinContrat = new DateTime((Partie_Memoire.DateActuelle.AddYears(duree)).Year, 7, 1);

                // Minimum-exception deals get a fixed low role. The other players are ranked by
                // average against the star and good thresholds, and better players get a lower
                // status number and larger promises.
                if (exception is Minimum_Exception)
                {
                    contrat.Statut = 5;
                    contrat.Responsabilite = 6;
                    contrat.Promesse = 0;
                }
                else if (niveau.Min_star <= joueur.EtatCivil.Moyenne)
                {
                    contrat.Statut = 0;
                    contrat.Responsabilite = 1;
                    contrat.Promesse = (byte)random.Next(4, 7);
                }
                else if (niveau.Min_bon <= joueur.EtatCivil.Moyenne)
                {
                    contrat.Statut = 2;
                    contrat.Responsabilite = 6;
                    contrat.Promesse = (byte)random.Next(2, 7);
                }
                else
                {
                    contrat.Statut = (byte)random.Next(4, 6);
                    contrat.Responsabilite = (byte)random.Next(5, 7);
                    contrat.Promesse = (byte)random.Next(0, 2);
                }

                // This raise is drawn in thousandths, finer than the hundredths used by the
                // premium contract variants.
                contrat.Augmentation_annuelle = random.Next((int)(exception.Augmentation_min * 1000d), (int)(exception.Augmentation_max * 1000d)) / 1000f;
                // The bonuses here are smaller: 0 to 19,980 in steps of 20, and 0 to 49,990 in
                // steps of 10.
                contrat.Prime = random.Next(0, 1000) * 20;
                contrat.Victoire_championnat = random.Next(0, 5000) * 10;

                // The choice object scores how interested the player is in this offer; the two
                // loops below change the salary in 10,000 steps and rescore after each step.
                ContratChoix.ContratChoixJoueur choix = (ContratChoix.ContratChoixJoueur)ContratChoix.ContratChoix.RetournerUneInstanceDeContratChoix(contrat);
                // When the user has not contacted this player, the team trims an offer the player
                // already likes above 75 down toward a floor. The floor is the smaller of two
                // thirds of the salary and 40% of the target price; a salary of 3,000,000 with a
                // price of 2,500,000 gives 1,000,000. Players at least half a point above the star
                // threshold keep their offer untouched.
                if (!EstCeQueLUtilisateurAContacteCeJoueur(joueur))
                {
                    double salairePlancher = Math.Min(contrat.SalaireAnnuel / 1.5, bje.PrixSouhaite * 0.4);
                    if (joueur.EtatCivil.Moyenne < niveau.Min_star + 0.5)
                    {
                        while (choix.InteretGlobal > 75d && contrat.SalaireAnnuel > salairePlancher)
                        {
                            contrat.Salaire -= 10000;
                            choix.ReCalculerPointsApresChangementSalaire();
                        }
                    }
                }

                // When interest is too low the offer is raised. The default target is 65 interest
                // and 1.2 times the price; players at least half a point above the star threshold
                // get 80 and 1.4 times, so a 5,000,000 price allows up to 7,000,000.
                double prixPlafond = bje.PrixSouhaite * 1.2;
                int interetVise = 65;
                if (joueur.EtatCivil.Moyenne >= niveau.Min_star + 0.5)
                {
                    prixPlafond = bje.PrixSouhaite * 1.4;
                    interetVise = 80;
                }
                if (choix.InteretGlobal < interetVise)
                {
                    // The ceiling is also bounded by the cap space under exception type 1, and by
                    // the exception's maximum salary otherwise.
                    double salairePlafond = Math.Min(prixPlafond, (double)(contrat.TypeException == 1 ? capSpace : exception.Salaire_max));
                    while (choix.InteretGlobal < interetVise && contrat.SalaireAnnuel <= salairePlafond)
                    {
                        contrat.Salaire += 10000;
                        choix.ReCalculerPointsApresChangementSalaire();
                    }
                }

                Contrats_SVC.PersistContratJoueur(contrat);
                return contrat;
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod("Send_NBA_Contrat_Normal"), Partie_Memoire.DateActuelle);
            }
            return null;
        }

        private static ContratJoueur Send_NBA_ContratDesignated(Joueur joueur, BesoinJoueurEquipe bje, EquipeClub equipe, ContratJoueur ancien, PeriodeRecrutement periode, Competition competition, CompetitionNiveauMoyen niveau, RecapExceptionsDisponibles exceptionsDisponibles, int sommeSalaires)
        {
            try
            {
                byte anneesEffectuees = joueur.EtatCivil.RechercherLeCursusDuJoueurDansLaCompetition(44, true).AnneesEffectuees;
                int salaireMin = ContratNBA_SVC.RechercherSalaireMinimum(anneesEffectuees);
                int salaireMax = ContratNBA_SVC.RechercherSalaireMaximum(anneesEffectuees, ancien);
                int capSpace = Convert.ToInt32(NBA_CONSTANTES.SALARY_CAP - sommeSalaires);
                System.Random random = Partie_Memoire.random;
                Contrat_Designated_Player contrat = new Contrat_Designated_Player();
                contrat.Id_equipe = bje.Id_equipe;
                contrat.Id_joueur = joueur.EtatCivil.IdJoueur;
                contrat.IdBesoinAssocie = bje.Id;
                contrat.Accepte = 2;
                // Like the superstar variant, the designated offer asks 5% above the previous
                // salary, and it is rejected when 90% of that exceeds the team's price.
                contrat.SalaireAnnuel = (int)(ancien.SalaireAnnuel * 1.05);
                if (contrat.SalaireAnnuel * 0.9 > bje.PrixSouhaite)
                    return null;

                contrat.TypeContrat = 34;
                ExceptionNBA exception = ContratNBA_SVC.ChoisirExceptionPourContrat(joueur, bje, ancien, equipe, contrat.TypeContrat, niveau, exceptionsDisponibles, salaireMin, salaireMax, contrat.SalaireAnnuel, sommeSalaires);
                contrat.TypeException = exception.TypeException;
                // A salary above the exception's maximum, or above the cap space under exception
                // type 1, ends the offer, because no lower salary is tried here.
                if (contrat.SalaireAnnuel > exception.Salaire_max)
                    return null;
                if (contrat.SalaireAnnuel > capSpace && contrat.TypeException == 1)
                    return null;

                contrat.DateDebutContrat = Partie_Memoire.DateActuelle < periode.DateDebutSignature ? periode.DateDebutSignature : Partie_Memoire.DateActuelle;
                contrat.DateEmissionContrat = Partie_Memoire.DateActuelle;
                // The offer is rejected unless the exception allows at least 5 years, so the
                // length drawn next is between 4 and Duree_max.
                if (exception.Duree_max <= 4)
                    return null;

                int duree = random.Next(4, exception.Duree_max + 1);
                if (duree == 0)
                    duree = 1;

                contrat.DateFinContrat = new DateTime((Partie_Memoire.DateActuelle.AddYears(duree)).Year, 7, 1);
                DecalerLesDatesSiIlYAUneException(exception, contrat, periode, capSpace);
                contrat.Statut = (byte)random.Next(0, 4);
                contrat.Responsabilite = (byte)random.Next(3, 3);
                contrat.Promesse = 5;
                contrat.Augmentation_annuelle = random.Next((int)(exception.Augmentation_min * 100d), (int)(exception.Augmentation_max * 100d)) / 100f;
                contrat.Prime = random.Next(0, 20) * 10000;
                contrat.Victoire_championnat = random.Next(0, 10) * 50000;
                Contrats_SVC.PersistContratJoueur(contrat);
                return contrat;
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod("Send_NBA_ContratDesignated"), Partie_Memoire.DateActuelle);
            }
            return null;
        }

        private static ContratJoueur Send_NBA_ContratRoseRule(Joueur joueur, BesoinJoueurEquipe bje, EquipeClub equipe, ContratJoueur ancien, PeriodeRecrutement periode, Competition competition, CompetitionNiveauMoyen niveau, RecapExceptionsDisponibles exceptionsDisponibles, int sommeSalaires)
        {
            try
            {
                byte anneesEffectuees = joueur.EtatCivil.RechercherLeCursusDuJoueurDansLaCompetition(44, true).AnneesEffectuees;
                int salaireMin = ContratNBA_SVC.RechercherSalaireMinimum(anneesEffectuees);
                int salaireMax = ContratNBA_SVC.RechercherSalaireMaximum(anneesEffectuees, ancien);
                int capSpace = Convert.ToInt32(NBA_CONSTANTES.SALARY_CAP) - sommeSalaires;
                System.Random random = Partie_Memoire.random;
                Contrat_RoseRule contrat = new Contrat_RoseRule();
                contrat.Id_equipe = bje.Id_equipe;
                contrat.Id_joueur = joueur.EtatCivil.IdJoueur;
                contrat.Accepte = 2;
                contrat.IdBesoinAssocie = bje.Id;
                // Players at least one point above the star threshold ask exactly 30% of the cap;
                // the others ask a random 26% to 30% in whole percent steps, e.g. 26,000,000 to
                // 30,000,000 for a cap of 100,000,000.
                if (joueur.EtatCivil.Moyenne >= niveau.Min_star + 1d)
                    contrat.SalaireAnnuel = Convert.ToInt32(0.3 * NBA_CONSTANTES.SALARY_CAP);
                else
                    contrat.SalaireAnnuel = Convert.ToInt32(random.Next(26, 31) / 100d * NBA_CONSTANTES.SALARY_CAP);

                if (contrat.SalaireAnnuel * 0.9 > bje.PrixSouhaite)
                    return null;

                contrat.TypeContrat = 33;
                ExceptionNBA exception = ContratNBA_SVC.ChoisirExceptionPourContrat(joueur, bje, ancien, equipe, contrat.TypeContrat, niveau, exceptionsDisponibles, salaireMin, salaireMax, contrat.SalaireAnnuel, sommeSalaires);
                contrat.TypeException = exception.TypeException;
                if (contrat.SalaireAnnuel > exception.Salaire_max)
                    return null;
                if (contrat.SalaireAnnuel > capSpace && contrat.TypeException == 1)
                    return null;

                contrat.DateDebutContrat = Partie_Memoire.DateActuelle < periode.DateDebutSignature ? periode.DateDebutSignature : Partie_Memoire.DateActuelle;
                contrat.DateEmissionContrat = Partie_Memoire.DateActuelle;

                // This variant has no one-year floor, so the length comes straight from the
                // 4-to-Duree_max draw.
                int duree = random.Next(4, exception.Duree_max + 1);
                contrat.DateFinContrat = new DateTime((Partie_Memoire.DateActuelle.AddYears(duree)).Year, 7, 1);
                DecalerLesDatesSiIlYAUneException(exception, contrat, periode, capSpace);
                contrat.Statut = (byte)random.Next(0, 4);
                contrat.Responsabilite = (byte)random.Next(3, 3);
                contrat.Promesse = 5;
                contrat.Augmentation_annuelle = random.Next((int)(exception.Augmentation_min * 100d), (int)(exception.Augmentation_max * 100d)) / 100f;
                contrat.Prime = random.Next(0, 20) * 10000;
                contrat.Victoire_championnat = random.Next(0, 10) * 50000;
                Contrats_SVC.PersistContratJoueur(contrat);
                return contrat;
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod("Send_NBA_ContratRoseRule"), Partie_Memoire.DateActuelle);
            }
            return null;
        }

        /// <summary>
        /// The start date moves only for exceptions that allow signing above the cap, and only
        /// while the team still has cap space. The limit is ten days before the recruitment period
        /// ends. If the start date plus one month falls before that limit, the start moves forward
        /// one month. Otherwise it moves to the limit, or to today when today is already past it.
        /// </summary>
        private static void DecalerLesDatesSiIlYAUneException(ExceptionNBA exception, ContratJoueur c, PeriodeRecrutement periode, int capSpace)
        {
            if (exception.PossibleAuDessusSalaryCap && capSpace > 0)
            {
                DateTime dateLimite = periode.DateFin.AddDays(-10d);
                if (c.DateDebutContrat.AddMonths(1) < dateLimite)
                {
                    c.DateDebutContrat = c.DateDebutContrat.AddMonths(1);
                    return;
                }
                c.DateDebutContrat = Partie_Memoire.DateActuelle < dateLimite ? dateLimite : Partie_Memoire.DateActuelle;
            }
        }
    }
}
