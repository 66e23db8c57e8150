namespace LibMETIER.Humains
{
    /// <summary>
    /// A player's wish to retire at the end of the season: 1 final, 2 tentative (decided later from his situation).
    /// </summary>
    public class Retraite
    {
        public int IdJoueur { get; set; }
        public byte ChoixRetraite { get; set; }

        public Retraite(int id_joueur, byte choix_retraite)
        {
            IdJoueur = id_joueur;
            ChoixRetraite = choix_retraite;
        }
    }
}
