using LibMETIER.Contrats;

namespace LibMETIER.Contrats.ExceptionNBA
{
    /// <summary>
    /// No exception: the contract is signed in the team's cap space, between the league minimum and maximum.
    /// </summary>
    public class Null_Exception : ExceptionNBA
    {
        /// <summary>
        /// A player re-signing after a previous league contract (NBA_Normal) may sign for 5 years
        /// with raises up to 8%; any other player for 4 years with raises up to 5%.
        /// The offered salary stands in for the maximum when none is given.
        /// </summary>
        public Null_Exception(int salaire, int salaire_min, int salaire_max, byte type_contrat)
        {
            bool ancienJoueur = type_contrat == (byte)TypeContrat.NBA_Normal;
            TypeException = (byte)ContratType.Normal;
            Salaire_min = salaire_min;
            Salaire_max = salaire_max > 0 ? salaire_max : salaire;
            Duree_min = 1;
            Duree_max = ancienJoueur ? 5 : 4;
            Augmentation_min = 0f;
            Augmentation_max = ancienJoueur ? 8f : 5f;
            PossibleAuDessusSalaryCap = false;
        }
    }
}
