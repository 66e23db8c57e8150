/*
 * Event handler whose Start forwards the event's Arg_id to
 * Drafts_SVC.GenererJoueursInscritsALaDraft and returns an empty RepEvenement; the handler's Nom
 * and the service method share the same identifier.
 */
using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    public class GenererJoueursInscritsALaDraft : FonctionEvenement
    {
        public GenererJoueursInscritsALaDraft()
        {
            this.Nom = "GenererJoueursInscritsALaDraft";
        }

        public override RepEvenement Init(ReqEvenement req)
        {
            throw new NotImplementedException();
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();
            // Only Arg_id is read, and no SQLite connection from req is passed along.
            LibSVC.Competitions.Clubs.Drafts_SVC.GenererJoueursInscritsALaDraft(req.Evenement.Arg_id);
            return rep;
        }

        public override RepEvenement Stop(ReqEvenement req)
        {
            throw new NotImplementedException();
        }
    }
}
