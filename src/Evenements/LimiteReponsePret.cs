/*
 * Event handler whose Start forwards three event slots to Pret_SVC.DateButoireReponsePret and
 * returns an empty RepEvenement. The slots are Arg_id, Arg_id2 and Arg_id3, passed in that order.
 */
using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    public class LimiteReponsePret : FonctionEvenement
    {
        public LimiteReponsePret()
        {
            this.Nom = "limite_reponse_pret";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();
            // The values go across by position, so the slot order has to match the parameter order
            // of DateButoireReponsePret. No connection is passed.
            LibSVC.Contrats.Pret_SVC.DateButoireReponsePret(req.Evenement.Arg_id, req.Evenement.Arg_id2, req.Evenement.Arg_id3);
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
