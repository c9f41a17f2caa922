using System.Text;
using System.Threading;
using Microsoft.SPOT;
using Microsoft.SPOT.Hardware;
using System.Resources;

namespace SPITest
{ 
    public static class Program
    {
        const Cpu.Pin PIN_SELECT = (Cpu.Pin)43;
        const Cpu.Pin PIN_SELECT_IOEXP = (Cpu.Pin)44;
        const bool PIN_NOT_INVERTED = false;
        /// <summary>
        /// ADC and expander share this one SPI object, each with its own chip select pin (43 for the
        /// ADC, 44 for the expander); Main puts the device's Config into the bus before using it.
        /// </summary>
        static SPI.Configuration _spiConfig = new SPI.Configuration(PIN_SELECT, PIN_NOT_INVERTED, 0, 0, false, true, 250, SPI.SPI_module.SPI1);
        static SPI.Configuration _ioexpConfig = new SPI.Configuration(PIN_SELECT_IOEXP, PIN_NOT_INVERTED, 0, 0, false, true, 250, SPI.SPI_module.SPI1);
        static SPI _spi = new SPI(_spiConfig);

        static System.IO.Ports.SerialPort _uart = new System.IO.Ports.SerialPort("COM1", 9600);
        static MCP3201_ADC _adc = new MCP3201_ADC(_spi);
        static MCP23S08_IOEXP _ioexp = new MCP23S08_IOEXP(_spi);

        public static void Main()
        {
            const int READ_DELAY_MS = 500;
            string str = null;
            float voltage = 0.0f;
            byte led_index = 0;
            byte gpio_val = 0;
            byte LED_ON_gpio_mask = 0b00000001;
            //configure to 4 outputs, 4 inputs
            byte IOEXP_IO_DIRECTION = 0b11110000;

            _spi.Config = _ioexpConfig;
            _ioexp.SetIODirection(IOEXP_IO_DIRECTION);
            // Reading the direction back confirms the direction write reached the expander.
            Debug.Assert((_ioexp.GetIODirection()==IOEXP_IO_DIRECTION), "IOEXP SetIODirection() FAILED!");

            _uart.Open();

            // led_index is a byte and wraps from 255 to 0; since 256 is a multiple of 4, the LED
            // rotation continues without skipping a step.
            while (true)
            {
                //get analog(ADC) voltage
                _spi.Config = _spiConfig;
                voltage = _adc.Vin;
                str = voltage.ToString("F") + "V\r";
                //print to uart port with 3 significant poits
                _uart.Write(System.Text.Encoding.UTF8.GetBytes(str), 0, str.Length);

                //select the next LED (rotating)
                _spi.Config = _ioexpConfig;
                _ioexp.WriteIO((byte)(LED_ON_gpio_mask << (led_index++ % 4)));

                //on non-ADC GPIOs, reading a switch pressed may also trigger PIN_SELECT, which makes the chip read output instead of the actual GPIO's.
                gpio_val = (byte)(_ioexp.ReadIO() >> 4);        //since 4 #GPIOs aren't used, we can simply hide them

                //show it as a string (0~15)
                str = gpio_val.ToString() + "\r";
                // str.Length works as the byte count only because the text is plain ASCII digits
                // and '\r', one byte per character.
                _uart.Write(System.Text.Encoding.UTF8.GetBytes(str), 0, str.Length);

                //debug 
                Debug.Print(voltage.ToString("F"));
                Debug.Print(gpio_val.ToString());

                // This delay sets the half-second period of both serial reports.
                Thread.Sleep(READ_DELAY_MS);
            }
        }
    }
}
