using System.Collections.Generic;
using System.Linq;

namespace LibMETIER.Entrainements
{
    /// <summary>
    /// Daily training plan of a team: hours of team and individual work, intensity, shorter days around games and holidays.
    /// </summary>
    public class Entrainement
    {
        public int IDEquipe { get; set; }
        /// <summary>NiveauIntensite value of the team sessions.</summary>
        public byte Intensite { get; set; }
        public byte NombreHeureEquipe { get; set; }
        public byte NombreHeureIndividuel { get; set; }
        /// <summary>Hours of the day (team + individual), lowered on days next to a game.</summary>
        public byte NombreHeureTotal { get; set; }
        /// <summary>Hours on the day before a game (0 = normal day).</summary>
        public byte NombreHeuresVeilleMatch { get; set; }
        /// <summary>Hours on the day after a game (0 = normal day).</summary>
        public byte NombreHeuresLendemainMatch { get; set; }
        /// <summary>True when the team keeps training during its holidays.</summary>
        public bool EntrainementVacances { get; set; }
        public List<EntrainementIndividuel> EntrainementsIndividuels { get; set; } = new List<EntrainementIndividuel>();

        public Entrainement(int id_equipe, byte intensite, byte nombre_heure_equipe, byte nombre_heure_individuel, byte nombre_heures_veille_match, byte nombre_heures_lendemain_match, bool entrainement_vacances)
        {
            IDEquipe = id_equipe;
            Intensite = intensite;
            NombreHeureEquipe = nombre_heure_equipe;
            NombreHeureIndividuel = nombre_heure_individuel;
            NombreHeureTotal = (byte)(nombre_heure_equipe + nombre_heure_individuel);
            NombreHeuresVeilleMatch = nombre_heures_veille_match;
            NombreHeuresLendemainMatch = nombre_heures_lendemain_match;
            EntrainementVacances = entrainement_vacances;
        }

        /// <summary>Deep copy, to adjust one day without touching the stored plan.</summary>
        public Entrainement(Entrainement source)
        {
            IDEquipe = source.IDEquipe;
            Intensite = source.Intensite;
            NombreHeureEquipe = source.NombreHeureEquipe;
            NombreHeureIndividuel = source.NombreHeureIndividuel;
            NombreHeureTotal = source.NombreHeureTotal;
            NombreHeuresVeilleMatch = source.NombreHeuresVeilleMatch;
            NombreHeuresLendemainMatch = source.NombreHeuresLendemainMatch;
            EntrainementVacances = source.EntrainementVacances;
            EntrainementsIndividuels = source.EntrainementsIndividuels.Select(u => new EntrainementIndividuel(u)).ToList();
        }
    }
}
