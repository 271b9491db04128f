/*
 * Runs a single-client TCP command server that relays text commands to a COM automation object and
 * writes each getter's result back on the same socket. Main takes the port from its only argument,
 * and StartServer binds to the first address that localhost resolves to. Its loop splits the
 * incoming ASCII stream into tab-terminated commands of the form Name*arg1,arg2,... Each command's
 * arguments are stored in the static parameters field and its name is looked up in apiFunctions,
 * whose handlers read that field, so the field must be assigned before the handler runs. A command
 * starting with Init creates the analyzer and optionally the logger; until then analyzer is null,
 * every handler skips its COM call, setters do nothing and getters reply with zero or empty
 * arrays. Scalar results go back as bare ASCII text, and arrays go back as a 4-byte byte count
 * followed by the raw float bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using SpectraPLUS_DTAutomationLib;
using System.Runtime.InteropServices;
using SPAxnCOMwrapDT;

namespace SPAxnCOMservDT
{
    /// <summary>
    /// Holds all state in static fields: the listening and client sockets, the port, the analyzer
    /// object, the current argument list and the logger. Commands are handled one at a time on the
    /// thread that runs StartServer, so handlers never run concurrently.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Listening socket, kept open for the whole run so that a new client can be accepted after
        /// the current one disconnects.
        /// </summary>
        private static Socket listener;
        /// <summary>
        /// The one connected client socket. Every reply from a handler and from SendArrayOfFloat is
        /// written to it, and it is replaced when the client closes its side.
        /// </summary>
        private static Socket sender;
        /// <summary>
        /// Set by Main through Int32.TryParse and only used after a successful parse, as the port
        /// of the bound endpoint and in the waiting message.
        /// </summary>
        private static int portNumber;

        /// <summary>
        /// Takes exactly one argument, the port. With no argument, more than one, or one that is
        /// not an integer such as "abc" or "8080x", the program returns at once without opening a
        /// socket.
        /// </summary>
        static void Main(string[] args)
        {
            // TryParse writes straight into the static portNumber field, which StartServer then
            // reads.
            if (args.Length == 1 && Int32.TryParse(args[0], out portNumber))
                StartServer();
        }

        /// <summary>
        /// Blocks for the life of the process: it accepts one client, handles its commands until
        /// that client disconnects, then accepts the next. Any exception that reaches the outer
        /// catch, such as a socket failure or a failing Init, ends this method, and with it the
        /// program, after the message is logged or printed.
        /// </summary>
        public static void StartServer()
        {
            // Resolves the name localhost through DNS and takes the first address in the list.
            // Whether the server listens on an IPv4 or an IPv6 loopback address therefore depends
            // on the order the resolver returns, and clients must connect using that same family.
            IPHostEntry ipHostInfo = Dns.GetHostEntry("localhost");
            IPAddress ipAddress = ipHostInfo.AddressList[0];
            // The endpoint pairs the resolved address with the port from the command line.
            IPEndPoint localEndPoint = new IPEndPoint(ipAddress, portNumber);

            try
            {
                // The socket is created with the address family of the chosen address so that Bind
                // accepts the endpoint built from it.
                listener = new Socket(ipAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                listener.Bind(localEndPoint);
                // Backlog of 10: further clients can queue in the operating system while one is
                // being served, but they are only accepted after the current client disconnects.
                listener.Listen(10);

                Console.WriteLine(String.Format("Waiting for a connection on port {0}...", portNumber));
                // Blocks until the first client connects; no command is read before this returns.
                sender = listener.Accept();

                // Incoming data from the client.
                byte[] bytes = null;
                // Carries the trailing part of the last read that has no tab after it yet, so a
                // command split across two reads is joined before it is parsed.
                string unfinished = String.Empty;

                // The loop has no exit of its own and only ends through an exception that reaches
                // the outer catch.
                while (true)
                {
                    // A fresh 1024-byte buffer is used for each read, and only the first numByte
                    // bytes are decoded.
                    bytes = new byte[1024];
                    // Receive blocks and returns between 1 and 1024 bytes, or 0 when the client
                    // has closed its side of the connection.
                    int numByte = sender.Receive(bytes);
                    // On a zero-byte read the client is closed and the next one is accepted. Any
                    // partial command from the old client is dropped so it cannot be prefixed to
                    // the new client's first command. The rest of this pass then works on an empty
                    // string, which splits into no commands.
                    if (numByte == 0)
                    {
                        sender.Close();
                        // A client waiting in the backlog is accepted here at once; if none is
                        // waiting, Accept blocks until one connects.
                        sender = listener.Accept();
                        unfinished = String.Empty;
                    }
                    // Bytes are decoded as ASCII, so only 7-bit text survives intact, and the
                    // leftover from the previous read is put in front. Example: a read of
                    // "Run<tab>GetF" leaves "GetF" as unfinished, and a following read of
                    // "FTCount*0<tab>" gives data "GetFFTCount*0<tab>".
                    string data = unfinished + Encoding.ASCII.GetString(bytes, 0, numByte);
                    // Everything after the last tab is held back for the next read. When there is
                    // no tab, LastIndexOf returns -1 and the whole string is held back; when the
                    // data ends with a tab, the held-back part is empty.
                    unfinished = data.Substring(data.LastIndexOf('\t') + 1);
                    // Keeps only complete commands, each ending with its tab.
                    data = data.Substring(0, data.Length - unfinished.Length);
                    // Empty entries are removed, so consecutive tabs or a lone tab yield no
                    // command.
                    string[] datas = data.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string s in datas)
                    {
                        Console.WriteLine(s);
                        // The part before the first '*' is the command name, and the part after
                        // it, up to any second '*', is the argument list.
                        string[] paras = s.Split(new char[] { '*' });
                        // Arguments are split on ',' without trimming, so spaces stay part of
                        // string arguments such as file names. A command without '*' gets an empty
                        // list. The list is written to the shared parameters field before dispatch
                        // because each handler reads its arguments from there.
                        if (paras.Length > 1)
                            parameters = paras[1].Split(new char[] { ',' }).ToList();
                        else
                            parameters = new List<string>();
                        // Init is matched by prefix and is not in apiFunctions, so any name that
                        // starts with Init takes this branch. It sends no reply to the client.
                        if (paras[0].StartsWith("Init"))
                        {
                            // The logger is only created or replaced when a second argument is
                            // present and non-empty. With Init alone, or Init*3 with no second
                            // value, any earlier logger is kept.
                            if (parameters.Count > 1 && !String.IsNullOrEmpty(parameters[1]))
                            {
                                // The first argument is the numeric log level, cast straight to
                                // LogLevel. This parse and the object creation below are outside
                                // the inner try, so a failure here ends StartServer through the
                                // outer catch.
                                int level = Int32.Parse(parameters[0]);
                                logger = new Logger("SPAxnCOMservDT", parameters[1], (LogLevel)level);
                            }
                            // The CLSID selects the COM class to instantiate. If GetTypeFromCLSID
                            // gives null, the type of SpectraPLUS_DTClass itself is used.
                            var type = Type.GetTypeFromCLSID(new Guid("E361B520-0C66-4D6C-8530-D576089E09D6"));
                            // Each Init replaces the analyzer object, so later commands go to the
                            // newest instance.
                            analyzer = (SpectraPLUS_DTClass)Activator.CreateInstance(type ?? typeof(SpectraPLUS_DTClass));
                            if (logger != null)
                                logger.Info("Created SpectraPLUS_DTClass object");
                        }
                        else
                        {
                            // Handler failures are caught here so the loop keeps serving the same
                            // client. These include a missing argument
                            // (ArgumentOutOfRangeException from the list index), a value that does
                            // not parse, and an error from the COM call.
                            try
                            {
                                // A name not in the table does nothing and sends no reply, but it
                                // is still logged below like a handled command. Lookup is
                                // case-sensitive, so "run" does not match "Run".
                                if (apiFunctions.ContainsKey(paras[0]))
                                    apiFunctions[paras[0]]();
                                // Logs the command with its arguments after the handler has
                                // returned, for example SetMode(2). A failed command is logged
                                // only as an error.
                                if (logger != null)
                                    logger.Info(paras[0] + "(" + String.Join(",", parameters) + ")");
                            }
                            catch (Exception e)
                            {
                                // The stack trace goes to the logger only; the client sees no
                                // error text, just the default reply of a getter.
                                if (logger != null)
                                    logger.Error(e.Message, e.StackTrace);
                                // Without this, a getter that threw before sending would leave the
                                // client waiting for a reply that never comes.
                                AnswerAsBeforeInit(paras[0]);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only reached when the loop stops through an exception. The message goes to the
                // logger if Init created one, otherwise to the console.
                if (logger != null)
                    logger.Error(e.Message, "");
                else
                    Console.WriteLine(e.Message);
            }
        }

        // A getter whose parameters or call failed sends the value it sends before Init, so that its client isn't left waiting.
        static void AnswerAsBeforeInit(string name)
        {
            // With analyzer null, every handler skips both its argument parsing and its COM call,
            // because both sit inside the null check. The handler can then only send its default
            // reply: 0 for scalars, an empty string for GetMetadata and a zero byte count for each
            // array. Setters send nothing.
            ISpectraPLUS_DT created = analyzer;
            analyzer = null;
            if (apiFunctions.ContainsKey(name))
                apiFunctions[name]();
            // The saved object is put back so that the next command uses the analyzer again.
            analyzer = created;
        }

        /// <summary>
        /// Writes one array as a 4-byte length header followed by the array's raw bytes; the header
        /// holds the byte count, not the element count. Example: three floats give a header of 12
        /// and then 12 data bytes.
        /// </summary>
        static void SendArrayOfFloat(Array arr)
        {
            // A null array, as left by a getter before Init, is sent as an empty one: the header 0
            // and no data bytes.
            if (arr == null)
                arr = new float[0];
            // The size assumes 4 bytes per element, as for float.
            byte[] tempBuffer = new byte[arr.Length * 4];
            // BitConverter uses the machine's byte order, which is little-endian on common Windows
            // hardware, so a count of 12 is sent as 0C 00 00 00.
            byte[] count = BitConverter.GetBytes(tempBuffer.Length);
            sender.Send(count);
            // Buffer.BlockCopy copies raw bytes and accepts only arrays of primitive element
            // types.
            Buffer.BlockCopy(arr, 0, tempBuffer, 0, tempBuffer.Length);
            sender.Send(tempBuffer);
        }

        //API functions
        static readonly Dictionary<String, Action> apiFunctions = new Dictionary<string, Action>(){
            {"Run", () => Run()},
            {"Stop", () => Stop()},
            {"Record", () => Record()},
            {"RecordPause", () => RecordPause()},
            {"RecordResume", () => RecordResume()},
            {"RecordEnable", () => RecordEnable()},
            {"RecordDisable", () => RecordDisable()},
            {"SetMode", () => SetMode()},
            {"ChannelEnable", () => ChannelEnable()},
            {"ChannelDisable", () => ChannelDisable()},
            {"FileOpen", () => FileOpen()},
            {"FileSave", () => FileSave()},
            {"FileClose", () => FileClose()},
            {"FileRewind", () => FileRewind()},
            {"FileForward", () => FileForward()},
            {"FileGoToTime", () => FileGoToTime()},
            {"FileGoToSample", () => FileGoToSample()},
            {"FilePlaySegmentTime", () => FilePlaySegmentTime()},
            {"FilePlaySegmentSample", () => FilePlaySegmentSample()},
            {"FileFilterSegmentTime", () => FileFilterSegmentTime()},
            {"FileFilterSegmentSample", () => FileFilterSegmentSample()},
            {"FileProcessSegmentTime", () => FileProcessSegmentTime()},
            {"FileProcessSegmentSample", () => FileProcessSegmentSample()},
            {"FileStep", () => FileStep()},
            {"ResetOverloadCount", () => ResetOverloadCount()},
            {"SetAverageSize", () => SetAverageSize()},
            {"ResetAverage", () => ResetAverage()},
            {"SetPeakHold", () => SetPeakHold()},
            {"ResetPeakHold", () => ResetPeakHold()},
            {"SetOverlapPercentage", () => SetOverlapPercentage()},
            {"SetMarkerFreq", () => SetMarkerFreq()},
            {"RunGenerator", () => RunGenerator()},
            {"StopGenerator", () => StopGenerator()},
            {"SetGeneratorSignalType", () => SetGeneratorSignalType()},
            {"SetGeneratorLevel", () => SetGeneratorLevel()},
            {"LoadConfig", () => LoadConfig()},
            {"SaveConfig", () => SaveConfig()},
            {"DataLoggingEnable", () => DataLoggingEnable()},
            {"DataLoggingDisable", () => DataLoggingDisable()},
            {"LoadCalibrationFile", () => LoadCalibrationFile()},
            {"SaveCalibrationFile", () => SaveCalibrationFile()},
            {"CalibrateToExternalSource", () => CalibrateToExternalSource()},
            {"GetCurrentFileTime", () => GetCurrentFileTime()},
            {"GetTotalFileTime", () => GetTotalFileTime()},
            {"GetCurrentFileSample", () => GetCurrentFileSample()},
            {"GetTotalFileSamples", () => GetTotalFileSamples()},
            {"GetFFTCount", () => GetFFTCount()},
            {"GetOverloadCount", () => GetOverloadCount()},
            {"GetPeakFrequency", () => GetPeakFrequency()},
            {"GetPeakFrequencyNth", () => GetPeakFrequencyNth()},
            {"GetPeakFrequencyNthSpan", () => GetPeakFrequencyNthSpan()},
            {"GetPeakAmplitude", () => GetPeakAmplitude()},
            {"GetPeakAmplitudeNth", () => GetPeakAmplitudeNth()},
            {"GetPeakAmplitudeNthSpan", () => GetPeakAmplitudeNthSpan()},
            {"GetTotalPower", () => GetTotalPower()},
            {"GetTotalPowerSpan", () => GetTotalPowerSpan()},
            {"GetTHD", () => GetTHD()},
            {"GetTHDSpan", () => GetTHDSpan()},
            {"GetTHD_N", () => GetTHD_N()},
            {"GetTHD_NSpan", () => GetTHD_NSpan()},
            {"GetIMD", () => GetIMD()},
            {"GetSNR", () => GetSNR()},
            {"GetSNRSpan", () => GetSNRSpan()},
            {"GetSINAD", () => GetSINAD()},
            {"GetSINADSpan", () => GetSINADSpan()},
            {"GetMarkerFrequency", () => GetMarkerFrequency()},
            {"GetMarkerAmplitude", () => GetMarkerAmplitude()},
            {"ConvertTimeToSample", () => ConvertTimeToSample()},
            {"ConvertSampleToTime", () => ConvertSampleToTime()},
            {"GetTimeSeriesValueFromTime", () => GetTimeSeriesValueFromTime()},
            {"GetTimeSeriesValueFromSample", () => GetTimeSeriesValueFromSample()},
            {"GetMaxTimeSeriesValueInSegment", () => GetMaxTimeSeriesValueInSegment()},
            {"GetMinTimeSeriesValueInSegment", () => GetMinTimeSeriesValueInSegment()},
            {"GetTimeSeriesFromFile", () => GetTimeSeriesFromFile()},
            {"GetTimeSeriesFromFileSegmentSample", () => GetTimeSeriesFromFileSegmentSample()},
            {"GetTimeSeriesFromFileSegmentTime", () => GetTimeSeriesFromFileSegmentTime()},
            {"GetSpectrumMinFrequency", () => GetSpectrumMinFrequency()},
            {"GetSpectrumMaxFrequency", () => GetSpectrumMaxFrequency()},
            {"GetSpectrumValue", () => GetSpectrumValue()},
            {"GetSpectrum", () => GetSpectrum()},
            {"GetSpectrumInSpan", () => GetSpectrumInSpan()},
            {"GetPeakHoldSpectrumValue", () => GetPeakHoldSpectrumValue()},
            {"GetPeakHoldSpectrum", () => GetPeakHoldSpectrum()},
            {"GetPeakHoldSpectrumInSpan", () => GetPeakHoldSpectrumInSpan()},
            {"GetPhaseValue", () => GetPhaseValue()},
            {"GetPhase", () => GetPhase()},
            {"GetPhaseInSpan", () => GetPhaseInSpan()},
            {"GetLeqValues", () => GetLeqValues()},
            {"IsRunning", () => IsRunning()},
            {"SetSamplingRate", () => SetSamplingRate()},
            {"SetSamplingPrecision", () => SetSamplingPrecision()},
            {"SetFFTsize", () => SetFFTsize()},
            {"SetSmoothingWindow", () => SetSmoothingWindow()},
            {"SetAverageMode", () => SetAverageMode()},
            {"SetAverageType", () => SetAverageType()},
            {"EnablePSD", () => EnablePSD()},
            {"DisablePSD", () => DisablePSD()},
            {"SetSpectrumWeighting", () => SetSpectrumWeighting()},
            {"SetTotalPowerWeighting", () => SetTotalPowerWeighting()},
            {"ClearSpectrum", () => ClearSpectrum()},
            {"ClearPeakHoldSpectrum", () => ClearPeakHoldSpectrum()},
            {"SetAmplitudeScaleType", () => SetAmplitudeScaleType()},
            {"SetFrequencyScaleType", () => SetFrequencyScaleType()},
            {"SetSpectrumPlotFrequencySpan", () => SetSpectrumPlotFrequencySpan()},
            {"SetSpectrumPlotTop", () => SetSpectrumPlotTop()},
            {"SetSpectrumPlotRange", () => SetSpectrumPlotRange()},
            {"SetSpectrumPlotGraphType", () => SetSpectrumPlotGraphType()},
            {"Trigger", () => Trigger()},
            {"TriggerEnable", () => TriggerEnable()},
            {"TriggerDisable", () => TriggerDisable()},
            {"OpenPlot", () => OpenPlot()},
            {"ClosePlot", () => ClosePlot()},
            {"MinimizeApplication", () => MinimizeApplication()},
            {"MaximizeApplication", () => MaximizeApplication()},
            {"RestoreApplication", () => RestoreApplication()},
            {"HideApplication", () => HideApplication()},
            {"ShowApplication", () => ShowApplication()},
            {"OpenGenerator", () => OpenGenerator()},
            {"CloseGenerator", () => CloseGenerator()},
            {"SetRunControl", () => SetRunControl()},
            {"FileCutTime", () => FileCutTime()},
            {"FileCutSamples", () => FileCutSamples()},
            {"FileCopyTime", () => FileCopyTime()},
            {"FileCopySamples", () => FileCopySamples()},
            {"FilePasteTime", () => FilePasteTime()},
            {"FilePasteSamples", () => FilePasteSamples()},
            {"FileMuteTime", () => FileMuteTime()},
            {"FileMuteSamples", () => FileMuteSamples()},
            {"SetCompensationFile", () => SetCompensationFile()},
            {"SetGeneratorFreq", () => SetGeneratorFreq()},
            {"GetComplexSpectrum", () => GetComplexSpectrum()},
            {"GetComplexSpectrumInSpan", () => GetComplexSpectrumInSpan()},
            {"SetTriggerThreshold", () => SetTriggerThreshold()},
            {"WritePlotToBitmapFile", () => WritePlotToBitmapFile()},
            {"SetOverlay", () => SetOverlay()},
            {"ShowOverlay", () => ShowOverlay()},
            {"HideOverlay", () => HideOverlay()},
            {"SaveOverlay", () => SaveOverlay()},
            {"LoadOverlay", () => LoadOverlay()},
            {"GetDigitalInputLineState", () => GetDigitalInputLineState()},
            {"SetDigitalOutputLineState", () => SetDigitalOutputLineState()},
            {"FileBuildSpectrogramPlot", () => FileBuildSpectrogramPlot()},
            {"FileBuildSurfacePlot", () => FileBuildSurfacePlot()},
            {"SetTimeSeriesPlotTimeSpan", () => SetTimeSeriesPlotTimeSpan()},
            {"PrintPlot", () => PrintPlot()},
            {"WriteSpectrumToTextFile", () => WriteSpectrumToTextFile()},
            {"OpenTHDvsFreq", () => OpenTHDvsFreq()},
            {"RunTHDvsFreq", () => RunTHDvsFreq()},
            {"SaveTHDvsFreq", () => SaveTHDvsFreq()},
            {"CloseTHDvsFreq", () => CloseTHDvsFreq()},
            {"LoadGeneratorMultiToneFile", () => LoadGeneratorMultiToneFile()},
            {"SetMetadata", () => SetMetadata()},
            {"GetMetadata", () => GetMetadata()},
            {"GetTriggerCount", () => GetTriggerCount()},
            {"GetMaxValueInTriggerSeries", () => GetMaxValueInTriggerSeries()},
            {"GetMinValueInTriggerSeries", () => GetMinValueInTriggerSeries()},
            {"GetTriggerTimeSeries", () => GetTriggerTimeSeries()},
            {"GetPeakHoldFrequency", () => GetPeakHoldFrequency()},
            {"GetPeakHoldAmplitude", () => GetPeakHoldAmplitude()},
            {"GetPeakHoldTotalPower", () => GetPeakHoldTotalPower()},
            {"GetCSEL", () => GetCSEL()},
            {"ResetCSEL", () => ResetCSEL()},
            {"GetAlertState", () => GetAlertState()}
        };

        /// <summary>
        /// Null until an Init command succeeds. Every handler checks it before calling the COM
        /// object, and AnswerAsBeforeInit nulls it briefly to force default replies.
        /// </summary>
        static ISpectraPLUS_DT analyzer = null;
        /// <summary>
        /// The argument strings of the command being handled, replaced for every command before its
        /// handler runs. Handlers index it directly, so a handler given fewer arguments than it
        /// reads throws.
        /// </summary>
        static List<string> parameters = new List<string>();
        /// <summary>
        /// Null until an Init with a non-empty second argument. Every use is guarded by a null
        /// check, so without it logging is simply skipped.
        /// </summary>
        static Logger logger = null;

        /// <summary>
        /// Commands without arguments, like this one, call straight through when an analyzer exists
        /// and send no reply; any arguments given are ignored.
        /// </summary>
        static void Run()
        {
            if (analyzer != null)
                analyzer.Run();
        }

        static void Stop()
        {
            if (analyzer != null)
                analyzer.Stop();
        }

        static void Record()
        {
            if (analyzer != null)
                analyzer.Record();
        }

        static void RecordPause()
        {
            if (analyzer != null)
                analyzer.RecordPause();
        }

        static void RecordResume()
        {
            if (analyzer != null)
                analyzer.RecordResume();
        }

        /// <summary>
        /// Setters parse their arguments from the shared list in the order the COM method takes
        /// them and send nothing back, so the client gets no acknowledgement. RecordEnable*1 passes
        /// 1 as its only argument.
        /// </summary>
        static void RecordEnable()
        {
            if (analyzer != null)
                analyzer.RecordEnable(Int32.Parse(parameters[0]));
        }

        static void RecordDisable()
        {
            if (analyzer != null)
                analyzer.RecordDisable(Int32.Parse(parameters[0]));
        }

        static void SetMode()
        {
            if (analyzer != null)
                analyzer.SetMode(Int32.Parse(parameters[0]));
        }

        static void ChannelEnable()
        {
            if (analyzer != null)
                analyzer.ChannelEnable(Int32.Parse(parameters[0]));
        }

        static void ChannelDisable()
        {
            if (analyzer != null)
                analyzer.ChannelDisable(Int32.Parse(parameters[0]));
        }

        /// <summary>
        /// A string argument is passed on as received, without trimming. Because arguments are
        /// split on ',', a path containing a comma arrives as two arguments.
        /// </summary>
        static void FileOpen()
        {
            if (analyzer != null)
                analyzer.FileOpen(Int32.Parse(parameters[0]), parameters[1]);
        }

        static void FileSave()
        {
            if (analyzer != null)
                analyzer.FileSave(Int32.Parse(parameters[0]), parameters[1]);
        }

        static void FileClose()
        {
            if (analyzer != null)
                analyzer.FileClose(Int32.Parse(parameters[0]));
        }

        static void FileRewind()
        {
            if (analyzer != null)
                analyzer.FileRewind(Int32.Parse(parameters[0]));
        }

        static void FileForward()
        {
            if (analyzer != null)
                analyzer.FileForward(Int32.Parse(parameters[0]));
        }

        static void FileGoToTime()
        {
            // Single.Parse uses the current culture, so the decimal separator the client sends
            // must match the server's regional settings.
            if (analyzer != null)
                analyzer.FileGoToTime(Int32.Parse(parameters[0]), Single.Parse(parameters[1]));
        }

        static void FileGoToSample()
        {
            // Sample positions are parsed as unsigned, so a negative value such as -1 throws and
            // the command is only logged as an error.
            if (analyzer != null)
                analyzer.FileGoToSample(Int32.Parse(parameters[0]), UInt32.Parse(parameters[1]));
        }

        /// <summary>
        /// Takes three arguments: an integer and then two floats, passed in the order sent, so
        /// FilePlaySegmentTime*0,1.5,3 passes 0, 1.5 and 3.
        /// </summary>
        static void FilePlaySegmentTime()
        {
            if (analyzer != null)
                analyzer.FilePlaySegmentTime(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]));
        }

        static void FilePlaySegmentSample()
        {
            if (analyzer != null)
                analyzer.FilePlaySegmentSample(Int32.Parse(parameters[0]), UInt32.Parse(parameters[1]), UInt32.Parse(parameters[2]));
        }

        static void FileFilterSegmentTime()
        {
            if (analyzer != null)
                analyzer.FileFilterSegmentTime(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]));
        }

        static void FileFilterSegmentSample()
        {
            if (analyzer != null)
                analyzer.FileFilterSegmentSample(Int32.Parse(parameters[0]), UInt32.Parse(parameters[1]), UInt32.Parse(parameters[2]));
        }

        static void FileProcessSegmentTime()
        {
            if (analyzer != null)
                analyzer.FileProcessSegmentTime(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]));
        }

        static void FileProcessSegmentSample()
        {
            if (analyzer != null)
                analyzer.FileProcessSegmentSample(Int32.Parse(parameters[0]), UInt32.Parse(parameters[1]), UInt32.Parse(parameters[2]));
        }

        static void FileStep()
        {
            if (analyzer != null)
                analyzer.FileStep(Int32.Parse(parameters[0]));
        }

        static void ResetOverloadCount()
        {
            if (analyzer != null)
                analyzer.ResetOverloadCount();
        }

        /// <summary>
        /// Two integers are required; SetAverageSize*0 alone throws on the missing second index
        /// before the COM call is made.
        /// </summary>
        static void SetAverageSize()
        {
            if (analyzer != null)
                analyzer.SetAverageSize(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]));
        }

        static void ResetAverage()
        {
            if (analyzer != null)
                analyzer.ResetAverage(Int32.Parse(parameters[0]));
        }

        static void SetPeakHold()
        {
            if (analyzer != null)
                analyzer.SetPeakHold(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]));
        }

        static void ResetPeakHold()
        {
            if (analyzer != null)
                analyzer.ResetPeakHold(Int32.Parse(parameters[0]));
        }

        static void SetOverlapPercentage()
        {
            if (analyzer != null)
                analyzer.SetOverlapPercentage(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]));
        }

        /// <summary>
        /// Types are mixed by position: the first two arguments are integers and the third is a
        /// float.
        /// </summary>
        static void SetMarkerFreq()
        {
            if (analyzer != null)
                analyzer.SetMarkerFreq(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), Single.Parse(parameters[2]));
        }

        static void RunGenerator()
        {
            if (analyzer != null)
                analyzer.RunGenerator();
        }

        static void StopGenerator()
        {
            if (analyzer != null)
                analyzer.StopGenerator();
        }

        static void SetGeneratorSignalType()
        {
            if (analyzer != null)
                analyzer.SetGeneratorSignalType(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]));
        }

        static void SetGeneratorLevel()
        {
            if (analyzer != null)
                analyzer.SetGeneratorLevel(Int32.Parse(parameters[0]), Single.Parse(parameters[1]));
        }

        /// <summary>
        /// The whole first argument is the file name, and arguments after it are ignored.
        /// </summary>
        static void LoadConfig()
        {
            if (analyzer != null)
                analyzer.LoadConfig(parameters[0]);
        }

        static void SaveConfig()
        {
            if (analyzer != null)
                analyzer.SaveConfig(parameters[0]);
        }

        static void DataLoggingEnable()
        {
            if (analyzer != null)
                analyzer.DataLoggingEnable();
        }

        static void DataLoggingDisable()
        {
            if (analyzer != null)
                analyzer.DataLoggingDisable();
        }

        static void LoadCalibrationFile()
        {
            if (analyzer != null)
                analyzer.LoadCalibrationFile(Int32.Parse(parameters[0]), parameters[1]);
        }

        static void SaveCalibrationFile()
        {
            if (analyzer != null)
                analyzer.SaveCalibrationFile(Int32.Parse(parameters[0]), parameters[1]);
        }

        static void CalibrateToExternalSource()
        {
            if (analyzer != null)
                analyzer.CalibrateToExternalSource(Int32.Parse(parameters[0]), Single.Parse(parameters[1]));
        }

        /// <summary>
        /// Getters send a reply even before Init; the variable then keeps its initial value and "0"
        /// is sent. The value is formatted with String.Format, which follows the current culture,
        /// and is sent with no terminator or length prefix.
        /// </summary>
        static void GetCurrentFileTime()
        {
            float time = 0.0f;
            if (analyzer != null)
                analyzer.GetCurrentFileTime(Int32.Parse(parameters[0]), out time);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", time)));
        }

        static void GetTotalFileTime()
        {
            float time = 0.0f;
            if (analyzer != null)
                analyzer.GetTotalFileTime(Int32.Parse(parameters[0]), out time);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", time)));
        }

        /// <summary>
        /// Sample counts are unsigned and are sent as plain decimal digits, for example "48000".
        /// </summary>
        static void GetCurrentFileSample()
        {
            uint count = 0;
            if (analyzer != null)
                analyzer.GetCurrentFileSample(Int32.Parse(parameters[0]), out count);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", count)));
        }

        static void GetTotalFileSamples()
        {
            uint count = 0;
            if (analyzer != null)
                analyzer.GetTotalFileSamples(Int32.Parse(parameters[0]), out count);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", count)));
        }

        static void GetFFTCount()
        {
            int count = 0;
            if (analyzer != null)
                analyzer.GetFFTCount(Int32.Parse(parameters[0]), out count);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", count)));
        }

        static void GetOverloadCount()
        {
            int count = 0;
            if (analyzer != null)
                analyzer.GetOverloadCount(Int32.Parse(parameters[0]), out count);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", count)));
        }

        static void GetPeakFrequency()
        {
            float frequency = 0.0f;
            if (analyzer != null)
                analyzer.GetPeakFrequency(Int32.Parse(parameters[0]), out frequency);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", frequency)));
        }

        static void GetPeakFrequencyNth()
        {
            float frequency = 0.0f;
            if (analyzer != null)
                analyzer.GetPeakFrequencyNth(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), out frequency);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", frequency)));
        }

        /// <summary>
        /// Takes four arguments, two integers and then two floats, as in
        /// GetPeakFrequencyNthSpan*0,1,100,1000.
        /// </summary>
        static void GetPeakFrequencyNthSpan()
        {
            float frequency = 0.0f;
            if (analyzer != null)
                analyzer.GetPeakFrequencyNthSpan(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), Single.Parse(parameters[2]), Single.Parse(parameters[3]), out frequency);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", frequency)));
        }

        static void GetPeakAmplitude()
        {
            float amplitude = 0.0f;
            if (analyzer != null)
                analyzer.GetPeakAmplitude(Int32.Parse(parameters[0]), out amplitude);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", amplitude)));
        }

        static void GetPeakAmplitudeNth()
        {
            float amplitude = 0.0f;
            if (analyzer != null)
                analyzer.GetPeakAmplitudeNth(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), out amplitude);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", amplitude)));
        }

        static void GetPeakAmplitudeNthSpan()
        {
            float amplitude = 0.0f;
            if (analyzer != null)
                analyzer.GetPeakAmplitudeNthSpan(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), Single.Parse(parameters[2]), Single.Parse(parameters[3]), out amplitude);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", amplitude)));
        }

        static void GetTotalPower()
        {
            float power = 0.0f;
            if (analyzer != null)
                analyzer.GetTotalPower(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), out power);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", power)));
        }

        static void GetTotalPowerSpan()
        {
            float power = 0.0f;
            if (analyzer != null)
                analyzer.GetTotalPowerSpan(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), Single.Parse(parameters[2]), Single.Parse(parameters[3]), out power);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", power)));
        }

        static void GetTHD()
        {
            float thd = 0.0f;
            if (analyzer != null)
                analyzer.GetTHD(Int32.Parse(parameters[0]), out thd);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", thd)));
        }

        static void GetTHDSpan()
        {
            float thd = 0.0f;
            if (analyzer != null)
                analyzer.GetTHDSpan(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]), out thd);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", thd)));
        }

        static void GetTHD_N()
        {
            float thd = 0.0f;
            if (analyzer != null)
                analyzer.GetTHD_N(Int32.Parse(parameters[0]), out thd);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", thd)));
        }

        static void GetTHD_NSpan()
        {
            float thd = 0.0f;
            if (analyzer != null)
                analyzer.GetTHD_NSpan(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]), out thd);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", thd)));
        }

        static void GetIMD()
        {
            float imd = 0.0f;
            if (analyzer != null)
                analyzer.GetIMD(Int32.Parse(parameters[0]), out imd);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", imd)));
        }

        static void GetSNR()
        {
            float snr = 0.0f;
            if (analyzer != null)
                analyzer.GetSNR(Int32.Parse(parameters[0]), out snr);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", snr)));
        }

        static void GetSNRSpan()
        {
            float snr = 0.0f;
            if (analyzer != null)
                analyzer.GetSNRSpan(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]), out snr);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", snr)));
        }

        static void GetSINAD()
        {
            float sinad = 0.0f;
            if (analyzer != null)
                analyzer.GetSINAD(Int32.Parse(parameters[0]), out sinad);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", sinad)));
        }

        static void GetSINADSpan()
        {
            float sinad = 0.0f;
            if (analyzer != null)
                analyzer.GetSINADSpan(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]), out sinad);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", sinad)));
        }

        static void GetMarkerFrequency()
        {
            float frequency = 0.0f;
            if (analyzer != null)
                analyzer.GetMarkerFrequency(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), out frequency);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", frequency)));
        }

        static void GetMarkerAmplitude()
        {
            float amplitude = 0.0f;
            if (analyzer != null)
                analyzer.GetMarkerAmplitude(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), out amplitude);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", amplitude)));
        }

        /// <summary>
        /// Converts a float time into an unsigned sample index through the analyzer; before Init
        /// the reply is "0".
        /// </summary>
        static void ConvertTimeToSample()
        {
            uint sample = 0;
            if (analyzer != null)
                analyzer.ConvertTimeToSample(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), out sample);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", sample)));
        }

        static void ConvertSampleToTime()
        {
            float time = 0.0f;
            if (analyzer != null)
                analyzer.ConvertSampleToTime(Int32.Parse(parameters[0]), UInt32.Parse(parameters[1]), out time);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", time)));
        }

        static void GetTimeSeriesValueFromTime()
        {
            float amplitude = 0.0f;
            if (analyzer != null)
                analyzer.GetTimeSeriesValueFromTime(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), out amplitude);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", amplitude)));
        }

        static void GetTimeSeriesValueFromSample()
        {
            float amplitude = 0.0f;
            if (analyzer != null)
                analyzer.GetTimeSeriesValueFromSample(Int32.Parse(parameters[0]), UInt32.Parse(parameters[1]), out amplitude);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", amplitude)));
        }

        static void GetMaxTimeSeriesValueInSegment()
        {
            float amplitude = 0.0f;
            if (analyzer != null)
                analyzer.GetMaxTimeSeriesValueInSegment(Int32.Parse(parameters[0]), UInt32.Parse(parameters[1]), UInt32.Parse(parameters[2]), out amplitude);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", amplitude)));
        }

        static void GetMinTimeSeriesValueInSegment()
        {
            float amplitude = 0.0f;
            if (analyzer != null)
                analyzer.GetMinTimeSeriesValueInSegment(Int32.Parse(parameters[0]), UInt32.Parse(parameters[1]), UInt32.Parse(parameters[2]), out amplitude);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", amplitude)));
        }

        /// <summary>
        /// Array getters send two framed arrays back to back, samples first and values second.
        /// Before Init both are sent empty, so the client reads two 4-byte zero headers.
        /// </summary>
        static void GetTimeSeriesFromFile()
        {
            Array samples = null;
            Array values = null;
            if (analyzer != null)
                analyzer.GetTimeSeriesFromFile(Int32.Parse(parameters[0]), ref samples, ref values);
            SendArrayOfFloat(samples);
            SendArrayOfFloat(values);
        }

        static void GetTimeSeriesFromFileSegmentSample()
        {
            Array samples = null;
            Array values = null;
            if (analyzer != null)
                analyzer.GetTimeSeriesFromFileSegmentSample(Int32.Parse(parameters[0]), UInt32.Parse(parameters[1]), UInt32.Parse(parameters[2]), ref samples, ref values);
            SendArrayOfFloat(samples);
            SendArrayOfFloat(values);
        }

        static void GetTimeSeriesFromFileSegmentTime()
        {
            Array samples = null;
            Array values = null;
            if (analyzer != null)
                analyzer.GetTimeSeriesFromFileSegmentTime(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]), ref samples, ref values);
            SendArrayOfFloat(samples);
            SendArrayOfFloat(values);
        }

        static void GetSpectrumMinFrequency()
        {
            float frequency = 0.0f;
            if (analyzer != null)
                analyzer.GetSpectrumMinFrequency(Int32.Parse(parameters[0]), out frequency);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", frequency)));
        }

        static void GetSpectrumMaxFrequency()
        {
            float frequency = 0.0f;
            if (analyzer != null)
                analyzer.GetSpectrumMaxFrequency(Int32.Parse(parameters[0]), out frequency);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", frequency)));
        }

        static void GetSpectrumValue()
        {
            float amplitude = 0.0f;
            if (analyzer != null)
                analyzer.GetSpectrumValue(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), out amplitude);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", amplitude)));
        }

        /// <summary>
        /// The client receives the frequency array first and the value array second, each with its
        /// own byte-count header.
        /// </summary>
        static void GetSpectrum()
        {
            Array frequencies = null;
            Array values = null;
            if (analyzer != null)
                analyzer.GetSpectrum(Int32.Parse(parameters[0]), ref frequencies, ref values);
            SendArrayOfFloat(frequencies);
            SendArrayOfFloat(values);
        }

        static void GetSpectrumInSpan()
        {
            Array frequencies = null;
            Array values = null;
            if (analyzer != null)
                analyzer.GetSpectrumInSpan(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]), ref frequencies, ref values);
            SendArrayOfFloat(frequencies);
            SendArrayOfFloat(values);
        }

        static void GetPeakHoldSpectrumValue()
        {
            float amplitude = 0.0f;
            if (analyzer != null)
                analyzer.GetPeakHoldSpectrumValue(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), out amplitude);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", amplitude)));
        }

        static void GetPeakHoldSpectrum()
        {
            Array frequencies = null;
            Array values = null;
            if (analyzer != null)
                analyzer.GetPeakHoldSpectrum(Int32.Parse(parameters[0]), ref frequencies, ref values);
            SendArrayOfFloat(frequencies);
            SendArrayOfFloat(values);
        }

        static void GetPeakHoldSpectrumInSpan()
        {
            Array frequencies = null;
            Array values = null;
            if (analyzer != null)
                analyzer.GetPeakHoldSpectrumInSpan(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]), ref frequencies, ref values);
            SendArrayOfFloat(frequencies);
            SendArrayOfFloat(values);
        }

        static void GetPhaseValue()
        {
            float phase = 0.0f;
            if (analyzer != null)
                analyzer.GetPhaseValue(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), out phase);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", phase)));
        }

        static void GetPhase()
        {
            Array frequencies = null;
            Array values = null;
            if (analyzer != null)
                analyzer.GetPhase(Int32.Parse(parameters[0]), ref frequencies, ref values);
            SendArrayOfFloat(frequencies);
            SendArrayOfFloat(values);
        }

        static void GetPhaseInSpan()
        {
            Array frequencies = null;
            Array values = null;
            if (analyzer != null)
                analyzer.GetPhaseInSpan(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]), ref frequencies, ref values);
            SendArrayOfFloat(frequencies);
            SendArrayOfFloat(values);
        }

        /// <summary>
        /// All nine values come from one COM call and are sent together in a single reply.
        /// </summary>
        static void GetLeqValues()
        {
            float leqT = 0.0f;
            float leq = 0.0f;
            float lsel = 0.0f;
            float lpk = 0.0f;
            float lmax = 0.0f;
            float lmin = 0.0f;
            float l10 = 0.0f;
            float l50 = 0.0f;
            float l90 = 0.0f;
            if (analyzer != null)
                analyzer.GetLeqValues(Int32.Parse(parameters[0]), out leqT, out leq, out lsel, out lpk, out lmax, out lmin, out l10, out l50, out l90);
            // Sent as one comma-separated message in the order leqT, leq, lsel, lpk, lmax, lmin,
            // l10, l50, l90; before Init this is nine zeros. Each value is formatted with the
            // current culture.
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8}", leqT, leq, lsel, lpk, lmax, lmin, l10, l50, l90)));
        }

        /// <summary>
        /// Takes no arguments and replies with the integer state, which is 0 before Init.
        /// </summary>
        static void IsRunning()
        {
            int state = 0;
            if (analyzer != null)
                analyzer.IsRunning(out state);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", state)));
        }

        static void SetSamplingRate()
        {
            if (analyzer != null)
                analyzer.SetSamplingRate(Int32.Parse(parameters[0]));
        }

        static void SetSamplingPrecision()
        {
            if (analyzer != null)
                analyzer.SetSamplingPrecision(Int32.Parse(parameters[0]));
        }

        static void SetFFTsize()
        {
            if (analyzer != null)
                analyzer.SetFFTsize(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]));
        }

        static void SetSmoothingWindow()
        {
            if (analyzer != null)
                analyzer.SetSmoothingWindow(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]));
        }

        static void SetAverageMode()
        {
            if (analyzer != null)
                analyzer.SetAverageMode(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]));
        }

        static void SetAverageType()
        {
            if (analyzer != null)
                analyzer.SetAverageType(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]));
        }

        static void EnablePSD()
        {
            if (analyzer != null)
                analyzer.EnablePSD(Int32.Parse(parameters[0]));
        }

        static void DisablePSD()
        {
            if (analyzer != null)
                analyzer.DisablePSD(Int32.Parse(parameters[0]));
        }

        static void SetSpectrumWeighting()
        {
            if (analyzer != null)
                analyzer.SetSpectrumWeighting(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]));
        }

        static void SetTotalPowerWeighting()
        {
            if (analyzer != null)
                analyzer.SetTotalPowerWeighting(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]));
        }

        static void ClearSpectrum()
        {
            if (analyzer != null)
                analyzer.ClearSpectrum(Int32.Parse(parameters[0]));
        }

        static void ClearPeakHoldSpectrum()
        {
            if (analyzer != null)
                analyzer.ClearPeakHoldSpectrum(Int32.Parse(parameters[0]));
        }

        static void SetAmplitudeScaleType()
        {
            if (analyzer != null)
                analyzer.SetAmplitudeScaleType(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]));
        }

        static void SetFrequencyScaleType()
        {
            if (analyzer != null)
                analyzer.SetFrequencyScaleType(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), Int32.Parse(parameters[2]));
        }

        static void SetSpectrumPlotFrequencySpan()
        {
            if (analyzer != null)
                analyzer.SetSpectrumPlotFrequencySpan(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]));
        }

        static void SetSpectrumPlotTop()
        {
            if (analyzer != null)
                analyzer.SetSpectrumPlotTop(Int32.Parse(parameters[0]), Single.Parse(parameters[1]));
        }

        static void SetSpectrumPlotRange()
        {
            if (analyzer != null)
                analyzer.SetSpectrumPlotRange(Int32.Parse(parameters[0]), Single.Parse(parameters[1]));
        }

        static void SetSpectrumPlotGraphType()
        {
            if (analyzer != null)
                analyzer.SetSpectrumPlotGraphType(Int32.Parse(parameters[0]), Single.Parse(parameters[1]));
        }

        /// <summary>
        /// Trigger, TriggerEnable and TriggerDisable take no arguments and are only forwarded when
        /// the analyzer exists.
        /// </summary>
        static void Trigger()
        {
            if (analyzer != null)
                analyzer.Trigger();
        }

        static void TriggerEnable()
        {
            if (analyzer != null)
                analyzer.TriggerEnable();
        }

        static void TriggerDisable()
        {
            if (analyzer != null)
                analyzer.TriggerDisable();
        }

        static void OpenPlot()
        {
            if (analyzer != null)
                analyzer.OpenPlot(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]));
        }

        static void ClosePlot()
        {
            if (analyzer != null)
                analyzer.ClosePlot(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]));
        }

        /// <summary>
        /// Window commands are forwarded without arguments and send no reply.
        /// </summary>
        static void MinimizeApplication()
        {
            if (analyzer != null)
                analyzer.MinimizeApplication();
        }

        static void MaximizeApplication()
        {
            if (analyzer != null)
                analyzer.MaximizeApplication();
        }

        static void RestoreApplication()
        {
            if (analyzer != null)
                analyzer.RestoreApplication();
        }

        static void HideApplication()
        {
            if (analyzer != null)
                analyzer.HideApplication();
        }

        static void ShowApplication()
        {
            if (analyzer != null)
                analyzer.ShowApplication();
        }

        static void OpenGenerator()
        {
            if (analyzer != null)
                analyzer.OpenGenerator();
        }

        static void CloseGenerator()
        {
            if (analyzer != null)
                analyzer.CloseGenerator();
        }

        static void SetRunControl()
        {
            if (analyzer != null)
                analyzer.SetRunControl(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), Single.Parse(parameters[2]), Single.Parse(parameters[3]));
        }

        static void FileCutTime()
        {
            if (analyzer != null)
                analyzer.FileCutTime(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]));
        }

        /// <summary>
        /// Unlike FileGoToSample, the sample positions here are parsed as signed integers.
        /// </summary>
        static void FileCutSamples()
        {
            if (analyzer != null)
                analyzer.FileCutSamples(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), Int32.Parse(parameters[2]));
        }

        static void FileCopyTime()
        {
            if (analyzer != null)
                analyzer.FileCopyTime(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]));
        }

        static void FileCopySamples()
        {
            if (analyzer != null)
                analyzer.FileCopySamples(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), Int32.Parse(parameters[2]));
        }

        static void FilePasteTime()
        {
            if (analyzer != null)
                analyzer.FilePasteTime(Int32.Parse(parameters[0]), Single.Parse(parameters[1]));
        }

        static void FilePasteSamples()
        {
            if (analyzer != null)
                analyzer.FilePasteSamples(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]));
        }

        static void FileMuteTime()
        {
            if (analyzer != null)
                analyzer.FileMuteTime(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]));
        }

        static void FileMuteSamples()
        {
            if (analyzer != null)
                analyzer.FileMuteSamples(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), Int32.Parse(parameters[2]));
        }

        static void SetCompensationFile()
        {
            if (analyzer != null)
                analyzer.SetCompensationFile(Int32.Parse(parameters[0]), parameters[1]);
        }

        static void SetGeneratorFreq()
        {
            if (analyzer != null)
                analyzer.SetGeneratorFreq(Int32.Parse(parameters[0]), Single.Parse(parameters[1]));
        }

        /// <summary>
        /// Sends three framed arrays in order: frequencies, then real parts, then imaginary parts.
        /// </summary>
        static void GetComplexSpectrum()
        {
            Array frequencies = null;
            Array real = null;
            Array imag = null;
            if (analyzer != null)
                analyzer.GetComplexSpectrum(Int32.Parse(parameters[0]), ref frequencies, ref real, ref imag);
            SendArrayOfFloat(frequencies);
            SendArrayOfFloat(real);
            SendArrayOfFloat(imag);
        }

        static void GetComplexSpectrumInSpan()
        {
            Array frequencies = null;
            Array real = null;
            Array imag = null;
            if (analyzer != null)
                analyzer.GetComplexSpectrumInSpan(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]), ref frequencies, ref real, ref imag);
            SendArrayOfFloat(frequencies);
            SendArrayOfFloat(real);
            SendArrayOfFloat(imag);
        }

        /// <summary>
        /// The only argument is a float; this command has no leading integer.
        /// </summary>
        static void SetTriggerThreshold()
        {
            if (analyzer != null)
                analyzer.SetTriggerThreshold(Single.Parse(parameters[0]));
        }

        /// <summary>
        /// Takes two integers followed by the file name as the third argument.
        /// </summary>
        static void WritePlotToBitmapFile()
        {
            if (analyzer != null)
                analyzer.WritePlotToBitmapFile(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), parameters[2]);
        }

        /// <summary>
        /// Takes three integers and then a string, which is the fourth argument as received.
        /// </summary>
        static void SetOverlay()
        {
            if (analyzer != null)
                analyzer.SetOverlay(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), Int32.Parse(parameters[2]), parameters[3]);
        }

        static void ShowOverlay()
        {
            if (analyzer != null)
                analyzer.ShowOverlay(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]));
        }

        static void HideOverlay()
        {
            if (analyzer != null)
                analyzer.HideOverlay(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]));
        }

        static void SaveOverlay()
        {
            if (analyzer != null)
                analyzer.SaveOverlay(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), parameters[2]);
        }

        static void LoadOverlay()
        {
            if (analyzer != null)
                analyzer.LoadOverlay(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), parameters[2]);
        }

        /// <summary>
        /// Takes no arguments and replies with the unsigned line state as decimal text.
        /// </summary>
        static void GetDigitalInputLineState()
        {
            uint state = 0;
            if (analyzer != null)
                analyzer.GetDigitalInputLineState(out state);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", state)));
        }

        /// <summary>
        /// The state is parsed as unsigned, so values from 0 to 4294967295 are accepted and
        /// negatives throw.
        /// </summary>
        static void SetDigitalOutputLineState()
        {
            if (analyzer != null)
                analyzer.SetDigitalOutputLineState(UInt32.Parse(parameters[0]));
        }

        static void FileBuildSpectrogramPlot()
        {
            if (analyzer != null)
                analyzer.FileBuildSpectrogramPlot(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]));
        }

        static void FileBuildSurfacePlot()
        {
            if (analyzer != null)
                analyzer.FileBuildSurfacePlot(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]));
        }

        static void SetTimeSeriesPlotTimeSpan()
        {
            if (analyzer != null)
                analyzer.SetTimeSeriesPlotTimeSpan(Int32.Parse(parameters[0]), Single.Parse(parameters[1]), Single.Parse(parameters[2]));
        }

        static void PrintPlot()
        {
            if (analyzer != null)
                analyzer.PrintPlot(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]));
        }

        /// <summary>
        /// The string sits between two integers, so the arguments must be sent as integer, text,
        /// integer.
        /// </summary>
        static void WriteSpectrumToTextFile()
        {
            if (analyzer != null)
                analyzer.WriteSpectrumToTextFile(Int32.Parse(parameters[0]), parameters[1], Int32.Parse(parameters[2]));
        }

        /// <summary>
        /// The THD-vs-frequency commands take no arguments, except SaveTHDvsFreq, which takes the
        /// file name.
        /// </summary>
        static void OpenTHDvsFreq()
        {
            if (analyzer != null)
                analyzer.OpenTHDvsFreq();
        }

        static void RunTHDvsFreq()
        {
            if (analyzer != null)
                analyzer.RunTHDvsFreq();
        }

        static void SaveTHDvsFreq()
        {
            if (analyzer != null)
                analyzer.SaveTHDvsFreq(parameters[0]);
        }

        static void CloseTHDvsFreq()
        {
            if (analyzer != null)
                analyzer.CloseTHDvsFreq();
        }

        static void LoadGeneratorMultiToneFile()
        {
            if (analyzer != null)
                analyzer.LoadGeneratorMultiToneFile(Int32.Parse(parameters[0]), parameters[1]);
        }

        /// <summary>
        /// The metadata text is the second argument. Since arguments are split on ',', text
        /// containing a comma arrives cut, and only its first part is passed.
        /// </summary>
        static void SetMetadata()
        {
            if (analyzer != null)
                analyzer.SetMetadata(Int32.Parse(parameters[0]), parameters[1]);
        }

        /// <summary>
        /// The string is passed by reference and starts empty, so before Init the reply is empty.
        /// </summary>
        static void GetMetadata()
        {
            string metadata = String.Empty;
            if (analyzer != null)
                analyzer.GetMetadata(Int32.Parse(parameters[0]), ref metadata);
            // A null from the COM call is replaced by an empty string, and ASCII encoding turns
            // any non-ASCII character into '?'.
            sender.Send(Encoding.ASCII.GetBytes(metadata ?? ""));
        }

        /// <summary>
        /// Takes no arguments, unlike the other trigger getters, which take one integer.
        /// </summary>
        static void GetTriggerCount()
        {
            uint count = 0;
            if (analyzer != null)
                analyzer.GetTriggerCount(out count);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", count)));
        }

        static void GetMaxValueInTriggerSeries()
        {
            float maximum = 0.0f;
            if (analyzer != null)
                analyzer.GetMaxValueInTriggerSeries(Int32.Parse(parameters[0]), out maximum);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", maximum)));
        }

        static void GetMinValueInTriggerSeries()
        {
            float minimum = 0.0f;
            if (analyzer != null)
                analyzer.GetMinValueInTriggerSeries(Int32.Parse(parameters[0]), out minimum);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", minimum)));
        }

        /// <summary>
        /// Uses the same framing as the other array getters: a samples array followed by a values
        /// array.
        /// </summary>
        static void GetTriggerTimeSeries()
        {
            Array samples = null;
            Array values = null;
            if (analyzer != null)
                analyzer.GetTriggerTimeSeries(Int32.Parse(parameters[0]), ref samples, ref values);
            SendArrayOfFloat(samples);
            SendArrayOfFloat(values);
        }

        static void GetPeakHoldFrequency()
        {
            float frequency = 0.0f;
            if (analyzer != null)
                analyzer.GetPeakHoldFrequency(Int32.Parse(parameters[0]), out frequency);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", frequency)));
        }

        static void GetPeakHoldAmplitude()
        {
            float amplitude = 0.0f;
            if (analyzer != null)
                analyzer.GetPeakHoldAmplitude(Int32.Parse(parameters[0]), out amplitude);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", amplitude)));
        }

        /// <summary>
        /// Needs two integer arguments, like GetTotalPower.
        /// </summary>
        static void GetPeakHoldTotalPower()
        {
            float power = 0.0f;
            if (analyzer != null)
                analyzer.GetPeakHoldTotalPower(Int32.Parse(parameters[0]), Int32.Parse(parameters[1]), out power);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", power)));
        }

        static void GetCSEL()
        {
            float csel = 0.0f;
            if (analyzer != null)
                analyzer.GetCSEL(Int32.Parse(parameters[0]), out csel);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", csel)));
        }

        /// <summary>
        /// Takes no arguments, although GetCSEL takes one.
        /// </summary>
        static void ResetCSEL()
        {
            if (analyzer != null)
                analyzer.ResetCSEL();
        }

        /// <summary>
        /// Replies with the integer alert state for the first argument, or "0" before Init or
        /// through AnswerAsBeforeInit when the call fails.
        /// </summary>
        static void GetAlertState()
        {
            int state = 0;
            if (analyzer != null)
                analyzer.GetAlertState(Int32.Parse(parameters[0]), out state);
            sender.Send(Encoding.ASCII.GetBytes(String.Format("{0}", state)));
        }
    }
}
