using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using WelvaTia.Heplers;
using WelvaTia.Runtime;
using Xunit;
using static WelvaTia.Tests.UiDriver;

namespace WelvaTia.Tests
{
    /// <summary>
    /// The using blocks unwind in reverse, so each test's form is disposed before its driver, and
    /// the driver before the platform.
    /// </summary>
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

                // The paper name label reflects the loaded exam, and each school row's label
                // starts as a bare roster count.
                Assert.Equal("期中统考数学", form.Controls.Find("lblPaperName", true).Single().Text);
                Assert.Equal("(学生合计3人)", form.Controls.Find("lbl第一中学", true).Single().Text);
                // Six TK_Student rows against three for 第一中学 shows the table holds the exam's
                // whole roster, not one school's.
                Assert.Equal(6, SqliteHelper.ExecuteDataset("select * from TK_Student").Tables[0].Rows.Count);
                // The driver records every message box, answered or not, so an empty list means
                // loading raised none.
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
                // The folder answer is queued before the click that opens the browser, because the
                // driver only looks at answers already in its list when a tick finds the modal
                // form.
                ui.OnFolder(Samples("1001"));
                // Declines the exception-sheet prompt; the exception-view tests answer Yes
                // instead.
                ui.OnMessage("有异常卷", DialogResult.No);
                // The summary window is closed only after a message mentioning 异常卷 has been
                // recorded, that is, once the run has ended.
                ui.Answer(f => f is SummaryScan && ui.Messages.Any(x => x.Contains("异常卷")) && Close(f));
                // Answers the confirmation holding 退出 that is expected while the summary window
                // closes.
                ui.OnMessage("退出", DialogResult.Yes);
                ((Button)form.Controls.Find("btn第一中学", true).Single()).PerformClick();
                // RunUntil pumps the message loop; passing ui makes a kept operator failure or a
                // timeout report the recorded messages.
                UiDriver.RunUntil(() => form.Controls.Find("lbl第一中学", true).Single().Text.Contains("成功匹配"), 60, ui);

                // Three on the roster, two sheets matched; the exception-view test on the same
                // samples reaches three once the unknown sheet is matched by hand.
                Assert.Equal("(学生合计3人，成功匹配试卷2份)", form.Controls.Find("lbl第一中学", true).Single().Text);
                // Score files are named v1_<exam>_<student id>.json, so 101 is a student of this
                // exam's roster.
                Assert.True(File.Exists(Path.Combine(platform.StoreFolder, "scores", "v1_1001_101.json")));
            }
        }

        [Fact]
        public void ATemplateThatDoesNotParseBuildsNoSchoolRows()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            using (UiDriver ui = new UiDriver())
            {
                // A lone "{" makes the one-page template fail to parse before the screen is
                // created.
                File.WriteAllText(Path.Combine(platform.StoreFolder, "files", "toa_1page.json"), "{");
                using (Form form = ProgramProcess.Screen(platform, "TOAScorePaper", 1001))
                {
                    // Show is called directly because Open would wait for school buttons that this
                    // case never builds.
                    form.Show();
                    // Loading is over once the JSON error box has been recorded (the driver
                    // answers it with its first button) and panelContain is visible.
                    UiDriver.RunUntil(() => ui.Messages.Contains("检测Json错误!") && Find<Panel>(form, "panelContain").Visible, 60, ui);

                    Assert.Empty(form.Controls.Find("btn第一中学", true));
                }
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
                // The school rows must be usable before the import button is clicked.
                Open(form);
                Button selectImport = (Button)form.Controls.Find("btnSelectImport", true).Single();
                selectImport.PerformClick();
                // With nothing ticked, the click only raises a box that the driver records and
                // dismisses, so a count of one means it was shown.
                UiDriver.RunUntil(() => ui.Messages.Count == 1);
                Assert.Equal("请选择要导入的学校!", ui.Messages[0]);

                ((CheckBox)form.Controls.Find("chkSchool第二中学", true).Single()).Checked = true;
                // The folder answer is queued only now, so the first click, which must not open a
                // browser, cannot consume it.
                ui.OnFolder(Samples("1002"));
                // In this run the summary window is closed once a message holding 阅卷完成 is
                // recorded.
                ui.Answer(f => f is SummaryScan && ui.Messages.Any(x => x.Contains("阅卷完成")) && Close(f));
                selectImport.PerformClick();
                // The two-page run is given 120 s.
                UiDriver.RunUntil(() => form.Controls.Find("lbl第二中学", true).Single().Text.Contains("成功匹配"), 120, ui);

                Assert.Equal("(学生合计3人，成功匹配试卷2份)", form.Controls.Find("lbl第二中学", true).Single().Text);
                // The unticked school's label keeps its bare count, showing only the ticked school
                // was imported.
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
                // Score file of the student the search will pick; after upload it must carry exam
                // number 0103.
                string matched = Path.Combine(platform.StoreFolder, "scores", "v1_1001_103.json");
                ui.OnFolder(Samples("1001"));
                // Yes leads into the exception view in which the queued steps below work.
                ui.OnMessage("有异常卷", DialogResult.Yes);
                // The steps run after the tick through ui.Run, so boxes they open, such as the
                // 完成处理 confirmation, are answered by later ticks while the raised handler is still
                // waiting on them.
                ui.Answer(f => f is SummaryScan && ui.Messages.Any(x => x.Contains("有异常卷")) && ui.Run(f, () =>
                {
                    DataGridView errors = Find<DataGridView>(f, "dgvError");
                    // The first exception row shows 0199 in its 学生信息 column, a number the roster
                    // does not hold.
                    Assert.Equal("0199", errors.Rows[0].Cells["学生信息"].Value);
                    errors.CurrentCell = errors.Rows[0].Cells[0];
                    // Setting CurrentCell raises no click, so the grid's protected OnCellClick is
                    // called through reflection; the scan must then be in picScan.
                    UiDriver.Raise(errors, "OnCellClick", new DataGridViewCellEventArgs(0, 0));
                    Assert.NotNull(Find<PictureBox>(f, "picScan").Image);

                    // The name search must leave exactly one student; Single fails on none or
                    // several.
                    Find<TextBox>(f, "txtSearch").Text = "李娜";
                    UiDriver.Raise(Find<Button>(f, "btnSearch"), "OnClick", EventArgs.Empty);
                    // The student's radio button sits one level down, inside a child control of
                    // panelExpStudent.
                    RadioButton student = f.Controls.Find("panelExpStudent", true).Single().Controls.Cast<Control>()
                        .SelectMany(x => x.Controls.OfType<RadioButton>()).Single();
                    student.Checked = true;
                    // The click handler is raised as well as setting Checked, before the row's
                    // 是否匹配 cell is read.
                    UiDriver.Raise(student, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
                    Assert.Equal("是", errors.Rows[0].Cells["是否匹配"].Value);

                    // Queued inside the steps, just ahead of the click whose confirmation it
                    // answers.
                    ui.OnMessage("请确认异常卷是否处理完成", DialogResult.Yes);
                    UiDriver.Raise(Find<Button>(f, "btnExpDone"), "OnClick", EventArgs.Empty);
                    // Busy reads the window's private _isProcessing flag; waiting for it to clear
                    // lets detection and upload finish before the window closes.
                    UiDriver.RunUntil(() => !Busy(f));
                    f.Close();
                }));
                ((Button)form.Controls.Find("btn第一中学", true).Single()).PerformClick();
                UiDriver.RunUntil(() => form.Controls.Find("lbl第一中学", true).Single().Text.Contains("成功匹配"), 60, ui);
                // A failed assertion inside the steps disposes the window and is kept, so it is
                // rethrown here instead of being lost.
                ui.ThrowIfFailed();

                // The hand-matched sheet raises the count from two to three.
                Assert.Equal("(学生合计3人，成功匹配试卷3份)", form.Controls.Find("lbl第一中学", true).Single().Text);
                Assert.Contains("\"exam_number\":\"0103\"", File.ReadAllText(matched));
            }
        }

        /// <summary>
        /// The two-page exam: an exception pair matched by the scanner branch is uploaded by
        /// 完成处理 under the matched student's id and exam number, and closing the window goes
        /// back to the school rows with their counts reloaded.
        /// </summary>
        [Fact]
        public void ExceptionViewMatchesAnUnknownPagePairAndUploadsIt()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            using (UiDriver ui = new UiDriver())
            using (Form form = ProgramProcess.Screen(platform, "TOAScorePaper", 1002))
            {
                Open(form);
                // The two-page template gives SheetDrawer the layout to draw the scans.
                JObject template = JObject.Parse(File.ReadAllText(PlatformStandIn.SeedFile("toa_2pages.json")));
                string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(folder);
                // One pair of scans: page one printed with 0199, a number not on the roster, and
                // page two with an empty number, so the pair ends among the exception sheets.
                SheetDrawer.Draw(template, Path.Combine(folder, "1.jpg"), 1, "0199", new[] { "B" });
                SheetDrawer.Draw(template, Path.Combine(folder, "2.jpg"), 2, "", null, new[] { 1 }, red: false);
                string matched = "";
                ui.OnFolder(folder);
                ui.OnMessage("有异常卷", DialogResult.Yes);
                ui.Answer(f => f is SummaryScan && ui.Messages.Any(x => x.Contains("有异常卷")) && ui.Run(f, () =>
                {
                    DataGridView errors = Find<DataGridView>(f, "dgvError");
                    // The row is chosen by its own first-cell value, so the test does not depend
                    // on the sequence the pair was given.
                    Select(errors, errors.Rows[0].Cells[0].Value.ToString());
                    // Here the search is by exam number rather than by name.
                    Find<TextBox>(f, "txtSearch").Text = "0103";
                    UiDriver.Raise(Find<Button>(f, "btnSearch"), "OnClick", EventArgs.Empty);
                    RadioButton student = f.Controls.Find("panelExpStudent", true).Single().Controls.Cast<Control>()
                        .SelectMany(x => x.Controls.OfType<RadioButton>()).Single();
                    student.Checked = true;
                    UiDriver.Raise(student, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
                    // The radio text is read after the click; it must end with 已匹配.
                    matched = student.Text;

                    ui.OnMessage("请确认异常卷是否处理完成", DialogResult.Yes);
                    UiDriver.Raise(Find<Button>(f, "btnExpDone"), "OnClick", EventArgs.Empty);
                    UiDriver.RunUntil(() => !Busy(f));
                    f.Close();
                }));
                ((Button)form.Controls.Find("btn第一中学", true).Single()).PerformClick();
                UiDriver.RunUntil(() => form.Controls.Find("lbl第一中学", true).Single().Text.Contains("成功匹配"), 120, ui);
                ui.ThrowIfFailed();

                Assert.EndsWith("已匹配", matched);
                // One sheet, since the folder holds only this hand-matched pair.
                Assert.Equal("(学生合计3人，成功匹配试卷1份)", form.Controls.Find("lbl第一中学", true).Single().Text);
                JObject stored = JObject.Parse(File.ReadAllText(Path.Combine(platform.StoreFolder, "scores", "v1_1002_103.json")));
                // Both the student id 103 and exam number 0103 come from the student picked by the
                // search, not from the 0199 printed on the sheet.
                Assert.Equal("103,0103", stored["student_id"] + "," + stored["exam_number"]);
            }
        }

        /// <summary>
        /// 上下颠倒 turns an upside-down sheet and 修图 paints back a corner mark of a sheet that could not be read;
        /// 完成处理 detects both repaired sheets again and uploads them.
        /// </summary>
        [Fact]
        public void TurnedAndRepairedSheetsAreDetectedAgain()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            using (UiDriver ui = new UiDriver())
            using (Form form = ProgramProcess.Screen(platform, "TOAScorePaper", 1001))
            {
                Open(form);
                JObject template = JObject.Parse(File.ReadAllText(PlatformStandIn.SeedFile("toa_1page.json")));
                string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(folder);
                // The first sheet is drawn turned by 180 degrees, with answer A.
                SheetDrawer.Draw(template, Path.Combine(folder, "1.jpg"), 1, "0101", new[] { "A" }, angle: 180);
                // Draw returns the path it wrote, which is then damaged in place.
                string damaged = SheetDrawer.Draw(template, Path.Combine(folder, "2.jpg"), 1, "0102", new[] { "B" });
                using (Bitmap scan = new Bitmap(new MemoryStream(File.ReadAllBytes(damaged))))
                {
                    using (Graphics g = Graphics.FromImage(scan))
                    {
                        // The white square covers 26 to 54 px on both axes, the area the repair
                        // stroke below paints in.
                        g.FillRectangle(Brushes.White, 26, 26, 28, 28);
                    }
                    // The bitmap was loaded from a MemoryStream, so the file is not held open and
                    // Save can overwrite it.
                    scan.Save(damaged, ImageFormat.Jpeg);
                }
                ui.OnFolder(folder);
                ui.OnMessage("有异常卷", DialogResult.Yes);
                ui.Answer(f => f is SummaryScan && ui.Messages.Any(x => x.Contains("有异常卷")) && ui.Run(f, () =>
                {
                    DataGridView errors = Find<DataGridView>(f, "dgvError");
                    // Both sheets must be in the exception list; IsNewRow skips the grid's blank
                    // input row.
                    Assert.Equal(2, errors.Rows.Cast<DataGridViewRow>().Count(x => !x.IsNewRow));
                    Select(errors, "1");
                    // btnXZ is the turn for the upside-down sheet, selected as sequence 1.
                    UiDriver.Raise(Find<Button>(f, "btnXZ"), "OnClick", EventArgs.Empty);

                    Select(errors, "2");
                    // The top left corner mark, wiped off the scan, is painted back.
                    ui.Answer(p => p is ExpPaint && ui.Run(p, () =>
                    {
                        // The paint window must hold a single PictureBox.
                        PictureBox picture = All(p).OfType<PictureBox>().Single();
                        // The stroke starts at 36,36 and zigzags to 44,44 with the left button
                        // held, staying inside the wiped square.
                        UiDriver.Raise(picture, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 36, 36, 0));
                        foreach (Point to in new[] { new Point(44, 36), new Point(44, 40), new Point(36, 40), new Point(36, 44), new Point(44, 44) })
                        {
                            UiDriver.Raise(picture, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
                        }
                        // The save button is found by its text 保存.
                        UiDriver.Raise(All(p).OfType<Button>().Single(x => x.Text == "保存"), "OnClick", EventArgs.Empty);
                    }));
                    // btnImage opens the paint window; its answer was queued first so a tick finds
                    // it once the window shows.
                    UiDriver.Raise(Find<Button>(f, "btnImage"), "OnClick", EventArgs.Empty);

                    ui.OnMessage("请确认异常卷是否处理完成", DialogResult.Yes);
                    UiDriver.Raise(Find<Button>(f, "btnExpDone"), "OnClick", EventArgs.Empty);
                    UiDriver.RunUntil(() => !Busy(f));
                    // After 完成处理 no exception rows may remain; joining every cell makes a failure
                    // show what was left.
                    Assert.Equal("", string.Join(";", errors.Rows.Cast<DataGridViewRow>().Where(x => !x.IsNewRow).Select(x => string.Join(",", x.Cells.Cast<DataGridViewCell>().Select(c => c.Value)))));
                    f.Close();
                }));
                ((Button)form.Controls.Find("btn第一中学", true).Single()).PerformClick();
                UiDriver.RunUntil(() => form.Controls.Find("lbl第一中学", true).Single().Text.Contains("成功匹配"), 60, ui);
                ui.ThrowIfFailed();

                // Answers A and B stored for 101 and 102 show both the turned and the repaired
                // sheet were read again.
                Assert.Contains("\"answer\":\"A\"", File.ReadAllText(Path.Combine(platform.StoreFolder, "scores", "v1_1001_101.json")));
                Assert.Contains("\"answer\":\"B\"", File.ReadAllText(Path.Combine(platform.StoreFolder, "scores", "v1_1001_102.json")));
            }
        }

        /// <summary>
        /// The two-page exam: 切换答卷 shows the unknown sheet's second page, and so does 正反颠倒 (its pages reversed); 说明 opens the instructions; a result row opens its student's pages in
        /// ImagesView; closing clears the run from the roster.
        /// </summary>
        [Fact]
        public void ExceptionViewShowsPagesHelpAndResultImages()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            using (UiDriver ui = new UiDriver())
            using (Form form = ProgramProcess.Screen(platform, "TOAScorePaper", 1002, "S02"))
            {
                Open(form);
                JObject template = JObject.Parse(File.ReadAllText(PlatformStandIn.SeedFile("toa_2pages.json")));
                string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(folder);
                // Two pairs: 0201 with page two, then 0299 with page two, so the view holds one
                // matched pair and one unknown pair.
                SheetDrawer.Draw(template, Path.Combine(folder, "1.jpg"), 1, "0201", new[] { "A" });
                SheetDrawer.Draw(template, Path.Combine(folder, "2.jpg"), 2, "", null, new[] { 5 }, red: false);
                SheetDrawer.Draw(template, Path.Combine(folder, "3.jpg"), 1, "0299", new[] { "B" });
                SheetDrawer.Draw(template, Path.Combine(folder, "4.jpg"), 2, "", null, new[] { 1 }, red: false);
                bool helped = false;
                int viewed = 0;
                ui.OnFolder(folder);
                ui.OnMessage("有异常卷", DialogResult.Yes);
                // (helped = true) is an assignment whose value is true, so this answer records
                // that the help window opened and then closes it.
                ui.Answer(f => f is InstructionForm && (helped = true) && Close(f));
                string pages = "";
                // The ImagesView answer records how many pictures hold an image and the text of
                // every label before closing.
                ui.Answer(f => f is ImagesView && ui.Run(f, () =>
                {
                    viewed = All(f).OfType<PictureBox>().Count(x => x.Image != null);
                    pages = string.Join(",", All(f).OfType<Label>().Select(x => x.Text));
                    f.Close();
                }));
                ui.Answer(f => f is SummaryScan && ui.Messages.Any(x => x.Contains("有异常卷")) && ui.Run(f, () =>
                {
                    DataGridView errors = Find<DataGridView>(f, "dgvError");
                    PictureBox picture = Find<PictureBox>(f, "picScan");
                    Select(errors, errors.Rows[0].Cells[0].Value.ToString());
                    // Dark counts the first page's dark pixels; after 切换答卷 and after 正反颠倒 the view
                    // must show under half as many.
                    int first = Dark(picture.Image);
                    UiDriver.Raise(Find<Button>(f, "btnSwitch"), "OnClick", EventArgs.Empty);
                    int second = Dark(picture.Image);
                    // The row is selected again so 正反颠倒 starts from the state a fresh selection
                    // gives.
                    Select(errors, errors.Rows[0].Cells[0].Value.ToString());
                    UiDriver.Raise(Find<Button>(f, "btnDD"), "OnClick", EventArgs.Empty);
                    int reversed = Dark(picture.Image);
                    Assert.True(second < first / 2 && reversed < first / 2, first + " / " + second + " / " + reversed);
                    // The link event is raised with a null link; the InstructionForm answer has
                    // set helped by the time it returns.
                    UiDriver.Raise(Find<LinkLabel>(f, "linkLabel"), "OnLinkClicked", new LinkLabelLinkClickedEventArgs(null));
                    Assert.True(helped);

                    UiDriver.Raise(Find<Button>(f, "btnBack"), "OnClick", EventArgs.Empty);
                    // A double click on column 1, row 0 of the result grid opens ImagesView for
                    // that student.
                    UiDriver.Raise(Find<DataGridView>(f, "dgvResult"), "OnCellDoubleClick", new DataGridViewCellEventArgs(1, 0));
                    // One loaded picture and a single label reading 1/2.
                    Assert.Equal("1,1/2", viewed + "," + pages);
                    f.Close();
                }));
                ((Button)form.Controls.Find("btn第二中学", true).Single()).PerformClick();
                UiDriver.RunUntil(() => form.Controls.Find("lbl第二中学", true).Single().Text.Contains("成功匹配"), 60, ui);
                ui.ThrowIfFailed();

                // The check spans the whole table, not one school, so no row may keep Images or
                // Isuploaded.
                Assert.Empty(SqliteHelper.ExecuteDataset("select * from TK_Student where Images is not null or Isuploaded is not null").Tables[0].Rows);
            }
        }

        /// <summary>Alt+F, confirmed, stops a run before all its sheets are read.</summary>
        [Fact]
        public void AltFStopsTheRun()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            using (UiDriver ui = new UiDriver())
            using (Form form = ProgramProcess.Screen(platform, "TOAScorePaper", 1001))
            {
                Open(form);
                string folder = Samples("1001");
                // Adds 37 copies, 4.jpg to 40.jpg, so the run lasts long enough to be stopped.
                for (int i = 4; i <= 40; i++)
                {
                    File.Copy(Path.Combine(folder, "2.jpg"), Path.Combine(folder, i + ".jpg"));
                }
                // Stays -1 until the steps have run; the final RunUntil waits on it.
                int read = -1;
                ui.OnFolder(folder);
                ui.OnMessage("是否要强制停止阅卷", DialogResult.Yes);
                // Taken only while Busy, so the steps start during reading.
                ui.Answer(f => f is SummaryScan && Busy(f) && ui.Run(f, () =>
                {
                    Message key = new Message();
                    // ProcessCmdKey is protected, so it is called through reflection with Alt+F as
                    // key data and a default Message.
                    typeof(SummaryScan).GetMethod("ProcessCmdKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(f, new object[] { key, Keys.Alt | Keys.F });
                    UiDriver.RunUntil(() => !Busy(f));
                    // Sums every number in lblScanStatus; a text holding 12 and 3 gives 15.
                    read = System.Text.RegularExpressions.Regex.Matches(Find<Label>(f, "lblScanStatus").Text, "[0-9]+").Cast<System.Text.RegularExpressions.Match>().Sum(x => int.Parse(x.Value));
                    f.Close();
                }));
                ((Button)form.Controls.Find("btn第一中学", true).Single()).PerformClick();
                UiDriver.RunUntil(() => read >= 0, 120, ui);

                // The stop question must have been asked and answered Yes.
                Assert.Contains("是否要强制停止阅卷？", ui.Messages);
                // The bound 39 sits below the number of the highest copy, 40.
                Assert.InRange(read, 0, 39);
            }
        }

        /// <summary>The count of dark pixels, every fourth one each way.</summary>
        static int Dark(Image image)
        {
            // The cast fails unless the PictureBox holds a Bitmap.
            Bitmap bitmap = (Bitmap)image;
            int dark = 0;
            // Steps of 4 px on both axes, so an 800 by 1000 image checks 200 × 250 = 50,000
            // pixels; only counts of the same view are compared.
            for (int x = 0; x < bitmap.Width; x += 4)
            {
                for (int y = 0; y < bitmap.Height; y += 4)
                {
                    // A pixel counts as dark when its HSL brightness is below 0.5.
                    dark += bitmap.GetPixel(x, y).GetBrightness() < 0.5f ? 1 : 0;
                }
            }
            return dark;
        }

        /// <summary>Whether the scoring window is still detecting or uploading.</summary>
        static bool Busy(Form scan)
        {
            // If the field is renamed GetField returns null and this fails with a null reference.
            return (bool)typeof(SummaryScan).GetField("_isProcessing", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(scan);
        }

        /// <summary>
        /// Selects the exception row whose first cell equals the sequence and raises the grid's
        /// cell click on it; Single throws when none or several rows match.
        /// </summary>
        static void Select(DataGridView errors, string sequence)
        {
            DataGridViewRow row = errors.Rows.Cast<DataGridViewRow>().Single(x => !x.IsNewRow && x.Cells[0].Value.ToString() == sequence);
            errors.CurrentCell = row.Cells[0];
            UiDriver.Raise(errors, "OnCellClick", new DataGridViewCellEventArgs(0, row.Index));
        }

        /// <summary>Shows the screen and waits until its school rows can be used.</summary>
        static void Open(Form form)
        {
            form.Show();
            // CanSelect needs the button visible and enabled, so the wait ends only once the 第二中学
            // row is usable.
            UiDriver.RunUntil(() => form.Controls.Find("btn第二中学", true).Any(x => x.CanSelect));
        }

        /// <summary>Closes the window after the driver's tick, so its closing questions can be answered.</summary>
        static bool Close(Form form)
        {
            // Returns true so it can end an answer's && chain, which removes the answer from the
            // driver.
            form.BeginInvoke((Action)form.Close);
            return true;
        }

        /// <summary>A copy of the seed's sample scans for an exam.</summary>
        public static string Samples(string exam)
        {
            // A fresh random temp folder each call, so tests that add or draw files leave the seed
            // untouched.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // Only files directly in the sample folder are copied; subfolders are not.
            foreach (string file in Directory.GetFiles(PlatformStandIn.SeedFile(Path.Combine("samples", exam))))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            }
            return dir;
        }
    }
}
