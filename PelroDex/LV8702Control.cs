/*
 * LV8702 board page: a row for each API call, seven setting calls sent in the listed order when
 * its tab is selected on a connected port, and chip enable switched off on stop.
 */
using System.ComponentModel.DataAnnotations;
using PelroDex.Constants;

namespace PelroDex
{
    /// <summary>
    /// LV8702 board page
    /// </summary>
    class LV8702Control : BoardControl
    {
        #region Enums

        public enum Direction
        {
            [Display(Name = "CW")]
            CW = 0,
            [Display(Name = "CCW")]
            CCW = 1,
        }

        /// <summary>
        /// Values 0 to 4 in declared order; Full reaches its input as 0.
        /// </summary>
        public enum Excitation
        {
            [Display(Name = "Full step")]
            Full = 0,
            [Display(Name = "Half step")]
            Half = 1,
            [Display(Name = "Quarter step")]
            Quarter = 2,
            [Display(Name = "1/8 step")]
            Eighth = 3,
            [Display(Name = "1/16 step")]
            Sixteenth = 4,
        }

        public enum Pin
        {
            [Display(Name = "A0")]
            A0 = 0,
            [Display(Name = "A1")]
            A1 = 1,
            [Display(Name = "A2")]
            A2 = 2,
            [Display(Name = "A3")]
            A3 = 3,
            [Display(Name = "A4")]
            A4 = 4,
            [Display(Name = "A5")]
            A5 = 5,
        }

        #endregion Enums

        #region Constructors

        public LV8702Control()
            : base(Id.LV8702, new LV8702APIClass(), "SetChipEnable", "SetStepAngle", "SetVrefVoltage", "SetClock", "SetFreqTime", "EnvSet", "SetEfficiency")
        {
            AddCallRows();
        }

        #endregion Constructors

        #region Methods

        public override void SetInitialValues()
        {
            SetValues("SetStepAngle", 1.8);
            SetValues("SetVrefVoltage", 1.0);
            SetValues("MotorRotationDeg", 100, 360, Direction.CW, Excitation.Full);
            SetValues("MotorRotationTime", 100, 5, Direction.CW, Excitation.Full);
            SetValues("MotorRotationStep", 100, 200, Direction.CW, Excitation.Full);
            // The two bools need CheckBox inputs, since SetValues casts them with (bool); the
            // numbers go through Convert.ToDecimal.
            SetValues("SetFreqTime", false, 100, false, 500, 1.0);
            SetValues("EnvSet", 12.0, 1.0, 12.0, 1.0);
        }

        internal override void StopMotor()
        {
            // Send converts false to the parameter's type before the call; it still goes out
            // because Disconnect calls this before the port closes.
            Send("SetChipEnable", false);
            Logger.WriteLogText(Logger.Type.None, MotorGUIForm.GetString(Resource.MsgStopMotorEnableOff));
        }

        #endregion Methods
    }
}
