/*
 * Maps coaches and staff between Person objects and DYN_person rows, and answers contract and
 * recruitment lookups against DYN_contrat_person and DYN_equipe_nationale. ColonnesAttributs ties
 * each Person attribute type number to its skill column, and Lire, AddAPerson and
 * UpdateAllAttributes all loop over it instead of naming the eight skills. Adding a skill
 * therefore needs a new column, a new array entry and a matching Person type. GetAllPersons loads
 * every person, fills in ages and attaches spoken languages from Langues_DAO, while the remaining
 * methods update single columns of one person.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LibDAO.Geographie;
using LibMETIER.Geographie;
using LibMETIER.Humains;
using LibMETIER.Persons;

namespace LibDAO.Persons
{
    /// <summary>
    /// Coaches and staff members (table DYN_person, languages in DYN_langue_person, contracts in DYN_contrat_person).
    /// </summary>
    public static class Persons_DAO
    {
        // Skill columns, in the order of Person.ATTRIBUT_* (1 to 8).
        private static readonly string[] ColonnesAttributs =
        {
            null, "attribut_attaque", "attribut_defense", "attribut_tactique", "attribut_motivation",
            "attribut_formation_jeunes", "attribut_preparation_physique", "attribut_jugement_niveau", "attribut_jugement_potentiel"
        };

        /// <summary>
        /// Builds a Person from the columns of a DYN_person row; a NULL in any column makes its
        /// Convert call throw rather than default. The age column is not read here, because
        /// GetAllPersons computes the age afterwards.
        /// </summary>
        private static Person Lire(SQLiteDataReader r)
        {
            var person = new Person
            {
                IdPerson = Convert.ToInt32(r["id_person"]),
                Nom = Convert.ToString(r["nom"]),
                Prenom = Convert.ToString(r["prenom"]),
                Sexe = Convert.ToByte(r["sexe"]),
                JourNaissance = Convert.ToByte(r["jour_naissance"]),
                MoisNaissance = Convert.ToByte(r["mois_naissance"]),
                AnneeNaissance = Convert.ToInt16(r["annee_naissance"]),
                NationaliteId = Convert.ToInt32(r["nationalite_id"]),
                NationaliteBisId = Convert.ToInt32(r["nationalite_bis_id"]),
                CouleurDePeau = Convert.ToByte(r["couleur_peau"]),
                CouleurCheveux = Convert.ToByte(r["couleur_cheveux"]),
                TypeBarbe = Convert.ToByte(r["type_barbe"]),
                TypeCoiffure = Convert.ToByte(r["type_coiffure"]),
                EquipeId = Convert.ToInt32(r["equipe_id"]),
                EquipeNationaleId = Convert.ToInt32(r["equipe_nationale_id"]),
                Retraite = Convert.ToByte(r["retraite"]),
                Attribut_controle_user = Convert.ToByte(r["attribut_controle_user"]),
                AttributExperience = Convert.ToDouble(r["attribut_experience"]),
                HomeReputation = Convert.ToSingle(r["home_reputation"]),
                Valeur = Convert.ToDouble(r["valeur"]),
                IdCountryVisited = Convert.ToInt32(r["id_country_visited"]),
                JobPreferences = new JobPreferences
                {
                    PreferenceCoach = Convert.ToByte(r["preference_coach"]),
                    PreferenceAssistantCoach = Convert.ToByte(r["preference_assistant_coach"]),
                    PreferenceOffenseCoach = Convert.ToByte(r["preference_offense_coach"]),
                    PreferenceDefenseCoach = Convert.ToByte(r["preference_defense_coach"]),
                    PreferencePhysicalTrainer = Convert.ToByte(r["preference_physical_trainer"]),
                    PreferencePhysio = Convert.ToByte(r["preference_physio"]),
                    PreferenceScout = Convert.ToByte(r["preference_scout"])
                }
            };
            // Slot 0 of ColonnesAttributs is null so that type numbers index it directly: type 1
            // reads attribut_attaque and type 8 reads attribut_jugement_potentiel.
            // NOMBRE_ATTRIBUTS must stay within the array's eight named slots.
            for (byte type = 1; type <= Person.NOMBRE_ATTRIBUTS; type++)
                person.SetAttributFromType(type, Convert.ToDouble(r[ColonnesAttributs[type]]));
            return person;
        }

        /// <summary>Every person with his age at the given date and the languages he speaks.</summary>
        public static List<Person> GetAllPersons(DateTime date)
        {
            List<Person> persons = Requete.Lire("SELECT * FROM DYN_person ORDER BY id_person", null, Lire);
            // Languages come from one query for everyone, keyed by person id, instead of one query
            // per person.
            Dictionary<int, List<LangueDeLHumain>> langues = Langues_DAO.RechercherToutesLesLanguesParleesParLesPersonnes();
            foreach (Person person in persons)
            {
                person.CalculAge(date);
                // A person absent from the dictionary keeps whatever LanguesParlees the Person
                // object starts with.
                if (langues.TryGetValue(person.IdPerson, out List<LangueDeLHumain> parlees))
                    person.LanguesParlees = parlees;
            }
            return persons;
        }

        /// <summary>Head coach (contract in force with no specific job) of a club or national team, 0 if none.</summary>
        public static int GetCoachIdFromTeam(int id_equipe)
        {
            // When several contracts match, ORDER BY id DESC LIMIT 1 keeps the newest. accepte=0
            // is the value treated as in force, and JobType.Null marks the head coach post.
            return Requete.Entier("SELECT id_person FROM DYN_contrat_person WHERE id_equipe=@id_equipe AND accepte=@en_vigueur AND job_type=@job ORDER BY id DESC LIMIT 1",
                new { id_equipe, en_vigueur = 0, job = (byte)JobType.Null });
        }

        /// <summary>
        /// Random active coach free of any national team, of the national team's country, willing to coach and with at
        /// least the given home reputation; 0 if none.
        /// </summary>
        public static int RechercherCoachHasardEquipeNationale(int id_equipe, float renomee_min)
        {
            // The two subqueries read the same pays_id, so a person qualifies through either
            // nationality; preference_coach must be strictly above Refus. ORDER BY RANDOM() lets
            // repeated calls return different coaches.
            return Requete.Entier("SELECT id_person FROM DYN_person WHERE retraite=0 AND equipe_nationale_id=0 AND home_reputation>=@renomee " +
                "AND preference_coach>@refus AND (nationalite_id=(SELECT pays_id FROM DYN_equipe_nationale WHERE id_equipe=@id_equipe) " +
                "OR nationalite_bis_id=(SELECT pays_id FROM DYN_equipe_nationale WHERE id_equipe=@id_equipe)) ORDER BY RANDOM() LIMIT 1",
                new { renomee = renomee_min, refus = (byte)JobPreferences.JobPreferencesValeurs.Refus, id_equipe });
        }

        /// <summary>Ages of every person worked out again from the birth dates at the given date.</summary>
        public static void IncreaseAgePersons(DateTime date)
        {
            // Subtracts one year while the birthday has not yet come: someone born on 15 August
            // 1990 is 2024-1990-1 = 33 on 10 August 2024, and 34 from 15 August. Rows with
            // annee_naissance 0 are left as they are.
            Requete.Modifier("UPDATE DYN_person SET age=@annee-annee_naissance-(CASE WHEN mois_naissance>@mois OR (mois_naissance=@mois AND jour_naissance>@jour) THEN 1 ELSE 0 END) " +
                "WHERE annee_naissance>0", new { annee = date.Year, mois = date.Month, jour = date.Day });
        }

        public static void AddAPerson(Person p)
        {
            // Turned into a dictionary so the skill values can be added below under their column
            // names.
            Dictionary<string, object> parametres = Requete.Parametres(new
            {
                id_person = p.IdPerson, nom = p.Nom, prenom = p.Prenom, sexe = p.Sexe, jour = p.JourNaissance, mois = p.MoisNaissance,
                annee = p.AnneeNaissance, age = p.Age, nationalite = p.NationaliteId, nationalite_bis = p.NationaliteBisId,
                peau = p.CouleurDePeau, cheveux = p.CouleurCheveux, barbe = p.TypeBarbe, coiffure = p.TypeCoiffure,
                equipe = p.EquipeId, equipe_nationale = p.EquipeNationaleId, retraite = p.Retraite, controle = p.Attribut_controle_user,
                experience = p.AttributExperience, reputation = p.HomeReputation, valeur = p.Valeur, pays_visite = p.IdCountryVisited,
                p_coach = p.JobPreferences.PreferenceCoach, p_assistant = p.JobPreferences.PreferenceAssistantCoach,
                p_offense = p.JobPreferences.PreferenceOffenseCoach, p_defense = p.JobPreferences.PreferenceDefenseCoach,
                p_physique = p.JobPreferences.PreferencePhysicalTrainer, p_physio = p.JobPreferences.PreferencePhysio, p_scout = p.JobPreferences.PreferenceScout
            });
            // Each skill is stored under the key equal to its column name, which is what the
            // placeholders built below expect.
            for (byte type = 1; type <= Person.NOMBRE_ATTRIBUTS; type++)
                parametres[ColonnesAttributs[type]] = p.GetAttributFromType(type);
            // Both Join calls start at index 1 to skip the null slot and produce
            // "attribut_attaque, …, attribut_jugement_potentiel" and "@attribut_attaque, …,
            // @attribut_jugement_potentiel", so columns and placeholders stay in the same order.
            // id_person is taken from the object rather than generated.
            Requete.Modifier("INSERT INTO DYN_person (id_person, nom, prenom, sexe, jour_naissance, mois_naissance, annee_naissance, age, nationalite_id, " +
                "nationalite_bis_id, couleur_peau, couleur_cheveux, type_barbe, type_coiffure, equipe_id, equipe_nationale_id, retraite, is_Alive, " +
                "attribut_controle_user, attribut_experience, home_reputation, valeur, id_country_visited, preference_coach, preference_assistant_coach, " +
                "preference_offense_coach, preference_defense_coach, preference_physical_trainer, preference_physio, preference_scout, " +
                string.Join(", ", ColonnesAttributs, 1, Person.NOMBRE_ATTRIBUTS) + ") VALUES (@id_person, @nom, @prenom, @sexe, @jour, @mois, @annee, @age, " +
                "@nationalite, @nationalite_bis, @peau, @cheveux, @barbe, @coiffure, @equipe, @equipe_nationale, @retraite, 0, @controle, @experience, " +
                "@reputation, @valeur, @pays_visite, @p_coach, @p_assistant, @p_offense, @p_defense, @p_physique, @p_physio, @p_scout, @" +
                string.Join(", @", ColonnesAttributs, 1, Person.NOMBRE_ATTRIBUTS) + ")", parametres);
        }

        public static void PersistReputation(Person coach)
        {
            Requete.Modifier("UPDATE DYN_person SET home_reputation=@reputation WHERE id_person=@id", new { reputation = coach.HomeReputation, id = coach.IdPerson });
        }

        /// <summary>Stores the eight skills and the experience.</summary>
        public static void UpdateAllAttributes(Person coach)
        {
            Dictionary<string, object> parametres = Requete.Parametres(new { id = coach.IdPerson, experience = coach.AttributExperience });
            // With eight skills the SET list reads "attribut_experience=@experience,
            // attribut_attaque=@attribut_attaque, …" up to attribut_jugement_potentiel, and each
            // value enters the dictionary under the same name.
            var affectations = new List<string> { "attribut_experience=@experience" };
            for (byte type = 1; type <= Person.NOMBRE_ATTRIBUTS; type++)
            {
                affectations.Add(ColonnesAttributs[type] + "=@" + ColonnesAttributs[type]);
                parametres[ColonnesAttributs[type]] = coach.GetAttributFromType(type);
            }
            Requete.Modifier("UPDATE DYN_person SET " + string.Join(", ", affectations) + " WHERE id_person=@id", parametres);
        }

        public static void UpdateClubTeam(int id_person, int id_equipe)
        {
            Requete.Modifier("UPDATE DYN_person SET equipe_id=@equipe WHERE id_person=@id", new { equipe = id_equipe, id = id_person });
        }

        public static void UpdateNationalTeam(int id_person, int id_equipe)
        {
            Requete.Modifier("UPDATE DYN_person SET equipe_nationale_id=@equipe WHERE id_person=@id", new { equipe = id_equipe, id = id_person });
        }

        /// <summary>Marks the person retired; his posts were handed over before.</summary>
        public static void RetireSomeone(Person person)
        {
            // The object is changed first, so the caller's copy and the row agree on the retired
            // status.
            person.Retraite = (byte)HumanBeing.Status.retraite;
            Requete.Modifier("UPDATE DYN_person SET retraite=@retraite WHERE id_person=@id", new { retraite = person.Retraite, id = person.IdPerson });
        }

        /// <summary>Stores the country the scout is visiting (-1 for none).</summary>
        public static void UpdateVisitedCountry(Person scout)
        {
            Requete.Modifier("UPDATE DYN_person SET id_country_visited=@pays WHERE id_person=@id", new { pays = scout.IdCountryVisited, id = scout.IdPerson });
        }
    }
}
