/*
 * Converts a GUI log into an Arduino sketch for the LV8548 stepper library, which is driven from a
 * TimerOne interrupt. The "Test GUI log" header line resets the output to the includes, a DELAY_MS
 * macro, the library object named from Id, and a setup() that starts serial, initialises the
 * library, configures Timer1 and attaches interrupt(). Each parenthesised call line becomes a
 * library call followed by a DELAY_MS pause. The footer closes setup(), then defines interrupt(),
 * which calls Lib.timerFire(100), and an empty loop().
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PelroDex
{
    /// <summary>
    /// Class LV8548STEPのLoggerクラスです
    /// </summary>
    class LV8548StepLogger : Logger
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LV8548StepLogger"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        public LV8548StepLogger(string id) : base(id)
        {
        }

        /// <summary>
        /// ログファイルの内容を変換
        /// </summary>
        /// <param name="text">string型、ログ内容</param>
        /// <returns>
        /// string型
        /// </returns>
        public override string ExchangeProgram(string text)
        {
            string result = Environment.NewLine;
            result.Remove(0);

            StringReader sr = new StringReader(text);

            while (sr.Peek() > -1)
            {
                string line = sr.ReadLine();
                if (line.IndexOf("Test GUI log") > -1)											//<< header >>
                {
                    if (GroveOnOff == true)
                    {
                        result = "#include <LV8548_STEP_Lib_for_Grove.h>" + Environment.NewLine;
                    }
                    else
                    {
                        result = "#include <LV8548_STEP_Lib.h>" + Environment.NewLine;
                    }
                    
                    // TimerOne.h is needed because setup() below calls Timer1 and the footer
                    // defines the routine that Timer1 invokes.
                    result += string.Format("#include <TimerOne.h>{0}", Environment.NewLine);
                    result = result + "#define DELAY_MS 3000 //msec" + Environment.NewLine;
                    result += string.Format("Lib_{0} Lib;{1}", Id, Environment.NewLine);
                    result += string.Format("void setup(){0}", Environment.NewLine);
                    result = result + "{" + Environment.NewLine;
                    result += string.Format("\tSerial.begin(19200);{0}", Environment.NewLine);
                    result += string.Format("\tLib.initLib();{0}", Environment.NewLine);
                    // setup() configures Timer1 and then attaches interrupt(), the routine defined
                    // in the footer. The 65 here and the 100 passed to timerFire there are written
                    // as fixed values.
                    result += string.Format("\tTimer1.initialize(65);{0}", Environment.NewLine);
                    result += string.Format("\tTimer1.attachInterrupt(interrupt);{0}", Environment.NewLine);
                    result += string.Format("\tdelay(1500);{0}", Environment.NewLine);
                }
                else if (Regex.IsMatch(line, @"\(.*\)") == true)                                              //<< command >>
                {
                    result = result + "\tLib." + line + ";" + Environment.NewLine;
                    result += string.Format("\tdelay(DELAY_MS);//msec{0}", Environment.NewLine);
                }
            }
            result = result + "}" + Environment.NewLine;                                                      //<< footer >>
            // This name must match the one passed to Timer1.attachInterrupt in the header, or the
            // generated sketch will not compile.
            result += string.Format("void interrupt(){0}", Environment.NewLine);
            result = result + "{" + Environment.NewLine;
            result += string.Format("\tLib.timerFire(100);{0}", Environment.NewLine);
            result = result + "}" + Environment.NewLine;
            result += string.Format("void loop(){0}", Environment.NewLine);
            result = result + "{" + Environment.NewLine;
            result = result + "}" + Environment.NewLine;
            result.TrimStart();
            return result;
        }

    }
}
