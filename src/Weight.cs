/*
 * Holds a weight in whole pounds and converts it to kilograms, rounding to the nearest integer.
 */
using System;

namespace VELBELIX.Blackbox
{

    public class Weight
    {

        private const double LBS_TO_KG = 0.453592;

        private int lbs;

        public Weight(int lbs)
        {
            this.lbs = lbs;
        }

        public int toLbs()
        {
            return this.lbs;
        }

        public int toKgs()
        {
            // For example, 1000 lbs gives 453.592, which rounds to 454.
            return Convert.ToInt32(this.lbs * LBS_TO_KG);
        }

    }

}
