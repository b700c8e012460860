/*
 * Wraps a distance in nautical miles, and NM is the factory that sets it.
 */
using System;

namespace Torrimex.Navsuite.Geo
{
    public class Distance
    {
        public double NauticalMiles;

        public static Distance NM(double nauticalMiles)
        {
            return new Distance { NauticalMiles = nauticalMiles };
        }
    }
}
