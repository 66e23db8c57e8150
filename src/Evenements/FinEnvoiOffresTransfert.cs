/*
 * Event handler whose Start passes the event's Arg_id and Arg_id2, along with the request's SQLite
 * connection, to Transfert_SVC.DateButoireTransfert and then returns an empty RepEvenement.
 */
using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    public class FinEnvoiOffresTransfert : FonctionEvenement
    {
        public FinEnvoiOffresTransfert()
        {
            this.Nom = "fin_envoi_offres_transfert";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();
            // Only Arg_id and Arg_id2 are read; every other event slot is ignored.
            LibSVC.Contrats.Transfert_SVC.DateButoireTransfert(req.Evenement.Arg_id, req.Evenement.Arg_id2, req.SQLiteConnection);
            return rep;
        }

        public override RepEvenement Init(ReqEvenement req)
        {
            throw new NotImplementedException();
        }

        public override RepEvenement Stop(ReqEvenement req)
        {
            throw new NotImplementedException();
        }
    }
}
