/*
 * Collects string constants whose values match their own names, so each key is written once and a
 * typo becomes a compile error; keys like these are what ResourceUtil.GetString looks up.
 */
namespace PelroDex.Constants
{
    public static class Resource
    {
        #region Fields

        /// <summary>
        /// A lookup matches the value, not the constant name, so renaming a constant is harmless
        /// but changing its value breaks the lookup.
        /// </summary>
        public const string LogDisconnected = "LogDisconnected";
        public const string LogOSLanguage = "LogOSLanguage";
        public const string LogSerialPortNotOpened = "LogSerialPortNotOpened";
        public const string MsgComDisconnected = "MsgComDisconnected";
        public const string MsgComPortConnectionFailed = "MsgComPortConnectionFailed";
        public const string MsgPressStopButton = "MsgPressStopButton";
        public const string MsgSelectComPort = "MsgSelectComPort";
        public const string MsgSelectLogLocation = "MsgSelectLogLocation";
        public const string MsgSelectPWMMode = "MsgSelectPWMMode";
        public const string MsgSerialPortNotOpened = "MsgSerialPortNotOpened";
        public const string MsgStopMotorEnableOff = "MsgStopMotorEnableOff";
        public const string MsgStopMotorOpen = "MsgStopMotorOpen";
        public const string MsgStopMotorFree = "MsgStopMotorFree";
        public const string MsgSelectSequenceID = "MsgSelectSequenceID";
        public const string MsgFormClosing = "MsgFormClosing";
        public const string TTApiTitle = "TTApiTitle";
        /// <summary>
        /// Adding a key here helps only if the same key also exists in each resource file that is
        /// read.
        /// </summary>
        public const string UIClear = "UIClear";
        public const string UIGenerate = "UIGenerate";
        public const string UIConnect = "UIConnect";
        public const string UIDisconnect = "UIDisconnect";
        public const string UILog = "UILog";
        public const string UISave = "UISave";
        public const string UISerialPortSettings = "UISerialPortSettings";

        #endregion Fields
    }
}
