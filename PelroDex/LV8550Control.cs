/*
 * Drives the two DC motors of one board by hand, runs one of nine scenario tests through Scenario,
 * and plays a sequence loaded from XML on both motors at once. Every frame goes out through the
 * base Send, so the main window logs each call and writes it. Scenario's test flag and seqRunning
 * feed Busy, which makes the base command buttons refuse clicks; the test and sequence Stop
 * buttons are plain buttons, so they still work then. SetInitialValues hands Port and Logger to
 * Scenario, so both must be set first.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Common.Utils;
using PelroDex.Constants;

namespace PelroDex
{
    /// <summary>
    /// LV8548DC board page: both DC motors, scenario tests 1 to 9, sequence test from XML
    /// </summary>
    class LV8550Control : BoardControl
    {
        #region Fields

        /// <summary>
        /// The position in this list, not its text, is sent as selectNo; SetInitialValues picks
        /// index 2, the 977 Hz entry.
        /// </summary>
        private static readonly string[] pwmFreqs = { "62500 Hz", "7813 Hz", "977 Hz", "244 Hz", "61 Hz" };
        /// <summary>
        /// Index 4, Open, is the mode StopMotor sends to both motors.
        /// </summary>
        private static readonly string[] pwmModes = { "Forward-Standby", "Forward-Brake", "Reverse-Standby", "Reverse-Brake", "Open" };

        private readonly ComboBox freqCombo = CreateCombo(pwmFreqs);
        private readonly ComboBox[] modeCombos = { CreateCombo(pwmModes), CreateCombo(pwmModes) };
        private readonly NumericUpDown[] dutyInputs = { new NumericUpDown { Width = 60 }, new NumericUpDown { Width = 60 } };
        /// <summary>
        /// Entry i runs Scenario method test(i+1), e.g. index 0 runs test1.
        /// </summary>
        private readonly ComboBox testCombo = CreateCombo(Enumerable.Range(1, 9).Select(i => "Test " + i).ToArray());
        private readonly Button testStartButton;
        private readonly Label seqLabel = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
        private readonly Scenario scenario = new Scenario();
        private CancellationTokenSource testCancel;
        private CancellationTokenSource seqCancel;
        private SeqTestData seqData;
        private bool seqRunning;

        #endregion Fields

        #region Properties

        /// <summary>
        /// True while a scenario test or a sequence runs; form closing also waits on it.
        /// </summary>
        internal override bool Busy => scenario.testflag || seqRunning;

        #endregion Properties

        #region Constructors

        public LV8550Control()
            : base(Id.LV8550, new LV8550APIClass())
        {
            AddRow(AddButton("SetPWMFreq", "SetPWMFreq(selectNo)", () => Send("SetPWMFreq", freqCombo.SelectedIndex)), freqCombo);
            for (int motorNo = 0; motorNo < 2; motorNo++)
            {
                // A for loop has one variable shared by every lambda, so without this copy each
                // button would use motor number 2 after the loop and index past the two-element
                // arrays.
                int m = motorNo;
                AddRow(new Label { Text = "Motor" + (m + 1), AutoSize = true, Anchor = AnchorStyles.Left },
                    AddButton("SetDuty", "SetDuty(motorNo, duty)", () => Send("SetDuty", m, dutyInputs[m].Value)), dutyInputs[m],
                    AddButton("SetPWMMode", "SetPWMMode(motorNo, mode)", () => Send("SetPWMMode", m, modeCombos[m].SelectedIndex)), modeCombos[m],
                    AddButton("Start", "SetStartFlag(motorNo, 1)", () => StartMotor(m)),
                    AddButton("Stop", "SetStartFlag(motorNo, 0)", () => Send("SetStartFlag", m, 0)));
            }
            // A plain Button, not AddButton, so it still cancels while Busy blocks the other
            // buttons.
            var testStopButton = new Button { Text = "Stop", AutoSize = true };
            // Assigned here rather than in a field initializer because it takes the instance
            // method StartTest, which an initializer cannot reach.
            testStartButton = AddButton("Start", "test1 .. test9", StartTest);
            testStopButton.Click += (s, e) => testCancel?.Cancel();
            // Re-enables Start once the scenario signals its end; StartTest disables it.
            scenario.Endevent += (s, e) => testStartButton.Enabled = true;
            AddRow(testCombo, testStartButton, testStopButton);
            var seqStopButton = new Button { Text = "Stop", AutoSize = true };
            seqStopButton.Click += (s, e) => seqCancel?.Cancel();
            AddRow(AddButton("Load", "XML", LoadSequence), AddButton("Start", "SetPWMMode, SetDuty, SetStartFlag", StartSequence), seqStopButton, seqLabel);
        }

        #endregion Constructors

        #region Methods

        public override void SetInitialValues()
        {
            // Needs Port and Logger, which the main window sets before calling this.
            scenario.testini(Port, (LV8550APIClass)api, Logger);
            scenario.lv8550WriteLogText = Logger.WriteLogText;
            freqCombo.SelectedIndex = 2;
            for (int m = 0; m < 2; m++)
            {
                modeCombos[m].SelectedIndex = 0;
                dutyInputs[m].Value = 50;
            }
        }

        public override void SendInitialValues(string selectTab)
        {
            if (selectTab == BoardId)
            {
                // No setting calls were passed to the base, so this override sends the state
                // itself: frequency, modes, duties, then start flag 0, so both motors stay stopped
                // after connecting or switching tabs.
                Send("SetPWMFreq", freqCombo.SelectedIndex);
                for (int m = 0; m < 2; m++) Send("SetPWMMode", m, modeCombos[m].SelectedIndex);
                for (int m = 0; m < 2; m++) Send("SetDuty", m, dutyInputs[m].Value);
                for (int m = 0; m < 2; m++) Send("SetStartFlag", m, 0);
            }
        }

        internal override void StopMotor()
        {
            for (int m = 0; m < 2; m++)
            {
                Send("SetPWMMode", m, 4);
                Send("SetStartFlag", m, 0);
            }
            Logger.WriteLogText(Logger.Type.None, MotorGUIForm.GetString(Resource.MsgStopMotorOpen));
        }

        /// <summary>
        /// Runs a sequence test: both motors side by side, each through its checked steps
        /// </summary>
        internal async Task RunSequence(SeqTestData data, CancellationToken token)
        {
            seqRunning = true;
            // The two motor loops interleave at their awaits; the stop flags go out only after
            // both end, whether they finished or were cancelled.
            await Task.WhenAll(RunMotor(0, data.motor1Mode, data.motor1Duty, data.motor1Check, data.motor1Interval, data.motor1Loop, token),
                RunMotor(1, data.motor2Mode, data.motor2Duty, data.motor2Check, data.motor2Interval, data.motor2Loop, token));
            Send("SetStartFlag", 0, 0);
            Send("SetStartFlag", 1, 0);
            seqRunning = false;
        }

        private async Task RunMotor(int motorNo, int[] mode, int[] duty, bool[] check, int[] interval, bool loop, CancellationToken token)
        {
            do
            {
                // Steps 0 to 9, so each array must hold at least ten entries; a cancel skips the
                // remaining steps.
                for (int i = 0; i < SeqTest.AllSeqCount && !token.IsCancellationRequested; i++)
                {
                    if (check[i])
                    {
                        Send("SetPWMMode", motorNo, mode[i]);
                        Send("SetDuty", motorNo, duty[i]);
                        Send("SetStartFlag", motorNo, 1);
                        // The empty continuation turns a cancelled delay into a normal completion,
                        // so Stop ends the wait without an exception and the loop then sees the
                        // token. E.g. interval[i] = 500 holds that step for 500 ms.
                        await Task.Delay(interval[i], token).ContinueWith(t => { });
                    }
                }
            } while (loop && check.Contains(true) && !token.IsCancellationRequested);
        }

        private void StartMotor(int motorNo)
        {
            // SelectedIndex is -1 when no mode is chosen.
            if (modeCombos[motorNo].SelectedIndex < 0)
            {
                MessageBox.Show(MotorGUIForm.GetString(Resource.MsgSelectPWMMode));
                return;
            }
            Send("SetStartFlag", motorNo, 1);
        }

        private void StartTest()
        {
            if (testCombo.SelectedIndex < 0)
            {
                MessageBox.Show(MotorGUIForm.GetString(Resource.MsgSelectSequenceID));
            }
            else if (PortOpened())
            {
                // A new source for each run, so Stop cancels only the test now running.
                testCancel = new CancellationTokenSource();
                // Set before the test starts so Busy already blocks the command buttons during it.
                scenario.testflag = true;
                testStartButton.Enabled = false;
                typeof(Scenario).GetMethod("test" + (testCombo.SelectedIndex + 1)).Invoke(scenario, new object[] { testCancel.Token });
            }
        }

        private void LoadSequence()
        {
            using (var dialog = new OpenFileDialog { Filter = "XML (*.xml)|*.xml" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    seqData = XmlUtil.Deserialize<SeqTestData>(File.ReadAllText(dialog.FileName));
                    seqLabel.Text = Path.GetFileName(dialog.FileName);
                }
            }
        }

        private async void StartSequence()
        {
            if (seqData == null)
            {
                MessageBox.Show(MotorGUIForm.GetString(Resource.MsgSelectSequenceID));
            }
            else if (PortOpened())
            {
                seqCancel = new CancellationTokenSource();
                // Runs until both motors finish or the sequence Stop button cancels seqCancel.
                await RunSequence(seqData, seqCancel.Token);
            }
        }

        private bool PortOpened()
        {
            if (Port.IsOpen)
            {
                return true;
            }
            MotorGUIForm.ShowNotOpened(Logger);
            return false;
        }

        private static ComboBox CreateCombo(string[] items)
        {
            var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            combo.Items.AddRange(items);
            return combo;
        }

        #endregion Methods
    }
}
