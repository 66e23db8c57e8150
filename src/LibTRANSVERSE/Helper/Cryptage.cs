namespace LibTRANSVERSE.Helper
{
    /// <summary>
    /// Stand-in for the game's key decoder. It decodes nothing: the protected names stay hidden and no plain text replaces them.
    /// </summary>
    public static class Cryptage
    {
        // Names no file and is never a checksum (those are decimal digits), so every check built on it fails closed.
        private const string AucunDecodage = "\u2205";

        public static string ComputeChaineNecessaire(byte[] clePrivee, byte[] clePublique)
        {
            return AucunDecodage;
        }
    }
}
