namespace LibSVC.Scouting
{
    /// <summary>A city and its distance to a reference city.</summary>
    public class VilleDistance<TVille, TDistance>
    {
        public VilleDistance(TVille villeObjet, TDistance distance)
        {
            VilleObjet = villeObjet;
            Distance = distance;
        }

        public TVille VilleObjet { get; }
        public TDistance Distance { get; }
    }
}
