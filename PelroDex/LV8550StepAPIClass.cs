/*
 * Builds stepper command frames as byte arrays. Each frame is an opcode byte, then fixed-point
 * parameters copied in BitConverter's machine byte order. The rotation commands then add a
 * direction byte and an excitation byte taken from the LV8550StepControl enums. Frequencies and
 * times are scaled by 10, and angles and degrees by 100, before conversion.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace PelroDex
{
    class LV8550StepAPIClass : MotorAPIClass
    {
        public byte[] SetStepAngle(float angle)
        {
            byte[] data = new byte[5] { 0x69, 0x00, 0x00, 0x00, 0x00 };
            // Bytes 3 and 4 stay zero. An angle of 7.5 becomes 750, sent as 0xEE, 0x02 on
            // little-endian systems.
            byte[] list = BitConverter.GetBytes((ushort)(angle * 100));
            for (int i = 0; i < 2; i++)
            {
                data[i + 1] = list[i];
            }

            return data;
        }

        public byte[] MotorRotationDeg(float frequency, decimal degree, LV8550StepControl.Direction direction, LV8550StepControl.Excitation step)
        {
            byte[] data = new byte[9] { 0x6A, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            byte[] list = BitConverter.GetBytes((ushort)(frequency * 10));
            for (int i = 0; i < 2; i++)
            {
                data[i + 1] = list[i];
            }
            // Degrees take four bytes at offsets 3-6, so 90 becomes 9000. The decimal-to-uint cast
            // truncates and throws OverflowException when the scaled value is outside the uint
            // range.
            byte[] list2 = BitConverter.GetBytes((uint)(degree * 100));
            for (int i = 0; i < 4; i++)
            {
                data[i + 3] = list2[i];
            }
            data[7] = (byte)direction;
            data[8] = (byte)step;

            return data;
        }

        public byte[] MotorRotationTime(float frequency, decimal time, LV8550StepControl.Direction direction, LV8550StepControl.Excitation step)
        {
            byte[] data = new byte[7] { 0x6B, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            byte[] list = BitConverter.GetBytes((ushort)(frequency * 10));
            for (int i = 0; i < 2; i++)
            {
                data[i + 1] = list[i];
            }
            // Only the low two of the four bytes are copied, so a time of 12.3 gives 123 in bytes
            // 3-4 and the frame stays seven bytes long.
            byte[] list2 = BitConverter.GetBytes((uint)(time * 10));
            for (int i = 0; i < 2; i++)
            {
                data[i + 3] = list2[i];
            }
            data[5] = (byte)direction;
            data[6] = (byte)step;

            return data;
        }

        public byte[] MotorRotationStep(float frequency, decimal stepCount, LV8550StepControl.Direction direction, LV8550StepControl.Excitation step)
        {
            byte[] data = new byte[9] { 0x6C, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            byte[] list = BitConverter.GetBytes((short)(frequency * 10));
            for (int i = 0; i < 2; i++)
            {
                data[i + 1] = list[i];
            }
            // The cast to uint happens before the multiply, so a step count of 2.5 is sent as 20,
            // not 25.
            byte[] list2 = BitConverter.GetBytes((uint)stepCount * 10);
            for (int i = 0; i < 4; i++)
            {
                data[i + 3] = list2[i];
            }
            data[7] = (byte)direction;
            data[8] = (byte)step;
            return data;
        }

        /// <summary>
        /// Stop and free are single-byte frames that carry only their opcode.
        /// </summary>
        public byte[] MotorRotationStop()
        {
            return new byte[1] { 0x6E };
        }
        public byte[] MotorRotationFree()
        {
            return new byte[1] { 0x6F };
        }
    }
}
