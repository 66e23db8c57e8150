/*
 * Loads a competition's phases from SQLite and builds the texts that describe teams and matches
 * within them. ChargerLesPhasesDeLaCompetition reads the phase rows in order, and CreerObjetPhase
 * turns each row into the concrete phase class for its type code. CreerObjetPhase then fills that
 * phase with its related rows through the private Charger/Load methods, each keyed by the phase
 * Id. Further methods find the season a new phase starts in and the teams that enter it. The rest
 * turn qualification rules, organisers and a team's pre-match situation into codes and localised
 * sentences with link markers. Every public method catches its own exceptions and logs them
 * through Monitoring instead of throwing them on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Phases;
using LibSVC.Competitions.Phases.PhasesClassements;
using LibSVC.Competitions.Phases.PhasesClassements.InternationalQualifiers;
using LibSVC.Competitions.Phases.PhasesClassements.WorldCup;
using LibSVC.Competitions.Phases.PhasesEliminations;
using System.Data.SQLite;
using LibDAO.Calendriers;
using LibSVC.Competitions.Nationales;
using LibSVC.Competitions.Clubs;
using LibSVC.Classements;

namespace LibSVC.Competitions.Phases
{
    public partial class Phases_SVC
    {
        #region Classe.

        private const string nomClasse = "Phases_SVC";

        #endregion

        #region Méthodes.

        #region Phases.

        /// <summary>
        /// Fills competition.Regles with every phase row of the competition, splitting them between
        /// the current list and the old-phases list. Rows of an unknown type are skipped. Phases
        /// are appended, so calling this twice on the same competition adds each phase twice.
        /// </summary>
        public static void ChargerLesPhasesDeLaCompetition(Competition competition)
        {
            try
            {
                LibBDD.DatabaseInfos tupleConnexion = LibBDD.Connexion_Bdd.getCurrentSQLiteConnection();
                // Sorting by ordre means both lists receive their phases in the order they are
                // played.
                using (SQLiteCommand commande = new SQLiteCommand("SELECT * FROM STA_competition_phase WHERE id_competition=@id_competition ORDER BY ordre ASC", tupleConnexion.Item1))
                {
                    commande.Prepare();
                    commande.Parameters.Add(new SQLiteParameter("@id_competition") { Value = competition.Id, DbType = System.Data.DbType.Int32});
                    using (SQLiteDataReader lecteur = commande.ExecuteReader())
                    {
                        while (lecteur.Read())
                        {
                            // CreerObjetPhase also loads all the phase's related rows before
                            // returning, so each phase is complete when it is added. It gives null
                            // for an unknown type code or a failed build.
                            PhaseCompetition phase = CreerObjetPhase(lecteur);

                            if (phase != null)
                            {
                                // Inactive phases are kept in ListeAnciennesPhases rather than
                                // dropped, so lookups that ask for old phases can still find them.
                                if (phase.IsActive)
                                    competition.Regles.ListePhases.Add(phase);
                                else
                                    competition.Regles.ListeAnciennesPhases.Add(phase);
                            }
                        }
                        lecteur.Close();
                    }
                }

                // The connection is closed only when the tuple's second item is true; otherwise it
                // is left open for its other users.
                if(tupleConnexion.Item2)
                    tupleConnexion.Item1.Close();
            }
            catch(Exception e)
            {
                // An exception here ends the loop. Phases already added stay in the competition's
                // lists and the rest are not loaded.
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod()  + "> competition=" + competition.Id.ToString());
            }
        }

        #region Creation objet phase. 

        /// <summary>
        /// Builds one phase from the current row of r, choosing the subclass from the type_phase
        /// column. For a known type it then runs every related loader on it. It returns null when
        /// the type code matches no case or when building throws.
        /// </summary>
        private static PhaseCompetition CreerObjetPhase(SQLiteDataReader r)
        {
            PhaseCompetition phase = null;

            try
            {
                // This connection is used only by the related-row loaders below. The reader r
                // stays positioned on the caller's row throughout.
                LibBDD.DatabaseInfos tupleConnexion = LibBDD.Connexion_Bdd.getCurrentSQLiteConnection(); 
                // A type_phase value that is not a number from 0 to 255 makes Convert.ToByte
                // throw. The catch below logs it, and null is returned.
                switch (Convert.ToByte(r["type_phase"]))
                {
                    case (byte)ConstantesTypePhase.PhaseSaisonReguliereClassique:
                        phase = new PhaseSaisonReguliereClassique(r);
                        break;
                    case (byte)ConstantesTypePhase.PhaseSaisonReguliereClassiqueEspoir:
                        phase = new PhaseSaisonReguliereClassiqueEspoir(r);
                        break;
                    case (byte)ConstantesTypePhase.PhasePoules:
                        phase = new PhasePoules(r);
                        break;
                    case (byte)ConstantesTypePhase.PhasePoulesFIBAEuropeCup:
                        phase = new PhasePoulesFIBAEuropeCup(r);
                        break;
                    case (byte)ConstantesTypePhase.PhasePoulesFIBAEuropeCupTop32:
                        phase = new PhasePoulesFIBAEuropeCupTop32(r);
                        break;
                    case (byte)ConstantesTypePhase.PhasePlayoffs:
                        phase = new PhasePlayoffs(r);
                        break;
                    case (byte)ConstantesTypePhase.PhaseCoupeNationale:
                        phase = new PhaseCoupeNationale(r);
                        break;
                    case (byte)ConstantesTypePhase.Phase2N1France:
                        phase = new Phase2N1France(r);
                        break;
                    case (byte)ConstantesTypePhase.PhaseSaisonReguliereArgentine:
                        phase = new PhaseSaisonReguliereArgentine(r);
                        break;
                    case (byte)ConstantesTypePhase.PhaseSaisonReguliereNBA:
                        phase = new PhaseSaisonReguliereNBA(r);
                        break;
                    case (byte)ConstantesTypePhase.PhaseSaisonReguliereNBA90s:
                        phase = new PhaseSaisonReguliereNBA90s(r);
                        break;
                    case (byte)ConstantesTypePhase.PhasePlayoffsNBA:
                        phase = new PhasePlayoffsNBA(r);
                        break;
                    case (byte)ConstantesTypePhase.PhaseFinaleNBA:
                        phase = new PhaseFinaleNBA(r);
                        break;
                    case (byte)ConstantesTypePhase.PhaseSaisonReguliereNCAA:
                        phase = new PhaseSaisonReguliereNCAA(r);
                        break;
                    case (byte)ConstantesTypePhase.PhasePlayoffsNCAA:
                        phase = new PhasePlayoffsNCAA(r);
                        break;
                    case (byte)ConstantesTypePhase.PhaseFinaleNCAA:
                        phase = new PhaseFinaleNCAA(r);
                        break;
                    case (byte)ConstantesTypePhase.PhasePoulesNationales:
                        phase = new PhasePoulesInternationales(r);
                        break;
                    case (byte)ConstantesTypePhase.PhasePlayoffsInternational:
                        phase = new PhasePlayoffsInternational(r);
                        break;
                    case (byte)ConstantesTypePhase.PhaseQualificationCompetitionContinentale:
                        phase = new PhaseQualificationCompetitionContinentale(r);
                        break;
                    case (byte)ConstantesTypePhase.PhasePoulesNationalesCoupeDuMonde:
                        phase = new PhasePoulesInternationalesCoupeDuMonde(r);
                        break;
                    case (byte)ConstantesTypePhase.PhasePoulesNationalesJeuxOlympiques:
                        phase = new PhasePoulesInternationalesJeuxOlympiques(r);
                        break;
                    case (byte)ConstantesTypePhase.PhaseQualificationEuropeWorldCupPreQualifiers:
                        phase = new PhaseQualificationEuropeWorldCupPreQualifiers(r);
                        break;
                    case (byte)ConstantesTypePhase.PhaseQualificationWorldCupQualifiers:
                        phase = new PhaseQualificationWorldCupQualifiers(r);
                        break;
                    case (byte)ConstantesTypePhase.PhasePreQualifiersEuroBasket:
                        phase = new PhasePreQualifiersEuroBasket(r);
                        break;
                    case (byte)ConstantesTypePhase.PhasePreQualifiersAfroBasket:
                        phase = new PhasePreQualifiersAfroBasket(r);
                        break;
                    case (byte)ConstantesTypePhase.PhasePreQualifiersAsiaCup:
                        phase = new PhasePreQualifiersAsiaCup(r);
                        break;
                }

                // Every loader below selects by phase.Id, so the constructor must already have
                // read the Id from the row. Each loader catches its own errors, so one failing
                // table leaves that list incomplete while the others still load.
                if (phase != null)
                {
                    ChargerCompetitionsAAttendre(tupleConnexion.Item1, phase);
                    ChargerEquipesQualifiees(tupleConnexion.Item1, phase);
                    ChargerCoupuresDeLaPhase(tupleConnexion.Item1, phase);
                    ChargerLesJoursDeMatch(tupleConnexion.Item1, phase);
                    ChargerLesBracketsDeLaPhase(tupleConnexion.Item1, phase);
                    ChargerLesNomsDesToursDeLaPhase(tupleConnexion.Item1, phase);
                    ChargerLesPhasesConcurrentes(tupleConnexion.Item1, phase);
                    LoadSchedulesToGenerate(tupleConnexion.Item1, phase);
                    LoadMeetingsNationalTeam(tupleConnexion.Item1, phase);
                }

                // Same rule as in ChargerLesPhasesDeLaCompetition: close only when the tuple says
                // so.
                if(tupleConnexion.Item2)
                    tupleConnexion.Item1.Close();

            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            // Still null if no case matched or the constructor threw.
            return phase;
        }

        /// <summary>
        /// Copies a phase into the service class of its family. Ranking phases become
        /// PhaseClassementServices, knockout phases PhaseEliminationServices, and any other phase a
        /// plain PhaseCompetition built from it.
        /// </summary>
        public static PhaseCompetition GetCopyPhase(PhaseCompetition phase)
        {
            // PhaseClassement is tested before PhaseElimination, so a phase that was both would be
            // copied as a ranking phase.
            if (phase is PhaseClassement)
                return new PhaseClassementServices(phase);
            else if (phase is PhaseElimination)
                return new PhaseEliminationServices(phase);
            else
                return new PhaseCompetition(phase);
        }

        #endregion

        #region Charger les phases concurrentes.

        /// <summary>
        /// Adds the phase's concurrent phases, one per row.
        /// RechercherLesEquipesQualifieesDebutDepuisLeChampionnat reads their IdPhaseConcurrente to
        /// leave out teams that already have matches in them.
        /// </summary>
        private static void ChargerLesPhasesConcurrentes(SQLiteConnection tupleConnexion, PhaseCompetition retour)
        {
            try
            {
                using (SQLiteCommand commande = new SQLiteCommand("SELECT * FROM STA_competition_phase_concurrente WHERE id_phase=@id_phase", tupleConnexion))
                {
                    commande.Prepare();
                    commande.Parameters.Add(new SQLiteParameter("@id_phase") { Value = retour.Id, DbType = System.Data.DbType.Int32});
                    using (SQLiteDataReader lecteur = commande.ExecuteReader())
                    {
                        while (lecteur.Read())
                        {
                            retour.AjouterPhaseConcurrente(new PhaseConcurrenteInterdite(lecteur));
                        }
                        lecteur.Close();
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Adds, one per row, the schedules recorded for the phase in the
        /// schedules-to-generate-after table.
        /// </summary>
        private static void LoadSchedulesToGenerate(SQLiteConnection tupleConnexion, PhaseCompetition retour)
        {
            try
            {
                using (SQLiteCommand commande = new SQLiteCommand("SELECT * FROM STA_competition_schedules_to_generate_after WHERE id_phase=@id_phase", tupleConnexion))
                {
                    commande.Prepare();
                    commande.Parameters.Add(new SQLiteParameter("@id_phase") { Value = retour.Id, DbType = System.Data.DbType.Int32});
                    using (SQLiteDataReader lecteur = commande.ExecuteReader())
                    {
                        while (lecteur.Read())
                        {
                            retour.AddScheduleToGenerate(new ScheduleToGenerateAtTheEnd(lecteur));
                        }
                        lecteur.Close();
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Adds the phase's national-team meeting rows in two passes: first the start meetings,
        /// then the end meetings, each from its own table.
        /// </summary>
        private static void LoadMeetingsNationalTeam(SQLiteConnection tupleConnexion, PhaseCompetition retour)
        {
            try
            {
                using (SQLiteCommand commande = new SQLiteCommand("SELECT * FROM STA_phase_start_meeting_national_team WHERE id_phase=@id_phase", tupleConnexion))
                {
                    commande.Prepare();
                    commande.Parameters.Add(new SQLiteParameter("@id_phase") { Value = retour.Id, DbType = System.Data.DbType.Int32 });
                    using (SQLiteDataReader lecteur = commande.ExecuteReader())
                    {
                        while (lecteur.Read())
                        {
                            retour.AddStartMeetingNationalTeam(new StartMeetingNationalTeam(lecteur));
                        }
                        lecteur.Close();
                    }
                }

                // Runs only if the first query did not throw. An exception in the start-meeting
                // pass skips this one entirely.
                using (SQLiteCommand commande = new SQLiteCommand("SELECT * FROM STA_phase_end_meeting_national_team WHERE id_phase=@id_phase", tupleConnexion))
                {
                    commande.Prepare();
                    commande.Parameters.Add(new SQLiteParameter("@id_phase") { Value = retour.Id, DbType = System.Data.DbType.Int32 });
                    using (SQLiteDataReader lecteur = commande.ExecuteReader())
                    {
                        while (lecteur.Read())
                        {
                            retour.AddEndMeetingNationalTeam(new EndMeetingNationalTeam(lecteur));
                        }
                        lecteur.Close();
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        #region Charger les noms des tours.

        /// <summary>
        /// Adds the names of the phase's rounds, one CompetitionNomTour per row.
        /// </summary>
        private static void ChargerLesNomsDesToursDeLaPhase(SQLiteConnection tupleConnexion, PhaseCompetition retour)
        {
            try
            {
                SQLiteCommand commande = new SQLiteCommand("SELECT * FROM STA_competition_phase_nom_tours WHERE id_phase=@id_phase", tupleConnexion);
                commande.Prepare();
                commande.Parameters.Add(new SQLiteParameter("@id_phase") { Value = retour.Id, DbType = System.Data.DbType.Int32});
                SQLiteDataReader lecteur = commande.ExecuteReader();
                while (lecteur.Read())
                {
                    retour.AjouterNomTour(new CompetitionNomTour(lecteur));
                }
                lecteur.Dispose();
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        #region Charger compétitions à attentre.
        
        /// <summary>
        /// Adds the competitions recorded for the phase in the table of competitions to wait for,
        /// one per row.
        /// </summary>
        private static void ChargerCompetitionsAAttendre(SQLiteConnection tupleConnexion, PhaseCompetition retour)
        {
            try
            {
                using (SQLiteCommand commande = new SQLiteCommand("SELECT * FROM STA_competition_a_attendre WHERE id_phase=@id_phase", tupleConnexion))
                {
                    commande.Prepare();
                    commande.Parameters.Add(new SQLiteParameter("@id_phase") { Value = retour.Id, DbType = System.Data.DbType.Int32});
                    using (SQLiteDataReader lecteur = commande.ExecuteReader())
                    {
                        while (lecteur.Read())
                        {
                            retour.AjouterCompetitionAAttendre(new CompetitionAAttendre(lecteur));
                        }
                        lecteur.Close();
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        #region Charger les equipes qualifiees.

        /// <summary>
        /// Adds the qualification rules of the phase. Sorting by id keeps ListeEquipesQualifiees in
        /// the order the rows were inserted.
        /// </summary>
        private static void ChargerEquipesQualifiees(SQLiteConnection tupleConnexion, PhaseCompetition retour)
        {
            try
            {
                using (SQLiteCommand commande = new SQLiteCommand("SELECT * FROM STA_competition_phase_equipes_qualifiees WHERE id_phase=@id_phase ORDER BY id asc", tupleConnexion))
                {
                    commande.Prepare();
                    commande.Parameters.Add(new SQLiteParameter("@id_phase") { Value = retour.Id, DbType = System.Data.DbType.Int32});
                    using (SQLiteDataReader lecteur = commande.ExecuteReader())
                    {
                        while (lecteur.Read())
                        {
                            retour.AjouterEquipeQualifiee(new CompetitionEquipeQualifiee(lecteur));
                        }
                        lecteur.Close();
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        #region Charger les brackets de la phase.

        /// <summary>
        /// Adds the phase's brackets, one CompetitionBracket per row.
        /// </summary>
        private static void ChargerLesBracketsDeLaPhase(SQLiteConnection tupleConnexion, PhaseCompetition retour)
        {
            try
            {
                using (SQLiteCommand commande = new SQLiteCommand("SELECT * FROM STA_competition_phase_brackets WHERE id_phase=@id_phase", tupleConnexion))
                {
                    commande.Prepare();
                    commande.Parameters.Add(new SQLiteParameter("@id_phase") { Value = retour.Id, DbType = System.Data.DbType.Int32});
                    using (SQLiteDataReader lecteur = commande.ExecuteReader())
                    {
                        while (lecteur.Read())
                        {
                            retour.AjouterUnBracket(new CompetitionBracket(lecteur));
                        }
                        lecteur.Close();
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        #region Charger les coupures de la phase.

        /// <summary>
        /// Adds the phase's breaks, one CompetitionCoupure per row.
        /// </summary>
        private static void ChargerCoupuresDeLaPhase(SQLiteConnection tupleConnexion, PhaseCompetition retour)
        {
            try
            { 
                SQLiteCommand commande = new SQLiteCommand("SELECT * FROM STA_competition_coupure WHERE id_phase=@id_phase", tupleConnexion);
                commande.Prepare();
                commande.Parameters.Add(new SQLiteParameter("@id_phase") { Value = retour.Id, DbType = System.Data.DbType.Int32});
                SQLiteDataReader lecteur = commande.ExecuteReader();
                while (lecteur.Read())
                {
                    retour.AjouterUneCoupure(new CompetitionCoupure(lecteur));
                }
                lecteur.Dispose();
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        #region Charger les jours de match de la phase.

        /// <summary>
        /// Adds the phase's match days, one per row, then has the phase check the complete set.
        /// </summary>
        private static void ChargerLesJoursDeMatch(SQLiteConnection tupleConnexion, PhaseCompetition retour)
        {
            try
            {
                using (SQLiteCommand commande = new SQLiteCommand("SELECT * FROM STA_competition_jours_matchs WHERE id_phase=@id_phase", tupleConnexion))
                {
                    commande.Prepare();
                    commande.Parameters.Add(new SQLiteParameter("@id_phase") { Value = retour.Id, DbType = System.Data.DbType.Int32});
                    using (SQLiteDataReader lecteur = commande.ExecuteReader())
                    {
                        while (lecteur.Read())
                        {
                            retour.AjouterUnJourDeMatch(new CompetitionJourDeMatch(lecteur));
                        }
                        lecteur.Close();
                    }
                }

                // Called only after every match-day row is added, so the check sees the whole
                // list. It is skipped if reading threw.
                retour.VerifierlesJoursDeMatchs();
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        

        #endregion

        #endregion

        #region Compétitions/phases précédentes/suivantes.

        /// <summary>
        /// Season year for a new phase. A first phase of a recurring international competition
        /// takes the year of its next edition when one is found. Other first phases and all
        /// club-competition phases take the competition's latest year. Any later phase takes the
        /// latest year of the phase just before it, and falls back to the competition's year.
        /// </summary>
        public static short GetYearFromPreviousPhase(Competition competition, PhaseCompetition newPhase)
        {
            // Only the first phase of an international competition played every Frequence years
            // looks up when the next edition is due. For example, a competition with Frequence 4
            // gets the year of its next edition, one with Frequence 1 the current year, rather
            // than the year of its last edition.
            if (newPhase.Ordre == 0 && competition is LibMETIER.Competitions.Nationales.CompetitionInternationale)
            {
                if (((LibMETIER.Competitions.Nationales.CompetitionInternationale)competition).Frequence > 0)
                {                    
                    short latestYear = CompetitionsNationales_SVC.RechercherLAnneeQuandSeJoueLaProchaineCompetition((LibMETIER.Competitions.Nationales.CompetitionInternationale)competition);

                    if (latestYear > 0)
                        return latestYear;
                }
            }

            // Club competitions never look at the previous phase, whatever the Ordre of the new
            // phase.
            if(newPhase.Ordre == 0 || competition is LibMETIER.Competitions.Clubs.CompetitionClub)
                return Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
            else
            {
                // Ordre is at least 1 here, so Ordre - 1 never wraps. For example, Ordre 2 looks
                // up the phase at index 1. The competition is fetched again by
                // newPhase.IdCompetition rather than taken from the argument.
                try
                {
                    //Si ce n'est pas la première phase.
                    PhaseCompetition previousPhase = Competitions_SVC.RechercherCompetitionParId(newPhase.IdCompetition).Regles.RechercherPhaseDepuisIndex((byte)(newPhase.Ordre - 1));
                    if (previousPhase != null)
                    {
                        // A year of 0 or less counts as "no year yet" and falls through to the
                        // fallback below.
                        short year = Classements_SVC.GetLatestYearFromPhase(previousPhase);
                        
                        if (year > 0)
                            return year;
                    }
                }
                catch (Exception e)
                {
                    LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                }

                // Reached when there is no previous phase, it has no year, or the lookup threw.
                return Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
            }
        }
        
        #endregion

        #region Equipes qualifiées.

        /// <summary>
        /// Teams that start the phase. Teams of the phase's own championship come in random order,
        /// without duplicates, and without any that already play in a concurrent phase. When the
        /// phase has qualification rules, the list then goes through
        /// RechercherLesEquipesQualifieesDepuisUneAutreCompetition, whose result replaces it. On an
        /// exception the list built so far is returned.
        /// </summary>
        public static List<int> RechercherLesEquipesQualifieesDebutDepuisLeChampionnat(PhaseCompetition phase, Competition competition, short year)
        {
            List<int> retour = new List<int>();

            try
            {
                // Only the ids of the concurrent phases are needed, for the match check below.
                List<int> listePhasesConcurrentes = phase.ListePhasesConcurrentes.Select(u => u.IdPhaseConcurrente).ToList();

                // Ordering by a random key shuffles the teams using the game's shared generator,
                // so two calls usually give different orders.
                List<int> tmpRetour = LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherEquipesIdParChampionnat(phase.IdCompetition).OrderBy(q => LibMEMOIRE.Partie.Partie_Memoire.random.Next()).ToList();
                for (int i = 0; i < tmpRetour.Count; i++)
                {
                    // The Contains test drops any team id that appears more than once in the
                    // championship list.
                    if (!retour.Contains(tmpRetour[i]))
                    {
                        //S'il ne joue pas dans l'autre phase ...
                        if (listePhasesConcurrentes.Count == 0 || !Calendrier_DAO.EstCeQueLEquipeADesMatchsDansCesPhases(tmpRetour[i], listePhasesConcurrentes))
                        {
                            retour.Add(tmpRetour[i]);
                        }
                    }
                }
                
                //Si la phase possède des équipes qualifiées par défaut.
                if (phase.ListeEquipesQualifiees.Count > 0)
                {
                    // The shuffled, filtered list goes in as the starting set, and whatever the
                    // rules return becomes the result.
                    retour = RechercherLesEquipesQualifieesDepuisUneAutreCompetition(competition, phase, 0, retour, year, phase.ListeEquipesQualifiees);
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            return retour;
        }

        #endregion

        #endregion

        #region Descriptions et situations.

        /// <summary>
        /// Name of a group of the phase: groups are lettered from 1 (1 = A, 2 = B...), in capitals or small
        /// letters after the phase's TypeNommageGroupes. Empty when there is no phase or no group.
        /// </summary>
        public static string RechercherLeNomDuGroupe(int groupe, PhaseCompetition phase)
        {
            // Zero, negative and null-phase cases all give an empty name, never a letter.
            if (phase == null || groupe <= 0)
                return string.Empty;

            // Small letters only when the phase asks for them. Any other value of
            // TypeNommageGroupes gives capitals.
            char premiereLettre = phase.TypeNommageGroupes == (byte)LibMETIER.EnumNomGroupe.LETTRE_MINUSCULE ? 'a' : 'A';
            // The modulo wraps after 26 groups. Group 3 gives 'C', and group 28 gives (28 - 1) %
            // 26 = 1, so 'B'.
            return ((char)(premiereLettre + (groupe - 1) % 26)).ToString();
        }

        /// <summary>Name of the phase of the competition with that id (old phases included when asked); empty when not found.</summary>
        public static string RechercherNomDelaPhase(Competition competition, int id_phase, bool avec_anciennes_phases)
        {
            // Returns an empty string rather than null when no phase has that id.
            PhaseCompetition phase = competition.Regles.RechercherPhaseDepuisId(id_phase, avec_anciennes_phases);
            return phase != null ? phase.NomPhase : string.Empty;
        }

        /// <summary>Plain text of a description: each link marker is replaced by the text of its link.</summary>
        public static string EnleverLesLiens(string texte, List<LibMETIER.IHM.LinkSentence> liens)
        {
            // Markers count down from #c999, so a longer marker is replaced before a shorter one that prefixes it
            // (#c1 inside #c10): the longest markers go first.
            foreach (LibMETIER.IHM.LinkSentence lien in liens.OrderByDescending(u => u.TexteARemplacer.Length))
            {
                // Replace swaps every occurrence of the marker. With an empty link list the text
                // comes back unchanged.
                texte = texte.Replace(lien.TexteARemplacer, lien.TexteDeRemplacement);
            }
            return texte;
        }

        /// <summary>
        /// Describes where the teams of the phase come from: one sentence per origin (competition, phase,
        /// conference and group), joined by "&lt;BR&gt;", with one link per origin added to liens. Rules without
        /// an origin competition (teams given by name) are not described.
        /// </summary>
        public static string DescriptionGroupeeSansLienDesEquipesQualifieesDebut(PhaseCompetition phase, ref List<LibMETIER.IHM.LinkSentence> liens)
        {
            // Each origin takes the next key downward from 999, so the first origin gets "#c999"
            // and the second "#c998". This keeps the markers clear of the "#c1" placeholder used
            // in the resource texts.
            string resultat = string.Empty;
            int clef = 999;

            try
            {
                // Rules are grouped by target phase, origin competition, origin phase, conference
                // and group, so each distinct origin yields one link and its own sentences.
                var groupes = phase.ListeEquipesQualifiees.Where(u => u.IdCompetitionOrigine > 0)
                    .GroupBy(u => new CleQualification<int, int, byte, int, byte>(u.IdPhase, u.IdCompetitionOrigine, u.PhaseOrigine, u.IdConferenceOrigine, u.GroupeOrigine))
                    .Select(grp => new Groupement<CleQualification<int, int, byte, int, byte>, List<CompetitionEquipeQualifiee>>(grp.Key, grp.ToList()))
                    .ToList();

                foreach (var groupement in groupes)
                {
                    Competition origine = Competitions_SVC.RechercherCompetitionParId(groupement.Infos.IdCompetitionOrigine);
                    // An origin competition that cannot be found is skipped before it takes a key,
                    // so the keys stay consecutive.
                    if (origine == null)
                        continue;

                    // The origin phase is read by its order; 255 is the final ranking of the competition.
                    bool finCompetition = groupement.Infos.PhaseOrigine == (byte)EnumPhaseOrigine.PASDEPHASE;
                    // For an end-of-competition origin phaseOrigine stays null. The link then
                    // shows only the competition name, and the group name below comes out empty.
                    PhaseCompetition phaseOrigine = finCompetition ? null : origine.Regles.RechercherPhaseDepuisIndex(groupement.Infos.PhaseOrigine);
                    // The key is decremented straight after use, so no two origins share a marker.
                    string lien = "#c" + clef.ToString(); clef--;
                    // The link is recorded before any sentence is written, and each sentence then
                    // refers to it through the marker.
                    liens.Add(new LibMETIER.IHM.LinkSentence(lien, origine.NomCompetition + (phaseOrigine != null ? " - " + phaseOrigine.NomPhase : string.Empty), origine, phaseOrigine, false));

                    // The first matching case wins. An origin with both a group and a conference
                    // is described by its group.
                    string suffixe = finCompetition ? "_FIN_COMPETITION"
                        : groupement.Infos.GroupeOrigine > 0 ? "_FIN_PHASE_GROUPE"
                        : groupement.Infos.IdConferenceOrigine > 0 ? "_FIN_PHASE_CONFERENCE"
                        : "_FIN_PHASE";
                    // Returns an empty string when the origin has no group or no phase.
                    string nomGroupe = RechercherLeNomDuGroupe(groupement.Infos.GroupeOrigine, phaseOrigine);
                    // The conference is looked up only for the conference suffix. Otherwise
                    // "#conference" is replaced by an empty string.
                    string nomConference = suffixe == "_FIN_PHASE_CONFERENCE" ? CompetitionsClubs_SVC.RechercherConferenceParId(groupement.Infos.IdConferenceOrigine).Nom : string.Empty;

                    // Like the end-of-phase texts: a run of consecutive positions makes one plural sentence,
                    // anything else one sentence per position.
                    List<short> positions = groupement.Liste.Select(u => u.PositionOrigine).OrderBy(u => u).ToList();
                    // Sorted positions decide between one plural sentence and one sentence per
                    // position.
                    List<string> phrases = new List<string>();
                    // With positions 1, 2 and 3, the gap 3 - 1 equals the count minus one, so they
                    // form a run. With 1 and 3, or a repeated 2 and 2, they do not. A single
                    // position always takes the singular form.
                    if (positions.Count >= 2 && positions[positions.Count - 1] - positions[0] == positions.Count - 1)
                    {
                        // "#pos2" is replaced before "#pos" because "#pos" is a prefix of it. In
                        // the other order the first replacement would leave a stray "2" behind.
                        phrases.Add(LibLOCA.Localisation.GetStringFromResources("EQUIPES_QUALIFIEES" + suffixe).Replace("#pos2", positions[positions.Count - 1].ToString()).Replace("#pos", positions[0].ToString()));
                    }
                    else
                    {
                        // One singular sentence per position, in ascending order. A duplicated
                        // position gives the same sentence twice.
                        phrases.AddRange(positions.Select(p => LibLOCA.Localisation.GetStringFromResources("EQUIPE_QUALIFIEE" + suffixe).Replace("#pos", p.ToString())));
                    }

                    foreach (string phrase in phrases)
                    {
                        // "<BR>" goes between sentences only, never before the first one.
                        // Sentences from all origins run on in the same string.
                        resultat += (resultat.Length > 0 ? "<BR>" : string.Empty)
                            + phrase.Replace("#c1", lien).Replace("#groupe", nomGroupe).Replace("#conference", nomConference);
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("DescriptionGroupeeSansLienDesEquipesQualifieesDebut"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            // If an exception stops the loop, the text and links built up to that point are still
            // returned.
            return resultat;
        }

        /// <summary>
        /// Organisers of the competition for the season: the host country of an international competition
        /// that has one that year, otherwise the competition's organising body.
        /// </summary>
        public static string DescriptionDesOrganisateurs(Competition competition, short annee)
        {
            // Only international competitions flagged as having a host country look for one.
            if (competition is LibMETIER.Competitions.Nationales.CompetitionInternationale internationale && internationale.AUnPaysOrganisateur)
            {
                int id_pays = CompetitionsNationales_SVC.RechercherLeLieuDeLaCompetition(competition.Id, annee);
                // A place id of 0 or less means no host that year, so the country lookup is
                // skipped.
                LibMETIER.Geographie.Pays pays = id_pays > 0 ? LibSVC.Geographie.Pays_SVC.RechercherPaysParId(id_pays) : null;
                if (pays != null)
                    return pays.NomPays;
            }
            // Also reached when the host country id does not resolve to a country.
            return competition.NomOrganisateur;
        }

        /// <summary>
        /// Situation of a team before a match of the phase: { situation code, value that goes with it, 0, 0 }
        /// (codes listed in RechercherLaSituationTextuelleDUneEquipeAvantUnMatch) and the stake of the match.
        /// Ranking phases are read from the team's standings and remaining matches; knockout phases from the
        /// round and the series against the opponent. { 0, 0, 0, 0 } and Aucune when nothing applies.
        /// </summary>
        public static int[] RechercherLaSituationDUneEquipeAvantUnMatch(Competition competition, LibMETIER.Equipes.Equipe equipe, PhaseCompetition phase, LibMETIER.Calendrier.CalendrierMatch match_a_jouer, out LibCONSTANTES.Calendriers.Calendrier_CONSTANTES.ImportanceGame importance)
        {
            // Both outputs are set first, so every early return and every caught exception still
            // leaves defined values.
            importance = LibCONSTANTES.Calendriers.Calendrier_CONSTANTES.ImportanceGame.Aucune;
            int[] retour = new int[] { 0, 0, 0, 0 };
            // Any null argument gives { 0, 0, 0, 0 } with importance Aucune.
            if (competition == null || equipe == null || phase == null || match_a_jouer == null)
                return retour;

            try
            {
                // The season is the competition's latest year, whatever the season of
                // match_a_jouer.
                short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                if (phase is PhaseClassement phaseClassement)
                {
                    // The matches of the team in the phase this season; the unplayed ones include this match.
                    var matchs = Calendrier_DAO.RechercherMatchSelonCompetitionEquipe(equipe.IdEquipe, competition.Id, phase.Id, 0).Games;
                    // Counts every match of the team in the phase, whether played or not.
                    int nombre_matchs_a_jouer = matchs.Count;
                    // A match with no Result counts as remaining, so the match about to be played
                    // is included in this count.
                    int nombre_matchs_restants = matchs.Count(u => u.Result == null);

                    // A ranking type outside the three cases leaves retour at all zeros and
                    // importance at Aucune.
                    switch ((byte)phase.TypeClassement)
                    {
                        case LibMETIER.Classements.TypeClassement.GROUPE:
                            retour = DeterminerSousTypeAvantMatchPhaseClassementPoule(competition, phaseClassement, equipe, match_a_jouer, annee, nombre_matchs_a_jouer, nombre_matchs_restants, out importance);
                            break;
                        case LibMETIER.Classements.TypeClassement.CONFERENCE:
                            retour = DeterminerSousTypeAvantMatchPhaseClassementConference(competition, phaseClassement, equipe, match_a_jouer, annee, nombre_matchs_a_jouer, nombre_matchs_restants, out importance);
                            break;
                        case LibMETIER.Classements.TypeClassement.CLASSIQUE:
                            LibMETIER.Classements.Classement classement = Classements_SVC.RechercherClassementClassique(competition.Id, equipe.IdEquipe, phase.Id, annee);
                            // With no standings row for the team this season, the classic case
                            // returns zeros.
                            if (classement != null)
                                retour = DeterminerSousTypeAvantMatchPhaseClassementClassique(competition, phaseClassement, equipe, match_a_jouer, classement, annee, nombre_matchs_a_jouer, nombre_matchs_restants, out importance);
                            break;
                    }
                }
                else if (phase is PhaseElimination)
                {
                    // Knockout phases do not use the season or the match counts worked out above.
                    // They look only at the round and the series against the opponent.
                    retour = DeterminerSousTypeAvantMatchPhaseElimination(competition, phase, equipe, match_a_jouer, out importance);
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("RechercherLaSituationDUneEquipeAvantUnMatch"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            // Each helper sets importance through its out parameter. On an exception, retour is
            // whatever was assigned before it.
            return retour;
        }

        /// <summary>
        /// Knockout situation: 13 for the final, 14 for the third-place match, 1 for a one-match tie, 3 for the
        /// second leg of a two-leg tie; in a best-of-N series 16 before its first game, then 17 when the team
        /// leads, 18 when it trails and 19 when level, each with the number of wins the team still needs.
        /// </summary>
        private static int[] DeterminerSousTypeAvantMatchPhaseElimination(Competition competition, PhaseCompetition phase, LibMETIER.Equipes.Equipe equipe, LibMETIER.Calendrier.CalendrierMatch match_a_jouer, out LibCONSTANTES.Calendriers.Calendrier_CONSTANTES.ImportanceGame importance)
        {
            // PLAYOFFS is the stake for every knockout match except the final and the round tested
            // below.
            importance = LibCONSTANTES.Calendriers.Calendrier_CONSTANTES.ImportanceGame.PLAYOFFS;
            LibMETIER.Calendrier.PlayoffsCorrespondance correspondance = Calendrier_DAO.RechercherMatchPlayoffsParId(match_a_jouer.IdMatch);
            // A match with no playoff record gets round 0, which matches neither special round.
            byte tour = correspondance != null ? correspondance.Tour : (byte)0;

            // The final is checked before the number of games, so a final played as a series still
            // gets code 13.
            if (tour == (byte)PHASE_ELIMINATION_TOUR.FINALE)
            {
                importance = LibCONSTANTES.Calendriers.Calendrier_CONSTANTES.ImportanceGame.AVEC_ENJEU_FINALE;
                return new int[] { 13, 0, 0, 0 };
            }
            // This check also runs before the series rules, so its code does not depend on the
            // number of games.
            if (tour == 75)
            {
                importance = LibCONSTANTES.Calendriers.Calendrier_CONSTANTES.ImportanceGame.SANS_ENJEU_PETITE_FINALE;
                return new int[] { 14, 0, 0, 0 };
            }

            // A NombreMatchs of 0 is treated as a single match.
            int nombre_matchs = Math.Max(1, (int)phase.NombreMatchs);
            // A single-match tie has no earlier games to count, so it returns code 1 with no
            // value.
            if (nombre_matchs == 1)
                return new int[] { 1, 0, 0, 0 };

            // Games already played this season between the two teams in the phase.
            int adversaire = match_a_jouer.EquipeHome == equipe.IdEquipe ? match_a_jouer.EquipeAway : match_a_jouer.EquipeHome;
            // Only games with a result count, and the match about to be played is left out in case
            // it already has one.
            var joues = Calendrier_DAO.RechercherMatchsSelonPhaseEtEquipes(competition.Id, phase.Id, 0, equipe.IdEquipe, new List<int> { adversaire }).Games
                .Where(u => u.Result != null && u.Game.IdMatch != match_a_jouer.IdMatch).ToList();

            // An even number of games is a tie on aggregate: only the last leg is told apart.
            if (nombre_matchs % 2 == 0)
                return new int[] { joues.Count == nombre_matchs - 1 ? 3 : 0, 0, 0, 0 };

            // A game counts as a win when the team was home and the home score was higher, or was
            // away and the home score was not higher.
            int victoires = joues.Count(u => (u.Game.EquipeHome == equipe.IdEquipe) == (u.Result.ScoreHome > u.Result.ScoreAway));
            int defaites = joues.Count - victoires;
            // In a best-of-N series, N / 2 + 1 wins are needed. For example, in a best of 7 with
            // the team up 2-1, 7 / 2 + 1 - 2 gives 2 wins still needed.
            int victoires_manquantes = nombre_matchs / 2 + 1 - victoires;
            // With no game played yet the code is 16 even for equal records. In the 2-1 example
            // the code is 17, with 2 as its value.
            int code = joues.Count == 0 ? 16 : victoires > defaites ? 17 : victoires < defaites ? 18 : 19;
            return new int[] { code, victoires_manquantes, 0, 0 };
        }

        #endregion
    }
}
