using System;
using System.IO;
using System.Windows.Forms;
using WelvaTia.AnswerPaperDesigner;
using WelvaTia.Heplers;
using WelvaTia.IntelligentScoring;
using WelvaTia.NetScoring;
using WelvaTia.OtherSys;
using WelvaTia.TongKao;
using WelvaTia.WebClient;

namespace WelvaTia
{
    public static class Program
    {
        /// <summary>
        /// WelvaTia.exe 启动模式 考试ID 令牌 学校代码 路由(0|1) [题目结构json]
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (args.Length < 5)
            {
                MessageBox.Show("用法: WelvaTia.exe 启动模式 考试ID 令牌 学校代码 路由(0|1) [题目结构json]", "提示");
                return;
            }
            Form screen = CreateScreen(args);
            if (screen == null)
            {
                MessageBox.Show("启动模式 " + args[0] + " 在本程序中没有界面。", "提示");
                return;
            }
            Application.Run(screen);
        }

        /// <summary>
        /// 按启动参数设置运行参数、平台连接与本地数据, 返回启动模式的界面 (没有界面的模式为 null)
        /// </summary>
        public static Form CreateScreen(string[] args)
        {
            LunchMode mode = (LunchMode)Enum.Parse(typeof(LunchMode), args[0]);
            Arguments.Global_Test = int.Parse(args[1]);
            Arguments.Global_Token = args[2];
            Arguments.Global_Route = args[4] == "1";
            Arguments.Global_Version = Application.ProductVersion;
            AppWebClient.Init(args[2], args[3]);
            SqliteHelper.CreateDatabase();
            foreach (string dir in new[] { "download", "ImagesDetect", "ImagesDetectCut", "Papers", "AnswerImagesExp" })
            {
                Directory.CreateDirectory(Path.Combine(Application.StartupPath, dir));
            }
            string questionJson = args.Length > 5 ? args[5] : "";
            switch (mode)
            {
                case LunchMode.TOAScorePaper:
                    return new TongKaoNewStep1();
                case LunchMode.TOBIntelligent:
                    return new IntelligentSummaryStep1();
                case LunchMode.TOBNet:
                    return new NetSummaryStep1(false);
                case LunchMode.TOBScorePaperQT:
                    return new NetSummaryStep1(true);
                case LunchMode.ThirdPartyScorePaperQT:
                    return new ThirdPartStep1();
                case LunchMode.ThirdPartyMakePaperQT:
                    return new PaperSettingForm2(questionJson, true);
                case LunchMode.TOBMakePaperQT:
                    return new PaperSettingForm2(questionJson, false);
                default:
                    return null;
            }
        }
    }
}
