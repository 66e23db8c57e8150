namespace LibMETIER.Competitions.Clubs
{
    /// <summary>A draft pick (row of DYN_draft_pick): owner team, round, position and the player chosen.</summary>
    public class DraftPick
    {
        public int id { get; set; }
        /// <summary>Team owning the pick.</summary>
        public int idt { get; set; }
        /// <summary>Round (1 = first round).</summary>
        public byte tour { get; set; }
        /// <summary>Position in the round.</summary>
        public int position { get; set; }
        /// <summary>Player chosen, 0 while nobody is.</summary>
        public int joueur_choisi { get; set; }
        /// <summary>Team the chosen player comes from (e.g. his college team).</summary>
        public int IdtOrigineJoueur { get; set; }
    }
}
