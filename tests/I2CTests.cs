using System;
using I2CTest;
using Microsoft.SPOT.Hardware;
using Xunit;

namespace Tests
{
    public class I2CTests
    {
        [Fact]
        public void ProgramPrintsTemperatureAndRampsDacUntilTheBusFails()
        {
            // Two replies serve two temperature reads; once input ends, the next transaction falls
            // short and the program reports the failure.
            string output = Board.RunToEnd(Board.Start("I2CTest", AppContext.BaseDirectory), "19 80\nFF 00\n");

            Assert.Matches(@"I2C 0x49 write: 00\s+25\.50\s+I2C 0x48 write: 00 00 00\s+I2C 0x49 write: 00\s+-1\.00\s+I2C 0x48 write: 00 01 00", output);
            Assert.Contains("Transazione I2C FALLITA", output);
        }

        [Fact]
        public void TemperatureReadsBothSignsAtItsAddress()
        {
            // Both sensors share this bus configured at 0x4A, yet the expected output shows each
            // one writing to its own address.
            var bus = new I2CDevice(new I2CDevice.Configuration(0x4A, 10));
            var atBusAddress = new MCP9800_TemperatureSensor(bus);
            float positive = 0, negative = 0;

            string output = Board.Capture("19 80 FF 00", () =>
            {
                positive = new MCP9800_TemperatureSensor(bus, 0x49, 10).Temperature;
                negative = atBusAddress.Temperature;
            });

            Assert.Equal(25.5f, positive);
            Assert.Equal(-1.0f, negative);
            Assert.Equal("I2C 0x49 write: 00\nI2C 0x4A write: 00\n", output);
        }

        [Fact]
        public void TemperatureThrowsOnAShortTransaction()
        {
            var sensor = new MCP9800_TemperatureSensor(new I2CDevice(new I2CDevice.Configuration(0, 10)), 0x49, 10);

            // Only one of the two reply bytes is given, so Execute returns a short count.
            Board.Capture("19", () => Assert.Throws<ApplicationException>(() => sensor.Temperature));
        }

        [Fact]
        public void SetOutVoltageWritesTenBitsToTheDac()
        {
            var dac = new TC1321_DAC(new I2CDevice(new I2CDevice.Configuration(0, 10)), 0x48, 10);

            Assert.Equal("I2C 0x48 write: 00 66 40\n", Board.Capture("", () => dac.SetOutVoltage(1.0f)));
        }
    }
}
