/*
 * Event handler whose Start passes the event's Arg_id to
 * GestionContrats.DateButoireNegocierContrat and returns an empty RepEvenement.
 */
using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    public class LimiteEnvoiContrat : FonctionEvenement
    {
        public LimiteEnvoiContrat()
        {
            this.Nom = "limite_envoi_contrat";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();
            // Unlike the transfer deadline handlers, this one hands on no SQLite connection and
            // reads only the single Arg_id slot.
            LibSVC.Contrats.GestionContrats.DateButoireNegocierContrat(req.Evenement.Arg_id);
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
