/*
 * Models an invitation for a player to visit the club's facilities.
 * CalculerEffetManifestationInteret builds the effect from four parts: the player's recorded
 * interest in the club, a random base, the club's renown, and the stand capacity of its arena. It
 * then picks one of three replies from the total. SimulerLEffetDeLaManifestation is a random
 * alternative based on renown influence, with a higher chance of success than the phone call.
 */
using System;
using System.Linq;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibMETIER.Joueurs.ManifestationInterets;
using LibSVC.Equipes;
using LibTRANSVERSE.Helper;

namespace LibSVC.Joueurs.ManifestationInterets
{
    public class InvitationVisiteInfrastructures : LibMETIER.Joueurs.ManifestationInterets.ManifestationInteret
    {

        public InvitationVisiteInfrastructures(  int id_joueur, int id_equipe, DateTime date   ) : 
            base(    id_joueur, id_equipe,
                date,
                6, 3, //cout
                10000,
                0, 0   )
        {
        }

        public override void CalculerEffetManifestationInteret()
        {
            try
            {
                Joueur joueurConsulte = Joueurs_SVC.RechercherJoueurParId( _idJoueur );
                string sexe = LibSVC.Design.Design_SVC.RechercherStringSexe(joueurConsulte.EtatCivil.Sexe);

                JoueurInteret interetJoueur = joueurConsulte.Mental.ListeInterets.Where( u => { return u.IdEquipe == _idEquipe; } ).FirstOrDefault();

                // The effect is reset before accumulating, so earlier values of _effet do not
                // carry over.
                _effet = 0;

                // Only a recorded interest of at least 10 in this club adds a bonus. A missing
                // interest entry adds nothing.
                if( interetJoueur != null && interetJoueur.ValeurInteret >= 10 )
                {
                    _effet += 10;
                }

                _effet += (short)Partie_Memoire.random.Next( 5, 10 );

                EquipeClub equipe = EquipesClubs_SVC.RechercherEquipeParId( _idEquipe );

                // The bonus test comes first. A club with renown 70 and national renown 10 gets
                // the bonus, not the penalty.
                if( equipe.Renomee > 60 ||  equipe.RenomeeNationale > 60 )
                {
                    _effet += (short)Partie_Memoire.random.Next( 2, 5 );
                }
                else if( equipe.Renomee <= 20 ||  equipe.RenomeeNationale <= 20 )
                {
                    _effet -= (short)Partie_Memoire.random.Next( 2, 5 );
                }

                // Without an arena, the capacity step is skipped and the effect has no seat
                // adjustment.
                if( equipe.Salle != null )
                {
                    int capaciteTribune = equipe.Salle.getTribuneCapaciteTotale();
                    // The tiers are under 500, under 1500, under 5000, under 10000, and above. For
                    // example, 1200 seats gives -5 and 12000 seats gives +12.
                    if( capaciteTribune < 500 )
                    {
                        _effet -= 10;
                    }
                    else if( capaciteTribune < 1500 )
                    {
                        _effet -= 5;
                    }
                    else if( capaciteTribune < 5000 )
                    {
                        _effet += 3;
                    }
                    else if( capaciteTribune < 10000 )
                    {
                        _effet += 7;
                    }
                    else
                    {
                        _effet += 12;
                    }
                }

                // The thresholds are below 2 for NON, 2 to 10 for BOF, and above 10 for OUI. For
                // example, interest 12 gives 10, plus random 7, plus renown bonus 3, plus 3000
                // seats giving 3, for a total of 23 and the OUI reply.
                if( _effet < 2 )
                {
                    _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_INVITER_INFRASTRUCTURES_NON" + sexe);
                }
                else if( _effet <= 10 )
                {
                    _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_INVITER_INFRASTRUCTURES_BOF" + sexe); ;
                }
                else
                {
                    _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_INVITER_INFRASTRUCTURES_OUI" + sexe); ;
                }
            }
            catch( Exception e )
            {
                Monitoring.Exception( e, GetType() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod( "CalculerEffetManifestationInteret" ), Partie_Memoire.DateActuelle );
            }

        }

        public override void SimulerLEffetDeLaManifestation(EquipeClub equipe)
        {           
                _effet = RechercherInfluenceDeLaRenommee( equipe );

                // Draws below 13 count as a success. Within either branch, an inner draw of 18 or
                // above selects the larger swing.
                if( Partie_Memoire.random.Next( 0, 15 ) < 13 ) //réussite de l'action du coach
                {
                    if( Partie_Memoire.random.Next( 10, 20 ) < 18 )
                        _effet += (byte)Partie_Memoire.random.Next( 5, 9 );
                    else                                                 
                        _effet += (byte)Partie_Memoire.random.Next(8, 14);
                }
                else //échec de l'action du coach
                {
                    if( Partie_Memoire.random.Next( 10, 20 ) < 18 )
                        _effet -= (byte)( Partie_Memoire.random.Next(1, 5) );
                    else
                        _effet -= (byte)Partie_Memoire.random.Next(5, 10);
                }   
        }
    }
}
