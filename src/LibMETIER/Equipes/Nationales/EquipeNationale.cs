/*
 * Builds a national team either empty or from one row of its table, copying the shared team
 * columns into the Equipe base and adding the squad flags; PaysAssocie and IdBiggestArena are not
 * read from the row and keep their defaults until assigned.
 */
using System;
using System.Data.SQLite;
using LibMETIER.Geographie;

namespace LibMETIER.Equipes.Nationales
{
    /// <summary>
    /// A national team (table DYN_equipe_nationale) and the state of its current squad.
    /// </summary>
    public class EquipeNationale : Equipe
    {
        public Pays PaysAssocie { get; set; }
        /// <summary>True while the squad is gathered.</summary>
        public bool EstEnSelection { get; set; }
        /// <summary>
        /// Starts true, so a team built with the parameterless constructor allows squad changes.
        /// </summary>
        public bool EstCeQueLEffectifEstModifiable { get; set; } = true;
        public int IdBiggestArena { get; set; }

        public EquipeNationale()
        {
        }

        /// <summary>Reads a DYN_equipe_nationale row.</summary>
        public EquipeNationale(SQLiteDataReader reader)
        {
            IdEquipe = Convert.ToInt32(reader["id_equipe"]);
            // Stored as the default names, so a custom NomEquipe, NomCourtEquipe or AbrevNom set
            // later still takes precedence.
            NomEquipeDefault = Convert.ToString(reader["nom_equipe"]);
            NomCourtEquipeDefault = Convert.ToString(reader["nom_court_equipe"]);
            AbrevNomDefault = Convert.ToString(reader["abrev_nom"]);
            AbrevLogo = Convert.ToString(reader["abrev_logo"]);
            Sexe = Convert.ToByte(reader["sexe"]);
            PaysId = Convert.ToInt32(reader["pays_id"]);
            Renomee = Convert.ToSingle(reader["renomee"]);
            CouleurHome = Convert.ToInt32(reader["couleur_home"]);
            CouleurAway = Convert.ToInt32(reader["couleur_away"]);
            Ennemie1 = Convert.ToInt32(reader["ennemie1"]);
            Ennemie2 = Convert.ToInt32(reader["ennemie2"]);
            // The cohesion setters clamp to 0-100 and turn NaN into 0, so an out-of-range column
            // value is corrected here.
            OffensiveCohesion = Convert.ToSingle(reader["cohesion_offensive"]);
            DefensiveCohesion = Convert.ToSingle(reader["cohesion_defensive"]);
            EstEnSelection = Convert.ToBoolean(reader["en_selection"]);
            EstCeQueLEffectifEstModifiable = Convert.ToBoolean(reader["effectif_modifiable"]);
            IsEquipeActive = Convert.ToBoolean(reader["active"]);
        }
    }
}
