/*
 * Loops forever: it reads and prints the temperature, then drives the DAC with a voltage ramp,
 * with both devices using one I2C bus object.
 */
using System.Threading;


using Microsoft.SPOT;
using Microsoft.SPOT.Hardware;

namespace I2CTest
{
    public static class Program
    {
        /// <summary>
        /// Static initialisers run in textual order, so this configuration and the bus must stay
        /// above the devices built from them.
        /// </summary>
        private static I2CDevice.Configuration _configEmpty = new I2CDevice.Configuration(0, 10);
        private static I2CDevice _i2c = new I2CDevice(_configEmpty);
        private static MCP9800_TemperatureSensor _tempSensor = new MCP9800_TemperatureSensor(_i2c,0x49,10);
        private static TC1321_DAC _dac = new TC1321_DAC(_i2c,0x48,10);

        public static void Main()
        {
            float temperature = 0;
            float voltage = 0;


            while (true)
            {
                // Read temperature
                temperature = _tempSensor.Temperature;
                Debug.Print(temperature.ToString("F"));

                // Set dac
                _dac.SetOutVoltage(voltage);
                voltage += .01f;
                // The voltage steps by 0.01 each pass and wraps to 0 once it passes 2, so the ramp
                // repeats after about 200 passes.
                if (voltage > 2) voltage = 0;

                Thread.Sleep(100);
            }
        }

    }
}
