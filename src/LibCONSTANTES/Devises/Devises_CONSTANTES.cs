namespace LibCONSTANTES.Devises
{
    /// <summary>Currency conversion of amounts entered in US dollars (the database stores euros).</summary>
    public static class Devises_CONSTANTES
    {
        private const double EUROS_PAR_DOLLAR_US = 0.92;

        /// <summary>Amount in euros of an amount in US dollars.</summary>
        public static double ConvertirEnEurosDepuisUSDollars(double somme_en_usd)
        {
            return somme_en_usd * EUROS_PAR_DOLLAR_US;
        }
    }
}
