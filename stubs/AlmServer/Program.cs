// Stand-in for the ALM server / package store, for runs and tests on this machine.
//   mono AlmServer.exe [--port N] [--packets DIR] [--data DIR]
// --port 0 (the default) takes a free port; the first line printed is the base URL to give the
// programs (JalroNex -t, VallaNia -Q). --packets holds the .apf packages (default: current folder);
// --data is where reports and reviews are recorded (default: the packets folder). Stops on Ctrl+C
// or SIGTERM.
using System;
using System.Globalization;
using System.Threading;

namespace AlmServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var port = 0;
            var packets = Environment.CurrentDirectory;
            string data = null;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                    case "--packets": packets = args[i + 1]; break;
                    case "--data": data = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("usage: AlmServer.exe [--port N] [--packets DIR] [--data DIR]");
                        return 2;
                }
            }

            var stop = new ManualResetEventSlim(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using (var server = new AlmHttpServer(port, Console.Out))
            {
                new PacketStore(packets, data ?? packets).Register(server);
                new ReviewStore(data ?? packets).Register(server);
                new StationStore(data ?? packets).Register(server);
                new PacketsList(packets).Register(server);
                new AssetStore(data ?? packets).Register(server);
                new ProblemStore(data ?? packets).Register(server);
                server.Start();
                Console.WriteLine(server.BaseUri);
                Console.Out.Flush();
                stop.Wait();
            }

            return 0;
        }
    }
}
