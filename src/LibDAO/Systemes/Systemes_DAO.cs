using System;
using System.Collections.Generic;
using LibMETIER.Systemes;

namespace LibDAO.Systemes
{
    /// <summary>
    /// The library of offensive plays (table DYN_systemes): protection 0 for a play the user can edit, 1 for a shipped
    /// one; content holds the play's XML.
    /// </summary>
    public class Systemes_DAO
    {
        /// <summary>Every play, by name.</summary>
        public static List<DatabaseSystem> RechercherTousLesSystemes()
        {
            return BaseCourante.Executer(connexion => Requete.Lire("SELECT * FROM DYN_systemes ORDER BY nom ASC", null, r => new DatabaseSystem(r), connexion));
        }

        /// <summary>The plays of that protection, by name.</summary>
        public List<DatabaseSystem> RechercherTousLesSystemes(byte protection)
        {
            return BaseCourante.Executer(connexion => Requete.Lire("SELECT * FROM DYN_systemes WHERE protection=@protection ORDER BY nom ASC",
                new { protection }, r => new DatabaseSystem(r), connexion));
        }

        /// <summary>Saves the play: a new one (id 0) is inserted and gets the id of its row.</summary>
        public void PersisterUnSysteme(DatabaseSystem systeme)
        {
            var parametres = new
            {
                id = systeme.IdSysteme,
                nom = systeme.Nom ?? string.Empty,
                fichier = systeme.NomFichier ?? string.Empty,
                protection = systeme.Protection,
                formation = Convert.ToInt32(systeme.FormationDepart),
                defense = Convert.ToInt32(systeme.TypeDefense),
                type = systeme.TypeDeFinDuSysteme,
                tireur = systeme.JoueurQuiTire,
                content = systeme.GetXMLForDatabase()
            };
            BaseCourante.Executer(connexion =>
            {
                if (systeme.IdSysteme > 0 && Requete.Entier("SELECT COUNT(*) FROM DYN_systemes WHERE id=@id", parametres, connexion) > 0)
                    return Requete.Modifier("UPDATE DYN_systemes SET nom=@nom, fichier=@fichier, protection=@protection, formation_depart=@formation, defense=@defense, " +
                        "type=@type, player_shooting=@tireur, content=@content WHERE id=@id", parametres, connexion);
                systeme.IdSysteme = Requete.Inserer("INSERT INTO DYN_systemes (nom, fichier, protection, formation_depart, defense, type, player_shooting, content) " +
                    "VALUES (@nom, @fichier, @protection, @formation, @defense, @type, @tireur, @content)", parametres, connexion);
                return 1;
            });
        }

        public static void SupprimerUnSysteme(DatabaseSystem systeme)
        {
            BaseCourante.Executer(connexion => Requete.Modifier("DELETE FROM DYN_systemes WHERE id=@id", new { id = systeme.IdSysteme }, connexion));
        }
    }
}
