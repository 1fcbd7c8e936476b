/*
 * Drives the third-party import screen and ThirdPartSummaryScan through UiDriver against a
 * PlatformStandIn. Each test opens the screen for exam 1003, sets replies for the message boxes
 * and dialogs it expects before the click that leads to them, and then waits with RunUntil for a
 * label, a grid or a stored score to change. Scans come either from TobTests.Sheets for the seeded
 * template or from SheetDrawer directly. Results are checked in the score files that Score reads
 * and in the TK_Student table, which Roster fills for the tests that build ThirdPartSummaryScan by
 * hand.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using WelvaTia.AnswerPaperDesigner;
using WelvaTia.Heplers;
using WelvaTia.OtherSys;
using Xunit;
using static WelvaTia.Tests.TobTests;
using static WelvaTia.Tests.UiDriver;

namespace WelvaTia.Tests
{
    /// <summary>
    /// ThirdPartyScorePaperQT (ThirdPartStep1) against the stand-in's third-party exam 1003
    /// (thirdpart.json, one tagged page, schools S01 and S02 with exam numbers 0101-0103 and 0201-0203), and
    /// ThirdPartSummaryScan's exception view.
    /// </summary>
    public class ThirdPartTests
    {
        /// <summary>
        /// Every screen here opens this exam and every Score lookup uses it, so the score files are
        /// named v1_1003_ followed by the student id.
        /// </summary>
        const int ExamId = 1003;

        /// <summary>
        /// Open; 选择导入 with no school ticked; one school by its row's 导入答卷, the other by
        /// ticking it and 选择导入: each scored, uploaded and counted on its row.
        /// </summary>
        [Fact]
        public void ImportsASchoolByItsRowAndTheTickedOnesBySelection()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            using (UiDriver ui = new UiDriver())
            using (Form form = ProgramProcess.Screen(platform, "ThirdPartyScorePaperQT", ExamId))
            {
                form.Show();
                // The school buttons appear only after the paper has loaded, so the test waits
                // until the second school's button is visible.
                UiDriver.RunUntil(() => form.Controls.Find("btn第二中学", true).Any(x => x.Visible));
                Assert.Equal("联考语文", Find<Label>(form, "lblPaperName").Text);
                // Six TK_Student rows means three students for each of the two schools, and the
                // page 1 tag file must already exist before any import.
                Assert.Equal(6, SqliteHelper.ExecuteDataset("select * from TK_Student").Tables[0].Rows.Count);
                Assert.True(File.Exists(Path.Combine(Application.StartupPath, "ImagesDetectCut", "1_cut.jpg")));
                // The reply is set before the click, and 选择导入 with no school ticked must raise
                // only this message.
                ui.OnMessage("请选择要导入的学校!", DialogResult.OK);
                Find<Button>(form, "btnSelectImport").PerformClick();

                // Two sheets for the first school; the sheet screen is closed by its 返回 button
                // once it reports 阅卷完成, after which the school's label can show 2份.
                ui.OnFolder(Sheets("thirdpart.json", "0101", "0102"));
                CloseWhenDone<ThirdPartSummaryScan>(ui);
                Find<Button>(form, "btn第一中学").PerformClick();
                UiDriver.RunUntil(() => Shows(form, "lbl第一中学", "2份"));
                // Ticking the school and using 选择导入 is the second route, here with one sheet,
                // hence 1份.
                Find<CheckBox>(form, "chkSchool第二中学").Checked = true;
                ui.OnFolder(Sheets("thirdpart.json", "0203"));
                CloseWhenDone<ThirdPartSummaryScan>(ui);
                Find<Button>(form, "btnSelectImport").PerformClick();

                UiDriver.RunUntil(() => Shows(form, "lbl第二中学", "1份"));
                // Student 102 must have a stored score carrying exam number 0102 and student 203
                // one with 0203, so both routes reached the platform.
                Assert.Equal("0102", (string)Score(platform, "v1", ExamId, 102)["exam_number"]);
                Assert.Equal("0203", (string)Score(platform, "v1", ExamId, 203)["exam_number"]);
            }
        }

        /// <summary>
        /// A sheet whose number is not on the roster: its row and image, the student found and
        /// matched by hand, 完成处理 uploading it, the result's images, 说明, and closing.
        /// </summary>
        [Fact]
        public void ExceptionViewMatchesASheetByHandAndUploadsIt()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            using (UiDriver ui = new UiDriver())
            using (Form form = ProgramProcess.Screen(platform, "ThirdPartyScorePaperQT", ExamId))
            {
                form.Show();
                UiDriver.RunUntil(() => form.Controls.Find("btn第一中学", true).Any(x => x.Visible));
                // 0101 is on the roster and 0109 is not, so the second sheet becomes the exception
                // row.
                ui.OnFolder(Sheets("thirdpart.json", "0101", "0109"));
                ui.OnMessage("有异常卷，是否处理异常卷？", DialogResult.Yes);
                // seen records what the handler observes; saw adds a value and returns true, so it
                // can sit inside the && chains that ui.Answer takes.
                var seen = new List<object>();
                Func<object, bool> saw = x => { seen.Add(x); return true; };
                // The handler acts only once a message beyond those already counted here has come
                // up, so it does not touch the scan screen before the run has raised one.
                int messages = ui.Messages.Count;
                ui.Answer(f => f is ThirdPartSummaryScan && ui.Messages.Count > messages && ui.Run(f, () =>
                {
                    ThirdPartSummaryScan scan = (ThirdPartSummaryScan)f;
                    DataGridView errors = Find<DataGridView>(scan, "dgvError");
                    // The first value seen is the unmatched sheet's number, 0109; the cell click
                    // must then load that sheet's image into picScan.
                    seen.Add(errors.Rows[0].Cells["学生信息"].Value);
                    UiDriver.Raise(errors, "OnCellClick", new DataGridViewCellEventArgs(0, 0));
                    seen.Add(Find<PictureBox>(scan, "picScan").Image != null);
                    // Searching by name must list exactly one student, since Single throws
                    // otherwise; checking and clicking its radio button matches the sheet, and
                    // 是否匹配 must then read 是.
                    Find<TextBox>(scan, "txtSearch").Text = "李娜";
                    Find<Button>(scan, "btnSearch").PerformClick();
                    RadioButton student = Find<Panel>(scan, "panelExpStudent").Controls.Cast<Control>().SelectMany(x => x.Controls.OfType<RadioButton>()).Single();
                    student.Checked = true;
                    UiDriver.Raise(student, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                    seen.Add(errors.Rows[0].Cells["是否匹配"].Value);
                    ui.OnMessage("请确认异常卷是否处理完成？", DialogResult.Yes);
                    // After 完成处理 the result grid must hold two rows, 0101 and the hand-matched
                    // sheet.
                    Find<Button>(scan, "btnExpDone").PerformClick();
                    UiDriver.RunUntil(() => Find<DataGridView>(scan, "dgvResult").Rows.Count == 2);
                    // Double-clicking a result row must open ImagesView showing an image, closed
                    // with Cancel; the link must open InstructionForm, recorded as 说明.
                    ui.Answer(f => f is ImagesView && saw(f.Controls.OfType<PictureBox>().Single().Image != null) && Close(f, DialogResult.Cancel));
                    UiDriver.Raise(Find<DataGridView>(scan, "dgvResult"), "OnCellDoubleClick", new DataGridViewCellEventArgs(1, 0));
                    ui.Answer(f => f is InstructionForm && saw("说明") && Close(f, DialogResult.Cancel));
                    UiDriver.Raise(Find<LinkLabel>(scan, "linkLabel"), "OnLinkClicked", new LinkLabelLinkClickedEventArgs(null));
                    // 返回 leaves the scan screen so the school's row can show its count.
                    Find<Button>(scan, "btnBack").PerformClick();
                }));
                Find<Button>(form, "btn第一中学").PerformClick();

                UiDriver.RunUntil(() => Shows(form, "lbl第一中学", "2份"), 120, ui);
                // The values must come in the order the handler met them: the number, the image,
                // the match, the result image and the instructions.
                Assert.Equal(new object[] { "0109", true, "是", true, "说明" }, seen);
                // The hand-matched sheet must be stored as student 103 with exam number 0103, so
                // the searched name is expected to belong to that student.
                Assert.Equal("0103", (string)Score(platform, "v1", ExamId, 103)["exam_number"]);
                // Afterwards no TK_Student row may have Isuploaded set to '1'.
                Assert.Empty(SqliteHelper.ExecuteDataset("select * from TK_Student where Isuploaded='1'").Tables[0].Rows);
            }
        }

        /// <summary>
        /// Two-page tagged sheets named as a scanner names them (图像1.jpg, ...), as the screen
        /// gets them from ThirdPartStep1 for such a paper: the first student is read in name order,
        /// the second's number is not on the roster, the third's pages are upside down and the
        /// fourth's first page lost its tag. The second's next page is shown; the third's pages are
        /// shown reversed (正反颠倒) and turned (上下颠倒); the fourth's tag is painted back (修图);
        /// and 完成处理 detects the turned and the repaired pages again and uploads them.
        /// </summary>
        [Fact]
        public void TurnedPagesAreShownAndDetectedAgain()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            using (UiDriver ui = new UiDriver())
            using (ProgramProcess.Screen(platform, "ThirdPartyScorePaperQT", ExamId))
            {
                // Two tagged pages, with two objectives on page 1 and one subjective on page 2;
                // SaveTags writes 1_cut.jpg and 2_cut.jpg for these tags.
                JObject template = SheetDrawer.Template(2, 2, 1, tagged: true);
                SheetDrawer.SaveTags(template);
                string dir = Path.Combine(Path.GetTempPath(), "sheets-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                string[] numbers = { "0101", "0109", "0102", "0103" };
                // Eight files, two per student: even n is page 1 with the number and answers A and
                // B, odd n is page 2 with score box 2 struck in red; n/2 of 2 is the third
                // student, 0102, whose 图像5 and 图像6 are turned 180 degrees.
                for (int n = 0; n < 8; n++)
                {
                    bool first = n % 2 == 0;
                    SheetDrawer.Draw(template, Path.Combine(dir, "图像" + (n + 1) + ".jpg"), first ? 1 : 2, first ? numbers[n / 2] : "",
                        first ? new[] { "A", "B" } : null, first ? null : new[] { 2 }, angle: n / 2 == 2 ? 180 : 0);
                }
                // The image is loaded from a copy of its bytes, so the file is not held open while
                // it is overwritten.
                using (Bitmap page = new Bitmap(new MemoryStream(File.ReadAllBytes(Path.Combine(dir, "图像7.jpg")))))
                {
                    using (Graphics g = Graphics.FromImage(page))
                    {
                        // 图像7 is the fourth student's page 1; its tag bar was drawn over x 340 to
                        // 412 and y 190 to 214, so this white rectangle, x 330 to 430 and y 180 to
                        // 224, erases the whole tag.
                        g.FillRectangle(Brushes.White, 330, 180, 100, 44);
                    }
                    page.Save(Path.Combine(dir, "图像7.jpg"), ImageFormat.Jpeg);
                }
                // The roster holds 0101, 0102 and 0103 but not 0109, which leaves the second
                // student unmatched.
                Roster(101, 102, 103);
                ui.OnMessage("导入的图片名不是按数字顺序排列", DialogResult.OK);
                ui.OnMessage("有异常卷，是否处理异常卷？", DialogResult.Yes);
                using (ThirdPartSummaryScan scan = new ThirdPartSummaryScan(dir, "联考语文", template.ToString(), 2, new List<string> { "1", "2" }, new List<string> { "1", "2" }, 0, true, false))
                {
                    scan.Show();
                    // Once the first message has been counted, the first student must already be
                    // stored with both pages.
                    UiDriver.RunUntil(() => ui.Messages.Count == 1);
                    Assert.Equal(2, Score(platform, "v1", ExamId, 101)["paper_pic"].Count());

                    DataGridView errors = Find<DataGridView>(scan, "dgvError");
                    PictureBox picture = Find<PictureBox>(scan, "picScan");
                    // Finds a row by its 扫描序号; Equals on the int matches only a cell holding the
                    // same int value.
                    Func<int, int> row = seq => errors.Rows.Cast<DataGridViewRow>().Single(r => seq.Equals(r.Cells["扫描序号"].Value)).Index;
                    var shown = new List<Image>();
                    foreach (int seq in new[] { 2, 3 })
                    {
                        // Raising OnCellClick fires the click event without moving the current
                        // cell, so the row is made current as well.
                        errors.CurrentCell = errors.Rows[row(seq)].Cells[0];
                        UiDriver.Raise(errors, "OnCellClick", new DataGridViewCellEventArgs(0, row(seq)));
                        shown.Add(picture.Image);
                        Find<Button>(scan, seq == 2 ? "btnSwitch" : "btnDD").PerformClick();
                        shown.Add(picture.Image);
                    }
                    Find<Button>(scan, "btnXZ").PerformClick();
                    shown.Add(picture.Image);
                    // Distinct compares Image objects by reference, so each of the five captures,
                    // after two row clicks and three button clicks, must find a new image in
                    // picScan.
                    Assert.Equal(5, shown.Where(x => x != null).Distinct().Count());
                    // Scan 4 is the fourth student, whose tag was erased; btnImage opens ExpPaint,
                    // which PaintTag answers.
                    errors.CurrentCell = errors.Rows[row(4)].Cells[0];
                    ui.Answer(f => f is ExpPaint && PaintTag(f));
                    Find<Button>(scan, "btnImage").PerformClick();
                    ui.OnMessage("请确认异常卷是否处理完成？", DialogResult.Yes);
                    Find<Button>(scan, "btnExpDone").PerformClick();

                    // The run counts as done when students 102 and 103 both have scores and only
                    // the 0109 row is left among the errors.
                    UiDriver.RunUntil(() => Score(platform, "v1", ExamId, 103) != null && Score(platform, "v1", ExamId, 102) != null && errors.Rows.Count == 1);
                    Assert.Equal(2, Score(platform, "v1", ExamId, 102)["paper_pic"].Count());
                    Assert.Equal(2, Score(platform, "v1", ExamId, 103)["paper_pic"].Count());
                }
            }
        }

        /// <summary>While a folder runs, closing is refused and Alt+F stops it before all sheets are read.</summary>
        [Fact]
        public void AltFStopsARunThatClosingMayNotStop()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            using (UiDriver ui = new UiDriver())
            using (ProgramProcess.Screen(platform, "ThirdPartyScorePaperQT", ExamId))
            {
                // Sixteen copies of 0101 keep the run busy long enough for the close and Alt+F to
                // arrive during it.
                string template = File.ReadAllText(PlatformStandIn.SeedFile("thirdpart.json"));
                string dir = Sheets("thirdpart.json", Enumerable.Repeat("0101", 16).ToArray());
                Roster(101);
                // Three replies, one for each message this run is expected to raise.
                ui.OnMessage("正在阅卷中，不能终止程序!", DialogResult.OK);
                ui.OnMessage("是否要强制停止阅卷？", DialogResult.Yes);
                ui.OnMessage("有异常卷，是否处理异常卷？", DialogResult.No);
                using (ThirdPartSummaryScan scan = new ThirdPartSummaryScan(dir, "联考语文", template, 1, new List<string> { "1" }, new List<string> { "1" }, 0, true, false))
                {
                    scan.Show();
                    scan.Close();
                    // ProcessCmdKey is not public, so the key press goes through reflection with
                    // an empty Message.
                    MethodInfo key = typeof(ThirdPartSummaryScan).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic);
                    key.Invoke(scan, new object[] { new Message(), Keys.Alt | Keys.F });
                    UiDriver.RunUntil(() => ui.Messages.Count == 3);

                    // The form must still be open after Close, and the two grids together may hold
                    // at most 15 of the 16 sheets, showing that the run stopped early.
                    Assert.True(scan.Visible);
                    Assert.InRange(Find<DataGridView>(scan, "dgvResult").Rows.Count + Find<DataGridView>(scan, "dgvError").Rows.Count, 0, 15);
                }
            }
        }

        /// <summary>Paints the erased tag's bar back, right of its hole, with two strokes of the left button, and saves.</summary>
        static bool PaintTag(Form paint)
        {
            // The paint form must hold exactly one picture box and one 保存 button, since Single
            // throws otherwise.
            PictureBox picture = All(paint).OfType<PictureBox>().Single();
            // In page pixels the bar spans x 340 to 412 and y 190 to 214, with page 1's hole at x
            // 346 to 358 and y 196 to 208; each stroke runs from x 366 to 406 along the hole's top
            // and bottom rows, right of the hole.
            foreach (int y in new[] { 196, 208 })
            {
                UiDriver.Raise(picture, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 366, y, 0));
                UiDriver.Raise(picture, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 406, y, 0));
            }
            All(paint).OfType<Button>().Single(x => x.Text == "保存").PerformClick();
            return true;
        }

        /// <summary>Students of exam 1003's school S01, as ThirdPartStep1 stores them and marks them imported.</summary>
        static void Roster(params int[] ids)
        {
            foreach (int id in ids)
            {
                // The exam number is the id with a leading 0, so 101 becomes 0101, the number the
                // drawn sheets carry; import is set to '1'.
                SqliteHelper.ExecuteNonQuery("insert into TK_Student(StudentId,SchoolCode,SchoolName,ExamNumber,StudentName,SId,import) values(@Id,'S01','第一中学',@Number,@Name,@Id,'1')",
                    new SQLiteParameter("@Id", id), new SQLiteParameter("@Number", "0" + id), new SQLiteParameter("@Name", "学生" + id));
            }
        }
    }
}
