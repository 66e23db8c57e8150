using System;

namespace LibMETIER.Online.OffLineStorage
{
    /// <summary>
    /// Pending "career created" request.
    /// </summary>
    [Serializable]
    public class CreationPartie : InformationEchouee
    {
        public string _nomPartie;
        public int _idEquipeClub;
        public int _idChampionnat;
        public int _idEquipeNationale;
        public string date_start;

        /// <summary>
        /// The class is [Serializable], so fields are serialized by name; renaming one can stop
        /// previously stored requests from loading.
        /// </summary>
        public CreationPartie(string nomPartie, int idEquipeClub, int idChampionnat, int idEquipeNationale, string date_start)
        {
            _nomPartie = nomPartie;
            _idEquipeClub = idEquipeClub;
            _idChampionnat = idChampionnat;
            _idEquipeNationale = idEquipeNationale;
            this.date_start = date_start;
        }
    }
}
