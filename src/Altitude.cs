/*
 * Wraps an altitude given in feet and returns whole feet or whole metres, truncating both toward
 * zero.
 */
using System;

namespace VELBELIX.Blackbox
{

    public class Altitude
    {

        private double feet;

        public Altitude(double feet)
        {
            this.feet = feet;
        }

        public int toFeet()
        {
            return (int)Math.Truncate(this.feet);
        }

        public int toMetres()
        {
            // For example, 1000 feet is 304.8 metres, which returns 304.
            return (int)Math.Truncate(this.feet / DataRecorder.METRES_TO_FEET);
        }

        public override string ToString()
        {
            return this.feet.ToString("G");
        }

    }

}
