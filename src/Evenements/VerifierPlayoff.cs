/*
 * Event handler whose Start forwards seven event slots to Competitions_SVC.VerifierPlay and
 * returns an empty RepEvenement.
 */
using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    public class VerifierPlayoff : FonctionEvenement
    {
        public VerifierPlayoff()
        {
            this.Nom = "verifyplayoff";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();
            // The slots go in the order Arg_id, Arg_id2, Arg_id3, Arg_id5, Arg_id7, Arg_id9,
            // Arg_id6. Arg_id4 and Arg_id8 are skipped and Arg_id6 comes last, so parameter
            // positions do not follow slot numbers.
            LibSVC.Competitions.Competitions_SVC.VerifierPlay(req.Evenement.Arg_id, req.Evenement.Arg_id2, req.Evenement.Arg_id3, req.Evenement.Arg_id5, req.Evenement.Arg_id7, req.Evenement.Arg_id9, req.Evenement.Arg_id6);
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
