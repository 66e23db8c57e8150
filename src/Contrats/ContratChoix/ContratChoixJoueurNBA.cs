using System;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Contrats.ContratsNBA;
using LibMETIER.Contrats.RaisonsRefus;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Humains.Affinites;
using LibSVC.Competitions.Clubs;
using LibTRANSVERSE.Helper;

namespace LibSVC.Contrats.ContratChoix
{
    /// <summary>
    /// Scores an NBA offer: salary against the player's asking price, length, role and the team,
    /// judged against the level bands of the team's league.
    /// </summary>
    public class ContratChoixJoueurNBA : ContratChoixJoueur
    {
        private new readonly ContratJoueurNBA contrat;
        /// <summary>Level bands of the offering team's league (the NBA band when it has none).</summary>
        public CompetitionNiveauMoyenPro niveauCompetition;

        public ContratChoixJoueurNBA(ContratJoueurNBA mc) : base(mc)
        {
            contrat = mc;
            int reputation = 100;
            if (Equipe is EquipeClub && ((EquipeClub)Equipe).ChampionnatId > 0)
                reputation = CompetitionsClubs_SVC.RechercherCompetitionParId(((EquipeClub)Equipe).ChampionnatId).Reputation;
            niveauCompetition = CompetitionNiveauMoyen_SVC.RechercherCompetitionProNiveauMoyen(reputation, equipe.Sexe);
            CalculPointContrat();
        }

        protected override void CalculPointContrat()
        {
            EvalSalaire();
            EvalDuree();
            EvalRole();
            EvalPrimes();
            EvalEquipe();

            if (InteretPourEquipe < 50) _raisonsRefus.Add(new RaisonRefusPasInteresseParLEquipe(Convert.ToByte(-3 * InteretPourEquipe + 200)));
        }

        public override void ReCalculerPointsApresChangementSalaire()
        {
            // The previous salary share is removed first so that the salary never counts twice.
            _interetPourLeContratTotal -= _totalSalaire;
            _interetPourLeContratValeur -= _valeurSalaire;
            _raisonsRefus.RemoveAll(u => u is RaisonRefusSalaireTropBas);
            EvalSalaire();
        }

        private void EvalSalaire()
        {
            double salaireVoulu = Math.Max(1, Contrats_SVC.GetSalaryWantedPlayer(joueur, (EquipeClub)equipe));
            // Same curve as the other leagues: an offer at the asking price scores about 177,
            // 1.25 times the asking price reaches the 250 acceptance mark.
            double valeur = 298.1651376147 * (contrat.SalaireAnnuel / salaireVoulu) - 121.498470948;

            calcul += valeur;
            _valeurSalaire = valeur;
            _totalSalaire = valeur < 300 ? 300 : valeur;
            _interetPourLeContratValeur += _valeurSalaire;
            _interetPourLeContratTotal += _totalSalaire;

            if (valeur < 250)
            {
                int gravite = valeur < 0 ? 254 : Math.Min(240, Math.Max(0, Convert.ToInt32(-260 * valeur / 300 + 209)));
                _raisonsRefus.Add(new RaisonRefusSalaireTropBas((byte)gravite));
            }
        }

        private void EvalDuree()
        {
            int annees = contrat.Duree / 12;
            double temp;
            // Stars and players of 30 or more want security; the others prefer two or three
            // years to test the market again soon.
            if (joueur.EtatCivil.Moyenne >= niveauCompetition.Min_star || joueur.EtatCivil.Age >= 30)
                temp = annees >= 4 ? 100 : annees * 25;
            else
                temp = annees == 2 || annees == 3 ? 100 : annees <= 1 ? 60 : 80;

            calcul += temp;
            _interetPourLeContratTotal += 100;
            _interetPourLeContratValeur += temp;
        }

        private void EvalRole()
        {
            // Role expected from the player's band: a star wants to start (status 0 or 1), a good
            // player a rotation spot (up to 2), the others take what comes.
            byte statutAttendu = joueur.EtatCivil.Moyenne >= niveauCompetition.Min_star ? (byte)1
                : joueur.EtatCivil.Moyenne >= niveauCompetition.Min_bon ? (byte)2 : (byte)5;
            int ecart = contrat.Statut - statutAttendu;
            int temp = ecart <= 0 ? 100 : Math.Max(0, 100 - 35 * ecart);
            if (temp <= 30)
                _raisonsRefus.Add(new RaisonRefusStatut(temp == 0 ? (byte)255 : (byte)50));

            // Promises (0 to 6) and responsibility (1 best, 6 none) add up to 50 more.
            temp += Math.Min(6, (int)contrat.Promesse) * 5;
            temp += contrat.Responsabilite >= 1 && contrat.Responsabilite <= 6 ? (6 - contrat.Responsabilite) * 4 : 0;

            calcul += temp;
            _interetPourLeContratTotal += 150;
            _interetPourLeContratValeur += temp;
        }

        private void EvalPrimes()
        {
            // A yearly raise of 5 percent or a large title bonus are each worth up to 25 points.
            double temp = Math.Min(25, 5 * contrat.Augmentation_annuelle);
            temp += Math.Min(25, contrat.Victoire_championnat / 20000.0);
            temp += Math.Min(25, contrat.Prime / 8000.0);

            calcul += temp;
            _interetPourLeContratTotal += 50;
            _interetPourLeContratValeur += temp;
        }

        private void EvalEquipe()
        {
            try
            {
                // Team renown: 0 to 100.
                double renommee = Math.Min(100, Math.Max(0, (double)equipe.Renomee));
                _interetPourEquipeTotal += 100;
                _interetPourEquipeValeur += renommee;
                calcul += renommee;

                // Staying where he already plays is worth a loyalty bonus.
                if (contratEnCours != null && contratEnCours.Id_equipe == equipe.IdEquipe)
                {
                    _interetPourEquipeTotal += 40;
                    _interetPourEquipeValeur += 40;
                    calcul += 40;
                }

                // A liked coach or teammate adds to both value and total, like in the other
                // leagues.
                double amities = 0;
                Affinite affinite;
                if (equipe.CoachId > 0 && (affinite = joueur.EtatDuJoueur.EstCeQueLeJoueurApprecieCeCoach(equipe.CoachId)) != null)
                    amities += affinite.ValeurAffinite > 90 ? 150 : affinite.ValeurAffinite > 70 ? 80 : 50;
                for (int i = 0; i < equipe.ListeJoueurs.Count; i++)
                {
                    if ((affinite = joueur.EtatDuJoueur.EstCeQueLeJoueurApprecieCeJoueur(equipe.ListeJoueurs[i])) != null)
                        amities += affinite.ValeurAffinite > 90 ? 130 : affinite.ValeurAffinite > 70 ? 80 : 50;
                }
                _interetPourEquipeTotal += amities;
                _interetPourEquipeValeur += amities;
                calcul += amities;
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, GetType() + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
    }
}
