/*
 * Manages club arenas and match crowds on top of Salle_DAO and SalleDataFactory. The bulk routines
 * walk the club teams or countries returned by the services and then build, reset or persist each
 * arena. simuAffluence turns a match's stake into a crowd figure, which it stores and returns. The
 * three enlargement methods are the board's possible answers to a works request: acceptance debits
 * the budget and queues a FinDesTravaux event 90 days later, while the other two only mail the
 * team.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LibDAO.Equipes;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Salle;
using LibMETIER.Geographie;
using LibSVC.Equipes.Clubs;
using LibTRANSVERSE.Helper;
using LibSVC.Evenements;

namespace LibSVC.Equipes
{
    /// <summary>Arenas (DYN_salle) and match attendance (DYN_affluence): creation, enlargement requests, crowds.</summary>
    public static class Salle_SVC
    {
        private const string nomClasse = "Salle_SVC";

        public static int GetCountArenasCountry(int idPays)
        {
            return Salle_DAO.RechercherLeNombreDeSallesDuPays(idPays);
        }

        /// <summary>Builds or rebuilds the arena of every active club from its capacity and league.</summary>
        public static void CreateOrUpdateAllArenas()
        {
            // Null teams and teams with a non-positive id are skipped. Each remaining arena is
            // rebuilt from the league found by ChampionnatId and from the team's current Salle.
            foreach (EquipeClub equipe in EquipesClubs_SVC.RechercherToutesLesEquipes(100, true, false).Where(e => e != null && e.IdEquipe > 0))
                SalleDataFactory.InitialiserLaSalleDeLEquipe(equipe, LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherCompetitionParId(equipe.ChampionnatId), equipe.Salle);
        }

        /// <summary>One national arena per country that has none.</summary>
        public static void CreateOneArenaPerCountry()
        {
            // The arena count is queried per country, so a country that already has any arena gets
            // no new one.
            foreach (Pays pays in LibSVC.Geographie.Pays_SVC.RechercherTousLesPays(false))
                if (GetCountArenasCountry(pays.Id) == 0)
                    SalleDataFactory.CreateArenaForCountry(pays);
        }

        /// <summary>2 July: the attendance and takings histories of every arena start again.</summary>
        public static void initSallesNouvelleSaison()
        {
            foreach (EquipeClub equipe in EquipesClubs_SVC.RechercherToutesLesEquipes(100, true, false).Where(e => e?.Salle != null))
            {
                // Both histories are replaced before the arena is persisted. Teams without a Salle
                // were already filtered out.
                equipe.Salle.AffluenceSalle = SalleXML.initAffluenceSalle();
                equipe.Salle.RecettesSalle = SalleXML.initRecettesSalle();
                Salle_DAO.PersisterSalle(equipe.Salle);
            }
        }

        public static void SupprimerTableAffluence()
        {
            Salle_DAO.ViderLaTableAffluence();
        }

        /// <summary>
        /// Crowd of a match: the arena capacity filled according to the stake of the game (coefficient 0-100,
        /// playoff games draw more) and the competition's renown; the figure is stored (DYN_affluence) and returned.
        /// </summary>
        public static int simuAffluence(int idSalle, int idEquipeSalle, int idEquipeDomicile, int idEquipeExterieur, byte typeCompetition,
            DateTime dateMatch, CalendrierMatch match, LibCONSTANTES.Calendriers.Calendrier_CONSTANTES.ImportanceGame importance, double coefficientImportance, Competition competition)
        {
            try
            {
                // Ids of 50000 and above are never looked up as clubs, so those teams fall back to
                // the 5000-seat default.
                EquipeClub equipe = idEquipeSalle < 50000 ? EquipesClubs_SVC.RechercherEquipeParId(idEquipeSalle) : null;
                int capacite = equipe?.Salle != null ? equipe.Salle.getTribuneCapaciteTotale() : (equipe?.CapaciteSalle ?? 5000);
                // A stored capacity of zero or below is replaced so the crowd cannot come out zero
                // or negative.
                if (capacite <= 0) capacite = 1000;
                // Worked example: capacity 8000, coefficient 60, regular game, reputation 50 and
                // random 0.05 give 0.45+0.15+0+0.1+0.05 = 0.75, so 6000 spectators. The
                // coefficient is clamped to 0..1, and the sum is capped at 1 below, so the crowd
                // never exceeds capacity.
                double remplissage = 0.45 + 0.25 * Math.Max(0, Math.Min(1, coefficientImportance / 100.0))
                    + (importance == LibCONSTANTES.Calendriers.Calendrier_CONSTANTES.ImportanceGame.PLAYOFFS ? 0.1 : 0)
                    + (competition != null ? competition.Reputation / 500.0 : 0) + Partie_Memoire.random.NextDouble() * 0.1;
                int affluence = (int)(capacite * Math.Min(1, remplissage));
                // A null match throws here. That exception, like any other, is logged and the
                // method returns 0.
                Salle_DAO.InsererAffluence(match.IdMatch, idSalle, idEquipeDomicile, affluence, dateMatch);
                return affluence;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("simuAffluence"), Partie_Memoire.DateActuelle);
                return 0;
            }
        }

        /// <summary>The board accepts the works: they are paid now and finish 90 days later (event finDesTravaux).</summary>
        public static void simuAgrandissementSalleAccepte(byte confort, UInt64 idEquipe, double cout, UInt64 idSalle, UInt64 idVilleCible, double prixLocation, double abonnes, double remplissage)
        {
            // The cost is truncated to int and debited immediately, before the works event is
            // queued.
            Budgets_SVC.MiseAJourBudgetActuelEquipe((int)idEquipe, -(int)cout);
            // The event slots hold, in order: comfort, team, cost, arena, seat price, subscribers,
            // fill rate as a percentage (0.85 becomes 85), two zeros, and the target city as a
            // string.
            LibSVC.Evenements.Evenements_SVC.AjouterEvenement(0, Partie_Memoire.DateActuelle.AddDays(90), new LibSVC.Evenements.FinDesTravaux(),
                confort, (int)idEquipe, (int)cout, (int)idSalle, (int)prixLocation, (int)abonnes, (int)(remplissage * 100), 0, 0, idVilleCible.ToString());
        }

        public static void simuAgrandissementSalleBudgetInsufisant(byte confort, UInt64 idEquipe, double cout)
        {
            // Mail 140 carries the team, comfort level and truncated cost; no budget change is
            // made.
            LibSVC.Messageries.Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, LibLOCA.Localisation.GetStringFromResources("TITRE_DIRIGEANT"),
                LibLOCA.Localisation.GetStringFromResources("SUJET_MESSAGE_140"), 140, 0, (int)idEquipe, confort, (int)cout, 0, 0, 0, 0, 0);
        }

        public static void simuAgrandissementSalleRefuse(byte confort, UInt64 idEquipe)
        {
            // Mail 141 carries only the team and the requested comfort level.
            LibSVC.Messageries.Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, LibLOCA.Localisation.GetStringFromResources("TITRE_DIRIGEANT"),
                LibLOCA.Localisation.GetStringFromResources("SUJET_MESSAGE_141"), 141, 0, (int)idEquipe, confort, 0, 0, 0, 0, 0, 0);
        }
    }
}
