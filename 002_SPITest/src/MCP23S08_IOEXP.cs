/*
 * Talks to an MCP23S08 port expander over an SPI object by sending three-byte frames: an opcode, a
 * register address, then a data byte. Writes use SPI.Write. Reads use WriteRead with a dummy third
 * byte and return the byte clocked back in that slot. Each call goes out on whatever configuration
 * the SPI object holds at the time.
 */
using Microsoft.SPOT;
using Microsoft.SPOT.Hardware;

namespace SPITest
{
    public class MCP23S08_IOEXP
    {
        //MCP23S08 Regs
        private const byte REGISTER_IODIR_ADDR = 0x00;
        private const byte REGISTER_GP_INT_EN_ADDR = 0x02;
        private const byte REGISTER_INT_FLAG_ADDR = 0x07;

        private const byte REGISTER_INT_CAP_ADDR = 0x08;
        private const byte REGISTER_GPIO_ADDR = 0x09;

        private const byte MCP23S08_A0 = 0x00;
        private const byte MCP23S08_A1 = 0x00;

        //R/W adderss depend on the A0 A1 setting
        //Works only if R/W bit is included!!
        private const byte MCP23S08_R_ADDRESS = 0x40 | 0x01;
        /// <summary>
        /// Only the low bit differs between the two opcodes: 0x41 reads and 0x40 writes.
        /// </summary>
        private const byte MCP23S08_W_ADDRESS = 0x40 | 0x00;

        private SPI _spi = null;

        public MCP23S08_IOEXP(SPI spi) { _spi = spi; }

        /// <summary>
        /// A set bit makes that pin an input, so Main's 0b11110000 gives four inputs (the upper
        /// bits) and four outputs.
        /// </summary>
        public void SetIODirection(byte input_mask)
        {
            byte[] write_buffer = { MCP23S08_W_ADDRESS, REGISTER_IODIR_ADDR, input_mask };

            _spi.Write(write_buffer);
        }

        public byte GetIODirection()
        {
            byte[] write_buffer = { MCP23S08_R_ADDRESS, REGISTER_IODIR_ADDR, 0 };
            byte[] read_buffer = new byte[3];

            _spi.WriteRead(write_buffer, read_buffer);

            // Bytes 0 and 1 arrive while the opcode and address go out, so the register value is
            // in byte 2.
            return read_buffer[2];
        }

        public void WriteIO(byte output_mask)
        {
            byte[] write_buffer = { MCP23S08_W_ADDRESS, REGISTER_GPIO_ADDR, output_mask };

            _spi.Write(write_buffer);
        }
        /// <summary>
        /// Uses the same frame as GetIODirection, but reads the GPIO register (0x09).
        /// </summary>
        public byte ReadIO()
        {
            byte[] write_buffer = { MCP23S08_R_ADDRESS, REGISTER_GPIO_ADDR, 0 };
            byte[] read_buffer = new byte[3];

            _spi.WriteRead(write_buffer, read_buffer);

            return read_buffer[2];
        }

    }
}
