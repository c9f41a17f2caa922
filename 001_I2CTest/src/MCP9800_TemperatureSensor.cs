/*
 * Reads a temperature over a shared I2C bus: each read installs this sensor's configuration on the
 * bus, writes a pointer byte of 0, reads two bytes and converts them as a signed value in 1/256
 * degree steps.
 */
using System;

using Microsoft.SPOT;
using Microsoft.SPOT.Hardware;

namespace I2CTest
{
    public class MCP9800_TemperatureSensor
    {
        
        private I2CDevice.Configuration _config;
        private I2CDevice _i2c;

        public MCP9800_TemperatureSensor(I2CDevice I2CBus, ushort I2CAddress, int I2CClockFrequencyKHz)
        {
            _i2c = I2CBus;
            _config = new I2CDevice.Configuration(I2CAddress, I2CClockFrequencyKHz);
        }
        /// <summary>
        /// Keeps the configuration the bus holds at this moment, so this device's address and clock
        /// do not change when other devices switch the bus.
        /// </summary>
        public MCP9800_TemperatureSensor(I2CDevice I2CBus)
        {
            _i2c = I2CBus;
            _config = I2CBus.Config;
        }

        public float Temperature
        {
            get
            {
                // The bus object is shared, so its configuration must be set on every read before
                // the transactions run.
                _i2c.Config = _config;
                var xAction = new I2CDevice.I2CTransaction[2];
                byte[] writeBuffer = {0}, readBuffer = new byte[2] ;
                xAction[0] = _i2c.CreateWriteTransaction(writeBuffer);
                xAction[1] = _i2c.CreateReadTransaction(readBuffer);
                int xCount = _i2c.Execute(xAction, 1000);
                //'if you don't get the expected count, throw an exception
                if (xCount != writeBuffer.Length + readBuffer.Length)
                    throw new ApplicationException("Transazione I2C FALLITA");

                // Bit 7 of the high byte is the sign, and subtracting 65536 reads the pair as
                // two's complement. For example, 0xFF,0x00 gives 65280-65536=-256, which is -1.0,
                // while 0x19,0x80 gives 6528/256=25.5.
                if ((readBuffer[0] & 0x80) != 0)
                {
                    return ((readBuffer[0] * 256 + readBuffer[1]) - 65536) / 256F;
                }
                else
                {
                    return (readBuffer[0] *256 + readBuffer[1]) / 256F;  
                }

            }
        }
    }
}
