/*
 * Scans the players of one finished game and checks, for each, whether this game moved them to a
 * better place in four cumulative rankings: NbPoints, NbRebonds, NbPasses and MatchsJoues. Each
 * ranking is checked first in the competition totals and then in the team totals. A place is a
 * list index, compared between the totals from before the game and the totals that include it, and
 * a climb only counts when the new cumulative value is above a fixed threshold for that statistic.
 * A qualifying climb produces one localized text, drawn at random from the variants that fit the
 * situation, which is sent through Messagerie_SVC with the serialized ranking context and also
 * added as a SimulationInformation. The first qualifying record ends that player's iteration, so
 * each player id gets at most one message per call, and any exception stops the whole scan after
 * being logged.
 */
#region using
using System;
using System.Linq;
using System.Collections.Generic;
using LibMETIER.Matchs;
using LibMETIER.Equipes;
using LibMETIER.Joueurs;
using LibMETIER.Calendrier;
using LibMETIER.Statistiques;
using LibMETIER.Simulations;
using LibMETIER.Recompenses;
using LibMETIER.Competitions;
using LibMETIER.Statistiques.Totaux;
using LibMEMOIRE.Partie;
using LibLOCA;
using LibSVC.Design;
using LibSVC.Equipes;
using LibSVC.Competitions;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibSVC.Recompenses;
using LibSVC.Classements;
using LibSVC.Evenements;
using LibSVC.Simulations;
using LibSVC.Statistiques;
using LibCONSTANTES.IHM;
using LibCONSTANTES.Equipes;
using LibTRANSVERSE.Helper;
using LibDAO.Joueurs;
using LibDAO.Statistiques;
using LibDAO.Recompenses;
using LibMEMOIRE.Equipes;
#endregion

namespace LibSVC.Matchs
{
    public partial class Matchs_SVC
    {

        /// <summary>
        /// Receives the totals from before this game (totauxCompetitions, totauxEquipe) and the
        /// totals that include it (the two AvecCeMatch lists); only the entries selected just below
        /// are read from them. game supplies the opponent id, competition its id and name,
        /// mon_equipe the team id and short name, and _joueurs the players to examine along with
        /// their stats for this game. Nothing is returned: the effects are the sent emails and the
        /// added simulation informations.
        /// </summary>
        private static void EnvoyerLesMessagesPourLesRecordsTotaux(CalendrierMatch game, Competition competition, Equipe mon_equipe, List<JoueurMatch> _joueurs,
                                                           List<TotauxStatistiquesCompetition> totauxCompetitions,
                                                           List<TotauxStatistiquesEquipe> totauxEquipe,
                                                           List<TotauxStatistiquesCompetition> totauxCompetitionsAvecCeMatch,
                                                           List<TotauxStatistiquesEquipe> totauxEquipeAvecCeMatch)
        {
            // When true, the already-notified test in the loop condition and every cumulative
            // threshold below are bypassed, so any climb would produce a message; with the value
            // set here, all of those tests apply.
            bool watch = false;
            // Ids of players who already received a message during this call; the loop condition
            // checks it so that a second entry with the same id gets no further message.
            List<int> ids = new List<int>();
            // Competition totals before this game, taken from the entry whose IdPhase is 255. If
            // no such entry exists, FirstOrDefault gives null and the first FindIndex on it
            // throws, which lands in the catch and ends the scan.
            var totalCompetitionAncien = totauxCompetitions.Where(u => u.IdPhase == 255).FirstOrDefault();
            // Team totals before this game; unlike the competition lists, the team entry must also
            // have IdCompetition 0, so a team entry tied to a specific competition is never chosen
            // even when its IdPhase is 255.
            var totalEquipeAncien = totauxEquipe.Where(u => u.IdCompetition == 0 && u.IdPhase == 255).FirstOrDefault();
            // The same competition entry, recomputed with this game included. A player's index in
            // it, compared with their index in the old entry, is what reveals a climb.
            var totalAllTimeCompetitionAvecCeMatch = totauxCompetitionsAvecCeMatch.Where(u => u.IdPhase == 255).FirstOrDefault();
            // Team counterpart of the line above, selected with the same IdCompetition 0 and
            // IdPhase 255 filter as the old team entry, so the before and after rankings cover the
            // same scope.
            var totalAllTimeEquipeAvecCeMatch = totauxEquipeAvecCeMatch.Where(u => u.IdCompetition == 0 && u.IdPhase == 255).FirstOrDefault();
            // One try block covers the whole loop: an exception raised for one player stops every
            // player after it, while emails and simulation informations already produced for
            // earlier players remain.
            try
            {
                // Players are handled in list order. Each one is independent of the others, apart
                // from the shared ids list and the draws taken from the shared random generator.
                for (int i = 0; i < _joueurs.Count; i++)
                {
                    // Skips a player id that already received a message earlier in this loop, so a
                    // duplicate entry for the same player cannot produce a second message.
                    if (!ids.Contains(_joueurs[i].ObjetJoueur.EtatCivil.IdJoueur) || watch)
                    {
                        // Serves both as the key for every FindIndex lookup below and as the
                        // player id passed to the email and simulation calls.
                        int idJoueur = _joueurs[i].ObjetJoueur.EtatCivil.IdJoueur;

                        #region **** Points ****
                        // The value from this game only decides whether the NbPoints rankings are
                        // examined at all; the threshold further down applies to the cumulative
                        // total instead. When this test fails, both the competition and the team
                        // Points checks are skipped and control goes to the Rebonds section.
                        if (_joueurs[i].Stats.Points > 1) //Pas de records sur 0 et 1
                        {
                            // The player's position in the old competition NbPoints ranking, or -1
                            // if absent. The code treats a lower index as a better place, index 0
                            // being the top, as the later choice of variants 2 and 3 shows.
                            int indexAncien = totalCompetitionAncien.NbPoints.FindIndex(u => u.Item1 == idJoueur);
                            // The player's position in the ranking that includes this game;
                            // comparing it with indexAncien shows whether the player moved up or
                            // first appeared.
                            int indexNouveau = totalAllTimeCompetitionAvecCeMatch.NbPoints.FindIndex(u => u.Item1 == idJoueur);

                            // && binds tighter than ||, so this reads (moved to a lower index and
                            // present now) or (absent before and present now). Example:
                            // indexAncien 5 with indexNouveau 3 passes; 3 with 3 fails, because
                            // keeping the same place is no record; -1 with 7 passes as a first
                            // appearance; 4 with -1 fails. A failing test falls through to the
                            // team check below; it does not end the player's iteration.
                            if (indexNouveau < indexAncien && indexNouveau > -1 || (indexAncien == -1 && indexNouveau > -1))//on a un nouveau record pour le championnat
                            {
                                // The threshold applies to the cumulative total after this game,
                                // not to the game itself. A player who climbs to 8th with 480
                                // points gets no competition message and drops through to the team
                                // check, while 520 qualifies. indexNouveau is at least 0 here, so
                                // the index is in range.
                                if (totalAllTimeCompetitionAvecCeMatch.NbPoints[indexNouveau].Item2 > 500 || watch)//on filtre que les records positif
                                {
                                    //pour chaque joueur, on trouve le record ancien et nouveau, indépendamment de l'ancien
                                    //Top all times / Records des records
                                    string strGenre = Design_SVC.RechercherStringSexe(_joueurs[i].ObjetJoueur.EtatCivil.Sexe);
                                    // Filled by the switch below; every value that choix can hold
                                    // has a case, so a text is always assigned before use.
                                    string texte = string.Empty;

                                    // The player's own entry after this game; its Item2 is the
                                    // cumulative value against which overtaken players are
                                    // measured.
                                    TupleStatJoueur nouveauRecord = totalAllTimeCompetitionAvecCeMatch.NbPoints[indexNouveau];
                                    // The player's old cumulative value, or 0 when they were not
                                    // ranked before. With 0, every old entry with a positive value
                                    // counts as having been ahead of the player.
                                    int ancien_total = indexAncien > -1 ? totalCompetitionAncien.NbPoints[indexAncien].Item2 : 0;
                                    // Finds the overtaken player. It keeps the old entries that
                                    // were ahead (old value above ancien_total) and are now either
                                    // missing from the new ranking or below the player's new
                                    // value, then takes the one with the highest old value.
                                    // Example: old A 620, B 540, player 510; new A 620, player
                                    // 560, B 540. A is dropped because 620 is not below 560, B is
                                    // kept, so destitue is B. It is null when nobody was passed.
                                    // The player's own old entry is never picked, since its value
                                    // equals ancien_total.
                                    TupleStatJoueur destitue = totalCompetitionAncien.NbPoints.Where(u => u.Item2 > ancien_total &&
                                                                                                                     (totalAllTimeCompetitionAvecCeMatch.NbPoints.Where(v => v.Item1 == u.Item1).Count() == 0 ||
                                                                                                                      totalAllTimeCompetitionAvecCeMatch.NbPoints.Where(v => v.Item1 == u.Item1).FirstOrDefault().Item2 < nouveauRecord.Item2)).OrderByDescending(u => u.Item2).FirstOrDefault();
                                    // The entry now placed just ahead of the player, or null when
                                    // the player is first; it is used only in the serialized
                                    // payload of the email.
                                    TupleStatJoueur oldChampion = indexNouveau > 0 ? totalAllTimeCompetitionAvecCeMatch.NbPoints[indexNouveau - 1] : null;
                                    // Leader of the new ranking. Because indexNouveau is at least
                                    // 0 in this branch, the list is never empty, so this is never
                                    // null here.
                                    TupleStatJoueur top1Celebrite = totalAllTimeCompetitionAvecCeMatch.NbPoints.Count > 0 ? totalAllTimeCompetitionAvecCeMatch.NbPoints[0] : null;

                                    // Variant 0 is always available. Variant 1 is added only when
                                    // someone was overtaken, because its text needs that player's
                                    // name. Exactly one of 2 or 3 is then added, depending on
                                    // whether the player now holds index 0.
                                    List<int> choix = new List<int>() { 0 };//Classement Competition Historique
                                    if (destitue != null) choix.Add(1);//Classement Competition premier
                                    // Variant 2 is offered at the top spot, and 3 otherwise; 3
                                    // inserts the 1-based place, so the place it shows is always
                                    // at least 2.
                                    if (indexNouveau == 0) choix.Add(2);//Classement Competition
                                    else choix.Add(3);

                                    // The upper bound of Random.Next is exclusive, so every entry
                                    // of choix is equally likely. Example: with {0, 1, 3}, each
                                    // variant has a one-in-three chance; with {0, 2}, each has one
                                    // in two.
                                    switch (choix[Partie_Memoire.random.Next(0, choix.Count)])
                                    {
                                        // Generic competition text. The resource key is the base
                                        // key plus the suffix derived from the player's Sexe; #j1
                                        // becomes the player's short name and #c1 the competition
                                        // name.
                                        case 0: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_147_0" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#c1", competition.NomCompetition); break;
                                        // Uses destitue.Item1 to look up the overtaken player and
                                        // fill #j2 with their short name, which is why variant 1
                                        // is offered only when destitue is not null.
                                        case 1: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_147_1" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#j2", Joueurs_SVC.RechercherJoueurParId(destitue.Item1).EtatCivil.NomCourt); break;
                                        // Offered only when indexNouveau is 0, so this text needs
                                        // no place number and fills only #j1 and #c1.
                                        case 2: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_147_2" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#c1", competition.NomCompetition); break;
                                        // Inserts the 1-based place, passing indexNouveau + 1 to
                                        // ReplaceOrdinalNumber with the current culture and 255
                                        // once #j1 and #c1 are filled. Example: indexNouveau 3
                                        // gives 4.
                                        case 3: texte = IHM_CONSTANTES.ReplaceOrdinalNumber(Localisation.GetStringFromResources("SUJET_MESSAGE_147_3" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#c1", competition.NomCompetition), indexNouveau + 1, Localisation.CurrentCulture, 255); break;
                                    }
                                    //Officiel
                                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                                                 Localisation.GetStringFromResources("TITRE_DIRIGEANT"),
                                                 texte,
                                                 (int)LibCONSTANTES.Messageries.Messagerie_CONSTANTES.emails_vocabulaire.Messagerie_147,
                                                 String_Utils.SerializeObject(new List<object>() { nouveauRecord, destitue, oldChampion, top1Celebrite }),
                                                 idJoueur,
                                                 1,
                                                 Math.Abs(game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome),
                                                 _joueurs[i].Stats.Points,
                                                 competition.Id,
                                                 255,
                                                 mon_equipe.IdEquipe,
                                                 indexNouveau + 1);
                                    //Simulation
                                    SimulationInformations_SVC.AjouterInformation(new SimulationInformation(7, 0, idJoueur, 10)
                                    { Titre = texte });
                                    // The email above gets the opponent id: when mon_equipe is
                                    // home, -EquipeAway goes through Math.Abs and gives
                                    // EquipeAway, otherwise EquipeHome is sent. With home 12, away
                                    // 7 and mon_equipe 12, it sends 7. The email also carries this
                                    // game's Points value, the competition id and the 1-based new
                                    // place. Recording the id here lets the loop condition skip
                                    // any repeat entry for this player.
                                    ids.Add(idJoueur);
                                    // Ends this player's iteration. The team Points check and
                                    // every later statistic are skipped, so one qualifying record
                                    // means exactly one message.
                                    continue;
                                }
                            }

                            // Reached only when the competition Points check found no climb or a
                            // total of 500 or less. The same test now runs on the player's
                            // positions in the team totals.
                            indexAncien = totalEquipeAncien.NbPoints.FindIndex(u => u.Item1 == idJoueur);
                            indexNouveau = totalAllTimeEquipeAvecCeMatch.NbPoints.FindIndex(u => u.Item1 == idJoueur);
                            // Same climb test, on team positions. Example: indexAncien 2 with
                            // indexNouveau 1 qualifies, and -1 with 0 qualifies as a first
                            // appearance straight at the top.
                            if (indexNouveau < indexAncien && indexNouveau > -1 || (indexAncien == -1 && indexNouveau > -1))//on a un nouveau record pour l'equipe
                            {
                                // Same 500 threshold, here applied to the player's cumulative team
                                // total after this game.
                                if (totalAllTimeEquipeAvecCeMatch.NbPoints[indexNouveau].Item2 > 500 || watch)//on filtre que les records positif
                                {
                                    //pour chaque joueur, on trouve le record ancien et nouveau, indépendamment de l'ancien
                                    //Top all times / Records des records
                                    string strGenre = Design_SVC.RechercherStringSexe(_joueurs[i].ObjetJoueur.EtatCivil.Sexe);

                                    // The player's entry in the team ranking that includes this
                                    // game; its Item2 is compared against the old team entries
                                    // below.
                                    TupleStatJoueur nouveauRecord = totalAllTimeEquipeAvecCeMatch.NbPoints[indexNouveau];
                                    // 0 when the player had no team entry before, so every old
                                    // team entry with a positive value counts as ahead of them.
                                    int ancien_total = indexAncien > -1 ? totalEquipeAncien.NbPoints[indexAncien].Item2 : 0;
                                    // Same rule for the overtaken player, on team totals. Example:
                                    // old C 700 and player 650, new player 710 and C 700. C was
                                    // ahead (700 above 650) and is now below 710, so destitue is
                                    // C.
                                    TupleStatJoueur destitue = totalEquipeAncien.NbPoints.Where(u => u.Item2 > ancien_total &&
                                                                                                                     (totalAllTimeEquipeAvecCeMatch.NbPoints.Where(v => v.Item1 == u.Item1).Count() == 0 ||
                                                                                                                      totalAllTimeEquipeAvecCeMatch.NbPoints.Where(v => v.Item1 == u.Item1).FirstOrDefault().Item2 < nouveauRecord.Item2)).OrderByDescending(u => u.Item2).FirstOrDefault();
                                    // Null when the player now leads the team ranking; otherwise
                                    // it is the entry one place ahead, and it goes only into the
                                    // serialized payload.
                                    TupleStatJoueur oldChampion = indexNouveau > 0 ? totalAllTimeEquipeAvecCeMatch.NbPoints[indexNouveau - 1] : null;
                                    // Never null in this branch, because indexNouveau is at least
                                    // 0 and so the list has an entry at index 0.
                                    TupleStatJoueur top1Celebrite = totalAllTimeEquipeAvecCeMatch.NbPoints.Count > 0 ? totalAllTimeEquipeAvecCeMatch.NbPoints[0] : null;

                                    // Team variants use the 146 resource keys and fill #t1 with
                                    // the team short name, where the competition variants fill #c1
                                    // with the competition name.
                                    List<int> choix = new List<int>() { 0 };//Classement Equipe 
                                    if (destitue != null) choix.Add(1);//Classement Equipe premier
                                    if (indexNouveau == 0) choix.Add(2);//Classement Equipe
                                    else choix.Add(3);

                                    string texte = string.Empty;
                                    // An even random choice among the two or three candidates
                                    // gathered in choix, as in the competition branch.
                                    switch (choix[Partie_Memoire.random.Next(0, choix.Count)])
                                    {
                                        case 0: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_146_0" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#t1", mon_equipe.NomCourtEquipe); break;
                                        // Variant 1 still names the overtaken player through a
                                        // lookup by id, so the team text also needs a non-null
                                        // destitue.
                                        case 1: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_146_1" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#j2", Joueurs_SVC.RechercherJoueurParId(destitue.Item1).EtatCivil.NomCourt); break;
                                        case 2: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_146_2" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#t1", mon_equipe.NomCourtEquipe); break;
                                        // Variant 3 is offered only when indexNouveau is above 0,
                                        // so the ordinal written here is at least 2; for example,
                                        // indexNouveau 1 gives 2.
                                        case 3: texte = IHM_CONSTANTES.ReplaceOrdinalNumber(Localisation.GetStringFromResources("SUJET_MESSAGE_146_3" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#t1", mon_equipe.NomCourtEquipe), indexNouveau + 1, Localisation.CurrentCulture, 255); break;
                                    }
                                    //Officiel
                                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                                                 Localisation.GetStringFromResources("TITRE_DIRIGEANT"),
                                                 texte,
                                                 (int)LibCONSTANTES.Messageries.Messagerie_CONSTANTES.emails_vocabulaire.Messagerie_146,
                                                 String_Utils.SerializeObject(new List<object>() { nouveauRecord, destitue, oldChampion, top1Celebrite }),
                                                 idJoueur,
                                                 1,
                                                 Math.Abs(game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome),
                                                 _joueurs[i].Stats.Points,
                                                 0,
                                                 255,
                                                 mon_equipe.IdEquipe,
                                                 indexNouveau + 1);
                                    //Simulation
                                    SimulationInformations_SVC.AjouterInformation(new SimulationInformation(7, 0, idJoueur, 10)
                                    { Titre = texte });
                                    // This team email differs from the competition one by its 146
                                    // vocabulary value and by passing 0 where the competition
                                    // email passes competition.Id. The player id is then recorded
                                    // for the loop condition.
                                    ids.Add(idJoueur);
                                    // As in the competition branch, the first qualifying record
                                    // ends the iteration, so the Rebonds, PassesDecisives and
                                    // MatchsJoues sections are not examined for this player.
                                    continue;
                                }
                            }
                        }
                        #endregion
                        #region **** Rebonds ****
                        // Reached only when the Points section sent nothing for this player. It
                        // repeats the Points logic on the NbRebonds lists, with a lower threshold
                        // and its own variant numbers.
                        if (_joueurs[i].Stats.Rebonds > 1) //Pas de records sur 0 et 1
                        {
                            // -1 when the player had no place in the old competition NbRebonds
                            // ranking, which the test below treats as a first appearance once they
                            // have a new place.
                            int indexAncien = totalCompetitionAncien.NbRebonds.FindIndex(u => u.Item1 == idJoueur);
                            int indexNouveau = totalAllTimeCompetitionAvecCeMatch.NbRebonds.FindIndex(u => u.Item1 == idJoueur);

                            // Same reading as the Points test: a lower index than before, or a
                            // first appearance, while being present in the new ranking.
                            if (indexNouveau < indexAncien && indexNouveau > -1 || (indexAncien == -1 && indexNouveau > -1))//on a un nouveau record pour le championnat
                            {
                                // The Rebonds threshold is 150 on the cumulative competition
                                // total: 151 qualifies, 150 does not, and a non-qualifying total
                                // drops through to the team check.
                                if (totalAllTimeCompetitionAvecCeMatch.NbRebonds[indexNouveau].Item2 > 150 || watch)//on filtre que les records positif
                                {
                                    //pour chaque joueur, on trouve le record ancien et nouveau, indépendamment de l'ancien
                                    //Top all times / Records des records
                                    string strGenre = Design_SVC.RechercherStringSexe(_joueurs[i].ObjetJoueur.EtatCivil.Sexe);
                                    string texte = string.Empty;

                                    TupleStatJoueur nouveauRecord = totalAllTimeCompetitionAvecCeMatch.NbRebonds[indexNouveau];
                                    // 0 for a player with no old entry, so every previously ranked
                                    // entry with a positive value counts as having been ahead.
                                    int ancien_total = indexAncien > -1 ? totalCompetitionAncien.NbRebonds[indexAncien].Item2 : 0;
                                    // Overtaken-player rule on NbRebonds. Example: old D 300 and
                                    // player 120, new D 300 and player 180. D is still ahead
                                    // because 300 is not below 180, so destitue is null; with the
                                    // player at index 1, choix ends up as {0, 5}.
                                    TupleStatJoueur destitue = totalCompetitionAncien.NbRebonds.Where(u => u.Item2 > ancien_total &&
                                                                                                                     (totalAllTimeCompetitionAvecCeMatch.NbRebonds.Where(v => v.Item1 == u.Item1).Count() == 0 ||
                                                                                                                      totalAllTimeCompetitionAvecCeMatch.NbRebonds.Where(v => v.Item1 == u.Item1).FirstOrDefault().Item2 < nouveauRecord.Item2)).OrderByDescending(u => u.Item2).FirstOrDefault();

                                    // The entry now just ahead, kept only for the serialized email
                                    // payload; null when the player now holds index 0.
                                    TupleStatJoueur oldChampion = indexNouveau > 0 ? totalAllTimeCompetitionAvecCeMatch.NbRebonds[indexNouveau - 1] : null;

                                    TupleStatJoueur top1Celebrite = totalAllTimeCompetitionAvecCeMatch.NbRebonds.Count > 0 ? totalAllTimeCompetitionAvecCeMatch.NbRebonds[0] : null;

                                    List<int> choix = new List<int>() { 0 };//Classement Competition Historique
                                    if (destitue != null) choix.Add(1);//Classement Competition premier
                                    // Rebonds uses variant numbers 4 and 5 in place of 2 and 3,
                                    // which select the 147_4 and 147_5 keys; variants 0 and 1
                                    // share their keys with the Points section.
                                    if (indexNouveau == 0) choix.Add(4);//Classement Competition
                                    else choix.Add(5);

                                    // Every value placed in choix has a matching case below, so
                                    // texte always receives a value.
                                    switch (choix[Partie_Memoire.random.Next(0, choix.Count)])
                                    {
                                        case 0: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_147_0" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#c1", competition.NomCompetition); break;
                                        case 1: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_147_1" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#j2", Joueurs_SVC.RechercherJoueurParId(destitue.Item1).EtatCivil.NomCourt); break;
                                        case 4: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_147_4" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#c1", competition.NomCompetition); break;
                                        // Fills the 1-based place through ReplaceOrdinalNumber, as
                                        // variant 3 does for Points; indexNouveau 2 gives 3.
                                        case 5: texte = IHM_CONSTANTES.ReplaceOrdinalNumber(Localisation.GetStringFromResources("SUJET_MESSAGE_147_5" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#c1", competition.NomCompetition), indexNouveau + 1, Localisation.CurrentCulture, 255); break;
                                    }
                                    //Officiel
                                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                                                 Localisation.GetStringFromResources("TITRE_DIRIGEANT"),
                                                 texte,
                                                 (int)LibCONSTANTES.Messageries.Messagerie_CONSTANTES.emails_vocabulaire.Messagerie_147,
                                                 String_Utils.SerializeObject(new List<object>() { nouveauRecord, destitue, oldChampion, top1Celebrite }),
                                                 idJoueur,
                                                 2,
                                                 Math.Abs(game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome),
                                                 _joueurs[i].Stats.Rebonds,
                                                 competition.Id,
                                                 255,
                                                 mon_equipe.IdEquipe,
                                                 indexNouveau + 1);
                                    //Simulation
                                    SimulationInformations_SVC.AjouterInformation(new SimulationInformation(7, 0, idJoueur, 10)
                                    { Titre = texte });
                                    // This competition email passes the literal 2 where the Points
                                    // email passes 1, and it carries this game's Rebonds value.
                                    // The id is recorded before the iteration ends.
                                    ids.Add(idJoueur);
                                    // Skips the team Rebonds check and the remaining sections for
                                    // this player.
                                    continue;
                                }
                            }

                            // Reached when the competition Rebonds check found no climb or a total
                            // of 150 or less; the team NbRebonds positions are compared next.
                            indexAncien = totalEquipeAncien.NbRebonds.FindIndex(u => u.Item1 == idJoueur);
                            indexNouveau = totalAllTimeEquipeAvecCeMatch.NbRebonds.FindIndex(u => u.Item1 == idJoueur);
                            // A first appearance in the team ranking (indexAncien -1) qualifies at
                            // any new position, provided the total threshold below is met.
                            if (indexNouveau < indexAncien && indexNouveau > -1 || (indexAncien == -1 && indexNouveau > -1))//on a un nouveau record pour l'equipe
                            {
                                // The same 150 threshold, on the cumulative team Rebonds total.
                                if (totalAllTimeEquipeAvecCeMatch.NbRebonds[indexNouveau].Item2 > 150 || watch)//on filtre que les records positif
                                {
                                    //pour chaque joueur, on trouve le record ancien et nouveau, indépendamment de l'ancien
                                    //Top all times / Records des records
                                    string strGenre = Design_SVC.RechercherStringSexe(_joueurs[i].ObjetJoueur.EtatCivil.Sexe);

                                    TupleStatJoueur nouveauRecord = totalAllTimeEquipeAvecCeMatch.NbRebonds[indexNouveau];
                                    int ancien_total = indexAncien > -1 ? totalEquipeAncien.NbRebonds[indexAncien].Item2 : 0;
                                    // Overtaken-player rule on team NbRebonds. A previous leader
                                    // now missing from the new list still counts as overtaken,
                                    // because the Count() == 0 test accepts it.
                                    TupleStatJoueur destitue = totalEquipeAncien.NbRebonds.Where(u => u.Item2 > ancien_total &&
                                                                                                                     (totalAllTimeEquipeAvecCeMatch.NbRebonds.Where(v => v.Item1 == u.Item1).Count() == 0 ||
                                                                                                                      totalAllTimeEquipeAvecCeMatch.NbRebonds.Where(v => v.Item1 == u.Item1).FirstOrDefault().Item2 < nouveauRecord.Item2)).OrderByDescending(u => u.Item2).FirstOrDefault();

                                    TupleStatJoueur oldChampion = indexNouveau > 0 ? totalAllTimeEquipeAvecCeMatch.NbRebonds[indexNouveau - 1] : null;

                                    // Never null here, since indexNouveau is at least 0.
                                    TupleStatJoueur top1Celebrite = totalAllTimeEquipeAvecCeMatch.NbRebonds.Count > 0 ? totalAllTimeEquipeAvecCeMatch.NbRebonds[0] : null;

                                    List<int> choix = new List<int>() { 0 };//Classement Equipe 
                                    if (destitue != null) choix.Add(1);//Classement Equipe premier
                                    // Team Rebonds variants 4 and 5 map to the 146_4 and 146_5
                                    // keys.
                                    if (indexNouveau == 0) choix.Add(4);//Classement Equipe
                                    else choix.Add(5);

                                    string texte = string.Empty;
                                    switch (choix[Partie_Memoire.random.Next(0, choix.Count)])
                                    {
                                        case 0: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_146_0" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#t1", mon_equipe.NomCourtEquipe); break;
                                        case 1: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_146_1" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#j2", Joueurs_SVC.RechercherJoueurParId(destitue.Item1).EtatCivil.NomCourt); break;
                                        case 4: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_146_4" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#t1", mon_equipe.NomCourtEquipe); break;
                                        // Writes the place number, which is at least 2 because
                                        // this variant is never offered at index 0.
                                        case 5: texte = IHM_CONSTANTES.ReplaceOrdinalNumber(Localisation.GetStringFromResources("SUJET_MESSAGE_146_5" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#t1", mon_equipe.NomCourtEquipe), indexNouveau + 1, Localisation.CurrentCulture, 255); break;
                                    }
                                    //Officiel
                                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                                                 Localisation.GetStringFromResources("TITRE_DIRIGEANT"),
                                                 texte,
                                                 (int)LibCONSTANTES.Messageries.Messagerie_CONSTANTES.emails_vocabulaire.Messagerie_146,
                                                 String_Utils.SerializeObject(new List<object>() { nouveauRecord, destitue, oldChampion, top1Celebrite }),
                                                 idJoueur,
                                                 2,
                                                 Math.Abs(game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome),
                                                 _joueurs[i].Stats.Rebonds,
                                                 0,
                                                 255,
                                                 mon_equipe.IdEquipe,
                                                 indexNouveau + 1);
                                    //Simulation
                                    SimulationInformations_SVC.AjouterInformation(new SimulationInformation(7, 0, idJoueur, 10)
                                    { Titre = texte });
                                    // The team Rebonds email passes 2, this game's Rebonds value
                                    // and 0 as the competition value before the id is recorded.
                                    ids.Add(idJoueur);
                                    // Ends the iteration, so the PassesDecisives and MatchsJoues
                                    // sections are skipped for this player.
                                    continue;
                                }
                            }
                        }
                        #endregion
                        #region **** Passes Décisives ****
                        // Reached only when neither Points nor Rebonds sent a message. It repeats
                        // the same checks on the NbPasses lists.
                        if (_joueurs[i].Stats.PassesDecisives > 1) //Pas de records sur 0 et 1
                        {
                            int indexAncien = totalCompetitionAncien.NbPasses.FindIndex(u => u.Item1 == idJoueur);
                            // -1 here with any indexAncien means no record, because the test below
                            // requires the player to be present in the new ranking.
                            int indexNouveau = totalAllTimeCompetitionAvecCeMatch.NbPasses.FindIndex(u => u.Item1 == idJoueur);

                            // Same climb test, on the competition NbPasses positions.
                            if (indexNouveau < indexAncien && indexNouveau > -1 || (indexAncien == -1 && indexNouveau > -1))//on a un nouveau record pour le championnat
                            {
                                // The threshold is 150 on the cumulative total, the same value as
                                // for Rebonds.
                                if (totalAllTimeCompetitionAvecCeMatch.NbPasses[indexNouveau].Item2 > 150 || watch)//on filtre que les records positif
                                {
                                    //pour chaque joueur, on trouve le record ancien et nouveau, indépendamment de l'ancien
                                    //Top all times / Records des records
                                    string strGenre = Design_SVC.RechercherStringSexe(_joueurs[i].ObjetJoueur.EtatCivil.Sexe);
                                    string texte = string.Empty;

                                    TupleStatJoueur nouveauRecord = totalAllTimeCompetitionAvecCeMatch.NbPasses[indexNouveau];
                                    // The player's old NbPasses total, or 0 when they were not
                                    // ranked before.
                                    int ancien_total = indexAncien > -1 ? totalCompetitionAncien.NbPasses[indexAncien].Item2 : 0;
                                    // Overtaken-player rule on NbPasses. Example: old E 200, F 170
                                    // and player 160, new player 175, E 200 and F 170. E is
                                    // excluded because 200 is not below 175, F is kept, so
                                    // destitue is F and #j2 will name F if variant 1 is drawn.
                                    TupleStatJoueur destitue = totalCompetitionAncien.NbPasses.Where(u => u.Item2 > ancien_total &&
                                                                                                                     (totalAllTimeCompetitionAvecCeMatch.NbPasses.Where(v => v.Item1 == u.Item1).Count() == 0 ||
                                                                                                                      totalAllTimeCompetitionAvecCeMatch.NbPasses.Where(v => v.Item1 == u.Item1).FirstOrDefault().Item2 < nouveauRecord.Item2)).OrderByDescending(u => u.Item2).FirstOrDefault();

                                    // Null when the player now leads this ranking; otherwise it is
                                    // the neighbour one place ahead.
                                    TupleStatJoueur oldChampion = indexNouveau > 0 ? totalAllTimeCompetitionAvecCeMatch.NbPasses[indexNouveau - 1] : null;

                                    TupleStatJoueur top1Celebrite = totalAllTimeCompetitionAvecCeMatch.NbPasses.Count > 0 ? totalAllTimeCompetitionAvecCeMatch.NbPasses[0] : null;

                                    List<int> choix = new List<int>() { 0 };//Classement Competition Historique
                                    if (destitue != null) choix.Add(1);//Classement Competition premier
                                    // PassesDecisives uses variant numbers 6 and 7, which map to
                                    // the 147_6 and 147_7 keys.
                                    if (indexNouveau == 0) choix.Add(6);//Classement Competition
                                    else choix.Add(7);

                                    // An even draw among the gathered variants; for example, {0,
                                    // 1, 7} gives each a one-in-three chance.
                                    switch (choix[Partie_Memoire.random.Next(0, choix.Count)])
                                    {
                                        case 0: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_147_0" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#c1", competition.NomCompetition); break;
                                        case 1: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_147_1" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#j2", Joueurs_SVC.RechercherJoueurParId(destitue.Item1).EtatCivil.NomCourt); break;
                                        case 6: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_147_6" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#c1", competition.NomCompetition); break;
                                        // The 1-based place is inserted with the current culture;
                                        // indexNouveau 4 gives 5.
                                        case 7: texte = IHM_CONSTANTES.ReplaceOrdinalNumber(Localisation.GetStringFromResources("SUJET_MESSAGE_147_7" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#c1", competition.NomCompetition), indexNouveau + 1, Localisation.CurrentCulture, 255); break;
                                    }
                                    //Officiel
                                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                                                 Localisation.GetStringFromResources("TITRE_DIRIGEANT"),
                                                 texte,
                                                 (int)LibCONSTANTES.Messageries.Messagerie_CONSTANTES.emails_vocabulaire.Messagerie_147,
                                                 String_Utils.SerializeObject(new List<object>() { nouveauRecord, destitue, oldChampion, top1Celebrite }),
                                                 idJoueur,
                                                 5,
                                                 Math.Abs(game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome),
                                                 _joueurs[i].Stats.PassesDecisives,
                                                 competition.Id,
                                                 255,
                                                 mon_equipe.IdEquipe,
                                                 indexNouveau + 1);
                                    //Simulation
                                    SimulationInformations_SVC.AjouterInformation(new SimulationInformation(7, 0, idJoueur, 10)
                                    { Titre = texte });
                                    // This email passes the literal 5 and this game's
                                    // PassesDecisives value, along with competition.Id. The id is
                                    // then recorded.
                                    ids.Add(idJoueur);
                                    // Skips the team NbPasses check and the MatchsJoues section
                                    // for this player.
                                    continue;
                                }
                            }

                            // Reached when the competition NbPasses check found no climb or a
                            // total of 150 or less.
                            indexAncien = totalEquipeAncien.NbPasses.FindIndex(u => u.Item1 == idJoueur);
                            indexNouveau = totalAllTimeEquipeAvecCeMatch.NbPasses.FindIndex(u => u.Item1 == idJoueur);
                            // Same climb test, on team NbPasses positions.
                            if (indexNouveau < indexAncien && indexNouveau > -1 || (indexAncien == -1 && indexNouveau > -1))//on a un nouveau record pour l'equipe
                            {
                                // The same 150 threshold, on the cumulative team total.
                                if (totalAllTimeEquipeAvecCeMatch.NbPasses[indexNouveau].Item2 > 150 || watch)//on filtre que les records positif
                                {
                                    //pour chaque joueur, on trouve le record ancien et nouveau, indépendamment de l'ancien
                                    //Top all times / Records des records
                                    string strGenre = Design_SVC.RechercherStringSexe(_joueurs[i].ObjetJoueur.EtatCivil.Sexe);

                                    TupleStatJoueur nouveauRecord = totalAllTimeEquipeAvecCeMatch.NbPasses[indexNouveau];
                                    int ancien_total = indexAncien > -1 ? totalEquipeAncien.NbPasses[indexAncien].Item2 : 0;
                                    // Overtaken-player rule on team NbPasses, taking the highest
                                    // old value among the entries that were ahead and are now
                                    // below the player's new value or missing.
                                    TupleStatJoueur destitue = totalEquipeAncien.NbPasses.Where(u => u.Item2 > ancien_total &&
                                                                                                                     (totalAllTimeEquipeAvecCeMatch.NbPasses.Where(v => v.Item1 == u.Item1).Count() == 0 ||
                                                                                                                      totalAllTimeEquipeAvecCeMatch.NbPasses.Where(v => v.Item1 == u.Item1).FirstOrDefault().Item2 < nouveauRecord.Item2)).OrderByDescending(u => u.Item2).FirstOrDefault();

                                    TupleStatJoueur oldChampion = indexNouveau > 0 ? totalAllTimeEquipeAvecCeMatch.NbPasses[indexNouveau - 1] : null;

                                    TupleStatJoueur top1Celebrite = totalAllTimeEquipeAvecCeMatch.NbPasses.Count > 0 ? totalAllTimeEquipeAvecCeMatch.NbPasses[0] : null;

                                    List<int> choix = new List<int>() { 0 };//Classement Equipe 
                                    if (destitue != null) choix.Add(1);//Classement Equipe premier
                                    // Team PassesDecisives variants 6 and 7 map to the 146_6 and
                                    // 146_7 keys.
                                    if (indexNouveau == 0) choix.Add(6);//Classement Equipe
                                    else choix.Add(7);

                                    string texte = string.Empty;
                                    switch (choix[Partie_Memoire.random.Next(0, choix.Count)])
                                    {
                                        case 0: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_146_0" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#t1", mon_equipe.NomCourtEquipe); break;
                                        case 1: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_146_1" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#j2", Joueurs_SVC.RechercherJoueurParId(destitue.Item1).EtatCivil.NomCourt); break;
                                        case 6: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_146_6" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#t1", mon_equipe.NomCourtEquipe); break;
                                        // The ordinal written is indexNouveau + 1, and it is at
                                        // least 2.
                                        case 7: texte = IHM_CONSTANTES.ReplaceOrdinalNumber(Localisation.GetStringFromResources("SUJET_MESSAGE_146_7" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#t1", mon_equipe.NomCourtEquipe), indexNouveau + 1, Localisation.CurrentCulture, 255); break;
                                    }
                                    //Officiel
                                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                                                 Localisation.GetStringFromResources("TITRE_DIRIGEANT"),
                                                 texte,
                                                 (int)LibCONSTANTES.Messageries.Messagerie_CONSTANTES.emails_vocabulaire.Messagerie_146,
                                                 String_Utils.SerializeObject(new List<object>() { nouveauRecord, destitue, oldChampion, top1Celebrite }),
                                                 idJoueur,
                                                 5,
                                                 Math.Abs(game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome),
                                                 _joueurs[i].Stats.PassesDecisives,
                                                 0,
                                                 255,
                                                 mon_equipe.IdEquipe,
                                                 indexNouveau + 1);

                                    //Simulation
                                    SimulationInformations_SVC.AjouterInformation(new SimulationInformation(7, 0, idJoueur, 10)
                                    { Titre = texte });
                                    // The team email passes 5, this game's PassesDecisives value
                                    // and 0 as the competition value. The id is then recorded.
                                    ids.Add(idJoueur);
                                    // Ends the iteration before the MatchsJoues section.
                                    continue;
                                }
                            }
                        }
                        #endregion
                        #region **** Matchs ****
                        // Unlike the other sections, MatchsJoues has no per-game gate, so every
                        // player who reaches this point is checked. The locals carry a trailing
                        // underscore because a plain indexAncien at this level would clash with
                        // the same-named locals in the nested blocks above, which C# rejects.
                        int indexAncien_ = totalCompetitionAncien.MatchsJoues.FindIndex(u => u.Item1 == idJoueur);
                        // The player's position in the MatchsJoues ranking that includes this
                        // game, or -1 if absent.
                        int indexNouveau_ = totalAllTimeCompetitionAvecCeMatch.MatchsJoues.FindIndex(u => u.Item1 == idJoueur);

                        // Same climb test as the other sections, on the competition MatchsJoues
                        // positions.
                        if (indexNouveau_ < indexAncien_ && indexNouveau_ > -1 || (indexAncien_ == -1 && indexNouveau_ > -1))//on a un nouveau record pour le championnat
                        {
                            // The threshold is 100 on the cumulative MatchsJoues total: 101
                            // qualifies and 100 does not.
                            if (totalAllTimeCompetitionAvecCeMatch.MatchsJoues[indexNouveau_].Item2 > 100 || watch)//on filtre que les records positif
                            {
                                //pour chaque joueur, on trouve le record ancien et nouveau, indépendamment de l'ancien
                                //Top all times / Records des records
                                string strGenre = Design_SVC.RechercherStringSexe(_joueurs[i].ObjetJoueur.EtatCivil.Sexe);
                                string texte = string.Empty;

                                // The player's entry in the new MatchsJoues ranking; its Item2
                                // decides who counts as overtaken.
                                TupleStatJoueur nouveauRecord = totalAllTimeCompetitionAvecCeMatch.MatchsJoues[indexNouveau_];
                                int ancien_total = indexAncien_ > -1 ? totalCompetitionAncien.MatchsJoues[indexAncien_].Item2 : 0;
                                // Overtaken-player rule on MatchsJoues. Example: old G 140 and
                                // player 139, new player 140 and G 140. G is excluded because 140
                                // is not below 140, so a tie does not count as overtaking and
                                // destitue stays null.
                                TupleStatJoueur destitue = totalCompetitionAncien.MatchsJoues.Where(u => u.Item2 > ancien_total &&
                                                                                                                 (totalAllTimeCompetitionAvecCeMatch.MatchsJoues.Where(v => v.Item1 == u.Item1).Count() == 0 ||
                                                                                                                  totalAllTimeCompetitionAvecCeMatch.MatchsJoues.Where(v => v.Item1 == u.Item1).FirstOrDefault().Item2 < nouveauRecord.Item2)).OrderByDescending(u => u.Item2).FirstOrDefault();

                                // Null at the top of the ranking, and otherwise the entry one
                                // place ahead, used only in the payload.
                                TupleStatJoueur oldChampion = indexNouveau_ > 0 ? totalAllTimeCompetitionAvecCeMatch.MatchsJoues[indexNouveau_ - 1] : null;

                                TupleStatJoueur top1Celebrite = totalAllTimeCompetitionAvecCeMatch.MatchsJoues.Count > 0 ? totalAllTimeCompetitionAvecCeMatch.MatchsJoues[0] : null;

                                List<int> choix = new List<int>() { 0 };//Classement Competition Historique
                                if (destitue != null) choix.Add(1);//Classement Competition premier
                                // MatchsJoues uses variant numbers 8 and 9, which map to the 147_8
                                // and 147_9 keys.
                                if (indexNouveau_ == 0) choix.Add(8);//Classement Competition
                                else choix.Add(9);

                                // Variant 0 is always a candidate here as well, so the draw never
                                // comes from an empty list.
                                switch (choix[Partie_Memoire.random.Next(0, choix.Count)])
                                {
                                    case 0: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_147_0" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#c1", competition.NomCompetition); break;
                                    case 1: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_147_1" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#j2", Joueurs_SVC.RechercherJoueurParId(destitue.Item1).EtatCivil.NomCourt); break;
                                    case 8: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_147_8" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#c1", competition.NomCompetition); break;
                                    // The 1-based place is written through ReplaceOrdinalNumber;
                                    // indexNouveau_ 1 gives 2.
                                    case 9: texte = IHM_CONSTANTES.ReplaceOrdinalNumber(Localisation.GetStringFromResources("SUJET_MESSAGE_147_9" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#c1", competition.NomCompetition), indexNouveau_ + 1, Localisation.CurrentCulture, 255); break;
                                }
                                //Officiel
                                Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                                             Localisation.GetStringFromResources("TITRE_DIRIGEANT"),
                                             texte,
                                             (int)LibCONSTANTES.Messageries.Messagerie_CONSTANTES.emails_vocabulaire.Messagerie_147,
                                             String_Utils.SerializeObject(new List<object>() { nouveauRecord, destitue, oldChampion, top1Celebrite }),
                                             idJoueur,
                                             53,
                                             Math.Abs(game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome),
                                             0,
                                             competition.Id,
                                             255,
                                             mon_equipe.IdEquipe,
                                             indexNouveau_ + 1);
                                //Simulation
                                SimulationInformations_SVC.AjouterInformation(new SimulationInformation(7, 0, idJoueur, 10)
                                { Titre = texte });
                                // This email passes the literal 53 and 0 where the other sections
                                // pass this game's statistic value. The id is then recorded.
                                ids.Add(idJoueur);
                                // Skips the team MatchsJoues check for this player.
                                continue;
                            }
                        }

                        // Reached when the competition MatchsJoues check found no climb or a total
                        // of 100 or less.
                        indexAncien_ = totalEquipeAncien.MatchsJoues.FindIndex(u => u.Item1 == idJoueur);
                        indexNouveau_ = totalAllTimeEquipeAvecCeMatch.MatchsJoues.FindIndex(u => u.Item1 == idJoueur);
                        // Same climb test, on team MatchsJoues positions.
                        if (indexNouveau_ < indexAncien_ && indexNouveau_ > -1 || (indexAncien_ == -1 && indexNouveau_ > -1))//on a un nouveau record pour l'equipe
                        {
                            // The same 100 threshold, on the cumulative team total.
                            if (totalAllTimeEquipeAvecCeMatch.MatchsJoues[indexNouveau_].Item2 > 100 || watch)//on filtre que les records positif
                            {
                                //pour chaque joueur, on trouve le record ancien et nouveau, indépendamment de l'ancien
                                //Top all times / Records des records
                                string strGenre = Design_SVC.RechercherStringSexe(_joueurs[i].ObjetJoueur.EtatCivil.Sexe);

                                TupleStatJoueur nouveauRecord = totalAllTimeEquipeAvecCeMatch.MatchsJoues[indexNouveau_];
                                int ancien_total = indexAncien_ > -1 ? totalEquipeAncien.MatchsJoues[indexAncien_].Item2 : 0;
                                // Overtaken-player rule on team MatchsJoues; as with the
                                // competition list, an equal new value does not count as
                                // overtaking.
                                TupleStatJoueur destitue = totalEquipeAncien.MatchsJoues.Where(u => u.Item2 > ancien_total &&
                                                                                                                 (totalAllTimeEquipeAvecCeMatch.MatchsJoues.Where(v => v.Item1 == u.Item1).Count() == 0 ||
                                                                                                                  totalAllTimeEquipeAvecCeMatch.MatchsJoues.Where(v => v.Item1 == u.Item1).FirstOrDefault().Item2 < nouveauRecord.Item2)).OrderByDescending(u => u.Item2).FirstOrDefault();

                                TupleStatJoueur oldChampion = indexNouveau_ > 0 ? totalAllTimeEquipeAvecCeMatch.MatchsJoues[indexNouveau_ - 1] : null;

                                TupleStatJoueur top1Celebrite = totalAllTimeEquipeAvecCeMatch.MatchsJoues.Count > 0 ? totalAllTimeEquipeAvecCeMatch.MatchsJoues[0] : null;

                                List<int> choix = new List<int>() { 0 };//Classement Equipe 
                                if (destitue != null) choix.Add(1);//Classement Equipe premier
                                // Team MatchsJoues variants 8 and 9 map to the 146_8 and 146_9
                                // keys.
                                if (indexNouveau_ == 0) choix.Add(8);//Classement Equipe
                                else choix.Add(9);

                                string texte = string.Empty;
                                switch (choix[Partie_Memoire.random.Next(0, choix.Count)])
                                {
                                    case 0: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_146_0" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#t1", mon_equipe.NomCourtEquipe); break;
                                    case 1: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_146_1" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#j2", Joueurs_SVC.RechercherJoueurParId(destitue.Item1).EtatCivil.NomCourt); break;
                                    case 8: texte = Localisation.GetStringFromResources("SUJET_MESSAGE_146_8" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#t1", mon_equipe.NomCourtEquipe); break;
                                    // Writes the place number, which is at least 2 because variant
                                    // 9 is never offered at index 0.
                                    case 9: texte = IHM_CONSTANTES.ReplaceOrdinalNumber(Localisation.GetStringFromResources("SUJET_MESSAGE_146_9" + strGenre).Replace("#j1", _joueurs[i].ObjetJoueur.EtatCivil.NomCourt).Replace("#t1", mon_equipe.NomCourtEquipe), indexNouveau_ + 1, Localisation.CurrentCulture, 255); break;
                                }
                                //Officiel
                                Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle,
                                             Localisation.GetStringFromResources("TITRE_DIRIGEANT"),
                                             texte,
                                             (int)LibCONSTANTES.Messageries.Messagerie_CONSTANTES.emails_vocabulaire.Messagerie_146,
                                             String_Utils.SerializeObject(new List<object>() { nouveauRecord, destitue, oldChampion, top1Celebrite }),
                                             idJoueur,
                                             53,
                                             Math.Abs(game.EquipeHome == mon_equipe.IdEquipe ? -1 * game.EquipeAway : game.EquipeHome),
                                             0,
                                             0,
                                             255,
                                             mon_equipe.IdEquipe,
                                             indexNouveau_ + 1);

                                //Simulation
                                SimulationInformations_SVC.AjouterInformation(new SimulationInformation(7, 0, idJoueur, 10)
                                { Titre = texte });
                                // No continue follows, because this is the last check in the
                                // iteration and the loop moves to the next player anyway.
                                ids.Add(idJoueur);
                            }
                        }
                        #endregion
                    }
                }
            }
            catch (Exception e)
            {
                // Logs the exception with the current method name and Partie_Memoire.DateActuelle.
                // Nothing is rethrown, so the caller goes on as if the scan had finished, and
                // players after the failing one get no message.
                LibTRANSVERSE.Helper.Monitoring.Exception(e, "Matchs_SVC > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod(), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }
    }
}
