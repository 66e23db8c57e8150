using System;
using System.Data.SQLite;
using LibMETIER.Equipes.Salle;

namespace LibMETIER.Equipes.Clubs
{
    /// <summary>
    /// A club team (table DYN_equipe): league, budget, arena, recruitment type and link to its parent club.
    /// </summary>
    public class EquipeClub : Equipe
    {
        /// <summary>Values of TypeRecrutement: European-style and NBA-style recruitment (2 is a youth team).</summary>
        public const byte c_RECRUTEMENT_LNB = 0;
        public const byte c_RECRUTEMENT_NBA = 1;

        public int ChampionnatId { get; set; }
        /// <summary>0 for a senior team, otherwise the age category of the youth calendar.</summary>
        public byte CategorieAgeCalendrier { get; set; }
        public byte TypeRecrutement { get; set; }
        public int Budget { get; set; }
        public int MasseSalariale { get; set; }
        /// <summary>Id of the parent club for a youth team or a reserve, 0 otherwise.</summary>
        public int IdEquipeAssociee { get; set; }
        public byte TypeAssociation { get; set; }
        /// <summary>Age limit of a youth team (0: none).</summary>
        public byte AgeMax { get; set; }
        public float RenomeeNationale { get; set; }
        public string President { get; set; } = string.Empty;
        public int IdVille { get; set; }
        public int IdSalle { get; set; }
        public int CapaciteSalle { get; set; }
        public SalleXML Salle { get; set; }
        public int NbUSA { get; set; }
        public int NbEtrangers { get; set; }

        /// <summary>The empty placeholder team kept at index 0 of the club store.</summary>
        public EquipeClub()
        {
        }

        /// <summary>Reads a DYN_equipe row; the arena is attached afterwards.</summary>
        public EquipeClub(SQLiteDataReader reader)
        {
            IdEquipe = Convert.ToInt32(reader["id_equipe"]);
            NomEquipeDefault = Convert.ToString(reader["nom_equipe"]);
            NomCourtEquipeDefault = Convert.ToString(reader["nom_court_equipe"]);
            AbrevNomDefault = Convert.ToString(reader["abrev_nom"]);
            AbrevLogo = Convert.ToString(reader["abrev_logo"]);
            Sexe = Convert.ToByte(reader["sexe"]);
            PaysId = Convert.ToInt32(reader["pays_id"]);
            ChampionnatId = Convert.ToInt32(reader["championnat_id"]);
            Conference = Convert.ToInt32(reader["conference"]);
            CategorieAgeCalendrier = Convert.ToByte(reader["categorie_age_calendrier"]);
            TypeRecrutement = Convert.ToByte(reader["type_recrutement"]);
            IdEquipeAssociee = Convert.ToInt32(reader["equipe_associee"]);
            TypeAssociation = Convert.ToByte(reader["type_association"]);
            AgeMax = Convert.ToByte(reader["age_max"]);
            Budget = Convert.ToInt32(reader["budget"]);
            MasseSalariale = Convert.ToInt32(reader["masse_salariale"]);
            Renomee = Convert.ToSingle(reader["renomee"]);
            RenomeeNationale = Convert.ToSingle(reader["renomee_nationale"]);
            President = Convert.ToString(reader["president"]);
            IdVille = Convert.ToInt32(reader["id_ville"]);
            IdSalle = Convert.ToInt32(reader["id_salle"]);
            CapaciteSalle = Convert.ToInt32(reader["capacite_salle"]);
            CouleurHome = Convert.ToInt32(reader["couleur_home"]);
            CouleurAway = Convert.ToInt32(reader["couleur_away"]);
            Ennemie1 = Convert.ToInt32(reader["ennemie1"]);
            Ennemie2 = Convert.ToInt32(reader["ennemie2"]);
            OffensiveCohesion = Convert.ToSingle(reader["cohesion_offensive"]);
            DefensiveCohesion = Convert.ToSingle(reader["cohesion_defensive"]);
            EstEnVacances = Convert.ToBoolean(reader["en_vacances"]);
            // joue holds the simulation type of the team's league; 0 means the team is not simulated.
            IsEquipeActive = Convert.ToInt32(reader["joue"]) != 0;
        }
    }
}
