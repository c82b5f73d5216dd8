/*
 * Runs fixed motor test sequences over a serial port. Each public test method gets command frames
 * from an LV8550APIClass instance and writes them with sendCOM, holding each step for 3000 ms.
 * testini must be called first to supply the port and API object, and lv8550WriteLogText must be
 * assigned, because every test calls it without a null check. A test begins with test_initialize
 * to reach a shared baseline, then repeats a pattern: clear a start flag, change one setting, set
 * the flag again. The token is polled only after each wait, and test_stop ends every path.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.IO.Ports;
using PelroDex.Constants;
namespace PelroDex
{
    internal class Scenario
    {
        public string a="TEST1";

        /// <summary>
        /// Every frame is written to this port. testini sets it and nothing here checks it for
        /// null, so testini must run before any test.
        /// </summary>
        SerialPort serialPort;
        /// <summary>
        /// Builds the byte frame for each command; this class only passes the returned arrays to
        /// sendCOM.
        /// </summary>
        LV8550APIClass api;
        /// <summary>
        /// Takes the three banner lines of each step, always with Logger.Type.None; the owner has
        /// to assign it before a test starts.
        /// </summary>
        internal Action<Logger.Type, string> lv8550WriteLogText;
        /// <summary>
        /// test_stop clears this at the end of every test, whether the test completes or is
        /// cancelled; nothing in this class sets it to true.
        /// </summary>
        public bool testflag=false;
        //イベントを追加
        public event EventHandler Endevent;
        public Scenario()
        {
        }

        /// <summary>
        /// Shared by all instances and created when the class is first used; the tests write
        /// through lv8550WriteLogText, not through this instance.
        /// </summary>
        static Logger Logs = new Logger(Id.LV8550) { Dock = DockStyle.Fill };

        /// <summary>
        /// Only stores the port and API object for the tests; it neither opens the port nor sends
        /// any frame.
        /// </summary>
        public void testini(SerialPort sp, LV8550APIClass api8550, Logger reservedLogger)
        {
            serialPort = sp;
            api = api8550;
            
        }

        /// <summary>
        /// Sends seven frames that give both channels one baseline: frequency index 2 (the tests
        /// log it as 977 Hz), mode 0 (logged as Forward-Stanby), duty 50 on both, and both start
        /// flags cleared. Tests whose first step logs 977 Hz, Duty50, Forward-Stanby depend on this
        /// and only set a start flag. With sendCOM's pause, it takes at least 7 ms.
        /// </summary>
        private void test_initialize()
        {
            sendCOM(api.SetPWMFreq(2));
            sendCOM(api.SetPWMMode(0, 0));
            sendCOM(api.SetPWMMode(1, 0));
            sendCOM(api.SetDuty(0, 50));
            sendCOM(api.SetDuty(1, 50));
            // The start flags are sent last, so this routine never leaves a channel started.
            sendCOM(api.SetStartFlag(0, 0));
            sendCOM(api.SetStartFlag(1, 0));

        }
        /// <summary>
        /// The shared ending: it sets both channels to mode 4, clears both start flags, clears
        /// testflag and raises Endevent. Every caller runs it before its completion or cancellation
        /// dialog, so the motors are already stopped and listeners notified while the modal box is
        /// open.
        /// </summary>
        private void test_stop()
        {
            sendCOM(api.SetPWMMode(0, 4));
            sendCOM(api.SetPWMMode(1, 4));
            sendCOM(api.SetStartFlag(0, 0));
            sendCOM(api.SetStartFlag(1, 0));
            testflag = false;
            // Invoked without a null check, so a test reaching this point with no subscriber
            // throws a NullReferenceException.
            Endevent(null, null);
        }

        /// <summary>
        /// Runs Motor1 (channel 0) through frequency indexes 0 to 4, which the log lines pair with
        /// 62500, 7813, 977, 244 and 61 Hz, holding each for 3000 ms, about 15 s in all. As async
        /// void, it returns to the caller at the first await and the rest runs as continuations, so
        /// the caller cannot catch its exceptions or await its end.
        /// </summary>
        public async void test1(System.Threading.CancellationToken token)
        {
            test_initialize();
            // test_initialize leaves index 2 in place, so index 0 is sent here before the first
            // start.
            sendCOM(api.SetPWMFreq(0));
            sendCOM(api.SetStartFlag(0, 1));

            // Writes the text directly, encoded with the port's Encoding and outside the API's
            // frame format, right after Motor1 is started.
            serialPort.Write("TEST1");
            
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 62500[Hz], Duty50, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            // The hold time for a step. The token is not checked during the wait, so a cancel
            // request can take up to about 3 s to take effect.
            await Task.Delay(3000);
            // The flag is cleared before the token check, so the motor is stopped between steps
            // even when the test goes on.
            sendCOM(api.SetStartFlag(0, 0));
            // On cancellation, test_stop runs, the interruption dialog is shown and the remaining
            // steps are skipped.
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetPWMFreq(1));
            sendCOM(api.SetStartFlag(0, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 7813[Hz], Duty50, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(0, 0));
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetPWMFreq(2));
            sendCOM(api.SetStartFlag(0, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 977[Hz], Duty50, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(0, 0));
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetPWMFreq(3));
            sendCOM(api.SetStartFlag(0, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 244[Hz], Duty50, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(0, 0));
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetPWMFreq(4));
            sendCOM(api.SetStartFlag(0, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 61[Hz], Duty50, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            // The last step is not stopped here; in both branches, test_stop clears both start
            // flags.
            await Task.Delay(3000);
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            test_stop();
            
            MessageBox.Show("テストシナリオが完了しました。");
        }

        /// <summary>
        /// Runs the same frequency sweep as test1 on Motor2 (channel 1), without the raw text
        /// write.
        /// </summary>
        public async void test2(System.Threading.CancellationToken token)
        {
            test_initialize();
            sendCOM(api.SetPWMFreq(0));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor2 62500[Hz], Duty50, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(1, 0));
            if (token.IsCancellationRequested) { test_stop();; MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetPWMFreq(1));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor2 7813[Hz], Duty50, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(1, 0));
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetPWMFreq(2));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor2 977[Hz], Duty50, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(1, 0));
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetPWMFreq(3));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor2 244[Hz], Duty50, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetPWMFreq(4));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor2 61[Hz], Duty50, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            // After the final wait, this test does no token check, so a cancel during the last 3 s
            // still ends with the completion dialog.
            sendCOM(api.SetStartFlag(1, 0));
            test_stop();
            MessageBox.Show("テストシナリオが完了しました。");
        }
        /// <summary>
        /// Holds Motor1 at the baseline frequency and duty and steps its mode from 0 to 3. The log
        /// lines pair these with Forward-Stanby, Forward-Brake, Reverse-Stanby and Reverse-Brake.
        /// </summary>
        public async void test3(System.Threading.CancellationToken token)
        {
            test_initialize();
            // No frequency or duty frame is sent; the first step runs entirely on the baseline
            // from test_initialize.
            sendCOM(api.SetStartFlag(0, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 977[Hz], Duty50, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(0, 0));
            if (token.IsCancellationRequested) { test_stop();; MessageBox.Show("テストシナリオを中断しました。"); return; }
            // Each mode change is sent while channel 0's start flag is cleared, and then the flag
            // is set again.
            sendCOM(api.SetPWMMode(0, 1));
            sendCOM(api.SetStartFlag(0, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 977[Hz], Duty50, Forward-Brake");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(0, 0));
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetPWMMode(0, 2));
            sendCOM(api.SetStartFlag(0, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 977[Hz], Duty50, Reverse-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(0, 0));
            if (token.IsCancellationRequested) { test_stop();; MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetPWMMode(0, 3));
            sendCOM(api.SetStartFlag(0, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 977[Hz], Duty50, Reverse-Brake");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。");return; }
            test_stop();
            MessageBox.Show("テストシナリオが完了しました。");
        }
        /// <summary>
        /// Runs test3's mode sweep (modes 0 to 3 at index 2 and duty 50) on Motor2 (channel 1).
        /// </summary>
        public async void test4(System.Threading.CancellationToken token)
        {
            test_initialize();
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor2 977[Hz], Duty50, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(1, 0));
            if (token.IsCancellationRequested) { test_stop();; MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetPWMMode(1, 1));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor2 977[Hz], Duty50, Forward-Brake");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(1, 0));
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetPWMMode(1, 2));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor2 977[Hz], Duty50, Reverse-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(1, 0));
            if (token.IsCancellationRequested) { test_stop();; MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetPWMMode(1, 3));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor2 977[Hz], Duty50, Reverse-Brake");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            test_stop();
            MessageBox.Show("テストシナリオが完了しました。");
        }
        /// <summary>
        /// Steps Motor1's duty through 50 (from the baseline), 0, 75 and 100, at index 2 and mode
        /// 0.
        /// </summary>
        public async void test5(System.Threading.CancellationToken token)
        {
            test_initialize();
            sendCOM(api.SetStartFlag(0, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 977[Hz], Duty50, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(0, 0));
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            // An extra 20 ms pause after stopping, only before the first duty change; the later
            // duty steps follow the stop without it.
            await Task.Delay(20);
            // Duty 0 is sent as it stands and the channel is still started; the log records the
            // step as Duty0.
            sendCOM(api.SetDuty(0, 0));
            sendCOM(api.SetStartFlag(0, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 977[Hz], Duty0, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(0, 0));
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetDuty(0, 75));
            sendCOM(api.SetStartFlag(0, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 977[Hz], Duty75, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(0, 0));
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetDuty(0, 100));
            sendCOM(api.SetStartFlag(0, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 977[Hz], Duty100, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            test_stop();
            MessageBox.Show("テストシナリオが完了しました。");

        }
        /// <summary>
        /// Runs test5's duty sweep on Motor2 (channel 1), without the extra 20 ms pause.
        /// </summary>
        public async void test6(System.Threading.CancellationToken token)
        {
            test_initialize();
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor2 977[Hz], Duty50, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(1, 0));
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetDuty(1, 0));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor2 977[Hz], Duty0, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(1, 0));
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetDuty(1, 75));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor2 977[Hz], Duty75, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(1, 0));
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetDuty(1, 100));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor2 977[Hz], Duty100, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            test_stop();
            MessageBox.Show("テストシナリオが完了しました。");
        }
        /// <summary>
        /// Runs the duty sweep 50, 0, 75, 100 on Motor1 with mode 3 (logged as Reverse-Brake) for
        /// the whole test.
        /// </summary>
        public async void test7(System.Threading.CancellationToken token)
        {
            test_initialize();
            // Mode 3 is sent once, before the first start; no later step changes the mode, so it
            // holds for every duty step.
            sendCOM(api.SetPWMMode(0, 3));
            sendCOM(api.SetStartFlag(0, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 977[Hz], Duty50, Reverse-Brake");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(0, 0));
            if (token.IsCancellationRequested) { test_stop();; MessageBox.Show("テストシナリオを中断しました。"); return; }
            // The same extra 20 ms pause as in test5, only before the first duty change.
            await Task.Delay(20);
            sendCOM(api.SetDuty(0, 0));
            sendCOM(api.SetStartFlag(0, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 977[Hz], Duty0, Reverse-Brake");
            lv8550WriteLogText(Logger.Type.None, "====================================");

            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(0, 0));
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetDuty(0, 75));
            sendCOM(api.SetStartFlag(0, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 977[Hz], Duty75, Reverse-Brake");
            lv8550WriteLogText(Logger.Type.None, "====================================");

            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(0, 0));
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetDuty(0, 100));
            sendCOM(api.SetStartFlag(0, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 977[Hz], Duty100, Reverse-Brake");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            test_stop();
            MessageBox.Show("テストシナリオが完了しました。");
        }
        /// <summary>
        /// Runs test7's sequence on Motor2 (channel 1): mode 3 throughout, duty 50, 0, 75, 100,
        /// with no 20 ms pause.
        /// </summary>
        public async void test8(System.Threading.CancellationToken token)
        {
            test_initialize();
            sendCOM(api.SetPWMMode(1, 3));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor2 977[Hz], Duty50, Reverse-Brake");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(1, 0));
            if (token.IsCancellationRequested) { test_stop();; MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetDuty(1, 0));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor2 977[Hz], Duty0, Reverse-Brake");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            sendCOM(api.SetStartFlag(1, 0));
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetDuty(1, 75));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor2 977[Hz], Duty75, Reverse-Brake");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);

            sendCOM(api.SetStartFlag(1, 0));
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetDuty(1, 100));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor2 977[Hz], Duty100, Reverse-Brake");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            test_stop();
            MessageBox.Show("テストシナリオが完了しました。");

        }
        /// <summary>
        /// Drives both channels together for three steps: the baseline on both; then index 0 with a
        /// different mode and duty per motor; then index 4 with new modes and duties. SetPWMFreq
        /// takes no channel argument, and each step logs the same frequency for both motors.
        /// </summary>
        public async void test9(System.Threading.CancellationToken token)
        {
            test_initialize();
            sendCOM(api.SetStartFlag(0, 1));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 977[Hz], Duty50, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "Motor2 977[Hz], Duty50, Forward-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            // Here the token is checked before the start flags are cleared; on cancellation,
            // test_stop clears them.
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            // Both flags are cleared before any setting changes and set again only after all six
            // settings are sent, so the two starts are separated by a single sendCOM call.
            sendCOM(api.SetStartFlag(0, 0));
            sendCOM(api.SetStartFlag(1, 0));
            sendCOM(api.SetPWMFreq(0));
            sendCOM(api.SetPWMMode(0, 1));
            sendCOM(api.SetPWMMode(1, 2));
            // Per the log for this step: Motor1 gets duty 20 in mode 1 (Forward-Brake), Motor2
            // gets duty 70 in mode 2 (Reverse-Stanby), both at index 0 (62500 Hz).
            sendCOM(api.SetDuty(0, 20));
            sendCOM(api.SetDuty(1, 70));
            sendCOM(api.SetStartFlag(0, 1));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 62500[Hz], Duty20, Forward-Brake");
            lv8550WriteLogText(Logger.Type.None, "Motor2 62500[Hz], Duty70, Reverse-Stanby");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            sendCOM(api.SetStartFlag(0, 0));
            sendCOM(api.SetStartFlag(1, 0));
            // Per the log, index 4 is 61 Hz; Motor1 moves to mode 3 (Reverse-Brake) at duty 90 and
            // Motor2 to mode 1 (Forward-Brake) at duty 30.
            sendCOM(api.SetPWMFreq(4));
            sendCOM(api.SetPWMMode(0, 3));
            sendCOM(api.SetPWMMode(1, 1));
            sendCOM(api.SetDuty(0, 90));
            sendCOM(api.SetDuty(1, 30));
            sendCOM(api.SetStartFlag(0, 1));
            sendCOM(api.SetStartFlag(1, 1));
            lv8550WriteLogText(Logger.Type.None, "====================================");
            lv8550WriteLogText(Logger.Type.None, "Motor1 61[Hz], Duty90, Reverse-Brake");
            lv8550WriteLogText(Logger.Type.None, "Motor2 61[Hz], Duty30, Forward-Brake");
            lv8550WriteLogText(Logger.Type.None, "====================================");
            await Task.Delay(3000);
            if (token.IsCancellationRequested) { test_stop(); MessageBox.Show("テストシナリオを中断しました。"); return; }
            test_stop();
            MessageBox.Show("テストシナリオが完了しました。");

        }
        /// <summary>
        /// Writes the whole frame in one call and then returns. A null frame throws at send.Length,
        /// and writing to a port that is not open throws InvalidOperationException, which reaches
        /// the test as an unhandled exception.
        /// </summary>
        void sendCOM(byte[] send)
        {
            serialPort.Write(send, 0, send.Length);
            // Blocks the calling thread for at least 1 ms so that consecutive frames are spaced
            // apart. It uses Thread.Sleep rather than await, so when a test runs on the UI thread
            // the UI is blocked for each pause.
            Thread.Sleep(1);

        }
        
    }
}
