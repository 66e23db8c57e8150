/*
 * Runs the monthly bookkeeping of every club and gives readable labels and queries for its bank
 * records. FaireBanque opens one database transaction, then for each club reads its budget and
 * subtracts costs worked out from the club's initial budget, its championship's reputation, its
 * roster's contracts, its staff and the away matches of the past month. It then settles last
 * month's unpaid bank rows and writes the new current budget back, and the transaction is
 * committed at the end whatever happened. Only the club held in Partie_Memoire.Equipe_id also gets
 * dated bank rows, a monthly budget record and messages. The addTransaction overloads and query
 * methods wrap Banque_DAO, and RechercherLeNomDuType turns a stored row into a label from its type
 * and complement ids.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using LibBDD;
using LibCONSTANTES.Equipes;
using LibDAO.Equipes.Clubs;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Contrats;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibMETIER.Persons;
using LibSVC.Calendriers;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Contrats;
using LibSVC.Equipes.Staffs;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibSVC.Persons;
using LibTRANSVERSE.Helper;
using ContratJoueurSimple = LibMETIER.Contrats.ContratJoueurSimple;
using Equipe = LibMETIER.Equipes.Equipe;
using JobType = LibMETIER.Humains.JobType;
using Joueur = LibMETIER.Joueurs.Joueur;

#endregion

namespace LibSVC.Equipes.Clubs
{
  /// <summary>
  /// Holds only static methods and a constant, so nothing is shared between calls apart from the
  /// database transaction FaireBanque opens itself.
  /// </summary>
  public class Banque_SVC
  {
    private const string nomClasse = "Banque_SVC";

    #region Methods and Functions

    /// <summary>
    ///   Faire la banque pour toute les equipes. Methode appeller soit via le changement de date, soit via simulation de pub
    /// </summary>
    public static void FaireBanque()
    {
      // One transaction wraps the run over every club, so all budget updates and bank rows of the
      // month are written together; the finally block commits it even after a failure, and the
      // code never rolls it back.
      SQLiteTransaction parametre = Connexion_Bdd.CommencerTransaction();

      try
      {
        // Each returned club must carry its EquipesAssociees and ListeJoueurs, since both are read
        // below without being loaded again.
        List<EquipeClub> lListeEquipes = EquipesClubs_SVC.RechercherToutesLesEquipes( 100, true, true );
        // One month before the current game date. Together with the current date it bounds the
        // away-match window, and its month and year pick which bills are settled; AddMonths rolls
        // the year back, so a January date gives December of the year before.
        DateTime lDateTempo1 = Partie_Memoire.DateActuelle.AddMonths( -1 );

        //On boucle sur chaque equipes
        for ( int i = 0; i < lListeEquipes.Count; i++ )
        {
          try
          {
            // Costs are subtracted from Budget_actuel, but most rates below scale with
            // Budget_init, so a club's monthly costs don't shrink as its cash falls.
            Budget lBudget = Budget_DAO.RechercheObjetBudgetByIdEquipe( lListeEquipes[ i ].IdEquipe );

            // The running balance starts from the stored current budget. Every cost below is taken
            // from this local copy, which is written back only at the end, so an exception part
            // way through leaves the club's stored Budget_actuel as it was.
            int lBudgetCalcul = lBudget.Budget_actuel;

            //Info sur la compétition du club
            Competition lCompetitionTempo = null;
            // A ChampionnatId of zero or below leaves the competition null, and every reputation
            // scale below then falls back to its lowest rate, the no-competition one.
            if ( lListeEquipes[ i ].ChampionnatId > 0 )
            {
              // Its Reputation picks the scouting, administrative and operating tiers further
              // down.
              lCompetitionTempo = Competitions_SVC.RechercherCompetitionParId( lListeEquipes[ i ].ChampionnatId );
            }

            //Frai de scouting
            int lFraiScouting = 0;
            // Training-centre costs apply only to clubs with age category 0 that have at least one
            // associated team of type ClubAssocie; any other club pays none.
            if ( lListeEquipes[ i ].CategorieAgeCalendrier == 0 )
            {
              if ( lListeEquipes[ i ].EquipesAssociees.Where(u => u.TypeAssociation == ( int )EnumTypeAssociationEquipe.ClubAssocie).ToList().Count > 0 )
              {
                if ( lCompetitionTempo != null )
                {
                  // Above 70 the club pays its whole yearly Centre_formation spread over twelve
                  // months, above 49 it pays 75%, above 30 it pays 50%, and otherwise 30%.
                  // Example: Centre_formation 120000 at reputation 60 gives 120000 * 0.75 / 12 =
                  // 7500 a month.
                  if ( lCompetitionTempo.Reputation > 70 )
                  {
                    // Math.Round here and below uses the default round-half-to-even rule, so
                    // 7500.5 becomes 7500 and 7501.5 becomes 7502.
                    lFraiScouting = (int)Math.Round(Convert.ToDouble(lBudget.Centre_formation / 12), 0);
                  }
                  else if ( lCompetitionTempo.Reputation > 49 )
                  {
                    lFraiScouting = (int)Math.Round(Convert.ToDouble(lBudget.Centre_formation * 0.75 / 12), 0);
                  }
                  else if ( lCompetitionTempo.Reputation > 30 )
                  {
                    lFraiScouting = (int)Math.Round(Convert.ToDouble(lBudget.Centre_formation * 0.5 / 12), 0);
                  }
                  else
                  {
                    lFraiScouting = (int)Math.Round(Convert.ToDouble(lBudget.Centre_formation * 0.3 / 12), 0);
                  }
                }
                else
                {
                  // A club with the ClubAssocie link but no competition pays a quarter of its
                  // yearly centre budget, spread over twelve months.
                  lFraiScouting = (int)Math.Round(Convert.ToDouble(lBudget.Centre_formation * 0.25 / 12), 0);
                }
              }
            }
            //On enleve les frais de scouting
            lBudgetCalcul -= lFraiScouting;

            //Frais de payroll
            bool lCompetitionSalaryStaff = lListeEquipes[ i ].ChampionnatId == 0 ||
                                           CompetitionsClubs_SVC.RechercherCompetitionParId( lListeEquipes[ i ].ChampionnatId )
                                             .SalariesStaffInPayroll;

            // Player payroll is looked up only when the roster is not empty, so an empty roster
            // leaves it at 0. The last argument is true only for the player's own club, and the
            // result is both subtracted here and reported in the messages sent further down.
            int lFraisStaffResult = 0;
            if ( lListeEquipes[ i ].ListeJoueurs.Count > 0 )
            {
              //On rajoute le montant des salaires des joueurs
              lFraisStaffResult = Budgets_SVC.RechercherSalaireParEquipe( lListeEquipes[ i ].IdEquipe, false,
                ( lListeEquipes[ i ].IdEquipe == Partie_Memoire.Equipe_id ) );
              //On enleve les salaires du player hors staff
              lBudgetCalcul -= lFraisStaffResult;
            }

            //Frai de Logement
            //On calcul le montant a payer pour les logements'
            int lPayerLesLogements = 0;
            // Each rostered player whose current contract is a ContratJoueurSimple with Logement
            // set adds what PayerLeLogement returns; a player with no current contract or another
            // contract type adds nothing.
            for ( int a = 0; a < lListeEquipes[ i ].ListeJoueurs.Count; a++ )
            {
              ContratJoueur lContratTempo =
                Contrats_SVC.RechercherContratJoueurEnCours( lListeEquipes[ i ].ListeJoueurs[ a ] );

              if ( lContratTempo != null && lContratTempo is ContratJoueurSimple &&
                   ( ( ContratJoueurSimple )lContratTempo ).Logement )
                lPayerLesLogements += Contrats_SVC.PayerLeLogement( ( ContratJoueurSimple )lContratTempo );
            }
            //On enleve les salaires des hotels
            lBudgetCalcul -= lPayerLesLogements;

            //Frai administratif
            int lFraiAdministatifTempo = 0;
            //Frai Administratif - NBA
            if ( lListeEquipes[ i ].ChampionnatId == 44 )
            {
              // The yearly administrative rate is applied to Budget_init and divided by twelve.
              // Championships 44 and 71 (NBA and NCAA in the code's comments) have their own rates
              // and are checked before the age category, so they win even when that category is
              // not zero.
              lFraiAdministatifTempo =
                (int)
                  Math.Round(lBudget.Budget_init*Banque_CONSTANTES.FRAIS_ANNUEL_SALAIRE_ADMINISTRATIF_NBA /12);
            }
            else if ( lListeEquipes[ i ].ChampionnatId == 71 )//Frai Administratif - NCAA
            {
              lFraiAdministatifTempo =
                (int)
                  Math.Round(lBudget.Budget_init *
                                       Banque_CONSTANTES.FRAIS_ANNUEL_SALAIRE_ADMINISTRATIF_NCAA /12);
            }
            else if ( lListeEquipes[ i ].CategorieAgeCalendrier != 0 )
            {
              // Any other club with a non-zero age category uses the non-pro rate, whatever its
              // competition's reputation.
              lFraiAdministatifTempo =
                (int)
                  Math.Round(lBudget.Budget_init * Banque_CONSTANTES.FRAIS_ANNUEL_SALAIRE_ADMINISTRATIF_NON_PRO /12);
            }
            else
            {
              //Frai Administratif - Championnat Pro
              if ( lCompetitionTempo != null )
              {
                // Pro clubs scale the base administrative rate by reputation: 100% above 70, 90%
                // above 49, 60% above 30, 45% otherwise, and 25% with no competition. Example:
                // Budget_init 1200000 with a rate of 0.06 at reputation 40 gives 1200000 * 0.036 /
                // 12 = 3600.
                if ( lCompetitionTempo.Reputation > 70 )
                {
                  lFraiAdministatifTempo =
                    (int)
                      Math.Round(lBudget.Budget_init*Banque_CONSTANTES.FRAIS_ANNUEL_SALAIRE_ADMINISTRATIF /12);
                }
                else if ( lCompetitionTempo.Reputation > 49 )
                {
                  lFraiAdministatifTempo =
                    (int)
                      Math.Round( ( lBudget.Budget_init *
                                    ( Banque_CONSTANTES.FRAIS_ANNUEL_SALAIRE_ADMINISTRATIF * 0.90 ) /12f ));
                }
                else if ( lCompetitionTempo.Reputation > 30 )
                {
                  lFraiAdministatifTempo =
                    (int)
                      Math.Round(( lBudget.Budget_init*
                                   ( Banque_CONSTANTES.FRAIS_ANNUEL_SALAIRE_ADMINISTRATIF * 0.60 )/12f));
                }
                else
                {
                  lFraiAdministatifTempo =
                    (int)
                      Math.Round(( lBudget.Budget_init*
                                   ( Banque_CONSTANTES.FRAIS_ANNUEL_SALAIRE_ADMINISTRATIF * 0.45 ) / 12f ));
                }
              }
              else
              {
                lFraiAdministatifTempo =
                  (int)
                    Math.Round( ( lBudget.Budget_init *Banque_CONSTANTES.FRAIS_ANNUEL_SALAIRE_ADMINISTRATIF * 0.25 ) / 12f );
              }
            }
            //Frai de fonctionnement
            int lFraiDeTaxe = 0, lFraiDeFonctionnement = 0;

            //Frai de fonctionnement - NBA
            if ( lListeEquipes[ i ].ChampionnatId == 44 )
            {
              // For championship 44 the tax is a fixed monthly constant not scaled by budget;
              // every other club pays Budget_init times a yearly rate, divided by twelve.
              lFraiDeTaxe = Banque_CONSTANTES.FRAIS_MENSUEL_IMPOT_TAXE_CHARGE_NBA;
              lFraiDeFonctionnement =
                (int)
                  Math.Round(lBudget.Budget_init * Banque_CONSTANTES.FRAIS_ANNUEL_FONCTIONNEMENT_CLUB_NBA /12);
            }
            else if ( lListeEquipes[ i ].ChampionnatId == 71 ) //Frai de fonctionnement - NCAA
            {
              // Championship 71 uses the common tax rate but its own operating rate, with no
              // reputation scaling.
              lFraiDeTaxe =
                (int)
                  Math.Round( lBudget.Budget_init *Banque_CONSTANTES.FRAIS_ANNUEL_IMPOT_TAXE_CHARGE /12);
              lFraiDeFonctionnement =
                (int)
                  Math.Round(lBudget.Budget_init * Banque_CONSTANTES.FRAIS_ANNUEL_FONCTIONNEMENT_CLUB_NCAA/12 );
            }
            else
            {
              lFraiDeTaxe =
                (int)
                  Math.Round( lBudget.Budget_init * Banque_CONSTANTES.FRAIS_ANNUEL_IMPOT_TAXE_CHARGE / 12f );
            
              // Operating costs follow reputation like the administrative ones but with other
              // steps: 100% above 70, 85% above 49, 65% above 30, 45% otherwise, and 25% with no
              // competition.
              if ( lCompetitionTempo != null )
              {
                if ( lCompetitionTempo.Reputation > 70 )
                {
                  lFraiDeFonctionnement =
                    (int)
                      Math.Round(lBudget.Budget_init *Banque_CONSTANTES.FRAIS_ANNUEL_FONCTIONNEMENT_CLUB /12f );
                }
                else if ( lCompetitionTempo.Reputation > 49 )
                {
                  lFraiDeFonctionnement =
                    (int)
                      Math.Round( lBudget.Budget_init *
                                  ( Banque_CONSTANTES.FRAIS_ANNUEL_FONCTIONNEMENT_CLUB * 0.85 ) / 12f );
                }
                else if ( lCompetitionTempo.Reputation > 30 )
                {
                  lFraiDeFonctionnement =
                    (int)
                      Math.Round(lBudget.Budget_init *
                                 ( Banque_CONSTANTES.FRAIS_ANNUEL_FONCTIONNEMENT_CLUB * 0.65 ) / 12f );
                }
                else
                {
                  lFraiDeFonctionnement =
                    (int)
                      Math.Round( lBudget.Budget_init* 
                                  ( Banque_CONSTANTES.FRAIS_ANNUEL_FONCTIONNEMENT_CLUB * 0.45 ) / 12f );
                }
              }
              else
              {
                lFraiDeFonctionnement =
                  (int)
                    Math.Round(lBudget.Budget_init *
                               ( Banque_CONSTANTES.FRAIS_ANNUEL_FONCTIONNEMENT_CLUB * 0.25 ) / 12f );
              }
            }

            //ON enleve les frais administratifs, de charge et d'impot
            lBudgetCalcul -= lFraiAdministatifTempo + lFraiDeFonctionnement + lFraiDeTaxe;

            //Frai de déplacement
            int[]
              lDeplacement = Calendrier_SVC.nbMatchExterieurMensuel( lListeEquipes[ i ].IdEquipe,
                lListeEquipes[ i ].ChampionnatId, lDateTempo1, Partie_Memoire.DateActuelle );
            // The array returned for the window from one month ago to now is priced per element:
            // championship 44 pays 12000 per unit of element 0, and any other club pays 2000 per
            // unit of element 0 plus 8400 per unit of element 1. Example: values 3 and 1 give 6000
            // + 8400 = 14400.
            int lFraiDeplacement = 0;

            if ( lListeEquipes[ i ].ChampionnatId == 44 )
            {
              lFraiDeplacement = 12000*lDeplacement[0];
              //NBA
            }
            else
            {
              lFraiDeplacement = 2000*lDeplacement[0] + 8400*lDeplacement[1];
              //Non-NBA
            }


            //On enleve le frais de deplacement
            lBudgetCalcul -= lFraiDeplacement;

            //C'est le staff qui paye
            int lPayerLesCompetitions = 0;

            // Staff pay is deducted when the club has no championship or its competition has
            // SalariesStaffInPayroll set. The || above short-circuits, so no competition lookup is
            // made for id 0.
            if(lCompetitionSalaryStaff)
            {
              // The yearly staff salary is divided by 12 and rounded to a whole amount. The second
              // argument is true only for the player's own club when that id is positive.
              lPayerLesCompetitions = (int)Math.Round(Staff_SVC.RechercherSalaireAnnuelDuStaff(lListeEquipes[i], ( lListeEquipes[ i ].IdEquipe > 0 && lListeEquipes[ i ].IdEquipe == Partie_Memoire.Equipe_id)) / 12d, 0);
            }

            //On enleve les salaires des competitions
            lBudgetCalcul -= lPayerLesCompetitions;

            //Factures impayé du mois d'avant
            // Settled once the club's costs are worked out, so a club that fails before keeps
            // them unpaid.
            lBudgetCalcul += factureDuMoisPrecedentImpayé( lListeEquipes[ i ].IdEquipe, ( byte )lDateTempo1.Month,
              ( short )lDateTempo1.Year );

            //Ajout des dans la banque les montants payés
            if ( Partie_Memoire.Equipe_id == ( lListeEquipes[ i ].IdEquipe ) )
            {
              // Only the player's club gets bank rows. Each cost is stored negated and marked done
              // at the current date, and this overload drops any zero amount. Payroll, housing and
              // staff pay get no row here; they appear only in the summary message.
              addTransaction( lListeEquipes[ i ].IdEquipe,( byte )EnumBanqueType.FraisDeplacement,
                Partie_Memoire.DateActuelle, -lFraiDeplacement, true );
              addTransaction( lListeEquipes[ i ].IdEquipe,( byte )EnumBanqueType.ImpotTaxesCharges,
                Partie_Memoire.DateActuelle, -lFraiDeTaxe, true );
              addTransaction( lListeEquipes[ i ].IdEquipe,
                ( byte )EnumBanqueType.FraisFonctionnementFonctionnementAdministratif,
                Partie_Memoire.DateActuelle, -lFraiAdministatifTempo, true );
              addTransaction( lListeEquipes[ i ].IdEquipe, ( byte )EnumBanqueType.FraisDeFonctionnement,
                Partie_Memoire.DateActuelle, -lFraiDeFonctionnement, true );
              addTransaction( lListeEquipes[ i ].IdEquipe, ( byte )EnumBanqueType.FraisFormationCentre,
                Partie_Memoire.DateActuelle, -lFraiScouting, true );
              // The monthly record takes the new current budget, after every deduction and the
              // settled bills.
              Budgets_SVC.InsertionBudgetMensuel( lListeEquipes[ i ].IdEquipe, Partie_Memoire.DateActuelle, lBudgetCalcul );
              // The salary notice is sent only when player payroll was above zero, while the
              // summary message after it is always sent.
              if ( lFraisStaffResult > 0 )
              {
                Messagerie_SVC.envoyerEmail( Partie_Memoire.DateActuelle, Localisation.GetStringFromResources( "MESSAGE_ADMIN" ),
                  Localisation.GetStringFromResources( "TITRE_SALAIRE" ), 24, 0, lListeEquipes[ i ].IdEquipe, 0, 0, 0,
                  0, 0, 0, 0 );
              }

              // Message type 95 carries, in order, player payroll, staff pay, administrative,
              // operating, tax, travel, training-centre and housing amounts.
              Messagerie_SVC.envoyerEmail( Partie_Memoire.DateActuelle, Localisation.GetStringFromResources( "MESSAGE_ADMIN" ),
                Localisation.GetStringFromResources( "SUJET_MESSAGE_95" ), 95, 0, lFraisStaffResult, lPayerLesCompetitions,
                lFraiAdministatifTempo, lFraiDeFonctionnement, lFraiDeTaxe, lFraiDeplacement, lFraiScouting,
                lPayerLesLogements );
            }


            //MAJ du budget actuelle
            lBudget.Budget_actuel = lBudgetCalcul;

            // Every club's new Budget_actuel is persisted here, not just the player's club. A
            // failure before this line leaves that club's stored budget unchanged, and the other
            // clubs still run.
            Budgets_SVC.MiseAJourDYNEquipeETDYNBudget( lListeEquipes[ i ], lBudget );
          }
          catch(Exception e)
          {
            // A club that fails is logged and the other clubs are still run.
            Monitoring.Exception( e,
              "Banque_SVC > " + MethodInfoHelper.GetCurrentMethod( "FaireBanque" ) + " > team:" + lListeEquipes[ i ].IdEquipe, Partie_Memoire.DateActuelle );
          }
        }
      }
      catch(Exception e)
      {
        // Only a failure outside the clubs' own runs lands here; clubs already processed keep
        // their new budgets because the finally block still commits.
        Monitoring.Exception( e,
          "Banque_SVC > " + MethodInfoHelper.GetCurrentMethod( "FaireBanque" ), Partie_Memoire.DateActuelle );
      }
      finally
      {
        //On commit la connexion si elle est local a la methode
        Connexion_Bdd.CommiterTransaction( parametre );
      }
    }

    /// <summary>
    ///   Ajouter une trasaction
    /// </summary>
    /// <param name="id_equipe"></param>
    /// <param name="type"></param>
    /// <param name="jour"></param>
    /// <param name="mois"></param>
    /// <param name="annee"></param>
    /// <param name="prix"></param>
    /// <param name="fait"></param>
    /// <param name="complement"></param>
    /// <param name="complement2"></param>
    public static void addTransaction( int id_equipe, byte type, byte jour, byte mois, short annee, int prix, bool fait,
      int complement = 0, int complement2 = 0 )
    {
      // This overload writes the row whatever the amount, zero included; the Banque constructor
      // takes the amount before the day, month and year.
      Banque_DAO.addTransactionBancaire( new Banque( id_equipe, type, prix, jour, mois, annee, fait, complement,
        complement2 ) );
    }

    /// <summary>
    ///   Ajouter une trasaction
    /// </summary>
    /// <param name="id_equipe"></param>
    /// <param name="type"></param>
    /// <param name="date"></param>
    /// <param name="prix"></param>
    /// <param name="fait"></param>
    /// <param name="complement"></param>
    /// <param name="complement2"></param>
    public static void addTransaction( int id_equipe, byte type, DateTime date, int prix, bool fait, int complement = 0,
      int complement2 = 0 )
    {
      // A zero amount writes nothing, so FaireBanque can pass every cost without checking it
      // first. Non-zero amounts are split into the day, month and year of the given date.
      if ( prix != 0 )
      {
        Banque_DAO.addTransactionBancaire( new Banque( id_equipe, type, prix, ( byte )date.Day, ( byte )date.Month,
          ( short )date.Year, fait, complement, complement2 ) );
      }
    }

    /// <summary>
    ///   Recherche toutes les transactions bancaire d'une equipe
    /// </summary>
    /// <param name="id_equipe"></param>
    /// <returns></returns>
    public static List<Banque> RechercherToutesLesTransactionsDUneEquipe( int id_equipe )
    {
      // Passes the id straight to Banque_DAO; row order and filtering are those of the DAO query.
      return Banque_DAO.RechercheToutesTransactionsBancairesByIdEquipe( id_equipe );
    }

    public static List<Banque> RechercheTransactionsBancairesMensuelByIdEquipe( int id_equipe, byte month, short annee )
    {
      // Month and year go to the DAO unchanged.
      return Banque_DAO.RechercheTransactionsBancairesMensuelByIdEquipe( id_equipe, month, annee );
    }

    public static List<Banque> RechercheTransactionsBancairesMensuelPositiveByIdEquipe( int id_equipe, byte month,
      bool isPositif )
    {
      // Takes a month and a sign flag but no year; both go to the DAO unchanged.
      return Banque_DAO.RechercheTransactionsBancairesMensuelPositiveByIdEquipe( id_equipe, month, isPositif );
    }

    /// <summary>
    ///   Transaction d'une équipe sur une année (positive ou négative)
    /// </summary>
    /// <param name="id_equipe"></param>
    /// <param name="isPositif"></param>
    /// <returns></returns>
    public static List<Banque> RechercheToutesTransactionsBancairesPositivesOuNegatifByIdEquipe( int id_equipe,
      bool isPositif )
    {
      // The sign flag goes to the DAO unchanged and picks which sign of rows comes back.
      return Banque_DAO.RechercheToutesTransactionsBancairesPositivesByIdEquipe( id_equipe, isPositif );
    }

    public static string RechercherLeNomDuType( Banque banque, bool inclureComplement = true )
    {
      string lRetour = string.Empty;
      // The meaning of Complement and Complement2 depends on the type: a person id and a JobType
      // for Finance, a person id for Transfer, a player id for salary, car and housing rows, and a
      // match id for the match-linked types.
      switch ( banque.Type )
      {
        case ( int )EnumBanqueType.Finance:

          Person lperson = Persons_SVC.GetPersonById( banque.Complement );

          // Complement2 is cast to JobType and paired with the person's Sexe to get the role label
          // shown in brackets.
          lRetour = Localisation.GetStringFromResources( "FINANCE_NOM" ) + " " + lperson.NomComplet + " (" +
                    Staff_SVC.RechercherLaFonctionDUnMembreDuStaff( ( JobType )banque.Complement2, lperson.Sexe ) + ")";
          break;
        case ( int )EnumBanqueType.Transfer:

          Person lpersonTransfer = Persons_SVC.GetPersonById( banque.Complement );

          lRetour = Localisation.GetStringFromResources( "FINANCE_NOM" ) + " " + lpersonTransfer.NomComplet;
          break;
        case ( int )EnumBanqueType.SalaireJoueur:

          Joueur lJoueur = Joueurs_SVC.RechercherJoueurParId( banque.Complement );

          lRetour = Localisation.GetStringFromResources( "FINANCE_NOM" ) + " " + lJoueur.EtatCivil.NomComplet;
          break;
        case ( int )EnumBanqueType.FraisAccueilMatch:

          // The match is fetched even when inclureComplement is false. Only when it is true are
          // the short date in the current culture, the versus word and the away team's short name
          // appended, and the other match-linked cases below follow the same pattern.
          CalendrierMatch lMatch = Calendrier_SVC.RechercherMatchParId( banque.Complement );
          lRetour = Localisation.GetStringFromResources( "SALLE_ENTRETIEN_BOUTIQUES" );

          if ( inclureComplement )
          {
            lRetour = lRetour + ", " + lMatch.DateDuMatch.ToString( "d", CultureInfo.CurrentCulture ) + " " + Localisation.GetStringFromResources("CALENDRIER_VERSUS")  +
              " " + Equipes_SVC.RechercherEquipeParId( lMatch.EquipeAway ).NomCourtEquipe;
          }
          break;

        case ( int )EnumBanqueType.CoutAnimationMatch:

          CalendrierMatch lMatchAnim = Calendrier_SVC.RechercherMatchParId( banque.Complement );
          lRetour = Localisation.GetStringFromResources( "FINANCE_COUT_ANIMATIONS" );

          if ( inclureComplement )
          {
            lRetour = lRetour + ", " + lMatchAnim.DateDuMatch.ToString("d", CultureInfo.CurrentCulture) + " " +
                      Localisation.GetStringFromResources("CALENDRIER_VERSUS") +" " +
                      Equipes_SVC.RechercherEquipeParId(lMatchAnim.EquipeAway).NomCourtEquipe;
          }
          break;

        case ( int )EnumBanqueType.FraisEntretienSalle:

          CalendrierMatch lMatchEntrienSalle = Calendrier_SVC.RechercherMatchParId( banque.Complement );
          lRetour = Localisation.GetStringFromResources( "SALLE_ENTRETIEN_BUVETTES" );
          if ( inclureComplement )
          {
            lRetour = lRetour + ", " + lMatchEntrienSalle.DateDuMatch.ToString("d", CultureInfo.CurrentCulture)
              + " " + Localisation.GetStringFromResources("CALENDRIER_VERSUS")
              + " "
              + Equipes_SVC.RechercherEquipeParId( lMatchEntrienSalle.EquipeAway ).NomCourtEquipe;
          }
          break;

        case ( int )EnumBanqueType.PlaceOccupeeParMontant:

          CalendrierMatch lMatchPlace = Calendrier_SVC.RechercherMatchParId( banque.Complement );
          lRetour = Localisation.GetStringFromResources( "SALLE_PLACE_VENDUE" );
          if ( inclureComplement )
          {
            lRetour = lRetour + ", " + lMatchPlace.DateDuMatch.ToString("d", CultureInfo.CurrentCulture) + " " +  Localisation.GetStringFromResources("CALENDRIER_VERSUS") + " "
                      + Equipes_SVC.RechercherEquipeParId( lMatchPlace.EquipeAway ).NomCourtEquipe;
          }
          break;

        case ( int )EnumBanqueType.RecetteBoutique:

          CalendrierMatch lMatchBoutique = Calendrier_SVC.RechercherMatchParId( banque.Complement );
          lRetour = Localisation.GetStringFromResources( "FINANCE_RECETTES_BOUTIQUES" );
          
          if ( inclureComplement )
          {
            lRetour = lRetour + ", " + lMatchBoutique.DateDuMatch.ToString("d", CultureInfo.CurrentCulture) + " " +
                      Localisation.GetStringFromResources("CALENDRIER_VERSUS") + " " +
                      Equipes_SVC.RechercherEquipeParId(lMatchBoutique.EquipeAway).NomCourtEquipe;
          }
          break;

        case ( int )EnumBanqueType.RecetteBuvette:

          CalendrierMatch lMatchBuvette = Calendrier_SVC.RechercherMatchParId( banque.Complement );
          lRetour = Localisation.GetStringFromResources( "FINANCE_RECETTES_BUVETTES" );

          if ( inclureComplement )
          {
            lRetour = lRetour + ", " + lMatchBuvette.DateDuMatch.ToString("d", CultureInfo.CurrentCulture) + " " + 
              Localisation.GetStringFromResources("CALENDRIER_VERSUS") + " "
                      +
                      Equipes_SVC.RechercherEquipeParId(
                        lMatchBuvette.EquipeAway).NomCourtEquipe;
          }

          break;

        case ( int )EnumBanqueType.EntretienSalleSport:

          CalendrierMatch lMatchEntretienSalleSport = Calendrier_SVC.RechercherMatchParId( banque.Complement );
          lRetour = Localisation.GetStringFromResources( "SALLE_ENTRETIEN_SALLE" );

          if ( inclureComplement )
          {
            lRetour = lRetour + ", " + lMatchEntretienSalleSport.DateDuMatch.ToString("d", CultureInfo.CurrentCulture) + " " + 
              Localisation.GetStringFromResources("CALENDRIER_VERSUS") + " "
                      +
                      Equipes_SVC.RechercherEquipeParId(lMatchEntretienSalleSport.EquipeAway)
                        .NomCourtEquipe;
          }
          break;

        case ( int )EnumBanqueType.Voiture:

          JoueurEtatCivil lJoueur1 = ( JoueurEtatCivil )Joueurs_SVC.RechercherJoueurParId( banque.Complement ).EtatCivil;

          lRetour = Localisation.GetStringFromResources( "LABEL_VOITURE" ) + " " + lJoueur1.NomComplet;
          break;

        case ( int )EnumBanqueType.Appartement:

          JoueurEtatCivil lJoueur2 = ( JoueurEtatCivil )Joueurs_SVC.RechercherJoueurParId( banque.Complement ).EtatCivil;

          lRetour = Localisation.GetStringFromResources( "LABEL_LOGEMENT" ) + " " + lJoueur2.NomComplet;
          break;

        default:
          // Any other type looks up a resource key built from its number, so type 7 reads the key
          // FINANCE_7.
          lRetour = Localisation.GetStringFromResources( "FINANCE_" + banque.Type );
          break;
      }
      return lRetour;
    }

   
    
    /// <summary>
    /// Factures impayé du mois d'avant
    /// </summary>
    /// <param name="id_eq"></param>
    /// <param name="mois"></param>
    /// <param name="annee"></param>
    /// <returns></returns>
    public static int factureDuMoisPrecedentImpayé( int id_eq, byte mois, short annee )
    {
      int lRetour = 0;

      // Rows come from the DAO's unpaid query for that month and year and are filtered again on
      // Fait being false before they are summed.
      List<Banque> lListeTransaction =
        Banque_DAO.RechercheTransactionsBancairesMensuelNonPayeeByIdEquipe( id_eq,
          mois, annee ).Where( u => u.Fait == false ).ToList();

      // Prix is signed, and FaireBanque records costs as negative amounts, so the sum is a net
      // figure. For example, unpaid rows of -500 and -300 return -800, and the caller adds that to
      // lower the budget by 800. With no rows the result is 0.
      for ( int i = 0; i < lListeTransaction.Count; i++ )
      {
          lRetour += lListeTransaction[ i ].Prix;
      }

      //On les marque comme payee
      Banque_DAO.ValidationTransactionBancaireDuMoisByEquipe( id_eq, mois, annee );

      // The total is taken before the month's rows are validated, and the validation call runs
      // even when nothing was unpaid.
      return lRetour;
    }

    #endregion
  }
}
