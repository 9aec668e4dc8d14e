/*
 * Polls a flight simulator through FSUIPC and copies the converted values into one FDRData
 * instance. Each FSUIPC.Offset field names an offset. read first calls process, which opens the
 * connection when the connected flag is false and then runs FSUIPCConnection.Process to exchange
 * the offsets. Only after that exchange are the Value properties turned into feet, knots, degrees,
 * flags and strings. A failed exchange clears the flag and closes the connection, so the next read
 * or message reconnects. The flaps, radio and payload sections catch their own exceptions, so a
 * failing section leaves its earlier values in data while the others still update.
 */
using System;
using FSUIPC;

namespace VELBELIX.Blackbox
{
    public class DataRecorder
    {
        /// <summary>
        /// Set true after a successful Open and false after any failure or disconnect; process
        /// tries to reconnect whenever it is false.
        /// </summary>
        public bool connected;
        /// <summary>
        /// Created once in the constructor and overwritten setter by setter on every read, so
        /// callers holding this reference see each new sample.
        /// </summary>
        public FDRData data;

        //FSUIPC FS/P3D Interface
        private readonly FSUIPC.Offset<short> simver =         new FSUIPC.Offset<short>(0x3308);
        /// <summary>
        /// Public and static so Direction.degrees can read the variation without a recorder;
        /// Direction scales it so that 65536 units make 360 degrees.
        /// </summary>
        public static FSUIPC.Offset<short> mag_variation = new FSUIPC.Offset<short>(0x02A0);
        private readonly FSUIPC.Offset<short> is_paused =      new FSUIPC.Offset<short>(0x0264);
        private readonly FSUIPC.Offset<short> simmsg_ctrl =    new FSUIPC.Offset<short>(0x32FA);
        private readonly FSUIPC.Offset<string> simmsg_text =   new FSUIPC.Offset<string>(0x3380, 128);
        private readonly FSUIPC.Offset<short> fly =            new FSUIPC.Offset<short>(0x3364);
        private readonly FSUIPC.Offset<short> menus =          new FSUIPC.Offset<short>(0x3365);

        /// <summary>
        /// Raw 64-bit position values; read wraps them in FsLatitude and FsLongitude before scaling
        /// them to degrees.
        /// </summary>
        private readonly FSUIPC.Offset<long>  latitude =       new FSUIPC.Offset<long>(0x0560);
        private readonly FSUIPC.Offset<long>  longitude =      new FSUIPC.Offset<long>(0x0568);
        private readonly FSUIPC.Offset<short> hdg_magvar =     new FSUIPC.Offset<short>(0x02A0);           //Heading MAG VAR
        private readonly FSUIPC.Offset<short> on_ground =      new FSUIPC.Offset<short>(0x0366);
        private readonly FSUIPC.Offset<short> gforce =         new FSUIPC.Offset<short>(0x11B8);
        private readonly FSUIPC.Offset<int>   vspeed =         new FSUIPC.Offset<int>(0x030C);
        private readonly FSUIPC.Offset<int>   spdgs =          new FSUIPC.Offset<int>(0x02B4);
        private readonly FSUIPC.Offset<int>   spdias =         new FSUIPC.Offset<int>(0x02BC);
        private readonly FSUIPC.Offset<int>   spdtas =         new FSUIPC.Offset<int>(0x02B8);
        private readonly FSUIPC.Offset<int>   pitch =          new FSUIPC.Offset<int>(0x0578);
        private readonly FSUIPC.Offset<int>   bank =           new FSUIPC.Offset<int>(0x057C);
        private readonly FSUIPC.Offset<uint>  hdg =            new FSUIPC.Offset<uint>(0x0580);            //Heading TRUE

        private readonly FSUIPC.Offset<int>   alt_grd =        new FSUIPC.Offset<int>(0x0020);             //Ground Elevation
        private readonly FSUIPC.Offset<long>  alt_asl =        new FSUIPC.Offset<long>(0x0570);            //Altitude
        private readonly FSUIPC.Offset<long>  alt_radio =      new FSUIPC.Offset<long>(0x31E4);            //Radio Altitude

        private readonly FSUIPC.Offset<string> ac_name =       new FSUIPC.Offset<string>(0x3D00, 24);      //Aircraft Name
        private readonly FSUIPC.Offset<string> ac_type =       new FSUIPC.Offset<string>(0x3160, 24);      //Aircraft Type

        private readonly FSUIPC.Offset<short>  gear_up =       new FSUIPC.Offset<short>(0x0BE8);
        private readonly FSUIPC.Offset<short>  parking_brake = new FSUIPC.Offset<short>(0x0BC8);
        private readonly FSUIPC.Offset<int>  pushback_state =  new FSUIPC.Offset<int>(0x31F0);
        private readonly FSUIPC.Offset<short> autopilot =      new FSUIPC.Offset<short>(0x07BC);
        private readonly FSUIPC.Offset<short> spd_brake =      new FSUIPC.Offset<short>(0x0BD0);

        private readonly FSUIPC.Offset<short>  flaps_increment = new FSUIPC.Offset<short>(0x3BFA);
        private readonly FSUIPC.Offset<short>  flaps_state =   new FSUIPC.Offset<short>(0x0BDC);

        private readonly FSUIPC.Offset<short> is_crashed =     new FSUIPC.Offset<short>(0x0840);

        private readonly FSUIPC.Offset<ushort> wind_direction = new FSUIPC.Offset<ushort>(0X0E92);
        private readonly FSUIPC.Offset<int>   wind_speed =     new FSUIPC.Offset<int>(0x0E90);

        private readonly FSUIPC.Offset<short> rcom1 =          new FSUIPC.Offset<short>(0x034E);
        private readonly FSUIPC.Offset<short> rcom2 =          new FSUIPC.Offset<short>(0x3118);
        private readonly FSUIPC.Offset<short> rnav1 =          new FSUIPC.Offset<short>(0x0350);
        private readonly FSUIPC.Offset<short> rnav2 =          new FSUIPC.Offset<short>(0x0352);
        private readonly FSUIPC.Offset<short> xpnder =         new FSUIPC.Offset<short>(0x0354);

        private readonly FSUIPC.Offset<int> oew =              new FSUIPC.Offset<int>(0x1330);

        /// <summary>
        /// Full flap travel in raw units; dividing it by the per-detent increment gives the number
        /// of detents.
        /// </summary>
        private const int MAX_FLAP_OFFSET = 16383;

        //Other Constants
        public const double DEGREES =      360.0000;
        /// <summary>
        /// Feet per metre, used to turn metres into feet here and, by division in
        /// Altitude.toMetres, back into metres.
        /// </summary>
        public const double METRES_TO_FEET =    3.28084;
        /// <summary>
        /// Equal to 2^16, the scale of the 16.16 fixed-point speed and of the wind direction, where
        /// 65536 units make 360 degrees.
        /// </summary>
        public const double BITSHIFT = 65536.0000;
        /// <summary>
        /// About 1.9438 knots per metre per second, since a nautical mile is 1852 metres.
        /// </summary>
        public const double METRES_PER_SECOND_TO_KNOTS = 3600.0 / 1852.0;

        static DataRecorder()
        {
            // Makes mag_variation with the first recorder, so that its first exchange reads it too; without this
            // constructor the offset was made only when first read, after the exchange.
        }

        /// <summary>
        /// The recorder starts unconnected; the first read or message opens the connection.
        /// </summary>
        public DataRecorder()
        {
            this.data = new FDRData();
        }

        /// <summary>
        /// After a failed Open this closes the connection and returns false; process ignores the
        /// result and calls Process anyway.
        /// </summary>
        private bool connect()
        {
            try
            {
                FSUIPCConnection.Open();
                this.connected = true;
                return true;
            }
            catch (FSUIPCException)
            {
                if (this.connected)
                {
                    this.connected = false;
                }
                FSUIPCConnection.Close();
            }
            return false;
        }

        private void process()
        {
            if (!this.connected)
            {
                this.connect();
            }
            try
            {
                // On FSUIPCException the flag is cleared and the connection closed, so the next
                // call tries Open again.
                FSUIPCConnection.Process();
            }
            catch (FSUIPCException)
            {
                this.connected = false;
                FSUIPCConnection.Close();
            }
        }

        public void disconnect()
        {
            // Clearing the flag makes a later read or message call connect again.
            this.connected = false;
            FSUIPCConnection.Close();
        }

        //Sends a message to display on the simulator screen
        public void message(string message, short seconds)
        {
            // The assigned values go to the simulator on the process call below, which also
            // refreshes the offsets that read uses.
            this.simmsg_ctrl.Value = seconds;
            this.simmsg_text.Value = message;
            this.process();
        }

        public void read()
        {
            // Must come first: every Value used below is what the last exchange left.
            this.process();

            this.data.setSimVersion(this.simver.Value);
            // Paused only at exactly 1, ready to fly only at 0, and in menus at any positive
            // value.
            this.data.setIsPaused(this.is_paused.Value == 1);
            this.data.setIsReadyToFly(this.fly.Value == 0);
            this.data.setIsInMenus(this.menus.Value > 0);

            FsLatitude fs_latitude = new FsLatitude(this.latitude.Value);
            FsLongitude fs_longitude = new FsLongitude(this.longitude.Value);

            this.data.setLat((fs_latitude.ToFSUnits8() * 90.000000 / 10001750.00000 / 4294967296.00000).ToString("F6"));
            // Longitude maps the 64-bit range to 360 degrees, so an FS units value of 2^62 gives
            // 90.000000; both coordinates are stored as six-decimal text.
            this.data.setLng((fs_longitude.ToFSUnits8() * DEGREES / 18446744073709552000.00000).ToString("F6"));

            // The 0x0570 value holds metres in its upper 32 bits, so dividing by 2^32 gives metres
            // before the conversion to feet.
            Double asl = (this.alt_asl.Value / 4294967296.00000) * METRES_TO_FEET;
            // Ground elevation is divided by 256 with integer division first, so a raw 25600 is
            // 100 metres, which takes 328.084 feet off the height above sea level.
            this.data.setAltAgl(new Altitude(asl - (this.alt_grd.Value / 256) * METRES_TO_FEET));
            this.data.setAltAsl(new Altitude(asl));
            // The raw value is metres per second times 256; a raw 256 gives 256 * 60 * 3.28084 /
            // 256 = 196.85, which is stored as 197 feet per minute.
            this.data.setVsi(Math.Round((this.vspeed.Value * 60 * METRES_TO_FEET ) / 256.00000));
            // Integer division by 128 truncates, so a raw 19250 gives 150; a quotient outside the
            // short range makes Convert.ToInt16 throw OverflowException, which read does not
            // catch.
            this.data.setSpdIas(Convert.ToInt16(this.spdias.Value / 128));
            this.data.setSpdTas(Convert.ToInt16(this.spdtas.Value / 128));
            // Ground speed is metres per second as a 16.16 fixed-point value, converted to knots.
            this.data.setSpdGs(Convert.ToInt16((this.spdgs.Value / BITSHIFT) * METRES_PER_SECOND_TO_KNOTS));

            // A raw 2^30 gives 90 degrees; Convert.ToInt16 rounds to the nearest whole degree, and
            // halves go to the even number.
            this.data.setPitch(Convert.ToInt16((this.pitch.Value * DEGREES / 4294967296.00000)));
            this.data.setBank(Convert.ToInt16(this.bank.Value * DEGREES / 4294967296.00000));
            // The heading is unsigned, so it spans 0 up to just under 360, and values in the last
            // half degree round to 360.
            this.data.setHeading(new Direction(Convert.ToInt16(this.hdg.Value * DEGREES / 4294967296.00000)));

            // FDRData divides this raw value by 700.
            this.data.setGforce(this.gforce.Value);

            this.data.setAircraftName(this.ac_name.Value);
            this.data.setAircraftType(this.ac_type.Value);

            // Gear counts as up only when the raw value is 0, and the parking brake counts as set
            // only at exactly 32767.
            this.data.setIsGearUp(this.gear_up.Value == 0);
            this.data.setIsParkBrk(this.parking_brake.Value == 32767);
            // The raw pushback code is kept; FDRData.getIsPushback treats any value below 3 as
            // pushing back.
            this.data.setPushbackState(this.pushback_state.Value);
            // On ground, speed brake and autopilot treat any non-zero raw value as true.
            this.data.setOnGround(this.on_ground.Value != 0);
            this.data.setIsSpdBrk(this.spd_brake.Value != 0);
            this.data.setIsAutoPilot(this.autopilot.Value != 0);

            int offset;

            // When flaps_increment is 0, the division throws. The flap totals and state then keep
            // their previous values, which are 0 on a fresh record.
            try
            {
                int increment = this.flaps_increment.Value;
                // For example, 16383 / 5461 = 3 detents, so the offset is 5461 and a flaps reading
                // of 10922 is detent 2. An increment of 16383 is 1 detent over the full range.
                this.data.setFlapsTotal(MAX_FLAP_OFFSET / increment);
                // This reads the stored total back, so an increment above 16383 stores a total of
                // 0, this division throws, and getHasFlaps then reports false.
                offset = MAX_FLAP_OFFSET / this.data.getFlapsTotal();
                // Integer division truncates, so a reading of 10000 with an offset of 5461 is
                // detent 1.
                this.data.setFlapsState(this.flaps_state.Value / offset);
            }
            catch (DivideByZeroException)
            {
                //Must be a jet! No flaps
            }

            // Crashed only when the raw value is exactly 1.
            this.data.setIsCrashed(this.is_crashed.Value == 1);

            // The cast keeps only the low 16 bits of the raw int, with no overflow check.
            this.data.setWindSpeed((Int16)this.wind_speed.Value);
            // The wind direction maps 65536 to 360 degrees.
            this.data.setWindDirection(new Direction(Convert.ToInt16(this.wind_direction.Value * DEGREES / BITSHIFT)));

            try
            {
                string txt;

                // Frequencies are BCD without the leading 1. Hex digits "2345" become "123.45", and
                // NAV "0850" becomes "108.50". A shorter COM hex string makes Substring throw, which
                // falls into the catch below.
                txt = this.rcom1.Value.ToString("X");
                this.data.setFreqCom1(new RadioFreqency("1" + txt.Substring(0, 2) + "." + txt.Substring(2, 2)));
                txt = this.rcom2.Value.ToString("X");
                this.data.setFreqCom2(new RadioFreqency("1" + txt.Substring(0, 2) + "." + txt.Substring(2, 2)));
                // NAV uses "X4", which pads to four digits, so its Substring calls always have
                // four characters to work with.
                txt = this.rnav1.Value.ToString("X4");
                this.data.setFreqNav1(new RadioFreqency("1" + txt.Substring(0, 2) + "." + txt.Substring(2, 2)));
                txt = this.rnav2.Value.ToString("X4");
                this.data.setFreqNav2(new RadioFreqency("1" + txt.Substring(0, 2) + "." + txt.Substring(2, 2)));
                // The transponder code is kept as the four hex digits themselves, so 0x1200 is
                // stored as "1200".
                this.data.setXpnder(this.xpnder.Value.ToString("X4"));
            }
            catch(ArgumentOutOfRangeException)
            {
                //RDP hack - no avionics loaded yet.
                this.data.setFreqCom1(new RadioFreqency("000.00"));
                // The reset also overwrites any radios set in the try before the exception, so all
                // four read 000.00 together.
                this.data.setFreqCom2(new RadioFreqency("000.00"));
                this.data.setFreqNav1(new RadioFreqency("000.00"));
                this.data.setFreqNav2(new RadioFreqency("000.00"));
                this.data.setXpnder("0000");
            }

            try
            {
                // Any exception is swallowed, so fuel keeps its previous value when the payload
                // data cannot be read.
                FSUIPC.PayloadServices _payload_services = FSUIPCConnection.PayloadServices;
                _payload_services.RefreshData();
                // Convert.ToInt32 rounds the pound figure to the nearest whole pound.
                this.data.setFuel(Convert.ToInt32(_payload_services.FuelWeightLbs));
            }
            catch (Exception)
            {
            }

            try
            {
                // Refreshed again inside its own try, so a failure here leaves zero fuel weight
                // and empty weight at their previous values without touching fuel.
                FSUIPC.PayloadServices _payload_services = FSUIPCConnection.PayloadServices;
                _payload_services.RefreshData();
                this.data.setZfw(Convert.ToInt32(_payload_services.AircraftZeroFuelWeightLbs));
                // The raw empty weight is divided by 256 with integer division before it is stored
                // as pounds.
                this.data.setOew(this.oew.Value / 256);
            }
            catch (Exception)
            {
            }
        }
    }
}
