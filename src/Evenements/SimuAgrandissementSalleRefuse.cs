/*
 * Event handler whose Start reads Confort from Arg_id and the team id from Arg_id9. It passes only
 * these two to Salle_SVC.simuAgrandissementSalleRefuse and returns an empty RepEvenement.
 */
using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    public class SimuAgrandissementSalleRefuse : FonctionEvenement
    {
        public SimuAgrandissementSalleRefuse()
        {
            this.Nom = "simuagrandissementsallerefuse";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();
            // No cost, hall or price data is read; only the comfort level and team id reach the
            // service.
            byte Confort = (byte)req.Evenement.Arg_id;// le nouveau confort en 1 a 5
            UInt64 IdEquipe = (UInt64)req.Evenement.Arg_id9;// ID equipe en reference que c est sur
            LibSVC.Equipes.Salle_SVC.simuAgrandissementSalleRefuse(Confort, IdEquipe);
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
