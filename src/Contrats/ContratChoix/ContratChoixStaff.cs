using LibMETIER.Equipes;
using LibMETIER.Contrats;
using LibSVC.Equipes;
using System;
using LibSVC.Persons;
using LibMETIER.Persons;
using LibMETIER.Equipes.Clubs;

namespace LibSVC.Contrats.ContratChoix
{
    /// <summary>
    /// ContratChoixStaff:
    /// Permet de savoir si un contrat sera accepte ou pas
    /// </summary>
    public class ContratChoixStaff : ContratChoix
    {
        /// <summary>
        /// May be null when no person matches Id_Person; Pays, Salaire, RenomeeEquipe and the 400
        /// bonus check for that.
        /// </summary>
        private Person _person;
        private ContratPerson contrat;

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="_mc"></param>
        public ContratChoixStaff(ContratPerson _mc)
            : base()
        {
            contrat = _mc;
            equipe = Equipes_SVC.RechercherEquipeParId(contrat.Id_equipe);
            _person = Persons_SVC.GetPersonById(_mc.Id_Person);
            // Scoring runs in the constructor, so every counter is final once the object exists;
            // running it twice would add everything again.
            CalculPointContrat();
        }

        /// <summary>
        /// CalculPointContrat:
        /// Avantage car nationalité joueur et entraineur
        /// Avantage car j'ai deja joué pour ce club
        /// prime numeric30
        /// prime
        /// Duree(10)
        /// budget(10)
        /// salaire
        /// réputation equipe
        /// </summary>
        override protected void CalculPointContrat()
        {
            // Each step adds its score to calcul and also feeds one pair of value and maximum
            // counters that the percentages are computed from.
            calcul = 0;

            int avecNationalité = Pays();
            if (_person != null)
                if (_person.EquipeId == contrat.Id_equipe)
                {
                    calcul += 400;
                    // The 400 bonus for a current team is added to both the value and the maximum,
                    // so it raises the contract percentage without ever costing points.
                    _interetPourLeContratTotal += 400;
                    _interetPourLeContratValeur += 400;
                }

            calcul += Primechampionnat();
            calcul += Primecoupe();
            calcul += Duree();
            calcul += BudgetEquipe();

            calcul += Salaire();
            calcul += RenomeeEquipe();

            calcul += avecNationalité * 60;
            _interetPourEquipeValeur += avecNationalité * 60;
            // The maximum always grows by 60 while the value grows only on a nationality match, so
            // a foreign person scores 0 of 60 here.
            _interetPourEquipeTotal += 60;
        }

        /// <summary>
        /// RenomeeEquipe
        /// </summary>
        /// <returns></returns>
        private double RenomeeEquipe()
        {
            double renomee_calcul = 0;

            // A team within 5 points below the person's reputation, or anything higher, earns the
            // full 200. For example a reputation of 70 with a team at 66 gives 200, and a team at
            // 55 gives a gap of 15 and so 100.
            if (_person == null)
                renomee_calcul = 0;
            else if (equipe.Renomee + 5 >= _person.HomeReputation)
            {
                renomee_calcul = 200;
            }
            else
            {
                double diff = _person.HomeReputation - equipe.Renomee;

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
            if (_person != null && equipe.PaysId == _person.NationaliteId)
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
            // The division is done on the contract field before the cast to double; if that field
            // is integral, a premium below 10000 scores 0. For example 25000 gives 2 times 14,
            // which is 28.
            int p = Convert.ToInt32(Math.Round((double)(contrat.Victoire_coupe / 10000), 0)) * 14;

            // A premium adds the same amount to the value and the maximum, so it only pulls the
            // ratio toward 100 percent.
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
            // Thresholds are strict: 23 to 34 scores 70, and 35 or more scores the full 120.
            if (contrat.Duree > 22)
                p = 70;
            if (contrat.Duree > 34)
                p = 120;

            _interetPourLeContratTotal += 120;
            _interetPourLeContratValeur += p;
            return p;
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
                // Only club teams have a payroll; for any other team p stays 0 but the maximum
                // still grows by 45.
                if (equipe is EquipeClub)
                {
                    long MS = (equipe as EquipeClub).MasseSalariale;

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
            if (_person != null)
            {
                double value = _person.Valeur;

                // Traduction de la valeur: equi 13ans = +18%
                value *= Coeff_temporel;

                double x = contrat.Salaire - value;

                // x=0(31 ans), x=250(30ans), x=600(29ans)
                double res = -9.516982E-21 * (x * x * x) - 1.196613E-12 * (x * x) + 0.1000009 * x + 101.715;

                p = (int)Math.Round(res, 0);

                // on peut refuser pour un montant trop faible
                // l'ia peut cumuler des reproches pour des contrats très bas
                if (res < -40)
                    Refus = (byte)2;
            }

            // The maximum is at least 150 and follows p above it, so a generous salary fills its
            // share exactly and cannot exceed 100 percent of it.
            _interetPourLeContratTotal += p > 150 ? p : 150;
            _interetPourLeContratValeur += p;

            return p;
        }
    }
}
