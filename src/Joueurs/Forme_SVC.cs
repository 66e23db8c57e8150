/*
 * Declares an empty Forme_SVC service class with no members.
 */
namespace LibSVC.Joueurs
{
    public class Forme_SVC
    {
    }
}
