// Stand-in for the board's framework: the debug output goes to standard output.
using System;

namespace Microsoft.SPOT
{
    public static class Debug
    {
        public static void Print(string text)
        {
            Console.WriteLine(text);
        }

        public static void Assert(bool condition, string message)
        {
            if (!condition)
                Print(message);
        }
    }
}
