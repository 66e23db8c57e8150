using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Contrats;
using LibMETIER.Humains;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Staffs;

namespace LibMETIER.Equipes
{
    /// <summary>
    /// Base of a club or national team: names, colours, roster (player ids), staff and cohesion.
    /// </summary>
    public abstract class Equipe
    {
        /// <summary>Kind of link between a team and its associated team (EquipeAssociee.TypeAssociation).</summary>
        public enum TypeCompet : byte
        {
            TYPE0_AUCUNE = 0,
            TYPE1_ESPOIR = 1,
            TYPE2_RESERVE = 2,
            TYPE3_AUTRE = 3
        }

        private string _nomEquipe;
        private string _nomCourtEquipe;
        private string _abrevNom;

        public int IdEquipe { get; set; }
        public byte Sexe { get; set; }
        public int PaysId { get; set; }
        public float Renomee { get; set; }
        public string AbrevLogo { get; set; } = string.Empty;
        /// <summary>Shirt colours as ARGB32.</summary>
        public int CouleurHome { get; set; }
        public int CouleurAway { get; set; }
        /// <summary>Ids of the two historical rivals (0 when none).</summary>
        public int Ennemie1 { get; set; }
        public int Ennemie2 { get; set; }
        public bool IsEquipeActive { get; set; } = true;
        public bool EstEnVacances { get; set; }
        /// <summary>Cohesion in attack and in defence: percentages kept within 0-100, where the exponential gains and losses stay finite.</summary>
        public float OffensiveCohesion { get => _cohesionOffensive; set => _cohesionOffensive = Pourcentage(value); }
        public float DefensiveCohesion { get => _cohesionDefensive; set => _cohesionDefensive = Pourcentage(value); }
        private float _cohesionOffensive, _cohesionDefensive;

        private static float Pourcentage(float valeur)
        {
            return float.IsNaN(valeur) ? 0f : Math.Max(0f, Math.Min(100f, valeur));
        }
        public int CoachId { get; set; }
        /// <summary>Id of the conference the team plays in (0: none).</summary>
        public int Conference { get; set; }
        /// <summary>Ids of the players under contract.</summary>
        public List<int> ListeJoueurs { get; set; } = new List<int>();
        /// <summary>Ids of the players lent to this team by an associated team.</summary>
        public List<int> ListeJoueursADisposition { get; set; } = new List<int>();
        public List<StaffTeam> StaffMembers { get; set; } = new List<StaffTeam>();
        public List<EquipeAssociee> EquipesAssociees { get; set; } = new List<EquipeAssociee>();
        public List<StatistiqueComplementaireEquipe> StatsComplementaires { get; set; } = new List<StatistiqueComplementaireEquipe>();

        /// <summary>Names stored in the database; the display names fall back on them when not customised.</summary>
        public string NomEquipeDefault { get; set; } = string.Empty;
        public string NomCourtEquipeDefault { get; set; } = string.Empty;
        public string AbrevNomDefault { get; set; } = string.Empty;

        public string NomEquipe
        {
            get { return string.IsNullOrEmpty(_nomEquipe) ? NomEquipeDefault : _nomEquipe; }
            set { _nomEquipe = value; }
        }

        public string NomCourtEquipe
        {
            get { return string.IsNullOrEmpty(_nomCourtEquipe) ? NomCourtEquipeDefault : _nomCourtEquipe; }
            set { _nomCourtEquipe = value; }
        }

        public string AbrevNom
        {
            get { return string.IsNullOrEmpty(_abrevNom) ? AbrevNomDefault : _abrevNom; }
            set { _abrevNom = value; }
        }

        /// <summary>Adds the staff member of a contract; a head coach also becomes CoachId.</summary>
        public void AddStaffMember(ContratPerson contrat)
        {
            RemoveStaffMember(contrat.Id_Person, contrat.Job);
            StaffMembers.Add(new StaffTeam(contrat.Id_Person, contrat.Job));
            if (contrat.Job == JobType.Coach)
                CoachId = contrat.Id_Person;
        }

        public StaffTeam GetStaffMember(int idPerson)
        {
            return StaffMembers.FirstOrDefault(s => s.IdPerson == idPerson);
        }

        public List<StaffTeam> GetStaffMembers()
        {
            return new List<StaffTeam>(StaffMembers);
        }

        public List<StaffTeam> GetStaffMembers(JobType job)
        {
            return StaffMembers.Where(s => s.Job == job).ToList();
        }

        public List<StaffTeam> GetStaffMembers(JobType[] jobs)
        {
            return StaffMembers.Where(s => jobs.Contains(s.Job)).ToList();
        }

        /// <summary>Removes the person from that job; removing the head coach clears CoachId.</summary>
        public void RemoveStaffMember(int idPerson, JobType job)
        {
            StaffMembers.RemoveAll(s => s.IdPerson == idPerson && s.Job == job);
            if (job == JobType.Coach && CoachId == idPerson)
                CoachId = 0;
        }

        /// <summary>Records a team linked to this one (youth team, reserve...).</summary>
        public void AjouterAssociation(EquipeClub equipe)
        {
            if (EquipesAssociees.All(a => a.IdEquipe != equipe.IdEquipe))
                EquipesAssociees.Add(new EquipeAssociee(equipe.IdEquipe, equipe.TypeAssociation, equipe.AgeMax));
        }

        public bool IsRivalTeam(Equipe autre)
        {
            return autre != null && autre.IdEquipe > 0 && (Ennemie1 == autre.IdEquipe || Ennemie2 == autre.IdEquipe);
        }

        /// <summary>Index in StatsComplementaires of the competition's statistics, -1 when absent.</summary>
        public int RechercherStatParIdCompetition(int idCompetition)
        {
            return StatsComplementaires.FindIndex(s => s.IdCompetition == idCompetition);
        }

        /// <summary>Index of the player in ListeJoueurs, -1 when absent.</summary>
        public int indexOfIdj(int idJoueur)
        {
            return ListeJoueurs.IndexOf(idJoueur);
        }
    }
}
