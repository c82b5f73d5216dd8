/*
 * Builds command frames for a motor driver as byte arrays, returning a fresh array on each call
 * and keeping no state, so callers transmit the result themselves. Byte 0 of each frame is a
 * command code and the remaining bytes are parameters. Fractional inputs are multiplied by 10 or
 * 100 and truncated to whole numbers. Multi-byte fields come from BitConverter in host byte order,
 * which puts the low byte first on little-endian machines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelroDex
{
    class LV8702APIClass :MotorAPIClass
    {
        public byte[] SetChipEnable(bool isOn)
        {
            return new byte[] { 0x41, isOn == true ? (byte)1 : (byte)0 };
        }
        public byte[] SetStepAngle(float angle)
        {
            byte[] arrData = new byte[5] { 0x46, 0x00, 0x00, 0x00, 0x00 };
            // The angle is sent in hundredths, so 2.5 becomes 250 (0xFA, 0x00) in bytes 1 and 2,
            // while bytes 3 and 4 stay zero.
            byte[] arrAngle = BitConverter.GetBytes((UInt16)(angle * 100));

            for (int i = 0; i < 2; i++)
                arrData[i + 1] = arrAngle[i];   

            return arrData;
        }
        public byte[] SetVrefVoltage(float value)
        {
            byte[] arrData = new byte[3] { 0x45, 0x00, 0x00 };
            // The voltage is scaled by 100 like the step angle, so 1.25 becomes 125 (0x7D, 0x00).
            byte[] arrVref = BitConverter.GetBytes((UInt16)(value * 100));

            for (int i = 0; i < 2; i++)
                arrData[i+1] = arrVref[i];

            return arrData;
        }
        public byte[] MotorRotationDeg(float frequency, UInt64 degree, LV8702Control.Direction direction, 
            LV8702Control.Excitation step)
        {
            byte[] arrData = new byte[9] { 0x51, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            // Frequency is sent in tenths at bytes 1–2, so 12.5 becomes 125. Degrees are
            // multiplied by 100 and only the low four bytes reach positions 3–6, so 90 becomes
            // 9000 (0x28, 0x23, 0x00, 0x00).
            byte[] arrSpeed = BitConverter.GetBytes((UInt16)(frequency * 10));
            byte[] arrDeg = BitConverter.GetBytes(degree * 100);

            for (int i = 0; i < 2; i++)
                arrData[i + 1] = arrSpeed[i];

            for (int i = 0; i < 4; i++)
                arrData[i + 3] = arrDeg[i];

            // Each enum value is cut to one byte and placed in the last two positions.
            arrData[7] = (byte)direction;
            arrData[8] = (byte)step;

            return arrData;
        }
        public byte[] MotorRotationTime(float frequency, decimal time, LV8702Control.Direction direction,
            LV8702Control.Excitation step)
        {
            byte[] arrData = new byte[7] { 0x52, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            byte[] arrSpeed = BitConverter.GetBytes((UInt16)(frequency * 10));
            // The decimal-to-UInt32 conversion drops any fraction and throws OverflowException
            // outside its range. Only the low two bytes reach positions 3–4, so 1500 becomes 0xDC,
            // 0x05.
            byte[] arrTime = BitConverter.GetBytes((UInt32)time);

            for (int i = 0; i < 2; i++)
                arrData[i + 1] = arrSpeed[i];

            for (int i = 0; i < 2; i++)
                arrData[i + 3] = arrTime[i];

            arrData[5] = (byte)direction;
            arrData[6] = (byte)step;

            return arrData;
        }
        public byte[] MotorRotationStep(float frequency, decimal stepCount, LV8702Control.Direction direction,
            LV8702Control.Excitation step)
        {
            byte[] arrData = new byte[9] { 0x53, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            // Unlike the other rotation commands, frequency is cast to a signed 16-bit value here.
            // The step count fills bytes 3–6.
            byte[] arrFrequency = BitConverter.GetBytes((Int16)(frequency * 10));
            byte[] arrStep = BitConverter.GetBytes((UInt32)stepCount);

            for (int i = 0; i < 2; i++)
                arrData[i + 1] = arrFrequency[i];

            for (int i = 0; i < 4; i++)
                arrData[i + 3] = arrStep[i];

            arrData[7] = (byte)direction;
            arrData[8] = (byte)step;

            return arrData;
        }
        public byte[] MotorRotationStop()
        {
            return new byte[1] { 0x54 };
        }
        public byte[] MotorRotationFree()
        {
            return new byte[1] { 0x55 };
        }
        public byte[] Reset(int value)
        {
            // The byte cast keeps only the low eight bits, so 256 would be sent as 0, and SetClock
            // behaves the same way.
            return new byte[2] { 0x43, (byte)value };
        }
        public byte[] SetClock(int value)
        {
            return new byte[2] { 0x62, (byte)value };
        }
        public byte[] SetFreqTime(bool startRpm, int startFreq, bool topRpm, int topFreq, float time)
        {
            // The 8-byte frame holds the code, the start flag, the start frequency in two bytes,
            // the top flag, the top frequency in two bytes, and the time in tenths in one byte, so
            // 1.5 becomes 15.
            List<byte> commandList = new List<byte>() { 0x63 };

            commandList.Add(startRpm == true ? (byte)1 : (byte)0);

            commandList.AddRange(BitConverter.GetBytes((UInt16)startFreq));

            commandList.Add(topRpm == true ? (byte)1 : (byte)0);

            commandList.AddRange(BitConverter.GetBytes((UInt16)topFreq));

            commandList.Add((byte)(time * 10));

            return commandList.ToArray();
        }
        public byte[] EnvSet(float adpVolt, float adpCrt, float mtrVolt, float mtrRst)
        {
            // Four values, each in tenths as two bytes in argument order, give a 9-byte frame, so
            // 12.0 becomes 120 (0x78, 0x00).
            List<byte> commandList = new List<byte>() { 0x44 };

            byte[] arrData = BitConverter.GetBytes((UInt16)(adpVolt * 10));

            for (int i = 0; i < 2; i++)
                commandList.Add(arrData[i]);

            arrData = BitConverter.GetBytes((UInt16)(adpCrt * 10));

            for (int i = 0; i < 2; i++)
                commandList.Add(arrData[i]);

            arrData = BitConverter.GetBytes((UInt16)(mtrVolt * 10));

            for (int i = 0; i < 2; i++)
                commandList.Add(arrData[i]);

            arrData = BitConverter.GetBytes((UInt16)(mtrRst * 10));

            for (int i = 0; i < 2; i++)
                commandList.Add(arrData[i]);

            return commandList.ToArray();
        }
        public byte[] ReadAdc(LV8702Control.Pin pin)
        {
            return new List<byte> () { 0x64, (byte)pin }.ToArray ();
        }
        public byte[] SetEfficiency(byte margin, byte boost, byte efficiency)
        {
            return new List<byte> () { 0x61, margin, boost, efficiency }.ToArray ();
        }
        public byte[] ReadDST()
        {
            // The read and clear commands carry no parameters and consist of the code byte alone.
            return new byte[] { 0x65 };
        }
        public byte[] ReadMONI()
        {
            return new byte[] { 0x66 };
        }
        public byte[] ReadSST()
        {
            return new byte[] { 0x67 };
        }
        public byte[] ClrDstErrCount()
        {
            return new byte[] { 0x68 };
        }
    }
}
