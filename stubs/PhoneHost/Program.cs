// Stand-in for the phone's start of the app (the host's part): starts TALRORO on the console and reads commands from stdin.
using System;

namespace PhoneHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Phone phone = Phone.Start(echo: Console.Out, input: Console.In);
            phone.Run("show");
            string line;
            while (!phone.Ended && (line = Console.ReadLine()) != null)
                phone.Run(line);
        }
    }
}
