// Stand-in for the game's web servers (online standings API, metrics and version check), which are hosts and not part
// of this repository: an HTTP server on 127.0.0.1 that keeps in memory what it is sent and answers from it, in the
// formats that OnlineStandings_SVC, ConnexionInternet_SVC and Metrics_SVC read.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace GameServers
{
    /// <summary>
    /// The game's web servers, stood in for on 127.0.0.1 (port given or free). Online standings under /apipbm/ (JSON),
    /// metrics and version check under /stats/ (the version reply is "action;latest version;message").
    /// </summary>
    public sealed class ServeursDuJeu : IDisposable
    {
        /// <summary>Online standings account.</summary>
        public class Compte
        {
            public int Id;
            public string Pseudo, MotDePasse, Email, Jeton;
            public int Pays;
        }

        /// <summary>A career registered by an account; Ouverte while its session runs.</summary>
        public class Partie
        {
            public int Id, IdCompte;
            public string Nom;
            public bool Ouverte;
            public NameValueCollection Parametres;
        }

        /// <summary>A match, trophy or success sent by an account (the request's parameters).</summary>
        public class Envoi
        {
            public int IdCompte;
            public NameValueCollection Parametres;
        }

        /// <summary>A metric POSTed to metrics.php: the type from the address, the form fields (data is JSON).</summary>
        public class Metrique
        {
            public int Type;
            public NameValueCollection Champs;
        }

        private const int ParPage = 20;
        private readonly HttpListener _ecoute = new HttpListener();
        private readonly Thread _boucle;
        private readonly object _verrou = new object();
        private readonly JavaScriptSerializer _json = new JavaScriptSerializer();
        private readonly List<Compte> _comptes = new List<Compte>();
        private readonly List<Partie> _parties = new List<Partie>();
        private readonly List<Envoi> _matchs = new List<Envoi>(), _trophees = new List<Envoi>(), _succes = new List<Envoi>();
        private readonly List<Metrique> _metriques = new List<Metrique>();
        private readonly List<NameValueCollection> _versions = new List<NameValueCollection>();

        public ServeursDuJeu(int port = 0)
        {
            if (port == 0)
            {
                var libre = new TcpListener(IPAddress.Loopback, 0);
                libre.Start();
                port = ((IPEndPoint)libre.LocalEndpoint).Port;
                libre.Stop();
            }
            Adresse = "http://127.0.0.1:" + port;
            _ecoute.Prefixes.Add(Adresse + "/");
            _ecoute.Start();
            _boucle = new Thread(Ecouter) { IsBackground = true, Name = "ServeursDuJeu" };
            _boucle.Start();
        }

        /// <summary>Site root (what the connectivity probes ask for).</summary>
        public string Adresse { get; }
        public string AdresseApi => Adresse + "/apipbm/";
        public string AdresseMetrics => Adresse + "/stats/metrics.php";
        public string AdresseVersion => Adresse + "/stats/server_version.php";

        /// <summary>Latest game version, and the message shown to a game older than it.</summary>
        public int DerniereVersion { get; set; } = 2022;
        public string MessageMiseAJour { get; set; } = "A new version is available.";

        public List<Compte> Comptes => Copie(_comptes);
        public List<Partie> Parties => Copie(_parties);
        public List<Envoi> Matchs => Copie(_matchs);
        public List<Envoi> Trophees => Copie(_trophees);
        public List<Envoi> Succes => Copie(_succes);
        public List<Metrique> Metriques => Copie(_metriques);
        public List<NameValueCollection> DemandesDeVersion => Copie(_versions);

        public void Dispose()
        {
            _ecoute.Close();
        }

        private List<T> Copie<T>(List<T> liste)
        {
            lock (_verrou) return liste.ToList();
        }

        private void Ecouter()
        {
            while (_ecoute.IsListening)
            {
                HttpListenerContext contexte;
                try { contexte = _ecoute.GetContext(); }
                catch (Exception) { return; }
                try
                {
                    string corps = "", type = "application/json";
                    int statut = 200;
                    if (contexte.Request.HttpMethod != "HEAD")
                    {
                        lock (_verrou) corps = Repondre(contexte.Request, ref type);
                        if (corps == null) { statut = 404; corps = ""; }
                    }
                    byte[] octets = Encoding.UTF8.GetBytes(corps);
                    contexte.Response.StatusCode = statut;
                    contexte.Response.ContentType = type;
                    contexte.Response.ContentLength64 = octets.Length;
                    if (contexte.Request.HttpMethod != "HEAD")
                        contexte.Response.OutputStream.Write(octets, 0, octets.Length);
                    contexte.Response.Close();
                }
                catch (Exception) { contexte.Response.Abort(); }
            }
        }

        // The answer's body, null for an unknown address.
        private string Repondre(HttpListenerRequest requete, ref string type)
        {
            string chemin = requete.Url.AbsolutePath.TrimEnd('/');
            NameValueCollection q = requete.QueryString;
            if (chemin == "/stats/metrics.php")
            {
                _metriques.Add(new Metrique { Type = Entier(q["type"]), Champs = LireFormulaire(requete) });
                type = "text/plain";
                return "1";
            }
            if (chemin == "/stats/server_version.php")
            {
                _versions.Add(q);
                type = "text/plain";
                bool aJour = Entier(q["version"]) >= DerniereVersion;
                return (aJour ? "0" : "1") + ";" + DerniereVersion + ";" + (aJour ? "" : MessageMiseAJour);
            }
            if (!chemin.StartsWith("/apipbm/"))
                return null;
            switch (chemin.Substring("/apipbm/".Length))
            {
                case "login":
                    Compte c = _comptes.FirstOrDefault(u => u.Pseudo == q["pseudo"] && u.MotDePasse == q["pass"]);
                    if (c == null)
                        return Erreur("PBMce02");
                    c.Jeton = Guid.NewGuid().ToString("N");
                    return Json(new { result = 1, user = new { id = c.Id, token = c.Jeton } });
                case "subscribe":
                    return Inscrire(q);
                case "resetpass":
                    return _comptes.Any(u => u.Email == q["email"]) ? Json(new { result = 1 }) : Erreur("PBMce04");
                case "game":
                    return RepondreJeu(q);
                case "success":
                    return Enregistrer(q, _succes);
                case "ranking":
                    Compte moi = Authentifier(q);
                    if (moi == null)
                        return Erreur("PBMce01");
                    return Json(new { result = 1, datas = new { page = Page(moi, _comptes), page_country = Page(moi, _comptes.Where(u => u.Pays == moi.Pays)) } });
                default:
                    return null;
            }
        }

        private string Inscrire(NameValueCollection q)
        {
            string pseudo = q["pseudo"] ?? "", email = q["email"] ?? "";
            var erreurs = new List<object>();
            if (pseudo.Length < 3 || pseudo.Length > 20 || !pseudo.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
                erreurs.Add(new { code = "PBMce03a" });
            else if (_comptes.Any(u => string.Equals(u.Pseudo, pseudo, StringComparison.OrdinalIgnoreCase)))
                erreurs.Add(new { code = "PBMce03b" });
            if (email.IndexOf('@') < 1)
                erreurs.Add(new { code = "PBMce03d" });
            else if (_comptes.Any(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)))
                erreurs.Add(new { code = "PBMce03e" });
            if (erreurs.Count > 0)
                return Json(new { result = 0, code = "PBMce03", errors = erreurs });
            _comptes.Add(new Compte { Id = _comptes.Count + 1, Pseudo = pseudo, MotDePasse = q["pass"], Email = email, Pays = Entier(q["country"]) });
            return Json(new { result = 1 });
        }

        private string RepondreJeu(NameValueCollection q)
        {
            Compte c = Authentifier(q);
            if (c == null)
                return Erreur("PBMce01");
            switch (q["action"])
            {
                case "create":
                    var nouvelle = new Partie { Id = _parties.Count + 1, IdCompte = c.Id, Nom = q["nom_partie"], Ouverte = true, Parametres = q };
                    _parties.Add(nouvelle);
                    return Json(new { result = 1, session = new { result = 1 }, partie = new { id = nouvelle.Id } });
                case "start":
                    Partie p = _parties.LastOrDefault(u => u.IdCompte == c.Id && (q["by_name"] == "1" ? u.Nom == q["id_partie"] : u.Id == Entier(q["id_partie"])));
                    if (p == null)
                        return Erreur("PBMce05");
                    p.Ouverte = true;
                    return Json(new { result = 1, partie = new { id = p.Id } });
                case "end":
                    foreach (Partie ouverte in _parties.Where(u => u.IdCompte == c.Id))
                        ouverte.Ouverte = false;
                    return Json(new { result = 1 });
                case "match":
                    return Enregistrer(q, _matchs);
                case "trophy":
                    return Enregistrer(q, _trophees);
                default:
                    return Erreur("PBMce06");
            }
        }

        // A match or trophy must name one of the account's careers; a success is kept once per key.
        private string Enregistrer(NameValueCollection q, List<Envoi> liste)
        {
            Compte c = Authentifier(q);
            if (c == null)
                return Erreur("PBMce01");
            if (liste != _succes && !_parties.Any(u => u.IdCompte == c.Id && u.Id == Entier(q["id_partie"])))
                return Erreur("PBMce05");
            if (liste != _succes || !_succes.Any(u => u.IdCompte == c.Id && u.Parametres["cle_succes"] == q["cle_succes"]))
                liste.Add(new Envoi { IdCompte = c.Id, Parametres = q });
            return Json(new { result = 1 });
        }

        private Compte Authentifier(NameValueCollection q)
        {
            return _comptes.FirstOrDefault(u => u.Id == Entier(q["id"]) && u.Jeton != null && u.Jeton == q["token"]);
        }

        // Ranking by points: 2 a win, 1 a loss, 10 a title (position 1), 5 a second place, 1 a success.
        private int Page(Compte moi, IEnumerable<Compte> comptes)
        {
            List<Compte> classement = comptes.OrderByDescending(Points).ThenBy(u => u.Id).ToList();
            return classement.IndexOf(moi) / ParPage + 1;
        }

        private int Points(Compte c)
        {
            int points = 0;
            foreach (Envoi m in _matchs.Where(u => u.IdCompte == c.Id))
                points += Entier(m.Parametres["score_equipe_joueur"]) > Entier(m.Parametres["score_equipe_autre"]) ? 2 : 1;
            foreach (Envoi t in _trophees.Where(u => u.IdCompte == c.Id))
                points += Entier(t.Parametres["position_equipe"]) == 1 ? 10 : Entier(t.Parametres["position_equipe"]) == 2 ? 5 : 0;
            return points + _succes.Count(u => u.IdCompte == c.Id);
        }

        private static NameValueCollection LireFormulaire(HttpListenerRequest requete)
        {
            var champs = new NameValueCollection();
            string corps;
            using (var lecteur = new StreamReader(requete.InputStream, Encoding.UTF8))
                corps = lecteur.ReadToEnd();
            foreach (string paire in corps.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int egal = paire.IndexOf('=');
                string nom = egal < 0 ? paire : paire.Substring(0, egal), valeur = egal < 0 ? "" : paire.Substring(egal + 1);
                champs.Add(Decoder(nom), Decoder(valeur));
            }
            return champs;
        }

        private static string Decoder(string texte) => Uri.UnescapeDataString(texte.Replace('+', ' '));

        private static int Entier(string texte) => int.TryParse(texte, out int n) ? n : 0;

        private string Erreur(string code) => Json(new { result = 0, code });

        private string Json(object valeur) => _json.Serialize(valeur);
    }
}
