namespace PelroDex.Constants
{
    /// <summary>
    /// Each per-motor array of a sequence test needs at least this many entries, since RunMotor
    /// indexes every step.
    /// </summary>
    public static class SeqTest
    {
        #region Fields

        /// <summary>
        /// Steps of a sequence test, for each motor
        /// </summary>
        public const int AllSeqCount = 10;

        #endregion Fields
    }
}
