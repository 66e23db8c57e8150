namespace LibMETIER.Equipes
{
    /// <summary>
    /// Values of EquipeAssociee.TypeAssociation.
    /// </summary>
    public enum EnumTypeAssociationEquipe
    {
        ClubAssocie = 1,
        Reserve = 2
    }
}
