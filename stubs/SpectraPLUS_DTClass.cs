// Stands in for the analyzer's COM server, which these machines lack. It keeps the analyzer's
// settings in a table and computes its answers from the signals it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using MathNet.Numerics.IntegralTransforms;
using NAudio.Wave;

namespace SpectraPLUS_DTAutomationLib
{
    public class SpectraPLUS_DTClass : ISpectraPLUS_DT
    {
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>();
        private readonly Dictionary<int, string> metadata = new Dictionary<int, string>();
        private int running;
        private uint lines;
        private readonly Dictionary<int, Channel> channels = new Dictionary<int, Channel> { { 0, new Channel() }, { 1, new Channel() } };
        private float[] clipboard = new float[0];
        private readonly Dictionary<int, List<float[]>> tones = new Dictionary<int, List<float[]>>();
        private readonly Dictionary<string, string[]> overlays = new Dictionary<string, string[]>();
        private string[] thdSweep = new string[0];
        private uint triggers;
        private const float All = float.MaxValue;

        private class Channel
        {
            public float[] Samples = new float[0];
            public int Rate;
            public int Position;
            public int FFTCount;
            public int OverloadCount;
            public float[] PeakHold;
            public float Calibration = 1;
            public double Energy;
            public float[] TriggerSeries = new float[0];
        }

        // Bins 0..N/2 of one block, scaled to volts.
        private class Spectrum
        {
            public float BinHz;
            public Complex[] Bins;
            public float[] Amp;
        }

        private void Store(string key, params object[] values)
        {
            settings[key] = String.Join(",", values);
        }

        private float Setting(string key, float fallback)
        {
            return settings.ContainsKey(key) ? Single.Parse(settings[key].Split(',')[0]) : fallback;
        }

        private Channel Ch(int channel)
        {
            return channels.TryGetValue(channel, out Channel c) ? c : channels[channel] = new Channel();
        }

        private int FFTSize(int channel)
        {
            return (int)Setting("FFTsize." + channel, 1024);
        }

        private int RateOf(int channel)
        {
            return Ch(channel).Samples.Length > 0 ? Ch(channel).Rate : (int)Setting("SamplingRate", 48000);
        }

        private int ToSample(int channel, float seconds)
        {
            return (int)Math.Round(seconds * RateOf(channel));
        }

        private static float[] Block(float[] samples, long start, int size)
        {
            return Enumerable.Range(0, size).Select(i => start + i < samples.Length ? samples[start + i] : 0f).ToArray();
        }

        // Analyses the file one FFT block at a time from start, up to stop or the end of the file.
        private void Walk(int channel, long start, long stop)
        {
            Channel c = Ch(channel);
            int size = FFTSize(channel);
            for (long i = start; i < Math.Min(stop, c.Samples.Length); i += size)
            {
                float[] block = Block(c.Samples, i, size);
                c.FFTCount++;
                c.OverloadCount += block.Count(x => Math.Abs(x) >= 32767 / 32768f);
                float[] signal = Calibrated(channel, block);
                float[] amp = Analyse(signal, RateOf(channel)).Amp;
                c.PeakHold = c.PeakHold?.Length == amp.Length ? c.PeakHold.Zip(amp, Math.Max).ToArray() : amp;
                c.Energy += signal.Sum(x => (double)x * x);
                if (settings.GetValueOrDefault("Triggering") == "Enable" && Alerting(signal))
                {
                    triggers++;
                    c.TriggerSeries = signal;
                }
                c.Position = (int)Math.Min(i + size, c.Samples.Length);
            }
        }

        private bool Alerting(float[] signal)
        {
            return signal.Max() >= Setting("TriggerThreshold", 1);
        }

        // The generator's output: the sum of the tones given, each a frequency and a level.
        private float[] Generator(int channel, List<float[]> sines)
        {
            double rate = Setting("SamplingRate", 48000);
            return Enumerable.Range(0, FFTSize(channel)).Select(i => (float)sines.Sum(t => t[1] * Math.Sin(2 * Math.PI * t[0] * i / rate))).ToArray();
        }

        private List<float[]> Sine(int channel, float freq)
        {
            return new List<float[]> { new[] { freq, Setting("GeneratorLevel." + channel, 1) } };
        }

        // The channel's current block: its file at the position, else the generator wired back while it runs, else silence.
        private float[] Raw(int channel)
        {
            float[] samples = Ch(channel).Samples;
            int size = FFTSize(channel);
            if (samples.Length > 0)
                return Block(samples, Math.Max(0, Math.Min(Ch(channel).Position, samples.Length - size)), size);
            if (settings.GetValueOrDefault("Generator") == "Run")
                return Generator(channel, tones.ContainsKey(channel) ? tones[channel] : Sine(channel, Setting("GeneratorFreq." + channel, 1000)));
            return new float[size];
        }

        private float[] Calibrated(int channel, float[] samples)
        {
            float factor = Ch(channel).Calibration;
            return samples.Select(x => x * factor).ToArray();
        }

        private float[] Signal(int channel)
        {
            return Calibrated(channel, Raw(channel));
        }

        private static Spectrum Analyse(float[] block, float rate)
        {
            Complex[] x = block.Select(v => new Complex(v, 0)).ToArray();
            Fourier.Forward(x, FourierOptions.Matlab);
            Complex[] bins = x.Take(x.Length / 2 + 1).Select(b => b * 2 / x.Length).ToArray();
            return new Spectrum { BinHz = rate / x.Length, Bins = bins, Amp = bins.Select(b => (float)b.Magnitude).ToArray() };
        }

        private Spectrum Current(int channel)
        {
            return Analyse(Signal(channel), RateOf(channel));
        }

        private Spectrum Held(int channel)
        {
            return new Spectrum { BinHz = RateOf(channel) / (float)FFTSize(channel), Amp = Ch(channel).PeakHold ?? new float[FFTSize(channel) / 2 + 1] };
        }

        private static float Db(double amplitude)
        {
            return (float)(20 * Math.Log10(amplitude));
        }

        private static float DbOf(Spectrum s, int k)
        {
            return Db(s.Amp[k]);
        }

        private static float PhaseOf(Spectrum s, int k)
        {
            return (float)(s.Bins[k].Phase * 180 / Math.PI);
        }

        private static double Power(Spectrum s, int k)
        {
            return k < s.Amp.Length ? s.Amp[k] * (double)s.Amp[k] / 2 : 0;
        }

        private static float Rms(float[] x)
        {
            return (float)Math.Sqrt(x.Average(v => (double)v * v));
        }

        private static float Level(float[] x)
        {
            return Db(Rms(x));
        }

        private static int Nearest(Spectrum s, float hz)
        {
            return Math.Clamp((int)Math.Round(hz / s.BinHz), 0, s.Amp.Length - 1);
        }

        private int MarkerBin(Spectrum s, int channel, int marker)
        {
            return Nearest(s, Setting("MarkerFreq." + channel + "." + marker, 0));
        }

        private static int[] Span(Spectrum s, float startHz, float stopHz)
        {
            return Enumerable.Range(0, s.Amp.Length).Where(k => k * s.BinHz >= startHz && k * s.BinHz <= stopHz).ToArray();
        }

        // The local maxima above DC inside the span, highest first.
        private static List<int> Peaks(Spectrum s, float startHz, float stopHz)
        {
            return Span(s, startHz, stopHz).Where(k => k > 0 && k < s.Amp.Length - 1 && s.Amp[k] >= s.Amp[k - 1] && s.Amp[k] >= s.Amp[k + 1]).OrderByDescending(k => s.Amp[k]).ToList();
        }

        private static float PeakFrequency(Spectrum s, int number, float startHz, float stopHz)
        {
            return Peaks(s, startHz, stopHz)[number - 1] * s.BinHz;
        }

        private static float PeakAmplitude(Spectrum s, int number, float startHz, float stopHz)
        {
            return DbOf(s, Peaks(s, startHz, stopHz)[number - 1]);
        }

        private static float TotalPower(Spectrum s, float startHz, float stopHz)
        {
            return (float)(10 * Math.Log10(Sum(s, Span(s, startHz, stopHz))));
        }

        // The powers the distortion measures rest on: the highest peak, the bins other than it and DC, the peak's harmonics,
        // the total, the bins other than the peak, and the noise: the bins other than DC, the peak and its harmonics.
        private static double[] Powers(Spectrum s, float startHz, float stopHz)
        {
            int[] bins = Span(s, startHz, stopHz);
            int f = Peaks(s, startHz, stopHz)[0];
            int[] others = bins.Where(k => k != f).ToArray();
            int[] beyondDc = others.Where(k => k > 0).ToArray();
            int[] harmonics = others.Where(k => k > f && k % f == 0 && k < s.Amp.Length - 1).ToArray();
            return new[] { Power(s, f), Sum(s, beyondDc), Sum(s, harmonics), Sum(s, bins), Sum(s, others), Sum(s, beyondDc.Except(harmonics)) };
        }

        private static double Sum(Spectrum s, IEnumerable<int> bins)
        {
            return bins.Sum(k => Power(s, k));
        }

        private static float Thd(double[] powers)
        {
            return (float)(100 * Math.Sqrt(powers[2] / powers[0]));
        }

        private static void Arrays(Spectrum s, float startHz, float stopHz, Func<Spectrum, int, float> value, ref Array frequencies, ref Array data)
        {
            int[] bins = Span(s, startHz, stopHz);
            frequencies = bins.Select(k => k * s.BinHz).ToArray();
            data = bins.Select(k => value(s, k)).ToArray();
        }

        private IEnumerable<string> SpectrumLines(int channel, int fromPeakHold)
        {
            Spectrum s = fromPeakHold == 1 ? Held(channel) : Current(channel);
            return Enumerable.Range(0, s.Amp.Length).Select(k => String.Format("{0}\t{1}", k * s.BinHz, DbOf(s, k)));
        }

        private float[] Times(int channel, int start, int count)
        {
            float rate = RateOf(channel);
            return Enumerable.Range(start, count).Select(i => i / rate).ToArray();
        }

        private void Series(int channel, int start, int stop, ref Array times, ref Array data)
        {
            data = Ch(channel).Samples[start..stop];
            times = Times(channel, start, stop - start);
        }

        private void Edit(int channel, IEnumerable<float> samples)
        {
            Ch(channel).Samples = samples.ToArray();
            Ch(channel).Position = Math.Min(Ch(channel).Position, Ch(channel).Samples.Length);
        }

        /// <summary>
        /// Run only sets the flag that IsRunning reports, and no input is captured or analysed
        /// here, unlike the analyzer, which starts real-time acquisition and analysis.
        /// </summary>
        public void Run() { running = 1; }
        public void Stop() { running = 0; }
        public void Record() { Store("Recording", "Record"); }
        public void RecordPause() { Store("Recording", "Pause"); }
        public void RecordResume() { Store("Recording", "Resume"); }
        public void SetMode(int mode) { Store("Mode", mode); }
        public void ChannelEnable(int channel_ext) { Store("Channel." + channel_ext, "Enable"); }
        public void ChannelDisable(int channel_ext) { Store("Channel." + channel_ext, "Disable"); }

        public void FileOpen(int channel, string wav_filename)
        {
            using (var reader = new WaveFileReader(wav_filename))
            {
                var samples = new List<float>();
                for (float[] frame = reader.ReadNextSampleFrame(); frame != null; frame = reader.ReadNextSampleFrame())
                    samples.Add(frame[0]);
                Ch(channel).Samples = samples.ToArray();
                Ch(channel).Rate = reader.WaveFormat.SampleRate;
                Ch(channel).Position = 0;
            }
        }

        public void FileSave(int channel, string wav_filename) { using (var writer = new WaveFileWriter(wav_filename, new WaveFormat(Ch(channel).Rate, 16, 1))) writer.WriteSamples(Ch(channel).Samples, 0, Ch(channel).Samples.Length); }
        public void FileClose(int channel) { Ch(channel).Samples = new float[0]; }
        public void FileRewind(int channel) { Ch(channel).Position = 0; }
        public void FileForward(int channel) { Ch(channel).Position = Ch(channel).Samples.Length; }
        public void FileGoToTime(int channel, float seconds) { FileGoToSample(channel, (uint)ToSample(channel, seconds)); }
        public void FileGoToSample(int channel, uint sample) { Ch(channel).Position = (int)Math.Min(sample, Ch(channel).Samples.Length); }
        public void FilePlaySegmentTime(int channel, float start_seconds, float stop_seconds) { Walk(channel, ToSample(channel, start_seconds), ToSample(channel, stop_seconds)); }
        public void FilePlaySegmentSample(int channel, uint start_sample, uint stop_sample) { Walk(channel, start_sample, stop_sample); }
        public void FileFilterSegmentTime(int channel, float start_seconds, float stop_seconds) { Walk(channel, ToSample(channel, start_seconds), ToSample(channel, stop_seconds)); }
        public void FileFilterSegmentSample(int channel, uint start_sample, uint stop_sample) { Walk(channel, start_sample, stop_sample); }
        public void FileProcessSegmentTime(int channel, float start_seconds, float stop_seconds) { Walk(channel, ToSample(channel, start_seconds), ToSample(channel, stop_seconds)); }
        public void FileProcessSegmentSample(int channel, uint start_sample, uint stop_sample) { Walk(channel, start_sample, stop_sample); }

        public void FileStep(int numFFTSteps)
        {
            foreach (int channel in channels.Keys.Where(k => channels[k].Samples.Length > 0).ToList())
                Walk(channel, Ch(channel).Position, Ch(channel).Position + (long)numFFTSteps * FFTSize(channel));
        }

        public void ResetOverloadCount() { foreach (Channel c in channels.Values) c.OverloadCount = 0; }
        public void SetAverageSize(int channel_ext, int size) { Store("AverageSize." + channel_ext, size); }
        public void ResetAverage(int channel_ext) { Store("Average." + channel_ext, "Reset"); }
        public void SetPeakHold(int channel_ext, int peak_hold_type) { Store("PeakHold." + channel_ext, peak_hold_type); }
        public void ResetPeakHold(int channel_ext) { Ch(channel_ext).PeakHold = null; }
        public void SetOverlapPercentage(int channel, int overlap_percent) { Store("OverlapPercentage." + channel, overlap_percent); }
        public void SetCompensationFile(int channel, string short_comp_filename) { Store("CompensationFile." + channel, short_comp_filename); }
        public void SetMarkerFreq(int channel_ext, int marker, float freqHz) { Store("MarkerFreq." + channel_ext + "." + marker, freqHz); }
        public void RunGenerator() { Store("Generator", "Run"); }
        public void StopGenerator() { Store("Generator", "Stop"); }
        public void SetGeneratorSignalType(int channel_sig, int signal_type) { Store("GeneratorSignalType." + channel_sig, signal_type); }
        public void SetGeneratorLevel(int channel_sig, float volts) { Store("GeneratorLevel." + channel_sig, volts); }

        public void LoadConfig(string cfg_filename)
        {
            foreach (string[] pair in File.ReadAllLines(cfg_filename).Select(l => l.Split('=', 2)).Where(p => p.Length == 2))
                settings[pair[0]] = pair[1];
        }

        public void SaveConfig(string cfg_filename) { File.WriteAllLines(cfg_filename, settings.Select(p => p.Key + "=" + p.Value)); }
        public void DataLoggingEnable() { Store("DataLogging", "Enable"); }
        public void DataLoggingDisable() { Store("DataLogging", "Disable"); }
        public void LoadCalibrationFile(int channel, string short_cal_filename) { Ch(channel).Calibration = Single.Parse(File.ReadAllText(short_cal_filename)); }
        public void SaveCalibrationFile(int channel, string cal_filename) { File.WriteAllText(cal_filename, Ch(channel).Calibration.ToString("R")); }
        public void CalibrateToExternalSource(int channel, float source_level) { Ch(channel).Calibration = source_level / Rms(Raw(channel)); }
        public void GetCurrentFileTime(int channel, out float seconds) { seconds = Ch(channel).Position / (float)RateOf(channel); }
        public void GetTotalFileTime(int channel, out float seconds) { seconds = Ch(channel).Samples.Length / (float)RateOf(channel); }
        public void GetCurrentFileSample(int channel, out uint sample) { sample = (uint)Ch(channel).Position; }
        public void GetTotalFileSamples(int channel, out uint samples) { samples = (uint)Ch(channel).Samples.Length; }
        public void GetFFTCount(int channel, out int fftcount) { fftcount = Ch(channel).FFTCount; }
        public void GetOverloadCount(int channel, out int overloadcount) { overloadcount = Ch(channel).OverloadCount; }
        public void GetPeakFrequency(int channel_ext, out float freq) { freq = PeakFrequency(Current(channel_ext), 1, 0, All); }
        public void GetPeakFrequencyNth(int channel_ext, int peak_number, out float freq) { freq = PeakFrequency(Current(channel_ext), peak_number, 0, All); }
        public void GetPeakFrequencyNthSpan(int channel_ext, int peak_number, float startHz, float stopHz, out float freq) { freq = PeakFrequency(Current(channel_ext), peak_number, startHz, stopHz); }
        public void GetPeakAmplitude(int channel_ext, out float amplitude) { amplitude = PeakAmplitude(Current(channel_ext), 1, 0, All); }
        public void GetPeakAmplitudeNth(int channel_ext, int peak_number, out float amplitude) { amplitude = PeakAmplitude(Current(channel_ext), peak_number, 0, All); }
        public void GetPeakAmplitudeNthSpan(int channel_ext, int peak_number, float startHz, float stopHz, out float amplitude) { amplitude = PeakAmplitude(Current(channel_ext), peak_number, startHz, stopHz); }
        public void GetTotalPower(int channel_ext, int weighting, out float power) { power = TotalPower(Current(channel_ext), 0, All); }
        public void GetTotalPowerSpan(int channel_ext, int weighting, float startHz, float stopHz, out float power) { power = TotalPower(Current(channel_ext), startHz, stopHz); }
        public void GetTHD(int channel_ext, out float thd) { GetTHDSpan(channel_ext, 0, All, out thd); }
        public void GetTHDSpan(int channel_ext, float startHz, float stopHz, out float thd) { thd = Thd(Powers(Current(channel_ext), startHz, stopHz)); }
        public void GetTHD_N(int channel_ext, out float thd_n) { GetTHD_NSpan(channel_ext, 0, All, out thd_n); }

        public void GetTHD_NSpan(int channel_ext, float startHz, float stopHz, out float thd_n)
        {
            double[] p = Powers(Current(channel_ext), startHz, stopHz);
            thd_n = (float)(100 * Math.Sqrt(p[1] / p[0]));
        }

        public void GetIMD(int channel_ext, out float imd)
        {
            Spectrum s = Current(channel_ext);
            List<int> peaks = Peaks(s, 0, All);
            imd = (float)(100 * Math.Sqrt((Power(s, Math.Abs(peaks[1] - peaks[0])) + Power(s, peaks[0] + peaks[1])) / Power(s, peaks[0])));
        }

        public void GetSNR(int channel_ext, out float snr) { GetSNRSpan(channel_ext, 0, All, out snr); }

        public void GetSNRSpan(int channel_ext, float startHz, float stopHz, out float snr)
        {
            double[] p = Powers(Current(channel_ext), startHz, stopHz);
            snr = (float)(10 * Math.Log10(p[0] / p[5]));
        }

        public void GetSINAD(int channel_ext, out float sinad) { GetSINADSpan(channel_ext, 0, All, out sinad); }

        public void GetSINADSpan(int channel_ext, float startHz, float stopHz, out float sinad)
        {
            double[] p = Powers(Current(channel_ext), startHz, stopHz);
            sinad = (float)(10 * Math.Log10(p[3] / p[4]));
        }

        public void GetMarkerFrequency(int channel_ext, int marker, out float freq)
        {
            Spectrum s = Current(channel_ext);
            freq = MarkerBin(s, channel_ext, marker) * s.BinHz;
        }

        public void GetMarkerAmplitude(int channel_ext, int marker, out float amplitude)
        {
            Spectrum s = Current(channel_ext);
            amplitude = DbOf(s, MarkerBin(s, channel_ext, marker));
        }

        public void ConvertTimeToSample(int channel, float time_seconds, out uint sample) { sample = (uint)ToSample(channel, time_seconds); }
        public void ConvertSampleToTime(int channel, uint sample, out float time_seconds) { time_seconds = sample / (float)RateOf(channel); }
        public void GetTimeSeriesValueFromTime(int channel, float time_seconds, out float value) { value = Ch(channel).Samples[ToSample(channel, time_seconds)]; }
        public void GetTimeSeriesValueFromSample(int channel, uint sample, out float value) { value = Ch(channel).Samples[sample]; }
        public void GetMaxTimeSeriesValueInSegment(int channel, uint startSample, uint stopSample, out float value) { value = Ch(channel).Samples[(int)startSample..(int)stopSample].Max(); }
        public void GetMinTimeSeriesValueInSegment(int channel, uint startSample, uint stopSample, out float value) { value = Ch(channel).Samples[(int)startSample..(int)stopSample].Min(); }
        public void GetTimeSeriesFromFile(int channel, ref Array psaTimes, ref Array psaData) { Series(channel, 0, Ch(channel).Samples.Length, ref psaTimes, ref psaData); }
        public void GetTimeSeriesFromFileSegmentSample(int channel, uint startSample, uint stopSample, ref Array psaTimes, ref Array psaData) { Series(channel, (int)startSample, (int)stopSample, ref psaTimes, ref psaData); }
        public void GetTimeSeriesFromFileSegmentTime(int channel, float startSecs, float stopSecs, ref Array psaTimes, ref Array psaData) { Series(channel, ToSample(channel, startSecs), ToSample(channel, stopSecs), ref psaTimes, ref psaData); }
        public void GetSpectrumMinFrequency(int channel_ext, out float freq) { freq = 0; }

        public void GetSpectrumMaxFrequency(int channel_ext, out float freq)
        {
            Spectrum s = Current(channel_ext);
            freq = (s.Amp.Length - 1) * s.BinHz;
        }

        public void GetSpectrumValue(int channel_ext, float freqHz, out float value)
        {
            Spectrum s = Current(channel_ext);
            value = DbOf(s, Nearest(s, freqHz));
        }

        public void GetSpectrum(int channel, ref Array psaFrequencies, ref Array psaData) { Arrays(Current(channel), 0, All, DbOf, ref psaFrequencies, ref psaData); }
        public void GetSpectrumInSpan(int channel_ext, float startHz, float stopHz, ref Array psaFrequencies, ref Array psaData) { Arrays(Current(channel_ext), startHz, stopHz, DbOf, ref psaFrequencies, ref psaData); }

        public void GetPeakHoldSpectrumValue(int channel_ext, float freqHz, out float value)
        {
            Spectrum s = Held(channel_ext);
            value = DbOf(s, Nearest(s, freqHz));
        }

        public void GetPeakHoldSpectrum(int channel, ref Array psaFrequencies, ref Array psaData) { Arrays(Held(channel), 0, All, DbOf, ref psaFrequencies, ref psaData); }
        public void GetPeakHoldSpectrumInSpan(int channel_ext, float startHz, float stopHz, ref Array psaFrequencies, ref Array psaData) { Arrays(Held(channel_ext), startHz, stopHz, DbOf, ref psaFrequencies, ref psaData); }

        public void GetPhaseValue(int channel_ext, float freqHz, out float value)
        {
            Spectrum s = Current(channel_ext);
            value = PhaseOf(s, Nearest(s, freqHz));
        }

        public void GetPhase(int channel, ref Array psaFrequencies, ref Array psaData) { Arrays(Current(channel), 0, All, PhaseOf, ref psaFrequencies, ref psaData); }
        public void GetPhaseInSpan(int channel, float startHz, float stopHz, ref Array psaFrequencies, ref Array psaData) { Arrays(Current(channel), startHz, stopHz, PhaseOf, ref psaFrequencies, ref psaData); }

        public void GetLeqValues(int channel, out float LeqT, out float Leq, out float Lsel, out float Lpk, out float Lmax, out float Lmin, out float L10, out float L50, out float L90)
        {
            Channel c = Ch(channel);
            float[] all = c.Samples.Length > 0 ? Calibrated(channel, c.Samples) : Signal(channel);
            float[] levels = all.Chunk(FFTSize(channel)).Select(Level).OrderByDescending(l => l).ToArray();
            LeqT = Level(Signal(channel));
            Leq = Level(all);
            Lsel = Leq + (float)(10 * Math.Log10(all.Length / (double)RateOf(channel)));
            Lpk = Db(all.Max(x => Math.Abs(x)));
            Lmax = levels.First();
            Lmin = levels.Last();
            L10 = levels[(int)(0.1 * (levels.Length - 1))];
            L50 = levels[(int)(0.5 * (levels.Length - 1))];
            L90 = levels[(int)(0.9 * (levels.Length - 1))];
        }

        public void IsRunning(out int runStatus) { runStatus = running; }
        public void SetSamplingRate(int rate) { Store("SamplingRate", rate); }
        public void SetSamplingPrecision(int bits) { Store("SamplingPrecision", bits); }
        public void SetFFTsize(int channel, int fft_size) { Store("FFTsize." + channel, fft_size); }
        /// <summary>
        /// The window is only stored, and Analyse transforms each block without any window, unlike
        /// the analyzer, which applies the chosen smoothing window before each FFT.
        /// </summary>
        public void SetSmoothingWindow(int channel, int window) { Store("SmoothingWindow." + channel, window); }
        public void SetAverageMode(int channel, int mode) { Store("AverageMode." + channel, mode); }
        public void SetAverageType(int channel, int type) { Store("AverageType." + channel, type); }
        public void EnablePSD(int channel) { Store("PSD." + channel, "Enable"); }
        public void DisablePSD(int channel) { Store("PSD." + channel, "Disable"); }
        public void SetSpectrumWeighting(int channel, int weight) { Store("SpectrumWeighting." + channel, weight); }
        public void SetTotalPowerWeighting(int channel, int weight) { Store("TotalPowerWeighting." + channel, weight); }
        public void ClearSpectrum(int channel_ext) { Store("Spectrum." + channel_ext, "Clear"); }
        public void ClearPeakHoldSpectrum(int channel_ext) { Ch(channel_ext).PeakHold = null; }
        public void SetAmplitudeScaleType(int channel, int type) { Store("AmplitudeScaleType." + channel, type); }
        public void SetFrequencyScaleType(int channel, int type, int octave_number) { Store("FrequencyScaleType." + channel, type, octave_number); }
        public void SetSpectrumPlotFrequencySpan(int channel_ext, float freq_start, float freq_stop) { Store("SpectrumPlotFrequencySpan." + channel_ext, freq_start, freq_stop); }
        public void SetSpectrumPlotTop(int channel_ext, float plot_top) { Store("SpectrumPlotTop." + channel_ext, plot_top); }
        public void SetSpectrumPlotRange(int channel_ext, float plot_range) { Store("SpectrumPlotRange." + channel_ext, plot_range); }
        public void SetSpectrumPlotGraphType(int channel_ext, float graph_type) { Store("SpectrumPlotGraphType." + channel_ext, graph_type); }

        public void Trigger()
        {
            triggers++;
            foreach (int channel in channels.Keys.ToList())
                Ch(channel).TriggerSeries = Signal(channel);
        }

        public void TriggerEnable() { Store("Triggering", "Enable"); }
        public void TriggerDisable() { Store("Triggering", "Disable"); }
        public void OpenPlot(int channel_ext, int plot_type) { Store("Plot." + channel_ext + "." + plot_type, "Open"); }
        public void ClosePlot(int channel_ext, int plot_type) { Store("Plot." + channel_ext + "." + plot_type, "Close"); }
        public void MinimizeApplication() { Store("Application", "Minimize"); }
        public void MaximizeApplication() { Store("Application", "Maximize"); }
        public void RestoreApplication() { Store("Application", "Restore"); }
        public void HideApplication() { Store("Application", "Hide"); }
        public void ShowApplication() { Store("Application", "Show"); }
        public void GetDigitalInputLineState(out uint pdwLineState) { pdwLineState = lines; }
        public void SetDigitalOutputLineState(uint dwLineState) { lines = dwLineState; }
        public void RecordEnable(int channel) { Store("RecordChannel." + channel, "Enable"); }
        public void RecordDisable(int channel) { Store("RecordChannel." + channel, "Disable"); }
        public void SetRunControl(int run_mode, int fft_limit, float time_limit_secs, float start_delay_secs) { Store("RunControl", run_mode, fft_limit, time_limit_secs, start_delay_secs); }
        public void FileCutTime(int channel, float start_seconds, float stop_seconds) { FileCutSamples(channel, ToSample(channel, start_seconds), ToSample(channel, stop_seconds)); }

        public void FileCutSamples(int channel, int start_sample, int stop_sample)
        {
            FileCopySamples(channel, start_sample, stop_sample);
            Edit(channel, Ch(channel).Samples.Take(start_sample).Concat(Ch(channel).Samples.Skip(stop_sample)));
        }

        public void FileCopyTime(int channel, float start_seconds, float stop_seconds) { FileCopySamples(channel, ToSample(channel, start_seconds), ToSample(channel, stop_seconds)); }
        public void FileCopySamples(int channel, int start_sample, int stop_sample) { clipboard = Ch(channel).Samples[start_sample..stop_sample]; }
        public void FilePasteTime(int channel, float paste_position_seconds) { FilePasteSamples(channel, ToSample(channel, paste_position_seconds)); }
        public void FilePasteSamples(int channel, int paste_position_sample) { Edit(channel, Ch(channel).Samples.Take(paste_position_sample).Concat(clipboard).Concat(Ch(channel).Samples.Skip(paste_position_sample))); }
        public void FileMuteTime(int channel, float start_seconds, float stop_seconds) { FileMuteSamples(channel, ToSample(channel, start_seconds), ToSample(channel, stop_seconds)); }
        public void FileMuteSamples(int channel, int start_sample, int stop_sample) { Array.Clear(Ch(channel).Samples, start_sample, stop_sample - start_sample); }
        public void OpenGenerator() { Store("Generator", "Open"); }
        public void CloseGenerator() { Store("Generator", "Close"); }
        public void SetGeneratorFreq(int channel_sig, float freqHz) { Store("GeneratorFreq." + channel_sig, freqHz); }
        public void GetComplexSpectrum(int channel, ref Array psaFrequencies, ref Array psaDataR, ref Array psaDataI) { GetComplexSpectrumInSpan(channel, 0, All, ref psaFrequencies, ref psaDataR, ref psaDataI); }

        public void GetComplexSpectrumInSpan(int channel_ext, float startHz, float stopHz, ref Array psaFrequencies, ref Array psaDataR, ref Array psaDataI)
        {
            Spectrum s = Current(channel_ext);
            Arrays(s, startHz, stopHz, (t, k) => (float)t.Bins[k].Real, ref psaFrequencies, ref psaDataR);
            Arrays(s, startHz, stopHz, (t, k) => (float)t.Bins[k].Imaginary, ref psaFrequencies, ref psaDataI);
        }

        public void SetTriggerThreshold(float threshold_volts) { Store("TriggerThreshold", threshold_volts); }

        public void WritePlotToBitmapFile(int channel_ext, int plot_type, string bmp_filename)
        {
            // A blank white 64 x 64 bitmap: there is no renderer here.
            using (var writer = new BinaryWriter(File.Create(bmp_filename)))
            {
                writer.Write(new[] { (byte)'B', (byte)'M' });
                foreach (int field in new[] { 54 + 64 * 64 * 3, 0, 54, 40, 64, 64, 1 | 24 << 16, 0, 64 * 64 * 3, 2835, 2835, 0, 0 })
                    writer.Write(field);
                writer.Write(Enumerable.Repeat((byte)255, 64 * 64 * 3).ToArray());
            }
        }

        public void SetOverlay(int channel_ext, int overlay_index, int create_from_peak_hold, string szLegend) { overlays[channel_ext + "." + overlay_index] = SpectrumLines(channel_ext, create_from_peak_hold).Prepend(szLegend).ToArray(); }
        public void ShowOverlay(int channel_ext, int overlay_index) { Store("Overlay." + channel_ext + "." + overlay_index, "Show"); }
        public void HideOverlay(int channel_ext, int overlay_index) { Store("Overlay." + channel_ext + "." + overlay_index, "Hide"); }
        public void SaveOverlay(int channel_ext, int overlay_index, string ovl_filename) { File.WriteAllLines(ovl_filename, overlays[channel_ext + "." + overlay_index]); }
        public void LoadOverlay(int channel_ext, int overlay_index, string ovl_filename) { overlays[channel_ext + "." + overlay_index] = File.ReadAllLines(ovl_filename); }
        public void FileBuildSpectrogramPlot(int channel_ext, float start_seconds, float stop_seconds) { Store("SpectrogramPlot." + channel_ext, start_seconds, stop_seconds); }
        public void FileBuildSurfacePlot(int channel_ext, float start_seconds, float stop_seconds) { Store("SurfacePlot." + channel_ext, start_seconds, stop_seconds); }
        public void SetTimeSeriesPlotTimeSpan(int channel, float start_seconds, float stop_seconds) { Store("TimeSeriesPlotTimeSpan." + channel, start_seconds, stop_seconds); }
        public void PrintPlot(int channel_ext, int plot_type) { Store("PrintPlot." + channel_ext, plot_type); }
        public void WriteSpectrumToTextFile(int channel_ext, string txt_filename, int bCreateFromPeakHold) { File.WriteAllLines(txt_filename, SpectrumLines(channel_ext, bCreateFromPeakHold)); }
        public void OpenTHDvsFreq() { Store("THDvsFreq", "Open"); }

        public void RunTHDvsFreq()
        {
            int rate = (int)Setting("SamplingRate", 48000);
            thdSweep = new[] { 100f, 1000f, 10000f }.Select(f => String.Format("{0}\t{1}", f, Thd(Powers(Analyse(Generator(0, Sine(0, f)), rate), 0, All)))).ToArray();
        }

        public void SaveTHDvsFreq(string thd_filename) { File.WriteAllLines(thd_filename, thdSweep); }
        public void CloseTHDvsFreq() { Store("THDvsFreq", "Close"); }

        public void LoadGeneratorMultiToneFile(int channel_sig, string szTonesFilename)
        {
            tones[channel_sig] = File.ReadAllLines(szTonesFilename).Select(l => l.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries))
                .Where(t => t.Length >= 2).Select(t => new[] { Single.Parse(t[0]), Single.Parse(t[1]) }).ToList();
        }

        public void SetMetadata(int channel, string szMetadata) { metadata[channel] = szMetadata; }
        public void GetMetadata(int channel, ref string szMetadata) { szMetadata = metadata.ContainsKey(channel) ? metadata[channel] : String.Empty; }
        public void GetTriggerCount(out uint trig_count) { trig_count = triggers; }
        public void GetMaxValueInTriggerSeries(int channel, out float value) { value = Ch(channel).TriggerSeries.Max(); }
        public void GetMinValueInTriggerSeries(int channel, out float value) { value = Ch(channel).TriggerSeries.Min(); }

        public void GetTriggerTimeSeries(int channel, ref Array psaTimes, ref Array psaData)
        {
            psaData = Ch(channel).TriggerSeries;
            psaTimes = Times(channel, 0, psaData.Length);
        }

        public void GetPeakHoldFrequency(int channel_ext, out float freq) { freq = PeakFrequency(Held(channel_ext), 1, 0, All); }
        public void GetPeakHoldAmplitude(int channel_ext, out float amplitude) { amplitude = PeakAmplitude(Held(channel_ext), 1, 0, All); }
        public void GetPeakHoldTotalPower(int channel_ext, int weighting, out float power) { power = TotalPower(Held(channel_ext), 0, All); }
        public void GetCSEL(int channel, out float csel) { csel = (float)(10 * Math.Log10(Ch(channel).Energy / RateOf(channel))); }
        public void ResetCSEL() { foreach (Channel c in channels.Values) c.Energy = 0; }
        public void GetAlertState(int channel_ext, out int state) { state = Alerting(Signal(channel_ext)) ? 1 : 0; }
    }
}
