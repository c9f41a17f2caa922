// Stand-in for the board's framework: the buses of the stand-in print what is written to a chip
// on standard output, and take what a chip sends back from standard input, as whitespace-separated
// hexadecimal tokens.
using System;
using System.Globalization;
using System.Text;

namespace Microsoft.SPOT.Hardware
{
    internal static class Board
    {
        internal static void PrintWrite<T>(string bus, T[] data, string format) where T : IFormattable
        {
            Console.WriteLine(bus + " write: " + string.Join(" ", Array.ConvertAll(data, d => d.ToString(format, null))));
        }

        /// <summary>
        /// The next value sent back by a chip, or -1 once standard input has ended.
        /// </summary>
        internal static int ReadHex()
        {
            var token = new StringBuilder();
            int c;
            while ((c = Console.In.Read()) != -1)
            {
                if (!char.IsWhiteSpace((char)c))
                    token.Append((char)c);
                else if (token.Length > 0)
                    break;
            }
            return token.Length == 0 ? -1 : int.Parse(token.ToString(), NumberStyles.AllowHexSpecifier);
        }
    }
}
