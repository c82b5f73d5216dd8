using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PelroDex.Constants;
using PelroDex.Utils;

namespace PelroDex
{
    /// <summary>
    /// Board page: a row for each call of the board's API class, each sent through the main window's send path
    /// </summary>
    class BoardControl : UserControl, IBaseControl
    {
        #region Fields

        protected readonly MotorAPIClass api;
        private readonly FlowLayoutPanel rows = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        /// <summary>
        /// Keyed by call name, so each API class needs exactly one public method per name; Send
        /// also looks calls up by name alone.
        /// </summary>
        private readonly Dictionary<string, Control[]> inputs = new Dictionary<string, Control[]>();
        /// <summary>
        /// Each name must have a row from AddCallRows, or Call throws KeyNotFoundException when
        /// SendInitialValues runs.
        /// </summary>
        private readonly string[] settingCalls;

        #endregion Fields

        #region Properties

        public Logger Logger { get; set; }

        public string BoardId { get; }

        /// <summary>
        /// Tooltips of the command buttons, titled TTApiTitle
        /// </summary>
        internal ToolTip ToolTip { get; } = new ToolTip();

        /// <summary>
        /// Send path of the main window: logger, call, frame
        /// </summary>
        internal Action<Logger, string, byte[]> Sender { get; set; }

        /// <summary>
        /// Serial port of the main window
        /// </summary>
        internal SerialPortExt Port { get; set; }

        /// <summary>
        /// A test runs: the command buttons and closing the window wait for Stop
        /// </summary>
        internal virtual bool Busy => false;

        #endregion Properties

        #region Constructors

        /// <param name="boardId">Id of the board</param>
        /// <param name="api">API class of the board</param>
        /// <param name="settingCalls">Calls sent by SendInitialValues</param>
        protected BoardControl(string boardId, MotorAPIClass api, params string[] settingCalls)
        {
            BoardId = boardId;
            this.api = api;
            this.settingCalls = settingCalls;
            Dock = DockStyle.Fill;
            Controls.Add(rows);
        }

        #endregion Constructors

        #region Methods

        public virtual void SetInitialValues()
        {
        }

        /// <summary>
        /// Sends only when the selected tab is this board, in the order given to the constructor.
        /// </summary>
        public virtual void SendInitialValues(string selectTab)
        {
            if (selectTab == BoardId)
            {
                foreach (string name in settingCalls)
                {
                    Call(name);
                }
            }
        }

        /// <summary>
        /// Stops the motor before the port closes
        /// </summary>
        internal virtual void StopMotor()
        {
        }

        /// <summary>
        /// Adds a row for each call of the API class, with an input for each parameter
        /// </summary>
        protected void AddCallRows()
        {
            // DeclaredOnly keeps methods inherited from MotorAPIClass and object out of the page.
            foreach (MethodInfo method in api.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                ParameterInfo[] parameters = method.GetParameters();
                Control[] controls = parameters.Select(p => CreateInput(p.ParameterType)).ToArray();
                inputs[method.Name] = controls;
                string name = method.Name;
                // Row layout: the command button, with a tooltip such as SetDuty(motorNo, duty),
                // then a label and input for each parameter.
                AddRow(new Control[] { AddButton(name, string.Format("{0}({1})", name, string.Join(", ", parameters.Select(p => p.Name))), () => Call(name)) }
                    .Concat(parameters.SelectMany((p, i) => new[] { new Label { Text = p.Name, AutoSize = true, Anchor = AnchorStyles.Left }, controls[i] })).ToArray());
            }
        }

        /// <summary>
        /// Adds a row of controls
        /// </summary>
        protected void AddRow(params Control[] controls)
        {
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            row.Controls.AddRange(controls);
            rows.Controls.Add(row);
        }

        /// <summary>
        /// Creates a command button, with the call it sends as its tooltip
        /// </summary>
        protected Button AddButton(string text, string call, Action click)
        {
            var button = new Button { Text = text, AutoSize = true };
            ToolTip.SetToolTip(button, call);
            button.Click += (s, e) =>
            {
                // While a test runs, no command is sent; the user is told to press Stop first.
                if (Busy)
                {
                    MessageBox.Show(MotorGUIForm.GetString(Resource.MsgPressStopButton));
                    return;
                }
                click();
            };
            return button;
        }

        /// <summary>
        /// Sets the inputs of a call
        /// </summary>
        protected void SetValues(string name, params object[] values)
        {
            // Values match the call's inputs by position. Fewer values leave the remaining inputs
            // unchanged. A NumericUpDown value outside its Minimum and Maximum throws
            // ArgumentOutOfRangeException.
            for (int i = 0; i < values.Length; i++)
            {
                // A combo is set by list position, so an enum value only lands on the right entry
                // when values equal their positions, as in the board enums here.
                if (inputs[name][i] is NumericUpDown number) number.Value = Convert.ToDecimal(values[i]);
                else if (inputs[name][i] is CheckBox check) check.Checked = (bool)values[i];
                else ((ComboBox)inputs[name][i]).SelectedIndex = Convert.ToInt32(values[i]);
            }
        }

        /// <summary>
        /// Sends a call with the values of its inputs
        /// </summary>
        protected void Call(string name)
        {
            // A combo supplies SelectedValue as bound by SetEnumDataSource, not its index.
            Send(name, inputs[name].Select(c => c is NumericUpDown number ? number.Value : c is CheckBox check ? check.Checked : ((ComboBox)c).SelectedValue).ToArray());
        }

        /// <summary>
        /// Makes the frame of a call and sends it, logged as the call itself, e.g. SetDuty(0, 50)
        /// </summary>
        protected void Send(string name, params object[] args)
        {
            MethodInfo method = api.GetType().GetMethod(name);
            // Arguments are converted to each parameter type: enums through Enum.ToObject, others
            // through ChangeType under invariant culture. For example, decimal 50 becomes byte 50,
            // and 300 to byte throws OverflowException.
            object[] values = method.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.ToObject(p.ParameterType, args[i])
                : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            // In the log, enums and bools are shown as integers, e.g. true gives SetChipEnable(1).
            // Numbers use invariant culture, so 0.5 never prints as 0,5.
            string call = string.Format("{0}({1})", name, string.Join(", ", values.Select(v => v is Enum || v is bool ? Convert.ToInt32(v).ToString() : Convert.ToString(v, CultureInfo.InvariantCulture))));
            // With no Sender, the frame is not even built, because ?. skips evaluating the
            // arguments.
            Sender?.Invoke(Logger, call, (byte[])method.Invoke(api, values));
        }

        /// <summary>
        /// Enums get a drop-down, bool gets a check box, and every other type gets a numeric box.
        /// </summary>
        private static Control CreateInput(Type type)
        {
            if (type.IsEnum)
            {
                // Gives the combo its own BindingContext so the data source binds before the combo
                // is on a form.
                var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, BindingContext = new BindingContext() };
                // The enum type is only known at run time, so the generic
                // SetEnumDataSource(ComboBox, int) is closed over it by reflection.
                typeof(ComboBoxUtil).GetMethod(nameof(ComboBoxUtil.SetEnumDataSource), new[] { typeof(ComboBox), typeof(int) }).MakeGenericMethod(type).Invoke(null, new object[] { combo, 0 });
                return combo;
            }
            if (type == typeof(bool))
            {
                return new CheckBox { AutoSize = true };
            }
            // float and decimal allow 4 decimal places from 0 to 100000. Integer types take their
            // own range clamped to int, e.g. byte 0..255 and uint 0..int.MaxValue.
            bool real = type == typeof(float) || type == typeof(decimal);
            return new NumericUpDown
            {
                Width = 80,
                DecimalPlaces = real ? 4 : 0,
                Minimum = real ? 0 : Math.Max(Convert.ToDecimal(type.GetField("MinValue").GetValue(null)), int.MinValue),
                Maximum = real ? 100000 : Math.Min(Convert.ToDecimal(type.GetField("MaxValue").GetValue(null)), int.MaxValue),
            };
        }

        #endregion Methods
    }
}
