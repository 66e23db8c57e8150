using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using LibCONSTANTES.Systemes;
using LibCONSTANTES.Tactiques;
using LibMETIER.Systemes.ElementsSystemes;
using LibMETIER.Systemes.ElementsSystemes.Attaque;

namespace LibMETIER.Systemes
{
    /// <summary>
    /// A play of the library (table DYN_systemes). Play holds its XML:
    /// &lt;systeme&gt;&lt;objectif joueur type x y/&gt;...&lt;/systeme&gt;, one step per line in order.
    /// </summary>
    public class DatabaseSystem
    {
        public int IdSysteme { get; set; }
        public string Nom { get; set; }
        public string NomFichier { get; set; }
        /// <summary>0 for a play the player can edit, 1 for one shipped locked.</summary>
        public byte Protection { get; set; }
        public Tactiques_CONSTANTES.OffenseFormation FormationDepart { get; set; }
        public Defenses_CONSTANTES.DefenseType TypeDefense { get; set; }
        /// <summary>0 for a plain shot, otherwise a Systemes_CONSTANTES.TypeEndingPlay.</summary>
        public int TypeDeFinDuSysteme { get; set; }
        /// <summary>Position (1-5) of the player who takes the final shot.</summary>
        public int JoueurQuiTire { get; set; }
        public string Play { get; set; } = string.Empty;
        public List<ObjectifARealiser> Objectifs { get; } = new List<ObjectifARealiser>();

        public DatabaseSystem(SQLiteDataReader reader)
        {
            IdSysteme = Convert.ToInt32(reader["id"]);
            Nom = Convert.ToString(reader["nom"]);
            NomFichier = Convert.ToString(reader["fichier"]);
            Protection = Convert.ToByte(reader["protection"]);
            FormationDepart = (Tactiques_CONSTANTES.OffenseFormation)Convert.ToByte(reader["formation_depart"]);
            TypeDefense = (Defenses_CONSTANTES.DefenseType)Convert.ToByte(reader["defense"]);
            TypeDeFinDuSysteme = Convert.ToInt32(reader["type"]);
            JoueurQuiTire = Convert.ToInt32(reader["player_shooting"]);
            Play = Convert.ToString(reader["content"]);
            LireLesObjectifs();
        }

        /// <summary>Reads the steps from Play, then the shooter and the ending from the last step.</summary>
        public void FinaliserLeChargementDuSysteme()
        {
            LireLesObjectifs();
            ObjectifARealiser dernier = Objectifs.LastOrDefault();
            if (dernier == null)
                return;
            JoueurQuiTire = dernier.Joueur;
            TypeDeFinDuSysteme = dernier.ElementDESystemeAAccomplir is Penetration ? (int)Systemes_CONSTANTES.TypeEndingPlay.Penetration : 0;
        }

        /// <summary>Last step done by the player, null when the player has none.</summary>
        public ObjectifARealiser GetLastObjectif(int joueur)
        {
            return Objectifs.LastOrDefault(o => o.Joueur == joueur);
        }

        /// <summary>The play's XML rebuilt from its steps (Play as is when it has none).</summary>
        public string GetXMLForDatabase()
        {
            if (Objectifs.Count == 0)
                return Play;
            return new XElement("systeme", Objectifs.Select(o => o.ElementDESystemeAAccomplir.VersXml(o.Joueur))).ToString(SaveOptions.DisableFormatting);
        }

        private void LireLesObjectifs()
        {
            Objectifs.Clear();
            if (string.IsNullOrWhiteSpace(Play))
                return;
            foreach (XElement e in XElement.Parse(Play).Elements("objectif"))
            {
                var cible = new Position(float.Parse((string)e.Attribute("x") ?? "0", CultureInfo.InvariantCulture), float.Parse((string)e.Attribute("y") ?? "0", CultureInfo.InvariantCulture));
                ElementSysteme element = (string)e.Attribute("type") == "penetration" ? (ElementSysteme)new Penetration(cible) : new Deplacement(cible);
                Objectifs.Add(new ObjectifARealiser((int)e.Attribute("joueur"), element));
            }
        }
    }
}
