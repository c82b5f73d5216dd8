/*
 * Holds six string identifiers as constants and exposes them as a sequence, so callers can
 * enumerate every identifier without naming each constant.
 */
using System.Collections.Generic;

namespace PelroDex.Constants
{
    public static class Id
    {
        #region Fields

        public const string LV8550 = "LV8548DC";
        public const string LV8550Step = "LV8548Step";
        public const string LV8714 = "LV8714";
        public const string LV8907 = "LV8907";
        public const string LV8121 = "LV8121";
        public const string LV8702 = "LV8702";

        #endregion Fields

        #region Methods

        /// <summary>
        /// Yields lazily and in declaration order, and each new enumeration starts again from the
        /// first value.
        /// </summary>
        public static IEnumerable<string> GetIdList()
        {
            yield return LV8550;
            yield return LV8550Step;
            yield return LV8714;
            yield return LV8907;
            yield return LV8121;
            yield return LV8702;
        }

        #endregion Methods
    }
}
