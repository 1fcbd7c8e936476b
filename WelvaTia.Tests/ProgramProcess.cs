using System;
using System.IO;
using System.Windows.Forms;
using WelvaTia.AnswerPaperDesigner;
using WelvaTia.Heplers;
using WelvaTia.WebClient;
using Xunit;

// The program keeps its state in statics (Arguments, AppWebClient, the database), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelvaTia.Tests
{
    /// <summary>
    /// Makes the test domain look like the program's own process: the program's code reads its
    /// settings through the entry assembly, which the test host leaves unset. Executing this
    /// assembly once makes it the entry assembly, with the program's App.config as its config.
    /// (Under Mono, Application.StartupPath stays the test host's folder.)
    /// </summary>
    public static class ProgramProcess
    {
        static ProgramProcess()
        {
            AppDomain.CurrentDomain.ExecuteAssembly(typeof(ProgramProcess).Assembly.Location);
        }

        public static void Start()
        {
        }

        /// <summary>
        /// Starts the program's screen for a launch mode as Main does, against the platform
        /// stand-in and a new database.
        /// </summary>
        public static Form Screen(PlatformStandIn platform, string mode, int examId, string schoolCode = "S01", string questionJson = "")
        {
            AppWebClient.PlatformUrl = AppWebClient.DownloadUrl = platform.BaseUrl + "/";
            SqliteHelper.DbPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db");
            Arguments.Global_Class_No.Clear();
            Arguments.Global_TK_School_Code.Clear();
            return Program.CreateScreen(new[] { mode, examId.ToString(), PlatformStandIn.Token, schoolCode, "0", questionJson });
        }

        public static int Main()
        {
            return 0;
        }
    }
}
