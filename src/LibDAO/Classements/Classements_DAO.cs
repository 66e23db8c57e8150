/*
 * Reads and writes a season's standings in four tables: league tables, groups, conferences with
 * divisions, and the final ranking. Table-specific row readers first fill the shared fields
 * through LireCommun, except the final reader. Finished games move a line on through Resultat,
 * which adds one win or defeat and the matching points. For conference tables it also recounts the
 * conference record from the calendar. Positions and history strings are written by separate
 * update methods, and most single-line queries are keyed by the Ligne filter. Points per game are
 * computed straight from the calendar and result tables instead of from any standings line.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Phases;

namespace LibDAO.Classements
{
    /// <summary>
    /// Standings: DYN_classement_classique (league tables), DYN_classement_poules (groups), DYN_classement_conferences
    /// (conferences and divisions) and DYN_classement_final (final ranking of a season). Each line is one team in one phase
    /// of one season (annee); historique holds the matchday history ("journee;position;...|...").
    /// </summary>
    public static class Classements_DAO
    {
        /// <summary>
        /// Table names are joined into the SQL text, so only these constants should reach that
        /// concatenation. Values always travel as @ parameters.
        /// </summary>
        private const string Classique = "DYN_classement_classique";
        private const string Poules = "DYN_classement_poules";
        private const string Conferences = "DYN_classement_conferences";
        private const string Final = "DYN_classement_final";
        /// <summary>
        /// Filter naming one standings line: a team in one phase of one competition and season.
        /// Each query that appends it must supply idl, idt, id_phase and annee.
        /// </summary>
        private const string Ligne = " WHERE id_competition=@idl AND idt=@idt AND id_phase=@id_phase AND annee=@annee";

        /// <summary>
        /// Fills the columns shared by the league, group and conference tables. Convert.ToByte
        /// throws OverflowException when a stored win or defeat count exceeds 255, and
        /// Convert.ToInt16 does the same above 32767.
        /// </summary>
        private static void LireCommun(Classement c, SQLiteDataReader r)
        {
            c.Id = Convert.ToInt32(r["id"]);
            c.IdCompetition = Convert.ToInt32(r["id_competition"]);
            c.IdPhase = Convert.ToInt32(r["id_phase"]);
            c.IdEquipe = Convert.ToInt32(r["idt"]);
            c.Annee = Convert.ToInt16(r["annee"]);
            c.Position = Convert.ToInt16(r["position"]);
            c.Points = Convert.ToInt16(r["points"]);
            c.Victoires = Convert.ToByte(r["victoires"]);
            c.Defaites = Convert.ToByte(r["defaites"]);
        }

        /// <summary>
        /// A NULL history column becomes an empty string, so lines read here never carry a null
        /// EtatsHistoriqueString.
        /// </summary>
        private static string Historique(SQLiteDataReader r) => r["historique"] == DBNull.Value ? string.Empty : Convert.ToString(r["historique"]);

        private static ClassementClassique LireClassique(SQLiteDataReader r)
        {
            var c = new ClassementClassique();
            LireCommun(c, r);
            c.EtatsHistoriqueString = Historique(r);
            return c;
        }

        /// <summary>
        /// Group lines add the group number (a byte) to the common fields. Groups are told apart
        /// only by this number within a phase and season.
        /// </summary>
        private static ClassementPoule LirePoule(SQLiteDataReader r)
        {
            var c = new ClassementPoule();
            LireCommun(c, r);
            c.Groupe = Convert.ToByte(r["groupe"]);
            c.EtatsHistoriqueString = Historique(r);
            return c;
        }

        /// <summary>
        /// Conference lines carry two rankings, position_conference and position_division, next to
        /// the overall position. Their conference record is stored as int, unlike the byte overall
        /// record.
        /// </summary>
        private static ClassementConference LireConference(SQLiteDataReader r)
        {
            var c = new ClassementConference();
            LireCommun(c, r);
            c.Conference = Convert.ToInt16(r["conference"]);
            c.Division = Convert.ToInt16(r["division"]);
            c.PositionConference = Convert.ToInt16(r["position_conference"]);
            c.PositionDivision = Convert.ToInt16(r["position_division"]);
            c.VictoiresConference = Convert.ToInt32(r["victoires_conference"]);
            c.DefaitesConference = Convert.ToInt32(r["defaites_conference"]);
            c.EtatsHistoriqueString = Historique(r);
            return c;
        }

        /// <summary>
        /// Final lines have no id_phase or points column, as their INSERT shows. So LireCommun is
        /// not used here, and the line is built from its constructor plus the id and the record.
        /// </summary>
        private static ClassementFinal LireFinal(SQLiteDataReader r)
        {
            return new ClassementFinal(Convert.ToInt32(r["id_competition"]), Convert.ToInt32(r["idt"]), Convert.ToInt16(r["position"]),
                Convert.ToInt16(r["annee"]), Convert.ToByte(r["phase_elimination"]))
            {
                Id = Convert.ToInt32(r["id"]),
                Victoires = Convert.ToByte(r["victoires"]),
                Defaites = Convert.ToByte(r["defaites"])
            };
        }

        // ---- writes

        public static void PersisterClassement(ClassementClassique c)
        {
            // The new row id returned by the insert is written back to the object, so the caller
            // can keep using it as the stored line.
            c.Id = Requete.Inserer("INSERT INTO " + Classique + " (id_competition, id_phase, idt, annee, position, points, victoires, defaites, historique) " +
                "VALUES (@idl, @id_phase, @idt, @annee, @position, @points, @victoires, @defaites, @historique)",
                new { idl = c.IdCompetition, id_phase = c.IdPhase, idt = c.IdEquipe, annee = c.Annee, position = c.Position, points = c.Points, victoires = c.Victoires, defaites = c.Defaites, historique = c.EtatsHistoriqueString });
        }

        public static void PersisterClassement(ClassementPoule c)
        {
            // Same as the league insert with the extra groupe column. Nothing here checks for an
            // existing line with the same key.
            c.Id = Requete.Inserer("INSERT INTO " + Poules + " (id_competition, id_phase, idt, annee, groupe, position, points, victoires, defaites, historique) " +
                "VALUES (@idl, @id_phase, @idt, @annee, @groupe, @position, @points, @victoires, @defaites, @historique)",
                new { idl = c.IdCompetition, id_phase = c.IdPhase, idt = c.IdEquipe, annee = c.Annee, groupe = c.Groupe, position = c.Position, points = c.Points, victoires = c.Victoires, defaites = c.Defaites, historique = c.EtatsHistoriqueString });
        }

        public static void PersisterClassement(ClassementConference c)
        {
            // Every conference field is stored, including both sub-rankings and the conference
            // record as they are on the object at that moment.
            c.Id = Requete.Inserer("INSERT INTO " + Conferences + " (id_competition, id_phase, idt, annee, conference, division, position, position_conference, position_division, " +
                "points, victoires, defaites, victoires_conference, defaites_conference, historique) VALUES (@idl, @id_phase, @idt, @annee, @conference, @division, @position, " +
                "@position_conference, @position_division, @points, @victoires, @defaites, @victoires_conference, @defaites_conference, @historique)",
                new
                {
                    idl = c.IdCompetition, id_phase = c.IdPhase, idt = c.IdEquipe, annee = c.Annee, conference = c.Conference, division = c.Division, position = c.Position,
                    position_conference = c.PositionConference, position_division = c.PositionDivision, points = c.Points, victoires = c.Victoires, defaites = c.Defaites,
                    victoires_conference = c.VictoiresConference, defaites_conference = c.DefaitesConference, historique = c.EtatsHistoriqueString
                });
        }

        /// <summary>Stores a team's final place of the season, replacing the one it had.</summary>
        public static void PersisterClassement(ClassementFinal c)
        {
            // One parameter object serves both statements. The DELETE refers only to idl, idt and
            // annee, and the INSERT to all of them.
            var p = new { idl = c.IdCompetition, idt = c.IdEquipe, annee = c.Annee, position = c.Position, phase = c.PhaseElimination, victoires = c.Victoires, defaites = c.Defaites };
            // Removing the team's earlier final line for that competition and season first keeps
            // one final line per team and season. This holds only when every write of final lines
            // goes through here.
            Requete.Modifier("DELETE FROM " + Final + " WHERE id_competition=@idl AND idt=@idt AND annee=@annee", p);
            // The id is read back from the insert, so it differs from the deleted line's id.
            c.Id = Requete.Inserer("INSERT INTO " + Final + " (id_competition, idt, annee, position, phase_elimination, victoires, defaites) VALUES (@idl, @idt, @annee, @position, @phase, @victoires, @defaites)", p);
        }

        /// <summary>One more win or defeat; in a conference table, the conference record is counted again from the phase's results of the season.</summary>
        private static void Resultat(string table, int id_equipe, Competition competition, int id_phase, short annee, bool victoire)
        {
            // Only one column moves per call, and the points added come from the competition's
            // rules. Example with 2 points for a win and 1 for a defeat: a line at 10-3 with 23
            // points becomes 11-3 with 25 after a win, or 10-4 with 24 after a defeat. Nothing is
            // changed when no line matches Ligne.
            Requete.Modifier("UPDATE " + table + " SET " + (victoire ? "victoires=victoires+1" : "defaites=defaites+1") + ", points=points+@points" + Ligne,
                new { points = victoire ? competition.Regles.NombrePointsVictoire : competition.Regles.NombrePointsDefaite, idl = competition.Id, idt = id_equipe, id_phase, annee });
            // League and group tables keep no conference record, so the work stops here for them.
            if (table != Conferences)
                return;
            var ligne = new { idl = competition.Id, idt = id_equipe, id_phase, annee };
            // The team's conference is read from its own line and passed with competition, team
            // and phase to Calendrier_DAO. The array it returns is taken as {wins, defeats}.
            int[] bilan = Calendriers.Calendrier_DAO.RechercherResultatsMatchsConference(competition.Id, id_equipe, id_phase, Requete.Entier("SELECT conference FROM " + Conferences + Ligne, ligne));
            // The conference record is overwritten with the recount rather than incremented.
            // Calling this twice for one game leaves it correct, unlike the overall counts above.
            Requete.Modifier("UPDATE " + Conferences + " SET victoires_conference=@victoires, defaites_conference=@defaites" + Ligne,
                new { victoires = bilan[0], defaites = bilan[1], idl = competition.Id, idt = id_equipe, id_phase, annee });
        }

        /// <summary>
        /// The league wrappers take annee before id_phase, while the group and conference wrappers
        /// below take id_phase before annee. Callers must follow each signature.
        /// </summary>
        public static void UpdateClassementVictoireClassique(int id_equipe, Competition competition, short annee, int id_phase) => Resultat(Classique, id_equipe, competition, id_phase, annee, true);
        public static void UpdateClassementDefaiteClassique(int id_equipe, Competition competition, short annee, int id_phase) => Resultat(Classique, id_equipe, competition, id_phase, annee, false);
        public static void UpdateClassementVictoirePoules(int id_equipe, Competition competition, int id_phase, short annee) => Resultat(Poules, id_equipe, competition, id_phase, annee, true);
        public static void UpdateClassementDefaitePoules(int id_equipe, Competition competition, int id_phase, short annee) => Resultat(Poules, id_equipe, competition, id_phase, annee, false);
        public static void UpdateClassementVictoireConferences(int id_equipe, Competition competition, int id_phase, short annee) => Resultat(Conferences, id_equipe, competition, id_phase, annee, true);
        public static void UpdateClassementDefaiteConferences(int id_equipe, Competition competition, int id_phase, short annee) => Resultat(Conferences, id_equipe, competition, id_phase, annee, false);

        public static void UpdatePositionClassique(int id_competition, int id_equipe, byte position, short annee, int id_phase, string historique)
        {
            // The caller provides the whole history string with the new position. Both are
            // replaced, not appended.
            Requete.Modifier("UPDATE " + Classique + " SET position=@position, historique=@historique" + Ligne, new { position, historique, idl = id_competition, idt = id_equipe, id_phase, annee });
        }

        public static void UpdatePositionPoules(int id_competition, int id_equipe, int id_phase, byte position, short annee, string historique)
        {
            // Same as the league update on the group table. The group itself is not part of the
            // filter, since Ligne already names a single team.
            Requete.Modifier("UPDATE " + Poules + " SET position=@position, historique=@historique" + Ligne, new { position, historique, idl = id_competition, idt = id_equipe, id_phase, annee });
        }

        public static void UpdatePositionConferences(int id_competition, int id_equipe, int id_phase, byte position_conference, short annee, string historique)
        {
            // The @position parameter is bound to position_conference here. The overall position
            // column is left untouched.
            Requete.Modifier("UPDATE " + Conferences + " SET position_conference=@position, historique=@historique" + Ligne,
                new { position = position_conference, historique, idl = id_competition, idt = id_equipe, id_phase, annee });
        }

        /// <summary>Division position of the team; id_phase 0 stands for every phase of the season.</summary>
        public static void UpdatePositionDivisionConferences(int id_competition, int id_equipe, int id_phase, byte position_division, short annee)
        {
            // When id_phase is 0 the condition (id_phase=@id_phase OR @id_phase=0) is true for
            // every line. For example, team 7 in season 2 gets the same division position in all
            // its conference phases.
            Requete.Modifier("UPDATE " + Conferences + " SET position_division=@position WHERE id_competition=@idl AND idt=@idt AND (id_phase=@id_phase OR @id_phase=0) AND annee=@annee",
                new { position = position_division, idl = id_competition, idt = id_equipe, id_phase, annee });
        }

        // ---- lines

        public static ClassementClassique RechercherClassementClassique(int id_competition, int id_equipe, int id_phase, short annee)
        {
            // Premier maps the first matching row with LireClassique. The key is the same one the
            // update methods use.
            return Requete.Premier("SELECT * FROM " + Classique + Ligne, new { idl = id_competition, idt = id_equipe, id_phase, annee }, LireClassique);
        }

        public static ClassementClassique RechercherClassementClassiqueDepuisPosition(int id_competition, short position, int id_phase, short annee)
        {
            // Looks a line up by overall position instead of team. Ties at one position are not
            // separated by this filter.
            return Requete.Premier("SELECT * FROM " + Classique + " WHERE id_competition=@idl AND position=@position AND id_phase=@id_phase AND annee=@annee",
                new { idl = id_competition, position, id_phase, annee }, LireClassique);
        }

        public static ClassementPoule RechercherClassementPoule(int id_competition, int id_equipe, int id_phase, short annee)
        {
            return Requete.Premier("SELECT * FROM " + Poules + Ligne, new { idl = id_competition, idt = id_equipe, id_phase, annee }, LirePoule);
        }

        public static ClassementConference RechercherClassementConference(int id_competition, int id_equipe, int id_phase, short annee)
        {
            return Requete.Premier("SELECT * FROM " + Conferences + Ligne, new { idl = id_competition, idt = id_equipe, id_phase, annee }, LireConference);
        }

        // ---- tables

        public static List<ClassementClassique> RechercherLesClassementsClassiques(int id_competition, short annee, int id_phase)
        {
            // A whole league table, top first, ordered by the stored position column.
            return Requete.Lire("SELECT * FROM " + Classique + " WHERE id_competition=@idl AND annee=@annee AND id_phase=@id_phase ORDER BY position",
                new { idl = id_competition, annee, id_phase }, LireClassique);
        }

        public static List<ClassementPoule> RechercherLesClassementsPoules(int id_competition, short annee, byte groupe, int id_phase)
        {
            // A single group of the phase, ordered by position within that group.
            return Requete.Lire("SELECT * FROM " + Poules + " WHERE id_competition=@idl AND annee=@annee AND groupe=@groupe AND id_phase=@id_phase ORDER BY position",
                new { idl = id_competition, annee, groupe, id_phase }, LirePoule);
        }

        public static List<ClassementPoule> RechercherTousLesClassementsDeLaPhasePoules(PhaseCompetition phase, short annee)
        {
            // All groups of the phase at once: group 1 positions first, then group 2, and so on.
            return Requete.Lire("SELECT * FROM " + Poules + " WHERE id_competition=@idl AND annee=@annee AND id_phase=@id_phase ORDER BY groupe, position",
                new { idl = phase.IdCompetition, annee, id_phase = phase.Id }, LirePoule);
        }

        public static List<ClassementConference> RechercherTousLesClassementsDeLaPhaseConferences(PhaseCompetition phase, short annee)
        {
            // All conferences of the phase, each conference's lines in conference-position order.
            return Requete.Lire("SELECT * FROM " + Conferences + " WHERE id_competition=@idl AND annee=@annee AND id_phase=@id_phase ORDER BY conference, position_conference",
                new { idl = phase.IdCompetition, annee, id_phase = phase.Id }, LireConference);
        }

        /// <summary>Lines of a division (every division when division is negative), by division position.</summary>
        public static List<ClassementConference> RechercherLesClassementsConferencesOrderByPositionDivAsc(int id_competition, short annee, int division, int id_phase)
        {
            // A negative division makes (division=@division OR @division<0) true for each line.
            // Passing -1 therefore returns every division, grouped by division and then sorted by
            // position_division.
            return Requete.Lire("SELECT * FROM " + Conferences + " WHERE id_competition=@idl AND annee=@annee AND (division=@division OR @division<0) AND id_phase=@id_phase ORDER BY division, position_division",
                new { idl = id_competition, annee, division, id_phase }, LireConference);
        }

        /// <summary>Lines of a conference (every conference when conference is negative), by conference position.</summary>
        public static List<ClassementConference> RechercherLesClassementsConferencesOrderByPositionConfAsc(int id_competition, short annee, int conference, int id_phase)
        {
            // Works like the division query. Conference -1 returns all lines, grouped by
            // conference and sorted by position_conference.
            return Requete.Lire("SELECT * FROM " + Conferences + " WHERE id_competition=@idl AND annee=@annee AND (conference=@conference OR @conference<0) AND id_phase=@id_phase ORDER BY conference, position_conference",
                new { idl = id_competition, annee, conference, id_phase }, LireConference);
        }

        public static List<ClassementFinal> RechercherClassementFinal(int id_competition, short annee)
        {
            // The season's final ranking, first place first. Its rows come from the replace-style
            // write above.
            return Requete.Lire("SELECT * FROM " + Final + " WHERE id_competition=@idl AND annee=@annee ORDER BY position", new { idl = id_competition, annee }, LireFinal);
        }

        // ---- teams and positions

        private static int Equipe(string table, string filtre, object p)
        {
            // LIMIT 1 without ORDER BY means that when two lines match, for example a shared
            // position, the row returned is whichever SQLite yields first.
            return Requete.Entier("SELECT idt FROM " + table + " WHERE " + filtre + " LIMIT 1", p);
        }

        public static int RechercherEquipeParPositionClassique(int id_competition, short position, short annee, int id_phase)
        {
            // The team holding an overall league position in that phase and season.
            return Equipe(Classique, "id_competition=@idl AND position=@position AND annee=@annee AND id_phase=@id_phase", new { idl = id_competition, position, annee, id_phase });
        }

        /// <summary>Team at that place of the conference, or of the whole table when id_conference is 0.</summary>
        public static int RechercherEquipeParPositionConference(int id_competition, short position, short annee, int id_phase, int id_conference)
        {
            // Any id_conference that is not positive, including 0 or a negative value, takes the
            // whole-table branch. That branch compares the overall position column instead of
            // position_conference.
            return id_conference > 0
                ? Equipe(Conferences, "id_competition=@idl AND position_conference=@position AND annee=@annee AND id_phase=@id_phase AND conference=@conf", new { idl = id_competition, position, annee, id_phase, conf = id_conference })
                : Equipe(Conferences, "id_competition=@idl AND position=@position AND annee=@annee AND id_phase=@id_phase", new { idl = id_competition, position, annee, id_phase });
        }

        public static int RechercherEquipeParPositionPoule(int id_competition, short position, byte groupe, short annee, int id_phase)
        {
            // Both the group and the position are needed, because each group has its own position
            // 1.
            return Equipe(Poules, "id_competition=@idl AND position=@position AND groupe=@groupe AND annee=@annee AND id_phase=@id_phase", new { idl = id_competition, position, groupe, annee, id_phase });
        }

        public static int RechercherEquipeIdEnFonctionDuClassementPoule(int id_competition, byte groupe, byte rang, short annee, int id_phase)
        {
            // The byte rank is widened to short and passed as the position. This is the same
            // look-up with its arguments in another order.
            return RechercherEquipeParPositionPoule(id_competition, rang, groupe, annee, id_phase);
        }

        public static int RechercherEquipeParPositionFinal(int id_competition, short position, short annee)
        {
            // The team holding a final position in that competition and season.
            return Equipe(Final, "id_competition=@idl AND position=@position AND annee=@annee", new { idl = id_competition, position, annee });
        }

        public static short RechercherClassementFinalDepuisEquipeId(int id_equipe, int id_competition, short annee)
        {
            // The position column is narrowed to short for the caller.
            return (short)Requete.Entier("SELECT position FROM " + Final + " WHERE id_competition=@idl AND idt=@idt AND annee=@annee", new { idl = id_competition, idt = id_equipe, annee });
        }

        public static short RechercherPositionClassique(int id_competition, int id_equipe, short annee, int id_phase)
        {
            // Reads only the stored position, which changes only through UpdatePositionClassique,
            // so it may lag behind the win and defeat counts.
            return (short)Requete.Entier("SELECT position FROM " + Classique + Ligne, new { idl = id_competition, idt = id_equipe, id_phase, annee });
        }

        public static short RechercherPositionPoule(int id_equipe, int id_competition, short annee, int id_phase)
        {
            // Takes the team before the competition, the reverse order of the league version.
            return (short)Requete.Entier("SELECT position FROM " + Poules + Ligne, new { idl = id_competition, idt = id_equipe, id_phase, annee });
        }

        /// <summary>The team's place in its conference.</summary>
        public static short RechercherPositionConference(int id_equipe, int id_competition, short annee, int id_phase)
        {
            // Returns position_conference rather than the overall position.
            return (short)Requete.Entier("SELECT position_conference FROM " + Conferences + Ligne, new { idl = id_competition, idt = id_equipe, id_phase, annee });
        }

        public static byte RechercherLeGroupeDUneEquipeClassementPoule(int id_competition, short annee, int id_equipe, int id_phase)
        {
            // The group number the team was placed in for that phase and season.
            return (byte)Requete.Entier("SELECT groupe FROM " + Poules + Ligne, new { idl = id_competition, idt = id_equipe, id_phase, annee });
        }

        public static byte RechercherLeNombreDeGroupeDelaCompetition(int id_competition, int id_phase, short annee)
        {
            // Groups are counted from the lines that exist. A group without any team line for that
            // phase and season is not counted.
            return (byte)Requete.Entier("SELECT COUNT(DISTINCT groupe) FROM " + Poules + " WHERE id_competition=@idl AND id_phase=@id_phase AND annee=@annee", new { idl = id_competition, id_phase, annee });
        }

        private static int Compte(string table, string colonne, int id_competition, int id_equipe, short annee, int id_phase)
        {
            // The column name is joined into the SQL, so only the literal names passed by the
            // wrappers below should be used.
            return Requete.Entier("SELECT " + colonne + " FROM " + table + Ligne, new { idl = id_competition, idt = id_equipe, id_phase, annee });
        }

        /// <summary>
        /// Each wrapper reads one counter of the team's line, using the table and column its name
        /// gives.
        /// </summary>
        public static int RechercherNombreVictoiresClassique(int id_competition, int id_equipe, short annee, int id_phase) => Compte(Classique, "victoires", id_competition, id_equipe, annee, id_phase);
        public static int RechercherNombreDefaitesClassique(int id_competition, int id_equipe, short annee, int id_phase) => Compte(Classique, "defaites", id_competition, id_equipe, annee, id_phase);
        public static int RechercherNombreVictoiresPoules(int id_competition, int id_equipe, short annee, int id_phase) => Compte(Poules, "victoires", id_competition, id_equipe, annee, id_phase);
        public static int RechercherNombreDefaitesPoules(int id_competition, int id_equipe, short annee, int id_phase) => Compte(Poules, "defaites", id_competition, id_equipe, annee, id_phase);
        public static int RechercherNombreVictoiresConferences(int id_competition, int id_equipe, short annee, int id_phase) => Compte(Conferences, "victoires", id_competition, id_equipe, annee, id_phase);
        public static int RechercherNombreDefaitesConferences(int id_competition, int id_equipe, short annee, int id_phase) => Compte(Conferences, "defaites", id_competition, id_equipe, annee, id_phase);

        /// <summary>The list followed by the phase's other teams, in table order.</summary>
        private static List<int> Completer(string table, string ordre, int id_competition, short annee, List<int> classement, int id_phase)
        {
            // Reads the phase's teams in table order. The order text is joined into the SQL and
            // comes from the two callers' literals.
            List<int> equipes = Requete.Lire("SELECT idt FROM " + table + " WHERE id_competition=@idl AND annee=@annee AND id_phase=@id_phase ORDER BY " + ordre,
                new { idl = id_competition, annee, id_phase }, r => Convert.ToInt32(r["idt"]));
            // The given list keeps its order, duplicates included, and the remaining teams follow
            // in table order. Example: a list [5, 2] with table order 2, 7, 5, 9 gives [5, 2, 7,
            // 9].
            return classement.Concat(equipes.Where(u => !classement.Contains(u))).ToList();
        }

        public static List<int> RechercherToutesLesEquipesNonIncluesClassique(int id_competition, short annee, List<int> classement, int id_phase)
        {
            // Missing league teams are added in order of their stored position.
            return Completer(Classique, "position", id_competition, annee, classement, id_phase);
        }

        public static List<int> RechercherToutesLesEquipesNonIncluesConference(int id_competition, short annee, List<int> classement, int id_phase)
        {
            // Teams sharing a conference table position are ordered by more wins first.
            return Completer(Conferences, "position, victoires DESC", id_competition, annee, classement, id_phase);
        }

        // ---- seasons

        private static short DerniereAnnee(string table, PhaseCompetition phase)
        {
            // The highest season stored for the phase in the given table.
            return (short)Requete.Entier("SELECT MAX(annee) FROM " + table + " WHERE id_competition=@idl AND id_phase=@id_phase", new { idl = phase.IdCompetition, id_phase = phase.Id });
        }

        /// <summary>
        /// Each public method picks one of the three phase tables for the same query.
        /// </summary>
        public static short GetLatestYearFromPhaseClassic(PhaseCompetition phase) => DerniereAnnee(Classique, phase);
        public static short GetLatestYearFromPhaseGroups(PhaseCompetition phase) => DerniereAnnee(Poules, phase);
        public static short GetLatestYearFromPhaseConferences(PhaseCompetition phase) => DerniereAnnee(Conferences, phase);

        /// <summary>Latest season with a final ranking of the competition, 0 when it was never completed.</summary>
        public static short RechercherLaDerniereFoisQueCetteCompetitionAEteJouee(int id_competition)
        {
            // Reads the final-ranking table, so a season counts only once some final line was
            // stored for it.
            return (short)Requete.Entier("SELECT MAX(annee) FROM " + Final + " WHERE id_competition=@idl", new { idl = id_competition });
        }

        // ---- points per game (played games of the phase)

        private static double[] PointsParMatch(int id_competition, int id_equipe, int id_phase)
        {
            // Three totals: points scored, points conceded and games counted. Only games joined to
            // a result row are played games here.
            var total = new double[3];
            // The rows feed the totals as a side effect, and the list Lire returns is not used.
            // The filter is competition, phase and team, with no season condition.
            Requete.Lire("SELECT c.equipe_home, r.home_score, r.away_score FROM DYN_calendrier c JOIN DYN_resultat r ON r.id_match=c.match_id " +
                "WHERE c.competition_id=@idl AND c.id_phase=@id_phase AND (c.equipe_home=@idt OR c.equipe_away=@idt)", new { idl = id_competition, id_phase, idt = id_equipe }, r =>
                {
                    // The team's own score is the home score when it played at home and the away
                    // score otherwise. The scores are switched for points conceded.
                    bool domicile = Convert.ToInt32(r["equipe_home"]) == id_equipe;
                    total[0] += Convert.ToInt32(r[domicile ? "home_score" : "away_score"]);
                    total[1] += Convert.ToInt32(r[domicile ? "away_score" : "home_score"]);
                    total[2]++;
                    return 0;
                });
            // Example: a home game 80-70 and an away game lost 90-85 give totals 165 scored and
            // 160 conceded over 2 games, so {82.5, 80}. Without any played game the result is {0,
            // 0} instead of a division by zero.
            return total[2] > 0 ? new[] { total[0] / total[2], total[1] / total[2] } : new double[2];
        }

        /// <summary>{points scored, points conceded} per game.</summary>
        public static double[] RechercherLesPointsMarquesEtEncaissesParUneEquipeParMatch(int id_competition, int id_equipe, int id_phase) => PointsParMatch(id_competition, id_equipe, id_phase);
        /// <summary>
        /// Each single-value wrapper runs the whole query again and keeps one of the two averages.
        /// </summary>
        public static double RechercherLesPointsMarquesParUneEquipeParMatch(int id_competition, int id_equipe, int id_phase) => PointsParMatch(id_competition, id_equipe, id_phase)[0];
        public static double RechercherLesPointsEncaissesParUneEquipeParMatch(int id_competition, int id_equipe, int id_phase) => PointsParMatch(id_competition, id_equipe, id_phase)[1];
    }
}
