using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using WelvaTia.OtherSys;
using WelvaTia.Runtime;
using WelvaTia.WebClient;
using Xunit;
using static WelvaTia.Tests.UiDriver;

namespace WelvaTia.Tests
{
    /// <summary>
    /// The answer-sheet designer, started as Main does with stubs/Platform/questions.json, worked
    /// through its own handlers on sheets printed for that structure: a student number of
    /// SheetDrawer.Digits columns, objectives 1-5 (choose) and 6-7 (judge, their first two options),
    /// a subjective and the absent box.
    /// </summary>
    public class DesignerTests : IDisposable
    {
        /// <summary>
        /// Mode name of the number-grid designer; Open also uses it to choose ExamId over PaperId.
        /// </summary>
        const string TOA = "ThirdPartyMakePaperQT";
        /// <summary>
        /// Static, so all tests in the class share the one seed file path.
        /// </summary>
        static readonly string Questions = PlatformStandIn.SeedFile("questions.json");
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own random folder, and
        /// Dispose removes it afterwards.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public void Dispose()
        {
            // The folder exists only if Print ran, and a test that loads no sheet never creates
            // it; hence the check.
            if (Directory.Exists(_dir))
            {
                Directory.Delete(_dir, true);
            }
        }

        [Fact]
        public void LoadShowsOneNodePerSectionWithItsQuestions()
        {
            using (var platform = new PlatformStandIn())
            using (var ui = new UiDriver())
            using (Form form = Open(platform, TOA))
            {
                var tree = Find<TreeView>(form, "tvitems");
                Assert.Equal(new[] { "一.选择题 15分", "二.判断题 6分", "三.解答题 24分" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                // The third section's children, in tree order, include both optional questions 9A
                // and 9B.
                Assert.Equal(new[] { "题目8  (12分)", "9A  (12分)(选做题)", "9B  (12分)(选做题)" }, tree.Nodes[2].Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(5, tree.Nodes[0].Nodes.Count);
                Assert.Empty(ui.Messages);
            }
        }

        [Fact]
        public void LoadedSheetsAreCorrectedAndAPageWithoutMarksNeedsATag()
        {
            using (var platform = new PlatformStandIn())
            using (var ui = new UiDriver())
            using (Form form = Open(platform, TOA))
            {
                // Print(false) draws the sheet with corner marks, and the tag button stays
                // disabled for it.
                LoadSheet(form, ui, Print(false));
                Assert.Equal(new Size(SheetDrawer.Width, SheetDrawer.Height), ((Image)Field(form, "_img")).Size);
                Assert.False(Find<Button>(form, "btnTag").Enabled);

                // The answer is registered before the second load, because loading a further page
                // first asks whether the shown page is finished.
                ui.OnMessage("请确认当前页答卷是否设置完成", DialogResult.Yes);
                LoadSheet(form, ui, Print(true));
                Assert.Equal(2, (int)Field(form, "_paperCount"));
                Assert.True(Find<Button>(form, "btnTag").Enabled);
                // Registered before tsmPre: stepping back from a page with no settings prompts
                // first, and Yes lets the form return to page 1.
                ui.OnMessage("当前页没有进行过设置", DialogResult.Yes);
                Click(form, "tsmPre");
                Assert.Equal(1, (int)Field(form, "_currentPaperNo"));
                Assert.Equal(new Size(SheetDrawer.Width, SheetDrawer.Height), ((Image)Field(form, "_img")).Size);
                // The recorded texts carry punctuation beyond the registered prefixes and appear
                // in the order they were shown.
                Assert.Equal(new[] { "请确认当前页答卷是否设置完成？", "当前页没有进行过设置，如果返回上一页，当前页将被删除！\n是否返回上一页？" }, ui.Messages);
            }
        }

        [Fact]
        public void ASheetThatCannotBeCorrectedLeavesNoPageBehind()
        {
            using (var platform = new PlatformStandIn())
            using (var ui = new UiDriver())
            using (Form form = Open(platform, TOA))
            {
                LoadSheet(form, ui, Print(false));
                string unreadable = Path.Combine(_dir, "unreadable.jpg");
                // Plain text under a .jpg name, so the correction of this "sheet" fails.
                File.WriteAllText(unreadable, "no image");
                ui.OnMessage("请确认当前页答卷是否设置完成", DialogResult.Yes);
                // Both answers are queued because the confirmation comes first and the correction
                // error follows it.
                ui.OnMessage("答卷校正错误", DialogResult.OK);
                LoadSheet(form, ui, unreadable);

                ui.OnMessage("请确认当前页答卷是否设置完成", DialogResult.Yes);
                LoadSheet(form, ui, Print(true));
                Assert.Single((List<string>)Field(form, "_imagePaths"));
                // The failed load is not counted: 2 covers only the first and last good sheets.
                Assert.Equal(2, (int)Field(form, "_paperCount"));
            }
        }

        [Fact]
        public void TheTagIsCutBesideTheProgram()
        {
            using (var platform = new PlatformStandIn())
            using (var ui = new UiDriver())
            using (Form form = Open(platform, TOA))
            {
                LoadSheet(form, ui, Print(true));
                Click(form, "btnTag");
                // Rectangle given in sheet pixels; Drag scales it to the picture box.
                Drag(form, new Rectangle(330, 180, 90, 40));
                // The cut is written under the startup folder as 1_cut.jpg.
                using (var cut = Image.FromFile(Path.Combine(Application.StartupPath, "ImagesDetectCut", "1_cut.jpg")))
                {
                    // The range 88 to 92 around the 90-pixel drag allows for the Ceiling rounding
                    // in Mouse and the scaling back to sheet pixels.
                    Assert.InRange(cut.Width, 88, 92);
                }
                var tag = ((List<TagInfo>)Field(form, "_tagInfos")).Single();
                Assert.InRange(tag.startX, 329, 332);
                Assert.Empty(ui.Messages);
            }
        }

        [Fact]
        public void StudentNumberAndAbsentAreasAreFoundOnTheSheet()
        {
            using (var platform = new PlatformStandIn())
            using (var ui = new UiDriver())
            using (Form form = Open(platform, TOA))
            {
                LoadSheet(form, ui, Print(false));
                SetStudentInfo(form);
                // Registered before btnAbsent, since marking the absent area asks this question
                // first.
                ui.OnMessage("是否是闭合框", DialogResult.Yes);
                Click(form, "btnAbsent");
                Drag(form, AbsentArea);

                var student = Areas(form).Single(a => a.QuestionType == AnswerPaperSetting.SectionType.StudentInfo);
                // Every one of the SheetDrawer.Digits columns must hold exactly 10 points.
                Assert.Equal(Enumerable.Repeat(10, SheetDrawer.Digits), student.ResultItemPoints.Select(digit => digit.Count));
                // The grid is taken to start at (30, 40), with a 26-pixel column pitch and a
                // 16-pixel row pitch. For column 2, row 7, P.X must be 82 ± 1 and P.Y 152 ± 1.
                Assert.InRange(student.ResultItemPoints[2][7].P.X, 30 + 2 * 26 - 1, 30 + 2 * 26 + 1);
                Assert.InRange(student.ResultItemPoints[2][7].P.Y, 40 + 7 * 16 - 1, 40 + 7 * 16 + 1);
                var absent = Areas(form).Single(a => a.QuestionType == AnswerPaperSetting.SectionType.Absent).ResultItemPoints.Single().Single();
                Assert.True(absent.C);
                // Within 1 of 420, inside AbsentArea's 414 to 450 span.
                Assert.InRange(absent.P.X, 419, 421);
                Assert.Equal(new[] { "是否是闭合框？" }, ui.Messages);
            }
        }

        [Fact]
        public void CheckedQuestionsAreJoinedToTheOptionsFoundInTheirArea()
        {
            using (var platform = new PlatformStandIn())
            using (var ui = new UiDriver())
            using (Form form = Open(platform, TOA))
            {
                LoadSheet(form, ui, Print(false));
                // Checks all five questions of section 0, so the cut area is joined to questions 1
                // to 5.
                Check(form, 0);
                Click(form, "tsmStartScreen");
                Drag(form, ChooseArea);
                Assert.True(Find<Panel>(form, "panelRecognition").Visible);
                // After the cut, the panel proposes 4 rows and 5 columns.
                Assert.Equal(new[] { 4m, 5m }, new[] { Find<NumericUpDown>(form, "nudRowCount").Value, Find<NumericUpDown>(form, "nudColumnCount").Value });
                // Rate 1 passes (5, 5) to the bar unscaled, in the bar's own coordinates.
                Mouse(Find<Panel>(form, "panelRecognitionBar"), "OnMouseDown", 5, 5, 1); // grabbing the panel's bar
                // With the orientation the form opened with, recognition reports an error. After
                // chkH is selected, the second attempt passes.
                ui.OnMessage("横竖排设置错误", DialogResult.OK);
                Click(form, "btnRecognition");
                Find<RadioButton>(form, "chkH").Checked = true;
                Click(form, "btnRecognition");
                Click(form, "btnSucc");

                var area = Areas(form).Single();
                Assert.Equal(new[] { 1, 2, 3, 4, 5 }, area.ItemQuestions.Select(q => q.ItemQuestionNo));
                Assert.Equal(new[] { 4, 4, 4, 4, 4 }, area.ResultItemPoints.Select(q => q.Count));
                // Row 3 lies at 220 + 3 × 24 = 292, within 1 pixel.
                Assert.InRange(area.ResultItemPoints[3][1].P.Y, 220 + 3 * 24 - 1, 220 + 3 * 24 + 1);
                // btnSucc closes the recognition panel once the area is joined.
                Assert.False(Find<Panel>(form, "panelRecognition").Visible);
                Assert.Equal(new[] { "横竖排设置错误。" }, ui.Messages);
            }
        }

        /// <summary>TOA with the number grid, TOB with the number in a barcode (条码).</summary>
        [Theory]
        [InlineData(TOA, "/v1/exam/info/1001", "papers/v1_1001.json", false)]
        [InlineData("TOBMakePaperQT", "/marking_new/paper_detail?marking_paper_id=2001", "papers/marking_new_2001.json", true)]
        public void TheSavedTemplateIsBuiltOnThePlatformAndReadsTheSheet(string mode, string detail, string record, bool code)
        {
            using (var platform = new PlatformStandIn())
            using (var ui = new UiDriver())
            using (Form form = Open(platform, mode))
            {
                // The theory covers both modes. In code mode the printed label holds "1", and the
                // student area is marked as a code with chkCode instead of a number grid.
                LoadSheet(form, ui, Print(false, code));
                if (code)
                {
                    Click(form, "btnStuInfo");
                    Drag(form, new Rectangle(146, 26, 238, 98));
                    Find<CheckBox>(form, "chkCode").Checked = true;
                    Click(form, "btnSucc");
                }
                else
                {
                    SetStudentInfo(form);
                }
                ui.OnMessage("是否是闭合框", DialogResult.Yes);
                Click(form, "btnAbsent");
                Drag(form, AbsentArea);
                Cut(form, 0, ChooseArea);
                Find<RadioButton>(form, "chkH").Checked = true;
                Click(form, "btnRecognition");
                Click(form, "btnSucc");
                // The judge section. No orientation is set here; the radio buttons keep whatever
                // they hold after the choose area.
                Cut(form, 1, new Rectangle(54, 334, 58, 48));
                Click(form, "btnRecognition");
                Click(form, "btnSucc");
                for (int i = 0; i < 3; i++)
                {
                    // Each subjective is cut on its own, 50 pixels below the last: tops at 470,
                    // 520 and 570.
                    Cut(form, 2, new Rectangle(24, 470 + 50 * i, 200, 40), i);
                    if (i > 0)
                    {
                        Find<TextBox>(form, "txtNumberArrother").Text = ""; // 9A and 9B share the number 9
                    }
                    // Both answers are queued before btnAddOther: OK confirms the link, and No
                    // ends cutting for the current question.
                    ui.OnMessage("确定要关联", DialogResult.OK);
                    ui.OnMessage("是否继续进行当前题目划题", DialogResult.No);
                    Click(form, "btnAddOther");
                }
                ui.OnMessage("请确认以上信息是否正确", DialogResult.Yes);
                ui.OnMessage("保存完成", DialogResult.OK);
                Click(form, "tsmSaveSetting");
                // Saving finishes later than the click, so RunUntil keeps going until a message
                // starting with "保存" arrives.
                UiDriver.RunUntil(() => ui.Messages.Last().StartsWith("保存"));
                Assert.Equal("保存完成！", ui.Messages.Last());
                Assert.NotEmpty((string)JObject.Parse(File.ReadAllText(Path.Combine(platform.StoreFolder, record)))["question_structure"]);

                // The detail response holds data.detect_json, which is itself a URL. It is fetched
                // with DownloadClient to get the template text.
                string template = AppWebClient.DownloadClient.GetStringAsync((string)JObject.Parse(AppWebClient.Client.GetStringAsync(detail).Result)["data"]["detect_json"]).Result;
                var printed = SheetDrawer.Template(1, 7, 1, absent: true, codeMode: code);
                // Answers are in question order. Over four options, "C" gives 0010, "BD" gives
                // 0101 and "" gives 0000. Over the judges' two options, "A" gives 10 and "B" gives
                // 01.
                string scan = SheetDrawer.Draw(printed, Path.Combine(_dir, "filled.jpg"), 1, "2705", new[] { "A", "C", "B", "BD", "", "A", "B" }, absent: true, angle: 1);
                // The 0.45f threshold is passed to DoDetect as it is.
                var read = JObject.Parse(new PeldeVik.Detecter(template).DoDetect(scan, _dir, false, 0.45f));
                Assert.Equal("2705", (string)read["StudentNumber"]);
                Assert.True((bool)read["Absent"]);
                // Each objective becomes one string of its options' M flags, 1 when set.
                Assert.Equal(new[] { "1000", "0010", "0100", "0101", "0000", "10", "01" },
                    read["Sheet"]["Objectives"].Select(q => string.Concat(q["OptionCoordinates"].Select(b => (bool)b["M"] ? 1 : 0))));
            }
        }

        /// <summary>
        /// Rectangles in sheet pixels, shared by every test that drives these areas.
        /// </summary>
        static readonly Rectangle StudentArea = new Rectangle(24, 34, 108, 166), AbsentArea = new Rectangle(414, 94, 36, 24), ChooseArea = new Rectangle(54, 214, 116, 114);

        /// <summary>学生信息 over the number grid, 竖排 with one column per digit, 识别 and 确定关联.</summary>
        static void SetStudentInfo(Form form)
        {
            Click(form, "btnStuInfo");
            Drag(form, StudentArea);
            Find<RadioButton>(form, "chkV").Checked = true;
            // One column per digit, so recognition yields SheetDrawer.Digits groups.
            Find<NumericUpDown>(form, "nudColumnCount").Value = SheetDrawer.Digits;
            Click(form, "btnRecognition");
            Click(form, "btnSucc");
        }

        /// <summary>Checks only the questions of a section (all, or the one at index) and cuts their area.</summary>
        static void Cut(Form form, int section, Rectangle area, int index = -1)
        {
            Check(form, section, index);
            Click(form, "tsmStartScreen");
            Drag(form, area);
        }

        static void Check(Form form, int section, int index = -1)
        {
            foreach (TreeNode top in Find<TreeView>(form, "tvitems").Nodes)
            {
                foreach (TreeNode node in top.Nodes)
                {
                    // Only the chosen section's children end up checked, and every other node is
                    // cleared. With section 2 and index 1, only the second child (9A) stays
                    // checked; an index of -1 checks the whole section.
                    node.Checked = top.Index == section && (index < 0 || node.Index == index);
                }
            }
        }

        static AnswerPaperSetting.QuestionArea[] Areas(Form form)
        {
            // ToArray copies the list, so the caller's snapshot does not follow later changes to
            // the form's list.
            return ((List<AnswerPaperSetting.QuestionArea>)Field(form, "_resultQAList")).ToArray();
        }

        static Form Open(PlatformStandIn platform, string mode)
        {
            // TOA takes ExamId, and any other mode takes PaperId.
            Form form = ProgramProcess.Screen(platform, mode, mode == TOA ? PlatformStandIn.ExamId : PlatformStandIn.PaperId, "S01", Questions);
            form.Show();
            // Show raises the form's load, and DoEvents handles the pending messages before a test
            // touches controls.
            Application.DoEvents();
            return form;
        }

        /// <summary>Draws the printed sheet: with corner marks, or without them and with a tag; with a barcode label in code mode.</summary>
        string Print(bool tagged, bool code = false)
        {
            Directory.CreateDirectory(_dir);
            // A random file name gives each print its own file. In code mode the label carries
            // "1"; otherwise it is empty.
            return SheetDrawer.Draw(SheetDrawer.Template(1, 7, 1, absent: true, tagged: tagged, codeMode: code), Path.Combine(_dir, Path.GetRandomFileName() + ".jpg"), 1, code ? "1" : "");
        }

        /// <summary>加载答卷, picking the file in the open-file dialog as an operator does.</summary>
        static void LoadSheet(Form form, UiDriver ui, string file)
        {
            // Returns false for any window whose owner field is not an OpenFileDialog, and true
            // once the path has been submitted.
            ui.Answer(f =>
            {
                var dialog = Field(f, "owner") as OpenFileDialog;
                if (dialog == null)
                {
                    return false;
                }
                ((ComboBox)Field(dialog, "fileNameComboBox")).Text = file;
                ((Button)Field(dialog, "openSaveButton")).PerformClick();
                return true;
            });
            // The answer is registered first because the click opens the dialog modally and does
            // not return until the dialog closes.
            Click(form, "tsmLoadPic");
        }

        /// <summary>Drags over an area given in the sheet's pixels.</summary>
        static void Drag(Form form, Rectangle area)
        {
            var picture = Find<PictureBox>(form, "PicAnswerPaper");
            // For example, a 1000-pixel-high image in a 500-pixel-high box gives a rate of 2, so
            // the sheet point (330, 180) becomes (165, 90) in the control.
            double rate = (double)((Image)Field(form, "_img")).Height / picture.Height;
            Mouse(picture, "OnMouseDown", area.Left, area.Top, rate);
            Mouse(picture, "OnMouseMove", area.Right, area.Bottom, rate);
            Mouse(picture, "OnMouseUp", area.Right, area.Bottom, rate);
        }

        static void Mouse(Control control, string name, int x, int y, double rate)
        {
            // Ceiling rounds up, so 331 / 2 = 165.5 becomes 166. This rounding is why the
            // assertions allow a pixel or two.
            var args = new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Ceiling(x / rate), (int)Math.Ceiling(y / rate), 0);
            // Calls the protected OnMouseDown, OnMouseMove or OnMouseUp through reflection, which
            // reaches the form's handlers without real input.
            typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { args });
        }

        static void Click(Form form, string name)
        {
            // Looks the item up by its field name. Anything that is neither a ToolStripItem nor a
            // Button fails in the cast below.
            object item = Field(form, name);
            if (item is ToolStripItem)
            {
                ((ToolStripItem)item).PerformClick();
            }
            else
            {
                ((Button)item).PerformClick();
            }
        }
    }
}
