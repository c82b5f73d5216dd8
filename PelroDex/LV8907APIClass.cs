/*
 * Builds fixed 11-byte command frames for a motor driver, one fresh array per call. Byte 0 holds
 * the command code, byte 1 the frame length 11, bytes 2 onward the parameters, and byte 10 a
 * checksum. Each method writes all parameters first and then calls calCheckSum before setting byte
 * 10, so the checksum covers bytes 0–9. Multi-byte values come from BitConverter in host byte
 * order.
 */
using System;
using System.Text;

namespace PelroDex
{
    class LV8907APIClass : MotorAPIClass
    {
        /// <summary>
        /// Sums as many bytes as byte 1 gives, here all 11, in a byte that keeps only the low eight
        /// bits. Byte 10 is still zero when this runs, so it adds nothing to the sum. For
        /// SetChipEnable(1) the sum is 0x04 + 11 + 1 = 16 (0x10). A payload byte written after this
        /// call would not be covered.
        /// </summary>
        private byte calCheckSum(byte[] send)
        {
            byte checksum = 0;

            //校正和
            for (int i = 0; i < send[1]; i++)
            {
                checksum += send[i];
            }
            return checksum;
        }
        public byte[] SetChipEnable(byte onoff)
        {
            byte[] send = { 0x04, 11, 00, 00, 00, 00, 00, 00, 00, 00, 00 };
            send[2] = onoff;
            send[10] = calCheckSum(send);
            return send;
        }
        public byte[] MotorParameterInit(byte volt, float bemfc, byte pole, byte fgof)
        {
            byte[] send = { 0x05, 11, 00, 00, 00, 00, 00, 00, 00, 00, 00 };
            send[2] = volt;
            // The float is copied as its four raw IEEE 754 bytes into positions 3–6, with pole and
            // fgof following at 7 and 8, and byte 9 stays zero.
            byte[] temp = BitConverter.GetBytes(bemfc);
            for (int i = 0; i < 4; i++)
                send[3 + i] = temp[i];
            send[7] = pole;
            send[8] = fgof;
            send[10] = calCheckSum(send);
            return send;
        }
        public byte[] SetRotation(byte cwccw)
        {
            byte[] send = { 0x41, 11, 00, 00, 00, 00, 00, 00, 00, 00, 00 };

            send[2] = cwccw;
            send[10] = calCheckSum(send);
            return send;
        }
        public byte[] GetSpeed()
        {
            byte[] send = { 0x42, 11, 00, 00, 00, 00, 00, 00, 00, 00, 00 };
            send[10] = calCheckSum(send);
            return send;
        }
        public byte[] SetControl(byte mode)
        {
            byte[] send = { 0x43, 11, 00, 00, 00, 00, 00, 00, 00, 00, 00 };

            send[2] = mode;
            send[10] = calCheckSum(send);
            return send;
        }
        public byte[] SetDutyCycle(short duty, short freq)
        {
            byte[] send = { 0x44, 11, 00, 00, 00, 00, 00, 00, 00, 00, 00 };
            // Duty goes to bytes 2–3 and frequency to bytes 4–5, both as signed 16-bit values.
            byte[] temp = BitConverter.GetBytes(duty);
            for (int i = 0; i < 2; i++)
                send[2 + i] = temp[i];
            temp = BitConverter.GetBytes(freq);
            for (int i = 0; i < 2; i++)
                send[4 + i] = temp[i];
            send[10] = calCheckSum(send);
            return send;
        }
        public byte[] SetSpeed(int speed)
        {
            byte[] send = { 0x45, 11, 00, 00, 00, 00, 00, 00, 00, 00, 00 };

            // The full 32-bit speed fills bytes 2–5.
            byte[] temp = BitConverter.GetBytes(speed);
            for (int i = 0; i < 4; i++)
                send[2 + i] = temp[i];
            send[10] = calCheckSum(send);
            return send;
        }
        public byte[] GetRefSpeed()
        {
            byte[] send = { 0x46, 11, 00, 00, 00, 00, 00, 00, 00, 00, 00 };
            send[10] = calCheckSum(send);
            return send;
        }
        public byte[] SetPolePairs(byte pole)
        {
            byte[] send = { 0x47, 11, 00, 00, 00, 00, 00, 00, 00, 00, 00 };

            send[2] = pole;
            send[10] = calCheckSum(send);
            return send;
        }
        public byte[] SetVoltage(byte volt)
        {
            byte[] send = { 0x48, 11, 00, 00, 00, 00, 00, 00, 00, 00, 00 };

            send[2] = volt;
            send[10] = calCheckSum(send);
            return send;
        }
        public byte[] SetBemfConst(short bemfc)
        {
            byte[] send = { 0x49, 11, 00, 00, 00, 00, 00, 00, 00, 00, 00 };
            byte[] temp = BitConverter.GetBytes(bemfc);
            for (int i = 0; i < 2; i++)
                send[2 + i] = temp[i];
            send[10] = calCheckSum(send);
            return send;
        }
        public byte[] SetDriveMode(byte mode)
        {

            byte[] send = { 0x50, 11, 00, 00, 00, 00, 00, 00, 00, 00, 00 };

            send[2] = mode;
            send[10] = calCheckSum(send);
            return send;
        }
        public byte[] SetRegister(byte adr, byte bit, byte mask, byte data)
        {

            // Address, bit, mask and data occupy bytes 2–5. GetRegister uses the same layout
            // without data, leaving byte 5 zero.
            byte[] send = { 0x13, 11, 00, 00, 00, 00, 00, 00, 00, 00, 00 };

            send[2] = adr;
            send[3] = bit;
            send[4] = mask;
            send[5] = data;
            send[10] = calCheckSum(send);
            return send;
        }
        public byte[] GetRegister(byte adr, byte bit, byte mask)
        {

            byte[] send = { 0x12, 11, 00, 00, 00, 00, 00, 00, 00, 00, 00 };

            send[2] = adr;
            send[3] = bit;
            send[4] = mask;
            send[10] = calCheckSum(send);
            return send;
        }
        public byte[] SetPIParameter(float kp, float ki)
        {
            byte[] send = { 0x51, 11, 00, 00, 00, 00, 00, 00, 00, 00, 00 };
            // Gains are sent in thousandths, so a kp of 0.5 becomes 500 (0xF4, 0x01 on a
            // little-endian host), and the cast drops any remaining fraction.
            short s_kp = (short)(kp * 1000);
            short s_ki = (short)(ki * 1000);
            byte[] temp = BitConverter.GetBytes(s_kp);
            for (int i = 0; i < 2; i++)
                send[2 + i] = temp[i];
            temp = BitConverter.GetBytes(s_ki);
            for (int i = 0; i < 2; i++)
                send[4 + i] = temp[i];
            send[10] = calCheckSum(send);
            return send;
        }
    }
}
