/*
 * Builds and stores arena records for club teams and for national sides. For a club, the arena's
 * property string comes from the team's capacity, budget, competition reputation and championship
 * when capacity is positive, and from the competition's division otherwise; attendance and
 * receipts strings are freshly initialised each time. A club with no arena gets a new one
 * inserted, with its id written back to the team row and to the in-memory team, while an existing
 * arena is rebuilt and persisted. For a country, an arena named after it is inserted in its
 * capital once a national team is found. Exceptions in either method are logged with the current
 * game date, not rethrown.
 */
using System;
using LibTRANSVERSE;
using LibTRANSVERSE.Helper;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMEMOIRE;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Salle;
using LibMEMOIRE.Partie;
using LibDAO.Equipes;
using LibDAO.Equipes.Clubs;
using LibMETIER.Equipes.Nationales;
using LibDAO.Equipes.Nationales;
using LibMETIER.Geographie;
using LibSVC.Equipes;

namespace LibSVC.Equipes
{
    public class SalleDataFactory
    {
        private const string nomClasse = "SalleDataFactory";


        #region gest salle 

        public static string InitialiserLaSalleDeLEquipe(EquipeClub _me, CompetitionClub cp,SalleXML salleXML)
        {
            string retour = "";
            try
            {
                string proprieteSalle = string.Empty;
                string affluenceSalle = string.Empty;
                string recettesSalle = string.Empty;
                if (_me.CapaciteSalle ==0)
                {
                    int division = 0;
                    if (cp != null) division = cp.Division; else division= 1;
                    switch (division)
                    {
                        case 1: Partie_Memoire.random.Next(2000, 4000); break;
                        case 2: Partie_Memoire.random.Next(1500, 3000); break;
                        case 3: Partie_Memoire.random.Next(800, 2000); break;
                        case 4: Partie_Memoire.random.Next(300, 850); break;
                        default: break;
                    }
                }


                if (_me.CapaciteSalle > 0)
                {
                    double reputation =0;
                    // Reputation stays 0 when the team has no competition.
                    if (cp != null) reputation = cp.Reputation;
                    proprieteSalle = SalleXML.initProprieteSalleFromCapacite(_me.CapaciteSalle,_me.Budget, reputation,_me.ChampionnatId,_me);
                }
                else
                {
                    int division = 0;
                    // Without a competition the team is treated as division 1.
                    if (cp != null) division = cp.Division; else division = 1;
                    proprieteSalle = SalleXML.initProprieteSalle(division);
                }
                affluenceSalle = SalleXML.initAffluenceSalle();
                recettesSalle = SalleXML.initRecettesSalle();

                // The id is read from salleXML only after the insert, so the team row and
                // _me.IdSalle receive whatever id the inserted record holds; a team with short
                // name "Lyon" gets an arena named "Lyon arena" in its own city.
                if (salleXML == null)
                {
                    salleXML = new SalleXML(_me.IdEquipe,0, _me.NomCourtEquipe + " arena", proprieteSalle, affluenceSalle, recettesSalle, _me.IdVille);
                    Salle_DAO.InsererSalle(salleXML);
                    EquipeClub_DAO.UpdateIDArena(_me.IdEquipe, salleXML.IdSalle);
                    _me.IdSalle = salleXML.IdSalle;
                }
                else
                {
                    // Keeps the existing id, name and city so only the three generated strings
                    // change.
                    salleXML = new SalleXML(_me.IdEquipe,salleXML.IdSalle, salleXML.NomSalle, proprieteSalle, affluenceSalle, recettesSalle,salleXML.IdVille);
                    Salle_DAO.PersisterSalle(salleXML);
                }
                // The arena is attached to the team in both branches, but not when an exception
                // was caught above.
                _me.Salle = salleXML;
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "SalleDataFactory > " + MethodInfoHelper.GetCurrentMethod("InitialiserLaSalleDeLEquipe"), Partie_Memoire.DateActuelle);
            }
            return retour;
        }




        public static void CreateArenaForCountry(Pays country)
        {
            try
            {
                string proprieteSalle = string.Empty;
                string affluenceSalle = string.Empty;
                string recettesSalle = string.Empty;
                int budget = 5000;
                // Looks up the national team with 0 as the second argument, then with 1; when both
                // return null no arena is created.
                EquipeNationale en = EquipesNationales_SVC.RechercherEquipeNationaleParPays(country.Id,0);
                if (en == null) en = EquipesNationales_SVC.RechercherEquipeNationaleParPays(country.Id,1);
             
                if (en == null) return;
                // The fixed 5000 fills the capacity slot and int.MaxValue the budget slot, with
                // the team's renown as reputation and championship 0.
                proprieteSalle = SalleXML.initProprieteSalleFromCapacite(budget, int.MaxValue, en.Renomee,0, en);
                affluenceSalle = SalleXML.initAffluenceSalle();
                recettesSalle = SalleXML.initRecettesSalle();

              
                    // Team id and arena id are both passed as 0.
                    SalleXML salle = new SalleXML(0,0, country.NomPays  + " arena", proprieteSalle, affluenceSalle, recettesSalle, country.IdCapitalCity);
                    Salle_DAO.InsererSalle(salle);
               
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "SalleDataFactory > " + MethodInfoHelper.GetCurrentMethod("CreateArenaForCountry"), Partie_Memoire.DateActuelle);
            }
         
        }

        #endregion


    }
}
