using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using WelvaTia.AnswerPaperDesigner;
using WelvaTia.Heplers;
using WelvaTia.Runtime;
using WelvaTia.V3.Service;
using WelvaTia.WebClient;
using Xunit;

namespace WelvaTia.Tests
{
    /// <summary>
    /// What every scoring run needs: the program's process (ProgramProcess), the platform
    /// stand-in, the client pointed at it and a local database.
    /// </summary>
    public sealed class ScoringRun : IDisposable
    {
        public PlatformStandIn Platform { get; }
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "scoring-" + Guid.NewGuid().ToString("N"));

        public ScoringRun()
        {
            ProgramProcess.Start();
            Platform = new PlatformStandIn();
            AppWebClient.PlatformUrl = AppWebClient.DownloadUrl = Platform.BaseUrl;
            AppWebClient.Init(PlatformStandIn.Token, "S01");
            Arguments.Global_Folder_Name = "B" + Path.GetFileName(Folder);
            Arguments.TK_School_Code = "S01";
            Directory.CreateDirectory(Folder);
            SqliteHelper.DbPath = Path.Combine(Folder, "WelvaTia.db");
            SqliteHelper.CreateDatabase();
        }

        public void Dispose()
        {
            Platform.Dispose();
            foreach (string type in new[] { "TongKao", "IntelligentScoring", "NetScoring" })
            {
                string dir = Path.Combine(Application.StartupPath, type, Arguments.Global_Folder_Name);
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Each scoring service over a folder of synthetic sheets, fed and read as its screen does:
    /// detection, matching against the local roster, upload to the stand-in, and the result and
    /// error rows.
    /// </summary>
    public class ScoringServiceTests : IClassFixture<ScoringRun>
    {
        readonly ScoringRun _run;

        public ScoringServiceTests(ScoringRun run)
        {
            _run = run;
            SqliteHelper.ExecuteNonQuery("delete from Student; delete from TK_Student;");
        }

        /// <summary>Single-page sheets, one thread each: two students, a number not on the roster and an unreadable file.</summary>
        [Fact]
        public void ImportScoreServiceScoresEachSheetAndReportsTheOthers()
        {
            Arguments.Global_Test = PlatformStandIn.PaperId;
            JObject template = SheetDrawer.Template(1, 2, 0);
            string dir = Sheets(template, ("1101", new[] { "A", "BC" }), ("1102", new[] { "D", "" }), ("1199", new[] { "A", "A" }));
            File.WriteAllText(Path.Combine(dir, "4.jpg"), "not an image");
            Roster(1101, 1102);
            var service = Create(2, () => new ImportScoreService("英语", template.ToString(), ScoreType.Net, 1), template);

            Run(() => service.HoleDetectedComplete, () => Directory.GetFiles(dir).OrderBy(f => f).ToList().ForEach(f => service.ScanScore.AddScanObject(new ScanObjectQT { ImagePath = f })));

            Assert.Equal(new[] { "1101:A:B,C", "1102:D:" }, Rows(service.DtResult, r => r["学生信息"] + ":" + r["No.1"] + ":" + r["No.2"]));
            Assert.Equal(new[] { "1199:学生不存在", ":图片无法识别" }, Rows(service.DtExp, r => r["学生信息"] + ":" + r["异常"]));
            Assert.Equal("B,C", (string)Score("marking_new", 1101)["answer"]["obj_questions"][1]["answer"]);
            Assert.Null(Score("marking_new", 1199));
        }

        /// <summary>A config file without filledRate: the service takes its default of 0.45.</summary>
        [Fact]
        public void ImportScoreServiceStartsWithoutAFillRateSetting()
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(Assembly.GetEntryAssembly().Location);
            string rate = config.AppSettings.Settings["filledRate"].Value;
            config.AppSettings.Settings.Remove("filledRate");
            config.Save();
            try
            {
                Assert.Null(Record.Exception(() => new ImportScoreService("英语", SheetDrawer.Template(1, 2, 0).ToString(), ScoreType.Net, 1)));
            }
            finally
            {
                config.AppSettings.Settings.Add("filledRate", rate);
                config.Save();
            }
        }

        /// <summary>A student on two double-printed sheets (four pages) sent as two groups of two.</summary>
        [Fact]
        public void DoublePrintScoreServiceJoinsAStudentsSheets()
        {
            Arguments.Global_Test = PlatformStandIn.PaperId;
            JObject template = SheetDrawer.Template(4, 2, 1, pageNos: true);
            template["Sheets"][2]["StudentInfo"] = template["Sheets"][0]["StudentInfo"].DeepClone();
            string dir = Sheets(template, ("1101", new[] { "B", "A" }));
            Roster(1101);
            var service = Create(1, () => new DoublePrintScoreService("英语", template.ToString(), ScoreType.Intelligent, 4), template);

            string[] files = Directory.GetFiles(dir).OrderBy(f => f).ToArray();
            Run(() => service.HoleDetectedComplete, () =>
            {
                service.ScanScore.AddMultiScanObject(files.Take(2).ToList());
                service.ScanScore.AddMultiScanObject(files.Skip(2).ToList());
            });

            Assert.Equal(new[] { "1101:B:A" }, Rows(service.DtResult, r => r["学生信息"] + ":" + r["No.1"] + ":" + r["No.2"]));
            Assert.Empty(service.DtExp.Rows);
            JObject score = Score("marking_new", 1101);
            Assert.Equal("3", (string)score["answer"]["sub_questions"][0]["score"]);
            Assert.Equal(4, score["exam_paper_pic"].Count());
        }

        /// <summary>SummaryScan's scan service: one group per student, uploaded as one zip; an unreadable page.</summary>
        [Fact]
        public void ScanScoreServiceUploadsMatchedGroupsTogether()
        {
            Arguments.Global_Test = PlatformStandIn.PaperId;
            JObject template = SheetDrawer.Template(1, 2, 1);
            string dir = Sheets(template, ("1101", new[] { "C", "D" }), ("1102", new[] { "A", "B" }));
            File.WriteAllText(Path.Combine(dir, "3.jpg"), "not an image");
            Roster(1101, 1102);
            var service = Create(2, () => new ScanScoreService("英语", template.ToString(), ScoreType.Intelligent, 1, false, false), template);

            Run(() => service.HoleDetectedComplete, () => Directory.GetFiles(dir).OrderBy(f => f).ToList().ForEach(f => service.ScanScore.AddMultiScanObject(new List<string> { f })));

            Assert.Equal(new[] { "1101:C:D", "1102:A:B" }, Rows(service.DtResult, r => r["学生信息"] + ":" + r["No.1"] + ":" + r["No.2"]));
            Assert.Equal(new[] { "第1面图片无法识别" }, Rows(service.DtExp, r => r["异常"]));
            JObject score = Score("marking_new", 1102);
            Assert.Equal("3", (string)score["answer"]["sub_questions"][0]["score"]);
            Assert.Equal(new[] { "1102_1.png" }, score["exam_paper_pic"].Select(p => (string)p));
        }

        /// <summary>
        /// A group with a student the platform refuses: its score post is given up and both are
        /// listed as upload failures; the retry then uploads the other one with its page.
        /// </summary>
        [Fact]
        public void ScanScoreServiceListsAGroupThePlatformRefusedAndRetriesItsStudents()
        {
            Arguments.Global_Test = PlatformStandIn.PaperId;
            JObject template = SheetDrawer.Template(1, 2, 1);
            string dir = Sheets(template, ("1101", new[] { "C", "D" }), ("1199", new[] { "A", "B" }));
            Roster(1101, 1199);
            var service = Create(2, () => new ScanScoreService("英语", template.ToString(), ScoreType.Intelligent, 1, false, false), template);

            Run(() => service.HoleDetectedComplete, () => Directory.GetFiles(dir).OrderBy(f => f).ToList().ForEach(f => service.ScanScore.AddMultiScanObject(new List<string> { f })));
            Assert.Empty(service.DtResult.Rows);
            Assert.Equal(new[] { "1101:分数上传失败", "1199:分数上传失败" }, Rows(service.DtExp, r => r["学生信息"] + ":" + r["异常"]));

            Run(() => service.MissOrFailProcessComplete, service.MissOrFailProcess);
            Assert.Equal(new[] { "1101" }, Rows(service.DtResult, r => r["学生信息"]));
            Assert.Equal(new[] { "1199:分数上传失败" }, Rows(service.DtExp, r => r["学生信息"] + ":" + r["异常"]));
            Assert.StartsWith(_run.Platform.BaseUrl, (string)Score("marking_new", 1101)["exam_paper_pic"].Single());
        }

        /// <summary>
        /// ThirdPartSummaryScan's service on a TK exam: the sheet whose number is not on the
        /// roster is matched to a student the way the screen does it, then MissOrFailProcess
        /// uploads it.
        /// </summary>
        [Fact]
        public void ScanScoreServiceQTUploadsTheSheetTheScreenMatched()
        {
            Arguments.Global_Test = PlatformStandIn.ExamId;
            JObject template = SheetDrawer.Template(1, 2, 0);
            string dir = Sheets(template, ("0101", new[] { "A", "B" }), ("0102", new[] { "B", "C" }), ("0199", new[] { "D", "D" }));
            TkRoster(101, 102, 103);
            var service = Create(2, () => new ScanScoreServiceQT("数学", template.ToString(), 1, true), template);

            Run(() => service.HoleDetectedComplete, () => Directory.GetFiles(dir).OrderBy(f => f).ToList().ForEach(f => service.ScanScore.AddMultiScanObject(new List<string> { f })));
            Assert.Equal(new[] { "0199:学生不存在" }, Rows(service.DtExp, r => r["学生信息"] + ":" + r["异常"]));
            Assert.Equal(new[] { "0101_1.png" }, Score("v1", 101)["paper_pic"].Select(p => (string)p));

            ScoreStudentExtQT sheet = service.FailStudents.Single();
            DataRow student = SqliteHelper.ExecuteDataRow("select * from TK_Student where SId=103");
            sheet.StudentInfo = student["ExamNumber"].ToString();
            sheet.DBStudentId = int.Parse(student["StudentId"].ToString());
            sheet.StudentName = student["StudentName"].ToString();
            sheet.TKScoreJson.exam_number = student["ExamNumber"].ToString();
            sheet.StudentId = int.Parse(student["SId"].ToString());
            sheet.TKScoreJson.student_id = int.Parse(student["SId"].ToString());
            Run(() => service.MissOrFailProcessComplete, service.MissOrFailProcess);

            Assert.Equal(new[] { "0101:A:B", "0102:B:C", "0103:D:D" }, Rows(service.DtResult, r => r["学生信息"] + ":" + r["No.1"] + ":" + r["No.2"]));
            Assert.Empty(service.DtExp.Rows);
            Assert.Equal("0103", (string)Score("v1", 103)["exam_number"]);
        }

        /// <summary>
        /// Draws each student's pages into a new folder as 1.jpg, 2.jpg, ... in order: the number
        /// on each page with a student grid, the answers on page 1, score 3 on the subjective.
        /// </summary>
        string Sheets(JObject template, params (string Number, string[] Answers)[] students)
        {
            string dir = Path.Combine(_run.Folder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            int n = 0;
            foreach (var student in students)
            {
                for (int page = 1; page <= template["Sheets"].Count(); page++)
                {
                    JToken sheet = template["Sheets"][page - 1];
                    SheetDrawer.Draw(template, Path.Combine(dir, ++n + ".jpg"), page, sheet["StudentInfo"].Any() ? student.Number : "",
                        page == 1 ? student.Answers : null, sheet["Subjectives"].Any() ? new[] { 3 } : null);
                }
            }
            return dir;
        }

        /// <summary>Students of the stand-in's TOB paper, as the step-1 screens store them and mark them imported.</summary>
        static void Roster(params int[] ids)
        {
            foreach (int id in ids)
            {
                SqliteHelper.ExecuteNonQuery("insert into Student(StudentId,StudentNo,StudentName,ExamNumber,ClassNo,ClassId,SId,import) values(@Id,@No,@Name,@Number,@Class,@ClassId,@Id,'1')",
                    new SQLiteParameter("@Id", id), new SQLiteParameter("@No", (id % 100).ToString("00")), new SQLiteParameter("@Name", "学生" + id),
                    new SQLiteParameter("@Number", id.ToString()), new SQLiteParameter("@Class", (id / 100 % 10).ToString("00")), new SQLiteParameter("@ClassId", id / 100));
            }
        }

        /// <summary>Students of the stand-in's TOA exam, school S01, as ThirdPartStep1 stores them.</summary>
        static void TkRoster(params int[] ids)
        {
            foreach (int id in ids)
            {
                SqliteHelper.ExecuteNonQuery("insert into TK_Student(StudentId,SchoolCode,SchoolName,ExamNumber,StudentName,SId,import) values(@Id,'S01','第一中学',@Number,@Name,@Id,'1')",
                    new SQLiteParameter("@Id", id), new SQLiteParameter("@Number", "0" + id), new SQLiteParameter("@Name", "学生" + id));
            }
        }

        /// <summary>
        /// The service with as many detection threads as given, and the screens' three tables: one
        /// result column per objective (No.SystemNo).
        /// </summary>
        static T Create<T>(int threads, Func<T> create, JObject template) where T : DetectBaseService
        {
            int count = Arguments.Global_Thread_Count;
            Arguments.Global_Thread_Count = threads;
            T service = create();
            Arguments.Global_Thread_Count = count;
            service.DtResult = new DataTable();
            service.DtMiss = new DataTable();
            service.DtExp = new DataTable();
            foreach (DataTable table in new[] { service.DtResult, service.DtMiss })
            {
                table.Columns.Add("扫描序号", typeof(int));
                foreach (string name in new[] { "学生信息", "姓名", "班级", "学号" }.Concat(template.SelectTokens("Sheets[*].Objectives[*].SystemNo").Select(s => "No." + s)))
                {
                    table.Columns.Add(name);
                }
            }
            service.DtExp.Columns.Add("扫描序号", typeof(int));
            foreach (string name in new[] { "学生信息", "姓名", "班级", "学号", "答卷页数", "异常", "是否匹配" })
            {
                service.DtExp.Columns.Add(name);
            }
            service.IgnoreMiss = true;
            return service;
        }

        /// <summary>Feeds the service from a worker thread, as the screens do, and polls it until done.</summary>
        static void Run(Func<bool> done, Action feed)
        {
            var worker = new Thread(() => feed()) { IsBackground = true };
            worker.Start();
            for (int i = 0; worker.IsAlive || !done(); i++)
            {
                Assert.True(i < 120, "the service did not finish in two minutes");
                Thread.Sleep(1000);
            }
        }

        static string[] Rows(DataTable table, Func<DataRow, object> text)
        {
            return table.Rows.Cast<DataRow>().OrderBy(r => r["扫描序号"]).Select(r => text(r).ToString()).ToArray();
        }

        /// <summary>The paper the stand-in last received for a student, or null.</summary>
        JObject Score(string api, int student)
        {
            string path = Path.Combine(_run.Platform.StoreFolder, "scores", $"{api}_{Arguments.Global_Test}_{student}.json");
            return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : null;
        }
    }
}
