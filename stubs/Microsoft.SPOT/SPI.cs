// Stand-in for the board's framework: one SPI bus whose writes are printed with the chip select pin
// of the current Config, and whose reads come from standard input (see Board). Its other settings
// change nothing here.
using System.IO;

namespace Microsoft.SPOT.Hardware
{
    public class SPI
    {
        public enum SPI_module
        {
            SPI1,
        }

        public class Configuration
        {
            internal Cpu.Pin _chipSelect;

            public Configuration(Cpu.Pin ChipSelect_Port, bool ChipSelect_ActiveState, uint ChipSelect_SetupTime, uint ChipSelect_HoldTime, bool Clock_IdleState, bool Clock_Edge, uint Clock_RateKHz, SPI_module SPI_mod)
            {
                _chipSelect = ChipSelect_Port;
            }
        }

        public Configuration Config { get; set; }

        public SPI(Configuration config)
        {
            Config = config;
        }

        public void Write(byte[] writeBuffer)
        {
            Board.PrintWrite(Bus, writeBuffer, "X2");
        }

        public void WriteRead(byte[] writeBuffer, byte[] readBuffer)
        {
            Write(writeBuffer);
            for (int i = 0; i < readBuffer.Length; i++)
                readBuffer[i] = checked((byte)ReadReply());
        }

        public void WriteRead(ushort[] writeBuffer, ushort[] readBuffer)
        {
            Board.PrintWrite(Bus, writeBuffer, "X4");
            for (int i = 0; i < readBuffer.Length; i++)
                readBuffer[i] = checked((ushort)ReadReply());
        }

        private string Bus => "SPI pin " + (int)Config._chipSelect;

        private static int ReadReply()
        {
            int value = Board.ReadHex();
            if (value < 0)
                throw new EndOfStreamException("Standard input has ended: the chip sends nothing more.");
            return value;
        }
    }
}
