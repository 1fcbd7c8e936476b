using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Windows.Forms;
using WelvaTia.AnswerPaperDesigner;
using WelvaTia.Runtime;

namespace WelvaTia.V3.Service
{
    /// <summary>
    /// 识别服务的公共部分: 模板、阅卷类型、填涂率、线程与结果表
    /// </summary>
    public class DetectBaseService : BaseScoreService
    {
        protected string _jsonStr = "";
        protected ScoreType _scoreType;
        protected int _sheetCount;
        protected bool _isAdd;
        protected float _fillRate = 0.45F;
        protected string _dir = "";
        protected List<int> _threadHashList = new List<int>();
        protected List<ThreadObject> _threads = new List<ThreadObject>();
        protected List<ThreadObject> _uploadThreads = new List<ThreadObject>();
        protected int ThreadCount = Arguments.Global_Thread_Count;
        protected ILogService log = new LogService();
        protected string[] options = new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" };
        protected string[] judges = new string[] { "1", "0" };

        public DataTable DtResult { get; set; }
        public DataTable DtExp { get; set; }
        public bool IsUnauthorized { get; set; }
        public bool MissOrFailProcessComplete { get; set; }

        public DetectBaseService()
        {
            _fillRate = float.Parse(ConfigurationManager.AppSettings["filledRate"] ?? "0.45");
            DeleteFiles(Application.StartupPath + "/HandingImagesExp/");
            Directory.CreateDirectory(Application.StartupPath + "/HandingImagesExp/");
        }
    }
}
