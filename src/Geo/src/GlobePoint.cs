/*
 * Pairs a latitude and a longitude Angle into one position, keeping references to both objects.
 */
using System;

namespace Torrimex.Navsuite.Geo
{
    public class GlobePoint
    {
        public Angle Latitude;
        public Angle Longitude;

        public GlobePoint(Angle latitude, Angle longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}
