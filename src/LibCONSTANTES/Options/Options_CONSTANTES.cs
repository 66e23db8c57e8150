using System;
using System.IO;

namespace LibCONSTANTES.Options
{
    /// <summary>Folders of the player's files.</summary>
    public static class Options_CONSTANTES
    {
        /// <summary>
        /// The game's folder in the user's documents (Parameters, Saves, Mods, Tactics, ...); the host may set another one at start-up.
        /// </summary>
        public static string dossierMesDocuments = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "BasketManager");
    }
}
