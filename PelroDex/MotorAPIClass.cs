/*
 * Returns fixed two-byte command sequences; each call builds a new array.
 */
namespace PelroDex
{
    class MotorAPIClass
    {
        internal byte[] GetId()
        {
            byte[] protocol = { 0x03, 0x0B };
            return protocol;
        }

        internal byte[] GetPolling()
        {
            byte[] protocol = { 0x04, 0x0B };
            return protocol;
        }
    }
}
