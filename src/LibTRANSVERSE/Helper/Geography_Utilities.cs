/*
 * Computes the great-circle distance between two latitude/longitude points on a sphere of fixed
 * radius, turning degree differences into radians first.
 */
using System;

namespace LibTRANSVERSE.Helper
{
    /// <summary>Geographic computations.</summary>
    public static class Geography_Utilities
    {
        /// <summary>
        /// Mean Earth radius in kilometres; the returned distance scales linearly with it.
        /// </summary>
        private const double RayonTerreKm = 6371.0;

        /// <summary>Great-circle distance in kilometres between two points given in decimal degrees (haversine formula).</summary>
        public static double RechercherLaDistanceEntreDeuxVilles(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            double dLat = EnRadians(latitude2 - latitude1);
            double dLon = EnRadians(longitude2 - longitude1);
            // a is the squared half-chord between the points; identical points give a = 0 and
            // Atan2(0, 1) = 0, so 0 km.
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                     + Math.Cos(EnRadians(latitude1)) * Math.Cos(EnRadians(latitude2)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * RayonTerreKm * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        private static double EnRadians(double degres) => degres * Math.PI / 180.0;
    }
}
