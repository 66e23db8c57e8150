namespace LibCONSTANTES.Competitions.Clubs
{
    /// <summary>Simulation given to a competition at new game (Competition.TypeDeSimulation, SimulationBooleen values).</summary>
    public enum Type_simulation : byte
    {
        ignoré = 0,
        simulé = 1
    }
}
