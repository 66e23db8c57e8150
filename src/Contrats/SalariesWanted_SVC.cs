/*
 * Loads the rows from SalariesWanted_DAO.GetAll into the in-memory SalariesWanted_Memoire store;
 * Get then answers lookups by average and gender from that store rather than from the DAO.
 */
using LibDAO.Contrats;
using LibMETIER.Joueurs;
using LibMETIER.Equipes;

namespace LibSVC.Contrats
{
    public class SalariesWanted_SVC
    {
        public static void LoadStaticData()
        {
            foreach (LibMETIER.Contrats.Recruitment.STA_salary_wanted Item in SalariesWanted_DAO.GetAll())
            {
                LibMETIER.Joueurs.SalariesWanted_Memoire.Add(Item);
            }
        }

        public static LibMETIER.Contrats.Recruitment.STA_salary_wanted Get(double average, byte gender)
        {
            return LibMETIER.Joueurs.SalariesWanted_Memoire.Get(average, gender);
        }

    }
}
