using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibMETIER.Competitions.Regles;
using LibMETIER.Contrats;
using LibMETIER.Contrats.ContratsNBA;
using LibMETIER.Humains;

namespace LibDAO.Contrats
{
    /// <summary>
    /// Player contracts (table DYN_contrat) and coach/staff contracts (table DYN_contrat_person): offers, signed
    /// contracts waiting to start, contracts in force and archived ones, told apart by the accepte column.
    /// Dates are kept in debut_/fin_/emission_ jour, mois, annee columns.
    /// </summary>
    public static class Contrats_DAO
    {
        // States of the accepte column.
        private static byte EnVigueur => (byte)QueryAccepte.ValidateContract;
        private static byte Termine => (byte)QueryAccepte.ClubTerminateContract_GivePlayerFreedom;
        private static byte EnReflexion => (byte)QueryAccepte.EnvoyerEnvoyerContrat_EnReflexion;
        private static byte SigneAVenir => (byte)QueryAccepte.ContractInProgress;
        /// <summary>Offer tied to a transfer bid.</summary>
        private const byte OFFRE_TRANSFERT = 3;
        /// <summary>Offer refused by the player, kept until the next month.</summary>
        private const byte REFUSE = 5;

        // The day/month/year columns as seconds, the unit of the DateTime parameters (Requete.DateVersEntier).
        private const string DEBUT = "CAST(strftime('%s', printf('%04d-%02d-%02d', debut_annee, debut_mois, debut_jour)) AS INTEGER)";
        private const string FIN = "CAST(strftime('%s', printf('%04d-%02d-%02d', fin_annee, fin_mois, fin_jour)) AS INTEGER)";
        private const string EMISSION = "CAST(strftime('%s', printf('%04d-%02d-%02d', emission_annee, emission_mois, emission_jour)) AS INTEGER)";
        private const string OFFRES = "accepte IN (@en_reflexion, @offre_transfert)";

        /// <summary>The accepte states as parameters, added to every query.</summary>
        private static Dictionary<string, object> P(object parametres = null)
        {
            return Requete.Parametres(parametres, new { en_vigueur = EnVigueur, termine = Termine, en_reflexion = EnReflexion,
                signe = SigneAVenir, offre_transfert = OFFRE_TRANSFERT, refuse = REFUSE });
        }

        /// <summary>Player contract of the class matching its type (youth, medical joker, NBA kinds or simple).</summary>
        private static ContratJoueur LireContratJoueur(SQLiteDataReader r)
        {
            byte type = Convert.ToByte(r["type_contrat"]);
            ContratJoueur contrat;
            switch (type)
            {
                case (byte)TypeContrat.Espoir:
                    contrat = new ContratJoueurEspoir(0, 0, 0, DateTime.MinValue, 0, 0, 0, 0, 0, DateTime.MinValue, 0, type);
                    break;
                case (byte)TypeContrat.PigisteMedical:
                    contrat = new ContratJoueurPigisteMedical { IdJoueurBlesse = Convert.ToInt32(r["id_joueur_blesse"]) };
                    break;
                case (byte)TypeContrat.NBA_Normal: contrat = new Contrat_Normal_AncienJoueur(); break;
                case (byte)TypeContrat.NBA_Espoir: contrat = new Contrat_Normal_NouveauJoueur(); break;
                case (byte)TypeContrat.NBA_Superstar: contrat = new Contrat_Superstar(); break;
                case (byte)TypeContrat.NBA_Rose: contrat = new Contrat_RoseRule(); break;
                case (byte)TypeContrat.NBA_Designed: contrat = new Contrat_Designated_Player(); break;
                case (byte)TypeContrat.NBA_Rookie: contrat = new Contrat_Rookie_scale(); break;
                default: contrat = new ContratJoueurSimple(); break;
            }
            LireContrat(r, contrat);
            contrat.Id_joueur = Convert.ToInt32(r["id_joueur"]);
            contrat.IdBesoinAssocie = Convert.ToInt32(r["id_besoin"]);
            contrat.TypeContrat = type;
            contrat.TypeException = Convert.ToByte(r["type_exception"]);
            contrat.Statut = Convert.ToByte(r["statut"]);
            contrat.Responsabilite = Convert.ToByte(r["responsabilite"]);
            contrat.Promesse = Convert.ToByte(r["promesse"]);
            contrat.Augmentation_annuelle = Convert.ToSingle(r["augmentation_annuelle"]);
            if (contrat is ContratJoueurSimple simple)
            {
                simple.Voiture = Requete.Booleen(r["voiture"]);
                simple.Logement = Requete.Booleen(r["logement"]);
                simple.Clause_liberatoire = Convert.ToInt32(r["clause_liberatoire"]);
                simple.Liberation_non_qualification_europe = Requete.Booleen(r["liberation_non_qualification_europe"]);
                simple.Liberation_relegation = Requete.Booleen(r["liberation_relegation"]);
            }
            return contrat;
        }

        private static ContratPerson LireContratPerson(SQLiteDataReader r)
        {
            var contrat = new ContratPerson(Convert.ToInt32(r["id_person"]), 0, DateTime.MinValue, DateTime.MinValue, 0, 0, DateTime.MinValue,
                0, 0, 0, (JobType)Convert.ToByte(r["job_type"]), Convert.ToByte(r["type_contrat"]));
            LireContrat(r, contrat);
            return contrat;
        }

        private static void LireContrat(SQLiteDataReader r, Contrat contrat)
        {
            contrat.Id = Convert.ToInt32(r["id"]);
            contrat.Id_equipe = Convert.ToInt32(r["id_equipe"]);
            contrat.Accepte = Convert.ToByte(r["accepte"]);
            contrat.TypeNegociation = Convert.ToByte(r["type_negociation"]);
            contrat.Salaire = Convert.ToInt32(r["salaire"]);
            contrat.Prime = Convert.ToInt32(r["prime"]);
            contrat.Victoire_championnat = Convert.ToInt32(r["victoire_championnat"]);
            contrat.Victoire_coupe = Convert.ToInt32(r["victoire_coupe"]);
            contrat.DateDebutContrat = Requete.Date(r["debut_jour"], r["debut_mois"], r["debut_annee"]);
            contrat.DateFinContrat = Requete.Date(r["fin_jour"], r["fin_mois"], r["fin_annee"]);
            contrat.DateEmissionContrat = Requete.Date(r["emission_jour"], r["emission_mois"], r["emission_annee"]);
        }

        private static List<ContratJoueur> Joueurs(string where, object parametres = null)
        {
            return Requete.Lire("SELECT * FROM DYN_contrat WHERE " + where, P(parametres), LireContratJoueur);
        }

        private static ContratJoueur Joueur(string where, object parametres = null)
        {
            return Joueurs(where + " LIMIT 1", parametres).FirstOrDefault();
        }

        private static List<ContratPerson> Persons(string where, object parametres = null)
        {
            return Requete.Lire("SELECT * FROM DYN_contrat_person WHERE " + where, P(parametres), LireContratPerson);
        }

        private static ContratPerson Person(string where, object parametres = null)
        {
            return Persons(where + " LIMIT 1", parametres).FirstOrDefault();
        }

        public static ContratJoueur RechercherContratJoueurById(int id_contrat)
        {
            return Joueur("id=@id", new { id = id_contrat });
        }

        /// <summary>The player's contract in force (the latest started if several).</summary>
        public static ContratJoueur RechercherContratJoueurEnCours(int id_joueur)
        {
            return Joueur("id_joueur=@id_joueur AND accepte=@en_vigueur ORDER BY " + DEBUT + " DESC, id DESC", new { id_joueur });
        }

        /// <summary>The last contract the player actually played under (in force or closed), latest start first.</summary>
        public static ContratJoueur RechercherDernierContratEffectif(int id_joueur)
        {
            return Joueur("id_joueur=@id_joueur AND accepte IN (@en_vigueur, @termine) ORDER BY " + DEBUT + " DESC, id DESC", new { id_joueur });
        }

        /// <summary>Contract the player signed that has not started yet.</summary>
        public static ContratJoueur RechercherFuturContratJoueurSigne(int id_joueur)
        {
            return Joueur("id_joueur=@id_joueur AND accepte=@signe ORDER BY " + DEBUT, new { id_joueur });
        }

        /// <summary>Signed contracts that start on or before the given date.</summary>
        public static List<ContratJoueur> RechercherFuturContratJoueurSigne(DateTime date)
        {
            return Joueurs("accepte=@signe AND " + DEBUT + "<=@date ORDER BY " + DEBUT, new { date });
        }

        /// <summary>Contracts in force whose yearly raise is set.</summary>
        public static List<ContratJoueur> RechercherContratsAugmentationSalaire()
        {
            return Joueurs("accepte=@en_vigueur AND augmentation_annuelle>0");
        }

        /// <summary>Contracts in force that end on or before the given date, loan contracts left out (the loan's end closes them).</summary>
        public static List<ContratJoueur> RechercherContratsFinis(DateTime date)
        {
            return Joueurs("accepte=@en_vigueur AND fin_annee>0 AND " + FIN + "<=@date AND type_contrat<>@pret", new { date, pret = (byte)TypeContrat.Transfert });
        }

        /// <summary>Contracts in force of the team.</summary>
        public static List<ContratJoueur> RechercherContratsEquipe(int id_equipe)
        {
            return Joueurs("id_equipe=@id_equipe AND accepte=@en_vigueur", new { id_equipe });
        }

        /// <summary>Contracts of the team in force or signed to start later.</summary>
        public static List<ContratJoueur> RechercherContratsEquipeEffectifsEtDejaSignes(int id_equipe)
        {
            return Joueurs("id_equipe=@id_equipe AND accepte IN (@en_vigueur, @signe)", new { id_equipe });
        }

        /// <summary>Contracts in force of the team whose player has not signed his next contract yet.</summary>
        public static List<ContratJoueur> RechercherContratsEquipeNonSignes(int id_equipe)
        {
            return Joueurs("id_equipe=@id_equipe AND accepte=@en_vigueur AND id_joueur NOT IN (SELECT id_joueur FROM DYN_contrat WHERE accepte=@signe)",
                new { id_equipe });
        }

        /// <summary>The player's former contracts (closed), latest first, at most <paramref name="limite"/>.</summary>
        public static List<ContratJoueur> RechercherToutesLesAnciensContratsJoueur(int id_joueur, int limite)
        {
            return Joueurs("id_joueur=@id_joueur AND accepte=@termine ORDER BY " + DEBUT + " DESC, id DESC LIMIT @limite",
                new { id_joueur, limite });
        }

        /// <summary>Offers waiting for the player's answer, except those of the given team (0: none left out).</summary>
        public static List<ContratJoueur> RechercherToutesLesPropositionsContratsJoueur(int id_joueur, int id_equipe_exclue)
        {
            return Joueurs("id_joueur=@id_joueur AND " + OFFRES + " AND id_equipe<>@exclue ORDER BY " + EMISSION, new { id_joueur, exclue = id_equipe_exclue });
        }

        /// <summary>Offers sent by the team that wait for the players' answers.</summary>
        public static List<ContratJoueur> RechercherToutesLesPropositionsContratsJoueurByEquipe(int id_equipe)
        {
            return Joueurs("id_equipe=@id_equipe AND " + OFFRES + " ORDER BY " + EMISSION, new { id_equipe });
        }

        public static ContratJoueur RechercherPropositionEquipePourJoueur(int id_joueur, int id_equipe)
        {
            return Joueur("id_joueur=@id_joueur AND id_equipe=@id_equipe AND " + OFFRES + " ORDER BY id DESC", new { id_joueur, id_equipe });
        }

        /// <summary>Medical jokers in force in the team.</summary>
        public static List<ContratJoueurPigisteMedical> RechercherLaListeDesPigistesMedicauxDeLEquipe(int id_equipe)
        {
            return Joueurs("id_equipe=@id_equipe AND accepte=@en_vigueur AND type_contrat=@pigiste", new { id_equipe, pigiste = (byte)TypeContrat.PigisteMedical })
                .OfType<ContratJoueurPigisteMedical>().ToList();
        }

        /// <summary>Medical joker in force or signed who replaces the given injured player, null if none.</summary>
        public static ContratJoueurPigisteMedical RechercherLePigisteMedicalDeCeJoueur(int id_joueur_blesse)
        {
            return Joueur("id_joueur_blesse=@blesse AND type_contrat=@pigiste AND accepte IN (@en_vigueur, @signe)", new { blesse = id_joueur_blesse,
                pigiste = (byte)TypeContrat.PigisteMedical }) as ContratJoueurPigisteMedical;
        }

        /// <summary>
        /// Contracts the team signed (in force or to start) that start within the window; type 255 counts every type.
        /// </summary>
        public static int RechercherLeNombreDeContratsDejaSignes(int id_equipe, DateTime debut, DateTime fin, byte type_contrat)
        {
            return Requete.Entier("SELECT COUNT(*) FROM DYN_contrat WHERE id_equipe=@id_equipe AND accepte IN (@en_vigueur, @signe) " +
                "AND " + DEBUT + " BETWEEN @debut AND @fin AND (@type=255 OR type_contrat=@type)",
                P(new { id_equipe, debut, fin, type = type_contrat }));
        }

        /// <summary>Monthly salary of the player's contract in force, 0 if none.</summary>
        public static int RechercherSalaireEnCoursJoueur(int id_joueur)
        {
            return Requete.Entier("SELECT salaire FROM DYN_contrat WHERE id_joueur=@id_joueur AND accepte=@en_vigueur ORDER BY " + DEBUT + " DESC LIMIT 1",
                P(new { id_joueur }));
        }

        /// <summary>Sum of the monthly salaries of the team's players under a contract in force.</summary>
        public static int RechercherSommeSalaireParEquipe(int id_equipe)
        {
            return Requete.Entier("SELECT SUM(salaire) FROM DYN_contrat WHERE id_equipe=@id_equipe AND accepte=@en_vigueur", P(new { id_equipe }));
        }

        /// <summary>
        /// Average monthly salary of contracts in force of players of the given sex and level range, leaving out the given
        /// contract types (youth, medical joker and the NBA kinds that are not the band's), in teams whose reputation lies
        /// in [reputation_min, reputation_max]; 0 if none.
        /// </summary>
        public static int RechercherSalaireMensuelMoyenSelonReputation(int reputation_min, int reputation_max, byte sexe, double moyenne_min, double moyenne_max, List<byte> typesExclus)
        {
            var parametres = new { rep_min = reputation_min, rep_max = reputation_max, sexe, moy_min = moyenne_min, moy_max = moyenne_max, types = typesExclus };
            return (int)Math.Round(Requete.Reel("SELECT AVG(c.salaire) FROM DYN_contrat c JOIN DYN_joueur j ON j.joueur_id=c.id_joueur " +
                "JOIN DYN_equipe e ON e.id_equipe=c.id_equipe WHERE c.accepte=@en_vigueur AND j.sexe=@sexe AND j.moyenne BETWEEN @moy_min AND @moy_max " +
                "AND e.renomee BETWEEN @rep_min AND @rep_max AND c.type_contrat NOT IN (@types)", P(parametres)));
        }

        /// <summary>Players whose contract in force ends before the given date, with that end date.</summary>
        public static List<Tuple<int, DateTime>> RechercherDateFinDesContrats(DateTime date)
        {
            return Requete.Lire("SELECT id_joueur, fin_jour, fin_mois, fin_annee FROM DYN_contrat WHERE accepte=@en_vigueur AND fin_annee>0 AND " + FIN + "<@date",
                P(new { date }), r => Tuple.Create(Convert.ToInt32(r["id_joueur"]), Requete.Date(r["fin_jour"], r["fin_mois"], r["fin_annee"])));
        }

        /// <summary>Contract in force of every player under contract, by player id.</summary>
        public static Dictionary<int, ContratJoueur> GetAllOnGoingContractsPlayers()
        {
            var contrats = new Dictionary<int, ContratJoueur>();
            foreach (ContratJoueur contrat in Joueurs("accepte=@en_vigueur ORDER BY " + DEBUT))
                contrats[contrat.Id_joueur] = contrat;
            return contrats;
        }

        /// <summary>Inserts the contract (giving it its id) or updates the stored one.</summary>
        public static void PersistContratJoueur(ContratJoueur c)
        {
            var simple = c as ContratJoueurSimple;
            Dictionary<string, object> parametres = Requete.Parametres(ParametresContrat(c), new { id_joueur = c.Id_joueur, id_besoin = c.IdBesoinAssocie, type_exception = c.TypeException, statut = c.Statut,
                responsabilite = c.Responsabilite, promesse = c.Promesse, augmentation = c.Augmentation_annuelle,
                voiture = simple != null && simple.Voiture, logement = simple != null && simple.Logement,
                clause = simple == null ? 0 : simple.Clause_liberatoire, lib_europe = simple != null && simple.Liberation_non_qualification_europe,
                lib_relegation = simple != null && simple.Liberation_relegation, blesse = (c as ContratJoueurPigisteMedical)?.IdJoueurBlesse ?? 0 });
            const string colonnes = "id_joueur=@id_joueur, id_equipe=@id_equipe, id_besoin=@id_besoin, type_contrat=@type_contrat, type_negociation=@type_negociation, " +
                "type_exception=@type_exception, accepte=@accepte, salaire=@salaire, prime=@prime, victoire_championnat=@victoire_championnat, " +
                "victoire_coupe=@victoire_coupe, statut=@statut, responsabilite=@responsabilite, promesse=@promesse, augmentation_annuelle=@augmentation, " +
                "voiture=@voiture, logement=@logement, clause_liberatoire=@clause, liberation_non_qualification_europe=@lib_europe, " +
                "liberation_relegation=@lib_relegation, id_joueur_blesse=@blesse, " + COLONNES_DATES;
            if (c.Id > 0 && Requete.Modifier("UPDATE DYN_contrat SET " + colonnes + " WHERE id=@id", parametres) > 0)
                return;
            c.Id = Requete.Inserer("INSERT INTO DYN_contrat (id_joueur, id_equipe, id_besoin, type_contrat, type_negociation, type_exception, accepte, " +
                "salaire, prime, victoire_championnat, victoire_coupe, statut, responsabilite, promesse, augmentation_annuelle, voiture, logement, " +
                "clause_liberatoire, liberation_non_qualification_europe, liberation_relegation, id_joueur_blesse, " + INSERT_DATES + ") VALUES (@id_joueur, " +
                "@id_equipe, @id_besoin, @type_contrat, @type_negociation, @type_exception, @accepte, @salaire, @prime, @victoire_championnat, @victoire_coupe, " +
                "@statut, @responsabilite, @promesse, @augmentation, @voiture, @logement, @clause, @lib_europe, @lib_relegation, @blesse, " + VALUES_DATES + ")",
                parametres);
        }

        /// <summary>Closes the player's contract in force at the given date.</summary>
        public static void ArchiverContratJoueur(int id_joueur, DateTime date)
        {
            Requete.Modifier("UPDATE DYN_contrat SET accepte=@termine, fin_jour=@jour, fin_mois=@mois, fin_annee=@annee WHERE id_joueur=@id_joueur AND accepte=@en_vigueur",
                P(new { id_joueur, jour = date.Day, mois = date.Month, annee = date.Year }));
        }

        /// <summary>Closes the player's contract in force at the given date and drops every offer and signed contract of his.</summary>
        public static void ArchiverTousLesContratsDuJoueur(int id_joueur, DateTime date)
        {
            Requete.EnTransaction(cnx =>
            {
                Requete.Modifier("UPDATE DYN_contrat SET accepte=@termine, fin_jour=@jour, fin_mois=@mois, fin_annee=@annee WHERE id_joueur=@id_joueur AND accepte=@en_vigueur",
                    P(new { id_joueur, jour = date.Day, mois = date.Month, annee = date.Year }), cnx);
                Requete.Modifier("DELETE FROM DYN_contrat WHERE id_joueur=@id_joueur AND accepte IN (@en_reflexion, @offre_transfert, @signe, @refuse)",
                    P(new { id_joueur }), cnx);
            });
        }

        public static void SupprimerContratJoueur(int id_contrat)
        {
            Requete.Modifier("DELETE FROM DYN_contrat WHERE id=@id", new { id = id_contrat });
        }

        public static ContratPerson RechercherContratPersonById(int id_contrat)
        {
            return Person("id=@id", new { id = id_contrat });
        }

        /// <summary>The person's contract in force of the given type (club 0, national 1).</summary>
        public static ContratPerson RechercherContratPersonEnCours(int id_person, byte type_contrat)
        {
            return Person("id_person=@id_person AND type_contrat=@type AND accepte=@en_vigueur ORDER BY " + DEBUT + " DESC, id DESC",
                new { id_person, type = type_contrat });
        }

        /// <summary>Contract of the given type the person signed that has not started yet.</summary>
        public static ContratPerson RechercherFuturContratPersonSigne(int id_person, byte type_contrat)
        {
            return Person("id_person=@id_person AND type_contrat=@type AND accepte=@signe ORDER BY " + DEBUT, new { id_person, type = type_contrat });
        }

        /// <summary>Contract the person signed with the team that has not started yet.</summary>
        public static ContratPerson RechercherFuturContratPersonneSigne(int id_person, int id_equipe)
        {
            return Person("id_person=@id_person AND id_equipe=@id_equipe AND accepte=@signe ORDER BY " + DEBUT, new { id_person, id_equipe });
        }

        /// <summary>Signed person contracts that start on or before the given date.</summary>
        public static List<ContratPerson> RechercherFuturContratPersonneSigne(DateTime date)
        {
            return Persons("accepte=@signe AND " + DEBUT + "<=@date ORDER BY " + DEBUT, new { date });
        }

        /// <summary>Every contract of the person of the given type (club 0, national 1), oldest first.</summary>
        public static List<ContratPerson> RechercherTousLesContratsDeLaPersonne(int id_person, byte type_contrat)
        {
            return Persons("id_person=@id_person AND type_contrat=@type ORDER BY " + DEBUT, new { id_person, type = type_contrat });
        }

        /// <summary>The person's contracts with the team that were or are in force.</summary>
        public static List<ContratPerson> RechercherTousLesContratsDeLaPersonneDansLEquipe(int id_person, int id_equipe)
        {
            return Persons("id_person=@id_person AND id_equipe=@id_equipe AND accepte IN (@en_vigueur, @termine) ORDER BY " + DEBUT,
                new { id_person, id_equipe });
        }

        public static List<ContratPerson> RechercherTousLesContratsDeLaPersonneEnCours(int id_person)
        {
            return Persons("id_person=@id_person AND accepte=@en_vigueur", new { id_person });
        }

        /// <summary>The teams the person worked for: his contracts in force or closed, latest first.</summary>
        public static List<ContratPerson> RechercherHistoriqueEquipesPersonne(int id_person)
        {
            return Persons("id_person=@id_person AND accepte IN (@en_vigueur, @termine) ORDER BY " + DEBUT + " DESC", new { id_person });
        }

        public static List<ContratPerson> RechercherToutesLesPropositionsContratsPersonne(int id_person)
        {
            return Persons("id_person=@id_person AND " + OFFRES + " ORDER BY " + EMISSION, new { id_person });
        }

        public static List<ContratPerson> RechercherToutesLesPropositionsContratsPersonneByEquipe(int id_equipe)
        {
            return Persons("id_equipe=@id_equipe AND " + OFFRES + " ORDER BY " + EMISSION, new { id_equipe });
        }

        /// <summary>Offers of the team to staff members (any job but head coach) waiting for an answer.</summary>
        public static List<ContratPerson> rechercherContratsStaffPendingsEquipe(int id_equipe)
        {
            return Persons("id_equipe=@id_equipe AND " + OFFRES + " AND job_type<>@coach ORDER BY " + EMISSION, new { id_equipe, coach = (byte)JobType.Null });
        }

        /// <summary>Offer of the team to the person for the given kind of task (club 0, national 1).</summary>
        public static ContratPerson RechercherPropositionEquipePourPersonne(int id_person, int id_equipe, byte type_contrat)
        {
            return Person("id_person=@id_person AND id_equipe=@id_equipe AND type_contrat=@type AND " + OFFRES + " ORDER BY id DESC",
                new { id_person, id_equipe, type = type_contrat });
        }

        /// <summary>Contracts in force of every person, by person id.</summary>
        public static Dictionary<int, List<ContratPerson>> GetAllOnGoingContractsPersons()
        {
            var contrats = new Dictionary<int, List<ContratPerson>>();
            foreach (ContratPerson contrat in GetAllOnGoingContractsPersonsList())
            {
                if (!contrats.TryGetValue(contrat.Id_Person, out List<ContratPerson> liste))
                    contrats[contrat.Id_Person] = liste = new List<ContratPerson>();
                liste.Add(contrat);
            }
            return contrats;
        }

        public static List<ContratPerson> GetAllOnGoingContractsPersonsList()
        {
            return Persons("accepte=@en_vigueur ORDER BY " + DEBUT);
        }

        /// <summary>Inserts the contract (giving it its id) or updates the stored one.</summary>
        public static void PersistContratPersonne(ContratPerson c)
        {
            Dictionary<string, object> parametres = Requete.Parametres(ParametresContrat(c), new { id_person = c.Id_Person, job = (byte)c.Job });
            if (c.Id > 0 && Requete.Modifier("UPDATE DYN_contrat_person SET id_person=@id_person, id_equipe=@id_equipe, type_contrat=@type_contrat, " +
                "type_negociation=@type_negociation, job_type=@job, accepte=@accepte, salaire=@salaire, prime=@prime, victoire_championnat=@victoire_championnat, " +
                "victoire_coupe=@victoire_coupe, " + COLONNES_DATES + " WHERE id=@id", parametres) > 0)
                return;
            c.Id = Requete.Inserer("INSERT INTO DYN_contrat_person (id_person, id_equipe, type_contrat, type_negociation, job_type, accepte, salaire, prime, " +
                "victoire_championnat, victoire_coupe, " + INSERT_DATES + ") VALUES (@id_person, @id_equipe, @type_contrat, @type_negociation, @job, @accepte, " +
                "@salaire, @prime, @victoire_championnat, @victoire_coupe, " + VALUES_DATES + ")", parametres);
        }

        /// <summary>Closes the person's contract in force of the given type at the given date.</summary>
        public static void ArchiverContratPerson(int id_person, DateTime date, byte type_contrat)
        {
            Requete.Modifier("UPDATE DYN_contrat_person SET accepte=@termine, fin_jour=@jour, fin_mois=@mois, fin_annee=@annee " +
                "WHERE id_person=@id_person AND type_contrat=@type AND accepte=@en_vigueur",
                P(new { id_person, type = type_contrat, jour = date.Day, mois = date.Month, annee = date.Year }));
        }

        public static void SupprimerContratPerson(int id_contrat)
        {
            Requete.Modifier("DELETE FROM DYN_contrat_person WHERE id=@id", new { id = id_contrat });
        }

        /// <summary>Drops the contracts (players and persons) of teams that no longer exist.</summary>
        public static void SupprimerLesContratsDontLEquipeNExistePas()
        {
            Requete.EnTransaction(cnx =>
            {
                Requete.Modifier("DELETE FROM DYN_contrat WHERE id_equipe NOT IN (SELECT id_equipe FROM DYN_equipe) " +
                    "AND id_equipe NOT IN (SELECT id_equipe FROM DYN_equipe_nationale)", null, cnx);
                Requete.Modifier("DELETE FROM DYN_contrat_person WHERE id_equipe NOT IN (SELECT id_equipe FROM DYN_equipe) " +
                    "AND id_equipe NOT IN (SELECT id_equipe FROM DYN_equipe_nationale)", null, cnx);
            });
        }

        /// <summary>Drops every refused offer.</summary>
        public static void SupprimerLesContratsRefuses()
        {
            Requete.Modifier("DELETE FROM DYN_contrat WHERE accepte=@refuse", P());
        }

        /// <summary>Drops the refused offers sent before the first day of the current month.</summary>
        public static void SupprimerLesContratsRefusesMoisPrecedent(DateTime date)
        {
            Requete.Modifier("DELETE FROM DYN_contrat WHERE accepte=@refuse AND " + EMISSION + "<@debut_mois", P(new { debut_mois = new DateTime(date.Year, date.Month, 1) }));
        }

        private const string COLONNES_DATES = "debut_jour=@debut_jour, debut_mois=@debut_mois, debut_annee=@debut_annee, fin_jour=@fin_jour, fin_mois=@fin_mois, " +
            "fin_annee=@fin_annee, emission_jour=@emission_jour, emission_mois=@emission_mois, emission_annee=@emission_annee";
        private const string INSERT_DATES = "debut_jour, debut_mois, debut_annee, fin_jour, fin_mois, fin_annee, emission_jour, emission_mois, emission_annee";
        private const string VALUES_DATES = "@debut_jour, @debut_mois, @debut_annee, @fin_jour, @fin_mois, @fin_annee, @emission_jour, @emission_mois, @emission_annee";

        /// <summary>Columns shared by both tables; a date left unset is stored as 0/0/0.</summary>
        private static object ParametresContrat(Contrat c)
        {
            return new { id = c.Id, id_equipe = c.Id_equipe, type_contrat = c.TypeContrat, type_negociation = c.TypeNegociation, accepte = c.Accepte,
                salaire = c.Salaire, prime = c.Prime, victoire_championnat = c.Victoire_championnat, victoire_coupe = c.Victoire_coupe,
                debut_jour = Jour(c.DateDebutContrat), debut_mois = Mois(c.DateDebutContrat), debut_annee = Annee(c.DateDebutContrat),
                fin_jour = Jour(c.DateFinContrat), fin_mois = Mois(c.DateFinContrat), fin_annee = Annee(c.DateFinContrat),
                emission_jour = Jour(c.DateEmissionContrat), emission_mois = Mois(c.DateEmissionContrat), emission_annee = Annee(c.DateEmissionContrat) };
        }

        private static int Jour(DateTime d) => d == DateTime.MinValue ? 0 : d.Day;
        private static int Mois(DateTime d) => d == DateTime.MinValue ? 0 : d.Month;
        private static int Annee(DateTime d) => d == DateTime.MinValue ? 0 : d.Year;
    
        /// <summary>Salary-cap exceptions (type_exception above Normal) of the team's signed contracts starting on or after the date.</summary>
        public static List<byte> RechercherLesExceptionsUtilisees(int id_equipe, DateTime depuis)
        {
            return Requete.Lire("SELECT type_exception FROM DYN_contrat WHERE id_equipe=@id_equipe AND accepte IN (@en_vigueur, @signe) AND type_exception>@normal AND " + DEBUT + ">=@depuis",
                P(new { id_equipe, normal = (byte)ContratType.Normal, depuis }), r => Convert.ToByte(r["type_exception"]));
        }
    }
}
