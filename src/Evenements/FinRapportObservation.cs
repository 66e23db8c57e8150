/*
 * Event handler named fin_rapport_observation whose Start calls no service and only returns a new,
 * empty RepEvenement.
 */
using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    public class FinRapportObservation : FonctionEvenement
    {
        public FinRapportObservation()
        {
            this.Nom = "fin_rapport_observation";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            // No event argument and no connection from req is read.
            RepEvenement rep = new RepEvenement();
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
