/*
 * Reads and writes the club rows of the career database. A column list and a placeholder list,
 * kept as two constants in the same order, serve every full-row insert, and Parametres fills each
 * placeholder, compressing the name fields when the open database is flagged. Reading decompresses
 * those same fields only when the caller asks and the flag is set, and it attaches arenas from a
 * map the caller supplies. The other methods are single UPDATE or DELETE statements on one club or
 * on all clubs.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LibBDD;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Salle;
using LibTRANSVERSE.Helper;

namespace LibDAO.Equipes.Clubs
{
    /// <summary>
    /// Clubs of the career (table DYN_equipe). In a save flagged as compressed the names are stored through
    /// String_Utils.CompressString.
    /// </summary>
    public class EquipeClub_DAO
    {
        /// <summary>
        /// Colonnes and Valeurs must list the same fields in the same order, and Parametres must
        /// supply every placeholder; a new column needs all three. id_equipe is left out so
        /// AjouterEquipeClub can choose between an explicit id and a generated one.
        /// </summary>
        private const string Colonnes = "nom_equipe, nom_court_equipe, abrev_nom, abrev_logo, sexe, pays_id, championnat_id, conference, " +
            "categorie_age_calendrier, type_recrutement, equipe_associee, type_association, age_max, budget, masse_salariale, renomee, " +
            "renomee_nationale, president, id_ville, id_salle, capacite_salle, couleur_home, couleur_away, ennemie1, ennemie2, " +
            "cohesion_offensive, cohesion_defensive, en_vacances, joue";

        private const string Valeurs = "@nom, @nom_court, @abrev, @abrev_logo, @sexe, @pays, @championnat, @conference, @categorie, @recrutement, " +
            "@associee, @association, @age_max, @budget, @masse, @renomee, @renomee_nationale, @president, @ville, @salle, @capacite, " +
            "@home, @away, @ennemie1, @ennemie2, @cohesion_off, @cohesion_def, @vacances, @joue";

        /// <summary>
        /// Every club; each one gets its arena from <paramref name="salles"/> (by id_salle) when given.
        /// With decompresserLesNoms, the names of a compressed save are read back in clear.
        /// </summary>
        public static List<EquipeClub> RechercherToutesLesEquipes(Dictionary<int, SalleXML> salles, bool decompresserLesNoms)
        {
            // The flag is checked once per call, not per row, and not at all when no decompression
            // is asked for.
            bool compresse = decompresserLesNoms && EstCeQueLaBaseEstCompressee();
            return Requete.Lire("SELECT * FROM DYN_equipe ORDER BY id_equipe", null, r =>
            {
                var equipe = new EquipeClub(r);
                if (compresse)
                {
                    // Decompresses the same four fields Parametres compresses (full name, short
                    // name, abbreviation, president).
                    equipe.NomEquipeDefault = String_Utils.DecompressString(equipe.NomEquipeDefault, "RechercherToutesLesEquipes");
                    equipe.NomCourtEquipeDefault = String_Utils.DecompressString(equipe.NomCourtEquipeDefault, "RechercherToutesLesEquipes");
                    equipe.AbrevNomDefault = String_Utils.DecompressString(equipe.AbrevNomDefault, "RechercherToutesLesEquipes");
                    equipe.President = String_Utils.DecompressString(equipe.President, "RechercherToutesLesEquipes");
                }
                // A club whose id_salle is missing from the map, or any club when the map is null,
                // keeps the Salle it was built with.
                if (salles != null && salles.TryGetValue(equipe.IdSalle, out SalleXML salle))
                    equipe.Salle = salle;
                return equipe;
            });
        }

        public static string RechercherAbrevLogo(int id_equipe)
        {
            // A club that does not exist or has a NULL logo gives an empty string.
            return Convert.ToString(Requete.Valeur("SELECT abrev_logo FROM DYN_equipe WHERE id_equipe=@id", new { id = id_equipe })) ?? string.Empty;
        }

        public static List<int> RechercherEquipeIdParChampionnat(int id_championnat)
        {
            // Ids only, in ascending order.
            return Requete.Lire("SELECT id_equipe FROM DYN_equipe WHERE championnat_id=@id ORDER BY id_equipe", new { id = id_championnat },
                r => Convert.ToInt32(r["id_equipe"]));
        }

        /// <summary>Smallest budget of the clubs of the championship (0 when it has none).</summary>
        public static int RechercherPlusPetitBudget(int id_championnat)
        {
            // Clubs with a budget of 0 or less are left out, so they cannot pull the minimum down.
            return Requete.Entier("SELECT MIN(budget) FROM DYN_equipe WHERE championnat_id=@id AND budget>0", new { id = id_championnat });
        }

        /// <summary>Inserts a club made in the editor; a club without id gets the new row's id.</summary>
        public static void AjouterEquipeClub(EquipeClub equipe)
        {
            // A positive id is written explicitly with a plain INSERT, so an existing row with
            // that id is not replaced by this statement; otherwise the generated id is stored on
            // the club.
            if (equipe.IdEquipe > 0)
                Requete.Modifier("INSERT INTO DYN_equipe (id_equipe, " + Colonnes + ") VALUES (@id, " + Valeurs + ")", Parametres(equipe));
            else
                equipe.IdEquipe = Requete.Inserer("INSERT INTO DYN_equipe (" + Colonnes + ") VALUES (" + Valeurs + ")", Parametres(equipe));
        }

        /// <summary>
        /// Writes the whole club over its row (the user's new club takes the place of an existing one); the
        /// simulation type of a club already in the table (joue) is kept.
        /// </summary>
        public static void CreerEquipeClub(EquipeClub equipe)
        {
            // The subquery reads joue from the club's current row before the replace happens.
            // Example: the stored joue is 1 and IsEquipeActive is false, so 1 is kept; for an id
            // not in the table the subquery yields NULL and COALESCE falls back to the club's own
            // flag, 0.
            string valeurs = Valeurs.Replace("@joue", "COALESCE((SELECT joue FROM DYN_equipe WHERE id_equipe=@id), @joue)");
            // INSERT OR REPLACE overwrites every listed column of an existing row with that id,
            // joue excepted as above.
            Requete.Modifier("INSERT OR REPLACE INTO DYN_equipe (id_equipe, " + Colonnes + ") VALUES (@id, " + valeurs + ")", Parametres(equipe));
        }

        /// <summary>Releases every player of the club and empties its line-up.</summary>
        public static void EnleverLesJoueursDeLEquipe(EquipeClub equipe)
        {
            // Players are detached with team_id 0, not deleted, and the line-up rows go next;
            // clearing ListeJoueurs afterwards keeps the object in step with the tables.
            Requete.Modifier("UPDATE DYN_joueur SET team_id=0 WHERE team_id=@id", new { id = equipe.IdEquipe });
            Requete.Modifier("DELETE FROM DYN_composition WHERE id_equipe=@id", new { id = equipe.IdEquipe });
            equipe.ListeJoueurs.Clear();
        }

        public static void ChangerLeStatutDeVacancesDUneEquipe(int id_equipe, bool en_vacances)
        {
            // Stored as 1 or 0.
            Requete.Modifier("UPDATE DYN_equipe SET en_vacances=@vacances WHERE id_equipe=@id", new { vacances = en_vacances ? 1 : 0, id = id_equipe });
        }

        public static void MettreToutesLesEquipesEnVacances()
        {
            // No WHERE clause, so every club row is set.
            Requete.Modifier("UPDATE DYN_equipe SET en_vacances=1", null);
        }

        public static void ModifierChampionnatEquipeClub(int id_equipe, int id_competition)
        {
            Requete.Modifier("UPDATE DYN_equipe SET championnat_id=@championnat WHERE id_equipe=@id", new { championnat = id_competition, id = id_equipe });
        }

        public static void ModifierCouleursEquipe(LibMETIER.Equipes.Equipe equipe)
        {
            // Writes to DYN_equipe only, whatever the concrete type of the team passed.
            Requete.Modifier("UPDATE DYN_equipe SET couleur_home=@home, couleur_away=@away WHERE id_equipe=@id",
                new { home = equipe.CouleurHome, away = equipe.CouleurAway, id = equipe.IdEquipe });
        }

        public static void UpdateIDArena(int id_equipe, int id_salle)
        {
            Requete.Modifier("UPDATE DYN_equipe SET id_salle=@salle WHERE id_equipe=@id", new { salle = id_salle, id = id_equipe });
        }

        /// <summary>Deletes the youth and reserve teams whose parent club no longer exists.</summary>
        public static void SupprimerLesEquipesEspoirsDontLEquipeProEstInexistante()
        {
            // equipe_associee>0 spares clubs with no parent (0); any other club whose parent id
            // matches no row is deleted.
            Requete.Modifier("DELETE FROM DYN_equipe WHERE equipe_associee>0 AND equipe_associee NOT IN (SELECT id_equipe FROM DYN_equipe)", null);
        }

        private static bool EstCeQueLaBaseEstCompressee()
        {
            // The finally block runs the reset whenever Item2 of the returned infos is set, also
            // when IsDatabaseCrypted throws.
            DatabaseInfos infos = Connexion_Bdd.getCurrentSQLiteConnection();
            try
            {
                return Connexion_Bdd.IsDatabaseCrypted(infos.Item1);
            }
            finally
            {
                if (infos.Item2)
                    Connexion_Bdd.resetCurrentSQLiteConnection();
            }
        }

        private static object Parametres(EquipeClub e)
        {
            // Checked on each call, so every insert or overwrite follows the database currently
            // open.
            bool compresse = EstCeQueLaBaseEstCompressee();
            // With the flag off, names pass through unchanged.
            Func<string, string> nom = s => compresse ? String_Utils.CompressString(s) : s;
            // A null logo or president is stored as an empty string (the president after
            // compression when the flag is set), and booleans become 1 or 0; id is used only by
            // the statements that write it.
            return new
            {
                id = e.IdEquipe,
                nom = nom(e.NomEquipe),
                nom_court = nom(e.NomCourtEquipe),
                abrev = nom(e.AbrevNom),
                abrev_logo = e.AbrevLogo ?? string.Empty,
                sexe = e.Sexe,
                pays = e.PaysId,
                championnat = e.ChampionnatId,
                conference = e.Conference,
                categorie = e.CategorieAgeCalendrier,
                recrutement = e.TypeRecrutement,
                associee = e.IdEquipeAssociee,
                association = e.TypeAssociation,
                age_max = e.AgeMax,
                budget = e.Budget,
                masse = e.MasseSalariale,
                renomee = e.Renomee,
                renomee_nationale = e.RenomeeNationale,
                president = nom(e.President ?? string.Empty),
                ville = e.IdVille,
                salle = e.IdSalle,
                capacite = e.CapaciteSalle,
                home = e.CouleurHome,
                away = e.CouleurAway,
                ennemie1 = e.Ennemie1,
                ennemie2 = e.Ennemie2,
                cohesion_off = e.OffensiveCohesion,
                cohesion_def = e.DefensiveCohesion,
                vacances = e.EstEnVacances ? 1 : 0,
                joue = e.IsEquipeActive ? 1 : 0
            };
        }
    }
}
