using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    /// <summary>
    /// Handler for "SimulerLaDraft"; it only queues a display, with no simulation logic here.
    /// </summary>
    public class SimulerLaDraft : FonctionEvenement
    {
        public SimulerLaDraft()
        {
            this.Nom = "SimulerLaDraft";
        }

        public override RepEvenement Init(ReqEvenement req)
        {
            throw new NotImplementedException();
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();
            // Queues the "AfficherLaDraft" control with Arg_id; the string must match the
            // registered control name.
            LibMEMOIRE.IHM.IHM_Memoire.AjouterUnControleAAfficher("AfficherLaDraft", req.Evenement.Arg_id);
            return rep;
        }

        public override RepEvenement Stop(ReqEvenement req)
        {
            throw new NotImplementedException();
        }
    }
}
