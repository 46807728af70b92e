// Stand-in glue, not part of the Windows Phone API: how the phone stand-in talks to the host (stubs/PhoneHost).
// What the phone would show or do is printed; what a person would answer or pick is asked for.
using System;

namespace System.Windows
{
    public static class HostIO
    {
        // prints one line of what the phone shows or does (message boxes, launched tasks, saved pictures)
        public static Action<string> Print = Console.WriteLine;

        // asks the person at the host: returns the answer line ("ok", "cancel", a file path, "" for none)
        public static Func<string, string> Ask = question =>
        {
            Print(question);
            return Console.ReadLine() ?? "";
        };
    }
}
