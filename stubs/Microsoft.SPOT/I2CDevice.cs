// Stand-in for the board's framework: an I2C bus whose writes are printed with the address of the
// current Config, and whose reads come from standard input (see Board).
namespace Microsoft.SPOT.Hardware
{
    public class I2CDevice
    {
        public class Configuration
        {
            internal ushort _address;

            public Configuration(ushort address, int clockRateKhz)
            {
                _address = address;
            }
        }

        public class I2CTransaction
        {
            internal byte[] _buffer;
            internal bool _isRead;

            internal I2CTransaction(byte[] buffer, bool isRead)
            {
                _buffer = buffer;
                _isRead = isRead;
            }
        }

        public Configuration Config { get; set; }

        public I2CDevice(Configuration config)
        {
            Config = config;
        }

        public I2CTransaction CreateWriteTransaction(byte[] buffer)
        {
            return new I2CTransaction(buffer, false);
        }

        public I2CTransaction CreateReadTransaction(byte[] buffer)
        {
            return new I2CTransaction(buffer, true);
        }

        /// <summary>
        /// Returns the number of bytes moved, which falls short once standard input has ended.
        /// </summary>
        public int Execute(I2CTransaction[] xActions, int timeout)
        {
            int count = 0;
            foreach (var xAction in xActions)
            {
                if (!xAction._isRead)
                {
                    Board.PrintWrite("I2C 0x" + Config._address.ToString("X2"), xAction._buffer, "X2");
                    count += xAction._buffer.Length;
                    continue;
                }
                for (int i = 0; i < xAction._buffer.Length; i++, count++)
                {
                    int value = Board.ReadHex();
                    if (value < 0)
                        return count;
                    xAction._buffer[i] = checked((byte)value);
                }
            }
            return count;
        }
    }
}
