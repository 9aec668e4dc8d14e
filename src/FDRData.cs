/*
 * Holds one flight-data sample as private fields with get and set methods, and DataRecorder.read
 * fills the same instance on every poll. Most setters store their argument as given, while
 * setGforce scales it and the weight setters wrap pounds in new Weight objects. Reference-type
 * fields start with placeholders ("0.0" positions, "Unknown" names, zero directions, altitudes and
 * weights, and a "0000" transponder), so a getter returns null only after a setter is given null.
 * Getters return the stored objects themselves, so changing a returned Direction changes the
 * sample until the next setter call replaces it.
 */
using System;
using VELBELIX.Blackbox;


namespace VELBELIX.Blackbox
{

    /// <summary>
    /// FDRData class holds a single instance from the Flight Data Recording Session and all associated data
    /// </summary>
    public class FDRData
    {
        /// <summary>
        /// Value fields start at 0 or false until their setter runs, so on a fresh instance
        /// getHasFlaps and getOnGround are both false.
        /// </summary>
        private short simver;
        private bool on_ground;
        /// <summary>
        /// Vertical speed in feet per minute, already rounded by DataRecorder.
        /// </summary>
        private double vspd;
        private short spd_gs;
        private short spd_ias;
        private short spd_tas;
        private short pitch;
        private short bank;
        /// <summary>
        /// Holds the raw value already divided by 700, not the raw value itself.
        /// </summary>
        private double gforce;
        private bool is_crashed;
        private bool is_paused;
        private bool gear_up;
        private bool parkingbrake_on;
        private bool is_spdbrk;
        private bool is_autopilot;
        private bool in_menus;
        private bool ready_to_fly;
        /// <summary>
        /// flaps_total is the number of detents and flap_detent is the current detent, counted from
        /// 0.
        /// </summary>
        private int flaps_total;
        private int flap_detent;
        private int wind_spd;

        /// <summary>
        /// Creates a new blank instance of an FDR Data point
        /// </summary>
        public FDRData()
        {
        }

        //Setters

        public void setSimVersion(short version)
        {
            this.simver = version;
        }

        public short getSimVersion()
        {
            return this.simver;
        }

        public void setLat(string latitude)
        {
            // Kept as the six-decimal text DataRecorder produces, not as a number.
            this.lat = latitude;
        }

        public string getLat()
        {
            return this.lat;
        }

        public void setLng(string longitude)
        {
            this.lng = longitude;
        }

        public string getLng()
        {
            return this.lng;
        }

        public void setIsPaused(bool is_paused)
        {
            this.is_paused = is_paused;
        }

        public bool getIsPaused()
        {
            return this.is_paused;
        }

        public void setFreqCom1(RadioFreqency freqency)
        {
            // Each radio setter stores the reference it is given; DataRecorder builds a new
            // RadioFreqency for each one on every read.
            this.freq_com1 = freqency;
        }

        public RadioFreqency getFreqCom1()
        {
            return this.freq_com1;
        }

        public void setFreqCom2(RadioFreqency freqency)
        {
            this.freq_com2 = freqency;
        }

        public RadioFreqency getFreqCom2()
        {
            return this.freq_com2;
        }

        public void setFreqNav1(RadioFreqency freqency)
        {
            this.freq_nav1 = freqency;
        }

        public RadioFreqency getFreqNav1()
        {
            return this.freq_nav1;
        }

        public void setFreqNav2(RadioFreqency freqency)
        {
            this.freq_nav2 = freqency;
        }

        public RadioFreqency getFreqNav2()
        {
            return this.freq_nav2;
        }

        public void setXpnder(string code)
        {
            this.transponder = code;
        }

        public string getXpnder()
        {
            return this.transponder;
        }

        public void setIsParkBrk(bool brakeon)
        {
            this.parkingbrake_on = brakeon;
        }

        public bool getIsParkBrk()
        {
            return this.parkingbrake_on;
        }

        public void setGforce(double gforce)
        {
            // A raw 700 is stored as 1.0 and a raw 1400 as 2.0; getGforce returns the scaled
            // figure.
            this.gforce = gforce / 700.00000;
        }

        public double getGforce()
        {
            return this.gforce;
        }

        public void setPushbackState(int state)
        {
            // Any int is accepted; getIsPushback decides what counts as pushback.
            this.pushback_status = state;
        }

        public int getPushbackState()
        {
            return this.pushback_status;
        }

        public bool getIsPushback()
        {
            // Values 0, 1 and 2 give true and 3 gives false; any negative value also gives true,
            // since only the upper bound is checked.
            if (this.pushback_status < 3)
                return true;
            else
                return false;
        }

        public void setIsSpdBrk(bool brakeon)
        {
            this.is_spdbrk = brakeon;
        }

        public bool getIsSpdBrk()
        {
            return this.is_spdbrk;
        }

        public void setIsAutoPilot(bool enabled)
        {
            this.is_autopilot = enabled;
        }

        public bool getIsAutoPilot()
        {
            return this.is_autopilot;
        }

        public void setIsCrashed(bool crashed)
        {
            this.is_crashed = crashed;
        }

        public bool getIsCrashed()
        {
            return this.is_crashed;
        }

        public void setIsGearUp(bool gearup)
        {
            // Stores whatever DataRecorder derived, which is true only when the raw gear value was
            // 0.
            this.gear_up = gearup;
        }

        public bool getIsGearUp()
        {
            return this.gear_up;
        }

        public void setIsReadyToFly(bool ready)
        {
            this.ready_to_fly = ready;
        }

        public bool getIsReadyToFly()
        {
            return this.ready_to_fly;
        }

        public void setIsInMenus(bool menus)
        {
            this.in_menus = menus;
        }

        public bool getIsInMenus()
        {
            return this.in_menus;
        }

        public void setFlapsTotal(int total)
        {
            // DataRecorder stores the detent count here; 0 makes getHasFlaps return false.
            this.flaps_total = total;
        }

        public int getFlapsTotal()
        {
            return this.flaps_total;
        }

        public void setFlapsState(int detent)
        {
            this.flap_detent = detent;
        }

        public int getFlapsState()
        {
            return this.flap_detent;
        }

        public void setAltAgl(Altitude altitude)
        {
            this.agl = altitude;
        }

        public Altitude getAltAgl()
        {
            return this.agl;
        }

        public void setAltAsl(Altitude altitude)
        {
            this.asl = altitude;
        }

        public Altitude getAltAsl()
        {
            return this.asl;
        }

        public void setOnGround(bool isGround)
        {
            this.on_ground = isGround;
        }

        public bool getOnGround()
        {
            return this.on_ground;
        }

        public bool getHasFlaps()
        {
            // True for any positive detent count, so it is false both before the first successful
            // flaps read and when the increment exceeds the full flap range.
            if (this.getFlapsTotal() > 0)
                return true;
            return false;
        }

        public void setWindDirection(Direction degrees)
        {
            this.wind_dir = degrees;
        }

        public Direction getWindDirection()
        {
            return this.wind_dir;
        }

        public void setWindSpeed(int kts)
        {
            // Stored as an int, although DataRecorder passes a 16-bit value.
            this.wind_spd = kts;
        }

        public int getWindSpeed()
        {
            return this.wind_spd;
        }

        public void setVsi(double fpm)
        {
            this.vspd = fpm;
        }

        public double getVsi()
        {
            return this.vspd;
        }

        public void setSpdGs(short kts)
        {
            this.spd_gs = kts;
        }

        public Int16 getSpdGs()
        {
            return this.spd_gs;
        }

        public void setSpdIas(Int16 kts)
        {
            this.spd_ias = kts;
        }

        public Int16 getSpdIas()
        {
            return this.spd_ias;
        }

        public void setSpdTas(Int16 kts)
        {
            this.spd_tas = kts;
        }

        public Int16 getSpdTas()
        {
            return this.spd_tas;
        }

        public void setPitch(Int16 degrees)
        {
            this.pitch = degrees;
        }

        public Int16 getPitch()
        {
            return this.pitch;
        }

        public void setBank(Int16 degrees)
        {
            this.bank = degrees;
        }

        public Int16 getBank()
        {
            return this.bank;
        }

        public void setHeading(Direction degrees)
        {
            // DataRecorder passes a new Direction on each read, so a heading returned earlier is
            // not changed by later reads.
            this.hdg = degrees;
        }

        public Direction getHeading()
        {
            return this.hdg;
        }

        public void setAircraftName(string name)
        {
            this.ac_name = name;
        }

        public string getAircraftName()
        {
            return this.ac_name;
        }

        public void setAircraftType(string type)
        {
            this.ac_type = type;
        }

        public string getAircraftType()
        {
            return this.ac_type;
        }

        public void setFuel(int lbs)
        {
            // Each call makes a new Weight, so a Weight returned earlier keeps its old value;
            // setZfw and setOew work the same way.
            this.fuel = new Weight(lbs);
        }

        public Weight getFuel()
        {
            return this.fuel;
        }

        public void setZfw(int lbs)
        {
            this.zfw = new Weight(lbs);
        }

        public Weight getZfw()
        {
            return this.zfw;
        }

        public void setOew(int lbs)
        {
            this.oew = new Weight(lbs);
        }

        public Weight getOew()
        {
            return this.oew;
        }


        /// <summary>
        /// Position defaults are text, matching the formatted strings DataRecorder stores.
        /// </summary>
        private string lat = "0.0";      //latitude
        private string lng = "0.0";      //longitude
        /// <summary>
        /// Zero-degree heading until the first read; Direction starts with mag set to false.
        /// </summary>
        private Direction hdg = new Direction(0);         //heading degrees - true
        private string ac_name = "Unknown";  // airplane title
        private string ac_type = "Unknown";  // airplane type

        /// <summary>
        /// Starting at 3 means getIsPushback is false before any read.
        /// </summary>
        private int pushback_status = 3;   // 0 = pulling left, 1 = pulling right, 2 = nose straight, 3 = no pushback active
        private Direction wind_dir = new Direction(0);  // wind direction

        /// <summary>
        /// Both altitudes start at 0 feet.
        /// </summary>
        private Altitude agl = new Altitude(0.00);
        private Altitude asl = new Altitude(0.00);

        // Radio Frequencies
        private RadioFreqency freq_com1 = new RadioFreqency("0.0");
        /// <summary>
        /// Like COM1, each radio starts at 0.0, which whole() and point() split into 0 and 0.
        /// </summary>
        private RadioFreqency freq_com2 = new RadioFreqency("0.0");
        private RadioFreqency freq_nav1 = new RadioFreqency("0.0");
        private RadioFreqency freq_nav2 = new RadioFreqency("0.0");

        /// <summary>
        /// Four-character code, kept as text.
        /// </summary>
        private string transponder = "0000";  // XPNDR

        // Payload Services
        private Weight fuel = new Weight(0);
        /// <summary>
        /// All three weights start at 0 pounds.
        /// </summary>
        private Weight zfw = new Weight(0);
        private Weight oew = new Weight(0);

    }

}
