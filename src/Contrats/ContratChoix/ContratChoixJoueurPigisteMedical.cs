using System;
using LibMETIER.Contrats;
using LibMETIER.Contrats.RaisonsRefus;

namespace LibSVC.Contrats.ContratChoix
{
    /// <summary>
    /// Scores a short deal replacing an injured player: salary, role and team count as for a
    /// simple contract, the short length does not, and a player without a club welcomes the job.
    /// </summary>
    public class ContratChoixJoueurPigisteMedical : ContratChoixJoueurSimple
    {
        public ContratChoixJoueurPigisteMedical(ContratJoueurPigisteMedical mc) : base(mc, false)
        {
            GetCompetitionAverageLevel();
            CalculPointContrat();
        }

        protected override void CalculPointContrat()
        {
            EvalSalaire();
            EvalRole();
            EvalEquipe();

            // A player without a club gets playing time and a shop window: worth a fixed bonus on
            // the team side.
            if (contratEnCours == null)
            {
                calcul += 50;
                _interetPourEquipeTotal += 50;
                _interetPourEquipeValeur += 50;
            }

            if (InteretPourEquipe < 50) _raisonsRefus.Add(new RaisonRefusPasInteresseParLEquipe(Convert.ToByte(-3 * InteretPourEquipe + 200)));
        }
    }
}
