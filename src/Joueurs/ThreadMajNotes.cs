/*
 * Writes modified player attributes from the in-memory player list to the database on a separate
 * thread. LancerThread starts a foreground, highest-priority thread running routineBisMajNotes.
 * That routine does one pass under a lock on the player list inside one transaction. For each
 * modified player it updates the attributes and recomputes the player's average, and it commits
 * even when the pass failed. routineMajNotes is a looping variant that uses the named mutex, a
 * stop flag and a work-done flag shared through static fields.
 */
using LibBDD;
using LibMEMOIRE.Joueurs;
using LibMEMOIRE.Partie;
using LibTRANSVERSE.Helper;
using System;
using System.Threading;

namespace LibSVC.Joueurs
{
    public class ThreadMajNotes
    {
        /// <summary>
        /// The mutex is named, created without initial ownership, and acquired around each pass of
        /// routineMajNotes.
        /// </summary>
        public static Mutex _mutexMajNotes = new Mutex( false, "mutex maj notes" );
        public static bool _isThreadFini = false;
        public static bool _isTravailFini = false;
        public static Thread _majNotesJoueurs = null;
        public static Thread _ThreadmajNotesJoueurs;

        public static void routineMajNotes()
        {
            try
            {
                // Repeats passes until _isThreadFini becomes true. The flag is only checked
                // between passes.
                while ( !ThreadMajNotes._isThreadFini )
                {
                    // _isTravailFini is false while a pass is running and becomes true once the
                    // pass has written every modified player.
                    ThreadMajNotes._isTravailFini = false;
                    ThreadMajNotes._mutexMajNotes.WaitOne();
                    try
                    {

                    // The count is read once, so players appended during the pass are left for the
                    // next pass.
                    int nbJoueurs = Joueurs_Memoire.ListeJoueurs.Count;
                    for (int  i = 0;  i < nbJoueurs;  i++   )
                    {
                        //si le joueur present n'est pas null
                        if( Joueurs_Memoire.ListeJoueurs[i] != null &&
                            Joueurs_Memoire.ListeJoueurs[i].Attributs.IsModified )
                        {
                            Joueurs_SVC.UpdateTousLesAttributsDuJoueur( Joueurs_Memoire.ListeJoueurs[ i ].Attributs );
                        }
                    }
                    // The current SQLite connection is reset after each pass, before the work is
                    // flagged as done.
                    Connexion_Bdd.resetCurrentSQLiteConnection();
                
                    ThreadMajNotes._isTravailFini = true;

                    // The pause happens before the mutex is released, so the mutex stays held
                    // during the 100 milliseconds.
                    Thread.Sleep( 100 );
                    }
                    finally
                    {
                        // Releasing in finally keeps the mutex from staying owned when a pass
                        // throws. The exception then leaves the loop and is logged by the outer
                        // catch.
                        ThreadMajNotes._mutexMajNotes.ReleaseMutex();
                    }
                }
            } //try
            catch( Exception e )
            {
                Monitoring.Exception( e, "ThreadMajNotes > routineMajNotes" );

            } //catch
        }

        public static  void LancerThread()
        {
            try
            {
                _ThreadmajNotesJoueurs = new Thread( routineBisMajNotes );
                // A foreground thread keeps the process alive until routineBisMajNotes returns.
                _ThreadmajNotesJoueurs.IsBackground = false;
                _ThreadmajNotesJoueurs.Name = "thread maj notes joueurs";
                _ThreadmajNotesJoueurs.Priority = ThreadPriority.Highest;
                _ThreadmajNotesJoueurs.Start();
            }
            catch( Exception e )
            {
                Monitoring.Exception( e, "threadmajNotes > " + MethodInfoHelper.GetCurrentMethod( "LancerThread" ), Partie_Memoire.DateActuelle );
            }
        }

        public static void routineBisMajNotes()
        {
            try
            {
                if( Joueurs_Memoire.ListeJoueurs != null )
                {
                    // Locking the list object excludes other code that locks the same list while
                    // the pass runs.
                    lock( Joueurs_Memoire.ListeJoueurs )
                    {
                        var sqLiteTransaction = Connexion_Bdd.CommencerTransaction();
                        try
                        {
                            try
                            {
                                int nbJoueurs = Joueurs_Memoire.ListeJoueurs.Count;
                                for( int i = 0; i < nbJoueurs; i++ )
                                {
                                    //si le joueur present n'est pas null
                                    if( Joueurs_Memoire.ListeJoueurs[i] != null &&
                                        Joueurs_Memoire.ListeJoueurs[i].Attributs.IsModified )
                                    {
                                        //update des attributs
                                        Joueurs_SVC.UpdateTousLesAttributsDuJoueur( Joueurs_Memoire.ListeJoueurs[i].Attributs );

                                        //update de la moyenne du joueur
                                        Joueurs_SVC.CalculerMoyenneDuJoueur( Joueurs_Memoire.ListeJoueurs[i].EtatCivil.IdJoueur );
                                    }
                                }
                            }
                            catch( Exception e )
                            {
                                // An error stops the loop, but the transaction is still committed.
                                // The players written before the failure are therefore saved.
                                Monitoring.Exception( e, "ThreadMajNotes > " + MethodInfoHelper.GetCurrentMethod("routineBisMajNotes") );
                            }

                        }
                        finally
                        {
                            // The commit runs in finally, so it happens whether or not the loop
                            // completed.
                            Connexion_Bdd.CommiterTransaction(sqLiteTransaction);
                        }

                    
                    }
                }                
            } //try
            catch( Exception e )
            {
                Monitoring.Exception( e, "ThreadMajNotes > routineMajNotes" );

            } //catch
        }
    }
}
