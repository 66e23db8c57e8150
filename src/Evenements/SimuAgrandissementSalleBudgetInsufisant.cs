/*
 * Event handler whose Start reads Confort from Arg_id, the team id from Arg_id9 and cout from
 * Arg_id3. It passes these three to Salle_SVC.simuAgrandissementSalleBudgetInsufisant and returns
 * an empty RepEvenement.
 */
using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    public class SimuAgrandissementSalleBudgetInsufisant : FonctionEvenement
    {
        public SimuAgrandissementSalleBudgetInsufisant()
        {
            this.Nom = "simuagrandissementsallebudgetinsufisant";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();
            byte Confort = (byte)req.Evenement.Arg_id;// le nouveau confort en 1 a 5
            // Arg_id9 holds the team id here, not Arg_id2 as in SimuAgrandissementSalleAccepte, so
            // the two handlers expect the id in different slots.
            UInt64 IdEquipe = (UInt64)req.Evenement.Arg_id9;// ID equipe en reference que c est sur
            double cout = req.Evenement.Arg_id3;
            LibSVC.Equipes.Salle_SVC.simuAgrandissementSalleBudgetInsufisant(Confort, IdEquipe, cout);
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
