/*
 * Tests of board objectives and satisfaction on a started career: objectives set for the season
 * and graded when a competition ends, the board's end-of-season mood against the supporters', a
 * youth team's budget once its objective window closes, the supporters' reset at the start of the
 * championship, and the monthly sacking of coaches. Where a test changes shared game state
 * (Partie_Memoire.Equipe_id or DateActuelle), it puts the old value back in a finally block, so
 * the other tests of the collection see the value it found.
 */
using System;
using System.Linq;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions;
using LibMETIER.Objectifs;
using LibMETIER.Persons;
using LibSVC.Classements;
using LibSVC.Competitions;
using LibSVC.Equipes;
using LibSVC.Equipes.Clubs;
using LibSVC.Evenements;
using LibSVC.Objectifs;
using LibSVC.Persons;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>Board objectives and satisfaction: choose, grade, monthly board and sacking.</summary>
    [Collection("Carriere")]
    public class ObjectifsTests
    {
        [Fact]
        public void LObjectifDuClubEstNoteEnFinDeCompetition()
        {
            Carriere.Demarree();
            // Set on the season's first day (teams that already have theirs keep them).
            Evenements_SVC.DefinirObjectifs(false);
            Competition proA = Competitions_SVC.RechercherCompetitionParId(1);
            Objectif objectif = Objectifs_SVC.RechercheTousLesObjectifsByEquipe(Carriere.IdClub).Single(o => o.IdCompetition == 1);
            // The objective's name is not empty and has no "#" left in it.
            Assert.NotEqual("", Objectifs_SVC.RechercherLeNomDeLObjectif(objectif.Objectif_coach, objectif));
            Assert.DoesNotContain("#", Objectifs_SVC.RechercherLeNomDeLObjectif(objectif.Objectif_coach, objectif));
            Assert.NotEmpty(Objectifs_SVC.RechercherTousLesObjectifsPossiblePourUneCompetition(proA));

            // The club wins the league; the first four went on to the play-offs (phase 1).
            short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(proA);
            // The club ranks 1st, then 102 to 106 rank 2nd to 6th. The phase byte is 1 for ranks 1
            // to 4 and 0 for 5th and 6th.
            int[] equipes = { Carriere.IdClub, 102, 103, 104, 105, 106 };
            for (short i = 0; i < equipes.Length; i++)
                Classements_SVC.AjouterClassementEquipeFinal(1, equipes[i], annee, (short)(i + 1), (byte)(i < 4 ? 1 : 0));
            foreach (int idEquipe in new[] { 102, 103 })
            {
                Objectif top4 = Objectifs_SVC.RechercherObjectifEnFonctionDesparametres(idEquipe, 1);
                // Both teams get objective 6 for coach and board, the "top 4" goal the comparison
                // below relies on.
                top4.Objectif_coach = top4.Objectif_dirigeant = 6;
                Objectifs_SVC.UpdateUnObjectif(top4);
            }
            // Fifth's coach aims to qualify at the board's phase (255), which no team of the final ranking reached.
            Objectif qualification = Objectifs_SVC.RechercherObjectifEnFonctionDesparametres(105, 1);
            qualification.Objectif_coach = 5;
            // Phase order 255, reached by none of the ranked teams.
            qualification.OrdrePhaseObjectifCoach = byte.MaxValue;
            Objectifs_SVC.UpdateUnObjectif(qualification);
            // The log's size now, so that only exceptions written during grading are read
            // afterwards.
            long log = CarriereTests.TailleDuLog();
            Person coach = Persons_SVC.RechercherCoachParEquipe(Carriere.IdClub);
            // Reputation and supporter satisfaction before grading, the baselines for the
            // increases checked below.
            float reputation = coach.HomeReputation;
            double supporters = Satisfaction_SVC.GetSatisfactionSupporterByIdEquipe(Carriere.IdClub);

            Objectifs_SVC.SatisfactionObjectifFinChamp(proA);

            // Winning meets the goal "win the league": a good note, more reputation and happier fans.
            Assert.True(Objectifs_SVC.RechercherObjectifEnFonctionDesparametres(Carriere.IdClub, 1).Note_satisfaction > 10);
            Assert.True(coach.HomeReputation > reputation);
            // The stored reputation is read back too, so the rise must be saved, not only set on
            // the object.
            Assert.True(JoueursTests.Lire("SELECT home_reputation FROM DYN_person WHERE id_person=@id", new { id = coach.IdPerson }) > (long)reputation);
            Assert.True(Satisfaction_SVC.GetSatisfactionSupporterByIdEquipe(Carriere.IdClub) > supporters);
            // That objective is graded as missed, with no exception.
            Assert.DoesNotContain(CarriereTests.ExceptionsDuLog(log), l => l.Contains("Objectifs_SVC"));
            // A missed objective still gets a note, between 1 and 9.
            Assert.InRange(Objectifs_SVC.RechercherObjectifEnFonctionDesparametres(105, 1).Note_satisfaction, 1, 9);
            // With the same "top 4" goal, second place grades better than third.
            Assert.True(Objectifs_SVC.RechercherObjectifEnFonctionDesparametres(102, 1).Note_satisfaction > Objectifs_SVC.RechercherObjectifEnFonctionDesparametres(103, 1).Note_satisfaction);
            // The goals that the season end weighs include reaching the play-offs.
            Assert.Contains(Objectifs_SVC.RechercherTousLesObjectifsSTADUneCompetition(proA, byte.MaxValue), o => o.TypeObjectif == 5 && o.OrdrePhaseObjectif == 1);
        }

        [Fact]
        public void PlusLesSupportersSontDecusPlusLeBureauPerdDePoints()
        {
            Carriere.Demarree();
            // Builds a satisfaction with the given supporter level and a board at 50, then returns
            // the board's value after the end-of-season update.
            float BureauEnFinDeSaison(float supporters)
            {
                var sat = new Satisfaction(Carriere.IdClub, supporters, 50, 0, 0);
                Satisfaction_SVC.SatisfactionDirigeantFinSaison(ref sat);
                return sat.Satisfaction_dirigeant;
            }
            // The board's result must fall strictly as supporters go from 37 to 32 to 25.
            Assert.True(BureauEnFinDeSaison(37) > BureauEnFinDeSaison(32));
            Assert.True(BureauEnFinDeSaison(32) > BureauEnFinDeSaison(25));
        }

        [Fact]
        public void UneEquipeDeJeunesQuiViseUnObjectifPlusDurVoitSonBudgetMonterDeQuelquesPourcents()
        {
            Carriere.Demarree();
            Evenements_SVC.DefinirObjectifs(false);
            const int espoirs = 401;
            var possibles = Objectifs_SVC.RechercherTousLesObjectifsPossiblePourUneCompetition(Competitions_SVC.RechercherCompetitionParId(4), true);
            Objectif objectif = Objectifs_SVC.RechercherObjectifEnFonctionDesparametres(espoirs, 4);
            // The coach aims at the first possible objective, the hardest, and the board at the
            // last, the easiest.
            ObjectifCompetition haut = possibles.First(), bas = possibles.Last();
            objectif.Objectif_coach = haut.TypeObjectif;
            objectif.OrdrePhaseObjectifCoach = haut.OrdrePhaseObjectif;
            objectif.IdCompetitionObjectifCoach = haut.IdCompetitionObjectif;
            objectif.Objectif_dirigeant = bas.TypeObjectif;
            objectif.OrdrePhaseObjectif = bas.OrdrePhaseObjectif;
            objectif.IdCompetitionObjectif = bas.IdCompetitionObjectif;
            Objectifs_SVC.UpdateUnObjectif(objectif);
            int budget = Budgets_SVC.RechercherBudgetParEquipe(espoirs).Budget_init;

            // The user coaches the youth team when its objective's window closes.
            int club = Partie_Memoire.Equipe_id;
            // The window-close event is handled as if the user coached team 401; the finally block
            // restores the user's club even if handling throws.
            Partie_Memoire.Equipe_id = espoirs;
            try
            {
                Evenements_SVC.GererJourSuivant(null, Evenements_SVC.AjouterEvenement(0, Partie_Memoire.DateActuelle, new FinDeModificationDesObjectifs(), espoirs, 4));
            }
            finally
            {
                Partie_Memoire.Equipe_id = club;
            }
            // A rise of 2% to 40%, with 1 of slack for rounding: a budget of 1,000 must end
            // between 1,019 and 1,401.
            Assert.InRange(Budgets_SVC.RechercherBudgetParEquipe(espoirs).Budget_init, budget * 1.02 - 1, budget * 1.4 + 1);
        }

        [Fact]
        public void LesSupportersRepartentEntre45Et60AuDebutDuChampionnat()
        {
            Carriere.Demarree();
            Satisfaction sat = LibDAO.Objectifs.Satisfaction_DAO.RechercheSatisfactionByIdEquipe(Carriere.IdClub);
            // 80 comes back at 60 after the reset, the top of the range in the test's name.
            sat.Satisfaction_supporter = 80f;
            LibDAO.Objectifs.Satisfaction_DAO.UpdateUneSatisfaction(sat);

            Satisfaction_SVC.ResetSatisfactionDebutChampCLub(1);
            Assert.Equal(60, Satisfaction_SVC.GetSatisfactionSupporterByIdEquipe(Carriere.IdClub));
        }

        [Theory]
        [InlineData(104, 1, true)]
        [InlineData(105, 10, false)]
        public void UnBureauFurieuxLicencieLeCoachSaufEnDebutDeSaison(int idEquipe, int mois, bool licencie)
        {
            Carriere.Demarree();
            DateTime date = Partie_Memoire.DateActuelle;
            Person coach = Persons_SVC.RechercherCoachParEquipe(idEquipe);
            Satisfaction satisfaction = Satisfaction_SVC.RechercherSatisfactionDUneEquipe(idEquipe);
            satisfaction.Satisfaction_dirigeant = 10;
            // Months before July fall in 2025, the others in 2024: January is 15 January 2025,
            // October 15 October 2024.
            Partie_Memoire.DateActuelle = new DateTime(mois < 7 ? 2025 : 2024, mois, 15);
            try
            {
                Satisfaction_SVC.evenementLicencierCoachsMensuel(satisfaction, 2);
            }
            finally
            {
                Partie_Memoire.DateActuelle = date;
            }
            // A sacking leaves CoachId 0 on the team and EquipeId 0 on the coach; October, early
            // in the season, sacks no one.
            Assert.Equal(licencie, EquipesClubs_SVC.RechercherEquipeParId(idEquipe).CoachId == 0);
            Assert.Equal(licencie, coach.EquipeId == 0);
        }
    }
}
