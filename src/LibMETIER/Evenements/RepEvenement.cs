namespace LibMETIER.Evenements
{
    /// <summary>
    /// Reply of an event handler; carries no data.
    /// </summary>
    public class RepEvenement
    {
    }
}
