namespace LibTRANSVERSE.Helper
{
    /// <summary>Integer helpers.</summary>
    public static class Number_Utils
    {
        /// <summary>Smallest power of two greater than or equal to n (1 for n of 1 or less), e.g. 100 gives 128.</summary>
        public static int ProchainePuissanceDe2(int n)
        {
            int puissance = 1;
            while (puissance < n) puissance <<= 1;
            return puissance;
        }
    }
}
