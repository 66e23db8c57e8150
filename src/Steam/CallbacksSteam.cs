/*
 * Holds the empty CallbacksSteam class in the LibSVC.Steam namespace.
 */
namespace LibSVC.Steam
{

    public class CallbacksSteam
    {
    }
}
