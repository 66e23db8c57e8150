/*
 * Event handler whose Start passes Arg_id, Arg_id2 and Arg_id3 from the event, together with the
 * request's SQLite connection, to Transfert_SVC.DateButoireReponseTransfert. It then returns an
 * empty RepEvenement.
 */
using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    public class LimiteReponseTransfert : FonctionEvenement
    {
        public LimiteReponseTransfert()
        {
            this.Nom = "limite_reponse_transfert";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();
            // This uses the same three-slot layout as LimiteReponsePret, with the connection added
            // as a fourth argument.
            LibSVC.Contrats.Transfert_SVC.DateButoireReponseTransfert(req.Evenement.Arg_id, req.Evenement.Arg_id2, req.Evenement.Arg_id3, req.SQLiteConnection);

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
