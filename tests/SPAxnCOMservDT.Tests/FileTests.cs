/*
 * Checks the server's file commands end to end: Wav writes a mono WAV into the server's folder,
 * FileOpen loads it on a channel, and query commands answer over the same connection as text or as
 * length-prefixed arrays. The tests cover seeking and stepping, FFT and overload counts, cutting,
 * pasting, muting and saving, and the log line for a missing file.
 */
using NAudio.Wave;

namespace SPAxnCOMservDT.Tests
{
    public class FileTests
    {
        /// <summary>
        /// A bits value of 16 writes 16-bit PCM; any other value writes 32-bit IEEE float.
        /// </summary>
        internal static string Wav(Server server, string name, int rate, int count, Func<int, float> wave, int bits = 32)
        {
            string path = server.Path(name);
            using (var writer = new WaveFileWriter(path, bits == 16 ? new WaveFormat(rate, 16, 1) : WaveFormat.CreateIeeeFloatWaveFormat(rate, 1)))
                writer.WriteSamples(Enumerable.Range(0, count).Select(wave).ToArray(), 0, count);
            return path;
        }

        [Fact]
        public void PlaybackMovesThroughTheFile()
        {
            using var server = new Server();
            // 4000 samples at 8 kHz last 0.5 s. The first 10 are at full scale and the rest are a
            // sine of i/10 radians per sample.
            server.Send("FileOpen*0," + Wav(server, "tone.wav", 8000, 4000, i => i < 10 ? 1f : 0.5f * MathF.Sin(i / 10f)));
            Assert.Equal(4000, server.Number("GetTotalFileSamples*0"));
            Assert.Equal(0.5f, server.Number("GetTotalFileTime*0"));
            server.Send("FileGoToTime*0,0.25");
            Assert.Equal(2000, server.Number("GetCurrentFileSample*0"));
            server.Send("FileGoToSample*0,1234");
            Assert.Equal(0.15425f, server.Number("GetCurrentFileTime*0"), 5);
            server.Send("FileForward*0");
            Assert.Equal(4000, server.Number("GetCurrentFileSample*0"));
            // That sine is 8000 / (20π) ≈ 127.3 Hz, and the check allows it to be off by one bin
            // of 8000 / 1024 ≈ 7.8 Hz.
            Assert.InRange(server.Number("GetPeakFrequency*0"), 4000 / (10 * MathF.PI) - 8000 / 1024f, 4000 / (10 * MathF.PI) + 8000 / 1024f);
            Assert.Equal(800, server.Number("ConvertTimeToSample*0,0.1"));
            Assert.Equal(0.05f, server.Number("ConvertSampleToTime*0,400"));

            // Two 512-sample steps end at sample 1024 after two FFTs, and only the 10 full-scale
            // samples count as overloads.
            server.Send("FileRewind*0", "SetFFTsize*0,512", "FileStep*2");
            Assert.Equal(1024, server.Number("GetCurrentFileSample*0"));
            Assert.Equal(2, server.Number("GetFFTCount*0"));
            Assert.Equal(10, server.Number("GetOverloadCount*0"));
            // 0 to 0.25 s is 2000 samples, four blocks of 512, and samples 3000 to 4000 add two
            // more, giving 8. The first segment meets the 10 full-scale samples again, so
            // overloads reach 20.
            server.Send("FileProcessSegmentTime*0,0,0.25", "FilePlaySegmentSample*0,3000,4000");
            Assert.Equal(4 + 2 + 2, server.Number("GetFFTCount*0"));
            Assert.Equal(20, server.Number("GetOverloadCount*0"));
            Assert.Equal(4000, server.Number("GetCurrentFileSample*0"));
            server.Send("ResetOverloadCount");
            Assert.Equal(0, server.Number("GetOverloadCount*0"));

            // Clamped 2·sin(2πi/80) sits at full scale for 27 samples of each 40-sample half
            // period, so 10 periods give 10 × 2 × 27.
            server.Send("FileOpen*0," + Wav(server, "clipped.wav", 8000, 800, i => Math.Clamp(2 * MathF.Sin(2 * MathF.PI * i / 80), -1, 1), 16), "FileStep*2");
            Assert.Equal(10 * 2 * 27, server.Number("GetOverloadCount*0"));
        }

        [Fact]
        public void EditingChangesTheSamplesAndSaves()
        {
            using var server = new Server();
            // Sample i of the ramp holds i/1000, so cutting 100 to 200 leaves the former sample
            // 200 at index 100.
            server.Send("FileOpen*0," + Wav(server, "ramp.wav", 1000, 1000, i => i / 1000f), "FileCutSamples*0,100,200");
            Assert.Equal(900, server.Number("GetTotalFileSamples*0"));
            Assert.Equal(0.2f, server.Number("GetTimeSeriesValueFromSample*0,100"));
            // Pasting at 0 puts the cut samples back at the front, so index 99 holds 0.199 and
            // index 100 holds the former sample 0. Muting 0.5 to 0.6 s zeroes 500 to 599 and
            // leaves 600 alone.
            server.Send("FilePasteTime*0,0", "FileMuteTime*0,0.5,0.6");
            Assert.Equal(1000, server.Number("GetTotalFileSamples*0"));
            Assert.Equal(0.199f, server.Number("GetTimeSeriesValueFromSample*0,99"));
            Assert.Equal(0f, server.Number("GetTimeSeriesValueFromSample*0,100"));
            Assert.Equal(0f, server.Number("GetTimeSeriesValueFromSample*0,599"));
            Assert.Equal(0.6f, server.Number("GetTimeSeriesValueFromSample*0,600"));

            server.Send("FileSave*0," + server.Path("saved.wav"), "FileOpen*1," + server.Path("saved.wav"));
            Assert.Equal(1000, server.Number("GetTotalFileSamples*1"));
            Assert.Equal(1f, server.Number("GetTotalFileTime*1"));
            Assert.Equal(0.199f, server.Number("GetTimeSeriesValueFromSample*1,99"), 4);
            Assert.Equal(0.6f, server.Number("GetTimeSeriesValueFromSample*1,600"), 4);
        }

        [Fact]
        public void TimeSeriesComeBackOverTheWire()
        {
            using var server = new Server();
            // 0.0025 s is sample 20, a quarter of the 80-sample period, where the 0.8 sine peaks.
            server.Send("FileOpen*0," + Wav(server, "sine.wav", 8000, 800, i => 0.8f * MathF.Sin(2 * MathF.PI * i / 80)));
            Assert.Equal(0.8f, server.Number("GetTimeSeriesValueFromTime*0,0.0025"), 5);
            Assert.Equal(0.8f, server.Number("GetMaxTimeSeriesValueInSegment*0,0,80"), 5);
            Assert.Equal(-0.8f, server.Number("GetMinTimeSeriesValueInSegment*0,0,80"), 5);

            server.Send("GetTimeSeriesFromFile*0");
            float[] times = server.Array(), values = server.Array();
            Assert.Equal(800, times.Length);
            Assert.Equal(800, values.Length);
            Assert.Equal(0.05f, times[400]);
            Assert.Equal(0.8f, values[20], 5);

            // The end sample is left out, so 10 to 30 yields 20 values, with index 10 being sample
            // 20.
            server.Send("GetTimeSeriesFromFileSegmentSample*0,10,30");
            times = server.Array();
            values = server.Array();
            Assert.Equal(20, values.Length);
            Assert.Equal(10 / 8000f, times[0]);
            Assert.Equal(0.8f, values[10], 5);

            server.Send("GetTimeSeriesFromFileSegmentTime*0,0.0025,0.005");
            times = server.Array();
            values = server.Array();
            Assert.Equal(20, times.Length);
            Assert.Equal(0.0025f, times[0]);
            Assert.Equal(0.8f, values[0], 5);
        }

        [Fact]
        public void OpeningAMissingFileIsLogged()
        {
            using var server = new Server();
            // The failed open leaves the channel empty and writes a tab-separated Error line
            // naming the file.
            server.Send("FileOpen*0," + server.Path("missing.wav"));
            Assert.Equal(0, server.Number("GetTotalFileSamples*0"));
            Assert.Contains(File.ReadAllLines(server.Path("server.log")), l => l.Contains("\tError\t") && l.Contains("missing.wav"));
        }
    }
}
