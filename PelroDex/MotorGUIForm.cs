/*
 * Builds the main window: a bar for port, language and log mode, and a tab for each board id that
 * holds that board's page, if any, and its logger. Pages send through Send, which writes only
 * while connected and logs the call and its hex bytes. Connecting asks for the board id, starts
 * the 500 ms poll and pushes the selected tab's initial values; a poll reply can switch tabs,
 * which resends that board's values. Disconnect stops the selected motor before the port closes,
 * and the disconnecting flag keeps that planned close from showing the lost-connection message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using Common.Enums;
using PelroDex.Constants;
using PelroDex.Utils;

namespace PelroDex
{
    /// <summary>
    /// メイン画面: serial port, display language, log mode, and a tab for each board
    /// </summary>
    class MotorGUIForm : Form
    {
        #region Fields

        private readonly SerialPortExt serialPort = new SerialPortExt { BaudRate = 19200 };
        private readonly MotorAPIClass motorApi = new MotorAPIClass();
        private readonly ComboBox portCombo = new ComboBox { Width = 150 };
        private readonly Button connectButton = new Button { AutoSize = true };
        private readonly ComboBox languageCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox logmodeCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TabControl tabControl = new TabControl { Dock = DockStyle.Fill };
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so PollingTimer_Tick can touch tabs and
        /// loggers directly.
        /// </summary>
        private readonly Timer pollingTimer = new Timer { Interval = 500 };
        /// <summary>
        /// Every id gets a logger; pages holds only the ids that have a board page.
        /// </summary>
        private readonly Dictionary<string, Logger> loggers = new Dictionary<string, Logger>();
        private readonly Dictionary<string, BoardControl> pages = new Dictionary<string, BoardControl>();
        private bool connected;
        /// <summary>
        /// Set just before a planned close so DisconnectEvent skips the lost-connection message;
        /// cleared on the next connect.
        /// </summary>
        private bool disconnecting;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Display language of every text
        /// </summary>
        internal static DisplayLanguage Language { get; private set; }

        private string SelectedId => tabControl.SelectedTab.Name;

        #endregion Properties

        #region Constructors

        public MotorGUIForm()
        {
            Text = "Motor Control Tool";
            Size = new Size(1200, 800);
            var group = new GroupBox { Tag = Resource.UISerialPortSettings, Dock = DockStyle.Top, Height = 60 };
            var settings = new FlowLayoutPanel { Dock = DockStyle.Fill };
            settings.Controls.AddRange(new Control[] { portCombo, connectButton, languageCombo, logmodeCombo });
            group.Controls.Add(settings);
            // The Fill tab control is added before the Top group, so docking lays out the group
            // first and the tabs take the remaining space.
            Controls.Add(tabControl);
            Controls.Add(group);
            portCombo.Items.AddRange(SerialPort.GetPortNames());
            // SetText keeps the key in Tag so ApplyText can retranslate the button.
            SetText(connectButton, Resource.UIConnect);

            foreach (string id in Id.GetIdList())
            {
                var tab = new TabPage(id) { Name = id };
                Logger logger = CreateLogger(id);
                BoardControl page = CreatePage(id);
                loggers[id] = logger;
                // A tab without a page shows only its logger, filling the tab; otherwise the
                // logger takes 450 pixels on the right.
                logger.Dock = page == null ? DockStyle.Fill : DockStyle.Right;
                logger.Width = 450;
                if (page != null)
                {
                    pages[id] = page;
                    // Logger, Sender and Port are set before SetInitialValues, since the LV8550
                    // page hands Port and Logger to its Scenario there.
                    page.Logger = logger;
                    page.Sender = Send;
                    page.Port = serialPort;
                    page.SetInitialValues();
                    tab.Controls.Add(page);
                }
                tab.Controls.Add(logger);
                tabControl.TabPages.Add(tab);
            }

            serialPort.ConnectEvent += SerialPort_ConnectEvent;
            serialPort.DisconnectEvent += SerialPort_DisconnectEvent;
            connectButton.Click += ConnectButton_Click;
            pollingTimer.Tick += PollingTimer_Tick;
            // Switching tabs while connected sends the new board's initial values; only the
            // selected page's override acts on them.
            tabControl.SelectedIndexChanged += (s, e) => { if (connected) SendInitialValues(); };
            FormClosing += MotorGUIForm_FormClosing;

            string os = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            // A ja UI language picks Japanese, zh picks Chinese, and any other picks OS_Default.
            ComboBoxUtil.SetEnumDataSource<DisplayLanguage>(languageCombo, (int)(os == "ja" ? DisplayLanguage.Japanese : os == "zh" ? DisplayLanguage.Chinese : DisplayLanguage.OS_Default));
            ComboBoxUtil.SetEnumDataSource<DisplayLogmode>(logmodeCombo, 0);
            // The handlers are attached after the data sources are set, so filling the combos runs
            // neither; ApplyLanguage is called once below.
            languageCombo.SelectedIndexChanged += (s, e) => ApplyLanguage();
            // Every logger shares one log mode, which WriteLogText uses to drop lines.
            logmodeCombo.SelectedIndexChanged += (s, e) => { foreach (Logger logger in loggers.Values) logger.Logmode = (DisplayLogmode)logmodeCombo.SelectedValue; };
            ApplyLanguage();
            // Goes to the first tab's logger, the tab selected at startup.
            loggers[SelectedId].WriteLogText(Logger.Type.None, GetString(Resource.LogOSLanguage) + " " + languageCombo.Text);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Text of a resource key in the display language
        /// </summary>
        internal static string GetString(string key)
        {
            return ResourceUtil.GetString(key, Language);
        }

        /// <summary>
        /// Send path of every page: writes the frame, and logs the call and its bytes
        /// </summary>
        internal void Send(Logger logger, string call, byte[] frame)
        {
            // Pages call this even when the port is closed; this check logs and shows the message
            // instead of writing.
            if (!connected)
            {
                ShowNotOpened(logger);
                return;
            }
            logger.WriteLogText(Logger.Type.Api, call);
            // BitConverter gives e.g. 01-A0-FF, shown as 01 A0 FF; both lines are logged before
            // the write, so a failed write still leaves them in the log.
            logger.WriteLogText(Logger.Type.Send, "Send: " + BitConverter.ToString(frame).Replace('-', ' '));
            serialPort.Write(frame, 0, frame.Length);
        }

        /// <summary>
        /// Logs and shows that the port is not open, instead of sending
        /// </summary>
        internal static void ShowNotOpened(Logger logger)
        {
            logger.WriteLogText(Logger.Type.None, GetString(Resource.LogSerialPortNotOpened));
            MessageBox.Show(GetString(Resource.MsgSerialPortNotOpened));
        }

        /// <summary>
        /// Any id not listed, LV8702 among them, gets an LV8702Logger.
        /// </summary>
        private static Logger CreateLogger(string id)
        {
            switch (id)
            {
                case Id.LV8550: return new LV8548Logger(id);
                case Id.LV8550Step: return new LV8548StepLogger(id);
                case Id.LV8714: return new LV8714Logger(id);
                case Id.LV8907: return new LV8907Logger(id);
                case Id.LV8121: return new LV8121Logger(id);
                default: return new LV8702Logger(id);
            }
        }

        /// <summary>
        /// null gives a tab with only a logger, e.g. LV8714, which has a logger case but no page
        /// case.
        /// </summary>
        private static BoardControl CreatePage(string id)
        {
            switch (id)
            {
                case Id.LV8550: return new LV8550Control();
                case Id.LV8550Step: return new LV8550StepControl();
                case Id.LV8907: return new LV8907Control();
                case Id.LV8121: return new LV8121Control();
                case Id.LV8702: return new LV8702Control();
                default: return null;
            }
        }

        private void ApplyLanguage()
        {
            // Language is set first because ApplyText and the tooltip titles read it through
            // GetString.
            Language = (DisplayLanguage)languageCombo.SelectedValue;
            ApplyText(this);
            foreach (BoardControl page in pages.Values)
            {
                page.ToolTip.ToolTipTitle = GetString(Resource.TTApiTitle);
            }
        }

        /// <summary>
        /// Walks the whole control tree; only controls whose Tag holds a string key get new text.
        /// </summary>
        private static void ApplyText(Control control)
        {
            if (control.Tag is string key)
            {
                control.Text = GetString(key);
            }
            foreach (Control child in control.Controls)
            {
                ApplyText(child);
            }
        }

        private static void SetText(Control control, string key)
        {
            control.Tag = key;
            control.Text = GetString(key);
        }

        private void SendInitialValues()
        {
            // Each page compares SelectedId with its BoardId, so only the selected board sends.
            foreach (BoardControl page in pages.Values)
            {
                page.SendInitialValues(SelectedId);
            }
        }

        /// <summary>
        /// Lets the selected board's page stop its motor, then closes the port
        /// </summary>
        private void Disconnect()
        {
            // Only the selected tab's motor is stopped; its Send calls still write because
            // connected stays true until DisconnectEvent.
            if (pages.TryGetValue(SelectedId, out BoardControl page))
            {
                page.StopMotor();
            }
            // Set before Close so DisconnectEvent treats this close as planned and shows no
            // message.
            disconnecting = true;
            serialPort.Close();
        }

        private void ConnectButton_Click(object sender, EventArgs e)
        {
            if (connected)
            {
                Disconnect();
                return;
            }
            if (string.IsNullOrWhiteSpace(portCombo.Text))
            {
                MessageBox.Show(GetString(Resource.MsgSelectComPort));
                return;
            }
            try
            {
                serialPort.PortName = portCombo.Text.Trim();
                serialPort.Open();
            }
            catch (Exception)
            {
                MessageBox.Show(GetString(Resource.MsgComPortConnectionFailed));
            }
        }

        private void SerialPort_ConnectEvent(object sender, EventArgs e)
        {
            connected = true;
            disconnecting = false;
            SetText(connectButton, Resource.UIDisconnect);
            // Only bytes 0 and 1 of GetId's array are written.
            serialPort.Write(motorApi.GetId(), 0, 2);
            pollingTimer.Start();
            // Sent last, after polling starts; only the selected board's page acts on it.
            SendInitialValues();
        }

        private void SerialPort_DisconnectEvent(object sender, EventArgs e)
        {
            connected = false;
            pollingTimer.Stop();
            SetText(connectButton, Resource.UIConnect);
            loggers[SelectedId].WriteLogText(Logger.Type.None, GetString(Resource.LogDisconnected));
            if (!disconnecting)
            {
                // BeginInvoke queues the message box, so this handler finishes updating state
                // before the modal box shows.
                BeginInvoke(new Action(() => MessageBox.Show(GetString(Resource.MsgComDisconnected))));
            }
        }

        /// <summary>
        /// Polls the board and reads what it sent (Mono never raises DataReceived)
        /// </summary>
        private void PollingTimer_Tick(object sender, EventArgs e)
        {
            serialPort.Write(motorApi.GetPolling(), 0, 2);
            try
            {
                if (connected && serialPort.BytesToRead > 0)
                {
                    string data = serialPort.ReadExisting();
                    // Lines are split on CR and LF and trimmed; the first that equals an id from
                    // GetIdList names the board, e.g. data whose second line is a listed id goes
                    // to that id's logger. With no match the data is logged on the selected tab.
                    string id = data.Split('\r', '\n').Select(s => s.Trim()).FirstOrDefault(s => Id.GetIdList().Contains(s));
                    loggers[id ?? SelectedId].WriteLogText(Logger.Type.Receive, "Receive: " + data.TrimEnd());
                    if (id != null)
                    {
                        // When this changes the selection, the change handler resends that board's
                        // initial values while connected.
                        tabControl.SelectedTab = tabControl.TabPages[id];
                    }
                }
            }
            catch (Exception)
            {
                // A read failure closes the port instead of leaving the timer's handler with an
                // exception.
                serialPort.Close();
            }
        }

        private void MotorGUIForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is refused while a test or sequence runs, then needs a Yes, and only then
            // stops the motor and closes the port.
            if (pages.Values.Any(p => p.Busy))
            {
                MessageBox.Show(GetString(Resource.MsgPressStopButton));
                e.Cancel = true;
            }
            else if (MessageBox.Show(GetString(Resource.MsgFormClosing), Text, MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                e.Cancel = true;
            }
            else if (connected)
            {
                Disconnect();
            }
        }

        #endregion Methods
    }
}
