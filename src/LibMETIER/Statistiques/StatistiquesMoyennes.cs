/*
 * Accumulates box-score figures as doubles for a player or a team, then turns them into per-match
 * averages and ratings. One line can be built per match from a StatistiquesJoueur, the lines
 * summed into another with AjouterStatistiques, and Diviser called once on the sum. Diviser
 * belongs after the last addition: adding to a divided line mixes averages with totals. The
 * derived percentages and ratings read whatever the fields hold at that moment, totals or
 * averages.
 */
using System;
using LibMETIER.Equipes;
using LibMETIER.Joueurs;

namespace LibMETIER.Statistiques
{
    /// <summary>
    /// Cumulated or averaged box-score figures of a player or a team over several matches.
    /// AjouterStatistiques sums, Diviser turns the sums into per-match averages.
    /// </summary>
    public class StatistiquesMoyennes
    {
        public int Id_joueur { get; set; }
        public int Id_equipe { get; set; }
        public int Match_id { get; set; }
        public Joueur Joueur { get; set; }
        public Equipe EquipeObjet { get; set; }
        /// <summary>
        /// Matches counted. Diviser overwrites it with the count it divides by.
        /// </summary>
        public int Nb_match { get; set; }
        /// <summary>Number of matches started.</summary>
        public int Nb_Starter { get; set; }
        /// <summary>Highest order of the competition phases played.</summary>
        public int OrdrePhaseMax { get; set; }
        /// <summary>Minutes played.</summary>
        public double Minutes { get; set; }
        public double Points { get; set; }
        public double Tir_tentes { get; set; }
        public double Tir_reussis { get; set; }
        public double Trois_pts_tentes { get; set; }
        public double Trois_pts_reussis { get; set; }
        public double Lf_tentes { get; set; }
        public double Lf_reussis { get; set; }
        public double RebondsOff { get; set; }
        public double RebondsDef { get; set; }
        public double PassesDecisives { get; set; }
        public double Interceptions { get; set; }
        public double Contres { get; set; }
        public double BallesPerdues { get; set; }
        public double Fautes { get; set; }
        /// <summary>
        /// Summed and divided like the other figures, not recomputed from them.
        /// </summary>
        public double Evaluation { get; set; }

        public double Rebonds => RebondsOff + RebondsDef;
        /// <summary>
        /// Made over attempted shots, to one decimal. The result is the same for totals and
        /// averages because the divisor cancels out.
        /// </summary>
        public double Pourcentage => Tir_tentes > 0 ? Math.Round(100 * Tir_reussis / Tir_tentes, 1) : 0;
        public double Pourcentage3pts => Trois_pts_tentes > 0 ? Math.Round(100 * Trois_pts_reussis / Trois_pts_tentes, 1) : 0;
        /// <summary>Share of matches started (0-1).</summary>
        public double CinqMajeurMoyen => Nb_match > 0 ? (double)Nb_Starter / Nb_match : 0;
        /// <summary>Most-valuable-player rating: efficiency with a bonus for scoring.</summary>
        public double NoteMVP => Evaluation + 0.25 * Points;
        /// <summary>Defensive rating from steals, blocks, defensive rebounds and fouls.</summary>
        public double NoteDefense => 2 * Interceptions + 2 * Contres + 0.5 * RebondsDef - 0.5 * Fautes;

        /// <summary>
        /// Empty line with every figure at zero, for use as the target of AjouterStatistiques.
        /// </summary>
        public StatistiquesMoyennes()
        {
        }

        /// <summary>One match of a player.</summary>
        public StatistiquesMoyennes(StatistiquesJoueur stats)
        {
            Id_joueur = stats.IdJoueur;
            Id_equipe = stats.IdEquipe;
            Match_id = stats.IdMatch;
            Nb_match = 1;
            // CinqMajeur is 1 for a start, so a started match counts once here.
            Nb_Starter = stats.CinqMajeur;
            // Milliseconds to minutes: 1,800,000 ms gives 30.0.
            Minutes = stats.TempsDeJeu / 60000.0;
            Points = stats.Points;
            Tir_tentes = stats.TirsTentes;
            Tir_reussis = stats.TirsReussis;
            Trois_pts_tentes = stats.TroisPtsTente;
            Trois_pts_reussis = stats.TroisPtsReussi;
            Lf_tentes = stats.LfTentes;
            Lf_reussis = stats.LfReussis;
            RebondsOff = stats.RebondsOff;
            RebondsDef = stats.RebondsDef;
            PassesDecisives = stats.PassesDecisives;
            Interceptions = stats.Interceptions;
            Contres = stats.Contres;
            BallesPerdues = stats.BallesPerdues;
            Fautes = stats.Fautes;
            Evaluation = stats.Evaluation;
        }

        /// <summary>Adds the figures of another line; compterLesMatchs also adds its match and start counts.</summary>
        public void AjouterStatistiques(StatistiquesMoyennes stats, bool compterLesMatchs)
        {
            // When false, only the figures are added and the match and start counts keep their own
            // values.
            if (compterLesMatchs)
            {
                Nb_match += stats.Nb_match;
                Nb_Starter += stats.Nb_Starter;
            }
            // The highest phase order is kept rather than summed.
            OrdrePhaseMax = Math.Max(OrdrePhaseMax, stats.OrdrePhaseMax);
            Minutes += stats.Minutes;
            Points += stats.Points;
            Tir_tentes += stats.Tir_tentes;
            Tir_reussis += stats.Tir_reussis;
            Trois_pts_tentes += stats.Trois_pts_tentes;
            Trois_pts_reussis += stats.Trois_pts_reussis;
            Lf_tentes += stats.Lf_tentes;
            Lf_reussis += stats.Lf_reussis;
            RebondsOff += stats.RebondsOff;
            RebondsDef += stats.RebondsDef;
            PassesDecisives += stats.PassesDecisives;
            Interceptions += stats.Interceptions;
            Contres += stats.Contres;
            BallesPerdues += stats.BallesPerdues;
            Fautes += stats.Fautes;
            Evaluation += stats.Evaluation;
        }

        /// <summary>Turns the sums into averages over nbMatchs matches, which becomes Nb_match.</summary>
        public void Diviser(int nbMatchs)
        {
            // A zero or negative count leaves the figures as sums and avoids a division by zero.
            if (nbMatchs <= 0)
                return;
            // Nb_match is replaced, while Nb_Starter and OrdrePhaseMax stay as they are, so
            // CinqMajeurMoyen still compares starts with matches.
            Nb_match = nbMatchs;
            Minutes /= nbMatchs;
            // For example, 120 points over 4 matches become 30.
            Points /= nbMatchs;
            Tir_tentes /= nbMatchs;
            Tir_reussis /= nbMatchs;
            Trois_pts_tentes /= nbMatchs;
            Trois_pts_reussis /= nbMatchs;
            Lf_tentes /= nbMatchs;
            Lf_reussis /= nbMatchs;
            RebondsOff /= nbMatchs;
            RebondsDef /= nbMatchs;
            PassesDecisives /= nbMatchs;
            Interceptions /= nbMatchs;
            Contres /= nbMatchs;
            BallesPerdues /= nbMatchs;
            Fautes /= nbMatchs;
            Evaluation /= nbMatchs;
        }
    }
}
