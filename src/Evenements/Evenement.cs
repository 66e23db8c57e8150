/*
 * Keeps the game's scheduled events, stored in the SQLite table DYN_evenement, in step with the
 * shared in-memory list Evenements_Memoire.ListeEvenements. ChargerEvenements fills that list,
 * turning each row into an Evenement through the reader constructor, which maps the stored
 * function name to a FonctionEvenement object. The static search and delete methods all work on
 * that list, so they see only what was loaded or added afterwards. Persist writes one event back,
 * inserting it when it has no id yet and updating it otherwise. Load, construction, Persist and
 * changerAnneeCalendrier log exceptions through Monitoring instead of letting them escape.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibTRANSVERSE;
using LibTRANSVERSE.Helper;
using LibMEMOIRE.Partie;
using LibMEMOIRE.Evenements;
using LibBDD;
using LibMETIER.Evenements;

namespace LibSVC.Evenements
{
    /// <summary>
    /// An event pairs a date held as separate day, month and year fields with a FonctionEvenement
    /// and up to nine integer arguments plus one string argument, whose meaning depends on the
    /// function.
    /// </summary>
    public class Evenement : IEvenement
    {
        #region proprietes Serialisables

        const string nomClasse = "Evenement";

        #region C#/SQLite

        public static void ChargerEvenements(SQLiteConnection connev)
        {
            try
            {
                // Assigning a fresh list drops any events already in memory, so a second call
                // reloads the events instead of appending duplicates; code still holding the old
                // list will not see the new events.
                Evenements_Memoire.ListeEvenements = new List<IEvenement>();

                // Only events whose year is the current game year or later are loaded; rows from
                // earlier years stay in the table but never reach memory, so the searches below
                // cannot find them.
                using (SQLiteCommand cmd = new SQLiteCommand("SELECT * FROM DYN_evenement WHERE date_annee>=" + Partie_Memoire.DateActuelle.Year.ToString(), connev))
                {
                        using (var r = cmd.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            // Each row is turned into an event by the reader constructor, which
                            // itself catches conversion errors, so a bad row is still added with
                            // partly filled fields.
                            Evenements_Memoire.ListeEvenements.Add(new Evenement(r));
                        }

                        r.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // An error here leaves the list holding the rows read before the failure.
                Monitoring.Exception(e, "Memoire_service, ChargerEvenements, ");
            }

        }

        /// <summary>
        /// Passes every field unchanged to the base constructor; this is the path for events
        /// created in code, which start with Id 0 until Persist stores them.
        /// </summary>
        public Evenement(int _id, byte _date_jour, byte _date_mois, short _date_annee, FonctionEvenement _fonction, int _arg_id, int _arg_id2, int _arg_id3, int _arg_id4, int _arg_id5, int _arg_id6, int _arg_id7, int _arg_id8, int _arg_id9, string _arg_id10)
            : base(_id, _date_jour, _date_mois, _date_annee, _fonction, _arg_id, _arg_id2, _arg_id3, _arg_id4, _arg_id5, _arg_id6, _arg_id7, _arg_id8, _arg_id9, _arg_id10)
        {
        } 

        public Evenement(SQLiteDataReader r)
        {
            try
            {
                // The function object is resolved before the other columns; a name the switch
                // below does not know gives a null Fonction.
                Fonction = RetourneFonctionEvenementDepuisNom(Convert.ToString(r["fonction"]));
                Id = Convert.ToInt32(r["id"]);
                Date_jour = Convert.ToByte(r["date_jour"]);
                Date_mois = Convert.ToByte(r["date_mois"]);
                Date_annee = Convert.ToInt16(r["date_annee"]);
                Arg_id = Convert.ToInt32(r["arg_id"]);
                Arg_id2 = Convert.ToInt32(r["arg_id2"]);
                Arg_id3 = Convert.ToInt32(r["arg_id3"]);
                Arg_id4 = Convert.ToInt32(r["arg_id4"]);
                Arg_id5 = Convert.ToInt32(r["arg_id5"]);
                Arg_id6 = Convert.ToInt32(r["arg_id6"]);
                Arg_id7 = Convert.ToInt32(r["arg_id7"]);
                Arg_id8 = Convert.ToInt32(r["arg_id8"]);
                Arg_id9 = Convert.ToInt32(r["arg_id9"]);
                // arg_id10 is the only text argument; the nine others are read as 32-bit integers.
                Arg_id10 = Convert.ToString(r["arg_id10"]);
            }
            catch (Exception e)
            {
                // The object is still created when a column fails to convert: fields read before
                // the failure keep their values and later ones keep their defaults, so for example
                // an Id that was not read yet stays 0.
                Monitoring.Exception(e, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod(".ctor"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Builds a new FonctionEvenement instance on each call, so two events with the same stored
        /// name never share a function object.
        /// </summary>
        private FonctionEvenement RetourneFonctionEvenementDepuisNom(string nom)
        {
            // The match is exact and case-sensitive, and the stored names mix underscore,
            // camelCase and PascalCase forms, so a row must hold exactly one of these strings; for
            // example "Calendrier" would not match "calendrier".
            switch (nom)
            {
                case "calendrier":
                    return new CreerCalendrier();
                case "calendrier_competition":
                    return new CreerCalendrierCompetition();
                case "nouveau_rapport_observation":
                    return new NouveauRapportObservation();
                case "fin_rapport_observation":
                    return new FinRapportObservation();
                case "choisir_contrat":
                    return new ChoisirContrat();
                case "choisir_contrat_coach":
                    return new ChoisirContratCoach();
                case "rapport_espoir_fin":
                    return new RapportFinEspoir();
                case "espoir_choix":
                    return new EspoirChoix();
                case "verifyplayoff":
                    return new VerifierPlayoff();
                case "simuagrandissementsallebudgetinsufisant":
                    return new SimuAgrandissementSalleBudgetInsufisant();
                case "simuagrandissementsalleaccepte":
                    return new SimuAgrandissementSalleAccepte();
                case "simuagrandissementsallerefuse":
                    return new SimuAgrandissementSalleRefuse();
                case "choisir_transfert":
                    return new ChoisirTransfert();
                case "choisir_pret":
                    return new ChoisirPret();
                case "fin_envoi_offres_transfert":
                    return new FinEnvoiOffresTransfert();
                case "limite_reponse_transfert":
                    return new LimiteReponseTransfert();
                case "limite_reponse_pret":
                    return new LimiteReponsePret();
                case "limite_envoi_contrat":
                    return new LimiteEnvoiContrat();
                case "limite_envoi_contrat_staff":
                    return new LimiteEnvoiContratStaff();
                case "choisir_trade":
                    return new ChoisirTrade();
                case "envoyer_postulation":
                    return new EnvoyerPostulation();
                case "pronostic":
                    return new Pronostic();
                case "GenererTirageAuSortDraft":
                    return new GenererTirageAuSortDraft();
                case "GenererJoueursInscritsALaDraft":
                    return new GenererJoueursInscritsALaDraft();
                case "SimulerLaDraft":
                    return new SimulerLaDraft();
                case "SupprimerEvenements":
                    return new SupprimerEvenements();
                case "ajouterLesClassementsNonJouables":
                    return new AjouterLesClassementsNonJouables();
                case "reunion_equipe_nationale":
                    return new ReunionEquipeNationale();
                case "fin_equipe_nationale":
                    return new FinEquipeNationale();
                case "finDeModificationDesObjectifs":
                    return new FinDeModificationDesObjectifs();
                case "faireLeRecrutementDesEquipesNonJouables":
                    return new FaireLeRecrutementDesEquipesNonJouables();
                case "fin_phase":
                    return new FinPhase();
                case "fin_tour_phase":
                    return new FinTourPhase();
                case "messages_draft_probables_milieu":
                    return new EnvoyerDesMessagesSurLesJoueursProbablesALaDraftMilieuDeSaison();
                case "retourDeVacances":
                    return new RetourDeVacances();
                case "finDesTravaux":
                    return new FinDesTravaux();
                case "recrutementCoachSelectionsNationales":
                    return new RecrutementCoachSelectionsNationales();
                case "validerLaSelectionNationale":
                    return new ValiderLaSelectionNationale();
                case "fin_periode_scout":
                    return new FinDePeriodeDeScout();
                case "nouveau_rapport_observation_pays":
                    return new NouveauRapportObservationPays();
                case "competitionJouableAPartirDeLaSaisonProchaine":
                    return new PasserUneCompetitionJouable();
                case "competitionNonJouableAPartirDeLaSaisonProchaine":
                    return new PasserUneCompetitionNonJouable();
                case "forcerLesTradesPourLesEquipesNBA":
                    return new ForcerLesTradesPourLesEquipesNBA();
                case "forcerLeRenouvellementDesJoueurs":
                    return new ForcerLeRenouvellementDesJoueurs();
                // Any unlisted name, including an empty string, ends up here.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Writes this event to DYN_evenement and, for a new event, gives it the id the database
        /// assigned, so later calls update the same row.
        /// </summary>
        public override void Persist()
        {
            try
            {
                // Item1 is the connection used for the command and Item2 says whether this method
                // must close it when done.
                DatabaseInfos infos = Connexion_Bdd.getCurrentSQLiteConnection();

                // An Id of 0 marks an event that has never been stored.
                if (Id == 0)
                {
                    // The dates and the nine integer arguments are written into the SQL text as
                    // numbers, while the function name and arg_id10, the two strings, are bound as
                    // the @fonction and @a10 parameters.
                    SQLiteCommand c = new SQLiteCommand("INSERT INTO DYN_evenement (date_jour, date_mois, date_annee, fonction, arg_id, arg_id2, arg_id3, arg_id4, arg_id5, arg_id6, arg_id7, arg_id8, arg_id9, arg_id10) " +
                                " VALUES(" + Date_jour.ToString() + ", " + Date_mois.ToString() + ", " + Date_annee.ToString() + ", @fonction," + Arg_id.ToString() + ", " + Arg_id2.ToString() + ", " + Arg_id3.ToString() + "," + Arg_id4.ToString() + "," + Arg_id5.ToString() + "," + Arg_id6.ToString() + "," + Arg_id7.ToString() + "," + Arg_id8.ToString() + "," + Arg_id9.ToString() + ",@a10)", infos.Item1);

                    using(c)
                    {  
                        c.Prepare();
                        SQLiteParameter fonctionParameter = new SQLiteParameter("@fonction", System.Data.DbType.String);
                        fonctionParameter.Value = Fonction.Nom;
                        c.Parameters.Add(fonctionParameter);
                        SQLiteParameter A10Parametre = new SQLiteParameter("@a10", System.Data.DbType.String);
                        A10Parametre.Value = Arg_id10;
                        c.Parameters.Add(A10Parametre);
                        c.ExecuteNonQuery();
                        // The same command, and so the same connection, is reused right after the
                        // insert because last_insert_rowid reports the last row inserted on that
                        // connection; the resulting Id sends every later Persist call of this
                        // object down the update branch.
                        c.CommandText = "select last_insert_rowid()";
                        Id = Convert.ToInt32(c.ExecuteScalar());
                    }
                }
                else
                {
                    // Rewrites every column of the row whose id matches, so the row always ends up
                    // matching the object's current fields.
                    using (SQLiteCommand c = new SQLiteCommand("UPDATE DYN_evenement SET date_jour=" + Date_jour.ToString() + ", date_mois=" + Date_mois.ToString() + ", date_annee=" + Date_annee.ToString() + ", fonction=@fonction, arg_id=" + Arg_id.ToString() + ", arg_id2=" + Arg_id2.ToString() + ", arg_id3=" + Arg_id3.ToString() + ", arg_id4=" + Arg_id4.ToString() + ", arg_id5=" + Arg_id5.ToString() + ", arg_id6=" + Arg_id6.ToString() + ", arg_id7=" + Arg_id7.ToString() + ", arg_id8=" + Arg_id8.ToString() + ", arg_id9=" + Arg_id9.ToString() + ", arg_id10=@a10 WHERE id=" + Id.ToString(), infos.Item1))
                    {
                        c.Prepare();
                        SQLiteParameter fonctionParameter = new SQLiteParameter("@fonction", System.Data.DbType.String);
                        fonctionParameter.Value = Fonction.Nom;
                        c.Parameters.Add(fonctionParameter);
                        SQLiteParameter A10Parametre = new SQLiteParameter("@a10", System.Data.DbType.String);
                        A10Parametre.Value = Arg_id10;
                        c.Parameters.Add(A10Parametre);
                        c.ExecuteNonQuery();
                    }
                }

                // The connection is closed only when Item2 asks for it, leaving a shared
                // connection open for other callers.
                if (infos.Item2)
                    infos.Item1.Close();
            }
            catch (Exception e)
            {
                // An error is logged and not rethrown, so the caller cannot tell from the return
                // whether the row was written; on a failed insert Id stays 0.
                Monitoring.Exception(e, GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("Persist"), Partie_Memoire.DateActuelle);
            }

        }

        #endregion

        #endregion

        #region méthodes

        /// <summary>
        /// Like every search below, this scans the whole in-memory list, returns a new list the
        /// caller may change without touching the shared one, and returns an empty list when
        /// nothing matches.
        /// </summary>
        public static List<IEvenement> rechercherEvenementsParFonction(string fonction)
        {
            return Evenements_Memoire.ListeEvenements.Where(e => e.Fonction.Nom == fonction).ToList();
        }

        public static List<IEvenement> rechercherEvenementsParArgIdEtFonction(string fonction, int arg_id)
        {
            // Both conditions must hold; for example ("pronostic", 7) keeps only pronostic events
            // whose first argument is 7.
            return Evenements_Memoire.ListeEvenements.Where(e => e.Arg_id == arg_id).Where(e => e.Fonction.Nom == fonction).ToList();
        }

        public static List<IEvenement> rechercherEvenementsParArgIdEtFonctionEtDate(string fonction, int arg_id, int date_jour, int date_mois, int date_annee)
        {
            // Requires an exact match on day, month and year as well as on the function and the
            // first argument.
            return Evenements_Memoire.ListeEvenements.Where(e => e.Date_jour == date_jour).Where(e => e.Date_mois == date_mois).Where(e => e.Date_annee == date_annee).Where(e => e.Fonction.Nom == fonction).Where(e => e.Arg_id == arg_id).ToList();
        }

        public static List<IEvenement> rechercherEvenementsParArgId12EtFonctionEtDate(string fonction, int arg_id, int arg_id2, int date_jour, int date_mois, int date_annee)
        {
            return Evenements_Memoire.ListeEvenements.Where(e => e.Date_jour == date_jour).Where(e => e.Date_mois == date_mois).Where(e => e.Date_annee == date_annee).Where(e => e.Fonction.Nom == fonction).Where(e => e.Arg_id == arg_id && e.Arg_id2 == arg_id2).ToList();
        }

        public static List<IEvenement> rechercherEvenementsParArgId2EtFonction(string fonction, int arg_id2)
        {
            return Evenements_Memoire.ListeEvenements.Where(e => e.Arg_id2 == arg_id2).Where(e => e.Fonction.Nom == fonction).ToList();
        }

        public static List<IEvenement> rechercherEvenementsParArgId1234EtFonction(string fonction, int arg_id, int arg_id2, int arg_id3, int arg_id4)
        {
            // All four integer arguments and the function name must match; the other arguments are
            // ignored.
            return Evenements_Memoire.ListeEvenements.Where(e => e.Arg_id2 == arg_id2).Where(e => e.Arg_id == arg_id).Where(e => e.Arg_id3 == arg_id3).Where(e => e.Arg_id4 == arg_id4).Where(e => e.Fonction.Nom == fonction).ToList();
        }

        public static List<IEvenement> rechercherEvenementsParArgId123EtFonction(string fonction, int arg_id, int arg_id2, int arg_id3)
        {
            return Evenements_Memoire.ListeEvenements.Where(e => e.Arg_id2 == arg_id2).Where(e => e.Arg_id == arg_id).Where(e => e.Arg_id3 == arg_id3).Where(e => e.Fonction.Nom == fonction).ToList();
        }

        public static List<IEvenement> rechercherEvenementsParArgId12EtFonction(string fonction, int arg_id, int arg_id2)
        {
            return Evenements_Memoire.ListeEvenements.Where(e => e.Fonction.Nom == fonction).Where(e => e.Arg_id2 == arg_id2 && e.Arg_id == arg_id).ToList();
        }

        public static List<IEvenement> rechercherEvenementsParArgId4EtFonction(string fonction, int arg_id4)
        {
            return Evenements_Memoire.ListeEvenements.Where(e => e.Arg_id4 == arg_id4).Where(e => e.Fonction.Nom == fonction).ToList();
        }

        /// <summary>
        /// Returns the first event in list order with this id; First throws
        /// InvalidOperationException when none matches, so callers must be sure the id is loaded.
        /// </summary>
        public static IEvenement rechercherEvenementsParId(int id)
        {
            return Evenements_Memoire.ListeEvenements.Where(e => e.Id == id).First();
        }

        public static void supprimerEvenementsParArgIdEtFonction(string fonction, int arg_id)
        {
            // ToList takes a snapshot before the loop, so removals made by SupprimerEvenement do
            // not disturb the enumeration.
            foreach (IEvenement e in Evenements_Memoire.ListeEvenements.Where(e => e.Arg_id == arg_id && e.Fonction.Nom == fonction).ToList())
            {                                
                Evenements_SVC.SupprimerEvenement(e);
            }
        }

        public static void supprimerEvenementsParArgId1234EtFonction(string fonction, int arg_id, int arg_id2, int arg_id3, int arg_id4)
        {
            // Removes only events matching all four integer arguments and the function name at
            // once.
            foreach (IEvenement e in Evenements_Memoire.ListeEvenements.Where(e => e.Arg_id == arg_id).Where(e => e.Arg_id2 == arg_id2).Where(e => e.Arg_id3 == arg_id3).Where(e => e.Arg_id4 == arg_id4).Where(e => e.Fonction.Nom == fonction).ToList())
            {       
                Evenements_SVC.SupprimerEvenement(e);
            }
        }

        public static void supprimerEvenementsParArgIdEtArgId2EtFonction(string fonction, int arg_id, int arg_id2)
        {
            foreach (IEvenement e in Evenements_Memoire.ListeEvenements.Where(e => e.Arg_id == arg_id).Where(e => e.Arg_id2 == arg_id2).Where(e => e.Fonction.Nom == fonction).ToList())
            {       
                Evenements_SVC.SupprimerEvenement(e);
            }
        }

        public static void supprimerEvenementsParArgId2EtFonction(string fonction, int arg_id2)
        {
            foreach (IEvenement e in Evenements_Memoire.ListeEvenements.Where(e => e.Arg_id2 == arg_id2).Where(e => e.Fonction.Nom == fonction).ToList())
            {       
                Evenements_SVC.SupprimerEvenement(e); 
                // Besides the call above, this method also removes the event from the in-memory
                // list itself.
                Evenements_Memoire.ListeEvenements.Remove(e);
            }
        }

        public static void supprimerEvenementsParArgId123EtFonction(string fonction, int arg_id, int arg_id2, byte arg_id3)
        {
            // The byte arg_id3 is widened to int for the comparison, so only argument values 0 to
            // 255 can be passed here.
            foreach (IEvenement e in Evenements_Memoire.ListeEvenements.Where(e => e.Arg_id2 == arg_id2 && e.Arg_id == arg_id && e.Arg_id3 == arg_id3).Where(e => e.Fonction.Nom == fonction).ToList())
            {       
                Evenements_SVC.SupprimerEvenement(e);
                Evenements_Memoire.ListeEvenements.Remove(e);
            }
        }

        public static void supprimerEvenementsParArgId2ArgId3EtFonction(string fonction, int arg_id2, int arg_id3)
        {
            // Arg_id is not part of the filter here; only the second and third arguments and the
            // function name are compared.
            foreach (IEvenement e in Evenements_Memoire.ListeEvenements.Where(e => e.Arg_id2 == arg_id2 && e.Arg_id3 == arg_id3).Where(e => e.Fonction.Nom == fonction).ToList())
            {       
                Evenements_SVC.SupprimerEvenement(e);
                Evenements_Memoire.ListeEvenements.Remove(e);
            }
        }

        public static void supprimerEvenementsParArgId13EtFonction(string fonction, int arg_id, byte arg_id3)
        {
            // Matches on the first and third arguments and the function name, removing each match
            // both through Evenements_SVC and from the list.
            foreach (IEvenement e in Evenements_Memoire.ListeEvenements.Where(e => e.Arg_id == arg_id && e.Arg_id3 == arg_id3).Where(e => e.Fonction.Nom == fonction).ToList())
            {       
                Evenements_SVC.SupprimerEvenement(e); 
                Evenements_Memoire.ListeEvenements.Remove(e);
            }
        }

        public static void supprimerEvenementsParDateAntérieure(string fonction, DateTime date)
        {
            // Selects every event whose Date is strictly earlier than date; an event dated exactly
            // on date is kept.
            foreach (IEvenement e in Evenements_Memoire.ListeEvenements.Where(e => e.Date < date).ToList())
            {                
                Evenements_SVC.SupprimerEvenement(e);
            }
        }

        /// <summary>
        /// Moves each calendar event to year Am and stores the change at once through Persist.
        /// </summary>
        public static void changerAnneeCalendrier(int Am, SQLiteConnection connev)
        {
            try
            {
                for (int i = 0; i < Evenements_Memoire.ListeEvenements.Count; i++)
                {
                    // Unlike the searches, this compare ignores case, so "Calendrier" and
                    // "calendrier" both count.
                    if (Evenements_Memoire.ListeEvenements[i].Fonction.Nom.ToLower() == "calendrier")
                    {
                        // The cast to short keeps the year in the Date_annee type, e.g. Am = 2025
                        // becomes 2025.
                        Evenements_Memoire.ListeEvenements[i].Date_annee = (short)Am;
                        Evenements_Memoire.ListeEvenements[i].Persist();
                    }
                }
            }
            catch (Exception e)
            {
                // A failure stops the loop, so events before the failing one keep the new year
                // while later ones keep the old one.
                Monitoring.Exception(e, "Evenement > " + MethodInfoHelper.GetCurrentMethod("changerAnneeCalendrier"), Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        #region recherche d'événements

        /// <summary>
        /// All three date parts must match, so (14, 3, 2025) returns only the events of 14 March
        /// 2025.
        /// </summary>
        public static List<IEvenement> rechercherEvenementsParDate(int date_jour, int date_mois, int date_annee)
        {
            return Evenements_Memoire.ListeEvenements.Where(e => e.Date_annee == date_annee).Where(e => e.Date_jour == date_jour).Where(e => e.Date_mois == date_mois).ToList();
        }

        /// <summary>
        /// The day is ignored, so (3, 2025) returns every event in March 2025.
        /// </summary>
        public static List<IEvenement> rechercherEvenementsParDate(int date_mois, int date_annee)
        {
            return Evenements_Memoire.ListeEvenements.Where(e => e.Date_annee == date_annee).Where(e => e.Date_mois == date_mois).ToList();
        }

        /// <summary>
        /// Returns every loaded event of the given year, whatever its day and month.
        /// </summary>
        public static List<IEvenement> rechercherEvenementsParDate(int date_annee)
        {
            return Evenements_Memoire.ListeEvenements.Where(e => e.Date_annee == date_annee).ToList();
        }

        #endregion
    }
}
