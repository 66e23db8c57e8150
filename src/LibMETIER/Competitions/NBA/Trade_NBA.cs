using System;
using System.Collections.Generic;

namespace LibMETIER.Competitions.NBA
{
    /// <summary>
    /// A trade between two or three NBA-style teams: the players and draft picks each team sends.
    /// </summary>
    public class Trade_NBA
    {
        public int Id { get; set; }
        /// <summary>Team need that started the trade.</summary>
        public int IdBesoin { get; set; }
        public DateTime Date { get; set; }
        /// <summary>Team proposing the trade, its partner, and an optional third team (0 if none).</summary>
        public int Idt1 { get; set; }
        public int Idt2 { get; set; }
        public int Idt3 { get; set; }
        /// <summary>State of the trade (3: sent, awaiting an answer).</summary>
        public byte Etat { get; set; }
        /// <summary>Answer of the first team.</summary>
        public byte Accepte_idt1 { get; set; }
        /// <summary>Every player and pick that moves in the trade.</summary>
        public List<Trade_NBA_Element> ListeJoueurs { get; set; } = new List<Trade_NBA_Element>();

        /// <summary>Adds a player sent by team idtEmet to team idtRecep.</summary>
        public void AjouterJoueur(int idj, int idtEmet, int idtRecep)
        {
            ListeJoueurs.Add(new Trade_NBA_Element { Idj = idj, IdtEmet = idtEmet, IdtRecep = idtRecep });
        }

        /// <summary>Adds a draft pick sent by team idtEmet to team idtRecep.</summary>
        public void AjouterDraft(int idDraft, int idtEmet, int idtRecep)
        {
            ListeJoueurs.Add(new Trade_NBA_Element { IdDraft = idDraft, IdtEmet = idtEmet, IdtRecep = idtRecep });
        }
    }
}
