using GameServers;
using LibSVC.Metrics;
using LibSVC.Online;

namespace LibSVC.Tests
{
    /// <summary>
    /// Test helper: one stand-in for the game's web servers for the whole run, with the services' addresses pointed at
    /// it, so that no test reaches the addresses written in the code.
    /// </summary>
    internal static class ServeursLocaux
    {
        private static ServeursDuJeu _serveurs;

        public static ServeursDuJeu Brancher()
        {
            lock (typeof(ServeursLocaux))
            {
                if (_serveurs == null)
                {
                    _serveurs = new ServeursDuJeu();
                    OnlineStandings_SVC._urlAPI = _serveurs.AdresseApi;
                    OnlineStandings_SVC.UrlSite = _serveurs.Adresse;
                    OnlineStandings_SVC.UrlTestConnexion = _serveurs.Adresse;
                    Metrics_SVC.url_metric = _serveurs.AdresseMetrics;
                    Metrics_SVC.url_server_version = _serveurs.AdresseVersion;
                }
                return _serveurs;
            }
        }
    }
}
