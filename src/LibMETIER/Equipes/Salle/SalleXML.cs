using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace LibMETIER.Equipes.Salle
{
    /// <summary>
    /// A team's arena (table DYN_salle). Its stands, attendance history and takings are kept as
    /// small XML documents: &lt;salle&gt;&lt;tribune nom capacite prix/&gt;...&lt;/salle&gt;, &lt;affluence/&gt;, &lt;recettes/&gt;.
    /// </summary>
    public class SalleXML
    {
        private static readonly string[] NomsTribunes = { "Nord", "Sud", "Est", "Ouest" };

        public int IdEquipe { get; set; }
        public int IdSalle { get; set; }
        public string NomSalle { get; set; }
        public string ProprieteSalle { get; set; }
        public string AffluenceSalle { get; set; }
        public string RecettesSalle { get; set; }
        public int IdVille { get; set; }

        /// <summary>Default first-division arena for a team whose arena data is missing.</summary>
        public SalleXML(int idEquipe, int idSalle)
            : this(idEquipe, idSalle, string.Empty, initProprieteSalle(1), initAffluenceSalle(), initRecettesSalle(), 0)
        {
        }

        public SalleXML(int idEquipe, int idSalle, string nomSalle, string proprieteSalle, string affluenceSalle, string recettesSalle, int idVille)
        {
            IdEquipe = idEquipe;
            IdSalle = idSalle;
            NomSalle = nomSalle;
            ProprieteSalle = proprieteSalle;
            AffluenceSalle = affluenceSalle;
            RecettesSalle = recettesSalle;
            IdVille = idVille;
        }

        /// <summary>Total seats of all the stands.</summary>
        public int getTribuneCapaciteTotale()
        {
            if (string.IsNullOrEmpty(ProprieteSalle))
                return 0;
            return XElement.Parse(ProprieteSalle).Elements("tribune")
                .Sum(t => Convert.ToInt32((string)t.Attribute("capacite"), CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Stands for a given capacity, split into four stands; the seat price grows with the
        /// competition's reputation (0-100) and is held down for small budgets.
        /// </summary>
        public static string initProprieteSalleFromCapacite(int capacite, int budget, double reputation, int idChampionnat, Equipe equipe)
        {
            int prix = 5 + (int)Math.Round(Math.Max(0, Math.Min(100, reputation)) / 4.0);
            if (budget < 500000)
                prix = Math.Max(5, prix / 2);

            XElement salle = new XElement("salle");
            int reste = capacite;
            for (int i = 0; i < NomsTribunes.Length; i++)
            {
                // The two side stands (Est, Ouest) hold more seats than the ends.
                int places = i == NomsTribunes.Length - 1 ? reste : (int)(capacite * (i < 2 ? 0.2 : 0.3));
                reste -= places;
                salle.Add(new XElement("tribune",
                    new XAttribute("nom", NomsTribunes[i]),
                    new XAttribute("capacite", places),
                    new XAttribute("prix", i < 2 ? prix : prix + prix / 2)));
            }
            return salle.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>Stands of a typical arena of the division (1 is the top division).</summary>
        public static string initProprieteSalle(int division)
        {
            int capacite;
            switch (division)
            {
                case 1: capacite = 3000; break;
                case 2: capacite = 2000; break;
                case 3: capacite = 1200; break;
                case 4: capacite = 600; break;
                default: capacite = 400; break;
            }
            double reputation = Math.Max(0, 60 - 10 * (division - 1));
            return initProprieteSalleFromCapacite(capacite, 1000000, reputation, 0, null);
        }

        /// <summary>Empty attendance history.</summary>
        public static string initAffluenceSalle()
        {
            return new XElement("affluence").ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>Empty takings history.</summary>
        public static string initRecettesSalle()
        {
            return new XElement("recettes").ToString(SaveOptions.DisableFormatting);
        }

        public static SalleXML initDefaultSalle(int idEquipe, int idSalle)
        {
            return new SalleXML(idEquipe, idSalle);
        }
    }
}
