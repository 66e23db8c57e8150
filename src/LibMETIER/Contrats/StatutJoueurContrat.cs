namespace LibMETIER.Contrats
{
    /// <summary>
    /// Status sought by a team need (BesoinJoueurEquipe.Status); 0 to 3 are squad roles copied into the offer.
    /// </summary>
    public enum StatutJoueurContrat : byte
    {
        /// <summary>A young player from another club's training centre.</summary>
        AutreCentre = 3,
        /// <summary>A professional; the offer gets squad role 4.</summary>
        Professionnel = 6
    }
}
