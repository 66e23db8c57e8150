namespace LibMETIER.Joueurs.Blessures
{
    /// <summary>
    /// Category of an injury; its values are the category numbers of the injury list, each named by DATAEDITOR_INJURY_CATEGORY_n.
    /// </summary>
    public enum CategoryInjury : byte
    {
    }
}
