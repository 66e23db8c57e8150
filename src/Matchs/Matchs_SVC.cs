/*
 * Builds the in-memory state of a match about to be played from its calendar entry, and holds
 * helpers for player-coach relations, performance satisfaction and record messages.
 * CreateMatchJoue loads both sides and makes one that is short of five players forfeit. It then
 * sets the hall, scoring rules, home side, shooting data, plays, referees and kit checks, and
 * lists the other games of the same day. Each side comes from CreerEquipeMatchJoue, which takes
 * the user's lineup or a stored or generated one, builds up to twelve players, numbers their
 * shirts and applies collective tactics. All methods except the last two record helpers catch
 * their own exceptions and log them through Monitoring, returning false, null or a default value.
 */
using LibCONSTANTES.Calendriers;
using LibCONSTANTES.Systemes;
using LibCONSTANTES.Tactiques;
using LibDAO.Competitions;
using LibMEMOIRE.Partie;
using LibMETIER;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibMETIER.Joueurs.Blessures;
using LibMETIER.Matchs;
using LibMETIER.Matchs.Joue;
using LibMETIER.Matchs.Joue.Arbitres;
using LibMETIER.Matchs.Joue.Coachs;
using LibMETIER.Persons;
using LibMETIER.Tactiques;
using LibSVC.Calendriers;
using LibSVC.Competitions;
using LibSVC.Competitions.Phases;
using LibSVC.Design;
using LibSVC.Equipes;
using LibSVC.Joueurs;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LibCONSTANTES.Equipes;
using LibDAO.Matchs;
using LibSVC.Humains;
using LibSVC.Persons;
using LibSVC.Tactiques;
using LibTRANSVERSE;
using LibCONSTANTES.Matchs;
using LibMETIER.Humains;


namespace LibSVC.Matchs
{
    public partial class Matchs_SVC
    {
        /// <summary>
        /// Prefix of every log entry written by Monitoring.Exception in this class, followed by the
        /// method name.
        /// </summary>
        private const string nomClasse = "Matchs_SVC";

        /// <summary>
        /// Fills mj for the game _cm and returns true when the match can be played; returns false
        /// after recording a forfeit, or when any step throws (logged). Equipes[0] is always the
        /// calendar's home side and Equipes[1] the away side.
        /// </summary>
        public static bool CreateMatchJoue(MatchJoue mj, CalendrierMatch _cm, int idt_joueur, List <CompositionEquipe> compoUser, Tactiques_CONSTANTES.OffenseFormation formationuser)
        {
            try
            {
                // Index 0 is home and index 1 is away; the same ranks are passed to
                // CreerEquipeMatchJoue as its home argument.
                mj.Equipes = new EquipeMatchJoue[2];
                int equipe_home_id = _cm.EquipeHome;
                int equipe_away_id = _cm.EquipeAway;
                Equipe equipeHome = Equipes_SVC.RechercherEquipeParId(equipe_home_id);
                Equipe equipeAway = Equipes_SVC.RechercherEquipeParId(equipe_away_id);
                mj.CompetitionDuMatch = Competitions_SVC.RechercherCompetitionDepuisLesParametres(mj.ObjetMatch.IdCompetition, mj.ObjetMatch.Type_competition, mj.ObjetMatch.Pays_id, equipeHome.Sexe);
                // UserId stays 10 when idt_joueur matches neither side; otherwise it becomes the
                // rank (0 or 1) of the user's side.
                mj.UserId = 10;
                // Only the user's side is built from compoUser and formationuser; a side not
                // managed by the user is built below from its stored or generated composition.
                if (idt_joueur == equipeHome.IdEquipe)
                {
                    mj.UserId = 0;
                    mj.Equipes[0] = CreerEquipeMatchJoue(mj, equipeHome, 0 , compoUser, formationuser);
                }
                else if (idt_joueur == equipeAway.IdEquipe)
                {
                    mj.UserId = 1;
                    mj.Equipes[1] = CreerEquipeMatchJoue(mj, equipeAway, 1, compoUser, formationuser);
                }
                if (equipe_home_id != idt_joueur)
                    mj.Equipes[0] = CreerEquipeMatchJoue(mj, equipeHome, 0);
                if (equipe_away_id != idt_joueur)
                    mj.Equipes[1] = CreerEquipeMatchJoue(mj, equipeAway, 1);
                // A null side (CreerEquipeMatchJoue failed) throws here and ends in the outer
                // catch, returning false. Home is checked first, so if both sides are short only
                // the home side forfeits.
                if (mj.Equipes[0].Joueurs.Count < 5)
                {
                    // The side that is short of players is passed first and its opponent second;
                    // the playoff flag is looked up from the calendar.
                    DefaiteParForfait(mj.Equipes[0].ObjetEquipe.IdEquipe, mj.Equipes[1].ObjetEquipe.IdEquipe, _cm, Calendrier_SVC.RechercherMatchIsPlayoff(_cm.IdMatch));
                    return false;
                }
                if (mj.Equipes[1].Joueurs.Count < 5)
                {
                    DefaiteParForfait(mj.Equipes[1].ObjetEquipe.IdEquipe, mj.Equipes[0].ObjetEquipe.IdEquipe, _cm, Calendrier_SVC.RechercherMatchIsPlayoff(_cm.IdMatch));
                    return false;
                }
                // Only a club side has its own hall; any other home side gets a SalleMatch built
                // with no hall.
                if (mj.Equipes[0].ObjetEquipe is EquipeClub)
                    mj.Salle = new SalleMatch(((EquipeClub) mj.Equipes[0].ObjetEquipe).Salle, mj);
                else
                    mj.Salle = new SalleMatch(null, mj);
                mj.Salle.EtatSalleObjet.ChoisirFondSalle();
                // Cleared first because only the branch for other competition types sets a
                // competition logo.
                mj.Score.LogoChamp = "";
                mj.SetTailleTerrain();
                // For competition type 2 the rules come from the home club's championship when it
                // has one (ChampionnatId > 0), otherwise from a fresh ReglesCompetition. Team
                // records stay blank. A failure here is logged and setup goes on.
                if (_cm.Type_competition == 2)
                {
                    try
                    {
                        ReglesCompetition match_regles = new ReglesCompetition();
                        Equipe mon_equipe = Equipes_SVC.RechercherEquipeParId(_cm.EquipeHome);
                        if (mon_equipe is EquipeClub && (mon_equipe as EquipeClub).ChampionnatId > 0)
                            match_regles = Competitions_SVC.RechercherCompetitionParId((mon_equipe as EquipeClub).ChampionnatId).Regles;
                        mj.Score.SetRegles(match_regles, 0, 0);


                        mj.Score.BilanHome = "";   
                        mj.Score.BilanAway = "";
                    }
                    catch (Exception exception)
                    {
                        Monitoring.Exception(exception, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreateMatchJoue"), Partie_Memoire.DateActuelle);
                    }
                }   
                else
                {
                    Competition competition_joue = Competitions_SVC.RechercherCompetitionParId(_cm.IdCompetition);
                    // The third argument comes from VerifierMatchsAR for this game and
                    // competition. The team records shown on the score are taken for the current
                    // phase (_cm.IdPhase).
                    mj.Score.SetRegles(competition_joue.Regles, 0, VerifierMatchsAR(_cm, competition_joue));
                    mj.Score.BilanHome = Equipes_SVC.GetBilanEquipe(_cm.IdCompetition, mj.Equipes[0].ObjetEquipe.IdEquipe, _cm.IdPhase);
                    mj.Score.BilanAway = Equipes_SVC.GetBilanEquipe(_cm.IdCompetition, mj.Equipes[1].ObjetEquipe.IdEquipe, _cm.IdPhase);
                    mj.Score.LogoChamp = Competitions_SVC.GetLienLogo(competition_joue);

                }
                
                
                // The side actually playing at home can differ from Equipes[0]; if the returned id
                // matches neither side, EquipeQuiJoueADomicile keeps its previous value.
                int equipe_qui_joue_a_domicile = Calendrier_SVC.RechercherLEquipeQuiJoueADomicile(_cm, mj.CompetitionDuMatch);
                if (equipe_qui_joue_a_domicile == mj.Equipes[0].ObjetEquipe.IdEquipe)
                {
                    mj.EquipeQuiJoueADomicile = 0;
                }
                else if (equipe_qui_joue_a_domicile == mj.Equipes[1].ObjetEquipe.IdEquipe)
                {
                    mj.EquipeQuiJoueADomicile = 1;
                }
                mj.InitializePathFinders();
                // Shot data is keyed by the competition and the full game length, quarters times
                // maximum quarter duration; for example 4 quarters of 10 give 40.
                mj.Score.InfosSurLesTirs = InformationsTirsMatchs_DAO.RechercherLesInformationsEnFonctionDuMatch(_cm.IdCompetition, ((mj.Score.NombreDeQuartsTemps) * (mj.Score.QuartTempsDureeMax)));
                // Must run after both sides exist, because each side's plays depend on its
                // formation and on the other side's TypeDefense set in CreerEquipeMatchJoue.
                ChargerLesSystemesAUtiliser(mj);
                mj.CoefficientsPourBorner.InitialiserLesCoefficients();
                mj.SetAutorisationsJoueurs();
                mj.StringSexe = Design_SVC.RechercherStringSexe(mj.Equipes[0].ObjetEquipe.Sexe);
                InitialiserLesArbitres(mj);
                mj.VerifierMaillot();
                // Only sides not run by the user get their screens from tactics; they are set
                // against the opposing side once both sides are complete.
                if (equipe_home_id != idt_joueur)
                {
                    mj.Equipes[0].SetTacticsOnScreens(mj.Equipes[1], mj);
                }
                if (equipe_away_id != idt_joueur)
                {
                    mj.Equipes[1].SetTacticsOnScreens(mj.Equipes[0], mj);
                }
                #region Matchs en cours
                // Skipped for competition type 2. The list from the calendar includes this match,
                // so more than one entry is needed for any other game to exist.
                if (mj.CompetitionDuMatch.TypeCompetition != 2)
                {

                    List<CalendrierMatch> matchs_en_cours = Calendrier_SVC.RechercherMatchParDateEtCompetition(mj.ObjetMatch.DateDuMatch, mj.ObjetMatch.IdCompetition);

                    if (matchs_en_cours.Count > 1)
                    {
                        List<ResultatMatch> resultats_des_matchs_en_cours = Calendrier_SVC.RechercherResultatsDesMatchs(matchs_en_cours);
                        for (int i = 0; i < matchs_en_cours.Count; i++)
                        {
                            if (matchs_en_cours[i].IdMatch != mj.ObjetMatch.IdMatch)
                            {
                                // Results are matched by IdMatch; a game without a result yet is
                                // left out of ResultatsMatchsEnCours.
                                ResultatMatch resultat_en_cours = resultats_des_matchs_en_cours.Where(u => u.IdMatch == matchs_en_cours[i].IdMatch).FirstOrDefault();
                                if (resultat_en_cours != null)
                                    mj.ResultatsMatchsEnCours.Add(new TupleGameAndResult(matchs_en_cours[i], resultat_en_cours));
                            }
                        }
                    }
                }
                #endregion
                return true;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreateMatchJoue"), Partie_Memoire.DateActuelle);
                return false;
            }
        }

        #region Methodes privees
        /// <summary>
        /// Adds between two and three referees to mj.Arbitres, each a random person drawn with
        /// mj.Aleatoire. Needs mj.Score rules and Equipes[0] to be set first, so it runs late in
        /// CreateMatchJoue.
        /// </summary>
        private static void InitialiserLesArbitres(MatchJoue mj)
        {
            try
            {
                List<Coiffure> les_coiffures_disponibles = Coiffures_SVC.RechercherToutesLesCoiffures();
                // Removes the listed hairstyle types from the pool that random referees can draw
                // from.
                les_coiffures_disponibles.RemoveAll(u => u.TypeCoiffure == 3 || u.TypeCoiffure == 4 || u.TypeCoiffure == 5 || u.TypeCoiffure == 6 || u.TypeCoiffure == 7 || u.TypeCoiffure == 8 || u.TypeCoiffure == 10 || u.TypeCoiffure == 13 || u.TypeCoiffure == 14 || u.TypeCoiffure == 17 || u.TypeCoiffure == 18 || u.TypeCoiffure == 102 || u.TypeCoiffure == 109);

                // The referee count is clamped into 2..3 and written back to the match rules; for
                // example 1 becomes 2 and 5 becomes 3.
                if (mj.Score.ReglesDuMatch.NombreArbitres < 2)
                    mj.Score.ReglesDuMatch.NombreArbitres = 2;
                else if (mj.Score.ReglesDuMatch.NombreArbitres > 3)
                    mj.Score.ReglesDuMatch.NombreArbitres = 3;
                for (int i = 0; i < mj.Score.ReglesDuMatch.NombreArbitres; i++)
                {
                    byte male = 0;
                    // Next(0, 6) yields 0 to 5. When Equipes[0] has Sexe 1, male is set with 3
                    // chances in 6 (0, 1 or 2); otherwise only 5 sets it, 1 chance in 6.
                    if (mj.Equipes[0].ObjetEquipe.Sexe == 1)
                    {
                        if (mj.Aleatoire.Next(0, 6) <= 2)
                        {
                            male = 1;
                        }
                    }
                    else
                    {
                        if (mj.Aleatoire.Next(0, 6) == 5)
                        {
                            male = 1;
                        }
                    }
                    HumanBeing arbitre = new HumanBeing();
                    arbitre.GenererPersonneAleatoire(mj.Aleatoire, male, les_coiffures_disponibles);
                    // Each referee is numbered by its loop index, 0 to 2.
                    ArbitreMatch arbitreNum = new ArbitreMatch(Convert.ToByte(i), arbitre);
                    arbitreNum.InitEnervement();
                    mj.Arbitres.Add(arbitreNum);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("InitialiserLesArbitres"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Returns the match-time side for equipe at rank home (0 home, 1 away), or null if
        /// anything outside the inner catches throws. When compoUser is null the lineup comes from
        /// the team's stored compositions, and formation is replaced by the stored or generated
        /// one.
        /// </summary>
        public static EquipeMatchJoue CreerEquipeMatchJoue(MatchJoue parent, Equipe equipe, byte home, List<CompositionEquipe> compoUser = null, Tactiques_CONSTANTES.OffenseFormation formation = Tactiques_CONSTANTES.OffenseFormation.FIBA_3_2)
        {
            // Progress marker appended after each stage; it is only used in the log message when
            // the method fails, together with isMonEquipe and isCompoNull.
            string iteration = "0";
            bool isMonEquipe = (equipe.IdEquipe == Partie_Memoire.Equipe_id || equipe.IdEquipe == Partie_Memoire.EquipeNationaleId);
            bool isCompoNull = compoUser == null;
            try
            {
                Person coach = Persons_SVC.RechercherCoachParEquipe(equipe.IdEquipe);
                // A team without a coach still gets a blank Person, so later code reading
                // retour.Coach has an object.
                if (coach == null)
                    coach = new Person();
                // Game importance for this team feeds the coefficient computed by Phases_SVC from
                // the two calendar sides.
                Calendrier_CONSTANTES.ImportanceGame importance = getImportanceGameTeam(parent.ObjetMatch, parent.CompetitionDuMatch, equipe, Calendrier_SVC.RechercherMatchIsPlayoff(parent.ObjetMatch.IdMatch), false);
                EquipeMatchJoue retour = new EquipeMatchJoue(equipe, coach, parent, importance, Phases_SVC.GetCoefficientImportanceGame(importance, parent.ObjetMatch.EquipeHome, parent.ObjetMatch.EquipeAway));

                InitEnervementCoach(retour);
                iteration += "1";
                retour.RangEquipe = home;
                try
                {
                    // The side's main kit is its home colour at home and its away colour away; the
                    // other colour becomes the second kit.
                    if (home == 0)
                    {
                        retour.CouleurMaillot = ColorExtensions.GetColorFromARGB32(retour.ObjetEquipe.CouleurHome);
                        retour.CouleurMaillot2 = ColorExtensions.GetColorFromARGB32(retour.ObjetEquipe.CouleurAway);
                    }
                    else
                    {
                        retour.CouleurMaillot2 = ColorExtensions.GetColorFromARGB32(retour.ObjetEquipe.CouleurHome);
                        retour.CouleurMaillot = ColorExtensions.GetColorFromARGB32(retour.ObjetEquipe.CouleurAway);
                    }
                }
                catch 
                {
                    Debug.LogWarning("Creer equipe match joue pb color");
                    // If the colours cannot be read, the fallback is blue and white at home, red
                    // and white away.
                    if (home == 0)
                    {
                        retour.CouleurMaillot = Color.blue;
                        retour.CouleurMaillot2 = Color.white;
                    }
                    else
                    {
                        retour.CouleurMaillot = Color.red;
                        retour.CouleurMaillot2 = Color.white;
                    }
                }
                iteration += "2";
                retour.Joueurs = new List<JoueurMatchJoue>();
                retour.NbJoueur = 0;
                List<CompositionEquipe> composition = compoUser;
                // A stored composition sets the formation from its first entry's Tactique. With
                // none stored, CreerComposition builds one and returns the formation through its
                // out parameter.
                if (composition == null)
                {
                    composition = Tactiques_SVC.RechercherLesCompositionsDeLEquipe(equipe.IdEquipe);
                    if (composition.Count > 0)
                        formation = (Tactiques_CONSTANTES.OffenseFormation)composition[0].Tactique;
                    else
                        composition = Tactiques_SVC.CreerComposition(equipe.IdEquipe, parent.ObjetMatch, false, out formation);
                }

                iteration += "count:" + composition.Count;
                // Poste 7 entries are dropped before building. RemoveAll acts on the list passed
                // in, so a caller's compoUser loses those entries too.
                composition.RemoveAll(u => u.Poste == 7);
                // Sorting by Poste puts entries below 6 (the starting five, Cinq = 1) first, which
                // the defensive-post loop below relies on.
                composition = composition.OrderBy(u=> u.Poste).ToList();
                TacticsTeam tactique = Tactiques_SVC.RechercherLesTactiquesDeLEquipe(equipe.IdEquipe, true, composition.Select(u => Joueurs_SVC.RechercherJoueurParId(u.IdJoueur)).ToList());
                iteration += "-3";
                foreach (CompositionEquipe pl_cp in composition)
                {
                    int idt_joueur = pl_cp.IdJoueur;
                    byte Cinq = 0;
                    if (pl_cp.Poste < 6)
                        Cinq = 1;
                    // At most twelve players are built; later entries only raise NbJoueur, which
                    // is reset to the real player count after the loop.
                    if (retour.NbJoueur < 12)
                    {
                        // A player's individual offensive tactics are passed when the team tactics
                        // have an entry for his id; otherwise null.
                        JoueurMatchJoue num = CreerJoueurMatchJoue(Joueurs_SVC.RechercherJoueurParId(idt_joueur), Cinq, retour, parent.ObjetMatch, pl_cp, tactique?.IndividualTactics.ContainsKey(idt_joueur) == true ? tactique.IndividualTactics[idt_joueur] : null, tactique);
                        num.InitEnervement();
                        retour.AjouterJoueur(num);
                    }
                    retour.NbJoueur++;
                }

                InitialiserLesNumerosDeMaillot(equipe, retour.Joueurs);
                retour.NbJoueur = retour.Joueurs.Count;
                // With no team tactics the pace, shot distance and offensive rebounds fall back to
                // Average. The defence is man-to-man in both cases, which
                // ChargerLesSystemesAUtiliser later reads for the opponent.
                if (tactique != null)
                {
                    retour.Type_formation = formation;
                    retour.DureePossession = tactique.DureePossession;
                    retour.DistanceTirs = tactique.DistanceShots;
                    retour.TypeDefense = Defenses_CONSTANTES.DefenseType.ManToMan;
                    retour.OffensiveRebounds = tactique.OffensiveRebounds;
                }
                else
                {
                    retour.Type_formation = formation;
                    retour.DureePossession = Tactiques_CONSTANTES.OffensePace.Average;
                    retour.DistanceTirs = Tactiques_CONSTANTES.DistanceShots.Average;
                    retour.OffensiveRebounds = Tactiques_CONSTANTES.OffensiveRebounds.Average;
                    retour.TypeDefense = Defenses_CONSTANTES.DefenseType.ManToMan;
                }
                Cohesion_SVC.InitCohesionGame(retour);
                iteration += "4";
                try
                {
                    // The first five players in Poste order get defensive posts 1 to 5; a side
                    // with fewer players only fills the posts it has.
                    for (int i = 0; i <= 4; i++)
                    {
                        if (i < retour.Joueurs.Count)
                        {
                            retour.Joueurs[i].DefenseurPoste = i + 1;
                            // Without team tactics, both on-ball and off-ball pressure default to
                            // Average.
                            retour.Joueurs[i].ChangerDAgressivite(tactique?.OnBallPressure ?? Tactiques_CONSTANTES.OnBallPressureTactic.Average, tactique?.OffBallPressure ?? Tactiques_CONSTANTES.OffBallPressureTactic.Average);
                        }                            
                    }
                    iteration += "5";
                    // Applies the same pressure settings to every player built. Errors here are
                    // logged without discarding the side.
                    for (int i = 0; i <= retour.NbJoueur - 1; i++)
                    {
                        retour.Joueurs[i].ChangerDAgressivite(tactique?.OnBallPressure ?? Tactiques_CONSTANTES.OnBallPressureTactic.Average, tactique?.OffBallPressure ?? Tactiques_CONSTANTES.OffBallPressureTactic.Average);
                    }
                }
                catch (Exception e)
                {
                    Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerEquipeMatchJoue"), Partie_Memoire.DateActuelle);
                }
                retour.CalculerMoyenne();
                return retour;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerEquipeMatchJoue") + " id_equipe:" + equipe.IdEquipe.ToString() + ">last iteration : " + iteration + ", ma compo est null:" + isCompoNull.ToString() + ", mon equipe=" + isMonEquipe.ToString());
                return null;
            }
        }

        /// <summary>
        /// Sets the coach's starting irritation from the first two counts of the team's season
        /// results, then scales it by his composure and stores it as the floor EnervementMin. If
        /// neither threshold is met, the coach's current value is scaled.
        /// </summary>
        private static void InitEnervementCoach(EquipeMatchJoue retour)
        {
            try
            {
                int[] resultats = Calendrier_SVC.RechercherResultatsMatchsSurLaSaison(retour.ObjetEquipe.IdEquipe);
                if (resultats[0] + resultats[1] > 15)
                {
                    retour.Coach.Enervement = Convert.ToSingle(29.8188);
                }
                else if (resultats[0] + resultats[1] > 10 && resultats[1] >= 7)
                {
                    retour.Coach.Enervement = 10;
                }
                // Composure scaling: SangFroid 0 gives 1.5, 10 gives 1.0 and 20 gives 0.5, so a
                // calmer coach starts less irritated.
                float coeff_patience = Convert.ToSingle((-0.05 * retour.Coach.SangFroid + 1.5));
                retour.Coach.Enervement *= coeff_patience;
                retour.Coach.EnervementMin = retour.Coach.Enervement;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("InitEnervementCoach"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Starting irritation of a player is 50 minus half his morale, scaled by patience. For
        /// example, morale 60 gives 20, and with Patience 10 the factor is 1.0, so 20. The result
        /// is also kept as EnervementMin.
        /// </summary>
        private static void InitEnervementJoueur(JoueurMatchJoue retour)
        {
            try
            {
                retour.Enervement = Convert.ToSingle(-0.5 * retour.ObjetJoueur.EtatDuJoueur.GetMoralJoueur() + 50);
                float coeff_patience = Convert.ToSingle((-0.05 * retour.ObjetJoueur.Mental.Patience + 1.5));
                retour.Enervement *= coeff_patience;
                retour.EnervementMin = retour.Enervement;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("InitEnervementJoueur"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Shirt numbers for the side's players, numbered from 4 upward. Non-club sides number in
        /// list order: 4, 5, 6 and so on. A club player keeps his club number when it is below 100,
        /// not yet taken, and his civil record belongs to this club.
        /// </summary>
        private static void InitialiserLesNumerosDeMaillot(Equipe equipe, List<JoueurMatchJoue> joueurs)
        {
            try
            {
                if (!(equipe is EquipeClub))
                {
                    for (int i = 0; i < joueurs.Count; i++)
                    {
                        joueurs[i].NumeroMaillot = Convert.ToByte(i + 4);
                    }
                }
                else
                {
                    // Maps each number in use to the id of the player who holds it, so the second
                    // pass can tell who already has a shirt.
                    Dictionary<byte, int> les_numeros_deja_pris = new Dictionary<byte, int>();
                    for (int i = 0; i < joueurs.Count; i++)
                    {

                        if (joueurs[i].ObjetJoueur.EtatCivil.NumeroActuelEnClub < 100)
                        {
                            if (!les_numeros_deja_pris.ContainsKey(joueurs[i].ObjetJoueur.EtatCivil.NumeroActuelEnClub) && ((JoueurEtatCivil)joueurs[i].ObjetJoueur.EtatCivil).IdEquipe == equipe.IdEquipe)
                            {
                                joueurs[i].NumeroMaillot = joueurs[i].ObjetJoueur.EtatCivil.NumeroActuelEnClub;
                                les_numeros_deja_pris.Add(joueurs[i].ObjetJoueur.EtatCivil.NumeroActuelEnClub, ((JoueurEtatCivil)joueurs[i].ObjetJoueur.EtatCivil).IdJoueur);
                            }
                        }   
                    }
                    // Players still without a number get the lowest free one from 4 upward. For
                    // example, with 4 and 7 kept, the next two get 5 and 6, then 8.
                    byte numero = 4;
                    for (int i = 0; i < joueurs.Count; i++)
                    {
                        if (!les_numeros_deja_pris.ContainsValue(((JoueurEtatCivil)joueurs[i].ObjetJoueur.EtatCivil).IdJoueur))
                        {
                            while (les_numeros_deja_pris.ContainsKey(numero)) { numero++; }
                            joueurs[i].NumeroMaillot = numero;
                            les_numeros_deja_pris.Add(numero, ((JoueurEtatCivil)joueurs[i].ObjetJoueur.EtatCivil).IdJoueur);
                            numero++;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("InitialiserLesNumerosDeMaillot"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Wraps a player for the match with his start flag, side, game, composition entry and
        /// tactics. Returns null if any lookup throws.
        /// </summary>
        private static JoueurMatchJoue CreerJoueurMatchJoue(Joueur joueur, byte Cinq, EquipeMatchJoue parent, CalendrierMatch game, CompositionEquipe composition, IndividualOffensiveTacticsPlayer tactic, TacticsTeam collectiveTactics)
        {
            try
            {
                Blessure une_blessure = null;
                // Only Blesse values 1 and 2 load the player's latest injury record; for any other
                // value the player is created without an injury.
                switch (joueur.Blesse)
                {
                    case 1:
                    case 2:
                        une_blessure = Blessures_SVC.RechercherBlessureParId(Blessures_SVC.RechercherDerniereBlessureDuJoueur(((JoueurEtatCivil)joueur.EtatCivil).IdJoueur).IdBlessure);
                        break;
                }
                string le_poste = Joueurs_SVC.GetPosteString(joueur.Aptitudes);
                string la_equipe = Equipes_SVC.RechercherNomCourtEquipe(((JoueurEtatCivil)joueur.EtatCivil).IdEquipe);
                // The position label from the player's aptitudes and the short name of his team
                // are set after construction.
                JoueurMatchJoue retour = new JoueurMatchJoue(joueur, Cinq, parent, game,composition,tactic,collectiveTactics, une_blessure) {Poste = le_poste, Equipe = la_equipe};
                return retour;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerJoueurMatchJoue"), Partie_Memoire.DateActuelle);
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Gives each side the plays of the library that start from its offensive formation, keeping those drawn up
        /// against the defence the other side plays when there are some.
        /// </summary>
        private static void ChargerLesSystemesAUtiliser(MatchJoue mj)
        {
            try
            {
                // All plays are loaded once and then filtered per side; each side's list is
                // cleared first, so calling this again does not duplicate plays.
                List<LibMETIER.Systemes.DatabaseSystem> systemes = LibSVC.Systemes.Systemes_SVC.RechercherTousLesSystemes();
                for (int i = 0; i <= 1; i++)
                {
                    EquipeMatchJoue equipe = mj.Equipes[i];
                    // Each side is matched against the defence of the side at the other rank.
                    EquipeMatchJoue adversaire = mj.Equipes[Match.GetRankOtherTeam((byte)i)];
                    List<LibMETIER.Systemes.DatabaseSystem> formation = systemes.Where(u => u.FormationDepart == equipe.Type_formation).ToList();
                    List<LibMETIER.Systemes.DatabaseSystem> contreLaDefense = formation.Where(u => u.TypeDefense == adversaire.TypeDefense).ToList();
                    equipe.Systemes.Clear();
                    equipe.Systemes.AddRange(contreLaDefense.Count > 0 ? contreLaDefense : formation);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ChargerLesSystemesAUtiliser"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// The player's liking for his coach drops by valeur (the coach's for the player too); nothing happens when
        /// the player has no relation with the coach yet.
        /// </summary>
        private static void ImpactNegatifSurLaRelationAvecLeCoach(Person coach, Joueur joueur, int valeur)
        {
            try
            {
                // A missing coach, or one whose id is 0 or below, leaves the relation unchanged.
                if (coach == null || coach.IdPerson <= 0)
                    return;
                // Only an existing affinity of this player toward this coach is lowered;
                // Affinites_SVC.FaireRegresserAffinite does the change.
                LibMETIER.Humains.Affinites.Affinite affinite = joueur.EtatDuJoueur.ListeDAffinites.FirstOrDefault(u => u.TypePersonneAimee == LibMETIER.Humains.Affinites.Affinite.TYPE_PERSONNE_COACH && u.IdPersonneAimee == coach.IdPerson);
                if (affinite != null)
                    Affinites_SVC.FaireRegresserAffinite(affinite, joueur, valeur);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ImpactNegatifSurLaRelationAvecLeCoach"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// The player's liking for his coach grows by valeur (and the coach's for the player when he has one); a
        /// player without a relation with the coach starts one at valeur.
        /// </summary>
        private static void ImpactPositifSurLaRelationAvecLeCoach(Person coach, Joueur joueur, int valeur)
        {
            try
            {
                // A missing coach, or one whose id is 0 or below, leaves the relation unchanged.
                if (coach == null || coach.IdPerson <= 0)
                    return;
                int id_joueur = joueur.EtatCivil.IdJoueur;
                LibMETIER.Humains.Affinites.Affinite affinite = joueur.EtatDuJoueur.ListeDAffinites.FirstOrDefault(u => u.TypePersonneAimee == LibMETIER.Humains.Affinites.Affinite.TYPE_PERSONNE_COACH && u.IdPersonneAimee == coach.IdPerson);
                // A player with no affinity toward this coach gets a new one, typed as toward a
                // former coach, starting at 0 before valeur is added.
                if (affinite == null)
                    affinite = LibMETIER.Humains.Affinites.Affinite.Creer(LibMETIER.Humains.Affinites.Affinite.TYPE_AFFINITE_ANCIENS_COACH, 0, LibMETIER.Humains.Affinites.Affinite.TYPE_PERSONNE_JOUEUR, LibMETIER.Humains.Affinites.Affinite.TYPE_PERSONNE_COACH, id_joueur, coach.IdPerson);
                // The sum is capped at VALEUR_MAX before the cast to byte, then stored for the
                // player.
                affinite.ValeurAffinite = (byte)Math.Min(LibMETIER.Humains.Affinites.Affinite.VALEUR_MAX, affinite.ValeurAffinite + valeur);
                Affinites_SVC.PersisterAffinite(affinite, joueur);

                // The coach's affinity toward the player is only raised when it already exists;
                // none is created on the coach's side.
                LibMETIER.Humains.Affinites.Affinite affinite_coach = coach.ListeDAffinites.FirstOrDefault(u => u.TypePersonneAimee == LibMETIER.Humains.Affinites.Affinite.TYPE_PERSONNE_JOUEUR && u.IdPersonneAimee == id_joueur);
                if (affinite_coach != null)
                {
                    affinite_coach.ValeurAffinite = (byte)Math.Min(LibMETIER.Humains.Affinites.Affinite.VALEUR_MAX, affinite_coach.ValeurAffinite + valeur);
                    Affinites_SVC.PersisterAffinite(affinite_coach, coach);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ImpactPositifSurLaRelationAvecLeCoach"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Performance score 0-20 (below 8 poor, 8-12 fair, 13 or more very good): the player's rank in the side by
        /// evaluation against the band of ranks expected from his level, from the teammates clearly above him
        /// (index_moyenne_min) to those above or close (index_moyenne_max). A player who got fewer minutes than his
        /// level is judged against his minutes rank instead (index_temps_jeu_min / _max).
        /// </summary>
        private static int CalculerLaSatisfactionSurLesPerformances(Joueur joueur, LibMETIER.Contrats.ContratJoueur contrat, LibMETIER.Statistiques.StatistiquesJoueur statistiquesJoueur, Equipe equipe,
            List<JoueurMatch> list, int index_moyenne, int index_moyenne_min, int index_moyenne_max, int index_temps_jeu, int index_temps_jeu_min, int index_temps_jeu_max)
        {
            // 10 is the neutral score and is also returned if anything throws.
            int satis = 10;
            try
            {
                int evaluation = statistiquesJoueur.Evaluation;
                // Rank is the number of other entries in list with a higher evaluation than the
                // player's own box score; 0 means no one did better.
                int rang = list.Count(u => u.ObjetJoueur.EtatCivil.IdJoueur != joueur.EtatCivil.IdJoueur && u.Stats.Evaluation > evaluation);
                // The expected band takes the larger of the two lower bounds and the larger of the
                // two upper bounds.
                int attendu_min = Math.Max(index_moyenne_min, index_temps_jeu_min);
                int attendu_max = Math.Max(index_moyenne_max, index_temps_jeu_max);
                // Example with attendu_min 3 and attendu_max 6: rank 0 gives 17, rank 1 gives 15,
                // rank 2 gives 13, ranks 3 to 6 give 10, rank 7 gives 7, rank 8 gives 5, and rank
                // 11 would give -1, floored to 0. Scores above the band are capped at 20.
                if (rang < attendu_min)
                    satis = Math.Min(20, 13 + 2 * (attendu_min - rang - 1));
                else if (rang <= attendu_max)
                    satis = 10;
                else
                    satis = Math.Max(0, 7 - 2 * (rang - attendu_max - 1));

                // A negative evaluation is never a good match, a very high one always is.
                if (evaluation < 0)
                    satis = Math.Min(satis, 5);
                else if (evaluation >= 25)
                    satis = Math.Max(satis, 15);
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CalculerLaSatisfactionSurLesPerformances"), Partie_Memoire.DateActuelle);
            }
            return satis;
        }

        /// <summary>
        /// Record messages of the user's side after a match, before its box scores are stored: single-game
        /// records (competition, club, personal), then moves in the all-time totals of the competition and the
        /// club. The opponents' marks of the match are counted in the competition records first, so a record
        /// they set in the same game is not credited to the user's players. Friendlies are left out.
        /// </summary>
        private static void EnvoyerLesMessagesPourLesRecordsDeMonEquipe(CalendrierMatch game, Competition competition, Equipe mon_equipe, List<JoueurMatch> _joueurs, List<JoueurMatch> _joueurs_adverses)
        {
            try
            {
                // Nothing is sent without a stored competition, and friendlies are skipped.
                if (competition == null || competition.Id <= 0 || game.Type_competition == TypeCompetition.Amical)
                    return;
                int id_adversaire = game.EquipeHome == mon_equipe.IdEquipe ? game.EquipeAway : game.EquipeHome;
                // Opponent id as stored in records: negative when the side played at home.
                int contre_nous = game.EquipeHome == mon_equipe.IdEquipe ? mon_equipe.IdEquipe : -mon_equipe.IdEquipe;
                // Same convention for the user's players: the id is negative when the user's side
                // was at home.
                int contre_eux = game.EquipeHome == mon_equipe.IdEquipe ? -id_adversaire : id_adversaire;

                List<LibMETIER.Competitions.RecordsCompetition> recordsCompetition = LibSVC.Statistiques.Records_Competitions_SVC.RechercherLesRecordsDeLaCompetitionSurUnMatch(competition, out _);
                // Only the records of the current phase take the opponents' marks, each credited
                // to the opponent's id against the user's side.
                foreach (LibMETIER.Competitions.RecordsCompetition records in recordsCompetition.Where(u => u.IdPhase == game.IdPhase))
                {
                    foreach (JoueurMatch jm in _joueurs_adverses)
                    {
                        AjouterUneMarqueAuRecord(records.RecordPoints, jm, competition.Id, game, LibMETIER.Statistiques.TypeStatistique.Points, jm.Stats.Points, id_adversaire, contre_nous);
                        AjouterUneMarqueAuRecord(records.RecordRebonds, jm, competition.Id, game, LibMETIER.Statistiques.TypeStatistique.Rebonds, jm.Stats.Rebonds, id_adversaire, contre_nous);
                        AjouterUneMarqueAuRecord(records.RecordPassesDecisives, jm, competition.Id, game, LibMETIER.Statistiques.TypeStatistique.PassesDecisives, jm.Stats.PassesDecisives, id_adversaire, contre_nous);
                    }
                }
                // No list of box scores is passed here, so the service works out the side's
                // single-game records by itself.
                List<RecordsEquipe> recordsEquipe = LibSVC.Statistiques.Records_Equipes_SVC.RechercherLesRecordsDeLEquipeSurUnMatchAbsolu(mon_equipe, (List<LibMETIER.Statistiques.TupleStatsAndDatePlayer>)null);

                // Each player's best single-game marks per competition and phase, from his stored box scores.
                Dictionary<int, List<RecordsJoueur>> recordsJoueurs = new Dictionary<int, List<RecordsJoueur>>();
                // A player listed twice is looked up once. Entries with competition id 0 or below
                // are dropped, and the remaining box scores are grouped by competition and phase,
                // keeping the best mark of each statistic.
                foreach (JoueurMatch jm in _joueurs)
                {
                    int id_joueur = jm.ObjetJoueur.EtatCivil.IdJoueur;
                    if (recordsJoueurs.ContainsKey(id_joueur))
                        continue;
                    recordsJoueurs.Add(id_joueur, LibSVC.Statistiques.Statistiques_SVC.RechercherToutesLesStatistiquesDUnJoueur(id_joueur)
                        .Where(u => u.Item1.IdCompetition > 0)
                        .GroupBy(u => new { u.Item1.IdCompetition, u.Item1.IdPhase })
                        .Select(g => new RecordsJoueur
                        {
                            IdJoueur = id_joueur,
                            IdCompetition = g.Key.IdCompetition,
                            IdPhase = (byte)g.Key.IdPhase,
                            RecordPoints = MeilleureMarque(g, LibMETIER.Statistiques.TypeStatistique.Points, u => u.Points),
                            RecordRebonds = MeilleureMarque(g, LibMETIER.Statistiques.TypeStatistique.Rebonds, u => u.Rebonds),
                            RecordPassesDecisives = MeilleureMarque(g, LibMETIER.Statistiques.TypeStatistique.PassesDecisives, u => u.PassesDecisives)
                        }).ToList());
                }
                // Single-game messages compare this match's lines against the competition, club
                // and personal records built above.
                EnvoyerLesMessagesPourLesRecordsSurUnMatch(game, competition, mon_equipe, _joueurs, recordsCompetition, recordsEquipe, recordsJoueurs);

                // All-time totals before and with this match (the match's box scores are not stored yet).
                List<LibMETIER.Statistiques.TupleStatsAndDatePlayer> statsCompetition = LibDAO.Statistiques.Statistiques_DAO.RechercherLesStatistiquesDeLaCompetition(competition.Id, 255).Where(u => u.Item1.IdCompetition > 0).ToList();
                List<LibMETIER.Statistiques.TupleStatsAndDatePlayer> statsEquipe = LibDAO.Statistiques.Statistiques_DAO.RechercherLesStatistiquesDeLEquipe(mon_equipe.IdEquipe).Where(u => u.Item1.IdCompetition > 0).ToList();
                List<LibMETIER.Statistiques.TupleStatsAndDatePlayer> statsDuMatch = _joueurs.Select(u => new LibMETIER.Statistiques.TupleStatsAndDatePlayer(u.Stats, game.DateDuMatch, contre_eux)).ToList();
                EnvoyerLesMessagesPourLesRecordsTotaux(game, competition, mon_equipe, _joueurs,
                    LibSVC.Statistiques.Records_Competitions_SVC.RechercherLesTotauxDUneCompetition(competition.Id, statsCompetition),
                    LibSVC.Statistiques.Records_Equipes_SVC.RechercherLesTotauxDUneEquipe(mon_equipe.IdEquipe, statsEquipe),
                    LibSVC.Statistiques.Records_Competitions_SVC.RechercherLesTotauxDUneCompetition(competition.Id, statsCompetition.Concat(statsDuMatch).ToList()),
                    LibSVC.Statistiques.Records_Equipes_SVC.RechercherLesTotauxDUneEquipe(mon_equipe.IdEquipe, statsEquipe.Concat(statsDuMatch).ToList()));
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EnvoyerLesMessagesPourLesRecordsDeMonEquipe"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>A mark above the standing record replaces its holders; an equal one joins them.</summary>
        private static void AjouterUneMarqueAuRecord(List<LibMETIER.Statistiques.StatistiquesRecordJoueur> record, JoueurMatch jm, int id_competition, CalendrierMatch game,
            LibMETIER.Statistiques.TypeStatistique type, int valeur, int id_equipe, int id_equipe_contre)
        {
            // The first entry stands for the record's value; the rules here keep every holder at
            // the same value.
            if (record == null || valeur <= 0 || (record.Count > 0 && valeur < record[0].Valeur))
                return;
            if (record.Count > 0 && valeur > record[0].Valeur)
                record.Clear();
            record.Add(new LibMETIER.Statistiques.StatistiquesRecordJoueur(jm.ObjetJoueur.EtatCivil.IdJoueur, id_competition, game.IdPhase, (byte)type, valeur, id_equipe, id_equipe_contre, game.DateDuMatch));
        }

        /// <summary>Best single-game mark of a set of box scores for one statistic, null when it never went above 0.</summary>
        private static LibMETIER.Statistiques.StatistiquesRecordJoueur MeilleureMarque(IEnumerable<LibMETIER.Statistiques.TupleStatsAndDatePlayer> stats, LibMETIER.Statistiques.TypeStatistique type, Func<LibMETIER.Statistiques.StatistiquesJoueur, int> valeur)
        {
            // Highest value wins and, on a tie, the smallest Item2 (the match date), so the
            // earliest game to reach the mark is kept.
            LibMETIER.Statistiques.TupleStatsAndDatePlayer meilleure = stats.OrderByDescending(u => valeur(u.Item1)).ThenBy(u => u.Item2).FirstOrDefault();
            // An empty group, or one whose best value is 0 or below, yields null, so no record is
            // held for that statistic.
            if (meilleure == null || valeur(meilleure.Item1) <= 0)
                return null;
            return new LibMETIER.Statistiques.StatistiquesRecordJoueur(meilleure.Item1, meilleure.Item2, meilleure.Item3, (byte)type, valeur(meilleure.Item1));
        }
    }
}
