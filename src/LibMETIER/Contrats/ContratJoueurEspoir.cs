/*
 * Holds a youth player's contract, built in one step by its constructor from the offer's fields.
 * The end date is worked out from the start date rather than passed in, so a contract built here
 * spans one year.
 */
using System;

namespace LibMETIER.Contrats
{
    /// <summary>
    /// A youth player's contract; it runs one year from its start.
    /// </summary>
    public class ContratJoueurEspoir : ContratJoueurSimple
    {
        public ContratJoueurEspoir(int id_joueur, int id_equipe, int id_besoin, DateTime date_debut, int salaire,
            byte statut, byte responsabilite, byte promesse, byte accepte, DateTime date_emission, byte type_negociation, byte type_contrat)
        {
            // The extras of ContratJoueurSimple (car, housing and clauses), Prime and the yearly
            // raise are not set here, so they keep their defaults.
            Id_joueur = id_joueur;
            Id_equipe = id_equipe;
            IdBesoinAssocie = id_besoin;
            DateDebutContrat = date_debut;
            DateFinContrat = date_debut.AddYears(1);
            Salaire = salaire;
            Statut = statut;
            Responsabilite = responsabilite;
            Promesse = promesse;
            Accepte = accepte;
            DateEmissionContrat = date_emission;
            TypeNegociation = type_negociation;
            TypeContrat = type_contrat;
        }
    }
}
