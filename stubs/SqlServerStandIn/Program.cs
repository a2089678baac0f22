// Plain stand-in for SQL Server, which can't be had here: starts the Server on 127.0.0.1 with the
// values given on the command line and runs until Enter or Ctrl+C.
using System;
using System.Collections.Generic;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "--name", Environment.MachineName },
                { "--instance", "MSSQLSERVER" },
                { "--version", null },
                { "--login", null },
                { "--password", null },
                { "--tcp-port", "1433" },
                { "--udp-port", "1434" }
            };
            for (var i = 0; i < args.Length; i += 2)
            {
                if (i + 1 == args.Length || !options.ContainsKey(args[i]))
                {
                    return Usage();
                }
                options[args[i]] = args[i + 1];
            }
            if (options.ContainsValue(null))
            {
                return Usage();
            }

            using (var server = new Server(options["--name"], options["--instance"], options["--version"], options["--login"], options["--password"],
                int.Parse(options["--tcp-port"]), int.Parse(options["--udp-port"])))
            {
                server.Start();
                Console.WriteLine("Listening on 127.0.0.1, TCP {0}, UDP {1}. Enter or Ctrl+C stops.", options["--tcp-port"], options["--udp-port"]);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                // Without a console (input at its end), only Ctrl+C or a signal stops it.
                new Thread(() => { if (Console.ReadLine() != null) stop.Set(); }) { IsBackground = true }.Start();
                stop.WaitOne();
            }
            return 0;
        }

        private static int Usage()
        {
            Console.Error.WriteLine("Usage: SqlServerStandIn --version 11.0.3000.0 --login sa --password Secret1 [--name NAME] [--instance MSSQLSERVER] [--tcp-port 1433] [--udp-port 1434]");
            return 1;
        }
    }
}
