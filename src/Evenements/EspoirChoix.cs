/*
 * Event handler named espoir_choix whose Start changes no game state and only returns a new
 * response.
 */
using LibMETIER.Evenements;
using LibMETIER.Joueurs;
using System;

namespace LibSVC.Evenements
{
    public class EspoirChoix: FonctionEvenement
    {
        public EspoirChoix()
        {
            Nom = "espoir_choix";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            // No fields are set before the response is returned.
            RepEvenement rep = new RepEvenement();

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
