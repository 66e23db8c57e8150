using System;

namespace LibMETIER.Joueurs
{
    /// <summary>
    /// Interest of a player for a team that approached him, valid until DateFin.
    /// </summary>
    public class JoueurInteret
    {
        public int Id { get; set; }
        public int IdJoueur { get; set; }
        public int IdEquipe { get; set; }
        public short ValeurInteret { get; set; }
        public byte NombreApprochesEquipe { get; set; }
        public DateTime DateFin { get; set; }
        public byte NombrePropositionsContrat { get; set; }
        /// <summary>Hours the team spent on the player.</summary>
        public short NombreHeuresPassees { get; set; }

        public JoueurInteret(int id_joueur, int id_equipe, short valeur_interet, byte nombre_approches, DateTime date_fin, byte nombre_propositions, short nombre_heures, int id)
        {
            IdJoueur = id_joueur;
            IdEquipe = id_equipe;
            ValeurInteret = valeur_interet;
            NombreApprochesEquipe = nombre_approches;
            DateFin = date_fin;
            NombrePropositionsContrat = nombre_propositions;
            NombreHeuresPassees = nombre_heures;
            Id = id;
        }
    }
}
