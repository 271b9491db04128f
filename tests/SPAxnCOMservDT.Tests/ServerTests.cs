/*
 * Checks the server's command handling over its TCP link: starting and exiting, Init with and
 * without a log, how unparsable and unknown commands are logged or skipped, settings that
 * SaveConfig writes back as key=value lines, Run and Stop, and values that come back as set. Most
 * tests open a Server, send tab-separated commands, and read either a short text answer or a file
 * the server wrote.
 */
namespace SPAxnCOMservDT.Tests
{
    public class ServerTests
    {
        [Fact]
        public void StartsOnAPortAndEndsWithoutOne()
        {
            // Without Init the server still answers IsRunning with 0, both before and after the
            // client reconnects.
            using (var server = new Server(false))
            {
                Assert.Matches(@"^Waiting for a connection on port \d+\.\.\.$", server.FirstLine);
                Assert.Equal("0", server.Ask("IsRunning"));
                server.Connect();
                Assert.Equal("0", server.Ask("IsRunning"));
            }
            // With no argument, or with a port that is not a number, the process exits on its own
            // within 10 seconds.
            foreach (var args in new[] { new string[0], new[] { "port" } })
            {
                using var process = Server.Start(args);
                Assert.True(process.WaitForExit(10000));
            }
        }

        [Fact]
        public void InitOpensTheLogAndCreatesTheAnalyzer()
        {
            using var server = new Server(false);
            string log = server.Path("init.log");
            server.Send("Init*0," + log, "Run");
            Assert.Equal("1", server.Ask("IsRunning"));
            string[] lines = File.ReadAllLines(log);
            Assert.Contains("Created SpectraPLUS_DTClass object", lines[0]);
            Assert.Contains(lines, l => l.Contains("\tInfo\tSPAxnCOMservDT\tRun("));

            using var quiet = new Server(false);
            // Init with an empty log path, or with no argument at all, still lets Run take effect.
            quiet.Send("Init*0,", "Run");
            Assert.Equal("1", quiet.Ask("IsRunning"));
            quiet.Send("Init*0", "Init", "Run");
            Assert.Equal("1", quiet.Ask("IsRunning"));
        }

        [Fact]
        public void BadCommandsAreLoggedOrPassedOver()
        {
            using var server = new Server(false);
            Assert.Equal("0", server.Ask("IsRunning"));
            string log = server.Path("errors.log");
            // SetMode with a non-numeric argument yields the one Error line, while the unknown
            // Bogus command is passed over without a line.
            server.Send("Init*1," + log, "SetMode*two", "Bogus*1", "Run");
            Assert.Equal("1", server.Ask("IsRunning"));
            string[] lines = File.ReadAllLines(log);
            Assert.Single(lines);
            Assert.Contains("\tError\tSPAxnCOMservDT\t", lines[0]);
            Assert.Contains("SetMode", lines[0]);

            // A query whose argument fails to parse still answers, with 0 for a number or two
            // empty arrays for a spectrum, and is logged; GetSpectrum's entry is the log's third
            // line.
            Assert.Equal("0", server.Ask("GetTotalFileSamples*zero"));
            server.Send("GetSpectrum*zero");
            Assert.Empty(server.Array());
            Assert.Empty(server.Array());
            Assert.Contains("GetSpectrum", File.ReadAllLines(log)[2]);
        }

        /// <summary>
        /// Each case's commands are split at '|' and followed by SaveConfig, and the saved lines
        /// are compared without regard to order. Only the last value per key remains, so
        /// HideOverlay replaces ShowOverlay, RunGenerator replaces OpenGenerator and RecordPause
        /// replaces Record.
        /// </summary>
        [Theory]
        [InlineData("SetMode*2|SetRunControl*1,100,2.5,0", "Mode=2|RunControl=1,100,2.5,0")]
        [InlineData("ChannelEnable*1|ChannelDisable*0", "Channel.1=Enable|Channel.0=Disable")]
        [InlineData("RecordEnable*0|RecordDisable*1|Record|RecordPause", "RecordChannel.0=Enable|RecordChannel.1=Disable|Recording=Pause")]
        [InlineData("SetSamplingRate*44100|SetFFTsize*0,2048|SetSmoothingWindow*0,3|SetAverageType*0,1|EnablePSD*1|SetSpectrumWeighting*0,2|SetFrequencyScaleType*0,1,3|ResetAverage*0",
            "SamplingRate=44100|FFTsize.0=2048|SmoothingWindow.0=3|AverageType.0=1|PSD.1=Enable|SpectrumWeighting.0=2|FrequencyScaleType.0=1,3|Average.0=Reset")]
        [InlineData("OpenGenerator|SetGeneratorSignalType*0,1|SetGeneratorLevel*0,0.5|SetGeneratorFreq*1,440|RunGenerator",
            "Generator=Run|GeneratorSignalType.0=1|GeneratorLevel.0=0.5|GeneratorFreq.1=440")]
        [InlineData("OpenPlot*0,2|SetSpectrumPlotTop*0,10|ShowOverlay*0,1|HideOverlay*0,1|MinimizeApplication|ShowApplication|PrintPlot*0,2",
            "Plot.0.2=Open|SpectrumPlotTop.0=10|Overlay.0.1=Hide|Application=Show|PrintPlot.0=2")]
        [InlineData("DataLoggingEnable|DataLoggingDisable|OpenTHDvsFreq", "DataLogging=Disable|THDvsFreq=Open")]
        public void SettingsReachTheAnalyzer(string commands, string expected)
        {
            using var server = new Server();
            string file = server.Path("settings.cfg");
            string[] lines = server.Lines(file, commands.Split('|').Append("SaveConfig*" + file).ToArray());
            Assert.Equal(expected.Split('|').Order(), lines.Order());
        }

        [Fact]
        public void RunAndStopShowInIsRunning()
        {
            using var server = new Server();
            server.Send("Run");
            Assert.Equal("1", server.Ask("IsRunning"));
            server.Send("Stop");
            Assert.Equal("0", server.Ask("IsRunning"));
        }

        [Fact]
        public void LoadConfigReadsBackWhatSaveConfigWrote()
        {
            using var server = new Server();
            string first = server.Path("first.cfg"), second = server.Path("second.cfg");
            File.WriteAllLines(first, new[] { "Mode=1", "FFTsize.0=512", "Generator=Run", "RunControl=1,10,0.5,0" });
            // The saved file must match the loaded one line for line, in the same order.
            string[] lines = server.Lines(second, "LoadConfig*" + first, "SaveConfig*" + second);
            Assert.Equal(File.ReadAllLines(first), lines);
        }

        [Fact]
        public void DigitalLinesAndMetadataComeBackAsSet()
        {
            using var server = new Server();
            // The test expects the state written to the digital output lines to read back from the
            // input lines.
            server.Send("SetDigitalOutputLineState*5", "SetMetadata*1,take two");
            Assert.Equal("5", server.Ask("GetDigitalInputLineState"));
            Assert.Equal("take two", server.Ask("GetMetadata*1"));
        }
    }
}
