using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace LibMETIER.Competitions
{
    /// <summary>
    /// A competition (league, cup, international tournament, friendly) with its rules and phases. Built from a
    /// row of DYN_championnat (clubs) or DYN_championnat_international (national teams) by the subclasses.
    /// </summary>
    public class Competition
    {
        public Competition()
        {
            Regles = new ReglesCompetition();
            IsActive = true;
        }

        /// <summary>
        /// Reads the columns shared by both competition tables (each names its type and simulation columns); text
        /// columns are compressed when crypte is set.
        /// </summary>
        protected Competition(SQLiteDataReader r, bool crypte, string colonneType, string colonneSimulation)
        {
            Id = Convert.ToInt32(r["id"]);
            NomCompetition = LireTexte(r, "nom", crypte);
            AbrevChamp = LireTexte(r, "abrev", crypte);
            NomOrganisateur = LireTexte(r, "nom_organisateur", crypte);
            AbrevLogo = LireTexte(r, "abrev_logo", crypte);
            Sexe = Convert.ToByte(r["sexe"]);
            Reputation = Convert.ToByte(r["reputation"]);
            TypeCompetition = Convert.ToByte(r[colonneType]);
            TypeDeSimulation = Convert.ToByte(r[colonneSimulation]);
            CategorieAgeCalendrier = Convert.ToByte(r["categorie_age"]);
            IdCompetitionAssociee = Convert.ToInt32(r["id_competition_associee"]);
            TypeAssociation = Convert.ToByte(r["type_association"]);
            IsActive = Convert.ToBoolean(r["is_active"]);
            Regles = new ReglesCompetition(r);
            Regles.IdCompetition = Id;
        }

        public int Id { get; set; }
        public string NomCompetition { get; set; } = string.Empty;
        public string AbrevChamp { get; set; } = string.Empty;
        public string NomOrganisateur { get; set; } = string.Empty;
        /// <summary>File name stem of the competition's logo.</summary>
        public string AbrevLogo { get; set; } = string.Empty;
        public byte Sexe { get; set; }
        public byte Reputation { get; set; }
        /// <summary>TypeCompetition value (0 league, 2 friendly, 50 national cup...).</summary>
        public byte TypeCompetition { get; set; }
        /// <summary>0 = not played by the user (results computed quickly), otherwise the simulation kind.</summary>
        public byte TypeDeSimulation { get; set; }
        /// <summary>Country of a national league, 0 for continental or international competitions.</summary>
        public int ChampionnatPays { get; set; }
        /// <summary>CategorieAge value (0 senior, 1 youth...).</summary>
        public byte CategorieAgeCalendrier { get; set; }
        /// <summary>Level of a national league (1 = first division).</summary>
        public byte Division { get; set; }
        public bool IsActive { get; set; }
        public int IdCompetitionAssociee { get; set; }
        public byte TypeAssociation { get; set; }
        public List<CompetitionAssociee> CompetitionsAssociees { get; } = new List<CompetitionAssociee>();
        public ReglesCompetition Regles { get; set; }

        /// <summary>Records that competition is linked to this one (it names this one as its associated competition).</summary>
        public void AjouterAssociation(Competition competition)
        {
            if (!CompetitionsAssociees.Exists(u => u.IdCompetition == competition.Id))
                CompetitionsAssociees.Add(new CompetitionAssociee(competition.Id, competition.TypeAssociation));
        }

        protected static string LireTexte(SQLiteDataReader r, string colonne, bool crypte)
        {
            if (r[colonne] == DBNull.Value)
                return string.Empty;
            string texte = Convert.ToString(r[colonne]);
            return crypte ? LibTRANSVERSE.Helper.String_Utils.DecompressString(texte) : texte;
        }
    }
}
