using System;
using System.Collections.Generic;
using System.Linq;
using LibCONSTANTES.Competitions.Clubs;
using LibDAO.Competitions.Clubs;
using LibDAO.Contrats;
using LibMEMOIRE.Contrats;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.NBA;
using LibMETIER.Contrats;
using LibMETIER.Contrats.ContratsNBA;
using LibMETIER.Contrats.ExceptionNBA;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibMETIER.Simulations;
using LibSVC.Classements;
using LibSVC.Equipes;
using LibSVC.Joueurs;
using LibSVC.Simulations;
using LibTRANSVERSE.Helper;

namespace LibSVC.Contrats
{
    /// <summary>
    /// Salary-cap rules of the NBA-style league (competition 44): salary scales, cap exceptions, luxury tax and trades.
    /// </summary>
    public static class ContratNBA_SVC
    {
        private const string nomClasse = "ContratNBA_SVC";
        private const int ID_NBA = 44;

        // Trade states (Trade_NBA.Etat).
        private const byte ETAT_TRADE_EFFECTUE = 1;
        private const byte ETAT_TRADE_REFUSE = 2;
        private const byte ETAT_TRADE_ENVOYE = 3;

        /// <summary>Payroll above which the luxury tax is due: 121.5% of the cap.</summary>
        private static int LigneLuxuryTax => (int)(NBA_CONSTANTES.SALARY_CAP * 1.215);

        /// <summary>Minimum yearly salary by years in the league (0 to 10+), as a share of the cap.</summary>
        private static readonly double[] PartDuCapSalaireMinimum = { 0.0082, 0.0132, 0.0148, 0.0153, 0.0158, 0.0172, 0.0185, 0.0198, 0.0211, 0.0212, 0.0235 };

        #region Salaires

        /// <summary>League minimum for a player with that many seasons in the league.</summary>
        public static int RechercherSalaireMinimum(byte anneesEffectuees)
        {
            int index = Math.Min(anneesEffectuees, (byte)(PartDuCapSalaireMinimum.Length - 1));
            return (int)(PartDuCapSalaireMinimum[index] * NBA_CONSTANTES.SALARY_CAP);
        }

        /// <summary>
        /// Maximum salary: 25% of the cap up to 6 seasons, 30% up to 9, 35% beyond, and never less than 105% of the
        /// previous contract.
        /// </summary>
        public static int RechercherSalaireMaximum(byte anneesEffectuees, ContratJoueur ancien)
        {
            double part = anneesEffectuees <= 6 ? 0.25 : anneesEffectuees <= 9 ? 0.30 : 0.35;
            int maximum = (int)(part * NBA_CONSTANTES.SALARY_CAP);
            if (ancien != null)
                maximum = Math.Max(maximum, (int)(ancien.SalaireAnnuel * 1.05));
            return maximum;
        }

        /// <summary>Tax on the yearly payroll above the tax line, by brackets of 5.5% of the cap taxed 1.5, 1.75, 2.5, 3.25, then +0.5 each.</summary>
        public static int LuxuryTaxeAPayer(int masseSalarialeAnnuelle)
        {
            int depassement = DeCombienOnDepasseLaLuxuryTaxe(masseSalarialeAnnuelle);
            int tranche = (int)(0.055 * NBA_CONSTANTES.SALARY_CAP);
            double taxe = 0;
            double taux = 1.5;
            for (int i = 0; depassement > 0; i++)
            {
                int montant = Math.Min(depassement, tranche);
                taxe += montant * taux;
                depassement -= montant;
                taux += i == 0 ? 0.25 : i == 1 ? 0.75 : i == 2 ? 0.75 : 0.5;
            }
            return (int)taxe;
        }

        /// <summary>Amount of the payroll above the luxury-tax line, 0 below it.</summary>
        public static int DeCombienOnDepasseLaLuxuryTaxe(int masseSalariale)
        {
            return Math.Max(0, masseSalariale - LigneLuxuryTax);
        }

        /// <summary>Yearly payroll of the team's contracts in force.</summary>
        private static int MasseSalarialeAnnuelle(int id_equipe)
        {
            return Contrats_SVC.RechercherSommeSalaireParEquipe(id_equipe) * 12;
        }

        private static byte AnneesDansLaLigue(Joueur joueur)
        {
            return joueur?.EtatCivil.RechercherLeCursusDuJoueurDansLaCompetition(ID_NBA, false)?.AnneesEffectuees ?? 0;
        }

        #endregion

        #region Exceptions

        /// <summary>
        /// Exception a team re-signing its own player uses (Bird rights): a rookie-scale player or one with 3+ seasons in
        /// the team gets full rights (Rehire_Round_1), 2 seasons early rights (Round_2), otherwise non-Bird (Round_2_Bis).
        /// </summary>
        public static byte ChoixExceptionPourRenouvellement(ContratJoueur ancien_contrat)
        {
            if (ancien_contrat == null)
                return (byte)ContratType.Normal;
            if (ancien_contrat is Contrat_Rookie_scale)
                return (byte)ContratType.NBA_Rehire_Round_1;
            double annees = (ancien_contrat.DateFinContrat - ancien_contrat.DateDebutContrat).TotalDays / 365d;
            if (annees >= 2.9)
                return (byte)ContratType.NBA_Rehire_Round_1;
            if (annees >= 1.9)
                return (byte)ContratType.NBA_Rehire_Round_2;
            return (byte)ContratType.NBA_Rehire_Round_2_Bis;
        }

        /// <summary>
        /// Exception matching the previous contract: the Bird-rights exception of a re-signing, or signing within the
        /// cap for a player without one.
        /// </summary>
        public static ExceptionNBA RechercheExceptionByConstante(int salaireAnnuel, ContratJoueur ancien)
        {
            byte annees = ancien == null ? (byte)0 : AnneesDansLaLigue(Joueurs_SVC.RechercherJoueurParId(ancien.Id_joueur));
            int salaireMin = RechercherSalaireMinimum(annees);
            int salaireMax = RechercherSalaireMaximum(annees, ancien);
            if (ancien == null)
                return new Null_Exception(salaireAnnuel, salaireMin, salaireMax, (byte)TypeContrat.NBA_Espoir);
            return CreerException(ChoixExceptionPourRenouvellement(ancien), salaireAnnuel, salaireMin, salaireMax, ancien);
        }

        /// <summary>Bounds of an exception; shares of the cap follow the league's mid-level and bi-annual amounts.</summary>
        private static ExceptionNBA CreerException(byte type, int salaireAnnuel, int salaireMin, int salaireMax, ContratJoueur ancien)
        {
            int cap = NBA_CONSTANTES.SALARY_CAP;
            int ancienSalaire = ancien?.SalaireAnnuel ?? salaireMin;
            switch ((ContratType)type)
            {
                case ContratType.NBA_Mid_Level_Preferentiel:
                    return Bornes(type, 1, 4, 5f, salaireMin, (int)(0.085 * cap));
                case ContratType.NBA_Mid_Level_Veteran:
                    return Bornes(type, 1, 3, 5f, salaireMin, (int)(0.053 * cap));
                case ContratType.NBA_Mid_Level:
                    return Bornes(type, 1, 3, 5f, salaireMin, (int)(0.043 * cap));
                case ContratType.NBA_Bi_Annual:
                case ContratType.NBA_Bi_Annual_Baird:
                    return Bornes(type, 1, 2, 5f, salaireMin, (int)(0.034 * cap));
                case ContratType.NBA_Rehire_Round_1:
                    return Bornes(type, 1, 5, 8f, salaireMin, salaireMax);
                case ContratType.NBA_Rehire_Round_2:
                    return Bornes(type, 2, 4, 8f, salaireMin, Math.Min(salaireMax, Math.Max(salaireMin, (int)(1.75 * ancienSalaire))));
                case ContratType.NBA_Rehire_Round_2_Bis:
                    return Bornes(type, 1, 4, 5f, salaireMin, Math.Min(salaireMax, (int)(1.2 * Math.Max(salaireMin, ancienSalaire))));
                case ContratType.NBA_Minimum_Old:
                    return new Minimum_Exception(salaireMin);
                default:
                    return new Null_Exception(salaireAnnuel, salaireMin, salaireMax, ancien != null ? (byte)TypeContrat.NBA_Normal : (byte)TypeContrat.NBA_Espoir);
            }
        }

        private static ExceptionNBA Bornes(byte type, int dureeMin, int dureeMax, float augmentationMax, int salaireMin, int salaireMax)
        {
            return new ExceptionNBA
            {
                TypeException = type,
                Duree_min = dureeMin,
                Duree_max = dureeMax,
                Augmentation_min = 0f,
                Augmentation_max = augmentationMax,
                Salaire_min = salaireMin,
                Salaire_max = Math.Max(salaireMin, salaireMax),
                PossibleAuDessusSalaryCap = true
            };
        }

        /// <summary>
        /// Exceptions the team can still use this season. Under the cap: the room mid-level. Between the cap and the tax
        /// line: the full mid-level and the bi-annual (not two seasons running). Above the tax line: the taxpayer
        /// mid-level. The mid-levels are one per season; the minimum exception is always available.
        /// </summary>
        internal static RecapExceptionsDisponibles RechercherLesExceptionsDisponibles(EquipeClub equipe, int sommeSalaires)
        {
            var recap = new RecapExceptionsDisponibles();
            int saison = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(equipe.ChampionnatId > 0 ? equipe.ChampionnatId : ID_NBA);
            DateTime debutSaison = new DateTime(saison, 7, 1);
            List<byte> utilisees = Contrats_DAO.RechercherLesExceptionsUtilisees(equipe.IdEquipe, debutSaison);
            List<byte> utiliseesDepuisLaSaisonPrecedente = Contrats_DAO.RechercherLesExceptionsUtilisees(equipe.IdEquipe, debutSaison.AddYears(-1));
            int salaireMin = RechercherSalaireMinimum(0);
            bool midLevelUtilisee = utilisees.Any(u => u == (byte)ContratType.NBA_Mid_Level || u == (byte)ContratType.NBA_Mid_Level_Preferentiel || u == (byte)ContratType.NBA_Mid_Level_Veteran);

            if (sommeSalaires < NBA_CONSTANTES.SALARY_CAP)
            {
                if (!midLevelUtilisee)
                    recap.Exceptions.Add(CreerException((byte)ContratType.NBA_Mid_Level, 0, salaireMin, 0, null));
            }
            else if (sommeSalaires < LigneLuxuryTax)
            {
                if (!midLevelUtilisee)
                    recap.Exceptions.Add(CreerException((byte)ContratType.NBA_Mid_Level_Preferentiel, 0, salaireMin, 0, null));
                if (!utiliseesDepuisLaSaisonPrecedente.Contains((byte)ContratType.NBA_Bi_Annual))
                    recap.Exceptions.Add(CreerException((byte)ContratType.NBA_Bi_Annual, 0, salaireMin, 0, null));
            }
            else if (!midLevelUtilisee)
            {
                recap.Exceptions.Add(CreerException((byte)ContratType.NBA_Mid_Level_Veteran, 0, salaireMin, 0, null));
            }
            recap.Exceptions.Add(new Minimum_Exception(salaireMin));
            return recap;
        }

        /// <summary>
        /// Picks the exception of an offer: within the cap when the salary fits, Bird rights for the team's own player,
        /// the minimum exception for a minimum-level salary, else the smallest available exception covering the salary
        /// (or the largest one). Signing within the cap is returned when nothing else applies; the caller then drops the
        /// offer if it does not fit.
        /// </summary>
        public static ExceptionNBA ChoisirExceptionPourContrat(Joueur joueur, BesoinJoueurEquipe bje, ContratJoueur ancien, EquipeClub equipe, byte typeContrat, CompetitionNiveauMoyen niveau,
            RecapExceptionsDisponibles exceptionsDisponibles, int salaireMin, int salaireMax, int salaireAnnuel, int sommeSalaires)
        {
            if (sommeSalaires + salaireAnnuel <= NBA_CONSTANTES.SALARY_CAP)
                return new Null_Exception(salaireAnnuel, salaireMin, salaireMax, typeContrat);

            // Bird rights: the team re-signs its own (former) player.
            if (ancien != null && ancien.Id_equipe == equipe.IdEquipe)
                return CreerException(ChoixExceptionPourRenouvellement(ancien), salaireAnnuel, salaireMin, salaireMax, ancien);

            List<ExceptionNBA> disponibles = exceptionsDisponibles?.Exceptions ?? new List<ExceptionNBA>();
            ExceptionNBA minimum = disponibles.FirstOrDefault(e => e is Minimum_Exception);
            // A player below the league's good level asking little only gets the minimum.
            if (minimum != null && salaireAnnuel <= 1.5 * salaireMin && (niveau == null || joueur.EtatCivil.Moyenne < niveau.Min_bon))
                return new Minimum_Exception(salaireMin);

            // The team never goes beyond what the need allows.
            int salaireVise = bje != null && bje.PrixMax > 0 ? Math.Min(salaireAnnuel, bje.PrixMax) : salaireAnnuel;
            List<ExceptionNBA> autres = disponibles.Where(e => !(e is Minimum_Exception)).ToList();
            ExceptionNBA choisie = autres.Where(e => e.Salaire_max >= salaireVise).OrderBy(e => e.Salaire_max).FirstOrDefault()
                ?? autres.OrderByDescending(e => e.Salaire_max).FirstOrDefault();
            if (choisie != null)
                return choisie;
            if (minimum != null && salaireAnnuel <= 1.5 * salaireMin)
                return new Minimum_Exception(salaireMin);
            return new Null_Exception(salaireAnnuel, salaireMin, salaireMax, typeContrat);
        }

        /// <summary>
        /// 0 when a pending offer's exception can still be used at that salary, otherwise the exception code: signing
        /// within the cap needs the room, a mid-level or bi-annual must still be available and large enough. Bird rights,
        /// the minimum and teams outside the NBA-style league always pass.
        /// </summary>
        public static byte EstCeQueCetteExceptionEstToujoursDisponible(byte typeException, int salaireAnnuel, EquipeClub equipe)
        {
            try
            {
                if (equipe == null || equipe.TypeRecrutement != EquipeClub.c_RECRUTEMENT_NBA || typeException == 0)
                    return 0;
                int sommeSalaires = MasseSalarialeAnnuelle(equipe.IdEquipe);
                switch ((ContratType)typeException)
                {
                    case ContratType.Normal:
                        return sommeSalaires + salaireAnnuel <= NBA_CONSTANTES.SALARY_CAP ? (byte)0 : typeException;
                    case ContratType.NBA_Mid_Level_Preferentiel:
                    case ContratType.NBA_Mid_Level_Veteran:
                    case ContratType.NBA_Mid_Level:
                    case ContratType.NBA_Bi_Annual:
                        return RechercherLesExceptionsDisponibles(equipe, sommeSalaires).Exceptions.Any(e => e.TypeException == typeException && e.Salaire_max >= salaireAnnuel) ? (byte)0 : typeException;
                    default:
                        return 0;
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EstCeQueCetteExceptionEstToujoursDisponible"), Partie_Memoire.DateActuelle);
                return 0;
            }
        }

        /// <summary>A team may hold only one designated-player or Rose-rule contract.</summary>
        public static bool PossibilitePromouvoirDesignedPlayer(int id_equipe)
        {
            return !Contrats_SVC.RechercherContratsEquipeEffectifsEtDejaSignes(id_equipe)
                .Any(c => c.TypeContrat == (byte)TypeContrat.NBA_Designed || c.TypeContrat == (byte)TypeContrat.NBA_Rose);
        }

        /// <summary>
        /// Rose rule: a player finishing his rookie-scale contract who ranks among the league's 15 best players (the
        /// all-league teams) may get the larger extension.
        /// </summary>
        public static bool EligibleALaRoseRule(int id_joueur)
        {
            ContratJoueur contrat = Contrats_SVC.RechercherDernierContratEffectif(id_joueur);
            if (!(contrat is Contrat_Rookie_scale))
                return false;
            Joueur joueur = Joueurs_SVC.RechercherJoueurParId(id_joueur);
            if (joueur == null)
                return false;
            int meilleurs = EquipesClubs_SVC.RechercherEquipeParChampionnat(ID_NBA)
                .SelectMany(e => e.ListeJoueurs)
                .Select(Joueurs_SVC.RechercherJoueurParId)
                .Count(j => j != null && j.EtatCivil.IdJoueur != id_joueur && j.EtatCivil.Moyenne > joueur.EtatCivil.Moyenne);
            return meilleurs < 15;
        }

        /// <summary>
        /// Best offer the club could reasonably make: { team id, yearly salary, exception }. The salary follows the
        /// player's level in the league, bounded by the salary scale, then by the cap room or the best exception the
        /// club has left (Bird rights when it is his current club). The salary is 0 when the club cannot offer.
        /// </summary>
        public static int[] RechercherLaMeilleureOffreRaisonablePossiblePourCeJoueur(Joueur joueur, EquipeClub equipe, CompetitionNiveauMoyenPro niveau, List<ContratJoueur> anciensContratsJoueur, ContratJoueur contratEnCours)
        {
            try
            {
                byte annees = AnneesDansLaLigue(joueur);
                ContratJoueur ancien = contratEnCours ?? anciensContratsJoueur?.OrderByDescending(c => c.DateFinContrat).FirstOrDefault();
                int salaireMin = RechercherSalaireMinimum(annees);
                int salaireMax = RechercherSalaireMaximum(annees, ancien);

                double moyenne = joueur.EtatCivil.Moyenne;
                double salaire;
                if (moyenne >= niveau.Min_star)
                    salaire = salaireMax * (0.5 + 0.5 * Ratio(moyenne, niveau.Min_star, niveau.Max_star));
                else if (moyenne >= niveau.Min_bon)
                    salaire = niveau.SalaireAnnuelBon * (0.8 + 0.4 * Ratio(moyenne, niveau.Min_bon, niveau.Max_bon));
                else if (moyenne >= niveau.Min_remplacant)
                    salaire = niveau.SalaireAnnuelRemplacant;
                else
                    salaire = niveau.SalaireAnnuelMauvais;
                int offre = (int)Math.Max(salaireMin, Math.Min(salaireMax, salaire));

                int sommeSalaires = MasseSalarialeAnnuelle(equipe.IdEquipe);
                if (contratEnCours != null && contratEnCours.Id_equipe == equipe.IdEquipe)
                    sommeSalaires -= contratEnCours.SalaireAnnuel;

                byte typeException = (byte)ContratType.Normal;
                if (ancien != null && ancien.Id_equipe == equipe.IdEquipe)
                {
                    ExceptionNBA bird = CreerException(ChoixExceptionPourRenouvellement(ancien), offre, salaireMin, salaireMax, ancien);
                    offre = Math.Min(offre, bird.Salaire_max);
                    typeException = bird.TypeException;
                }
                else if (sommeSalaires + offre > NBA_CONSTANTES.SALARY_CAP)
                {
                    int capSpace = NBA_CONSTANTES.SALARY_CAP - sommeSalaires;
                    ExceptionNBA meilleure = RechercherLesExceptionsDisponibles(equipe, sommeSalaires).Exceptions
                        .Where(e => !(e is Minimum_Exception)).OrderByDescending(e => e.Salaire_max).FirstOrDefault();
                    if (meilleure != null && meilleure.Salaire_max > capSpace)
                    {
                        offre = Math.Min(offre, meilleure.Salaire_max);
                        typeException = meilleure.TypeException;
                    }
                    else if (capSpace >= salaireMin)
                    {
                        offre = capSpace;
                    }
                    else
                    {
                        offre = salaireMin;
                        typeException = (byte)ContratType.NBA_Minimum_Old;
                    }
                }
                return new[] { equipe.IdEquipe, offre, typeException };
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLaMeilleureOffreRaisonablePossiblePourCeJoueur"), Partie_Memoire.DateActuelle);
                return new[] { equipe.IdEquipe, 0, 0 };
            }
        }

        private static double Ratio(double valeur, double min, double max)
        {
            return max > min ? Math.Max(0d, Math.Min(1d, (valeur - min) / (max - min))) : 1d;
        }

        #endregion

        #region Trades

        public static Trade_NBA rechercherTradeParId(int id_trade)
        {
            return ContratsNBA_DAO.RechercherTradeParId(id_trade);
        }

        public static void PersisterUnTrade(Trade_NBA trade)
        {
            ContratsNBA_DAO.PersisterTrade(trade);
        }

        private static IEnumerable<int> EquipesDuTrade(Trade_NBA trade)
        {
            yield return trade.Idt1;
            yield return trade.Idt2;
            if (trade.Idt3 > 0)
                yield return trade.Idt3;
        }

        /// <summary>
        /// A trade is valid when every team sends and receives something, each player is still under contract with the
        /// team sending him, each pick is still owned and unused, no team ends above 15 players, and a team above the cap
        /// afterwards takes in at most 125% (+100,000) of the salaries it sends. The managed club is never part of an AI
        /// trade.
        /// </summary>
        public static bool isTradeValide(Trade_NBA trade)
        {
            if (trade == null || trade.ListeJoueurs.Count == 0)
                return false;
            List<int> equipes = EquipesDuTrade(trade).ToList();
            if (equipes.Distinct().Count() != equipes.Count || (Partie_Memoire.Equipe_id > 0 && equipes.Contains(Partie_Memoire.Equipe_id)))
                return false;
            if (trade.ListeJoueurs.Where(e => e.Idj > 0).GroupBy(e => e.Idj).Any(g => g.Count() > 1)
                || trade.ListeJoueurs.Where(e => e.IdDraft > 0).GroupBy(e => e.IdDraft).Any(g => g.Count() > 1))
                return false;

            var salairesSortants = equipes.ToDictionary(u => u, u => 0);
            var salairesEntrants = equipes.ToDictionary(u => u, u => 0);
            var joueursSortants = equipes.ToDictionary(u => u, u => 0);
            var joueursEntrants = equipes.ToDictionary(u => u, u => 0);
            foreach (Trade_NBA_Element element in trade.ListeJoueurs)
            {
                if (!equipes.Contains(element.IdtEmet) || !equipes.Contains(element.IdtRecep) || element.IdtEmet == element.IdtRecep)
                    return false;
                if (element.Idj > 0)
                {
                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(element.Idj);
                    ContratJoueur contrat = Contrats_SVC.RechercherContratJoueurEnCours(element.Idj);
                    if (joueur == null || contrat == null || joueur.EtatCivil.IdEquipe != element.IdtEmet || contrat.Id_equipe != element.IdtEmet)
                        return false;
                    salairesSortants[element.IdtEmet] += contrat.SalaireAnnuel;
                    salairesEntrants[element.IdtRecep] += contrat.SalaireAnnuel;
                    joueursSortants[element.IdtEmet]++;
                    joueursEntrants[element.IdtRecep]++;
                }
                else
                {
                    DraftPick pick = NBA_DAO.RechercherPickParId(element.IdDraft);
                    if (pick == null || pick.idt != element.IdtEmet || pick.joueur_choisi > 0)
                        return false;
                }
            }

            foreach (int idt in equipes)
            {
                if (!trade.ListeJoueurs.Any(e => e.IdtEmet == idt) || !trade.ListeJoueurs.Any(e => e.IdtRecep == idt))
                    return false;
                EquipeClub equipe = EquipesClubs_SVC.RechercherEquipeParId(idt);
                if (equipe == null || equipe.ListeJoueurs.Count - joueursSortants[idt] + joueursEntrants[idt] > 15)
                    return false;
                int masseApres = MasseSalarialeAnnuelle(idt) - salairesSortants[idt] + salairesEntrants[idt];
                if (masseApres > NBA_CONSTANTES.SALARY_CAP && salairesEntrants[idt] > salairesSortants[idt] * 1.25 + 100000)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Answer to a pending trade: the proposing team confirms while its need is open and the trade still valid, each
        /// partner accepts when what it receives is worth at least what it gives (with some random leeway). A completed
        /// trade moves the players with their contracts and the picks; the need is closed or searched again.
        /// </summary>
        public static void ChoisirTrade(Trade_NBA trade)
        {
            try
            {
                if (trade == null || trade.Etat != ETAT_TRADE_ENVOYE)
                    return;

                bool valide = isTradeValide(trade);
                trade.Accepte_idt1 = (byte)(valide && (trade.IdBesoin <= 0 || BesoinJoueurEquipe_DAO.EstCeQueLeBesoinExisteToujours(trade.IdBesoin)) ? 1 : 0);
                bool accepte = trade.Accepte_idt1 == 1 && EquipesDuTrade(trade).Where(u => u != trade.Idt1).All(u => LEquipeAccepteLeTrade(trade, u));

                if (accepte)
                {
                    EffectuerLeTrade(trade);
                    trade.Etat = ETAT_TRADE_EFFECTUE;
                }
                else
                {
                    trade.Etat = ETAT_TRADE_REFUSE;
                }
                PersisterUnTrade(trade);
                BesoinJoueurEquipe_DAO.UpdateBesoinEquipeTrade(trade, accepte);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ChoisirTrade"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>Value the team receives against what it gives; a pick is worth a share of the best player involved.</summary>
        private static bool LEquipeAccepteLeTrade(Trade_NBA trade, int idt)
        {
            List<Joueur> joueurs = trade.ListeJoueurs.Where(e => e.Idj > 0).Select(e => Joueurs_SVC.RechercherJoueurParId(e.Idj)).Where(j => j != null).ToList();
            double meilleureValeur = joueurs.Count > 0 ? joueurs.Max(j => j.Valeur) : 0d;
            double Valeur(Trade_NBA_Element e)
            {
                if (e.Idj > 0)
                    return joueurs.FirstOrDefault(j => j.EtatCivil.IdJoueur == e.Idj)?.Valeur ?? 0d;
                DraftPick pick = NBA_DAO.RechercherPickParId(e.IdDraft);
                return meilleureValeur * (pick != null && pick.tour == 1 ? 0.25 : 0.05);
            }
            double recu = trade.ListeJoueurs.Where(e => e.IdtRecep == idt).Sum(Valeur);
            double donne = trade.ListeJoueurs.Where(e => e.IdtEmet == idt).Sum(Valeur);
            // Between 90% and 110% of what it gives, at random.
            double exigence = 0.9 + Partie_Memoire.random.Next(0, 21) / 100d;
            return recu >= donne * exigence;
        }

        private static void EffectuerLeTrade(Trade_NBA trade)
        {
            foreach (Trade_NBA_Element element in trade.ListeJoueurs)
            {
                if (element.Idj > 0)
                {
                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(element.Idj);
                    EquipeClub emettrice = EquipesClubs_SVC.RechercherEquipeParId(element.IdtEmet);
                    EquipeClub receptrice = EquipesClubs_SVC.RechercherEquipeParId(element.IdtRecep);
                    ContratJoueur contrat = Contrats_SVC.RechercherContratJoueurEnCours(element.Idj);

                    emettrice.ListeJoueurs.Remove(element.Idj);
                    EquipesClubs_SVC.UpdateNbEtrangers(emettrice);
                    Cohesion_SVC.UpdateCohesionAfterDeparture(emettrice, contrat, joueur);
                    Tactiques.Tactiques_SVC.SupprimerLaCompositionPourUnJoueur(element.Idj, 0);

                    // The contract follows the player to his new team.
                    contrat.Id_equipe = element.IdtRecep;
                    Contrats_SVC.PersistContratJoueur(contrat);
                    if (joueur.ContratDuJoueur != null)
                        joueur.ContratDuJoueur.Id_equipe = element.IdtRecep;
                    Joueurs_SVC.AjouterJoueurDansEquipe(element.IdtRecep, joueur);
                    Joueurs_SVC.UpdateTeamId(joueur, element.IdtRecep);
                    EquipesClubs_SVC.AssignerUnNumeroAuJoueur(receptrice, joueur);
                }
                else
                {
                    DraftPick pick = NBA_DAO.RechercherPickParId(element.IdDraft);
                    pick.idt = element.IdtRecep;
                    NBA_DAO.ModifierUnPick(pick);
                }
            }
            foreach (int idt in EquipesDuTrade(trade))
                Contrats_Memoire.AddDistinctMAJequipeJoueur(idt, true);
            SimulationInformations_SVC.AjouterInformation(new SimulationInformation(0, SimulationInformation.TYPE_INFO_TRADE_NBA, trade, 8));
        }

        #endregion
    }
}
