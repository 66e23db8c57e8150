/*
 * Persists relegation and promotion rules through Regles_DAO. Only Insert also updates the
 * competition's in-memory rule list.
 */
using System.Linq;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Regles;
using LibDAO.Competitions.Regles;
namespace LibSVC.Competitions.Regles
{
    public class Rules_SVC
    {             
        public static void Insert(CompetitionRelegationPromotion promotion, Competition competition)
        {
            Regles_DAO.Insert(promotion);
            // The rule is added only when no list entry equals it by ==, so repeated inserts do
            // not duplicate it.
            if (competition.Regles.ListeRelegationsPromotions.Where(u => u == promotion).Count() == 0)
            {
                competition.Regles.ListeRelegationsPromotions.Add(promotion);
            }
        }

        public static void Update(CompetitionRelegationPromotion promotion)
        {
            Regles_DAO.Update(promotion);
        }

        public static void Delete(CompetitionRelegationPromotion promotion)
        {
            Regles_DAO.Delete(promotion);
        }
    }
}
