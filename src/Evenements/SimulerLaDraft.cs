using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    /// <summary>
    /// Handler for "SimulerLaDraft": the draft is shown; the user's screen runs it when he holds an NBA team,
    /// otherwise it is simulated here first.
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
            if (!LibSVC.Equipes.EquipesClubs_SVC.EquipeAppartenantAuChampNBA(LibMEMOIRE.Partie.Partie_Memoire.Equipe_id))
                LibSVC.Competitions.Clubs.Drafts_SVC.SimulerLaDraft(LibSVC.Competitions.Competitions_SVC.RechercherCompetitionParId(req.Evenement.Arg_id), true);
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
