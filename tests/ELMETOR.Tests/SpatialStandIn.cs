/*
 * Runs the spatial service script with python3 on a free loopback port and waits for its first
 * output line before rewriting the program's service URL. FreePort also serves other child
 * processes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace ELMETOR.Tests
{
    /// <summary>
    /// Starts stubs/spatial_service.py on a free loopback port, with the key file beside the
    /// program's exe, and points the program's config at it.
    /// </summary>
    public class SpatialStandIn : IDisposable
    {
        private readonly Process process;

        public SpatialStandIn(ElmetorProgram program)
        {
            var port = FreePort();
            var script = Path.Combine(ElmetorProgram.Root, "stubs", "spatial_service.py");
            var keyFile = Path.Combine(program.BinFolder, "bingkey.txt");
            process = Process.Start(new ProcessStartInfo("python3", $"\"{script}\" --port {port} --key-file \"{keyFile}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            process.StandardOutput.ReadLine();
            // Works only if the copied config holds this default URL text exactly; otherwise the
            // URL is left as it is.
            program.EditConfig("serviceUrl=\"http://127.0.0.1:8099\"", $"serviceUrl=\"http://127.0.0.1:{port}\"");
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the system choose a free port, which is read before the listener stops
            // so the child process can bind it.
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}
