/*
 * Holds a radio frequency parsed from text as a decimal using the invariant culture, and splits it
 * into whole and fractional parts.
 */
using System;
using System.Globalization;

namespace VELBELIX.Blackbox
{

    public class RadioFreqency
    {

        private decimal freqency = 0.0M;

        public RadioFreqency(string freqency)
        {
            this.freqency = Convert.ToDecimal(freqency, CultureInfo.InvariantCulture);
        }

        public Int16 whole()
        {
            return Int16.Parse(freqency.ToString("0.00", CultureInfo.InvariantCulture).Split('.')[0]);
        }

        public Int16 point()
        {
            // For 123.4 the two-decimal text is "123.40", so point returns 40.
            return Int16.Parse(freqency.ToString("0.00", CultureInfo.InvariantCulture).Split('.')[1]);
        }

        public override string ToString()
        {
            return Convert.ToString(freqency);
        }

    }
}
