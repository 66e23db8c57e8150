/*
 * Event function that hands the event's Arg_id and Arg_id2 to Evenements_SVC.ChoisirPret and
 * returns an empty RepEvenement.
 */
namespace LibSVC.Evenements
{
    using System.Runtime.CompilerServices;
    using LibMEMOIRE.Partie;
    using LibMETIER.Contrats;
    using LibMETIER.Equipes;
    using LibMETIER.Evenements;
    using LibMETIER.Options;
    using LibSVC.Contrats;
    using LibSVC.Equipes;
    using LibSVC.Options;
    using LibMETIER.Competitions.Nationales;
    using LibSVC.Competitions;
    using LibSVC.Competitions.Nationales;
    using LibLOCA;
    using LibMETIER.Competitions;

    public class ChoisirPret : FonctionEvenement
    {
        public ChoisirPret()
        {
            this.Nom = "choisir_pret";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            // Created before the service call and returned unchanged, so the caller gets no result
            // data from this event.
            RepEvenement repEvenement = new RepEvenement();
            Evenements_SVC.ChoisirPret(req.Evenement.Arg_id, req.Evenement.Arg_id2);
            return repEvenement;
        }
    }
}
