namespace LibMETIER.Joueurs
{
    /// <summary>
    /// Civil status as edited in the data editor (same data as the in-game one).
    /// </summary>
    public class JoueurEtatCivilComplet : JoueurEtatCivil
    {
    }
}
