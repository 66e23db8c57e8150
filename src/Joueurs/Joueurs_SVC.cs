/*
 * Keeps the in-memory player list of Joueurs_Memoire and its id-to-index dictionary in step,
 * resolves players by id with a database fallback, and moves player ids in and out of club rosters
 * held by EquipesClubs_Memoire. On top of that lookup layer it picks random targets for trades and
 * club recruitment, runs the monthly and yearly language and affinity progression team by team,
 * and runs the daily player events (contract ends, birthdays, fatigue, injury returns) inside one
 * SQLite transaction, along with retirement and deletion. The remaining methods format values,
 * positions, height and weight according to the unit options, and turn a scouting report into a
 * level or potential rating measured against a competition's level bands. Most methods log
 * exceptions through Monitoring.Exception and return a default instead of rethrowing, so callers
 * see 0, null, false or a partial result on failure.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using LibCONSTANTES.Competitions.Clubs;
using LibDAO.Contrats;
using LibDAO.Geographie;
using LibDAO.Joueurs;
using LibLOCA;
using LibMEMOIRE.Equipes;
using LibMEMOIRE.Joueurs;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Contrats;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Nationales;
using LibMETIER.Geographie;
using LibMETIER.Humains.Affinites;
using LibMETIER.IHM;
using LibMETIER.Joueurs;
using LibMETIER.Joueurs.Blessures;
using LibMETIER.Joueurs.Morals;
using LibMETIER.Joueurs.Morals.Negatifs;
using LibMETIER.Persons;
using LibMETIER.Scouting;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Comparaisons;
using LibSVC.Contrats;
using LibSVC.Design;
using LibSVC.Devises;
using LibSVC.Entrainements;
using LibSVC.Equipes;
using LibSVC.Geographie;
using LibSVC.Humains;
using LibSVC.Messageries;
using LibSVC.Persons;
using LibSVC.Scouting;
using LibTRANSVERSE.Helper;
using UnityEngine;

namespace LibSVC.Joueurs
{
    /// <summary>
    /// All members are static and the class holds no state of its own apart from the name constant.
    /// Players live in Joueurs_Memoire.ListeJoueurs, rosters in EquipesClubs_Memoire.ListeEquipe,
    /// and the game date and random generator in Partie_Memoire.
    /// </summary>
    public class Joueurs_SVC
    {
        #region METHODES STATIQUES
        /// <summary>
        /// Put in front of the method name in every Monitoring.Exception context string, so log
        /// entries read "Joueurs_SVC &gt; method".
        /// </summary>
        private const string nomClasse = "Joueurs_SVC";

        /// <summary>
        /// Completes a freshly loaded player with his display-notes object, scouting report,
        /// interests and chosen national team, and returns the same instance. A null player is
        /// returned untouched. An exception part-way is logged and the partly filled player is
        /// still returned, so callers cannot tell a failure from a success.
        /// </summary>
        public static Joueur InstancierJoueur(Joueur jou, AfficherNotes affichageNotes, RapportScouting rapport, List<JoueurInteret> _interets = null)
        {
            try
            {
                if (jou != null)
                {
                    jou.AffichageNotes = affichageNotes;
                    jou.RapportSurLeJoueur = rapport;

                    // Only a non-retired player without notes gets a persisted AfficherNotes. Its
                    // team and player ids are set before AfficherNotes_SVC.Creer so that the
                    // stored record carries them.
                    if (jou.AffichageNotes == null && jou.EtatCivil.Retraite == 0)
                    {
                        jou.AffichageNotes = new AfficherNotes(false);

                        jou.AffichageNotes.IdEquipe = jou.EtatCivil.IdEquipe;
                        jou.AffichageNotes.IdJoueur = jou.EtatCivil.IdJoueur;

                        AfficherNotes_SVC.Creer(jou.AffichageNotes, jou);
                    }

                    // Only retired players reach this with null notes, and they get an in-memory
                    // object that is never stored; after this point AffichageNotes is never null.
                    if (jou.AffichageNotes == null)
                    {
                        jou.AffichageNotes = new AfficherNotes(false);
                    }

                    // This also runs for notes passed in by the caller, so a notes object carrying
                    // another team id is overwritten with the player's current IdEquipe.
                    jou.AffichageNotes.IdEquipe = jou.EtatCivil.IdEquipe;
                    jou.AffichageNotes.IdJoueur = jou.EtatCivil.IdJoueur;

                    // A caller loading many players can pass preloaded interests and avoid one
                    // Interets_Equipes_SVC lookup per player; null means they are looked up by
                    // player id.
                    if (_interets == null)
                        jou.Mental.ListeInterets = Interets_Equipes_SVC.RechercherTousLesInteretsDUnJoueur(jou.EtatCivil.IdJoueur);
                    else
                        jou.Mental.ListeInterets = _interets;
                    
                    // A chosen country id of 0 means no choice yet, and EquipeNationaleChoisie
                    // then keeps whatever value it already had.
                    if (jou.EtatCivil.IdPaysSelectionChoisie > 0)
                        jou.EtatCivil.EquipeNationaleChoisie = Equipes.EquipesNationales_SVC.RechercherEquipeNationaleIdParPays(jou.EtatCivil.IdPaysSelectionChoisie, jou.EtatCivil.Sexe);
                }
            }
            catch (Exception err)
            {
                // Every catch in this class logs the exception with the current game date and the
                // "class > method" context.
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("InstancierJoueur"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            return jou;
        }
        
        /// <summary>
        /// Rebuilds CorrespondanceIdJoueurs from the current list and drops roster ids that no
        /// longer resolve. It must run after anything nulls a slot in ListeJoueurs, as
        /// SupprimerUnJoueur does, and RechercherJoueurParId calls it whenever a stored index no
        /// longer matches.
        /// </summary>
        public static void CreateHastable()
        {
            try
            {
                // Null slots are removed first, which shifts later players down. Every index
                // stored in the dictionary before this call therefore becomes stale, so the
                // dictionary is cleared and refilled from the compacted list.
                Joueurs_Memoire.ListeJoueurs.RemoveAll(u => u == null);

                Joueurs_Memoire.CorrespondanceIdJoueurs.Clear();

                for (int i = 0; i < Joueurs_Memoire.ListeJoueurs.Count; i++)
                {
                    // When two entries share an id, the lowest index wins and the later duplicate
                    // cannot be reached through the dictionary.
                    if (!Joueurs_Memoire.CorrespondanceIdJoueurs.ContainsKey(Joueurs_Memoire.ListeJoueurs[i].EtatCivil.IdJoueur))
                        Joueurs_Memoire.CorrespondanceIdJoueurs.Add(Joueurs_Memoire.ListeJoueurs[i].EtatCivil.IdJoueur, i);
                }

                // Any club roster id with no player in memory is removed here, so afterwards every
                // id in a club roster resolves through the dictionary.
                for (int j = 0; j < EquipesClubs_Memoire.ListeEquipe.Count; j++)
                {
                    for (int i = 0; i < EquipesClubs_Memoire.ListeEquipe[j].ListeJoueurs.Count; i++)
                    {
                        if (!Joueurs_Memoire.CorrespondanceIdJoueurs.ContainsKey(EquipesClubs_Memoire.ListeEquipe[j].ListeJoueurs[i]))
                        {
                            // Stepping i back after RemoveAt stops the element that slid into
                            // position i from being skipped. For roster [5, 9, 7] with 9 missing,
                            // 9 is removed at i = 1, i returns to 0, and the next pass checks 7 at
                            // index 1.
                            EquipesClubs_Memoire.ListeEquipe[j].ListeJoueurs.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreateHastable"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Puts an active player on club idt's roster: it removes his id from the roster at
        /// ListeEquipe[0], appends it to the target roster and sets IdEquipe in memory only;
        /// UpdateTeamId is what persists the team. Retired players are ignored. The target roster
        /// is not checked for the id, so calling twice adds it twice.
        /// </summary>
        public static void AjouterJoueurDansEquipe(int idt, Joueur joueur)
        {
            try
            {
                if (joueur.EtatCivil.Retraite == 0)
                {
                    // List.Remove returns false when the id is absent, so the empty catch only
                    // absorbs a failed cast or an empty ListeEquipe; the move continues either
                    // way.
                    try
                    {
                        ((EquipeClub)EquipesClubs_Memoire.ListeEquipe[0]).ListeJoueurs.Remove(joueur.EtatCivil.IdJoueur);
                    }
                    catch { }

                    // If idt does not resolve to an EquipeClub, the cast gives null, the Add
                    // throws and is logged, and the player's IdEquipe stays as it was.
                    EquipeClub equipeClub = EquipesClubs_SVC.RechercherEquipeParId(idt) as EquipeClub;
                    equipeClub.ListeJoueurs.Add(joueur.EtatCivil.IdJoueur);
                    joueur.EtatCivil.IdEquipe = idt;

                    // Foreign-player counts are refreshed only for a real club; team id 0 is not
                    // counted.
                    if (idt > 0)
                        EquipesClubs_SVC.UpdateNbEtrangers(equipeClub);
                }
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterJoueurDansEquipe"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Works on any Equipe type found by id, and an unknown id does nothing. Only the team's
        /// list changes, not the player's own IdEquipeDisposition, and a repeated call adds the id
        /// again.
        /// </summary>
        public static void AjouterJoueurADispositionDansEquipe(Joueur joueur, int id_equipe)
        {
            try
            {                
                Equipe equipe = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(id_equipe);
                if (equipe != null)
                {
                    equipe.ListeJoueursADisposition.Add(joueur.EtatCivil.IdJoueur);
                }
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterJoueurADispositionDansEquipe"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Unlike AjouterJoueurDansEquipe, this neither removes the id from ListeEquipe[0] nor
        /// checks retirement. The roster Add runs before the player is dereferenced, so a failed
        /// player lookup still leaves the id on the roster.
        /// </summary>
        public static void AjouterEspoirDansEquipe(int idt, int idj)
        {
            try
            {
                Joueur joueur = RechercherJoueurParId(idj);

                ((EquipeClub)EquipesClubs_SVC.RechercherEquipeParId(idt)).ListeJoueurs.Add(idj);
                // The team is looked up a second time and its own IdEquipe is copied, which equals
                // idt whenever the lookup succeeds.
                joueur.EtatCivil.IdEquipe = ((EquipeClub)EquipesClubs_SVC.RechercherEquipeParId(idt)).IdEquipe;
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterEspoirDansEquipe"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// These four name generators pass nationality and sex straight to Joueurs_DAO; nothing is
        /// cached or filtered here.
        /// </summary>
        public static string rechercherUnPrenomAuHasard(int id_nationalite, byte sexe)
        {
            return Joueurs_DAO.rechercherUnPrenomAuHasard(id_nationalite, sexe);
        }

        public static List<string> rechercherListePrenomAuHasard(int id_nationalite, byte sexe)
        {
            return Joueurs_DAO.rechercherListePrenomAuHasard(id_nationalite, sexe);
        }

        public static string rechercherUnNomAuHasard(int id_nationalite, byte sexe)
        {
            return Joueurs_DAO.rechercherUnNomAuHasard(id_nationalite, sexe);
        }

        public static List<string> rechercherListeNomAuHasard(int id_nationalite, byte sexe)
        {
            return Joueurs_DAO.rechercherListeNomAuHasard(id_nationalite, sexe);
        }

        /// <summary>
        /// Each single-field getter below resolves the player through RechercherJoueurParId, which
        /// can yield null. An unknown id therefore surfaces as a NullReferenceException in the
        /// caller instead of a default value.
        /// </summary>
        public static byte RechercherSexeJoueur(int id_joueur)
        {
            return RechercherJoueurParId(id_joueur).EtatCivil.Sexe;
        }

        public static int RechercherEquipeIdJoueur(int id_joueur)
        {
            return RechercherJoueurParId(id_joueur).EtatCivil.IdEquipe;
        }

        public static string RechercherNomCompletJoueur(int id_joueur)
        {
            return RechercherJoueurParId(id_joueur).EtatCivil.NomComplet;
        }

        public static string RechercherNomCourtJoueur(int id_joueur)
        {
            return RechercherJoueurParId(id_joueur).EtatCivil.NomCourt;
        }

        public static string RechercherNomJoueur(int id_joueur)
        {
            return RechercherJoueurParId(id_joueur).EtatCivil.Joueur_nom;
        }

        public static JoueurEtatCivil RechercherJoueurEtatCivil(int id_joueur)
        {
            return RechercherJoueurParId(id_joueur).EtatCivil;
        }

        /// <summary>
        /// Returns the player's whole EtatDuJoueur object, not a single moral figure.
        /// </summary>
        public static JoueurEtat RechercherJoueurMoral(int idj)
        {
            return RechercherJoueurParId(idj).EtatDuJoueur;
        }

        public static JoueurAptitudes RechercherJoueurAptitudes(int id_joueur)
        {
            return RechercherJoueurParId(id_joueur).Aptitudes;
        }

        /// <summary>
        /// Answered by Joueurs_DAO directly, not from memory.
        /// </summary>
        public static int RechercherCountStatJoueurMoyenne(int idj, int id_equipe)
        {
            return Joueurs_DAO.RechercherCountStatJoueurMoyenne(idj, id_equipe);
        }
        
        /// <summary>
        /// Reads the player from the database as of the current game date, then completes him
        /// through InstancierJoueur with notes from the DAO, no scouting report and interests
        /// looked up by id. The result is not added to Joueurs_Memoire, so each call for an id that
        /// is not in memory loads it again.
        /// </summary>
        public static Joueur RechercherJoueurCompletFromDatabase(int idj)
        {
            return Joueurs_SVC.InstancierJoueur(Joueurs_DAO.RechercherJoueurComplet(idj, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle),
                Joueurs_DAO.RechercherAffichagesNotes(idj, 0),
                null, null);
        }

        /// <summary>
        /// The dictionary maps an id to a position in ListeJoueurs; an id missing from it is loaded
        /// from the database without being cached. Any exception, including one from the database
        /// path, is swallowed and gives null.
        /// </summary>
        public static Joueur RechercherJoueurParId(int idj)
        {
            try
            {
                if (Joueurs_Memoire.CorrespondanceIdJoueurs.ContainsKey(idj))
                {
                    int i = Convert.ToInt32(Joueurs_Memoire.CorrespondanceIdJoueurs[idj]);
                    // The stored index is trusted only if it is in range, the slot is not null and
                    // the slot holds this id; otherwise the list has changed since the last
                    // rebuild. For example, if player 830 was stored at 12 but a null slot before
                    // it was removed, slot 12 now holds someone else, and the rebuild maps 830 to
                    // 11.
                    if (i >= Joueurs_Memoire.ListeJoueurs.Count || Joueurs_Memoire.ListeJoueurs[i] == null || Joueurs_Memoire.ListeJoueurs[i].EtatCivil.IdJoueur != idj)
                    {
                        CreateHastable();
                        // An id still unknown after the rebuild means the player is no longer in
                        // memory, such as a deleted player whose null slot was compacted away, so
                        // the database copy is returned instead.
                        if (!Joueurs_Memoire.CorrespondanceIdJoueurs.ContainsKey(idj))
                            return RechercherJoueurCompletFromDatabase(idj);
                        i = Convert.ToInt32(Joueurs_Memoire.CorrespondanceIdJoueurs[idj]);
                    }
                    return Joueurs_Memoire.ListeJoueurs[i];
                }
                else
                    return RechercherJoueurCompletFromDatabase(idj);
            }
            catch
            {
                return null;
            }
        }

        public static JoueurMental RechercherJoueurMental(int idj)
        {
            return RechercherJoueurParId(idj).Mental;
        }

        public static AfficherNotes RechercherAffichageNotes(int idj)
        {
            return RechercherJoueurParId(idj).AffichageNotes;
        }

        /// <summary>
        /// Reads Aptitudes.Moyenne, which is a separate field from the EtatCivil.Moyenne used by
        /// several filters in this class.
        /// </summary>
        public static double RechercherJoueurMoyenne(int idj)
        {
            return RechercherJoueurParId(idj).Aptitudes.Moyenne;
        }

        /// <summary>
        /// Returns a new list holding the same Joueur instances, null slots included. Changing a
        /// player through it changes memory, but adding or removing entries does not touch
        /// ListeJoueurs.
        /// </summary>
        public static List<Joueur> RechercherTousLesJoueurs()
        {
            List<Joueur> list = new List<Joueur>();

            for (int i = 0; i < Joueurs_Memoire.ListeJoueurs.Count; i++)
            {
                list.Add(Joueurs_Memoire.ListeJoueurs[i]);
            }

            return list;
        }

        /// <summary>
        /// Every status other than SainEtSauf counts. Entries are read without a null check, so the
        /// list must have no null slots, as is the case after CreateHastable.
        /// </summary>
        public static List<Joueur> RechercherTousLesJoueursBlesses()
        {
            List<Joueur> list = new List<Joueur>();

            for (int i = 0; i < Joueurs_Memoire.ListeJoueurs.Count; i++)
            {
                if (Joueurs_Memoire.ListeJoueurs[i].Blesse != (byte)Joueur.StatutBlessure.SainEtSauf)
                    list.Add(Joueurs_Memoire.ListeJoueurs[i]);
            }

            return list;
        }

        /// <summary>
        /// A player qualifies if he has the right sex, no club or international retirement, and
        /// either a recorded choice of this country or no choice yet plus a first or second
        /// nationality that the country contains. A player who already chose another country is
        /// excluded even when his nationality matches.
        /// </summary>
        public static List<Joueur> RechercherTousLesJoueursQuiPeuventJouerPourLePays(int id_pays, byte sexe)
        {
            Pays pays = Pays_SVC.RechercherPaysParId(id_pays);
            List<Joueur> list = new List<Joueur>(Joueurs_Memoire.ListeJoueurs.Where(u => u.EtatCivil.Sexe == sexe && u.EtatCivil.Retraite == 0 && u.EtatCivil.RetraiteInternationale == 0 && (u.EtatCivil.IdPaysSelectionChoisie == id_pays || (u.EtatCivil.IdPaysSelectionChoisie == 0 && (pays.EstCeQueLaNationaliteEstContenue(u.EtatCivil.Nationalite) || pays.EstCeQueLaNationaliteEstContenue(u.EtatCivil.Nationalite_bis))))).ToList());

            return list;
        }

        /// <summary>
        /// Builds the ids of non-null, non-retired players in memory order; the recruitment search
        /// uses it as its pool of transfer and loan candidates.
        /// </summary>
        public static List<int> RechercherIdTousLesJoueurs(bool bdd)
        {
            List<int> list = new List<int>();

            for (int i = 0; i < Joueurs_Memoire.ListeJoueurs.Count; i++)
            {
                if (Joueurs_Memoire.ListeJoueurs[i] != null && Joueurs_Memoire.ListeJoueurs[i].EtatCivil.Retraite == 0)
                    list.Add(Joueurs_Memoire.ListeJoueurs[i].EtatCivil.IdJoueur);
            }

            return list;
        }

        /// <summary>
        /// Counts slots, so retired players and any null slot are included.
        /// </summary>
        public static int RechercherCountJoueurs()
        {
            return Joueurs_Memoire.ListeJoueurs.Count;
        }

        /// <summary>
        /// A player counts when his club has a positive championship id that Competitions_SVC
        /// reports as playable. Free agents and clubs outside any championship are left out.
        /// </summary>
        public static List<Joueur> RechercherTousLesJoueursJouables(bool bdd)
        {
            List<Joueur> list = new List<Joueur>();

            int i_champ = 0;

            for (int i = 0; i < Joueurs_Memoire.ListeJoueurs.Count; i++)
            {
                if (Joueurs_Memoire.ListeJoueurs[i].EtatCivil.IdEquipe > 0)
                {
                    int id_champ = Equipes.EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(Joueurs_Memoire.ListeJoueurs[i].EtatCivil.IdEquipe);
                    i_champ = id_champ;
                    if (id_champ > 0 && Competitions_SVC.EstCeQueLeChampionnatEstJouable(i_champ))
                    {
                        list.Add(Joueurs_Memoire.ListeJoueurs[i]);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the non-retired players whose Statut is 1, in memory order.
        /// </summary>
        public static List<Joueur> RechercherTousLesJoueursJeunes()
        {
            var joueurs = new List<Joueur>(Joueurs_Memoire.ListeJoueurs.Where(u => u.Statut == 1 && u.EtatCivil.Retraite == 0));
            return joueurs;
        }

        /// <summary>
        /// Candidates are non-retired players with Statut 0 who either have no team or appear among
        /// the contracts Contrats_DAO returns for the date three months after the current game
        /// date. Item1 of each tuple is read as the player id.
        /// </summary>
        public static List<Joueur> RechercherTousLesJoueursLibresEtFinissant()
        {
            var joueursAvecContratFinissant = Contrats_DAO.RechercherDateFinDesContrats(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddMonths(3)).Select(u => u.Item1).ToList();

            var joueurs = new List<Joueur>(Joueurs_Memoire.ListeJoueurs.Where(u => u.Statut == 0 && u.EtatCivil.Retraite == 0 && (u.EtatCivil.IdEquipe == 0 || joueursAvecContratFinissant.Contains(u.EtatCivil.IdJoueur))).ToList());
            return joueurs;
        }

        public static List<Joueur> RechercherTousLesJoueursJeunesPourLeRecrutement(int age_min, int age_max, byte sexe, int nationalite)
        {
            List<Joueur> list = new List<Joueur>();
            return list;
        }

        /// <summary>
        /// Returns teamless players of the given sex who have no signed contract, ordered by
        /// EtatCivil.Moyenne from highest to lowest. One Contrats_SVC lookup is made per teamless
        /// player.
        /// </summary>
        public static List<Joueur> RechercherTousLesJoueursPourLeRecrutementNonJouable(byte sexe)
        {
            List<Joueur> list = new List<Joueur>();

            for (int i = 0; i < Joueurs_Memoire.ListeJoueurs.Count; i++)
            {
                if (Joueurs_Memoire.ListeJoueurs[i].EtatCivil.IdEquipe == 0 && Joueurs_Memoire.ListeJoueurs[i].EtatCivil.Sexe == sexe && Contrats_SVC.rechercherContratSigneJoueur(Joueurs_Memoire.ListeJoueurs[i].EtatCivil.IdJoueur) == null)
                {
                    list.Add(Joueurs_Memoire.ListeJoueurs[i]);
                }
            }

            list = list.OrderByDescending(u => u.EtatCivil.Moyenne).ToList();

            return list;
        }

        /// <summary>
        /// Finds the team's weak positions and asks RechercherJoueurHasardPourTradeSelonPoste for a
        /// random better player from championship 44, returning that id or 0. The roster is sorted
        /// in place, so the team's own ListeJoueurs is reordered by this call.
        /// </summary>
        public static int RechercherJoueurHasardPourTrade(EquipeClub equipe)
        {
            try
            {
                System.Random rand = LibMEMOIRE.Partie.Partie_Memoire.random;

                equipe.ListeJoueurs.Sort(ComparaisonJoueurs.TrierJoueursIntParMoyenneDesc);

                // Indices 1 to 5 hold one value per position and index 0 is never used. A value of
                // -1 marks a covered position; any other value is the best average found there so
                // far.
                double[] poste = new double[6];

                // Each of the three best players marks as covered the first position, counting
                // from 1 upward, where he is rated 100. A best player rated 100 at positions 1 and
                // 2 covers only position 1. A roster with fewer than three players throws here,
                // which is logged, and the method returns 0.
                for (int i = 0; i < 3; i++)
                {
                    int[] p = RechercherJoueurAptitudes(equipe.ListeJoueurs[i]).Poste;
                    if (p[1] == 100)
                        poste[1] = -1;
                    else if (p[2] == 100)
                        poste[2] = -1;
                    else if (p[3] == 100)
                        poste[3] = -1;
                    else if (p[4] == 100)
                        poste[4] = -1;
                    else if (p[5] == 100)
                        poste[5] = -1;
                }

                // For the remaining players, the first uncovered position where a player is rated
                // 100 and beats the current value takes his average. The else-if chain lets each
                // player raise at most one position, and a position nobody fills stays at 0.
                for (int i = 3; i < equipe.ListeJoueurs.Count; i++)
                {
                    JoueurAptitudes ja = RechercherJoueurAptitudes(equipe.ListeJoueurs[i]);
                    int[] p = ja.Poste;

                    if (poste[1] >= 0 && p[1] == 100 && ja.Moyenne > poste[1])
                        poste[1] = ja.Moyenne;
                    else if (poste[2] >= 0 && p[2] == 100 && ja.Moyenne > poste[2])
                        poste[2] = ja.Moyenne;
                    else if (poste[3] >= 0 && p[3] == 100 && ja.Moyenne > poste[3])
                        poste[3] = ja.Moyenne;
                    else if (poste[4] >= 0 && p[4] == 100 && ja.Moyenne > poste[4])
                        poste[4] = ja.Moyenne;
                    else if (poste[5] >= 0 && p[5] == 100 && ja.Moyenne > poste[5])
                        poste[5] = ja.Moyenne;
                }

                return RechercherJoueurHasardPourTradeSelonPoste(poste, rand, equipe.IdEquipe);
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherJoueurHasardPourTrade"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                return 0;
            }
        }

        /// <summary>
        /// Returns the id of a random championship 44 player who is on another team listed in the
        /// IDT_EQUIPES constant and is rated 100 at an uncovered position, with EtatCivil.Moyenne
        /// more than 0.5 above that position's value. With poste[3] at 11.2, a candidate rated 100
        /// as ailier needs more than 11.7; with poste[3] at 0, he needs more than 0.5.
        /// </summary>
        private static int RechercherJoueurHasardPourTradeSelonPoste(double[] poste, System.Random q, int id_equipe)
        {
            try
            {
                // Ordering by a fresh random number per element shuffles the candidates, and
                // FirstOrDefault gives 0 when none qualifies.
                int id = RechercherJoueursChampionnat(44).
                    Where(i => (i.EtatCivil.IdEquipe != id_equipe && NBA_CONSTANTES.IDT_EQUIPES.Contains(i.EtatCivil.IdEquipe)) &&
                    (
                        (poste[1] > -1 && i.Aptitudes.Aptitude_meneur == 100 && i.EtatCivil.Moyenne > poste[1] + 0.5) || 
                        (poste[2] > -1 && i.Aptitudes.Aptitude_arriere == 100 && i.EtatCivil.Moyenne > poste[2] + 0.5) ||
                        (poste[3] > -1 && i.Aptitudes.Aptitude_ailier == 100 && i.EtatCivil.Moyenne > poste[3] + 0.5) ||
                        (poste[4] > -1 && i.Aptitudes.Aptitude_interieur == 100 && i.EtatCivil.Moyenne > poste[4] + 0.5) ||
                        (poste[5] > -1 && i.Aptitudes.Aptitude_pivot == 100 && i.EtatCivil.Moyenne > poste[5] + 0.5)
                    )).
                    OrderBy(i => q.Next()).Select(i => i.EtatCivil.IdJoueur).FirstOrDefault();

                // Any non-positive id, including the 0 of an empty result, is returned as 0.
                if (id > 0)
                    return id;
                else
                    return 0;
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherJoueurHasardPourTradeSelonPoste"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                return 0;
            }
        }

        /// <summary>
        /// Concatenates the rosters of all teams in the competition, each already sorted by
        /// RechercherJoueursEquipe. An unknown competition id throws to the caller.
        /// </summary>
        private static List<Joueur> RechercherJoueursChampionnat(int id_championnat)
        {
            List<Joueur> list = new List<Joueur>();

            CompetitionClub competition = LibSVC.Competitions.Clubs.CompetitionsClubs_SVC.RechercherCompetitionParId(id_championnat);
            for (int i = 0; i < competition.ListEquipes.Count; i++)
            {
                list.AddRange(RechercherJoueursEquipe(competition.ListEquipes[i]));
            }

            return list;
        }

        /// <summary>
        /// Walks a pool of player ids from a random start and returns the first that passes the
        /// filters, or 0. It uses transfer mode when transfert_chance is 1, loan mode when the loan
        /// draw succeeds, and otherwise free-agent mode over the roster of team 0. At most 30 +
        /// ChienMax players are examined, and every attempt widens the value window.
        /// </summary>
        public static int RechercherJoueurHasardPourRecrutement(int idt, int[] Poste, long valmin, long valmax, int ChienMax, int pret_chance, int transfert_chance, int type_joueur)
        {
            int j = 0;
            int l = 0;
            try
            {
                System.Random rand = LibMEMOIRE.Partie.Partie_Memoire.random;

                bool trouv = false;

                // Only the exact value 1 selects transfer mode, and transfer mode takes priority
                // over a successful loan draw.
                bool transfert = transfert_chance == 1;

                bool pret = false;
                // Each draw hits one value out of 40, 25 or 15, so pret_chance 1, 2 and 3 give a
                // 1/40, 1/25 and 1/15 chance of loan mode. Any other value never allows a loan.
                switch (pret_chance)
                {
                    case 1:
                        {
                            if (rand.Next(0, 40) == 1)
                                pret = true;
                            break;
                        }
                    case 2:
                        {
                            if (rand.Next(0, 25) == 1)
                                pret = true;
                            break;
                        }
                    case 3:
                        {
                            if (rand.Next(0, 15) == 1)
                                pret = true;
                            break;
                        }
                    default:
                        break;
                }

                // Loans are only possible from July to November inclusive; in any other month the
                // draw above is discarded.
                if (LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Month < 7 || LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Month > 11)
                    pret = false;
               

                EquipeClub equipe = EquipesClubs_SVC.RechercherEquipeParId(idt);

                // The reference country is the championship's country when the club plays in one,
                // and the club's own country otherwise. A candidate's nationality must equal it
                // once the foreign quota is full.
                int pays = 1;
                if (equipe.ChampionnatId > 0)
                    pays = ((Competition)Competitions.Clubs.CompetitionsClubs_SVC.RechercherCompetitionParId(equipe.ChampionnatId)).ChampionnatPays;
                else
                    pays = ((Equipe)equipe).PaysId;


                // A club without a championship keeps this default Competition, and the quota
                // limits below are read from it.
                Competition cp = new Competition();
                if (equipe.ChampionnatId > 0)
                    cp = Competitions.Competitions_SVC.RechercherCompetitionParId(equipe.ChampionnatId);

                bool pasEtranger = true;
                bool pasUsa = true;

                // Clubs of championship 44 skip the quota check. For other clubs, reaching the
                // foreign limit clears both flags, so only players of the reference nationality
                // are accepted and nationality 2 is refused; otherwise, reaching the NbUSA limit
                // only refuses nationality 2.
                if (equipe.ChampionnatId != 44)
                {
                    if (equipe.NbEtrangers >= CompetitionsClubs_SVC.RechercherEtrangerMax(cp))
                    {
                        pasEtranger = false;
                        pasUsa = false;
                    }
                    else if (equipe.NbUSA >= Competitions.Clubs.CompetitionsClubs_SVC.RechercherUSAMax(cp))
                        pasUsa = false;
                }

                int randomnumber2 = 0;

                List<int> list = new List<int>();

                Joueur per = null;

                // The bitwise | evaluates both flags, which makes no difference here since both
                // are plain bools. Transfer and loan searches use all active players; free-agent
                // searches use the roster list of team 0.
                if (pret | transfert)
                {
                    list = RechercherIdTousLesJoueurs(false);

                    randomnumber2 = rand.Next(0, list.Count);
                }
                else
                {
                    // This is the team's own list, not a copy, so the search reads the current
                    // roster of team 0 directly.
                    list = RechercherJoueursIdEquipe(0);

                    randomnumber2 = rand.Next(0, list.Count);
                }

                int it = randomnumber2;

                try
                {
                    // Each pass raises l and moves valmin down and valmax up by 364000, whether or
                    // not a player was found. A window of 1,000,000 to 2,000,000 becomes 636,000
                    // to 2,364,000 after one pass and 272,000 to 2,728,000 after two. This
                    // overload has no empty-pool check, so an empty list makes the first index
                    // throw, and the exception is logged.
                    for (; !trouv && l < 30 + ChienMax; l++, valmin -= 364000, valmax += 364000)
                    {
                        if (transfert)
                        {
                            per = RechercherJoueurParId(list[it]);
                            try
                            {
                                int[] posteP = per.Aptitudes.Poste;
                                if (per != null)
                                {
                                    if (pasEtranger
                                            || (!pasEtranger
                                                && pays == per.EtatCivil.Nationalite)
                                    )
                                    {
                                        if (per.Statut == 0)
                                        {
                                            if (pasUsa
                                                    || (!pasUsa
                                                        && per.EtatCivil.Nationalite != 2)
                                            )
                                            {
                                                // A transfer target must be at a club outside
                                                // championship 44, have injury status 1 or lower,
                                                // and have a value inside the window. His rating at
                                                // each of positions 1 to 5 must be at least the
                                                // required Poste value, and he must not be retired
                                                // or currently out on loan.
                                                if (per.EtatCivil.IdEquipe > 0
                                                    && Equipes.EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(per.EtatCivil.IdEquipe) != 44
                                                    && per.Blesse <= 1
                                                    && per.Aptitudes.Valeur >= valmin
                                                    && per.Aptitudes.Valeur <= valmax
                                                    && posteP[1] >= Poste[1]
                                                    && posteP[2] >= Poste[2]
                                                    && posteP[3] >= Poste[3]
                                                    && posteP[4] >= Poste[4]
                                                    && posteP[5] >= Poste[5]
                                                    && per.EtatCivil.Retraite == 0
                                                    && !Pret_SVC.IsJoueurPrete(per.EtatCivil.IdEquipe, per.EtatCivil.IdJoueur)
                                                )
                                                {
                                                    // The continue skips the index step; the loop then
                                                    // ends because trouv is true, and the id is
                                                    // returned.
                                                    j = per.EtatCivil.IdJoueur;
                                                    trouv = true;
                                                    continue;

                                                }
                                            }
                                        }
                                    }
                                }
                                // Transfer and loan modes jump a random 1 to Count-1 places, and
                                // restart at 0 when they pass the end rather than wrapping by
                                // modulo. With 10 ids, a jump of 5 from index 8 gives 13, which
                                // becomes 0.
                                it += rand.Next(1, list.Count);
                                if (it >= list.Count)
                                    it = 0;
                            }
                            catch (Exception err)
                            {
                                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherJoueurHasardPourRecrutement"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                            }
                        }
                        else if (pret)
                        {
                            per = RechercherJoueurParId(list[it]);

                            try
                            {
                                // A loan ignores the value window and instead needs
                                // EtatCivil.Moyenne within [team average - 0.5, team average + 2).
                                // With a team average of 11 that is 10.5 inclusive to 13
                                // exclusive. The team average is recomputed on every attempt.
                                double highestMoy = EquipesClubs_SVC.GetMoyenneEquipe(idt);
                                int[] posteP = per.Aptitudes.Poste;
                                if (per != null)
                                {
                                    if (pasEtranger
                                            || (!pasEtranger
                                                && pays == per.EtatCivil.Nationalite)
                                    )
                                    {
                                        if (per.Statut == 0)
                                        {
                                            if (pasUsa
                                                    || (!pasUsa
                                                        && per.EtatCivil.Nationalite != 2)
                                            )
                                            {
                                                if (per.EtatCivil.IdEquipe > 0
                                                    && Equipes.EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(per.EtatCivil.IdEquipe) != 44
                                                    && per.EtatCivil.Moyenne >= highestMoy - 0.5
                                                    && per.EtatCivil.Moyenne < highestMoy + 2
                                                    && per.Blesse <= 1
                                                    && posteP[1] >= Poste[1]
                                                    && posteP[2] >= Poste[2]
                                                    && posteP[3] >= Poste[3]
                                                    && posteP[4] >= Poste[4]
                                                    && posteP[5] >= Poste[5]
                                                    && per.EtatCivil.Retraite == 0
                                                    && !Pret_SVC.IsJoueurPrete(per.EtatCivil.IdEquipe, per.EtatCivil.IdJoueur)
                                                )
                                                {
                                                    j = per.EtatCivil.IdJoueur;
                                                    trouv = true;
                                                    continue;

                                                }
                                            }
                                        }
                                    }
                                }
                                it += rand.Next(1, list.Count);
                                if (it >= list.Count)
                                    it = 0;
                            }
                            catch (Exception err)
                            {
                                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherJoueurHasardPourRecrutement"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                            }
                        }
                        else
                        {
                            try
                            {
                                per = RechercherJoueurParId(list[it]);
                                // Free-agent mode only accepts Statut 0 and checks injury, value
                                // window, positions and retirement. Team and loan checks are not
                                // applied, since the pool is the roster of team 0.
                                if (per.Statut == 0)
                                {
                                    if (per != null)
                                    {
                                        int[] posteP = per.Aptitudes.Poste;
                                        if (per != null)
                                        {
                                            if (pasEtranger
                                                    || (!pasEtranger
                                                        && pays == per.EtatCivil.Nationalite)
                                            )
                                            {
                                                if (per.Statut == 0)
                                                {
                                                    if (pasUsa
                                                            || (!pasUsa
                                                                && per.EtatCivil.Nationalite != 2)
                                                    )
                                                    {
                                                        if (per.Blesse <= 1
                                                            && per.Aptitudes.Valeur >= valmin
                                                            && per.Aptitudes.Valeur <= valmax
                                                            && posteP[1] >= Poste[1]
                                                            && posteP[2] >= Poste[2]
                                                            && posteP[3] >= Poste[3]
                                                            && posteP[4] >= Poste[4]
                                                            && posteP[5] >= Poste[5]
                                                            && per.EtatCivil.Retraite == 0)
                                                        {
                                                            // For a club in championship 44, a free agent is
                                                            // taken only if he has more than one completed year
                                                            // in that competition's cursus, a Moyenne above 10,
                                                            // or wins a 1-in-4 draw. Clubs elsewhere skip this
                                                            // gate.
                                                            if (Equipes.EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(idt) != 44
                                                                || (Equipes.EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(idt) == 44
                                                                    && (per.RechercherLeCursusDuJoueurDansLaCompetition(44, true).AnneesEffectuees > 1
                                                                        || per.Aptitudes.Moyenne > 10 || rand.Next(0, 4) == 1)))
                                                            {
                                                                j = per.EtatCivil.IdJoueur;
                                                                trouv = true;
                                                                continue;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // Free-agent mode moves to the next id and wraps to 0
                                            // at the end, so it scans the pool in order from the
                                            // random start.
                                            it++;
                                            if (it == list.Count)
                                                it = 0;
                                        }
                                        else
                                        {
                                            it++;
                                            if (it == list.Count)
                                                it = 0;
                                        }
                                    }
                                }
                                else
                                {
                                    it++;
                                    if (it == list.Count)
                                        it = 0;
                                }
                            }
                            catch (Exception err)
                            {
                                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherJoueurHasardPourRecrutement"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherJoueurHasardPourRecrutement"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                }
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherJoueurHasardPourRecrutement"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            return j;
        }

        /// <summary>
        /// Uses the same three modes and draw rules as the overload above, with three differences:
        /// the loop stops at once on an empty pool, each branch checks for a null player before
        /// reading him, and club compatibility comes from EstCeQueJePeuxRecruterCeJoueur instead of
        /// a fixed championship 44 exclusion. Loan mode also compares Aptitudes.Moyenne rather than
        /// EtatCivil.Moyenne.
        /// </summary>
        public static int RechercherJoueurHasardPourRecrutement(int idt, int[] Poste, long valmin, long valmax, int ChienMax, int pret_chance, int transfert_chance)
        {
            int j = 0;
            int l = 0;
            try
            {
                System.Random rand = LibMEMOIRE.Partie.Partie_Memoire.random;

                bool trouv = false;

                bool transfert = transfert_chance == 1;
                bool pret = false;

                switch (pret_chance)
                {
                    case 1:
                        {
                            if (rand.Next(0, 40) == 1)
                                pret = true;
                            break;
                        }
                    case 2:
                        {
                            if (rand.Next(0, 25) == 1)
                                pret = true;
                            break;
                        }
                    case 3:
                        {
                            if (rand.Next(0, 15) == 1)
                                pret = true;
                            break;
                        }
                    default:
                        break;
                }

                if (LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Month < 7 || LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Month > 11)
                    pret = false;

                
                EquipeClub equipe = EquipesClubs_SVC.RechercherEquipeParId(idt);

                int pays = 1;
                if (equipe.ChampionnatId > 0)
                    pays = ((Competition)Competitions.Clubs.CompetitionsClubs_SVC.RechercherCompetitionParId(equipe.ChampionnatId)).ChampionnatPays;
                else
                    pays = ((Equipe)equipe).PaysId;


                Competition cp = new Competition();
                if (equipe.ChampionnatId > 0)
                    cp = Competitions.Competitions_SVC.RechercherCompetitionParId(equipe.ChampionnatId);

                bool pasEtranger = true;
                bool pasUsa = true;

                if (equipe.ChampionnatId != 44)
                {
                    if (equipe.NbEtrangers >= CompetitionsClubs_SVC.RechercherEtrangerMax(cp))
                    {
                        pasEtranger = false;
                        pasUsa = false;
                    }
                    else if (equipe.NbUSA >= Competitions.Clubs.CompetitionsClubs_SVC.RechercherUSAMax(cp))
                        pasUsa = false;
                }

                int randomnumber2 = 0;

                List<int> list = new List<int>();
                
                if (pret | transfert)
                {
                    list = RechercherIdTousLesJoueurs(false);

                    randomnumber2 = rand.Next(0, list.Count);
                }
                else
                {
                    list = RechercherJoueursIdEquipe(0);

                    randomnumber2 = rand.Next(0, list.Count);
                }

                int it = randomnumber2;

                try
                {
                    // With the list.Count check, an empty pool returns 0 without any iteration or
                    // logged error.
                    for (; !trouv && l < 30 + ChienMax && (list.Count > 0); l++, valmin -= 364000, valmax += 364000)
                    {
                        if (transfert)
                        {
                            Joueur per = RechercherJoueurParId(list[it]);
                            try
                            {
                                // A null player counts as a miss: the index still jumps, so the
                                // next attempt reads another id.
                                if (per != null)
                                {
                                    int[] posteP = per.Aptitudes.Poste;

                                    if (pasEtranger
                                            || (!pasEtranger
                                                && pays == per.EtatCivil.Nationalite)
                                    )
                                    {
                                        if (per.Statut == 0)
                                        {
                                            if (pasUsa
                                                    || (!pasUsa
                                                        && per.EtatCivil.Nationalite != 2)
                                            )
                                            {
                                                // Which leagues a club may buy from depends on
                                                // EstCeQueJePeuxRecruterCeJoueur rather than on a
                                                // fixed championship 44 exclusion.
                                                if (per.EtatCivil.IdEquipe > 0
                                                    && EstCeQueJePeuxRecruterCeJoueur(per, equipe)
                                                    && per.Blesse <= 1
                                                    && per.Aptitudes.Valeur >= valmin
                                                    && per.Aptitudes.Valeur <= valmax
                                                    && posteP[1] >= Poste[1]
                                                    && posteP[2] >= Poste[2]
                                                    && posteP[3] >= Poste[3]
                                                    && posteP[4] >= Poste[4]
                                                    && posteP[5] >= Poste[5]
                                                    && per.EtatCivil.Retraite == 0
                                                    && !Pret_SVC.IsJoueurPrete(per.EtatCivil.IdEquipe, per.EtatCivil.IdJoueur)
                                                )
                                                {
                                                    j = per.EtatCivil.IdJoueur;
                                                    trouv = true;
                                                    continue;

                                                }
                                            }
                                        }
                                    }
                                    it += rand.Next(1, list.Count);
                                    if (it >= list.Count)
                                        it = 0;
                                }
                                else
                                {
                                    it += rand.Next(1, list.Count);
                                    if (it >= list.Count)
                                        it = 0;
                                }
                            }
                            catch (Exception err)
                            {
                                Monitoring.Exception(err, nomClasse + " > Transfert > " + MethodInfoHelper.GetCurrentMethod("RechercherJoueurHasardPourRecrutement"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                            }
                        }
                        else if (pret)
                        {
                            Joueur per = RechercherJoueurParId(list[it]);

                            try
                            {
                                if (per != null)
                                {
                                    // The team average used for the loan band is recomputed on
                                    // each attempt. A loan candidate needs Aptitudes.Moyenne from
                                    // that average minus 0.5 up to, but not including, that
                                    // average plus 2.
                                    double highestMoy = EquipesClubs_SVC.GetMoyenneEquipe(idt);
                                    int[] posteP = per.Aptitudes.Poste;
                                    if (per != null)
                                    {
                                        if (pasEtranger
                                                || (!pasEtranger
                                                    && pays == per.EtatCivil.Nationalite)
                                        )
                                        {
                                            if (per.Statut == 0)
                                            {
                                                if (pasUsa
                                                        || (!pasUsa
                                                            && per.EtatCivil.Nationalite != 2)
                                                )
                                                {
                                                    if (per.EtatCivil.IdEquipe > 0
                                                        && EstCeQueJePeuxRecruterCeJoueur(per, equipe)
                                                        && per.Aptitudes.Moyenne >= highestMoy - 0.5
                                                        && per.Aptitudes.Moyenne < highestMoy + 2
                                                        && per.Blesse <= 1
                                                        && posteP[1] >= Poste[1]
                                                        && posteP[2] >= Poste[2]
                                                        && posteP[3] >= Poste[3]
                                                        && posteP[4] >= Poste[4]
                                                        && posteP[5] >= Poste[5]
                                                        && per.EtatCivil.Retraite == 0
                                                        && !Pret_SVC.IsJoueurPrete(per.EtatCivil.IdEquipe, per.EtatCivil.IdJoueur)
                                                    )
                                                    {
                                                        j = per.EtatCivil.IdJoueur;
                                                        trouv = true;
                                                        continue;

                                                    }
                                                }
                                            }
                                        }
                                    }
                                    it += rand.Next(1, list.Count);
                                    if (it >= list.Count)
                                        it = 0;
                                }
                                else
                                {
                                    it += rand.Next(1, list.Count);
                                    if (it >= list.Count)
                                        it = 0;
                                }
                            }
                            catch (Exception err)
                            {
                                Monitoring.Exception(err, nomClasse + " > Prêt >  " + MethodInfoHelper.GetCurrentMethod("RechercherJoueurHasardPourRecrutement"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                            }
                        }
                        else
                        {
                            try
                            {
                                // Unlike the first overload, Statut is checked once inside the
                                // nationality block, and a null player simply advances the index.
                                Joueur per = RechercherJoueurParId(list[it]);

                                if (per != null)
                                {
                                    int[] posteP = per.Aptitudes.Poste;

                                    if (pasEtranger
                                            || (!pasEtranger
                                                && pays == per.EtatCivil.Nationalite)
                                    )
                                    {
                                        if (per.Statut == 0)
                                        {
                                            if (pasUsa
                                                    || (!pasUsa
                                                        && per.EtatCivil.Nationalite != 2)
                                            )
                                            {
                                                if (per.Blesse <= 1
                                                    && per.Aptitudes.Valeur >= valmin
                                                    && per.Aptitudes.Valeur <= valmax
                                                    && posteP[1] >= Poste[1]
                                                    && posteP[2] >= Poste[2]
                                                    && posteP[3] >= Poste[3]
                                                    && posteP[4] >= Poste[4]
                                                    && posteP[5] >= Poste[5]
                                                    && per.EtatCivil.Retraite == 0)
                                                {
                                                    // Same gate as the first overload: clubs of
                                                    // championship 44 need a cursus of more than one
                                                    // year, a Moyenne above 10, or a 1-in-4 draw.
                                                    if (Equipes.EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(idt) != 44
                                                        || (Equipes.EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(idt) == 44
                                                            && (per.RechercherLeCursusDuJoueurDansLaCompetition(44, true).AnneesEffectuees > 1
                                                                || per.Aptitudes.Moyenne > 10 || rand.Next(0, 4) == 1)))
                                                    {
                                                        j = per.EtatCivil.IdJoueur;
                                                        trouv = true;
                                                        continue;
                                                    }
                                                }
                                            }
                                        }
                                        // Only misses advance the index; a hit leaves through
                                        // continue before reaching it.
                                        it++;
                                        if (it == list.Count)
                                            it = 0;
                                    }
                                    else
                                    {
                                        it++;
                                        if (it == list.Count)
                                            it = 0;
                                    }
                                }
                                else
                                {
                                    it++;
                                    if (it == list.Count)
                                        it = 0;
                                }   
                            }
                            catch (Exception err)
                            {
                                Monitoring.Exception(err, nomClasse + " > Libre > " + MethodInfoHelper.GetCurrentMethod("RechercherJoueurHasardPourRecrutement"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherJoueurHasardPourRecrutement"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                }
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherJoueurHasardPourRecrutement"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            return j;
        }

        /// <summary>
        /// Starts from true and refuses only specific pairs: club 44 cannot take from championship
        /// 71, club 71 cannot take from championship 44, and every other club cannot take from
        /// championship 44 or 71. An exception is logged and leaves the answer at true.
        /// </summary>
        public static bool EstCeQueJePeuxRecruterCeJoueur(Joueur jou, EquipeClub _me)
        {
            bool res = true;

            try
            {
                int id_championnat = 0;
                // The switch reads the buying club's IdEquipe, while each case compares the
                // championship id of the candidate's current club.
                switch (_me.IdEquipe)
                {
                    case 44:
                        if ((LibSVC.Equipes.EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(jou.EtatCivil.IdEquipe)) == 71)
                            res = false;
                        break;
                    case 71:
                        if ((LibSVC.Equipes.EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(jou.EtatCivil.IdEquipe)) == 44)
                            res = false;
                        break;
                    default:
                        id_championnat = (LibSVC.Equipes.EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(jou.EtatCivil.IdEquipe));
                        if (id_championnat == 44 || id_championnat == 71)
                            res = false;
                        break;
                }
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EstCeQueJePeuxRecruterCeJoueur"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            return res;
        }

        public static int RechercherAnneeNaissance(int idj)
        {
            return RechercherJoueurParId(idj).EtatCivil.AnneeNaissance;
        }

        /// <summary>
        /// Monthly pass over the clubs that are not on holiday, grouped by championship. For each
        /// team it picks one language of the local country and progresses coach and players in it.
        /// It then pairs players who have fewer than three friends in the team, progresses existing
        /// friendships, regresses old attachments, and progresses player and coach affinities both
        /// ways, all with step 1. At most one friendship email is sent per call.
        /// </summary>
        public static void FaireProgresserTousLesJoueursJouablesMensuellementLanguesEtAffinites()
        {
            try
            {
                Stopwatch watch = new Stopwatch();
                watch.Start();

                // Holiday teams are filtered out on the next line, so their players' languages and
                // affinities do not move that month.
                var except_u_equipe = LibSVC.Equipes.EquipesClubs_SVC.RechercherToutesLesEquipes(100, true, true);
                var eq = (from u in except_u_equipe where !u.EstEnVacances select u).ToList();
                // Grouping by championship lets the country be resolved once per group. A club
                // with ChampionnatId 0 falls in group 0, where pays stays null until the first
                // team with a PaysId sets it; that country then serves the rest of group 0.
                var equipes_groupees = (from u in eq group u by u.ChampionnatId into g select new { IdChampionnat = g.Key, Liste = g.ToList() }).ToList();

                int nb_chgmt = 0;
                for (int i = 0; i < equipes_groupees.Count; i++)
                {
                    int id_championnat = equipes_groupees[i].IdChampionnat;
                    Pays pays = null;
                    if (id_championnat > 0)
                    {
                        pays = Pays_SVC.RechercherPaysParId(Competitions.Competitions_SVC.RechercherCompetitionParId(id_championnat).ChampionnatPays);
                    }

                    for (int j = 0; j < equipes_groupees[i].Liste.Count; j++)
                    {
                        if (pays == null && equipes_groupees[i].Liste[j].PaysId > 0)
                        {
                            pays = Pays_SVC.RechercherPaysParId(equipes_groupees[i].Liste[j].PaysId);
                        }

                        int id_langue = 0;

                        // If several languages are at 100 percent, one is picked at random;
                        // exactly one at 100 percent gives that one; none gives the language with
                        // the highest share. A country with no languages gives 0 and the team is
                        // skipped. A null pays throws here, and the outer catch ends the whole
                        // monthly pass.
                        int nb100 = pays.LanguesParlees.Where(u => u.Pourcentage == 100).Count();
                        if (nb100 > 1)
                        {
                            id_langue = Geographie.Langues_SVC.RechercherLangueId100RandomDuPays(pays);
                        }
                        else if (nb100 == 1)
                        {
                            id_langue = pays.LanguesParlees.Where(u => u.Pourcentage == 100).FirstOrDefault().IdLangue;
                        }
                        else
                        {
                            if (pays.LanguesParlees.Count > 0)
                                id_langue = pays.LanguesParlees.OrderByDescending(u => u.Pourcentage).FirstOrDefault().IdLangue;
                        }

                        if (id_langue > 0)
                        {
                            Person coach = null;
                            // moralDuCoach keeps 100 only when there is no coach, and it is then
                            // never read, since all coach work below requires a coach.
                            double moralDuCoach = 100;
                            if (equipes_groupees[i].Liste[j].CoachId > 0)
                            {
                                coach = Persons.Persons_SVC.GetPersonById(equipes_groupees[i].Liste[j].CoachId);
                                moralDuCoach = Persons.Persons_SVC.GetMoralDuCoach(coach);

                                //progresser langues dans staff
                                Geographie.Langues_SVC.FaireProgresserLesLanguesDUnCoach(coach, id_langue, moralDuCoach, 1);
                            }

                            // Builds one snapshot per player: the player, his player-to-player
                            // affinities toward current teammates, and AmisAjoutes, which records
                            // pairings made during this pass so a popular player is not
                            // over-paired. The snapshot is taken once, so ListeAmis does not
                            // include friendships created later in this loop.
                            var _joueurs = (from u in equipes_groupees[i].Liste[j].ListeJoueurs
                                            select new
                                            {
                                                JoueurObjet = RechercherJoueurParId(u),
                                                ListeAmis = ((from v in RechercherJoueurParId(u).EtatDuJoueur.ListeDAffinites
                                                              where v is AffiniteJoueurJoueur && equipes_groupees[i].Liste[j].ListeJoueurs.Contains(v.IdPersonneAimee)
                                                              select v).ToList()),
                                                AmisAjoutes = new List<int>()
                                            }).ToList();

                            for (int k = 0; k < _joueurs.Count; k++)
                            {

                                //progresser langues dans groupe
                                double moral = LibSVC.Joueurs.EtatJoueurs_SVC.GetMoralJoueur(_joueurs[k].JoueurObjet);
                                // The step of 1 is the monthly rate; the yearly pass uses 8.
                                Geographie.Langues_SVC.FaireProgresserLesLanguesDUnJoueur(_joueurs[k].JoueurObjet, id_langue, moral, 1);

                                //Pour chaque joueur : on recherche s'il n'a pas moins de 3 amis et qu'il y a d'autre joueurs pas amis dans l'équipe et qui ont une langue en commun
                                if (_joueurs[k].ListeAmis.Count < 3)
                                {
                                    // A language counts as spoken from an Apprentissage of 70.
                                    var _languesParlees = _joueurs[k].JoueurObjet.EtatCivil.LanguesParlees.Where(u => u.Apprentissage >= 70).ToList();

                                    // A candidate is another teammate who is not already linked by
                                    // an affinity with TypePersonneAimee 1 and who shares a spoken
                                    // language. He must also be close enough: an age gap below 5,
                                    // either player with Sociabilite 17 or more, or either with 14
                                    // or more and a gap below 7. Ages 22 and 28 with sociability
                                    // 15 and 10 pass through the 14-and-7 clause. Candidates are
                                    // ordered largest age gap first, then fewest friends.
                                    var lijoueurs = _joueurs.Where(u => u.JoueurObjet.EtatCivil.IdJoueur != _joueurs[k].JoueurObjet.EtatCivil.IdJoueur //pour eviter soi-meme
                                                                        && _joueurs[k].ListeAmis.Where(w => w.TypePersonneAimee == 1 && w.IdPersonneAimee == u.JoueurObjet.EtatCivil.IdJoueur).Count() == 0 //pas dej amis apparement
                                                                        && u.JoueurObjet.EtatCivil.LanguesParlees.Any(v => v.Apprentissage >= 70 //parle une langue
                                                                            && _languesParlees.Where(w => w.IdLangue == v.IdLangue).Count() > 0 //parle la méme langue
                                                                            && (Math.Abs(u.JoueurObjet.EtatCivil.Age - _joueurs[k].JoueurObjet.EtatCivil.Age) < 5 //petit ecart d'age
                                                                                || _joueurs[k].JoueurObjet.Mental.Sociabilite >= 17 //new amy is sociable or joueur is sociable
                                                                                || (_joueurs[k].JoueurObjet.Mental.Sociabilite >= 14 && Math.Abs(u.JoueurObjet.EtatCivil.Age - _joueurs[k].JoueurObjet.EtatCivil.Age) < 7)
                                                                                || u.JoueurObjet.Mental.Sociabilite >= 17 //joueur is sociable or other joueur is sociable
                                                                                || (u.JoueurObjet.Mental.Sociabilite >= 14 && Math.Abs(u.JoueurObjet.EtatCivil.Age - _joueurs[k].JoueurObjet.EtatCivil.Age) < 7)
                                                                            )
                                                                        )
                                                                   ).OrderByDescending(u => Math.Abs(u.JoueurObjet.EtatCivil.Age - _joueurs[k].JoueurObjet.EtatCivil.Age)).ThenBy(u => u.ListeAmis.Count).ToList();

                                    //Si l'un d'entre eux est dans l'équipe, je les met ensemble
                                    Joueur sasami = null;
                                    //Priorité aux personnes qui n'ont pas encore d'amis, il y a une chance de changement aussi pour ceux qui ont 1 ou 2 amis
                                    if (lijoueurs != null && lijoueurs.Count > 0)
                                    {
                                        // There are two rounds. The first accepts a candidate
                                        // whose existing plus newly added friends number under 3;
                                        // the second relaxes that to under 4. The first acceptable
                                        // candidate in sorted order is taken, and his AmisAjoutes
                                        // records the pairing, so he counts as busier for later
                                        // players.
                                        for (int r = 0; sasami == null && r < 2; r++)
                                        {
                                            for (int l = 0; l < lijoueurs.Count && sasami == null; l++)
                                            {
                                                if (lijoueurs[l].ListeAmis.Count + lijoueurs[l].AmisAjoutes.Count < 3 || (lijoueurs[l].ListeAmis.Count + lijoueurs[l].AmisAjoutes.Count < 4 && r == 1))
                                                {
                                                    sasami = lijoueurs[l].JoueurObjet;
                                                    lijoueurs[l].AmisAjoutes.Add(_joueurs[k].JoueurObjet.EtatCivil.IdJoueur);
                                                }
                                            }
                                        }
                                    }

                                    if (sasami != null)
                                    {
                                        // A new friendship is built with 23 as its first argument
                                        // and a value of 0, then progressed once from the seeker's
                                        // side using his moral and sociability. The reverse
                                        // affinity is created with the resulting value, so both
                                        // players start at the same level, and both are persisted.
                                        AffiniteJoueurJoueur aff = new AffiniteJoueurJoueur(23, 0, _joueurs[k].JoueurObjet.EtatCivil.IdJoueur, (sasami).EtatCivil.IdJoueur);
                                        aff.FaireProgresserLAffinite(moral, _joueurs[k].JoueurObjet.Mental.Sociabilite, 1);

                                        Affinites_SVC.PersisterAffinite(aff, _joueurs[k].JoueurObjet);
                                        Affinites_SVC.PersisterAffinite(new AffiniteJoueurJoueur(23, aff.ValeurAffinite, (sasami).EtatCivil.IdJoueur, _joueurs[k].JoueurObjet.EtatCivil.IdJoueur), sasami);
                                    }
                                    else
                                    {
                                        //si quelqu'un n'a pas d'amis : facteur moral d'intégration
                                        if (_joueurs[k].ListeAmis.Count == 0)
                                        {
                                            // Reached only when no partner was found and the
                                            // player has no friend in the team; the integration
                                            // factor is then added to his moral.
                                            FacteurMoral m = new FacteurMoralIntegration(_joueurs[k].JoueurObjet.EtatCivil.IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 0, _joueurs[k].JoueurObjet);
                                            EtatJoueurs_SVC.AjouterMoralJoueur(_joueurs[k].JoueurObjet, m);
                                        }
                                    }
                                }
                                //Pour ceux qui sont dans l'équipe, je fais avancer l'affinité
                                for (int l = 0; l < _joueurs[k].ListeAmis.Count; l++)
                                {
                                    // The value before progression is kept so a friendship
                                    // crossing 70 in this step can be detected.
                                    byte oldValAff = _joueurs[k].ListeAmis[l].ValeurAffinite;
                                    _joueurs[k].ListeAmis[l].FaireProgresserLAffinite(moral, _joueurs[k].JoueurObjet.Mental.Sociabilite, 1);
                                    Affinites_SVC.PersisterAffinite(_joueurs[k].ListeAmis[l], _joueurs[k].JoueurObjet);

                                    // The email goes only to the user's team, only for a
                                    // player-to-player affinity that moves from below 70 to above
                                    // 70, and only once per call, because nb_chgmt is shared
                                    // across all teams. A move from 68 to 72 sends it; a move from
                                    // 70 to 71 does not, since the old value must be below 70.
                                    if (
                                            _joueurs[k].JoueurObjet.EtatCivil.IdEquipe == LibMEMOIRE.Partie.Partie_Memoire.Equipe_id
                                            && LibMEMOIRE.Partie.Partie_Memoire.Equipe_id > 0
                                            && nb_chgmt == 0
                                            && oldValAff < 70
                                            && _joueurs[k].ListeAmis[l].ValeurAffinite > 70
                                            && _joueurs[k].ListeAmis[l] is AffiniteJoueurJoueur 
                                        )
                                    {
                                        var site = Design_SVC.RechercherStringSexe(_joueurs[k].JoueurObjet.EtatCivil.Sexe);
                                        var j1 = _joueurs[k].JoueurObjet;
                                        var j2 = RechercherJoueurParId(_joueurs[k].ListeAmis[l].IdPersonneAimee);
                                        // Uses message code 149. The subject key gets the
                                        // sex-specific suffix, and #j1 and #j2 are replaced by the
                                        // two short names.
                                        Messagerie_SVC.envoyerEmail(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), Localisation.GetStringFromResources("EMAIL_SUBJECT_149" + site)
                                            .Replace("#j2", j2.EtatCivil.NomCourt)
                                            .Replace("#j1", j1.EtatCivil.NomCourt),
                                                149,
                                                0,
                                                j1.EtatCivil.IdJoueur,
                                                j2.EtatCivil.IdJoueur, 0, 0, 0, 0, 0, 0);

                                        nb_chgmt++;
                                    }
                                }

                                //Pour les joueurs qui ont un vieux attachement et les faire regesser
                                var affinitesARegresser = (from u in _joueurs[k].JoueurObjet.EtatDuJoueur.ListeDAffinites
                                         where u.ValeurAffinite < 70 && u.ValeurAffinite > 30 && (_joueurs[k].ListeAmis.Where(w => w == u).Count() == 0)
                                         select u).ToList();

                                // Every affinity strictly between 30 and 70 that is not a current
                                // teammate friendship is regressed by one step and persisted,
                                // whatever its type. The current coach's affinity falls in this
                                // set when it is in range, and it is progressed again just below.
                                for (int l = 0; l < affinitesARegresser.Count; l++)
                                {
                                    Affinites_SVC.FaireRegresserAffinite(affinitesARegresser[l], _joueurs[k].JoueurObjet, 1);
                                    Affinites_SVC.PersisterAffinite(affinitesARegresser[l], _joueurs[k].JoueurObjet);
                                }

                                //Avec le staff
                                if (coach != null)
                                {
                                    Affinite af_joueur = null;
                                    // The player's affinity toward this coach is reused if
                                    // present; otherwise a new one is built from the constants 25,
                                    // 0, 1 and 2.
                                    int idx = _joueurs[k].JoueurObjet.EtatDuJoueur.ListeDAffinites.FindIndex(u => (u is AffiniteJoueurCoach) && u.IdPersonneAimee == coach.IdPerson);
                                    if (idx == -1)
                                        af_joueur = new AffiniteJoueurCoach(25, 0, 1, 2, _joueurs[k].JoueurObjet.EtatCivil.IdJoueur, coach.IdPerson);
                                    else
                                        af_joueur = _joueurs[k].JoueurObjet.EtatDuJoueur.ListeDAffinites[idx];

                                    af_joueur.FaireProgresserLAffinite(moral, _joueurs[k].JoueurObjet.Mental.Sociabilite, 1);
                                    Affinites_SVC.PersisterAffinite(af_joueur, _joueurs[k].JoueurObjet);

                                    Affinite af_coach = null;
                                    // The coach side is matched on EtatDuJoueur.IdJoueur, and a
                                    // new coach affinity is built from the constants 26, 0, 2 and
                                    // 1.
                                    idx = coach.ListeDAffinites.FindIndex(u => (u is AffiniteJoueurCoach) && u.IdPersonneAimee == _joueurs[k].JoueurObjet.EtatDuJoueur.IdJoueur);
                                    if (idx == -1)
                                        af_coach = new AffiniteJoueurCoach(26, 0, 2, 1, coach.IdPerson, _joueurs[k].JoueurObjet.EtatCivil.IdJoueur);
                                    else
                                        af_coach = coach.ListeDAffinites[idx];

                                    // The coach's own progression uses his moral with a fixed
                                    // sociability of 10.
                                    af_coach.FaireProgresserLAffinite(moralDuCoach, 10, 1);
                                    Affinites_SVC.PersisterAffinite(af_coach, coach);
                                }
                            }
                        }
                    }
                }
                watch.Stop();
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FaireProgresserTousLesJoueursJouablesMensuellementLanguesEtAffinites"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Yearly counterpart for non-playable teams, grouped by the team's country; teams with
        /// PaysId 0 are skipped. Steps are 8 instead of 1, new friendships only require a shared
        /// language with no age or sociability test, and no email is sent. Each country group has
        /// its own try, so one failing group does not stop the others.
        /// </summary>
        public static void FaireProgresserTousLesJoueursNonJouablesAnnuellementLanguesEtAffinites()
        {
            try
            {
                var expect_u_equipe = LibSVC.Equipes.EquipesClubs_SVC.RechercherToutesLesEquipesNonJouables(100, true);
                var eq = (from u in expect_u_equipe select u).ToList();
                // Grouping by PaysId resolves the country once per group, and that country's
                // languages serve every team in it.
                var equipes_groupees = (from u in eq group u by u.PaysId into g select new { IdPays = g.Key, Liste = g.ToList() }).ToList();

                for (int i = 0; i < equipes_groupees.Count; i++)
                {
                    if (equipes_groupees[i].IdPays != 0)
                    {
                        try
                        {
                            Pays pays = null;
                            pays = Pays_SVC.RechercherPaysParId(equipes_groupees[i].IdPays);

                            for (int j = 0; j < equipes_groupees[i].Liste.Count; j++)
                            {

                                int id_langue = 0;

                                int nb100 = pays.LanguesParlees.Where(u => u.Pourcentage == 100).Count();
                                if (nb100 > 1)
                                {
                                    id_langue = Geographie.Langues_SVC.RechercherLangueId100RandomDuPays(pays);
                                }
                                else if (nb100 == 1)
                                {
                                    id_langue = pays.LanguesParlees.Where(u => u.Pourcentage == 100).FirstOrDefault().IdLangue;
                                }
                                else
                                {
                                    if (pays.LanguesParlees.Count > 0)
                                        id_langue = pays.LanguesParlees.OrderByDescending(u => u.Pourcentage).FirstOrDefault().IdLangue;
                                }



                                if (id_langue > 0)
                                {
                                    Person coach = null;
                                    double moralDuCoach = 100;
                                    if (equipes_groupees[i].Liste[j].CoachId > 0)
                                    {
                                        coach = Persons.Persons_SVC.GetPersonById(equipes_groupees[i].Liste[j].CoachId);
                                        moralDuCoach = Persons.Persons_SVC.GetMoralDuCoach(coach);

                                        //progresser langues dans staff
                                        Geographie.Langues_SVC.FaireProgresserLesLanguesDUnCoach(coach, id_langue, moralDuCoach, 8);
                                    }

                                    var _joueurs = (from u in equipes_groupees[i].Liste[j].ListeJoueurs
                                                    select new
                                                    {
                                                        JoueurObjet = RechercherJoueurParId(u),
                                                        ListeAmis = ((from v in RechercherJoueurParId(u).EtatDuJoueur.ListeDAffinites
                                                                      where v is AffiniteJoueurJoueur && equipes_groupees[i].Liste[j].ListeJoueurs.Contains(v.IdPersonneAimee)
                                                                      select v).ToList()),
                                                        AmisAjoutes = new List<int>()
                                                    }).ToList();

                                    for (int k = 0; k < _joueurs.Count; k++)
                                    {
                                        //progresser langues dans groupe
                                        double moral = LibSVC.Joueurs.EtatJoueurs_SVC.GetMoralJoueur(_joueurs[k].JoueurObjet);
                                        // The step of 8 covers the year in one call, against 1 per
                                        // month for playable teams.
                                        Geographie.Langues_SVC.FaireProgresserLesLanguesDUnJoueur(_joueurs[k].JoueurObjet, id_langue, moral, 8);


                                        //Pour chaque joueur : on recherche s'il n'a pas moins de 3 amis et qu'il y a d'autre joueurs pas amis dans l'équipe et qui ont une langue en commun
                                        if (_joueurs[k].ListeAmis.Count < 3)
                                        {
                                            var _languesParlees = _joueurs[k].JoueurObjet.EtatCivil.LanguesParlees.Where(u => u.Apprentissage >= 70).ToList();

                                            // Same candidate search as the monthly pass without
                                            // the age and sociability clause, so any teammate
                                            // sharing a language in which both have 70 or more
                                            // qualifies.
                                            var lijoueurs = _joueurs.Where(u => u.JoueurObjet.EtatCivil.IdJoueur != _joueurs[k].JoueurObjet.EtatCivil.IdJoueur //pour eviter soi-meme
                                                                                && _joueurs[k].ListeAmis.Where(w => w.TypePersonneAimee == 1 && w.IdPersonneAimee == u.JoueurObjet.EtatCivil.IdJoueur).Count() == 0 //pas dej amis apparement
                                                                                && u.JoueurObjet.EtatCivil.LanguesParlees.Any(v => v.Apprentissage >= 70 //parle une langue
                                                                                    && _languesParlees.Where(w => w.IdLangue == v.IdLangue).Count() > 0 //parle la méme langue
                                                                                )
                                                                           ).OrderByDescending(u => Math.Abs(u.JoueurObjet.EtatCivil.Age - _joueurs[k].JoueurObjet.EtatCivil.Age)).ThenBy(u => u.ListeAmis.Count).ToList();

                                            //Si l'un d'entre eux est dans l'équipe, je les met ensemble
                                            Joueur sasami = null;
                                            //Priorité aux personnes qui n'ont pas encore d'amis, il y a une chance de changement aussi pour ceux qui ont 1 ou 2 amis
                                            if (lijoueurs != null && lijoueurs.Count > 0)
                                            {
                                                for (int r = 0; sasami == null && r < 2; r++)
                                                {
                                                    for (int l = 0; l < lijoueurs.Count && sasami == null; l++)
                                                    {
                                                        if (lijoueurs[l].ListeAmis.Count + lijoueurs[l].AmisAjoutes.Count < 3 || (lijoueurs[l].ListeAmis.Count + lijoueurs[l].AmisAjoutes.Count < 4 && r == 1))
                                                        {
                                                            sasami = lijoueurs[l].JoueurObjet;
                                                            lijoueurs[l].AmisAjoutes.Add(_joueurs[k].JoueurObjet.EtatCivil.IdJoueur);
                                                        }
                                                    }
                                                }
                                            }

                                            if (sasami != null)
                                            {
                                                AffiniteJoueurJoueur aff = new AffiniteJoueurJoueur(23, 0, _joueurs[k].JoueurObjet.EtatCivil.IdJoueur, (sasami).EtatCivil.IdJoueur);
                                                // A new friendship still gets a single step of
                                                // progression here, even in the yearly pass.
                                                aff.FaireProgresserLAffinite(moral, _joueurs[k].JoueurObjet.Mental.Sociabilite, 1);

                                                Affinites_SVC.PersisterAffinite(aff, _joueurs[k].JoueurObjet);
                                                Affinites_SVC.PersisterAffinite(new AffiniteJoueurJoueur(23, aff.ValeurAffinite, (sasami).EtatCivil.IdJoueur, _joueurs[k].JoueurObjet.EtatCivil.IdJoueur), sasami);
                                            }
                                            else
                                            {
                                                //si quelqu'un n'a pas d'amis : facteur moral d'intégration
                                                if (_joueurs[k].ListeAmis.Count == 0)
                                                {
                                                    FacteurMoral m = new FacteurMoralIntegration(_joueurs[k].JoueurObjet.EtatCivil.IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, 0, _joueurs[k].JoueurObjet);
                                                    EtatJoueurs_SVC.AjouterMoralJoueur(_joueurs[k].JoueurObjet, m);
                                                }
                                            }
                                        }
                                        //Pour ceux qui sont dans l'équipe, je fais avancer l'affinité
                                        for (int l = 0; l < _joueurs[k].ListeAmis.Count; l++)
                                        {
                                            // Existing friendships with current teammates take the
                                            // yearly step of 8.
                                            _joueurs[k].ListeAmis[l].FaireProgresserLAffinite(moral, _joueurs[k].JoueurObjet.Mental.Sociabilite, 8);
                                        }

                                        //Pour les joueurs qui ont un vieux attachement et les faire regesser
                                        var affinitesARegresser = (from u in _joueurs[k].JoueurObjet.EtatDuJoueur.ListeDAffinites
                                                 where u.ValeurAffinite < 70 && u.ValeurAffinite > 30 && (_joueurs[k].ListeAmis.Where(w => w == u).Count() == 0)
                                                 select u).ToList();

                                        for (int l = 0; l < affinitesARegresser.Count; l++)
                                        {
                                            // Old attachments between 30 and 70 regress by the
                                            // yearly step of 8.
                                            Affinites_SVC.FaireRegresserAffinite(affinitesARegresser[l], _joueurs[k].JoueurObjet, 8);
                                        }

                                        //Avec le staff
                                        if (coach != null)
                                        {
                                            // Same find-or-create logic as the monthly pass,
                                            // written with FirstOrDefault and the same constants
                                            // for a new affinity.
                                            var af_joueur = _joueurs[k].JoueurObjet.EtatDuJoueur.ListeDAffinites.Where(u => (u is AffiniteJoueurCoach) && u.IdPersonneAimee == coach.IdPerson).FirstOrDefault();
                                            if(af_joueur == null)
                                                af_joueur = new AffiniteJoueurCoach(25, 0, 1, 2, _joueurs[k].JoueurObjet.EtatCivil.IdJoueur, coach.IdPerson);
                                                
                                            af_joueur.FaireProgresserLAffinite(moral, _joueurs[k].JoueurObjet.Mental.Sociabilite, 8);
                                            Affinites_SVC.PersisterAffinite(af_joueur, _joueurs[k].JoueurObjet);

                                            var af_coach = coach.ListeDAffinites.Where(u => (u is AffiniteJoueurCoach) && u.IdPersonneAimee == _joueurs[k].JoueurObjet.EtatDuJoueur.IdJoueur).FirstOrDefault();
                                            if (af_coach == null)
                                                af_coach = new AffiniteJoueurCoach(26, 0, 2, 1, coach.IdPerson, _joueurs[k].JoueurObjet.EtatCivil.IdJoueur);

                                            // The coach side uses his moral, a fixed sociability
                                            // of 10 and the yearly step.
                                            af_coach.FaireProgresserLAffinite(moralDuCoach, 10, 8);
                                            Affinites_SVC.PersisterAffinite(af_coach, coach);
                                        }
                                    }
                                    
                                }
                            }
                        }
                        catch (Exception err)
                        {
                            Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FaireProgresserTousLesJoueursNonJouablesAnnuellementLanguesEtAffinites"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FaireProgresserTousLesJoueursNonJouablesAnnuellementLanguesEtAffinites"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

        }

        /// <summary>
        /// If the team lookup returns null, this throws, since the team is dereferenced without a
        /// check.
        /// </summary>
        public static List<int> RechercherJoueursIdEquipe(int idt)
        {
            //On ne met pas .toList pour qu'il reste en référence et que lorsqu'on le modifie la liste d'équipe soit modifiée aussi
            return LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(idt).ListeJoueurs;
        }

        public static List<Joueur> RechercherJoueursEquipe(int id_equipe)
        {
            return RechercherJoueursEquipe(LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(id_equipe));
        }

        /// <summary>
        /// Each roster id is resolved through RechercherJoueurParId, and a null result is added as
        /// is. Team 0 keeps roster order; any other team is sorted by average, highest first. On an
        /// exception, the players collected so far are returned.
        /// </summary>
        public static List<Joueur> RechercherJoueursEquipe(Equipe equipe)
        {
            List<Joueur> list = new List<Joueur>();
            try
            {
                for (int i = 0; i < equipe.ListeJoueurs.Count; i++)
                {
                    list.Add(RechercherJoueurParId(equipe.ListeJoueurs[i]));
                }

                if (equipe.IdEquipe != 0)
                    list.Sort(ComparaisonJoueurs.TrierJoueursParMoyenneDesc);
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherJoueursEquipe"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            return list;
        }

        /// <summary>
        /// Returns each roster player's EtatDuJoueur in roster order. Any failure gives an empty
        /// list rather than a partial one.
        /// </summary>
        public static List<JoueurEtat> RechercherJoueursEquipeForme(int idt)
        {
            try
            {
                List<JoueurEtat> liste = new List<JoueurEtat>();

                EquipeClub ec = (EquipeClub)LibSVC.Equipes.EquipesClubs_SVC.RechercherEquipeParId(idt);

                for (int i = 0; i < ec.ListeJoueurs.Count; i++)
                {
                    liste.Add(RechercherJoueurParId(ec.ListeJoueurs[i]).EtatDuJoueur);
                }

                return liste;
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherJoueursEquipeForme"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                return new List<JoueurEtat>();
            }
        
        }

        /// <summary>
        /// A sexe of 100 matches both sexes, the two flags let retired players in, and the second
        /// nationality is only checked when nationalite_bis is true. The country is resolved once
        /// before the loop.
        /// </summary>
        public static List<Joueur> RechercherJoueursParPays(int pays_id, bool nationalite_bis, byte sexe, bool inclureRetraites, bool inclureRetraitesInternationaux)
        {
            List<Joueur> list = new List<Joueur>();

            Pays pays = Pays_SVC.RechercherPaysParId(pays_id);

            for (int i = 0; i < Joueurs_Memoire.ListeJoueurs.Count; i++)
            {
                if (Joueurs_Memoire.ListeJoueurs[i] != null
                    && (sexe == 100 || Joueurs_Memoire.ListeJoueurs[i].EtatCivil.Sexe == sexe)
                    && (inclureRetraites || Joueurs_Memoire.ListeJoueurs[i].EtatCivil.Retraite == 0)
                    && (inclureRetraitesInternationaux || Joueurs_Memoire.ListeJoueurs[i].EtatCivil.RetraiteInternationale == 0)
                )
                {
                    if (pays.EstCeQueLaNationaliteEstContenue(Joueurs_Memoire.ListeJoueurs[i].EtatCivil.Nationalite)
                        || (nationalite_bis == true && pays.EstCeQueLaNationaliteEstContenue(Joueurs_Memoire.ListeJoueurs[i].EtatCivil.Nationalite_bis)))
                        list.Add(Joueurs_Memoire.ListeJoueurs[i]);
                }
            }

            return list;
        }

        /// <summary>
        /// Counted by Joueurs_DAO from the country object, not from the in-memory list.
        /// </summary>
        public static int RechercherLeNombreDeJoueursParPays(int pays_id, bool nationalite_bis, byte sexe)
        {
            return Joueurs_DAO.RechercherLeNombreDeJoueursParPays(LibSVC.Geographie.Pays_SVC.RechercherPaysParId(pays_id), nationalite_bis, sexe);
        }

        /// <summary>
        /// Starts from all players in memory, including retired ones, then filters by the search
        /// words and by retirement through Filtres_Joueurs_SVC.
        /// </summary>
        public static List<Joueur> RechercherTousLesJoueurs(string[] mots)
        {
            List<Joueur> list = RechercherTousLesJoueurs();

            list = Filtres_Joueurs_SVC.TrierSelonNom(mots, list);
            list = Filtres_Joueurs_SVC.TrierSelonRetraite(list);

            return list;
        }

        public static JoueurAttributs RechercherJoueurAttributs(int idj)
        {
            return RechercherJoueurParId(idj).Attributs;
        }

        /// <summary>
        /// Gives the championship id of the player's current club through EquipesClubs_SVC.
        /// </summary>
        public static int RechercherChampionnatJoueur(int id_joueur)
        {
            return Equipes.EquipesClubs_SVC.RechercherChampionnatIdFromEquipe(RechercherJoueurParId(id_joueur).EtatCivil.IdEquipe);
        }

        public static EquipeClub RechercherEquipeDuJoueur(int idj)
        {
            RechercherEquipeIdJoueur(idj);

            return EquipesClubs_SVC.RechercherEquipeParId(RechercherEquipeIdJoueur(idj));
        }

        /// <summary>
        /// Cote is Moyenne x 5 x (0.03 x potential + 0.7). A Moyenne of 12 with a potential of 10
        /// gives 12 x 5 x 1.0 = 60; with a potential of 0 it gives 42.
        /// </summary>
        public static double CalculerCoteDuJoueur(Joueur joueur)
        {
            return joueur.EtatCivil.Moyenne * 5 * (0.03 * joueur.Attributs.PotentielDouble + 0.7);
        }

        /// <summary>
        /// Rescales the cote to 0-100 between the DAO's minimum and maximum for the sex and
        /// nationality: with min 20, max 80 and a cote of 50, (50 - 20) x 100 / 60 = 50. Values
        /// outside the stored range fall below 0 or above 100, and equal min and max make the
        /// double division give infinity or NaN instead of throwing.
        /// </summary>
        public static double CalculerCoteDuJoueurGlobale(Joueur joueur, int nationalite)
        {
            double min = Joueurs_DAO.RechercherLaCoteMinimale(joueur.EtatCivil.Sexe, nationalite, 1);
            double max = Joueurs_DAO.RechercherLaCoteMaximale(joueur.EtatCivil.Sexe, nationalite, 1) - min;

            return (CalculerCoteDuJoueur(joueur) - min) * 100 / max;
        }

        /// <summary>
        /// Each city affinity stores the city id in IdPersonneAimee; the birth city is appended
        /// when it is known and not already in the list.
        /// </summary>
        public static List<Ville> RechercherLesVillesApprecieesParLeJoueur(Joueur joueur)
        {
            var list = new List<Ville>();

            var latitudes = (from u in joueur.EtatDuJoueur.ListeDAffinites
                             where u is AffiniteJoueurVille
                             select u).ToList();
            for (int i = 0; i < latitudes.Count; i++)
            {
                Ville jr = LibSVC.Geographie.Villes_SVC.RechercherVilleParId(latitudes[i].IdPersonneAimee);
                list.Add(jr);
            }

            //On ajoute quand même sa ville de naissance
            if (joueur.EtatCivil.IdVilleNaissance > 0 && (from u in list where u.Id == joueur.EtatCivil.IdVilleNaissance select u).Count() == 0)
            {
                Ville vl = LibSVC.Geographie.Villes_SVC.RechercherVilleParId(joueur.EtatCivil.IdVilleNaissance);
                list.Add(vl);
            }

            return list;
        }

        /// <summary>
        /// Order matters. The average is computed before the database insert so it is stored; then
        /// the player is completed and added to memory, and only then placed on his club (shirt
        /// number, roster, persisted team id with cursus). A teamless player with Statut 0 is
        /// released instead. If ListeJoueurs is null, only the database insert happens.
        /// </summary>
        public static void AjouterJoueur(Joueur joueur)
        {
            try
            {
                joueur.CalculerMoyenneJoueur(true);
                Joueurs_DAO.AjouterJoueur(joueur);

                if (Joueurs_Memoire.ListeJoueurs != null)
                {
                    joueur = Joueurs_SVC.InstancierJoueur(joueur, null, null);

                    Joueurs_Memoire.AjouterJoueurEnMemoire(joueur);

                    // The shirt number is assigned before AjouterJoueurDansEquipe adds him to the
                    // roster.
                    if (joueur.EtatCivil.IdEquipe > 0)
                    {
                        EquipesClubs_SVC.AssignerUnNumeroAuJoueur(EquipesClubs_SVC.RechercherEquipeParId(joueur.EtatCivil.IdEquipe), joueur);
                        AjouterJoueurDansEquipe(joueur.EtatCivil.IdEquipe, joueur);
                        UpdateTeamId(joueur, joueur.EtatCivil.IdEquipe);
                    }
                    else if (joueur.Statut == 0)
                    {
                        // A teamless player with Statut 0 goes through Contrats_SVC.LibererJoueur;
                        // a teamless player with any other Statut is only added to memory.
                        Contrats_SVC.LibererJoueur(joueur.EtatCivil.IdJoueur);
                    }
                }
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("AjouterJoueur"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }
        
        /// <summary>
        /// Resolves the player in memory, or loads him, then delegates; an unknown id throws in the
        /// delegate.
        /// </summary>
        public static void CalculerMoyenneDuJoueur(int idj)
        {
            Joueur jou_adu = Joueurs_SVC.RechercherJoueurParId(idj);
            Joueurs_SVC.CalculerMoyenneDuJoueur(jou_adu);
        }

        /// <summary>
        /// Recomputes the average in memory, then stores Moyenne and Valeur. Valeur is converted to
        /// int, so a value beyond the int range throws OverflowException after the average has
        /// already been recomputed in memory.
        /// </summary>
        public static void CalculerMoyenneDuJoueur(Joueur joueur)
        {
            joueur.CalculerMoyenneJoueur(true);
            Joueurs_DAO.UpdateMoyenneJoueur(joueur.EtatCivil.IdJoueur, joueur.Aptitudes.Moyenne, Convert.ToInt32(joueur.Aptitudes.Valeur));
        }

        /// <summary>
        /// The flag is cleared only after the DAO update returns, so a failing update leaves it
        /// set.
        /// </summary>
        public static void UpdateTousLesAttributsDuJoueur(JoueurAttributs memoire_joueur)
        {
            new Joueurs_DAO().UpdateTousLesAttributsDuJoueur(memoire_joueur);
            memoire_joueur.IsModified = false;
        }

        /// <summary>
        /// Memory is changed before the database, so if the DAO throws, memory and database
        /// disagree.
        /// </summary>
        public static void UpdateStatutJoueur(Joueur joueur, byte nouveau_statut)
        {
            joueur.Statut = nouveau_statut;
            Joueurs_DAO.UpdateStatutJoueur(joueur.EtatCivil.IdJoueur, nouveau_statut);
        }

        /// <summary>
        /// Updates the player's team in the database, in memory and in his notes, and adds a cursus
        /// when he joins a competition that keeps one. It does not touch any roster;
        /// AjouterJoueurDansEquipe does that.
        /// </summary>
        public static void UpdateTeamId(Joueur joueur, int nouvelle_equipe)
        {
            // Only ids from 1 to 49,999 are looked up as club championships for the cursus check;
            // 0 and larger ids skip it.
            if (nouvelle_equipe > 0 && nouvelle_equipe < 50000)
            {
                Competition cp = LibSVC.Equipes.EquipesClubs_SVC.RechercherChampionnatFromIdDeLEquipe(nouvelle_equipe);
                // A cursus is created only once per competition; a player who already has one
                // there keeps it.
                if (cp != null && cp.Regles.AUnCursus && joueur.RechercherLeCursusDuJoueurDansLaCompetition(cp.Id, false) == null)
                {
                    Cursus_SVC.AjouterUnCursusAuJoueur(joueur, cp.Id);
                }
            }

            Joueurs_DAO.UpdateTeamId(joueur.EtatCivil.IdJoueur, nouvelle_equipe);
            joueur.EtatCivil.IdEquipe = nouvelle_equipe;
            if (joueur.AffichageNotes != null)
            {
                joueur.AffichageNotes.IdEquipe = nouvelle_equipe;
            }
        }

        public static void UpdateDisponibiliteJoueur(int id_joueur, byte nouvelle_disponibilite)
        {
            UpdateDisponibiliteJoueur(RechercherJoueurParId(id_joueur), nouvelle_disponibilite);
        }

        /// <summary>
        /// Memory first, then the database through the whole player object.
        /// </summary>
        public static void UpdateDisponibiliteJoueur(Joueur joueur, byte nouvelle_disponibilite)
        {
            joueur.EtatCivil.DisponibiliteTransfert = nouvelle_disponibilite;
            Joueurs_DAO.UpdateDisponibilite(joueur);
        }

        /// <summary>
        /// Persists the number already set on the player; nothing is assigned here.
        /// </summary>
        public static void UpdateNumeroMaillot(Joueur joueur)
        {
            Joueurs_DAO.UpdateNumeroMaillot(joueur);
        }

        /// <summary>
        /// Releases each contract of club idt that has Accepte 0 and the Liberation_relegation
        /// flag. Such a contract is cast through object to ContratJoueurSimple, so another contract
        /// type throws, is logged and ends the loop. A result that is not a
        /// List&lt;ContratJoueur&gt; becomes null and is logged the same way.
        /// </summary>
        public static void LibererJoueursApresRelegation(int idt)
        {
            try
            {
                List<ContratJoueur> contrats = Contrats.Contrats_SVC.RechercherContratsEquipe(idt) as List<ContratJoueur>;
                for (int i = 0; i < contrats.Count; i++)
                {
                    if (contrats[i] != null && contrats[i].Accepte == (byte)0 && ((ContratJoueurSimple)(object)contrats[i]).Liberation_relegation)
                    {
                        Contrats_SVC.LibererJoueur(contrats[i].Id_joueur);
                    }
                }
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("LibererJoueursApresRelegation"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// When the injury has a positive IncreaseInjuryRiskValue, injury frequency rises by a
        /// random amount near that value and speed, explosiveness and acceleration drop by 1;
        /// endurance is only clamped. Results go to the database first, and to memory only if that
        /// succeeds.
        /// </summary>
        public static void ModifierAttributsJoueurApresGrosseBlessure(Joueur joueur, Blessure injury)
        {
            try
            {
                double freq = joueur.Attributs.Attribut_frequence_blessure;
                double endure = joueur.Attributs.Attribut_endurance;
                double vitesse = joueur.Attributs.Attribut_vitesse;
                double explosivite = joueur.Attributs.Attribut_explosivite;
                double acc = joueur.Attributs.Attribut_acc;

                if (injury.IncreaseInjuryRiskValue > 0)
                {
                    //logique : il perd un point sur trois aptitudes et gagne de la frequence de blessure au hasard

                    float min = injury.IncreaseInjuryRiskValue * 100 * 0.9f;
                    // The bounds are 90 and 110 percent of the value, in hundredths. A value of 2
                    // gives bounds of 180 and 220; Next returns 180 to 219, so frequency rises by
                    // 1.80 to 2.19.
                    float max = injury.IncreaseInjuryRiskValue * 100 * 1.1f;

                    freq += LibMEMOIRE.Partie.Partie_Memoire.random.Next((int)min, (int)max) / 100.0;

                    vitesse -= 1;
                    explosivite -= 1;
                    acc -= 1;
                }

                //on reverifie avec les val min et max pour etre sur
                freq = freq > 20 ? 20 : freq;
                // Frequency is capped at 20 and the other attributes are floored at 0; no lower
                // bound is applied to frequency and no upper bound to the rest.
                endure = endure < 0 ? 0 : endure;
                vitesse = vitesse < 0 ? 0 : vitesse;
                explosivite = explosivite < 0 ? 0 : explosivite;
                acc = acc < 0 ? 0 : acc;

                Joueurs_DAO.ModifierAttributsJoueurApresGrosseBlessure(joueur, freq, endure, vitesse, explosivite, acc);

                joueur.Attributs.Attribut_frequence_blessure = freq;
                joueur.Attributs.Attribut_endurance = endure;
                joueur.Attributs.Attribut_vitesse = vitesse;
                joueur.Attributs.Attribut_explosivite = explosivite;
                joueur.Attributs.Attribut_acc = acc;
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ModifierAttributsJoueurApresGrosseBlessure"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Adds 0.5 to injury frequency on each birthday, capped at 20, so a player at 19.8 goes to
        /// 20. Database first, memory after.
        /// </summary>
        public static void ModifierFrequenceBlessureAvecAge(Joueur joueur)
        {
            try
            {
                double freq = joueur.Attributs.Attribut_frequence_blessure;

                freq += 0.5;

                //on reverifie avec les val min et max pour etre sur
                freq = freq > 20 ? 20 : freq;

                Joueurs_DAO.ModifierFrequenceBlessureAvecAge(joueur, freq);
                joueur.Attributs.Attribut_frequence_blessure = freq;
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ModifierFrequenceBlessureAvecAge"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Daily player tick: ends or renews contracts that are due today or overdue, updates ages,
        /// then runs birthday, fatigue, moral and injury-return handling for each non-retired
        /// player. Everything runs in one SQLite transaction that is committed in finally, so work
        /// done before an exception is still committed.
        /// </summary>
        public static void FaireEvenementsQuotidiensJoueurs()
        {
            SQLiteTransaction maTransaction = LibBDD.Connexion_Bdd.CommencerTransaction(); // Quand tout sera effectué, faire un seul commit au sein de la transaction

            try
            {
                #region Contrats joueur
                //On passe le test des joueurs non libres mais avec contrats finis ou les joueurs qui exercent leur clause et qui quittent
                List<ContratJoueur> contrats_fin = Contrats_SVC.RechercherContratsFinis(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                // Contracts are filtered again below, so the list from RechercherContratsFinis can
                // hold contracts that are skipped.
                for (int i = 0; i < contrats_fin.Count; i++)
                {
                    // Since && binds tighter than ||, this reads as: ending today with Accepte 0,
                    // or Accepte 0 with an end date before today. An overdue contract is therefore
                    // handled on any later day.
                    if (contrats_fin[i] != null)
                        if (contrats_fin[i].Fin_jour == LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Day && contrats_fin[i].Fin_mois == LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Month && contrats_fin[i].Fin_annee == LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Year && contrats_fin[i].Accepte == 0
                            || (contrats_fin[i].Accepte == 0 && new DateTime((int)contrats_fin[i].Fin_annee, (int)contrats_fin[i].Fin_mois, (int)contrats_fin[i].Fin_jour) < LibMEMOIRE.Partie.Partie_Memoire.DateActuelle))
                        {
                            ContratJoueur new_contrat = Contrats_SVC.rechercherContratSigneJoueur(contrats_fin[i].Id_joueur);
                            // A renewal is recognised when the player's signed contract is with
                            // the same team and starts within two days of the old end, on either
                            // side; anything else is treated as a departure.
                            if (new_contrat != null && contrats_fin[i].Id_equipe == new_contrat.Id_equipe &&
                                Math.Abs((new_contrat.DateDebutContrat - contrats_fin[i].DateFinContrat).Days) <= 2)
                            {
                                //renouvellement
                                Contrats_SVC.EffectuerLeRenouvellementDUnJoueur(contrats_fin[i], new_contrat);
                            }
                            else
                            {
                                //release
                                Joueur jbl = RechercherJoueurParId(contrats_fin[i].Id_joueur);
                                // Satisfaction is handled while the player still belongs to the
                                // team, before he is released.
                                EtatJoueurs_SVC.GererLaSatisfactionDuJoueurQuiQuitteSonEquipe(jbl, LibSVC.Equipes.EquipesClubs_SVC.RechercherEquipeParId(contrats_fin[i].Id_equipe));

                                //s'il etait blessé quitte son pigiste medical
                                if (jbl.Blesse == (byte)Joueur.StatutBlessure.Blesse)
                                {
                                    var pig_med = Contrats_DAO.RechercherLaListeDesPigistesMedicauxDeLEquipe(contrats_fin[i].Id_equipe).Where(u => u.IdJoueurBlesse == jbl.EtatCivil.IdJoueur).FirstOrDefault();
                                    if (pig_med != null)
                                        LibSVC.Contrats.Contrats_SVC.LibererJoueur(RechercherJoueurParId(pig_med.Id_joueur), true);
                                }

                                //puis on le libere
                                Contrats_SVC.LibererJoueur(jbl, true);

                                // Only the user's team is told, through message code 5009 with the
                                // player's short name.
                                if (contrats_fin[i].Id_equipe == LibMEMOIRE.Partie.Partie_Memoire.Equipe_id)
                                    Messagerie_SVC.envoyerEmail(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), Localisation.GetStringFromResources("TITRE_MESSAGE_103").Replace("#j1", RechercherNomCourtJoueur(contrats_fin[i].Id_joueur)), 5009, "", contrats_fin[i].Id_joueur, 0, 0, 0, 0, 0, 0, 0);
                            }
                        }
                }
                #endregion

                // Ages are updated in the database for all players in one call; the in-memory age
                // is raised separately on the birthday below.
                LibDAO.Joueurs.Joueurs_DAO.MettreAJourLAgeDesJoueurs(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);

                // A copy of the list is iterated, but the player objects it holds are the ones
                // being changed.
                List<Joueur> list = RechercherTousLesJoueurs();

                int count1 = list.Count;
                for (int i1 = 0; i1 < count1; i1++)
                {
                    if (list[i1].EtatCivil.Retraite == 0)
                    {
                        // An average of 2 or less is recomputed before the day's work.
                        if (list[i1].Aptitudes.Moyenne <= 2)
                            list[i1].CalculerMoyenneJoueur(true);

                        // A birthday is when day and month match the game date; a player born on
                        // 29 February only matches in leap years.
                        if (list[i1].EtatCivil.JourNaissance == LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Day && list[i1].EtatCivil.MoisNaissance == LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Month)
                        {
                            list[i1].EtatCivil.Age++;

                            //On augmente la probabilité des blessures
                            ModifierFrequenceBlessureAvecAge(list[i1]);
                        }

                        #region Moral joueur
                        // Fatigue comes first, then daily moral recovery, then the injury-return
                        // check for anyone not healthy.
                        EtatJoueurs_SVC.GestionQuotidienneFatigueJoueur(list[i1]);
                        EtatJoueurs_SVC.RecupererMoralQuotidien(list[i1]);
                        #endregion

                        if (list[i1].Blesse != (byte)Joueur.StatutBlessure.SainEtSauf)
                            Blessures_SVC.RegarderSiLeJoueurRevientDeBlessure(list[i1]);
                    }
                }
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FaireEvenementsQuotidiensJoueurs"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
            finally
            {
                // Commits even when the try block threw, so partial daily changes are kept.
                LibBDD.Connexion_Bdd.CommiterTransaction(maTransaction);
            }
        }

        /// <summary>
        /// For every player with no language, adds all languages of his nationality's country at
        /// level 100, then with an 80 percent chance adds language 2 at a level from 15 to 79
        /// unless he already has it. Each addition goes to memory and to the database inside one
        /// transaction; a failure on one player is logged and the others continue.
        /// </summary>
        public static void FixLanguagesPlayers()
        {
            SQLiteTransaction maTransaction = LibBDD.Connexion_Bdd.CommencerTransaction(); 

            try
            {
                // Players are grouped by nationality so each country is looked up once; groups
                // whose country is not found are skipped.
                var equipes = Joueurs_Memoire.ListeJoueurs.GroupBy(u => u.EtatCivil.Nationalite).Select(u => new { Country = Pays_SVC.RechercherPaysParId(u.Key), List = u.ToList() }).ToList();
                foreach (var e in equipes)
                {
                    if (e.Country != null)
                    {
                        foreach (var p in e.List)
                        {
                            if (p.EtatCivil.LanguesParlees.Count == 0)
                            {
                                try
                                {
                                    for (int i = 0; i < e.Country.LanguesParlees.Count; i++)
                                    {
                                        var la = new LangueDuJoueur(p.EtatCivil.IdJoueur, e.Country.LanguesParlees[i].IdLangue, 100);

                                        p.EtatCivil.LanguesParlees.Add(la);
                                        Langues_DAO.AjouterLangue(la);
                                    }

                                    var lfr = p.EtatCivil.LanguesParlees.Where(u => u.IdLangue == 2).Select(u => u).Count();
                                    // Next(0, 100) below 80 is an 80 percent chance, and Next(15,
                                    // 80) gives a level from 15 to 79.
                                    if (lfr == 0 && LibMEMOIRE.Partie.Partie_Memoire.random.Next(0, 100) < 80)
                                    {
                                        var la = new LangueDuJoueur(p.EtatCivil.IdJoueur, 2, LibMEMOIRE.Partie.Partie_Memoire.random.Next(15, 80));

                                        p.EtatCivil.LanguesParlees.Add(la);
                                        Langues_DAO.AjouterLangue(la);
                                    }
                                }
                                catch(Exception err)
                                {
                                    Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FixLanguagesPlayers"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FixLanguagesPlayers"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
            finally
            {
                LibBDD.Connexion_Bdd.CommiterTransaction(maTransaction);
            }
        }

        /// <summary>
        /// Retires teamless players older than 45 who are not yet retired; the list is built before
        /// the loop because MettreEnRetraite changes each player.
        /// </summary>
        public static void FixOldPlayersNotRetired()
        {
            try
            {
                var retirement = Joueurs_Memoire.ListeJoueurs.Where(u => u.EtatCivil.Age > 45 && u.EtatCivil.IdEquipe == 0 && u.EtatCivil.Retraite != 1).ToList();

                foreach (var p in retirement)
                {
                    MettreEnRetraite(p);
                }
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("FixOldPlayersNotRetired"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Starts from true; with verifier_blessures true, an injured player is unavailable. For a
        /// club, a player currently with his national selection, or placed at another team whose
        /// TypeAssociation is TYPE3_AUTRE, is also unavailable. National teams only get the injury
        /// check, and an exception returns the value reached so far.
        /// </summary>
        public static bool EstCeQueLeJoueurEstDisponiblePourJouer(Joueur joueur, Equipe equipe, bool verifier_blessures = true)
        {
            bool _isPossible = true;

            try
            {
                //On regarde si le joueur n'est pas blessé
                _isPossible = (verifier_blessures == false || joueur.Blesse == (byte)Joueur.StatutBlessure.SainEtSauf);

                

                //Si c'est pas une équipe nationale je vais voir s'il est sélectionné en nationale au quel cas il est indisponible
                if (_isPossible && equipe is EquipeClub)
                {
                    if (EstCeQueLeJoueurEstEnSelection(joueur))
                    {
                        _isPossible = false;
                    }
                    else if (joueur.EtatCivil.IdEquipeDisposition > 0 && joueur.EtatCivil.IdEquipeDisposition != equipe.IdEquipe && LibSVC.Equipes.EquipesClubs_SVC.RechercherEquipeParId(joueur.EtatCivil.IdEquipeDisposition).TypeAssociation == (byte)Equipe.TypeCompet.TYPE3_AUTRE)
                    {
                        _isPossible = false;
                    }
                }
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EstCeQueLeJoueurEstDisponiblePourJouer"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            return _isPossible;
        }

        public static bool EstCeQueLeJoueurEstEnSelection(int id_joueur)
        {
            return EstCeQueLeJoueurEstEnSelection(RechercherJoueurParId(id_joueur));
        }

        /// <summary>
        /// True only when the player's chosen national team exists, is currently in selection and
        /// lists him; no chosen team gives false.
        /// </summary>
        public static bool EstCeQueLeJoueurEstEnSelection(Joueur joueur)
        {
            bool _enSelection = false;

            try
            {
                int id_equipe_nationale = joueur.EtatCivil.EquipeNationaleChoisie;
                if (id_equipe_nationale > 0)
                {
                    EquipeNationale en = LibSVC.Equipes.EquipesNationales_SVC.RechercherEquipeNationaleParId(id_equipe_nationale);

                    //Si l'équipe est en sélection et qu'il en fait partie
                    if (en != null && en.EstEnSelection && en.ListeJoueurs.Contains(joueur.EtatCivil.IdJoueur))
                        _enSelection = true;
                }
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EstCeQueLeJoueurEstEnSelection"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            return _enSelection;
        }

        /// <summary>
        /// A player is on holiday when his club is, unless he is away with his national selection.
        /// </summary>
        public static bool EstCeQueLeJoueurEstEnVacances(Joueur joueur)
        {
            bool _enVacances = false;

            try
            {
                EquipeClub equipe = LibSVC.Equipes.EquipesClubs_SVC.RechercherEquipeParId(joueur.EtatCivil.IdEquipe);
                if (equipe != null && equipe.EstEnVacances && !Joueurs_SVC.EstCeQueLeJoueurEstEnSelection(joueur))
                    _enVacances = true;
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EstCeQueLeJoueurEstEnVacances"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }

            return _enVacances;
        }
        
        /// <summary>
        /// Marks the player retired in memory, releases him, and removes him from the roster at
        /// ListeEquipe[0] and from his national selection. It then persists the retirement,
        /// archives his current contract and all his contracts, and calls
        /// Joueurs_DAO.SupprimerInformationsSurLesJoueursRetraites. He stays in ListeJoueurs with
        /// Retraite 1.
        /// </summary>
        public static void MettreEnRetraite(Joueur joueur)
        {
            try
            {
                joueur.EtatCivil.Retraite = 1;
                // The release runs before the roster removal; List.Remove on ListeEquipe[0] does
                // nothing when the id is not there.
                LibSVC.Contrats.Contrats_SVC.LibererJoueur(joueur.EtatCivil.IdJoueur);

                LibMEMOIRE.Equipes.EquipesClubs_Memoire.ListeEquipe[0].ListeJoueurs.Remove(joueur.EtatCivil.IdJoueur);

                if (joueur.EtatCivil.EquipeNationaleChoisie > 0)
                {
                    EquipeNationale en = LibSVC.Equipes.EquipesNationales_SVC.RechercherEquipeNationaleParId(joueur.EtatCivil.EquipeNationaleChoisie);
                    if (en != null && en.ListeJoueurs.Contains(joueur.EtatCivil.IdJoueur))
                        LibSVC.Equipes.EquipesNationales_SVC.RetirerUnJoueurDeLaSelection(joueur.EtatCivil.IdJoueur, en);
                }

                Joueurs_DAO.MettreLeJoueurALaRetraite(joueur.EtatCivil.IdJoueur, false);
                LibSVC.Contrats.Contrats_SVC.ArchiverContratJoueur(joueur.EtatCivil.IdJoueur, LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
                LibSVC.Contrats.Contrats_SVC.ArchiverTousLesContratsDuJoueur(joueur.EtatCivil.IdJoueur);

                Joueurs_DAO.SupprimerInformationsSurLesJoueursRetraites(joueur.EtatCivil.IdJoueur);
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("MettreEnRetraite"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// For each player over 31, two random gates and a final test decide retirement, with borne
        /// = rounded average + (42 - age). Average 11.4 at age 33 gives borne 20: the first gate
        /// passes on a draw below 7 and the second on a draw below 10, but the final test then
        /// fails because he is under 37 with an average above 10.5, so he stays. Entries are read
        /// without a null check, so the list must have no null slots.
        /// </summary>
        public static void ListerLesRetraites()
        {
            //On récupère les moyennes des joueurs âgés pour les mettres à la retraite
            for (int i = 0; i < Joueurs_Memoire.ListeJoueurs.Count; i++)
            {
                if (Joueurs_Memoire.ListeJoueurs[i].EtatCivil.Age > 31)
                {
                    double moyenne = Joueurs_Memoire.ListeJoueurs[i].Aptitudes.Moyenne;

                    int age = Joueurs_Memoire.ListeJoueurs[i].EtatCivil.Age;

                    System.Random random = LibMEMOIRE.Partie.Partie_Memoire.random;

                    // Convert.ToInt32 rounds to the nearest integer with halves going to the even
                    // value, so 10.5 gives 10 and 11.5 gives 12.
                    int borne = Convert.ToInt32(moyenne) + (42 - age);

                    int rand = 7;

                    // A borne of 1 or less skips both draws and passes both gates, leaving only
                    // the final test; age 42 with average 1 gives borne 1.
                    if (borne > 1)
                        rand = random.Next(0, borne);

                    // Players over 34 always reach the second gate.
                    if (rand < 7 || borne <= 1 || age > 34)
                    {
                        int rand1 = 7;

                        if (borne > 1)
                            rand1 = random.Next(0, borne);

                        // A player over 37 who fails the second draw still passes with a 1-in-3
                        // chance.
                        if (rand1 < 10 || borne <= 1 || (age > 37 && random.Next(0, 3) == 0))
                        {
                            // Final test: age 37 or more, or an average of 10.5 or below.
                            if (age >= 37 || moyenne <= 10.5 || age > 41)
                            {
                                MettreEnRetraite(Joueurs_Memoire.ListeJoueurs[i]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts the amount into the current currency, then shows millions with two decimals,
        /// thousands, or the raw figure, with the localized word as suffix.
        /// </summary>
        public static string AfficherValeur(long Valeur)
        {
            double valeur = 0;
            string mille = "";

            Valeur = Convert.ToInt64(Devises_SVC.ConvertirSommeDansMonnaieCourante(Valeur, 0));

            // 2,345,678 becomes 2.35 with the MILLION text.
            if ((double)Valeur / 1000000 >= 1)
            {
                valeur = Math.Round(((double)Valeur / 1000000), 2);
                mille = Localisation.GetStringFromResources("MILLION");
            }
            else if ((double)Valeur / 1000 >= 1)
            {
                // The division happens on long values before rounding, so 12,750 gives 12 with the
                // MILLIER text.
                valeur = (long)(Math.Round((double)(Valeur / 1000), 1));
                mille = Localisation.GetStringFromResources("MILLIER");
            }
            else
            {
                // Below 1000, the converted amount is shown as is, with no suffix.
                valeur = Valeur;
            }

            return Devises_SVC.GetSymbolWithAmount(valeur, false, mille, 0);
        }

        /// <summary>
        /// Unknown position values give an empty string.
        /// </summary>
        public static string GetPosteString(byte position)
        {
            string s = string.Empty; 
            switch(position)
            {
                case (byte)LibCONSTANTES.Basket.Competences.Postes.MENEUR:
                    s = Localisation.GetStringFromResources("ABREV_MENEUR");
                    break;
                case (byte)LibCONSTANTES.Basket.Competences.Postes.ARRIERE:
                    s = Localisation.GetStringFromResources("ABREV_ARRIERE");
                    break;
                case (byte)LibCONSTANTES.Basket.Competences.Postes.AILIER:
                    s = Localisation.GetStringFromResources("ABREV_AILIER");
                    break;
                case (byte)LibCONSTANTES.Basket.Competences.Postes.INTERIEUR:
                    s = Localisation.GetStringFromResources("ABREV_INTERIEUR");
                    break;
                case (byte)LibCONSTANTES.Basket.Competences.Postes.PIVOT:
                    s = Localisation.GetStringFromResources("ABREV_PIVOT");
                    break;
            }

            return s;
        }

        /// <summary>
        /// The sex suffix from Design_SVC selects the gendered resource key; unknown positions give
        /// an empty string.
        /// </summary>
        public static string GetPosteTextuelString(byte position, byte gender)
        {
            string s2 = Design_SVC.RechercherStringSexe(gender);
            string s = string.Empty;
            switch (position)
            {
                case (byte)LibCONSTANTES.Basket.Competences.Postes.MENEUR:
                    s = Localisation.GetStringFromResources("POSTE_MENEUR" + s2);
                    break;
                case (byte)LibCONSTANTES.Basket.Competences.Postes.ARRIERE:
                    s = Localisation.GetStringFromResources("POSTE_ARRIERE" + s2);
                    break;
                case (byte)LibCONSTANTES.Basket.Competences.Postes.AILIER:
                    s = Localisation.GetStringFromResources("POSTE_AILIER" + s2);
                    break;
                case (byte)LibCONSTANTES.Basket.Competences.Postes.INTERIEUR:
                    s = Localisation.GetStringFromResources("POSTE_INTERIEUR" + s2);
                    break;
                case (byte)LibCONSTANTES.Basket.Competences.Postes.PIVOT:
                    s = Localisation.GetStringFromResources("POSTE_PIVOT" + s2);
                    break;
            }

            return s;
        }

        /// <summary>
        /// Lists every position rated 80 or more, in fixed order from meneur to pivot, joined by
        /// "/". Ratings 100, 85, 40, 0, 0 give the meneur and arriere abbreviations joined by one
        /// slash; a player with no rating of 80 gets an empty string.
        /// </summary>
        public static string GetPosteString(JoueurAptitudes ja)
        {
            string s = "";
            // pdep turns to 1 after the first position is added, so the slash is written only
            // between entries.
            int pdep = 0;

            if (ja.Aptitude_meneur >= 80)
            {
                s = Localisation.GetStringFromResources("ABREV_MENEUR");
                pdep = 1;
            }

            if (ja.Aptitude_arriere >= 80)
            {
                s += (pdep == 1 ? "/" : "") + Localisation.GetStringFromResources("ABREV_ARRIERE");
                pdep = 1;
            }

            if (ja.Aptitude_ailier >= 80)
            {
                s += (pdep == 1 ? "/" : "") + Localisation.GetStringFromResources("ABREV_AILIER");
                pdep = 1;
            }

            if (ja.Aptitude_interieur >= 80)
            {
                s += (pdep == 1 ? "/" : "") + Localisation.GetStringFromResources("ABREV_INTERIEUR");
                pdep = 1;
            }

            if (ja.Aptitude_pivot >= 80)
            {
                s += (pdep == 1 ? "/" : "") + Localisation.GetStringFromResources("ABREV_PIVOT");
                pdep = 1;
            }

            return s;
        }

        /// <summary>
        /// Same rule as the abbreviation version, with gendered full names.
        /// </summary>
        public static string GetPosteTextuelString(JoueurAptitudes ja, byte sexe)
        {
            string s2 = Design_SVC.RechercherStringSexe(sexe);
            string s = "";
            int pdep = 0;

            if (ja.Aptitude_meneur >= 80)
            {
                s = Localisation.GetStringFromResources("POSTE_MENEUR" + s2);
                pdep = 1;
            }

            if (ja.Aptitude_arriere >= 80)
            {
                s += (pdep == 1 ? "/" : "") + Localisation.GetStringFromResources("POSTE_ARRIERE" + s2);
                pdep = 1;
            }

            if (ja.Aptitude_ailier >= 80)
            {
                s += (pdep == 1 ? "/" : "") + Localisation.GetStringFromResources("POSTE_AILIER" + s2);
                pdep = 1;
            }

            if (ja.Aptitude_interieur >= 80)
            {
                s += (pdep == 1 ? "/" : "") + Localisation.GetStringFromResources("POSTE_INTERIEUR" + s2);
                pdep = 1;
            }

            if (ja.Aptitude_pivot >= 80)
            {
                s += (pdep == 1 ? "/" : "") + Localisation.GetStringFromResources("POSTE_PIVOT" + s2);
                pdep = 1;
            }

            return s;
        }

        /// <summary>
        /// Returns the gendered names of positions rated below 80, in order from meneur to pivot; a
        /// player rated 80 or more everywhere gets an empty list.
        /// </summary>
        public static List<string> GetListePostesAEntrainer(byte sexe, JoueurAptitudes aptitudes)
        { 
            List<string> _le = new List<string>();

            string s2 = Design_SVC.RechercherStringSexe(sexe);

            //Joueur peut jouer au poste mais avec un peu de training il peut s'améliorer
            if (aptitudes.Aptitude_meneur < 80)
            {
                _le.Add(Localisation.GetStringFromResources("POSTE_MENEUR" + s2));
            }

            if (aptitudes.Aptitude_arriere < 80)
            {
                _le.Add(Localisation.GetStringFromResources("POSTE_ARRIERE" + s2));
            }

            if (aptitudes.Aptitude_ailier < 80)
            {
                _le.Add(Localisation.GetStringFromResources("POSTE_AILIER" + s2));
            }

            if (aptitudes.Aptitude_interieur < 80)
            {
                _le.Add(Localisation.GetStringFromResources("POSTE_INTERIEUR" + s2));
            }

            if (aptitudes.Aptitude_pivot < 80)
            {
                _le.Add(Localisation.GetStringFromResources("POSTE_PIVOT" + s2));
            }

            return _le;
        }

        /// <summary>
        /// The height is in centimetres, and below 50 it is treated as unknown and gives an empty
        /// string. Unit option 1 shows feet and inches; any other value shows centimetres with an
        /// optional unit word.
        /// </summary>
        public static string GetTailleString(int taille, bool abrev, bool afficher_texte = true)
        {
            if (taille < 50)
            {
                return string.Empty; 
            }

            string htaille = string.Empty;

            switch (LibMEMOIRE.Options.Options_Memoire.Params.TYPE_UNITE_TAILLE_JOUEURS)
            {
                default:
                    htaille = taille.ToString() + (afficher_texte == true ? " " + (abrev == true ? Localisation.GetStringFromResources("CM") : Localisation.GetStringFromResources("OPTION_UNITE_TAILLE_CM")) : "");
                    break;
                case 1:
                    // Feet and inches are both floored: 198 cm gives 6 feet (198 / 30.48 = 6.50)
                    // and floor((198 - 182.88) / 2.54) = 5 inches, shown as 6'5.
                    int _pieds = Convert.ToInt32(Math.Floor(taille / 30.48f));
                    int _pouces = Convert.ToInt32(Math.Floor((taille - (_pieds * 30.48f)) / 2.54f));

                    htaille = _pieds.ToString() + "'" + _pouces.ToString();
                    break;
            }

            return htaille;
        }

        public static string GetHeightForEditor(int taille)
        {
            return GetTailleString(taille, false, false);
        }

        /// <summary>
        /// Imperial heights carry their own marks, so the unit text is empty for option 1.
        /// </summary>
        public static string GetHeightUnit(bool abrev)
        {
            string htaille = string.Empty;

            switch (LibMEMOIRE.Options.Options_Memoire.Params.TYPE_UNITE_TAILLE_JOUEURS)
            {
                default:
                    htaille = abrev == true ? Localisation.GetStringFromResources("CM") : Localisation.GetStringFromResources("OPTION_UNITE_TAILLE_CM");
                    break;
                case 1:
                    htaille = string.Empty;
                    break;
            }

            return htaille;
        }

        /// <summary>
        /// Parses a height typed in the current unit back to whole centimetres. Null or empty input
        /// gives 0, and text that parses in neither culture also gives 0.
        /// </summary>
        public static int GetHeightForDatabase(string height)
        {
            if (height == null || height.Length == 0)
            {
                return 0;
            }

            double res = 0;

            switch (LibMEMOIRE.Options.Options_Memoire.Params.TYPE_UNITE_TAILLE_JOUEURS)
            {
                default:
                    // The invariant culture is tried first so that "198.5" always parses, then the
                    // display culture.
                    if (Double.TryParse(height, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out res) == false)
                    {
                        Double.TryParse(height, System.Globalization.NumberStyles.Any, Localisation.CurrentCulture, out res);
                    }
                    break;
                case 1:
                    // Feet come before the apostrophe and inches after it; a missing or unreadable
                    // part counts as 0. "6'5" gives 6 x 30.48 + 5 x 2.54 = 195.58, rounded to 196,
                    // so 198 cm shown as 6'5 comes back as 196.
                    string[] res_lyr = height.Split('\'');

                    int _pieds = 0;
                    int _pouces = 0;

                    if (res_lyr.Length > 0)
                        int.TryParse(res_lyr[0], out _pieds);

                    if (res_lyr.Length > 1)
                        int.TryParse(res_lyr[1], out _pouces);

                    res = _pieds * 30.48f +
                                              _pouces * 2.54f;

                    break;
            }

            // Math.Round with no mode rounds halves to the even value, so 195.5 gives 196 and
            // 194.5 gives 194.
            return Convert.ToInt32(Math.Round(res, 0));
        }

        /// <summary>
        /// Weights below 30 give an empty string. Option 1 converts to pounds, so 90 kg gives
        /// 198.4. A space is always appended, so with afficher_texte false the result ends with a
        /// space.
        /// </summary>
        public static string RechercherLePoidsDuJoueurStr(double poids, bool abrev = true, bool afficher_texte = true)
        {
            if (poids < 30)
            {
                return string.Empty;
            }

            string styp = string.Empty;

            switch (LibMEMOIRE.Options.Options_Memoire.Params.TYPE_UNITE_POIDS_JOUEURS)
            {
                default:
                    styp = Math.Round(poids, 1).ToString(System.Globalization.CultureInfo.CurrentCulture) + " " + (afficher_texte == true ? (abrev == true ? Localisation.GetStringFromResources("OPTION_UNITE_POIDS_KG_ABREV") : Localisation.GetStringFromResources("OPTION_UNITE_POIDS_KG")) : "");
                    break;
                case 1:
                    styp = Math.Round(poids * 2.2046225f, 1).ToString() + " " + (afficher_texte == true ? (abrev == true ? Localisation.GetStringFromResources("OPTION_UNITE_POIDS_LIVRES_ABREV") : Localisation.GetStringFromResources("OPTION_UNITE_POIDS_LIVRES")) : "");
                    break;
            }

            return styp;
        }

        /// <summary>
        /// Kilograms are rounded to two decimals; pounds are returned unrounded.
        /// </summary>
        public static double RechercherLePoidsDuJoueurPourEditor(double poids)
        {
            if (poids < 30)
            {
                return 0;
            }

            double res = 0;

            switch (LibMEMOIRE.Options.Options_Memoire.Params.TYPE_UNITE_POIDS_JOUEURS)
            {
                default:
                    res = Math.Round(poids, 2);
                    break;
                case 1:
                    res = poids * 2.2046225f;
                    break;
            }

            return res;
        }

        /// <summary>
        /// Parses the typed weight the same way as the height parser, then for option 1 converts
        /// pounds back to kilograms, so 198.4 gives about 89.99. Unit option values other than 0
        /// and 1 return the number as parsed.
        /// </summary>
        public static double RechercherLePoidsDuJoueurPourBDD(string poids)
        {
            if (poids == null || poids.Length == 0)
            {
                return 0;
            }

            double res = 0;

            if (Double.TryParse(poids, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out res) == false)
            {
                Double.TryParse(poids, System.Globalization.NumberStyles.Any, Localisation.CurrentCulture, out res);
            }

            switch (LibMEMOIRE.Options.Options_Memoire.Params.TYPE_UNITE_POIDS_JOUEURS)
            {
                case 0:
                    //Pas de conversion
                    break;
                case 1:
                    res = res / 2.2046225f;
                    break;
            }

            return res;
        }

        /// <summary>
        /// Unit word for the current weight option, kilograms by default.
        /// </summary>
        public static string RechercherLePoidsDuJoueurUnit(bool abrev)
        {
            string styp = string.Empty;

            switch (LibMEMOIRE.Options.Options_Memoire.Params.TYPE_UNITE_POIDS_JOUEURS)
            {
                default:
                    styp = abrev == true ? Localisation.GetStringFromResources("OPTION_UNITE_POIDS_KG_ABREV") : Localisation.GetStringFromResources("OPTION_UNITE_POIDS_KG");
                    break;
                case 1:
                    styp = abrev == true ? Localisation.GetStringFromResources("OPTION_UNITE_POIDS_LIVRES_ABREV") : Localisation.GetStringFromResources("OPTION_UNITE_POIDS_LIVRES");
                    break;
            }

            return styp;
        }

        /// <summary>
        /// True when the modding folder is set and holds player_faces/&lt;id&gt;.png or
        /// player_faces/&lt;id&gt;.jpg.
        /// </summary>
        public static bool HasImage(JoueurEtatCivilComplet person)
        {
            if (LibMEMOIRE.Partie.Partie_Memoire.PATH_FOLDER_MODDING.Length > 0)
            {
                var path = Path.Combine(LibMEMOIRE.Partie.Partie_Memoire.PATH_FOLDER_MODDING, "player_faces", person.IdJoueur.ToString() + ".png");
                if (File.Exists(path))
                {
                    return true;
                }

                var path2 = Path.Combine(LibMEMOIRE.Partie.Partie_Memoire.PATH_FOLDER_MODDING, "player_faces", person.IdJoueur.ToString() + ".jpg");
                if (File.Exists(path2))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only a .png in the modding folder is loaded by path. Otherwise the face comes from
        /// Humains_SVC with the circle options, which are not used on the file path.
        /// </summary>
        public static Texture2D RechercherLienPhoto(Joueur joueur, bool addCircle = true, bool addTopCircle = true)
        {
            var path = Path.Combine(LibMEMOIRE.Partie.Partie_Memoire.PATH_FOLDER_MODDING, "player_faces", joueur.EtatCivil.IdJoueur.ToString() + ".png");

            if (LibMEMOIRE.Partie.Partie_Memoire.PATH_FOLDER_MODDING.Length > 0 && File.Exists(path))
            {
                return LibSVC.Humains.Humains_SVC.RechercherLaFaceDeLaPersonneFromURL(joueur, path, false, false);
            }
            else
            {
                return LibSVC.Humains.Humains_SVC.RechercherLaFaceDeLaPersonne(joueur, addCircle, addTopCircle);
            }
        }

        /// <summary>
        /// Sex 0 and 1 get the application's male and female images; any other value keeps the
        /// relative transparent image path.
        /// </summary>
        public static string RechercherLienSexe(byte sexe)
        {
            string adresse_image = @"images\transp.png";
            switch (sexe)
            {
                case 0:
                    adresse_image = Path.Combine(LibTRANSVERSE.Helper.Utils.RechercherLePathDeLApplication(), "images/decor/players/male.png");
                    break;
                case 1:
                    adresse_image = Path.Combine(LibTRANSVERSE.Helper.Utils.RechercherLePathDeLApplication(), "images/decor/players/female.png");
                    break;
            }
            return adresse_image;
        }

        /// <summary>
        /// A value of 100 gives green, 80 to 99 yellow-green, 60 to 79 orange, 40 to 59 red, and
        /// anything lower dark red.
        /// </summary>
        public static UnityEngine.Color CouleurFromPoste(int valeur)
        {
            UnityEngine.Color couleur = new UnityEngine.Color();

            if (valeur == 100)
                couleur = new UnityEngine.Color(00, 1, 0.1137f);
            else if (valeur >= 80)
                couleur = new UnityEngine.Color(0.6431f, 1, 0.0274f);
            else if (valeur >= 60)
                couleur = new UnityEngine.Color(1, 0.4157f, 0f);
            else if (valeur >= 40)
                couleur = UnityEngine.Color.red;
            else
                couleur = new UnityEngine.Color(0.498f, 00, 00);

            return couleur;
        }

        /// <summary>
        /// Maps an attribute code to its localized label; 26 and any other unlisted code give an
        /// empty string.
        /// </summary>
        public static string RechercherLeNomDeLAttribut(byte type_attribut)
        {
            string valeur = string.Empty;
            switch (type_attribut)
            {
                case 0:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_PLACEMENT");
                    break;
                case 1:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_DEF_INT");
                    break;
                case 2:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_DEF_EXT");
                    break;
                case 3:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_INTER");
                    break;
                case 4:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_REB_OFF");
                    break;
                case 5:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_REB_DEF");
                    break;
                case 6:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_3P");
                    break;
                case 7:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_2P");
                    break;
                case 8:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_LF");
                    break;
                case 9:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_DRIBBLE");
                    break;
                case 10:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_PASSE");
                    break;
                case 11:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_DRIVE");
                    break;
                case 12:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_INT");
                    break;
                case 13:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_CONTRE");
                    break;
                case 14:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_SANG");
                    break;
                case 15:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_REGULARITE");
                    break;
                case 16:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_COLLECTIF");
                    break;
                case 17:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_VITESSE");
                    break;
                case 18:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_END");
                    break;
                case 19:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_DETENTE");
                    break;
                case 20:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_PUISSANCE");
                    break;
                case 21:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_ACC");
                    break;
                case 22:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_EXPLOSIVITE");
                    break;
                case 23:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_INFLUENCE");
                    break;
                case 24:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_EXP");
                    break;
                case 25:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_CREATION");
                    break;
                case 27:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_POTENTIEL");
                    break;
                case 28:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_FREQUENCE");
                    break;
                case 29:
                    valeur = Localisation.GetStringFromResources("RAPPORT_I_3");
                    break;
                // Code 255 labels the average rather than a single attribute.
                case 255:
                    valeur = Localisation.GetStringFromResources("JOUEUR_DETAIL_MOYENNE");
                    break;
            }

            return valeur;
        }

        /// <summary>
        /// Values of 100 and above, 80 to 99, 60 to 79, and everything below 60 (negatives
        /// included) each get their own text.
        /// </summary>
        public static string RechercherAptitudeSurLePosteString(int valeur)
        {
            if (valeur >= 100)
                return Localisation.GetStringFromResources("JOUEUR_POSTE_100");
            if (valeur >= 80)
                return Localisation.GetStringFromResources("JOUEUR_POSTE_80");
            if (valeur >= 60)
                return Localisation.GetStringFromResources("JOUEUR_POSTE_60");
            return Localisation.GetStringFromResources("JOUEUR_POSTE_0");
        }

        //Tuple<valeur, titre, texte> tuple.item1 valeur tuple.item2 titre  tuple.item3 texte
        public static Tuple<double, string, string> RechercherLeNiveauDuJoueurParRapportALaCompetition(Joueur joueur, int id_competition)
        {
            // Uses the given competition as the reference and passes no link list.
            return RechercherLeNiveauDuJoueurParRapportANotreCompetition(joueur, null, id_competition);
        }

        /// <summary>
        /// The reference competition is the user's championship.
        /// </summary>
        public static Tuple<double, string, string> RechercherLeNiveauDuJoueurParRapportANotreCompetition(Joueur joueur)
        {
            return RechercherLeNiveauDuJoueurParRapportANotreCompetition(joueur, null, 0);
        }

        /// <summary>
        /// Rates the player from 0 to 100 in steps of 10 against a competition, with a title and a
        /// staff text. No scouting report gives -1 and empty strings. Without usable level bands,
        /// the stars come from MoyenneAffichage and the texts stay empty; otherwise they come from
        /// the scouted level and the bands.
        /// </summary>
        public static Tuple<double, string, string> RechercherLeNiveauDuJoueurParRapportANotreCompetition(Joueur joueur, List<LinkSentence> _liens, int id_competition_reference = 0)
        {
            double _niveau = -1;
            string _titre = string.Empty;
            string _texte = string.Empty;

            string site = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);

            // Scouting runs first so that a report can exist by the time RapportSurLeJoueur is
            // read.
            Scouting_SVC.ScouterUnJoueurSiNecessaire(joueur);
            RapportScouting rapport = joueur.RapportSurLeJoueur as RapportScouting;
            if (rapport != null)
            {
                CompetitionNiveauMoyen cnm = null;

                LibMETIER.Competitions.Competition comp = null;
                LibMETIER.Equipes.Clubs.EquipeClub _me = null;

                if (id_competition_reference > 0)
                {
                    comp = Competitions_SVC.RechercherCompetitionParId(id_competition_reference);
                    cnm = Competitions.Clubs.CompetitionNiveauMoyen_SVC.RechercherCompetitionNiveauMoyen(comp);
                }

                // The user's championship is tried whenever no bands were found, including when an
                // explicit competition had none. In that case its bands are used, comp becomes the
                // user's championship, and the sex check below is skipped.
                if (LibMEMOIRE.Partie.Partie_Memoire.Equipe_id > 0 && cnm == null)
                {
                    _me = EquipesClubs_SVC.RechercherEquipeParId(LibMEMOIRE.Partie.Partie_Memoire.Equipe_id);
                    if (_me.ChampionnatId > 0)
                    {
                        comp = Competitions_SVC.RechercherCompetitionParId(_me.ChampionnatId);
                        cnm = Competitions.Clubs.CompetitionNiveauMoyen_SVC.RechercherCompetitionNiveauMoyen(comp);
                    }
                }

                // Falls back when an explicit competition gave no bands, or, with no explicit
                // competition, when there are no bands, no user team, or the player's sex differs
                // from the user team's.
                if ((cnm == null && id_competition_reference != 0)
                        || (
                                id_competition_reference == 0
                                && (cnm == null || _me == null || joueur.EtatCivil.Sexe != _me.Sexe)
                            )
                )
                {
                    // A MoyenneAffichage of 0 or less leaves the level at -1.
                    if (joueur.MoyenneAffichage > 0)
                    {
                        _niveau = GetNiveauEtoilesFromMoyenneJoueur(joueur.MoyenneAffichage);
                    }
                }
                else
                {
                    _niveau = GetNiveauEtoilesFromNiveauJoueur(rapport.NiveauJoueur, cnm);

                    // Texts by tier: 0 too bad, 10-20 bad, 30-40 rotation, 50-60 good, 90-100 big
                    // star, and 70-80 star.
                    if (_niveau == 0)
                    {
                        _titre = Localisation.GetStringFromResources("LEVEL_PLAYER_COMPETITION_TOO_BAD" + site);
                        _texte = Localisation.GetStringFromResources("LEVEL_PLAYER_COMPETITION_TOO_BAD_STAFF" + site);
                    }
                    else if (_niveau <= 20)
                    {
                        _titre = Localisation.GetStringFromResources("LEVEL_PLAYER_COMPETITION_BAD" + site);
                        _texte = Localisation.GetStringFromResources("LEVEL_PLAYER_COMPETITION_BAD_STAFF" + site);
                    }
                    else if (_niveau <= 40)
                    {
                        _titre = Localisation.GetStringFromResources("LEVEL_PLAYER_COMPETITION_ROTATION" + site);
                        _texte = Localisation.GetStringFromResources("LEVEL_PLAYER_COMPETITION_ROTATION_STAFF" + site);
                    }
                    else if (_niveau <= 60)
                    {
                        _titre = Localisation.GetStringFromResources("LEVEL_PLAYER_COMPETITION_GOOD" + site);
                        _texte = Localisation.GetStringFromResources("LEVEL_PLAYER_COMPETITION_GOOD_STAFF" + site);
                    }
                    else if (_niveau >= 90)
                    {
                        _titre = Localisation.GetStringFromResources("LEVEL_PLAYER_COMPETITION_BIG_STAR" + site);
                        _texte = Localisation.GetStringFromResources("LEVEL_PLAYER_COMPETITION_BIG_STAR_STAFF" + site);
                    }
                    else
                    {
                        _titre = Localisation.GetStringFromResources("LEVEL_PLAYER_COMPETITION_STAR" + site);
                        _texte = Localisation.GetStringFromResources("LEVEL_PLAYER_COMPETITION_STAR_STAFF" + site);
                    }

                    // With a known scout, #s, #j1 and #c1 become links when a list is supplied and
                    // are replaced in the text otherwise. Without a scout, the title doubles as
                    // the text and only #c1 is handled.
                    Person pr_scout = LibSVC.Persons.Persons_SVC.GetPersonById(rapport.IdScout);
                    if (pr_scout != null)
                    {
                        if (_liens != null)
                        {
                            _liens.Add(new LinkSentence("#s", pr_scout.NomComplet, pr_scout, false));
                            _liens.Add(new LinkSentence("#j1", joueur.EtatCivil.NomComplet, joueur, false));
                            _liens.Add(new LinkSentence("#c1", comp.NomCompetition, comp, false));
                        }
                        else
                        {
                            _texte = _texte.Replace("#s", pr_scout.NomComplet)
                                           .Replace("#j1", joueur.EtatCivil.NomComplet)
                                           .Replace("#c1", comp.NomCompetition);
                        }
                    }
                    else
                    {
                        _texte = _titre;

                        if (_liens != null)
                        {
                            _liens.Add(new LinkSentence("#c1", comp.NomCompetition, comp, false));
                        }
                        else
                        {
                            _texte = _texte.Replace("#c1", comp.NomCompetition);
                        }
                    }

                    // The title only ever holds #c1, which is replaced in both branches.
                    _titre = _titre.Replace("#c1", comp.NomCompetition);
                }
            }

            return new Tuple<double, string, string>(_niveau, _titre, _texte);
        }

        /// <summary>
        /// Fixed thresholds on the displayed average: 12.0 falls in the 11.8 step and gives 70, and
        /// anything under 8.0 gives 0.
        /// </summary>
        public static double GetNiveauEtoilesFromMoyenneJoueur(double moyenneAffichage)
        {
            double _niveau = 0;

            if (moyenneAffichage >= 13.5)
                _niveau = 100;
            else if (moyenneAffichage >= 12.9)
                _niveau = 90;
            else if (moyenneAffichage >= 12.3)
                _niveau = 80;
            else if (moyenneAffichage >= 11.8)
                _niveau = 70;
            else if (moyenneAffichage >= 11.2)
                _niveau = 60;
            else if (moyenneAffichage >= 10.7)
                _niveau = 50;
            else if (moyenneAffichage >= 10.1)
                _niveau = 40;
            else if (moyenneAffichage >= 9.5)
                _niveau = 30;
            else if (moyenneAffichage >= 8.7)
                _niveau = 20;
            else if (moyenneAffichage >= 8.0)
                _niveau = 10;
            else
                _niveau = 0;

            return _niveau;
        }

        /// <summary>
        /// Places the scouted level in the competition's bands. Below Min_Mauvais gives 0, and
        /// inside the mauvais, remplacant and bon bands a level above the band's midpoint gets the
        /// higher of the two values. With Min_remplacant 9, Max_remplacant 11 and Min_bon 11.5, a
        /// level of 10.4 is above the midpoint of 10 and gives 40.
        /// </summary>
        public static double GetNiveauEtoilesFromNiveauJoueur(double niveauJoueur, CompetitionNiveauMoyen niveauCompetition)
        {
            double _niveau = 0;


            if (niveauJoueur < niveauCompetition.Min_Mauvais)
            {
                _niveau = 0;
            }
            else if (niveauJoueur < niveauCompetition.Min_remplacant)
            {
                if (niveauJoueur > (niveauCompetition.Min_Mauvais + (niveauCompetition.Max_mauvais - niveauCompetition.Min_Mauvais)/2))
                {
                    _niveau = 20;
                }
                else
                {
                    _niveau = 10;
                }
            }
            else if (niveauJoueur < niveauCompetition.Min_bon)
            {
                if (niveauJoueur > (niveauCompetition.Min_remplacant + (niveauCompetition.Max_remplacant - niveauCompetition.Min_remplacant) / 2))
                {
                    _niveau = 40;
                }
                else
                {
                    _niveau = 30;
                }
            }
            else if (niveauJoueur < niveauCompetition.Min_star)
            {
                if (niveauJoueur > (niveauCompetition.Min_bon + (niveauCompetition.Max_bon - niveauCompetition.Min_bon) / 2))
                {
                    _niveau = 60;
                }
                else
                {
                    _niveau = 50;
                }
            }
            else if (niveauCompetition.Max_star > 17)
            {
                // When Max_star is above 17, star grades use fixed offsets over Min_star: more
                // than 1.5 gives 100, more than 1.1 gives 90, more than 0.6 gives 80, and anything
                // else 70. With Min_star 15, a level of 16.2 gives 90.
                if (niveauJoueur > (niveauCompetition.Min_star + 1.5))
                {
                    _niveau = 100;
                }
                else if (niveauJoueur > (niveauCompetition.Min_star + 1.1))
                {
                    _niveau = 90;
                }
                else if (niveauJoueur > (niveauCompetition.Min_star + 0.6))
                {
                    _niveau = 80;
                }
                else
                {
                    _niveau = 70;
                }
            }
            else
            {
                // Otherwise, a level above Max_star + 1 gives 100, above Max_star gives 90, above
                // the star band's midpoint gives 80, and anything else 70.
                if (niveauJoueur > (niveauCompetition.Max_star + 1))
                {
                    _niveau = 100;
                }
                else if (niveauJoueur > niveauCompetition.Max_star)
                {
                    _niveau = 90;
                }
                else if (niveauJoueur > (niveauCompetition.Min_star + (niveauCompetition.Max_star - niveauCompetition.Min_star)/2))
                {
                    _niveau = 80;
                }
                else
                {
                    _niveau = 70;
                }
            }

            return _niveau;
        }

        /// <summary>
        /// Same as the two-argument version with no link list.
        /// </summary>
        public static Tuple<double, string, string, bool> RechercherLePotentielDuJoueurParRapportANotreCompetition(Joueur joueur)
        {
            return RechercherLePotentielDuJoueurParRapportANotreCompetition(joueur, null);
        }

        /// <summary>
        /// Potential counterpart of the level rating, always measured against the user's
        /// championship. The fourth value is true when the estimated maximum is within 1 of the
        /// current EtatCivil.Moyenne. No report gives -1, empty texts and false.
        /// </summary>
        public static Tuple<double, string, string, bool> RechercherLePotentielDuJoueurParRapportANotreCompetition(Joueur joueur, List<LinkSentence> _liens)
        {
            double _niveau = -1;
            string _titre = string.Empty;
            string _texte = string.Empty;
            bool _isTopCorrecte = false;

            string site = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);

            Scouting_SVC.ScouterUnJoueurSiNecessaire(joueur);
            RapportScouting rapport = joueur.RapportSurLeJoueur as RapportScouting;
            if (rapport != null)
            {
                CompetitionNiveauMoyen cnm = null;
                LibMETIER.Competitions.Competition comp = null;
                LibMETIER.Equipes.Clubs.EquipeClub _me = null;

                if (LibMEMOIRE.Partie.Partie_Memoire.Equipe_id > 0)
                {
                    _me = EquipesClubs_SVC.RechercherEquipeParId(LibMEMOIRE.Partie.Partie_Memoire.Equipe_id);
                    if (_me.ChampionnatId > 0)
                    {
                        comp = Competitions_SVC.RechercherCompetitionParId(_me.ChampionnatId);
                        cnm = Competitions.Clubs.CompetitionNiveauMoyen_SVC.RechercherCompetitionNiveauMoyen(comp);
                    }
                }

                // Falls back when there are no bands, no user team or a sex mismatch; the texts
                // then stay empty.
                if (cnm == null 
                    || _me == null
                    || joueur.EtatCivil.Sexe != _me.Sexe
                   )
                {
                    if (rapport.Potentiel > 0)
                    {
                        // The report's potential is scaled by 5, so 14 gives 70; a potential of 0
                        // or less keeps -1.
                        _niveau = rapport.Potentiel * 5;

                        // In the fallback, the estimate is made without the report.
                        double expected = Entrainements.Entrainement_SVC.RechercherLeNiveauMaxEstimeDuJoueur(joueur, null);
                        if (Math.Abs(expected - joueur.EtatCivil.Moyenne) < 1)
                            _isTopCorrecte = true;
                    }
                }
                else
                {
                    // With bands, the estimate uses the scouting report and is placed in the bands
                    // by GetPotentielEtoilesFromPotentielJoueur; the texts follow the same tiers
                    // as the level rating.
                    double NiveauMaxEstime = LibSVC.Entrainements.Entrainement_SVC.RechercherLeNiveauMaxEstimeDuJoueur(joueur, rapport);
                    if (Math.Abs(NiveauMaxEstime - joueur.EtatCivil.Moyenne) < 1)
                        _isTopCorrecte = true;

                    _niveau = GetPotentielEtoilesFromPotentielJoueur(NiveauMaxEstime, cnm);

                    if (_niveau == 0)
                    {
                        _titre = Localisation.GetStringFromResources("POTENTIAL_PLAYER_COMPETITION_TOO_BAD" + site);
                        _texte = Localisation.GetStringFromResources("POTENTIAL_PLAYER_COMPETITION_TOO_BAD_STAFF" + site);
                    }
                    else if (_niveau <= 20)
                    {
                        _titre = Localisation.GetStringFromResources("POTENTIAL_PLAYER_COMPETITION_BAD" + site);
                        _texte = Localisation.GetStringFromResources("POTENTIAL_PLAYER_COMPETITION_BAD_STAFF" + site);
                    }
                    else if (_niveau <= 40)
                    {
                        _titre = Localisation.GetStringFromResources("POTENTIAL_PLAYER_COMPETITION_ROTATION" + site);
                        _texte = Localisation.GetStringFromResources("POTENTIAL_PLAYER_COMPETITION_ROTATION_STAFF" + site);
                    }
                    else if (_niveau <= 60)
                    {
                        _titre = Localisation.GetStringFromResources("POTENTIAL_PLAYER_COMPETITION_GOOD" + site);
                        _texte = Localisation.GetStringFromResources("POTENTIAL_PLAYER_COMPETITION_GOOD_STAFF" + site);
                    }
                    else if (_niveau >= 90)
                    {
                        _titre = Localisation.GetStringFromResources("POTENTIAL_PLAYER_COMPETITION_BIG_STAR" + site);
                        _texte = Localisation.GetStringFromResources("POTENTIAL_PLAYER_COMPETITION_BIG_STAR_STAFF" + site);
                    }
                    else
                    {
                        _titre = Localisation.GetStringFromResources("POTENTIAL_PLAYER_COMPETITION_STAR" + site);
                        _texte = Localisation.GetStringFromResources("POTENTIAL_PLAYER_COMPETITION_STAR_STAFF" + site);
                    }

                    Person pr_scout = LibSVC.Persons.Persons_SVC.GetPersonById(rapport.IdScout);
                    if (pr_scout != null)
                    {
                        if (_liens != null)
                        {
                            _liens.Add(new LinkSentence("#s", pr_scout.NomComplet, pr_scout, false));
                            _liens.Add(new LinkSentence("#j1", joueur.EtatCivil.NomComplet, joueur, false));
                            _liens.Add(new LinkSentence("#c1", comp.NomCompetition, comp, false));
                        }
                        else
                        {
                            _texte = _texte.Replace("#s", pr_scout.NomComplet)
                                           .Replace("#j1", joueur.EtatCivil.NomComplet)
                                           .Replace("#c1", comp.NomCompetition);
                        }
                    }
                    else
                    {
                        _texte = _titre;

                        if (_liens != null)
                        {
                            _liens.Add(new LinkSentence("#c1", comp.NomCompetition, comp, false));
                        }
                        else
                        {
                            _texte = _texte.Replace("#c1", comp.NomCompetition);
                        }
                    }

                    _titre = _titre.Replace("#c1", comp.NomCompetition);
                }
            }

            return new Tuple<double, string, string, bool>(_niveau, _titre, _texte, _isTopCorrecte);
        }

        /// <summary>
        /// Same bands as GetNiveauEtoilesFromNiveauJoueur, except that the star band is always
        /// graded against Max_star, with no fixed-offset case for Max_star above 17.
        /// </summary>
        public static double GetPotentielEtoilesFromPotentielJoueur(double niveauJoueurEstime, CompetitionNiveauMoyen niveauCompetition)
        {
            double _niveau = 0;

            if (niveauJoueurEstime < niveauCompetition.Min_Mauvais)
            {
                _niveau = 0;
            }
            else if (niveauJoueurEstime < niveauCompetition.Min_remplacant)
            {
                if (niveauJoueurEstime > (niveauCompetition.Min_Mauvais + (niveauCompetition.Max_mauvais - niveauCompetition.Min_Mauvais) / 2))
                {
                    _niveau = 20;
                }
                else
                {
                    _niveau = 10;
                }
            }
            else if (niveauJoueurEstime < niveauCompetition.Min_bon)
            {
                if (niveauJoueurEstime > (niveauCompetition.Min_remplacant + (niveauCompetition.Max_remplacant - niveauCompetition.Min_remplacant) / 2))
                {
                    _niveau = 40;
                }
                else
                {
                    _niveau = 30;
                }
            }
            else if (niveauJoueurEstime < niveauCompetition.Min_star)
            {
                if (niveauJoueurEstime > (niveauCompetition.Min_bon + (niveauCompetition.Max_bon - niveauCompetition.Min_bon) / 2))
                {
                    _niveau = 60;
                }
                else
                {
                    _niveau = 50;
                }
            }
            else
            {
                if (niveauJoueurEstime > (niveauCompetition.Max_star + 1))
                {
                    _niveau = 100;
                }
                else if (niveauJoueurEstime > niveauCompetition.Max_star)
                {
                    _niveau = 90;
                }
                else if (niveauJoueurEstime > (niveauCompetition.Min_star + (niveauCompetition.Max_star - niveauCompetition.Min_star) / 2))
                {
                    _niveau = 80;
                }
                else
                {
                    _niveau = 70;
                }
            }

            return _niveau;
        }

        /// <summary>
        /// Only a player with no chosen country yet is changed; a later call for another team does
        /// nothing.
        /// </summary>
        public static void ChoisirUneSelectionNationale(Joueur joueur, EquipeNationale equipe)
        {
            try
            {
                if (joueur.EtatCivil.IdPaysSelectionChoisie == 0)
                {
                    // The first nationality wins when the country contains both.
                    if (equipe.PaysAssocie.EstCeQueLaNationaliteEstContenue(joueur.EtatCivil.Nationalite))
                    {
                        joueur.EtatCivil.IdPaysSelectionChoisie = joueur.EtatCivil.Nationalite;
                    }
                    else if (equipe.PaysAssocie.EstCeQueLaNationaliteEstContenue(joueur.EtatCivil.Nationalite_bis))
                    {
                        joueur.EtatCivil.IdPaysSelectionChoisie = joueur.EtatCivil.Nationalite_bis;
                    }

                    // If neither nationality belongs to the country, the choice stays at 0 and
                    // nothing is stored.
                    if (joueur.EtatCivil.IdPaysSelectionChoisie > 0)
                    {
                        Joueurs_DAO.ChoisirUneSelection(joueur.EtatCivil.IdJoueur, joueur.EtatCivil.IdPaysSelectionChoisie);
                        joueur.EtatCivil.EquipeNationaleChoisie = LibSVC.Equipes.EquipesNationales_SVC.RechercherEquipeNationaleIdParPays(joueur.EtatCivil.IdPaysSelectionChoisie, joueur.EtatCivil.Sexe);
                    }
                }
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("ChoisirUneSelectionNationale"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Releases the player (so his moral is handled), deletes him from the database along with
        /// his affinities, composition and tactics, archives his contracts, removes him from a
        /// national selection and from any disposition, and finally nulls his slot in ListeJoueurs.
        /// The slot is nulled rather than removed so other stored indices stay valid.
        /// RechercherJoueurParId notices the null, rebuilds through CreateHastable and falls back
        /// to the database, and that rebuild also drops his id from club rosters.
        /// </summary>
        public static void SupprimerUnJoueur(Joueur joueur)
        {
            try
            {
                //on libere pour gérer le moral du joueur
                LibSVC.Contrats.Contrats_SVC.LibererJoueur(joueur, true);

                //on le supprime de la base
                Joueurs_DAO.SupprimerUnJoueur(joueur.EtatCivil.IdJoueur);

                //on supprime les affinités liées à ce joueur
                LibSVC.Humains.Affinites_SVC.SupprimerToutesLesAffinitesLieesAuJoueur(joueur);
                
                //on supprime sa composition et sa tactique pour liberer de la place
                Tactiques.Tactiques_SVC.SupprimerLaCompositionPourUnJoueur(joueur.EtatCivil.IdJoueur, 0);
                // Both tactic calls pass 0 as the second argument.
                Tactiques.Tactiques_SVC.SupprimerTactiqueIndividuelle(joueur.EtatCivil.IdJoueur, 0);

                //on archive les contrats publics et privés
                LibSVC.Contrats.Contrats_SVC.ArchiverTousLesContratsDuJoueur(joueur.EtatCivil.IdJoueur);

                if (joueur.EtatCivil.EquipeNationaleChoisie > 0 || joueur.EtatCivil.IdPaysSelectionChoisie > 0)
                {
                    EquipeNationale en = null;
                    // With no national team id yet, the selection is found from the chosen country
                    // and the player's sex.
                    if (joueur.EtatCivil.EquipeNationaleChoisie == 0)  //pas dej choirsi une equipe
                    {
                        en = LibSVC.Equipes.EquipesNationales_SVC.RechercherEquipeNationaleParPays(joueur.EtatCivil.IdPaysSelectionChoisie, joueur.EtatCivil.Sexe);
                    }
                    else
                    {
                        en = LibSVC.Equipes.EquipesNationales_SVC.RechercherEquipeNationaleParId(joueur.EtatCivil.EquipeNationaleChoisie);
                    }

                    if (en != null && en.ListeJoueurs.Contains(joueur.EtatCivil.IdJoueur)) //avec le reinit c'est maintenant posible
                        LibSVC.Equipes.EquipesNationales_SVC.RetirerUnJoueurDeLaSelection(joueur.EtatCivil.IdJoueur, en);
                }

                // A player placed at another team is withdrawn through Tactiques_SVC with team 0.
                if (joueur.EtatCivil.IdEquipeDisposition > 0)
                {
                    LibSVC.Tactiques.Tactiques_SVC.MettreUnJoueurADispositionDUneEquipe(joueur, 0, true);
                }

                //on le gère en mémoire
                Joueurs_Memoire.ListeJoueurs[(int)Joueurs_Memoire.CorrespondanceIdJoueurs[joueur.EtatCivil.IdJoueur]] = null;
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("SupprimerUnJoueur"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }

        /// <summary>
        /// Deletes teamless players with Statut 1 aged 21 or more. The null check skips slots left
        /// by earlier deletions, and the list is built before the loop because each deletion nulls
        /// a slot.
        /// </summary>
        public static void SupprimerTousLesEspoirsTropVieux()
        {
            try
            {
                var esps = Joueurs_Memoire.ListeJoueurs.Where(u => u != null && u.EtatCivil.Age >= 21 && u.Statut == 1 && u.EtatCivil.IdEquipe == 0).ToList();
                for (int i = 0; i < esps.Count; i++)
                {
                    SupprimerUnJoueur(esps[i]);
                }
            }
            catch (Exception err)
            {
                Monitoring.Exception(err, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("SupprimerTousLesEspoirsTropVieux"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }
        #endregion
    }
}
