// Replacement of the company's web API (TALRORO / WellaNo server): the command line that starts it.
// dotnet run --project stubs/TalroroServer -- --urls http://127.0.0.1:5080 --data <folder> [--maxspace <bytes>]
using System;
using System.IO;

namespace TalroroServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string url = "http://127.0.0.1:5080";
            string data = "data";
            long maxSpace = 2L << 30;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--urls": url = args[i + 1]; break;
                    case "--data": data = args[i + 1]; break;
                    case "--maxspace": maxSpace = long.Parse(args[i + 1]); break;
                }
            }
            using (ServerApp s = ServerApp.Start(url, data, maxSpace))
            {
                Console.WriteLine("TalroroServer on " + s.Address + ", data in " + Path.GetFullPath(data));
                s.WaitForShutdown();
            }
        }
    }
}
