// Stand-in for the remote health services, for runs and tests on this machine.
//   mono HealthServices.exe [--port N] [--data DIR] [--https PFX --host NAME]
// --port 0 (the default) takes a free port; the first line printed is the base URL to give the
// programs' URL options. --data is where each service keeps what it receives (a folder per
// service; default: the current folder). --https serves HTTPS with the certificate and key of the
// PKCS#12 file (password "test") as NAME (default 127.0.0.1). Stops on Ctrl+C.
using System;
using System.Globalization;
using System.Threading;

namespace HealthServices
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var port = 0;
            var data = Environment.CurrentDirectory;
            string https = null, host = "127.0.0.1";
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                    case "--data": data = args[i + 1]; break;
                    case "--https": https = args[i + 1]; break;
                    case "--host": host = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("usage: HealthServices.exe [--port N] [--data DIR] [--https PFX --host NAME]");
                        return 2;
                }
            }

            var stop = new ManualResetEventSlim(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using (var server = new HealthServer(port, data, Console.Out,
                https == null ? null : new System.Security.Cryptography.X509Certificates.X509Certificate2(https, "test"), host))
            {
                server.Start();
                Console.WriteLine(server.BaseUri);
                Console.Out.Flush();
                stop.Wait();
            }

            return 0;
        }
    }
}
