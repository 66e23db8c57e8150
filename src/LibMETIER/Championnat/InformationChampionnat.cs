using System;

namespace LibMETIER.Championnat
{
    /// <summary>A league news item, as sent by InformationsChampionnat_SVC.envoyerInformationLigue.</summary>
    public class InformationChampionnat
    {
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public int LigueId { get; set; }
        public string Sujet { get; set; } = string.Empty;
        /// <summary>Kind of news; it decides what the info fields hold (player, teams, contract...).</summary>
        public int Type { get; set; }
        public int Info1 { get; set; }
        public int Info2 { get; set; }
        public int Info3 { get; set; }
        public int Info4 { get; set; }
        public int Info5 { get; set; }
        public int Info6 { get; set; }
        public int Info7 { get; set; }
        public int Info8 { get; set; }
        public int Info9 { get; set; }
        public string Info10 { get; set; } = string.Empty;
    }
}
