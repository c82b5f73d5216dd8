/*
 * Drives each board page without a window and checks the exact calls and frames it sends. Page
 * builds a page with its own log and starting values. Sent swaps the page's Sender for a recorder
 * that stores each send as the call text followed by its frame in dashed hex. Click fills one
 * button row's inputs and then presses that button through Sent. Each test compares the recorded
 * lines, in order, for initial settings, button clicks and StopMotor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Common.Utils;
using PelroDex;
using PelroDex.Constants;
using Xunit;

namespace MotorControlTool.Tests
{
    public class BoardPageTests
    {
        /// <summary>
        /// Creates a page of type T, gives it a Logger keyed by the page's own BoardId, then fills
        /// its inputs with starting values, so every test begins from the same settings.
        /// </summary>
        private static T Page<T>() where T : BoardControl, new()
        {
            var page = new T();
            page.Logger = new Logger(page.BoardId);
            page.SetInitialValues();
            return page;
        }

        /// <summary>
        /// What the page sends through the main window's send path: the call and its frame
        /// </summary>
        private static List<string> Sent(BoardControl page, Action action)
        {
            var sent = new List<string>();
            // The recorder is installed before the action runs, so only sends made from then on
            // land in the returned list. The list stays live, so a recorder installed with an
            // empty action keeps collecting later sends; the sequence test relies on this. The
            // lock guards the list when sends come from another thread, and the logger argument is
            // ignored.
            page.Sender = (logger, call, frame) => { lock (sent) sent.Add(call + " " + BitConverter.ToString(frame)); };
            action();
            return sent;
        }

        /// <summary>
        /// Sets the inputs of a call's row and presses its button
        /// </summary>
        private static List<string> Click(BoardControl page, string name, params object[] values)
        {
            // First takes the earliest matching button in Descendants' pre-order, so where several
            // rows share a text the first row wins; in the DC test, Start therefore sends only
            // motor 0's flag.
            Button button = LoggerTests.Descendants(page).OfType<Button>().First(b => b.Text == name);
            // A row's inputs are the button's siblings other than labels, in Controls order, and
            // values match them by position; passing more values than inputs throws
            // IndexOutOfRangeException.
            Control[] inputs = button.Parent.Controls.Cast<Control>().Where(c => c != button && !(c is Label)).ToArray();
            for (int i = 0; i < values.Length; i++)
            {
                // A NumericUpDown takes the value as decimal, so 50.5 keeps its fraction, and a
                // value outside its range throws ArgumentOutOfRangeException. A CheckBox takes a
                // bool, and any other input must be a ComboBox taking an int index, or the cast
                // throws.
                if (inputs[i] is NumericUpDown number) number.Value = Convert.ToDecimal(values[i]);
                else if (inputs[i] is CheckBox check) check.Checked = (bool)values[i];
                else ((ComboBox)inputs[i]).SelectedIndex = (int)values[i];
            }
            // Inputs are set before Sent installs the recorder, so only what the click itself
            // sends is returned.
            return Sent(page, button.PerformClick);
        }

        [Fact]
        public void DcPageSendsItsSettingsOnlyForItsTabAndOpensBothMotorsBeforeClosing()
        {
            var page = Page<LV8550Control>();
            // Asked for the LV8702 board's settings, the LV8550 page sends nothing. With its own
            // Id it sends frequency, both modes, both duties and both start flags, motor 0 before
            // motor 1 in each pair; duty 50 appears as byte 32, which is 50 in hex.
            Assert.Empty(Sent(page, () => page.SendInitialValues(Id.LV8702)));
            Assert.Equal(new[] { "SetPWMFreq(2) 67-02", "SetPWMMode(0, 0) 44-00-00", "SetPWMMode(1, 0) 44-01-00", "SetDuty(0, 50) 41-00-32",
                "SetDuty(1, 50) 41-01-32", "SetStartFlag(0, 0) 68-00-00", "SetStartFlag(1, 0) 68-01-00" }, Sent(page, () => page.SendInitialValues(Id.LV8550)));
            Assert.Equal(new[] { "SetStartFlag(0, 1) 68-00-01" }, Click(page, "Start"));
            // StopMotor goes motor by motor, sending mode 4 and then start flag 0, and logs the
            // stop message as the last line.
            Assert.Equal(new[] { "SetPWMMode(0, 4) 44-00-04", "SetStartFlag(0, 0) 68-00-00", "SetPWMMode(1, 4) 44-01-04", "SetStartFlag(1, 0) 68-01-00" }, Sent(page, page.StopMotor));
            Assert.EndsWith("PWM mode set to Open to stop the motors." + Environment.NewLine, page.Logger.LogText);
        }

        [Fact]
        public void SequenceFromXmlSendsTheCheckedStepsOfEachMotorInOrderThenStopsBoth()
        {
            // Ten steps per motor: motor1 checks steps 0 and 2, and motor2 checks only step 0.
            // Entries under motor1 appear as calls on index 0, and those under motor2 on index 1.
            string xml = @"<SeqTestData>
  <motor1Duty><int>10</int><int>20</int><int>30</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int></motor1Duty>
  <motor1Check><boolean>true</boolean><boolean>false</boolean><boolean>true</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean></motor1Check>
  <motor1Mode><int>1</int><int>2</int><int>3</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int></motor1Mode>
  <motor1Interval><int>1</int><int>1</int><int>1</int><int>1</int><int>1</int><int>1</int><int>1</int><int>1</int><int>1</int><int>1</int></motor1Interval>
  <motor2Duty><int>70</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int></motor2Duty>
  <motor2Check><boolean>true</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean></motor2Check>
  <motor2Mode><int>2</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int></motor2Mode>
  <motor2Interval><int>1</int><int>1</int><int>1</int><int>1</int><int>1</int><int>1</int><int>1</int><int>1</int><int>1</int><int>1</int></motor2Interval>
</SeqTestData>";
            var page = Page<LV8550Control>();
            List<string> sent = Sent(page, () => { });
            // Wait blocks until the whole sequence, final stops included, has been sent.
            Task.Run(() => page.RunSequence(XmlUtil.Deserialize<SeqTestData>(xml), CancellationToken.None)).Wait();
            // The last two sends are the final stops, and they also contain a motor index, so they
            // are cut off first. Each line keeps its first two space-separated parts, so
            // SetPWMMode(0, 1) 44-00-01 rejoins as SetPWMMode(0, 1). The unchecked step, with duty
            // 20 and mode 2, must not appear.
            Assert.Equal(new[] { "SetPWMMode(0, 1)", "SetDuty(0, 10)", "SetStartFlag(0, 1)", "SetPWMMode(0, 3)", "SetDuty(0, 30)", "SetStartFlag(0, 1)" },
                sent.Take(sent.Count - 2).Select(s => s.Split(' ')[0] + " " + s.Split(' ')[1]).Where(s => s.Contains("(0,")));
            // Motor 1's first three calls are its one checked step; duty 70 appears as 46.
            Assert.Equal(new[] { "SetPWMMode(1, 2) 44-01-02", "SetDuty(1, 70) 41-01-46", "SetStartFlag(1, 1) 68-01-01" }, sent.Where(s => s.Contains("(1,")).Take(3));
            Assert.Equal(new[] { "SetStartFlag(0, 0) 68-00-00", "SetStartFlag(1, 0) 68-01-00" }, sent.Skip(sent.Count - 2));
        }

        [Fact]
        public void StepPageRotationFramesCarrySpeedAmountDirectionAndExcitation()
        {
            var page = Page<LV8550StepControl>();
            // Step angle 1.8 appears as B4, which is 180.
            Assert.Equal(new[] { "SetStepAngle(1.8) 69-B4-00-00-00" }, Sent(page, () => page.SendInitialValues(Id.LV8550Step)));
            // Multi-byte values come low byte first: the first value, 100, appears as E8-03, which
            // is 1000.
            Assert.Equal(new[] { "MotorRotationDeg(100, 360, 1, 1) 6A-E8-03-A0-8C-00-00-01-01" }, Click(page, "MotorRotationDeg", 100, 360, 1, 1));
            Assert.Equal(new[] { "MotorRotationTime(50.5, 2.5, 0, 1) 6B-F9-01-19-00-00-01" }, Click(page, "MotorRotationTime", 50.5, 2.5, 0, 1));
            Assert.Equal(new[] { "MotorRotationStep(100, 200, 1, 0) 6C-E8-03-D0-07-00-00-01-00" }, Click(page, "MotorRotationStep", 100, 200, 1, 0));
            // Stopping this page is a one-byte call with no arguments.
            Assert.Equal(new[] { "MotorRotationFree() 6F" }, Sent(page, page.StopMotor));
        }

        [Fact]
        public void LV8702PageSendsSettingsAndRotationFrames()
        {
            var page = Page<LV8702Control>();
            // The page's seven initial settings go out in this fixed order.
            Assert.Equal(new[] { "SetChipEnable(0) 41-00", "SetStepAngle(1.8) 46-B4-00-00-00", "SetVrefVoltage(1) 45-64-00", "SetClock(0) 62-00",
                "SetFreqTime(0, 100, 0, 500, 1) 63-00-64-00-00-F4-01-0A", "EnvSet(12, 1, 12, 1) 44-78-00-0A-00-78-00-0A-00", "SetEfficiency(0, 0, 0) 61-00-00-00" },
                Sent(page, () => page.SendInitialValues(Id.LV8702)));
            Assert.Equal(new[] { "MotorRotationDeg(100, 360, 1, 4) 51-E8-03-A0-8C-00-00-01-04" }, Click(page, "MotorRotationDeg", 100, 360, 1, 4));
            Assert.Equal(new[] { "MotorRotationTime(100, 5, 0, 2) 52-E8-03-05-00-00-02" }, Click(page, "MotorRotationTime", 100, 5, 0, 2));
            Assert.Equal(new[] { "MotorRotationStep(100, 300, 1, 3) 53-E8-03-2C-01-00-00-01-03" }, Click(page, "MotorRotationStep", 100, 300, 1, 3));
            Assert.Equal(new[] { "ReadAdc(5) 64-05" }, Click(page, "ReadAdc", 5));
            // A CheckBox input sends its state as 1 when checked.
            Assert.Equal(new[] { "SetChipEnable(1) 41-01" }, Click(page, "SetChipEnable", true));
            Assert.Equal(new[] { "SetChipEnable(0) 41-00" }, Sent(page, page.StopMotor));
        }

        [Fact]
        public void LV8907PageFramesArePackedLittleEndianWithAChecksum()
        {
            var page = Page<LV8907Control>();
            List<string> settings = Sent(page, () => page.SendInitialValues(Id.LV8907));
            // Only the call names up to the opening parenthesis are compared, which pins the order
            // of the nine settings.
            Assert.Equal(new[] { "SetChipEnable", "MotorParameterInit", "SetRotation", "SetControl", "SetPolePairs", "SetVoltage", "SetBemfConst", "SetDriveMode", "SetPIParameter" },
                settings.Select(s => s.Substring(0, s.IndexOf('('))));
            Assert.Contains("SetPIParameter(0.5, 0.1) 51-0B-F4-01-64-00-00-00-00-00-B5", settings);
            // Every frame on this page is eleven bytes with 0B second; the value 1000 appears as
            // E8-03, low byte first, followed by zeros up to the last byte.
            Assert.Equal(new[] { "SetSpeed(1000) 45-0B-E8-03-00-00-00-00-00-00-3B" }, Click(page, "SetSpeed", 1000));
            Assert.Equal(new[] { "SetRegister(18, 3, 255, 1) 13-0B-12-03-FF-01-00-00-00-00-33" }, Click(page, "SetRegister", 18, 3, 255, 1));
            Assert.Equal(new[] { "SetChipEnable(0) 04-0B-00-00-00-00-00-00-00-00-0F" }, Sent(page, page.StopMotor));
        }

        [Fact]
        public void LV8121PageSendsItsSettingsAndScaledValues()
        {
            var page = Page<LV8121Control>();
            // Names keep their mixed case, and the expected strings must match it exactly. Some
            // values are scaled: setLimVoltage(5) sends 32, which is 50.
            Assert.Equal(new[] { "setChipEnable(0) 43-00", "setRotation(0) 44-00", "setLimVoltage(5) 42-32", "setPolePairs(2) 46-02", "SetVoltage(12) 49-0C",
                "SetBemfConst(24) 4A-18-00", "SetPIParameter(0.5, 0.1) 47-32-00-0A-00", "SetControl(0) 4B-00" }, Sent(page, () => page.SendInitialValues(Id.LV8121)));
            Assert.Equal(new[] { "SetSpeed(1000) 48-E8-03" }, Click(page, "SetSpeed", 1000));
            // The same scaling applies here: 2.5 sends 19, which is 25.
            Assert.Equal(new[] { "setCtlVoltage(2.5) 41-19" }, Click(page, "setCtlVoltage", 2.5));
        }
    }
}
