/*
 * Builds motor-driver command frames as byte arrays without sending them, one method per command.
 * Each frame starts with a one-byte opcode and is followed by the parameter bytes, with fractional
 * values scaled to integers first.
 */
using System.Text;
using System.Windows.Forms;

namespace PelroDex
{
    class LV8121APIClass : MotorAPIClass
    {
        public byte[] setChipEnable(byte onoff)
        {
            return new byte[] { 0x43, onoff };
        }

        public byte[] setRotation(byte direc)
        {
            return new byte[] { 0x44, direc };
        }
        /// <summary>
        /// The duty is multiplied by 10 and cast to one byte, so 2.5 becomes 25.
        /// </summary>
        public byte[] setCtlVoltage(float duty)
        {
            return new byte[] { 0x41, (byte)(duty * 10) };
        }

        public byte[] setLimVoltage(float duty)
        {
            return new byte[] { 0x42, (byte)(duty * 10) };
        }

        public byte[] getSpeed()
        {
            return new byte[] { 0x45 };
        }

        public byte[] setPolePairs(int pole)
        {
            return new byte[] { 0x46, (byte)pole };
        }

        public byte[] SetVoltage(byte volt)
        {
            return new byte[] { 0x49, volt };
        }

        /// <summary>
        /// The short is copied in BitConverter's machine byte order, which is low byte first on
        /// little-endian systems: 300 gives 0x4A, 0x2C, 0x01.
        /// </summary>
        public byte[] SetBemfConst(short bemfc)
        {
            byte[] data = new byte[] { 0x4A, 0x00, 0x00 };
            var list = System.BitConverter.GetBytes(bemfc);
            for (int i = 0; i < 2; i++)
            {
                data[1 + i] = list[i];
            }
            return data;
        }

        public byte[] SetPIParameter(float kp, float ki)
        {
            byte[] data = new byte[] { 0x47, 0x00, 0x00, 0x00, 0x00 };
            // Both gains are scaled by 100 and truncated to short. A kp of 1.5 is sent as 150 in
            // bytes 1-2, and ki follows in bytes 3-4.
            var kpi = (short)(kp * 100);
            var kii = (short)(ki * 100);
            var list = System.BitConverter.GetBytes(kpi);
            for (int i = 0; i < 2; i++)
            {
                data[1 + i] = list[i];
            }
            var list2 = System.BitConverter.GetBytes(kii);
            for (int i = 0; i < 2; i++)
            {
                data[3 + i] = list2[i];
            }
            return data;
        }

        public byte[] SetSpeed(int speed)
        {
            byte[] data = new byte[] { 0x48, 0x00, 0x00 };
            // GetBytes of an int returns four bytes but only the first two are copied, which on
            // little-endian systems keeps the low 16 bits: 1500 gives 0xDC, 0x05.
            var list = System.BitConverter.GetBytes(speed);
            for (int i = 0; i < 2; i++)
            {
                data[1 + i] = list[i];
            }
            return data;
        }

        public byte[] SetControl(byte control)
        {
            return new byte[] { 0x4B, control };
        }
    }
}
