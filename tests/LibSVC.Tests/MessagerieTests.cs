/*
 * Tests the messaging services on a freshly started career. Envoyer sends a mail with a test
 * sender and numeric infos, then reads it back by its subject. The tests check how a mail's type
 * decides its class, and whether the mail stops the day simulation, reaches the simulation banner
 * and survives clean-ups. They also check how career, award and interview texts are composed and
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibMEMOIRE.IHM;
using LibMEMOIRE.Partie;
using LibMETIER.IHM;
using LibMETIER.Competitions.Coefficients;
using LibMETIER.Journal;
using LibMETIER.Messagerie;
using LibMETIER.Recompenses;
using LibMETIER.Simulations;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibSVC.Recompenses;
using LibSVC.Simulations;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>The inbox and the mails that stop the simulation, award and career texts; news ticker and interviews.</summary>
    [Collection("Carriere")]
    public class MessagerieTests
    {
        private static MessageEmail Envoyer(int type, string sujet)
        {
            // The values 1 to 8 land in Info2 to Info9, as one test checks; the subject is the
            // lookup key, so each call uses a distinct one, and First throws if the mail was not
            // stored.
            Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, "Test", sujet, type, 0, 1, 2, 3, 4, 5, 6, 7, 8);
            return Messagerie_SVC.RechercherTousLesEmails().First(m => m.Sujet == sujet);
        }

        [Fact]
        public void LesMessagesImportantsEtBloquantsArretentLaSimulationJusquALectureOuReponse()
        {
            Carriere.Demarree();
            // Baseline, because the started career may already hold blocking mails.
            int bloquants = Messagerie_SVC.RechercherLeNombreDeMessagesQuiBloquentLaSimulation();
            // The type alone decides the class: 5018 yields an important mail, 10005 a blocking
            // one, and 24 neither.
            MessageEmail simple = Envoyer(24, "simple"), important = Envoyer(5018, "important"), bloquant = Envoyer(10005, "bloquant");
            Assert.IsType<MessageEmailImportant>(important);
            Assert.IsType<MessageEmailBloquant>(bloquant);
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, new[] { simple.Info2, simple.Info3, simple.Info4, simple.Info5, simple.Info6, simple.Info7, simple.Info8, simple.Info9 });
            Assert.Equal(bloquants + 1, Messagerie_SVC.RechercherLeNombreDeMessagesQuiBloquentLaSimulation());

            List<MessageEmail> arret = Messagerie_SVC.RechercherLesMessagesQuiStoppentLaSimulation(true, true);
            Assert.Contains(arret, m => m.Id == important.Id);
            Assert.DoesNotContain(arret, m => m.Id == simple.Id);
            // Baseline count of non-tolerated mails among those that stop the simulation.
            int nonToleres = Messagerie_SVC.RechercherLeNombreDeMessagesNonToleres(arret);
            // The user sets the important one aside, then takes it back.
            Messagerie_SVC.AjouterDeNouveauxMessagesToleres(arret.Where(m => m.Id == important.Id).ToList());
            // Tolerating the important mail lowers the count by one; NePlusTolererUnMessage brings
            // it back.
            Assert.Equal(nonToleres - 1, Messagerie_SVC.RechercherLeNombreDeMessagesNonToleres(arret));
            Messagerie_SVC.NePlusTolererUnMessage(important);
            Assert.Equal(nonToleres, Messagerie_SVC.RechercherLeNombreDeMessagesNonToleres(arret));

            // Read, the important one no longer stops; answered, the blocking one neither.
            Messagerie_SVC.UpdateLuEmail(important.Id, 1);
            // Answering the blocking mail brings the blocking count back to its baseline.
            Messagerie_SVC.UpdateInteractionEmail(bloquant.Id, true);
            arret = Messagerie_SVC.RechercherLesMessagesQuiStoppentLaSimulation(true, true);
            Assert.DoesNotContain(arret, m => m.Id == important.Id || m.Id == bloquant.Id);
            Assert.Equal(bloquants, Messagerie_SVC.RechercherLeNombreDeMessagesQuiBloquentLaSimulation());

            // Clearing the inbox keeps the blocking mails; old mails go after 60 days.
            Messagerie_SVC.SupprimerTousLesMessagesNonBloquants();
            // The plain mail is removed; the blocking one stays.
            Assert.Null(Messagerie_SVC.RechercherEmailParId(simple.Id));
            Assert.NotNull(Messagerie_SVC.RechercherEmailParId(bloquant.Id));
            // A date 61 days on puts the blocking mail past the 60-day limit, so it is removed
            // too.
            Messagerie_SVC.supprimerMails(Partie_Memoire.DateActuelle.AddDays(61));
            Assert.Null(Messagerie_SVC.RechercherEmailParId(bloquant.Id));
        }

        [Theory]
        [InlineData(24, false)]
        [InlineData(5001, false)]
        [InlineData(5018, true)]
        [InlineData(10002, true)]
        public void UnNouveauMessageImportantPasseDansLeBandeauDeSimulation(int type, bool affiche)
        {
            Carriere.Demarree();
            // Clears the banner so only the mail sent below can show.
            SimulationInformations_SVC.ResetInformationsSimulation();
            Envoyer(type, "bandeau " + type);

            SimulationInformation info = SimulationInformations_SVC.RechercherInformationAAfficher();
            // Types 24 and 5001 give no banner entry, 5018 and 10002 give one.
            Assert.Equal(affiche, info != null);
            if (info != null)
            {
                // Fills in the text; the title must equal the mail's subject.
                SimulationInformations_SVC.ChercherLeTexteAssocie(info);
                Assert.Equal("bandeau " + type, info.Titre);
                // An entry shows only once, so the next lookup returns null.
                Assert.Null(SimulationInformations_SVC.RechercherInformationAAfficher());
            }
        }

        [Fact]
        public void LesTextesDeCarriereEtDeRecompenseDecriventLesMatchsJoues()
        {
            try
            {
                // Plays the season forward; the finally reloads the career so later tests start
                // from the unplayed state.
                RecompensesTests.JouerJusquAu(new DateTime(2024, 10, 2));
                // Single throws unless exactly one award of type 76 exists for competition 4.
                RecompenseIndividuelleJoueur mvp = RecompensesJoueur_SVC.RechercherToutesLesRecompenses(4, 0).Single(r => r.Type_recompense == 76);
                var joueur = Joueurs_SVC.RechercherJoueurParId(mvp.Id_joueur);

                List<Sentence> carriere = Messagerie_SVC.RechercherDescriptionCarriereJoueur(joueur, Partie_Memoire.DateActuelle);
                Assert.NotEmpty(carriere);
                // A career sentence must link to the same id 4 used in the award lookup.
                Assert.Contains(carriere.SelectMany(s => s.Links), l => (int)l.ObjetAssocie == 4);
                List<Sentence> recompense = Messagerie_SVC.RechercherDescriptionRecompense(joueur, mvp, Partie_Memoire.DateActuelle);
                Assert.NotEmpty(recompense);
                // No award sentence may keep a raw "MESSAGE_" key.
                Assert.All(recompense, s => Assert.DoesNotContain("MESSAGE_", s.Text));
            }
            finally
            {
                RecompensesTests.Recharger();
            }
        }

        [Fact]
        public void LInterviewDApresMatchDuCoachEstComposeeEnregistreeEtRetrouvee()
        {
            Carriere.Demarree();
            var match = new LibMETIER.Calendrier.CalendrierMatch(1, 101, 102, 101, new DateTime(2024, 10, 12), 1, 1, 1, 0, 3, 0, 1);
            // The fixture must be stored so the interview can refer to its id.
            LibSVC.Calendriers.Calendrier_SVC.PersisterUnMatch(match);

            // The class has no caller in the library (the screens call it): reached as they would.
            Type type = typeof(Interview_SVC).Assembly.GetType("LibDOMAINES.Interviews.InterviewApresMatchCoach_SVC");
            // Static method, so the target is null; it returns true when the interview was
            // created.
            Assert.True((bool)type.GetMethod("creerInterviewCoach").Invoke(null, new object[] { "VICTOIRE", match.DateDuMatch, Partie_Memoire.Coach_id, match.IdMatch }));

            // Only the day of the match and competition 1 are searched; Single requires exactly
            // one interview.
            Interview lue = Interview_SVC.recupererInterviewChampionnatEntreDeuxDates(match.DateDuMatch.AddDays(-1), match.DateDuMatch, 1).Single();
            Assert.Equal(new[] { Partie_Memoire.Coach_id, match.IdMatch }, new[] { lue.id_coach, lue.id_match });
            Assert.Equal(3, lue.questions.Count);
            // "#t2" is the opponent, "#t1" the coach's club and "#c1" its league.
            foreach (QuestionReponse q in lue.questions.Where(q => q.id_question == "INTERVIEW_VICTOIRE_QUESTION0M"))
                Assert.Equal(102, q.info1);
            foreach (QuestionReponse q in lue.questions.Where(q => q.id_question == "INTERVIEW_VICTOIRE_QUESTION2M"))
                Assert.Equal(new[] { 101, 1 }, new[] { q.info1, q.info2 });
            Assert.StartsWith("INTERVIEW_VICTOIRE_QUESTION", lue.questions[0].id_reponse);
            // Another date window or another competition finds nothing.
            Assert.Empty(Interview_SVC.recupererInterviewChampionnatEntreDeuxDates(match.DateDuMatch.AddDays(1), match.DateDuMatch.AddDays(9), 1));
            Assert.Empty(Interview_SVC.recupererInterviewChampionnatEntreDeuxDates(match.DateDuMatch.AddDays(-1), match.DateDuMatch, 2));
        }
    }
}
