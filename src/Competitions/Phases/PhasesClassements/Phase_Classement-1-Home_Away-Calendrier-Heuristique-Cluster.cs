/*
 * Supports grouping teams by the location of their city. GeographicSort pairs a team with its city
 * and keeps a latitude/longitude array. GeographicalCluster holds a list of these entries and
 * averages their coordinates into a GeographicCenter. GeographicalTown records one team's distance
 * to each center it is measured against. CalculerCentre must run before ObjectCenter or
 * CoordonneesCentre are read, since both stay null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LibSVC.Competitions.Phases.PhasesClassements
{
    // Pour Container Obj
    public class GeographicalCluster
    {
        /// <summary>
        /// Entries whose coordinates are averaged; the setter can swap in a different list, which
        /// takes effect at the next CalculerCentre call.
        /// </summary>
        private List<GeographicSort> _donnees;
        private double[] coordonneesCentre;
        private GeographicCenter _objectCenter;

        public GeographicalCluster()
        {
            _donnees = new List<GeographicSort>();
        }
        /// <summary>
        /// Sums the coordinates of entries that have a city and divides by the total entry count;
        /// for example, (48, 2) and (44, 4) give the center (46, 3).
        /// </summary>
        public void CalculerCentre()
        {
            // Calculer le centre d'un groupe    
            double avgLatitude = 0, avgLongitude = 0;

            for (int i = 0; i < _donnees.Count; i++)
            {
                if (_donnees[i].Ville != null)
                {
                    avgLatitude += _donnees[i].Ville.Latitude;
                    avgLongitude += _donnees[i].Ville.Longitude;
                }
            }    

            // Without this guard an empty cluster would divide 0 by 0 and give NaN; with it, the
            // center is (0, 0).
            if (_donnees.Count > 0)
            {
                avgLatitude /= _donnees.Count;
                avgLongitude /= _donnees.Count;
            }

            coordonneesCentre = new double[] { avgLatitude, avgLongitude};
            // The new center holds the same array as CoordonneesCentre, so changing an element
            // through either property changes it for both.
            _objectCenter = new GeographicCenter(coordonneesCentre);
        }

        public List<GeographicSort> Donnees
        {
            get { return _donnees; }
            set { _donnees = value; }
        }

        public double[] CoordonneesCentre
        {
            get { return coordonneesCentre; }
            set { coordonneesCentre = value; }
        }

        public GeographicCenter ObjectCenter
        {
            get { return _objectCenter; }
            set { _objectCenter = value; }
        }
    }



    // Pour équipe
    public class GeographicalTown
    {
        private GeographicSort _valeur;
        /// <summary>
        /// Gets one (center, distance) tuple per successful call, in call order; measuring against
        /// the same center twice adds a second tuple.
        /// </summary>
        private List<Tuple<GeographicCenter, double>> _valeursAuxCentres;

        public GeographicalTown(GeographicSort valeur)
        {
            _valeur = valeur;
            _valeursAuxCentres = new List<Tuple<GeographicCenter, double>>();
        }

        /// <summary>
        /// A team without a city is still recorded, with distance 0. If an exception is thrown, it
        /// is logged with DateActuelle and no tuple is added.
        /// </summary>
        public void CalculerValeurParRapportAuCentre(GeographicCenter centre)
        {
            try
            {
                double distance = 0;

                if (_valeur.Ville != null)
                {
                    // Index 0 of the center is latitude and index 1 is longitude, the same layout
                    // that CalculerCentre builds.
                    distance = LibTRANSVERSE.Helper.Geography_Utilities.RechercherLaDistanceEntreDeuxVilles(_valeur.Ville.Latitude, _valeur.Ville.Longitude, centre.Coordonnees[0], centre.Coordonnees[1]);
                }
                
            
                _valeursAuxCentres.Add(new Tuple<GeographicCenter, double>(centre, distance));

            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, this.GetType().ToString() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("CalculerValeurParRapportAuCentre"), LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
            
        }

        public GeographicSort Valeur
        {
            get { return _valeur; }
            set { _valeur = value; }
        }

        public List<Tuple<GeographicCenter, double>> ValeursAuxCentres
        {
            get { return _valeursAuxCentres; }
            set { _valeursAuxCentres = value; }
        }
    }

    // Pour la valeur d'un centre
    public class GeographicCenter
    {
        private double[] _coordonnees;

        public GeographicCenter(double[] coordonnees)
        {
            _coordonnees = coordonnees;
        }

        public double[] Coordonnees
        {
            get { return _coordonnees; }
            set { _coordonnees = value; }
        }
    }

    // Pour fonction de Sort
    public class GeographicSort
    {
        private LibMETIER.Equipes.Clubs.EquipeClub _equipe;
        private LibMETIER.Geographie.Ville _ville;
        /// <summary>
        /// Coordinates copied from the city at construction as { latitude, longitude }; setting
        /// Ville later does not refresh this array.
        /// </summary>
        private double[] _valeurs;

        public GeographicSort (LibMETIER.Equipes.Clubs.EquipeClub equipe, LibMETIER.Geographie.Ville ville)
        {
            _equipe = equipe;
            _ville = ville;

            if (_ville == null)
            {
                // A team without a city gets { 0, 0 }, so ToString still prints two numbers.
                _valeurs = new double[2];
            }
            else 
            {
                _valeurs = new double[2] { ville.Latitude, ville.Longitude };
            }
        }

        /// <summary>
        /// Shares the team and city references of the source, but builds a new Valeurs array from
        /// the city instead of copying the source's array.
        /// </summary>
        public GeographicSort(GeographicSort copie)
        {
            _equipe = copie.Equipe;
            _ville = copie._ville;

            if (_ville != null)
            {
                _valeurs = new double[2] { _ville.Latitude, _ville.Longitude };
            }
            else
            {
                _valeurs = new double[2];
            }
            
        }

        /// <summary>
        /// Gives "latitude,longitude", for example "46,3".
        /// </summary>
        public override string ToString()
        {
            if (_valeurs != null)
            {
                return string.Join(",", _valeurs);
            }
            else
            {
                return "_valeurs null";
            }
        }

        public LibMETIER.Geographie.Ville Ville
        {
            get { return _ville; }
            set { _ville = value; }
        }

        public LibMETIER.Equipes.Clubs.EquipeClub Equipe
        {
            get { return _equipe; }
            set { _equipe = value; }
        }

        public double[] Valeurs
        {
            get { return _valeurs; }
            set { _valeurs = value; }
        }
    }    

}
