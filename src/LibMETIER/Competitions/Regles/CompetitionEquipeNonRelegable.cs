using System;
using System.Data.SQLite;
using LibMETIER.Classements;

namespace LibMETIER.Competitions.Regles
{
    /// <summary>Team of a league that may not be promoted and/or relegated (table STA_competition_equipe_non_relegable).</summary>
    public class CompetitionEquipeNonRelegable
    {
        public CompetitionEquipeNonRelegable(SQLiteDataReader r)
        {
            IdCompetition = Convert.ToInt32(r["id_competition"]);
            IdEquipe = Convert.ToInt32(r["id_equipe"]);
            PeutMonter = Convert.ToBoolean(r["peut_monter"]);
            PeutDescendre = Convert.ToBoolean(r["peut_descendre"]);
        }

        public int IdCompetition { get; set; }
        public int IdEquipe { get; set; }
        public bool PeutMonter { get; set; }
        public bool PeutDescendre { get; set; }

        /// <summary>Whether the team may move in the direction type (TypeRelegationPromotion value).</summary>
        public bool EstCeQueLEquipePeutMonterOuDescendre(byte type)
            => EstCeQueLEquipePeutMonterOuDescendre(type == (byte)TypeRelegationPromotion.Promotion);

        /// <summary>Whether the team may go up (monter true) or down.</summary>
        public bool EstCeQueLEquipePeutMonterOuDescendre(bool monter) => monter ? PeutMonter : PeutDescendre;
    }
}
