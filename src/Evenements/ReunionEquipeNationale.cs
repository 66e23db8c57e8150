/*
 * Event handler whose Start looks up a national team by the event's Arg_id and passes the
 * resulting object to EquipesNationales_SVC.FaireLaReunionDeLEquipe. It then returns an empty
 * RepEvenement.
 */
using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    public class ReunionEquipeNationale : FonctionEvenement
    {
        public ReunionEquipeNationale()
        {
            this.Nom = "reunion_equipe_nationale";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();
            // The lookup result is passed straight on with no check, so whatever
            // RechercherEquipeNationaleParId returns for an unknown id reaches
            // FaireLaReunionDeLEquipe.
            LibSVC.Equipes.EquipesNationales_SVC.FaireLaReunionDeLEquipe(LibSVC.Equipes.EquipesNationales_SVC.RechercherEquipeNationaleParId(req.Evenement.Arg_id));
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
