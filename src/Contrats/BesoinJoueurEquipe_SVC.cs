using System;
using System.Collections.Generic;
using System.Linq;
using LibCONSTANTES.Competitions.Clubs;
using LibDAO.Contrats;
using LibMEMOIRE.Contrats;
using LibMEMOIRE.Equipes;
using LibMEMOIRE.Joueurs;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Regles;
using LibMETIER.Contrats;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Nationales;
using LibMETIER.Joueurs;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Equipes;
using LibSVC.Joueurs;
using LibSVC.Persons;
using LibTRANSVERSE.Helper;

namespace LibSVC.Contrats
{
    /// <summary>
    /// The AI market of non-managed teams: squad analyses turned into needs (DYN_besoin_joueur_equipe), the search for
    /// players answering them (offers, trades, youth approaches, medical jokers) and national-team coach hiring.
    /// </summary>
    public static class BesoinJoueurEquipe_SVC
    {
        private const string nomClasse = "BesoinJoueurEquipe_SVC";

        // Kinds of need (BesoinJoueurEquipe.Type).
        private const byte TYPE_JOUEUR = 1;
        private const byte TYPE_JEUNE = 2;
        private const byte TYPE_PIGISTE = 3;
        private const byte TYPE_TRADE = 5;

        // Phases of a need (see BesoinJoueurEquipe_DAO).
        private const byte PHASE_ANALYSE_DEMANDEE = 0;
        private const byte PHASE_RECHERCHE = 1;
        private const byte PHASE_OFFRE_ENVOYEE = 2;
        private const byte PHASE_SATISFAIT = 4;
        private const byte PHASE_INTERET = 5;

        // Squad roles sought (BesoinJoueurEquipe.Status).
        private const byte STATUT_STAR = 0;
        private const byte STATUT_TITULAIRE = 1;

        /// <summary>Least aptitude (0-100) at the need's position for a candidate.</summary>
        private const int APTITUDE_MIN = 70;
        /// <summary>Candidates tried per need and per day.</summary>
        private const int NB_CANDIDATS = 3;
        /// <summary>Share of the initial budget a club spends on player wages.</summary>
        private const double PART_BUDGET_SALAIRES = 0.65;

        private static DateTime _dateJeunes = DateTime.MinValue;
        private static List<Joueur> _jeunes = new List<Joueur>();

        #region Chargement

        /// <summary>Loads the open needs into memory (career loaded).</summary>
        public static void ChargementDesBesoinsEquipeJoueur()
        {
            Contrats_Memoire.SetAllNeeds(BesoinJoueurEquipe_DAO.RechercherAllBesoinEquipeEnRecherche());
        }

        /// <summary>Drops every need (end of season).</summary>
        public static void ViderTable()
        {
            BesoinJoueurEquipe_DAO.ViderTable();
            Contrats_Memoire.SetAllNeeds(new List<BesoinJoueurEquipe>());
        }

        /// <summary>Asks for an analysis of the team's squad, once; never for the managed club.</summary>
        public static void AjouterUneAnalyse(int id_equipe)
        {
            try
            {
                if (id_equipe <= 0 || id_equipe == Partie_Memoire.Equipe_id || BesoinJoueurEquipe_DAO.RechercherToutesLesEquipesEnBesoinDAnalyse().Contains(id_equipe))
                    return;
                BesoinJoueurEquipe_DAO.PersistBesoinJoueurEquipe(new BesoinJoueurEquipe { Id_equipe = id_equipe, Phase = PHASE_ANALYSE_DEMANDEE });
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterUneAnalyse"), Partie_Memoire.DateActuelle);
            }
        }

        #endregion

        #region Outils

        /// <summary>Nationality the approached player counts under for the team: the team's country when he holds it, else his own.</summary>
        public static int DonneNationalite(BesoinJoueurEquipe bje, int nationalite, int nationalite_bis)
        {
            EquipeClub equipe = EquipesClubs_SVC.RechercherEquipeParId(bje.Id_equipe);
            if (equipe != null && (nationalite == equipe.PaysId || (nationalite_bis > 0 && nationalite_bis == equipe.PaysId)))
                return equipe.PaysId;
            if (bje.Nationalite > 0 && (bje.Nationalite == nationalite || bje.Nationalite == nationalite_bis))
                return bje.Nationalite;
            return nationalite;
        }

        private static byte PosteFavori(Joueur joueur)
        {
            int[] aptitudes = joueur.Aptitudes.Poste;
            byte poste = 1;
            for (byte i = 2; i < aptitudes.Length; i++)
                if (aptitudes[i] > aptitudes[poste])
                    poste = i;
            return poste;
        }

        private static bool JouePoste(Joueur joueur, byte poste)
        {
            int[] aptitudes = joueur.Aptitudes.Poste;
            return poste == 0 || poste >= aptitudes.Length || aptitudes[poste] >= APTITUDE_MIN;
        }

        private static List<Joueur> Effectif(EquipeClub equipe)
        {
            return equipe.ListeJoueurs.Select(Joueurs_SVC.RechercherJoueurParId).Where(j => j != null).ToList();
        }

        /// <summary>Professional free agents (team 0) of that sex.</summary>
        private static List<Joueur> JoueursLibres(byte sexe)
        {
            if (EquipesClubs_Memoire.ListeEquipe.Count == 0)
                return new List<Joueur>();
            return EquipesClubs_Memoire.ListeEquipe[0].ListeJoueurs.Select(Joueurs_SVC.RechercherJoueurParId)
                .Where(j => j != null && j.EtatCivil.Sexe == sexe && j.EtatCivil.Retraite == 0 && j.Statut == 0).ToList();
        }

        /// <summary>Open needs of the team, taken from memory when loaded there so that every search shares them.</summary>
        private static List<BesoinJoueurEquipe> BesoinsOuverts(int id_equipe)
        {
            return BesoinJoueurEquipe_DAO.RechercherLesBesoinsEnRechercheDeLEquipe(id_equipe).Select(b => Contrats_Memoire.GetNeed(b.Id) ?? b).ToList();
        }

        /// <summary>Whether the player's level fits the role sought.</summary>
        private static bool NiveauCorrespond(Joueur joueur, BesoinJoueurEquipe besoin, CompetitionNiveauMoyen niveau)
        {
            double moyenne = joueur.EtatCivil.Moyenne;
            switch (besoin.Status)
            {
                case STATUT_STAR: return moyenne >= niveau.Min_star;
                case STATUT_TITULAIRE: return moyenne >= niveau.Min_bon;
                default: return moyenne >= niveau.Min_remplacant && moyenne <= niveau.Max_bon;
            }
        }

        /// <summary>Positions sorted from the least to the best covered (players there plus open needs).</summary>
        private static List<byte> PostesLesMoinsCouverts(List<Joueur> effectif, List<BesoinJoueurEquipe> besoins)
        {
            return Enumerable.Range(1, 5).Select(p => (byte)p)
                .OrderBy(p => effectif.Count(j => PosteFavori(j) == p) + besoins.Count(b => b.Poste == p))
                .ThenBy(p => effectif.Where(j => PosteFavori(j) == p).Select(j => j.EtatCivil.Moyenne).DefaultIfEmpty(0d).Max())
                .ToList();
        }

        #endregion

        #region Analyses

        /// <summary>
        /// Turns the team's analysis request into needs. NBA-type teams follow the league's rules; the others look for
        /// the players missing to reach a 12-man squad (or the period's squad limit), within the period's signing limit and
        /// their wage room, at the least covered positions first: a starter where the position is weak, a bench player
        /// otherwise or when only a bench wage fits. A club flagged for the free-agent market also looks for a star when
        /// its wage budget allows.
        /// </summary>
        public static void AnalyseBesoinEnJoueur(EquipeClub equipe, PeriodeRecrutement periode, bool grosFreeAgentsDisponibles)
        {
            try
            {
                BesoinJoueurEquipe_DAO.SupprimerLesDemandesDAnalyse(equipe.IdEquipe);
                if (equipe.IdEquipe == Partie_Memoire.Equipe_id)
                    return;
                if (equipe.TypeRecrutement == EquipeClub.c_RECRUTEMENT_NBA)
                {
                    AnalyseBesoinEnJoueurNBA(periode, equipe, false);
                    return;
                }

                CompetitionClub championnat = EquipesClubs_SVC.RechercherChampionnatFromIdDeLEquipe(equipe.IdEquipe);
                if (championnat == null)
                    return;
                CompetitionNiveauMoyenPro niveau = CompetitionNiveauMoyen_SVC.RechercherCompetitionProNiveauMoyenDeLEquipePourRecrutement(equipe, championnat);
                List<Joueur> effectif = Effectif(equipe);
                List<BesoinJoueurEquipe> besoins = BesoinsOuverts(equipe.IdEquipe);

                int effectifVise = periode.LimiteNbJoueursEffectif > 0 ? Math.Min(12, (int)periode.LimiteNbJoueursEffectif) : 12;
                int places = effectifVise - effectif.Count - besoins.Count;
                if (periode.LimitesNbJoueurs > 0)
                    places = Math.Min(places, periode.LimitesNbJoueurs - besoins.Count);
                int margeSalariale = (int)(LibDAO.Equipes.Clubs.Budget_DAO.RechercheBudgetInitByEquipe(equipe.IdEquipe) * PART_BUDGET_SALAIRES)
                    - MasseSalarialeAnnuelle(equipe.IdEquipe);

                var nouveaux = new List<BesoinJoueurEquipe>();
                if (grosFreeAgentsDisponibles && margeSalariale >= niveau.SalaireAnnuelBon * 1.5 && effectif.Count <= effectifVise)
                    nouveaux.Add(NouveauBesoin(equipe, TYPE_JOUEUR, 0, STATUT_STAR, (int)(niveau.SalaireAnnuelBon * 1.5), margeSalariale));

                List<byte> postes = PostesLesMoinsCouverts(effectif, besoins);
                for (int i = 0; i < places; i++)
                {
                    byte poste = postes[i % postes.Count];
                    double meilleur = effectif.Where(j => PosteFavori(j) == poste).Select(j => j.EtatCivil.Moyenne).DefaultIfEmpty(0d).Max();
                    bool titulaire = meilleur < niveau.Min_bon;
                    int prix = titulaire ? niveau.SalaireAnnuelBon : niveau.SalaireAnnuelRemplacant;
                    if (margeSalariale < prix * 0.7)
                    {
                        // Not enough money for a starter: a bench player, or nothing.
                        if (!titulaire || margeSalariale < niveau.SalaireAnnuelRemplacant * 0.7)
                            break;
                        titulaire = false;
                        prix = niveau.SalaireAnnuelRemplacant;
                    }
                    nouveaux.Add(NouveauBesoin(equipe, TYPE_JOUEUR, poste, titulaire ? STATUT_TITULAIRE : (byte)StatutJoueurContrat.Professionnel, prix,
                        Math.Min((int)(prix * 1.3), Math.Max(prix, margeSalariale))));
                    margeSalariale -= prix;
                }
                foreach (BesoinJoueurEquipe besoin in nouveaux)
                    BesoinJoueurEquipe_DAO.PersistBesoinJoueurEquipe(besoin);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AnalyseBesoinEnJoueur"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>Yearly payroll of the club's players.</summary>
        private static int MasseSalarialeAnnuelle(int id_equipe)
        {
            return Contrats_SVC.RechercherSommeSalaireParEquipe(id_equipe) * 12;
        }

        private static BesoinJoueurEquipe NouveauBesoin(EquipeClub equipe, byte type, byte poste, byte statut, int prixSouhaite, int prixMax)
        {
            return new BesoinJoueurEquipe
            {
                Id_equipe = equipe.IdEquipe,
                Type = type,
                Phase = PHASE_RECHERCHE,
                Nationalite = 0,
                Poste = poste,
                Status = statut,
                PrixSouhaite = prixSouhaite,
                PrixMax = Math.Max(prixSouhaite, prixMax)
            };
        }

        /// <summary>
        /// Needs of an NBA-type team. With trade, one team in three looks for an upgrade at its weakest position through
        /// a trade (when trades are allowed and it has none pending). Otherwise it fills its squad to 13 players, priced
        /// from the league's salary levels and bounded by its cap room or best exception.
        /// </summary>
        public static void AnalyseBesoinEnJoueurNBA(PeriodeRecrutement periode, EquipeClub equipe, bool trade)
        {
            try
            {
                if (equipe.IdEquipe == Partie_Memoire.Equipe_id)
                    return;
                Competition competition = Competitions_SVC.RechercherCompetitionParId(equipe.ChampionnatId > 0 ? equipe.ChampionnatId : 44);
                CompetitionNiveauMoyenPro niveau = CompetitionNiveauMoyen_SVC.RechercherCompetitionProNiveauMoyen(competition.Reputation, competition.Sexe);
                List<Joueur> effectif = Effectif(equipe);
                List<BesoinJoueurEquipe> besoins = BesoinsOuverts(equipe.IdEquipe);
                List<byte> postes = PostesLesMoinsCouverts(effectif, besoins);

                if (trade)
                {
                    if ((periode != null && periode.Trades != 1) || besoins.Any(b => b.Type == TYPE_TRADE) || effectif.Count == 0 || Partie_Memoire.random.Next(0, 3) != 0)
                        return;
                    BesoinJoueurEquipe_DAO.PersistBesoinJoueurEquipe(NouveauBesoin(equipe, TYPE_TRADE, postes[0], STATUT_TITULAIRE, niveau.SalaireAnnuelBon, (int)(niveau.SalaireAnnuelBon * 1.5)));
                    return;
                }

                int sommeSalaires = MasseSalarialeAnnuelle(equipe.IdEquipe);
                int capSpace = NBA_CONSTANTES.SALARY_CAP - sommeSalaires;
                int meilleureException = ContratNBA_SVC.RechercherLesExceptionsDisponibles(equipe, sommeSalaires).Exceptions.Select(e => e.Salaire_max).DefaultIfEmpty(0).Max();
                int salaireMin = ContratNBA_SVC.RechercherSalaireMinimum(0);
                int places = 13 - effectif.Count - besoins.Count(b => b.Type != TYPE_TRADE);
                if (periode != null && periode.LimitesNbJoueurs > 0)
                    places = Math.Min(places, periode.LimitesNbJoueurs - besoins.Count);

                for (int i = 0; i < places; i++)
                {
                    byte poste = postes[i % postes.Count];
                    double meilleur = effectif.Where(j => PosteFavori(j) == poste).Select(j => j.EtatCivil.Moyenne).DefaultIfEmpty(0d).Max();
                    bool titulaire = meilleur < niveau.Min_bon;
                    int prixMax = Math.Max(salaireMin, Math.Max(capSpace, meilleureException));
                    int prix = Math.Min(prixMax, Math.Max(salaireMin, titulaire ? niveau.SalaireAnnuelBon : niveau.SalaireAnnuelRemplacant));
                    BesoinJoueurEquipe_DAO.PersistBesoinJoueurEquipe(NouveauBesoin(equipe, TYPE_JOUEUR, poste,
                        titulaire ? STATUT_TITULAIRE : (byte)StatutJoueurContrat.Professionnel, prix, prixMax));
                    capSpace -= prix;
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AnalyseBesoinEnJoueurNBA"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Youth team (training centre) with fewer than 12 players: it keeps one youth need open and shows interest in the
        /// two best young players it has not approached yet (free or in another club's centre, at most its age limit),
        /// preferring its country's players.
        /// </summary>
        public static void AnalyseBesoinEnJoueurJeunes(EquipeClub equipe)
        {
            try
            {
                if (equipe.IdEquipe == Partie_Memoire.Equipe_id || equipe.ListeJoueurs.Count >= 12)
                    return;
                BesoinJoueurEquipe besoin = BesoinsOuverts(equipe.IdEquipe).FirstOrDefault(b => b.Type == TYPE_JEUNE);
                if (besoin == null)
                {
                    besoin = NouveauBesoin(equipe, TYPE_JEUNE, PostesLesMoinsCouverts(Effectif(equipe), new List<BesoinJoueurEquipe>())[0], (byte)StatutJoueurContrat.AutreCentre, 0, 0);
                    BesoinJoueurEquipe_DAO.PersistBesoinJoueurEquipe(besoin);
                }

                int ageMax = equipe.AgeMax > 0 ? equipe.AgeMax : 18;
                List<Joueur> candidats = JeunesJoueurs()
                    .Where(j => j.EtatCivil.Sexe == equipe.Sexe && j.EtatCivil.Age <= ageMax && j.EtatCivil.IdEquipe != equipe.IdEquipe
                        && (Partie_Memoire.Equipe_id <= 0 || j.EtatCivil.IdEquipe != Partie_Memoire.Equipe_id) && !besoin.Joueurs.Contains(j.EtatCivil.IdJoueur))
                    .OrderByDescending(j => j.EtatCivil.Nationalite == equipe.PaysId || j.EtatCivil.Nationalite_bis == equipe.PaysId)
                    .ThenByDescending(j => j.Valeur)
                    .Take(2).ToList();
                foreach (Joueur joueur in candidats)
                    Interets_Equipes_SVC.ManifesterDeLInteretPourUnJoueurDeLaPartDeLIA(equipe, joueur, besoin);
                BesoinJoueurEquipe_DAO.PersistBesoinJoueurEquipe(besoin);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AnalyseBesoinEnJoueurJeunes"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>Youth players (JoueurStatut 1) not retired, listed once a day.</summary>
        private static List<Joueur> JeunesJoueurs()
        {
            if (_dateJeunes != Partie_Memoire.DateActuelle.Date)
            {
                _jeunes = (Joueurs_Memoire.ListeJoueurs ?? new List<Joueur>()).Where(j => j != null && j.Statut == 1 && j.EtatCivil.Retraite == 0).ToList();
                _dateJeunes = Partie_Memoire.DateActuelle.Date;
            }
            return _jeunes;
        }

        #endregion

        #region Recherches

        /// <summary>
        /// Daily search of a club for its open needs, once the period's negotiations are open: for each need the best
        /// free agents fitting the position, the role and the price are offered a contract until one offer goes out.
        /// </summary>
        public static void RechercheJoueurParEquipePro(EquipeClub equipe, PeriodeRecrutement periode, Competition competition, CompetitionNiveauMoyen niveau)
        {
            try
            {
                if (periode == null || competition == null || niveau == null || Partie_Memoire.DateActuelle < periode.DateDebutNegociations)
                    return;
                List<Joueur> libres = null;
                foreach (BesoinJoueurEquipe besoin in BesoinsOuverts(equipe.IdEquipe).Where(b => b.Phase == PHASE_RECHERCHE && b.Type == TYPE_JOUEUR))
                {
                    libres = libres ?? JoueursLibres(equipe.Sexe);
                    List<Joueur> candidats = libres
                        .Where(j => !besoin.Joueurs.Contains(j.EtatCivil.IdJoueur) && JouePoste(j, besoin.Poste) && NiveauCorrespond(j, besoin, niveau)
                            && Contrats_SVC.GetSalaryWantedPlayer(j, equipe) <= besoin.PrixMax)
                        .OrderByDescending(j => j.EtatCivil.Moyenne).Take(NB_CANDIDATS).ToList();
                    foreach (Joueur joueur in candidats)
                    {
                        if (GestionContrats.Send_Contrat(besoin, equipe, joueur.EtatCivil.IdJoueur, periode, competition, niveau))
                        {
                            besoin.Phase = PHASE_OFFRE_ENVOYEE;
                            break;
                        }
                    }
                    BesoinJoueurEquipe_DAO.PersistBesoinJoueurEquipe(besoin);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercheJoueurParEquipePro"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Daily search of an NBA-type team: trade needs target the best fitting players of the other league teams (not
        /// the managed club) while trades are allowed; other needs make NBA offers to free agents, under the team's cap
        /// room and remaining exceptions.
        /// </summary>
        public static void RechercheJoueurParEquipeNBA(EquipeClub equipe, PeriodeRecrutement periode, Competition competition, CompetitionNiveauMoyenPro niveau)
        {
            try
            {
                if (periode == null || competition == null || niveau == null || Partie_Memoire.DateActuelle < periode.DateDebutNegociations)
                    return;
                int sommeSalaires = MasseSalarialeAnnuelle(equipe.IdEquipe);
                RecapExceptionsDisponibles exceptions = ContratNBA_SVC.RechercherLesExceptionsDisponibles(equipe, sommeSalaires);
                List<Joueur> libres = null;

                foreach (BesoinJoueurEquipe besoin in BesoinsOuverts(equipe.IdEquipe).Where(b => b.Phase == PHASE_RECHERCHE))
                {
                    List<Joueur> candidats;
                    if (besoin.Type == TYPE_TRADE)
                    {
                        if (periode.Trades != 1)
                            continue;
                        candidats = EquipesClubs_SVC.RechercherEquipeParChampionnat(competition.Id)
                            .Where(e => e.IdEquipe != equipe.IdEquipe && e.IdEquipe != Partie_Memoire.Equipe_id)
                            .SelectMany(Effectif)
                            .Where(j => !besoin.Joueurs.Contains(j.EtatCivil.IdJoueur) && PosteFavori(j) == besoin.Poste && NiveauCorrespond(j, besoin, niveau)
                                && (Contrats_SVC.RechercherContratJoueurEnCours(j.EtatCivil.IdJoueur)?.SalaireAnnuel ?? int.MaxValue) <= besoin.PrixMax)
                            .OrderByDescending(j => j.EtatCivil.Moyenne).Take(NB_CANDIDATS).ToList();
                    }
                    else if (besoin.Type == TYPE_JOUEUR)
                    {
                        libres = libres ?? JoueursLibres(equipe.Sexe);
                        candidats = libres
                            .Where(j => !besoin.Joueurs.Contains(j.EtatCivil.IdJoueur) && JouePoste(j, besoin.Poste) && NiveauCorrespond(j, besoin, niveau))
                            .OrderByDescending(j => j.EtatCivil.Moyenne).Take(NB_CANDIDATS).ToList();
                    }
                    else
                    {
                        continue;
                    }

                    foreach (Joueur joueur in candidats)
                    {
                        // A trade need is saved by the trade itself.
                        if (GestionContrats.Send_Contrat_NBA(besoin, equipe, joueur.EtatCivil.IdJoueur, periode, competition, niveau, exceptions, sommeSalaires))
                            break;
                    }
                    if (besoin.Type != TYPE_TRADE)
                        BesoinJoueurEquipe_DAO.PersistBesoinJoueurEquipe(besoin);
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercheJoueurParEquipeNBA"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Players of the team offered for a player of that value: the one closest in value (70% to 130%), else the
        /// closest pair, those at the same position first; empty when none fits. All are under contract.
        /// </summary>
        public static List<int> RechercheTradeJoueurAEchange(int id_equipe, byte poste, double valeur)
        {
            var retour = new List<int>();
            EquipeClub equipe = EquipesClubs_SVC.RechercherEquipeParId(id_equipe);
            if (equipe == null || valeur <= 0)
                return retour;
            List<Joueur> joueurs = Effectif(equipe).Where(j => Contrats_SVC.RechercherContratJoueurEnCours(j.EtatCivil.IdJoueur) != null)
                .OrderBy(j => PosteFavori(j) == poste ? 0 : 1).ThenBy(j => Math.Abs(j.Valeur - valeur)).Take(12).ToList();
            double min = valeur * 0.7, max = valeur * 1.3;

            Joueur seul = joueurs.Where(j => j.Valeur >= min && j.Valeur <= max).OrderBy(j => Math.Abs(j.Valeur - valeur)).FirstOrDefault();
            if (seul != null)
            {
                retour.Add(seul.EtatCivil.IdJoueur);
                return retour;
            }
            var paire = joueurs.SelectMany((a, i) => joueurs.Skip(i + 1).Select(b => new { A = a, B = b, Total = a.Valeur + b.Valeur }))
                .Where(p => p.Total >= min && p.Total <= max).OrderBy(p => Math.Abs(p.Total - valeur)).FirstOrDefault();
            if (paire != null)
            {
                retour.Add(paire.A.EtatCivil.IdJoueur);
                retour.Add(paire.B.EtatCivil.IdJoueur);
            }
            return retour;
        }

        /// <summary>
        /// After a player's choice: the winning team's needs listing him are met; the other teams search again (the
        /// player stays in their list so he is not approached twice).
        /// </summary>
        public static void UpdateApresChoixJoueur(int id_joueur, int id_equipe_choisie)
        {
            try
            {
                foreach (BesoinJoueurEquipe besoin in BesoinJoueurEquipe_DAO.RechercherAllBesoinEquipeEnRecherche().Where(b => b.Joueurs.Contains(id_joueur)))
                {
                    if (id_equipe_choisie > 0 && besoin.Id_equipe == id_equipe_choisie)
                        besoin.Phase = PHASE_SATISFAIT;
                    else if (besoin.Phase == PHASE_OFFRE_ENVOYEE || besoin.Phase == PHASE_INTERET)
                        besoin.Phase = PHASE_RECHERCHE;
                    else
                        continue;
                    BesoinJoueurEquipe_DAO.PersistBesoinJoueurEquipe(besoin);
                    BesoinJoueurEquipe enMemoire = Contrats_Memoire.GetNeed(besoin.Id);
                    if (enMemoire != null)
                        enMemoire.Phase = besoin.Phase;
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("UpdateApresChoixJoueur"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// A player of an AI club is out for a long time: the club looks for a medical joker among the free agents at his
        /// position, at the injured player's salary, a bench-level player for an absence under 90 days and up to his
        /// level beyond. Only one joker per injured player.
        /// </summary>
        public static void RechercherUnPigisteMedical(Joueur joueurBlesse, int duree)
        {
            try
            {
                EquipeClub equipe = EquipesClubs_SVC.RechercherEquipeParId(joueurBlesse.EtatCivil.IdEquipe);
                if (equipe == null || equipe.IdEquipe <= 0 || equipe.IdEquipe == Partie_Memoire.Equipe_id || equipe.ChampionnatId <= 0
                    || Contrats_DAO.RechercherLePigisteMedicalDeCeJoueur(joueurBlesse.EtatCivil.IdJoueur) != null)
                    return;
                ContratJoueur contratBlesse = Contrats_SVC.RechercherContratJoueurEnCours(joueurBlesse.EtatCivil.IdJoueur);
                if (contratBlesse == null)
                    return;

                byte poste = PosteFavori(joueurBlesse);
                BesoinJoueurEquipe besoin = NouveauBesoin(equipe, TYPE_PIGISTE, poste, contratBlesse.Statut, contratBlesse.SalaireAnnuel, (int)(contratBlesse.SalaireAnnuel * 1.2));
                BesoinJoueurEquipe_DAO.PersistBesoinJoueurEquipe(besoin);

                double moyenneMax = duree >= 90 ? joueurBlesse.EtatCivil.Moyenne : joueurBlesse.EtatCivil.Moyenne - 0.5;
                double moyenneMin = joueurBlesse.EtatCivil.Moyenne - 3;
                List<Joueur> candidats = JoueursLibres(equipe.Sexe)
                    .Where(j => JouePoste(j, poste) && j.EtatCivil.Moyenne >= moyenneMin && j.EtatCivil.Moyenne <= moyenneMax
                        && Contrats_SVC.GetSalaryWantedPlayer(j, equipe) <= besoin.PrixMax)
                    .OrderByDescending(j => j.EtatCivil.Moyenne).Take(NB_CANDIDATS).ToList();
                foreach (Joueur joueur in candidats)
                {
                    if (GestionContrats.Send_Contrat_Pigiste(besoin, equipe, joueurBlesse, joueur.EtatCivil.IdJoueur))
                    {
                        besoin.Joueurs.Add(joueur.EtatCivil.IdJoueur);
                        besoin.Phase = PHASE_OFFRE_ENVOYEE;
                        break;
                    }
                }
                BesoinJoueurEquipe_DAO.PersistBesoinJoueurEquipe(besoin);
            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherUnPigisteMedical"), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// National teams without a coach (except the managed one) offer the job to a coach of their country, with a
        /// reputation of at least half the team's and a monthly salary growing with the team's reputation.
        /// </summary>
        public static void RechercherLesCoachsDesSelectionsNationales()
        {
            foreach (EquipeNationale equipe in EquipesNationales_SVC.RechercherToutesLesEquipesNationales(100, true))
            {
                try
                {
                    if ((Partie_Memoire.EquipeNationaleId > 0 && equipe.IdEquipe == Partie_Memoire.EquipeNationaleId) || Persons_SVC.RechercherCoachIdEquipe(equipe.IdEquipe) > 0)
                        continue;
                    GestionContrats.recruterCoach(equipe, equipe.Renomee * 0.5f, 2000d + 150d * equipe.Renomee);
                }
                catch (Exception ex)
                {
                    Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesCoachsDesSelectionsNationales"), Partie_Memoire.DateActuelle);
                }
            }
        }

        /// <summary>
        /// Clubs without a coach (except the managed one) offer the job to a free coach, for what they pay a coach who
        /// applies: a 144th of their payroll budget, or the monthly room left under it when larger, at least 1000.
        /// </summary>
        public static void RechercherLesCoachsDesClubs()
        {
            foreach (EquipeClub equipe in EquipesClubs_SVC.RechercherEquipeSansCoachs())
            {
                try
                {
                    if (equipe.IdEquipe == Partie_Memoire.Equipe_id)
                        continue;
                    double salaire = Math.Max(equipe.MasseSalariale / 144.0, (equipe.MasseSalariale - 12L * LibSVC.Equipes.Clubs.Budgets_SVC.RechercherSalaireParEquipe(equipe.IdEquipe, false, false)) / 12.0);
                    GestionContrats.recruterCoach(equipe, Math.Max(1000d, salaire));
                }
                catch (Exception ex)
                {
                    Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesCoachsDesClubs"), Partie_Memoire.DateActuelle);
                }
            }
        }

        #endregion
    }
}
