using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WelvaTia.Heplers;
using WelvaTia.Runtime;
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
                Open(form);

                Assert.Equal("期中统考数学", form.Controls.Find("lblPaperName", true).Single().Text);
                Assert.Equal("(学生合计3人)", form.Controls.Find("lbl第一中学", true).Single().Text);
                Assert.Equal(6, SqliteHelper.ExecuteDataset("select * from TK_Student").Tables[0].Rows.Count);
                Assert.Empty(ui.Messages);
            }
        }

        [Fact]
        public void ImportOneSchoolScoresItsSheetsAndShowsTheNewCount()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            using (UiDriver ui = new UiDriver())
            using (Form form = ProgramProcess.Screen(platform, "TOAScorePaper", 1001))
            {
                Open(form);
                ui.OnFolder(Samples("1001"));
                ui.OnMessage("有异常卷", DialogResult.No);
                ui.Answer(f => f is SummaryScan && ui.Messages.Any(x => x.Contains("异常卷")) && Close(f));
                ui.OnMessage("退出", DialogResult.Yes);
                ((Button)form.Controls.Find("btn第一中学", true).Single()).PerformClick();
                UiDriver.RunUntil(() => form.Controls.Find("lbl第一中学", true).Single().Text.Contains("成功匹配"), 60, ui);

                Assert.Equal("(学生合计3人，成功匹配试卷2份)", form.Controls.Find("lbl第一中学", true).Single().Text);
                Assert.True(File.Exists(Path.Combine(platform.StoreFolder, "scores", "v1_1001_101.json")));
            }
        }

        /// <summary>
        /// 选择导入 asks for a ticked school first; then the ticked school's two-page,
        /// double-printed sheets go through the scan service (PrintType 0, two pages).
        /// </summary>
        [Fact]
        public void ImportTheTickedSchoolsNeedsOneTicked()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            using (UiDriver ui = new UiDriver())
            using (Form form = ProgramProcess.Screen(platform, "TOAScorePaper", 1002))
            {
                Open(form);
                Button selectImport = (Button)form.Controls.Find("btnSelectImport", true).Single();
                selectImport.PerformClick();
                UiDriver.RunUntil(() => ui.Messages.Count == 1);
                Assert.Equal("请选择要导入的学校!", ui.Messages[0]);

                ((CheckBox)form.Controls.Find("chkSchool第二中学", true).Single()).Checked = true;
                ui.OnFolder(Samples("1002"));
                ui.Answer(f => f is SummaryScan && ui.Messages.Any(x => x.Contains("阅卷完成")) && Close(f));
                selectImport.PerformClick();
                UiDriver.RunUntil(() => form.Controls.Find("lbl第二中学", true).Single().Text.Contains("成功匹配"), 120, ui);

                Assert.Equal("(学生合计3人，成功匹配试卷2份)", form.Controls.Find("lbl第二中学", true).Single().Text);
                Assert.Equal("(学生合计3人)", form.Controls.Find("lbl第一中学", true).Single().Text);
            }
        }

        /// <summary>
        /// The exception view: a sheet whose number is not on the roster is shown, matched to
        /// the student found by 搜索学生, and uploaded by 完成处理.
        /// </summary>
        [Fact]
        public void ExceptionViewMatchesAnUnknownSheetAndUploadsIt()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            using (UiDriver ui = new UiDriver())
            using (Form form = ProgramProcess.Screen(platform, "TOAScorePaper", 1001))
            {
                Open(form);
                string matched = Path.Combine(platform.StoreFolder, "scores", "v1_1001_103.json");
                ui.OnFolder(Samples("1001"));
                ui.OnMessage("有异常卷", DialogResult.Yes);
                ui.Answer(f => f is SummaryScan && ui.Messages.Any(x => x.Contains("有异常卷")) && ui.Run(f, () =>
                {
                    DataGridView errors = Find<DataGridView>(f, "dgvError");
                    Assert.Equal("0199", errors.Rows[0].Cells["学生信息"].Value);
                    errors.CurrentCell = errors.Rows[0].Cells[0];
                    UiDriver.Raise(errors, "OnCellClick", new DataGridViewCellEventArgs(0, 0));
                    Assert.NotNull(Find<PictureBox>(f, "picScan").Image);

                    Find<TextBox>(f, "txtSearch").Text = "李娜";
                    UiDriver.Raise(Find<Button>(f, "btnSearch"), "OnClick", EventArgs.Empty);
                    RadioButton student = f.Controls.Find("panelExpStudent", true).Single().Controls.Cast<Control>()
                        .SelectMany(x => x.Controls.OfType<RadioButton>()).Single();
                    student.Checked = true;
                    UiDriver.Raise(student, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
                    Assert.Equal("是", errors.Rows[0].Cells["是否匹配"].Value);

                    ui.OnMessage("请确认异常卷是否处理完成", DialogResult.Yes);
                    UiDriver.Raise(Find<Button>(f, "btnExpDone"), "OnClick", EventArgs.Empty);
                    UiDriver.RunUntil(() => Find<Label>(f, "lblScanStatus").Text == "已阅3份，异常0份");
                    f.Close();
                }));
                ((Button)form.Controls.Find("btn第一中学", true).Single()).PerformClick();
                UiDriver.RunUntil(() => form.Controls.Find("lbl第一中学", true).Single().Text.Contains("成功匹配"), 60, ui);
                ui.ThrowIfFailed();

                Assert.Equal("(学生合计3人，成功匹配试卷3份)", form.Controls.Find("lbl第一中学", true).Single().Text);
                Assert.Contains("\"exam_number\":\"0103\"", File.ReadAllText(matched));
            }
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>Shows the screen and waits until its school rows can be used.</summary>
        static void Open(Form form)
        {
            form.Show();
            UiDriver.RunUntil(() => form.Controls.Find("btn第二中学", true).Any(x => x.CanSelect));
        }

        /// <summary>Closes the window after the driver's tick, so its closing questions can be answered.</summary>
        static bool Close(Form form)
        {
            form.BeginInvoke((Action)form.Close);
            return true;
        }

        /// <summary>A copy of the seed's sample scans for an exam.</summary>
        public static string Samples(string exam)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            foreach (string file in Directory.GetFiles(Path.Combine(PlatformStandIn.Repository, "stubs", "Platform", "samples", exam)))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            }
            return dir;
        }
    }
}
