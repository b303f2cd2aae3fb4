// Runs the web services stand-in until killed: dotnet run --project stubs/WebServices -- PORT (0 or none: a free port).
using System;
using System.Threading;

namespace WebServices
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new WebServicesStandIn(args.Length > 0 ? int.Parse(args[0]) : 0);
            server.Start();
            Console.WriteLine(server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
