namespace LibMETIER.Equipes
{
    /// <summary>
    /// Link from a team to an associated team (1 youth team, 2 reserve), with the youth age limit.
    /// </summary>
    public class EquipeAssociee
    {
        public int IdEquipe { get; set; }
        public byte TypeAssociation { get; set; }
        public byte AgeMax { get; set; }

        public EquipeAssociee(int idEquipe, byte typeAssociation, byte ageMax)
        {
            IdEquipe = idEquipe;
            TypeAssociation = typeAssociation;
            AgeMax = ageMax;
        }
    }
}
