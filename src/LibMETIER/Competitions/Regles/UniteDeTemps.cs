namespace LibMETIER.Competitions.Regles
{
    /// <summary>Time unit of a contract term.</summary>
    public enum UniteDeTemps : byte
    {
        Semaine = 0,
        Annee = 1
    }
}
