/*
 * Models a phone call from a club to a player about one conversation subject and turns it into an
 * effect value and a localized reply from the player. CalculerEffetManifestationInteret switches
 * on the subject and calls one of five private handlers. Each handler loads the player through the
 * player service, sets _effet and _reponseDuJoueur, and logs any exception to Monitoring instead
 * of throwing it. The role and playing-time handlers also write the call's extra information into
 * the pending contract between the player and the club, and create that contract when none exists.
 * SimulerLEffetDeLaManifestation is a separate random path that starts from the club's renown
 * influence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibMEMOIRE.Joueurs;
using LibMETIER.Contrats;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Geographie;
using LibMETIER.Humains.Affinites;
using LibMETIER.Joueurs;
using LibMETIER.Joueurs.ManifestationInterets;
using LibSVC.Contrats;
using LibSVC.Equipes;
using LibSVC.Geographie;
using LibLOCA;
using Debug = UnityEngine.Debug;
using LibTRANSVERSE.Helper;
using LibMEMOIRE.Partie;

namespace LibSVC.Joueurs.ManifestationInterets
{
    public class AppelJoueur : LibMETIER.Joueurs.ManifestationInterets.ManifestationInteret
    {
        /// <summary>
        /// The extra information defaults to 255. If that value reaches
        /// _informationsComplementaires, the playing-time switch matches no case and leaves the
        /// effect and the reply unchanged, while the role switch uses its default branch.
        /// </summary>
        public AppelJoueur(  int id_joueur, int id_equipe, DateTime date, byte sujet_conversation, byte information_complementaire = 255   ) : 
            base(    id_joueur, id_equipe,
                    date,
                    3, 1, //cout
                    0,
                    sujet_conversation, information_complementaire   )
        {
        }

        /// <summary>
        /// Replaces the computed effect with a random outcome. It first takes the renown influence
        /// for the given club, then adds or removes a random amount.
        /// </summary>
        public override void SimulerLEffetDeLaManifestation(EquipeClub equipe)
        {
            // This assignment overwrites any value left in _effet by an earlier calculation, so
            // the renown influence is the only base for the random adjustments below.
            _effet = RechercherInfluenceDeLaRenommee( equipe );

            // The first draw picks between a gain and a loss. Draws below 7 take the gain branch.
            if( Partie_Memoire.random.Next( 0, 11 ) < 7 )
            {
                // The second draw picks the size of the gain. Draws at 18 or above take the larger
                // range, 8 to 14, instead of 2 to 9. Each random amount is cast to byte before it
                // is added.
                if( Partie_Memoire.random.Next( 10, 20 ) < 18 )
                    _effet += (byte)Partie_Memoire.random.Next( 2, 9);
                else
                    _effet += (byte)Partie_Memoire.random.Next(8, 14);
            }
            else
            {
                // In the loss branch, draws at 18 or above remove the larger amount, 8 to 16,
                // instead of 1 to 5. The worst loss is therefore bigger than the best gain.
                if( Partie_Memoire.random.Next( 10, 20 ) < 18 )
                    _effet -= (byte)(Partie_Memoire.random.Next(1, 5));
                else
                    _effet -= (byte)Partie_Memoire.random.Next(8, 16);
            }   
        }

        public override void CalculerEffetManifestationInteret()
        {
            // Any subject outside 0 to 4 falls to default. In that case _effet and
            // _reponseDuJoueur keep whatever values they already held.
            switch( _orientationSujetConversation )
            {
                case 0: //COEQUIPIERS    
                    CalculerEffetSujetConversationCoequipiers();
                    break;
                case 1: //DISTANCE
                    CalculerEffetSujetConversationDistance();
                    break;
                case 2: //RENOMMEE    renomée de l'équipe
                    CalculerEffetSujetConversationRenommee();
                    break;
                case 3: //ROLE
                    CalculerEffetSujetConversationRole();
                    break;
                case 4: //TEMPSDEJEU
                    CalculerEffetSujetConversationTempsJeu();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The club qualifies when either its renown or its national renown is above 60. Its appeal
        /// then depends on the player's interest in renown. For example, national renown 85 with
        /// interest 3.2 gives (short)19.2 = 19 and the OUI reply. Renown 70 with the same interest
        /// gives 9 and the BOF reply.
        /// </summary>
        private void CalculerEffetSujetConversationRenommee()
        {
            // A failure in any lookup or dereference, such as a null player or club, is logged
            // with the game date. The fields assigned before the failing step keep their values.
            try
            {
                Joueur joueurConsulte = Joueurs_SVC.RechercherJoueurParId(_idJoueur);
                string sexe = LibSVC.Design.Design_SVC.RechercherStringSexe(joueurConsulte.EtatCivil.Sexe);
                EquipeClub equipeQuiRecrute = EquipesClubs_SVC.RechercherEquipeParId(_idEquipe);


                if( equipeQuiRecrute.Renomee > 60 ||  equipeQuiRecrute.RenomeeNationale > 60 )
                {
                    // Interest must be strictly above 2.5. A player at exactly 2.5 falls into the
                    // city branch.
                    if( joueurConsulte.Mental.InteretPourRenommeeEquipe > 2.5 )
                    {
                        if (equipeQuiRecrute.Renomee > 80 || equipeQuiRecrute.RenomeeNationale > 80)
                        {
                            // The cast to short drops the fractional part of the product instead
                            // of rounding it.
                            _effet = (short)(joueurConsulte.Mental.InteretPourRenommeeEquipe * 6);
                            _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_APPELER_RENOMMEE_OUI" + sexe);
                        }
                        else
                        {
                            _effet = (short)(joueurConsulte.Mental.InteretPourRenommeeEquipe * 3);
                            _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_APPELER_RENOMMEE_BOF" + sexe);
                        }

                    }
                    else //si la renommee de l'equipe interesse le joueur mais qu'il evoque sa ville
                    {
                        // When the player cares little about renown, the effect comes from his
                        // interest in his city instead. For example, InteretPourVille 4 gives 8.
                        _effet = (short)(joueurConsulte.Mental.InteretPourVille*2);
                        _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_APPELER_RENOMMEE_OUIMAIS" + sexe);
                    }
                }
                else
                {
                    // A club at 60 or below on both renown scales always gets a fixed -15,
                    // whatever the player's interests.
                    _effet = -15;
                    _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_APPELER_RENOMMEE_NON" + sexe);
                }
            }
            catch (Exception e) { Monitoring.Exception( e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod( "CalculerEffetSujetConversationRenommee" ), Partie_Memoire.DateActuelle ); }
        }
        /// <summary>
        /// Looks for a teammate the player likes. Only affinities above 80 count, and only toward a
        /// person whose id is in the recruiting club's player list. The strongest such affinity is
        /// kept.
        /// </summary>
        private void CalculerEffetSujetConversationCoequipiers()
        {
            try
            {
                Joueur joueurConsulte = Joueurs_SVC.RechercherJoueurParId(_idJoueur);
                string sexe = LibSVC.Design.Design_SVC.RechercherStringSexe(joueurConsulte.EtatCivil.Sexe);
                EquipeClub equipe = EquipesClubs_SVC.RechercherEquipeParId(_idEquipe);

                // OrderByDescending keeps list order among equal values, so on a tie
                // FirstOrDefault returns the first matching affinity in the player's list.
                Affinite joueur_aime5 = joueurConsulte.EtatDuJoueur.ListeDAffinites.Where( u => { return u.ValeurAffinite > 80 && equipe.ListeJoueurs.Contains( u.IdPersonneAimee ); } ).OrderByDescending( u => { return u.ValeurAffinite; } ).FirstOrDefault();

                if( joueur_aime5 == null )
                {
                    // The effect is a fixed -7 when no liked teammate is found, and a fixed +15
                    // when one is found, whatever the affinity value above 80.
                    _effet = -7;
                    // The #j1 placeholder is replaced with the consulted player's own full name,
                    // not the teammate's name.
                    _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_APPELER_AMIS_NON" + sexe).Replace("#j1", joueurConsulte.EtatCivil.NomComplet);
                }
                else //Oui
                {                    
                    _effet = 15;
                    _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_APPELER_AMIS_OUI" + sexe).Replace("#j1", joueurConsulte.EtatCivil.NomComplet);
                }
            }
            catch (Exception e) { Monitoring.Exception( e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod( "CalculerEffetSujetConversationCoequipiers" ), Partie_Memoire.DateActuelle ); }
        }
        /// <summary>
        /// Checks whether the club's city is closer than 80 to a city the player is attached to.
        /// The player's birth city is tested first, then each city affinity. The first city that
        /// qualifies is the one named in the reply.
        /// </summary>
        private void CalculerEffetSujetConversationDistance()
        {
            try
            {
                Ville villeEquipe = Villes_SVC.RechercherVilleParId(EquipesClubs_SVC.RechercherEquipeParId(_idEquipe).IdVille);
                Joueur joueurConsulte = Joueurs_SVC.RechercherJoueurParId(_idJoueur);
                string sexe = LibSVC.Design.Design_SVC.RechercherStringSexe(joueurConsulte.EtatCivil.Sexe);

                bool distanceOk = false;
                Ville villeNaissance = Villes_SVC.RechercherVilleParId( joueurConsulte.EtatCivil.IdVilleNaissance );
                // The distance value comes straight from the city service and is compared against
                // 80 with no unit conversion.
                distanceOk = Villes_SVC.RechercherLaDistanceEntreDeuxVilles( villeEquipe, villeNaissance ) < 80;
                // nomVille holds the matching city only while distanceOk is true, so it is never
                // null when the success branch reads it.
                Ville nomVille = distanceOk ? villeNaissance : null;

                // For these affinities, IdPersonneAimee holds a city id, which is why the loop
                // below looks it up as a Ville.
                List<Affinite> affinitesEnTantQueVille = joueurConsulte.EtatDuJoueur.ListeDAffinites.Where( u => { return u is AffiniteJoueurVille; } ).ToList();

                // The loop stops at the first city affinity within range, because distanceOk ends
                // the loop condition.
                for( int i = 0; i < affinitesEnTantQueVille.Count && distanceOk == false; i++ )
                {
                    Ville villeConsulte = Villes_SVC.RechercherVilleParId(affinitesEnTantQueVille[i].IdPersonneAimee);

                    distanceOk = Villes_SVC.RechercherLaDistanceEntreDeuxVilles(villeEquipe, villeConsulte) < 80;
                    nomVille = distanceOk ? villeConsulte : null;
                }

                if (distanceOk == true)
                {
                    if( joueurConsulte.Mental.InteretPourVille > 2.5 )
                    {
                        // Interest above 2.5 is scaled by 5. For example, 3.0 gives 15 with the
                        // OUI reply.
                        _effet = (short)( joueurConsulte.Mental.InteretPourVille * 5 );
                        _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_APPELER_DISTANCE_OUI" + sexe).Replace("#town", nomVille.RechercherNomDeLaVille());
                    }
                    else
                    {
                        // Interest at or below 2.5 is scaled by 2. For example, 2.0 gives 4 with
                        // the BOF reply.
                        _effet = (short)( joueurConsulte.Mental.InteretPourVille * 2 );
                        _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_APPELER_DISTANCE_BOF" + sexe).Replace("#town", nomVille.RechercherNomDeLaVille());
                    }
                    
                    
                }
                else
                {
                    // This subtracts 15 from the current _effet instead of setting it, so the
                    // result depends on the value held before the call.
                    _effet -= 15;
                    _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_APPELER_DISTANCE_NON" + sexe);
                }
            }
            catch (Exception e) { Monitoring.Exception( e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod( "CalculerEffetSujetConversationDistance" ), Partie_Memoire.DateActuelle ); }
        }
        /// <summary>
        /// Maps the playing-time promise carried in _informationsComplementaires to an effect and a
        /// reply, then stores that promise on the pending contract.
        /// </summary>
        private void CalculerEffetSujetConversationTempsJeu()
        {
            try
            {
                Joueur joueurConsulte = Joueurs_SVC.RechercherJoueurParId(_idJoueur);
                string sexe = LibSVC.Design.Design_SVC.RechercherStringSexe(joueurConsulte.EtatCivil.Sexe);
               
                // Values 5 to 7 give 15, values 3 to 4 give 10, and values 1 to 2 give 5. Any
                // other value, including 0, matches no case and leaves the effect and the reply
                // untouched.
                switch(_informationsComplementaires)
                {
                    case 5:
                    case 6:
                    case 7:
                        _effet = 15;
                        _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_APPELER_TEMPSJEU_OUI" + sexe);
                        break;

                    case 3:    //Mais c'est bien !! un club du FDN si la promesse est valable je signe direct !
                    case 4:    //Mais c'est le meilleur club de France. Je veux bien venir mais pour jouer.. Y a pas de doute?
                        _effet = 10;
                        _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_APPELER_TEMPSJEU_NOTE" + sexe);
                        break;

                    case 1:    //RAS
                    case 2:     //Je pense qu'il faut leur expliquer gentillement qu'ils ont de la chance d'avoir des joueurs comme nous en NF1. Les joueurs de haut niveau ce n'est pas forcément ce qu'il leur faut!
                        _effet = 5;
                        _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_APPELER_TEMPSJEU_NOTE" + sexe);
                        break;
                }
            
                //Gestion CONTRAT JOUEUR
                ContratJoueur contratEnCours = Contrats_SVC.rechercherContratsPendingsJoueurEquipe(_idJoueur, _idEquipe);
                // The contract is updated or created even when the switch matched no case.
                if( contratEnCours != null )
                {
                    // The promise is stored in Promesse here. The role handler writes the same
                    // field of the call into Statut instead.
                    contratEnCours.Promesse = this._informationsComplementaires;
                    Contrats_SVC.PersistContratJoueur( contratEnCours );
                }
                else
                {
                    // When no pending contract exists between this player and this club, a new
                    // ContratJoueurEspoir dated at the current game date is created. It carries
                    // the promise among its arguments and is then persisted.
                    contratEnCours = new ContratJoueurEspoir( _idJoueur, _idEquipe, 0, Partie_Memoire.DateActuelle, 0, 7, 6, _informationsComplementaires, 2, Partie_Memoire.DateActuelle, 0, 2);

                    Contrats_SVC.PersistContratJoueur( contratEnCours );
                }               
            }
            catch( Exception e )
            {
                Monitoring.Exception( e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod( "CalculerEffetSujetConversationTempsJeu" ), Partie_Memoire.DateActuelle );
            }
        }

        /// <summary>
        /// Maps the role offered in _informationsComplementaires to an effect and a reply, then
        /// writes that role into the pending contract.
        /// </summary>
        private void CalculerEffetSujetConversationRole()
        {
            try 
            {
                Joueur joueurConsulte = Joueurs_SVC.RechercherJoueurParId(_idJoueur);
                string sexe = LibSVC.Design.Design_SVC.RechercherStringSexe(joueurConsulte.EtatCivil.Sexe);

                // Values 0 to 1 give 15 and values 2 to 3 give 7. Every other value, 255 included,
                // reaches the default branch and gives 3.
                switch(_informationsComplementaires)
                {
                    case 0:    //Bel comfort
                    case 1:    //Et oui un role de titulaire, il va falloir se bouger !!
                        _effet = 15;               
                        _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_APPELER_ROLE_OUI" + sexe); 
                        break;

                    case 2:    //Un role dans l'équipe
                    case 3:    //Le meilleur choix.
                        _effet = 7;      
                        _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_APPELER_ROLE_BOF" + sexe); 
                        break;

                    case 4:    //Non pas spécialement vous jouez un poste chargé chez nous. Je ne suis pas sur de pouvoir vous donner du temps de jeu.
                    case 5:    // Votre demande ne me semble pas tres pertinente. En effet je vois mal dans ma tete vu que ma façon de coacher vous envoies sur le terrain meme blessé si besoin.
                    default:
                        _effet = 3;  
                        _reponseDuJoueur = Localisation.GetStringFromResources("JOUEUR_DETAILS_ACTION_APPELER_ROLE_NOTE" + sexe); 
                        break;
                }

                //Gestion CONTRAT JOUEUR
                ContratJoueur contratEnCours = Contrats_SVC.rechercherContratsPendingsJoueurEquipe(_idJoueur, _idEquipe);
                if( contratEnCours != null )
                {
                    // Statut receives the role value, for example 2 when the call offered role 2.
                    contratEnCours.Statut = this._informationsComplementaires;
                    Contrats_SVC.PersistContratJoueur( contratEnCours );
                }
                else
                {
                    // Here the extra information is passed in a different argument position than
                    // in the playing-time handler, and that handler's slot receives 0.
                    contratEnCours = new ContratJoueurEspoir( _idJoueur, _idEquipe, 0, Partie_Memoire.DateActuelle, 0, _informationsComplementaires, 6, 0, 2, Partie_Memoire.DateActuelle, 0, 2);

                    Contrats_SVC.PersistContratJoueur( contratEnCours );
                }
            }
            catch( Exception e ) { Monitoring.Exception( e, GetType() + " > " + MethodInfoHelper.GetCurrentMethod( "CalculerEffetSujetConversationRole" ), Partie_Memoire.DateActuelle ); }

        }
    }
}
