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

        public static void ChargerLesPhasesDeLaCompetition(Competition competition)
        {
            try
            {
                LibBDD.DatabaseInfos tupleConnexion = LibBDD.Connexion_Bdd.getCurrentSQLiteConnection();
                // Rows come sorted by ordre, so ListePhases and ListeAnciennesPhases both keep the
                // order in which the phases are played. Changing the sort changes that order in
                // the rules.
                using (SQLiteCommand commande = new SQLiteCommand("SELECT * FROM STA_competition_phase WHERE id_competition=@id_competition ORDER BY ordre ASC", tupleConnexion.Item1))
                {
                    commande.Prepare();
                    commande.Parameters.Add(new SQLiteParameter("@id_competition") { Value = competition.Id, DbType = System.Data.DbType.Int32});
                    using (SQLiteDataReader lecteur = commande.ExecuteReader())
                    {
                        while (lecteur.Read())
                        {
                            // A null phase, from an unknown type or a failed read, is dropped
                            // without any entry in either list.
                            PhaseCompetition phase = CreerObjetPhase(lecteur);

                            if (phase != null)
                            {
                                // Inactive phases are kept apart in ListeAnciennesPhases, so they
                                // are still loaded but not counted among the current phases.
                                if (phase.IsActive)
                                    competition.Regles.ListePhases.Add(phase);
                                else
                                    competition.Regles.ListeAnciennesPhases.Add(phase);
                            }
                        }
                        lecteur.Close();
                    }
                }

                // Same rule as the loaders: the connection is only closed when Item2 says so. A
                // shared connection stays open for other callers.
                if(tupleConnexion.Item2)
                    tupleConnexion.Item1.Close();
            }
            catch(Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod()  + "> competition=" + competition.Id.ToString());
            }
        }

        #region Creation objet phase. 

        private static PhaseCompetition CreerObjetPhase(SQLiteDataReader r)
        {
            PhaseCompetition phase = null;

            try
            {
                LibBDD.DatabaseInfos tupleConnexion = LibBDD.Connexion_Bdd.getCurrentSQLiteConnection(); 
                // The type column is read as a byte. A value outside 0..255 or not numeric throws,
                // which the catch below logs, and then null is returned. A known byte that has no
                // case here also leaves phase null. Either way the row is skipped by the caller.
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
                        // The "Nationales" constants map to the "Internationales" phase classes.
                        // This line and the World Cup and Olympic cases below keep that mapping as
                        // it stands.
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

                // The sub-tables are only read for a phase whose type was recognised, so an
                // unknown row costs no extra queries.
                if (phase != null)
                {
                    // Each loader catches and logs its own exception. If one fails, the phase is
                    // still returned with the other lists filled and that list empty or partial.
                    ChargerCompetitionsAAttendre(tupleConnexion.Item1, phase);
                    ChargerEquipesQualifiees(tupleConnexion.Item1, phase);
                    ChargerCoupuresDeLaPhase(tupleConnexion.Item1, phase);
                    // Match days must be loaded before anything that reads them.
                    // VerifierlesJoursDeMatchs runs inside this call, after its own rows are read.
                    ChargerLesJoursDeMatch(tupleConnexion.Item1, phase);
                    ChargerLesBracketsDeLaPhase(tupleConnexion.Item1, phase);
                    ChargerLesNomsDesToursDeLaPhase(tupleConnexion.Item1, phase);
                    ChargerLesPhasesConcurrentes(tupleConnexion.Item1, phase);
                    LoadSchedulesToGenerate(tupleConnexion.Item1, phase);
                    LoadMeetingsNationalTeam(tupleConnexion.Item1, phase);
                }

                // The connection is closed only when Item2 is set. Otherwise it is left open for
                // whoever owns it, including the reader still open in
                // ChargerLesPhasesDeLaCompetition.
                if(tupleConnexion.Item2)
                    tupleConnexion.Item1.Close();

            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            return phase;
        }

        /// <summary>
        /// The copy is chosen by runtime type. Ranking phases become PhaseClassementServices,
        /// elimination phases become PhaseEliminationServices, and anything else falls back to a
        /// plain PhaseCompetition copy. A new phase family needs its own branch here, or its copy
        /// loses the subtype.
        /// </summary>
        public static PhaseCompetition GetCopyPhase(PhaseCompetition phase)
        {
            if (phase is PhaseClassement)
                return new PhaseClassementServices(phase);
            else if (phase is PhaseElimination)
                return new PhaseEliminationServices(phase);
            else
                return new PhaseCompetition(phase);
        }

        #endregion

        #region Charger les phases concurrentes.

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

        private static void ChargerEquipesQualifiees(SQLiteConnection tupleConnexion, PhaseCompetition retour)
        {
            try
            {
                // Sorting by id keeps qualified-team entries in insertion order. Later code that
                // walks ListeEquipesQualifiees by position relies on that order.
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

                // The check runs after all match-day rows are added. If the query throws, the
                // check is skipped and the error is logged.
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
        /// Returns the season year a new phase starts in. A first phase takes the competition's
        /// year. A later phase of a non-club competition takes the year of the phase just before
        /// it. Every path falls back to GetLatestYearFromCompetitionOrYearStart.
        /// </summary>
        public static short GetYearFromPreviousPhase(Competition competition, PhaseCompetition newPhase)
        {
            // Only the first phase of an international competition played less than once a year,
            // with Frequence above 1, looks up when the next edition is due. For example, a
            // competition with Frequence 4 gets the year of its next edition rather than the
            // current one.
            if (newPhase.Ordre == 0 && competition is LibMETIER.Competitions.Nationales.CompetitionInternationale)
            {
                if (((LibMETIER.Competitions.Nationales.CompetitionInternationale)competition).Frequence > 1)
                {                    
                    short latestYear = CompetitionsNationales_SVC.RechercherLAnneeQuandSeJoueLaProchaineCompetition((LibMETIER.Competitions.Nationales.CompetitionInternationale)competition);

                    // A result of 0 or less means no edition year was found, so the code falls
                    // through to the general rule below.
                    if (latestYear > 0)
                        return latestYear;
                }
            }

            // Club competitions always take the competition's latest year, even for later phases.
            // So the previous-phase lookup below only runs for non-club competitions with Ordre
            // above 0.
            if(newPhase.Ordre == 0 || competition is LibMETIER.Competitions.Clubs.CompetitionClub)
                return Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
            else
            {
                try
                {
                    //Si ce n'est pas la première phase.
                    PhaseCompetition previousPhase = Competitions_SVC.RechercherCompetitionParId(newPhase.IdCompetition).Regles.RechercherPhaseDepuisIndex((byte)(newPhase.Ordre - 1));
                    if (previousPhase != null)
                    {
                        short year = Classements_SVC.GetLatestYearFromPhase(previousPhase);
                        
                        // A year of 0 or less from the previous phase is treated as unknown and
                        // falls back to the competition year.
                        if (year > 0)
                            return year;
                    }
                }
                catch (Exception e)
                {
                    // A failed lookup is only logged, and the competition-year fallback still
                    // returns a value, so callers always get a year.
                    LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                }

                return Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
            }
        }
        
        #endregion

        #region Equipes qualifiées.

        /// <summary>
        /// Builds the list of team ids that start this phase from the championship. Teams are taken
        /// in random order, each id once. A team is left out if it already has matches in a
        /// concurrent phase. Default qualified teams are then merged in through the
        /// other-competition lookup.
        /// </summary>
        public static List<int> RechercherLesEquipesQualifieesDebutDepuisLeChampionnat(PhaseCompetition phase, Competition competition, short year)
        {
            List<int> retour = new List<int>();

            try
            {
                // Concurrent phase ids are taken once, so the calendar check below gets the whole
                // set for each team.
                List<int> listePhasesConcurrentes = phase.ListePhasesConcurrentes.Select(u => u.IdPhaseConcurrente).ToList();

                // The shuffle uses the game's shared random source, so the team order, and any
                // later cut by position, changes from call to call.
                List<int> tmpRetour = LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherEquipesIdParChampionnat(phase.IdCompetition).OrderBy(q => LibMEMOIRE.Partie.Partie_Memoire.random.Next()).ToList();
                for (int i = 0; i < tmpRetour.Count; i++)
                {
                    // The Contains check keeps a team that appears twice in the championship list
                    // from being added twice. Its cost grows with the square of the team count.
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
                    retour = RechercherLesEquipesQualifieesDepuisUneAutreCompetition(competition, phase, 0, retour, year, phase.ListeEquipesQualifiees);
                }
            }
            catch (Exception e)
            {
                // On failure the teams gathered so far are returned, not an empty list, so a
                // partial list can reach the caller.
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Phases_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            return retour;
        }

        #endregion

        #endregion
    }
}
