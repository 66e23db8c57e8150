using System;
using System.Data.SQLite;
using LibCONSTANTES.Achievements;

namespace LibMETIER.Achievements
{
    /// <summary>
    /// A success that can be unlocked (table achievement of Database/success.db): its Steam key,
    /// its kind (which names it) and the kind of icon it shows.
    /// </summary>
    public class Achievement
    {
        public string Cle { get; set; }
        public TypeDeSuccess TypeAchievement { get; set; }
        public TypeDeSuccess TypeIcone { get; set; }

        public Achievement(SQLiteDataReader reader)
        {
            Cle = Convert.ToString(reader["cle"]);
            TypeAchievement = (TypeDeSuccess)Convert.ToByte(reader["type_achievement"]);
            TypeIcone = (TypeDeSuccess)Convert.ToByte(reader["type_icone"]);
        }
    }
}
