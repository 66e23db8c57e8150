/*
 * Runs the start-of-season setup when this event fires. It queues follow-up events at offsets from
 * the game's current date, then calls the season services in a fixed order: free agents, form of
 * non-playable teams, the calendar, exact recruitment periods and the analysis of all youth teams.
 * The response it returns has nothing set by this handler.
 */
using System;
using LibCONSTANTES.Competitions;

using LibMEMOIRE.Partie;
using LibMETIER.Evenements;
using LibMETIER.Equipes;
using LibMETIER.Competitions;
using LibSVC.Joueurs;
using LibMETIER.Joueurs;
using LibSVC.Competitions.Regles;
using LibMETIER.Persons;
using LibSVC.Contrats;
using UnityEngine;

namespace LibSVC.Evenements
{
    public class CreerCalendrier : FonctionEvenement
    {
        public CreerCalendrier()
        {
            Nom = "calendrier";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();

            // Queued 55 days after the current date, with every trailing numeric argument left at
            // zero.
            LibSVC.Evenements.Evenements_SVC.AjouterEvenement(0,
                                                                Partie_Memoire.DateActuelle.AddDays(55),
                                                                new FaireLeRecrutementDesEquipesNonJouables(),
                                                                0, 0, 0, 0, 0, 0, 0, 0, 0);

            // Free agents are generated after the 55-day event is queued and before any calendar
            // exists.
            LibSVC.Joueurs.Generations_Joueurs_SVC.GenererDesAgentsLibresEnDebutDeSaison();

            LibSVC.Equipes.Equipes_SVC.PreparationFormeEquipesNonJouables();

            // Three identical national-selection coach recruitment events are queued at days 1, 10
            // and 20, so the same handler runs three times within the first three weeks.
            LibSVC.Evenements.Evenements_SVC.AjouterEvenement(0,
                                                            Partie_Memoire.DateActuelle.AddDays(1),
                                                            new RecrutementCoachSelectionsNationales(),
                                                            0, 0, 0, 0, 0, 0, 0, 0, 0);
            LibSVC.Evenements.Evenements_SVC.AjouterEvenement(0,
                                                            Partie_Memoire.DateActuelle.AddDays(10),
                                                            new RecrutementCoachSelectionsNationales(),
                                                            0, 0, 0, 0, 0, 0, 0, 0, 0);
            LibSVC.Evenements.Evenements_SVC.AjouterEvenement(0,
                                                            Partie_Memoire.DateActuelle.AddDays(20),
                                                            new RecrutementCoachSelectionsNationales(),
                                                            0, 0, 0, 0, 0, 0, 0, 0, 0);

            // Calendar creation comes after the team form preparation, and the exact recruitment
            // periods are generated right after it.
            LibSVC.Evenements.Evenements_SVC.creer_calendrier();
            LibSVC.Competitions.Regles.PeriodesRecrutement_SVC.GenererLesPeriodesDeRecrutementExactes();

            LibSVC.Contrats.GestionContrats.GenererAnalyseToutesLesEquipesJeunes();

            // Returned exactly as constructed.
            return rep;
        }

        public override RepEvenement Init(ReqEvenement req)
        {
            throw new NotImplementedException();
        }

        public override RepEvenement Stop(ReqEvenement req)
        {
            throw new NotImplementedException();
        }
    }
}
