/*
 * Finishes works by passing five event arguments to Evenements_SVC.FinirDesTravaux, then sends
 * message 139, dated with the current game date, with Arg_id among its numeric arguments.
 */
namespace LibSVC.Evenements
{
    using System.Runtime.CompilerServices;
    using LibMEMOIRE.Partie;
    using LibMETIER.Evenements;
    using LibSVC.Messageries;
    using LibLOCA;

    public class FinDesTravaux : FonctionEvenement
    {
        // Methods
        public FinDesTravaux()
        {
            this.Nom = "finDesTravaux";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement repEvenement = new RepEvenement();
            Evenements_SVC.FinirDesTravaux(req.Evenement.Arg_id, req.Evenement.Arg_id2, req.Evenement.Arg_id4, req.Evenement.Arg_id5, req.Evenement.Arg_id10);
            // Sent only after FinirDesTravaux returns; here the subject is a plain resource string
            // with no placeholder replaced.
            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), Localisation.GetStringFromResources("SUJET_MESSAGE_139"), 139, 0, req.Evenement.Arg_id, 0, 0, 0, 0, 0, 0, 0);
            return repEvenement;
        }
    }
}
