using LibMEMOIRE.Partie;
using LibMETIER.Competitions;
using LibMETIER.Equipes;
using LibSVC.Competitions.Nationales;
using LibSVC.Equipes.Clubs;
using System.Data.SQLite;

namespace LibSVC.Competitions.Phases.PhasesClassements
{
    /// <summary>
    /// Classe PhaseSaisonReguliereClassiqueEspoir
    /// </summary>
    public class PhaseSaisonReguliereClassiqueEspoir : PhaseSaisonReguliereClassique
    {
        #region Constructeurs

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="r"></param>
        public PhaseSaisonReguliereClassiqueEspoir(SQLiteDataReader r) : base(r) { }

        #endregion Constructeurs

        /// <summary>
        /// CreerCalendrierPhase
        /// </summary>
        public override void CreerCalendrierPhase(Competition competition)
        {
            //On récupère l'année de la compétition
            short annee = LibSVC.Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);

            //On recherche les equipes
            var listeIdEquipeQualifiee = RechercherLesEquipesQualifieesAuDebut(competition, new System.Collections.Generic.List<int>(), LibSVC.Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition));
            //Le classement est spécifique pour chaque compétition
            InitialiserLesClassements(competition, listeIdEquipeQualifiee, RechercherDateDebutPhase(competition, annee), annee);

        }
    }
}
