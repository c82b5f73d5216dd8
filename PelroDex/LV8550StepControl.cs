/*
 * Stepper page of the LV8548 step board: a row for each API call, SetStepAngle sent when its tab
 * is selected on a connected port, and the motor freed on stop.
 */
using System.ComponentModel.DataAnnotations;
using PelroDex.Constants;

namespace PelroDex
{
    /// <summary>
    /// LV8548Step board page
    /// </summary>
    class LV8550StepControl : BoardControl
    {
        #region Enums

        /// <summary>
        /// Values 0 and 1; CW from SetInitialValues reaches its input as 0, through Convert.ToInt32
        /// for a combo or Convert.ToDecimal for a number input.
        /// </summary>
        public enum Direction
        {
            [Display(Name = "CW")]
            CW = 0,
            [Display(Name = "CCW")]
            CCW = 1,
        }

        public enum Excitation
        {
            [Display(Name = "Full step")]
            Full = 0,
            [Display(Name = "Half step")]
            Half = 1,
        }

        #endregion Enums

        #region Constructors

        public LV8550StepControl()
            : base(Id.LV8550Step, new LV8550StepAPIClass(), "SetStepAngle")
        {
            AddCallRows();
        }

        #endregion Constructors

        #region Methods

        public override void SetInitialValues()
        {
            SetValues("SetStepAngle", 1.8);
            // Values fill the call's inputs in parameter order: 100, 360, then CW and Full as 0.
            SetValues("MotorRotationDeg", 100, 360, Direction.CW, Excitation.Full);
            SetValues("MotorRotationTime", 100, 5, Direction.CW, Excitation.Full);
            SetValues("MotorRotationStep", 100, 200, Direction.CW, Excitation.Full);
        }

        internal override void StopMotor()
        {
            Send("MotorRotationFree");
            Logger.WriteLogText(Logger.Type.None, MotorGUIForm.GetString(Resource.MsgStopMotorFree));
        }

        #endregion Methods
    }
}
