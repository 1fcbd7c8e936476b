/*
 * Runs the TOB screens opened by ProgramProcess.Screen against a PlatformStandIn and checks their
 * labels, checkboxes, messages and stored scores. The helpers at the end are shared with
 * ThirdPartTests through using static. Scans are drawn from a seeded template into a new temporary
 * folder. Modal forms are answered by predicates that end in a call returning true, and results
 * are read back from the score files the platform writes under its store folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using WelvaTia.AnswerPaperDesigner;
using WelvaTia.Heplers;
using WelvaTia.OtherSys;
using WelvaTia.Runtime;
using Xunit;
using static WelvaTia.Tests.UiDriver;

namespace WelvaTia.Tests
{
    /// <summary>
    /// The TOB screens (NetSummaryStep1, IntelligentSummaryStep1) against the stand-in's papers:
    /// 2001 (tob.json, class 11 science and 12 arts) and 2002 (tagged, for TOBScorePaperQT).
    /// </summary>
    public class TobTests
    {
        /// <summary>
        /// Ticking both classes must tick 全选 and disable the arts import; unticking class 11 must
        /// then leave only class 12 in Arguments.Global_Class_No, tick the arts box and enable its
        /// import, all without any message.
        /// </summary>
        [Fact]
        public void NetOpensThePaperAndTheCascadeKeepsWhatIsTicked()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            using (UiDriver ui = new UiDriver())
            using (Form form = ProgramProcess.Screen(platform, "TOBNet", PlatformStandIn.PaperId))
            {
                form.Show();
                // The classes load after Show, so the test waits until the class 12 line shows its
                // match count.
                UiDriver.RunUntil(() => Shows(form, "lblInfo12", "成功匹配"));
                Assert.Equal("高二月考英语", Find<Label>(form, "lblPaperName").Text);
                // Class 11 has three students and no matched sheets yet; the Student table holds
                // six rows across the two classes.
                Assert.Equal("(共3名学生，成功匹配试卷0份)", Find<Label>(form, "lblInfo11").Text);
                Assert.Equal(6, SqliteHelper.ExecuteDataset("select * from Student").Tables[0].Rows.Count);

                // Class 12 is ticked first and class 11 second, so the cascade to 全选 comes from
                // the second tick.
                Find<CheckBox>(form, "chkClass12").Checked = true;
                Find<CheckBox>(form, "chkClass11").Checked = true;
                Assert.True(Find<CheckBox>(form, "chkAllClass").Checked);
                Assert.False(Find<Button>(form, "btnArtsImport").Enabled);
                Find<CheckBox>(form, "chkClass11").Checked = false;

                Assert.Equal(new[] { 12 }, Arguments.Global_Class_No);
                Assert.True(Find<CheckBox>(form, "chkArts").Checked);
                Assert.True(Find<Button>(form, "btnArtsImport").Enabled);
                Assert.Empty(ui.Messages);
            }
        }

        /// <summary>
        /// 导入答卷 with no class ticked, a cancelled folder pick for the science class and an empty
        /// folder for the arts class, then the arts class's sheets: SummaryScan scores them and
        /// uploads, and the class row shows the new count.
        /// </summary>
        [Fact]
        public void NetImportsTheArtsClassAfterItsChecksAndACancelledPick()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            using (UiDriver ui = new UiDriver())
            using (Form form = ProgramProcess.Screen(platform, "TOBNet", PlatformStandIn.PaperId))
            {
                form.Show();
                UiDriver.RunUntil(() => Shows(form, "lblInfo12", "成功匹配"));
                ui.OnMessage("请选择要导入答卷的班级!", DialogResult.OK);
                Find<Button>(form, "btnImport").PerformClick();
                // cancelled is set inside the predicate because Close returns true once it has set
                // DialogResult.Cancel; RunUntil then waits for that flag.
                bool cancelled = false;
                ui.Answer(f => IsFolderPicker(f) && (cancelled = Close(f, DialogResult.Cancel)));
                Find<CheckBox>(form, "chkClass11").Checked = true;
                Find<Button>(form, "btnScienceImport").PerformClick();
                UiDriver.RunUntil(() => cancelled);
                Find<CheckBox>(form, "chkClass11").Checked = false;
                Find<CheckBox>(form, "chkClass12").Checked = true;
                // An empty temporary folder must raise the no-pictures message; the next folder
                // reply then supplies real sheets.
                ui.OnMessage("该文件夹下没有图片!", DialogResult.OK);
                ui.OnFolder(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName);
                Find<Button>(form, "btnArtsImport").PerformClick();
                UiDriver.RunUntil(() => ui.Messages.Contains("该文件夹下没有图片!"));
                ui.OnFolder(Sheets("tob.json", "1201", "1202"));
                CloseWhenDone<SummaryScan>(ui);
                Find<Button>(form, "btnArtsImport").PerformClick();

                UiDriver.RunUntil(() => Shows(form, "lblInfo12", "2份"));
                // Exactly these three messages in this order, so the cancelled pick raised none.
                Assert.Equal(new[] { "请选择要导入答卷的班级!", "该文件夹下没有图片!", "阅卷完成" }, ui.Messages);
                // Student 1202's fifth objective must read A,B because Sheets marks AB on it.
                Assert.Equal("A,B", (string)Score(platform, "marking_new", PlatformStandIn.PaperId, 1202)["answer"]["obj_questions"][4]["answer"]);
                // Class 11 keeps zero matched sheets because its pick was cancelled.
                Assert.Equal("(共3名学生，成功匹配试卷0份)", Find<Label>(form, "lblInfo11").Text);
            }
        }

        /// <summary>全选, 导入答卷: SummaryScan reads the objectives and the red score marks and uploads.</summary>
        [Fact]
        public void IntelligentImportsTheTickedClassesWithTheirRedScores()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            using (UiDriver ui = new UiDriver())
            using (Form form = ProgramProcess.Screen(platform, "TOBIntelligent", PlatformStandIn.PaperId))
            {
                form.Show();
                UiDriver.RunUntil(() => Shows(form, "lblInfo12", "成功匹配"));
                // 全选 ticks both classes, so a single folder holds one student from each.
                Find<CheckBox>(form, "chkAllClass").Checked = true;
                ui.OnFolder(Sheets("tob.json", "1101", "1201"));
                CloseWhenDone<SummaryScan>(ui);
                Find<Button>(form, "btnImport").PerformClick();

                UiDriver.RunUntil(() => Shows(form, "lblInfo11", "1份") && Shows(form, "lblInfo12", "1份"));
                JObject score = Score(platform, "marking_new", PlatformStandIn.PaperId, 1201);
                // The third objective's C and the subjective's 4.0 both come from what Sheets
                // draws: answers A B C D AB and a red stroke in score box 4.
                Assert.Equal("C", (string)score["answer"]["obj_questions"][2]["answer"]);
                Assert.Equal(4.0, (double)score["answer"]["sub_questions"][0]["score"]);
                // After an import with 全选, Arguments.Global_Class_No must be empty.
                Assert.Empty(Arguments.Global_Class_No);
            }
        }

        /// <summary>
        /// TOBScorePaperQT: the paper's tag image is downloaded into ImagesDetectCut, and the
        /// science import goes through ThirdPartSummaryScan.
        /// </summary>
        [Fact]
        public void QtPaperDownloadsItsTagAndImportsThroughThirdPartSummaryScan()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            using (UiDriver ui = new UiDriver())
            using (Form form = ProgramProcess.Screen(platform, "TOBScorePaperQT", 2002))
            {
                // The tag file is deleted first, so only the screen's own download can make the
                // byte comparison pass.
                File.Delete(Path.Combine(Application.StartupPath, "ImagesDetectCut", "1_cut.jpg"));
                form.Show();
                UiDriver.RunUntil(() => Shows(form, "lblInfo12", "成功匹配"));
                Assert.Equal(File.ReadAllBytes(PlatformStandIn.SeedFile("thirdpart_1_cut.jpg")), File.ReadAllBytes(Path.Combine(Application.StartupPath, "ImagesDetectCut", "1_cut.jpg")));
                Find<CheckBox>(form, "chkScience").Checked = true;
                // The TOB paper's sheets are drawn from the third-party template, here for
                // students 1101 and 1102, and they go through ThirdPartSummaryScan.
                ui.OnFolder(Sheets("thirdpart.json", "1101", "1102"));
                CloseWhenDone<ThirdPartSummaryScan>(ui);
                Find<Button>(form, "btnScienceImport").PerformClick();

                UiDriver.RunUntil(() => Shows(form, "lblInfo11", "2份"));
                Assert.Equal("A,B", (string)Score(platform, "marking_new", 2002, 1102)["answer"]["obj_questions"][4]["answer"]);
            }
        }

        /// <summary>Whether the screen has the control and its text holds the words.</summary>
        internal static bool Shows(Form form, string name, string words)
        {
            // Controls.Find with true searches nested controls too, so a label inside a panel
            // counts.
            return form.Controls.Find(name, true).Any(x => x.Text.Contains(words));
        }

        /// <summary>Closes the screen of type T by its 返回 button once its run ends with "阅卷完成".</summary>
        internal static void CloseWhenDone<T>(UiDriver ui) where T : Form
        {
            // done is one more than the completions already seen, so 返回 is clicked only after this
            // run's own 阅卷完成, never after an earlier one.
            int done = ui.Messages.Count(m => m == "阅卷完成") + 1;
            ui.OnMessage("阅卷完成", DialogResult.OK);
            ui.Answer(f => f is T && ui.Messages.Count(m => m == "阅卷完成") == done && Click(f, "btnBack"));
        }

        /// <summary>
        /// Returns true so it can end a predicate chain.
        /// </summary>
        static bool Click(Form form, string button)
        {
            Find<Button>(form, button).PerformClick();
            return true;
        }

        /// <summary>Whether the modal form is a FolderBrowserDialog's window.</summary>
        internal static bool IsFolderPicker(Form form)
        {
            // Reads the form's private owner field through UiDriver.Field; for a folder picker
            // that field holds the FolderBrowserDialog.
            return UiDriver.Field(form, "owner") is FolderBrowserDialog;
        }

        internal static bool Close(Form form, DialogResult result)
        {
            // Setting DialogResult on a modal form closes it; returning true lets the call sit in
            // an && chain.
            form.DialogResult = result;
            return true;
        }

        /// <summary>
        /// Draws each student's pages of a seeded template into a new folder as 1.jpg, 2.jpg, ...:
        /// the number, answers A B C D AB on page 1 and a red 4 on each subjective.
        /// </summary>
        internal static string Sheets(string templateFile, params string[] numbers)
        {
            JObject template = JObject.Parse(File.ReadAllText(PlatformStandIn.SeedFile(templateFile)));
            string dir = Path.Combine(Path.GetTempPath(), "sheets-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // n counts across students, so two students on a two-page template give 1.jpg to
            // 4.jpg, pages 1 and 2 of each in turn.
            int n = 1;
            foreach (string number in numbers)
            {
                for (int page = 1; page <= template["Sheets"].Count(); page++)
                {
                    JToken sheet = template["Sheets"][page - 1];
                    // Pages without a number grid get an empty number, only page 1 gets answers,
                    // and each subjective on the page is marked with score 4.
                    SheetDrawer.Draw(template, Path.Combine(dir, n++ + ".jpg"), page, sheet["StudentInfo"].Any() ? number : "",
                        page == 1 ? new[] { "A", "B", "C", "D", "AB" } : null, sheet["Subjectives"].Select(s => 4).ToArray());
                }
            }
            return dir;
        }

        /// <summary>The paper the stand-in last received for a student, or null.</summary>
        internal static JObject Score(PlatformStandIn platform, string api, int exam, int student)
        {
            // For api marking_new, exam 2002 and student 1102 this is
            // scores/marking_new_2002_1102.json under the store folder.
            string path = Path.Combine(platform.StoreFolder, "scores", $"{api}_{exam}_{student}.json");
            // A missing file means nothing has been stored yet, and callers wait on that null.
            return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : null;
        }
    }
}
