/*
 * Scores how attractive a staff contract offer is to a coach, keeping a raw calcul score plus two
 * ratios, one for the contract and one for the team. The constructor runs CalculPointContrat right
 * after the base constructor. That method resets calcul, then adds points for the coach already
 * being at the offering team, for duration, salary, country and team renown, and finally runs
 * JobPosition, which can replace the whole score with a refusal. Most criteria add their maximum
 * to a _Total field and their earned points to the matching _Valeur field, so the value/total
 * ratio measures interest.
 */
using LibMEMOIRE.Partie;
using LibMETIER.Competitions;
using LibMETIER.Contrats;
using LibMETIER.Contrats.RaisonsRefus;
using LibMETIER.Humains;
using LibMETIER.Humains.Affinites;
using LibSVC.Equipes.Staffs;
using System;

namespace LibSVC.Contrats.ContratChoix
{
    public class ContratChoixCoachInternational : ContratChoixCoach
    {
        public ContratChoixCoachInternational(ContratPerson _mc )  :base(_mc)
        {
            CalculPointContrat();
        }

        /// <summary>
        /// calcul is reset to 0 but the _interet fields are only ever added to. JobPosition must
        /// run last: on refusal it overwrites calcul with -1500, discarding everything added before
        /// it.
        /// </summary>
        protected override  void CalculPointContrat()
        {
            calcul = 0;

            // Already working at the offering team counts a full 200 in both the contract total
            // and the contract value.
            if (coach != null)
                if (coach.EquipeId == contrat.Id_equipe)
                {
                    calcul +=200;
                    _interetPourLeContratTotal += 200;
                    _interetPourLeContratValeur += 200;
                }


            calcul += Duree();

            calcul += Salaire();
            calcul += Pays();
            calcul += RenomeeEquipe();

            JobPosition();
        }

        /// <summary>
        /// Total grows only on a match, so a coach of another nationality loses nothing in the team
        /// ratio; a match adds 200 to both total and value.
        /// </summary>
        private double Pays()
        {
            double valeurTempo = 0;
            if (coach != null)
                if (Equipe.PaysId == coach.NationaliteId)
                {
                    valeurTempo = 200;
                    _interetPourEquipeTotal += 200;
                    _interetPourEquipeValeur += 200;
                }

            return valeurTempo;
        }

        /// <summary>
        /// Maps the offered job to the coach's preference for it, on a 0..300 scale. Head coach,
        /// training center, physio and scout score the full 300 when the preference exceeds 1, and
        /// unlisted jobs always score 300. Assistant and system jobs score preference * 300 / 20 in
        /// integer arithmetic.
        /// </summary>
        private void JobPosition()
        {

            int interetJob = 0;
            int maxJob = 300;
            try
            {
                switch (contrat.Job)
                {
                    case LibMETIER.Humains.JobType.Coach:
                        if (coach.JobPreferences.PreferenceCoach > 1 || coach.JobPreferences.PreferenceAssistantCoach > 1)
                            interetJob = maxJob;
                        break;
                    case LibMETIER.Humains.JobType.CuratorTrainingCenter:
                        if (coach.JobPreferences.PreferencePhysicalTrainer > 1)
                            interetJob = maxJob;
                        break;
                    case LibMETIER.Humains.JobType.Physio:
                        if (coach.JobPreferences.PreferencePhysio > 1)
                            interetJob = maxJob;
                        break;

                    case LibMETIER.Humains.JobType.HeadScout:
                        if (coach.JobPreferences.PreferenceScout > 1)
                            interetJob = maxJob;
                        break;

                    case LibMETIER.Humains.JobType.AssistantCoach:
                        // Example: assistant preference 10 and coach preference 4 give 10 * 300 /
                        // 20 = 150.
                        if (coach.JobPreferences.PreferenceAssistantCoach > 1 || coach.JobPreferences.PreferenceCoach > 1)
                            interetJob = (Math.Max(coach.JobPreferences.PreferenceAssistantCoach, coach.JobPreferences.PreferenceCoach) * maxJob) / 20;
                        break;
                    case LibMETIER.Humains.JobType.OffensiveSystemJob:
                        // The assistant preference is a fallback used only when the offense
                        // preference is 1 or less; e.g. offense 1 and assistant 8 give 8 * 300 /
                        // 20 = 120.
                        if (coach.JobPreferences.PreferenceOffenseCoach > 1)
                            interetJob = (coach.JobPreferences.PreferenceOffenseCoach * maxJob) / 20;
                        else if (coach.JobPreferences.PreferenceAssistantCoach > 1)
                            interetJob = (coach.JobPreferences.PreferenceAssistantCoach * maxJob) / 20;
                        break;

                    case JobType.DefensiveSystemJob:
                        if (coach.JobPreferences.PreferenceDefenseCoach > 1)
                            interetJob = (coach.JobPreferences.PreferenceDefenseCoach * maxJob) / 20;
                        else if (coach.JobPreferences.PreferenceAssistantCoach > 1)
                            interetJob = (coach.JobPreferences.PreferenceAssistantCoach * maxJob) / 20;
                        break;
                    default:
                        interetJob = maxJob;
                        break;
                }

                // A zero score means no suitable preference: calcul becomes -1500, both values are
                // forced to -10000 so the percentage collapses, and a refusal reason built with
                // 255 is recorded.
                if (interetJob == 0)
                {
                    calcul = -1500;

                    _interetPourEquipeValeur = -10000;
                    _interetPourLeContratValeur = -10000;


                    _raisonsRefus.Add(new RaisonRefusPasInteresseParLeJob(255));
                }
                else
                {
                    _interetPourLeContratTotal += maxJob;
                    _interetPourLeContratValeur += interetJob;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as one from a null coach, is only logged; the refusal branch
                // is skipped and interetJob keeps whatever it had reached, which is still added to
                // calcul below.
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("JobPosition"), Partie_Memoire.DateActuelle);
            }

            calcul += interetJob;

        }

       

        /// <summary>
        /// Over 46 scores 160, over 34 scores 120, over 22 scores 70, otherwise 0; e.g. a duration
        /// of 36 gives 120. The total always grows by the full 160.
        /// </summary>
        private  int Duree()
        {
            int valeurDuree = 0;

            if (contrat.Duree > 46)
                valeurDuree = 160;
            else if (contrat.Duree > 34)
                valeurDuree = 120;
            else if (contrat.Duree > 22)
                valeurDuree = 70;


            //On estime que le contrat joueur est à 100%
            _interetPourLeContratTotal += 160;
            _interetPourLeContratValeur += valeurDuree;


            return valeurDuree;
        }
        private int Salaire()
        {
            int valeurSalaire = 0;
            // Salary is scored only for jobs other than head coach and only when a coach is
            // loaded; otherwise it returns 0 and leaves both ratios untouched.
            if (Contrat.Job != JobType.Coach && coach != null)
            {
                int salaireSouhaite =Staff_SVC.GetWantedSalary(coach, Contrat.Job );

                double pourcentageSalaire = (double)contrat.Salaire / salaireSouhaite;

                // Linear in the offered/wanted ratio: a ratio of 1 gives (int)198.9 = 198, a ratio
                // of 0.5 gives 73, and a ratio below about 0.21 gives a negative score.
                valeurSalaire = (int)(251.72 * pourcentageSalaire - 52.793);

                // Above 200 the same amount goes to both total and value, so a generous salary
                // saturates this criterion instead of raising it further.
                _interetPourLeContratTotal += (valeurSalaire > 200 ? valeurSalaire : 200);
                _interetPourLeContratValeur += valeurSalaire;


            }

            return valeurSalaire;
        }


        private  double RenomeeEquipe()
        {
            double valeurReputation = 0;
            // With no coach it returns 0 and changes neither ratio.
            if (coach == null)
                return valeurReputation;

            // A team within 5 points of the coach's home reputation, or above it, earns the full
            // 200.
            if (Equipe.Renomee + 5 >= coach.HomeReputation)
                valeurReputation = 200;
            else
            {
                // The gap here is always above 5; e.g. home 80 and team 62 give a gap of 18, which
                // scores 125.
                double ecart = coach.HomeReputation - equipe.Renomee;


                if (ecart < 10)
                    valeurReputation = 150;
                else if (ecart < 20)
                    valeurReputation = 125;
                else if (ecart < 30)
                    valeurReputation = 75;
                else if (ecart < 40)
                    valeurReputation = 50;
                else
                    valeurReputation = 25;
            }

            // The total grows by 200 whatever the gap, so a team of lower renown lowers the team
            // ratio.
            _interetPourEquipeTotal += 200;
            _interetPourEquipeValeur += valeurReputation;
            return valeurReputation;
        }

    }
}
