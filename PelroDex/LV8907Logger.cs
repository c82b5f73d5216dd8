/*
 * Turns a text log into a sketch that drives a library object generated from the logger's Id. The
 * log is read line by line. A line containing "Test GUI log" starts a fresh header: includes,
 * setup() with timer set-up, an interrupt handler and the opening of loop(). Each later line with
 * parentheses becomes a Lib call inside loop().
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace PelroDex
{
    class LV8907Logger : Logger
    {
        public LV8907Logger(String id) : base(id)
        {

        }

        public override string ExchangeProgram(String text)
        {
            // Without a header line, the output is this newline, any converted calls, and the
            // closing brace.
            String resultText = Environment.NewLine;
            resultText.Remove(0);
            StringReader reader = new StringReader(text);
            while (reader.Peek() > -1)
            {
                string line = reader.ReadLine();
                // Assigning here, rather than appending, throws away any calls gathered before the
                // header.
                if (line.IndexOf("Test GUI log") > -1)
                {
                    resultText = "#include <" + Id + "_Lib.h>" + Environment.NewLine;
                    resultText += string.Format("#include <Timer1.h>{0}", Environment.NewLine);
                    resultText += string.Format("Lib_{0} Lib;{1}", Id, Environment.NewLine);
                    resultText += string.Format("void setup(){0}", Environment.NewLine);
                    resultText += "{" + Environment.NewLine;
                    resultText += string.Format("\tLib.initLib();{0}", Environment.NewLine);
                    resultText += string.Format("\tLib.initLibMotor(2,12.0,0.0024); // polepairs,V-in,bemf const {0}", Environment.NewLine);
                    resultText += string.Format("\tTimer1.initialize(150000);{0}", Environment.NewLine);
                    resultText += string.Format("\tTimer1.attachInterrupt(interrupt);{0}", Environment.NewLine);
                    resultText += "}" + Environment.NewLine;
                    resultText += string.Format("void interrupt(){0}", Environment.NewLine);
                    resultText += "{" + Environment.NewLine;
                    resultText += string.Format("\tLib.timerFire();{0}", Environment.NewLine);
                    resultText += "}" + Environment.NewLine;
                    resultText += string.Format("void loop(){0}", Environment.NewLine);
                    resultText += "{" + Environment.NewLine;
                }
                else if (Regex.IsMatch(line, "\\(.*\\)"))
                {
                    // For example, "setSpeed(100)" becomes a tab, then "Lib.setSpeed(100);" and a
                    // newline; lines without parentheses are dropped.
                    resultText += "\tLib." + line + ";" + Environment.NewLine;
                }

            }
            // Closes loop(), which the header leaves open.
            resultText += "}" + Environment.NewLine;
            resultText.TrimStart();
            return resultText;
        }
    }
}
