/*
 * Event handler that unpacks eight values from the event's slots: Confort, IdEquipe, cout,
 * idSalle, idVillleCible, prixLocation, abonnes and remplissage. It passes them in that order to
 * Salle_SVC.simuAgrandissementSalleAccepte and returns an empty RepEvenement.
 */
using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    public class SimuAgrandissementSalleAccepte : FonctionEvenement
    {
        public SimuAgrandissementSalleAccepte()
        {
            this.Nom = "simuagrandissementsalleaccepte";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();

            byte Confort = (byte)req.Evenement.Arg_id;// le nouveau confort en 1 a 5
            // In this handler the team id comes from Arg_id2, while
            // SimuAgrandissementSalleBudgetInsufisant and SimuAgrandissementSalleRefuse read it
            // from Arg_id9.
            UInt64 IdEquipe = (UInt64)req.Evenement.Arg_id2;// ID equipe en reference que c est sur
            double cout = req.Evenement.Arg_id3;
            UInt64 idSalle = (UInt64)req.Evenement.Arg_id4;
            // The city id comes from Arg_id10, skipping Arg_id8 and Arg_id9. Convert.ToUInt64
            // throws OverflowException on a negative or too-large value, whereas the explicit
            // casts above do no range check in an unchecked context.
            UInt64 idVillleCible = Convert.ToUInt64(req.Evenement.Arg_id10);
            double prixLocation = req.Evenement.Arg_id5;
            double abonnes = req.Evenement.Arg_id6;
            double remplissage = req.Evenement.Arg_id7;


            LibSVC.Equipes.Salle_SVC.simuAgrandissementSalleAccepte(Confort, IdEquipe, cout, idSalle,idVillleCible,prixLocation, abonnes,  remplissage);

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
