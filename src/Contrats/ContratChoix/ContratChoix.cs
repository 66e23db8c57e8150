using LibCONSTANTES;
using LibMEMOIRE.Partie;
using LibMETIER.Contrats;
using LibMETIER.Contrats.ContratsNBA;
using LibMETIER.Contrats.RaisonsRefus;
using LibMETIER.Equipes;
using LibMETIER.Humains;
using LibSVC.Equipes;
using LibSVC.Persons;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;

namespace LibSVC.Contrats.ContratChoix
{
    /// <summary>
    /// ContratChoix:
    /// Permet de savoir si un contrat sera accepte ou pas
    /// </summary>
    public class ContratChoix
    {
        #region champs

        /// <summary>
        /// Base scorer and the fallback for unknown contract types; it scores nothing, so its
        /// percentages are 0.
        /// </summary>
        protected Equipe equipe;
        protected Random random;
        
        /// <summary>
        /// le refus total du contrat
        /// 0: non refusé
        /// 1: refus (pas envie, pas la peine d'entamer des négociations)
        /// 2: refus du montant (on veut que le montant soit pas rediscuté, 
        /// mais on veut negocier sur la durée, l'equipe tente un soummision
        /// ) --> pour test plus forte offre si partenaire, equipes plus huupé
        /// </summary>
        protected byte refus;
        /// <summary>
        /// Raw sum of points; the percentage properties are derived from the value and maximum
        /// counters, not from calcul.
        /// </summary>
        protected double calcul;

        /// <summary>
        /// valeur de refus du coté de l'équipe - 0= equipe trouve le contrat refusant, 100 = equipe trouve le contrat accepter
        /// </summary>
        protected double _interetPourEquipeValeur;
        /// <summary>
        /// intérêt pour l'équipe maximum de points atteignable
        /// </summary>
        protected double _interetPourEquipeTotal;

        /// <summary>
        /// valeur de refus du coté du contrat  0= le contrat est refusant, 100 = le contrat est accepter
        /// </summary>
        protected double _interetPourLeContratValeur;
        /// <summary>
        /// intérêt pour le contrat, maximum de points atteignable
        /// </summary>
        protected double _interetPourLeContratTotal;

        /// <summary>
        /// Multiplies the person's value in the salary score; it must be set before construction to
        /// have any effect, since subclasses score in their constructors.
        /// </summary>
        double coeff_temporel = 1;

        protected List<RaisonRefus> _raisonsRefus;

        #endregion

        #region constructeurs

        /// <summary>
        /// constructeur
        /// </summary>
        public ContratChoix()
        {
            _raisonsRefus = new List<RaisonRefus>();

            random = Partie_Memoire.random;

            _interetPourEquipeTotal = 0;
            _interetPourEquipeValeur = 0;
            _interetPourLeContratTotal = 0;
            _interetPourLeContratValeur = 0;
        }

        #endregion

        #region assesseurs

        /// <summary>
        /// Equipe
        /// </summary>
        public Equipe Equipe
        {
            get { return equipe; }
            set { equipe = value; }
        }

        /// <summary>
        /// Refus
        /// </summary>
        public byte Refus
        {
            get
            {
                return refus;
            }
            set
            {
                refus = value;
            }
        }

        /// <summary>
        /// RaisonsDuRefus
        /// </summary>
        public List<RaisonRefus> RaisonsDuRefus
        {
            get { return _raisonsRefus; }
        }

        /// <summary>
        /// Calcul
        /// </summary>
        public double Calcul
        {
            get { return calcul; }
            set { calcul = value; }
        }

        public double Coeff_temporel
        {
            get { return coeff_temporel; }
            set { coeff_temporel = value; }
        }

        public double InteretPourEquipe
        {
            get
            {
                // A maximum of 0 yields 0 instead of dividing by zero; the result is clamped to
                // 0..100.
                double interetEquipe = _interetPourEquipeTotal > 0 ? 1.0 * 100 * _interetPourEquipeValeur
                   / _interetPourEquipeTotal : 0;
                if (interetEquipe > 100)
                {
                    interetEquipe = 100;
                }
                else if (interetEquipe < 0)
                {
                    interetEquipe = 0;
                }

                return interetEquipe;
            }
        }

        public double InteretPourLeContrat
        {
            get
            {
                double interetContrat = _interetPourLeContratTotal > 0 ? 1.0 * 100
                        * _interetPourLeContratValeur / _interetPourLeContratTotal : 0;

                if (interetContrat > 100)
                {
                    interetContrat = 100;
                }
                else if (interetContrat < 0)
                {
                    interetContrat = 0;
                }
                return interetContrat;
            }
        }

        /// <summary>
        /// InteretPourLeContrat
        /// </summary>
        private double InteretPourLeContrat115
        {
            get
            {
                // Same ratio, capped at 115 instead of 100, so a very favourable contract can make
                // up for a weak team score in InteretGlobal.
                double interetContrat = _interetPourLeContratTotal > 0 ? 1.0 * 100
                        * _interetPourLeContratValeur / _interetPourLeContratTotal : 0;

                if (interetContrat > 115)
                {
                    interetContrat = 115;
                }
                else if (interetContrat < 0)
                {
                    interetContrat = 0;
                }
                return interetContrat;
            }
        }

        /// <summary>
        /// InteretPourLeContratNonArrondi
        /// </summary>
        private double InteretPourLeContratNonArrondi
        {
            get
            {
                double interetContrat = _interetPourLeContratTotal > 0 ? 1.0 * 100
                        * _interetPourLeContratValeur / _interetPourLeContratTotal : 0;

                if (interetContrat < 0)
                {
                    interetContrat = 0;
                }

                return interetContrat;
            }
        }

        /// <summary>
        /// le calcul retournant ou l'interet global du contrat
        /// </summary>
        virtual public double InteretGlobal
        {
            get
            {
                // Below 40 percent the contract score alone decides, so a strong team cannot
                // rescue a poor offer.
                if (InteretPourLeContrat115 < 40)
                    return InteretPourLeContrat115;

                // The contract counts twice as much as the team. For example a team score of 60
                // and a contract score of 90 give (60 + 180) / 3 = 80.
                double reponse = (InteretPourEquipe * 1 + InteretPourLeContrat115 * 2) / 3;

                if (reponse > 100)
                    reponse = 100;
                else if (reponse < 0)
                    reponse = 0;
                return reponse;
            }
        }

        /// <summary>
        /// le calcul retournant ou l'interet global du contrat
        /// </summary>
        public double InteretGlobalNonArrondi
        {
            get
            {
                // Unclamped above and uses the uncapped contract ratio; meant for display such as
                // ToString, not for decisions.
                return (InteretPourEquipe * 1 + InteretPourLeContratNonArrondi * 2) / 3;
            }
        }

        #endregion

        #region methodes publiques

        /// <summary>
        /// toString()
        /// </summary>
        /// <returns>string</returns>
        public override String ToString()
        {
            // equipe is null for the base instance and throws here.
            return equipe.NomCourtEquipe + " - int glob:" + Math.Round(InteretGlobalNonArrondi).ToString() + ", sal: " + Math.Round(InteretPourLeContratNonArrondi).ToString() + ", equ:" + Math.Round(InteretPourEquipe).ToString();
        }

        /// <summary>
        /// InsererBDD
        /// </summary>
        public virtual void InsererBDD()
        {
        }

        #endregion

        #region methodes privees

        virtual protected void CalculPointContrat()
        {
        }

        /// <summary>
        /// RetournerUneInstanceDeContratChoix
        /// </summary>
        /// <param name="contrat"></param>
        /// <returns></returns>
        public static ContratChoix RetournerUneInstanceDeContratChoix(Contrat contrat)
        {
            // Order matters if these contract types derive from one another: more specific types
            // must be tested before broader ones.
            if (contrat is LibMETIER.Contrats.ContratJoueurEspoir)
                return new ContratChoixJoueurJeune((ContratJoueurEspoir)contrat);
            else if (contrat is ContratJoueurPigisteMedical)
                return new ContratChoixJoueurPigisteMedical((ContratJoueurPigisteMedical)contrat);
            else if (contrat is ContratJoueurSimple)
                return new ContratChoixJoueurSimple((ContratJoueurSimple)contrat, true);
            else if (contrat is ContratJoueurNBA)
                return new ContratChoixJoueurNBA((ContratJoueurNBA)contrat);
            else if (contrat is ContratPerson)
                switch ((contrat as ContratPerson).TypeContrat)
                {
                    // Type 1 picks the international coach scorer; every other value falls back to
                    // the club scorer.
                    case 1:
                        return new ContratChoixCoachInternational((ContratPerson)contrat);
                    default:
                        return new ContratChoixCoachClub((ContratPerson)contrat);
                }
            else
                return new ContratChoix();
        }

        #endregion
    }
}
