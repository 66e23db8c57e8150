/*
 * Scores how attractive a simple player contract offer is to the player. Each Eval step adds
 * points to the inherited running score calcul and to two value/total pairs, one for interest in
 * the contract and one for interest in the team, and adds refusal reasons to _raisonsRefus when a
 * term falls below a threshold. The constructor must resolve the team's league and reference
 * levels (GetCompetitionAverageLevel) before scoring, because the status and team steps read them.
 * The salary and raise contributions are kept in fields so that
 * ReCalculerPointsApresChangementSalaire can subtract them and score a new salary without
 * rebuilding everything.
 */
using System;
using System.Linq;
using LibCONSTANTES.Contrats;
using LibDAO.Classements;
using LibDAO.Contrats;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Contrats;
using LibMETIER.Contrats.RaisonsRefus;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Humains.Affinites;
using LibSVC.Classements;
using LibTRANSVERSE.Helper;

namespace LibSVC.Contrats.ContratChoix
{
    public class ContratChoixJoueurSimple : ContratChoixJoueur
    {
        /// <summary>
        /// Hides the inherited contrat with the simple-contract type so the Eval methods can read
        /// its specific fields; it is set to the same object passed to the base constructor.
        /// </summary>
        private new readonly ContratJoueurSimple contrat;
        /// <summary>
        /// Stays null unless the team is an EquipeClub with a ChampionnatId above zero; EvalEquipe
        /// skips the league-based terms when it is null.
        /// </summary>
        private CompetitionClub competitionEquipe;
        /// <summary>
        /// Reference levels of the team's own league; reputationChampionnat compares the player's
        /// average against its Min_Mauvais and Min_remplacant.
        /// </summary>
        public new CompetitionNiveauMoyen niveauMoyenCompetitionDeLEquipe;
        /// <summary>
        /// Level the player is measured against for status and recruitment: a higher pro level when
        /// the club's budget implies more reputation than its league has, otherwise the league's
        /// own level.
        /// </summary>
        protected CompetitionNiveauMoyen niveauMoyenEquipePourRecrutement;
        /// <summary>
        /// The raise points and the raise total last added by EvalAugmentation, kept so a salary
        /// recalculation can take them back out.
        /// </summary>
        private double _valeurAugmentation;
        private double _totalAugmentation;
        /// <summary>
        /// The salary refusal last added, kept so a recalculation can remove exactly that entry
        /// from _raisonsRefus.
        /// </summary>
        private RaisonRefusSalaireTropBas _refusSalaire;


        /// <summary>
        /// With calculer_points false neither the league lookup nor the scoring runs, so
        /// competitionEquipe and both level fields stay null and calcul keeps whatever the base
        /// class set.
        /// </summary>
        public ContratChoixJoueurSimple(ContratJoueurSimple mc, bool calculer_points = true)
            : base(mc)
        {
            contrat = mc;

            // GetCompetitionAverageLevel must run first: evalStatut and EvalEquipe depend on the
            // fields it fills.
            if (calculer_points)
            {
                GetCompetitionAverageLevel();
                CalculPointContrat();
            }
        }

        protected void GetCompetitionAverageLevel()
        {
            // Teams that are not clubs, or clubs with no league, leave all three league fields
            // null, which turns off evalStatut and the league terms of EvalEquipe.
            if (Equipe is EquipeClub && ((EquipeClub) Equipe).ChampionnatId > 0)
            {
                competitionEquipe = Competitions.Clubs.CompetitionsClubs_SVC.RechercherCompetitionParId(((EquipeClub)Equipe).ChampionnatId);
                niveauMoyenCompetitionDeLEquipe =
                    Competitions.Clubs.CompetitionNiveauMoyen_SVC.RechercherCompetitionNiveauMoyen(competitionEquipe);
                // The club's initial budget is turned into a reputation figure; when it is higher
                // than the league's reputation the player is judged against the pro level of that
                // reputation for the league's sex.
                var budgetForEquipe = Contrats_CONSTANTES.RechercherReputationRecrutementFromBudget(
                    Equipes.Clubs.Budgets_SVC.RechercherBudgetParEquipe(Equipe.IdEquipe).Budget_init);
                if (competitionEquipe.Reputation < budgetForEquipe)
                    niveauMoyenEquipePourRecrutement = Competitions.Clubs.CompetitionNiveauMoyen_SVC
                        .RechercherCompetitionProNiveauMoyen(budgetForEquipe, competitionEquipe.Sexe);
                else
                    niveauMoyenEquipePourRecrutement = niveauMoyenCompetitionDeLEquipe;
            }
        }

        /// <summary>
        /// EvalEquipe runs last because on a forced refusal it overwrites calcul and the interest
        /// values, which must not then be added to by later steps.
        /// </summary>
        protected override void CalculPointContrat()
        {
            EvalSalaire();
            EvalDuree();
            EvalRole();
            EvalPays();
            EvalClauses();
            EvalPrime();
            EvalLiberation();
            EvalEquipe();

            // Refusal strength falls as interest rises: interest 40 gives -120 + 200 = 80,
            // interest 10 gives 170.
            if (InteretPourEquipe < 50) _raisonsRefus.Add( new RaisonRefusPasInteresseParLEquipe(Convert.ToByte(-3 * InteretPourEquipe + 200)));
        }

        /// <summary>
        /// A championship-win bonus adds 0.0012 point per unit, rounded with Math.Round's default
        /// to-even rule and capped at 100, while the contract total grows by 50; for example 50000
        /// gives 60 points.
        /// </summary>
        private void EvalPrime()
        {
            var temp = 0;

            if (contrat.Victoire_championnat > 0)
                temp += Convert.ToInt32(Math.Round(0 + 0.0012 * contrat.Victoire_championnat, 0));

            temp = temp > 100 ? 100 : temp;

            calcul += temp;
            _interetPourLeContratTotal += 50;
            _interetPourLeContratValeur += temp;
        }

        /// <summary>
        /// Release terms add up to 110 points to calcul, but the contract interest is capped at 60
        /// of a 60 total; a 750000 clause plus relegation release gives 75 to calcul and 60 to the
        /// interest value.
        /// </summary>
        private void EvalLiberation()
        {
            var temp = 0;

            if (contrat.Clause_liberatoire > 1000000)
                temp += 50;
            else if (contrat.Clause_liberatoire > 500000) temp += 25;

            if (contrat.Liberation_relegation)
                temp += 50;
            if (contrat.Liberation_non_qualification_europe)
                temp += 10;

            calcul += temp;

            _interetPourLeContratTotal += 60;
            _interetPourLeContratValeur += temp > 60 ? 60 : temp;
        }

        /// <summary>
        /// A car is worth 25 and housing 50; any exception is logged with the current game date and
        /// swallowed so scoring goes on.
        /// </summary>
        private void EvalClauses()
        {
            try
            {
                var temp = 0;
                if (contrat.Voiture)
                    temp += 25;
                if (contrat.Logement)
                    temp += 50;


                temp = temp > 75 ? 75 : temp;


                calcul += temp;

                _interetPourLeContratTotal += 75;
            _interetPourLeContratValeur += temp;

            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, GetType() + " > " +
                                             MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// The team total always grows by 50, so a player from another country gets 0 of 50 here; a
        /// second nationality counts only when above zero.
        /// </summary>
        private void EvalPays()
        {
            if (joueur.EtatCivil.Nationalite == equipe.PaysId ||
                joueur.EtatCivil.Nationalite_bis > 0 && joueur.EtatCivil.Nationalite_bis == equipe.PaysId)
            {
                calcul += 50;
                _interetPourEquipeValeur += 50;
            }

            _interetPourEquipeTotal += 50;
        }

        /// <summary>
        /// Promise and responsibility points go to calcul, together capped at 100; evalStatut only
        /// feeds the contract interest and refusals, and runs only when a recruitment level exists.
        /// </summary>
        protected void EvalRole()
        {
            var temp = 0;

            temp += evalPromesse();

            if (niveauMoyenEquipePourRecrutement != null) evalStatut();



            temp += evalResponsabilite();
            temp = temp > 100 ? 100 : temp;
            calcul += temp;
        }
    

        /// <summary>
        /// Responsibility 1, 2 or 3 gives 50, 4 gives 40, 5 gives 20, and 6 or any other value
        /// gives 0, out of a contract total of 50.
        /// </summary>
        private int evalResponsabilite()
        {
            var temp = 0;
            if (contrat.Responsabilite == 6)
                temp = temp;
            else if (contrat.Responsabilite == 1 || contrat.Responsabilite == 3 || contrat.Responsabilite == 2)
                temp += 50;
            else if (contrat.Responsabilite == 4)
                temp += 40;
            else if (contrat.Responsabilite == 5) temp += 20;

            temp = temp > 50 ? 50 : temp;

            _interetPourLeContratTotal += 50;
            _interetPourLeContratValeur += temp;

            return temp;
        }

        /// <summary>
        /// Runs only from EvalSalaire and only when more than 400 days remain before the contract
        /// ends; 2.1 points per unit of annual raise, capped at 70, against a total of 25, so a
        /// raise of 10 gives 21.
        /// </summary>
        protected void EvalAugmentation()
        {
            // When this test fails the raise fields keep their previous values, which is why the
            // recalculation zeroes them before calling EvalSalaire.
            if ((contrat.DateFinContrat - Partie_Memoire.DateActuelle).TotalDays > 400)
            {
                var temp = 2.1 * contrat.Augmentation_annuelle;
                temp = temp > 70 ? 70 : temp;
                calcul += temp;

                _interetPourLeContratTotal += 25;
                _interetPourLeContratValeur += temp;
                _valeurAugmentation = temp;
                _totalAugmentation = 25;
            }
        }


        /// <summary>
        /// Promise 5 or 6 gives 50, 4 gives 40, 3 gives 30, 2 gives 20; promise 1 gives 40 to a
        /// player aged 23 or less and 10 otherwise; other values give 0.
        /// </summary>
        private int evalPromesse()
        {
            var temp = 0;
            switch (contrat.Promesse)
            {
                case 5:
                case 6:
                    temp += 50;
                    break;
                case 4:
                    temp += 40;
                    break;
                case 3:
                    temp += 30;
                    break;
                case 2:
                    temp += 20;
                    break;
                case 1:
                    if (joueur.EtatCivil.Age <= 23) temp += 40;
                    else temp += 10;
                    break;
                case 0:
                    temp = temp;
                    break;
            }
            temp = temp > 50 ? 50 : temp;

            _interetPourLeContratTotal += 50;
            _interetPourLeContratValeur += temp;
            return temp;
        }

        /// <summary>
        /// Picks the first tier the player's average reaches (Min_star + 1.2, Min_star, Min_bon,
        /// Min_remplacant, Min_Mauvais, then below all) and scores contract.Statut within it, with
        /// lower status numbers scoring more.
        /// </summary>
        private void evalStatut()
        {
            var temp = 0;

            // In the two highest tiers any status other than 0 to 3 gives -1000, so the statut
            // refusal is raised at full strength.
            if (joueur.EtatCivil.Moyenne >= niveauMoyenEquipePourRecrutement.Min_star + 1.2)
            {
                switch (contrat.Statut)
                {
                    case 0:
                        temp += 80;
                        break;
                    case 1:
                        temp += 70;
                        break;
                    case 2:
                        temp += 55;
                        break;
                    case 3:
                        temp += 10;
                        break;
                    default:
                        temp -= 1000;
                        break;
                }
            }
            else if (joueur.EtatCivil.Moyenne >= niveauMoyenEquipePourRecrutement.Min_star)
            {
                switch (contrat.Statut)
                {
                    case 0:
                        temp += 80;
                        break;
                    case 1:
                        temp += 70;
                        break;
                    case 2:
                        temp += 60;
                        break;
                    case 3:
                        temp += 25;
                        break;
                    default:
                        temp -= 1000;
                        break;
                }
            }
            else if (joueur.EtatCivil.Moyenne >= niveauMoyenEquipePourRecrutement.Min_bon)
                switch (contrat.Statut)
                {
                    case 0:
                        temp += 80;
                        break;
                    case 1:
                        temp += 70;
                        break;
                    case 2:
                        temp += 60;
                        break;
                    case 3:
                        temp += 25;
                        break;
                    case 4:
                        temp -= 100;
                        break;
                    case 5:
                        temp -= 1000;
                        break;
                    case 6:
                        if (joueur.EtatCivil.Age < 23)
                            temp += 10;
                        else
                            temp = temp;
                        break;
                    default:
                        temp = 0;
                        break;
                }
            else if (joueur.EtatCivil.Moyenne >= niveauMoyenEquipePourRecrutement.Min_remplacant)
                switch (contrat.Statut)
                {
                    case 0:
                        temp += 120;
                        break;
                    case 1:
                        temp += 100;
                        break;
                    case 2:
                        temp += 80;
                        break;
                    case 3:
                        temp += 80;
                        break;
                    case 4:
                        temp += 50;
                        break;
                    case 5:
                        temp += 15;
                        break;
                    case 6:
                        if (joueur.EtatCivil.Age < 23)
                            temp += 50;
                        else
                            temp += 30;
                        break;
                    default:
                        temp = 30;
                        break;
                }
            else if (joueur.EtatCivil.Moyenne >= niveauMoyenEquipePourRecrutement.Min_Mauvais)
                switch (contrat.Statut)
                {
                    case 0:
                        temp += 120;
                        break;
                    case 1:
                        temp += 120;
                        break;
                    case 2:
                        temp += 100;
                        break;
                    case 3:
                        temp += 80;
                        break;
                    case 4:
                        temp += 60;
                        break;
                    case 5:
                        temp += 35;
                        break;
                    case 6:
                        if (joueur.EtatCivil.Age < 23)
                            temp += 60;
                        else
                            temp += 40;
                        break;
                    default:
                        temp = 35;
                        break;
                }

            else
                switch (contrat.Statut)
                {
                    case 0:
                        temp += 120;
                        break;
                    case 1:
                        temp += 120;
                        break;
                    case 2:
                        temp += 100;
                        break;
                    case 3:
                        temp += 80;
                        break;
                    case 4:
                        temp += 60;
                        break;
                    case 6:
                        if (joueur.EtatCivil.Age < 23)
                            temp += 70;
                        else
                            temp += 50;
                        break;
                    default:
                        temp = 50;
                        break;
                }

            // Status points of 30 or less raise a statut refusal of strength 50, or 255 when the
            // points are negative; for example a Min_star player offered status 3 gets 25 and a
            // strength-50 refusal.
            if (temp <= 30)
            {
                var petiteMenace = (byte) 50;
                if (temp < 0)
                {
                    petiteMenace = 255;
                }
                _raisonsRefus.Add(new RaisonRefusStatut(petiteMenace));
                
            }

            // The contract total grows by 80, but the value can reach 120 in the lower tiers, and
            // falls by up to 1000 for an unacceptable status.
            _interetPourLeContratTotal += 80;
            _interetPourLeContratValeur += temp;
        }

        /// <summary>
        /// Compares the offer with the salary the player wants from this club, then always
        /// evaluates the annual raise.
        /// </summary>
        protected void EvalSalaire()
        {
            var salaire_propose_pur_joueur =
                Contrats_SVC.GetSalaryWantedPlayer(joueur, (EquipeClub) equipe);

            // On a renewal with the same team, an offer above the wanted salary and under three
            // times the current salary is scored by a curve on the offer-to-current ratio instead
            // of the linear rule.
            if (contratEnCours != null && contratEnCours.Id_equipe == Equipe.IdEquipe)
            {
                if (salaire_propose_pur_joueur < contrat.SalaireAnnuel &&
                    contrat.SalaireAnnuel / (double) contratEnCours.SalaireAnnuel < 3)
                {
                    var borneSup2 = 0.0;


                    var salaire = contrat.SalaireAnnuel / (double) contratEnCours.SalaireAnnuel;
                    // Polynomial in the raise ratio: a ratio of 1 gives about 234 points and a
                    // ratio of 2 about 480.
                    borneSup2 = -46.47728 * Math.Pow(salaire, 5) + 385.1274 * Math.Pow(salaire, 4) -
                                1126.911 * Math.Pow(salaire, 3) + 1337.266 * Math.Pow(salaire, 2) -
                                213.6378 * salaire - 101.5303;

                    calcul += borneSup2;

                    _interetPourLeContratValeur += borneSup2;
                    // The contract total counts at least 300 for salary, so a low offer lowers the
                    // interest ratio while a high one counts the same as its value.
                    _interetPourLeContratTotal += borneSup2 < 300 ? 300 : borneSup2;
                    _valeurSalaire = borneSup2;
                    _totalSalaire = borneSup2 < 300 ? 300 : borneSup2;
                    // Salary points under 250 raise a refusal whose strength is 209 minus 260/300
                    // of the points, kept within 0 to 240; 234 points give 6.
                    if (borneSup2 < 250)
                    {
                        var raisonRefus = Convert.ToInt32(-260 * borneSup2 / 300 + 209);
                        if (borneSup2 < 0) raisonRefus = 254;
                        if (raisonRefus < 0)
                            raisonRefus = 0;
                        else if (raisonRefus > 240) raisonRefus = 240;

                        _raisonsRefus.Add(_refusSalaire = new RaisonRefusSalaireTropBas((Byte) raisonRefus));
                    }
                }
                else
                {
                    var calculInteretSalaire = 0.0;
                    var ratio = contrat.SalaireAnnuel / (double) salaire_propose_pur_joueur;
                    // Linear in the ratio of the offer to the wanted salary: an offer equal to the
                    // wanted salary scores about 177 points, and 1.25 times it about 251.
                    calculInteretSalaire = 298.1651376147 * ratio - 121.498470948;

                    calcul += calculInteretSalaire;
                    _interetPourLeContratValeur += calculInteretSalaire;
                    _interetPourLeContratTotal +=
                        calculInteretSalaire < 300 ? 300 : calculInteretSalaire;
                    _valeurSalaire = calculInteretSalaire;
                    _totalSalaire = calculInteretSalaire < 300 ? 300 : calculInteretSalaire;

                    if (calculInteretSalaire < 250)
                    {
                        // An offer at the wanted salary, about 177 points, gives a refusal of
                        // strength about 56.
                        var raisonRefus = Convert.ToInt32(-260 * calculInteretSalaire / 300 + 209);
                        if (calculInteretSalaire < 0) raisonRefus = 254;
                        if (raisonRefus < 0)
                            raisonRefus = 0;
                        else if (raisonRefus > 240) raisonRefus = 240;

                        _raisonsRefus.Add(_refusSalaire = new RaisonRefusSalaireTropBas((Byte) raisonRefus));
                    }
                }
            }
            else
            {
                // Offers from any other team, or with no current contract, always use the linear
                // rule on the offer-to-wanted ratio.
                var calculInteretSalaire = 0.0;
                var ratio = contrat.SalaireAnnuel / (double) salaire_propose_pur_joueur;
                calculInteretSalaire = 298.1651376147 * ratio - 121.498470948;

                calcul += calculInteretSalaire;

                _interetPourLeContratValeur += calculInteretSalaire;
                _interetPourLeContratTotal +=
                    calculInteretSalaire < 300 ? 300 : calculInteretSalaire;
                _valeurSalaire = calculInteretSalaire;
                _totalSalaire = calculInteretSalaire < 300 ? 300 : calculInteretSalaire;
                if (calculInteretSalaire < 250)
                {
                    var raisonRefus = Convert.ToInt32(-260 * calculInteretSalaire / 300 + 209);
                    if (calculInteretSalaire < 0) raisonRefus = 254;
                    if (raisonRefus < 0)
                        raisonRefus = 0;
                    else if (raisonRefus > 240) raisonRefus = 240;

                    _raisonsRefus.Add(_refusSalaire = new RaisonRefusSalaireTropBas((Byte) raisonRefus));
                }
            }

            // The raise is scored as part of the salary so that a salary recalculation rescoring
            // through EvalSalaire also rescores it.
            EvalAugmentation();
        }


        public override void ReCalculerPointsApresChangementSalaire()
        {
            // The previous salary and raise contributions, and the salary refusal, are removed
            // before EvalSalaire adds fresh ones, so nothing is counted twice.
            _interetPourLeContratTotal -= _totalSalaire + _totalAugmentation;
            _interetPourLeContratValeur -= _valeurSalaire + _valeurAugmentation;
            calcul -= _valeurSalaire + _valeurAugmentation;
            // The raise fields are zeroed because EvalAugmentation may not set them again; the
            // salary fields need no reset as every EvalSalaire branch overwrites them.
            _totalAugmentation = 0;
            _valeurAugmentation = 0;
            if (_refusSalaire != null) _raisonsRefus.Remove(_refusSalaire);
            _refusSalaire = null;
            EvalSalaire();
        }

        /// <summary>
        /// Duration of 30 or more gives 100, 20 to 29 gives 90, 10 to 19 gives 55, less gives 30; a
        /// contract with the player's current team adds 20, capped at 100, so 12 with his own team
        /// gives 75.
        /// </summary>
        protected void EvalDuree()
        {
            var temp = 0;

            if (contrat.Duree >= 30)
                temp = 100;
            else if (contrat.Duree >= 20)
                temp = 90;
            else if (contrat.Duree >= 10)
                temp = 55;
            else
                temp = 30;

            if (contrat.Id_equipe == joueur.EtatCivil.IdEquipe)
                temp += 20;

            temp = temp > 100 ? 100 : temp;

            calcul += temp;

            _interetPourLeContratTotal += 100;
            _interetPourLeContratValeur += temp;
        }

        /// <summary>
        /// Always adds the past-team loyalty; the league, reputation, position and friendship terms
        /// follow only if the player accepts this team over the idCompeNBA competition.
        /// </summary>
        protected void EvalEquipe()
        {
            try
            {
                calcul += ancienneEquipe();
                if (AccepteTIlDeSignerHorsNBA())
                {
                
                    if (competitionEquipe != null)
                    {
                        calcul += niveauEquipe();
                        calcul += reputationChampionnat();

                        // In leagues with CategorieAgeCalendrier 0 and a recruitment reputation
                        // under 75, a player well above Max_star (by 0.5, or by 0.1 at age 34 or
                        // more) refuses outright.
                        if (competitionEquipe != null &&
                            competitionEquipe.CategorieAgeCalendrier == 0 &&
                            niveauMoyenEquipePourRecrutement.Reputation < 75)
                        {
                            if (niveauMoyenEquipePourRecrutement.Max_star + 0.5 < joueur.EtatCivil.Moyenne ||
                                joueur.EtatCivil.Age >= 34 &&
                                niveauMoyenEquipePourRecrutement.Max_star + 0.1 < joueur.EtatCivil.Moyenne)
                            {
                                // calcul is reset to -500 but the team reputation, position and
                                // friendship terms are still added after it, while both interest
                                // values are fixed at -10000.
                                calcul = -500;
                                _interetPourEquipeValeur = -10000;
                                _interetPourLeContratValeur = -10000;
                                _raisonsRefus.Add(new RefusDeJouerDansCetteCompetitionAucuneChance(competitionEquipe.Id));
                            }
                        }
                    }

                    calcul += reputationEquipe();
                    calcul += joueurPosteAPoste();
                    calcul += amities();
                }
                else
                {
                    // A player who will not play outside idCompeNBA gets a no-chance refusal for
                    // the club's league and the same forced low scores.
                    _raisonsRefus.Add(new RefusDeJouerDansCetteCompetitionAucuneChance(((EquipeClub)equipe).ChampionnatId));
                    calcul = -500;
                    _interetPourEquipeValeur = -10000;
                    _interetPourLeContratValeur = -10000;
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, GetType() + " > " +
                                             MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// Liked coach and liked teammates add equal amounts to the team value and total, raising
        /// team interest without any cap on the number of friends.
        /// </summary>
        private double amities()
        {
            var temp = 0.0;

            try
            {
                // Coach affinity scores 50, above 70 scores 80 and above 90 scores 150.
                if (Equipe.CoachId > 0)
                {
                    Affinite affiniteTmp;
                    if ((affiniteTmp = joueur.EtatDuJoueur.EstCeQueLeJoueurApprecieCeCoach(Equipe.CoachId)) != null)
                    {
                        double tmpVal = 50;
                        if (affiniteTmp.ValeurAffinite > 90)
                            tmpVal = 150;
                        else if (affiniteTmp.ValeurAffinite > 70) tmpVal = 80;

                        temp += tmpVal;

                        _interetPourEquipeValeur += tmpVal;
                        _interetPourEquipeTotal += tmpVal;
                    }
                }

                // Each liked teammate scores 50, 80 above 70 affinity, and 130 above 90; three
                // close friends add 390.
                for (var i = 0; i < Equipe.ListeJoueurs.Count; i++)
                {
                    Affinite affiniteTmp;
                    if ((affiniteTmp = joueur.EtatDuJoueur.EstCeQueLeJoueurApprecieCeJoueur(Equipe.ListeJoueurs[i])) !=
                        null)
                    {
                        double tmpVal = 50;
                        if (affiniteTmp.ValeurAffinite > 90)
                            tmpVal = 130;
                        else if (affiniteTmp.ValeurAffinite > 70) tmpVal = 80;

                        temp += tmpVal;

                        _interetPourEquipeValeur += tmpVal;
                        _interetPourEquipeTotal += tmpVal;
                    }
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, GetType() + " > " +
                                             MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return temp;
        }

        /// <summary>
        /// Decides whether a player with a record in competition idCompeNBA accepts this club; any
        /// exception is logged with the player id and counts as a refusal.
        /// </summary>
        private bool AccepteTIlDeSignerHorsNBA()
        {
            var tmpResult = true;
            try
            {
                const int idCompeNBA = 44;
                // Years already spent by the player in that competition, read from his record
                // there.
                var anneesRestantesNBA = joueur.RechercherLeCursusDuJoueurDansLaCompetition(idCompeNBA, true).AnneesEffectuees;
                var niveauMoyenNBA = Competitions.Clubs.CompetitionNiveauMoyen_SVC.RechercherCompetitionProNiveauMoyen(100, equipe.Sexe);

                // Players with one year or less are always true here; longer records are true only
                // when the player's average is below that competition's Min_bon (under 5 years) or
                // Min_remplacant (under 10 years) and the club is in a first division or has no
                // league.
                tmpResult =
                    anneesRestantesNBA > 1
                        ? anneesRestantesNBA >= 4 ||
                          joueur.EtatCivil.Age <= 29 ||
                          competitionEquipe != null && competitionEquipe.Division != 1
                            ? niveauMoyenNBA.Min_bon > joueur.EtatCivil.Moyenne &&
                              anneesRestantesNBA < 5 && (competitionEquipe == null ||
                                                         competitionEquipe.Division == 1)
                                ? true
                                : niveauMoyenNBA.Min_remplacant > joueur.EtatCivil.Moyenne &&
                                  anneesRestantesNBA < 10 &&
                                  (competitionEquipe == null || competitionEquipe.Division == 1)
                            : true
                        : true;

                var memeLeVieuxChampDaccepteDeTicenduLautreAnnee = false;

                // Past contracts of the player are fetched with the argument 2; the two flags
                // below check whether any was outside idCompeNBA and whether none ended within the
                // last two years.
                var ancienContratNBA = Contrats_DAO.RechercherToutesLesAnciensContratsJoueur(joueur.EtatCivil.IdJoueur, 2);
                var jettesLaBalleDansLePanierSansLeViser = ancienContratNBA.Count(u => !Equipes.EquipesClubs_SVC.EquipeAppartenantAuChampNBA(u.Id_equipe)) > 0;
                var iloubliemerde = ancienContratNBA.Count == 0 || ancienContratNBA.Count(u => u.DateFinContrat > Partie_Memoire.DateActuelle.AddYears(-2)) == 0;
                

                // When the first result or either flag holds, the result is rebuilt from false by
                // the checks below; otherwise the earlier value is returned unchanged.
                if (tmpResult || jettesLaBalleDansLePanierSansLeViser || iloubliemerde)
                {
                    
                    // Accepted when the player has no years there, has one year or less and is
                    // over 25, or is below that competition's Min_Mauvais or Min_remplacant.
                    tmpResult = false;
                    if (anneesRestantesNBA == 0)
                        tmpResult = true;
                    else if (anneesRestantesNBA <= 1 && joueur.EtatCivil.Age > 25)
                        tmpResult = true;
                    else if (joueur.EtatCivil.Moyenne < niveauMoyenNBA.Min_Mauvais || joueur.EtatCivil.Moyenne < niveauMoyenNBA.Min_remplacant)
                        tmpResult = true;
                    // For a club in a league, a player below Min_star accepts if over 31 and below
                    // Min_bon, or, at a club whose recruitment reputation is 70 or more, if below
                    // Min_bon.
                    if (tmpResult == false && ((EquipeClub)equipe).ChampionnatId > 0)
                        if (joueur.EtatCivil.Moyenne < niveauMoyenNBA.Min_star || memeLeVieuxChampDaccepteDeTicenduLautreAnnee)
                        {
                            if (joueur.EtatCivil.Age>31)
                            {
                                if (joueur.EtatCivil.Moyenne<niveauMoyenNBA.Min_bon)
                                {
                                    tmpResult = true;
                                }
                            }
                            else if (niveauMoyenEquipePourRecrutement.Reputation >=70)
                            {
                                if (joueur.EtatCivil.Moyenne < niveauMoyenNBA.Min_bon || memeLeVieuxChampDaccepteDeTicenduLautreAnnee)
                                {
                                        tmpResult = true;
                                }
                                else if (Partie_Memoire.DateActuelle.Month>=9)
                                {
                                    // From September on, a club that finished 1st to 3rd last
                                    // season, or has a budget of 15000000 or more, is also
                                    // accepted.
                                    var rankFinalThisCurrentYear = Classements_SVC.RechercherClassementFinalDepuisEquipeId(equipe.IdEquipe, competitionEquipe.Id, (Int16)(Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competitionEquipe) - 1));
                                    var iSawNBAfromAfarThisYear = rankFinalThisCurrentYear > 0 && rankFinalThisCurrentYear < 4;


                                    if (iSawNBAfromAfarThisYear)
                                    {
                                        tmpResult = true;
                                    }
                                    else
                                    if (((EquipeClub)equipe).Budget>=15000000)
                                    {
                                        tmpResult = true;
                                    }
                                }
                                
                                
                            }

                        }
                    else if (anneesRestantesNBA <= 1 && tmpResult == false) tmpResult = true;
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, GetType() + " > " + "ID_PLAYER:" + joueur.EtatCivil.IdJoueur.ToString()+ " > " +
                                             MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
                return false;
            }

            return tmpResult;
        }

        /// <summary>
        /// Loyalty rises with the total duration of past contracts with this team, plus the current
        /// contract when it is with this team, which also adds 15.
        /// </summary>
        private int ancienneEquipe()
        {
            var temp = 0;
            var cumulAnnees = 0;

            var oldContracts = Contrats_DAO.RechercherToutesLesAnciensContratsJoueur(joueur.EtatCivil.IdJoueur, 50);
            foreach (var oldContract in oldContracts)
            {
                if (oldContract.Id_equipe == Equipe.IdEquipe) cumulAnnees += oldContract.Duree;
            }


            if (contratEnCours != null && contratEnCours.Id_equipe == Equipe.IdEquipe)
            {
                cumulAnnees += contratEnCours.Duree;
                temp += 15;
            }

            // Cumulative duration over 60 gives 300, over 48 gives 200, over 36 gives 150, over 24
            // gives 100, over 11 gives 50; 30 with a current contract here gives 115.
            if (cumulAnnees > 60)
                temp += 300;
            else if (cumulAnnees > 48)
                temp += 200;
            else if (cumulAnnees > 36)
                temp += 150;
            else if (cumulAnnees > 24)
                temp += 100;
            else if (cumulAnnees > 11)
                temp += 50;

            // The team total grows by at least 50, so a player with no history at this team gets 0
            // of 50.
            _interetPourEquipeTotal += temp > 50 ? temp : 50;
            _interetPourEquipeValeur += temp;
            return temp;
        }

        /// <summary>
        /// Counts rivals at the player's two positions whose average plus 0.3 exceeds his, after
        /// etablirConcurence fills listJoueurPoste1 and listJoueurPoste2.
        /// </summary>
        private int joueurPosteAPoste()
        {
            etablirConcurence();
            var temp = 0;

            var numbJoueur1 = listJoueurPoste1
                .Where(u => u.EtatCivil.Moyenne + 0.3 > joueur.EtatCivil.Moyenne).Count();

            var numbJoueur2 = listJoueurPoste2
                .Where(u => u.EtatCivil.Moyenne + 0.3 > joueur.EtatCivil.Moyenne).Count();


            // Players aged 23 or less and 34 or more use the same table; other ages get nothing
            // with two rivals at the first position or three at the second.
            if (joueur.EtatCivil.Age <= 23)
            {
                if (numbJoueur1 < 1)
                    temp += 105;
                else if (numbJoueur1 == 1)
                    temp += 80;
                else if (numbJoueur1 == 2)
                    temp += 40;
                else
                    temp = temp;

                if (numbJoueur2 < 1)
                    temp += 80;
                else if (numbJoueur2 == 1)
                    temp += 65;
                else if (numbJoueur2 == 2)
                    temp += 35;
                else if (numbJoueur2 == 3)
                    temp += 10;
                else
                    temp = temp;
            }

            else if (joueur.EtatCivil.Age >= 34)
            {
                if (numbJoueur1 < 1)
                    temp += 105;
                else if (numbJoueur1 == 1)
                    temp += 80;
                else if (numbJoueur1 == 2)
                    temp += 40;
                else
                    temp = temp;

                if (numbJoueur2 < 1)
                    temp += 80;
                else if (numbJoueur2 == 1)
                    temp += 65;
                else if (numbJoueur2 == 2)
                    temp += 35;
                else if (numbJoueur2 == 3)
                    temp += 10;
                else
                    temp = temp;
            }

            else
            {
                if (numbJoueur1 < 1)
                    temp += 105;
                else if (numbJoueur1 == 1)
                    temp += 80;
                else
                    temp = temp;

                if (numbJoueur2 < 1)
                    temp += 80;
                else if (numbJoueur2 == 1)
                    temp += 65;
                else if (numbJoueur2 == 2)
                    temp += 35;
                else
                    temp = temp;
            }

            // No rivals anywhere gives 105 + 80 = 185, capped to 130.
            temp = temp > 130 ? 130 : temp;

            _interetPourEquipeTotal += 130;
            _interetPourEquipeValeur += temp;

            return temp;
        }

        /// <summary>
        /// Scores the team's final rank in its league last season, using the latest year minus one.
        /// </summary>
        private int niveauEquipe()
        {
            var temp = 0;
            var tmpValue = Classements_SVC.RechercherClassementFinalDepuisEquipeId(Equipe.IdEquipe, ((EquipeClub)equipe).ChampionnatId, (Int16)(Classements_SVC.GetLatestYearFromCompetitionOrYearStart(((EquipeClub)equipe).ChampionnatId)-1));
            // A rank of 0 means no ranking; it gets 22 points and is treated as mid-table, half
            // the number of teams, for the age bonus.
            if (tmpValue == 0)
            {
                temp += 22;
                tmpValue = (short)(competitionEquipe.ListEquipes.Count / 2);
            }
            else if (tmpValue <= 2)
            {
                temp += 45;
            }
            else if (tmpValue <= 4)
            {
                temp += 35;
            }
            else if (tmpValue <= competitionEquipe.ListEquipes.Count / 2)
            {
                temp += 22;
            }
            else if (tmpValue >=
                     competitionEquipe.ListEquipes.Count -
                     competitionEquipe.Regles
                         .RelegueNb)
                temp += 20;
            else
                temp += 15;


            // An age bonus by rank is added, capped with the rank points at 95; a 27-year-old at a
            // team ranked 6th in an 18-team league gets 22 + 45 = 67.
            if (joueur.EtatCivil.Age >= 34)
            {
                if (tmpValue <= 4) temp += 60;
                else if (tmpValue <= 8)
                    temp += 45;
                else if (tmpValue <= 16)
                    temp += 40;
                else if (tmpValue <= 20)
                    temp += 35;
                else
                    temp += 20;
            }

            else if (joueur.EtatCivil.Age <= 23)
            {
                if (tmpValue <= 2)
                    temp += 35;
                else if (tmpValue <= 16)
                    temp += 50;
                else if (tmpValue <= 20)
                    temp += 40;
                else
                    temp += 35;
            }

            else
            {
                if (tmpValue <= 2)
                    temp += 25;
                else if (tmpValue <= 4)
                    temp += 40;
                else if (tmpValue <= 8)
                    temp += 45;
                else if (tmpValue <= 16)
                    temp += 50;
                else if (tmpValue <= 20)
                    temp += 40;
                else
                    temp += 35;
            }

            temp = temp > 95 ? 95 : temp;
            _interetPourEquipeTotal += 95;
            _interetPourEquipeValeur += temp;

            return temp;
        }

        /// <summary>
        /// League reputation is capped at 100 of a 100 total; players weaker than the league get a
        /// large bonus.
        /// </summary>
        private int reputationChampionnat()
        {
            var temp = (100 * Competitions.Clubs.CompetitionsClubs_SVC
                            .RechercherCompetitionParId(((EquipeClub)equipe).ChampionnatId)
                            .Reputation / 100);

            temp = temp > 100 ? 100 : temp;
            _interetPourEquipeTotal += 100;
            _interetPourEquipeValeur += temp;


            // A player 0.5 below the league's Min_Mauvais adds 200, otherwise one below
            // Min_remplacant adds 100, to calcul and to both team value and total.
            if (joueur.EtatCivil.Moyenne + 0.5 < niveauMoyenCompetitionDeLEquipe.Min_Mauvais)
            {
                _interetPourEquipeValeur += 200;
                _interetPourEquipeTotal += 200;
                temp += 200;
            }
            else if (joueur.EtatCivil.Moyenne < niveauMoyenCompetitionDeLEquipe.Min_remplacant)
            {
                _interetPourEquipeValeur += 100;
                _interetPourEquipeTotal += 100;
                temp += 100;
            }

            return temp;
        }

        /// <summary>
        /// Turns the team's Renomee into points with a fifth-degree polynomial, rounded by
        /// Convert.ToInt32.
        /// </summary>
        private int reputationEquipe()
        {
            var rep = Equipe.Renomee;

            // Renomee 50 gives about 2.37, so 2 points; Renomee 100 gives about 69, capped to 50.
            var temp = Convert.ToInt32(-0.0000000200 * Math.Pow(rep, 5) +
                                       0.000005 * Math.Pow(rep, 4) -
                                       0.0003 * Math.Pow(rep, 3) +
                                       0.0079 * Math.Pow(rep, 2) -
                                       0.1005 * rep + 0.1486);

            // The value is capped at 50 while the team total only grows by 25.
            temp = temp > 50 ? 50 : temp;

            _interetPourEquipeTotal += 25;
            _interetPourEquipeValeur += temp;

            return temp;
        }
    }
}
