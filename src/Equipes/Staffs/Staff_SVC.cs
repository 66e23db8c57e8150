using System;
using System.Collections.Generic;
using System.Linq;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMEMOIRE.Persons;
using LibMETIER.Contrats;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Humains;
using LibMETIER.Persons;
using LibSVC.Contrats;
using LibSVC.Messageries;
using LibSVC.Persons;
using LibTRANSVERSE.Helper;

namespace LibSVC.Equipes.Staffs
{
    /// <summary>
    /// Team staff (coaches, physical trainers, physios, scouts): their effect on players, salaries, hiring and
    /// contract ends.
    /// </summary>
    public static class Staff_SVC
    {
        private const string nomClasse = "Staff_SVC";

        /// <summary>Jobs filled when a staff is created, with the number of people for each.</summary>
        private static readonly JobType[] JobsDuStaff = { JobType.AssistantCoach, JobType.PreparateurPhysique, JobType.Physiotherapist, JobType.HeadScout };

        private static readonly JobType[] JobsPreparation = { JobType.FitnessTrainer, JobType.PreparateurPhysique };
        private static readonly JobType[] JobsKine = { JobType.Physio, JobType.Physiotherapist, JobType.Soigneur, JobType.Medic };
        private static readonly JobType[] JobsScout = { JobType.HeadScout, JobType.ScoutTop, JobType.Recruteur };

        #region Effets

        /// <summary>
        /// Recovery coefficient of the physios, 1 (none) to 1.5 (a full staff of the best ones): training fatigue
        /// is multiplied by 2 minus it.
        /// </summary>
        public static float GetImpactPhysiosOnRecovery(List<Person> physios)
        {
            return (float)(1 + 0.5 * NiveauDuStaff(physios, Person.ATTRIBUT_PREPARATION_PHYSIQUE));
        }

        /// <summary>Shape coefficient of the physical trainers, 1 (none) to 1.5: training's shape gain is multiplied by it.</summary>
        public static float GetImpactPhysicalTrainersOnShape(List<Person> entraineurs)
        {
            return (float)(1 + 0.5 * NiveauDuStaff(entraineurs, Person.ATTRIBUT_PREPARATION_PHYSIQUE));
        }

        /// <summary>Factor applied to a long injury's length: 1 without physio, down to 0.7 with the best ones.</summary>
        public static double RechercherInfluenceDuKineSurLesBlessures(List<Person> physios)
        {
            return 1.0 - 0.3 * NiveauDuStaff(physios, Person.ATTRIBUT_PREPARATION_PHYSIQUE);
        }

        // Mean attribute of the best three members (0..1); missing members count as 0.
        private static double NiveauDuStaff(List<Person> staff, byte attribut)
        {
            if (staff == null) return 0;
            var meilleurs = staff.Where(p => p != null).Select(p => p.GetAttributFromType(attribut)).OrderByDescending(v => v).Take(3).ToList();
            if (meilleurs.Count == 0) return 0;
            return Math.Max(0, Math.Min(1, meilleurs.Sum() / (3 * Person.ATTRIBUT_MAX)));
        }

        public static Person GetBestScout(int idEquipe)
        {
            return MeilleurMembre(idEquipe, JobsScout, Person.ATTRIBUT_JUGEMENT_NIVEAU);
        }

        public static Person GetBestAssistantCoach(int idEquipe)
        {
            return MeilleurMembre(idEquipe, new[] { JobType.AssistantCoach }, Person.ATTRIBUT_JUGEMENT_NIVEAU);
        }

        private static Person MeilleurMembre(int idEquipe, JobType[] jobs, byte attribut)
        {
            Equipe equipe = Equipes_SVC.RechercherEquipeParId(idEquipe);
            if (equipe == null) return null;
            return equipe.GetStaffMembers(jobs).Select(s => Persons_SVC.GetPersonById(s.IdPerson)).Where(p => p != null)
                .OrderByDescending(p => p.GetAttributFromType(attribut) + p.GetAttributFromType(Person.ATTRIBUT_JUGEMENT_POTENTIEL))
                .FirstOrDefault();
        }

        #endregion

        #region Salaires et libellés

        /// <summary>Monthly salary a person asks for the job: his value (the monthly wage he is worth), assistants ask more.</summary>
        public static int GetWantedSalary(Person person, JobType job)
        {
            double baseSalaire = Math.Max(0, person.Valeur);
            if (job == JobType.AssistantCoach || job == JobType.OffenseCoach || job == JobType.DefenseCoach)
                baseSalaire *= 1.3;
            return (int)Math.Round(baseSalaire / 10) * 10;
        }

        /// <summary>Yearly pay of the team's staff (the user's coach is excluded unless avecLeCoach).</summary>
        public static double RechercherSalaireAnnuelDuStaff(Equipe equipe, bool avecLeCoach)
        {
            double total = 0;
            bool club = equipe.IdEquipe < 50000;
            foreach (var membre in equipe.GetStaffMembers())
            {
                if (!avecLeCoach && membre.IdPerson == Partie_Memoire.Coach_id) continue;
                Person person = Persons_SVC.GetPersonById(membre.IdPerson);
                ContratPerson contrat = person == null ? null : (club ? person.ContratClub : person.ContratInternational);
                if (contrat != null)
                    total += contrat.SalaireAnnuel;
            }
            return total;
        }

        /// <summary>Localised job name (key STAFF_FONCTION_&lt;job&gt; with the sex suffix).</summary>
        public static string RechercherLaFonctionDUnMembreDuStaff(JobType job, byte sexe)
        {
            return Localisation.GetStringFromResources("STAFF_FONCTION_" + (int)job + LibSVC.Design.Design_SVC.RechercherStringSexe(sexe));
        }

        #endregion

        #region Contrats

        /// <summary>Releases the staff members (not the user's coach) whose contract with the team has ended.</summary>
        public static void VerifierLaFinDeContratDesMembresDuStaff(Equipe equipe)
        {
            try
            {
                if (equipe == null) return;
                bool club = equipe.IdEquipe < 50000;
                foreach (var membre in equipe.GetStaffMembers())
                {
                    if (membre.IdPerson == Partie_Memoire.Coach_id) continue;
                    Person person = Persons_SVC.GetPersonById(membre.IdPerson);
                    if (person == null) { equipe.RemoveStaffMember(membre.IdPerson, membre.Job); continue; }
                    ContratPerson contrat = club ? person.ContratClub : person.ContratInternational;
                    if (contrat == null || (contrat.HasExpirationDate && contrat.DateFinContrat.Date <= Partie_Memoire.DateActuelle.Date))
                    {
                        Contrats_SVC.LibererPerson(person, equipe.IdEquipe);
                        equipe.RemoveStaffMember(membre.IdPerson, membre.Job);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("VerifierLaFinDeContratDesMembresDuStaff"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>Tells the user (mail 120) which staff members' contracts end within the given number of days.</summary>
        public static void EnvoyerUnMessagePourLesMembresDuStaffQuiArriventEnFinDeContrat(EquipeClub equipe, int jours)
        {
            try
            {
                DateTime limite = Partie_Memoire.DateActuelle.AddDays(jours).Date;
                foreach (var membre in equipe.GetStaffMembers())
                {
                    if (membre.IdPerson == Partie_Memoire.Coach_id) continue;
                    Person person = Persons_SVC.GetPersonById(membre.IdPerson);
                    ContratPerson contrat = person?.ContratClub;
                    if (contrat == null || !contrat.HasExpirationDate || contrat.DateFinContrat.Date != limite) continue;
                    string sujet = Localisation.GetStringFromResources("SUJET_MESSAGE_120").Replace("#p1", person.NomComplet);
                    Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), sujet, 120, 0, equipe.IdEquipe, person.IdPerson, (int)membre.Job, 0, 0, 0, 0, 0);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EnvoyerUnMessagePourLesMembresDuStaffQuiArriventEnFinDeContrat"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>Releases every staff member of the team except the user's coach.</summary>
        public static void LibererTousLesMembresDuStaff(Equipe equipe)
        {
            try
            {
                if (equipe == null) return;
                foreach (var membre in equipe.GetStaffMembers())
                {
                    if (membre.IdPerson == Partie_Memoire.Coach_id) continue;
                    Person person = Persons_SVC.GetPersonById(membre.IdPerson);
                    if (person != null)
                        Contrats_SVC.LibererPerson(person, equipe.IdEquipe);
                    equipe.RemoveStaffMember(membre.IdPerson, membre.Job);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("LibererTousLesMembresDuStaff"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Hires, among the free agents of the team's sex, the best available person for each staff job the team
        /// lacks, on a contract to the end of next season.
        /// </summary>
        public static void CreerLeStaffDUneEquipe(Equipe equipe)
        {
            try
            {
                if (equipe == null) return;
                bool club = equipe.IdEquipe < 50000;
                DateTime aujourdhui = Partie_Memoire.DateActuelle.Date;
                DateTime fin = new DateTime(aujourdhui.Month >= 7 ? aujourdhui.Year + 2 : aujourdhui.Year + 1, 6, 30);
                foreach (JobType job in JobsDuStaff)
                {
                    if (equipe.GetStaffMembers(job).Count > 0) continue;
                    Person candidat = Persons_Memoire.GetCoachesFreeAgents()
                        .Where(p => p.Sexe == equipe.Sexe && p.Retraite == 0 && p.IdPerson != Partie_Memoire.Coach_id)
                        .OrderByDescending(p => p.Valeur).FirstOrDefault();
                    if (candidat == null) break;
                    var contrat = new ContratPerson(candidat.IdPerson, equipe.IdEquipe, aujourdhui, fin, GetWantedSalary(candidat, job), 1,
                        aujourdhui, 0, 0, 0, job, (byte)(club ? ContratPerson.Type.joueur : ContratPerson.Type.national));
                    Contrats_SVC.PersistContratPerson(contrat);
                    Persons_SVC.AddPersonInTeam(equipe.IdEquipe, candidat, contrat);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerLeStaffDUneEquipe"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>Gives a staff to every active playable club team that has none besides its coach.</summary>
        public static void GenererHumainsPourLeStaff()
        {
            foreach (EquipeClub equipe in EquipesClubs_SVC.RechercherToutesLesEquipes(100, true, true))
            {
                if (equipe == null || !Equipes_SVC.EstCeQuUneEquipeEstJouable(equipe)) continue;
                if (equipe.GetStaffMembers().All(s => s.Job == JobType.Coach))
                    CreerLeStaffDUneEquipe(equipe);
            }
        }

        #endregion
    }
}
