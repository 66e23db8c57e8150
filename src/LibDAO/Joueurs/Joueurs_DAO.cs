/*
 * Reads and writes players in DYN_joueur as Joueur objects and their parts (civil status,
 * aptitudes, attributes, state, mental), along with the per-player display of notes and the random
 * names drawn for new players. Reads go through Joueurs, which appends a caller's WHERE text to
 * one SELECT and maps each row with Lire at a given date. The full searches then attach cursus,
 * languages, affinities and morale factors in AvecLeursListes. The attribute columns are named
 * once in ColonnesAttributs, which the loaders and writers index by attribute type. Multi-table
 * deletions run inside Requete.EnTransaction and pass its connection to every statement.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibMETIER.Competition;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Geographie;
using LibMETIER.Humains;
using LibMETIER.Humains.Affinites;
using LibMETIER.Joueurs;
using LibMETIER.Joueurs.Morals;

namespace LibDAO.Joueurs
{
    /// <summary>
    /// Players (table DYN_joueur), what the user sees of their attributes (table DYN_affichage_notes: id_joueur, id_equipe,
    /// categorie, indice, visible, min, max) and the names drawn for new players (tables STA_nom: id_pays, sexe, nom and
    /// STA_prenom: id_pays, sexe, prenom).
    /// </summary>
    public class Joueurs_DAO
    {
        // Attribute columns, in the order of JoueurAttributs.ATTRIBUT_* (1 to 21).
        private static readonly string[] ColonnesAttributs =
        {
            null, "attribut_defense_int", "attribut_defense_ext", "attribut_2_points", "attribut_3_points", "attribut_lancer_franc",
            "attribut_tir_interieur", "attribut_penetration", "attribut_passe", "attribut_dribble", "attribut_rebond_off", "attribut_rebond_def",
            "attribut_vitesse", "attribut_acc", "attribut_explosivite", "attribut_endurance", "attribut_frequence_blessure", "attribut_regularite",
            "attribut_motivation", "attribut_experience", "attribut_collectif", "attribut_potentiel"
        };

        /// <summary>
        /// Maps one DYN_joueur row; date is used only to work out the age. The nested parts are
        /// filled in place, so new Joueur() must already have created EtatCivil, Aptitudes,
        /// Attributs, EtatDuJoueur and Mental.
        /// </summary>
        private static Joueur Lire(SQLiteDataReader r, DateTime date)
        {
            var joueur = new Joueur
            {
                Statut = Convert.ToByte(r["statut"]),
                Blesse = Convert.ToByte(r["blesse"])
            };
            JoueurEtatCivil e = joueur.EtatCivil;
            e.IdJoueur = Convert.ToInt32(r["joueur_id"]);
            e.IdEquipe = Convert.ToInt32(r["team_id"]);
            e.IdEquipeDisposition = Convert.ToInt32(r["team_disposition_id"]);
            e.Joueur_nom = Convert.ToString(r["joueur_nom"]);
            e.NomCourt = Convert.ToString(r["nom_court"]);
            e.NomComplet = Convert.ToString(r["nom_complet"]);
            e.Sexe = Convert.ToByte(r["sexe"]);
            e.JourNaissance = Convert.ToByte(r["jour_naissance"]);
            e.MoisNaissance = Convert.ToByte(r["mois_naissance"]);
            e.AnneeNaissance = Convert.ToInt16(r["annee_naissance"]);
            // With a stored birth year, the age follows the given date. With annee_naissance 0,
            // the stored age column is used as it is.
            e.Age = e.AnneeNaissance > 0 ? Age(e.JourNaissance, e.MoisNaissance, e.AnneeNaissance, date) : Convert.ToByte(r["age"]);
            e.IdVilleNaissance = Convert.ToInt32(r["id_ville_naissance"]);
            e.Nationalite = Convert.ToInt32(r["nationalite"]);
            e.Nationalite_bis = Convert.ToInt32(r["nationalite_bis"]);
            e.IdPaysSelectionChoisie = Convert.ToInt32(r["id_pays_selection"]);
            e.EquipeNationaleChoisie = Convert.ToInt32(r["equipe_nationale_choisie"]);
            e.Retraite = Convert.ToByte(r["retraite"]);
            e.RetraiteInternationale = Convert.ToByte(r["retraite_internationale"]);
            e.Moyenne = Convert.ToDouble(r["moyenne"]);
            e.Taille = Convert.ToInt16(r["taille"]);
            e.NumeroActuelEnClub = Convert.ToByte(r["numero_club"]);
            e.NumeroFavori = Convert.ToByte(r["numero_favori"]);
            e.DisponibiliteTransfert = Convert.ToByte(r["disponibilite_transfert"]);
            e.Couleur_peau = Convert.ToByte(r["couleur_peau"]);
            e.CouleurCheveux = Convert.ToByte(r["couleur_cheveux"]);
            e.TypeBarbe = Convert.ToByte(r["type_barbe"]);
            e.TypeCoiffure = Convert.ToByte(r["type_coiffure"]);

            JoueurAptitudes a = joueur.Aptitudes;
            a.Aptitude_meneur = Convert.ToInt32(r["aptitude_meneur"]);
            a.Aptitude_arriere = Convert.ToInt32(r["aptitude_arriere"]);
            a.Aptitude_ailier = Convert.ToInt32(r["aptitude_ailier"]);
            a.Aptitude_interieur = Convert.ToInt32(r["aptitude_interieur"]);
            a.Aptitude_pivot = Convert.ToInt32(r["aptitude_pivot"]);
            // Aptitudes keeps its own copy of the average, taken from the same moyenne column.
            a.Moyenne = e.Moyenne;
            a.Valeur = Convert.ToDouble(r["joueur_valeur"]);

            joueur.Attributs.IdJoueur = e.IdJoueur;
            // The type picks the column from ColonnesAttributs. Slot 0 is null, so the loop starts
            // at 1 and runs to NOMBRE_ATTRIBUTS.
            for (byte type = 1; type <= JoueurAttributs.NOMBRE_ATTRIBUTS; type++)
                joueur.Attributs.SetAttribut(type, Convert.ToDouble(r[ColonnesAttributs[type]]));
            // Cleared after the loop so that the values just loaded are not taken as changes
            // waiting to be saved.
            joueur.Attributs.IsModified = false;

            joueur.EtatDuJoueur.IdJoueur = e.IdJoueur;
            joueur.EtatDuJoueur.Forme = Convert.ToSingle(r["forme"]);
            joueur.EtatDuJoueur.Fatigue = Convert.ToSingle(r["fatigue"]);

            JoueurMental m = joueur.Mental;
            m.Sociabilite = Convert.ToByte(r["sociabilite"]);
            m.BesoinSociabilite = Convert.ToByte(r["besoin_sociabilite"]);
            m.Travail = Convert.ToByte(r["travail"]);
            m.Patience = Convert.ToByte(r["patience"]);
            m.Diplomatie = Convert.ToByte(r["diplomatie"]);
            m.Confiance = Convert.ToByte(r["confiance"]);
            m.Comprehension = Convert.ToByte(r["comprehension"]);
            m.InteretPourVille = Convert.ToByte(r["interet_ville"]);
            m.InteretPourArgent = Convert.ToByte(r["interet_argent"]);
            m.InteretPourRenommeeEquipe = Convert.ToByte(r["interet_renommee"]);
            return joueur;
        }

        /// <summary>
        /// Subtracts one year while the birthday has not yet come in the date's year. With the date
        /// 10 March 2024, someone born 15 March 2000 is 2024-2000-1=23; on 15 March 2024 the age
        /// becomes 24.
        /// </summary>
        private static byte Age(byte jour, byte mois, short annee, DateTime date)
        {
            int age = date.Year - annee - (date.Month < mois || (date.Month == mois && date.Day < jour) ? 1 : 0);
            // Clamped to fit a byte. A birth year after the date, as with DateTime.MinValue in
            // RechercherLaMoyenneDesJoueurs, gives a negative age, which becomes 0.
            return (byte)Math.Max(0, Math.Min(255, age));
        }

        /// <summary>
        /// where is pasted after WHERE as text, so callers pass fixed SQL with @ parameters.
        /// Listing every player therefore takes "1=1".
        /// </summary>
        private static List<Joueur> Joueurs(DateTime date, string where, object parametres = null)
        {
            return Requete.Lire("SELECT * FROM DYN_joueur WHERE " + where, parametres, r => Lire(r, date));
        }

        /// <summary>Every player, with his age at the given date, his languages, affinities and morale factors.</summary>
        public static List<Joueur> RechercherTousLesJoueurs(DateTime date)
        {
            return AvecLeursListes(Joueurs(date, "1=1 ORDER BY joueur_id"));
        }

        public static Joueur RechercherJoueurComplet(int id_joueur, DateTime date)
        {
            // Lists are attached for this player only, yet AvecLeursListes still reads every row
            // of the four list tables. Returns null when the id is unknown.
            return AvecLeursListes(Joueurs(date, "joueur_id=@id", new { id = id_joueur })).FirstOrDefault();
        }

        // Languages (DYN_langue_joueur), affinities felt by the player (DYN_affinite), morale factors (DYN_facteur_moral)
        // and schooling years (DYN_cursus_joueur).
        private static List<Joueur> AvecLeursListes(List<Joueur> joueurs)
        {
            // ToDictionary throws if two loaded players share an id. Looking players up by id lets
            // each list row reach its player in one pass, and rows belonging to players not loaded
            // are skipped.
            var parId = joueurs.ToDictionary(u => u.EtatCivil.IdJoueur);
            foreach (JoueurCursus cursus in Cursus_DAO.RechercherTousLesCursus())
                if (parId.TryGetValue(cursus.IdJoueur, out Joueur joueur))
                    joueur.EtatCivil.ListeCursus.Add(cursus);
            foreach (LangueDeLHumain langue in Geographie.Langues_DAO.RechercherToutesLesLanguesParleesParLesJoueurs())
                if (parId.TryGetValue(langue.IdHumain, out Joueur joueur))
                    joueur.EtatCivil.LanguesParlees.Add(langue);
            // Keeps only the affinities the player holds toward others; affinities others hold
            // toward him are not attached here.
            foreach (Affinite affinite in Humains.Affinites_DAO.RechercherToutesLesAffinites())
                if (affinite.TypePersonneQuiAime == Affinite.TYPE_PERSONNE_JOUEUR && parId.TryGetValue(affinite.IdPersonneQuiAime, out Joueur joueur))
                    joueur.EtatDuJoueur.ListeDAffinites.Add(affinite);
            foreach (FacteurMoral facteur in Moral_DAO.RechercherTousLesFacteurs())
                if (parId.TryGetValue(facteur.IdJoueur, out Joueur joueur))
                    joueur.EtatDuJoueur.ListeFacteursMoral.Add(facteur);
            return joueurs;
        }

        /// <summary>Active professional players of the given sex without a club.</summary>
        public static List<Joueur> RechercherTousLesJoueursProsLibres(byte sexe, DateTime date)
        {
            // No lists are attached here, so languages, affinities, cursus and morale factors stay
            // empty on these players.
            return Joueurs(date, "team_id=0 AND retraite=0 AND statut=@pro AND sexe=@sexe", new { pro = (byte)JoueurStatut.PRO, sexe });
        }

        /// <summary>Ids of the best active players of the given sex, by average.</summary>
        public static List<int> RechercherLesMeilleursJoueurs(int nombre, byte sexe)
        {
            // The count is passed as a LIMIT parameter. With nombre 10, the ids of the 10 highest
            // averages come back in descending order.
            return Requete.Lire("SELECT joueur_id FROM DYN_joueur WHERE retraite=0 AND sexe=@sexe ORDER BY moyenne DESC LIMIT @nombre",
                new { sexe, nombre }, r => Convert.ToInt32(r["joueur_id"]));
        }

        /// <summary>
        /// Average of each attribute over the active players of the competition's teams whose main position is one of the
        /// given ones; the players' average height and their number are given back too.
        /// </summary>
        public static List<TupleAverageAttribute> RechercherLaMoyenneDesJoueurs(List<byte> postes, int id_competition, ref double moyenne_taille, ref int nombre_joueurs)
        {
            // DateTime.MinValue only feeds the age, which is not used here. The position filter
            // runs in memory after loading the competition's active players, because the main
            // position comes from GetAptitudePrincipale.
            List<Joueur> joueurs = Joueurs(DateTime.MinValue, "retraite=0 AND team_id IN (SELECT id_equipe FROM DYN_equipe WHERE championnat_id=@competition)",
                new { competition = id_competition }).Where(u => postes.Contains(u.Aptitudes.GetAptitudePrincipale())).ToList();
            // Both ref values are always overwritten; they are 0 when no player matches.
            nombre_joueurs = joueurs.Count;
            moyenne_taille = joueurs.Count == 0 ? 0 : joueurs.Average(u => (double)u.EtatCivil.Taille);
            var moyennes = new List<TupleAverageAttribute>();
            // One entry per attribute type from 1 to NOMBRE_ATTRIBUTS, in type order, each 0 when
            // the list is empty.
            for (byte type = 1; type <= JoueurAttributs.NOMBRE_ATTRIBUTS; type++)
                moyennes.Add(new TupleAverageAttribute(type, joueurs.Count == 0 ? 0 : joueurs.Average(u => u.Attributs.GetAttribut(type))));
            return moyennes;
        }

        /// <summary>Lowest rating (average x 5 x (0.03 potential + 0.7)) among the active players of that sex, nationality and status.</summary>
        public static double RechercherLaCoteMinimale(byte sexe, int nationalite, byte statut)
        {
            // COTE is pasted in as SQL text, so the minimum is taken over the computed rating and
            // not over a stored column.
            return Requete.Reel("SELECT MIN(" + COTE + ") FROM DYN_joueur WHERE retraite=0 AND sexe=@sexe AND nationalite=@nationalite AND statut=@statut",
                new { sexe, nationalite, statut });
        }

        public static double RechercherLaCoteMaximale(byte sexe, int nationalite, byte statut)
        {
            return Requete.Reel("SELECT MAX(" + COTE + ") FROM DYN_joueur WHERE retraite=0 AND sexe=@sexe AND nationalite=@nationalite AND statut=@statut",
                new { sexe, nationalite, statut });
        }

        /// <summary>
        /// For example, average 60 with potential 10 gives 60*5*(0.3+0.7)=300, and potential 0
        /// gives 60*5*0.7=210.
        /// </summary>
        private const string COTE = "moyenne*5*(0.03*attribut_potentiel+0.7)";

        /// <summary>Free active professionals of that sex whose average lies in the range.</summary>
        public static int RechercherLeNombreDeJoueursLibres(byte sexe, double moyenne_min, double moyenne_max)
        {
            // BETWEEN includes both ends, so averages equal to the minimum or the maximum are
            // counted.
            return Requete.Entier("SELECT COUNT(*) FROM DYN_joueur WHERE team_id=0 AND retraite=0 AND statut=@pro AND sexe=@sexe AND moyenne BETWEEN @min AND @max",
                new { pro = (byte)JoueurStatut.PRO, sexe, min = moyenne_min, max = moyenne_max });
        }

        /// <summary>Active players of that sex from the country (by first or, when asked, second nationality).</summary>
        public static int RechercherLeNombreDeJoueursParPays(Pays pays, bool nationalite_bis, byte sexe)
        {
            // The column is one of two fixed names chosen by the flag; only the country id goes in
            // as a parameter.
            return Requete.Entier("SELECT COUNT(*) FROM DYN_joueur WHERE retraite=0 AND sexe=@sexe AND " + (nationalite_bis ? "nationalite_bis" : "nationalite") + "=@pays",
                new { sexe, pays = pays.Id });
        }

        /// <summary>Free active professionals of that sex and country.</summary>
        public static int CompterLeNombreDAgentLibresParPays(Pays pays, byte sexe)
        {
            // Only the first nationality counts here, unlike RechercherLeNombreDeJoueursParPays.
            return Requete.Entier("SELECT COUNT(*) FROM DYN_joueur WHERE team_id=0 AND retraite=0 AND statut=@pro AND sexe=@sexe AND nationalite=@pays",
                new { pro = (byte)JoueurStatut.PRO, sexe, pays = pays.Id });
        }

        /// <summary>Matches the player played for the team (in the statistics database).</summary>
        public static int RechercherCountStatJoueurMoyenne(int id_joueur, int id_equipe)
        {
            // Rows with no playing time are left out, so a match the player sat through without
            // minutes is not counted.
            return Requete.Entier("SELECT COUNT(*) FROM DYN_statistiques_joueur WHERE id_joueur=@id_joueur AND id_equipe=@id_equipe AND temps_de_jeu>0",
                new { id_joueur, id_equipe });
        }

        /// <summary>Inserts the player; a player without id gets the next free one.</summary>
        public static void AjouterJoueur(Joueur joueur)
        {
            JoueurEtatCivil e = joueur.EtatCivil;
            // The next id is one above the highest stored: with 1200 as the highest, the player
            // gets 1201, and with an empty table he gets 1.
            if (e.IdJoueur <= 0)
                e.IdJoueur = Requete.Entier("SELECT IFNULL(MAX(joueur_id), 0) + 1 FROM DYN_joueur", null);
            // The id is copied into the parts that carry their own IdJoueur, so later attribute
            // and state saves target this row.
            joueur.Attributs.IdJoueur = e.IdJoueur;
            joueur.EtatDuJoueur.IdJoueur = e.IdJoueur;
            // Keys serve as both column names and parameter names. loyaute is always written as
            // 10, and Convert.ToInt64 rounds the value to a whole number.
            var valeurs = new Dictionary<string, object>
            {
                ["joueur_id"] = e.IdJoueur, ["team_id"] = e.IdEquipe, ["team_disposition_id"] = e.IdEquipeDisposition, ["joueur_nom"] = e.Joueur_nom,
                ["nom_court"] = e.NomCourt, ["nom_complet"] = e.NomComplet, ["sexe"] = e.Sexe, ["age"] = e.Age, ["jour_naissance"] = e.JourNaissance,
                ["mois_naissance"] = e.MoisNaissance, ["annee_naissance"] = e.AnneeNaissance, ["id_ville_naissance"] = e.IdVilleNaissance,
                ["nationalite"] = e.Nationalite, ["nationalite_bis"] = e.Nationalite_bis, ["id_pays_selection"] = e.IdPaysSelectionChoisie,
                ["equipe_nationale_choisie"] = e.EquipeNationaleChoisie, ["retraite"] = e.Retraite, ["retraite_internationale"] = e.RetraiteInternationale,
                ["moyenne"] = e.Moyenne, ["taille"] = e.Taille, ["numero_club"] = e.NumeroActuelEnClub, ["numero_favori"] = e.NumeroFavori,
                ["disponibilite_transfert"] = e.DisponibiliteTransfert, ["couleur_peau"] = e.Couleur_peau, ["couleur_cheveux"] = e.CouleurCheveux,
                ["type_barbe"] = e.TypeBarbe, ["type_coiffure"] = e.TypeCoiffure, ["statut"] = joueur.Statut, ["blesse"] = joueur.Blesse,
                ["aptitude_meneur"] = joueur.Aptitudes.Aptitude_meneur, ["aptitude_arriere"] = joueur.Aptitudes.Aptitude_arriere,
                ["aptitude_ailier"] = joueur.Aptitudes.Aptitude_ailier, ["aptitude_interieur"] = joueur.Aptitudes.Aptitude_interieur,
                ["aptitude_pivot"] = joueur.Aptitudes.Aptitude_pivot, ["joueur_valeur"] = Convert.ToInt64(joueur.Aptitudes.Valeur),
                ["forme"] = joueur.EtatDuJoueur.Forme, ["fatigue"] = joueur.EtatDuJoueur.Fatigue, ["loyaute"] = 10,
                ["sociabilite"] = joueur.Mental.Sociabilite, ["besoin_sociabilite"] = joueur.Mental.BesoinSociabilite, ["travail"] = joueur.Mental.Travail,
                ["patience"] = joueur.Mental.Patience, ["diplomatie"] = joueur.Mental.Diplomatie, ["confiance"] = joueur.Mental.Confiance,
                ["comprehension"] = joueur.Mental.Comprehension, ["interet_ville"] = joueur.Mental.InteretPourVille,
                ["interet_argent"] = joueur.Mental.InteretPourArgent, ["interet_renommee"] = joueur.Mental.InteretPourRenommeeEquipe
            };
            // Attribute columns are added under the names from ColonnesAttributs.
            for (byte type = 1; type <= JoueurAttributs.NOMBRE_ATTRIBUTS; type++)
                valeurs[ColonnesAttributs[type]] = joueur.Attributs.GetAttribut(type);
            // Both lists are built from the same Keys, so each column lines up with its @
            // parameter.
            Requete.Modifier("INSERT INTO DYN_joueur (" + string.Join(", ", valeurs.Keys) + ") VALUES (@" + string.Join(", @", valeurs.Keys) + ")",
                valeurs);
            // Cleared for the same reason as in Lire: the stored values now match the object.
            joueur.Attributs.IsModified = false;
        }

        /// <summary>Writes every attribute of the player (the background save of modified attributes).</summary>
        public void UpdateTousLesAttributsDuJoueur(JoueurAttributs attributs)
        {
            // This method is an instance method, unlike the rest of the class. Each attribute adds
            // a SET clause and a parameter under the column's own name, for example
            // attribut_passe=@attribut_passe.
            Dictionary<string, object> parametres = Requete.Parametres(new { id = attributs.IdJoueur });
            var affectations = new List<string>();
            for (byte type = 1; type <= JoueurAttributs.NOMBRE_ATTRIBUTS; type++)
            {
                affectations.Add(ColonnesAttributs[type] + "=@" + ColonnesAttributs[type]);
                parametres[ColonnesAttributs[type]] = attributs.GetAttribut(type);
            }
            // All attribute columns are written in one statement, whichever of them changed.
            Requete.Modifier("UPDATE DYN_joueur SET " + string.Join(", ", affectations) + " WHERE joueur_id=@id", parametres);
        }

        public static void ModifierAttributsJoueurApresGrosseBlessure(Joueur joueur, double frequence_blessure, double endurance, double vitesse, double explosivite, double acceleration)
        {
            // Writes only these five columns. The Joueur is read for its id only; its attributes
            // in memory are not changed here.
            Requete.Modifier("UPDATE DYN_joueur SET attribut_frequence_blessure=@frequence, attribut_endurance=@endurance, attribut_vitesse=@vitesse, " +
                "attribut_explosivite=@explosivite, attribut_acc=@acc WHERE joueur_id=@id", new { frequence = frequence_blessure, endurance,
                vitesse, explosivite, acc = acceleration, id = joueur.EtatCivil.IdJoueur });
        }

        public static void ModifierFrequenceBlessureAvecAge(Joueur joueur, double frequence_blessure)
        {
            // Only the injury-frequency column changes; the other attributes stay as stored.
            Requete.Modifier("UPDATE DYN_joueur SET attribut_frequence_blessure=@frequence WHERE joueur_id=@id", new { frequence = frequence_blessure, id = joueur.EtatCivil.IdJoueur });
        }

        public static void ModifierFatigueDuJoueur(int id_joueur, float fatigue)
        {
            Requete.Modifier("UPDATE DYN_joueur SET fatigue=@fatigue WHERE joueur_id=@id", new { fatigue, id = id_joueur });
        }

        public static void ModifierFormeEtFatigueDuJoueur(int id_joueur, float forme, float fatigue)
        {
            // Writes both values in one statement, so form and fatigue are saved together.
            Requete.Modifier("UPDATE DYN_joueur SET forme=@forme, fatigue=@fatigue WHERE joueur_id=@id", new { forme, fatigue, id = id_joueur });
        }

        public static void UpdateMoyenneJoueur(int id_joueur, double moyenne, int valeur)
        {
            // The value is passed as an int here, while AjouterJoueur and UpdateMoyenneJoueurEtAge
            // pass it as Int64.
            Requete.Modifier("UPDATE DYN_joueur SET moyenne=@moyenne, joueur_valeur=@valeur WHERE joueur_id=@id", new { moyenne, valeur, id = id_joueur });
        }

        public static void UpdateMoyenneJoueurEtAge(Joueur joueur)
        {
            // Writes the age held in memory, as Lire worked it out or as the caller set it.
            Requete.Modifier("UPDATE DYN_joueur SET moyenne=@moyenne, joueur_valeur=@valeur, age=@age WHERE joueur_id=@id", new { moyenne = joueur.EtatCivil.Moyenne,
                valeur = Convert.ToInt64(joueur.Aptitudes.Valeur), age = joueur.EtatCivil.Age, id = joueur.EtatCivil.IdJoueur });
        }

        /// <summary>Ages of every player worked out again from the birth dates at the given date.</summary>
        public static void MettreAJourLAgeDesJoueurs(DateTime date)
        {
            // Applies the same rule as Age, in SQL: with the date 10 March 2024, a player born 15
            // March 2000 gets 23. The result is not clamped, and players with annee_naissance 0
            // keep their stored age.
            Requete.Modifier("UPDATE DYN_joueur SET age=@annee-annee_naissance-(CASE WHEN mois_naissance>@mois OR (mois_naissance=@mois AND jour_naissance>@jour) THEN 1 ELSE 0 END) " +
                "WHERE annee_naissance>0", new { annee = date.Year, mois = date.Month, jour = date.Day });
        }

        public static void UpdateStatutJoueur(int id_joueur, byte statut)
        {
            Requete.Modifier("UPDATE DYN_joueur SET statut=@statut WHERE joueur_id=@id", new { statut, id = id_joueur });
        }

        public static void UpdateTeamId(int id_joueur, int id_equipe)
        {
            // Only team_id changes; team_disposition_id and the shirt number stay as stored.
            Requete.Modifier("UPDATE DYN_joueur SET team_id=@equipe WHERE joueur_id=@id", new { equipe = id_equipe, id = id_joueur });
        }

        public static void UpdateDisponibilite(Joueur joueur)
        {
            Requete.Modifier("UPDATE DYN_joueur SET disponibilite_transfert=@dispo WHERE joueur_id=@id", new { dispo = joueur.EtatCivil.DisponibiliteTransfert, id = joueur.EtatCivil.IdJoueur });
        }

        public static void UpdateNumeroMaillot(Joueur joueur)
        {
            Requete.Modifier("UPDATE DYN_joueur SET numero_club=@numero WHERE joueur_id=@id", new { numero = joueur.EtatCivil.NumeroActuelEnClub, id = joueur.EtatCivil.IdJoueur });
        }

        public static void ChoisirUneSelection(int id_joueur, int id_pays)
        {
            Requete.Modifier("UPDATE DYN_joueur SET id_pays_selection=@pays WHERE joueur_id=@id", new { pays = id_pays, id = id_joueur });
        }

        /// <summary>The player retires and leaves his club; from international football too when asked.</summary>
        public static void MettreLeJoueurALaRetraite(int id_joueur, bool retraite_internationale)
        {
            // team_id becomes 0 and numero_club 255. The international flag is written only when
            // asked; otherwise the stored value stays.
            Requete.Modifier("UPDATE DYN_joueur SET retraite=@retraite, team_id=0, numero_club=255" + (retraite_internationale ? ", retraite_internationale=1" : "") +
                " WHERE joueur_id=@id", new { retraite = (byte)HumanBeing.Status.retraite, id = id_joueur });
        }

        public static void MettreLeJoueurALaRetraiteInternationale(Joueur joueur)
        {
            // Writes whatever RetraiteInternationale holds, so the same call can also set the flag
            // back.
            Requete.Modifier("UPDATE DYN_joueur SET retraite_internationale=@retraite WHERE joueur_id=@id", new { retraite = joueur.EtatCivil.RetraiteInternationale,
                id = joueur.EtatCivil.IdJoueur });
        }

        /// <summary>Drops what only matters for an active player: offers, interests, morale, display of notes, follow-up.</summary>
        public static void SupprimerInformationsSurLesJoueursRetraites(int id_joueur)
        {
            // All deletions share one transaction through cnx. Only pending transfers (ancien=0)
            // and loans not accepted (accepte=0) are dropped; the others stay.
            Requete.EnTransaction(cnx =>
            {
                foreach (string sql in new[]
                {
                    "DELETE FROM DYN_interet_joueur WHERE id_joueur=@id", "DELETE FROM DYN_facteur_moral WHERE id_joueur=@id",
                    "DELETE FROM DYN_affichage_notes WHERE id_joueur=@id", "DELETE FROM DYN_Liste WHERE id_joueur=@id",
                    "DELETE FROM DYN_retraite WHERE id_joueur=@id", "DELETE FROM DYN_transfert WHERE id_joueur=@id AND ancien=0",
                    "DELETE FROM DYN_pret WHERE id_joueur=@id AND accepte=0"
                })
                    Requete.Modifier(sql, new { id = id_joueur }, cnx);
            });
        }

        /// <summary>
        /// Removes the player and every row that refers to him, except the affinities others hold toward him: the service
        /// reads those afterwards to clear the others' lists (Affinites_SVC.SupprimerToutesLesAffinitesLieesAuJoueur).
        /// </summary>
        public static void SupprimerUnJoueur(int id_joueur)
        {
            // Runs first, in its own transaction. The second transaction then removes the
            // remaining rows, including the transfers and loans kept above.
            SupprimerInformationsSurLesJoueursRetraites(id_joueur);
            Requete.EnTransaction(cnx =>
            {
                // DYN_joueur is deleted last, after the rows that refer to the player. Only
                // affinities with type_personne_qui_aime=1 and him as the holder are removed.
                foreach (string sql in new[]
                {
                    "DELETE FROM DYN_contrat WHERE id_joueur=@id", "DELETE FROM DYN_transfert WHERE id_joueur=@id", "DELETE FROM DYN_pret WHERE id_joueur=@id",
                    "DELETE FROM DYN_langue_joueur WHERE id_joueur=@id", "DELETE FROM DYN_cursus_joueur WHERE id_joueur=@id",
                    "DELETE FROM DYN_blessure_historique WHERE id_joueur=@id", "DELETE FROM DYN_progression_joueur WHERE id_joueur=@id",
                    "DELETE FROM DYN_rapport_scouting WHERE id_joueur=@id", "DELETE FROM DYN_recompense_joueur WHERE id_joueur=@id",
                    "DELETE FROM DYN_affinite WHERE type_personne_qui_aime=1 AND id_personne_qui_aime=@id",
                    "DELETE FROM DYN_joueur WHERE joueur_id=@id"
                })
                    Requete.Modifier(sql, new { id = id_joueur }, cnx);
            });
        }

        /// <summary>Players stored without a height get one drawn around the usual height of their sex.</summary>
        public static void FixPlayersWithoutHeight()
        {
            // Each row gets its own RANDOM() draw: sexe 0 gets 180 to 214 cm (180 plus 0 to 34),
            // any other value 165 to 194 cm. NULL, zero and negative heights all count as missing.
            Requete.Modifier("UPDATE DYN_joueur SET taille=(CASE WHEN sexe=0 THEN 180 + ABS(RANDOM()) % 35 ELSE 165 + ABS(RANDOM()) % 30 END) WHERE taille IS NULL OR taille<=0", null);
        }

        /// <summary>Players stored without any position aptitude get the position their height suits.</summary>
        public static void FixPlayersWithoutPosition()
        {
            // Height bands: under 188 meneur, 188 to 195 arriere, 196 to 202 ailier, 203 to 207
            // interieur, 208 and over pivot; for example, 200 cm gives aptitude_ailier 100 and 0
            // elsewhere. A NULL height matches no band and leaves all five at 0, so
            // FixPlayersWithoutHeight has to run first.
            Requete.Modifier("UPDATE DYN_joueur SET " +
                "aptitude_meneur=(CASE WHEN taille<188 THEN 100 ELSE 0 END), aptitude_arriere=(CASE WHEN taille>=188 AND taille<196 THEN 100 ELSE 0 END), " +
                "aptitude_ailier=(CASE WHEN taille>=196 AND taille<203 THEN 100 ELSE 0 END), aptitude_interieur=(CASE WHEN taille>=203 AND taille<208 THEN 100 ELSE 0 END), " +
                "aptitude_pivot=(CASE WHEN taille>=208 THEN 100 ELSE 0 END) " +
                "WHERE IFNULL(aptitude_meneur,0)+IFNULL(aptitude_arriere,0)+IFNULL(aptitude_ailier,0)+IFNULL(aptitude_interieur,0)+IFNULL(aptitude_pivot,0)=0", null);
        }

        // Display of notes: categories 0 attack, 1 defence, 2 physical, 3 mental; one row per slot.
        private static readonly string SELECT_NOTES = "SELECT id_joueur, id_equipe, categorie, indice, visible, min, max FROM DYN_affichage_notes ";

        /// <summary>
        /// where is appended to SELECT_NOTES, whose trailing space lets it start with WHERE; an
        /// empty string reads every player.
        /// </summary>
        private static Dictionary<int, AfficherNotes> LireNotes(string where, object parametres = null)
        {
            var lignes = Requete.Lire(SELECT_NOTES + where + " ORDER BY id_joueur, categorie, indice", parametres, r => new
            {
                IdJoueur = Convert.ToInt32(r["id_joueur"]),
                IdEquipe = Convert.ToInt32(r["id_equipe"]),
                Categorie = Convert.ToInt32(r["categorie"]),
                Indice = Convert.ToInt32(r["indice"]),
                Etat = new StateAttributePlayer(Requete.Booleen(r["visible"]), Convert.ToInt16(r["min"]), Convert.ToInt16(r["max"]))
            });
            var notes = new Dictionary<int, AfficherNotes>();
            foreach (var parJoueur in lignes.GroupBy(u => u.IdJoueur))
            {
                // IdEquipe comes from the player's first row. Rows from several teams all end up
                // in this one display, and for a shared slot one of them overwrites the others.
                var affichage = new AfficherNotes(false) { IdJoueur = parJoueur.Key, IdEquipe = parJoueur.First().IdEquipe };
                // The four arrays are taken from the display and filled in place, in the order of
                // categories 0 to 3.
                StateAttributePlayer[][] groupes = { affichage.getAttaque(), affichage.getDefense(), affichage.getPhysique(), affichage.getMental() };
                foreach (var ligne in parJoueur)
                {
                    // Rows whose category or index falls outside the arrays are skipped. Slots
                    // with no row keep what new AfficherNotes(false) put there.
                    if (ligne.Categorie >= 0 && ligne.Categorie < groupes.Length && ligne.Indice >= 0 && ligne.Indice < groupes[ligne.Categorie].Length)
                        groupes[ligne.Categorie][ligne.Indice] = ligne.Etat;
                }
                // Pushes the filled arrays back into the display.
                affichage.UpdateAttributs(groupes[0], groupes[1], groupes[2], groupes[3]);
                notes[parJoueur.Key] = affichage;
            }
            return notes;
        }

        /// <summary>What the user sees of the player's attributes (with the given team, 0: whatever the team), null if never stored.</summary>
        public static AfficherNotes RechercherAffichagesNotes(int id_joueur, int id_equipe)
        {
            // @id_equipe=0 turns the team filter off. The dictionary holds at most this player, so
            // the first value is his display, or null when none is stored.
            return LireNotes("WHERE id_joueur=@id_joueur AND (@id_equipe=0 OR id_equipe=@id_equipe)", new { id_joueur, id_equipe })
                .Values.FirstOrDefault();
        }

        public static Dictionary<int, AfficherNotes> RechercherAffichagesNotesParJoueur()
        {
            // Returns every stored display, keyed by player id.
            return LireNotes("");
        }

        /// <summary>Stores the display of notes; a stored display is only overwritten when <paramref name="remplacer"/> is set.</summary>
        public static void AjouterAffichageNotes(AfficherNotes affichage, bool remplacer = false)
        {
            // OR IGNORE and OR REPLACE only act when a row clashes with a unique key of the table.
            // Without remplacer existing slots are kept; with it they are overwritten.
            string insertion = remplacer ? "INSERT OR REPLACE" : "INSERT OR IGNORE";
            StateAttributePlayer[][] groupes = { affichage.getAttaque(), affichage.getDefense(), affichage.getPhysique(), affichage.getMental() };
            Requete.EnTransaction(cnx =>
            {
                for (int categorie = 0; categorie < groupes.Length; categorie++)
                {
                    for (int indice = 0; indice < groupes[categorie].Length; indice++)
                    {
                        StateAttributePlayer etat = groupes[categorie][indice];
                        // Writes one row per slot: categorie is the array index 0 to 3 and indice
                        // the slot within it, the same pair LireNotes uses to put it back.
                        Requete.Modifier(insertion + " INTO DYN_affichage_notes (id_joueur, id_equipe, categorie, indice, visible, min, max) " +
                            "VALUES (@id_joueur, @id_equipe, @categorie, @indice, @visible, @min, @max)", new { id_joueur = affichage.IdJoueur, id_equipe = affichage.IdEquipe,
                            categorie, indice, visible = etat.IsVisible, min = etat.Min, max = etat.Max }, cnx);
                    }
                }
                // After a replace, every row of the player is set to the team of this display.
                if (remplacer)
                    Requete.Modifier("UPDATE DYN_affichage_notes SET id_equipe=@id_equipe WHERE id_joueur=@id_joueur", new { id_equipe = affichage.IdEquipe, id_joueur = affichage.IdJoueur }, cnx);
            });
        }

        /// <summary>A last name of the country (any when it has none), drawn at random.</summary>
        public static string rechercherUnNomAuHasard(int id_nationalite, byte sexe)
        {
            // Takes the first name of the shuffled list, so all matching names are read to pick
            // one. Returns an empty string when not even the fallback finds a name.
            return rechercherListeNomAuHasard(id_nationalite, sexe).FirstOrDefault() ?? string.Empty;
        }

        public static string rechercherUnPrenomAuHasard(int id_nationalite, byte sexe)
        {
            return rechercherListePrenomAuHasard(id_nationalite, sexe).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>The country's last names for that sex in random order (those of every country when it has none).</summary>
        public static List<string> rechercherListeNomAuHasard(int id_nationalite, byte sexe)
        {
            return Noms("STA_nom", "nom", id_nationalite, sexe);
        }

        public static List<string> rechercherListePrenomAuHasard(int id_nationalite, byte sexe)
        {
            return Noms("STA_prenom", "prenom", id_nationalite, sexe);
        }

        private static List<string> Noms(string table, string colonne, int id_pays, byte sexe)
        {
            // table and colonne are pasted as SQL text and come from the two callers' fixed names.
            // ORDER BY RANDOM() makes SQLite shuffle the rows.
            List<string> noms = Requete.Lire("SELECT " + colonne + " FROM " + table + " WHERE id_pays=@pays AND sexe=@sexe ORDER BY RANDOM()",
                new { pays = id_pays, sexe }, r => Convert.ToString(r[colonne]));
            if (noms.Count == 0)
                noms = Requete.Lire("SELECT " + colonne + " FROM " + table + " WHERE sexe=@sexe ORDER BY RANDOM() LIMIT 500", new { sexe }, r => Convert.ToString(r[colonne]));
            return noms;
        }
    }
}
