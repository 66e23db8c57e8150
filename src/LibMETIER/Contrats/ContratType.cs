namespace LibMETIER.Contrats
{
    /// <summary>
    /// Salary-cap exceptions a player contract can be signed under (ContratJoueur.TypeException); 0 means none.
    /// </summary>
    public enum ContratType : byte
    {
        /// <summary>Signed within the cap space.</summary>
        Normal = 1,
        Medical = 2,
        NBA_Mid_Level_Preferentiel = 3,
        NBA_Mid_Level_Veteran = 4,
        NBA_Mid_Level = 5,
        NBA_Bi_Annual = 6,
        NBA_Bi_Annual_Baird = 7,
        NBA_Rehire_Round_1 = 8,
        NBA_Rehire_Round_2 = 9,
        NBA_Rehire_Round_2_Bis = 10,
        NBA_Minimum_Old = 11
    }
}
