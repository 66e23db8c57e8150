using System;
using System.Data.SQLite;
using LibCONSTANTES.Tactiques;
using LibMETIER.Matchs;

namespace LibMETIER.Equipes
{
    /// <summary>
    /// One line of a team's line-up (table DYN_composition): a player at a position (1-5 starters,
    /// 6 bench, 7 not playing) with a playing time and a role in the offensive formation.
    /// </summary>
    public class CompositionEquipe
    {
        public int IdEquipe { get; set; }
        public int IdJoueur { get; set; }
        /// <summary>Planned playing time in milliseconds (the line-up's minutes total five times the match length).</summary>
        public int TempsJeu { get; set; }
        public Tactiques_CONSTANTES.OffenseFormation Tactique { get; set; }
        public byte Poste { get; set; }
        public byte Role { get; set; }
        /// <summary>The player's match object, set when the line-up is used in a match.</summary>
        public JoueurMatch JoueurObjetMatch { get; set; }

        public CompositionEquipe(int idEquipe, int idJoueur, int tempsJeu, Tactiques_CONSTANTES.OffenseFormation tactique, byte poste, byte role)
        {
            IdEquipe = idEquipe;
            IdJoueur = idJoueur;
            TempsJeu = tempsJeu;
            Tactique = tactique;
            Poste = poste;
            Role = role;
        }

        public CompositionEquipe(SQLiteDataReader reader)
        {
            IdEquipe = Convert.ToInt32(reader["id_equipe"]);
            IdJoueur = Convert.ToInt32(reader["id_joueur"]);
            TempsJeu = Convert.ToInt32(reader["temps_jeu"]);
            Tactique = (Tactiques_CONSTANTES.OffenseFormation)Convert.ToInt32(reader["tactique"]);
            Poste = Convert.ToByte(reader["poste"]);
            Role = Convert.ToByte(reader["role"]);
        }
    }
}
