/*
 * Checks the Logger family. Each board's logger must turn its log into a sketch that calls only
 * its library, and a checkbox on the LV8550 logger switches the included header. The display mode
 * decides which line types appear, and Clear leaves only the header. Descendants flattens a
 * control tree and is shared with the board page tests.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Common.Enums;
using PelroDex;
using PelroDex.Constants;
using Xunit;

namespace MotorControlTool.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void EachBoardsLogBecomesASketchCallingItsLibrary()
        {
            var loggers = new Logger[] { new LV8548Logger(Id.LV8550), new LV8548StepLogger(Id.LV8550Step), new LV8714Logger(Id.LV8714),
                new LV8907Logger(Id.LV8907), new LV8121Logger(Id.LV8121), new LV8702Logger(Id.LV8702) };
            foreach (Logger logger in loggers)
            {
                // Detail mode puts the Send line into LogText as well, so the test shows that the
                // sketch drops it along with the plain message.
                logger.Logmode = DisplayLogmode.Detail;
                logger.WriteLogText(Logger.Type.None, "Motor1 977[Hz], Duty50");
                logger.WriteLogText(Logger.Type.Api, "SetDuty(0, 50)");
                logger.WriteLogText(Logger.Type.Send, "Send: 41 00 32");
                string sketch = logger.ExchangeProgram(logger.LogText);
                Assert.StartsWith("#include <", sketch);
                Assert.Contains(" Lib;", sketch);
                // Single over the lines proves that the Api line becomes exactly one Lib.SetDuty
                // call, tab-indented and ending in a semicolon.
                Assert.Single(sketch.Split('\n'), l => l.Contains("Lib.SetDuty"));
                Assert.Contains("\tLib.SetDuty(0, 50);", sketch);
                Assert.DoesNotContain("Motor1", sketch);
                Assert.DoesNotContain("41 00 32", sketch);
            }
        }

        [Fact]
        public void GroveCheckBoxSwitchesTheSketchLibrary()
        {
            var logger = new LV8548Logger(Id.LV8550);
            Assert.StartsWith("#include <LV8548_DC_Lib.h>", logger.ExchangeProgram(logger.LogText));
            // Single throws unless the logger's whole tree holds exactly one CheckBox.
            Descendants(logger).OfType<CheckBox>().Single().Checked = true;
            Assert.StartsWith("#include <LV8548_DC_Lib_for_Grove.h>", logger.ExchangeProgram(logger.LogText));
        }

        [Fact]
        public void LogModeChoosesTheLinesShownAndClearKeepsTheHeader()
        {
            string[] Lines(DisplayLogmode mode)
            {
                var logger = new Logger(Id.LV8702) { Logmode = mode };
                logger.WriteLogText(Logger.Type.None, "message");
                logger.WriteLogText(Logger.Type.Api, "ReadDST()");
                logger.WriteLogText(Logger.Type.Send, "Send: 65");
                logger.WriteLogText(Logger.Type.Receive, "Receive: 01");
                // Each mode gets a fresh logger. The first line is the header, so Skip(1) leaves
                // only the written lines, and the split drops blank ones.
                return logger.LogText.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray();
            }
            // Default hides Send lines, Detail shows every type, and Program keeps only Api lines.
            Assert.Equal(new[] { "message", "ReadDST()", "Receive: 01" }, Lines(DisplayLogmode.Default));
            Assert.Equal(new[] { "message", "ReadDST()", "Send: 65", "Receive: 01" }, Lines(DisplayLogmode.Detail));
            Assert.Equal(new[] { "ReadDST()" }, Lines(DisplayLogmode.Program));

            var cleared = new Logger(Id.LV8702);
            cleared.WriteLogText(Logger.Type.Api, "ReadDST()");
            cleared.Clear();
            // After Clear the log restarts with the board's header and the earlier call is gone.
            Assert.StartsWith("LV8702 Test GUI log ", cleared.LogText);
            Assert.DoesNotContain("ReadDST", cleared.LogText);
        }

        internal static Control[] Descendants(Control control)
        {
            // Pre-order: each child comes before its own descendants, in Controls order; Click's
            // choice of the first matching button depends on this order.
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c))).ToArray();
        }
    }
}
