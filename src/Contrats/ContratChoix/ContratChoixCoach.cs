/*
 * Scores a staff or coach contract offer in two dimensions: how attractive it is to the person
 * (contract side) and how well the team suits them (team side). The abstract part loads the
 * contract, the team and the person; the club variant's constructor then runs CalculPointContrat
 * once, and each scoring step adds points to calcul and to the value/total pairs that the base
 * class turns into clamped percentages. A total that grows without its value lowers that
 * percentage, while value and total growing together raise it. Changing Contrat later does not
 * rescore.
 */
using LibMETIER.Equipes;
using LibMETIER.Contrats;
using LibSVC.Equipes;
using System;
using LibSVC.Persons;
using LibMETIER.Persons;
using LibMETIER.Equipes.Clubs;
using LibTRANSVERSE.Helper;
using LibMETIER.Humains;
using LibMEMOIRE.Partie;

namespace LibSVC.Contrats.ContratChoix
{
    /// <summary>
    /// ContratChoixCoach:
    /// Permet de savoir si un contrat sera accepte ou pas
    /// </summary>
    public abstract class ContratChoixCoach : ContratChoix
    {
        /// <summary>
        /// Null when no person matches Id_Person; Pays, RenomeeEquipe, Salaire and the
        /// already-at-team bonus check for that.
        /// </summary>
        public Person coach;
        protected ContratPerson contrat;

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="_mc"></param>
        public ContratChoixCoach(ContratPerson _mc)
            : base()
        {
            // The base constructor runs before the derived one, so contrat, equipe and coach are
            // all set by the time ContratChoixCoachClub calls CalculPointContrat.
            contrat = _mc;
            equipe = Equipes_SVC.RechercherEquipeParId(contrat.Id_equipe);
            coach = Persons_SVC.GetPersonById(_mc.Id_Person);
        }

        /// <summary>
        /// InsererBDD
        /// </summary>
        public override void InsererBDD()
        {
            // Persists the contract as held here, including any change made through the Contrat
            // setter.
            Contrats_SVC.PersistContratPerson(contrat);
        }

        /// <summary>
        /// Contrat
        /// </summary>
        public ContratPerson Contrat
        {
            get { return contrat; }
            set { contrat = value; }
        }
    }

    /// <summary>
    /// ContratChoix:
    /// Permet de savoir si un contrat sera accepte ou pas
    /// </summary>
    public class ContratChoixCoachClub : ContratChoixCoach
    {
        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="_mc"></param>
        public ContratChoixCoachClub(ContratPerson _mc)
            : base(_mc)
        {
            // Scoring happens once, here; the interest properties only read the accumulated fields
            // afterwards.
            CalculPointContrat();
        }

        /// <summary>
        /// CalculPointContrat:
        /// Avantage car nationalité joueur et entraineur
        /// Avantage car j'ai deja joué pour ce club
        /// prime numeric30
        /// prime
        /// Duree(10)
        /// budget(10):pas pour les assitants
        /// salaire
        /// JobPosition
        /// réputation equipe
        /// </summary>
        override protected void CalculPointContrat()
        {
            calcul = 0;

            // Computed first but applied last, after JobPosition, so the nationality points are
            // added even when JobPosition has vetoed the offer.
            int avecNationalité = Pays();
            if (coach != null)
                if (coach.EquipeId == contrat.Id_equipe)
                {
                    // Value and total both grow by 400, which pulls the contract percentage up
                    // toward 100.
                    calcul += 400;
                    _interetPourLeContratTotal += 400;
                    _interetPourLeContratValeur += 400;
                }

            // Both prize bonuses add equally to value and total, so they can only raise the
            // contract percentage.
            calcul += Primechampionnat();
            calcul += Primecoupe();
            calcul += Duree();
            // Only head-coach jobs add the payroll step, so other jobs reach team scores with a
            // total that lacks those 45 points.
            if (contrat.Job == JobType.Coach)
            {
                calcul += BudgetEquipe(); // le budget n'existe plus pour une equipe Nationale.
            }

            calcul += Salaire();
            calcul += RenomeeEquipe();
            // Must run after the other contract steps: a veto overwrites calcul and both value
            // fields, which earlier steps would otherwise add back to.
            JobPosition();

            // The team total gains 60 whether or not nationality matches; a match adds 60 to
            // value, a mismatch lowers the percentage.
            calcul += avecNationalité * 60;
            _interetPourEquipeValeur += avecNationalité * 60;
            _interetPourEquipeTotal += 60;
        }

        /// <summary>
        /// RenomeeEquipe
        /// </summary>
        /// <returns></returns>
        private double RenomeeEquipe()
        {
            double renomee_calcul = 0;

            // A missing person scores no reputation points; the maximum still grows by 200.
            if (coach == null)
                renomee_calcul = 0;
            else if (equipe.Renomee + 5 >= coach.HomeReputation)
            {
                // Example: team renown 50, home reputation 54 gives 55 >= 54, so full 200; home
                // reputation 62 gives diff 12, so 100.
                renomee_calcul = 200;
            }
            else
            {
                double diff = coach.HomeReputation - equipe.Renomee;

                if (diff < 10)
                    renomee_calcul = 150;
                else if (diff < 20)
                    renomee_calcul = 100;
                else if (diff < 30)
                    renomee_calcul = 50;
                else if (diff < 40)
                    renomee_calcul = 25;
                else
                    renomee_calcul = 5;
            }

            // The total gains 200 even for a null coach, so a missing person lowers the team
            // percentage.
            _interetPourEquipeTotal += 200;
            _interetPourEquipeValeur += renomee_calcul;

            return renomee_calcul;
        }

        /// <summary>
        /// Calcul de prime d'avoir son entraineur
        /// </summary>
        /// <returns></returns>
        private int Pays()
        {
            // Returns a 0/1 flag that the caller multiplies by 60.
            if (coach != null && equipe.PaysId == coach.NationaliteId)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Calcul de prime pour coupe
        /// </summary>
        /// <returns></returns>
        private int Primecoupe()
        {
            // The prize amount divided by 10000, rounded, times 14: a cup bonus of 50000 gives 5 ×
            // 14 = 70 points.
            int p = Convert.ToInt32(Math.Round((double)(contrat.Victoire_coupe / 10000), 0)) * 14;

            _interetPourLeContratTotal += p;
            _interetPourLeContratValeur += p;

            return p;
        }

        /// <summary>
        /// Calcul de prime pour championnat
        /// </summary>
        /// <returns></returns>
        private int Primechampionnat()
        {
            int p = Convert.ToInt32(Math.Round((double)(contrat.Victoire_championnat / 10000), 0)) * 14;

            _interetPourLeContratTotal += p;
            _interetPourLeContratValeur += p;

            return p;
        }

        /// <summary>
        /// Calcul du duree
        /// </summary>
        /// <returns></returns>
        private int Duree()
        {
            int p = 0;
            // Thresholds are strict: duration 30 gives 70 of 120, 35 gives 120, 22 gives 0.
            if (contrat.Duree > 22)
                p = 70;
            if (contrat.Duree > 34)
                p = 120;

            _interetPourLeContratTotal += 120;
            _interetPourLeContratValeur += p;
            return p;
        }

        /// <summary>
        /// Calcul de prime de position coach
        /// </summary>
        /// <returns></returns>
        private void JobPosition()
        {
            // 300 is both the full mark and the total added to the contract side when the job is
            // acceptable.
            int p_valeur = 0;
            int p_totale = 300;
            try
            {
                switch (contrat.Job)
                {
                    case JobType.Coach:
                        // A head-coach job is acceptable if either head-coach or assistant-coach
                        // preference is above Refus, and it then scores the full 300.
                        if (coach.JobPreferences.PreferenceCoach > (int)LibMETIER.Humains.JobPreferences.JobPreferencesValeurs.Refus || coach.JobPreferences.PreferenceAssistantCoach > (int)LibMETIER.Humains.JobPreferences.JobPreferencesValeurs.Refus)
                        {
                            p_valeur = p_totale;
                        }
                        break;
                    case JobType.PreparateurPhysique:
                        if (coach.JobPreferences.PreferencePhysicalTrainer > (int)LibMETIER.Humains.JobPreferences.JobPreferencesValeurs.Refus)
                        {
                            p_valeur = p_totale;
                        }
                        break;
                    case JobType.Soigneur:
                        if (coach.JobPreferences.PreferencePhysio > (int)LibMETIER.Humains.JobPreferences.JobPreferencesValeurs.Refus)
                        {
                            p_valeur = p_totale;
                        }
                        break;
                    case JobType.Recruteur:
                        if (coach.JobPreferences.PreferenceScout > (int)LibMETIER.Humains.JobPreferences.JobPreferencesValeurs.Refus)
                        {
                            p_valeur = p_totale;
                        }
                        break;
                    case JobType.AssistantCoach:
                        if (coach.JobPreferences.PreferenceAssistantCoach > (int)LibMETIER.Humains.JobPreferences.JobPreferencesValeurs.Refus)
                        {
                            // Scales the preference to 300 with integer arithmetic, reaching 300
                            // at Adore.
                            p_valeur = coach.JobPreferences.PreferenceAssistantCoach * p_totale / (int)LibMETIER.Humains.JobPreferences.JobPreferencesValeurs.Adore; // max 300 int si on aime beaucoup le job
                        }
                        break;
                    case JobType.OffenseCoach:
                        if (coach.JobPreferences.PreferenceOffenseCoach > (int)LibMETIER.Humains.JobPreferences.JobPreferencesValeurs.Refus)
                        {
                            // The break leaves the switch, so the assistant-coach fallback below
                            // only applies when the offense preference is at or below Refus.
                            p_valeur = coach.JobPreferences.PreferenceOffenseCoach * p_totale / (int)LibMETIER.Humains.JobPreferences.JobPreferencesValeurs.Adore;// max 300 int si on aime beaucoup le job
                            break;
                        }
                        if (coach.JobPreferences.PreferenceAssistantCoach > (int)LibMETIER.Humains.JobPreferences.JobPreferencesValeurs.Refus)
                        {
                            p_valeur = coach.JobPreferences.PreferenceAssistantCoach * p_totale / (int)LibMETIER.Humains.JobPreferences.JobPreferencesValeurs.Adore; // max 300 int si on aime beaucoup le job
                        }
                        break;
                    case JobType.DefenseCoach:
                        if (coach.JobPreferences.PreferenceDefenseCoach > (int)LibMETIER.Humains.JobPreferences.JobPreferencesValeurs.Refus)
                        {
                            p_valeur = coach.JobPreferences.PreferenceDefenseCoach * p_totale / (int)LibMETIER.Humains.JobPreferences.JobPreferencesValeurs.Adore;// max 300 int si on aime beaucoup le job
                            break;
                        }
                        if (coach.JobPreferences.PreferenceAssistantCoach > (int)LibMETIER.Humains.JobPreferences.JobPreferencesValeurs.Refus)
                        {
                            p_valeur = coach.JobPreferences.PreferenceAssistantCoach * p_totale / (int)LibMETIER.Humains.JobPreferences.JobPreferencesValeurs.Adore; // max 300 int si on aime beaucoup le job
                        }
                        break;
                    // Job types not listed score the full 300 without looking at preferences.
                    default:
                        p_valeur = p_totale;
                        break;
                }

                // A zero score is a veto: the value fields are overwritten, not added to, and the
                // early return skips the total increment and the calcul addition.
                if (p_valeur == 0)
                {
                    // Both values at -10000 make InteretPourEquipe and InteretPourLeContrat clamp
                    // to 0, and InteretGlobal returns that 0 because it is below 40.
                    calcul = -1500;
                    _interetPourEquipeValeur = -10000;
                    _interetPourLeContratValeur = -10000;
                    _raisonsRefus.Add(new RaisonRefusPasInteresseParLeJob(255));
                    return;
                }

                _interetPourLeContratTotal += p_totale;
                _interetPourLeContratValeur += p_valeur;
            }
            catch (Exception e)
            {
                // An exception is logged and scoring continues; calcul then gains p_valeur but the
                // contract value and total stay untouched.
                Monitoring.Exception(e, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("JobPosition"), Partie_Memoire.DateActuelle);
            }

            calcul += p_valeur;
        }

        /// <summary>
        /// Calcul de prime de bugdet pour les coach
        /// </summary>
        /// <returns></returns>
        private int BudgetEquipe()
        {
            int p = 0;
            try
            {
                // Teams that are not clubs score 0 here, yet the total below still grows by 45.
                if (equipe is EquipeClub)
                {
                    long MS = (equipe as EquipeClub).MasseSalariale;

                    // Each later test overrides the earlier one: payroll 1200000 gives 10, exactly
                    // 4000000 gives 35, anything above gives 45.
                    if (MS > 1000000)
                        p = 10;
                    if (MS > 1500000)
                        p = 15;
                    if (MS > 2000000)
                        p = 20;
                    if (MS > 2500000)
                        p = 25;
                    if (MS > 3000000)
                        p = 30;
                    if (MS > 3500000)
                        p = 35;
                    if (MS > 4000000)
                        p = 45;
                }
            }
            catch
            {
            }

            // Outside the try, so the total grows by 45 even if reading the payroll failed and the
            // exception was swallowed.
            _interetPourEquipeTotal += 45;
            _interetPourEquipeValeur += p;

            return p;
        }

        /// <summary>
        /// Calcul de prime pour salaire
        /// </summary>
        /// <returns></returns>
        private int Salaire()
        {
            int p = 0;
            if (coach != null)
            {
                // The person's value is scaled by Coeff_temporel before it is compared with the
                // offered salary.
                double value = coach.Valeur;

                // Traduction de la valeur: equi 13ans = +18%
                value *= Coeff_temporel;

                // x is the salary surplus; the cubic and square terms are tiny, so res is close to
                // 0.1 × x + 101.7: x = 0 gives 102, x = 500 gives 152, x = -1500 gives about -48
                // and sets Refus to 2.
                double x = contrat.Salaire - value;

                // x=0(31 ans), x=250(30ans), x=600(29ans)
                double res = -9.516982E-21 * (x * x * x) - 1.196613E-12 * (x * x) + 0.1000009 * x + 101.715;

                p = (int)Math.Round(res, 0);

                // on peut refuser pour un montant trop faible
                // l'ia peut cumuler des reproches pour des contrats très bas
                if (res < -40)
                    Refus = (byte)2;
            }

            // The total gains at least 150, so any score above 150 counts as full marks and a
            // negative score pulls the contract percentage down.
            _interetPourLeContratTotal += p > 150 ? p : 150;
            _interetPourLeContratValeur += p;

            return p;
        }
    }
}
