/*
 * Checks geography lookups against the world of a started career: countries by continent, cities
 * with distances and regions, languages and flag files. It then checks how language learning is
 * stored and how a mastery score maps to a label. The label theory starts no career, because it
 * builds a LangueDuJoueur directly.
 */
using System.IO;
using System.Linq;
using LibMEMOIRE.Partie;
using LibMETIER.Geographie;
using LibMETIER.Joueurs;
using LibMETIER.Persons;
using LibSVC.Equipes;
using LibSVC.Geographie;
using LibSVC.Joueurs;
using LibSVC.Persons;
using Xunit;

namespace LibSVC.Tests
{
    /// <summary>Countries, continents, cities, flags and languages.</summary>
    [Collection("Carriere")]
    public class GeographieTests
    {
        [Fact]
        public void LeMondeSeParcourtParContinentPaysVilleEtLangue()
        {
            Carriere.Demarree();
            Pays france = Pays_SVC.RechercherPaysParId(1);
            Assert.Equal("France", france.NomPays);
            // Europe holds France and Spain; the world holds every country.
            Assert.Equal(new[] { 1, 3 }, Pays_SVC.RechercherPaysParContinent(2, false).Select(p => p.Id).OrderBy(i => i));
            // Continent id 0 selects every country here, yet the plain continent list holds only
            // ids 2 and 3; id 0 appears only in the list of continents with competitions.
            Assert.Equal(new[] { 1, 2, 3 }, Pays_SVC.RechercherPaysParContinent(0, false).Select(p => p.Id).OrderBy(i => i));
            Assert.Equal(new[] { 2, 3 }, Continents_SVC.RechercherTousLesContinents(false).Select(c => c.Id).OrderBy(i => i));
            Assert.Contains(Continents_SVC.RechercherTousLesContinentsAvecCompetitions(), c => c.Id == 0);
            Assert.Equal("Spanish", Pays_SVC.RechercherNationaliteDuPays(3));

            // Paris to Lyon is about 390 km as the crow flies.
            Ville paris = Villes_SVC.RechercherVilleParId(201), lyon = Villes_SVC.RechercherVilleParId(202);
            // The distance is in kilometres, checked within a 380 to 400 band.
            Assert.InRange(Villes_SVC.RechercherLaDistanceEntreDeuxVilles(paris, lyon), 380, 400);
            Assert.Equal(21, Villes_SVC.RechercherLaRegionDeLaVille(paris).Id);
            // Country 1 has exactly ten cities.
            Assert.Equal(10, Villes_SVC.RechercherToutesLesVillesDuPays(1).Count);

            Assert.Equal(1, Langues_SVC.RechercherLangueId100RandomDuPays(france));
            Assert.Equal("French", Langues_SVC.RechercherLangueParId(1).Nom);
            // The flag link is a full path whose file name is the country code plus .png, and the
            // file must exist on disk.
            string drapeau = Pays_SVC.GetDrapeauLink(1);
            Assert.Equal("FRA.png", Path.GetFileName(drapeau));
            Assert.True(File.Exists(drapeau));
        }

        [Fact]
        public void LesLanguesDuCoachEtDesJoueursProgressentEtSontEnregistrees()
        {
            Carriere.Demarree();
            // The user's coach (French) speaks French natively and English at 70.
            Person coach = Persons_SVC.GetPersonById(EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub).CoachId);
            Assert.Equal(new[] { 1, 2 }, coach.LanguesParlees.Select(l => l.IdLangue).OrderBy(i => i));
            Assert.Equal(70, coach.LanguesParlees.Single(l => l.IdLangue == 2).Apprentissage);

            // A player learns Spanish in three sessions, high morale: 3 points each.
            Joueur joueur = Joueurs_SVC.RechercherJoueursEquipe(EquipesClubs_SVC.RechercherEquipeParId(Carriere.IdClub)).First(j => j.EtatCivil.LanguesParlees.All(l => l.IdLangue != 3));
            Langues_SVC.FaireProgresserLesLanguesDUnJoueur(joueur, 3, 80, 3);
            LangueDeLHumain espagnol = joueur.EtatCivil.LanguesParlees.Single(l => l.IdLangue == 3);
            // Three sessions at 3 points each give 3 × 3 = 9, both in memory and in
            // DYN_langue_joueur.
            Assert.Equal(9, espagnol.Apprentissage);
            Assert.Equal(9L, EquipesTests.Sql("SELECT apprentissage FROM DYN_langue_joueur WHERE id_langue=3 AND id_joueur=@id", new { id = joueur.EtatCivil.IdJoueur }));
        }

        [Theory]
        [InlineData(100, "")]
        [InlineData(80, "Fluent")]
        [InlineData(30, "Basic")]
        [InlineData(29, "")]
        public void LaMaitriseDUneLangueSAfficheParPalier(int apprentissage, string texte)
        {
            // Scores from 30 read Basic and 80 reads Fluent, while 29 and 100 both give an empty
            // label.
            Assert.Equal(texte, Langues_SVC.RechercherLeNiveauDeMaitriseDeLaLangue(new LangueDuJoueur(1, 1, apprentissage)));
        }
    }
}
