namespace LibMETIER.Contrats
{
    /// <summary>
    /// Special values of ContratJoueur.Statut.
    /// </summary>
    public enum Contrats_Statut : byte
    {
        /// <summary>Rookie signed from the draft.</summary>
        Draft = 6
    }
}
