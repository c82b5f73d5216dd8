using System;
using System.IO;
using System.Windows.Forms;
using Common.Enums;
using PelroDex.Constants;

namespace PelroDex
{
    /// <summary>
    /// Log of one board: the commands sent to it and the messages, saved as a log or as an Arduino sketch
    /// </summary>
    class Logger : UserControl
    {
        #region Enums

        /// <summary>
        /// Kind of a log line
        /// </summary>
        public enum Type
        {
            /// <summary>Message</summary>
            None = 0,
            /// <summary>API call, written as the call itself, e.g. SetDuty(0, 50)</summary>
            Api = 1,
            /// <summary>Bytes sent, in hex</summary>
            Send = 2,
            /// <summary>Data received from the board</summary>
            Receive = 3,
        }

        #endregion Enums

        #region Fields

        private readonly TextBox logText = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill };
        private readonly CheckBox groveCheck = new CheckBox { Text = "Grove", AutoSize = true };

        #endregion Fields

        #region Properties

        public string Id { get; }

        public bool GroveOnOff { get; set; }

        public DisplayLogmode Logmode { get; set; }

        /// <summary>
        /// Text of the log
        /// </summary>
        public string LogText => logText.Text;

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Logger"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        public Logger(string id)
        {
            Id = id;
            // Tags hold resource keys. These texts stay empty until MotorGUIForm.ApplyText fills
            // them in the display language.
            var group = new GroupBox { Tag = Resource.UILog, Dock = DockStyle.Fill };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            var clear = new Button { Tag = Resource.UIClear, AutoSize = true };
            var save = new Button { Tag = Resource.UISave, AutoSize = true };
            var generate = new Button { Tag = Resource.UIGenerate, AutoSize = true };
            clear.Click += (s, e) => Clear();
            save.Click += (s, e) => SaveFile("Log (*.txt)|*.txt", LogText);
            generate.Click += (s, e) => SaveFile("Arduino (*.ino)|*.ino", ExchangeProgram(LogText));
            // The property follows the box, but setting the property directly does not tick the
            // box.
            groveCheck.CheckedChanged += (s, e) => GroveOnOff = groveCheck.Checked;
            buttons.Controls.AddRange(new Control[] { clear, save, generate, groveCheck });
            group.Controls.Add(logText);
            group.Controls.Add(buttons);
            Controls.Add(group);
            // Starts with the header line, so the log is never empty.
            Clear();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Back to the header line
        /// </summary>
        public void Clear()
        {
            // Replaces the whole text with a header holding the board id and the current time.
            logText.Text = string.Format("{0} Test GUI log {1}{2}", Id, DateTime.Now, Environment.NewLine);
        }

        /// <summary>
        /// Writes a line, when the log mode shows its kind
        /// </summary>
        public void WriteLogText(Type type, string text)
        {
            // Program mode keeps only Api lines, so the log then holds just the calls. Default
            // mode drops Send lines (hex bytes) and keeps the rest. Any other mode keeps every
            // kind. The mode is checked at write time, so changing it does not refilter lines
            // already shown.
            if ((Logmode == DisplayLogmode.Program && type != Type.Api) || (Logmode == DisplayLogmode.Default && type == Type.Send))
            {
                return;
            }
            logText.AppendText(text + Environment.NewLine);
        }

        /// <summary>
        /// ログファイルの内容を変換
        /// </summary>
        /// <param name="text">string型、ログ内容</param>
        /// <returns>string型</returns>
        public virtual string ExchangeProgram(string text)
        {
            return text;
        }

        private void SaveFile(string filter, string text)
        {
            using (var dialog = new SaveFileDialog { Title = MotorGUIForm.GetString(Resource.MsgSelectLogLocation), Filter = filter })
            {
                // Cancelling writes nothing. A file of the chosen name is overwritten.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    File.WriteAllText(dialog.FileName, text);
                }
            }
        }

        #endregion Methods
    }
}
