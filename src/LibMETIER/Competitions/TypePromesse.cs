namespace LibMETIER.Competitions
{
    /// <summary>Playing-time promise of a contract (Contrats_CONSTANTES.RechercherLeNombreDeMinutesPromises gives its minutes).</summary>
    public enum TypePromesse : byte
    {
        /// <summary>Substitute: 10 minutes.</summary>
        Rempl = 2,
        /// <summary>Starter: 20 minutes.</summary>
        Titu = 4,
        /// <summary>Key player: 34 minutes.</summary>
        Cadre = 6
    }
}
