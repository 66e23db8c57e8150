/*
 * Event function that hands the event's Arg_id and Arg_id2 to Evenements_SVC.ChoisirTransfert and
 * returns an empty RepEvenement.
 */
namespace LibSVC.Evenements
{
	using System.Runtime.CompilerServices;
	using LibMEMOIRE.Partie;
	using LibMETIER.Competitions;
	using LibMETIER.Contrats;
	using LibMETIER.Equipes;
	using LibMETIER.Equipes.Clubs;
	using LibMETIER.Evenements;
	using LibMETIER.Joueurs;
	using LibMETIER.Messagerie;
	using LibSVC.Competitions.Clubs;
	using LibSVC.Contrats;
	using LibSVC.Equipes;
	using LibSVC.Joueurs;
	using LibSVC.Messageries;
	using LibLOCA;

	public class ChoisirTransfert : FonctionEvenement
    {
        // Methods
        public ChoisirTransfert()
        {
            this.Nom = "choisir_transfert";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            // Nothing is ever added to this response, so any effect of the event is whatever
            // ChoisirTransfert changes.
            RepEvenement repEvenement = new RepEvenement();
            Evenements_SVC.ChoisirTransfert(req.Evenement.Arg_id, req.Evenement.Arg_id2);
            return repEvenement;
        }
    }
}
