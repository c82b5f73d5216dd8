/*
 * LV8907 board page: a row for each API call, nine setting calls sent in the listed order when its
 * tab is selected on a connected port, MotorParameterInit right after SetChipEnable; stopping
 * switches chip enable off.
 */
using PelroDex.Constants;

namespace PelroDex
{
    /// <summary>
    /// LV8907 board page
    /// </summary>
    class LV8907Control : BoardControl
    {
        #region Constructors

        public LV8907Control()
            : base(Id.LV8907, new LV8907APIClass(), "SetChipEnable", "MotorParameterInit", "SetRotation", "SetControl", "SetPolePairs", "SetVoltage", "SetBemfConst", "SetDriveMode", "SetPIParameter")
        {
            AddCallRows();
        }

        #endregion Constructors

        #region Methods

        public override void SetInitialValues()
        {
            // The four values fill the first four inputs in order; each must lie inside its
            // NumericUpDown range, or setting Value throws.
            SetValues("MotorParameterInit", 12, 0.0024, 2, 0);
            SetValues("SetDutyCycle", 50, 20);
            SetValues("SetSpeed", 1000);
            SetValues("SetPolePairs", 2);
            SetValues("SetVoltage", 12);
            SetValues("SetBemfConst", 24);
            SetValues("SetPIParameter", 0.5, 0.1);
        }

        internal override void StopMotor()
        {
            Send("SetChipEnable", 0);
            Logger.WriteLogText(Logger.Type.None, MotorGUIForm.GetString(Resource.MsgStopMotorEnableOff));
        }

        #endregion Methods
    }
}
