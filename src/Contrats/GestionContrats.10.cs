namespace LibSVC.Contrats
{
    public partial class GestionContrats
    {
    }
}
