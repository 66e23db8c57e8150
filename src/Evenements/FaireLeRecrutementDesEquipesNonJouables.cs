/*
 * Runs recruitment for the non-playable teams through GestionContrats, then the youth-team
 * assignment, in that order, and returns an empty response.
 */
namespace LibSVC.Evenements
{
    using System.Runtime.CompilerServices;
    using LibMETIER.Evenements;
    using LibSVC.Contrats;

    public class FaireLeRecrutementDesEquipesNonJouables : FonctionEvenement
    {
        // Methods
        public FaireLeRecrutementDesEquipesNonJouables()
        {
            this.Nom = "faireLeRecrutementDesEquipesNonJouables";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement repEvenement = new RepEvenement();
            GestionContrats.FaireLeRecrutementDesEquipesNonJouables();
            // Runs after recruitment, so it sees whatever that step changed; its arguments true,
            // true and null are fixed.
            GestionContrats.FaireLAffectationDesEquipesDeJeunes(true, true, null);
            return repEvenement;
        }
    }
}
