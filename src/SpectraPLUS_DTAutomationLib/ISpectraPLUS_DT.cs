/*
 * Declares a COM interface through which managed code drives an external audio analysis server. It
 * covers acquisition, recording, wave-file playback and editing, spectrum and distortion
 * measurements, the signal generator, plots and the application window. The interface is
 * IUnknown-based, so each method is reached by its slot in the vtable: declaration order must
 * match the server's layout, and reordering, inserting or deleting a member shifts every later
 * call onto the wrong server function. Methods return void, and results come back through out or
 * ref parameters. PreserveSig is absent, so a failing HRESULT from the server is raised as an
 * exception rather than returned.
 */
namespace SpectraPLUS_DTAutomationLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid must equal the interface ID the server implements, or the QueryInterface cast
    /// fails. InterfaceIsIUnknown rules out IDispatch late binding, so calls never go by name, only
    /// by vtable position. TypeIdentifier enables type equivalence: another assembly embedding an
    /// interface with the same Guid is treated as this same type at run time.
    /// </summary>
    [ComImport, Guid("74EF3806-4A7C-4CDB-8243-D583010F0876"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface ISpectraPLUS_DT
    {
        /// <summary>
        /// InternalCall with no body is how a ComImport member is declared. The runtime routes the
        /// call through its COM stub into the server, so no managed code runs for any member here.
        /// Run and Stop take no arguments and report nothing; a refusal by the server shows up only
        /// as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Run();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Stop();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Record();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RecordPause();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RecordResume();
        /// <summary>
        /// Mode and similar selector codes throughout the interface are plain ints defined by the
        /// server. Nothing on the managed side validates them, so an unexpected value is passed
        /// through unchanged and any rejection comes back as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetMode([In] int mode);
        /// <summary>
        /// Some members take channel_ext and others take channel; pass whichever parameter each
        /// signature declares rather than assuming the two are interchangeable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ChannelEnable([In] int channel_ext);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ChannelDisable([In] int channel_ext);
        /// <summary>
        /// File names are marshaled as BSTRs, so the managed string is copied into a server-side
        /// string for the duration of the call. A null string is sent as a null BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileOpen([In] int channel, [In, MarshalAs(UnmanagedType.BStr)] string wav_filename);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileSave([In] int channel, [In, MarshalAs(UnmanagedType.BStr)] string wav_filename);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileClose([In] int channel);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileRewind([In] int channel);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileForward([In] int channel);
        /// <summary>
        /// Positions come in two forms across the file members. Time variants take float seconds
        /// and sample variants take a uint sample index. With a float, a long file loses precision
        /// at fine time steps, while the uint index stays exact.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileGoToTime([In] int channel, [In] float seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileGoToSample([In] int channel, [In] uint sample);
        /// <summary>
        /// Segment members take a start and a stop bound in the same unit, either seconds or
        /// samples. Nothing here orders or clamps them, so any check of start against stop happens
        /// in the server.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FilePlaySegmentTime([In] int channel, [In] float start_seconds, [In] float stop_seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FilePlaySegmentSample([In] int channel, [In] uint start_sample, [In] uint stop_sample);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileFilterSegmentTime([In] int channel, [In] float start_seconds, [In] float stop_seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileFilterSegmentSample([In] int channel, [In] uint start_sample, [In] uint stop_sample);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileProcessSegmentTime([In] int channel, [In] float start_seconds, [In] float stop_seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileProcessSegmentSample([In] int channel, [In] uint start_sample, [In] uint stop_sample);
        /// <summary>
        /// FileStep takes a count of FFT steps as a signed int, not a position, so it moves by
        /// analysis frames rather than by seconds or samples.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileStep([In] int numFFTSteps);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ResetOverloadCount();
        /// <summary>
        /// Configuration setters such as SetAverageSize and SetPeakHold pair a channel with an int
        /// setting and return nothing. The only way to learn the effect is through the getters that
        /// follow.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAverageSize([In] int channel_ext, [In] int size);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ResetAverage([In] int channel_ext);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPeakHold([In] int channel_ext, [In] int peak_hold_type);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ResetPeakHold([In] int channel_ext);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOverlapPercentage([In] int channel, [In] int overlap_percent);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCompensationFile([In] int channel, [In, MarshalAs(UnmanagedType.BStr)] string short_comp_filename);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetMarkerFreq([In] int channel_ext, [In] int marker, [In] float freqHz);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RunGenerator();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void StopGenerator();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetGeneratorSignalType([In] int channel_sig, [In] int signal_type);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetGeneratorLevel([In] int channel_sig, [In] float volts);
        /// <summary>
        /// LoadConfig and SaveConfig exchange a whole configuration file by name; each path crosses
        /// as a BSTR like the other file names.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LoadConfig([In, MarshalAs(UnmanagedType.BStr)] string cfg_filename);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SaveConfig([In, MarshalAs(UnmanagedType.BStr)] string cfg_filename);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DataLoggingEnable();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DataLoggingDisable();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LoadCalibrationFile([In] int channel, [In, MarshalAs(UnmanagedType.BStr)] string short_cal_filename);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SaveCalibrationFile([In] int channel, [In, MarshalAs(UnmanagedType.BStr)] string cal_filename);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CalibrateToExternalSource([In] int channel, [In] float source_level);
        /// <summary>
        /// Getters return their value through an out parameter, so the caller needs no initial
        /// value. The out slot is written by the server, and if the call fails the exception is
        /// thrown before the value can be read.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetCurrentFileTime([In] int channel, out float seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTotalFileTime([In] int channel, out float seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetCurrentFileSample([In] int channel, out uint sample);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTotalFileSamples([In] int channel, out uint samples);
        /// <summary>
        /// Counts such as FFTCount and OverloadCount come back as signed ints, while file sample
        /// positions elsewhere are uint.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFFTCount([In] int channel, out int fftcount);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetOverloadCount([In] int channel, out int overloadcount);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPeakFrequency([In] int channel_ext, out float freq);
        /// <summary>
        /// The Nth variants add a peak_number index, and the Span variants add startHz and stopHz
        /// to limit the search. For example, peak_number 2 with a span of 100 to 1000 Hz asks for a
        /// peak found within that band only.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPeakFrequencyNth([In] int channel_ext, [In] int peak_number, out float freq);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPeakFrequencyNthSpan([In] int channel_ext, [In] int peak_number, [In] float startHz, [In] float stopHz, out float freq);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPeakAmplitude([In] int channel_ext, out float amplitude);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPeakAmplitudeNth([In] int channel_ext, [In] int peak_number, out float amplitude);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPeakAmplitudeNthSpan([In] int channel_ext, [In] int peak_number, [In] float startHz, [In] float stopHz, out float amplitude);
        /// <summary>
        /// Total power takes a weighting code together with the channel. The same selector also
        /// appears on the peak-hold variant further down.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTotalPower([In] int channel_ext, [In] int weighting, out float power);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTotalPowerSpan([In] int channel_ext, [In] int weighting, [In] float startHz, [In] float stopHz, out float power);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTHD([In] int channel_ext, out float thd);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTHDSpan([In] int channel_ext, [In] float startHz, [In] float stopHz, out float thd);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTHD_N([In] int channel_ext, out float thd_n);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTHD_NSpan([In] int channel_ext, [In] float startHz, [In] float stopHz, out float thd_n);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetIMD([In] int channel_ext, out float imd);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSNR([In] int channel_ext, out float snr);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSNRSpan([In] int channel_ext, [In] float startHz, [In] float stopHz, out float snr);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSINAD([In] int channel_ext, out float sinad);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSINADSpan([In] int channel_ext, [In] float startHz, [In] float stopHz, out float sinad);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetMarkerFrequency([In] int channel_ext, [In] int marker, out float freq);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetMarkerAmplitude([In] int channel_ext, [In] int marker, out float amplitude);
        /// <summary>
        /// ConvertTimeToSample and ConvertSampleToTime translate between the two position forms for
        /// one channel, so a caller can mix time-based and sample-based members without doing its
        /// own rate arithmetic.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ConvertTimeToSample([In] int channel, [In] float time_seconds, out uint sample);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ConvertSampleToTime([In] int channel, [In] uint sample, out float time_seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTimeSeriesValueFromTime([In] int channel, [In] float time_seconds, out float value);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTimeSeriesValueFromSample([In] int channel, [In] uint sample, out float value);
        /// <summary>
        /// Min and max lookups take an explicit sample range and return a single float through out.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetMaxTimeSeriesValueInSegment([In] int channel, [In] uint startSample, [In] uint stopSample, out float value);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetMinTimeSeriesValueInSegment([In] int channel, [In] uint startSample, [In] uint stopSample, out float value);
        /// <summary>
        /// Array results use ref Array, so the server may replace the caller's array references.
        /// Always read times and data from the variables after the call, not from arrays held
        /// elsewhere. The two arrays are separate references and both must be passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTimeSeriesFromFile([In] int channel, [In, Out] ref Array psaTimes, [In, Out] ref Array psaData);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTimeSeriesFromFileSegmentSample([In] int channel, [In] uint startSample, [In] uint stopSample, [In, Out] ref Array psaTimes, [In, Out] ref Array psaData);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTimeSeriesFromFileSegmentTime([In] int channel, [In] float startSecs, [In] float stopSecs, [In, Out] ref Array psaTimes, [In, Out] ref Array psaData);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSpectrumMinFrequency([In] int channel_ext, out float freq);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSpectrumMaxFrequency([In] int channel_ext, out float freq);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSpectrumValue([In] int channel_ext, [In] float freqHz, out float value);
        /// <summary>
        /// GetSpectrum takes channel while GetSpectrumInSpan takes channel_ext. The full-range and
        /// band-limited forms are therefore addressed by different parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSpectrum([In] int channel, [In, Out] ref Array psaFrequencies, [In, Out] ref Array psaData);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSpectrumInSpan([In] int channel_ext, [In] float startHz, [In] float stopHz, [In, Out] ref Array psaFrequencies, [In, Out] ref Array psaData);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPeakHoldSpectrumValue([In] int channel_ext, [In] float freqHz, out float value);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPeakHoldSpectrum([In] int channel, [In, Out] ref Array psaFrequencies, [In, Out] ref Array psaData);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPeakHoldSpectrumInSpan([In] int channel_ext, [In] float startHz, [In] float stopHz, [In, Out] ref Array psaFrequencies, [In, Out] ref Array psaData);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPhaseValue([In] int channel_ext, [In] float freqHz, out float value);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPhase([In] int channel, [In, Out] ref Array psaFrequencies, [In, Out] ref Array psaData);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPhaseInSpan([In] int channel, [In] float startHz, [In] float stopHz, [In, Out] ref Array psaFrequencies, [In, Out] ref Array psaData);
        /// <summary>
        /// Nine values return in one call, all as float out parameters in a fixed order. Because
        /// every one has the same type, swapping two arguments compiles cleanly but silently stores
        /// each level in the wrong variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetLeqValues([In] int channel, out float LeqT, out float Leq, out float Lsel, out float Lpk, out float Lmax, out float Lmin, out float L10, out float L50, out float L90);
        /// <summary>
        /// IsRunning reports its status as an int through out, not as a bool, so callers compare
        /// the number themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsRunning(out int runStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetSamplingRate([In] int rate);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetSamplingPrecision([In] int bits);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFFTsize([In] int channel, [In] int fft_size);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetSmoothingWindow([In] int channel, [In] int window);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAverageMode([In] int channel, [In] int mode);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAverageType([In] int channel, [In] int type);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EnablePSD([In] int channel);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DisablePSD([In] int channel);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetSpectrumWeighting([In] int channel, [In] int weight);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetTotalPowerWeighting([In] int channel, [In] int weight);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ClearSpectrum([In] int channel_ext);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ClearPeakHoldSpectrum([In] int channel_ext);
        /// <summary>
        /// Scale and plot setters split their arguments: scale types are int codes, while plot
        /// span, top and range are floats. SetFrequencyScaleType adds an octave_number alongside
        /// its type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAmplitudeScaleType([In] int channel, [In] int type);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFrequencyScaleType([In] int channel, [In] int type, [In] int octave_number);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetSpectrumPlotFrequencySpan([In] int channel_ext, [In] float freq_start, [In] float freq_stop);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetSpectrumPlotTop([In] int channel_ext, [In] float plot_top);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetSpectrumPlotRange([In] int channel_ext, [In] float plot_range);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetSpectrumPlotGraphType([In] int channel_ext, [In] float graph_type);
        /// <summary>
        /// Trigger fires once, while TriggerEnable and TriggerDisable toggle the triggering state.
        /// The threshold itself is set separately by SetTriggerThreshold, in volts.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Trigger();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TriggerEnable();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TriggerDisable();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OpenPlot([In] int channel_ext, [In] int plot_type);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ClosePlot([In] int channel_ext, [In] int plot_type);
        /// <summary>
        /// Window-state members act on the whole server application, not on one channel, so they
        /// take no arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void MinimizeApplication();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void MaximizeApplication();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RestoreApplication();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void HideApplication();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ShowApplication();
        /// <summary>
        /// Digital line states cross as a single 32-bit uint in both directions: read through out
        /// for inputs, passed by value for outputs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDigitalInputLineState(out uint pdwLineState);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDigitalOutputLineState([In] uint dwLineState);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RecordEnable([In] int channel);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RecordDisable([In] int channel);
        /// <summary>
        /// These parameters carry no In attribute, unlike most others. For value types passed by
        /// value, marshaling is the same either way. The call combines run_mode, an FFT limit, a
        /// time limit and a start delay in seconds.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetRunControl(int run_mode, int fft_limit, float time_limit_secs, float start_delay_secs);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileCutTime(int channel, float start_seconds, float stop_seconds);
        /// <summary>
        /// The cut, copy, paste and mute sample variants take int sample positions, unlike the uint
        /// positions used by the play, filter and process segment members. A position above
        /// int.MaxValue therefore cannot be expressed through these members.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileCutSamples(int channel, int start_sample, int stop_sample);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileCopyTime(int channel, float start_seconds, float stop_seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileCopySamples(int channel, int start_sample, int stop_sample);
        /// <summary>
        /// Paste takes a single position rather than a range. It inserts what an earlier cut or
        /// copy placed on the server side, so that earlier call must come first.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FilePasteTime(int channel, float paste_position_seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FilePasteSamples(int channel, int paste_position_sample);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileMuteTime(int channel, float start_seconds, float stop_seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileMuteSamples(int channel, int start_sample, int stop_sample);
        /// <summary>
        /// The generator has its own open and close members, separate from RunGenerator and
        /// StopGenerator above. Frequency, level, signal type and multi-tone file are each set per
        /// channel_sig.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OpenGenerator();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CloseGenerator();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetGeneratorFreq([In] int channel_sig, [In] float freqHz);
        /// <summary>
        /// Complex results return three arrays: frequencies, psaDataR and psaDataI. Each is passed
        /// by its own ref, so all three must be read back from the caller's variables after the
        /// call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetComplexSpectrum([In] int channel, [In, Out] ref Array psaFrequencies, [In, Out] ref Array psaDataR, [In, Out] ref Array psaDataI);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetComplexSpectrumInSpan([In] int channel_ext, [In] float startHz, [In] float stopHz, [In, Out] ref Array psaFrequencies, [In, Out] ref Array psaDataR, [In, Out] ref Array psaDataI);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetTriggerThreshold(float threshold_volts);
        /// <summary>
        /// Plot output members pair channel_ext with an int plot_type. The bitmap variant also
        /// takes a target file name as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void WritePlotToBitmapFile([In] int channel_ext, [In] int plot_type, [In, MarshalAs(UnmanagedType.BStr)] string bmp_filename);
        /// <summary>
        /// Overlays are addressed by channel_ext plus an overlay_index. SetOverlay creates one;
        /// Show, Hide, Save and Load then refer to it by the same index. create_from_peak_hold is
        /// passed as an int, not a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOverlay([In] int channel_ext, [In] int overlay_index, [In] int create_from_peak_hold, [In, MarshalAs(UnmanagedType.BStr)] string szLegend);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ShowOverlay([In] int channel_ext, [In] int overlay_index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void HideOverlay([In] int channel_ext, [In] int overlay_index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SaveOverlay([In] int channel_ext, [In] int overlay_index, [In, MarshalAs(UnmanagedType.BStr)] string ovl_filename);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LoadOverlay([In] int channel_ext, [In] int overlay_index, [In, MarshalAs(UnmanagedType.BStr)] string ovl_filename);
        /// <summary>
        /// Spectrogram and surface builds take a time range in float seconds over a file on
        /// channel_ext.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileBuildSpectrogramPlot([In] int channel_ext, [In] float start_seconds, [In] float stop_seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FileBuildSurfacePlot([In] int channel_ext, [In] float start_seconds, [In] float stop_seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetTimeSeriesPlotTimeSpan([In] int channel, [In] float start_seconds, [In] float stop_seconds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PrintPlot([In] int channel_ext, [In] int plot_type);
        /// <summary>
        /// bCreateFromPeakHold is an int, so any nonzero or zero meaning is decided by the server.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void WriteSpectrumToTextFile([In] int channel_ext, [In, MarshalAs(UnmanagedType.BStr)] string txt_filename, [In] int bCreateFromPeakHold);
        /// <summary>
        /// The THD-versus-frequency members take no channel. SaveTHDvsFreq is the only one that
        /// takes an argument, the output file name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OpenTHDvsFreq();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RunTHDvsFreq();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SaveTHDvsFreq([In, MarshalAs(UnmanagedType.BStr)] string thd_filename);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CloseTHDvsFreq();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LoadGeneratorMultiToneFile([In] int channel_sig, [In, MarshalAs(UnmanagedType.BStr)] string szTonesFilename);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetMetadata([In] int channel, [In, MarshalAs(UnmanagedType.BStr)] string szMetadata);
        /// <summary>
        /// Metadata is read through a ref BSTR. C# requires the string to be assigned before the
        /// call, and the server may replace it with the returned text, so read the variable
        /// afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetMetadata([In] int channel, [Out, In, MarshalAs(UnmanagedType.BStr)] ref string szMetadata);
        /// <summary>
        /// The trigger count is a uint read through out. The min, max and series members below then
        /// read values from the triggered series for a channel.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTriggerCount(out uint trig_count);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetMaxValueInTriggerSeries([In] int channel, out float value);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetMinValueInTriggerSeries([In] int channel, out float value);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTriggerTimeSeries([In] int channel, [In, Out] ref Array psaTimes, [In, Out] ref Array psaData);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPeakHoldFrequency([In] int channel_ext, out float freq);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPeakHoldAmplitude([In] int channel_ext, out float amplitude);
        /// <summary>
        /// Peak-hold total power takes the same weighting selector as GetTotalPower, applied to the
        /// held spectrum instead of the live one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPeakHoldTotalPower([In] int channel_ext, [In] int weighting, out float power);
        /// <summary>
        /// GetCSEL reads one float per channel, while ResetCSEL takes no channel, so a reset is not
        /// limited to a single channel.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetCSEL([In] int channel, out float csel);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ResetCSEL();
        /// <summary>
        /// The alert state comes back as an int through out, for the given channel_ext.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetAlertState([In] int channel_ext, out int state);
    }
}
