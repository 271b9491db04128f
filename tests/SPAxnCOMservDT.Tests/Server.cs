using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SPAxnCOMservDT.Tests
{
    // The built server run as its own process on a free port, with one client connected over TCP.
    sealed class Server : IDisposable
    {
        public readonly string Folder = Directory.CreateTempSubdirectory("spaxn").FullName;
        public readonly string FirstLine;
        private readonly Process process;
        private readonly int port;
        private TcpClient client;
        private NetworkStream stream;

        public Server(bool init = true)
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            process = Start(port.ToString());
            FirstLine = process.StandardOutput.ReadLine();
            Connect();
            if (init)
                Send("Init*0," + Path("server.log"));
        }

        public static Process Start(params string[] args)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            info.ArgumentList.Add(System.IO.Path.Combine(AppContext.BaseDirectory, "SPAxnCOMservDT.dll"));
            foreach (string arg in args)
                info.ArgumentList.Add(arg);
            return Process.Start(info);
        }

        // Closes this client's connection, if any, and connects anew as the next client.
        public void Connect()
        {
            client?.Dispose();
            client = new TcpClient("localhost", port);
            stream = client.GetStream();
            stream.ReadTimeout = 10000;
        }

        public string Path(string name) => System.IO.Path.Combine(Folder, name);

        // Writes the commands at once, each ended by a tab.
        public void Send(params string[] commands) => stream.Write(Encoding.ASCII.GetBytes(string.Join("\t", commands) + "\t"));

        public string Ask(string command)
        {
            Send(command);
            var buffer = new byte[1024];
            return Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer));
        }

        public float Number(string command) => float.Parse(Ask(command), CultureInfo.InvariantCulture);

        public float[] Array()
        {
            var count = new byte[4];
            stream.ReadExactly(count);
            var bytes = new byte[BitConverter.ToInt32(count)];
            stream.ReadExactly(bytes);
            var values = new float[bytes.Length / 4];
            Buffer.BlockCopy(bytes, 0, values, 0, bytes.Length);
            return values;
        }

        // Sends the commands, then waits on a command that answers so that the server has done them all.
        public string[] Lines(string file, params string[] commands)
        {
            Send(commands);
            Ask("IsRunning");
            return File.ReadAllLines(file);
        }

        public void Dispose()
        {
            client.Dispose();
            process.Kill();
            process.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }
}
