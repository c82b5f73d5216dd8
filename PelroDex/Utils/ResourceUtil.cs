/*
 * Loads three resource sets from the setting directory once, then returns strings by key and
 * language. Each <@key> placeholder in a result is replaced by a recursive lookup of that key in
 * the same language, and a shared counter warns once if calls pile up.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Common.Enums;
using Common.Constants;

namespace PelroDex.Utils
{
    internal static class ResourceUtil
    {
        /// <summary>
        /// A failed load leaves later languages missing; their lookups then throw inside the try
        /// below and yield an empty string.
        /// </summary>
        private static Dictionary<DisplayLanguage, ResXResourceSet> stringXRS;
        private static Regex re;

        /// <summary>
        /// Counts every call, nested ones included, for the whole process; -1 means the warning was
        /// shown and counting stopped.
        /// </summary>
        private static int counter;

        static ResourceUtil()
        {
            stringXRS = new Dictionary<DisplayLanguage, ResXResourceSet>();
            re = new Regex(@"<@(.+?)>");
            counter = 0;
            try
            {
                string settingDir = Path.SettingDirectory;
                stringXRS.Add(DisplayLanguage.OS_Default, new ResXResourceSet(System.IO.Path.Combine(settingDir, "Resources", "Strings.resx")));
                stringXRS.Add(DisplayLanguage.Japanese, new ResXResourceSet(System.IO.Path.Combine(settingDir, "Resources", "Strings.ja-JP.resx")));
                stringXRS.Add(DisplayLanguage.Chinese, new ResXResourceSet(System.IO.Path.Combine(settingDir, "Resources", "Strings.zh-CN.resx")));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public static string GetString(string key, DisplayLanguage language)
        {
            string msg = string.Empty;
            // Example: the call that finds counter at 32768 warns and sets -1, so the warning
            // appears only once.
            if (counter > short.MaxValue)
            {
                MessageBox.Show("One or more .resx files may have circular tag reference(s).", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                counter = -1;
            }
            else if (counter >= 0)
            {
                ++counter;
            }
            try
            {
                switch (language)
                {
                    case DisplayLanguage.Japanese:
                        msg = stringXRS[DisplayLanguage.Japanese].GetString(key);
                        break;
                    case DisplayLanguage.Chinese:
                        msg = stringXRS[DisplayLanguage.Chinese].GetString(key);
                        break;
                    default:
                        msg = stringXRS[DisplayLanguage.OS_Default].GetString(key);
                        break;
                }
            }
            catch (Exception)
            {
                // ignore
            }
            if (false == string.IsNullOrWhiteSpace(msg))
            {
                // Matches come from the text before replacement; for Hi <@Name> with Name holding
                // World the result is Hi World.
                for (Match m = re.Match(msg); m.Success; m = m.NextMatch())
                {
                    msg = msg.Replace(m.Value, GetString(m.Groups[1].Value, language));
                }
            }
            return msg;
        }
    }
}
