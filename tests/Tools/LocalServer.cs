/*
 * Starts a python3 script as a child process on a free loopback port and waits until the script
 * accepts TCP connections. Dispose kills the process and waits for it to exit. RepoFile finds
 * scripts by climbing from the test binaries' folder to the folder that holds Lidar.sln.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Lidar.Tests.Tools
{
    /// <summary>A server started by a test on 127.0.0.1 and a free port, ended when disposed.</summary>
    sealed class LocalServer : IDisposable
    {
        readonly Process _process;
        public int Port { get; }

        public LocalServer(Func<int, string> arguments)
        {
            // Binding to port 0 lets the OS pick a free port. The listener is stopped right away
            // so the script can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The caller's function builds the script's arguments from the chosen port.
            _process = Process.Start(new ProcessStartInfo("/usr/bin/python3", arguments(Port)) { UseShellExecute = false });
            // Polls up to 100 times, 100 ms apart, for about ten seconds in all. It returns as
            // soon as a connection succeeds and closes that connection at once.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port)) return;
                }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new TimeoutException("server on port " + Port + " did not start");
        }

        public static string RepoFile(string relative)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Each step first trims a trailing '/', so that GetDirectoryName drops the last folder
            // and not the empty name after the slash.
            while (!File.Exists(Path.Combine(dir, "Lidar.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return Path.Combine(dir, relative);
        }

        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
        }
    }
}
