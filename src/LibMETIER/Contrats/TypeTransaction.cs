using LibMETIER.Calendrier;

namespace LibMETIER.Contrats
{
    /// <summary>
    /// Bank-line kinds written by the contract services (same values as EnumBanqueType).
    /// </summary>
    public enum TypeTransaction : byte
    {
        TRANSFERTS = EnumBanqueType.Transfer,
        Voiture = EnumBanqueType.Voiture,
        Logement = EnumBanqueType.Appartement
    }
}
