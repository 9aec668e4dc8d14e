// Stand-in for the FSUIPC client library's payload services: reads the weights from the simulator's offset area.
using System;
using System.Buffers.Binary;

namespace FSUIPC
{
    public class PayloadServices
    {
        private const int FUEL_WEIGHT_LBS = 0x126C;
        private const int ZERO_FUEL_WEIGHT_LBS_256 = 0x3BFC;

        public double FuelWeightLbs { get; private set; }

        public double AircraftZeroFuelWeightLbs { get; private set; }

        internal PayloadServices()
        {
        }

        public void RefreshData()
        {
            byte[] area = FSUIPCConnection.ReadArea();
            this.FuelWeightLbs = BinaryPrimitives.ReadInt32LittleEndian(area.AsSpan(FUEL_WEIGHT_LBS));
            this.AircraftZeroFuelWeightLbs = BinaryPrimitives.ReadInt32LittleEndian(area.AsSpan(ZERO_FUEL_WEIGHT_LBS_256)) / 256.0;
        }
    }
}
