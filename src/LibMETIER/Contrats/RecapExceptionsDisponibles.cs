using System.Collections.Generic;

namespace LibMETIER.Contrats
{
    /// <summary>
    /// The salary-cap exceptions a team can still use in the current signing period.
    /// </summary>
    public class RecapExceptionsDisponibles
    {
        public List<LibMETIER.Contrats.ExceptionNBA.ExceptionNBA> Exceptions { get; set; } = new List<LibMETIER.Contrats.ExceptionNBA.ExceptionNBA>();
    }
}
