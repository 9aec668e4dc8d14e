/*
 * Builds a DataRecorder and reads once, so its data is filled straight away.
 */
using FSUIPC;

namespace VELBELIX.Blackbox
{
    public class FDRFactory
    {
        public static DataRecorder init()
        {
            DataRecorder dr = new DataRecorder();
            dr.read();
            return dr;
        }
    }
}
