// Stands in for the analyzer's COM server, which these machines lack. It keeps the analyzer's
// settings in a table and computes its answers from the signals it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NAudio.Wave;

namespace SpectraPLUS_DTAutomationLib
{
    public class SpectraPLUS_DTClass : ISpectraPLUS_DT
    {
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>();
        private readonly Dictionary<int, string> metadata = new Dictionary<int, string>();
        private int running;
        private uint lines;
        private readonly Dictionary<int, Channel> channels = new Dictionary<int, Channel>();
        private float[] clipboard = new float[0];

        private class Channel
        {
            public float[] Samples = new float[0];
            public int Rate;
            public int Position;
            public int FFTCount;
            public int OverloadCount;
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
                c.OverloadCount += block.Count(x => Math.Abs(x) >= 1);
                c.Position = (int)Math.Min(i + size, c.Samples.Length);
            }
        }

        private void Series(int channel, int start, int stop, ref Array times, ref Array data)
        {
            float rate = RateOf(channel);
            data = Ch(channel).Samples[start..stop];
            times = Enumerable.Range(start, stop - start).Select(i => i / rate).ToArray();
        }

        private void Edit(int channel, IEnumerable<float> samples)
        {
            Ch(channel).Samples = samples.ToArray();
            Ch(channel).Position = Math.Min(Ch(channel).Position, Ch(channel).Samples.Length);
        }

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
        public void ResetPeakHold(int channel_ext) { throw new NotImplementedException(); }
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
        public void LoadCalibrationFile(int channel, string short_cal_filename) { throw new NotImplementedException(); }
        public void SaveCalibrationFile(int channel, string cal_filename) { throw new NotImplementedException(); }
        public void CalibrateToExternalSource(int channel, float source_level) { throw new NotImplementedException(); }
        public void GetCurrentFileTime(int channel, out float seconds) { seconds = Ch(channel).Position / (float)RateOf(channel); }
        public void GetTotalFileTime(int channel, out float seconds) { seconds = Ch(channel).Samples.Length / (float)RateOf(channel); }
        public void GetCurrentFileSample(int channel, out uint sample) { sample = (uint)Ch(channel).Position; }
        public void GetTotalFileSamples(int channel, out uint samples) { samples = (uint)Ch(channel).Samples.Length; }
        public void GetFFTCount(int channel, out int fftcount) { fftcount = Ch(channel).FFTCount; }
        public void GetOverloadCount(int channel, out int overloadcount) { overloadcount = Ch(channel).OverloadCount; }
        public void GetPeakFrequency(int channel_ext, out float freq) { throw new NotImplementedException(); }
        public void GetPeakFrequencyNth(int channel_ext, int peak_number, out float freq) { throw new NotImplementedException(); }
        public void GetPeakFrequencyNthSpan(int channel_ext, int peak_number, float startHz, float stopHz, out float freq) { throw new NotImplementedException(); }
        public void GetPeakAmplitude(int channel_ext, out float amplitude) { throw new NotImplementedException(); }
        public void GetPeakAmplitudeNth(int channel_ext, int peak_number, out float amplitude) { throw new NotImplementedException(); }
        public void GetPeakAmplitudeNthSpan(int channel_ext, int peak_number, float startHz, float stopHz, out float amplitude) { throw new NotImplementedException(); }
        public void GetTotalPower(int channel_ext, int weighting, out float power) { throw new NotImplementedException(); }
        public void GetTotalPowerSpan(int channel_ext, int weighting, float startHz, float stopHz, out float power) { throw new NotImplementedException(); }
        public void GetTHD(int channel_ext, out float thd) { throw new NotImplementedException(); }
        public void GetTHDSpan(int channel_ext, float startHz, float stopHz, out float thd) { throw new NotImplementedException(); }
        public void GetTHD_N(int channel_ext, out float thd_n) { throw new NotImplementedException(); }
        public void GetTHD_NSpan(int channel_ext, float startHz, float stopHz, out float thd_n) { throw new NotImplementedException(); }
        public void GetIMD(int channel_ext, out float imd) { throw new NotImplementedException(); }
        public void GetSNR(int channel_ext, out float snr) { throw new NotImplementedException(); }
        public void GetSNRSpan(int channel_ext, float startHz, float stopHz, out float snr) { throw new NotImplementedException(); }
        public void GetSINAD(int channel_ext, out float sinad) { throw new NotImplementedException(); }
        public void GetSINADSpan(int channel_ext, float startHz, float stopHz, out float sinad) { throw new NotImplementedException(); }
        public void GetMarkerFrequency(int channel_ext, int marker, out float freq) { throw new NotImplementedException(); }
        public void GetMarkerAmplitude(int channel_ext, int marker, out float amplitude) { throw new NotImplementedException(); }
        public void ConvertTimeToSample(int channel, float time_seconds, out uint sample) { sample = (uint)ToSample(channel, time_seconds); }
        public void ConvertSampleToTime(int channel, uint sample, out float time_seconds) { time_seconds = sample / (float)RateOf(channel); }
        public void GetTimeSeriesValueFromTime(int channel, float time_seconds, out float value) { value = Ch(channel).Samples[ToSample(channel, time_seconds)]; }
        public void GetTimeSeriesValueFromSample(int channel, uint sample, out float value) { value = Ch(channel).Samples[sample]; }
        public void GetMaxTimeSeriesValueInSegment(int channel, uint startSample, uint stopSample, out float value) { value = Ch(channel).Samples[(int)startSample..(int)stopSample].Max(); }
        public void GetMinTimeSeriesValueInSegment(int channel, uint startSample, uint stopSample, out float value) { value = Ch(channel).Samples[(int)startSample..(int)stopSample].Min(); }
        public void GetTimeSeriesFromFile(int channel, ref Array psaTimes, ref Array psaData) { Series(channel, 0, Ch(channel).Samples.Length, ref psaTimes, ref psaData); }
        public void GetTimeSeriesFromFileSegmentSample(int channel, uint startSample, uint stopSample, ref Array psaTimes, ref Array psaData) { Series(channel, (int)startSample, (int)stopSample, ref psaTimes, ref psaData); }
        public void GetTimeSeriesFromFileSegmentTime(int channel, float startSecs, float stopSecs, ref Array psaTimes, ref Array psaData) { Series(channel, ToSample(channel, startSecs), ToSample(channel, stopSecs), ref psaTimes, ref psaData); }
        public void GetSpectrumMinFrequency(int channel_ext, out float freq) { throw new NotImplementedException(); }
        public void GetSpectrumMaxFrequency(int channel_ext, out float freq) { throw new NotImplementedException(); }
        public void GetSpectrumValue(int channel_ext, float freqHz, out float value) { throw new NotImplementedException(); }
        public void GetSpectrum(int channel, ref Array psaFrequencies, ref Array psaData) { throw new NotImplementedException(); }
        public void GetSpectrumInSpan(int channel_ext, float startHz, float stopHz, ref Array psaFrequencies, ref Array psaData) { throw new NotImplementedException(); }
        public void GetPeakHoldSpectrumValue(int channel_ext, float freqHz, out float value) { throw new NotImplementedException(); }
        public void GetPeakHoldSpectrum(int channel, ref Array psaFrequencies, ref Array psaData) { throw new NotImplementedException(); }
        public void GetPeakHoldSpectrumInSpan(int channel_ext, float startHz, float stopHz, ref Array psaFrequencies, ref Array psaData) { throw new NotImplementedException(); }
        public void GetPhaseValue(int channel_ext, float freqHz, out float value) { throw new NotImplementedException(); }
        public void GetPhase(int channel, ref Array psaFrequencies, ref Array psaData) { throw new NotImplementedException(); }
        public void GetPhaseInSpan(int channel, float startHz, float stopHz, ref Array psaFrequencies, ref Array psaData) { throw new NotImplementedException(); }
        public void GetLeqValues(int channel, out float LeqT, out float Leq, out float Lsel, out float Lpk, out float Lmax, out float Lmin, out float L10, out float L50, out float L90) { throw new NotImplementedException(); }
        public void IsRunning(out int runStatus) { runStatus = running; }
        public void SetSamplingRate(int rate) { Store("SamplingRate", rate); }
        public void SetSamplingPrecision(int bits) { Store("SamplingPrecision", bits); }
        public void SetFFTsize(int channel, int fft_size) { Store("FFTsize." + channel, fft_size); }
        public void SetSmoothingWindow(int channel, int window) { Store("SmoothingWindow." + channel, window); }
        public void SetAverageMode(int channel, int mode) { Store("AverageMode." + channel, mode); }
        public void SetAverageType(int channel, int type) { Store("AverageType." + channel, type); }
        public void EnablePSD(int channel) { Store("PSD." + channel, "Enable"); }
        public void DisablePSD(int channel) { Store("PSD." + channel, "Disable"); }
        public void SetSpectrumWeighting(int channel, int weight) { Store("SpectrumWeighting." + channel, weight); }
        public void SetTotalPowerWeighting(int channel, int weight) { Store("TotalPowerWeighting." + channel, weight); }
        public void ClearSpectrum(int channel_ext) { Store("Spectrum." + channel_ext, "Clear"); }
        public void ClearPeakHoldSpectrum(int channel_ext) { throw new NotImplementedException(); }
        public void SetAmplitudeScaleType(int channel, int type) { Store("AmplitudeScaleType." + channel, type); }
        public void SetFrequencyScaleType(int channel, int type, int octave_number) { Store("FrequencyScaleType." + channel, type, octave_number); }
        public void SetSpectrumPlotFrequencySpan(int channel_ext, float freq_start, float freq_stop) { Store("SpectrumPlotFrequencySpan." + channel_ext, freq_start, freq_stop); }
        public void SetSpectrumPlotTop(int channel_ext, float plot_top) { Store("SpectrumPlotTop." + channel_ext, plot_top); }
        public void SetSpectrumPlotRange(int channel_ext, float plot_range) { Store("SpectrumPlotRange." + channel_ext, plot_range); }
        public void SetSpectrumPlotGraphType(int channel_ext, float graph_type) { Store("SpectrumPlotGraphType." + channel_ext, graph_type); }
        public void Trigger() { throw new NotImplementedException(); }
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
        public void GetComplexSpectrum(int channel, ref Array psaFrequencies, ref Array psaDataR, ref Array psaDataI) { throw new NotImplementedException(); }
        public void GetComplexSpectrumInSpan(int channel_ext, float startHz, float stopHz, ref Array psaFrequencies, ref Array psaDataR, ref Array psaDataI) { throw new NotImplementedException(); }
        public void SetTriggerThreshold(float threshold_volts) { Store("TriggerThreshold", threshold_volts); }
        public void WritePlotToBitmapFile(int channel_ext, int plot_type, string bmp_filename) { throw new NotImplementedException(); }
        public void SetOverlay(int channel_ext, int overlay_index, int create_from_peak_hold, string szLegend) { throw new NotImplementedException(); }
        public void ShowOverlay(int channel_ext, int overlay_index) { Store("Overlay." + channel_ext + "." + overlay_index, "Show"); }
        public void HideOverlay(int channel_ext, int overlay_index) { Store("Overlay." + channel_ext + "." + overlay_index, "Hide"); }
        public void SaveOverlay(int channel_ext, int overlay_index, string ovl_filename) { throw new NotImplementedException(); }
        public void LoadOverlay(int channel_ext, int overlay_index, string ovl_filename) { throw new NotImplementedException(); }
        public void FileBuildSpectrogramPlot(int channel_ext, float start_seconds, float stop_seconds) { Store("SpectrogramPlot." + channel_ext, start_seconds, stop_seconds); }
        public void FileBuildSurfacePlot(int channel_ext, float start_seconds, float stop_seconds) { Store("SurfacePlot." + channel_ext, start_seconds, stop_seconds); }
        public void SetTimeSeriesPlotTimeSpan(int channel, float start_seconds, float stop_seconds) { Store("TimeSeriesPlotTimeSpan." + channel, start_seconds, stop_seconds); }
        public void PrintPlot(int channel_ext, int plot_type) { Store("PrintPlot." + channel_ext, plot_type); }
        public void WriteSpectrumToTextFile(int channel_ext, string txt_filename, int bCreateFromPeakHold) { throw new NotImplementedException(); }
        public void OpenTHDvsFreq() { Store("THDvsFreq", "Open"); }
        public void RunTHDvsFreq() { throw new NotImplementedException(); }
        public void SaveTHDvsFreq(string thd_filename) { throw new NotImplementedException(); }
        public void CloseTHDvsFreq() { Store("THDvsFreq", "Close"); }
        public void LoadGeneratorMultiToneFile(int channel_sig, string szTonesFilename) { throw new NotImplementedException(); }
        public void SetMetadata(int channel, string szMetadata) { metadata[channel] = szMetadata; }
        public void GetMetadata(int channel, ref string szMetadata) { szMetadata = metadata.ContainsKey(channel) ? metadata[channel] : String.Empty; }
        public void GetTriggerCount(out uint trig_count) { throw new NotImplementedException(); }
        public void GetMaxValueInTriggerSeries(int channel, out float value) { throw new NotImplementedException(); }
        public void GetMinValueInTriggerSeries(int channel, out float value) { throw new NotImplementedException(); }
        public void GetTriggerTimeSeries(int channel, ref Array psaTimes, ref Array psaData) { throw new NotImplementedException(); }
        public void GetPeakHoldFrequency(int channel_ext, out float freq) { throw new NotImplementedException(); }
        public void GetPeakHoldAmplitude(int channel_ext, out float amplitude) { throw new NotImplementedException(); }
        public void GetPeakHoldTotalPower(int channel_ext, int weighting, out float power) { throw new NotImplementedException(); }
        public void GetCSEL(int channel, out float csel) { throw new NotImplementedException(); }
        public void ResetCSEL() { throw new NotImplementedException(); }
        public void GetAlertState(int channel_ext, out int state) { throw new NotImplementedException(); }
    }
}
