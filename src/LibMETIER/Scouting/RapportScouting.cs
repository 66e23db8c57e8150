using System;
using System.Collections.Generic;
using LibMETIER.Scouting.Items;

namespace LibMETIER.Scouting
{
    /// <summary>
    /// A scout's report on a player: estimated level, potential, injury proneness, interests and mental notes, plus remarks.
    /// </summary>
    public class RapportScouting
    {
        public int Id { get; set; }
        public int IdJoueur { get; set; }
        public int IdScout { get; set; }
        /// <summary>Player's team when the report was made.</summary>
        public int IdEquipe { get; set; }
        /// <summary>Country of the scouting mission that produced the report (0 for a single observation).</summary>
        public int IdPays { get; set; }
        public DateTime DateRapport { get; set; }
        /// <summary>Number of reports already made on the player; more reports mean smaller estimate errors.</summary>
        public int Nb { get; set; }
        public bool IsRapportAutomatique { get; set; }

        /// <summary>Estimated level (average) of the player.</summary>
        public float NiveauJoueur { get; set; }
        /// <summary>Estimated potential, from 1 to 20.</summary>
        public int Potentiel { get; set; }
        /// <summary>Estimated injury frequency, from 1 to 20.</summary>
        public int FrequenceBlessure { get; set; }

        public byte InteretVille { get; set; }
        public byte InteretArgent { get; set; }
        public byte InteretRenomee { get; set; }

        /// <summary>Estimated mental notes, from 1 to 20.</summary>
        public byte MentalBesoinSocial { get; set; }
        public byte MentalComprehension { get; set; }
        public byte MentalConfiance { get; set; }
        public byte MentalSociabilite { get; set; }
        public byte MentalPatience { get; set; }
        public byte MentalDiplomatie { get; set; }
        public byte MentalTravail { get; set; }

        public List<ItemScouting> Items { get; set; } = new List<ItemScouting>();
    }
}
