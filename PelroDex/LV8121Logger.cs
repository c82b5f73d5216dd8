/*
 * Turns a GUI log into Arduino sketch text. A line containing "Test GUI log" starts the header: an
 * include, a library object named from Id, and the opening of setup(). Each line holding a
 * parenthesised call becomes a Lib. statement followed by delay(0). At the end of the input,
 * setup() is closed and an empty loop() is added. The inherited GroveOnOff flag chooses which
 * include is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace PelroDex
{
    class LV8121Logger : Logger
    {
        public LV8121Logger(string id) : base(id)
        { }

        public override string ExchangeProgram(string text)
        {
            string result = System.Environment.NewLine;
            result.Remove(0);

            StringReader sr = new StringReader(text);
            while (sr.Peek() > -1)
            {
                string line = sr.ReadLine();
                // The header assigns rather than appends, so any command lines seen before it are
                // dropped. Without a header line, the output keeps the initial newline and has no
                // include or setup() opening.
                if (line.IndexOf("Test GUI log") > -1)											//<< header >>
                {
                    if (GroveOnOff==true)
                    {
                        result = "#include <LV8548_DC_Lib_for_Grove.h>" + System.Environment.NewLine;
                    }
                    else
                    {
                        result = "#include <LV8548_DC_Lib.h>" + System.Environment.NewLine;
                    }
                    result += string.Format("Lib_{0} Lib;{1}", Id, System.Environment.NewLine);
                    result += string.Format("void setup(){0}", System.Environment.NewLine);
                    result = result + "{" + System.Environment.NewLine;
                    result += string.Format("\tSerial.begin(19200);{0}", System.Environment.NewLine);
                    result += string.Format("\tLib.initLib();{0}", System.Environment.NewLine);
                    result += string.Format("\tdelay(5000);{0}", System.Environment.NewLine);
                }
                else if (Regex.IsMatch(line, @"\(.*\)") == true)
                {
                    // This branch is reached for any line with an opening parenthesis followed
                    // later by a closing one, so setSpeed(100) is emitted as a tab-indented
                    // Lib.setSpeed(100); line.
                    result = result + "\tLib." + line + ";" + System.Environment.NewLine;
                    result += string.Format("\tdelay(0);//0msec{0}", System.Environment.NewLine);
                }
            }
            result = result + "}" + System.Environment.NewLine;
            result += string.Format("void loop(){0}", System.Environment.NewLine);
            result = result + "{" + System.Environment.NewLine;
            result = result + "}" + System.Environment.NewLine;
            result.TrimStart();
            return result;
        }
    }
}
