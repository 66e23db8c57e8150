/*
 * Event function that starts a new country observation report through Scouting_SVC and returns an
 * empty response.
 */
namespace LibSVC.Evenements
{
    using System.Runtime.CompilerServices;
    using LibMEMOIRE.Partie;
    using LibMETIER.Joueurs;
    using LibMETIER.Evenements;
    using LibSVC.Design;
    using LibSVC.Evenements;
    using LibSVC.Joueurs;
    using LibSVC.Messageries;
    using LibSVC.Scouting;

    public class NouveauRapportObservationPays : FonctionEvenement
    {
        // Methods
        public NouveauRapportObservationPays()
        {
            this.Nom = "nouveau_rapport_observation_pays";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement repEvenement = new RepEvenement();
            // Only Arg_id2 is read; Arg_id and the other arguments are ignored.
            Scouting_SVC.Nouveau_rapport_observation_pays(req.Evenement.Arg_id2);
            return repEvenement;
        }
    }
}
