/*
 * Builds and sends the staff messages that announce records set by one team's players in a
 * finished match, and logs each one as a simulation news item. The single method ranks the players
 * by points, rebounds and assists. For each leader in turn it checks competition and phase records
 * first and then team records, sending at most one message per leader for that statistic. A shared
 * list of handled player ids carries state across the sections, so a player already announced is
 * skipped by the later leader checks and by the closing per-player pass. That closing pass gives
 * each remaining player at most one personal-best message, trying career points, competition
 * points, phase points, career assists and career rebounds in that order. Every message stores a
 * serialized list that starts with the new record, followed by the records it is compared against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibCONSTANTES.Equipes;
using LibCONSTANTES.Matchs;
using LibDAO.Competitions;
using LibDAO.Matchs;
using LibDAO.Statistiques;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Biographies;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Phases;
using LibMETIER.Equipes;
using LibMETIER.Joueurs;
using LibMETIER.Matchs;
using LibMETIER.Options;
using LibMETIER.Simulations;
using LibMETIER.Statistiques;
using LibMETIER.Statistiques.Records;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibSVC.Simulations;
using LibTRANSVERSE.Helper;

namespace LibSVC.Matchs
{
    public partial class Matchs_SVC
    {
        #region Méthodes privées

        /// <summary>
        /// Takes one team's player lines from a match together with the record tables that existed
        /// before it. recordsCompetition and recordsEquipe hold entries whose first list element is
        /// read as the record value, and recordsJoueurs maps a player id to that player's earlier
        /// records. Nothing is returned: the results are sent messages and news items. The passed
        /// lists and dictionary are only read here; local variables are repointed but never added
        /// to.
        /// </summary>
        private static void EnvoyerLesMessagesPourLesRecordsSurUnMatch(CalendrierMatch game, Competition competition, Equipe mon_equipe, List<JoueurMatch> _joueurs,
            List<RecordsCompetition> recordsCompetition, List<RecordsEquipe> recordsEquipe, Dictionary<int, List<RecordsJoueur>> recordsJoueurs)
        {
            // Any exception thrown in the body is logged by the catch at the end and swallowed, so
            // the caller continues. Messages already sent before the failure stay sent, and the
            // checks that had not yet run for this match are skipped.
            try
            {

                // Widens several tests. When true, a leader or player with any positive value
                // beats a missing record, or any record below that value, without the 15, 7, 10 or
                // 12 floors. When false, as set here, only the floored tests apply.
                bool exception = false;
                // Ids of players who already received a record message in this call. The rebound
                // and assist leader sections skip a listed leader unless exception is true. The
                // personal-best pass skips every listed player, so with exception false each
                // player gets at most one message from this method.
                List<int> _joueurDejaTraite = new List<int>();

                //Récupérer le joueur qui a le plus de point dans le match
                List<JoueurMatch> JoueursTriesParPoints = _joueurs.OrderByDescending(u => u.Stats.Points).ToList();

                // Like the points ranking above it, OrderByDescending is stable. Players with
                // equal values keep their order from _joueurs, and the first one listed becomes
                // the leader at index 0. Only that leader is checked for competition and team
                // records.
                List<JoueurMatch> JoueursTriesParPasses = _joueurs.OrderByDescending(u => u.Stats.PassesDecisives).ToList();

                // All three rankings hold the same players, so each one is empty exactly when
                // _joueurs is.
                List<JoueurMatch> JoueursTriesParRebonds = _joueurs.OrderByDescending(u => u.Stats.Rebonds).ToList();

                #region Points

                // _record is reused by the personal-best pass to hold whichever earlier record is
                // being compared. _recordDejaConnu is overwritten before each use and holds the
                // player's best earlier entry for the statistic in hand.
                StatistiquesRecordJoueur _record = null;
                RecordsJoueur _recordDejaConnu = null;

                // Skips the points section for an empty player list, since every test below reads
                // index 0.
                if (JoueursTriesParPoints.Count > 0)
                {
                    // Stays true unless a competition or phase message, for a new record or a tie,
                    // is sent for the points leader. While still true, the team record check below
                    // runs instead, so the leader gets at most one points message.
                    bool isExceptionTrouve = true;
                    // Among all competition entries with a non-empty points list, takes the one
                    // whose first value is highest, whatever its phase. For example, entries with
                    // first values 28 in phase 1 and 33 in phase 2 give the 33 list.
                    RecordsCompetition _recordCompet = recordsCompetition.Where(u => u.RecordPoints != null && u.RecordPoints.Count > 0).OrderByDescending(u => u.RecordPoints[0].Valeur).FirstOrDefault();
                    List<StatistiquesRecordJoueur> _recordsPointsCompetition = _recordCompet != null ? _recordCompet.RecordPoints : null;
                    // On recherche si il y a eu des records dans la même phase
                    RecordsCompetition _recordPhase = recordsCompetition.Where(u => u.IdPhase == game.IdPhase && u.RecordPoints != null && u.RecordPoints.Count > 0)
                        .OrderByDescending(u => u.RecordPoints[0].Valeur).FirstOrDefault();
                    // Makes the same choice, limited to entries of this match's phase. These
                    // entries are a subset of those searched above, so a null competition list
                    // also means a null phase list, and the phase value is never above the
                    // competition value.
                    List<StatistiquesRecordJoueur> _recordsPointsPhase = _recordPhase != null ? _recordPhase.RecordPoints : null;

                    // Indique si c'est le record de la phase qui est pris en compte pour l'affichage
                    bool recordsPhase = false;
                    // Starts true and is cleared only by the test below. That test is skipped when
                    // the leader beats the competition record by value and also scores more than
                    // 15.
                    bool isNouveauRecord = true;

                    // Si le record de la compétition n'est pas battu avec plus de 15 points, on regarde le record de la phase puis l'exception
                    if (_recordsPointsCompetition == null || JoueursTriesParPoints[0].Stats.Points <= _recordsPointsCompetition[0].Valeur || JoueursTriesParPoints[0].Stats.Points <= 15)
                    {
                        // Reached when there is no competition record, when the score does not
                        // beat it, or when the score is 15 or less. A phase record is claimed only
                        // if the score beats the phase value and exceeds 15. Example: competition
                        // 30, phase 22 and a score of 25 give recordsPhase true; a score of 20
                        // gives false.
                        recordsPhase = _recordsPointsPhase != null && JoueursTriesParPoints[0].Stats.Points > _recordsPointsPhase[0].Valeur && JoueursTriesParPoints[0].Stats.Points > 15;

                        // Without a phase record, the leader is not a new record holder unless
                        // exception is true, the score is positive and it beats the competition
                        // value or no competition value exists. With no competition list at all
                        // and exception false, this always clears the flag, because the phase list
                        // is then null too.
                        if (!recordsPhase && (!exception || JoueursTriesParPoints[0].Stats.Points <= 0 || (_recordsPointsCompetition != null && (JoueursTriesParPoints[0].Stats.Points <= _recordsPointsCompetition[0].Valeur))))
                            isNouveauRecord = false;
                    }

                    // Example traces: competition 30 and a score of 35 skip the block above and
                    // arrive here as a competition-wide record. Competition 30, phase 22 and a
                    // score of 25 arrive here as a phase record.
                    if (isNouveauRecord)
                    {
                        // From here on, _recordsPointsCompetition names the list being beaten. The
                        // message text, the holder lookup and the payload below therefore all
                        // refer to the phase record when one was claimed.
                        if (recordsPhase)
                            _recordsPointsCompetition = _recordsPointsPhase;

                        // The returned suffix is appended to each resource key, which selects the
                        // text variant matching the player's sex.
                        string sexe = Design.Design_SVC.RechercherStringSexe(JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.Sexe);

                        // Candidate message variants. 1 and 2 are always available; the others are
                        // added only when their placeholders can be filled.
                        List<int> _typeMessageAleatoire = new List<int>(){1,2};

                        // The held-for-years variant needs a single entry whose date is more than
                        // 365 × 15 = 5,475 days before the current game date.
                        if (_recordsPointsCompetition != null && _recordsPointsCompetition.Count == 1 && Partie_Memoire.DateActuelle - _recordsPointsCompetition[0].Date > TimeSpan.FromDays(365*15))
                            _typeMessageAleatoire.Add(5);

                        // The variant that names the previous holder needs exactly one earlier
                        // entry, with a positive player id that is not the new scorer's. 3 and 4
                        // share one text below, so adding both doubles its weight: with the five
                        // candidates {1,2,5,3,4} it is drawn with probability 2/5.
                        if (_recordsPointsCompetition != null && _recordsPointsCompetition.Count == 1 && _recordsPointsCompetition[0].IdJoueur > 0 && _recordsPointsCompetition[0].IdJoueur != JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur)
                        {
                            _typeMessageAleatoire.Add(3);
                            _typeMessageAleatoire.Add(4);
                        }

                        string _r = string.Empty;

                        // Random.Next's upper bound is exclusive, so the index runs from 0 to
                        // Count − 1 and each list entry is equally likely.
                        int _type = _typeMessageAleatoire[Partie_Memoire.random.Next(0, _typeMessageAleatoire.Count)];

                        // The drawn number selects the resource text. A case's placeholders are
                        // filled from data that the matching add condition above already checked.
                        switch (_type)
                        {
                            case 0:
                                _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_0" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt)
                                    .Replace("#j2", Joueurs.Joueurs_SVC.RechercherJoueurParId(_recordsPointsCompetition[0].IdJoueur).EtatCivil.NomCourt);
                                break;
                            case 1:
                                // #j1 is replaced by the scorer's short name and #c1 by the
                                // competition name.
                                _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_1" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt)
                                    .Replace("#c1", competition.NomCompetition);
                                break;
                            case 2:
                                // Variant 2 needs only the scorer's name.
                                _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_2" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt);
                                break;
                            case 3:
                            case 4:
                                // #j2 takes the earlier holder's short name, looked up by the id
                                // that was checked when 3 and 4 were added.
                                _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_3" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt)
                                    .Replace("#j2", Joueurs.Joueurs_SVC.RechercherJoueurParId(_recordsPointsCompetition[0].IdJoueur).EtatCivil.NomCourt);
                                break;
                            case 5:
                                // Counts whole years since the old record. For example, 5,900 days
                                // gives 5,900 / 365 ≈ 16.16, floored to 16. Because this case
                                // requires more than 5,475 days, the number shown is at least 15.
                                TimeSpan x = Partie_Memoire.DateActuelle - _recordsPointsCompetition[0].Date;
                                double years = Math.Floor(x.TotalDays / 365);
                                int _annees = Convert.ToInt32(years);
                                _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_4" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt).Replace("#nb", _annees.ToString());
                                break;
                        }

                        // Builds the new record from the player, competition, phase, statistic
                        // type, value, own team and opponent. The opponent is stored negative when
                        // mon_equipe played at home and positive when it was away: with home 12,
                        // away 7 and mon_equipe 12 it is −7. Math.Abs in the send call turns it
                        // back into the team id.
                        StatistiquesRecordJoueur _recordPoints = new StatistiquesRecordJoueur(JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur,
                            competition.Id, game.IdPhase, (byte)TypeStatistique.Points, JoueursTriesParPoints[0].Stats.Points, mon_equipe.IdEquipe,
                            game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome, game.DateDuMatch);

                        // A top scorer with no recordsJoueurs entry has no earlier points record,
                        // so null is used.
                        _recordDejaConnu = recordsJoueurs.ContainsKey(JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur) ? recordsJoueurs[JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur].Where(u => u.RecordPoints != null).OrderByDescending(u => u.RecordPoints.Valeur).FirstOrDefault() : null;

                        // Payload order is the new record, then the player's own earlier best
                        // points record. A null is added rather than skipped, so the beaten list's
                        // entries always start at index 2.
                        List<object> p = new List<object>()
                        {
                            _recordPoints,
                            _recordDejaConnu != null ? _recordDejaConnu.RecordPoints : null
                        };

                        // Appends every entry of the beaten list, competition or phase, so the
                        // payload carries all of that record's entries and not only the first.
                        if (_recordsPointsCompetition != null)
                        {
                            for (int u = 0; u < _recordsPointsCompetition.Count; u++)
                            {
                                p.Add(_recordsPointsCompetition[u]);
                            }
                        }

                        // Sends message type 145 with the serialized payload, the scorer's id, the
                        // record type, the opponent id, the value and the competition id. The
                        // phase id is passed only for a phase record; otherwise 255 takes its
                        // place.
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), _r, 145, String_Utils.SerializeObject(p), JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur,
                            (int)_recordPoints.TypeRecord, Math.Abs(_recordPoints.IdEquipeContre), _recordPoints.Valeur, competition.Id, recordsPhase ? game.IdPhase : (byte)255, 0, 0);

                        // Also logs the record as a news item with the same subject text, so each
                        // message sent here has a matching log entry.
                        SimulationInformations_SVC.AjouterInformation(new SimulationInformation((byte)TypeInformationSimulation.Recors, 0, JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur, (byte)TypeJournalInformation.NouveauRecord)
                        {
                            Titre = _r
                        });

                        // Marks the scorer as handled, so the rebound and assist leader sections
                        // and the personal-best pass skip them.
                        _joueurDejaTraite.Add(JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur);
                        // Prevents the team record check from running for this leader.
                        isExceptionTrouve = false;
                    }
                    else
                    {
                        // Égalité avec le record de la compétition (au dessus de 15 points et jamais atteint par le joueur), sinon égalité avec le record de la phase
                        bool isEgalite = _recordsPointsCompetition != null && JoueursTriesParPoints[0].Stats.Points == _recordsPointsCompetition[0].Valeur && JoueursTriesParPoints[0].Stats.Points > 15 &&
                                         _recordsPointsCompetition.Count(u => u.IdJoueur == JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur) == 0;

                        // A competition tie needs the exact value, a score above 15, and the
                        // scorer not already among the list's entries. Example: with the
                        // competition list [30 by player A], player B scoring 30 is a tie, while
                        // player A scoring 30 again is not.
                        if (!isEgalite)
                        {
                            // Otherwise a phase tie is tested under the same rules. recordsPhase
                            // is false on entry here, because a true value would have kept
                            // isNouveauRecord set, so this assignment alone decides whether the
                            // phase list is used.
                            recordsPhase = _recordsPointsPhase != null && JoueursTriesParPoints[0].Stats.Points == _recordsPointsPhase[0].Valeur && JoueursTriesParPoints[0].Stats.Points > 15 &&
                                _recordsPointsPhase.Count(u => u.IdJoueur == JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur) == 0;
                            // isEgalite now covers either kind of tie.
                            isEgalite = recordsPhase;
                        }

                        // A tie message mirrors the new-record message above: same type 145, same
                        // payload layout and same news item. Only the candidate texts differ.
                        if (isEgalite)
                        {
                            // Switches to the phase list as in the new-record path, so the holder
                            // named and the payload match the tied record.
                            if (recordsPhase)
                                _recordsPointsCompetition = _recordsPointsPhase;

                            string sexe = Design.Design_SVC.RechercherStringSexe(JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.Sexe);

                            // Tie candidates are 1 and 2, plus 5 for a single entry older than
                            // 5,475 days, plus 0 instead of 3 and 4 when a single other holder can
                            // be named.
                            List<int> _typeMessageAleatoire = new List<int>() {1,2};

                            if (_recordsPointsCompetition != null && _recordsPointsCompetition.Count == 1 && Partie_Memoire.DateActuelle - _recordsPointsCompetition[0].Date > TimeSpan.FromDays(365 * 15))
                                _typeMessageAleatoire.Add(5);

                            if (_recordsPointsCompetition != null && _recordsPointsCompetition.Count == 1 && _recordsPointsCompetition[0].IdJoueur > 0 && _recordsPointsCompetition[0].IdJoueur != JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur)
                            {
                                // Variant 0 names the earlier holder next to the scorer. It is
                                // added once, so it has the same weight as each other candidate.
                                _typeMessageAleatoire.Add(0);
                            }

                            string _r = string.Empty;

                            // With all three extras present, the candidates are {1,2,5,0}, each
                            // drawn with probability 1/4.
                            int _type = _typeMessageAleatoire[Partie_Memoire.random.Next(0, _typeMessageAleatoire.Count)];

                            switch (_type)
                            {
                                case 0:
                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_0" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt)
                                        .Replace("#j2", Joueurs.Joueurs_SVC.RechercherJoueurParId(_recordsPointsCompetition[0].IdJoueur).EtatCivil.NomCourt);
                                    break;
                                case 1:
                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_1" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt)
                                        .Replace("#c1", competition.NomCompetition);
                                    break;
                                case 2:
                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_2" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt);
                                    break;
                                case 3:
                                case 4:
                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_3" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt)
                                        .Replace("#j2", Joueurs.Joueurs_SVC.RechercherJoueurParId(_recordsPointsCompetition[0].IdJoueur).EtatCivil.NomCourt);
                                    break;
                                case 5:
                                    TimeSpan x = Partie_Memoire.DateActuelle - _recordsPointsCompetition[0].Date;
                                    double years = Math.Floor(x.TotalDays / 365);
                                    int _annees = Convert.ToInt32(years);
                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_4" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt).Replace("#nb", _annees.ToString());
                                    break;
                            }

                            // Built the same way as for a new record; the stored value equals the
                            // tied record's value.
                            StatistiquesRecordJoueur _recordPoints = new StatistiquesRecordJoueur(JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur,
                                competition.Id, game.IdPhase, (byte)TypeStatistique.Points, JoueursTriesParPoints[0].Stats.Points, mon_equipe.IdEquipe,
                                game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome, game.DateDuMatch);

                            // Looks up the scorer's own best earlier points record for the second
                            // payload slot, or null when there is none.
                            _recordDejaConnu = recordsJoueurs.ContainsKey(JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur) ? recordsJoueurs[JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur].Where(u => u.RecordPoints != null).OrderByDescending(u => u.RecordPoints.Valeur).FirstOrDefault() : null;

                            List<object> p = new List<object>()
                            {
                                _recordPoints,
                                _recordDejaConnu != null ? _recordDejaConnu.RecordPoints : null
                            };

                            if (_recordsPointsCompetition != null)
                            {
                                for (int u = 0; u < _recordsPointsCompetition.Count; u++)
                                {
                                    p.Add(_recordsPointsCompetition[u]);
                                }
                            }

                            // Uses the same message type 145 as a new record. The phase id or 255
                            // is chosen by recordsPhase exactly as above.
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), _r, 145, String_Utils.SerializeObject(p), JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur,
                                (int)_recordPoints.TypeRecord, Math.Abs(_recordPoints.IdEquipeContre), _recordPoints.Valeur, competition.Id, recordsPhase ? game.IdPhase : (byte)255, 0, 0);

                            SimulationInformations_SVC.AjouterInformation(new SimulationInformation((byte)TypeInformationSimulation.Recors, 0, JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur, (byte)TypeJournalInformation.NouveauRecord)
                            {
                                Titre = _r
                            });

                            // A tie counts as handled, so later sections skip this player and the
                            // team check below does not run.
                            _joueurDejaTraite.Add(JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur);
                            isExceptionTrouve = false;
                        }
                    }

                    // S'il n'y a pas eu de message envoyé au joueur dans la liste des records de point on regarde pour un record d'équipe
                    if (isExceptionTrouve)
                    {
                        // Dans la ligue au complet
                        RecordsEquipe _recordEquipeCompet = recordsEquipe.Where(u => u.RecordPoints != null && u.RecordPoints.Count > 0).OrderByDescending(u => u.RecordPoints[0].Valeur).FirstOrDefault();
                        // Takes the team entry whose first points value is highest. The test below
                        // groups as (record exists, beaten, and above 15) OR (exception, positive,
                        // and beats the record or none exists), because && binds tighter than ||.
                        // With exception false only the first group can pass, so a missing team
                        // record never produces a team message.
                        List<StatistiquesRecordJoueur> _recordsPointsEquipeCompetition = _recordEquipeCompet != null ? _recordEquipeCompet.RecordPoints : null;

                        // Si le nombre de point est plus grand que le record de l'équipe
                        if (_recordsPointsEquipeCompetition != null && JoueursTriesParPoints[0].Stats.Points > _recordsPointsEquipeCompetition[0].Valeur &&
                            JoueursTriesParPoints[0].Stats.Points > 15
                            || exception && JoueursTriesParPoints[0].Stats.Points > 0 && (_recordsPointsEquipeCompetition == null || JoueursTriesParPoints[0].Stats.Points > _recordsPointsEquipeCompetition[0].Valeur))
                        {
                            // Team messages use the 144 texts, whose variant numbers differ from
                            // the competition ones: here 4 is the held-for-years text and 3 names
                            // the earlier holder.
                            string sexe = Design.Design_SVC.RechercherStringSexe(JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.Sexe);

                            // Example: a single team entry from another player, set 6,000 days ago
                            // and beaten by a 22-point game, gives the candidates {1,2,4,3}.
                            List<int> _typeMessageAleatoire = new List<int>(){1,2};

                            //Si le record est détenu depuis plus de 15 ans
                            if (_recordsPointsEquipeCompetition != null && _recordsPointsEquipeCompetition.Count == 1 && Partie_Memoire.DateActuelle - _recordsPointsEquipeCompetition[0].Date > TimeSpan.FromDays(365 * 15))
                                _typeMessageAleatoire.Add(4);

                            //Si une seule personne a fait le record AUPARAVANT
                            if (_recordsPointsEquipeCompetition != null && _recordsPointsEquipeCompetition.Count == 1 && _recordsPointsEquipeCompetition[0].IdJoueur > 0 && _recordsPointsEquipeCompetition[0].IdJoueur != JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur)
                            {
                                // 3 is added once here, unlike in the competition path, so with
                                // the candidates {1,2,4,3} each text has probability 1/4.
                                _typeMessageAleatoire.Add(3);
                            }

                            string _r = string.Empty;

                            int _type = _typeMessageAleatoire[Partie_Memoire.random.Next(0, _typeMessageAleatoire.Count)];

                            switch (_type)
                            {
                                case 0:
                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_0" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt)
                                        .Replace("#j2", Joueurs.Joueurs_SVC.RechercherJoueurParId(_recordsPointsEquipeCompetition[0].IdJoueur).EtatCivil.NomCourt);
                                    break;
                                case 1:
                                    // #t1 is filled with mon_equipe's short name.
                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_1" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt)
                                        .Replace("#t1", mon_equipe.NomCourtEquipe);
                                    break;
                                case 2:
                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_2" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt);
                                    break;
                                case 3:
                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_3" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt)
                                        .Replace("#j2", Joueurs.Joueurs_SVC.RechercherJoueurParId(_recordsPointsEquipeCompetition[0].IdJoueur).EtatCivil.NomCourt);
                                    break;
                                case 4:
                                    // Counts whole years as in the competition path, floor(days /
                                    // 365), so a record set 5,500 days ago shows 15.
                                    TimeSpan x = Partie_Memoire.DateActuelle - _recordsPointsEquipeCompetition[0].Date;
                                    double years = Math.Floor(x.TotalDays / 365);
                                    int _annees = Convert.ToInt32(years);

                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_4" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt).Replace("#nb",
                                        _annees.ToString());
                                    break;
                            }

                            // Uses the same record layout as the competition messages, including
                            // the signed opponent id.
                            StatistiquesRecordJoueur _recordPoints = new StatistiquesRecordJoueur(JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur,
                                competition.Id, game.IdPhase, (byte)TypeStatistique.Points, JoueursTriesParPoints[0].Stats.Points, mon_equipe.IdEquipe,
                                game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome, game.DateDuMatch);

                            //Permet de vérifier si le joueur avait déjà un record mais pas dans le même critère
                            _recordDejaConnu = recordsJoueurs.ContainsKey(JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur) ? recordsJoueurs[JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur].Where(u => u.RecordPoints != null).OrderByDescending(u => u.RecordPoints.Valeur).FirstOrDefault() : null;

                            List<object> p = new List<object>()
                            {
                                _recordPoints,
                                _recordDejaConnu != null ? _recordDejaConnu.RecordPoints : null
                            };

                            if (_recordsPointsEquipeCompetition != null)
                            {
                                for (int u = 0; u < _recordsPointsEquipeCompetition.Count; u++)
                                {
                                    p.Add(_recordsPointsEquipeCompetition[u]);
                                }
                            }

                            // Type 144 passes 0 in place of a competition id, 255 in place of a
                            // phase, and mon_equipe's id, so the record is tied to the team rather
                            // than to a competition.
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), _r, 144, String_Utils.SerializeObject(p), JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur,
                                (int)_recordPoints.TypeRecord, Math.Abs(_recordPoints.IdEquipeContre), _recordPoints.Valeur, 0, 255, mon_equipe.IdEquipe, 0);

                            SimulationInformations_SVC.AjouterInformation(new SimulationInformation((byte)TypeInformationSimulation.Recors, 0, JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur, (byte)TypeJournalInformation.NouveauRecord)
                            {
                                Titre = _r
                            });

                            // Marks the leader as handled, as for competition records.
                            _joueurDejaTraite.Add(JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur);
                        }
                        else
                        {
                            // Sinon s'il y a égalité avec le record de l'équipe
                            // On ne prend que les records au dessus de 15 que le joueur courant ne détient pas déjà
                            if (_recordsPointsEquipeCompetition != null && JoueursTriesParPoints[0].Stats.Points == _recordsPointsEquipeCompetition[0].Valeur && JoueursTriesParPoints[0].Stats.Points > 15 &&
                                _recordsPointsEquipeCompetition.Count(u => u.IdJoueur == JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur) == 0)
                            {
                                string sexe = Design.Design_SVC.RechercherStringSexe(JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.Sexe);

                                // The team tie candidates mirror the competition tie: 1 and 2,
                                // plus 4 for a single entry older than 5,475 days, plus 0 for a
                                // single other holder who can be named.
                                List<int> _typeMessageAleatoire = new List<int>() {1,2};

                                //Si le record est détenu depuis plus de 15 ans
                                if (_recordsPointsEquipeCompetition != null && _recordsPointsEquipeCompetition.Count == 1 && Partie_Memoire.DateActuelle - _recordsPointsEquipeCompetition[0].Date > TimeSpan.FromDays(365*15))
                                    _typeMessageAleatoire.Add(4);

                                //Si une seule personne a fait le record AUPARAVANT
                                if (_recordsPointsEquipeCompetition != null && _recordsPointsEquipeCompetition.Count == 1 && _recordsPointsEquipeCompetition[0].IdJoueur > 0 && _recordsPointsEquipeCompetition[0].IdJoueur != JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur)
                                {
                                    _typeMessageAleatoire.Add(0);
                                }

                                string _r = string.Empty;

                                // Draws uniformly among at most four candidates, {1,2,4,0}.
                                int _type = _typeMessageAleatoire[Partie_Memoire.random.Next(0, _typeMessageAleatoire.Count)];

                                // No case 3 appears here because 3 is never added to this
                                // candidate list.
                                switch (_type)
                                {
                                    case 0:
                                        _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_0" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt)
                                            .Replace("#j2", Joueurs.Joueurs_SVC.RechercherJoueurParId(_recordsPointsEquipeCompetition[0].IdJoueur).EtatCivil.NomCourt);
                                        break;
                                    case 1:
                                        _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_1" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt)
                                            .Replace("#t1", mon_equipe.NomCourtEquipe);
                                        break;
                                    case 2:
                                        _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_2" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt);
                                        break;
                                    // Counts years since the tied record, floored as above.
                                    case 4:
                                        TimeSpan x = Partie_Memoire.DateActuelle - _recordsPointsEquipeCompetition[0].Date;
                                        double years = Math.Floor(x.TotalDays / 365);
                                        int _annees = Convert.ToInt32(years);

                                        _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_4" + sexe).Replace("#j1", JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.NomCourt).Replace("#nb",
                                            _annees.ToString());
                                        break;
                                }

                                // The new entry records the tying value against the signed
                                // opponent, like every other record built in this method.
                                StatistiquesRecordJoueur _recordPoints = new StatistiquesRecordJoueur(JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur,
                                    competition.Id, game.IdPhase, (byte)TypeStatistique.Points, JoueursTriesParPoints[0].Stats.Points, mon_equipe.IdEquipe,
                                    game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome, game.DateDuMatch);


                                //Permet de vérifier si le joueur avait déjà un record mais pas dans le même critère
                                _recordDejaConnu = recordsJoueurs.ContainsKey(JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur) ? recordsJoueurs[JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur].Where(u => u.RecordPoints != null).OrderByDescending(u => u.RecordPoints.Valeur).FirstOrDefault() : null;

                                List<object> p = new List<object>()
                                {
                                    _recordPoints,
                                    _recordDejaConnu != null ? _recordDejaConnu.RecordPoints : null
                                };

                                if (_recordsPointsEquipeCompetition != null)
                                {
                                    for (int u = 0; u < _recordsPointsEquipeCompetition.Count; u++)
                                    {
                                        p.Add(_recordsPointsEquipeCompetition[u]);
                                    }
                                }

                                // Uses the same type 144 and arguments as a new team record.
                                Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), _r, 144, String_Utils.SerializeObject(p), JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur,
                                    (int)_recordPoints.TypeRecord, Math.Abs(_recordPoints.IdEquipeContre), _recordPoints.Valeur, 0, 255, mon_equipe.IdEquipe, 0);

                                SimulationInformations_SVC.AjouterInformation(new SimulationInformation((byte)TypeInformationSimulation.Recors, 0, JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur, (byte)TypeJournalInformation.NouveauRecord)
                                {
                                    Titre = _r
                                });

                                // Marks the tying scorer as handled.
                                _joueurDejaTraite.Add(JoueursTriesParPoints[0].ObjetJoueur.EtatCivil.IdJoueur);
                            }
                        }
                    }
                }
                #endregion

                #region Rebonds

                // Runs for the top rebounder unless that player was already announced in the
                // points section; exception true bypasses this check. If the points leader is also
                // the rebound leader, the next rebounder is not tried and the section is simply
                // skipped.
                if (JoueursTriesParRebonds.Count > 0 && (!_joueurDejaTraite.Contains(JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.IdJoueur) || exception))
                {
                    // As for points, true means no competition or phase message was sent, which
                    // lets the team check run. This section has no tie branch, so an equal value
                    // produces no competition message.
                    bool isExceptionTrouve = true;
                    // On regarde si ce record de rebonds que le joueur vient de réaliser
                    RecordsCompetition _recordCompet = recordsCompetition.Where(u => u.RecordRebonds != null && u.RecordRebonds.Count > 0).OrderByDescending(u => u.RecordRebonds[0].Valeur).FirstOrDefault();
                    // Takes the competition rebound entry with the highest first value, across all
                    // phases.
                    List<StatistiquesRecordJoueur> _recordsRebondsCompetition = _recordCompet != null ? _recordCompet.RecordRebonds : null;
                    // On recherche si il y a eu des records dans la même phase
                    RecordsCompetition _recordPhase = recordsCompetition.Where(u => u.IdPhase == game.IdPhase && u.RecordRebonds != null && u.RecordRebonds.Count > 0)
                        .OrderByDescending(u => u.RecordRebonds[0].Valeur).FirstOrDefault();
                    // Entries for this match's phase only. They are a subset of those above, so
                    // this is null whenever the competition list is null.
                    List<StatistiquesRecordJoueur> _recordsRebondsPhase = _recordPhase != null ? _recordPhase.RecordRebonds : null;

                    // Indique si c'est le record de la phase qui est pris en compte pour l'affichage
                    bool recordsPhase = false;
                    bool isNouveauRecord = true;

                    // Si le record de la compétition n'est pas battu avec plus de 7 rebonds, on regarde le record de la phase puis l'exception
                    if (_recordsRebondsCompetition == null || JoueursTriesParRebonds[0].Stats.Rebonds <= _recordsRebondsCompetition[0].Valeur || JoueursTriesParRebonds[0].Stats.Rebonds <= 7)
                    {
                        // Rebounds use a floor of 7 in place of 15. Competition 12, phase 9 and 10
                        // rebounds give a phase record; 8 rebounds with no phase entry give none.
                        recordsPhase = _recordsRebondsPhase != null && JoueursTriesParRebonds[0].Stats.Rebonds > _recordsRebondsPhase[0].Valeur && JoueursTriesParRebonds[0].Stats.Rebonds > 7;

                        // Same clearing rule as for points: without a phase record, only exception
                        // with a positive value above any competition value keeps the flag.
                        if (!recordsPhase && (!exception || JoueursTriesParRebonds[0].Stats.Rebonds <= 0 || (_recordsRebondsCompetition != null && (JoueursTriesParRebonds[0].Stats.Rebonds <= _recordsRebondsCompetition[0].Valeur))))
                            isNouveauRecord = false;
                    }

                    // From here the code mirrors the points new-record path, using rebound values
                    // and record lists.
                    if (isNouveauRecord)
                    {
                        // Repoints the beaten list to the phase record so the text, holder and
                        // payload match it.
                        if (recordsPhase)
                            _recordsRebondsCompetition = _recordsRebondsPhase;

                        string sexe = Design.Design_SVC.RechercherStringSexe(JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.Sexe);

                        // The rebound messages reuse the same 145 texts as points, filled only
                        // with names and the competition.
                        List<int> _typeMessageAleatoire = new List<int>() {1,2};

                        if (_recordsRebondsCompetition != null && _recordsRebondsCompetition.Count == 1 && Partie_Memoire.DateActuelle - _recordsRebondsCompetition[0].Date > TimeSpan.FromDays(365 * 15))
                            _typeMessageAleatoire.Add(5);

                        if (_recordsRebondsCompetition != null && _recordsRebondsCompetition.Count == 1 && _recordsRebondsCompetition[0].IdJoueur > 0 && _recordsRebondsCompetition[0].IdJoueur != JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.IdJoueur)
                        {
                            // 3 and 4 share one text, which doubles the weight of the variant that
                            // names the earlier holder, as for points.
                            _typeMessageAleatoire.Add(3);
                            _typeMessageAleatoire.Add(4);
                        }

                        string _r = string.Empty;

                        // Uniform draw over the two to five candidates built above.
                        int _type = _typeMessageAleatoire[Partie_Memoire.random.Next(0, _typeMessageAleatoire.Count)];

                        switch (_type)
                        {
                            case 0:
                                _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_0" + sexe).Replace("#j1", JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.NomCourt)
                                    .Replace("#j2", Joueurs.Joueurs_SVC.RechercherJoueurParId(_recordsRebondsCompetition[0].IdJoueur).EtatCivil.NomCourt);
                                break;
                            case 1:
                                _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_1" + sexe).Replace("#j1", JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.NomCourt)
                                    .Replace("#c1", competition.NomCompetition);
                                break;
                            case 2:
                                _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_2" + sexe).Replace("#j1", JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.NomCourt);
                                break;
                            case 3:
                            case 4:
                                _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_3" + sexe).Replace("#j1", JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.NomCourt)
                                    .Replace("#j2", Joueurs.Joueurs_SVC.RechercherJoueurParId(_recordsRebondsCompetition[0].IdJoueur).EtatCivil.NomCourt);
                                break;
                            case 5:
                                // Years since the beaten rebound record, at least 15 whenever this
                                // case is drawn.
                                TimeSpan x = Partie_Memoire.DateActuelle - _recordsRebondsCompetition[0].Date;
                                double years = Math.Floor(x.TotalDays / 365);
                                int _annees = Convert.ToInt32(years);
                                _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_4" + sexe).Replace("#j1", JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.NomCourt).Replace("#nb", _annees.ToString());
                                break;
                        }

                        // Stores TypeStatistique.Rebonds, so the record type sent with the message
                        // tells it apart from a points record that uses the same texts.
                        StatistiquesRecordJoueur _recordRebonds = new StatistiquesRecordJoueur(JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.IdJoueur,
                            competition.Id, game.IdPhase, (byte)TypeStatistique.Rebonds, JoueursTriesParRebonds[0].Stats.Rebonds, mon_equipe.IdEquipe,
                            game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome, game.DateDuMatch);

                        // A top rebounder with no recordsJoueurs entry has no earlier rebound
                        // record, so null is used.
                        _recordDejaConnu = recordsJoueurs.ContainsKey(JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.IdJoueur) ? recordsJoueurs[JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.IdJoueur].Where(u => u.RecordRebonds != null).OrderByDescending(u => u.RecordRebonds.Valeur).FirstOrDefault() : null;

                        // Payload: the new record, the player's best earlier rebound record or
                        // null, then the beaten list's entries.
                        List<object> p = new List<object>()
                        {
                            _recordRebonds,
                            _recordDejaConnu != null ? _recordDejaConnu.RecordRebonds : null
                        };

                        if (_recordsRebondsCompetition != null)
                        {
                            for (int u = 0; u < _recordsRebondsCompetition.Count; u++)
                            {
                                p.Add(_recordsRebondsCompetition[u]);
                            }
                        }

                        // Type 145 again. The phase id is passed only for a phase record;
                        // otherwise 255.
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), _r, 145, String_Utils.SerializeObject(p), JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.IdJoueur,
                            (int)_recordRebonds.TypeRecord, Math.Abs(_recordRebonds.IdEquipeContre), _recordRebonds.Valeur, competition.Id, recordsPhase ? game.IdPhase : (byte)255, 0, 0);

                        // News item with the same subject text as the message.
                        SimulationInformations_SVC.AjouterInformation(new SimulationInformation((byte)TypeInformationSimulation.Recors, 0, JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.IdJoueur, (byte)TypeJournalInformation.NouveauRecord)
                        {
                            Titre = _r
                        });

                        // Marks the rebounder as handled, which also blocks the assist section if
                        // they lead assists too.
                        _joueurDejaTraite.Add(JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.IdJoueur);
                        // Skips the team rebound check for this leader.
                        isExceptionTrouve = false;
                    }

                    // S'il n'y a pas eu de message envoyé au joueur dans la liste des records de rebonds on regarde pour un record d'équipe
                    if (isExceptionTrouve)
                    {
                        // Dans la ligue au complet
                        RecordsEquipe _recordEquipeCompet = recordsEquipe.Where(u => u.RecordRebonds != null && u.RecordRebonds.Count > 0).OrderByDescending(u => u.RecordRebonds[0].Valeur).FirstOrDefault();
                        // Team rebound check, grouped like the points one: (record exists, beaten,
                        // and above 7) OR (exception, positive, and beats the record or none
                        // exists). Unlike points, a tie with the team rebound record sends
                        // nothing.
                        List<StatistiquesRecordJoueur> _recordsRebondsEquipeCompetition = _recordEquipeCompet != null ? _recordEquipeCompet.RecordRebonds : null;

                        // Si le nombre de rebonds est plus grand que le record de l'équipe
                        if (_recordsRebondsEquipeCompetition != null && JoueursTriesParRebonds[0].Stats.Rebonds > _recordsRebondsEquipeCompetition[0].Valeur &&
                            JoueursTriesParRebonds[0].Stats.Rebonds > 7 || exception && JoueursTriesParRebonds[0].Stats.Rebonds > 0 && (_recordsRebondsEquipeCompetition == null ||
                                                                                                                                        JoueursTriesParRebonds[0].Stats.Rebonds > _recordsRebondsEquipeCompetition[0].Valeur))
                        {
                            string sexe = Design.Design_SVC.RechercherStringSexe(JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.Sexe);

                            // Variants as for team points: 1 and 2, plus 4 for an entry held more
                            // than 5,475 days, plus 3 for a single other holder.
                            List<int> _typeMessageAleatoire = new List<int>() {1,2};

                            //Si le record est détenu depuis plus de 15 ans
                            if (_recordsRebondsEquipeCompetition != null && _recordsRebondsEquipeCompetition.Count == 1 && Partie_Memoire.DateActuelle - _recordsRebondsEquipeCompetition[0].Date > TimeSpan.FromDays(365 * 15))
                                _typeMessageAleatoire.Add(4);

                            //Si une seule personne a fait le record AUPARAVANT
                            if (_recordsRebondsEquipeCompetition != null && _recordsRebondsEquipeCompetition.Count == 1 && _recordsRebondsEquipeCompetition[0].IdJoueur > 0 && _recordsRebondsEquipeCompetition[0].IdJoueur != JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.IdJoueur)
                            {
                                _typeMessageAleatoire.Add(3);
                            }

                            string _r = string.Empty;

                            // Uniform draw among at most four candidates.
                            int _type = _typeMessageAleatoire[Partie_Memoire.random.Next(0, _typeMessageAleatoire.Count)];

                            switch (_type)
                            {
                                case 0:
                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_0" + sexe).Replace("#j1", JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.NomCourt)
                                        .Replace("#j2", Joueurs.Joueurs_SVC.RechercherJoueurParId(_recordsRebondsEquipeCompetition[0].IdJoueur).EtatCivil.NomCourt);
                                    break;
                                case 1:
                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_1" + sexe).Replace("#j1", JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.NomCourt)
                                        .Replace("#t1", mon_equipe.NomCourtEquipe);
                                    break;
                                case 2:
                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_2" + sexe).Replace("#j1", JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.NomCourt);
                                    break;
                                case 3:
                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_3" + sexe).Replace("#j1", JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.NomCourt)
                                        .Replace("#j2", Joueurs.Joueurs_SVC.RechercherJoueurParId(_recordsRebondsEquipeCompetition[0].IdJoueur).EtatCivil.NomCourt);
                                    break;
                                case 4:
                                    TimeSpan x = Partie_Memoire.DateActuelle - _recordsRebondsEquipeCompetition[0].Date;
                                    double years = Math.Floor(x.TotalDays / 365);
                                    int _annees = Convert.ToInt32(years);

                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_4" + sexe).Replace("#j1", JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.NomCourt).Replace("#nb",
                                        _annees.ToString());
                                    break;
                            }

                            // Same layout as the other records, with TypeStatistique.Rebonds and
                            // the signed opponent.
                            StatistiquesRecordJoueur _recordRebonds = new StatistiquesRecordJoueur(JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.IdJoueur,
                                competition.Id, game.IdPhase, (byte)TypeStatistique.Rebonds, JoueursTriesParRebonds[0].Stats.Rebonds, mon_equipe.IdEquipe,
                                game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome, game.DateDuMatch);

                            //Permet de vérifier si le joueur avait déjà un record mais pas dans le même critère
                            _recordDejaConnu = recordsJoueurs.ContainsKey(JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.IdJoueur) ? recordsJoueurs[JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.IdJoueur].Where(u => u.RecordRebonds != null).OrderByDescending(u => u.RecordRebonds.Valeur).FirstOrDefault() : null;

                            // Payload: the new record, the earlier personal rebound best or null,
                            // then the team list's entries.
                            List<object> p = new List<object>()
                            {
                                _recordRebonds,
                                _recordDejaConnu != null ? _recordDejaConnu.RecordRebonds : null
                            };

                            if (_recordsRebondsEquipeCompetition != null)
                            {
                                for (int u = 0; u < _recordsRebondsEquipeCompetition.Count; u++)
                                {
                                    p.Add(_recordsRebondsEquipeCompetition[u]);
                                }
                            }

                            // Type 144 with 0 for the competition, 255 for the phase and the team
                            // id.
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), _r, 144, String_Utils.SerializeObject(p), JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.IdJoueur,
                                (int)_recordRebonds.TypeRecord, Math.Abs(_recordRebonds.IdEquipeContre), _recordRebonds.Valeur, 0, 255, mon_equipe.IdEquipe, 0);

                            SimulationInformations_SVC.AjouterInformation(new SimulationInformation((byte)TypeInformationSimulation.Recors, 0, JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.IdJoueur, (byte)TypeJournalInformation.NouveauRecord)
                            {
                                Titre = _r
                            });
                            // Marks the rebounder as handled so the assist section and the
                            // personal-best pass skip them.
                            _joueurDejaTraite.Add(JoueursTriesParRebonds[0].ObjetJoueur.EtatCivil.IdJoueur);
                        }
                    }
                }
                #endregion

                #region Passes decisives

                // Top assist maker, skipped if already announced for points or rebounds unless
                // exception is true.
                if (JoueursTriesParPasses.Count > 0 && (!_joueurDejaTraite.Contains(JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.IdJoueur) || exception))
                {
                    // True until a competition or phase assist message is sent; there is no tie
                    // branch for assists either.
                    bool isExceptionTrouve = true;
                    // On regarde si ce record de passes décisives que le joueur vient de réaliser
                    RecordsCompetition _recordCompet = recordsCompetition.Where(u => u.RecordPassesDecisives != null && u.RecordPassesDecisives.Count > 0).OrderByDescending(u => u.RecordPassesDecisives[0].Valeur).FirstOrDefault();
                    // Takes the competition assist entry with the highest first value, across
                    // phases.
                    List<StatistiquesRecordJoueur> _recordsPassesDecisivesCompetition = _recordCompet != null ? _recordCompet.RecordPassesDecisives : null;
                    // On recherche si il y a eu des records dans la même phase
                    RecordsCompetition _recordPhase = recordsCompetition.Where(u => u.IdPhase == game.IdPhase && u.RecordPassesDecisives != null && u.RecordPassesDecisives.Count > 0)
                        .OrderByDescending(u => u.RecordPassesDecisives[0].Valeur).FirstOrDefault();
                    // This phase's assist entries; null whenever the competition list is null.
                    List<StatistiquesRecordJoueur> _recordsPassesDecisivesPhase = _recordPhase != null ? _recordPhase.RecordPassesDecisives : null;

                    // Indique si c'est le record de la phase qui est pris en compte pour l'affichage
                    bool recordsPhase = false;
                    bool isNouveauRecord = true;

                    // Si le record de la compétition n'est pas battu avec plus de 7 passes décisives, on regarde le record de la phase puis l'exception
                    if (_recordsPassesDecisivesCompetition == null || JoueursTriesParPasses[0].Stats.PassesDecisives <= _recordsPassesDecisivesCompetition[0].Valeur || JoueursTriesParPasses[0].Stats.PassesDecisives <= 7)
                    {
                        // Floor of 7 assists. Competition 11, phase 8 and 9 assists give a phase
                        // record, since 9 > 8 and 9 > 7.
                        recordsPhase = _recordsPassesDecisivesPhase != null && JoueursTriesParPasses[0].Stats.PassesDecisives > _recordsPassesDecisivesPhase[0].Valeur && JoueursTriesParPasses[0].Stats.PassesDecisives > 7;

                        // Without a phase record, the flag survives only under exception with a
                        // positive count above any competition value.
                        if (!recordsPhase && (!exception || JoueursTriesParPasses[0].Stats.PassesDecisives <= 0 || (_recordsPassesDecisivesCompetition != null && (JoueursTriesParPasses[0].Stats.PassesDecisives <= _recordsPassesDecisivesCompetition[0].Valeur))))
                            isNouveauRecord = false;
                    }

                    // Mirrors the points and rebound new-record paths, using assist values.
                    if (isNouveauRecord)
                    {
                        // Makes the phase list the beaten one when a phase record was claimed.
                        if (recordsPhase)
                            _recordsPassesDecisivesCompetition = _recordsPassesDecisivesPhase;

                        string sexe = Design.Design_SVC.RechercherStringSexe(JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.Sexe);

                        // Starts from variants 1 and 2; the extras below follow the same rules as
                        // for points.
                        List<int> _typeMessageAleatoire = new List<int>(){1,2};

                        if (_recordsPassesDecisivesCompetition != null && _recordsPassesDecisivesCompetition.Count == 1 && Partie_Memoire.DateActuelle - _recordsPassesDecisivesCompetition[0].Date > TimeSpan.FromDays(365 * 15))
                            _typeMessageAleatoire.Add(5);

                        if (_recordsPassesDecisivesCompetition != null && _recordsPassesDecisivesCompetition.Count == 1 && _recordsPassesDecisivesCompetition[0].IdJoueur > 0 && _recordsPassesDecisivesCompetition[0].IdJoueur != JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.IdJoueur)
                        {
                            _typeMessageAleatoire.Add(3);
                            // 3 and 4 share one text, giving that variant double weight.
                            _typeMessageAleatoire.Add(4);
                        }

                        string _r = string.Empty;

                        // Uniform draw over the candidates.
                        int _type = _typeMessageAleatoire[Partie_Memoire.random.Next(0, _typeMessageAleatoire.Count)];

                        switch (_type)
                        {
                            case 0:
                                _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_0" + sexe).Replace("#j1", JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.NomCourt)
                                    .Replace("#j2", Joueurs.Joueurs_SVC.RechercherJoueurParId(_recordsPassesDecisivesCompetition[0].IdJoueur).EtatCivil.NomCourt);
                                break;
                            case 1:
                                _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_1" + sexe).Replace("#j1", JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.NomCourt)
                                    .Replace("#c1", competition.NomCompetition);
                                break;
                            case 2:
                                _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_2" + sexe).Replace("#j1", JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.NomCourt);
                                break;
                            case 3:
                            case 4:
                                _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_3" + sexe).Replace("#j1", JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.NomCourt)
                                    .Replace("#j2", Joueurs.Joueurs_SVC.RechercherJoueurParId(_recordsPassesDecisivesCompetition[0].IdJoueur).EtatCivil.NomCourt);
                                break;
                            case 5:
                                // Whole years since the beaten assist record, floored.
                                TimeSpan x = Partie_Memoire.DateActuelle - _recordsPassesDecisivesCompetition[0].Date;
                                double years = Math.Floor(x.TotalDays / 365);
                                int _annees = Convert.ToInt32(years);
                                _r = Localisation.GetStringFromResources("SUJET_MESSAGE_145_4" + sexe).Replace("#j1", JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.NomCourt).Replace("#nb", _annees.ToString());
                                break;
                        }

                        // TypeStatistique.PassesDecisives identifies this as an assist record in
                        // the message.
                        StatistiquesRecordJoueur _recordPasseDecisives = new StatistiquesRecordJoueur(JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.IdJoueur,
                            competition.Id, game.IdPhase, (byte)TypeStatistique.PassesDecisives, JoueursTriesParPasses[0].Stats.PassesDecisives, mon_equipe.IdEquipe,
                            game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome, game.DateDuMatch);

                        // A top passer with no recordsJoueurs entry has no earlier assist
                        // record, so null is used.
                        _recordDejaConnu = recordsJoueurs.ContainsKey(JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.IdJoueur) ? recordsJoueurs[JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.IdJoueur].Where(u => u.RecordPassesDecisives != null).OrderByDescending(u => u.RecordPassesDecisives.Valeur).FirstOrDefault() : null;

                        // Payload: the new record, the earlier personal assist best or null, then
                        // the beaten list's entries.
                        List<object> p = new List<object>()
                        {
                            _recordPasseDecisives,
                            _recordDejaConnu != null ? _recordDejaConnu.RecordPassesDecisives : null
                        };

                        if (_recordsPassesDecisivesCompetition != null)
                        {
                            for (int u = 0; u < _recordsPassesDecisivesCompetition.Count; u++)
                            {
                                p.Add(_recordsPassesDecisivesCompetition[u]);
                            }
                        }

                        // Type 145, with the phase id for a phase record and otherwise 255.
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), _r, 145, String_Utils.SerializeObject(p), JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.IdJoueur,
                            (int)_recordPasseDecisives.TypeRecord, Math.Abs(_recordPasseDecisives.IdEquipeContre), _recordPasseDecisives.Valeur, competition.Id, recordsPhase ? game.IdPhase : (byte)255, 0, 0);

                        SimulationInformations_SVC.AjouterInformation(new SimulationInformation((byte)TypeInformationSimulation.Recors, 0, JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.IdJoueur, (byte)TypeJournalInformation.NouveauRecord)
                        {
                            Titre = _r
                        });

                        // Marks the assist leader as handled so the personal-best pass skips them.
                        _joueurDejaTraite.Add(JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.IdJoueur);
                        // Skips the team assist check.
                        isExceptionTrouve = false;
                    }

                    // S'il n'y a pas eu de message envoyé au joueur dans la liste des records de passes décisives on regarde pour un record d'équipe
                    if (isExceptionTrouve)
                    {
                        // Dans la ligue au complet
                        RecordsEquipe _recordEquipeCompet = recordsEquipe.Where(u => u.RecordPassesDecisives != null && u.RecordPassesDecisives.Count > 0).OrderByDescending(u => u.RecordPassesDecisives[0].Valeur).FirstOrDefault();
                        // Team assist check, grouped as (record exists, beaten, and above 7) OR
                        // (exception, positive, and beats the record or none exists). An equal
                        // value sends nothing.
                        List<StatistiquesRecordJoueur> _recordsPassesDecisivesEquipeCompetition = _recordEquipeCompet != null ? _recordEquipeCompet.RecordPassesDecisives : null;

                        // Si le nombre de passes décisives est plus grand que le record de l'équipe
                        if (_recordsPassesDecisivesEquipeCompetition != null && JoueursTriesParPasses[0].Stats.PassesDecisives > _recordsPassesDecisivesEquipeCompetition[0].Valeur &&
                            JoueursTriesParPasses[0].Stats.PassesDecisives > 7 || exception && JoueursTriesParPasses[0].Stats.PassesDecisives > 0 && (_recordsPassesDecisivesEquipeCompetition == null ||
                                                                                                                                                      JoueursTriesParPasses[0].Stats.PassesDecisives > _recordsPassesDecisivesEquipeCompetition[0].Valeur))
                        {
                            string sexe = Design.Design_SVC.RechercherStringSexe(JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.Sexe);

                            // Team variants: 1 and 2, plus 4 for an entry held more than 5,475
                            // days, plus 3 for a single other holder.
                            List<int> _typeMessageAleatoire = new List<int>() {1,2};

                            //Si le record est détenu depuis plus de 15 ans
                            if (_recordsPassesDecisivesEquipeCompetition != null && _recordsPassesDecisivesEquipeCompetition.Count == 1 && Partie_Memoire.DateActuelle - _recordsPassesDecisivesEquipeCompetition[0].Date > TimeSpan.FromDays(365 * 15))
                                _typeMessageAleatoire.Add(4);

                            //Si une seule personne a fait le record AUPARAVANT
                            if (_recordsPassesDecisivesEquipeCompetition != null && _recordsPassesDecisivesEquipeCompetition.Count == 1 && _recordsPassesDecisivesEquipeCompetition[0].IdJoueur > 0 && _recordsPassesDecisivesEquipeCompetition[0].IdJoueur != JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.IdJoueur)
                            {
                                _typeMessageAleatoire.Add(3);
                            }

                            string _r = string.Empty;

                            // Uniform draw among at most four candidates.
                            int _type = _typeMessageAleatoire[Partie_Memoire.random.Next(0, _typeMessageAleatoire.Count)];

                            switch (_type)
                            {
                                case 0:
                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_0" + sexe).Replace("#j1", JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.NomCourt)
                                        .Replace("#j2", Joueurs.Joueurs_SVC.RechercherJoueurParId(_recordsPassesDecisivesEquipeCompetition[0].IdJoueur).EtatCivil.NomCourt);
                                    break;
                                case 1:
                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_1" + sexe).Replace("#j1", JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.NomCourt)
                                        .Replace("#t1", mon_equipe.NomCourtEquipe);
                                    break;
                                case 2:
                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_2" + sexe).Replace("#j1", JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.NomCourt);
                                    break;
                                case 3:
                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_3" + sexe).Replace("#j1", JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.NomCourt)
                                        .Replace("#j2", Joueurs.Joueurs_SVC.RechercherJoueurParId(_recordsPassesDecisivesEquipeCompetition[0].IdJoueur).EtatCivil.NomCourt);
                                    break;
                                case 4:
                                    TimeSpan x = Partie_Memoire.DateActuelle - _recordsPassesDecisivesEquipeCompetition[0].Date;
                                    double years = Math.Floor(x.TotalDays / 365);
                                    int _annees = Convert.ToInt32(years);

                                    _r = Localisation.GetStringFromResources("SUJET_MESSAGE_144_4" + sexe).Replace("#j1", JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.NomCourt).Replace("#nb",
                                        _annees.ToString());
                                    break;
                            }

                            // Built like the other team records, with the assist count and the
                            // signed opponent.
                            StatistiquesRecordJoueur _recordPassesDecisives = new StatistiquesRecordJoueur(JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.IdJoueur,
                                competition.Id, game.IdPhase, (byte)TypeStatistique.PassesDecisives, JoueursTriesParPasses[0].Stats.PassesDecisives, mon_equipe.IdEquipe,
                                game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome, game.DateDuMatch);

                            //Permet de vérifier si le joueur avait déjà un record mais pas dans le même critère
                            _recordDejaConnu = recordsJoueurs.ContainsKey(JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.IdJoueur) ? recordsJoueurs[JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.IdJoueur].Where(u => u.RecordPassesDecisives != null).OrderByDescending(u => u.RecordPassesDecisives.Valeur).FirstOrDefault() : null;

                            List<object> p = new List<object>()
                            {
                                _recordPassesDecisives,
                                _recordDejaConnu != null ? _recordDejaConnu.RecordPassesDecisives : null
                            };

                            if (_recordsPassesDecisivesEquipeCompetition != null)
                            {
                                for (int u = 0; u < _recordsPassesDecisivesEquipeCompetition.Count; u++)
                                {
                                    p.Add(_recordsPassesDecisivesEquipeCompetition[u]);
                                }
                            }

                            // Type 144 with 0 for the competition, 255 for the phase and the team
                            // id.
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), _r, 144, String_Utils.SerializeObject(p), JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.IdJoueur,
                                (int)_recordPassesDecisives.TypeRecord, Math.Abs(_recordPassesDecisives.IdEquipeContre), _recordPassesDecisives.Valeur, 0, 255, mon_equipe.IdEquipe, 0);

                            SimulationInformations_SVC.AjouterInformation(new SimulationInformation((byte)TypeInformationSimulation.Recors, 0, JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.IdJoueur, (byte)TypeJournalInformation.NouveauRecord)
                            {
                                Titre = _r
                            });

                            // Marks the assist leader as handled.
                            _joueurDejaTraite.Add(JoueursTriesParPasses[0].ObjetJoueur.EtatCivil.IdJoueur);
                        }
                    }
                }
                #endregion

                #region Records personnels

                // Personal-best pass over every player of the team in _joueurs order, not only the
                // leaders. Each unhandled player gets at most one message, tried in this order:
                // career points, competition points, phase points, career assists, career
                // rebounds. The first test that passes ends the chain.
                for (int i = 0; i < _joueurs.Count; i++)
                {
                    // Players announced earlier in this call are skipped entirely.
                    if (!_joueurDejaTraite.Contains(_joueurs[i].ObjetJoueur.EtatCivil.IdJoueur))
                    {
                        // Récupérer le record de points le plus grand du joueur dans toute sa carrière
                        _recordDejaConnu = recordsJoueurs.ContainsKey(_joueurs[i].ObjetJoueur.EtatCivil.IdJoueur)
                            ? recordsJoueurs[_joueurs[i].ObjetJoueur.EtatCivil.IdJoueur].Where(u => u.RecordPoints != null).OrderByDescending(u => u.RecordPoints.Valeur)
                                .FirstOrDefault()
                            : null;

                        // The player's best earlier career points record, or null when the player
                        // has no entry in recordsJoueurs or no points record in it.
                        _record = _recordDejaConnu != null ? _recordDejaConnu.RecordPoints : null;

                        // Groups as (earlier record, beaten, more than 10 points) OR (no earlier
                        // record, more than 15) OR (exception, positive, beats any record).
                        // Examples: best 9 and a score of 11 send a message; best 14 and a score
                        // of 12 go on to the next check; no record and a score of 16 send a
                        // message with a null previous record.
                        if (_record != null && _joueurs[i].Stats.Points > _record.Valeur && _joueurs[i].Stats.Points > 10 || (_record == null && _joueurs[i].Stats.Points > 15 ||
                            exception && _joueurs[i].Stats.Points > 0 && (_record == null || _record.Valeur < _joueurs[i].Stats.Points)))
                        {
                            string sexe = Design.Design_SVC.RechercherStringSexe(_joueurs[i].ObjetJoueur.EtatCivil.Sexe);

                            // Variants 0 to 3 of the 143 texts are equally likely.
                            List<int> _typeMessageAleatoire = new List<int>() {0, 1,2, 3};

                            // The key is built from the drawn variant number followed by the sex
                            // suffix; #j1 gets the short name and #nb the point total.
                            string _r = Localisation.GetStringFromResources($"MESSAGE_SUJET_143_{_typeMessageAleatoire[Partie_Memoire.random.Next(0, _typeMessageAleatoire.Count)]}{sexe}").Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#nb",
                                _joueurs[i].Stats.Points.ToString());

                            // Same record layout as above, with the signed opponent id.
                            StatistiquesRecordJoueur _record2 = new StatistiquesRecordJoueur(_joueurs[i].ObjetJoueur.EtatCivil.IdJoueur, competition.Id, game.IdPhase, (byte)TypeStatistique.Points, _joueurs[i].Stats.Points,
                                mon_equipe.IdEquipe, game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome, game.DateDuMatch);

                            // The type 143 payload holds just the new record and the beaten one,
                            // which may be null. 0 and 255 are passed in place of the competition
                            // and phase for this career-wide record.
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), _r, 143,
                                String_Utils.SerializeObject(new List<object>() { _record2, _record }), _joueurs[i].ObjetJoueur.EtatCivil.IdJoueur, (int)_record2.TypeRecord, Math.Abs(_record2.IdEquipeContre), _record2.Valeur, 0, 255, 0, 0);

                            // News item with the same subject text.
                            SimulationInformations_SVC.AjouterInformation(new SimulationInformation((byte)TypeInformationSimulation.Recors, 0, _joueurs[i].ObjetJoueur.EtatCivil.IdJoueur, (byte)TypeJournalInformation.NouveauRecord)
                            {
                                Titre = _r
                            });
                        }
                        else
                        {
                            // Récupérer le record le plus grand du joueur dans la compétition et pas dans toute sa carrière
                            _recordDejaConnu = recordsJoueurs.ContainsKey(_joueurs[i].ObjetJoueur.EtatCivil.IdJoueur)
                                ? recordsJoueurs[_joueurs[i].ObjetJoueur.EtatCivil.IdJoueur].Where(u => u.IdCompetition == competition.Id && u.RecordPoints != null).OrderByDescending(u => u.RecordPoints.Valeur)
                                    .FirstOrDefault()
                                : null;

                            // The player's best earlier points record in this competition only,
                            // across its phases.
                            _record = _recordDejaConnu != null ? _recordDejaConnu.RecordPoints : null;

                            // Floor of 12 here, and a missing competition record passes only with
                            // exception. Example: competition best 13 and a score of 14 send a
                            // message; no record in this competition falls through to the phase
                            // check.
                            if (_record != null && _joueurs[i].Stats.Points > _record.Valeur && _joueurs[i].Stats.Points > 12 || (exception && _joueurs[i].Stats.Points > 0 && (_record == null || _record.Valeur < _joueurs[i].Stats.Points)))
                            {
                                string sexe = Design.Design_SVC.RechercherStringSexe(_joueurs[i].ObjetJoueur.EtatCivil.Sexe);

                                List<int> _typeMessageAleatoire = new List<int>() { 0, 1, 2, 3 };

                                // Same four equally likely texts, filled with the name and the
                                // point total.
                                string _r = Localisation.GetStringFromResources($"MESSAGE_SUJET_143_{_typeMessageAleatoire[Partie_Memoire.random.Next(0, _typeMessageAleatoire.Count)]}{sexe}").Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#nb",
                                    _joueurs[i].Stats.Points.ToString());

                                StatistiquesRecordJoueur _record2 = new StatistiquesRecordJoueur(_joueurs[i].ObjetJoueur.EtatCivil.IdJoueur, competition.Id, game.IdPhase, (byte)TypeStatistique.Points, _joueurs[i].Stats.Points,
                                    mon_equipe.IdEquipe, game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome, game.DateDuMatch);

                                // Passes the competition id and 255 in place of a phase.
                                Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), _r, 143,
                                    String_Utils.SerializeObject(new List<object>() { _record2, _record }), _joueurs[i].ObjetJoueur.EtatCivil.IdJoueur, (int)_record2.TypeRecord, Math.Abs(_record2.IdEquipeContre), _record2.Valeur, competition.Id, 255, 0, 0);

                                SimulationInformations_SVC.AjouterInformation(new SimulationInformation((byte)TypeInformationSimulation.Recors, 0, _joueurs[i].ObjetJoueur.EtatCivil.IdJoueur, (byte)TypeJournalInformation.NouveauRecord)
                                {
                                    Titre = _r
                                });
                            }
                            else
                            {
                                // Récupérer le record le plus grand du joueur dans la COMPÉTITION sur cette phase et pas dans toute sa carrière
                                _recordDejaConnu = recordsJoueurs.ContainsKey(_joueurs[i].ObjetJoueur.EtatCivil.IdJoueur)
                                    ? recordsJoueurs[_joueurs[i].ObjetJoueur.EtatCivil.IdJoueur].Where(u => u.IdCompetition == competition.Id && u.IdPhase == game.IdPhase && u.RecordPoints != null).OrderByDescending(u => u.RecordPoints.Valeur)
                                        .FirstOrDefault()
                                    : null;

                                // The best earlier points record in this competition and phase. It
                                // can be lower than the competition best, so a score can pass here
                                // after failing above: competition best 20, phase best 13 and a
                                // score of 15 give a phase message.
                                _record = _recordDejaConnu != null ? _recordDejaConnu.RecordPoints : null;

                                // Same floor of 12 and the same exception rule as the competition
                                // check.
                                if (_record != null && _joueurs[i].Stats.Points > _record.Valeur && _joueurs[i].Stats.Points > 12 || (exception && _joueurs[i].Stats.Points > 0 && (_record == null || _record.Valeur < _joueurs[i].Stats.Points)))
                                {
                                    string sexe = Design.Design_SVC.RechercherStringSexe(_joueurs[i].ObjetJoueur.EtatCivil.Sexe);

                                    List<int> _typeMessageAleatoire = new List<int>() { 0, 1, 2, 3 };

                                    string _r = Localisation.GetStringFromResources($"MESSAGE_SUJET_143_{_typeMessageAleatoire[Partie_Memoire.random.Next(0, _typeMessageAleatoire.Count)]}{sexe}").Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#nb",
                                        _joueurs[i].Stats.Points.ToString());

                                    StatistiquesRecordJoueur _record2 = new StatistiquesRecordJoueur(_joueurs[i].ObjetJoueur.EtatCivil.IdJoueur, competition.Id, game.IdPhase, (byte)TypeStatistique.Points, _joueurs[i].Stats.Points,
                                        mon_equipe.IdEquipe, game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome, game.DateDuMatch);

                                    // Both the competition and phase ids are passed for a phase
                                    // personal best.
                                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), _r, 143,
                                        String_Utils.SerializeObject(new List<object>() { _record2, _record }), _joueurs[i].ObjetJoueur.EtatCivil.IdJoueur, (int)_record2.TypeRecord, Math.Abs(_record2.IdEquipeContre), _record2.Valeur, competition.Id, game.IdPhase, 0, 0);

                                    SimulationInformations_SVC.AjouterInformation(new SimulationInformation((byte)TypeInformationSimulation.Recors, 0, _joueurs[i].ObjetJoueur.EtatCivil.IdJoueur, (byte)TypeJournalInformation.NouveauRecord)
                                    {
                                        Titre = _r
                                    });
                                }
                                else
                                {
                                    // Récupérer le record de PASSES DECISIVES le plus grand du joueur dans toute sa carrière
                                    _recordDejaConnu = recordsJoueurs.ContainsKey(_joueurs[i].ObjetJoueur.EtatCivil.IdJoueur)
                                        ? recordsJoueurs[_joueurs[i].ObjetJoueur.EtatCivil.IdJoueur].Where(u => u.RecordPassesDecisives != null).OrderByDescending(u => u.RecordPassesDecisives.Valeur)
                                            .FirstOrDefault()
                                        : null;

                                    // Reached only when no points record qualified. Holds the best
                                    // career assist record, or null.
                                    _record = _recordDejaConnu != null ? _recordDejaConnu.RecordPassesDecisives : null;

                                    // Needs an earlier record, because there is no branch for a
                                    // missing one or for exception. Best 6 and 8 assists send a
                                    // message; best 9 and 8 assists go on to the rebound check.
                                    if (_record != null && _joueurs[i].Stats.PassesDecisives > _record.Valeur && _joueurs[i].Stats.PassesDecisives > 7)
                                    {
                                        string sexe = Design.Design_SVC.RechercherStringSexe(_joueurs[i].ObjetJoueur.EtatCivil.Sexe);

                                        // Assist texts draw from variants 0, 1 and 5.
                                        List<int> _typeMessageAleatoire = new List<int>() { 0, 1, 5 };

                                        // #nb is filled with the assist count instead of points.
                                        string _r = Localisation.GetStringFromResources($"MESSAGE_SUJET_143_{_typeMessageAleatoire[Partie_Memoire.random.Next(0, _typeMessageAleatoire.Count)]}{sexe}").Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#nb", _joueurs[i].Stats.PassesDecisives.ToString());

                                        // Record of type PassesDecisives with this match's assist
                                        // count.
                                        StatistiquesRecordJoueur _record2 = new StatistiquesRecordJoueur(_joueurs[i].ObjetJoueur.EtatCivil.IdJoueur, competition.Id, game.IdPhase, (byte)TypeStatistique.PassesDecisives, _joueurs[i].Stats.PassesDecisives,
                                            mon_equipe.IdEquipe, game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome, game.DateDuMatch);

                                        // Career-wide: 0 and 255 are passed in place of the
                                        // competition and phase.
                                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), _r, 143,
                                            String_Utils.SerializeObject(new List<object>() { _record2, _record }), _joueurs[i].ObjetJoueur.EtatCivil.IdJoueur, (int)_record2.TypeRecord, Math.Abs(_record2.IdEquipeContre), _record2.Valeur, 0, 255, 0, 0);

                                        SimulationInformations_SVC.AjouterInformation(new SimulationInformation((byte)TypeInformationSimulation.Recors, 0, _joueurs[i].ObjetJoueur.EtatCivil.IdJoueur, (byte)TypeJournalInformation.NouveauRecord)
                                        {
                                            Titre = _r
                                        });
                                    }
                                    else
                                    {
                                        // Récupérer le record de rebonds le plus grand du joueur dans toute sa carrière
                                        _recordDejaConnu = recordsJoueurs.ContainsKey(_joueurs[i].ObjetJoueur.EtatCivil.IdJoueur)
                                            ? recordsJoueurs[_joueurs[i].ObjetJoueur.EtatCivil.IdJoueur].Where(u => u.RecordRebonds != null).OrderByDescending(u => u.RecordRebonds.Valeur)
                                                .FirstOrDefault()
                                            : null;

                                        // The last check in the chain, reached only when no points
                                        // or assist personal best qualified.
                                        _record = _recordDejaConnu != null ? _recordDejaConnu.RecordRebonds : null;

                                        // Floor of 6 rebounds, with an earlier record required.
                                        // Best 5 and 7 rebounds send a message; no record sends
                                        // none.
                                        if (_record != null && _joueurs[i].Stats.Rebonds > _record.Valeur && _joueurs[i].Stats.Rebonds > 6)
                                        {
                                            string sexe = Design.Design_SVC.RechercherStringSexe(_joueurs[i].ObjetJoueur.EtatCivil.Sexe);

                                            // Rebound texts draw from variants 0, 1 and 4.
                                            List<int> _typeMessageAleatoire = new List<int>() { 0, 1, 4 };

                                            // #nb is filled with the rebound count.
                                            string _r = Localisation.GetStringFromResources($"MESSAGE_SUJET_143_{_typeMessageAleatoire[Partie_Memoire.random.Next(0, _typeMessageAleatoire.Count)]}{sexe}").Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#nb", _joueurs[i].Stats.Rebonds.ToString());

                                            StatistiquesRecordJoueur _record2 = new StatistiquesRecordJoueur(_joueurs[i].ObjetJoueur.EtatCivil.IdJoueur, competition.Id, game.IdPhase, (byte)TypeStatistique.Rebonds, _joueurs[i].Stats.Rebonds,
                                                mon_equipe.IdEquipe, game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome, game.DateDuMatch);

                                            // Career-wide: 0 and 255 are passed in place of the
                                            // competition and phase.
                                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), _r, 143,
                                                String_Utils.SerializeObject(new List<object>() { _record2, _record }), _joueurs[i].ObjetJoueur.EtatCivil.IdJoueur, (int)_record2.TypeRecord, Math.Abs(_record2.IdEquipeContre), _record2.Valeur, 0, 255, 0, 0);

                                            SimulationInformations_SVC.AjouterInformation(new SimulationInformation((byte)TypeInformationSimulation.Recors, 0, _joueurs[i].ObjetJoueur.EtatCivil.IdJoueur, (byte)TypeJournalInformation.NouveauRecord)
                                            {
                                                Titre = _r
                                            });
                                        }
                                    }
                                }

                            }
                        }
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Logs the exception with the method name and the current game date; the method
                // then returns normally.
                Monitoring.Exception(ex, "Matchs_SVC > " + MethodInfoHelper.GetCurrentMethod("EnvoyerLesMessagesPourLesRecordsSurUnMatch"), Partie_Memoire.DateActuelle);
            }
        }
        #endregion
    }
}
