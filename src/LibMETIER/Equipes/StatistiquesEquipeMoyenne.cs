namespace LibMETIER.Equipes
{
    /// <summary>
    /// Key of a team's averaged statistics in a competition: Coupe is 1 for a cup, 0 for a championship.
    /// </summary>
    public class StatistiquesEquipeMoyenne
    {
        public int IdChampionnat { get; set; }
        public int IdEquipe { get; set; }
        public byte Coupe { get; set; }
    }
}
