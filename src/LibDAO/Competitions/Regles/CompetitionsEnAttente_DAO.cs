/*
 * Adds, lists and removes rows that link a competition's phase to the competition it waits for. A
 * row has no id of its own and is identified by its three columns.
 */
using System.Collections.Generic;
using LibMETIER.Competitions;

namespace LibDAO.Competitions.Regles
{
    /// <summary>
    /// Phases waiting for another competition before they can start (DYN_competition_en_attente: id_competition, id_phase, id_attente).
    /// </summary>
    public static class CompetitionsEnAttente_DAO
    {
        public static void AjouterCompetitionEnAttente(CompetitionEnAttente attente)
        {
            Requete.Modifier("INSERT INTO DYN_competition_en_attente (id_competition, id_phase, id_attente) VALUES (@idl, @id_phase, @id_attente)",
                new { idl = attente.IdCompetition, id_phase = attente.IdPhase, id_attente = attente.IdAttente });
        }

        public static List<CompetitionEnAttente> RechercherLaListeDesCompetitionsEnAttente()
        {
            // Sorted by competition, then by phase. Each row is built by the CompetitionEnAttente
            // constructor.
            return Requete.Lire("SELECT * FROM DYN_competition_en_attente ORDER BY id_competition, id_phase", null, r => new CompetitionEnAttente(r));
        }

        public static void SupprimerCompetitionEnAttente(CompetitionEnAttente attente)
        {
            // Matches all three values, so every copy of the same link is deleted at once.
            Requete.Modifier("DELETE FROM DYN_competition_en_attente WHERE id_competition=@idl AND id_phase=@id_phase AND id_attente=@id_attente",
                new { idl = attente.IdCompetition, id_phase = attente.IdPhase, id_attente = attente.IdAttente });
        }
    }
}
