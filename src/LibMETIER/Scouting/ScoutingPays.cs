using System;

namespace LibMETIER.Scouting
{
    /// <summary>
    /// A scout's mission in a country: the period and the profile of the players to look for.
    /// </summary>
    public class ScoutingPays
    {
        public int Id { get; set; }
        public int ScoutId { get; set; }
        public int PaysId { get; set; }
        public DateTime DateDebut { get; set; }
        public DateTime DateFin { get; set; }
        public byte AgeMinimum { get; set; }
        public byte AgeMaximum { get; set; }
        public byte Sexe { get; set; }
        public bool RechercheMeneur { get; set; }
        public bool RechercheArriere { get; set; }
        public bool RechercheAilier { get; set; }
        public bool RechercheInterieur { get; set; }
        public bool RecherchePivot { get; set; }
        public bool ExclureJoueursFaibles { get; set; }
        public bool ExclureJoueursForts { get; set; }
        /// <summary>Free-agent filter chosen for the mission.</summary>
        public byte AgentsLibres { get; set; }
        /// <summary>Contract status of the players sought.</summary>
        public byte StatutJoueurs { get; set; }
    }
}
