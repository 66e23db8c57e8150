namespace LibCONSTANTES.Equipes
{
    /// <summary>Yearly running-cost rates (shares of the initial budget) and the NBA monthly tax charged by the monthly banking.</summary>
    public static class Banque_CONSTANTES
    {
        public const double FRAIS_ANNUEL_SALAIRE_ADMINISTRATIF = 0.12;
        public const double FRAIS_ANNUEL_SALAIRE_ADMINISTRATIF_NBA = 0.05;
        public const double FRAIS_ANNUEL_SALAIRE_ADMINISTRATIF_NCAA = 0.08;
        public const double FRAIS_ANNUEL_SALAIRE_ADMINISTRATIF_NON_PRO = 0.06;
        public const double FRAIS_ANNUEL_FONCTIONNEMENT_CLUB = 0.10;
        public const double FRAIS_ANNUEL_FONCTIONNEMENT_CLUB_NBA = 0.06;
        public const double FRAIS_ANNUEL_FONCTIONNEMENT_CLUB_NCAA = 0.08;
        public const double FRAIS_ANNUEL_IMPOT_TAXE_CHARGE = 0.05;
        /// <summary>Fixed monthly tax of an NBA club, in the database currency.</summary>
        public const int FRAIS_MENSUEL_IMPOT_TAXE_CHARGE_NBA = 250000;
    }
}
