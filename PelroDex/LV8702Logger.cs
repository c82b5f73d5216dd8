/*
 * Turns a recorded test log into Arduino sketch source: a "Test GUI log" line starts a setup()
 * preamble, and each line holding parenthesized text becomes a Lib call. After reading, setup is
 * closed and a timer interrupt handler and an empty loop are appended.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PelroDex
{
  internal class LV8702Logger : Logger
  {

    public LV8702Logger(string id) : base(id) { }

    /// <summary>
    /// ファイルの内容を置換する
    /// </summary>
    public override String ExchangeProgram(String text)
    {
      // If no marker line appears, the output keeps this leading newline and has no includes or
      // setup header.
      String newText = Environment.NewLine;
      newText.Remove(0);

      StringReader reader = new StringReader(text);
      while (reader.Peek() > -1)
      {
        String line = reader.ReadLine();
        // The marker replaces newText outright, so command lines seen before it are dropped.
        if (line.IndexOf("Test GUI log") > -1)
        {
          //Setup
          newText = "#include <" + this.Id + "_Lib.h>" + Environment.NewLine;
          newText += String.Format("#include <TimerOne.h>{0}", Environment.NewLine);
          newText += String.Format("Lib_{0}V Lib;{1}", Id, Environment.NewLine);
          newText += String.Format("void setup(){0}", Environment.NewLine);
          newText += "{" + Environment.NewLine;
          newText += String.Format("\tSerial.begin(19200);{0}", Environment.NewLine);
          newText += String.Format("\tLib.initLib();{0}", Environment.NewLine);
          newText += String.Format("\tTimer1.initialize(50);{0}", Environment.NewLine);
          newText += String.Format("\tTimer1.attachInterrupt(interrupt);{0}", Environment.NewLine);
          newText += String.Format("\tdelay(1000);{0}", Environment.NewLine);
        }
        else if (System.Text.RegularExpressions.Regex.IsMatch(line, @"\(.*\)"))
        {
          //命令コード
          newText += "\tLib." + line + ";" + Environment.NewLine;
          newText += String.Format("\tdelay(0);//0msec{0}", Environment.NewLine);
        }
      }
      // Closes the setup block opened by the marker branch.
      newText += "}" + Environment.NewLine;
      newText += String.Format("void interrupt(){0}", Environment.NewLine);
      newText += "{" + Environment.NewLine;
      // Each interrupt re-arms Timer1 with the period Lib.timerFire() returns.
      newText += String.Format("\tTimer1.initialize(Lib.timerFire());{0}", Environment.NewLine);
      newText += "}" + Environment.NewLine;
      newText += String.Format("void loop(){0}", Environment.NewLine);
      newText += "{" + Environment.NewLine;
      newText += "}" + Environment.NewLine;

      newText.TrimStart();


      return newText;
    }

  }
}
