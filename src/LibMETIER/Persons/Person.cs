using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Contrats;
using LibMETIER.Geographie;
using LibMETIER.Humains;
using LibMETIER.Humains.Affinites;

namespace LibMETIER.Persons
{
    /// <summary>
    /// A coach or staff member (row of DYN_person): teams, contracts, skills, reputation, languages and affinities.
    /// </summary>
    [Serializable]
    public class Person : HumanBeing
    {
        /// <summary>Hands out new person ids: one above the highest id ever given to a Person in this process.</summary>
        public static class Increment
        {
            private static int _dernierId;
            private static readonly object _verrou = new object();

            /// <summary>Makes sure the next id is above <paramref name="id"/>.</summary>
            public static void Observer(int id)
            {
                lock (_verrou)
                {
                    if (id > _dernierId)
                        _dernierId = id;
                }
            }

            public static int GetNewID()
            {
                lock (_verrou)
                {
                    return ++_dernierId;
                }
            }
        }

        // Skills handled through Get/SetAttributFromType (types 1 to 8), each 0-20.
        public const byte ATTRIBUT_ATTAQUE = 1;
        public const byte ATTRIBUT_DEFENSE = 2;
        public const byte ATTRIBUT_TACTIQUE = 3;
        public const byte ATTRIBUT_MOTIVATION = 4;
        public const byte ATTRIBUT_FORMATION_JEUNES = 5;
        public const byte ATTRIBUT_PREPARATION_PHYSIQUE = 6;
        public const byte ATTRIBUT_JUGEMENT_NIVEAU = 7;
        public const byte ATTRIBUT_JUGEMENT_POTENTIEL = 8;
        public const byte NOMBRE_ATTRIBUTS = 8;
        public const double ATTRIBUT_MAX = 20;
        private const double ATTRIBUT_MOYEN = 10;

        private int _idPerson;
        private readonly double[] _attributs = new double[NOMBRE_ATTRIBUTS + 1];

        public int IdPerson
        {
            get => _idPerson;
            set
            {
                _idPerson = value;
                Increment.Observer(value);
            }
        }
        public int EquipeId { get; set; }
        public int EquipeNationaleId { get; set; }
        public byte Retraite { get; set; }
        /// <summary>1 for the coach played by the user.</summary>
        public byte Attribut_controle_user { get; set; }
        public double AttributExperience { get; set; }
        public float HomeReputation { get; set; }
        /// <summary>Wanted yearly salary.</summary>
        public double Valeur { get; set; }
        /// <summary>Country a scout is visiting, -1 when none.</summary>
        public int IdCountryVisited { get; set; } = -1;
        public JobPreferences JobPreferences { get; set; } = new JobPreferences();
        [field: NonSerialized]
        public ContratPerson ContratClub { get; set; }
        [field: NonSerialized]
        public ContratPerson ContratInternational { get; set; }
        [field: NonSerialized]
        public List<LangueDeLHumain> LanguesParlees { get; set; } = new List<LangueDeLHumain>();
        [field: NonSerialized]
        public List<Affinite> ListeDAffinites { get; set; } = new List<Affinite>();

        public double AttributeJudgingLevel { get => GetAttributFromType(ATTRIBUT_JUGEMENT_NIVEAU); set => SetAttributFromType(ATTRIBUT_JUGEMENT_NIVEAU, value); }
        public double AttributeJudgingPotential { get => GetAttributFromType(ATTRIBUT_JUGEMENT_POTENTIEL); set => SetAttributFromType(ATTRIBUT_JUGEMENT_POTENTIEL, value); }

        public Person()
        {
        }

        /// <summary>
        /// A relative of <paramref name="parent"/> (same sex, nationality and look, same skills and job preferences)
        /// with a new name, birth date and teams; the id is given when the person is added.
        /// </summary>
        public Person(Person parent, string nom, string prenom, DateTime date_naissance, int age, int id_equipe, int id_equipe_nationale)
        {
            Nom = nom;
            Prenom = prenom;
            JourNaissance = (byte)date_naissance.Day;
            MoisNaissance = (byte)date_naissance.Month;
            AnneeNaissance = (short)date_naissance.Year;
            Age = age;
            EquipeId = id_equipe;
            EquipeNationaleId = id_equipe_nationale;
            Sexe = parent.Sexe;
            NationaliteId = parent.NationaliteId;
            NationaliteBisId = parent.NationaliteBisId;
            CouleurDePeau = parent.CouleurDePeau;
            CouleurCheveux = parent.CouleurCheveux;
            TypeBarbe = parent.TypeBarbe;
            TypeCoiffure = parent.TypeCoiffure;
            Attribut_controle_user = parent.Attribut_controle_user;
            Valeur = parent.Valeur;
            for (byte i = 1; i <= NOMBRE_ATTRIBUTS; i++)
                _attributs[i] = parent._attributs[i];
            JobPreferences = new JobPreferences
            {
                PreferenceCoach = parent.JobPreferences.PreferenceCoach,
                PreferenceAssistantCoach = parent.JobPreferences.PreferenceAssistantCoach,
                PreferenceOffenseCoach = parent.JobPreferences.PreferenceOffenseCoach,
                PreferenceDefenseCoach = parent.JobPreferences.PreferenceDefenseCoach,
                PreferencePhysicalTrainer = parent.JobPreferences.PreferencePhysicalTrainer,
                PreferencePhysio = parent.JobPreferences.PreferencePhysio,
                PreferenceScout = parent.JobPreferences.PreferenceScout
            };
        }

        /// <summary>Skill of the given type (1-8), 0 for an unknown type.</summary>
        public double GetAttributFromType(byte type)
        {
            return type >= 1 && type <= NOMBRE_ATTRIBUTS ? _attributs[type] : 0;
        }

        /// <summary>Sets a skill (1-8), kept within 0-20.</summary>
        public void SetAttributFromType(byte type, double valeur)
        {
            if (type >= 1 && type <= NOMBRE_ATTRIBUTS)
                _attributs[type] = Math.Max(0, Math.Min(ATTRIBUT_MAX, valeur));
        }

        /// <summary>Average profile: every skill at the middle value and job preferences neutral except the given job.</summary>
        public void AverageAttributes(JobType job)
        {
            for (byte i = 1; i <= NOMBRE_ATTRIBUTS; i++)
                _attributs[i] = ATTRIBUT_MOYEN;
            JobPreferences.Moyenner(job);
        }

        /// <summary>Stores a contract as the club one (TypeContrat 0) or the national one (1).</summary>
        public void SetContrat(ContratPerson contrat)
        {
            if (contrat == null)
                return;
            if (contrat.TypeContrat == 1)
                ContratInternational = contrat;
            else
                ContratClub = contrat;
        }

        /// <summary>Club contract for type 0, national contract for type 1.</summary>
        public ContratPerson RechercherContratFromType(byte type_contrat)
        {
            return type_contrat == 1 ? ContratInternational : ContratClub;
        }

        /// <summary>Moves the person to a club (0 = none); leaving a club drops its contract.</summary>
        public void UpdateTeamIdClub(int id_equipe)
        {
            EquipeId = id_equipe;
            if (id_equipe == 0)
                ContratClub = null;
        }

        /// <summary>Moves the person to a national team (0 = none); leaving it drops its contract.</summary>
        public void UpdateTeamIdNationale(int id_equipe)
        {
            EquipeNationaleId = id_equipe;
            if (id_equipe == 0)
                ContratInternational = null;
        }

        /// <summary>Language the person speaks; when unknown, a new (unsaved, level 0) one is returned if requested, else null.</summary>
        public LangueDeLHumain RechercherLaLangueParleeParLaPersonne(int id_langue, bool creer_si_absent)
        {
            LangueDeLHumain langue = LanguesParlees.FirstOrDefault(u => u.IdLangue == id_langue);
            if (langue == null && creer_si_absent)
                langue = new LangueDuCoach(IdPerson, id_langue, 0);
            return langue;
        }
    }
}
