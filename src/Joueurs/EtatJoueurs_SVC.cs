/*
 * Keeps each player's morale factors, fatigue and form up to date as training, matches, rest,
 * transfers, coach moves and competition results happen, and turns morale into localized text and
 * a mood image. Morale events go through AjouterMoralJoueur, which merges a new factor into a
 * matching one or stores it, so handlers update both storage and the player's in-memory
 * ListeFacteursMoral. Fatigue and form move through two shared training curves and a rest formula,
 * each clamped to 0..100 before the DAO writes them back. Most public methods catch every
 * exception, log it with nomClasse and the method name, and return normally, so callers get no
 * failure signal.
 */
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Staffs;
using LibMETIER.Humains.Affinites;
using LibMETIER.Joueurs;
using LibMETIER.Joueurs.Blessures;
using LibMETIER.Joueurs.Morals;
using LibMETIER.Joueurs.Morals.Negatifs;
using LibMETIER.Joueurs.Morals.Positifs;
using LibMETIER.Persons;
using LibSVC.Calendriers;
using LibSVC.Competitions;
using LibSVC.Contrats;
using LibSVC.Design;
using LibSVC.Entrainements;
using LibSVC.Equipes;
using LibSVC.Equipes.Staffs;
using LibSVC.Messageries;
using LibSVC.Persons;
using LibSVC.Simulations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace LibSVC.Joueurs
{
    /// <summary>
    /// Holds no state apart from the two public static injury counters; every member except
    /// GetMoralStr is static.
    /// </summary>
    public class EtatJoueurs_SVC
    {
        /// <summary>
        /// Prefix written before the method name in each Monitoring.Exception message from this
        /// class.
        /// </summary>
        private const String nomClasse = "Moral_SVC";
        /// <summary>
        /// Counts training injuries rolled as SeriousInjury in
        /// ModifierFormeEtFatigueApresEntrainement; it is public and static, so all callers share
        /// it, and nothing in this class resets it.
        /// </summary>
        public static int nombreBlessuresGravesMois = 0;

        /// <summary>
        /// Counts BigInjury and SlightInjury training injuries together; like the serious counter,
        /// this class only ever increases it.
        /// </summary>
        public static int nombreBlessuresMois = 0;

        /// <summary>
        /// Cette méthode ajoute un facteur sur le moral du joueur
        /// </summary>
        /// <param name="facteur_moral"></param>
        public static FacteurMoral AjouterMoralJoueur(Joueur joueur, FacteurMoral facteur_moral)
        {
            // A factor counts as the same one when type, associated player, team, competition and
            // complement all match; a match absorbs the new event instead of creating a second
            // entry.
            try
            {
                FacteurMoral facteur = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u.TypeFacteur == facteur_moral.TypeFacteur && u.IdJoueurAssocie == facteur_moral.IdJoueurAssocie && u.IdEquipeAssociee == facteur_moral.IdEquipeAssociee && u.IdCompetitionAssociee == facteur_moral.IdCompetitionAssociee && u.ComplementFacteur == facteur_moral.ComplementFacteur).FirstOrDefault();

                if (facteur != null)
                {
                    // The existing factor takes the new end date even when it is earlier than its
                    // own.
                    facteur.DateFin = facteur_moral.DateFin;

                    // Runs Iteration + 1 times: a facteur_moral whose Iteration is 0 raises the
                    // existing factor once, one with 2 raises it three times.
                    for (int i = 0; i <= facteur_moral.Iteration; i++)
                        facteur.AugmenterIteration(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, joueur);

                    LibDAO.Joueurs.Moral_DAO.PersisterFacteurMoral(facteur);

                    // Returns the merged factor rather than facteur_moral, so callers such as
                    // EvaluerSatisfactionJoueurApresEntrainement read the accumulated Iteration
                    // and DateDernierMail.
                    return facteur;
                }

                // New factor: stored first, then added to the in-memory list, so storage and
                // memory both hold it.
                LibDAO.Joueurs.Moral_DAO.PersisterFacteurMoral(facteur_moral);
                joueur.EtatDuJoueur.ListeFacteursMoral.Add(facteur_moral);

                return facteur_moral;
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("AjouterMoralJoueur"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
            // Reached only after a logged exception; the caller gets back the factor it passed in,
            // whether or not it was stored or added.
            return facteur_moral;
        }

        public static void PersisterFacteurMoral(FacteurMoral facteur)
        {
            // Writes a factor whose fields were changed in memory, for example after
            // BaisserIteration.
            LibDAO.Joueurs.Moral_DAO.PersisterFacteurMoral(facteur);
        }

        /// <summary>
        /// Cette méthode supprime un facteur sur le moral du joueur
        /// </summary>
        /// <param name="facteur"></param>
        public static void SupprimerFacteurMoral(FacteurMoral facteur)
        {
            // Deletes from storage only; the player's in-memory list keeps the factor, unlike the
            // overload below.
            LibDAO.Joueurs.Moral_DAO.SupprimerFacteurMoral(facteur);
        }
        public static void SupprimerFacteurMoral(FacteurMoral facteur, Joueur joueur)
        {
            LibDAO.Joueurs.Moral_DAO.SupprimerFacteurMoral(facteur);
            // List.Remove matches through the factor's Equals, so pass the instance taken from
            // this player's list.
            joueur.EtatDuJoueur.ListeFacteursMoral.Remove(facteur);
        }

        public static void SupprimerFacteursMoral(List<FacteurMoral> facteurs, Joueur joueur)
        {
            // An empty list skips the DAO call entirely.
            if (facteurs.Count > 0)
            {
                LibDAO.Joueurs.Moral_DAO.SupprimerFacteursMoral(facteurs);
                // Matches by Id rather than by instance, so factors loaded separately still remove
                // their in-memory counterparts; the cost grows with list size times facteurs size.
                joueur.EtatDuJoueur.ListeFacteursMoral.RemoveAll(u => facteurs.Find(v => v.Id == u.Id) != null);
            }
        }

        public static List<FacteurMoral> RechercherTousLesFacteurs()
        {
            // Loads every stored factor straight from the DAO, without reading or changing any
            // in-memory list.
            return LibDAO.Joueurs.Moral_DAO.RechercherTousLesFacteurs();
        }

        /// <summary>
        /// Cette méthode retourne le moral du joueur
        /// </summary>
        /// <param name="id_joueur"></param>
        /// <returns></returns>
        public static double GetMoralJoueur(int id_joueur)
        {
            // Fetches the player by id and delegates; the morale value itself comes from
            // EtatDuJoueur.GetMoralJoueur.
            Joueur jou = Joueurs_SVC.RechercherJoueurParId(id_joueur);

            return GetMoralJoueur(jou);
        }

        public static double GetMoralJoueur(Joueur jou)
        {
            return jou.EtatDuJoueur.GetMoralJoueur();
        }

        /// <summary>
        /// Daily upkeep of morale factors: expired ones are removed first, then factors whose decay
        /// delay has passed lose one iteration.
        /// </summary>
        public static void RecupererMoralQuotidien(Joueur joueur)
        {
            try
            {
                List<FacteurMoral> expires = null;

                // Expired means DateFin strictly before the current game date, so a factor ending
                // today survives this pass.
                expires = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u.DateFin < LibMEMOIRE.Partie.Partie_Memoire.DateActuelle).ToList();

                // Each expired factor is deleted from storage before the in-memory removal below,
                // which repeats the same date test.
                for (int i = 0; i < expires.Count; i++)
                    LibDAO.Joueurs.Moral_DAO.SupprimerFacteurMoral(expires[i]);
                joueur.EtatDuJoueur.ListeFacteursMoral.RemoveAll(u => u.DateFin < LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);

                // Decay test: a factor last changed on day D with
                // NombreDeJoursPourEnleverUneIteration 5 loses an iteration only once the current
                // date is later than D + 5; factors already at 0 are skipped.
                expires = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u.Iteration > 0 && u.DateDerniereIteration.AddDays(u.NombreDeJoursPourEnleverUneIteration) < LibMEMOIRE.Partie.Partie_Memoire.DateActuelle).ToList();



                for (int i = 0; i < expires.Count; i++)
                {
                    // Only one iteration comes off per call, so a factor several delays behind
                    // still loses at most one a day.
                    expires[i].BaisserIteration(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, joueur);
                    LibDAO.Joueurs.Moral_DAO.PersisterFacteurMoral(expires[i]);
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("RecupererMoralQuotidien"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Cette méthode permet d'ajouter aux joueurs le bonus de moral apres victoire en competition
        /// </summary>
        public static void AjouterLeMoralAuxJoueursDeLEquipeApresVictoireCompetition(int id_equipe, Competition competition)
        {
            try
            {
                Equipe equipe = Equipes_SVC.RechercherEquipeParId(id_equipe);

                for (int i = 0; i < equipe.ListeJoueurs.Count; i++)
                {
                    // ListeJoueurs holds ids, so each player is fetched before its factor is
                    // built.
                    Joueur jou = Joueurs_SVC.RechercherJoueurParId(equipe.ListeJoueurs[i]);
                    //on lui ajoute le facteur de moral suite à la victoire
                    FacteurMoral facteur_moral = new FacteurMoralRecompenseCollective(jou.EtatCivil.IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 0, competition.Id, 10);

                    AjouterMoralJoueur(jou, facteur_moral);
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("AjouterLeMoralAuxJoueursDeLEquipeApresVictoireCompetition"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Cette méthode permet d'ajouter aux joueurs le malus de moral apres defaite en finale
        /// </summary>
        public static void AjouterDeceptionDefaiteEnFinale(int id_equipe, int id_competition, byte phase)
        {
            try
            {
                // Ids of 0 or below skip the whole update without any lookup.
                if (id_equipe > 0)
                {
                    Equipe equipe = Equipes_SVC.RechercherEquipeParId(id_equipe);

                    for (int i = 0; i < equipe.ListeJoueurs.Count; i++)
                    {
                        Joueur jou = Joueurs_SVC.RechercherJoueurParId(equipe.ListeJoueurs[i]);
                        //on lui ajoute le facteur de moral suite à la défaite
                        FacteurMoral facteur_moral = new FacteurMoralFinalePerdue(jou.EtatCivil.IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 0, id_competition, phase, 17);

                        AjouterMoralJoueur(jou, facteur_moral);
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("AjouterDeceptionDefaiteEnFinale"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Cette méthode permet d'ajouter aux joueurs le malus de moral à l'élimination en compétition (différent en championnat)
        /// </summary>
        public static void AjouterLaDeceptionEliminationDeLEquipe(int id_equipe, Competition competition, byte phase)
        {
            try
            {
                // Same guard as for finals: ids of 0 or below leave every player unchanged.
                if (id_equipe > 0)
                {
                    Equipe equipe = Equipes_SVC.RechercherEquipeParId(id_equipe);

                    for (int i = 0; i < equipe.ListeJoueurs.Count; i++)
                    {
                        Joueur jou = Joueurs_SVC.RechercherJoueurParId(equipe.ListeJoueurs[i]);
                        //on lui ajoute le facteur de moral suite à la défaite.
                        FacteurMoral facteur_moral = new FacteurMoralElimination(jou.EtatCivil.IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 0, competition, phase);

                        AjouterMoralJoueur(jou, facteur_moral);
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("AjouterLaDeceptionEliminationDeLEquipe"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Cette méthode permet d'ajouter aux joueurs le bonus de moral apres qualification à la fin d'une phase
        /// </summary>
        public static void AjouterLaSatisfactionApresQualificationDeLEquipe(Competition competition, LibMETIER.Competitions.Phases.PhaseCompetition phase, int id_equipe)
        {
            try
            {
                if (id_equipe > 0)
                {
                    Equipe equipe = Equipes_SVC.RechercherEquipeParId(id_equipe);

                    for (int i = 0; i < equipe.ListeJoueurs.Count; i++)
                    {
                        Joueur jou = Joueurs_SVC.RechercherJoueurParId(equipe.ListeJoueurs[i]);
                        // Only phase.Ordre is passed on from the phase object, together with the
                        // whole competition.
                        FacteurMoral facteur_moral = new FacteurMoralPositifQualificationPhase(jou.EtatCivil.IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 0, competition, phase.Ordre);

                        AjouterMoralJoueur(jou, facteur_moral);
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("AjouterLaSatisfactionApresQualificationDeLEquipe"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Sums positive factors of type 107 and subtracts negative factors of type 7, scaling the
        /// negatives by 1.5 - motivation / 20; with positives 6, negatives 8 and motivation 10 the
        /// coefficient is 1.0 and the result is -2.
        /// </summary>
        public static double GetSatisfactionEntrainementJoueur(Joueur joueur)
        {
            double satisfaction = 0;
            // The 20d keeps the division floating: motivation 10 gives 1.0, 20 gives 0.5, 0 gives
            // 1.5.
            double coefficient = 1.5 - (joueur.Attributs.Attribut_motivation / 20d);
            double conditionsPositives = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u.SigneFacteur == 0 && u.TypeFacteur == 107).Sum(u => u.ValeurFacteur);
            double conditionsNegatives = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u.SigneFacteur == 1 && u.TypeFacteur == 7).Sum(u => u.ValeurFacteur);
            satisfaction += conditionsPositives - (conditionsNegatives * coefficient);

            return satisfaction;
        }

        /// <summary>
        /// Buckets satisfaction into 1..5: below -10 is 1, from -10 up to but not including -4 is
        /// 2, from -4 up to but not including 4 is 3, 4 through 10 is 4, above 10 is 5; the -2
        /// example above gives 3.
        /// </summary>
        public static byte GetConstanteSatisfactionEntrainementJoueur(Joueur joueur)
        {
            double valeurSatisfaction = GetSatisfactionEntrainementJoueur(joueur);
            if (valeurSatisfaction < -10)
                return 1;
            if (valeurSatisfaction < -4)
                return 2;
            if (valeurSatisfaction < 4)
                return 3;
            if (valeurSatisfaction <= 10)
                return 4;
            return 5;
        }

        /// <summary>
        /// Adjusts the opposing too-hard and satisfying training factors after one training day, so
        /// that a session on one side first wears down the other side's factor before creating its
        /// own. It then adds a factor when a worked secondary position has low aptitudes behind it.
        /// </summary>
        public static void EvaluerSatisfactionJoueurApresEntrainement(Joueur joueur, LibMETIER.Entrainements.Entrainement entrainement, LibMETIER.Entrainements.EntrainementIndividuel entrainementIndividuel)
        {
            try
            {
                FacteurMoral facteur;

                // Yesterday's and tomorrow's matches are searched for the team in
                // Partie_Memoire.Equipe_id, not the player's team; they feed only the
                // light-session test further down.
                CalendrierMatch precedentMatch = Calendrier_SVC.RechercherMatchParDate(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddDays(-1)).Where(u => u.EquipeAway == LibMEMOIRE.Partie.Partie_Memoire.Equipe_id || u.EquipeHome == LibMEMOIRE.Partie.Partie_Memoire.Equipe_id).FirstOrDefault();
                CalendrierMatch prochainMatch = Calendrier_SVC.RechercherMatchParDate(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddDays(1)).Where(u => u.EquipeAway == LibMEMOIRE.Partie.Partie_Memoire.Equipe_id || u.EquipeHome == LibMEMOIRE.Partie.Partie_Memoire.Equipe_id).FirstOrDefault();

                // Heavy hours: team hours count when team intensity is above 2, individual hours
                // when the individual session's intensity is above 2; intensity 3 on both with 2
                // team and 2 individual hours gives 4.
                int nombreHeuresEntrainementLourdIndiv = 0;
                if (entrainement.Intensite > 2)
                    nombreHeuresEntrainementLourdIndiv += entrainement.NombreHeureEquipe;
                if (entrainementIndividuel != null && entrainementIndividuel.Intensite > 2)
                    nombreHeuresEntrainementLourdIndiv += entrainement.NombreHeureIndividuel;

                // Hard session: more than 5 hours in total, or at least 4 heavy hours.
                if (entrainement.NombreHeureTotal > 5 || nombreHeuresEntrainementLourdIndiv >= 4)
                {
                    FacteurMoral facteurPositif = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u is FacteurMoralEntrainementSatisfaisant).FirstOrDefault();
                    // An existing satisfying factor absorbs a hard session first: with Iteration
                    // above 1 it loses two iterations, otherwise it is deleted, and no too-hard
                    // factor is added that day.
                    if (facteurPositif != null && facteurPositif.Iteration > 1)
                    {
                        facteurPositif.BaisserIteration(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, joueur);
                        facteurPositif.BaisserIteration(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, joueur);
                        PersisterFacteurMoral(facteurPositif);
                    }
                    else if (facteurPositif != null)
                    {
                        SupprimerFacteurMoral(facteurPositif, joueur);
                    }
                    else
                    {
                        facteur = new FacteurMoralEntrainementTropDur(joueur.EtatCivil.IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 0, joueur);
                        facteur = AjouterMoralJoueur(joueur, facteur);

                        // Message 130 goes out only when the merged factor sits at
                        // NombreIterationMax and the session belongs to the game's own club or
                        // national team, so players of other teams never trigger it.
                        if (facteur.Iteration == facteur.NombreIterationMax && (entrainement.IDEquipe == LibMEMOIRE.Partie.Partie_Memoire.Equipe_id || entrainement.IDEquipe == LibMEMOIRE.Partie.Partie_Memoire.EquipeNationaleId))
                        {
                            // Limits the message to one per 45 days per factor: a factor last
                            // mailed 40 days ago stays silent, one mailed 46 days ago sends again.
                            if (facteur.DateDernierMail < LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddDays(-45))
                            {
                                string sexe = LibSVC.Design.Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                                // The subject key gets the sex suffix from Design_SVC, and #j1 in
                                // it is replaced by the player's short name.
                                LibSVC.Messageries.Messagerie_SVC.envoyerEmail(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, joueur.EtatCivil.NomComplet, LibLOCA.Localisation.GetStringFromResources("SUJET_MESSAGE_130" + sexe).Replace("#j1", joueur.EtatCivil.NomCourt), 130, "", joueur.EtatCivil.IdJoueur, 0, 0, 0, 0, 0, 0, 0);

                                // Stamping and persisting DateDernierMail is what keeps the 45-day
                                // limit across days.
                                facteur.DateDernierMail = LibMEMOIRE.Partie.Partie_Memoire.DateActuelle;
                                PersisterFacteurMoral(facteur);
                            }
                        }
                    }
                }
                else
                {
                    // Light session: under 3 hours in total, intensity other than 4, and neither
                    // eve-of-match hours when a match is tomorrow nor day-after hours when one was
                    // yesterday.
                    if (entrainement.NombreHeureTotal < 3 && entrainement.Intensite != 4 && !(prochainMatch != null && entrainement.NombreHeuresVeilleMatch > 0) && !(precedentMatch != null && entrainement.NombreHeuresLendemainMatch > 0))
                    {
                        FacteurMoral facteurNegatif = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u is FacteurMoralEntrainementTropDur).FirstOrDefault();

                        // Mirror of the hard branch: an existing too-hard factor loses two
                        // iterations or is deleted before any satisfying factor can be created.
                        if (facteurNegatif != null && facteurNegatif.Iteration > 1)
                        {
                            facteurNegatif.BaisserIteration(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, joueur);
                            facteurNegatif.BaisserIteration(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, joueur);
                            PersisterFacteurMoral(facteurNegatif);
                        }
                        else if (facteurNegatif != null)
                        {
                            SupprimerFacteurMoral(facteurNegatif, joueur);
                        }
                        else
                        {
                            facteur = new FacteurMoralEntrainementSatisfaisant(joueur.EtatCivil.IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 0, joueur);
                            // The return value is not needed here, since nothing depends on the
                            // satisfying factor's count.
                            AjouterMoralJoueur(joueur, facteur);
                        }
                    }
                    else
                    {
                        // Neither hard nor light: the satisfying factor, if any, loses one
                        // iteration or is deleted once at 0; only when there is none does the
                        // too-hard factor decay the same way.
                        FacteurMoral facteurPositif = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u is FacteurMoralEntrainementSatisfaisant).FirstOrDefault();

                        if (facteurPositif != null && facteurPositif.Iteration > 0)
                        {
                            facteurPositif.BaisserIteration(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, joueur);
                            PersisterFacteurMoral(facteurPositif);
                        }
                        else if (facteurPositif != null)
                        {
                            SupprimerFacteurMoral(facteurPositif, joueur);
                        }
                        else
                        {
                            FacteurMoral facteurNegatif = joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u is FacteurMoralEntrainementTropDur).FirstOrDefault();

                            if (facteurNegatif != null && facteurNegatif.Iteration > 0)
                            {
                                facteurNegatif.BaisserIteration(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, joueur);
                                PersisterFacteurMoral(facteurNegatif);
                            }
                            else if (facteurNegatif != null)
                            {
                                SupprimerFacteurMoral(facteurNegatif, joueur);
                            }
                        }
                    }
                }

                // 0 means no secondary position is worked; codes outside 1..5 match no case and
                // add nothing.
                if (entrainementIndividuel != null && entrainementIndividuel.PosteSecondaireTravaille != 0)
                {
                    bool posteTravaille = false;
                    // Each code checks one or two aptitudes against 60, and the factor is added
                    // only when every checked aptitude is below 60; code 2 with one of its two
                    // aptitudes at 65 adds nothing.
                    switch (entrainementIndividuel.PosteSecondaireTravaille)
                    {
                        case 1:
                            if (joueur.Aptitudes.Aptitude_arriere < 60)
                                posteTravaille = true;
                            break;
                        case 2:
                            if (joueur.Aptitudes.Aptitude_ailier < 60 && joueur.Aptitudes.Aptitude_meneur < 60)
                                posteTravaille = true;
                            break;
                        case 3:
                            if (joueur.Aptitudes.Aptitude_arriere < 60 && joueur.Aptitudes.Aptitude_interieur < 60)
                                posteTravaille = true;
                            break;
                        case 4:
                            if (joueur.Aptitudes.Aptitude_ailier < 60 && joueur.Aptitudes.Aptitude_pivot < 60)
                                posteTravaille = true;
                            break;
                        case 5:
                            if (joueur.Aptitudes.Aptitude_interieur < 60)
                                posteTravaille = true;
                            break;
                    }
                    if (posteTravaille)
                    {
                        // Added on each day the condition holds; days with the same key fields
                        // merge into one factor through AjouterMoralJoueur.
                        facteur = new FacteurMoralNegatifEntrainementInadapte(joueur.EtatCivil.IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 0, joueur);
                        AjouterMoralJoueur(joueur, facteur);
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("EvaluerSatisfactionJoueurApresEntrainement"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Projects form and fatigue over four weeks on local copies, saving nothing. It returns
        /// eight values, form then 100 - fatigue for each week, so index 2k is week k+1's form; a
        /// player unavailable every day keeps the starting values in every week.
        /// </summary>
        public static List<int> EvaluerEvolutionFatigueEtFormeSurUnMois(Joueur joueur, Equipe equipe, LibMETIER.Entrainements.Entrainement entrainement, LibMETIER.Entrainements.EntrainementIndividuel entrainementIndividuel)
        {
            List<int> evaluations = new List<int>();
            try
            {
                // Local copies; the player object itself is not changed by the projection.
                float forme = joueur.EtatDuJoueur.Forme;
                float fatigue = joueur.EtatDuJoueur.Fatigue;

                // Upcoming matches of the team, loaded once and searched for each simulated day.
                List<CalendrierMatch> matchs = Calendrier_SVC.RechercherLesProchainsMatchsDesEquipes(new List<int>() { equipe.IdEquipe });
                CalendrierMatch matchVeille = null;
                CalendrierMatch matchDuJour;
                CalendrierMatch matchLendemain = null;

                List<Person> staffEntraineurs = new List<Person>(equipe.GetStaffMembers(LibMETIER.Humains.JobType.Coach).Select(u => Persons_SVC.GetPersonById(u.IdPerson)));
                List<Person> staffPhysios = new List<Person>(equipe.GetStaffMembers(LibMETIER.Humains.JobType.Physiotherapist).Select(u => Persons_SVC.GetPersonById(u.IdPerson)));
                float impactKinePhysios = Staff_SVC.GetImpactPhysiosOnRecovery(staffPhysios);
                float impactPreparateurPhysiques = Staff_SVC.GetImpactPhysicalTrainersOnShape(staffEntraineurs);
                // Individual intensity used in both training formulas; it stays 0 without an
                // individual plan.
                byte intensite = 0;
                if (entrainementIndividuel != null)
                    intensite = entrainementIndividuel.Intensite;
                for (int semaines = 0; semaines < 4; semaines++)
                {
                    for (int jour = 0; jour < 7; jour++)
                    {
                        // Days when the player is unavailable, resting or playing a match change
                        // nothing.
                        if (Joueurs_SVC.EstCeQueLeJoueurEstDisponiblePourJouer(joueur, equipe, true))
                        {
                            float tempVarForme, tempVarFatigue;

                            if (entrainementIndividuel == null || (entrainementIndividuel != null && !entrainementIndividuel.EstEnRepos))
                            {
                                // Day offset: week index 1, day 3 is today + 10.
                                DateTime current_date = LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddDays(semaines * 7 + jour);
                                // Dates are compared by day, month and year only, so a match's
                                // time of day doesn't matter.
                                matchDuJour = matchs.Where(u => (u.DateDuMatch.Day == current_date.Day && u.DateDuMatch.Month == current_date.Month && u.DateDuMatch.Year == current_date.Year)).FirstOrDefault();
                                matchLendemain = matchs.Where(u => (u.DateDuMatch.Day == current_date.AddDays(1).Day && u.DateDuMatch.Month == current_date.AddDays(1).Month && u.DateDuMatch.Year == current_date.AddDays(1).Year)).FirstOrDefault();
                                matchVeille = matchs.Where(u => (u.DateDuMatch.Day == current_date.AddDays(-1).Day && u.DateDuMatch.Month == current_date.AddDays(-1).Month && u.DateDuMatch.Year == current_date.AddDays(-1).Year)).FirstOrDefault();

                                // Match days leave form and fatigue unchanged in the projection.
                                if (matchDuJour == null)
                                {
                                    // Rest day when the team is on holiday without a holiday plan,
                                    // or when the plan has zero hours.
                                    if (!(equipe.EstEnVacances && !entrainement.EntrainementVacances) && entrainement.NombreHeureTotal > 0)
                                    {
                                        // The reductions below act on entrainementTemp, a new
                                        // instance, so the plan passed in keeps its hours for the
                                        // following days.
                                        LibMETIER.Entrainements.Entrainement entrainementTemp = new LibMETIER.Entrainements.Entrainement(entrainement);
                                        // The day after a match takes precedence: with a match
                                        // yesterday and day-after hours set, the session shrinks
                                        // to those hours even if a match is also tomorrow.
                                        if ((matchVeille != null && entrainementTemp.NombreHeuresLendemainMatch > 0) || (matchLendemain != null && entrainementTemp.NombreHeuresVeilleMatch > 0))
                                        {
                                            int nombreHeuresBissextiles = 0;
                                            if (matchVeille != null && entrainement.NombreHeuresLendemainMatch > 0)
                                            {
                                                // Surplus hours become rest: a total of 4 with 2
                                                // day-after hours leaves a surplus of 2, and
                                                // day-after hours above the total give 0.
                                                nombreHeuresBissextiles = Math.Max(0, entrainement.NombreHeureTotal - entrainement.NombreHeuresLendemainMatch);
                                                entrainementTemp.NombreHeureTotal = entrainement.NombreHeuresLendemainMatch;
                                            }
                                            else
                                            {
                                                nombreHeuresBissextiles = Math.Max(0, entrainement.NombreHeureTotal - entrainement.NombreHeuresVeilleMatch);
                                                entrainementTemp.NombreHeureTotal = entrainement.NombreHeuresVeilleMatch;
                                            }

                                            // Surplus hours come off alternately, team hours on
                                            // even steps while any remain, otherwise individual; a
                                            // surplus of 2 with hours on both sides removes one of
                                            // each.
                                            for (int heures = 0; heures < nombreHeuresBissextiles; heures++)
                                            {
                                                if ((heures % 2 == 0 && entrainementTemp.NombreHeureEquipe != 0) || entrainementTemp.NombreHeureIndividuel == 0)
                                                    entrainementTemp.NombreHeureEquipe -= 1;
                                                else
                                                    entrainementTemp.NombreHeureIndividuel -= 1;
                                            }

                                            // Integer division: a surplus of 2 costs (2 * 2) / 6 =
                                            // 0 form points, 3 costs 1, 6 costs 2.
                                            tempVarForme = (forme - (2 * nombreHeuresBissextiles) / 6);
                                            // Like the rest formula, this subtracts a recovery of
                                            // 11 - 0.05 * fatigue per 6 hours; with fatigue 40 and
                                            // 3 hours it gives 40 - (9 * 3) / 6 = 35.5.
                                            tempVarFatigue = fatigue - ((-0.05f * fatigue + 11) * nombreHeuresBissextiles) / 6;

                                            // Both values are floored at 0 before the training
                                            // formulas run.
                                            forme = tempVarForme < 0 ? 0 : tempVarForme;
                                            fatigue = tempVarFatigue < 0 ? 0 : tempVarFatigue;
                                        }

                                        // The training effect then applies to the reduced plan,
                                        // and both results are capped at 100.
                                        tempVarForme = CalculValeurFormeApresEntrainement(forme, equipe, entrainementTemp, impactPreparateurPhysiques, intensite);
                                        tempVarFatigue = CalculValeurFatigueApresEntrainement(fatigue, equipe, entrainementTemp, impactKinePhysios, intensite);
                                        forme = tempVarForme > 100 ? 100 : tempVarForme;
                                        fatigue = tempVarFatigue > 100 ? 100 : tempVarFatigue;
                                        matchVeille = matchDuJour;
                                        matchVeille = matchLendemain;
                                        matchLendemain = Calendrier_SVC.RechercherMatchParDate(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddDays(semaines * 7 + jour + 1)).Where(u => (u.EquipeHome == equipe.IdEquipe || u.EquipeAway == equipe.IdEquipe)).FirstOrDefault();
                                    }
                                    else
                                    {
                                        // Rest-day form loss is a flat 2; the fatigue line equals
                                        // fatigue - (11 - 0.05 * fatigue), six hours of the rest
                                        // formula, so fatigue 40 becomes 31.
                                        tempVarForme = forme - 2;
                                        tempVarFatigue = 1.05f * fatigue - 11;
                                        forme = tempVarForme < 0 ? 0 : tempVarForme;
                                        fatigue = tempVarFatigue < 0 ? 0 : tempVarFatigue;
                                    }
                                }
                            }
                        }
                    }
                    // Recorded after all seven days of the week and rounded by Convert.ToInt32,
                    // which sends ties to the even number: 62.5 gives 62.
                    evaluations.Add(Convert.ToInt32(forme));
                    evaluations.Add(Convert.ToInt32(100 - fatigue));
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("EvaluerEvolutionFatigueEtFormeSurUnMois"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
            // After a logged exception the list holds only the weeks completed so far, possibly
            // none.
            return evaluations;
        }

        public static void ModifierFatigueApresRepos(LibMETIER.Equipes.Clubs.EquipeClub equipeEspoir, int nombreHeures)
        {
            // Applies fatigue-only recovery to every player of the club side; there is no catch
            // here, so exceptions reach the caller.
            foreach (int idJoueur in equipeEspoir.ListeJoueurs)
            {
                Joueur joueur = Joueurs_SVC.RechercherJoueurParId(idJoueur);
                ModifierFatigueJoueurApresRepos(joueur, nombreHeures);
            }
        }

        public static void ModifierFatigueJoueurApresRepos(Joueur joueur, int nombreHeures)
        {
            // This subtracts a recovery of 13 - 0.05 * fatigue per 6 hours; fatigue 60 with 6
            // hours becomes 1.05 * 60 - 13 = 50, and with 3 hours becomes 55.
            float fatigue = Convert.ToSingle(joueur.EtatDuJoueur.Fatigue - ((-0.05f * joueur.EtatDuJoueur.Fatigue + 13) * nombreHeures / 6));
            joueur.EtatDuJoueur.Fatigue = fatigue < 0 ? 0 : fatigue;
            // Only fatigue is written; form stays as it was in memory and in storage.
            LibDAO.Joueurs.Joueurs_DAO.ModifierFatigueDuJoueur(joueur.EtatCivil.IdJoueur, joueur.EtatDuJoueur.Fatigue);
        }

        /// <summary>
        /// Clears the leaving player's own friend arrival and departure factors, then gives each
        /// former teammate whose affinity toward him is above 60 a departure factor tied to his id.
        /// </summary>
        public static void GererLaSatisfactionDuJoueurQuiQuitteSonEquipe(Joueur joueur, Equipe ancienne_equipe)
        {
            try
            {
                SupprimerFacteursMoral(joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u is FacteurMoralArriveeAmi || u is FacteurMoralDepartAmi).ToList(), joueur);

                for (int i = 0; i < ancienne_equipe.ListeJoueurs.Count; i++)
                {
                    Joueur j = Joueurs_SVC.RechercherJoueurParId(ancienne_equipe.ListeJoueurs[i]);
                    Affinite affinite = j.EtatDuJoueur.EstCeQueLeJoueurApprecieCeJoueur(joueur);
                    // A null affinity or a value of 60 or less leaves that teammate unchanged.
                    if (affinite != null && affinite.ValeurAffinite > 60)
                    {
                        FacteurMoralDepartAmi facteur = new FacteurMoralDepartAmi(j.EtatCivil.IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 0, joueur.EtatCivil.IdJoueur, affinite);

                        AjouterMoralJoueur(j, facteur);
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("GererLaSatisfactionDuJoueurQuiQuitteSonEquipe"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        public static void GererLaSatisfactionDuJoueurQuiArriveDansUneNouvelleEquipe(Joueur joueur, Equipe nouvelle_equipe)
        {
            try
            {
                // Same pattern on arrival: the player's friend factors are cleared first, then
                // each new teammate with affinity above 60 toward him gains an arrival factor.
                SupprimerFacteursMoral(joueur.EtatDuJoueur.ListeFacteursMoral.Where(u => u is FacteurMoralArriveeAmi || u is FacteurMoralDepartAmi).ToList(), joueur);

                for (int i = 0; i < nouvelle_equipe.ListeJoueurs.Count; i++)
                {
                    Joueur j = Joueurs_SVC.RechercherJoueurParId(nouvelle_equipe.ListeJoueurs[i]);
                    Affinite affinite = j.EtatDuJoueur.EstCeQueLeJoueurApprecieCeJoueur(joueur);
                    if (affinite != null && affinite.ValeurAffinite > 60)
                    {
                        FacteurMoralArriveeAmi facteur = new FacteurMoralArriveeAmi(j.EtatCivil.IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 0, joueur.EtatCivil.IdJoueur, affinite);

                        AjouterMoralJoueur(j, facteur);
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("GererLaSatisfactionDuJoueurQuiArriveDansUneNouvelleEquipe"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        public static void GererLaSatisfactionQuandCoachQuiQuitteSonEquipe(Person coach, Equipe ancienne_equipe)
        {
            try
            {
                for (int i = 0; i < ancienne_equipe.ListeJoueurs.Count; i++)
                {
                    Joueur j = Joueurs_SVC.RechercherJoueurParId(ancienne_equipe.ListeJoueurs[i]);
                    // Each old-team player whose affinity for the coach is above 60 gains a
                    // departure factor keyed by the coach's IdPerson.
                    Affinite affinite = j.EtatDuJoueur.EstCeQueLeJoueurApprecieCeCoach(coach);
                    if (affinite != null && affinite.ValeurAffinite > 60)
                    {
                        FacteurMoralDepartCoachApprecie facteur = new FacteurMoralDepartCoachApprecie(j.EtatCivil.IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 0, coach.IdPerson, affinite);

                        AjouterMoralJoueur(j, facteur);
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("GererLaSatisfactionQuandCoachQuiQuitteSonEquipe"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        public static void GererLaSatisfactionQuandCoachArriveDansUneNouvelleEquipe(Person coach, Equipe nouvelle_equipe)
        {
            try
            {
                for (int i = 0; i < nouvelle_equipe.ListeJoueurs.Count; i++)
                {
                    Joueur j = Joueurs_SVC.RechercherJoueurParId(nouvelle_equipe.ListeJoueurs[i]);
                    // A departure factor for this same coach is removed first, so a liked coach
                    // who returns cancels the earlier loss before any arrival factor is added.
                    FacteurMoral facteurNegatif = j.EtatDuJoueur.ListeFacteursMoral.Where(u => u is FacteurMoralDepartCoachApprecie && u.IdCoachAssocie == coach.IdPerson).FirstOrDefault();
                    if (facteurNegatif != null)
                    {
                        SupprimerFacteurMoral(facteurNegatif, j);
                    }
                    Affinite affinite = j.EtatDuJoueur.EstCeQueLeJoueurApprecieCeCoach(coach);
                    if (affinite != null && affinite.ValeurAffinite > 60)
                    {
                        FacteurMoralArriveeCoachApprecie facteur = new FacteurMoralArriveeCoachApprecie(j.EtatCivil.IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 0, coach.IdPerson, affinite);

                        AjouterMoralJoueur(j, facteur);
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("GererLaSatisfactionQuandCoachArriveDansUneNouvelleEquipe"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        public static void GererLaSatisfactionQuandCoachRenouvelle(Person coach, Equipe nouvelle_equipe)
        {
            try
            {
                for (int i = 0; i < nouvelle_equipe.ListeJoueurs.Count; i++)
                {
                    Joueur j = Joueurs_SVC.RechercherJoueurParId(nouvelle_equipe.ListeJoueurs[i]);
                    // Renewal only cancels departure factors tied to this coach; unlike an
                    // arrival, no positive factor is added.
                    FacteurMoral facteurNegatif = j.EtatDuJoueur.ListeFacteursMoral.Where(u => u is FacteurMoralDepartCoachApprecie && u.IdCoachAssocie == coach.IdPerson).FirstOrDefault();
                    if (facteurNegatif != null)
                    {
                        SupprimerFacteurMoral(facteurNegatif, j);
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("GererLaSatisfactionQuandCoachRenouvelle"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Runs after a team training day: each available player gets fatigue and form updates, an
        /// injury roll with its notifications, and rest for the unused part of a six-hour day.
        /// </summary>
        public static void ModifierFormeEtFatigueApresEntrainement(Equipe equipe, LibMETIER.Entrainements.Entrainement entrainement)
        {
            try
            {
                // Shared game random generator, so each roll depends on every earlier draw in the
                // game.
                Random r = LibMEMOIRE.Partie.Partie_Memoire.random;
                // Staff coefficients are computed once per call and reused for every player.
                List<Person> staffEntraineurs = new List<Person>(equipe.GetStaffMembers(LibMETIER.Humains.JobType.Coach).Select(u => Persons_SVC.GetPersonById(u.IdPerson)));
                List<Person> staffPhysios = new List<Person>(equipe.GetStaffMembers(LibMETIER.Humains.JobType.Physiotherapist).Select(u => Persons_SVC.GetPersonById(u.IdPerson)));
                float impactKinePhysios = Staff_SVC.GetImpactPhysiosOnRecovery(staffPhysios);
                float impactPreparateurPhysiques = Staff_SVC.GetImpactPhysicalTrainersOnShape(staffEntraineurs);
                // Iterates a copy of the id list; if anything inside the loop changes
                // equipe.ListeJoueurs, enumerating the original would throw
                // InvalidOperationException.
                foreach (int idJoueur in new List<int>(equipe.ListeJoueurs))
                {
                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(idJoueur);
                    if (Joueurs_SVC.EstCeQueLeJoueurEstDisponiblePourJouer(joueur, equipe, true))
                    {
                        // -1 means no individual plan; any other value indexes
                        // EntrainementsIndividuels.
                        int idEntrainementIndividuel = Entrainement_SVC.ChercherEntrainementIndividuelJoueurParID(idJoueur, entrainement);
                        // Resting players skip the form and fatigue update but still face the
                        // injury roll below.
                        if (idEntrainementIndividuel == -1 || (idEntrainementIndividuel != -1 && !entrainement.EntrainementsIndividuels[idEntrainementIndividuel].EstEnRepos))
                        {
                            float fatigue;
                            float forme;

                            // The individual plan's intensity replaces the team's when one exists,
                            // and the result feeds both formulas as the individual intensity.
                            byte intensite = idEntrainementIndividuel == -1 ? entrainement.Intensite : entrainement.EntrainementsIndividuels[idEntrainementIndividuel].Intensite;

                            // Sessions under 3 hours add no fatigue, only form.
                            if (entrainement.NombreHeureTotal >= 3)
                            {

                                fatigue = CalculValeurFatigueApresEntrainement(joueur.EtatDuJoueur.Fatigue, equipe, entrainement, impactKinePhysios, intensite);
                                joueur.EtatDuJoueur.Fatigue = (fatigue > 100 ? 100 : fatigue);
                            }

                            forme = CalculValeurFormeApresEntrainement(joueur.EtatDuJoueur.Forme, equipe, entrainement, impactPreparateurPhysiques, intensite);
                            joueur.EtatDuJoueur.Forme = forme > 100 ? 100 : forme;

                            LibDAO.Joueurs.Joueurs_DAO.ModifierFormeEtFatigueDuJoueur(joueur.EtatCivil.IdJoueur, joueur.EtatDuJoueur.Forme, joueur.EtatDuJoueur.Fatigue);
                        }

                        // The chance is a percentage: NextDouble * 100 lies in [0, 100), so a
                        // chance of 2.5 injures on about 2.5% of days and a chance of 0 never
                        // does.
                        float chanceTirage = Blessures_SVC.EvaluerChancesDeBlessureApresEntrainement(joueur, entrainement, idEntrainementIndividuel);

                        double tirage = r.NextDouble() * 100;

                        if (tirage < chanceTirage)
                        {
                            Blessure blessure = null;
                            // Severity roll over 0..24: exactly 10 gives a serious injury (1 in
                            // 25), 21 to 24 a big one (4 in 25), every other value a slight one
                            // (20 in 25).
                            tirage = r.Next(0, 25);
                            if (tirage == 10)
                            {
                                blessure = Blessure.FindInjuryTrainings(SeriousnessInjury.SeriousInjury, joueur);
                                nombreBlessuresGravesMois++;
                            }
                            else if (tirage >= 21)
                            {
                                blessure = Blessure.FindInjuryTrainings(SeriousnessInjury.BigInjury, joueur);
                                nombreBlessuresMois++;
                            }
                            else
                            {
                                blessure = Blessure.FindInjuryTrainings(SeriousnessInjury.SlightInjury, joueur);
                                nombreBlessuresMois++;
                            }
                            // When no injury comes back, the rest of the handling is skipped.
                            if (blessure != null)
                            {
                                // Next excludes its upper bound, hence JourMax + 1: JourMini 3 and
                                // JourMax 7 give 3 through 7.
                                int duree = LibMEMOIRE.Partie.Partie_Memoire.random.Next(blessure.JourMini, blessure.JourMax + 1);

                                // Only injuries of 45 days or more are scaled by the physios'
                                // influence; a factor of 0.8 turns 50 days into 40, and the
                                // attribute penalty applies only if the scaled length is still 100
                                // or more.
                                if (duree >= 45)
                                {
                                    duree = Convert.ToInt32(Staff_SVC.RechercherInfluenceDuKineSurLesBlessures(staffPhysios) * duree);
                                    if (duree >= 100)
                                        Joueurs_SVC.ModifierAttributsJoueurApresGrosseBlessure(joueur, blessure);
                                }

                                Blessures_SVC.AjouterFacteurMoralRepetitionBlessure(joueur);
                                // The big-injury morale check receives the final, scaled duration.
                                Blessures_SVC.AjouterFacteurMoralGrosseBlessure(joueur, blessure, duree);

                                // The history entry also uses the scaled duration and is reused by
                                // the news entries below.
                                BlessureHistorique bloc = Blessures_SVC.AjouterBlessureHistorique(joueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, duree, blessure);
                                // Flag 2 for serious and big injuries, 1 for slight ones.
                                Blessures_SVC.UpdateBlessureJoueur(joueur, blessure.Seriousness == SeriousnessInjury.SeriousInjury || blessure.Seriousness == SeriousnessInjury.BigInjury ? (byte)2 : (byte)1);
                                // && binds tighter than ||, so this reads (player in the game's
                                // club and that id above 0) or (this team is the game's national
                                // team); that case gets the staff email and information type 10.
                                if (joueur.EtatCivil.IdEquipe == LibMEMOIRE.Partie.Partie_Memoire.Equipe_id && joueur.EtatCivil.IdEquipe > 0 || equipe.IdEquipe == LibMEMOIRE.Partie.Partie_Memoire.EquipeNationaleId)
                                {
                                    string titre = LibLOCA.Localisation.GetStringFromResources("EMAIL_PREPARATEUR");
                                    string sujet = LibLOCA.Localisation.GetStringFromResources("SUJET_BLESSURE").Replace("#j1", joueur.EtatCivil.Joueur_nom);
                                    LibSVC.Messageries.Messagerie_SVC.envoyerEmail(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, titre, sujet, 5001, joueur.EtatCivil.IdJoueur, blessure.Id, duree, equipe.IdEquipe, 0, 0, 0, 0, 0);
                                    LibSVC.Simulations.SimulationInformations_SVC.AjouterInformation(new LibMETIER.Simulations.SimulationInformation(joueur, bloc, 10));
                                }
                                else if (duree > 45 && joueur.EtatCivil.IdEquipe == equipe.IdEquipe && Contrats_SVC.RechercherContratJoueurEnCours(joueur.EtatCivil.IdJoueur) != null)
                                {
                                    // Otherwise a player out more than 45 days who belongs to this
                                    // team and has a running contract triggers
                                    // RechercherUnPigisteMedical with that duration.
                                    BesoinJoueurEquipe_SVC.RechercherUnPigisteMedical(joueur, duree);
                                }
                                else if (equipe is LibMETIER.Equipes.Clubs.EquipeClub && ((LibMETIER.Equipes.Clubs.EquipeClub)equipe).ChampionnatId > 0)
                                {
                                    // Club teams: only injuries longer than 14 days in the league
                                    // stored in LigueJoueur produce information type 9.
                                    if (((LibMETIER.Equipes.Clubs.EquipeClub)equipe).ChampionnatId == LibMEMOIRE.Partie.Partie_Memoire.LigueJoueur && duree > 14)
                                        LibSVC.Simulations.SimulationInformations_SVC.AjouterInformation(new LibMETIER.Simulations.SimulationInformation(joueur, bloc, 9));
                                }
                                else if (equipe is LibMETIER.Equipes.Nationales.EquipeNationale && duree >= 28)
                                {
                                    // National teams: 28 days or more gives type 6, and more than
                                    // 42 days in the history entry raises it to 8.
                                    LibSVC.Simulations.SimulationInformations_SVC.AjouterInformation(new LibMETIER.Simulations.SimulationInformation(joueur, bloc, (byte)(6 + (bloc.DureeBlessure > 42 ? 2 : 0))));
                                }
                                // Applies to any national team other than the game's own,
                                // independently of the branches above.
                                if (equipe is LibMETIER.Equipes.Nationales.EquipeNationale && equipe.IdEquipe != LibMEMOIRE.Partie.Partie_Memoire.EquipeNationaleId)
                                {
                                    LibSVC.Equipes.EquipesNationales_SVC.RemplacerUnJoueurSuiteAUneBlessure(joueur, equipe);
                                }

                                if (joueur.EtatCivil.IdEquipe > 0)
                                {
                                    // League news goes out whenever the player has a club, using
                                    // that club's championship rather than the training team's.
                                    int idChampionnat = LibSVC.Equipes.EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(joueur.EtatCivil.IdEquipe);
                                    string Titre = LibLOCA.Localisation.GetStringFromResources("SUJET_BLESSURE").Replace("#j1", joueur.EtatCivil.NomCourt);
                                    LibSVC.Competitions.InformationsChampionnat_SVC.envoyerInformationLigue(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, idChampionnat, Titre, 8, joueur.EtatCivil.IdJoueur, joueur.EtatCivil.IdEquipe, blessure.Id, duree, 0, 0, 0, 0, 0, "");
                                }
                            }
                        }

                        // Short days are padded with rest: 2 training hours give 4 hours of rest,
                        // 0 give 6; at exactly 3 hours the player gets both training fatigue and 3
                        // hours of rest.
                        if (entrainement.NombreHeureTotal <= 3)
                        {
                            ModifierFormeEtFatigueJoueurApresRepos(joueur, 6 - entrainement.NombreHeureTotal);
                        }
                    }
                    else if (joueur.Blesse != 0)
                    {
                        // Among unavailable players only injured ones are rested; the others are
                        // left unchanged.
                        ModifierFormeEtFatigueJoueurApresRepos(joueur, 6);
                    }
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("ModifierFormeEtFatigueApresEntrainement"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        public static void ModifierFormeEtFatigueJoueurApresMatch(Equipe equipe, LibMETIER.Statistiques.StatistiquesJoueur statistiques)
        {
            try
            {
                Joueur joueur = Joueurs_SVC.RechercherJoueurParId(statistiques.IdJoueur);
                float fatigue;
                float forme;
                float minutes_jouees = 0;
                // TempsDeJeu is in milliseconds; 10 minutes or less counts as 0, above that the
                // value is playing time in 20-minute units, so 30 minutes gives 1.5, adding 12
                // fatigue and 9 form, each capped at 100.
                if (statistiques.TempsDeJeu > 10 * 60 * 1000)
                    minutes_jouees = statistiques.TempsDeJeu / (60 * 1000 * 20f);
                fatigue = joueur.EtatDuJoueur.Fatigue + 8 * minutes_jouees;
                forme = joueur.EtatDuJoueur.Forme + 6 * minutes_jouees;

                joueur.EtatDuJoueur.Fatigue = fatigue > 100 ? 100 : fatigue;
                joueur.EtatDuJoueur.Forme = forme > 100 ? 100 : forme;

                LibDAO.Joueurs.Joueurs_DAO.ModifierFormeEtFatigueDuJoueur(joueur.EtatCivil.IdJoueur, joueur.EtatDuJoueur.Forme, joueur.EtatDuJoueur.Fatigue);
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("ModifierFormeEtFatigueJoueurApresMatch"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        //fatigue = fatigue + ([0.35 × exp(0.35 × intensité) × (0.3 × exp(0.4 × nombre_heures))] équipe + individuel) × (2 - coefficientKine)
        private static float CalculValeurFatigueApresEntrainement(float fatigue, LibMETIER.Equipes.Equipe equipe, LibMETIER.Entrainements.Entrainement entrainement, float coefficientKine, byte intensiteEntrainementIndividuel)
        {
            // Team and individual terms share one curve: intensity 2 with 2 team hours gives 0.35
            // * e^0.7 * 0.3 * e^0.8, about 0.47, and zero hours at intensity 0 still give 0.35 *
            // 0.3 = 0.105, so neither term is ever zero.
            float var = Convert.ToSingle(0.35 * (Math.Exp(0.35 * entrainement.Intensite) * (0.3 * Math.Exp(0.4 * entrainement.NombreHeureEquipe))));
            float var2 = Convert.ToSingle(0.35 * (Math.Exp(0.35 * intensiteEntrainementIndividuel) * (0.3 * Math.Exp(0.4 * entrainement.NombreHeureIndividuel))));
            // A physio coefficient of 1 leaves the sum as is, 0.5 raises it by half, 2 cancels it;
            // the result is not capped here, callers cap it at 100.
            return fatigue + (var + var2) * (2 - coefficientKine);
        }

        //forme = forme + (valeurEquipe + valeurIndividuel) x coefficientPreparateur
        //valeur = [0.35 × exp(0.35 × intensité) × (0.3 × exp(0.4 × nombre_heures))] × (-0.95 × ln(forme) + 7.5)
        private static float CalculValeurFormeApresEntrainement(float forme, LibMETIER.Equipes.Equipe equipe, LibMETIER.Entrainements.Entrainement entrainement, float coefficientPreparateur, byte intensiteEntrainementIndividuel)
        {
            // The last factor shrinks as form rises, about 3.78 at form 50 and 3.13 at 100, and
            // stays positive for any form up to 100; form of 0 or below uses ln(1) = 0, giving
            // 7.5, where ln(0) would be negative infinity.
            float var = Convert.ToSingle(0.35 * (Math.Exp(0.35 * entrainement.Intensite) * (0.3 * Math.Exp(0.4 * entrainement.NombreHeureEquipe)))) * Convert.ToSingle(-0.95 * Math.Log(forme > 0 ? forme : 1) + 7.5);
            float var2 = Convert.ToSingle(0.35 * (Math.Exp(0.35 * intensiteEntrainementIndividuel) * (0.3 * Math.Exp(0.4 * entrainement.NombreHeureIndividuel)))) * Convert.ToSingle(-0.95 * Math.Log(forme > 0 ? forme : 1) + 7.5);

            // Not capped here; callers clamp the result to 100.
            return forme + (var + var2) * coefficientPreparateur;
        }

        //Gère la fatigue d'un joueur au quotidien :
        //sans équipe, sa forme redescend vers 50, ou remonte jusqu'à 50 s'il est blessé.
        //en équipe, c'est sa fatigue qui baisse.
        public static void GestionQuotidienneFatigueJoueur(Joueur joueur)
        {
            try
            {
                float valeurRetournee = 0;
                float fatigue = 0, forme = 0;
                float calcul2 = 0, forme2 = 0, valeurBlessure = 0;
                bool calculForme = false;
                bool calculFatigue = false;
                // A teamless player at exactly 50 falls through to the else branch, where the team
                // test fails, so nothing changes or is saved.
                if (joueur.EtatCivil.IdEquipe == 0 && joueur.EtatDuJoueur.Forme != 50)
                {
                    if (joueur.EtatDuJoueur.Forme > 50)
                    {
                        // Drops 2 a day without passing 50: 51 becomes 50, 70 becomes 68.
                        calcul2 = joueur.EtatDuJoueur.Forme - 2;
                        forme2 = calcul2 < 50 ? 50 : calcul2;
                        joueur.EtatDuJoueur.Forme = forme2;
                        calculForme = true;
                    }
                    else if (joueur.Blesse != 0)
                    {
                        // Fixed daily gain, the training curve at intensity 1 for 3 hours, about
                        // 0.49; a teamless player below 50 who is not injured keeps his form.
                        valeurBlessure = Convert.ToSingle(0.35 * (Math.Exp(0.35) * (0.3 * Math.Exp(0.4 * 3))));
                        calcul2 = joueur.EtatDuJoueur.Forme + valeurBlessure;
                        forme2 = calcul2 > 50 ? 50 : calcul2;
                        joueur.EtatDuJoueur.Forme = forme2;
                        calculForme = true;
                    }
                }
                else
                {
                    if (joueur.EtatCivil.IdEquipe != 0 && joueur.EtatDuJoueur.Fatigue != 0)
                    {
                        // Team players lose 1 fatigue a day, floored at 0.
                        valeurRetournee = joueur.EtatDuJoueur.Fatigue - 1;
                        fatigue = valeurRetournee < 0 ? 0 : valeurRetournee;
                        joueur.EtatDuJoueur.Fatigue = fatigue;
                        calculFatigue = true;
                    }
                }

                if (calculFatigue || calculForme)
                {
                    // The unchanged value is read back so the DAO call writes both; nothing is
                    // written when neither changed.
                    if (!calculFatigue)
                        fatigue = joueur.EtatDuJoueur.Fatigue;
                    if (!calculForme)
                        forme2 = joueur.EtatDuJoueur.Forme;

                    // This DAO call takes fatigue before form.
                    LibDAO.Joueurs.Moral_DAO.ModifierFormeEtFatigueJoueur(joueur.EtatCivil.IdJoueur, fatigue, forme2);
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("GestionQuotidienneFatigueJoueur"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        public static void ModifierFormeEtFatigueApresRepos(Equipe equipe, int nombreHeures)
        {
            try
            {
                // One exception stops the loop, leaving the remaining players unrested.
                foreach (int idJoueur in equipe.ListeJoueurs)
                {
                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(idJoueur);
                    ModifierFormeEtFatigueJoueurApresRepos(joueur, nombreHeures);
                }
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("ModifierFormeEtFatigueApresRepos"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        public static void ModifierFormeEtFatigueJoueurApresRepos(Joueur joueur, int nombreHeures)
        {
            try
            {
                // Form loss uses integer division: 3 hours cost 1 point, 2 hours cost 0, 6 hours
                // cost 2.
                float forme = joueur.EtatDuJoueur.Forme - (2 * nombreHeures / 6);
                // Recovery per 6 hours is 11 - 0.05 * fatigue, two less than the fatigue-only rest
                // above, so fatigue 60 with 6 hours becomes 52.
                float fatigue = joueur.EtatDuJoueur.Fatigue - Convert.ToSingle(((-0.05f * joueur.EtatDuJoueur.Fatigue + 11) * nombreHeures) / 6);

                joueur.EtatDuJoueur.Forme = forme < 0 ? 0 : forme;
                joueur.EtatDuJoueur.Fatigue = fatigue < 0 ? 0 : fatigue;

                LibDAO.Joueurs.Joueurs_DAO.ModifierFormeEtFatigueDuJoueur(joueur.EtatCivil.IdJoueur, joueur.EtatDuJoueur.Forme, joueur.EtatDuJoueur.Fatigue);
            }
            catch (Exception e)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("ModifierFormeEtFatigueJoueurApresRepos"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        public static void ModifierFormeEquipeParValeur(Equipe equipe, float forme)
        {
            // Clamped to 0..100 first (120 becomes 100, -5 becomes 0), then set on each loaded
            // player and saved for the whole team in one DAO call.
            forme = forme < 0 ? 0 : forme > 100 ? 100 : forme;
            foreach (Joueur joueur in Joueurs_SVC.RechercherJoueursEquipe(equipe.IdEquipe))
            {
                joueur.EtatDuJoueur.Forme = forme;
            }
            LibDAO.Joueurs.Moral_DAO.ModifierFormeEquipe(equipe, forme);
        }

        public static void ModifierFatigueEquipeParValeur(Equipe equipe, float fatigue)
        {
            // Same clamp and write pattern as for form, applied to fatigue.
            fatigue = fatigue < 0 ? 0 : fatigue > 100 ? 100 : fatigue;
            foreach (Joueur joueur in Joueurs_SVC.RechercherJoueursEquipe(equipe.IdEquipe))
            {
                joueur.EtatDuJoueur.Fatigue = fatigue;
            }
            LibDAO.Joueurs.Moral_DAO.ModifierFatigueEquipe(equipe, fatigue);
        }

        public string GetMoralStr(int idj)
        {
            // Math.Round rounds to even, so 62.5 shows as "62 %" and 63.5 as "64 %".
            return Math.Round(GetMoralJoueur(idj), 0) + " %";
        }

        public static string RechercherLeMoralDuJoueurSousFormeDeTexte(int id_joueur)
        {
            var j = Joueurs_SVC.RechercherJoueurParId(id_joueur);

            return RechercherLeMoralDuJoueurSousFormeDeTexte(j);
        }

        public static string RechercherLeMoralDuJoueurSousFormeDeTexte(Joueur joueur)
        {
            string retour = string.Empty;
            var sexe = LibSVC.Design.Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);

            double moral;
            moral = GetMoralJoueur(joueur.EtatCivil.IdJoueur);

            // Ten bands with exclusive lower bounds: 85 and exactly 90 both use the 80 key, and 10
            // or below uses MORAL_HUMAIN_0; every key gets the sex suffix.
            if (moral > 90)
                retour = LibLOCA.Localisation.GetStringFromResources("MORAL_HUMAIN_90" + sexe);
            else if (moral > 80)
                retour = LibLOCA.Localisation.GetStringFromResources("MORAL_HUMAIN_80" + sexe);
            else if (moral > 70)
                retour = LibLOCA.Localisation.GetStringFromResources("MORAL_HUMAIN_70" + sexe);
            else if (moral > 60)
                retour = LibLOCA.Localisation.GetStringFromResources("MORAL_HUMAIN_60" + sexe);
            else if (moral > 50)
                retour = LibLOCA.Localisation.GetStringFromResources("MORAL_HUMAIN_50" + sexe);
            else if (moral > 40)
                retour = LibLOCA.Localisation.GetStringFromResources("MORAL_HUMAIN_40" + sexe);
            else if (moral > 30)
                retour = LibLOCA.Localisation.GetStringFromResources("MORAL_HUMAIN_30" + sexe);
            else if (moral > 20)
                retour = LibLOCA.Localisation.GetStringFromResources("MORAL_HUMAIN_20" + sexe);
            else if (moral > 10)
                retour = LibLOCA.Localisation.GetStringFromResources("MORAL_HUMAIN_10" + sexe);
            else
                retour = LibLOCA.Localisation.GetStringFromResources("MORAL_HUMAIN_0" + sexe);

            return retour;
        }

        public static UnityEngine.Texture2D RechercherLIMageDuMoralDuJoueur(int id_joueur)
        {
            var j = Joueurs_SVC.RechercherJoueurParId(id_joueur);

            return RechercherLIMageDuMoralDuJoueur(j);
        }

        public static UnityEngine.Texture2D RechercherLIMageDuMoralDuJoueur(Joueur joueur)
        {
            // Path.Combine ends the folder with Moods/, so appending a file name below yields a
            // full path.
            string retour = System.IO.Path.Combine(LibTRANSVERSE.Helper.Utils.RechercherLePathDeLApplication(), "images", "decor", "Moods/");
            double moral;

            moral = GetMoralJoueur(joueur);

            // File names sit one band above the text keys: 85 gives 90.png, above 90 gives
            // 100.png, 10 or below gives 10.png.
            if (moral > 90)
                retour += "100.png";
            else if (moral > 80)
                retour += "90.png";
            else if (moral > 70)
                retour += "80.png";
            else if (moral > 60)
                retour += "70.png";
            else if (moral > 50)
                retour += "60.png";
            else if (moral > 40)
                retour += "50.png";
            else if (moral > 30)
                retour += "40.png";
            else if (moral > 20)
                retour += "30.png";
            else if (moral > 10)
                retour += "20.png";
            else
                retour += "10.png";

            // The image is loaded on every call; nothing here caches it.
            return LibTRANSVERSE.Helper.ImageExtensions.LoadImage(retour);
        }
    }
}
