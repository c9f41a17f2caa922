using Microsoft.SPOT.Hardware;
using SPITest;
using Xunit;

namespace Tests
{
    public class SPITests
    {
        private readonly SPI _spi = new SPI(new SPI.Configuration((Cpu.Pin)43, false, 0, 0, false, true, 250, SPI.SPI_module.SPI1));

        [Fact]
        public void ProgramReportsVoltageAndSwitchesOnCom1AndRotatesLeds()
        {
            using var com1 = new Com1();

            // Running in the Com1 folder lets the program's COM1 reach the pseudo-terminal that
            // Term reads. After the fifth reply the next read throws EndOfStreamException, which
            // ends the program.
            string output = Board.RunToEnd(Board.Start("SPITest", com1.Folder), "00 00 F0\n1000\n00 00 A0\n0FFF\n00 00 30\n");

            foreach (string report in new[] { "1.65V", "10", "1.65V", "3" })
                Assert.Equal(report, com1.Term.ReadTo("\r"));
            // The expander and the ADC each have their own chip select pin, 44 and 43.
            Assert.Matches(@"SPI pin 44 write: 40 00 F0\s+SPI pin 44 write: 41 00 00\s+SPI pin 43 write: 0000\s+SPI pin 44 write: 40 09 01\s+SPI pin 44 write: 41 09 00\s+1\.65\s+10\s+SPI pin 43 write: 0000\s+SPI pin 44 write: 40 09 02", output);
            Assert.DoesNotContain("FAILED", output);
            Assert.Contains("EndOfStreamException", output);
        }

        [Fact]
        public void VinScalesTheShiftedWord()
        {
            float vin = 0;

            Board.Capture("1000", () => vin = new MCP3201_ADC(_spi).Vin);

            Assert.Equal(1.65f, vin, 0.001f);
        }

        [Fact]
        public void ExpanderReadsAndWritesItsRegisters()
        {
            var ioexp = new MCP23S08_IOEXP(_spi);
            byte direction = 0, io = 0;

            // Each register read sends three bytes and keeps only the last of the three replies,
            // so 11 22 F0 gives 0xF0 and 33 44 A0 gives 0xA0; writes consume no replies.
            string output = Board.Capture("11 22 F0 33 44 A0", () =>
            {
                ioexp.SetIODirection(0xF0);
                direction = ioexp.GetIODirection();
                ioexp.WriteIO(0x04);
                io = ioexp.ReadIO();
            });

            Assert.Equal(0xF0, direction);
            Assert.Equal(0xA0, io);
            Assert.Equal("SPI pin 43 write: 40 00 F0\nSPI pin 43 write: 41 00 00\nSPI pin 43 write: 40 09 04\nSPI pin 43 write: 41 09 00\n", output);
        }
    }
}
