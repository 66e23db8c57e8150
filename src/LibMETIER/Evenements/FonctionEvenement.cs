namespace LibMETIER.Evenements
{
    /// <summary>
    /// Abstract handler of an event; Nom is the name stored in DYN_evenement.fonction.
    /// </summary>
    public abstract class FonctionEvenement
    {
        public string Nom { get; protected set; }

        /// <summary>Preparation step; by default there is nothing to prepare.</summary>
        public virtual RepEvenement Init(ReqEvenement req)
        {
            return new RepEvenement();
        }

        /// <summary>Runs the event.</summary>
        public abstract RepEvenement Start(ReqEvenement req);

        /// <summary>Clean-up step; by default there is nothing to release.</summary>
        public virtual RepEvenement Stop(ReqEvenement req)
        {
            return new RepEvenement();
        }
    }
}
