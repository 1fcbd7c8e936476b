using System.Data;
using System.Linq;
using System.Windows.Forms;
using WelvaTia.Heplers;
using Xunit;

namespace WelvaTia.Tests
{
    public class TongKaoTests
    {
        [Fact]
        public void OpenLoadsTheExamItsRosterAndOneRowPerSchool()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            using (UiDriver ui = new UiDriver())
            using (Form form = ProgramProcess.Screen(platform, "TOAScorePaper", PlatformStandIn.ExamId))
            {
                form.Show();
                UiDriver.RunUntil(() => form.Controls.Find("lbl第二中学", true).Any(x => x.Text.Contains("学生合计")));

                Assert.Equal("期中统考数学", form.Controls.Find("lblPaperName", true).Single().Text);
                Assert.Equal("(学生合计3人)", form.Controls.Find("lbl第一中学", true).Single().Text);
                Assert.Equal(6, SqliteHelper.ExecuteDataset("select * from TK_Student").Tables[0].Rows.Count);
                Assert.Empty(ui.Messages);
            }
        }
    }
}
