/*
 * Drives the UART program over the pseudo-terminal, sending line commands and checking each answer
 * and the LED pin writes it prints.
 */
using System.Text;
using Xunit;

namespace Tests
{
    public class UARTTests
    {
        [Fact]
        public void ProgramAnswersLedCommandsEndedWithCrLf()
        {
            using var com1 = new Com1();
            var process = Board.Start("UARTTest", com1.Folder);
            var output = new StringBuilder();
            // Output lines arrive on another thread, hence the lock around the shared builder.
            process.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            try
            {
                Assert.Equal("-- UART Test --", com1.Term.ReadTo("\r"));
                com1.Term.Write("led toggle\r\nblink\r\nled off\r\nexit\r\n");

                Assert.Equal("*OK", com1.Term.ReadTo("\r"));
                Assert.Equal("*ERR", com1.Term.ReadTo("\r"));
                Assert.Equal("*OK", com1.Term.ReadTo("\r"));
                Assert.Equal("-- END --", com1.Term.ReadTo("\r"));
                string printed = "";
                // Polls up to 100 times at 50 ms, because the last printed line can trail the
                // final serial answer.
                for (int i = 0; i < 100 && !printed.Contains("...UART Test ended."); i++)
                {
                    System.Threading.Thread.Sleep(50);
                    lock (output)
                        printed = output.ToString();
                }
                Assert.Matches(@"GPIO_Pin2: True\s+GPIO_Pin2: False\s+\.\.\.UART Test ended\.", printed);
            }
            finally
            {
                // Kill stops the program even when an assertion fails first.
                process.Kill();
            }
        }
    }
}
