/*
 * Decides how much of a player's attribute grid is revealed and saves that state through
 * Joueurs_DAO. getReputationFromIdt scores a team id against the team stored in
 * Partie_Memoire.Equipe_id, with -1 as a special score that Creer, Update and LibererNotes also
 * use directly. The score goes to the getNbAffiche...FromReput methods of AfficherNotes, which
 * give each group a count of slots to make visible and a count of slots to give a Min/Max range.
 * The four groups hold 8 attack, 6 defence, 6 physical and 6 mental slots, and each is walked in
 * circular order from a random start drawn from the shared Partie_Memoire.random. Creer marks
 * slots by position only, Update only reveals hidden slots and ranges untouched ones, and
 * LibererNotes reveals slots at random up to a requested number; each writes its arrays back with
 * UpdateAttributs before saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibDAO.Joueurs;
using LibMEMOIRE.Partie;
using LibMETIER.Competition;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibTRANSVERSE.Helper;
using LibSVC.Equipes;
using LibSVC.Competitions.Clubs;

namespace LibSVC.Joueurs
{
    public class AfficherNotes_SVC
    {
        /// <summary>
        /// Prefix of the log messages written by Creer, Update, LibererNotes and
        /// LibererLesNotesDesJoueurs; getReputationFromIdt and UpdateEquipeSelonReputation build
        /// their own text.
        /// </summary>
        private const String nomClasse = "AfficherNotes_SVC";
        /// <summary>
        /// Scores team idt against the stored team: -1 for that team itself, its associated teams
        /// and teams of the same championship; otherwise a value from the opponent competition's
        /// reputation, country and division, or a fixed 5 or 1 for teams without a championship.
        /// Any result below 1 other than -1 is raised to 1, and any exception is logged and yields
        /// 1, so callers only see -1 or a value of at least 1.
        /// </summary>
        public static int getReputationFromIdt(int idt)
        {
            try
            {
                // Kept when opposant.ChampionnatId is negative and differs from the player's
                // championship, the one path below that assigns nothing.
                int reput = 1;
                // The idt != 0 test stops team 0 from matching when no team is stored either.
                if (idt == Partie_Memoire.Equipe_id && idt != 0)
                {
                    reput = -1;
                }
                else if (Partie_Memoire.Equipe_id > 0 && idt != 0 && ((Equipe)EquipesClubs_SVC.RechercherEquipeParId(Partie_Memoire.Equipe_id)).EquipesAssociees.Where(u => u.IdEquipe == idt).Count() > 0)
                {
                    // Reached when idt is listed in EquipesAssociees of the player's team; the
                    // lookup result is cast to Equipe to reach that list, and the Equipe_id > 0
                    // test skips the lookup when no team is stored.
                    reput = -1;
                }
                else if (idt == 0)
                {
                    // Team 0 scores 1; this test comes after the two above, which both already
                    // exclude idt 0.
                    reput = 1;
                }
                else if (Partie_Memoire.Equipe_id != 0)
                {
                    // Both teams are loaded so their championship and country can be compared.
                    EquipeClub opposant = EquipesClubs_SVC.RechercherEquipeParId(idt);
                    EquipeClub joueurEquipe = EquipesClubs_SVC.RechercherEquipeParId(Partie_Memoire.Equipe_id);
                    // Same championship scores -1, including the case where both teams have
                    // championship 0.
                    if (opposant.ChampionnatId == joueurEquipe.ChampionnatId)
                    {
                        reput = -1;
                    }
                    else if (opposant.ChampionnatId > 0)
                    {
                        // Only a positive championship id is looked up as a competition; the
                        // player's championship is looked up again for each comparison below.
                        CompetitionClub compet_opposant = CompetitionsClubs_SVC.RechercherCompetitionParId(opposant.ChampionnatId);
                        if (compet_opposant.ChampionnatPays == CompetitionsClubs_SVC.RechercherCompetitionParId(joueurEquipe.ChampionnatId).ChampionnatPays)
                        {//meme pays
                            // Tenth of the opponent competition's reputation, rounded down, minus
                            // the absolute division gap. Example: reputation 75 with divisions 1
                            // and 3 gives 7 - 2 = 5.
                            reput = Convert.ToInt32(Math.Floor(compet_opposant.Reputation / 10.0)) - Convert.ToInt32(Math.Abs(compet_opposant.Division - CompetitionsClubs_SVC.RechercherCompetitionParId(joueurEquipe.ChampionnatId).Division));
                        }
                        else
                        {
                            // Integer tenth of the reputation capped at 10, with no division term;
                            // reputation 120 gives 12, then 10.
                            reput = compet_opposant.Reputation / 10;
                            if (reput > 10)
                            {
                                reput = 10;
                            }
                        }
                        // Applied after either country branch.
                        if (compet_opposant.CategorieAgeCalendrier == CategorieAge.Feminines)
                        {
                            // Convert.ToInt32 on a double rounds to nearest with ties to even, so
                            // 10 gives 3 and 5 gives 2 (1.67 rounds up).
                            reput = Convert.ToInt32(reput / 3.0);
                        }
                    }
                    else if (opposant.ChampionnatId == 0)
                    {
                        // Opponent without a championship: 5 when it shares the country of the
                        // player's team, 1 otherwise.
                        if (opposant.PaysId == joueurEquipe.PaysId)
                        {
                            reput = 5;
                        }
                        else
                        {
                            reput = 1;
                        }
                    }
                }
                else
                {
                    // With no team stored, every idt ends here or at the team 0 case, so the score
                    // is always 1.
                    reput = 1;
                }
                // Raises 0 and negative results to 1; -1 alone is kept as it is.
                if (reput < 1 && reput != -1)
                {
                    reput = 1;
                }
                return reput;
            }
            catch (Exception ex)
            {
                // Logs with the idt and falls back to 1, the lowest ordinary score.
                Monitoring.Exception(ex, "AfficherNotes_SVC > getReputationFromIdt > idt=" + idt.ToString());
                return 1;
            }
        }
        /// <summary>
        /// Sets the first visibility state of a player's grid and saves it: picks a reputation from
        /// the player's average and team, asks affichage for the visible and ranged counts of each
        /// group, then marks slots by position from a random start. Slots are set without checking
        /// their current state; an exception before the save is logged with the game date and the
        /// save is skipped.
        /// </summary>
        public static void Creer(AfficherNotes affichage, Joueur player)
        {
            try
            {
                // Arrays of 8 attack and 6 defence, mental and physical slots, matching the % 8
                // and % 6 walks below.
                StateAttributePlayer[] attaques = affichage.getAttaque();
                StateAttributePlayer[] defenses = affichage.getDefense();
                StateAttributePlayer[] mentals = affichage.getMental();
                StateAttributePlayer[] physiques = affichage.getPhysique();

                int reput;
                // An average above 13 gives -1; a player with team 0 gets 60 above an average of
                // 11 and 1 otherwise; any other player gets the team score, replaced by -1 when
                // that team's championship has reputation 100. Example: a free agent averaging 12
                // gets 60.
                if (player.EtatCivil.Moyenne > 13)
                {
                    reput = -1;
                }
                else if (affichage.IdEquipe == 0)
                {
                    if (player.EtatCivil.Moyenne > 11)
                    {
                        reput = 60;
                    }
                    else
                    {
                        reput = 1;
                    }
                }
                else
                {
                    reput = getReputationFromIdt(affichage.IdEquipe);
                    Championnat championnat = EquipesClubs_SVC.RechercherChampionnatFromIdDeLEquipe(affichage.IdEquipe);
                    // The null-conditional makes a missing championship compare as not 100, so the
                    // team score stays.
                    if (championnat?.Reputation == 100)
                    {
                        reput = -1;
                    }
                }

                // As the loops below show, FullVisibility slots get IsVisible and RangeVisibility
                // slots get a Min/Max pair; the same reputation drives all four groups.
                DisplayCharacteristicsAmountToUnlock nb_display_attaque = affichage.getNbAfficheAttaqueFromReput(reput);
                DisplayCharacteristicsAmountToUnlock nb_display_defense = affichage.getNbAfficheDefenseFromReput(reput);
                DisplayCharacteristicsAmountToUnlock nb_display_mental = affichage.getNbAfficheMentalFromReput(reput);
                DisplayCharacteristicsAmountToUnlock nb_display_physique = affichage.getNbAffichePhysiqueFromReput(reput);
                // Shared game generator, so these draws advance the same sequence as the rest of
                // the game.
                Random rand = Partie_Memoire.random;
                // From this random start, the next FullVisibility slots in circular order are made
                // visible and the RangeVisibility slots after them get a range. Example: start 6,
                // FullVisibility 3, RangeVisibility 2 reveals 6, 7, 0 and ranges 1 and 2.
                int i = rand.Next(0, 8);
                int j = 0;
                int max = nb_display_attaque.FullVisibility + nb_display_attaque.RangeVisibility;
                while (j < max)
                {
                    if (j < nb_display_attaque.FullVisibility)
                    {
                        attaques[i].IsVisible = true;
                    }
                    else
                    {
                        // Max is 1 to 3 and Min -1 to -3, since the upper bound of Random.Next is
                        // exclusive; the two draws are independent.
                        attaques[i].Max = Convert.ToInt16(rand.Next(1, 4));
                        attaques[i].Min = Convert.ToInt16(-rand.Next(1, 4));
                    }
                    i = (i + 1) % 8;
                    j++;
                }
                j = 0;
                // Each group gets its own random start; the defence, physical and mental loops
                // repeat the attack pattern over 6 slots.
                i = rand.Next(0, 6);
                max = nb_display_defense.FullVisibility + nb_display_defense.RangeVisibility;
                while (j < max)
                {
                    if (j < nb_display_defense.FullVisibility)
                    {
                        defenses[i].IsVisible = true;
                    }
                    else
                    {
                        defenses[i].Max = Convert.ToInt16(rand.Next(1, 4));
                        defenses[i].Min = Convert.ToInt16(-rand.Next(1, 4));
                    }
                    i = (i + 1) % 6;
                    j++;
                }
                j = 0;
                i = rand.Next(0, 6);
                max = nb_display_physique.FullVisibility + nb_display_physique.RangeVisibility;
                while (j < max)
                {
                    if (j < nb_display_physique.FullVisibility)
                    {
                        physiques[i].IsVisible = true;
                    }
                    else
                    {
                        physiques[i].Max = Convert.ToInt16(rand.Next(1, 4));
                        physiques[i].Min = Convert.ToInt16(-rand.Next(1, 4));
                    }
                    i = (i + 1) % 6;
                    j++;
                }
                j = 0;
                i = rand.Next(0, 6);
                max = nb_display_mental.FullVisibility + nb_display_mental.RangeVisibility;
                while (j < max)
                {
                    if (j < nb_display_mental.FullVisibility)
                    {
                        mentals[i].IsVisible = true;
                    }
                    else
                    {
                        mentals[i].Max = Convert.ToInt16(rand.Next(1, 4));
                        mentals[i].Min = Convert.ToInt16(-rand.Next(1, 4));
                    }
                    i = (i + 1) % 6;
                    j++;
                }
                // Writes the modified arrays back before saving; the argument order is attack,
                // defence, physical, mental, unlike the getter order above.
                affichage.UpdateAttributs(attaques, defenses, physiques, mentals);
                // Saved with the one-argument overload, while Update and LibererNotes pass true.
                Joueurs_DAO.AjouterAffichageNotes(affichage);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("Creer"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Raises a grid towards the counts for the current reputation without hiding anything:
        /// hidden slots are revealed until FullVisibility are visible, then ranges go to untouched
        /// slots when enough remain. tout_debloquer skips the team score and uses -1. Exceptions
        /// are logged and not rethrown.
        /// </summary>
        public static void Update(AfficherNotes affichage, bool tout_debloquer = false)
        {
            try
            {
                int reput;
                if (tout_debloquer)
                {
                    reput = -1;
                }
                else
                {
                    reput = getReputationFromIdt(affichage.IdEquipe);
                }
                StateAttributePlayer[] attaques = affichage.getAttaque();
                StateAttributePlayer[] defenses = affichage.getDefense();
                StateAttributePlayer[] mentals = affichage.getMental();
                StateAttributePlayer[] physiques = affichage.getPhysique();
                DisplayCharacteristicsAmountToUnlock nb_display_attaque = affichage.getNbAfficheAttaqueFromReput(reput);
                DisplayCharacteristicsAmountToUnlock nb_display_defense = affichage.getNbAfficheDefenseFromReput(reput);
                DisplayCharacteristicsAmountToUnlock nb_display_mental = affichage.getNbAfficheMentalFromReput(reput);
                DisplayCharacteristicsAmountToUnlock nb_display_physique = affichage.getNbAffichePhysiqueFromReput(reput);
                Random rand = Partie_Memoire.random;
                int i = rand.Next(0, 8);
                // Counts, not positions, drive this loop, so slots already visible count towards
                // FullVisibility and are passed over; if enough are visible already, nothing
                // changes.
                while (affichage.getCountVisible(attaques) < nb_display_attaque.FullVisibility)
                {
                    if (!attaques[i].IsVisible)
                    {
                        attaques[i].IsVisible = true;
                    }
                    i = (i + 1) % 8;
                }
                int count_visible = affichage.getCountVisible(attaques);
                int count_with_range = affichage.getCountWithRange(attaques);
                // Free slots are those neither visible nor counted by getCountWithRange. Ranges
                // are added only when free slots strictly outnumber RangeVisibility, which keeps
                // the loop below from running out of untouched slots; otherwise none are added.
                // Example: 3 visible and 1 ranged leave 4 free, so RangeVisibility 3 adds three
                // ranges while 4 adds none.
                if (nb_display_attaque.RangeVisibility > 0 && (8 - count_visible - count_with_range) > nb_display_attaque.RangeVisibility)
                {
                    int j = 0;
                    while (j < nb_display_attaque.RangeVisibility)
                    {
                        // Only a hidden slot with Min and Max both 0 counts as untouched; the walk
                        // continues from where the visibility loop stopped.
                        if (!attaques[i].IsVisible && attaques[i].Min == 0 && attaques[i].Max == 0)
                        {
                            attaques[i].Max = Convert.ToInt16(rand.Next(1, 4));
                            attaques[i].Min = Convert.ToInt16(-rand.Next(1, 4));
                            j++;
                        }
                        i = (i + 1) % 8;
                    }
                }
                // Same two steps for defence, then physical, then mental, each from a fresh random
                // start over 6 slots.
                i = rand.Next(0, 6);
                while (affichage.getCountVisible(defenses) < nb_display_defense.FullVisibility)
                {
                    if (!defenses[i].IsVisible)
                    {
                        defenses[i].IsVisible = true;
                    }
                    i = (i + 1) % 6;
                }
                count_visible = affichage.getCountVisible(defenses);
                count_with_range = affichage.getCountWithRange(defenses);
                if (nb_display_defense.RangeVisibility > 0 && (6 - count_visible - count_with_range) > nb_display_defense.RangeVisibility)
                {
                    int j = 0;
                    while (j < nb_display_defense.RangeVisibility)
                    {
                        if (!defenses[i].IsVisible && defenses[i].Min == 0 && defenses[i].Max == 0)
                        {
                            defenses[i].Max = Convert.ToInt16(rand.Next(1, 4));
                            defenses[i].Min = Convert.ToInt16(-rand.Next(1, 4));
                            j++;
                        }
                        i = (i + 1) % 6;
                    }
                }
                i = rand.Next(0, 6);
                while (affichage.getCountVisible(physiques) < nb_display_physique.FullVisibility)
                {
                    if (!physiques[i].IsVisible)
                    {
                        physiques[i].IsVisible = true;
                    }
                    i = (i + 1) % 6;
                }
                count_visible = affichage.getCountVisible(physiques);
                count_with_range = affichage.getCountWithRange(physiques);
                if (nb_display_physique.RangeVisibility > 0 && (6 - count_visible - count_with_range) > nb_display_physique.RangeVisibility)
                {
                    int j = 0;
                    while (j < nb_display_physique.RangeVisibility)
                    {
                        if (!physiques[i].IsVisible && physiques[i].Min == 0 && physiques[i].Max == 0)
                        {
                            physiques[i].Max = Convert.ToInt16(rand.Next(1, 4));
                            physiques[i].Min = Convert.ToInt16(-rand.Next(1, 4));
                            j++;
                        }
                        i = (i + 1) % 6;
                    }
                }
                i = rand.Next(0, 6);
                while (affichage.getCountVisible(mentals) < nb_display_mental.FullVisibility)
                {
                    if (!mentals[i].IsVisible)
                    {
                        mentals[i].IsVisible = true;
                    }
                    i = (i + 1) % 6;
                }
                count_visible = affichage.getCountVisible(mentals);
                count_with_range = affichage.getCountWithRange(mentals);
                if (nb_display_mental.RangeVisibility > 0 && (6 - count_visible - count_with_range) > nb_display_mental.RangeVisibility)
                {
                    int j = 0;
                    while (j < nb_display_mental.RangeVisibility)
                    {
                        if (!mentals[i].IsVisible && mentals[i].Min == 0 && mentals[i].Max == 0)
                        {
                            mentals[i].Max = Convert.ToInt16(rand.Next(1, 4));
                            mentals[i].Min = Convert.ToInt16(-rand.Next(1, 4));
                            j++;
                        }
                        i = (i + 1) % 6;
                    }
                }
                affichage.UpdateAttributs(attaques, defenses, physiques, mentals);
                Joueurs_DAO.AjouterAffichageNotes(affichage, true);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("Update"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Recomputes one player's grid from the current team score, loading the grid by player id.
        /// </summary>
        public static void UpdateSignature(int idj)
        {
            Update(Joueurs_SVC.RechercherAffichageNotes(idj));
        }

        /// <summary>
        /// Same update, using the grid already held by the Joueur.
        /// </summary>
        public static void UpdateSignature(Joueur joueur)
        {
            Update(joueur.AffichageNotes);
        }

        /// <summary>
        /// Updates the grid of player idj through the same path as UpdateSignature(int).
        /// </summary>
        public static void UpdateQualificationCoupeEurope(int idj, int id_coupe)
        {
            Update(Joueurs_SVC.RechercherAffichageNotes(idj));
        }

        /// <summary>
        /// Runs that update for every player id returned for team idt.
        /// </summary>
        public static void UpdateQualificationEurope(int idt, int id_coupe)
        {
            List<int> joueur = Joueurs_SVC.RechercherJoueursIdEquipe(idt);
            for (int i = 0; i < joueur.Count; i++)
            {
                UpdateQualificationCoupeEurope(joueur[i], id_coupe);
            }
        }

        /// <summary>
        /// Passes tout_debloquer, so the grid is raised to the counts for reputation -1 whatever
        /// the team.
        /// </summary>
        public static void UpdateSelectionNationale(Joueur joueur)
        {
            Update(joueur.AffichageNotes, true);
        }

        /// <summary>
        /// Reveals up to liberer hidden slots, then gives ranges to up to liberateWithRange
        /// untouched slots, drawing slots at random in all four groups. With the defaults 100 and
        /// 100, above the 26 slots, the first phase runs until every slot is visible and the second
        /// is skipped. Nothing is saved when the opening check finds each group already at its full
        /// count for reputation -1.
        /// </summary>
        public static void LibererNotes(AfficherNotes affichage, int liberer = 100, int liberateWithRange = 100)
        {
            try
            {
                StateAttributePlayer[] attaques = affichage.getAttaque();
                StateAttributePlayer[] defenses = affichage.getDefense();
                StateAttributePlayer[] mentals = affichage.getMental();
                StateAttributePlayer[] physiques = affichage.getPhysique();
                Random rand = Partie_Memoire.random;
                int i = 0;
                // The counts for reputation -1 serve only as the reference for the opening check.
                DisplayCharacteristicsAmountToUnlock nb_display_attaque = affichage.getNbAfficheAttaqueFromReput(-1);
                DisplayCharacteristicsAmountToUnlock nb_display_defense = affichage.getNbAfficheDefenseFromReput(-1);
                DisplayCharacteristicsAmountToUnlock nb_display_mental = affichage.getNbAfficheMentalFromReput(-1);
                DisplayCharacteristicsAmountToUnlock nb_display_physique = affichage.getNbAffichePhysiqueFromReput(-1);
                int random = 0;
                bool tout_libere = nb_display_attaque.FullVisibility == affichage.getCountAttaque() &&
                    nb_display_defense.FullVisibility == affichage.getCountDefense() &&
                    nb_display_mental.FullVisibility == affichage.getCountMental() &&
                    nb_display_physique.FullVisibility == affichage.getCountPhysique();
                if (!tout_libere)
                {
                    // Each pass draws one slot per group that is not yet fully shown and reveals
                    // it if hidden; a draw that lands on a visible slot does nothing, so a pass
                    // can reveal fewer than four. i counts reveals, not passes. Example: liberer 3
                    // stops after three reveals even mid-pass, since each reveal also tests i <
                    // liberer.
                    while (i < liberer && !tout_libere)
                    {
                        // The arrays are fetched again at the top of each pass, after the previous
                        // pass's UpdateAttributs.
                        attaques = affichage.getAttaque();
                        defenses = affichage.getDefense();
                        mentals = affichage.getMental();
                        physiques = affichage.getPhysique();
                        if (8 != affichage.getCountAttaque())
                        {
                            random = rand.Next(0, 8);
                            if (!attaques[random].IsVisible && i < liberer)
                            {
                                attaques[random].IsVisible = true;
                                i++;
                            }
                        }
                        if (6 != affichage.getCountDefense())
                        {
                            random = rand.Next(0, 6);
                            if (!defenses[random].IsVisible && i < liberer)
                            {
                                defenses[random].IsVisible = true;
                                i++;
                            }
                        }
                        if (6 != affichage.getCountPhysique())
                        {
                            random = rand.Next(0, 6);
                            if (!physiques[random].IsVisible && i < liberer)
                            {
                                physiques[random].IsVisible = true;
                                i++;
                            }
                        }
                        if (6 != affichage.getCountMental())
                        {
                            random = rand.Next(0, 6);
                            if (!mentals[random].IsVisible && i < liberer)
                            {
                                mentals[random].IsVisible = true;
                                i++;
                            }
                        }
                        affichage.UpdateAttributs(attaques, defenses, physiques, mentals);
                        // Full release here means every slot visible: 8 attack and 6 in each other
                        // group.
                        tout_libere = 8 == affichage.getCountAttaque() && 6 == affichage.getCountDefense() && 6 == affichage.getCountMental() && 6 == affichage.getCountPhysique();
                    }
                    // The range phase starts only while slots remain hidden; its counter restarts
                    // at 0.
                    if (!tout_libere && liberateWithRange > 0)
                    {
                        i = 0;
                        while (i < liberateWithRange && !tout_libere)
                        {
                            attaques = affichage.getAttaque();
                            defenses = affichage.getDefense();
                            mentals = affichage.getMental();
                            physiques = affichage.getPhysique();
                            // A group is done when its visible and ranged slots together fill it;
                            // only hidden slots with Min and Max 0 get a range.
                            if (8 != affichage.getCountAttaque() + affichage.getCountWithRange(attaques))
                            {
                                random = rand.Next(0, 8);
                                if (!attaques[random].IsVisible && i < liberateWithRange && attaques[random].Min == 0 && attaques[random].Max == 0)
                                {
                                    attaques[random].Max = Convert.ToInt16(rand.Next(1, 4));
                                    attaques[random].Min = Convert.ToInt16(-rand.Next(1, 4));
                                    i++;
                                }
                            }
                            if (6 != affichage.getCountDefense() + affichage.getCountWithRange(defenses))
                            {
                                random = rand.Next(0, 6);
                                if (!defenses[random].IsVisible && i < liberateWithRange && defenses[random].Min == 0 && defenses[random].Max == 0)
                                {
                                    defenses[random].Max = Convert.ToInt16(rand.Next(1, 4));
                                    defenses[random].Min = Convert.ToInt16(-rand.Next(1, 4));
                                    i++;
                                }
                            }
                            if (6 != affichage.getCountPhysique() + affichage.getCountWithRange(physiques))
                            {
                                random = rand.Next(0, 6);
                                if (!physiques[random].IsVisible && i < liberateWithRange && physiques[random].Min == 0 && physiques[random].Max == 0)
                                {
                                    physiques[random].Max = Convert.ToInt16(rand.Next(1, 4));
                                    physiques[random].Min = Convert.ToInt16(-rand.Next(1, 4));
                                    i++;
                                }
                            }
                            if (6 != affichage.getCountMental() + affichage.getCountWithRange(mentals))
                            {
                                random = rand.Next(0, 6);
                                if (!mentals[random].IsVisible && i < liberateWithRange && mentals[random].Min == 0 && mentals[random].Max == 0)
                                {
                                    mentals[random].Max = Convert.ToInt16(rand.Next(1, 4));
                                    mentals[random].Min = Convert.ToInt16(-rand.Next(1, 4));
                                    i++;
                                }
                            }
                            affichage.UpdateAttributs(attaques, defenses, physiques, mentals);
                            // Ends when every slot of every group is visible or ranged, or once
                            // liberateWithRange ranges have been given.
                            tout_libere = 8 == affichage.getCountAttaque() + affichage.getCountWithRange(attaques) &&
                                          6 == affichage.getCountDefense() + affichage.getCountWithRange(defenses) &&
                                          6 == affichage.getCountMental() + affichage.getCountWithRange(mentals) &&
                                          6 == affichage.getCountPhysique() + affichage.getCountWithRange(physiques);
                        }
                    }
                    // Saved once after both phases, inside the branch, so a grid that is already
                    // released is not written again.
                    Joueurs_DAO.AjouterAffichageNotes(affichage, true);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("LibererNotes"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Fully releases each player's grid with the default limits; LibererNotes logs its own
        /// errors, so one failure there does not stop the loop.
        /// </summary>
        public static void LibererLesNotesDesJoueurs(List<Joueur> joueurs)
        {
            try
            {
                for (int i = 0; i < joueurs.Count; i++)
                {
                    LibererNotes(joueurs[i].AffichageNotes, 100, 100);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("LibererLesNotesDesJoueurs"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// For a positive team id, recomputes the grid of every player of that team, reloading each
        /// grid by player id; an idt of 0 or below does nothing.
        /// </summary>
        public static void UpdateEquipeSelonReputation(int idt)
        {
            try
            {
                if (idt > 0)
                {
                    List<Joueur> joueurs = Joueurs_SVC.RechercherJoueursEquipe(idt);
                    for (int i = 0; i < joueurs.Count; i++)
                    {
                        UpdateSignature(joueurs[i].EtatCivil.IdJoueur);
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "UpdateEquipeSelonReputation > " + MethodInfoHelper.GetCurrentMethod("UpdateEquipeSelonReputation"), Partie_Memoire.DateActuelle);
            }
        }
    }
}
