using System.Globalization;
using System.Xml.Linq;

namespace LibMETIER.Systemes.ElementsSystemes
{
    /// <summary>
    /// An action of a play, done by one player towards a spot of the court.
    /// </summary>
    public abstract class ElementSysteme
    {
        public Position Cible { get; set; }

        /// <summary>Name of the action in the play's XML.</summary>
        public abstract string Type { get; }

        protected ElementSysteme(Position cible)
        {
            Cible = cible;
        }

        public XElement VersXml(int joueur)
        {
            return new XElement("objectif",
                new XAttribute("joueur", joueur),
                new XAttribute("type", Type),
                new XAttribute("x", Cible.X.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("y", Cible.Y.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
