/*
 * Models a coach's visit to the player's home. RechercherCoutDeLaVisiteChezLeJoueur prices the
 * trip from the distance between the club's city and the player's birth city, and stores the price
 * in _cout. CalculerEffetManifestationInteret always produces a positive effect and the OUI reply.
 * SimulerLEffetDeLaManifestation only ever adds to the renown influence.
 */
using System;
using System.Linq;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Geographie;
using LibMETIER.Joueurs;
using LibMETIER.Joueurs.ManifestationInterets;
using LibSVC.Geographie;
using LibTRANSVERSE.Helper;

namespace LibSVC.Joueurs.ManifestationInterets
{
    public class VisiteCoachChezLeJoueur : LibMETIER.Joueurs.ManifestationInterets.ManifestationInteret
    {

        public VisiteCoachChezLeJoueur(  int id_joueur, int id_equipe, DateTime date   ) : 
            base(    id_joueur, id_equipe,
                date,
                5, 10,
                5000, //cout
                0, 0   )
        {}
       
        /// <summary>
        /// Scales a base of 5000 by a coefficient that grows with distance. For example, a distance
        /// of 1500 gives 1.3, so the cost is 6500. Beyond 5000, the coefficient is 2.0 and the cost
        /// is 10000. If either city is missing, the cost stays at 5000.
        /// </summary>
        public double RechercherCoutDeLaVisiteChezLeJoueur(Joueur joueur, EquipeClub equipe_qui_visite)
        {
            _cout = (short)  5000;

            Ville villeNaissance = Villes_SVC.RechercherVilleParId( joueur.EtatCivil.IdVilleNaissance );
            Ville villeAuCoach = Villes_SVC.RechercherVilleParId( equipe_qui_visite.IdVille );

            if( villeNaissance != null && villeAuCoach != null )
            {
                double distance = Villes_SVC.RechercherLaDistanceEntreDeuxVilles( villeAuCoach, villeNaissance );

                double coefficient = 1.0;

                if( distance < 200 )
                {
                    coefficient = 1.0;
                }
                else if( distance < 500 )
                {
                    coefficient = 1.1;
                }
                else if( distance < 1000 )
                {
                    coefficient = 1.15;
                }
                else if( distance < 2000 )
                {
                    coefficient = 1.3;
                }
                else if( distance < 3000 )
                {
                    coefficient = 1.50;
                }
                else if( distance < 4000 )
                {
                    coefficient = 1.70;
                }
                else if( distance < 5000 )
                {
                    coefficient = 1.90;
                }
                else
                {
                    coefficient = 2.0;
                }                
                 
                // Convert.ToInt16 rounds to the nearest integer, and the largest cost, 10000, fits
                // in a short. The result is stored in _cout as well as returned.
                _cout = Convert.ToInt16( 5000 * coefficient );
            }

            return _cout;
        }

        public override void CalculerEffetManifestationInteret()
        {
            try
            {
                Joueur joueurConsulte = Joueurs_SVC.RechercherJoueurParId( _idJoueur );
                string sexe = LibSVC.Design.Design_SVC.RechercherStringSexe(joueurConsulte.EtatCivil.Sexe);

                // Only the first interest entry for this club is used.
                JoueurInteret interetJoueur = joueurConsulte.Mental.ListeInterets.Where( u => { return u.IdEquipe == _idEquipe; } ).FirstOrDefault();

                _effet = 0;

                if( interetJoueur != null && interetJoueur.ValeurInteret >= 10 )
                {
                    _effet += 10;
                }

                // Unlike the facilities invitation, there is no renown or venue factor. The effect
                // is the interest bonus plus the random amount.
                _effet += (short)Partie_Memoire.random.Next( 10, 15 );

                // The reply is always OUI, whatever the effect computed above.
                _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_VISITER_JOUEUR_OUI" + sexe);
            }
            catch( Exception e )
            {
                Monitoring.Exception( e, GetType() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod( "CalculerEffetManifestationInteret" ), Partie_Memoire.DateActuelle );
            }

        }

        public override void SimulerLEffetDeLaManifestation(EquipeClub equipe)
        {
            _effet = RechercherInfluenceDeLaRenommee( equipe );

            // Both branches add. A draw of 18 or above picks the 8 to 16 range, which reaches
            // lower than the usual 14 to 18 range.
            if( Partie_Memoire.random.Next( 10, 20 ) < 18 )
                _effet += (byte)Partie_Memoire.random.Next(14, 18);
            else
                _effet += (byte)Partie_Memoire.random.Next(8, 16);
        }
    }
}
