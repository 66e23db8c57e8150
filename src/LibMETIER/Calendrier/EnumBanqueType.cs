namespace LibMETIER.Calendrier
{
    /// <summary>
    /// Kinds of bank lines (<see cref="Banque.Type"/>); a kind without its own label reads the text "FINANCE_" + value.
    /// </summary>
    public enum EnumBanqueType : byte
    {
        Finance = 1,
        Transfer = 2,
        SalaireJoueur = 3,
        FraisAccueilMatch = 4,
        CoutAnimationMatch = 5,
        FraisEntretienSalle = 6,
        PlaceOccupeeParMontant = 7,
        RecetteBoutique = 8,
        RecetteBuvette = 9,
        EntretienSalleSport = 10,
        Voiture = 11,
        Appartement = 12,
        FraisDeplacement = 13,
        ImpotTaxesCharges = 14,
        FraisFonctionnementFonctionnementAdministratif = 15,
        FraisDeFonctionnement = 16,
        FraisFormationCentre = 17
    }
}
