/*
 * Declares the cup service class, which currently holds no members.
 */
using LibDAO.Competitions.Clubs;
using LibMETIER.Competitions.Clubs;

namespace LibSVC.Competitions.Clubs
{
    public class Coupe_SVC
    {
    }
}
