using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using Xunit;

// The stand-in's buses use standard input and output, which these tests swap.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs code against the stand-in's buses: what is written to the chips comes back as text, and
    /// the chips' replies are given as hexadecimal text.
    /// </summary>
    static class Board
    {
        public static string Capture(string replies, Action action)
        {
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            var output = new StringWriter();
            Console.SetIn(new StringReader(replies));
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
            return output.ToString();
        }

        /// <summary>
        /// Starts a built program, as `dotnet run` would, with its standard streams redirected.
        /// </summary>
        public static Process Start(string program, string folder)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = folder,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, program + ".dll"));
            return Process.Start(start);
        }

        /// <summary>
        /// Gives a started program the chips' replies, and returns its standard output and error
        /// once the replies have run out and it has stopped.
        /// </summary>
        public static string RunToEnd(Process process, string replies)
        {
            var output = process.StandardOutput.ReadToEndAsync();
            var error = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(replies);
            process.StandardInput.Close();
            if (!process.WaitForExit(30000))
                process.Kill();
            return output.Result + error.Result;
        }
    }

    /// <summary>
    /// A temporary folder whose COM1 is one end of a socat pseudo-terminal pair; Term is the other end.
    /// </summary>
    sealed class Com1 : IDisposable
    {
        public readonly string Folder = Directory.CreateTempSubdirectory().FullName;
        public readonly SerialPort Term;
        private readonly Process _socat;

        public Com1()
        {
            _socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=COM1 pty,raw,echo=0,link=TERM1") { WorkingDirectory = Folder });
            for (int i = 0; i < 100 && !File.Exists(Path.Combine(Folder, "TERM1")); i++)
                Thread.Sleep(50);
            Term = new SerialPort(Path.Combine(Folder, "TERM1"), 9600) { ReadTimeout = 30000 };
            Term.Open();
        }

        public void Dispose()
        {
            Term.Dispose();
            _socat.Kill();
            _socat.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }
}
