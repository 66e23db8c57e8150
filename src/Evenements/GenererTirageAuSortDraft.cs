/*
 * Event handler whose Start passes the event's Arg_id to Drafts_SVC.GenererTirageAuSortDraft and
 * returns an empty RepEvenement.
 */
using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    public class GenererTirageAuSortDraft : FonctionEvenement
    {
        public GenererTirageAuSortDraft()
        {
            this.Nom = "GenererTirageAuSortDraft";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();
            // The second argument is fixed to true here; the event carries no value for it.
            LibSVC.Competitions.Clubs.Drafts_SVC.GenererTirageAuSortDraft(req.Evenement.Arg_id, true);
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
