/*
 * Records and queries the individual awards of players and coaches, kept in two tables whose
 * layouts differ only in the person column. The inserts share Colonnes, Valeurs and Parametres,
 * and each award is stamped with the date read from Date_DAO at insert time. Lists go through
 * Joueurs or Coachs, which sort by season and then by id. Period and phase lookups use the shared
 * SQL filters FiltrePeriode and FiltrePhase, in which a parameter equal to 255 turns that test
 * off, and the aggregate queries count awards per player for records and line-up summaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Calendrier;
using LibMETIER.Equipes;
using LibMETIER.Recompenses;

namespace LibDAO.Recompenses
{
    /// <summary>
    /// Individual awards of the players (table DYN_recompense_joueur) and of the coaches (DYN_recompense_coach).
    /// periodicite: 0 day, 1 week, 2 month, 3 season, 4 phase; 255 means none for phase, month or day. date is the game
    /// date (seconds) the award was given on.
    /// </summary>
    public class Recompense_Indiv_DAO
    {
        /// <summary>
        /// These are the periodicite values the code tests: matchday awards are left out of career
        /// lists, and phase awards drive the phase queries.
        /// </summary>
        private const byte PERIODICITE_JOURNEE = 0;
        private const byte PERIODICITE_PHASE = 4;
        private const string Colonnes = "id_competition, id_equipe, type_recompense, id_phase, id_conference, groupe, annee, mois, journee, periodicite, date";
        private const string Valeurs = "@competition, @equipe, @type, @phase, @conference, @groupe, @annee, @mois, @journee, @periodicite, @date";

        public static void PersistRecompenseIndivJoueur(RecompenseIndividuelleJoueur recompense)
        {
            // The value Requete.Inserer returns is stored as the award's Id; @personne carries the
            // player id.
            recompense.Id = Requete.Inserer("INSERT INTO DYN_recompense_joueur (id_joueur, " + Colonnes + ") VALUES (@personne, " + Valeurs + ")",
                Parametres(recompense, recompense.Id_joueur));
        }

        public static void PersistRecompenseIndivCoach(RecompenseIndividuelleCoach recompense)
        {
            // Same statement on the coach table, with @personne carrying the coach id.
            recompense.Id = Requete.Inserer("INSERT INTO DYN_recompense_coach (id_coach, " + Colonnes + ") VALUES (@personne, " + Valeurs + ")",
                Parametres(recompense, recompense.Id_Coach));
        }

        public static bool EstCeQueLeJoueurADejaEuUneRecompenseIndividuelle(int id_joueur)
        {
            return Requete.Entier("SELECT COUNT(*) FROM DYN_recompense_joueur WHERE id_joueur=@joueur", new { joueur = id_joueur }) > 0;
        }

        public static RecompenseIndividuelleJoueur RechercherRecompenseParId(int id_recompense)
        {
            return Joueurs("id=@id", new { id = id_recompense }).FirstOrDefault();
        }

        public static List<RecompenseIndividuelleJoueur> RecherchePalmaresParIdJoueur(int id_joueur)
        {
            return Joueurs("id_joueur=@joueur", new { joueur = id_joueur });
        }

        /// <summary>The player's awards given up to date_max, matchday awards left out.</summary>
        public static List<RecompenseIndividuelleJoueur> RecherchePalmaresParIdJoueurHorsJournees(int id_joueur, DateTime date_max)
        {
            // periodicite<>0 drops matchday awards, and date<=date_max also leaves out awards
            // stamped after the cut-off.
            return Joueurs("id_joueur=@joueur AND periodicite<>@journee AND date<=@date", new { joueur = id_joueur, journee = PERIODICITE_JOURNEE, date = date_max });
        }

        /// <summary>Awards won by the team's players in that month of that season.</summary>
        public static List<RecompenseIndividuelleJoueur> RecherchePalmaresMoisParIdEquipe(int id_equipe, byte mois, short annee)
        {
            return Joueurs("id_equipe=@equipe AND mois=@mois AND annee=@annee", new { equipe = id_equipe, mois, annee });
        }

        public static List<RecompenseIndividuelleCoach> RecherchePalmaresParIdCoach(int id_coach)
        {
            return Coachs("id_coach=@coach", new { coach = id_coach });
        }

        /// <summary>Awards of the competition for a season and period; 255 for the month or the matchday means any.</summary>
        public static List<RecompenseIndividuelleJoueur> RechercherToutesLesRecompenses(int id_championnat, short annee, int journee, int mois, byte periodicite)
        {
            // With journee 255 and mois 3, every award of that periodicity in month 3 of that
            // season is returned; with both at 255, the whole season's.
            return Joueurs(FiltrePeriode, new { competition = id_championnat, annee, journee, mois, periodicite });
        }

        public static List<RecompenseIndividuelleJoueur> RechercherToutesLesRecompenses(int id_competition, byte periodicite)
        {
            return Joueurs("id_competition=@competition AND periodicite=@periodicite", new { competition = id_competition, periodicite });
        }

        public static List<RecompenseIndividuelleCoach> RechercherToutesLesRecompensesCoachs(int id_championnat, short annee, int journee, int mois, byte periodicite)
        {
            return Coachs(FiltrePeriode, new { competition = id_championnat, annee, journee, mois, periodicite });
        }

        public static List<RecompenseIndividuelleCoach> RechercherToutesLesRecompensesCoachs(int id_competition, byte periodicite)
        {
            return Coachs("id_competition=@competition AND periodicite=@periodicite", new { competition = id_competition, periodicite });
        }

        /// <summary>Phase awards of the competition (of every phase for 255).</summary>
        public static List<RecompenseIndividuelleJoueur> RechercherToutesLesRecompensesDesPhasesDeLaCompetitionJoueur(int id_competition, int id_phase)
        {
            return Joueurs(FiltrePhase, new { competition = id_competition, phase = id_phase, periodicite = PERIODICITE_PHASE });
        }

        public static List<RecompenseIndividuelleCoach> RechercherToutesLesRecompensesDesPhasesDeLaCompetitionCoach(int id_competition, int id_phase)
        {
            return Coachs(FiltrePhase, new { competition = id_competition, phase = id_phase, periodicite = PERIODICITE_PHASE });
        }

        /// <summary>Player who got the award for that matchday of the phase (0 when none).</summary>
        public static int RechercherJoueurParRecompense(int id_competition, int id_phase, int journee, int mois, int annee_debut, byte type_recompense)
        {
            // Unlike FiltrePeriode, only the month accepts 255, so the matchday must match
            // exactly; when several rows match, the highest id wins.
            return Requete.Entier("SELECT id_joueur FROM DYN_recompense_joueur WHERE id_competition=@competition AND id_phase=@phase AND journee=@journee " +
                "AND (@mois=255 OR mois=@mois) AND annee=@annee AND type_recompense=@type ORDER BY id DESC LIMIT 1",
                new { competition = id_competition, phase = id_phase, journee, mois, annee = annee_debut, type = type_recompense });
        }

        /// <summary>The player who won this award most often in the competition up to date_max: { id_joueur, number of awards } ({ 0, 0 } when none).</summary>
        public static int[] RechercherLeRecordManPourCeTypeDeRecompense(int id_competition, byte type_recompense, DateTime date_max)
        {
            // Players are ranked by award count, and on equal counts the one with the earliest
            // first award wins. With no award at all, the ?? gives a fresh int[2], that is { 0, 0
            // }.
            return Requete.Premier("SELECT id_joueur, COUNT(*) AS nombre FROM DYN_recompense_joueur WHERE id_competition=@competition AND type_recompense=@type " +
                "AND date<=@date GROUP BY id_joueur ORDER BY nombre DESC, MIN(date) LIMIT 1", new { competition = id_competition, type = type_recompense, date = date_max },
                r => new[] { Convert.ToInt32(r["id_joueur"]), Convert.ToInt32(r["nombre"]) }) ?? new int[2];
        }

        /// <summary>Number of awards of each type won by the players of the line-up.</summary>
        public static List<TuplePlayerAwardsCount> RechercherLesPalmaresAPartirDeLaComposition(List<CompositionEquipe> composition)
        {
            // A player listed twice in the line-up is counted once; a null composition gives an
            // empty id list, which is still sent to the query.
            List<int> joueurs = composition == null ? new List<int>() : composition.Select(c => c.IdJoueur).Distinct().ToList();
            return Requete.Lire("SELECT id_joueur, type_recompense, COUNT(*) AS nombre FROM DYN_recompense_joueur WHERE id_joueur IN (@joueurs) " +
                "GROUP BY id_joueur, type_recompense ORDER BY id_joueur, type_recompense", new { joueurs },
                r => new TuplePlayerAwardsCount(Convert.ToInt32(r["id_joueur"]), Convert.ToByte(r["type_recompense"]), Convert.ToInt32(r["nombre"])));
        }

        private const string FiltrePeriode = "id_competition=@competition AND annee=@annee AND periodicite=@periodicite AND (@journee=255 OR journee=@journee) " +
            "AND (@mois=255 OR mois=@mois)";

        /// <summary>
        /// Here only the phase accepts 255; both callers bind periodicite to PERIODICITE_PHASE.
        /// </summary>
        private const string FiltrePhase = "id_competition=@competition AND periodicite=@periodicite AND (@phase=255 OR id_phase=@phase)";

        private static List<RecompenseIndividuelleJoueur> Joueurs(string condition, object parametres)
        {
            // condition is raw SQL placed after WHERE, so its values must come through
            // placeholders in parametres.
            return Requete.Lire("SELECT * FROM DYN_recompense_joueur WHERE " + condition + " ORDER BY annee, id", parametres, r => new RecompenseIndividuelleJoueur(r));
        }

        private static List<RecompenseIndividuelleCoach> Coachs(string condition, object parametres)
        {
            return Requete.Lire("SELECT * FROM DYN_recompense_coach WHERE " + condition + " ORDER BY annee, id", parametres, r => new RecompenseIndividuelleCoach(r));
        }

        /// <summary>
        /// The date does not come from the award: it is whatever Date_DAO.RecupererLaDate returns
        /// when the row is written, so an award stored later gets a later date.
        /// </summary>
        private static object Parametres(RecompenseIndividuelle r, int id_personne)
        {
            return new
            {
                personne = id_personne,
                competition = r.Id_competition,
                equipe = r.Id_equipe,
                type = r.Type_recompense,
                phase = r.IdPhase,
                conference = r.IdConference,
                groupe = r.Groupe,
                annee = r.Annee,
                mois = r.Mois,
                journee = r.Journee,
                periodicite = r.Periodicite,
                date = new Date_DAO().RecupererLaDate()
            };
        }
    }
}
