/*
 * Holds per-motor settings as parallel arrays sized SeqTest.AllSeqCount, so entry i across a
 * motor's five arrays forms one slot, plus one flag per motor.
 */
using PelroDex.Constants;

namespace PelroDex
{
    public class SeqTestData
    {
        #region Fields

        /// <summary>
        /// Allocated with the object, so every entry starts at zero or false.
        /// </summary>
        public int[] motor1Bar = new int[SeqTest.AllSeqCount];
        public int[] motor1Duty = new int[SeqTest.AllSeqCount];
        public bool[] motor1Check = new bool[SeqTest.AllSeqCount];
        public int[] motor1Mode = new int[SeqTest.AllSeqCount];
        public int[] motor1Interval = new int[SeqTest.AllSeqCount];

        public int[] motor2Bar = new int[SeqTest.AllSeqCount];
        public int[] motor2Duty = new int[SeqTest.AllSeqCount];
        public bool[] motor2Check = new bool[SeqTest.AllSeqCount];
        public int[] motor2Mode = new int[SeqTest.AllSeqCount];
        public int[] motor2Interval = new int[SeqTest.AllSeqCount];

        public bool motor1Loop;
        public bool motor2Loop;

        #endregion Fields

    }
}
