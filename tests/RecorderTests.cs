/*
 * Checks how raw values in a simulated offset area become the recorder's snapshot, units and
 * derived states. Each test fills a Sim, saves it to a temporary file and calls FDRFactory.init(),
 * then asserts on recorder.data. flight() supplies a full cruising snapshot that several tests
 * share. Sim points the process-wide FSUIPC_SIM variable at its file, and the stub connection
 * keeps static state, so parallel execution is turned off for the assembly.
 */
using System;
using System.Globalization;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VELBELIX.Blackbox.Tests
{
    public class RecorderTests
    {
        // A cruising aircraft with every field of the snapshot set.
        private static Sim flight()
        {
            return new Sim()
                .set(0x3308, 12).set(0x0264, 1)
                .set(0x0560, 21478594576384000L, 8).set(0x0568, 1L << 62, 8)
                .set(0x0570, 1000L << 32, 8).set(0x0020, 2660, 4)
                .set(0x030C, 256, 4).set(0x02BC, 12900, 4).set(0x02B8, 19200, 4).set(0x02B4, 10 << 16, 4)
                .set(0x0578, 68003649, 4).set(0x057C, -(1 << 29), 4).set(0x0580, 1L << 31, 4).set(0x02A0, 1820)
                .set(0x11B8, 1400)
                .set(0x3D00, "Cessna 172").set(0x3160, "C172")
                .set(0x0BE8, 16383).set(0x0BC8, 32767, 8).set(0x31F0, 3, 4).set(0x0366, 1).set(0x0BD0, 4800).set(0x07BC, 1)
                .set(0x3BFA, 4096).set(0x0BDC, 10922)
                .set(0x0E90, 15).set(0x0E92, 16384).set(0x0E94, 20)
                .set(0x034E, 0x2345).set(0x3118, 0x1880).set(0x0350, 0x1130).set(0x0352, 0x0850).set(0x0354, 0x7000)
                .set(0x126C, 5000, 4).set(0x3BFC, 100000 * 256, 4).set(0x1330, 60000 * 256 + 200, 4)
                .save();
        }

        [Fact]
        public void snapshotHoldsTheSimulatorValues()
        {
            using (flight())
            {
                DataRecorder recorder = FDRFactory.init();
                FDRData data = recorder.data;

                Assert.True(recorder.connected);
                Assert.Equal(12, data.getSimVersion());
                Assert.True(data.getIsPaused());
                Assert.True(data.getIsReadyToFly());
                Assert.False(data.getIsInMenus());
                // 0x0560 holds half of 10001750 × 2^32, which is 45 degrees. Longitude 2^62 is a
                // quarter of 2^64, which is 90 degrees. Both are printed with six decimals.
                Assert.Equal("45.000000", data.getLat());
                Assert.Equal("90.000000", data.getLng());
                // Ground elevation 2660/256 m is cut to 10 m before the feet conversion.
                Assert.Equal(3280, data.getAltAsl().toFeet());
                // 1000 m less the 10 m of ground is 990 m, which is 3248.03 ft, cut to 3248.
                Assert.Equal(3248, data.getAltAgl().toFeet());
                Assert.Equal(197, data.getVsi());
                // 12900 / 128 is 100.8 knots, and the assertion expects 100, so speeds are cut.
                // Ground speed 10 × 65536 is 10 m/s, about 19.4 knots, which gives 19.
                Assert.Equal(100, data.getSpdIas());
                Assert.Equal(150, data.getSpdTas());
                Assert.Equal(19, data.getSpdGs());
                // 5.7 degrees rounds up, -45 stays.
                Assert.Equal(6, data.getPitch());
                // −2^29 is an eighth of 2^32 taken the other way, so −45 degrees.
                Assert.Equal(-45, data.getBank());
                Assert.Equal(180, data.getHeading().degrees());
                Assert.Equal("Cessna 172", data.getAircraftName());
                Assert.Equal("C172", data.getAircraftType());
                Assert.False(data.getIsGearUp());
                Assert.True(data.getIsParkBrk());
                Assert.Equal(3, data.getPushbackState());
                Assert.True(data.getOnGround());
                Assert.True(data.getIsSpdBrk());
                Assert.True(data.getIsAutoPilot());
                Assert.False(data.getIsCrashed());
                // 16383 / 4096 is 3.99, which gives 3 detents. The lever at 10922 / 4096 is 2.67,
                // which gives detent 2. Both values are cut, not rounded.
                Assert.Equal(3, data.getFlapsTotal());
                Assert.Equal(2, data.getFlapsState());
                Assert.Equal(15, data.getWindSpeed());
                Assert.Equal(90, data.getWindDirection().degrees());
                // Frequencies are stored as BCD without the leading 1, so 0x2345 reads as 123.45.
                Assert.Equal("123.45", data.getFreqCom1().ToString());
                Assert.Equal("118.80", data.getFreqCom2().ToString());
                Assert.Equal("111.30", data.getFreqNav1().ToString());
                Assert.Equal("108.50", data.getFreqNav2().ToString());
                Assert.Equal("7000", data.getXpnder());
                Assert.Equal(5000, data.getFuel().toLbs());
                Assert.Equal(100000, data.getZfw().toLbs());
                // 0x1330 holds 60000 × 256 + 200. The extra 200/256 of a pound is dropped.
                Assert.Equal(60000, data.getOew().toLbs());
            }
        }

        [Fact]
        public void messageGoesToTheSimulatorScreen()
        {
            using (Sim sim = new Sim().save())
            {
                DataRecorder recorder = FDRFactory.init();
                recorder.message("Welcome aboard", 7);

                byte[] area = sim.load();
                Assert.Equal("Welcome aboard\0", Encoding.ASCII.GetString(area, 0x3380, 15));
                Assert.Equal(7, BitConverter.ToInt16(area, 0x32FA));
            }
        }

        [Fact]
        public void recorderConnectsWhenTheSimulatorIsThere()
        {
            using (Sim sim = new Sim())
            {
                DataRecorder recorder = FDRFactory.init();
                // The Sim is not saved yet, so FSUIPC_SIM names no file, the stub's Open fails and
                // every value stays 0.
                Assert.False(recorder.connected);
                Assert.Equal(0, recorder.data.getAltAsl().toFeet());
                Assert.Equal(0, recorder.data.getFuel().toLbs());

                sim.set(0x0570, 1000L << 32, 8).set(0x126C, 5000, 4).save();
                recorder.read();
                Assert.True(recorder.connected);
                Assert.Equal(3280, recorder.data.getAltAsl().toFeet());

                // After disconnect the next read connects again, so read() does not need an open
                // connection beforehand.
                recorder.disconnect();
                Assert.False(recorder.connected);
                sim.set(0x0570, 2000L << 32, 8).save();
                recorder.read();
                Assert.True(recorder.connected);
                // 2000 m is 6561.68 ft, cut to 6561.
                Assert.Equal(6561, recorder.data.getAltAsl().toFeet());

                // The simulator goes away: the exchange fails and the data keeps its last values.
                sim.Dispose();
                // Dispose has deleted the file and cleared FSUIPC_SIM. The using block disposes
                // again at its end, which does no harm because File.Delete ignores a missing file.
                recorder.read();
                Assert.False(recorder.connected);
                Assert.Equal(6561, recorder.data.getAltAsl().toFeet());
                Assert.Equal(5000, recorder.data.getFuel().toLbs());
            }
        }

        [Fact]
        public void unitsConvertTheSnapshot()
        {
            using (flight())
            {
                FDRData data = FDRFactory.init().data;

                Assert.Equal(1000, data.getAltAsl().toMetres());
                Assert.Equal("3280.84", data.getAltAsl().ToString());
                // 5000 lbs is about 2267.96 kg, which comes out as 2268.
                Assert.Equal(2268, data.getFuel().toKgs());
                Direction heading = data.getHeading();
                Assert.Equal("S", heading.cardinal());
                // The variation of the file, 1820/65536 of a full turn, is about 10 degrees east.
                Assert.Equal(170, heading.usingMagnetic().degrees());
                Assert.Equal(180, heading.usingTrue().degrees());
                // 5 degrees less about 10 degrees of variation wraps to 355 rather than going
                // negative.
                Assert.Equal(355, new Direction(5).usingMagnetic().degrees());
            }
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // A comma decimal separator changes neither the frequency nor its parts.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                // A fresh flight() file is needed because the earlier one was deleted when its
                // block ended.
                using (flight())
                {
                    RadioFreqency com1 = FDRFactory.init().data.getFreqCom1();
                    Assert.Equal(123, com1.whole());
                    Assert.Equal(45, com1.point());
                }
            }
            finally
            {
                // The culture is shared by the whole process, so it is restored even when an
                // assertion fails, to keep the later tests unaffected.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void derivedStatesFollowTheRawValues()
        {
            using (flight())
            {
                FDRData data = FDRFactory.init().data;

                Assert.False(data.getIsPushback());
                Assert.True(data.getHasFlaps());
                Assert.Equal(2.0, data.getGforce());
            }
            using (new Sim().set(0x31F0, 2, 4).save())
            {
                // Pushback state 2 counts as pushing back, while the state 3 of flight() does not,
                // so not every nonzero state means pushback.
                Assert.True(FDRFactory.init().data.getIsPushback());
            }
        }

        [Fact]
        public void radiosFallBackToZerosWhenAComFrequencyHasFewerThanFourDigits()
        {
            // 0x3118 (COM2) and 0x0352 (NAV2) stay 0, so one COM value has fewer than four hex
            // digits. Then even COM1 and the transponder, which are set in the file, read as
            // zeros.
            using (new Sim().set(0x034E, 0x2345).set(0x0350, 0x1130).set(0x0354, 0x7000).save())
            {
                FDRData data = FDRFactory.init().data;

                Assert.Equal("0.00", data.getFreqCom1().ToString());
                Assert.Equal("0.00", data.getFreqNav2().ToString());
                Assert.Equal("0000", data.getXpnder());
            }
        }

        /// <summary>
        /// Both cases put the flap lever at 16383, so with one detent over the full range the
        /// detent comes out as 1.
        /// </summary>
        [Theory]
        [InlineData(0, 0, 0)]          // no flaps: the division throws and the totals stay 0
        [InlineData(16383, 1, 1)]      // one detent over the full range
        public void flapsAtNoneOrOneDetent(short increment, int total, int detent)
        {
            using (new Sim().set(0x3BFA, increment).set(0x0BDC, 16383).save())
            {
                FDRData data = FDRFactory.init().data;

                Assert.Equal(total, data.getFlapsTotal());
                Assert.Equal(total > 0, data.getHasFlaps());
                Assert.Equal(detent, data.getFlapsState());
            }
        }

        [Fact]
        public void cardinalWrapsToNorthAndRefusesNegativeDegrees()
        {
            // 337.5 gives N, so angles near 360 wrap to the first point of the compass.
            Assert.Equal("N", Direction.DegreesToCardinal(337.5));
            // A negative angle is not wrapped: the lookup throws rather than returning W.
            Assert.Throws<IndexOutOfRangeException>(() => Direction.DegreesToCardinal(-90));
        }
    }
}
