/*
 * Holds one trophy row as plain properties filled once by the constructor, with no logic of its
 * own.
 */
namespace LibMETIER.Competitions
{
    /// <summary>Trophy (1st-3rd place) won by a team in a season of a competition (DYN_trophee).</summary>
    public class Trophee
    {
        /// <summary>
        /// Copies each argument as given: nothing checks that Position is within 1-3 or that
        /// SaisonFin follows SaisonDebut, so callers keep those rules.
        /// </summary>
        public Trophee(int idEquipe, int idPays, int idCompetition, short saisonDebut, short saisonFin, byte position, int idCoach)
        {
            IdEquipe = idEquipe;
            IdPays = idPays;
            IdCompetition = idCompetition;
            SaisonDebut = saisonDebut;
            SaisonFin = saisonFin;
            Position = position;
            IdCoach = idCoach;
        }

        public int IdEquipe { get; set; }
        public int IdPays { get; set; }
        public int IdCompetition { get; set; }
        public short SaisonDebut { get; set; }
        public short SaisonFin { get; set; }
        public byte Position { get; set; }
        public int IdCoach { get; set; }
    }
}
