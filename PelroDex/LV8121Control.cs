/*
 * LV8121 board page: a row for each API call, eight setting calls sent in the listed order when
 * its tab is selected on a connected port, and chip enable switched off on stop.
 */
using PelroDex.Constants;

namespace PelroDex
{
    /// <summary>
    /// LV8121 board page
    /// </summary>
    class LV8121Control : BoardControl
    {
        #region Constructors

        public LV8121Control()
            : base(Id.LV8121, new LV8121APIClass(), "setChipEnable", "setRotation", "setLimVoltage", "setPolePairs", "SetVoltage", "SetBemfConst", "SetPIParameter", "SetControl")
        {
            AddCallRows();
        }

        #endregion Constructors

        #region Methods

        public override void SetInitialValues()
        {
            // Each value reaches its input through SetValues, e.g. 2.5 goes into a NumericUpDown
            // through Convert.ToDecimal.
            SetValues("setCtlVoltage", 2.5);
            SetValues("setLimVoltage", 5.0);
            SetValues("setPolePairs", 2);
            SetValues("SetVoltage", 12);
            SetValues("SetBemfConst", 24);
            SetValues("SetPIParameter", 0.5, 0.1);
            SetValues("SetSpeed", 1000);
        }

        internal override void StopMotor()
        {
            Send("setChipEnable", 0);
            Logger.WriteLogText(Logger.Type.None, MotorGUIForm.GetString(Resource.MsgStopMotorEnableOff));
        }

        #endregion Methods
    }
}
