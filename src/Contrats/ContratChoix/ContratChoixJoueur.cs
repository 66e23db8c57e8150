/*
 * Holds the data shared by player contract evaluations. The constructor loads the offer, the
 * player, the player's current contract and the offering team. It also keeps lists of rostered
 * players who compete for the player's positions. Scoring is left to subclasses, which call their
 * own CalculPointContrat after this constructor.
 */
using LibDAO.Contrats;
using LibMEMOIRE.Partie;
using LibMETIER.Contrats;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Humains.Affinites;
using LibMETIER.Joueurs;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Equipes;
using LibSVC.Joueurs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LibSVC.Contrats.ContratChoix
{
    public class ContratChoixJoueur : ContratChoix
    {
        protected Joueur joueur;
        protected ContratJoueur contratEnCours;
        private readonly ContratJoueur contrat;

        protected List<Joueur> listJoueurPoste1;
        protected List<Joueur> listJoueurPoste2;

        protected double _valeurSalaire;
        protected double _totalSalaire;


        public ContratChoixJoueur(ContratJoueur mc)
        {
            listJoueurPoste1 = new List<Joueur>();
            listJoueurPoste2 = new List<Joueur>();
            contrat = mc;
            // Looked up by player id and possibly absent; subclasses check it for null before use.
            contratEnCours = Contrats_DAO.RechercherContratJoueurEnCours(mc.Id_joueur);
            joueur = Joueurs_SVC.RechercherJoueurParId(mc.Id_joueur);

            Equipe = EquipesClubs_SVC.RechercherEquipeParId(contrat.Id_equipe);
        }


        /// <summary>
        /// Collects the position indexes where the player rates at least 80, skipping index 0. Each
        /// roster player is then checked. At the player's main position, a rival rated exactly 100
        /// goes to listJoueurPoste1. At any other selected position, a rival rated exactly 80 goes
        /// to listJoueurPoste2, once per matching position. The lists are not cleared first, so a
        /// second call appends to them; both end up sorted by Moyenne, highest first.
        /// </summary>
        protected void etablirConcurence()

        {
            try
            {
                List<int> listApt = new List<int>();
                var aptitudePrincipale = joueur.Aptitudes.GetAptitudePrincipale();
                var aptitudesAuPoste = joueur.Aptitudes.Poste;
                for (int i = 1; i < aptitudesAuPoste.Length; i++)
                {
                    if (aptitudesAuPoste[i] >= 80)
                        listApt.Add(i);
                }

                for (int i = 0; i < equipe.ListeJoueurs.Count; i++)
                {
                    // This local joueur hides the field, so inside the loop it is the roster
                    // player, not the player receiving the offer.
                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(equipe.ListeJoueurs[i]);
                    var aptitudesConcurrent = joueur.Aptitudes.Poste;


                    for (int j = 0; j < listApt.Count; j++)
                    {
                        if (listApt[j] == aptitudePrincipale && aptitudesConcurrent[listApt[j]] == 100)
                        {
                            listJoueurPoste1.Add(joueur);
                        }
                        else if (listApt[j] != aptitudePrincipale && aptitudesConcurrent[listApt[j]] == 80)
                        {
                            listJoueurPoste2.Add(joueur);

                        }

                    }

                }

                if (listJoueurPoste1.Count != 0)
                    listJoueurPoste1 = listJoueurPoste1.OrderByDescending(u => u.Moyenne).ToList();

                if (listJoueurPoste2.Count != 0)
                    listJoueurPoste2 = listJoueurPoste2.OrderByDescending(u => u.Moyenne).ToList();

            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("etablirConcurence"), Partie_Memoire.DateActuelle);
            }
        }


        /// <summary>
        /// Does nothing at this level; subclasses may override it.
        /// </summary>
        public virtual void ReCalculerPointsApresChangementSalaire()
        {

        }

        public Joueur Joueur
        {
            get { return joueur; }
            set { joueur = value; }
        }


        public virtual ContratJoueur Contrat
        {
            get { return contrat; }
        }


    }
}
