namespace LibMETIER.Joueurs
{
    /// <summary>
    /// Years a player has spent in a competition with a schooling track (college).
    /// </summary>
    public class JoueurCursus
    {
        public int Id { get; set; }
        public int IdJoueur { get; set; }
        public int IdCompetition { get; set; }
        public byte AnneesEffectuees { get; set; }

        public JoueurCursus(int id_joueur, int id_competition, byte annees_effectuees = 0)
        {
            IdJoueur = id_joueur;
            IdCompetition = id_competition;
            AnneesEffectuees = annees_effectuees;
        }
    }
}
