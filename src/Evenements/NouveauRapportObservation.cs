/*
 * Event handler whose Start forwards five event slots, Arg_id through Arg_id5, in order to
 * Scouting_SVC.Nouveau_rapport_observation. It then returns an empty RepEvenement.
 */
using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    public class NouveauRapportObservation : FonctionEvenement
    {
        public NouveauRapportObservation()
        {
            this.Nom = "nouveau_rapport_observation";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();
            // The five values go across by position, so whoever creates the event must fill Arg_id
            // to Arg_id5 in the order this method takes them. No connection is passed.
            LibSVC.Scouting.Scouting_SVC.Nouveau_rapport_observation(req.Evenement.Arg_id, req.Evenement.Arg_id2, req.Evenement.Arg_id3, req.Evenement.Arg_id4, req.Evenement.Arg_id5);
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
