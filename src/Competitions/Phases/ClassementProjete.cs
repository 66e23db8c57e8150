namespace LibSVC.Competitions.Phases
{
    /// <summary>A ranking row with four projections relative to our team's row (see Phases_SVC.EnjeuPoule).</summary>
    public class ClassementProjete<TClassement, TNotre, TDevant, TDerriere, TDevantAvecVictoire>
    {
        public ClassementProjete(TClassement classement, TNotre notreEquipe, TDevant assureeDeFinirDevant,
            TDerriere assureeDeFinirDerriere, TDevantAvecVictoire assureeDeFinirDevantAvecUneVictoireDePlus)
        {
            Classement = classement;
            NotreEquipe = notreEquipe;
            NotreEquipeEstAssureeDeFinirDevant = assureeDeFinirDevant;
            NotreEquipeEstAssureeDeFinirDerriere = assureeDeFinirDerriere;
            NotreEquipeEstAssureeDeFinirDevantAvecUneVictoireDePlus = assureeDeFinirDevantAvecUneVictoireDePlus;
        }

        public TClassement Classement { get; }
        /// <summary>The row is our team's.</summary>
        public TNotre NotreEquipe { get; }
        /// <summary>Our team is sure to finish ahead of this one.</summary>
        public TDevant NotreEquipeEstAssureeDeFinirDevant { get; }
        /// <summary>Our team is sure to finish behind this one.</summary>
        public TDerriere NotreEquipeEstAssureeDeFinirDerriere { get; }
        /// <summary>Our team finishes ahead of this one with one more win than its minimum.</summary>
        public TDevantAvecVictoire NotreEquipeEstAssureeDeFinirDevantAvecUneVictoireDePlus { get; }
    }
}
