// Stand-in for the remote health services, for runs and tests on this machine.
//   mono HealthServices.exe [--port N] [--data DIR]
// --port 0 (the default) takes a free port; the first line printed is the base URL to give the
// programs' URL options. --data is where each service keeps what it receives (a folder per
// service; default: the current folder). Stops on Ctrl+C.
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
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                    case "--data": data = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("usage: HealthServices.exe [--port N] [--data DIR]");
                        return 2;
                }
            }

            var stop = new ManualResetEventSlim(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using (var server = new HealthServer(port, data, Console.Out))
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
