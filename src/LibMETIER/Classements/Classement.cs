namespace LibMETIER.Classements
{
    /// <summary>Common view of a team's line in any standings (table, group, conference).</summary>
    public class Classement
    {
        public Classement()
        {
        }

        /// <summary>Copy of the common part of another standings line.</summary>
        public Classement(Classement classement)
        {
            Id = classement.Id;
            IdCompetition = classement.IdCompetition;
            IdPhase = classement.IdPhase;
            IdEquipe = classement.IdEquipe;
            Annee = classement.Annee;
            Position = classement.Position;
            Points = classement.Points;
            Victoires = classement.Victoires;
            Defaites = classement.Defaites;
        }

        /// <summary>Team placed at a position with no results yet.</summary>
        public Classement(int idEquipe, short position)
        {
            IdEquipe = idEquipe;
            Position = position;
        }

        /// <summary>Team as it stood after an earlier matchday.</summary>
        public Classement(int idEquipe, EtatClassementClassique etat)
            : this(idEquipe, etat.Position)
        {
            Points = etat.Points;
        }

        public Classement(int idEquipe, EtatClassementPoule etat)
            : this(idEquipe, etat.Position)
        {
            Points = etat.Points;
        }

        public Classement(int idEquipe, EtatClassementConference etat)
            : this(idEquipe, etat.Position)
        {
            Points = etat.Points;
        }

        public int Id { get; set; }
        public int IdCompetition { get; set; }
        public int IdPhase { get; set; }
        public int IdEquipe { get; set; }
        public short Annee { get; set; }
        public short Position { get; set; }
        public short Points { get; set; }
        public byte Victoires { get; set; }
        public byte Defaites { get; set; }
    }
}
