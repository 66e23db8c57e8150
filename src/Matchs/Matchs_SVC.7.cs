namespace LibSVC.Matchs
{
    using LibMETIER.Competitions;
    using LibMETIER.Competitions.Clubs;
    using LibMETIER.Matchs;
    using LibSVC.Competitions;
    using LibTRANSVERSE.Helper;

    public partial class Matchs_SVC
    {
    }
}
