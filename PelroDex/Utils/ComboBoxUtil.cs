using System;
using System.Linq;
using Common.Utils;
using System.Windows.Forms;

namespace PelroDex.Utils
{
    internal static class ComboBoxUtil
    {
        /// <summary>
        /// Set items without displaying to it's ComboBox.
        /// </summary>
        /// <param name="comboBox">Target ComboBox.</param>
        /// <returns>The number of items added to the ComboBox.</returns>
        public static int SetEnumDataSource<T>(ComboBox comboBox)
            where T : struct, IComparable, IFormattable, IConvertible
        {
            if (null == comboBox)
            {
                return -1;
            }

            // The generic constraint cannot require an enum, so a non-enum type clears the list
            // and returns -1.
            if (false == typeof(T).IsEnum)
            {
                comboBox.DataSource = null;

                return -1;
            }

            // Value and Display must match the ValueMember and DisplayMember strings set below.
            comboBox.DataSource = Enum.GetValues(typeof(T)).Cast<T>().Select(e => new { Value = e as Enum, Display = e.DisplayName() }).ToArray();    // Value: Enumerated value, Display: Character to be displayed
                                                                                                                                                 // Set names and values
            comboBox.ValueMember = "Value";
            comboBox.DisplayMember = "Display";
            return (comboBox.DataSource as Array)?.Length ?? -1;
        }

        /// <summary>
        /// Set items to the ComboBox and display index-th item.
        /// </summary>
        /// <param name="comboBox">Target ComboBox.</param>
        /// <returns>The number of items added to the ComboBox.</returns>
        public static int SetEnumDataSource<T>(ComboBox comboBox, int index)
            where T : struct, IComparable, IFormattable, IConvertible
        {
            int count = SetEnumDataSource<T>(comboBox);
            // An empty or failed fill leaves SelectedIndex untouched.
            if (0 < count)
            {
                // An index out of range becomes -1 instead of throwing, clearing the selection;
                // with 3 items, index 5 selects nothing.
                if (index < -1 || count <= index)
                {
                    index = -1;
                }
                comboBox.SelectedIndex = index;
            }
            return count;
        }
    }
}
