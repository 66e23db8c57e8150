namespace LibSVC.Matchs
{
    using LibBDD.Matchs.Clubs;
    using LibMETIER.Competitions;
    using LibMETIER.Competitions.Clubs;
    using LibMETIER.Matchs;
    using LibMETIER.Matchs.Clubs;
    using LibSVC.Competitions;
    using LibSVC.Matchs.Clubs;
    using LibTRANSVERSE.Enumeration;
    using LibTRANSVERSE.Helper;

    public partial class Matchs_SVC
    {
    }
}
