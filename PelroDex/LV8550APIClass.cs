/*
 * Builds driver command frames as byte arrays: an opcode byte, then a motor number for every
 * command except SetPWMFreq, with each int argument cast to a single byte.
 */
using System.Windows.Forms;

namespace PelroDex
{
    class LV8550APIClass : MotorAPIClass
    {
        public byte[] SetDuty(int motorNo, int duty)
        {
            return new byte[3] { 0x41, (byte)motorNo, (byte)duty };
        }

        public byte[] SetPWMMode(int motorNo, int mode)
        {
            return new byte[3] { 0x44, (byte)motorNo, (byte)mode };
        }

        public byte[] SetPWMFreq(int selectNo)
        {
            return new byte[2] { 0x67, (byte)selectNo };
        }

        public byte[] SetStartFlag(int motorNo, int selectNo)
        {
            return new byte[3] { 0x68, (byte)motorNo, (byte)selectNo };
        }
    }
}
