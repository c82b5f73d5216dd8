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
            byte[] list = { 0x00, 0x00 };
            ushort temp;
            temp = (ushort)(angle * 100);
            list = BitConverter.GetBytes(temp);
            for (int i = 0; i < 2; i++)
            {
                data[i + 1] = list[i];
            }

            return data;
        }

        public byte[] MotorRotationDeg(float frequency, decimal degree, LV8550StepControl.Direction direction, LV8550StepControl.Excitation step)
        {
            byte[] data = new byte[9] { 0x6A, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            byte[] list = { 0x00, 0x00 };
            byte[] list2 = { 0x00, 0x00, 0x00, 0x00 };
            ushort temp;

            temp = (ushort)(frequency * 10);
            list = BitConverter.GetBytes(temp);
            for (int i = 0; i < 2; i++)
            {
                data[i + 1] = list[i];
            }
            uint utemp = (uint)(degree * 100);
            list2 = BitConverter.GetBytes(utemp);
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
            byte[] list = { 0x00, 0x00 };
            byte[] list2 = { 0x00, 0x00 };
            ushort temp;

            temp = (ushort)(frequency * 10);
            list = BitConverter.GetBytes(temp);
            for (int i = 0; i < 2; i++)
            {
                data[i + 1] = list[i];
            }
            uint utemp = (uint)(time * 10);
            list2 = BitConverter.GetBytes(utemp);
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
            byte[] list = { 0x00, 0x00 };
            byte[] list2 = { 0x00, 0x00, 0x00, 0x00 };
            short temp;

            temp = (short)(frequency * 10);
            list = BitConverter.GetBytes(temp);
            for (int i = 0; i < 2; i++)
            {
                data[i + 1] = list[i];
            }
            uint utemp = (uint)stepCount * 10;
            list2 = BitConverter.GetBytes(utemp);
            for (int i = 0; i < 4; i++)
            {
                data[i + 3] = list2[i];
            }
            data[7] = (byte)direction;
            data[8] = (byte)step;
            return data;
        }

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
