/*
 * Creates the NBA contract of a player new to the league. The parameterless constructor fixes the
 * contract type. The full constructor chains to it with this() before copying the offer terms, so
 * every instance built here carries NBA_Espoir.
 */
using System;

namespace LibMETIER.Contrats.ContratsNBA
{
    /// <summary>
    /// An NBA contract for a player new to the league (undrafted or second-round pick).
    /// </summary>
    public class Contrat_Normal_NouveauJoueur : ContratJoueurNBA
    {
        public Contrat_Normal_NouveauJoueur()
        {
            TypeContrat = (byte)LibMETIER.Contrats.TypeContrat.NBA_Espoir;
        }

        /// <summary>
        /// There is no cup-victory argument, so Victoire_coupe keeps its default of 0. The car,
        /// housing and clause fields do not exist on this branch.
        /// </summary>
        public Contrat_Normal_NouveauJoueur(int id_joueur, int id_equipe, int id_besoin, DateTime date_debut, DateTime date_fin,
            DateTime date_emission, int salaire, byte statut, byte responsabilite, byte promesse, byte accepte,
            int prime, int victoire_championnat, float augmentation_annuelle, byte type_exception) : this()
        {
            Id_joueur = id_joueur;
            Id_equipe = id_equipe;
            IdBesoinAssocie = id_besoin;
            DateDebutContrat = date_debut;
            DateFinContrat = date_fin;
            DateEmissionContrat = date_emission;
            Salaire = salaire;
            Statut = statut;
            Responsabilite = responsabilite;
            Promesse = promesse;
            Accepte = accepte;
            Prime = prime;
            Victoire_championnat = victoire_championnat;
            Augmentation_annuelle = augmentation_annuelle;
            // The exception code is a ContratType value, for instance 1 (Normal) for a signing
            // within the cap space.
            TypeException = type_exception;
        }
    }
}
