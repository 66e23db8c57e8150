using LibMETIER.Contrats;

namespace LibMETIER.Contrats.ExceptionNBA
{
    /// <summary>
    /// Minimum-salary exception: a one- or two-year contract at the league minimum, allowed above the cap.
    /// </summary>
    public class Minimum_Exception : ExceptionNBA
    {
        public Minimum_Exception(int salaire_min)
        {
            TypeException = (byte)ContratType.NBA_Minimum_Old;
            Salaire_min = salaire_min;
            Salaire_max = salaire_min;
            Duree_min = 1;
            Duree_max = 2;
            Augmentation_min = 0f;
            Augmentation_max = 0f;
            PossibleAuDessusSalaryCap = true;
        }
    }
}
