/*
 * Event handler named pronostic whose Start reads nothing from the request and calls no service;
 * it only returns a new, empty RepEvenement.
 */
using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    public class Pronostic : FonctionEvenement
    {
        public Pronostic()
        {
            this.Nom = "pronostic";
        }

        public override RepEvenement Init(ReqEvenement req)
        {
            throw new NotImplementedException();
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();
            return rep;
        }

        public override RepEvenement Stop(ReqEvenement req)
        {
            throw new NotImplementedException();
        }
    }
}
