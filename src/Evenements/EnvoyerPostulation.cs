/*
 * Handles a coach application event by handing the event's two ids to the coach application
 * analysis, with the second id passed first.
 */
using System;
using LibSVC.Equipes;
using LibSVC.Persons;
using LibMETIER.Evenements;

namespace LibSVC.Evenements
{
    public class EnvoyerPostulation : FonctionEvenement
    {
        public EnvoyerPostulation()
        {
            Nom = "envoyer_postulation";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();
            // Arg_id2 goes in the first position and Arg_id in the second, so swapping them would
            // change which id the analysis receives for each parameter.
            LibSVC.Persons.Persons_SVC.AnalyserPostulationCoach(req.Evenement.Arg_id2, req.Evenement.Arg_id);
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
