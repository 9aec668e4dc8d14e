using System;

namespace VELBELIX.Blackbox
{
    public class Direction
    {
        public String cardinal()
        {
            return DegreesToCardinal(this.deg);
        }
        /// <summary>
        /// Returns a string representing the cardinal direction
        /// </summary>
        /// <param name="degrees">value in degrees</param>
        /// <returns>N, NE, E, SE, S, SW, W, NW</returns>
        public static string DegreesToCardinal(Double degrees)
        {
            string[] cardinals = { "N", "NE", "E", "SE", "S", "SW", "W", "NW", "N" };
            // The table lists N twice so that values rounding up to 8, from 337.5 degrees, wrap
            // back to N. Negative degrees give a negative index and throw.
            return cardinals[(int)Math.Round((degrees % 360) / 45)];
        }
        public int degrees()
        {
            if (this.mag == false)
                return this.deg;
            else
                return Convert.ToInt16((this.deg - DataRecorder.mag_variation.Value * DataRecorder.DEGREES / DataRecorder.BITSHIFT + 360) % 360);
        }
        /// <summary>
        /// This changes the instance in place and returns it for chaining, so every holder sees the
        /// magnetic value.
        /// </summary>
        public Direction usingMagnetic()
        {
            this.mag = true;
            return this;
        }
        /// <summary>
        /// Default to True
        /// </summary>
        /// <returns></returns>
        public Direction usingTrue()
        {
            this.mag = false;
            return this;
        }
        private Int16 deg;
        private bool mag = false;

        public Direction(Int16 degrees)
        {
            this.deg = degrees;
        }
    }
}
