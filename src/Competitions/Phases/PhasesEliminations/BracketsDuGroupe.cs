namespace LibSVC.Competitions.Phases.PhasesEliminations
{
    /// <summary>Brackets of one group: the group number and its list.</summary>
    public class BracketsDuGroupe<TGroupe, TListe>
    {
        public BracketsDuGroupe(TGroupe groupe, TListe liste)
        {
            Groupe = groupe;
            Liste = liste;
        }

        public TGroupe Groupe { get; }
        public TListe Liste { get; }
    }
}
