using LibMETIER.IHM;
using LibMETIER.Options;

namespace LibMEMOIRE.Options
{
    /// <summary>Player settings (parameters.pbm), game options (options.pbm) and what this version of the game allows.</summary>
    public static class Options_Memoire
    {
        public static Parameters Params = new Parameters();

        public static OptionsJeu OptionsDuJeu = new OptionsJeu();

        /// <summary>The version built here allows every competition and the national teams.</summary>
        public static AutorisationsVersionsDuJeu AutorisationsVersionsDuJeu = new AutorisationsVersionsDuJeu();
    }
}
