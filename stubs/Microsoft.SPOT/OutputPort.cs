// Stand-in for the board's framework: an output pin keeps its level and prints each write on
// standard output.
using System;

namespace Microsoft.SPOT.Hardware
{
    public class OutputPort
    {
        private Cpu.Pin _pin;
        private bool _state;

        public OutputPort(Cpu.Pin portId, bool initialState)
        {
            _pin = portId;
            _state = initialState;
        }

        public bool Read()
        {
            return _state;
        }

        public void Write(bool state)
        {
            _state = state;
            Console.WriteLine(_pin + ": " + state);
        }
    }
}
