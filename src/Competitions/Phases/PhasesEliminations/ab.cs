namespace LibSVC.Competitions.Phases.PhasesEliminations
{
    /// <summary>Brackets of one group: the group number and its list.</summary>
    public class ab<TGroupe, TListe>
    {
        public ab(TGroupe groupe, TListe liste)
        {
            Groupe = groupe;
            Liste = liste;
        }

        public TGroupe Groupe { get; }
        public TListe Liste { get; }
    }
}
