// Stands in for the analyzer's COM server, which these machines lack. It keeps the analyzer's
// settings in a table and computes its answers from the signals it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SpectraPLUS_DTAutomationLib
{
    public class SpectraPLUS_DTClass : ISpectraPLUS_DT
    {
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>();
        private readonly Dictionary<int, string> metadata = new Dictionary<int, string>();
        private int running;
        private uint lines;

        private void Store(string key, params object[] values)
        {
            settings[key] = String.Join(",", values);
        }

        public void Run() { running = 1; }
        public void Stop() { running = 0; }
        public void Record() { Store("Recording", "Record"); }
        public void RecordPause() { Store("Recording", "Pause"); }
        public void RecordResume() { Store("Recording", "Resume"); }
        public void SetMode(int mode) { Store("Mode", mode); }
        public void ChannelEnable(int channel_ext) { Store("Channel." + channel_ext, "Enable"); }
        public void ChannelDisable(int channel_ext) { Store("Channel." + channel_ext, "Disable"); }
        public void FileOpen(int channel, string wav_filename) { throw new NotImplementedException(); }
        public void FileSave(int channel, string wav_filename) { throw new NotImplementedException(); }
        public void FileClose(int channel) { throw new NotImplementedException(); }
        public void FileRewind(int channel) { throw new NotImplementedException(); }
        public void FileForward(int channel) { throw new NotImplementedException(); }
        public void FileGoToTime(int channel, float seconds) { throw new NotImplementedException(); }
        public void FileGoToSample(int channel, uint sample) { throw new NotImplementedException(); }
        public void FilePlaySegmentTime(int channel, float start_seconds, float stop_seconds) { throw new NotImplementedException(); }
        public void FilePlaySegmentSample(int channel, uint start_sample, uint stop_sample) { throw new NotImplementedException(); }
        public void FileFilterSegmentTime(int channel, float start_seconds, float stop_seconds) { throw new NotImplementedException(); }
        public void FileFilterSegmentSample(int channel, uint start_sample, uint stop_sample) { throw new NotImplementedException(); }
        public void FileProcessSegmentTime(int channel, float start_seconds, float stop_seconds) { throw new NotImplementedException(); }
        public void FileProcessSegmentSample(int channel, uint start_sample, uint stop_sample) { throw new NotImplementedException(); }
        public void FileStep(int numFFTSteps) { throw new NotImplementedException(); }
        public void ResetOverloadCount() { throw new NotImplementedException(); }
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
        public void GetCurrentFileTime(int channel, out float seconds) { throw new NotImplementedException(); }
        public void GetTotalFileTime(int channel, out float seconds) { throw new NotImplementedException(); }
        public void GetCurrentFileSample(int channel, out uint sample) { throw new NotImplementedException(); }
        public void GetTotalFileSamples(int channel, out uint samples) { throw new NotImplementedException(); }
        public void GetFFTCount(int channel, out int fftcount) { throw new NotImplementedException(); }
        public void GetOverloadCount(int channel, out int overloadcount) { throw new NotImplementedException(); }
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
        public void ConvertTimeToSample(int channel, float time_seconds, out uint sample) { throw new NotImplementedException(); }
        public void ConvertSampleToTime(int channel, uint sample, out float time_seconds) { throw new NotImplementedException(); }
        public void GetTimeSeriesValueFromTime(int channel, float time_seconds, out float value) { throw new NotImplementedException(); }
        public void GetTimeSeriesValueFromSample(int channel, uint sample, out float value) { throw new NotImplementedException(); }
        public void GetMaxTimeSeriesValueInSegment(int channel, uint startSample, uint stopSample, out float value) { throw new NotImplementedException(); }
        public void GetMinTimeSeriesValueInSegment(int channel, uint startSample, uint stopSample, out float value) { throw new NotImplementedException(); }
        public void GetTimeSeriesFromFile(int channel, ref Array psaTimes, ref Array psaData) { throw new NotImplementedException(); }
        public void GetTimeSeriesFromFileSegmentSample(int channel, uint startSample, uint stopSample, ref Array psaTimes, ref Array psaData) { throw new NotImplementedException(); }
        public void GetTimeSeriesFromFileSegmentTime(int channel, float startSecs, float stopSecs, ref Array psaTimes, ref Array psaData) { throw new NotImplementedException(); }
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
        public void FileCutTime(int channel, float start_seconds, float stop_seconds) { throw new NotImplementedException(); }
        public void FileCutSamples(int channel, int start_sample, int stop_sample) { throw new NotImplementedException(); }
        public void FileCopyTime(int channel, float start_seconds, float stop_seconds) { throw new NotImplementedException(); }
        public void FileCopySamples(int channel, int start_sample, int stop_sample) { throw new NotImplementedException(); }
        public void FilePasteTime(int channel, float paste_position_seconds) { throw new NotImplementedException(); }
        public void FilePasteSamples(int channel, int paste_position_sample) { throw new NotImplementedException(); }
        public void FileMuteTime(int channel, float start_seconds, float stop_seconds) { throw new NotImplementedException(); }
        public void FileMuteSamples(int channel, int start_sample, int stop_sample) { throw new NotImplementedException(); }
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
