using System.Collections.Generic;
using System.Linq;

namespace LibMETIER.Classements
{
    /// <summary>A team's line in a group table, with its matchday-by-matchday history.</summary>
    public class ClassementPoule : Classement
    {
        public byte Groupe { get; set; }

        public List<EtatClassementPoule> EtatsHistorique { get; set; } = new List<EtatClassementPoule>();

        /// <summary>History as stored in the table ("journee;position;points|...").</summary>
        public string EtatsHistoriqueString
        {
            get => HistoriqueClassement.Serialiser(EtatsHistorique.Select(e => new short[] { e.Journee, e.Position, e.Points }));
            set => EtatsHistorique = HistoriqueClassement.Lire(value).Where(e => e.Length >= 3)
                .Select(e => new EtatClassementPoule(e[0], (byte)e[1], e[2])).ToList();
        }

        /// <summary>Records the team's state after a matchday, replacing an earlier record of the same matchday.</summary>
        public void AjouterEtatHistorique(short journee, byte position, short points)
        {
            EtatsHistorique.RemoveAll(e => e.Journee == journee);
            EtatsHistorique.Add(new EtatClassementPoule(journee, position, points));
        }
    }
}
