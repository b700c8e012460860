/*
 * Holds an angle as signed decimal degrees: degrees 45, minutes 30, positive false gives -45.5.
 */
using System;

namespace Torrimex.Navsuite.Geo
{
    public class Angle
    {
        public double Degrees;

        public Angle(int degrees, double minutes, bool positive)
        {
            Degrees = degrees + minutes / 60;
            if (!positive)
                Degrees = -Degrees;
        }
    }
}
