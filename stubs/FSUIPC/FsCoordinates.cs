// Stand-in for the FSUIPC client library: latitude and longitude held as the simulator's raw 64-bit values.
namespace FSUIPC
{
    public abstract class FsCoordinate
    {
        private readonly long units;

        protected FsCoordinate(long units)
        {
            this.units = units;
        }

        public long ToFSUnits8()
        {
            return this.units;
        }
    }

    public class FsLatitude : FsCoordinate
    {
        public FsLatitude(long units) : base(units)
        {
        }
    }

    public class FsLongitude : FsCoordinate
    {
        public FsLongitude(long units) : base(units)
        {
        }
    }
}
