/*
 * Builds a regular season from a fixed fixture list stored in XML. Rankings are created first,
 * with a start of 25 October of the current game year. Each day element with an id from 1 to one
 * less than the day count is then read, the date moving on one day per id. Its child values are
 * read as home and away team id pairs, up to 15 per day, and each valid pair is persisted as a
 * match in the home team's arena. After the loop, the end-of-phase, forced-trades and
 * player-renewal events are added and progress is advanced; the file name depends on the parity of
 * the game year.
 */
using LibDAO.Classements;
using LibDAO.Equipes;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Phases;
using LibMETIER.Equipes.Clubs;
using LibSVC.Calendriers;
using LibSVC.Competitions.Clubs;
using LibSVC.Evenements;
using LibSVC.Competitions.Nationales;
using LibSVC.Equipes.Clubs;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Xml.XPath;
using LibLOCA;
using PM = LibMEMOIRE.Partie.Partie_Memoire;

namespace LibSVC.Competitions.Phases.PhasesClassements
{
    public class PhaseSaisonReguliereNBA : PhaseClassementServices
    {



        #region Constructeurs

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="r"></param>
        public PhaseSaisonReguliereNBA(SQLiteDataReader r) : base(r) { }

        #endregion Constructeurs


        /// <summary>
        /// CreerCalendrierPhase
        /// </summary>
        public override void CreerCalendrierPhase(Competition competition)
        {

            try
            {
                //On recherche toutes les équipes NBA
                List<int> listeIdEquipeQualifiee = RechercherLesEquipesQualifieesAuDebut(competition, new List<int>(), LibSVC.Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition));

                short annee = LibSVC.Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
                // The start is fixed to 25 October at 01:00 of the current game year, whatever the
                // competition rules say.
                DateTime dateDebutPhase = new DateTime(PM.DateActuelle.Year, 10, 25, 1, 00, 00);
                //On crée les classements sans distinction de groupes
                InitialiserLesClassements(competition, listeIdEquipeQualifiee, dateDebutPhase, annee);


                XPathDocument xmlDoc = new XPathDocument(GetPathXMLFile(PM.DateActuelle.Year));
                XPathNavigator xmlNav = xmlDoc.CreateNavigator();
                XPathExpression genereCalendrier = xmlNav.Compile("//day");
                XPathNodeIterator genereCalendrierIterator = xmlNav.Select(genereCalendrier);
                // nombreJournees counts every day element in the document.
                int nombreJournees = genereCalendrierIterator.Count;

                //Création du calendrier du championnat depuis le fichier XML

                DateTime DernierJourDeLaPhase = new DateTime();
                DateTime dateFinPhase = dateDebutPhase;
                // Ids run from 1 to nombreJournees − 1; with 170 day elements, ids 1 to 169 are
                // read.
                for (int journeeID = 1; journeeID < nombreJournees; journeeID++)
                {
                    // The date moves before any match is read, so day 1 is played on 26 October.
                    // It still moves when no element has that id.
                    dateDebutPhase = dateDebutPhase.AddDays(1);
                    //on cree le calendrier des matchs de la journee depuis le fichier xml
                    XPathNavigator nav1 = xmlDoc.CreateNavigator();
                    XPathExpression expr1 = nav1.Compile("//day[@id='" + journeeID + "']");
                    XPathNodeIterator iterator1 = nav1.Select(expr1);
                    int nombreMatchsParJournee = 15;
                    int valeurNulle = 0;
                    // The day's reading ends at the 15-match limit or, through valeurNulle, at the
                    // first rejected pair.
                    for (int rencontreID = 1; rencontreID <= nombreMatchsParJournee && valeurNulle == 0; rencontreID++)
                    {
                        if (iterator1.Count > 0)
                        {
                            iterator1.MoveNext();
                            if (rencontreID == 1)
                            {
                                // The first pass enters the day element's first child and later
                                // passes step to the next sibling; each pass reads two consecutive
                                // siblings as the home id and then the away id.
                                iterator1.Current.MoveToFirstChild();
                            }
                            if (rencontreID != 1)
                            {
                                iterator1.Current.MoveToNext();
                            }
                            // A value that is not an integer throws FormatException, which sends
                            // the whole method to the catch block, keeping the matches already
                            // persisted and adding no end events.
                            int Id1 = Convert.ToInt32(iterator1.Current.Value);
                            iterator1.Current.MoveToNext();
                            int Id2 = Convert.ToInt32(iterator1.Current.Value);
                            // A pair with a zero id, or with the same id twice, is not a match and
                            // stops the day.
                            if (Id1 != 0 && Id2 != 0 && Id1 != Id2)
                            {
                                // The home team is loaded only to take its IdSalle as the venue.
                                EquipeClub equipeDomicile = Equipes.EquipesClubs_SVC.RechercherEquipeParId(Convert.ToInt32(Id1));
                                // journeeID is stored as the round number of the match.
                                Calendrier_SVC.PersisterUnMatch(new CalendrierMatch(_idCompetition, Id1, Id2, equipeDomicile.IdSalle, dateDebutPhase, competition.ChampionnatPays, 0, 0, competition.TypeCompetition, journeeID, 0, Id));
                            }
                            else
                            {
                                valeurNulle = 1;
                            }
                        }
                    }
                }

                // The phase ends two days after the last date reached by the loop.
                DernierJourDeLaPhase = dateDebutPhase.AddDays(2);
                Evenements.Evenements_SVC.AjouterEvenement(0, DernierJourDeLaPhase.Day, DernierJourDeLaPhase.Month, DernierJourDeLaPhase.Year, new LibSVC.Evenements.FinPhase(), _idCompetition, Id);
                // Forced trades are set for 1 January of the end date's year.
                Evenements_SVC.AjouterEvenement(0, (byte)1, (byte)1, DernierJourDeLaPhase.Year, new LibSVC.Evenements.ForcerLesTradesPourLesEquipesNBA(), _idCompetition, Id);
                // dateFinPhase still holds the start date taken before the loop, so the renewal
                // event falls on 1 October of the season's start year.
                Evenements_SVC.AjouterEvenement(0, (byte)1, (byte)10, dateFinPhase.Year, new LibSVC.Evenements.ForcerLeRenouvellementDesJoueurs(), _idCompetition);

                //On met à jour l'avancement
                Competitions_SVC.UpdateAvancementChampionnat(_idCompetition, (byte)_ordre);




            }
            catch (Exception ex)
            {
                Monitoring.Exception(ex, this.GetType().ToString() + " > " + MethodInfoHelper.GetCurrentMethod("CreerCalendrierPhase"), PM.DateActuelle);
            }
        }

        /// <summary>
        /// Virtual, so a derived class can supply another fixture file for a given year.
        /// </summary>
        protected virtual string GetPathXMLFile(int annee)
        {

            string nomCompetition = string.Empty;
            // Even years use USA2.xml and odd years USA.xml, both in the Datas folder under the
            // application path; for example, 2024 gives USA2.xml and 2023 gives USA.xml.
            if (annee % 2 == 0)
                nomCompetition = "2";

            return Path.Combine(Utils.RechercherLePathDeLApplication(), @"Datas/USA" + nomCompetition + ".xml");
        }

        /// <summary>
        /// RetournerLeClassementFinalDeLaPhase
        /// </summary>
        /// <returns></returns>
        public override List<int> RetournerLeClassementFinalDeLaPhase(List<int> classement)
        {
            //On recherche toutes les équipes non classées dans le classement (première phase)
            return Classements_DAO.RechercherToutesLesEquipesNonIncluesConference(_idCompetition, Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(IdCompetition), classement, Id);
        }

        /// <summary>
        /// RechercherLeNombreDeJourneesTotalesDansLaPhase
        /// </summary>
        /// <returns></returns>
        public override int RechercherLeNombreDeJourneesTotalesDansLaPhase()
        {
            // A fixed count, not read from the XML file.
            return 82;
        }



        #region

        /// <summary>
        /// NomPhase
        /// </summary>
        public override string NomPhase
        {
            // Unlike the classic regular season, no NomPhaseForce override is applied.
            get { return Localisation.GetStringFromResources("REGULIERE"); }
        }

        /// <summary>
        /// DescriptionPhase
        /// </summary>

        public override string DescriptionPhase
        {
            get
            {
                return Localisation.GetStringFromResources("PHASE_NBA_REGULIERE_DESCRIPTION");
            }
        }

        /// <summary>
        /// DescriptionFormat
        /// </summary>
        public override string DescriptionFormat
        {
            get
            {
                return Localisation.GetStringFromResources("PHASE_NBA_REGULIERE_FORMAT");
            }
        }



        /// <summary>
        /// DescriptionQualification
        /// </summary>
        public override string DescriptionQualificationFin
        {
            get
            {
                return Localisation.GetStringFromResources("PHASE_NBA_REGULIERE_QUALIFICATION_FIN");
            }
        }


        #endregion
    }
}
