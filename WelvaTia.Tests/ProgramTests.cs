using System;
using System.IO;
using System.Windows.Forms;
using WelvaTia.Heplers;
using WelvaTia.IntelligentScoring;
using WelvaTia.NetScoring;
using WelvaTia.OtherSys;
using WelvaTia.TongKao;
using Xunit;

namespace WelvaTia.Tests
{
    public class ProgramTests
    {
        [Theory]
        [InlineData("TOAScorePaper", typeof(TongKaoNewStep1))]
        [InlineData("TOBIntelligent", typeof(IntelligentSummaryStep1))]
        [InlineData("TOBNet", typeof(NetSummaryStep1))]
        [InlineData("TOBScorePaperQT", typeof(NetSummaryStep1))]
        [InlineData("ThirdPartyScorePaperQT", typeof(ThirdPartStep1))]
        [InlineData("ThirdPartyMakePaperQT", typeof(PaperSettingForm2))]
        [InlineData("TOBMakePaperQT", typeof(PaperSettingForm2))]
        [InlineData("TOAMakePaper", null)]
        public void EachLaunchModeOpensItsScreen(string mode, Type screen)
        {
            ProgramProcess.Start();
            SqliteHelper.DbPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db");
            using (Form form = Program.CreateScreen(new[] { mode, "1001", "token", "S01", "0", "questions.json" }))
            {
                Assert.Equal(screen, form?.GetType());
            }
        }
    }
}
