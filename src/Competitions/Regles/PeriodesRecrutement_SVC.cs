/*
 * Manages the recruitment windows of club competitions. It checks contracts and renewals against
 * them, finds when trades, signings and renewals open, describes a window in localized text, and
 * generates windows. GenererLesPeriodesDeRecrutementTheoriquesManquantes creates the rule windows
 * ("theoretical" periods, whose dates are stored as day;month text or as references to calendar
 * matches). GenererLesPeriodesDeRecrutementExactes turns those rules into dated windows through
 * GetDateFromRules, adding them to competition.Regles in memory and saving them to the database,
 * so the rule windows must exist first. The checks and date queries read the dated windows, take
 * the in-game date from Partie_Memoire.DateActuelle, and get counts of already signed contracts
 * from Contrats_DAO. Across these methods a cap of 255 is treated as no limit.
 */
using LibBDD;
using LibCONSTANTES.Contrats;
using LibDAO.Competitions;
using LibDAO.Competitions.Regles;
using LibDAO.Contrats;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Regles;
using LibMETIER.Contrats;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibSVC.Calendriers;
using LibSVC.Competitions.Clubs;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Text;

namespace LibSVC.Competitions.Regles
{
    /// <summary>
    /// Every member is static and the class keeps no state of its own. All shared state lives in
    /// each competition's rule lists, the database and the in-game date.
    /// </summary>
    public class PeriodesRecrutement_SVC
    {
        private const string nomClasse = "PeriodesRecrutement_SVC";

        /// <summary>
        /// Returns the dated windows the DAO holds for one competition, with no filtering by date.
        /// </summary>
        public static List<PeriodeRecrutement> RechercherLesPeriodesDeRecrutementDeLaCompetition(int id_competition)
        {
            return PeriodesRecrutement_DAO.RechercherLesPeriodesDeRecrutement(id_competition);
        }

        /// <summary>
        /// Matches windows against the in-game date held by Partie_Memoire, not the system clock.
        /// </summary>
        public static List<PeriodeRecrutement> RechercherLesPeriodesDeRecrutementQuiDebutentAujourdhui()
        {
            return PeriodesRecrutement_DAO.RechercherLesPeriodesDeRecrutementQuiDebutentACetteDate(Partie_Memoire.DateActuelle);
        }

        /// <summary>
        /// Gives the cap for one contract type in a window, where 255 means unlimited and 0 means
        /// the type is not allowed. Example: with LimitesContratsPossibles {1:2} and
        /// TypesDeContratsSansLimites [3], type 3 gives 255, type 1 gives 2 and type 2 gives 0. The
        /// unlimited-types list is checked first, so a type listed there wins over any entry in the
        /// limits map.
        /// </summary>
        public static int RechercherLeNombreDeJoueursAutorisePourCeTypeDeContrat(PeriodeRecrutement periode, byte type_contrat)
        {
            int nbJoueursAutorise = 255;
            if (periode.TypesDeContratsSansLimites != null && periode.TypesDeContratsSansLimites.Contains(type_contrat))
            {
                nbJoueursAutorise = 255;
            }
            else if (periode.LimitesContratsPossibles == null)
            {
                // A window without a per-type map places no limit on any type.
                nbJoueursAutorise = 255;
            }
            else if (!periode.LimitesContratsPossibles.ContainsKey(type_contrat))
            {
                // Once a per-type map exists, any type missing from it is forbidden.
                nbJoueursAutorise = 0;
            }
            else
            {
                nbJoueursAutorise = periode.LimitesContratsPossibles[type_contrat];
            }

            return nbJoueursAutorise;
        }

        /// <summary>
        /// Returns a code rather than a bool: 0 allowed, 1 a medical replacement already exists for
        /// the injured player, 2 the window's total player cap is reached, 3 the type is forbidden
        /// or its own cap is reached, 4 renewals are blocked. The checks run in this order and the
        /// first failing one decides the code.
        /// </summary>
        public static byte EstCeQueLEquipePeutFaireSignerCeContrat(EquipeClub equipe, Joueur joueur, ContratJoueur contrat)
        {
            if (equipe.ChampionnatId == 0)
            {
                return 0;   //Club qui n'est pas dans un championnat       
            }

            // This check runs before the window lookup, so a second replacement for the same
            // injured player is refused even outside any window.
            if (contrat.TypeContrat == 3)
            {
                if (Contrats_DAO.RechercherLePigisteMedicalDeCeJoueur(((ContratJoueurPigisteMedical)contrat).IdJoueurBlesse) != null)
                    return 1;   //Pigiste medical deja present pour ce blesse
            }

            // The window is chosen by the contract's start date, not by today, so a contract
            // starting in a later window is judged by that window's rules.
            PeriodeRecrutement periode = Competitions_SVC.RechercherCompetitionParId(equipe.ChampionnatId).Regles.RechercherPeriodeEnCours(contrat.DateDebutContrat);

            if (periode == null)
            {
                return 0;//Pas de période en cours, tout est ok
            }

            // A renewal is detected when the signing team is the player's current team in his
            // civil-status record.
            if (equipe.IdEquipe == ((JoueurEtatCivil)joueur.EtatCivil).IdEquipe && periode.Renouvellement == 1)
            {
                return 4;   //Renouvellement de contrats non autorisés
            }

            //Verification du nombre de joueurs déjà signés
            if (periode.LimitesNbJoueurs != 255 && Contrats_DAO.RechercherLeNombreDeContratsDejaSignes(equipe.IdEquipe, periode.DateDebutSignature, periode.DateFin, 255) >= periode.LimitesNbJoueurs)
            {
                if (periode.TypesDeContratsSansLimites == null || !periode.TypesDeContratsSansLimites.Contains(contrat.TypeContrat))
                {
                    return 2;//Limites atteintes
                }
            }

            //Verification des limites pour ce contrat
            if (periode.LimitesContratsPossibles == null || periode.TypesDeContratsSansLimites.Contains(contrat.TypeContrat))
            {
                return 0;   //Pas de limites
            }
            else if (!periode.LimitesContratsPossibles.ContainsKey(contrat.TypeContrat))
            {
                return 3;   //Type de contrat non autorisé
            }

            // From here the type has a per-type entry. An entry of 255 means unlimited; otherwise
            // the contracts of this type already signed between the window's signature start and
            // end are counted. Example: with a cap of 2 for the type and 2 already signed, 2 < 2
            // fails and the result is 3.
            byte nbMaxPourCeTypeDeContrat = periode.LimitesContratsPossibles[contrat.TypeContrat];

            if (nbMaxPourCeTypeDeContrat == 255)
            {
                return 0;   //Pas de limites
            }

            int nbContratsDejaSigne = Contrats_DAO.RechercherLeNombreDeContratsDejaSignes(equipe.IdEquipe, periode.DateDebutSignature, periode.DateFin, contrat.TypeContrat);

            if (nbContratsDejaSigne < nbMaxPourCeTypeDeContrat)
            {
                return 0;//Pas d'infraction
            }

            return 3;//Type de contrat non autorisé
        }

        /// <summary>
        /// A coarser yes/no used before offering a contract, when the contract type is not known
        /// yet. Unlike EstCeQueLEquipePeutFaireSignerCeContrat, reaching the total cap returns
        /// false even when the window has unlimited types.
        /// </summary>
        public static bool EstCeQueJePeuxEnvoyerUnContratACeJoueur(Joueur joueur, PeriodeRecrutement periode, EquipeClub monEquipe)
        {
            if (monEquipe.ChampionnatId == 0)
            {
                return true;   //Club qui n'est pas dans un championnat
            }

            if (periode == null)
            {
                return true;//Pas de période en cours, tout est ok
            }

            if (monEquipe.IdEquipe == ((JoueurEtatCivil)joueur.EtatCivil).IdEquipe && periode.Renouvellement == 1)
            {
                return false;   //Renouvellement de contrats non autorisés
            }

            //Verification du nombre de joueurs déjà signés
            if (periode.LimitesNbJoueurs != 255 && Contrats_DAO.RechercherLeNombreDeContratsDejaSignes(monEquipe.IdEquipe, periode.DateDebutSignature, periode.DateFin, 255) >= periode.LimitesNbJoueurs)
            {
                return false;   //Limites atteintes
            }

            //Verification des limites pour ce contrat
            if (periode.LimitesContratsPossibles == null || periode.TypesDeContratsSansLimites.Count > 0)
            {
                return true;   //Pas de limites
            }
            else if (periode.LimitesNbJoueurs == 255 ||
                (
                    periode.TypesDeContratsSansLimites != null && periode.TypesDeContratsSansLimites.Count > 0 ||
                    periode.LimitesContratsPossibles != null && periode.LimitesContratsPossibles.Where(u => u.Value > 0).Count() > 0
                )
            )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the date from which trades are open. If a trade window is open today, this is
        /// its signature start, which is already today or earlier. Otherwise it takes the first
        /// trade window in list order, or today when there is none or the competition is null.
        /// </summary>
        public static DateTime RechercherQuandLesTradesSerontAutorises(Competition competition)
        {
            if (competition != null)
            {
                PeriodeRecrutement periode = competition.Regles.ListePeriodesRecrutement.Where(u => u.DateDebutSignature <= Partie_Memoire.DateActuelle && u.DateFin > Partie_Memoire.DateActuelle && u.Trades == 1).FirstOrDefault();

                if (periode != null)
                {
                    return periode.DateDebutSignature;
                }
                else
                {
                    periode = competition.Regles.ListePeriodesRecrutement.Where(u => u.Trades == 1).FirstOrDefault();

                    if (periode != null)
                    {
                        // A trade window that has already ended is projected one year ahead on the
                        // assumption that windows repeat each season. Example: a window whose
                        // signature start was in January and which ended last month returns
                        // January of next year.
                        if (periode.DateFin < Partie_Memoire.DateActuelle)
                        {
                            return periode.DateDebutSignature.AddYears(1);
                        }
                        else
                        {
                            return periode.DateDebutSignature;
                        }
                    }
                    else
                    {
                        return Partie_Memoire.DateActuelle;
                    }
                }
            }
            else
            {
                return Partie_Memoire.DateActuelle;
            }
        }

        /// <summary>
        /// Works like the trade query but uses the negotiation start. It keeps only windows in
        /// which some signing is possible: no total cap, at least one unlimited type, or at least
        /// one type with a limit above 0.
        /// </summary>
        public static DateTime RechercherQuandLesSignaturesSerontAutorisees(Competition competition, EquipeClub equipe)
        {
            if (competition != null)
            {
                PeriodeRecrutement periode = competition.Regles.ListePeriodesRecrutement.Where(u => u.DateDebutSignature <= Partie_Memoire.DateActuelle && u.DateFin > Partie_Memoire.DateActuelle && (u.LimitesNbJoueurs == 255 || (u.TypesDeContratsSansLimites != null && u.TypesDeContratsSansLimites.Count > 0 || u.LimitesContratsPossibles != null && u.LimitesContratsPossibles.Where(v => v.Value > 0).Count() > 0))).FirstOrDefault();

                if (periode != null)
                {
                    //On vérifie qu'on ne dépasse pas les limites de cette période
                    if (periode.DateFin > Partie_Memoire.DateActuelle)
                    {
                        // A team that has already filled the current window's total cap gets no
                        // date here; control falls through to the search over all windows below.
                        int nbJoueursSignes = Contrats_DAO.RechercherLeNombreDeContratsDejaSignes(equipe.IdEquipe, periode.DateDebutSignature, periode.DateFin, 255);

                        if (periode.LimitesNbJoueurs == 255 || nbJoueursSignes < periode.LimitesNbJoueurs)
                        {
                            return periode.DateDebutNegociations;
                        }
                    }
                    else
                    {
                        return periode.DateDebutNegociations;
                    }
                }

                // This second search ignores dates and takes the first qualifying window in list
                // order.
                periode = competition.Regles.ListePeriodesRecrutement.Where(u => (u.LimitesNbJoueurs == 255 || (u.TypesDeContratsSansLimites != null && u.TypesDeContratsSansLimites.Count > 0 || u.LimitesContratsPossibles != null && u.LimitesContratsPossibles.Where(v => v.Value > 0).Count() > 0))).FirstOrDefault();

                if (periode != null)
                {
                    if (periode.DateFin < Partie_Memoire.DateActuelle)
                    {
                        return periode.DateDebutNegociations.AddYears(1);
                    }
                    else
                    {
                        return periode.DateDebutNegociations;
                    }
                }
                else
                {
                    return Partie_Memoire.DateActuelle;
                }
            }
            else
            {
                return Partie_Memoire.DateActuelle;
            }

        }

        /// <summary>
        /// Same pattern as the trade query but on windows with Renouvellement == 0, returning the
        /// negotiation start. Returning today means renewals are not restricted by any window.
        /// </summary>
        public static DateTime RechercherQuandLesRenouvellementsSerontAutorises(Competition competition)
        {
            if (competition != null)
            {
                PeriodeRecrutement periode = competition.Regles.ListePeriodesRecrutement.Where(u => u.DateDebutSignature <= Partie_Memoire.DateActuelle && u.DateFin > Partie_Memoire.DateActuelle && u.Renouvellement == 0).FirstOrDefault();

                if (periode != null)
                {
                    return periode.DateDebutNegociations;
                }
                else
                {
                    periode = competition.Regles.ListePeriodesRecrutement.Where(u => u.Renouvellement == 0).FirstOrDefault();

                    if (periode != null)
                    {
                        if (periode.DateFin < Partie_Memoire.DateActuelle)
                        {
                            return periode.DateDebutNegociations.AddYears(1);
                        }
                        else
                        {
                            return periode.DateDebutNegociations;
                        }
                    }
                    else
                    {
                        return Partie_Memoire.DateActuelle;
                    }
                }
            }
            else
            {
                return Partie_Memoire.DateActuelle;
            }
        }

        /// <summary>
        /// No window, or a window with Renouvellement at 0, allows renewal. The player argument is
        /// not read.
        /// </summary>
        public static bool EstCeQueJePeuxRenouvelerCeJoueur(Joueur _joueur, PeriodeRecrutement periode)
        {
            return periode == null || periode.Renouvellement == 0;
        }

        /// <summary>
        /// Builds the text shown for a window: optional dates, then the limits for TypePeriode 0,
        /// 10, 11 and 12, then the renewal and trade notes, each joined with a comma. Other period
        /// types get only the dates and the notes.
        /// </summary>
        public static string RechercherLaDescriptionDeLaPeriode(PeriodeRecrutement periodeRecrutement, bool afficher_dates = true)
        {
            StringBuilder chaine = new StringBuilder();

            if (afficher_dates)
            {
                // In the localized template, #d1 is replaced by the negotiation start and #d2 by
                // the end, both in short date format of the current culture.
                chaine.Append(LibLOCA.Localisation.GetStringFromResources("RECRUIT_DATES_STR").Replace("#d2", periodeRecrutement.DateFin.ToString("d", CultureInfo.CurrentCulture)).Replace("#d1", periodeRecrutement.DateDebutNegociations.ToString("d", CultureInfo.CurrentCulture)) + LibLOCA.Localisation.GetColon());
            }

            // The suffix picked by the competition's sex is appended to resource keys below to
            // choose gendered wording. A window with no competition id gets the plain keys.
            string femme = periodeRecrutement.IdCompetition > 0 ? LibSVC.Design.Design_SVC.RechercherStringSexe(Competitions_SVC.RechercherCompetitionParId(periodeRecrutement.IdCompetition).Sexe) : string.Empty;

            switch (periodeRecrutement.TypePeriode)
            {
                case 0:
                case 10:
                case 11:
                case 12:
                    // Only a window with neither a total cap nor a per-type map reads as fully
                    // unlimited. Every other case goes through AjouterLesLimites.
                    if (periodeRecrutement.LimitesNbJoueurs == 255)
                    {
                        if (periodeRecrutement.LimitesContratsPossibles == null)
                        {
                            chaine.Append(LibLOCA.Localisation.GetStringFromResources("RECRUIT_NO_LIMIT"));
                        }
                        else
                        {
                            AjouterLesLimites(ref chaine, femme, periodeRecrutement);
                        }
                    }
                    else
                    {
                        AjouterLesLimites(ref chaine, femme, periodeRecrutement);
                    }
                    break;
            }

            switch (periodeRecrutement.Renouvellement)
            {
                case 1:
                    chaine.Append(", " + LibLOCA.Localisation.GetStringFromResources("CONTRACT_LIMIT_RENEW_NOT_POSSIBLE"));
                    break;
            }

            switch (periodeRecrutement.Trades)
            {
                case 1:
                    chaine.Append(", " + LibLOCA.Localisation.GetStringFromResources("CONTRACT_LIMIT_TRADES"));
                    break;
            }

            return chaine.ToString();
        }

        /// <summary>
        /// Writes, in order: the unlimited types by name followed by a "no limit" label and the cap
        /// that applies to the others; or the total cap alone when there are no unlimited types.
        /// After that come the per-type limits. A cap of 1 uses the singular resource, 255 the "no
        /// limit" text, and any other value the plural resource with #nb replaced by the number.
        /// </summary>
        private static void AjouterLesLimites(ref StringBuilder retour, string femme, PeriodeRecrutement periodeRecrutement)
        {
            if (periodeRecrutement.TypesDeContratsSansLimites != null)
            {
                for (int j = 0; j < periodeRecrutement.TypesDeContratsSansLimites.Count; j++)
                {
                    retour.Append((j > 0 ? ", " : "") + LibSVC.Contrats.Contrats_SVC.RechercherLeNomDuTypeDeContrat(periodeRecrutement.TypesDeContratsSansLimites[j]));
                }
            }

            if (periodeRecrutement.TypesDeContratsSansLimites != null && periodeRecrutement.TypesDeContratsSansLimites.Count > 0)
            {
                retour.Append(" " + LibLOCA.Localisation.GetStringFromResources("RECRUIT_TYPE_CONTRACT_NO_LIMIT") + ", ");

                if (periodeRecrutement.LimitesNbJoueurs != 255)
                {
                    retour.Append(LibLOCA.Localisation.GetStringFromResources("CONTRACT_LIMIT_OTHER"));

                    if (periodeRecrutement.LimitesNbJoueurs == 1)
                    {
                        retour.Append(LibLOCA.Localisation.GetColon() + LibLOCA.Localisation.GetStringFromResources("CONTRACT_LIMIT_1" + femme));
                    }
                    else if (periodeRecrutement.LimitesNbJoueurs == 255)
                    {
                        retour.Append(LibLOCA.Localisation.GetColon() + LibLOCA.Localisation.GetStringFromResources("RECRUIT_TYPE_CONTRACT_NO_LIMIT"));
                    }
                    else
                    {
                        retour.Append(LibLOCA.Localisation.GetColon() + LibLOCA.Localisation.GetStringFromResources("CONTRACT_LIMIT_X" + femme).Replace("#nb", periodeRecrutement.LimitesNbJoueurs.ToString()));
                    }
                }
            }
            else
            {
                if (periodeRecrutement.LimitesNbJoueurs == 1)
                {
                    retour.Append(LibLOCA.Localisation.GetStringFromResources("CONTRACT_LIMIT_1" + femme));
                }
                else if (periodeRecrutement.LimitesNbJoueurs == 255)
                {
                    retour.Append(LibLOCA.Localisation.GetStringFromResources("RECRUIT_TYPE_CONTRACT_NO_LIMIT"));
                }
                else
                {
                    retour.Append(LibLOCA.Localisation.GetStringFromResources("CONTRACT_LIMIT_X" + femme).Replace("#nb", periodeRecrutement.LimitesNbJoueurs.ToString()));
                }
            }

            // The per-type limits are put in parentheses when unlimited types were written before
            // them, so they read as a detail of the "others" cap.
            if (periodeRecrutement.LimitesContratsPossibles != null && periodeRecrutement.LimitesContratsPossibles.Count > 0)
            {
                if (periodeRecrutement.TypesDeContratsSansLimites.Count > 0)
                {
                    retour.Append(" (");
                }

                // Types sharing a limit are grouped and the groups are listed from the highest
                // limit down. Example: {1:2, 2:2, 4:1} gives one group of limit 2 holding types 1
                // and 2, then one of limit 1 holding type 4, written as "name1, name2: …2…; name4:
                // …1…".
                var groupes = periodeRecrutement.LimitesContratsPossibles.GroupBy(u => u.Value).Select(u => new { NbJoueurs = u.Key, Liste = u.ToList() }).OrderByDescending(u => u.NbJoueurs).ToList();

                for (int i = 0; i < groupes.Count; i++)
                {
                    for (int j = 0; j < groupes[i].Liste.Count; j++)
                    {
                        retour.Append((j > 0 ? ", " : "") + LibSVC.Contrats.Contrats_SVC.RechercherLeNomDuTypeDeContrat(groupes[i].Liste[j].Key));
                    }

                    if (groupes[i].NbJoueurs == 1)
                    {
                        retour.Append(LibLOCA.Localisation.GetColon() + LibLOCA.Localisation.GetStringFromResources("CONTRACT_LIMIT_1" + femme));
                    }
                    else if (groupes[i].NbJoueurs == 255)
                    {
                        retour.Append(LibLOCA.Localisation.GetColon() + LibLOCA.Localisation.GetStringFromResources("RECRUIT_TYPE_CONTRACT_NO_LIMIT"));
                    }
                    else
                    {
                        retour.Append(LibLOCA.Localisation.GetColon() + LibLOCA.Localisation.GetStringFromResources("CONTRACT_LIMIT_X" + femme).Replace("#nb", groupes[i].NbJoueurs.ToString()));
                    }

                    if (i < groupes.Count - 1)
                    {
                        retour.Append("; ");
                    }
                }

                if (periodeRecrutement.TypesDeContratsSansLimites.Count > 0)
                {
                    retour.Append(")");
                }
            }
        }

        /// <summary>
        /// Builds the dated windows of every club competition inside one database transaction. The
        /// per-competition method logs and swallows its own exceptions, so one competition failing
        /// does not stop the others.
        /// </summary>
        public static void GenererLesPeriodesDeRecrutementExactes()
        {
            SQLiteTransaction tr = Connexion_Bdd.CommencerTransaction();
            try
            {
                List<CompetitionClub> liste = CompetitionsClubs_SVC.RechercherToutesLesCompetitions(false);

                for (int i = 0; i < liste.Count; i++)
                {
                    GenererLesPeriodesDeRecrutementExactesPourLaCompetition(liste[i]);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "PeriodesRecrutement_SVC > " + MethodInfoHelper.GetCurrentMethod(nameof(GenererLesPeriodesDeRecrutementExactes)));
            }
            finally
            {
                // The commit sits in the finally block, so it runs whether the loop finished or an
                // exception was logged.
                Connexion_Bdd.CommiterTransaction(tr);
            }
        }

        /// <summary>
        /// Turns the competition's theoretical windows into dated ones for the current season and
        /// the following one. Each new window gets the theoretical window's id, limits, renewal,
        /// trade and type values, with 255 in the slot after Renouvellement. New windows are added
        /// to the in-memory list and saved one by one.
        /// </summary>
        private static void GenererLesPeriodesDeRecrutementExactesPourLaCompetition(Competition competition)
        {
            try
            {
                // The first block of dates is built from the current game date, then the year is
                // moved forward so the block built below is for the following season. Each call
                // therefore leaves the competition with two seasons of windows.
                DateTime date_saison = Partie_Memoire.DateActuelle;
                List<PeriodeRecrutement> nouvellesPeriodesRecrutement = new List<PeriodeRecrutement>();

                if (competition.Regles.ListePeriodesRecrutement.Count == 0)
                {
                    for (int i = 0; i < competition.Regles.ListePeriodesRecrutementTheoriques.Count; i++)
                    {
                        DateTime date_debut_negociations = GetDateFromRules(competition.Regles.ListePeriodesRecrutementTheoriques[i].TypeDateDebutNegociations, competition.Regles.ListePeriodesRecrutementTheoriques[i].DateDebutNegociations, competition, date_saison);
                        DateTime date_debut_signature = GetDateFromRules(competition.Regles.ListePeriodesRecrutementTheoriques[i].TypeDateDebutSignature, competition.Regles.ListePeriodesRecrutementTheoriques[i].DateDebutSignature, competition, date_saison);
                        DateTime date_fin = GetDateFromRules(competition.Regles.ListePeriodesRecrutementTheoriques[i].TypeDateFin, competition.Regles.ListePeriodesRecrutementTheoriques[i].DateFin, competition, date_saison);

                        PeriodeRecrutement prt = new PeriodeRecrutement(competition.Id, competition.Regles.ListePeriodesRecrutementTheoriques[i].Id, date_debut_negociations, date_debut_signature, date_fin, competition.Regles.ListePeriodesRecrutementTheoriques[i].LimitesContratsPossibles, competition.Regles.ListePeriodesRecrutementTheoriques[i].TypesDeContratsSansLimites, competition.Regles.ListePeriodesRecrutementTheoriques[i].LimitesNbJoueurs, competition.Regles.ListePeriodesRecrutementTheoriques[i].Renouvellement, 255, competition.Regles.ListePeriodesRecrutementTheoriques[i].Trades, competition.Regles.ListePeriodesRecrutementTheoriques[i].TypePeriode);

                        nouvellesPeriodesRecrutement.Add(prt);
                    }
                }
                else
                {
                    //On met à jour la date des périodes existantes pour voir si le pays a changé les règles
                    //Et on enregistre en base parce qu'il n'y a que des périodes vides en date à l'instant
                    for (int i = 0; i < competition.Regles.ListePeriodesRecrutement.Count; i++)
                    {
                        PeriodeRecrutementTheorique theorique = competition.Regles.ListePeriodesRecrutementTheoriques.Where(u => u.Id == competition.Regles.ListePeriodesRecrutement[i].IdPeriodeTheorique).FirstOrDefault();

                        // Windows whose end is earlier than today are left untouched and are not
                        // saved again. A window whose theoretical rule no longer exists is also
                        // skipped.
                        if (theorique != null && competition.Regles.ListePeriodesRecrutement[i].DateFin >= date_saison)
                        {
                            // The dates of a window not over yet are recomputed from the current
                            // date; the windows of past seasons keep theirs.
                            competition.Regles.ListePeriodesRecrutement[i].DateDebutNegociations = GetDateFromRules(theorique.TypeDateDebutNegociations, theorique.DateDebutNegociations, competition, date_saison);
                            competition.Regles.ListePeriodesRecrutement[i].DateDebutSignature = GetDateFromRules(theorique.TypeDateDebutSignature, theorique.DateDebutSignature, competition, date_saison);
                            competition.Regles.ListePeriodesRecrutement[i].DateFin = GetDateFromRules(theorique.TypeDateFin, theorique.DateFin, competition, date_saison);

                            PeriodesRecrutement_DAO.PeristerPeriodeRecrutement(competition.Regles.ListePeriodesRecrutement[i]);
                        }
                    }
                }
                date_saison = date_saison.AddYears(1);

                // This block always runs. It adds one new exact window per theoretical rule for
                // date_saison, the following season.
                for (int i = 0; i < competition.Regles.ListePeriodesRecrutementTheoriques.Count; i++)
                {
                    DateTime date_debut_negociations = GetDateFromRules(competition.Regles.ListePeriodesRecrutementTheoriques[i].TypeDateDebutNegociations, competition.Regles.ListePeriodesRecrutementTheoriques[i].DateDebutNegociations, competition, date_saison);
                    DateTime date_debut_signature = GetDateFromRules(competition.Regles.ListePeriodesRecrutementTheoriques[i].TypeDateDebutSignature, competition.Regles.ListePeriodesRecrutementTheoriques[i].DateDebutSignature, competition, date_saison);
                    DateTime date_fin = GetDateFromRules(competition.Regles.ListePeriodesRecrutementTheoriques[i].TypeDateFin, competition.Regles.ListePeriodesRecrutementTheoriques[i].DateFin, competition, date_saison);

                    PeriodeRecrutement prt = new PeriodeRecrutement(competition.Id, competition.Regles.ListePeriodesRecrutementTheoriques[i].Id, date_debut_negociations, date_debut_signature, date_fin, competition.Regles.ListePeriodesRecrutementTheoriques[i].LimitesContratsPossibles, competition.Regles.ListePeriodesRecrutementTheoriques[i].TypesDeContratsSansLimites, competition.Regles.ListePeriodesRecrutementTheoriques[i].LimitesNbJoueurs, competition.Regles.ListePeriodesRecrutementTheoriques[i].Renouvellement, 255, competition.Regles.ListePeriodesRecrutementTheoriques[i].Trades, competition.Regles.ListePeriodesRecrutementTheoriques[i].TypePeriode);

                    nouvellesPeriodesRecrutement.Add(prt);
                }

                // New windows are only appended, never replacing earlier ones, so the in-memory
                // list and the database grow with each call.
                for (int i = 0; i < nouvellesPeriodesRecrutement.Count; i++)
                {
                    competition.Regles.ListePeriodesRecrutement.Add(nouvellesPeriodesRecrutement[i]);
                    PeriodesRecrutement_DAO.PeristerPeriodeRecrutement(nouvellesPeriodesRecrutement[i]);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "PeriodesRecrutement_SVC > " + MethodInfoHelper.GetCurrentMethod(nameof(GenererLesPeriodesDeRecrutementExactesPourLaCompetition)), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Turns one stored date rule into a date at midnight. When the field count is wrong, a
        /// number does not parse, no match is found or an exception is logged, it falls back to
        /// date_debut_saison, time of day included. Type 0 reads "day;month". Types 1 and 2 read
        /// three integers: the first two select a calendar match and the third is a day offset,
        /// added for type 1 and subtracted for type 2.
        /// </summary>
        private static DateTime GetDateFromRules(byte type_date, string dateRules, Competition competition, DateTime date_debut_saison)
        {
            try
            {
                switch (type_date)
                {
                    case 0:
                        {
                            string[] split = dateRules.Split(';');
                            if (split.Length == 2)
                            {
                                int DD = 0;
                                int MM = 0;

                                if (int.TryParse(split[0], out DD) && int.TryParse(split[1], out MM))
                                {
                                    // The season start's time of day is copied only so the
                                    // comparison with it is fair. It is dropped from the returned
                                    // value. An impossible day or month throws here and ends in
                                    // the fallback.
                                    DateTime dt = new DateTime(date_debut_saison.Year, MM, DD, date_debut_saison.Hour, date_debut_saison.Minute, date_debut_saison.Second);

                                    // A day and month already passed this year move to next year,
                                    // so the result is never before the season start. Example: a
                                    // rule of 15;7 with a season start on the first of August
                                    // gives the fifteenth of July of that year, which is earlier,
                                    // so the fifteenth of July of the next year is returned.
                                    if (dt < date_debut_saison)
                                    {
                                        dt = dt.AddYears(1);
                                    }

                                    return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
                                }
                            }
                        }
                        break;
                    case 1:
                        {
                            string[] split = dateRules.Split(';');
                            if (split.Length == 3)
                            {
                                int Jour = 0;
                                int Ordre = 0;
                                int Decalage = 0;

                                if (int.TryParse(split[0], out Ordre) && int.TryParse(split[1], out Jour) && int.TryParse(split[2], out Decalage))
                                {
                                    // When several matches fit, the latest one is used. Example:
                                    // the rule 2;5;3 takes the latest match found for the fields 2
                                    // and 5 and returns three days after it.
                                    CalendrierMatch match = Calendrier_SVC.RechercherMatchParChampionnat(competition.Id, Ordre, Jour).OrderByDescending(u => u.DateDuMatch).FirstOrDefault();

                                    if (match != null)
                                    {
                                        DateTime dt = match.DateDuMatch.AddDays(Decalage);

                                        return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
                                    }
                                }
                            }
                        }
                        break;
                    case 2:
                        {
                            string[] split = dateRules.Split(';');
                            if (split.Length == 3)
                            {
                                int Jour = 0;
                                int Ordre = 0;
                                int Decalage = 0;

                                // The fields are read into variables in a different order than in
                                // type 1, but split[0] is still passed as the second argument and
                                // split[1] as the third, as in type 1.
                                if (int.TryParse(split[0], out Jour) && int.TryParse(split[1], out Ordre) && int.TryParse(split[2], out Decalage))
                                {
                                    CalendrierMatch match = Calendrier_SVC.RechercherMatchParChampionnat(competition.Id, Jour, Ordre).OrderByDescending(u => u.DateDuMatch).FirstOrDefault();

                                    if (match != null)
                                    {
                                        // The offset is subtracted here. Example: 2;5;3 returns
                                        // three days before the latest matching match.
                                        DateTime dt = match.DateDuMatch.AddDays(-Decalage);

                                        return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "PeriodesRecrutement_SVC > " + MethodInfoHelper.GetCurrentMethod(nameof(GetDateFromRules)), Partie_Memoire.DateActuelle);
            }

            return date_debut_saison;
        }

        /// <summary>
        /// Loads each club competition's stored theoretical windows before the generator runs.
        /// Without this load, the generator's empty-list test would not see rules already in the
        /// database and would create them again.
        /// </summary>
        public static void GenererLesPeriodesDeRecrutementTheoriquesManquantes()
        {
            try
            {
                List<CompetitionClub> listeCompetitions = Championnats_DAO.RechercherToutesLesCompetitionsClubs();
                for (int i = 0; i < listeCompetitions.Count; i++)
                {
                    PeriodesRecrutement_DAO.ChargerLesPeriodesDeRecrutementTheoriquePourLaCompetition(listeCompetitions[i]);

                    GenererLesPeriodesDeRecrutementTheoriesManquantesPourLaCompetition(listeCompetitions[i]);
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "PeriodesRecrutement_SVC > " + MethodInfoHelper.GetCurrentMethod(nameof(GenererLesPeriodesDeRecrutementTheoriquesManquantes)), Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Creates default theoretical windows only for a competition that has none, has a country
        /// championship or a national player nationality set, and has CategorieAgeCalendrier 0.
        /// Other calendar categories get nothing. Both windows are stored as type-0 rules in
        /// "day;month" form, which is what GetDateFromRules expects.
        /// </summary>
        public static void GenererLesPeriodesDeRecrutementTheoriesManquantesPourLaCompetition(Competition competition)
        {
            try
            {
                if (competition.Regles.ListePeriodesRecrutementTheoriques.Count == 0)
                {
                    if (competition.ChampionnatPays > 0 || competition.Regles.NationaliteJoueursNationaux > 0)
                    {
                        switch (competition.CategorieAgeCalendrier)
                        {
                            case 0:
                                // The first window runs from the summer recruitment start constant
                                // to the winter recruitment end constant, with no per-type map, no
                                // unlimited types and 255 in the cap slot.
                                PeriodeRecrutementTheorique prtFemme = new PeriodeRecrutementTheorique(competition.Id, 0, Contrats_CONSTANTES.DateDebutRecrutementEstival.Day.ToString() + ";" + Contrats_CONSTANTES.DateDebutRecrutementEstival.Month.ToString(), 0, Contrats_CONSTANTES.DateDebutRecrutementEstival.Day.ToString() + ";" + Contrats_CONSTANTES.DateDebutRecrutementEstival.Month.ToString(), 0, Contrats_CONSTANTES.DateFinRecrutementHivernal.Day.ToString() + ";" + Contrats_CONSTANTES.DateFinRecrutementHivernal.Month.ToString(), null, new List<byte>(), 255, 0, 255, 0, 0);

                                List<byte> TypesDeContratsSansLimites = new List<byte>();
                                // Medical replacement contracts (type 3) are exempt from limits in
                                // the second window only when the competition sets a minimum
                                // replacement length between 1 and 254 weeks.
                                if (competition.Regles.DureeMinPigistesMedicauxEnSemaines != 255 && competition.Regles.DureeMinPigistesMedicauxEnSemaines > 0)
                                {
                                    TypesDeContratsSansLimites.Add(3);
                                }
                                // The second window runs from the winter recruitment start
                                // constant to 30;6. It differs from the first by a value of 2
                                // instead of 255 after the unlimited-types list.
                                PeriodeRecrutementTheorique prtFemmeBis = new PeriodeRecrutementTheorique(competition.Id, 0, Contrats_CONSTANTES.DateDebutRecrutementHivernal.Day.ToString() + ";" + Contrats_CONSTANTES.DateDebutRecrutementHivernal.Month.ToString(), 0, Contrats_CONSTANTES.DateDebutRecrutementHivernal.Day.ToString() + ";" + Contrats_CONSTANTES.DateDebutRecrutementHivernal.Month.ToString(), 0, "30;6", null, TypesDeContratsSansLimites, 2, 0, 255, 0, 0);

                                List<PeriodeRecrutementTheorique> periodesRecrutement = new List<PeriodeRecrutementTheorique>() { prtFemme, prtFemmeBis };

                                for (int i = 0; i < periodesRecrutement.Count; i++)
                                {
                                    competition.Regles.ListePeriodesRecrutementTheoriques.Add(periodesRecrutement[i]);
                                    PeriodesRecrutement_DAO.PeristerPeriodeRecrutement(periodesRecrutement[i]);
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "PeriodesRecrutement_SVC > " + MethodInfoHelper.GetCurrentMethod(nameof(GenererLesPeriodesDeRecrutementTheoriesManquantesPourLaCompetition)), Partie_Memoire.DateActuelle);
            }
        }
    }
}
