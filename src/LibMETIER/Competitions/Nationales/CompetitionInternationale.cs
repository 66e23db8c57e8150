using System;
using System.Data.SQLite;

namespace LibMETIER.Competitions.Nationales
{
    /// <summary>National-team competition (row of DYN_championnat_international).</summary>
    public class CompetitionInternationale : Competition
    {
        public CompetitionInternationale(SQLiteDataReader r, SQLiteConnection connexion)
            : base(r, false, "type_competition", "type_simulation")
        {
            Type = Convert.ToInt32(r["type"]);
            IdContinent = Convert.ToInt32(r["id_continent"]);
            Frequence = Convert.ToByte(r["frequence"]);
            GenerateScheduleOnJuly1st = Convert.ToBoolean(r["generate_schedule_on_july_1st"]);
            AUnPaysOrganisateur = Convert.ToBoolean(r["a_un_pays_organisateur"]);
            Regles.Charger(connexion);
        }

        /// <summary>Family of the tournament (World Cup, continental cup...): qualifiers share the Type of their tournament.</summary>
        public int Type { get; set; }
        /// <summary>Continent of a continental tournament, 0 for worldwide ones.</summary>
        public int IdContinent { get; set; }
        /// <summary>Played every Frequence years.</summary>
        public byte Frequence { get; set; }
        public bool GenerateScheduleOnJuly1st { get; set; }
        public bool AUnPaysOrganisateur { get; set; }
    }
}
