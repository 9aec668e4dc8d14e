/*
 * Prints one snapshot of flight data from the simulator to the console, then can show a message on
 * the simulator screen, then disconnects. Main gets a recorder from FDRFactory.init() and reads
 * each value through its data object. Altitudes, weights, headings and frequencies are turned into
 * text by the unit types' own methods, and radio and weight only format those values. The message
 * step runs only when an argument is given, and disconnect comes after every read and the message.
 */
using System;

namespace VELBELIX.Blackbox.Example
{
    /// <summary>
    /// Reads one snapshot from the simulator and prints it; a first argument is shown on the simulator screen
    /// for the seconds of the second argument (10 when not given).
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            DataRecorder recorder = FDRFactory.init();
            FDRData data = recorder.data;

            // connected is only printed: the values below are read and printed whether it is true
            // or false.
            Console.WriteLine("Connected: " + recorder.connected);
            Console.WriteLine("Sim version: " + data.getSimVersion() + ", paused: " + data.getIsPaused()
                + ", ready to fly: " + data.getIsReadyToFly() + ", in menus: " + data.getIsInMenus());
            Console.WriteLine("Position: " + data.getLat() + ", " + data.getLng());
            Console.WriteLine("Altitude ASL: " + data.getAltAsl().toFeet() + " ft (" + data.getAltAsl().toMetres()
                + " m), AGL: " + data.getAltAgl().toFeet() + " ft (" + data.getAltAgl().toMetres() + " m)");
            Console.WriteLine("Vertical speed: " + data.getVsi() + " ft/min");
            Console.WriteLine("IAS: " + data.getSpdIas() + ", TAS: " + data.getSpdTas() + ", GS: " + data.getSpdGs());
            Console.WriteLine("Pitch: " + data.getPitch() + ", bank: " + data.getBank());
            // The heading is fetched once, so the true figure, the magnetic figure and the
            // cardinal point all come from one Direction value.
            Direction heading = data.getHeading();
            Console.WriteLine("Heading: " + heading.degrees() + " true, "
                + heading.usingMagnetic().degrees() + " magnetic (" + heading.cardinal() + ")");
            Console.WriteLine("G-force: " + data.getGforce() + " g");
            Console.WriteLine("Aircraft: " + data.getAircraftName() + " (" + data.getAircraftType() + ")");
            Console.WriteLine("Gear up: " + data.getIsGearUp() + ", parking brake: " + data.getIsParkBrk()
                + ", pushback: " + data.getPushbackState() + " (" + data.getIsPushback() + ")"
                + ", on ground: " + data.getOnGround() + ", speed brake: " + data.getIsSpdBrk()
                + ", autopilot: " + data.getIsAutoPilot() + ", crashed: " + data.getIsCrashed());
            Console.WriteLine("Flaps: " + data.getHasFlaps() + ", total: " + data.getFlapsTotal()
                + ", detent: " + data.getFlapsState());
            Console.WriteLine("Wind: " + data.getWindSpeed() + " kts from " + data.getWindDirection().degrees()
                + " (" + data.getWindDirection().cardinal() + ")");
            Console.WriteLine("COM1: " + radio(data.getFreqCom1()) + ", COM2: " + radio(data.getFreqCom2())
                + ", NAV1: " + radio(data.getFreqNav1()) + ", NAV2: " + radio(data.getFreqNav2())
                + ", transponder: " + data.getXpnder());
            Console.WriteLine("Fuel: " + weight(data.getFuel()) + ", zero fuel weight: " + weight(data.getZfw())
                + ", empty weight: " + weight(data.getOew()));

            if (args.Length > 0)
            {
                // short.Parse throws when the second argument is not a whole number from -32768 to
                // 32767, for example "40000" or "2.5". With one argument the duration is 10.
                short seconds = args.Length > 1 ? short.Parse(args[1]) : (short)10;
                recorder.message(args[0], seconds);
                Console.WriteLine("Message (" + seconds + " s): " + args[0] + ", connected: " + recorder.connected);
            }

            // Disconnect comes last, after the optional message, which is the last use of the
            // recorder.
            recorder.disconnect();
        }

        /// <summary>
        /// Shows a frequency twice: first its own text, then whole and point joined by a dot.
        /// ToString("00") pads point to two digits, so a point of 5 prints as 118.05, not 118.5.
        /// </summary>
        private static string radio(RadioFreqency freqency)
        {
            return freqency + " (" + freqency.whole() + "." + freqency.point().ToString("00") + ")";
        }

        /// <summary>
        /// Pounds and kilograms each come from the weight's own conversion method.
        /// </summary>
        private static string weight(Weight weight)
        {
            return weight.toLbs() + " lbs / " + weight.toKgs() + " kg";
        }
    }
}
