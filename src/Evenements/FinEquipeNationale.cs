/*
 * Event handler whose Start passes the event's Arg_id to EquipesNationales_SVC.FinDuRassemblement
 * and returns an empty RepEvenement. Unlike the transfer handlers, it does not hand on the
 * request's SQLite connection.
 */
using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    public class FinEquipeNationale : FonctionEvenement
    {

        public override RepEvenement Init(ReqEvenement req)
        {
            throw new NotImplementedException();
        }

        public FinEquipeNationale()
        {
            // Nom is inherited from FonctionEvenement and is set here to this handler's fixed
            // name.
            this.Nom = "fin_equipe_nationale";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();
            LibSVC.Equipes.EquipesNationales_SVC.FinDuRassemblement(req.Evenement.Arg_id);
            return rep;
        }

        public override RepEvenement Stop(ReqEvenement req)
        {
            throw new NotImplementedException();
        }
    }
}
