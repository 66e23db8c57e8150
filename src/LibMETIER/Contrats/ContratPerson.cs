using System;
using LibMETIER.Humains;

namespace LibMETIER.Contrats
{
    /// <summary>
    /// A coach's or staff member's contract with a club (TypeContrat 0) or a national team (1).
    /// </summary>
    public class ContratPerson : Contrat
    {
        /// <summary>Values of TypeContrat (column type_contrat of DYN_contrat_person).</summary>
        public enum Type : byte
        {
            joueur = 0,
            national = 1
        }

        public int Id_Person { get; set; }
        public JobType Job { get; set; }

        /// <summary>False for an open-ended contract (no end date set).</summary>
        public bool HasExpirationDate
        {
            get { return DateFinContrat > DateTime.MinValue; }
        }


        public ContratPerson(int id_person, int id_equipe, DateTime date_debut, DateTime date_fin, int salaire, byte accepte,
            DateTime date_emission, int prime, int victoire_championnat, int victoire_coupe, JobType job, byte type_contrat)
        {
            Id_Person = id_person;
            Id_equipe = id_equipe;
            DateDebutContrat = date_debut;
            DateFinContrat = date_fin;
            Salaire = salaire;
            Accepte = accepte;
            DateEmissionContrat = date_emission;
            Prime = prime;
            Victoire_championnat = victoire_championnat;
            Victoire_coupe = victoire_coupe;
            Job = job;
            TypeContrat = type_contrat;
        }
    }
}
