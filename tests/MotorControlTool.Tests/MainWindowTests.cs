/*
 * Builds the main window and checks that its tabs follow Id.GetIdList. Each tab must hold the
 * matching Logger subclass and, where it has one, a board page sharing that logger. Also checks
 * localized resource text and the enum combo box helper.
 */
using System.Linq;
using System.Windows.Forms;
using Common.Enums;
using PelroDex;
using PelroDex.Constants;
using PelroDex.Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MotorControlTool.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void MainWindowHasATabForEachBoardWithItsLoggerAndPage()
        {
            using (var form = new MotorGUIForm())
            {
                TabControl tabs = form.Controls.OfType<TabControl>().Single();
                Assert.Equal(Id.GetIdList(), tabs.TabPages.Cast<TabPage>().Select(t => t.Text));
                var expected = new[] { typeof(LV8548Logger), typeof(LV8548StepLogger), typeof(LV8714Logger), typeof(LV8907Logger), typeof(LV8121Logger), typeof(LV8702Logger) };
                // The third tab has no board page, so its entry is null and page?.GetType() must
                // be null too.
                var pages = new[] { typeof(LV8550Control), typeof(LV8550StepControl), null, typeof(LV8907Control), typeof(LV8121Control), typeof(LV8702Control) };
                for (int i = 0; i < expected.Length; i++)
                {
                    Logger logger = tabs.TabPages[i].Controls.OfType<Logger>().Single();
                    Assert.IsType(expected[i], logger);
                    Assert.Equal(tabs.TabPages[i].Text, logger.Id);
                    BoardControl page = tabs.TabPages[i].Controls.OfType<BoardControl>().SingleOrDefault();
                    Assert.Equal(pages[i], page?.GetType());
                    // With a page present, its Logger must be the very instance on the tab;
                    // without one, the fallback compares the logger with itself and passes.
                    Assert.Same(logger, page?.Logger ?? logger);
                }
            }
        }

        [Fact]
        public void ResourceTextsInEachLanguageExpandTheirTags()
        {
            Assert.Equal("Connect", ResourceUtil.GetString(Resource.UIConnect, DisplayLanguage.OS_Default));
            Assert.Equal("接続", ResourceUtil.GetString(Resource.UIConnect, DisplayLanguage.Japanese));
            Assert.Equal("连接", ResourceUtil.GetString(Resource.UIConnect, DisplayLanguage.Chinese));
            Assert.Equal("シリアルポートを選んでから接続を押してください。", ResourceUtil.GetString(Resource.MsgSelectComPort, DisplayLanguage.Japanese));
        }

        [Fact]
        public void EnumComboBoxShowsDisplayNamesAndRejectsAnIndexOutOfRange()
        {
            // A ComboBox outside a form has no BindingContext, so one is given here to let the
            // data source bind and Text and SelectedValue be read.
            var combo = new ComboBox { BindingContext = new BindingContext() };
            // Index 1 selects Japanese, shown by its display name; the helper returns 3 here.
            Assert.Equal(3, ComboBoxUtil.SetEnumDataSource<DisplayLanguage>(combo, 1));
            Assert.Equal("日本語", combo.Text);
            Assert.Equal(DisplayLanguage.Japanese, combo.SelectedValue);
            // For DisplayLogmode, index 3 leaves nothing selected.
            ComboBoxUtil.SetEnumDataSource<DisplayLogmode>(combo, 3);
            Assert.Equal(-1, combo.SelectedIndex);
        }
    }
}
