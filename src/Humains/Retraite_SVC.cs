/*
 * Decides which players and old coaches retire, using seeded random draws from
 * Partie_Memoire.random along with each player's age, average, last injury and the final league
 * rank of the player's team. VerifierVolonteDepartRetraiteJoueursDebutSaison records retirement
 * wishes as Retraite rows. MettreDesJoueursALaRetraite later reads every stored wish, decides
 * which ones are honoured and then deletes them all, so the wish pass has to run before it each
 * season. International retirement and coach retirement are separate passes that share no state
 * with the wishes. Each pass catches any exception and reports it to Monitoring, so work already
 * persisted before the failure stays in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibCONSTANTES.Equipes;
using LibDAO.Humains;
using LibDAO.Joueurs;
using LibDAO.Persons;
using LibLOCA;
using LibMEMOIRE.Joueurs;
using LibMEMOIRE.Partie;
using LibMEMOIRE.Persons;
using LibMETIER.Contrats;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Nationales;
using LibMETIER.Humains;
using LibMETIER.Joueurs;
using LibMETIER.Joueurs.Blessures;
using LibMETIER.Persons;
using LibSVC.Achievements;
using LibSVC.Classements;
using LibSVC.Contrats;
using LibSVC.Design;
using LibSVC.Equipes;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibSVC.Persons;
using LibTRANSVERSE.Helper;

namespace LibSVC.Humains
{

    public class Retraite_SVC
    {
        private const string nomClasse = "Retraite_SVC";

        /// <summary>
        /// These four methods pass straight through to Retraite_DAO. They are the only storage for
        /// wishes between the start-of-season pass and MettreDesJoueursALaRetraite.
        /// </summary>
        public static List<Retraite> RechercherTousLesDesirsDeRetraites()
        {
            return Retraite_DAO.RechercherTousLesDesirsDeRetraites();
        }

        public static Retraite RechercherLeDesirDeRetraiteDUnJoueur(int id_joueur)
        {
            return Retraite_DAO.RechercherLeDesirDeRetraiteDUnJoueur(id_joueur);
        }

        public static void InsererDesDesirsDeRetraite(List<Retraite> listeRetraites)
        {
            Retraite_DAO.InsererDesDesirsDeRetraite(listeRetraites);
        }

        public static void SupprimerTousLesDesirsDeRetraites()
        {
            Retraite_DAO.SupprimerTousLesDesirsDeRetraites();
        }

        /// <summary>
        /// Only players not yet retired and older than 31 are considered. Each one goes through two
        /// random gates and then a profile test that yields 0 for no wish, 1 for a wish that
        /// MettreDesJoueursALaRetraite always honours, or 2 for a wish it honours only after
        /// further draws. Any wishes produced are inserted in one batch at the end.
        /// </summary>
        public static void VerifierVolonteDepartRetraiteJoueursDebutSaison()
        {
            try
            {
                List<Joueur> joueursSansRetraite = (from u in Joueurs_Memoire.ListeJoueurs where u.EtatCivil.Retraite == 0 select u).ToList();

                List<Retraite> listeRetraites = new List<Retraite>();
                foreach (Joueur joueur in joueursSansRetraite)
                {
                    if (joueur.EtatCivil.Age > 31)
                    {
                        double moyenne = joueur.Aptitudes.Moyenne;
                        int age = joueur.EtatCivil.Age;

                        Random random = Partie_Memoire.random;

                        // Stronger and younger players get a larger range, so the draws below are
                        // less likely to land low. For example, an average of 12.4 at age 33 gives
                        // 12 + 9 = 21, and Random.Next(0, 21) is below 7 with probability 7/21.
                        // Convert.ToInt32 rounds to the nearest integer, with .5 going to the even
                        // value.
                        int testRetraite = Convert.ToInt32(moyenne) + (42 - age);
                        int val_rand = 7;
                        // The draw is skipped when the range is 1 or less. A negative maxValue
                        // would make Random.Next throw, and in that case the low-score clause of
                        // the gate below lets the player through anyway.
                        if (testRetraite > 1)
                        {
                            val_rand = random.Next(0, testRetraite);
                        }

                        // The first gate passes on a low draw, on a score of 1 or less, or for any
                        // player older than 35.
                        if ((val_rand < 7) || (testRetraite <= 1) || (age > 35))
                        {
                            int val_rand_IA = 7;
                            // This is a second, separate draw from the shared generator. Any score
                            // of 10 or less makes it always fall below 10.
                            if (testRetraite > 1)
                            {
                                val_rand_IA = random.Next(0, testRetraite);
                            }

                            // Players aged 35 or more also pass with a one-in-three chance, and
                            // players over 41 always pass. Because && binds tighter than ||, the
                            // age and random terms are grouped as written.
                            if ((val_rand_IA < 10) || (testRetraite <= 1) || ((((age >= 35) && (random.Next(0, 3) == 0))) || (age > 41)))
                            {

                                // The value stays 0 unless a branch below sets it, and 0 means no
                                // wish is stored.
                                byte test = 0;

                                // The rank is the final standing of the player's team in its
                                // championship for the current calendar year. Both retirement
                                // passes use it.
                                int champId = EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(joueur.EtatCivil.IdEquipe);
                                short classement = Classements_SVC.RechercherClassementFinalDepuisEquipeId(joueur.EtatCivil.IdEquipe, champId, System.Convert.ToInt16(Partie_Memoire.DateActuelle.Year));

                                // Weak players (age 35 or less with an average under 11, or under
                                // 37 with an average under 12) and players aged 35 or 36 whose
                                // team ranked below third get a wish. For example, age 34 with an
                                // average of 10.5 matches the first clause. One time in four the
                                // wish is firm (1), otherwise it is conditional (2).
                                if (((age <= 35) && (moyenne < 11)) || ((age < 37) && (moyenne < 12)) || ((age >= 35) && (age < 37) && (classement > 3)))
                                {
                                    if (random.Next(0, 4) == 0)
                                    {
                                        test = Convert.ToByte(1);
                                    }
                                    else
                                    {
                                        test = Convert.ToByte(2);
                                    }
                                }
                                else
                                {

                                    // Si très abîmé physiquement, ou en fin de carrière
                                    BlessureHistorique lastBlessure = Blessures_SVC.RechercherDerniereBlessureDuJoueur(joueur.EtatCivil.IdJoueur);
                                    // Only firm wishes come from this branch: ages 38 to 40 with
                                    // an average under 13, a last injury of at least 100 for
                                    // players over 35, age 37 or more with the team ranked third
                                    // or lower, or age over 41. If none of these hold, no wish is
                                    // stored.
                                    if ((age > 37) && (age < 41) && (moyenne < 13) || (((lastBlessure != null) && (age > 35) && (lastBlessure.DureeBlessure >= 100)) || (((age >= 37) && (classement > 2)) || (age > 41))))
                                    {
                                        test = Convert.ToByte(1);
                                    }
                                }

                                if (test != 0)
                                {
                                    Retraite retraite = new Retraite(joueur.EtatCivil.IdJoueur, test);
                                    listeRetraites.Add(retraite);

                                    // Only players of the user's club trigger a notice. The
                                    // IdEquipe > 0 check excludes players without a club even when
                                    // Equipe_id is 0. The wish value is passed along with message
                                    // 136.
                                    if ((joueur.EtatCivil.IdEquipe > 0) && (joueur.EtatCivil.IdEquipe == Partie_Memoire.Equipe_id))
                                    {
                                        string EndOfSentence = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                                        string Sender = joueur.EtatCivil.NomComplet;
                                        // The resource key is the base subject key plus a gender
                                        // suffix from Design_SVC. #j1 is replaced here with the
                                        // short name, whereas the other messages use the full
                                        // name.
                                        string Object = Localisation.GetStringFromResources(String.Concat("MESSAGE_SUJET_136", EndOfSentence)).Replace("#j1", joueur.EtatCivil.NomCourt);
                                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Sender, Object, 136, 0, joueur.EtatCivil.IdJoueur, test, 0, 0, 0, 0, 0, 0);
                                    }
                                }
                            }
                        }
                    }
                }

                // Existing rows are not cleared here, so new wishes are added to whatever is
                // already stored.
                if (listeRetraites.Count() > 0)
                {
                    Retraite_DAO.InsererDesDesirsDeRetraite(listeRetraites);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "Retraite_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Every stored wish is resolved. A value of 1 always retires the player. Otherwise, a team
        /// that finished first blocks retirement, second place retires the player on a coin flip,
        /// and any other case (including a lost coin flip) tries a one-in-four chance if the last
        /// injury exceeded 100, then a one-in-twenty chance. For example, second place with no long
        /// injury gives 1/2 + 1/2 × 1/20 = 0.525.
        /// </summary>
        public static void MettreDesJoueursALaRetraite()
        {
            try
            {
                Random random = Partie_Memoire.random;

                // Mise à la retraite des joueurs ayant exprimé un désir de retraite
                List<Retraite> Retraitesclubs = Retraite_DAO.RechercherTousLesDesirsDeRetraites();
                // This counts only retirements from the user's own club. Three or more in one pass
                // unlocks the HOSPICE achievement.
                int nbLA = 0;
                foreach (Retraite retraiteclubs in Retraitesclubs)
                {
                    bool RetraiteAutorisee = false;

                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(retraiteclubs.IdJoueur);
                    if (retraiteclubs.ChoixRetraite == 1)
                    {
                        RetraiteAutorisee = true;
                    }
                    else
                    {
                        // Calcul précis en fonction
                        // 1) de sa blessure
                        BlessureHistorique lastBlessure = Blessures_SVC.RechercherDerniereBlessureDuJoueur(joueur.EtatCivil.IdJoueur);

                        // 2) du classement de son équipe
                        int champId = EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(joueur.EtatCivil.IdEquipe);
                        short classement = Classements_SVC.RechercherClassementFinalDepuisEquipeId(joueur.EtatCivil.IdEquipe, champId, System.Convert.ToInt16(Partie_Memoire.DateActuelle.Year));

                        // A first-place finish leaves RetraiteAutorisee false, so a conditional
                        // wish is then dropped.
                        if (classement != 1)
                        {
                            if ((classement == 2) && (random.Next(0, 2) == 0))
                            {
                                RetraiteAutorisee = true;
                            }
                            else
                            {
                                if ((lastBlessure != null) && (lastBlessure.DureeBlessure > 100) && (random.Next(0, 4) == 0))
                                {
                                    RetraiteAutorisee = true;
                                }
                                else
                                {
                                    if (random.Next(0, 20) == 0)
                                    {
                                        RetraiteAutorisee = true;
                                    }
                                }
                            }
                        }
                    }

                    if (RetraiteAutorisee)
                    {
                        string EndOfSentence = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);

                        // envoi d'email à l'utilisateur
                        if ((Partie_Memoire.Equipe_id > 0) && (joueur.EtatCivil.IdEquipe == Partie_Memoire.Equipe_id))
                        {
                            string Sender = joueur.EtatCivil.NomComplet;
                            string Object = Localisation.GetStringFromResources(String.Concat("MESSAGE_SUJET_5019", EndOfSentence)).Replace("#j1", joueur.EtatCivil.NomComplet);
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Sender, Object, 5019, 0, (int)joueur.EtatCivil.IdJoueur, 0, 0, 0, 0, 0, 0, 0);
                            nbLA++;
                        }
                        else
                        {

                            // Check joueur suivi
                            if (JoueursSuivis_SVC.isJoueurSuivi(joueur.EtatCivil.IdJoueur))
                            {
                                string Sender = joueur.EtatCivil.NomComplet;
                                string Object = Localisation.GetStringFromResources(String.Concat("MESSAGE_SUJET_138", EndOfSentence)).Replace("#j1", joueur.EtatCivil.NomComplet);
                                Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Sender, Object, 138, 0, joueur.EtatCivil.IdJoueur, 0, 0, 0, 0, 0, 0, 0);
                            }
                        }

                        // joueur de la sélection nationale de l'utilisateur
                        if ((Partie_Memoire.EquipeNationaleId > 0) && (joueur.EtatCivil.EquipeNationaleChoisie == Partie_Memoire.EquipeNationaleId) && (Equipes_SVC.RechercherEquipeParId(Partie_Memoire.EquipeNationaleId).ListeJoueurs.Contains(joueur.EtatCivil.IdJoueur)))
                        {
                            string Sender = joueur.EtatCivil.NomComplet;
                            string Object = Localisation.GetStringFromResources(String.Concat("MESSAGE_SUJET_5019", EndOfSentence)).Replace("#j1", joueur.EtatCivil.NomComplet);
                            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Sender, Object, 5019, 0, (int)joueur.EtatCivil.IdJoueur, 0, 0, 0, 0, 0, 0, 0);
                        }

                        // Messages are sent before the retirement is applied, so they are built
                        // from the player's state before retirement.
                        Joueurs_SVC.MettreEnRetraite(joueur);
                    }
                }

                // All wishes are deleted after the loop, including refused ones. A refused player
                // can only retire in a later season if the start-of-season pass draws a new wish.
                Retraite_DAO.SupprimerTousLesDesirsDeRetraites();

                if (nbLA >= 3)
                {
                    Achievements_SVC.AjouterAchievment("HOSPICE");
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "Retraite_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Players who have not retired internationally and who have chosen a national team are
        /// handled in groups, one national team at a time. The selectable list and the national
        /// team record are looked up once per group rather than once per player.
        /// </summary>
        public static void MettreDesJoueursALaRetraiteInternationale()
        {
            try
            {
                // Les sélectionnables sont traités équipe nationale par équipe nationale
                var groupesByEquipe = (from u in Joueurs_Memoire.ListeJoueurs where u.EtatCivil.RetraiteInternationale == 0 && u.EtatCivil.EquipeNationaleChoisie > 0 select u).GroupBy(u => u.EtatCivil.EquipeNationaleChoisie).Select(u => new { EquipeNationaleChoisie = u.Key, Liste = u.ToList() }).ToList();

                Random random = Partie_Memoire.random;
                for (int cpt = 0; cpt < groupesByEquipe.Count; cpt++)
                {
                    EquipeNationale equipeNat = EquipesNationales_SVC.RechercherEquipeNationaleParId(groupesByEquipe[cpt].EquipeNationaleChoisie);
                    // This list is used only to rank each candidate by average against the others
                    // selectable for the same team.
                    List<Joueur> joueursInternationaux = EquipesNationales_SVC.RechercherTousLesJoueursSelectionnables(equipeNat, 40);
                    foreach (Joueur joueur in groupesByEquipe[cpt].Liste)
                    {
                        // Only players over 31 are considered. The check on the chosen team
                        // repeats the grouping filter.
                        if (((joueur.EtatCivil.Age > 31) && (joueur.EtatCivil.EquipeNationaleChoisie > 0)))
                        {
                            double moyenne = joueur.Aptitudes.Moyenne;
                            int age = joueur.EtatCivil.Age;

                            // The constant is 36 here, not the 42 used for club retirement, so
                            // ranges are smaller and low draws more likely. For example, an
                            // average of 14 at age 33 gives 14 + 3 = 17.
                            int testRetraite = Convert.ToInt32(moyenne) + (36 - age);
                            int val_rand = 7;
                            if (testRetraite > 1)
                            {
                                val_rand = random.Next(0, testRetraite);
                            }

                            // Every player reaching this point is over 31, so the age >= 28 clause
                            // holds and this check passes for all of them.
                            if ((val_rand < 7) || (testRetraite <= 1) || (age >= 28))
                            {
                                int val_rand_IA = 7;
                                if (testRetraite > 1)
                                {
                                    val_rand_IA = random.Next(0, testRetraite);
                                }

                                // At 35 or older this always passes. Ages 32 to 34 pass on a draw
                                // below 10 or on a one-in-three chance.
                                if ((val_rand_IA < 10) || (testRetraite <= 1) || (((age > 30) && (random.Next(0, 3) == 0)) || (age >= 35)))
                                {

                                    // For players over 31 this reduces to ages 32 to 34 with an
                                    // average under 12, or any age of 35 or more.
                                    if (((age < 30) && (moyenne < 13)) || (((age > 30) && (age < 35) && (moyenne < 12)) || (age >= 35)))
                                    {
                                        // The count uses EtatCivil.Moyenne, whereas the draws
                                        // above use Aptitudes.Moyenne.
                                        int classementDansEquipe = (from u in joueursInternationaux where u.EtatCivil.Moyenne > joueur.EtatCivil.Moyenne select u).Count();
                                        // Retirement goes ahead only when fewer than 30 selectable
                                        // players have a higher average.
                                        if (classementDansEquipe < 30)
                                        {
                                            // The notice goes to the user only when the player
                                            // chose the national team the user manages.
                                            if ((Partie_Memoire.EquipeNationaleId > 0) && (joueur.EtatCivil.EquipeNationaleChoisie == Partie_Memoire.EquipeNationaleId))
                                            {
                                                string EndOfSentence = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
                                                string Sender = joueur.EtatCivil.NomComplet;
                                                string Object = Localisation.GetStringFromResources(String.Concat("MESSAGE_SUJET_5020", EndOfSentence)).Replace("#j1", joueur.EtatCivil.NomComplet);
                                                Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Sender, Object, 5020, 0, joueur.EtatCivil.IdJoueur, 0, 0, 0, 0, 0, 0, 0);
                                            }

                                            // The flag is set on the in-memory player before it is
                                            // persisted, so later filters on
                                            // RetraiteInternationale == 0 skip this player.
                                            joueur.EtatCivil.RetraiteInternationale = Convert.ToByte(1);
                                            Joueurs_DAO.MettreLeJoueurALaRetraiteInternationale(joueur);

                                            // Retrait de la sélection s'il y figure
                                            if ((equipeNat != null) && (equipeNat.ListeJoueurs.Contains(joueur.EtatCivil.IdJoueur)))
                                            {
                                                EquipesNationales_SVC.RetirerUnJoueurDeLaSelection(joueur.EtatCivil.IdJoueur, equipeNat);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "Retraite_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Targets every person not yet retired and aged 80 or more. The cast to HumanBeing throws
        /// for any entry that is not one, and because the catch sits outside the loop, that stops
        /// the whole pass.
        /// </summary>
        public static void MettreVieuxCoachsALaRetraite()
        {
            try
            {
                List<Person> coachsPasEnRetraite = (from u in Persons_Memoire.ListPersons where u.Retraite == 0 && ((HumanBeing)u).Age >= 80 select u).ToList();
                foreach (Person coach in coachsPasEnRetraite)
                {
                    // The team ids are kept in locals so the successor can be placed in the same
                    // club and national team after the coach is released below.
                    int idEquipe = coach.EquipeId;
                    int idEquipeNat = coach.EquipeNationaleId;

                    // The coach is released separately from the club and from the national team,
                    // since a coach can hold both posts.
                    if (coach.EquipeId > 0)
                    {
                        Contrats_SVC.LibererPerson(coach, coach.EquipeId);
                    }

                    if (coach.EquipeNationaleId > 0)
                    {
                        Contrats_SVC.LibererPerson(coach, coach.EquipeNationaleId);
                    }

                    // The user's own coach is replaced by a generated son, so the user is never
                    // left without a coach.
                    if (coach.IdPerson == Partie_Memoire.Coach_id)
                    {

                        // Ajout du fils du coach en tant que coach principal
                        Random random = Partie_Memoire.random;
                        // The son is 30 to 39 years old, since the upper bound of Random.Next is
                        // exclusive. Capping the day at 28 gives a valid date in every month.
                        DateTime dateNaissanceFilsCoach = new DateTime((Partie_Memoire.DateActuelle.Year - random.Next(30, 40)), random.Next(1, 13), random.Next(1, 29));
                        string prenomFils = ((HumanBeing)coach).Prenom + " Junior";
                        int age = Utils.CalculAge(dateNaissanceFilsCoach.Day, dateNaissanceFilsCoach.Month, dateNaissanceFilsCoach.Year, Partie_Memoire.DateActuelle);

                        // The son is built from the retiring coach together with his surname, the
                        // "Junior" first name and both saved team ids.
                        Person pFils = new Person(coach, ((HumanBeing)coach).Nom, prenomFils, dateNaissanceFilsCoach, age, idEquipe, idEquipeNat);
                        Persons_SVC.AddPerson(pFils);

                        if (idEquipe > 0)
                        {
                            // Each contract runs two years from today at 2000. The club and
                            // national contracts differ only in their final argument, 0 and 1.
                            // Each contract is persisted before the son is added to the team.
                            ContratPerson contratCoachPrincipal = new ContratPerson(pFils.IdPerson, idEquipe, Partie_Memoire.DateActuelle, (Partie_Memoire.DateActuelle).AddYears(2), 2000, 0, Partie_Memoire.DateActuelle, 0, 0, 0, JobType.Unknown, 0);
                            Contrats_SVC.PersistContratPerson(contratCoachPrincipal);
                            Persons_SVC.AddPersonInTeam(idEquipe, pFils, contratCoachPrincipal);
                        }

                        if (idEquipeNat > 0)
                        {
                            ContratPerson contratCoachNational = new ContratPerson(pFils.IdPerson, idEquipeNat, Partie_Memoire.DateActuelle, (Partie_Memoire.DateActuelle).AddYears(2), 2000, 0, Partie_Memoire.DateActuelle, 0, 0, 0, JobType.Unknown, 1);
                            Contrats_SVC.PersistContratPerson(contratCoachNational);
                            Persons_SVC.AddPersonInTeam(idEquipeNat, pFils, contratCoachNational);
                        }

                        string EndOfSentence = Design_SVC.RechercherStringSexe(((HumanBeing)coach).Sexe);
                        string Sender = ((HumanBeing)coach).NomComplet;
                        string Object = Localisation.GetStringFromResources(String.Concat("MESSAGE_SUJET_5021", EndOfSentence)).Replace("#c1", ((HumanBeing)coach).NomComplet);
                        // The message carries both the retiring coach's id and the son's id.
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Sender, Object, 5021, 0, coach.IdPerson, pFils.IdPerson, 0, 0, 0, 0, 0, 0);
                    }

                    // Every coach selected above is flagged and persisted as retired, including
                    // the user's coach after the successor is in place.
                    coach.Retraite = Convert.ToByte(1);
                    Persons_DAO.RetireSomeone(coach);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, "Retraite_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }
    }
}
