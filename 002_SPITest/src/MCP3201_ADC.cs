using Microsoft.SPOT;
using Microsoft.SPOT.Hardware;


namespace SPITest
{
    public class MCP3201_ADC
    {
        private SPI _spi = null;

        // x/4096 == round(Vin/Vdd*4096)
        public MCP3201_ADC(SPI spi)     { _spi = spi; }
        public float Vin
        {
            get
            {
                ushort[] write_buffer=new ushort[1], read_buffer=new ushort[1];

                _spi.WriteRead(write_buffer, read_buffer);

                // The raw word is shifted right one bit and masked to 13 bits, then scaled by a
                // 3.3 V reference over 4096; a raw value of 2048 gives 1.65 V.
                return (3.3f * ((read_buffer[0]>>1) & 0x1FFF) / 4096.0f);       //this is also referred as a VREF(on Tinyclr OS) - Vtool values
            }
        }
    }
}
