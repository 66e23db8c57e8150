/*
 * Computes, sets up and adjusts club budgets from one season to the next. At game start, a pro
 * team's stored budget is split into randomised sponsor, local-sponsor and subsidy shares; a youth
 * team's budget comes from per-competition repartition rows. At season end,
 * EvolutionBudgetFinSaisonByEquipePro scales the initial budget by objective satisfaction, removes
 * luxury tax, adds or removes a carry-over share and applies a floor. The GererBudgetNextSaison
 * methods then rebuild and persist the budget parts. Each write updates both the Budget record and
 * the team's Budget and MasseSalariale through Budget_DAO, and most methods log exceptions through
 * Monitoring and swallow them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibCONSTANTES.Competitions.Clubs;
using LibDAO.Competitions;
using LibDAO.Contrats;
using LibDAO.Equipes.Clubs;
using LibDAO.Objectifs;
using LibLOCA;
using LibMEMOIRE.Championnats;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Clubs.Jeunes;
using LibMETIER.Contrats;
using LibMETIER.Contrats.Recruitment;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibMETIER.Objectifs;
using LibMETIER.Persons;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Contrats;
using LibSVC.Geographie;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibSVC.Persons;
using LibTRANSVERSE.Helper;

namespace LibSVC.Equipes.Clubs
{
 public class Budgets_SVC
 {
  #region Champs Privés

  /// <summary>
  /// Prefix used in every Monitoring log message from this class.
  /// </summary>
  private const string nomClasse = "Budget_SVC";

  #endregion Champs Privés

  #region Methodes Publiques

  /// <summary>
  /// Returns next season's initial budget: the satisfaction ratio times Budget_init, minus luxury
  /// tax, plus or minus a carry-over share, raised to the reference competition's MinBudget. On an
  /// exception it returns whatever had been computed so far, rounded.
  /// </summary>
  public static int EvolutionBudgetFinSaisonByEquipePro(EquipeClub equipe, Budget bud, Satisfaction satis)
  {
   double retour = 0;
   try
   {
    double ratioEvolution = 0, nbCompetition = 0;
    var rand = Partie_Memoire.random;

    // Objectives are looked up by satis.Id_equipe, while the salary and carry-over steps use
    // bud.Id_equipe.
    List<Objectif> listeObjectif = Objectif_DAO.RechercheTousLesObjectifsByEquipe(satis.Id_equipe);

    byte noteSatis = 0;
    for (int i = 0; i < listeObjectif.Count; i++)
    {
     noteSatis = listeObjectif[i].Note_satisfaction;

     // Only weights 1 and 2 add to the ratio and to the count. Objectives with other weights are
     // ignored entirely.
     switch (listeObjectif[i].Poid_competition)
     {
      case 1: //premiere competition
       ratioEvolution += EvolutionCompetititionPremiere(noteSatis, bud.Budget_init);
       nbCompetition += 1;
       break;

      case 2: //autre
       ratioEvolution += EvolutionCompetititionAutre(noteSatis, bud.Budget_init);
       nbCompetition += 1;
       break;
     }
    }

    // Averages the per-objective ratios. Example with Budget_init 10,000,000 and two objectives
    // noted 10: weight 1 gives 1.0088 and weight 2 gives 1.0037, so the average is 1.00625. With
    // no counted objective the ratio stays 0 and is clamped to 0.88 below.
    if (nbCompetition != 0) ratioEvolution /= nbCompetition;

    // Keeps the yearly change between -12% and +15% of Budget_init before the tax and carry-over
    // steps.
    if (ratioEvolution < 0.88) ratioEvolution = 0.88;
    else if (ratioEvolution > 1.15) ratioEvolution = 1.15;

    retour = ratioEvolution * bud.Budget_init;

    // The tax is based on the team's current player salaries times 12, without the coach. The
    // message below passes the unmultiplied sum instead.
    int luxuryTax = Contrats.ContratNBA_SVC.LuxuryTaxeAPayer(RechercherSalaireParEquipe(bud.Id_equipe, false) * 12);

    retour -= luxuryTax;

    // The notification goes only to the team whose id is Partie_Memoire.Equipe_id, and only when
    // tax is owed.
    if (bud.Id_equipe == Partie_Memoire.Equipe_id && luxuryTax > 0)
    {
     int amount = Contrats.ContratNBA_SVC.DeCombienOnDepasseLaLuxuryTaxe(RechercherSalaireParEquipe(bud.Id_equipe, false));
     string from = Localisation.GetStringFromResources("TITRE_DIRIGEANT");
     string subject = Localisation.GetStringFromResources("SUJET_MESSAGE_112");
     Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, from, subject, 112, "", luxuryTax, amount);
    }

    #region Balancing Co.

    // Carry-over: a surplus or deficit beyond the threshold moves the budget by that threshold
    // share of Budget_init. For championship 44 the threshold is 3%, and the result is then held
    // between 95% of BUDGET_TEAM_SOUS_SALARY and 105% of BUDGET_TEAM_SOUS_TAX.
    if (equipe.ChampionnatId == 44)
    {
     if (bud.Budget_actuel > 0.03 * bud.Budget_init) retour += bud.Budget_init * 0.03;
     else if (bud.Budget_actuel < -0.03 * bud.Budget_init) retour -= bud.Budget_init * 0.03;

     if (retour < NBA_CONSTANTES.BUDGET_TEAM_SOUS_SALARY * 0.95) retour = NBA_CONSTANTES.BUDGET_TEAM_SOUS_SALARY * 0.95;
     else if (retour > NBA_CONSTANTES.BUDGET_TEAM_SOUS_TAX * 1.05) retour = NBA_CONSTANTES.BUDGET_TEAM_SOUS_TAX * 1.05;
    }
    else if (bud.Budget_init < 15000000)
    {
     // Budgets under 15,000,000 gain 8% or lose 7%. Example: Budget_init 10,000,000 with
     // Budget_actuel 1,000,000, which is above 800,000, adds 800,000. Larger budgets use ±5%.
     if (bud.Budget_actuel > 0.08 * bud.Budget_init) retour += bud.Budget_init * 0.08;
     else if (bud.Budget_actuel < -0.07 * bud.Budget_init) retour -= bud.Budget_init * 0.07;
    }
    else if (bud.Budget_actuel > 0.05 * bud.Budget_init) retour += bud.Budget_init * 0.05;
    else if (bud.Budget_actuel < -0.05 * bud.Budget_init) retour -= bud.Budget_init * 0.05;
    #endregion

    // A deficit beyond 7% of Budget_init dismisses the coach of the Equipe_id team. This happens
    // only when the coach's running contract started more than 210 days before the current date.
    if (bud.Budget_actuel < -0.07 * bud.Budget_init && bud.Id_equipe > 0 && bud.Id_equipe == Partie_Memoire.Equipe_id)
    {
     var coach = Persons_SVC.GetPersonById(Partie_Memoire.Coach_id);
     var contract = Contrats_SVC.RechercherContratPersonEnCours(coach.IdPerson, 0);
     if (contract != null && (Partie_Memoire.DateActuelle - contract.DateDebutContrat) > TimeSpan.FromDays(210))
      Contrats_SVC.LicencierCoach(coach, bud.Id_equipe, 2);
    }


    // The floor is applied last, so it overrides the clamps above whenever MinBudget is positive
    // and higher.
    var competition = GetCompetitionReferenceForTeam(equipe);
    if (competition != null)
    {
     int minBudget = (int) (competition.MinBudget);
     if (minBudget > 0 && retour < minBudget)
      retour = minBudget;
    }
   }
   catch (Exception e)
   {
    Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(EvolutionBudgetFinSaisonByEquipePro)), Partie_Memoire.DateActuelle);
   }
   return (int) Math.Round(retour, 0);
  }

  /// <summary>
  /// Youth budgets ignore satisfaction. The figure comes straight from the repartition rows, which
  /// also set bud.Masse_salariale as a side effect.
  /// </summary>
  public static int EvolutionBudgetFinSaisonByEquipeJeunes(EquipeClub equipe, Budget bud, Satisfaction satis, Competition competition, List<RepartitionBudgetJeunes> _repartitionsCompetition)
  {
   double retour = 0;
   try
   {
    var rand = Partie_Memoire.random;

    retour = RechercherLeBudgetJeunePourLaSaisonProchaine(equipe, competition, bud, _repartitionsCompetition);
   }
   catch (Exception e)
   {
    Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(EvolutionBudgetFinSaisonByEquipeJeunes)), Partie_Memoire.DateActuelle);
   }
   return (int) Math.Round(retour, 0);
  }

  /// <summary>
  /// Expects budget.Budget_init to already hold the value from EvolutionBudgetFinSaisonByEquipePro.
  /// It rebuilds the parts from that value and persists them.
  /// </summary>
  public static void GererBudgetNextSaisonPro(EquipeClub equ, Budget budget)
  {
   try
   {
    var rand = Partie_Memoire.random;
    CompetitionClub leagueOfTheTeam = GetCompetitionReferenceForTeam(equ);
    // A budget at or below 75% of the league minimum is reset. Championship 44 uses
    // MINIMUM_TEAM_SALARY and every other league uses MinBudget.
    if (budget.Budget_init <= 0.75 * leagueOfTheTeam.MinBudget)
    {
     if (equ.ChampionnatId == 44) budget.Budget_init = NBA_CONSTANTES.MINIMUM_TEAM_SALARY;
     else budget.Budget_init = Convert.ToInt32(leagueOfTheTeam.MinBudget);
    }

    // ratio is 1% of the budget, truncated by integer division. For example, 1,234,567 gives
    // 12,345.
    int ratio = budget.Budget_init / 100;

    // The upper bound of Random.Next is exclusive, so the sponsor share is 42–48%, the local share
    // 9–12% and the subsidy share 43–46%. Budget_init becomes their sum, e.g. 45+11+45 = 101 ×
    // ratio, so it drifts by about ±6% each season.
    budget.Sponsor = (45 + rand.Next(-3, 4)) * ratio;							// Sponsor_ratio
    budget.Sponsor_collectivite = (11 + rand.Next(-2, 2)) * ratio;	// Sponsor_collectivite_ratio
    budget.Subvention = (45 + rand.Next(-2, 2)) * ratio;						// Subvention_ratio
    budget.Droit_tv = 0;
    budget.Budget_init = budget.Sponsor + budget.Sponsor_collectivite + budget.Subvention + budget.Droit_tv;
    // Training centre (19–28%) and payroll (40–46%) are recomputed outside championship 44. For 44
    // they keep their previous values.
    if (equ.ChampionnatId != 44)
    {
     budget.Centre_formation = (24 + rand.Next(-5, 5)) * ratio;			// Centre_formation_ratio
     budget.Masse_salariale = (43 + rand.Next(-3, 4)) * ratio; // Masse_salariale_ratio
    }

    // Current budget restarts at the new initial budget before both tables are written.
    budget.Budget_actuel = budget.Budget_init;

    MiseAJourDYNEquipeETDYNBudget(equ, budget);
   }
   catch (Exception e)
   {
    Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(GererBudgetNextSaisonPro)), Partie_Memoire.DateActuelle);
   }
  }

  /// <summary>
  /// Starts from the team's own championship, if any. Any competition the team plays with a
  /// strictly higher Reputation replaces it. Returns null when ChampionnatId is 0 and no played
  /// competition is found.
  /// </summary>
  public static CompetitionClub GetCompetitionReferenceForTeam(EquipeClub equ)
  {
   CompetitionClub foundReferenceCompetition = null;
   if (equ.ChampionnatId != 0)
   {
    foundReferenceCompetition = CompetitionsClubs_SVC.RechercherChampionnatParId(equ.ChampionnatId);
   }
   foreach (int item in CompetitionsClubs_Memoire.GetGoodCompetitionsPlayedByTheTeam(equ.IdEquipe))
   {
    CompetitionClub comp = CompetitionsClubs_SVC.RechercherChampionnatParId(item);
    if (comp != null && (foundReferenceCompetition == null || comp.Reputation > foundReferenceCompetition.Reputation))
     foundReferenceCompetition = comp;
   }
   return foundReferenceCompetition;
  }

  public static void GererBudgetNextSaisonJeunes(EquipeClub equ, Budget budget, List<RepartitionBudgetJeunes> _repartitionsCompetition)
  {
   try
   {
    // Budget_init and Masse_salariale come from the split (EvolutionBudgetFinSaisonByEquipeJeunes).
    budget.Budget_actuel = budget.Budget_init;
    // Writes the team mirror and the Budget record; nothing is recomputed here.
    MiseAJourDYNEquipeETDYNBudget(equ, budget);
   }
   catch (Exception e)
   {
    Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(GererBudgetNextSaisonJeunes)), Partie_Memoire.DateActuelle);
   }
  }

  /// <summary>
  /// Recruitment values above Jeunes get no budget created.
  /// </summary>
  public static void CreerLeBudgetAuDebutDeLaPartie(EquipeClub equipeClub)
  {
   if (equipeClub.TypeRecrutement == Recruitment.Jeunes)
   {
    GererBugdetNouvellePartieJeunes(equipeClub);
   }
   else if (equipeClub.TypeRecrutement < Recruitment.Jeunes)
   {
    GererBugdetNouvellePartiePro(equipeClub);
   }
  }

  private static void GererBugdetNouvellePartieJeunes(EquipeClub equipeClub)
  {
   try
   {
    var bud = new Budget(equipeClub.IdEquipe);
    var competition = equipeClub.ChampionnatId > 0 ? Competitions_SVC.RechercherCompetitionParId(equipeClub.ChampionnatId) : null;

    // Also sets bud.Masse_salariale to the staff budget, which the team-table update and the
    // insert below rely on.
    bud.Budget_init = RechercherLeBudgetJeunePourLaSaisonProchaine(equipeClub, competition, bud);
    bud.Budget_actuel = bud.Budget_init;

    Budget_DAO.MiseAJourDYNEquipeETDYNBudget(bud.Id_equipe, bud.Budget_init, bud.Masse_salariale);

    equipeClub.Budget = bud.Budget_init;
    equipeClub.MasseSalariale = bud.Masse_salariale;

    // The record is inserted, not updated, so this must run once per team. A month/year snapshot
    // of the current budget follows.
    Budget_DAO.InsererUnObjectBudget(bud);
    InsertionBudgetMensuel(bud.Id_equipe, Partie_Memoire.DateActuelle, bud.Budget_actuel);
   }
   catch (Exception e)
   {
    Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(GererBugdetNouvellePartieJeunes)), Partie_Memoire.DateActuelle);
   }
  }

  /// <summary>
  /// The starting value is read from the team table, with tab[0] used as the budget.
  /// </summary>
  public static void GererBugdetNouvellePartiePro(EquipeClub equ)
  {
   try
   {
    Budget bud = new Budget(equ.IdEquipe);
    int[] tab = Budget_DAO.RechercheBugdetFromDYNEquipe(equ.IdEquipe);
    bud.Budget_init = tab[0];
    var rand = Partie_Memoire.random;

    var championship = GetCompetitionReferenceForTeam(equ);
    if (championship != null)
    {
     // The minimum is read from the reference competition found just above.
     var minBudget = championship.MinBudget;
     // Raises a low stored budget to 90% of the reference minimum. For example, a minimum of
     // 2,000,000 turns a stored 1,500,000 into 1,800,000.
     if (bud.Budget_init <= 0.9 * minBudget)
     {
      bud.Budget_init = Convert.ToInt32(Math.Round(0.9 * minBudget, 0));
     }
    }

    int ratio = bud.Budget_init / 100;

    bud.Sponsor = (45 + rand.Next(-3, 4)) * ratio;
    // At game start the local share base is 10 (range 8–11%) and the training centre range below
    // is 20–27%. These differ slightly from the next-season formulas.
    bud.Sponsor_collectivite = (10 + rand.Next(-2, 2)) * ratio;
    bud.Subvention = (45 + rand.Next(-2, 2)) * ratio;
    bud.Droit_tv = 0;
    bud.Budget_init = bud.Sponsor + bud.Sponsor_collectivite + bud.Subvention + bud.Droit_tv;
    if (equ.ChampionnatId != 44)
    {
     bud.Centre_formation = (24 + rand.Next(-4, 4)) * ratio;
     bud.Masse_salariale = (43 + rand.Next(-3, 4)) * ratio;
    }

    bud.Budget_actuel = bud.Budget_init;

    // Payroll stays 0 for championship 44 here unless the Budget constructor sets it.
    Budget_DAO.MiseAJourDYNEquipeETDYNBudget(bud.Id_equipe, bud.Budget_init, bud.Masse_salariale);

    equ.Budget = bud.Budget_init;
    equ.MasseSalariale = bud.Masse_salariale;

    Budget_DAO.InsererUnObjectBudget(bud);
    InsertionBudgetMensuel(bud.Id_equipe, Partie_Memoire.DateActuelle, bud.Budget_actuel);
   }
   catch (Exception e)
   {
    Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(GererBugdetNouvellePartiePro)), Partie_Memoire.DateActuelle);
   }
  }

  /// <summary>
  /// League minimums are re-estimated first, so the team checks below use the updated MinBudget.
  /// Teams without a championship are skipped.
  /// </summary>
  public static void CorrigerLesBudgetsAvantShippingDatabase()
  {
   estimateMinBudgetForEachLeague();
   try
   {
    var infosEquipesCluB = EquipesClubs_SVC.RechercherToutesLesEquipesSelonTypeRecrutement(Recruitment.ProAndJeunes, true, true, true, 0, true).Where(u => u.ChampionnatId > 0);

    foreach (var groupByChampionnat in infosEquipesCluB.GroupBy(u => u.ChampionnatId).Select(u => new { u.Key, List = u.ToList() }).ToList())
    {
     var comp = CompetitionsClubs_SVC.RechercherCompetitionParId(groupByChampionnat.Key);
     int? minBudget = comp?.MinBudget;
     if (minBudget != null && minBudget > 0)
     {
      foreach (var equipe in groupByChampionnat.List)
      {
       // A team above the minimum only has its payroll raised to 45% of its budget. For example, a
       // budget of 4,000,000 with payroll 1,500,000 gets 1,800,000.
       if (equipe.Budget > minBudget && equipe.MasseSalariale < (0.45 * equipe.Budget))
       {
        equipe.MasseSalariale = (int) (0.45 * equipe.Budget);
        Budget_DAO.MiseAJourDYNEquipeETDYNBudget(equipe.IdEquipe, equipe.Budget, equipe.MasseSalariale);
       }
       else if (equipe.Budget < minBudget || (equipe.MasseSalariale < (0.45 * minBudget)))
       {
        equipe.Budget = (int) minBudget;
        equipe.MasseSalariale = Convert.ToInt32(0.45 * minBudget);
        Budget_DAO.MiseAJourDYNEquipeETDYNBudget(equipe.IdEquipe, equipe.Budget, equipe.MasseSalariale);
       }
      }
     }
    }
   }
   catch (Exception e)
   {
    Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(CorrigerLesBudgetsAvantShippingDatabase)), Partie_Memoire.DateActuelle);
   }
  }

  /// <summary>
  /// Estimates each league's minimum budget from the salaries wanted at its typical player levels.
  /// Stored minimums are only ever raised, never lowered.
  /// </summary>
  private static void estimateMinBudgetForEachLeague()
  {
   try
   {
    var comps = CompetitionsClubs_SVC.RechercherToutesLesCompetitions(false);
    foreach (var comp in comps)
    {
     var detailReputation = CompetitionNiveauMoyen_SVC.RechercherCompetitionNiveauMoyen(comp);
     if (detailReputation != null)
     {
      // Each band's level is a midpoint of the level range. The star band uses Min_star + 1, and
      // the substitute band averages Min_remplacant with Max_bon.
      var bareme_stars = SalariesWanted_Memoire.Get(detailReputation.Min_star + 1, comp.Sexe);
      var bareme_bons = SalariesWanted_Memoire.Get((detailReputation.Min_bon + detailReputation.Max_bon) / 2, comp.Sexe);
      var bareme_remplacants = SalariesWanted_Memoire.Get((detailReputation.Min_remplacant + detailReputation.Max_bon) / 2, comp.Sexe);
      var bareme_mauvais = SalariesWanted_Memoire.Get((detailReputation.Min_Mauvais + detailReputation.Max_mauvais) / 2, comp.Sexe);

      // Defaults to 0.8 when the competition has no country. Reputation above 90 forces 1.4 and
      // above 85 forces 1.2, overriding the country coefficient.
      float countryRatio = 0.8f;

      if (comp.ChampionnatPays > 0)
      {
       countryRatio = Pays_SVC.RechercherPaysParId(comp.ChampionnatPays).CoefficientSalaryWanted;
      }

      if (comp.Reputation > 90)
      {
       countryRatio = 1.4f;
      }
      else if (comp.Reputation > 85)
      {
       countryRatio = 1.2f;
      }

      // The result is the ratio times the approximate headcount per band times that band's yearly
      // salary, plus three extra low-band salaries; missing bands count as 0. Example at ratio
      // 1.0: 2×500k + 4×200k + 4×100k + 2×50k + 3×50k = 2,450,000.
      int minBudget = (int) (countryRatio * (detailReputation.NbStarsApprox * (bareme_stars?.SalaryYearEuros ?? 0)
       + detailReputation.NbBonsApprox * (bareme_bons?.SalaryYearEuros ?? 0)
       + detailReputation.NbRemplacantsApprox * (bareme_remplacants?.SalaryYearEuros ?? 0)
       + detailReputation.NbMauvaisApprox * (bareme_mauvais?.SalaryYearEuros ?? 0)
       + 3 * (bareme_mauvais?.SalaryYearEuros ?? 0)));

      if (minBudget > 0 && minBudget > comp.MinBudget) //keep old value if it is greater than new value
      {
       comp.MinBudget = minBudget;
      }

      // Minimum payroll is kept at no less than 40% of the new estimate. The competition is
      // written back even when nothing changed.
      if (minBudget > 0 && 0.4 * minBudget > comp.MinMs)
      {
       comp.MinMs = (int) (0.4 * minBudget);
      }
      Championnats_DAO.UpdateMinBudget(comp);
     }
    }
    System.Console.WriteLine("Done estimating the min budget for each league");
   }
   catch (Exception e)
   {
    Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(estimateMinBudgetForEachLeague)), Partie_Memoire.DateActuelle);
   }
  }

  public static void MiseAJourBudgetActuelEquipe(int idt, int prix)
  {
   MiseAJourBudgetActuelEquipe(EquipesClubs_SVC.RechercherEquipeParId(idt), prix);
  }

  /// <summary>
  /// Adds prix to Budget_actuel, so spending needs a negative prix. The payroll in the team table
  /// is written back unchanged.
  /// </summary>
  public static void MiseAJourBudgetActuelEquipe(EquipeClub equipe, int prix)
  {
   try
   {
    var budget = Budget_DAO.RechercheObjetBudgetByIdEquipe(equipe.IdEquipe);
    budget.Budget_actuel = budget.Budget_actuel + prix;
    equipe.Budget = budget.Budget_actuel;

    Budget_DAO.UpdateUnObjectBudget(budget);
    Budget_DAO.MiseAJourDYNEquipeETDYNBudget(equipe.IdEquipe, equipe.Budget, equipe.MasseSalariale);
   }
   catch (Exception e)
   {
    Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(MiseAJourBudgetActuelEquipe)), Partie_Memoire.DateActuelle);
   }
  }

  public static Budget RechercherBudgetParEquipe(int id_equipe)
  {
   return Budget_DAO.RechercheObjetBudgetByIdEquipe(id_equipe);
  }

  public static int GetBudgetActuelByIdEquipe(int id_eq)
  {
   return Budget_DAO.RechercheBudgetActuelByEquipe(id_eq);
  }

  /// <summary>
  /// A simple mean of team budgets; returns 0 when the championship has no teams.
  /// </summary>
  public static double RechercherBudgetMoyenParChampionnat(int ChampionnatId)
  {
   double retour = 0;

   List<EquipeClub> liste = EquipesClubs_SVC.RechercherEquipeParChampionnat(ChampionnatId);

   for (int i = 0; i < liste.Count; i++) retour += liste[i].Budget;

   if (liste.Count > 0) retour /= liste.Count;

   return retour;
  }

  public static int RechercherSalaireParEquipe(int idt, bool salaire_coach, bool ajouter_banque = false)
  {
   var retour = 0;
   try
   {
    EquipeClub equ = EquipesClubs_SVC.RechercherEquipeParId(idt);
    var pigistes = Contrats_DAO.RechercherLaListeDesPigistesMedicauxDeLEquipe(idt);

    for (int i = 0; i < equ.ListeJoueurs.Count; i++)
    {
     if (pigistes.FirstOrDefault(u => u.IdJoueurBlesse == equ.ListeJoueurs[i]) == null)
     {
      var ctr = Contrats_SVC.RechercherContratJoueurEnCours(equ.ListeJoueurs[i]);
      if (ctr != null)
      {
       var amount = ctr.Salaire;
       retour += amount;
       if (ajouter_banque && amount > 0)
        Banque_SVC.addTransaction(equ.IdEquipe, (byte) TransactionType.PayPlayers, Partie_Memoire.DateActuelle, -amount, true, equ.ListeJoueurs[i]);
      }
     }
    }

    // The coach's salary is added only on request. A coach without a club contract adds 0 and is
    // not booked.
    if (salaire_coach && equ.CoachId > 0)
    {
     var ctr = Persons_SVC.GetPersonById(equ.CoachId).ContratClub;
     retour += ctr?.Salaire ?? 0;
     if (ajouter_banque && ctr != null)
      Banque_SVC.addTransaction(equ.IdEquipe, (byte) TransactionType.PayCoach, Partie_Memoire.DateActuelle, -ctr.Salaire, true, equ.CoachId);
    }
   }
   catch (Exception e)
   {
    Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(RechercherSalaireParEquipe)), Partie_Memoire.DateActuelle);
   }
   return retour;
  }

  public static int[] GetPrixPlaceByChampionnat(int id_championnat, bool playoff)
  {
   var affluence = new int[5];
   return affluence;
  }

  public static int DroitTVParMatch(CalendrierMatch cm, int dom, int ext, bool playoff)
  {
   var droit_tv = 0;
   return droit_tv;
  }

  /// <summary>
  /// The team's Budget mirrors Budget_actuel, not Budget_init.
  /// </summary>
  public static void MiseAJourDYNEquipeETDYNBudget(EquipeClub equipeClub, Budget bud)
  {
   equipeClub.Budget = bud.Budget_actuel;
   equipeClub.MasseSalariale = bud.Masse_salariale;

   Budget_DAO.MiseAJourDYNEquipeETDYNBudget(equipeClub.IdEquipe, bud.Budget_actuel, bud.Masse_salariale);
   Budget_DAO.UpdateUnObjectBudget(bud);
  }

  public static List<BudgetMois> RechercherTousLesBudgetsMensuelsDUneEquipe(int id_equipe)
  {
   return Budget_DAO.RechercherTousLesBudgetsMensuelsDUneEquipe(id_equipe);
  }

  public static BudgetMois RechercherBudgetMensuel(int id_equipe, int mois, int annee)
  {
   return Budget_DAO.RechercherBudgetMensuel(id_equipe, mois, annee);
  }

  #endregion Methodes Publiques

  #region Method Privée

  /// <summary>
  /// Ratio for the main competition. Above 20,000,000 it is linear, so note 10 gives 1.0; below, it
  /// is quadratic, so note 0 gives 0.8888 and note 10 gives 1.0088.
  /// </summary>
  private static double EvolutionCompetititionPremiere(byte noteSatis, long budget)
  {
   if (budget > 20000000)
    return ((0.004 * noteSatis) + 0.96);
   else
    return ((6e-4 * (noteSatis * noteSatis)) + (6e-3 * noteSatis) + 0.8888);
  }

  /// <summary>
  /// Ratio for other competitions: note 10 gives 1.0 above 20,000,000 and 1.0037 below.
  /// </summary>
  private static double EvolutionCompetititionAutre(byte noteSatis, long budget)
  {
   if (budget > 20000000)
    return ((0.003 * noteSatis) + 0.97);
   else
    return ((0.01 * noteSatis) + 0.9037);
  }

  private static int DroitTV_NBA(int id_dom, int id_ext)
  {
   Equipes_SVC.RivaliteEntreEquipe(id_dom, id_ext);

   return 0;
  }

  private static int DroitTV_Europe(int id_dom, int id_ext)
  {
   return 0;
  }

  private static int DroitTV_Championnat(int id_dom, int id_ext)
  {
   return 0;
  }

  /// <summary>
  /// Competitions without their own rows fall back to the rows stored under id 0.
  /// </summary>
  public static List<RepartitionBudgetJeunes> RechercherLesRepartitionBudgetJeuneParCompetition(int id_competition)
  {
   var liste = Budget_DAO.RechercherLesRepartitionBudgetJeuneParCompetition(id_competition);
   if (liste.Count == 0) liste = Budget_DAO.RechercherLesRepartitionBudgetJeuneParCompetition(0);
   return liste;
  }

  /// <summary>
  /// Takes the first row whose Reputation is not above the team's national renown, so the row order
  /// decides the result. The budget is the missing players times BudgetParBourse plus BudgetStaff.
  /// Example: 12 wanted, 15 players, 5 leaving, so 2 missing × 20,000 + 50,000 staff = 90,000.
  /// </summary>
  private static int RechercherLeBudgetJeunePourLaSaisonProchaine(EquipeClub equipe, Competition competition, Budget bud, List<RepartitionBudgetJeunes> _repartitions = null)
  {
   var retour = 0;
   try
   {
    if (_repartitions == null) _repartitions = RechercherLesRepartitionBudgetJeuneParCompetition(equipe.ChampionnatId);
    var lesBudgets = _repartitions.Where(u => (u.Reputation <= equipe.RenomeeNationale)).FirstOrDefault();

    var nbJoueursQuiPartentDeLEquipe = EquipesClubs_SVC.RechercherLesJoueursQuiQuittentLEquipeEnFinDeSaison(equipe, competition, 0).Count;
    var nbTotalJoueurs = equipe.ListeJoueurs.Count - nbJoueursQuiPartentDeLEquipe;
    var nbJoueurAajouterDeManiereAleatoire = lesBudgets.NombreDeJoueursParEquipe - nbTotalJoueurs;
    var budgetEquipeTotalPourLesJEunes = (nbJoueurAajouterDeManiereAleatoire > 0 ? nbJoueurAajouterDeManiereAleatoire : 0) * lesBudgets.BudgetParBourse;

    retour = budgetEquipeTotalPourLesJEunes + lesBudgets.BudgetStaff;

    bud.Masse_salariale = lesBudgets.BudgetStaff; ;
   }
   catch (Exception e)
   {
    Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod(nameof(RechercherLeBudgetJeunePourLaSaisonProchaine)), Partie_Memoire.DateActuelle);
   }
   return retour;
  }

  /// <summary>
  /// The snapshot is keyed by the month and year of the given date.
  /// </summary>
  public static void InsertionBudgetMensuel(int id_equipe, DateTime date, int budget)
  {
   Budget_DAO.InsertionBudgetMensuel(new BudgetMois(id_equipe, budget, (byte) date.Month, (short) date.Year));
  }

  public static void CreerLeLogDesBudgets()
  {
  }

  #endregion Method Privée
 }
}
