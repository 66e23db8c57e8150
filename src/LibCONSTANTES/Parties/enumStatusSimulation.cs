namespace LibCONSTANTES.Parties
{
    /// <summary>Step reached by the day simulation (Partie_SVC.currentStatusSimulation); progress steps carry their percentage.</summary>
    public enum enumStatusSimulation : byte
    {
        Start = 0,
        StartAutoSave = 1,
        EndAutoSave = 2,
        ProgressOfSimu10 = 10,
        ProgressOfSimu25 = 25,
        ProgressOfSimu35 = 35,
        ProgressOfSimu45 = 45,
        ProgressOfSimu65 = 65,
        ProgressOfSimu70 = 70,
        ProgressOfSimu80 = 80,
        End = 100
    }
}
