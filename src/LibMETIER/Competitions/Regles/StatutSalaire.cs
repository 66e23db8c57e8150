namespace LibMETIER.Competitions.Regles
{
    /// <summary>Squad role written in a contract's statut (0 captain, 1 undisputed, 2 starter, 3 substitute...).</summary>
    public enum StatutSalaire : byte
    {
        Joueur_Remplacant = 3
    }
}
