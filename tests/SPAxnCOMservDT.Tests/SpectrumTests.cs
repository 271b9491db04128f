/*
 * Checks spectrum measurements against signals whose answers can be worked out by hand: a
 * generator tone looped back to channel 0, a two-level file, multi-tone generator files and
 * stepped WAV files. Levels are in dB relative to 1 V, so a sine of amplitude A reads 20·log10(A)
 * at its bin and adds power A²/2 to totals.
 */
using System.Globalization;

namespace SPAxnCOMservDT.Tests
{
    public class SpectrumTests
    {
        // A 0.5 V tone at 1500 Hz, bin 32 of 1024 at 48 kHz, from the generator wired back to channel 0.
        static Server Tone()
        {
            var server = new Server();
            server.Send("SetGeneratorFreq*0,1500", "SetGeneratorLevel*0,0.5", "RunGenerator");
            return server;
        }

        // 4000 samples at 8 kHz: a 400 Hz sine of 0.5 V for two 1000-sample blocks, then of 0.1 V for two.
        static Server Steps()
        {
            var server = new Server();
            // sin(πi/10) repeats every 20 samples, and the FFT size set next makes the file four
            // blocks.
            string wav = FileTests.Wav(server, "steps.wav", 8000, 4000, i => (i < 2000 ? 0.5f : 0.1f) * MathF.Sin(MathF.PI * i / 10));
            server.Send("SetFFTsize*0,1000", "FileOpen*0," + wav);
            return server;
        }

        [Fact]
        public void SpectrumDataComesBackOverTheWire()
        {
            using var server = Tone();
            server.Send("GetSpectrum*0");
            // There are 513 bins of 48000 / 1024 = 46.875 Hz, and a 0.5 peak reads 20·log10(0.5) =
            // −6.0206 dB.
            float[] frequencies = server.Array(), values = server.Array();
            Assert.Equal(513, values.Length);
            Assert.InRange(frequencies[Array.IndexOf(values, values.Max())], 1500 - 46.875, 1500 + 46.875);
            Assert.Equal(-6.0206f, values.Max(), 3);
            // Bins 22 to 42, which span 1031.25 to 1968.75 Hz, lie within 1000–2000 Hz. 1510 Hz is
            // read from bin 32, the nearest.
            server.Send("GetSpectrumInSpan*0,1000,2000");
            frequencies = server.Array();
            Assert.Equal(21, server.Array().Length);
            Assert.All(frequencies, f => Assert.InRange(f, 1000, 2000));
            Assert.Equal(-6.0206f, server.Number("GetSpectrumValue*0,1510"), 3);
            Assert.Equal(0, server.Number("GetSpectrumMinFrequency*0"));
            Assert.Equal(24000, server.Number("GetSpectrumMaxFrequency*0"));

            Assert.InRange(server.Number("GetSNR*0"), 100, float.MaxValue);
            server.Send("GetPhaseInSpan*0,1500,1500");
            Assert.Equal(new[] { 1500f }, server.Array());
            Assert.Equal(-90f, server.Array()[0], 2);
            Assert.Equal(-90f, server.Number("GetPhaseValue*0,1500"), 2);
            // Of the three arrays, the first is only checked for length. Bin 32 of the sine is 0
            // in the second and −0.5 in the third, matching the −90° phase.
            server.Send("GetComplexSpectrum*0");
            Assert.Equal(513, server.Array().Length);
            Assert.Equal(0f, server.Array()[32], 4);
            Assert.Equal(-0.5f, server.Array()[32], 4);

            server.Send("StopGenerator");
            // Silence gives −∞ dB in every bin, and the peak is then reported at bin 1, 46.875 Hz.
            Assert.Equal(float.NegativeInfinity, server.Number("GetSpectrumValue*0,1500"));
            Assert.Equal(46.875f, server.Number("GetPeakFrequency*0"));
            Assert.Equal(float.NegativeInfinity, server.Number("GetPeakAmplitude*0"));
        }

        [Fact]
        public void MeasurementsFollowTheTones()
        {
            using var server = new Server();
            // The tones sit on bins 32, 64 and 100 with powers 0.5, 0.005 and 0.00005. These sum
            // to 0.50505 overall, or 0.00505 within 2000–6000 Hz.
            File.WriteAllLines(server.Path("tones.txt"), new[] { "1500 1", "3000 0.1", "4687.5 0.01" });
            server.Send("LoadGeneratorMultiToneFile*0," + server.Path("tones.txt"), "RunGenerator");
            Assert.Equal(1500, server.Number("GetPeakFrequency*0"));
            Assert.Equal(0f, server.Number("GetPeakAmplitude*0"), 3);
            Assert.Equal(3000, server.Number("GetPeakFrequencyNth*0,2"));
            Assert.Equal(-20f, server.Number("GetPeakAmplitudeNth*0,2"), 3);
            Assert.Equal(4687.5f, server.Number("GetPeakFrequencyNthSpan*0,1,4000,6000"));
            Assert.Equal(-40f, server.Number("GetPeakAmplitudeNthSpan*0,1,4000,6000"), 3);
            Assert.Equal(10 * MathF.Log10(0.50505f), server.Number("GetTotalPower*0,0"), 3);
            Assert.Equal(10 * MathF.Log10(0.00505f), server.Number("GetTotalPowerSpan*0,0,2000,6000"), 3);
            // 3000 Hz is the second harmonic and 4687.5 Hz is none, so THD is 0.1 / 1 = 10 %.
            // THD+N adds the third tone: 100·√0.0101 ≈ 10.0499.
            Assert.Equal(10f, server.Number("GetTHD*0"), 3);
            Assert.Equal(0f, server.Number("GetTHDSpan*0,1000,2000"), 3);
            Assert.Equal(10.0499f, server.Number("GetTHD_N*0"), 3);
            Assert.Equal(10f, server.Number("GetTHD_NSpan*0,1000,3500"), 3);
            // SNR weighs 0.5 against the non-harmonic 0.00005, giving 40 dB. Within 2000–5000 Hz
            // the 3000 Hz tone is the signal, giving 20 dB. SINAD is 0.50505 / 0.00505, or 20.0004
            // dB.
            Assert.Equal(40f, server.Number("GetSNR*0"), 2);
            Assert.Equal(20f, server.Number("GetSNRSpan*0,2000,5000"), 2);
            Assert.Equal(20.0004f, server.Number("GetSINAD*0"), 3);
            Assert.Equal(10 * MathF.Log10(0.00505f / 0.00005f), server.Number("GetSINADSpan*0,2000,5000"), 2);

            // 468.75 and 4218.75 Hz are the difference and sum of the first two tones, and their
            // amplitudes 0.02 and 0.01 give 100·√(0.0004 + 0.0001).
            File.WriteAllLines(server.Path("tones.txt"), new[] { "1875 1", "2343.75 0.5", "468.75 0.02", "4218.75 0.01" });
            server.Send("LoadGeneratorMultiToneFile*0," + server.Path("tones.txt"));
            Assert.Equal(100 * MathF.Sqrt(0.0005f), server.Number("GetIMD*0"), 3);
        }

        [Fact]
        public void PeakHoldKeepsTheHighestAcrossSteps()
        {
            using var server = new Server();
            // At 48 kHz the file holds 1500 Hz at 0.5 for 2048 samples, then 3000 Hz at 0.25. Peak
            // hold keeps both, for a total power of 0.125 + 0.03125 = 0.15625.
            string wav = FileTests.Wav(server, "two.wav", 48000, 4096, i => i < 2048 ? 0.5f * MathF.Sin(MathF.PI * i / 16) : 0.25f * MathF.Sin(MathF.PI * i / 8));
            server.Send("FileOpen*0," + wav, "FileStep*4");
            Assert.Equal(-6.0206f, server.Number("GetPeakHoldSpectrumValue*0,1500"), 3);
            Assert.Equal(-12.0412f, server.Number("GetPeakHoldSpectrumValue*0,3000"), 3);
            Assert.Equal(1500, server.Number("GetPeakHoldFrequency*0"));
            Assert.Equal(-6.0206f, server.Number("GetPeakHoldAmplitude*0"), 3);
            Assert.Equal(10 * MathF.Log10(0.15625f), server.Number("GetPeakHoldTotalPower*0,0"), 3);
            // Bins 62 to 66, which span 2906.25 to 3093.75 Hz, fall within 2900–3100 Hz.
            server.Send("GetPeakHoldSpectrumInSpan*0,2900,3100");
            Assert.Equal(5, server.Array().Length);
            Assert.Equal(-12.0412f, server.Array().Max(), 3);
            server.Send("ResetPeakHold*0");
            Assert.Equal(float.NegativeInfinity, server.Number("GetPeakHoldSpectrumValue*0,1500"));

            // A marker at 1510 Hz snaps to the 1500 Hz bin of the rewound first block.
            server.Send("FileRewind*0", "SetMarkerFreq*0,1,1510");
            Assert.Equal(1500, server.Number("GetMarkerFrequency*0,1"));
            Assert.Equal(-6.0206f, server.Number("GetMarkerAmplitude*0,1"), 3);
        }

        [Fact]
        public void LevelsAndAlertFollowTheFile()
        {
            using var server = Steps();
            // −9.0309 and −23.0103 are 10·log10 of the mean powers 0.125 and 0.005 of the two
            // levels. 0.065 is their four-block average, (2·0.125 + 2·0.005) / 4.
            float[] levels = server.Ask("GetLeqValues*0").Split(',').Select(l => float.Parse(l, CultureInfo.InvariantCulture)).ToArray();
            float leq = 10 * MathF.Log10(0.065f);
            Assert.Equal(new[] { -9.0309f, leq, leq - 3.0103f, -6.0206f, -9.0309f, -23.0103f, -9.0309f, -9.0309f, -23.0103f }, levels, (a, b) => MathF.Abs(a - b) < 0.001f);

            server.Send("FileStep*4");
            // Exposure over the 0.5 s file is 0.065 × 0.5 = 0.0325, which is 3.0103 dB below the
            // average.
            Assert.Equal(leq - 3.0103f, server.Number("GetCSEL*0"), 3);
            server.Send("ResetCSEL");
            Assert.Equal(float.NegativeInfinity, server.Number("GetCSEL*0"));

            // The 0.3 threshold lies between the 0.5 and 0.1 levels, so the alert is on at the
            // first block and off from sample 2000.
            server.Send("SetTriggerThreshold*0.3", "FileRewind*0");
            Assert.Equal(1, server.Number("GetAlertState*0"));
            server.Send("FileGoToSample*0,2000");
            Assert.Equal(0, server.Number("GetAlertState*0"));
        }

        [Fact]
        public void TriggersKeepTheirBlocks()
        {
            using var server = Steps();
            server.Send("Trigger");
            Assert.Equal(1, server.Number("GetTriggerCount"));
            Assert.Equal(0.5f, server.Number("GetMaxValueInTriggerSeries*0"), 4);
            Assert.Equal(-0.5f, server.Number("GetMinValueInTriggerSeries*0"), 4);
            // Only the pass between TriggerEnable and TriggerDisable adds triggers, taking the
            // count from 1 to 3. The kept series is samples 1000 to 1999, so index 5 is sample
            // 1005.
            server.Send("SetTriggerThreshold*0.3", "FileStep*4", "TriggerEnable", "FileRewind*0", "FileStep*4", "TriggerDisable", "FileRewind*0", "FileStep*4");
            Assert.Equal(3, server.Number("GetTriggerCount"));
            server.Send("GetTriggerTimeSeries*0");
            float[] times = server.Array(), values = server.Array();
            Assert.Equal(1000, values.Length);
            Assert.Equal(1 / 8000f, times[1]);
            Assert.Equal(0.5f * MathF.Sin(MathF.PI * 1005 / 10), values[5], 4);
        }

        [Fact]
        public void CalibrationIsSavedAndLoaded()
        {
            using var server = Tone();
            // Calibrating to 1 makes the tone's RMS of 0.35355 read as 1, so its 0.5 peak reads
            // √2, or 3.0103 dB. Calibrating to the true RMS restores −6.0206 dB, and loading the
            // saved file brings 3.0103 dB back.
            server.Send("CalibrateToExternalSource*0,1", "SaveCalibrationFile*0," + server.Path("cal.txt"));
            Assert.Equal(3.0103f, server.Number("GetPeakAmplitude*0"), 3);
            server.Send("CalibrateToExternalSource*0,0.35355339");
            Assert.Equal(-6.0206f, server.Number("GetPeakAmplitude*0"), 3);
            server.Send("LoadCalibrationFile*0," + server.Path("cal.txt"));
            Assert.Equal(3.0103f, server.Number("GetPeakAmplitude*0"), 3);
        }

        [Fact]
        public void SpectrumFilesOverlaysAndBitmapAreWritten()
        {
            using var server = Tone();
            // Each of the 513 lines is a frequency, a tab, then the level to four decimals. An
            // overlay file is its name line followed by the same lines, and re-saving a loaded
            // overlay leaves it unchanged.
            string[] spectrum = server.Lines(server.Path("spectrum.txt"), "WriteSpectrumToTextFile*0," + server.Path("spectrum.txt") + ",0");
            Assert.Equal(513, spectrum.Length);
            Assert.Equal("1500\t-6.0206", spectrum[32]);
            string[] overlay = server.Lines(server.Path("one.ovl"), "SetOverlay*0,1,0,tone", "SaveOverlay*0,1," + server.Path("one.ovl"));
            Assert.Equal(spectrum.Prepend("tone"), overlay);
            Assert.Equal(overlay, server.Lines(server.Path("two.ovl"), "LoadOverlay*0,2," + server.Path("one.ovl"), "SaveOverlay*0,2," + server.Path("two.ovl")));

            // Lines serves here only to wait until the bitmap is written. A bitmap begins with BM
            // and stores its file length at byte offset 2.
            server.Lines(server.Path("spectrum.txt"), "WritePlotToBitmapFile*0,1," + server.Path("plot.bmp"));
            byte[] bitmap = File.ReadAllBytes(server.Path("plot.bmp"));
            Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(bitmap, 0, 2));
            Assert.Equal(bitmap.Length, BitConverter.ToInt32(bitmap, 2));
        }

        [Fact]
        public void TheTHDSweepIsSaved()
        {
            using var server = Tone();
            // A 4800-point FFT at 48 kHz gives 10 Hz bins. Each saved line is a frequency, a tab,
            // then THD, which must be at most 0.001 for the pure tone.
            string[] lines = server.Lines(server.Path("thd.txt"), "SetFFTsize*0,4800", "RunTHDvsFreq", "SaveTHDvsFreq*" + server.Path("thd.txt"));
            Assert.Equal(new[] { "100", "1000", "10000" }, lines.Select(l => l.Split('\t')[0]));
            Assert.All(lines, l => Assert.InRange(float.Parse(l.Split('\t')[1], CultureInfo.InvariantCulture), 0, 0.001f));
        }
    }
}
