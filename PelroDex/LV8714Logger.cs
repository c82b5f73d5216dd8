/*
 * Turns a text log into an Arduino-style sketch. A marker line starts the includes and the setup
 * function, and each call-like line becomes a library call followed by a zero delay. A fixed
 * footer then closes setup and adds a timer interrupt handler and an empty loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace PelroDex
{
    class LV8714Logger : Logger
    {
        public LV8714Logger(string id) : base(id) { }
        public override string ExchangeProgram(string text)
        {
            string result = Environment.NewLine;
            result.Remove(0);

            StringReader sr = new StringReader(text);
            while (sr.Peek() > -1)
            {
                string line = sr.ReadLine();
                // A marker line replaces everything built so far with the header, so lines before
                // the last marker are dropped. It also writes the opening brace of setup, which
                // the footer later closes.
                if (line.IndexOf("Test GUI log") > -1)
                {
                    result = "#include <" + Id + "_Lib.h>"+ Environment.NewLine;
                    result += string.Format("#include <TimerThree.h>{0}", Environment.NewLine);
                    result += string.Format("#define TIMER 50{0}", Environment.NewLine);
                    result += string.Format("Lib_{0}TA Lib;{1}", Id, Environment.NewLine);
                    result += string.Format("void setup(){0}", Environment.NewLine);
                    result += "{" + Environment.NewLine;
                    result += string.Format("\tSerial.begin(19200);{0}", Environment.NewLine);
                    result += string.Format("\tLib.initLib();{0}", Environment.NewLine);
                    result += string.Format("\tTimer3.initialize(50);{0}", Environment.NewLine);
                    result += string.Format("\tTimer3.attachInterrupt(interrupt);{0}", Environment.NewLine);
                    result += string.Format("\tdelay(1000);{0}", Environment.NewLine);
                }
                else
                {
                    // Any line with an opening parenthesis followed later by a closing one counts
                    // as a call, so "run(5)" becomes "\tLib.run(5);" and all other lines are
                    // skipped.
                    if (Regex.IsMatch(line, @"\(.*\)"))
                    {
                        result += "\tLib." + line + ";" + Environment.NewLine;
                        result += string.Format("\tdelay(0);//0msec{0}", Environment.NewLine);
                    }
                }
            }
            result += "}" + Environment.NewLine;
            result += string.Format("void interrupt(){0}", Environment.NewLine);
            result += "{" + Environment.NewLine;
            // The handler passes the TIMER value defined in the header, which matches the 50 given
            // to Timer3.initialize.
            result += string.Format("\tLib.timerFire(TIMER);{0}", Environment.NewLine);
            result += "}" + Environment.NewLine;
            result += string.Format("void loop(){0}", Environment.NewLine);
            result += "{" + Environment.NewLine;
            result += "}" + Environment.NewLine;

            result.TrimStart();

            return result;
        }

    }
}
