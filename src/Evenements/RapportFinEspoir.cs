/*
 * Event handler whose Start calls Scouting_SVC.Rapport_Fin_espoir with the request's SQLite
 * connection and the event's Arg_id, then returns an empty RepEvenement.
 */
using System;
using LibMETIER.Evenements;
using LibSVC;

namespace LibSVC.Evenements
{
    public class RapportFinEspoir : FonctionEvenement
    {
        public RapportFinEspoir()
        {
            this.Nom = "rapport_espoir_fin";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();
            // Here the connection comes first and the id second, the reverse of the transfer
            // handlers, which append the connection last.
            LibSVC.Scouting.Scouting_SVC.Rapport_Fin_espoir(req.SQLiteConnection, req.Evenement.Arg_id);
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
