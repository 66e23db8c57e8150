/*
 * Looks up the trade whose id is the event's Arg_id, sets its Accepte_idt1 to 0 and passes that
 * same trade object to ContratNBA_SVC.ChoisirTrade.
 */
namespace LibSVC.Evenements
{
	using LibMEMOIRE.Partie;
	using LibMETIER.Contrats;
	using LibMETIER.Equipes;
	using LibMETIER.Evenements;
	using LibMETIER.Joueurs;
	using LibMETIER.Options;
	using LibSVC.Contrats;
	using LibSVC.Equipes;
	using LibSVC.Joueurs;
	using System.Runtime.CompilerServices;
	using LibMETIER.Partie;
	using LibMETIER.Competitions.NBA;

	public class ChoisirTrade : FonctionEvenement
	{
		public ChoisirTrade()
		{
			this.Nom = "choisir_trade";
		}

        public override RepEvenement Start(ReqEvenement req)
        {
			var repEvenement = new RepEvenement();
			Trade_NBA trade = ContratNBA_SVC.rechercherTradeParId(req.Evenement.Arg_id);
			// The reset happens before ChoisirTrade, so that call works on the trade with
			// Accepte_idt1 already at 0.
			trade.Accepte_idt1 = 0;
			ContratNBA_SVC.ChoisirTrade(trade);
            return repEvenement;
        }
    }
}
