/*
 * Carries the full terms of a standard player contract: the player fields shared by all player
 * contracts, plus car, housing and release clauses. One constructor leaves every field at its
 * default, for subclasses that fill the fields through setters. The other copies each offer term
 * from its arguments in a single call.
 */
using System;

namespace LibMETIER.Contrats
{
    /// <summary>
    /// A standard player contract with its extras (car, housing, release clauses).
    /// </summary>
    public class ContratJoueurSimple : ContratJoueur
    {
        public bool Voiture { get; set; }
        public bool Logement { get; set; }
        /// <summary>Amount of the buy-out clause (0: none).</summary>
        public int Clause_liberatoire { get; set; }
        public bool Liberation_non_qualification_europe { get; set; }
        public bool Liberation_relegation { get; set; }

        /// <summary>
        /// ContratJoueurPigisteMedical builds on this constructor and then sets its own
        /// TypeContrat.
        /// </summary>
        public ContratJoueurSimple()
        {
        }

        /// <summary>
        /// TypeContrat comes from the caller. TypeException is not set, so it stays 0, which
        /// ContratType treats as no exception, unless it is assigned later.
        /// </summary>
        public ContratJoueurSimple(int id_joueur, int id_equipe, int id_besoin, DateTime date_debut, DateTime date_fin, int salaire,
            bool voiture, bool logement, byte statut, byte responsabilite, byte promesse, byte accepte, DateTime date_emission,
            int prime, int victoire_championnat, int victoire_coupe, int clause_liberatoire,
            bool liberation_non_qualification_europe, bool liberation_relegation, float augmentation_annuelle, byte type_contrat)
        {
            Id_joueur = id_joueur;
            Id_equipe = id_equipe;
            IdBesoinAssocie = id_besoin;
            DateDebutContrat = date_debut;
            DateFinContrat = date_fin;
            Salaire = salaire;
            Voiture = voiture;
            Logement = logement;
            Statut = statut;
            Responsabilite = responsabilite;
            Promesse = promesse;
            Accepte = accepte;
            DateEmissionContrat = date_emission;
            Prime = prime;
            Victoire_championnat = victoire_championnat;
            Victoire_coupe = victoire_coupe;
            Clause_liberatoire = clause_liberatoire;
            Liberation_non_qualification_europe = liberation_non_qualification_europe;
            Liberation_relegation = liberation_relegation;
            Augmentation_annuelle = augmentation_annuelle;
            TypeContrat = type_contrat;
        }
    }
}
