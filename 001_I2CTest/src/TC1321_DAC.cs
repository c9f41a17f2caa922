/*
 * Scales a voltage to a 10-bit code against 2.5 V and sends it as a three-byte I2C write, after
 * switching the shared bus to this device's configuration.
 */
using System;

using Microsoft.SPOT;
using Microsoft.SPOT.Hardware;

namespace I2CTest
{
    public class TC1321_DAC
    {
        private I2CDevice.Configuration _config;
        private I2CDevice _i2c;

        public TC1321_DAC(I2CDevice I2CBus, ushort I2CAddress, int I2CClockFrequencyKHz)
        {
            _i2c = I2CBus;
            _config = new I2CDevice.Configuration(I2CAddress, I2CClockFrequencyKHz);
        }
        public TC1321_DAC(I2CDevice I2CBus)
        {
            _i2c = I2CBus;
            _config = I2CBus.Config;
        }

       // ''' <summary>
       // ''' Effettua una scrittura sul DAC
       // ''' </summary>
        public void SetOutVoltage(float Voltage)
        {
            
            var VoltageRange = 2.5F; // Vdd DAC

            // The cast truncates, so 1.0 V gives 1.0/2.5*1024=409.6, which becomes 409.
            var Value10BIT = (ushort)((Voltage / VoltageRange) * 1024);
            // The code is sent left-justified: this byte holds the upper eight bits, and the top
            // two bits of the next byte hold the lower two. For 409 that is 102, and (153*64) cast
            // to byte gives 64.
            byte DACMSB = (byte)(Value10BIT / 4);
            byte DACLSB = (byte)((Value10BIT & 0xff) * 64);

            _i2c.Config = _config;
            var xAction = new I2CDevice.I2CTransaction[1];
            byte[] buffer = { 0x00, DACMSB, DACLSB };
            xAction[0] = _i2c.CreateWriteTransaction(buffer);
            // Any count other than all three bytes raises an exception.
            int xCount = _i2c.Execute(xAction, 1000);
            //'if you don't get the expected count, throw an exception
            if (xCount != buffer.Length)
                throw new ApplicationException("Transazione I2C FALLITA");
        }

    }
}
