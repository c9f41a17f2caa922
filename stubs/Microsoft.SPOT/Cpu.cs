// Stand-in for the board's framework: the processor's pins.
namespace Microsoft.SPOT.Hardware
{
    public static class Cpu
    {
        public enum Pin
        {
            GPIO_Pin2 = 2,
        }
    }
}
