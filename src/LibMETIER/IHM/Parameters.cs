using System;
using System.Collections.Generic;
using UnityEngine;

namespace LibMETIER.IHM
{
    /// <summary>
    /// The player's settings, saved with BinaryFormatter in Parameters/parameters.pbm: display
    /// units and formats, screen, currency, custom shortcuts and the last career loaded.
    /// </summary>
    [Serializable]
    public class Parameters
    {
        public Quality3D Quality3D { get; set; } = Quality3D.Normal;
        public bool Windowed { get; set; }
        /// <summary>Index of the screen resolution chosen, -1 for the screen's own.</summary>
        public int TYPE_RESOLUTION_ACTUELLE { get; set; } = -1;
        /// <summary>Send error reports.</summary>
        public bool rapport_erreur { get; set; } = true;
        /// <summary>0 kilograms, 1 pounds.</summary>
        public byte TYPE_UNITE_POIDS_JOUEURS { get; set; }
        /// <summary>0 centimetres, 1 feet and inches.</summary>
        public byte TYPE_UNITE_TAILLE_JOUEURS { get; set; }
        /// <summary>Constantes_Matchs.MATCH_AFFICHER_*: which team is written first.</summary>
        public byte TYPE_AFFICHAGE_MATCHS { get; set; }
        /// <summary>0 decimal odds, 1 fractional, 2 American.</summary>
        public byte TYPE_AFFICHAGE_COTE { get; set; }
        /// <summary>0 ratings out of 100, 1 out of 20, 2 out of 10.</summary>
        public byte TYPE_ECHELLE_NOTES { get; set; }
        /// <summary>Maximum of the rating scale, from TYPE_ECHELLE_NOTES.</summary>
        public int EchelleNotes { get; private set; } = 100;
        /// <summary>ISO code of the currency chosen (EUR, USD, GBP).</summary>
        public string CodeDevise { get; set; } = "EUR";
        [NonSerialized]
        private DevisePartie _devisePartie;
        public DevisePartie DevisePartie
        {
            get { return _devisePartie ?? (_devisePartie = new DevisePartie("Euro", "€", 1.0)); }
            private set { _devisePartie = value; }
        }
        public List<Tuple<ShortcutType, HashSet<KeyCode>>> CustomShorcuts { get; set; } = new List<Tuple<ShortcutType, HashSet<KeyCode>>>();
        public string LastCareerLoaded { get; set; } = string.Empty;

        /// <summary>Applies the window mode to the screen.</summary>
        public void LoadParametersToUnity()
        {
            Screen.fullScreenMode = Windowed ? FullScreenMode.Windowed : FullScreenMode.FullScreenWindow;
        }

        /// <summary>Sets DevisePartie from CodeDevise (euro when unknown).</summary>
        public void LoadCurrency()
        {
            switch (CodeDevise)
            {
                case "USD": DevisePartie = new DevisePartie("US dollar", "$", 1.09); break;
                case "GBP": DevisePartie = new DevisePartie("Pound sterling", "£", 0.86); break;
                default: DevisePartie = new DevisePartie("Euro", "€", 1.0); break;
            }
        }

        /// <summary>Sets EchelleNotes from TYPE_ECHELLE_NOTES.</summary>
        public void RefreshEchelleNotes()
        {
            EchelleNotes = TYPE_ECHELLE_NOTES == 1 ? 20 : (TYPE_ECHELLE_NOTES == 2 ? 10 : 100);
        }
    }
}
