using System;

namespace LibMETIER.Competitions
{
    /// <summary>Supporters' and board's satisfaction of a team, with its national and world renown.</summary>
    public class Satisfaction
    {
        public Satisfaction(int id_equipe, float satisfaction_supporter, float satisfaction_dirigeant, float renommee_champ, float renommee_mondiale)
        {
            Id_equipe = id_equipe;
            Satisfaction_supporter = satisfaction_supporter;
            Satisfaction_dirigeant = satisfaction_dirigeant;
            Renommee_champ = renommee_champ;
            Renommee_mondiale = renommee_mondiale;
        }

        public int Id_equipe { get; set; }
        /// <summary>Supporters' and board's satisfaction: kept within 0-100, the scale Satisfaction_SVC reads them on.</summary>
        public float Satisfaction_supporter { get => _satisfactionSupporter; set => _satisfactionSupporter = Math.Max(0f, Math.Min(100f, value)); }
        public float Satisfaction_dirigeant { get => _satisfactionDirigeant; set => _satisfactionDirigeant = Math.Max(0f, Math.Min(100f, value)); }
        private float _satisfactionSupporter, _satisfactionDirigeant;
        /// <summary>Renown in the team's own league / country.</summary>
        public float Renommee_champ { get; set; }
        public float Renommee_mondiale { get; set; }
    }
}
