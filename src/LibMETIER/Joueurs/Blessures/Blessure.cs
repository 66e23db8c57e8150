using System;
using System.Collections.Generic;
using System.Linq;
using LibMEMOIRE.Joueurs;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;

namespace LibMETIER.Joueurs.Blessures
{
    /// <summary>
    /// A kind of injury of the reference list: name, seriousness, range of days out and lasting effect on the injury risk.
    /// </summary>
    public class Blessure
    {
        public int Id { get; set; }
        public string NomBlessure { get; set; }
        public SeriousnessInjury Seriousness { get; set; }
        public int JourMini { get; set; }
        public int JourMax { get; set; }
        /// <summary>Injury-frequency points a player gains after a long injury of this kind (0 = none).</summary>
        public float IncreaseInjuryRiskValue { get; set; }

        /// <summary>
        /// Injury suffered in a game: level 0 means none (null), 1 a slight one, 2 a big one (a serious one 1 time in 5).
        /// </summary>
        public static Blessure FindInjuryGames(byte niveau, Joueur joueur)
        {
            switch (niveau)
            {
                case 0:
                    return null;
                case 1:
                    return FindInjuryTrainings(SeriousnessInjury.SlightInjury, joueur);
                default:
                    SeriousnessInjury gravite = Partie_Memoire.random.Next(0, 5) == 0 ? SeriousnessInjury.SeriousInjury : SeriousnessInjury.BigInjury;
                    return FindInjuryTrainings(gravite, joueur) ?? FindInjuryTrainings(SeriousnessInjury.BigInjury, joueur);
            }
        }

        /// <summary>
        /// Random injury of the given seriousness from the reference list (null if none); injury-prone players
        /// (frequency above 12 out of 20) get the longer of two draws.
        /// </summary>
        public static Blessure FindInjuryTrainings(SeriousnessInjury gravite, Joueur joueur)
        {
            List<Blessure> candidates = Blessures_Memoire.Blessures == null ? new List<Blessure>() : Blessures_Memoire.Blessures.Where(u => u.Seriousness == gravite).ToList();
            if (candidates.Count == 0)
                return null;
            Random random = Partie_Memoire.random;
            Blessure blessure = candidates[random.Next(0, candidates.Count)];
            if (joueur != null && joueur.Attributs.Attribut_frequence_blessure > 12)
            {
                Blessure autre = candidates[random.Next(0, candidates.Count)];
                if (autre.JourMax > blessure.JourMax)
                    blessure = autre;
            }
            return blessure;
        }
    }
}
