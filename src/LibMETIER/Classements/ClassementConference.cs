using System.Collections.Generic;
using System.Linq;

namespace LibMETIER.Classements
{
    /// <summary>
    /// A team's line in a conference league (NBA/NCAA kind): overall, conference and division positions,
    /// conference record and history. Position is the overall rank.
    /// </summary>
    public class ClassementConference : Classement
    {
        public ClassementConference()
        {
        }

        public ClassementConference(ClassementConference classement) : base(classement)
        {
            Conference = classement.Conference;
            Division = classement.Division;
            PositionConference = classement.PositionConference;
            PositionDivision = classement.PositionDivision;
            VictoiresConference = classement.VictoiresConference;
            DefaitesConference = classement.DefaitesConference;
            EtatsHistorique = new List<EtatClassementConference>(classement.EtatsHistorique);
        }

        public short Conference { get; set; }
        public short Division { get; set; }
        public short PositionConference { get; set; }
        public short PositionDivision { get; set; }
        public int VictoiresConference { get; set; }
        public int DefaitesConference { get; set; }

        /// <summary>Share of games won (0 when none played).</summary>
        public double Pourcentage => Victoires + Defaites > 0 ? (double)Victoires / (Victoires + Defaites) : 0;

        /// <summary>Share of conference games won (0 when none played).</summary>
        public double PourcentageConference
            => VictoiresConference + DefaitesConference > 0 ? (double)VictoiresConference / (VictoiresConference + DefaitesConference) : 0;

        public List<EtatClassementConference> EtatsHistorique { get; set; } = new List<EtatClassementConference>();

        /// <summary>History as stored in the table ("journee;position;position_division;points|...").</summary>
        public string EtatsHistoriqueString
        {
            get => HistoriqueClassement.Serialiser(EtatsHistorique.Select(e => new short[] { e.Journee, e.Position, e.PositionDivision, e.Points }));
            set => EtatsHistorique = HistoriqueClassement.Lire(value).Where(e => e.Length >= 4)
                .Select(e => new EtatClassementConference(e[0], (byte)e[1], e[2], e[3])).ToList();
        }

        /// <summary>
        /// Records the team's state after a matchday, replacing an earlier record of the same matchday.
        /// Without divisions (estLigueConferences false) no division position is kept.
        /// </summary>
        public void AjouterEtatHistorique(short journee, byte position, short positionDivision, short points, bool estLigueConferences)
        {
            EtatsHistorique.RemoveAll(e => e.Journee == journee);
            EtatsHistorique.Add(new EtatClassementConference(journee, position, estLigueConferences ? positionDivision : (short)0, points));
        }
    }
}
