// Stand-in for the app's backend servers: starts the loopback server and runs until Ctrl+C or kill.
namespace torsaTro.Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 5080;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: torsaTro.Server [port]   (default 5080, 0 = any free port)");
                return 2;
            }
            using var server = StandInServer.Start(port);
            Console.WriteLine(server.BaseUrl);
            Console.Out.Flush();

            var stop = new ManualResetEventSlim(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.Wait();
            return 0;
        }
    }
}
