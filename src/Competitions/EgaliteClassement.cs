/*
 * Orders a group of teams by wins and then, for teams level on wins, by the ratio of their attaque
 * to defense averages read from DYN_stat_equipe_moyenne. The caller fills ListeId, adds wins
 * through AjouterVictoire, then calls TrierVictoires, or TrierVictoiresDiv, which skips the
 * tie-break. UpdateClassementNBADiv can then write the final order as positions. ListeId, Victoire
 * and, once created, Difference are parallel arrays indexed from 1, and the sorts move entries
 * only through DecalerRangs so they stay aligned. Each method logs any exception through
 * Monitoring and returns normally instead of rethrowing.
 */
using LibBDD;
using LibMEMOIRE.Partie;
using LibTRANSVERSE.Helper;
using System;
using System.Data.SQLite;

namespace LibSVC.Competitions
{
    public class EgaliteClassement
    {
        /// <summary>
        /// Class name put in the log text of the static PlayoffsFinaleNBA, which has no instance to
        /// call GetType() on.
        /// </summary>
        private const string nomClasse = "EgaliteClassement";

        /// <summary>
        /// Team id per slot; the loops start at 1, so a group of egalite teams sits in slots 1 to
        /// egalite.
        /// </summary>
        public int[] ListeId;
        /// <summary>
        /// Win count of the team in the same slot of ListeId; every shift moves both together.
        /// </summary>
        public int[] Victoire;
        /// <summary>
        /// Division win counts read only by DecalerRangsDiv; null until AjouterVictoireDivNBA
        /// allocates it.
        /// </summary>
        int[] VictoireDiv;
        /// <summary>
        /// Attack/defense ratio per slot; null until TrierSelonDifference first runs, and from then
        /// on DecalerRangs also compares and moves it on equal wins.
        /// </summary>
        double[] Difference;
        /// <summary>
        /// Championship id used to filter the statistics queries; the value 44 turns off the ratio
        /// tie-break in TrierVictoires.
        /// </summary>
        public int IDL;

        public int divez;

        /// <summary>
        /// The arrays get egalite + 1 slots so indexes 1 to egalite can be used directly; wins and
        /// ids all start at 0 until the caller fills ListeId.
        /// </summary>
        public EgaliteClassement(int egalite, int idl,int diva)
        {
            ListeId = new int[egalite + 1];
            Victoire = new int[egalite + 1];

            this.IDL = idl;

            this.divez = diva;
        }

        public void AjouterVictoire(int equipeid)
        {
            #region
            try
            {
                // Every slot holding equipeid gets the win, so an id placed twice is counted in
                // both slots; an id not in the list changes nothing.
                for (int j = 1; j < ListeId.Length; j++)
                {
                    if (ListeId[j] == equipeid)
                    {
                        Victoire[j] += 1;
                    }
                }
            #endregion
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("AjouterVictoire"), Partie_Memoire.DateActuelle);
            }
        }

        public void TrierVictoires(SQLiteConnection connev)
        {
            #region
            try
            {
                int i = 2;
                int j = 1;
                // With egalite 0 the arrays have only slot 0, so this read throws and the
                // exception is logged without any sorting.
                int vb = Victoire[1];
                int rangtempo = 1;
                int egalite = 0;
                int rk1 = 0;

                // First pass is an insertion sort, most wins first: when slot i has more wins than
                // slot i - 1, DecalerRangs lifts it to its place, so after step i slots 1 to i are
                // in order. Only a strictly greater count moves a team, so teams with equal wins
                // keep their order.
                for (; i < Victoire.Length; i++)
                {
                    if (Victoire[i] > vb)
                    {
                        DecalerRangs(rangtempo, i);
                    }
                    // After a shift slot i holds the team that was at i - 1, so vb is always the
                    // lowest count of the sorted part.
                    vb = Victoire[i];
                    rangtempo = i;
                }

                i = 2;
                j = 1;
                vb = Victoire[1];
                rangtempo = 1;
                egalite = 0;
                rk1 = 0;
                // Second pass: j counts the length of the current run of equal wins; when j stops
                // growing, or at the end, the run ending at i - 1 is sent to the ratio tie-break.
                while (i < Victoire.Length)
                {
                    if (Victoire[i] == vb)
                    {
                        egalite++;
                        j++;
                    }
                    // Example: wins 10, 8, 8, 5 in slots 1 to 4. At i = 3 j grows to 2; at i = 4 j
                    // stays 2, equal to rk1, so slots 2 and 3 go to TrierSelonDifference(connev,
                    // 3, 2) and j restarts at 1. The j != 1 test skips groups of one team.
                    if (rk1 == j && IDL != 44 && j != 1)
                    {
                        TrierSelonDifference(connev, i - 1, j);
                        j = 1;
                        egalite = 0;
                    }
                    vb = Victoire[i];
                    rangtempo = i;
                    i++;
                    // rk1 keeps this step's run length so the next step can tell whether the run
                    // stopped growing.
                    rk1 = j;
                }
                // The run that ends on the last slot is broken in the same way.
                if (IDL != 44 && j != 1)
                {
                    TrierSelonDifference(connev, i - 1, j);
                }
            #endregion
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("TrierVictoires"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Reorders the egalite equal-win teams ending at slot i by descending ratio; teams outside
        /// the run stay put, because the backward scan in DecalerRangs stops at the first slot with
        /// more wins.
        /// </summary>
        void TrierSelonDifference(SQLiteConnection connev, int i, int egalite)
        {
             #region
            try
            {
                // For i = 3 and egalite = 2, j starts at 2 and fina is 4, so slots 2 and 3 are
                // read.
                int j = i - egalite + 1;
                int fina = j + egalite;
                // Allocated anew on each call over the full length, so slots outside the current
                // run hold 0 and ratios from an earlier run are dropped.
                Difference = new double[ListeId.Length];

                using (SQLiteCommand cmd = new SQLiteCommand("", connev))
                {
                    for (; j < fina; j++)
                    {
                        // One command serves every team: the parameters are cleared and set again
                        // for this slot, and both queries share them.
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@id_championnat", this.IDL);
                        cmd.Parameters.AddWithValue("@id_equipe", ListeId[j]);
                        cmd.CommandText = "SELECT attaque FROM DYN_stat_equipe_moyenne WHERE id_championnat=@id_championnat AND coupe=0 AND id_equipe=@id_equipe";
                        // A query that finds no row returns null, which Convert.ToInt32 turns into
                        // 0.
                        int fp = Convert.ToInt32(cmd.ExecuteScalar());
                        cmd.CommandText = "SELECT defense FROM DYN_stat_equipe_moyenne WHERE id_championnat=@id_championnat AND coupe=0 AND id_equipe=@id_equipe";
                        int fp2 = Convert.ToInt32(cmd.ExecuteScalar());
                        double diffa = 0;
                        // A defense of 0 leaves the ratio at 0 instead of dividing by zero;
                        // attaque 110 with defense 100 gives 1.1.
                        if (fp2 != 0)
                        {
                            diffa = (double)fp / fp2;
                        }
                        Difference[j] = diffa;
                    }
                }

                // The second loop reorders the run, highest ratio first; DecalerRangs moves
                // Difference along with ListeId and Victoire.
                j = i - egalite + 1;
                double vb = Difference[j];
                int rangtempo = j;
                j++;
                // Same insertion sort as the win pass but keyed on Difference; equal ratios keep
                // their order.
                for (; j < fina; j++)
                {
                    if (Difference[j] > vb)
                    {
                        DecalerRangs(rangtempo, j);
                    }
                    vb = Difference[j];
                    rangtempo = j;
                }
            #endregion
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("TrierSelonDifference"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// UPDATE POSITIONS CLASSEMENT AND CLASSEMENT DIVISION NBA
        /// </summary>
        public int UpdateClassementNBADiv(int idl,int posdebut,int div, short annee)
        {
            #region
            try
            {
                // Positions are written in slot order from posdebut + 1: with posdebut 4 and three
                // teams it writes 5, 6 and 7 and returns 7, so the next group can continue from
                // there.
                for (int j = 1; j < ListeId.Length; j++)
                {
                    posdebut++;
                    LibDAO.Classements.Classements_DAO.UpdatePositionDivisionConferences(idl, ListeId[j], 0, (byte)(posdebut), annee);
                }

            #endregion
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("UpdateClassementNBADiv"), Partie_Memoire.DateActuelle);
            }

            // If a write throws, the loop stops and the position reached so far is still returned.
            return posdebut;

        }

        /// <summary>
        /// Runs only the win insertion sort of TrierVictoires, without the ratio tie-break; if
        /// Difference already exists, DecalerRangs still compares it on equal wins.
        /// </summary>
        public void TrierVictoiresDiv(SQLiteConnection connev)
        {
           #region 
            try
            {

                int i = 2;
                int vb = Victoire[1];
                int rangtempo = 1;
                for (; i < Victoire.Length; i++)
                {
                    if (Victoire[i] > vb)
                    {
                        DecalerRangs(rangtempo, i);
                    }
                    vb = Victoire[i];
                    rangtempo = i;
                }
            #endregion
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("TrierVictoiresDiv"), Partie_Memoire.DateActuelle);
            }

        }

        void AjouterVictoireDivNBA(SQLiteConnection connev)
        {
            #region
            try
            {
                // Gives VictoireDiv the length of Victoire with every count at 0; DecalerRangsDiv
                // needs this allocation before it runs.
                VictoireDiv = new int[Victoire.Length];
            #endregion
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("AjouterVictoireDivNBA"), Partie_Memoire.DateActuelle);
            }
        }

        public static int[] PlayoffsFinaleNBA(int id1, int id2,int id_champ)
        {
            // Default result keeps id1 first; it is returned unchanged if anything throws before
            // the comparison.
            int[] idsa = new int[2] { id1, id2 };

            try
            {
                // Item1 is the connection used for both queries; when Item2 is true the shared
                // connection is reset after use.
                DatabaseInfos infosbdd = Connexion_Bdd.getCurrentSQLiteConnection();
                int[] id_ = new int[2] { id1, id2 };
                int i = 0;
                double[] di = new double[2];
                using (SQLiteCommand cmda = new SQLiteCommand("", infosbdd.Item1))
                {
                    for (; i < 2; i++)
                    {
                        cmda.Parameters.Clear();
                        cmda.Parameters.AddWithValue("@id_championnat", id_champ);
                        cmda.Parameters.AddWithValue("@id_equipe", id_[i]);
                        cmda.CommandText = "SELECT attaque FROM DYN_stat_equipe_moyenne WHERE id_championnat=@id_championnat AND coupe=0 AND id_equipe=@id_equipe";
                        int fp = Convert.ToInt32(cmda.ExecuteScalar());
                        cmda.CommandText = "SELECT defense FROM DYN_stat_equipe_moyenne WHERE id_championnat=@id_championnat AND coupe=0 AND id_equipe=@id_equipe";
                        int fp2 = Convert.ToInt32(cmda.ExecuteScalar());
                        double diffa = 0;
                        if (fp2 != 0)
                        {
                            diffa = (double)fp / fp2;
                        }
                        di[i] = diffa;
                    }
                }
                // The higher ratio goes first and equal ratios keep id1 first: 1.2 for id2 against
                // 1.05 for id1 returns {id2, id1}.
                if (di[1] > di[0])
                {
                    idsa[0] = id2;
                    idsa[1] = id1;
                }
                if (infosbdd.Item2)
                {
                    Connexion_Bdd.resetCurrentSQLiteConnection();
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("PlayoffsFinaleNBA"), Partie_Memoire.DateActuelle);
            }
            return idsa;
        }

        public void ResetVictoires()
        {
            // Clears every count, slot 0 included; ListeId and Difference stay as they are, so a
            // new counting round starts from the current order.
            for (int j = 0; j < Victoire.Length; j++)
            {
                Victoire[j] = 0;
            }
        }

        /// <summary>
        /// Moves the team at rang2 up to just below the last team that has at least as many wins
        /// (on equal wins, at least as high a ratio once the ratios are read), scanning back from
        /// rang1, and shifts the teams between them down by one.
        /// </summary>
        void DecalerRangs(int rang1, int rang2)
        {
            #region
            try
            {

                // The moving team's id, wins and ratio are saved first because the shift below
                // overwrites slot rang2.
                int vabis = ListeId[rang2];
                int vO = Victoire[rang2];
                double dO = Difference != null ? Difference[rang2] : 0;

                int rank1a = rang1;
                int rtest = 0;
                // Callers pass rang1 = rang2 - 1 and call only when rang2 already beats rang1; if
                // it did not, rank1a would stay rang1 and the team would still be placed there.
                for (int jl = rank1a; jl > 0 && rtest == 0; jl--)
                {
                    if (Victoire[rang2] > Victoire[jl] || (Difference != null && Victoire[rang2] == Victoire[jl] && dO > Difference[jl]))
                    {
                        rank1a = jl;
                    }
                    else
                    {
                        rtest = 1;
                    }
                }

                // Example with wins 9, 7, 5, 8 in slots 1 to 4, rang1 = 3 and rang2 = 4: 8 beats 5
                // and 7 but not 9, so rank1a = 2, slots 2 and 3 shift to 3 and 4, and the order
                // becomes 9, 8, 7, 5.
                for (int l = rang2; l > rank1a; l--)
                {
                    ListeId[l] = ListeId[l - 1];
                    Victoire[l] = Victoire[l - 1];
                    if (Difference != null)
                        Difference[l] = Difference[l - 1];
                }

                ListeId[rank1a] = vabis;
                Victoire[rank1a] = vO;
                if (Difference != null)
                    Difference[rank1a] = dO;
            #endregion
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("DecalerRangs"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Same move as DecalerRangs but keyed only on VictoireDiv; it moves ListeId, VictoireDiv
        /// and Victoire together and leaves Difference untouched. If VictoireDiv is null the first
        /// read throws and is logged.
        /// </summary>
        void DecalerRangsDiv(int rang1, int rang2)
        {
            #region
            try
            {

                int vabis = ListeId[rang2];
                int vabis2 = VictoireDiv[rang2];
                int vO = Victoire[rang2];
                int rank1a = rang1;
                int rtest = 0;
                for (int jl = rank1a; jl > 0 && rtest == 0; jl--)
                {
                    if (VictoireDiv[rang2] > VictoireDiv[jl])
                    {
                        rank1a = jl;
                    }
                    else
                    {
                        rtest = 1;
                    }
                }

                for (int l = rang2; l > rank1a; l--)
                {
                    ListeId[l] = ListeId[l - 1];
                    VictoireDiv[l] = VictoireDiv[l - 1];
                    Victoire[l] = Victoire[l - 1];
                }

                ListeId[rank1a] = vabis;
                VictoireDiv[rank1a] = vabis2;
                Victoire[rank1a] = vO;
            #endregion
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, GetType() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("DecalerRangsDiv"), Partie_Memoire.DateActuelle);
            }
        }

    }
}
