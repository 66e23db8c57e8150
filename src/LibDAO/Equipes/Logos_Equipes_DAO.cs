/*
 * Saves and restores a club's generated logo as a single row of DYN_logo_equipe, found again by
 * id_equipe. Layers are stored as resource ids. On write, Id turns a missing layer into 0. On
 * read, Ressource turns 0 back into null and looks any positive id up through
 * Ressources_Generation_Images_DAO.
 */
using System;
using System.Collections.Generic;
using LibDAO.Images;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Images;

namespace LibDAO.Equipes
{
    /// <summary>
    /// Generated logo of a club (table DYN_logo_equipe): its two colours and the image resources it is made of
    /// (0 for a missing layer), with the date it was made.
    /// </summary>
    public class Logos_Equipes_DAO
    {
        /// <summary>Stores the logo, replacing the club's previous one.</summary>
        public static void AjouterLogoEquipe(LogoEquipe logo, DateTime date)
        {
            // Only the first two colours are stored. With Couleurs = [5] the row gets home 5 and
            // away 0, an empty list stores 0 for both, and a third colour is dropped.
            Requete.Modifier("INSERT OR REPLACE INTO DYN_logo_equipe (id_equipe, couleur_home, couleur_away, id_forme, id_motif, id_outline, id_symbole, date) " +
                "VALUES (@equipe, @home, @away, @forme, @motif, @outline, @symbole, @date)", new
                {
                    equipe = logo.IdEquipe,
                    home = logo.Couleurs.Count > 0 ? logo.Couleurs[0] : 0,
                    away = logo.Couleurs.Count > 1 ? logo.Couleurs[1] : 0,
                    forme = Id(logo.Forme),
                    motif = Id(logo.Motif),
                    outline = Id(logo.Outline),
                    symbole = Id(logo.Symbole),
                    date
                });
        }

        /// <summary>The club's logo with its layers (null when it has none).</summary>
        public static LogoEquipe RechercherLogoEquipe(int id_equipe)
        {
            // Maps the first matching row into an anonymous object. The check below treats a null
            // result as a club without a stored logo.
            var ligne = Requete.Premier("SELECT * FROM DYN_logo_equipe WHERE id_equipe=@equipe", new { equipe = id_equipe }, r => new
            {
                home = Convert.ToInt32(r["couleur_home"]),
                away = Convert.ToInt32(r["couleur_away"]),
                forme = Convert.ToInt32(r["id_forme"]),
                motif = Convert.ToInt32(r["id_motif"]),
                outline = Convert.ToInt32(r["id_outline"]),
                symbole = Convert.ToInt32(r["id_symbole"])
            });
            if (ligne == null)
                return null;
            // Couleurs always comes back with two entries, so a logo saved with one colour is read
            // back as [home, 0].
            return new LogoEquipe(id_equipe)
            {
                Couleurs = new List<int> { ligne.home, ligne.away },
                Forme = Ressource(ligne.forme),
                Motif = Ressource(ligne.motif),
                Outline = Ressource(ligne.outline),
                Symbole = Ressource(ligne.symbole)
            };
        }

        public static void SupprimerLogoEquipe(LogoEquipe logo)
        {
            Requete.Modifier("DELETE FROM DYN_logo_equipe WHERE id_equipe=@equipe", new { equipe = logo.IdEquipe });
        }

        public static void SupprimerTousLesLogosEquipes()
        {
            Requete.Modifier("DELETE FROM DYN_logo_equipe", null);
        }

        /// <summary>
        /// Writes 0 for an absent layer, the value Ressource reads back as null.
        /// </summary>
        private static int Id(RessourceGenerationImage ressource)
        {
            return ressource == null ? 0 : ressource.Id;
        }

        private static RessourceGenerationImage Ressource(int id)
        {
            // Ids of 0 or below skip the lookup entirely. A positive id goes to
            // RechercherRessourceParId, whose summary gives null for an absent id.
            return id > 0 ? Ressources_Generation_Images_DAO.RechercherRessourceParId(id) : null;
        }
    }
}
