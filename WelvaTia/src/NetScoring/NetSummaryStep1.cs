/*
 * Runs the first step of importing scanned answer sheets for the exam identified by Global_Test.
 * On load it reads the scan_detail and paper_detail endpoints and downloads the detection JSON
 * into the application folder, plus tag images in QT mode. It then fetches the roster, rewrites
 * the local Student table and builds one checkbox row per class. Class checkboxes keep
 * Arguments.Global_Class_No equal to the selection. The import buttons narrow the roster to that
 * selection, mark those students in SQLite, open a summary-scan dialog, then refresh per-class
 * counts. Background steps start through delegate BeginInvoke and return to the UI thread with
 * Invoke.
 */
using Newtonsoft.Json;
using BELRERIO.ScoringPaper.Data;
using BELRERIO.ScoringPaper.Data.PaperJson;
using BELRERIO.ScoringPaper.Data.School.Paper;
using BELRERIO.ScoringPaper.Data.School.Student;
using BELRERIO.ScoringPaper.Data.Service;
using WelvaTia.AnswerPaperDesigner;
using WelvaTia.Heplers;
using WelvaTia.OtherSys;
using WelvaTia.Runtime;
using WelvaTia.WebClient;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using static WelvaTia.AnswerPaperDesigner.Arguments;

namespace WelvaTia.NetScoring
{
    public partial class NetSummaryStep1 : Form
    {
        /// <summary>
        /// Working copy of the roster. SaveStudentForDetect narrows its list to the selected
        /// classes in place, so it is cloned again from _localStudentResponse after each import
        /// dialog closes.
        /// </summary>
        private StudentResponse _studentResponse;
        /// <summary>
        /// Roster exactly as deserialized from student_list. It is never filtered here, and it is
        /// the source both for the class rows and for each DeepClone into _studentResponse.
        /// </summary>
        private StudentResponse _localStudentResponse;//API
        private List<ExceptionStudent> _exceptionStudents=new List<ExceptionStudent>();//异常学生
        private List<AnswerPaper> _exceptionAnswerPapers = new List<AnswerPaper>();//异常答卷
        private PaperJson _paperJson;
        private PaperForDetectQT _paperJsonQT;
        private PaperData _paper;
        /// <summary>
        /// Becomes true only after DownloadPaper has finished writing the detection JSON.
        /// BeginDownLoadData clears it first, and DoDownLoad forces it back to false on a tag-image
        /// failure or any exception, so EndDownLoadData can read it as the download result.
        /// </summary>
        private bool _downLoadStatus = false;
        /// <summary>
        /// Counts runs of the scan path. EndLoadDetectStudentToLocalDBScan increments it before
        /// each dialog, and the folder path passes it only to ThirdPartSummaryScan.
        /// </summary>
        private int _scanTime = 0;
        /// <summary>
        /// Per-track sheet counts reported by scan_detail. Both stay 0 when that call fails, and
        /// then the whole-selection import falls back to the SheetCount app setting.
        /// </summary>
        private int _artsSheetCount = 0;
        private int _scienceSheetCount = 0;
        /// <summary>
        /// True when scan_detail reports is_divide == 1. It selects the grouped arts/science layout
        /// in BuildStudentInfoControls and the group-aware branch of chkAllClass_CheckedChanged.
        /// </summary>
        private Boolean _isSheetDivision = false;
        /// <summary>
        /// Sheet count handed to the summary-scan dialog. Each button handler sets it just before
        /// starting its background step.
        /// </summary>
        private int _actionSheetCount;
        private PlatformHttpClient _client;
        private DownloadHttpClient _downloadClient;
        private readonly object _routeLock = new object();
        private String _downloadUrl;
        private Boolean _isQT;
        private Processing p = new Processing();
        /// <summary>
        /// DownloadTagImage empties this folder and then writes numbered tag images into it.
        /// </summary>
        private string _dirCut = Application.StartupPath + "\\ImagesDetectCut\\";
        /// <summary>
        /// Re-entrancy guards for the checkbox cascade. A class handler sets childAction just
        /// before unchecking a group box or the all box, so that box's handler clears the flag and
        /// returns instead of unchecking every class. parentAction is held while an all box pushes
        /// its state down, so class handlers skip updating their parents.
        /// </summary>
        private bool childAction=false;
        private bool parentAction = false;
        /// <summary>
        /// LoadPaperInfo fills both from paper_detail before the download starts. _tagImageUrls
        /// holds a comma-separated list and is only used in QT mode.
        /// </summary>
        private string _detectJsonUrl = "";
        private string _tagImageUrls = "";
        private ILogService log = new LogService();
        private System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetEntryAssembly().Location);
        /// <summary>
        /// isQT selects the third-party path: tag images are downloaded along with the detection
        /// JSON, and ThirdPartSummaryScan opens instead of SummaryScan. The form reuses the shared
        /// clients and download URL from AppWebClient.
        /// </summary>
        public NetSummaryStep1(bool isQT=false)
        {
            InitializeComponent();
            _client = AppWebClient.Client;
            _downloadClient = AppWebClient.DownloadClient;
            _downloadUrl = AppWebClient.DownloadUrl;
            _isQT = isQT;
            // The top-level scan button starts hidden, although btnScan_Click stays wired to it in
            // the designer.
            btnScan.Visible = false;
        }
        #region 导入数据
        /// <summary>
        /// Imports for the whole selection without any track check. It confirms the exam still
        /// exists, requires at least one selected class, and takes the larger track sheet count;
        /// for example arts 2 and science 3 gives 3.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)//import start
        {
            // CheckPaper makes a blocking request on the UI thread. Any failure, including a
            // non-success HTTP status, is reported as a missing exam.
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (Arguments.Global_Class_No.Count == 0)
            {
                MessageBox.Show("请选择要导入答卷的班级!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            _actionSheetCount = _artsSheetCount > _scienceSheetCount ? _artsSheetCount : _scienceSheetCount;
            // The app setting is read only when both track counts are 0. A missing or non-numeric
            // SheetCount leaves 0, because TryParse writes 0 when it fails.
            if (_actionSheetCount == 0)
            {
                int count = 0;
                int.TryParse(ConfigurationManager.AppSettings["SheetCount"] ?? "0", out count);
                _actionSheetCount = count;
            }
            // The rest of the import continues in SaveStudentForDetect on a pool thread and then
            // in EndLoadDetectStudentToLocalDB.
            BeginLoadDetectStudentToLocalDB();
        }
        #endregion


        
        private delegate void DetecterAsync(bool flag);
        /// <summary>
        /// Import stays disabled until LoadStudent has saved the roster and parsed the detection
        /// JSON. GetPaperType must run before LoadPaperInfo. LoadPaperInfo ends by starting the
        /// download and roster chain, and BuildStudentInfoControls at the end of that chain reads
        /// _isSheetDivision and the class lists that GetPaperType sets.
        /// </summary>
        private void NetSummarySetp1_Load(object sender, EventArgs e)
        {
            btnImport.Enabled = false;
            btnImport.FlatStyle = FlatStyle.System;
            // 113 pixels are kept for the surrounding chrome; NetSummarySetp1_Resize applies the
            // same rule whenever the form size changes.
            int height = this.Height - 113;
            panelContain.Height = height;
            panelC.Visible = true;
            // Exceptions from either request land here and are logged with their type, message and
            // stack trace. Examples are a network failure surfacing through .Result or a JSON
            // parse error.
            try
            {
                GetPaperType();
                LoadPaperInfo();
            }
            catch (Exception ex)
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        MessageBox.Show("初始化信息失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                }
                else
                {
                    MessageBox.Show("初始化信息失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                string errorText = "初始化信息失败\r\n";
                errorText += string.Format("\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace);
                log.SystemErrorLog(errorText);
            }
        }
        /// <summary>
        /// Reads scan_detail to learn whether sheets are split by track and how many sheets each
        /// track has. For a divided exam, entries with type 1 become the shared science class list
        /// and type 2 the arts class list. An entry of any other type lands in neither list and so
        /// gets no row. For an undivided exam only the counts are stored, and both lists are left
        /// as they were.
        /// </summary>
        private void GetPaperType()
        {
            string pathUrl = "marking_new/scan_detail";
            string arg = string.Format("?marking_paper_id={0}", Global_Test);
            HttpResponseMessage response;
            // With Global_Route set, the API path goes to SetupPlatformHeader under k12url and
            // only the query string is requested. Otherwise path and query are joined into the
            // request URL. Every request in this form follows the same pattern.
            if (Arguments.Global_Route)
            {
                _client.SetupPlatformHeader(_client, "k12url", pathUrl);
                response = _client.GetAsync(arg).Result;
            }
            else
            {
                response = _client.GetAsync($"/{pathUrl}" + arg).Result;
            }
            // A non-success status yields null here, so jsonResult is also null and the error
            // branch logs the HTTP reason phrase instead of a server message.
            var result = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
            var jsonResult = result != null ? JsonConvert.DeserializeObject<ScanStudentStatistics>(result) : null;
            if (jsonResult != null && jsonResult.status == 200 && jsonResult.data != null)
            {
                _artsSheetCount = jsonResult.data.liberal_art_count;
                _scienceSheetCount = jsonResult.data.science_count;
                if (jsonResult.data.is_divide == 1)
                {
                    _isSheetDivision = true;
                    // The lists are rebuilt from the response in server order, and that order sets
                    // the row order in BuildStudentInfoControls.
                    Arguments.Global_Science_Class_Number = jsonResult.data.list.Where(x => x.type == 1).Select(x => x.class_id).ToList();
                    Arguments.Global_Arts_Class_Number = jsonResult.data.list.Where(x => x.type == 2).Select(x => x.class_id).ToList();
                }
            }
            else
            {
                string errorText = "获取试卷类型出错\r\n";
                errorText += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    errorText += "ApiPath: /" + pathUrl+ arg + "\r\n";
                }
                if (jsonResult != null && !String.IsNullOrEmpty(jsonResult.msg))
                {
                    // Status 220 is logged as empty data instead of with the server's message
                    // text.
                    if (jsonResult.status == 220)
                    {
                        errorText += "异常信息：数据为空\r\n";
                    }
                    else
                    {
                        errorText += "异常信息：" + jsonResult.msg + "\r\n";
                    }
                }
                else
                {
                    errorText += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                log.SystemErrorLog(errorText);
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        MessageBox.Show("获取试卷类型出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                }
                else
                {
                    MessageBox.Show("获取试卷类型出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        /// <summary>
        /// Re-queries paper_detail and returns true only for a parsed body with status 200 and
        /// non-null data. It discards the details, so every import button calls it as a fresh
        /// existence check.
        /// </summary>
        private Boolean CheckPaper()
        {
            string pathUrl = "marking_new/paper_detail";
            string arg = string.Format("?marking_paper_id={0}", Global_Test);
            HttpResponseMessage response;
            if (Arguments.Global_Route)
            {
                lock (_routeLock)
                {
                    _client.SetupPlatformHeader(_client, "k12url", pathUrl);
                    response = _client.GetAsync(arg).Result;
                }
            }
            else
            {
                response = _client.GetAsync($"/{pathUrl}" + arg).Result;
            }
            var result = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
            PaperDetailResponse jsonResult = result != null ? JsonConvert.DeserializeObject<PaperDetailResponse>(result) : null;
            if (jsonResult != null && jsonResult.status == 200 && jsonResult.data != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sets the folder name to B followed by the exam id, so exam 1234 gives B1234, then reads
        /// paper_detail. On success it records the exam name, the detection JSON URL and, in QT
        /// mode only, the tag image URLs, and starts the download chain. On failure it logs and
        /// shows an error, and the chain that enables import never starts.
        /// </summary>
        private void LoadPaperInfo()
        {
            Global_Folder_Name = ("B" + Global_Test);
            string pathUrl = "marking_new/paper_detail";
            string arg = string.Format("?marking_paper_id={0}", Global_Test);
            HttpResponseMessage response;
            if (Arguments.Global_Route)
            {
                _client.SetupPlatformHeader(_client, "k12url", pathUrl);
                response = _client.GetAsync(arg).Result;
            }
            else
            {
                response = _client.GetAsync($"/{pathUrl}" + arg).Result;
            }
            var result = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
            PaperDetailResponse jsonResult = result != null ? JsonConvert.DeserializeObject<PaperDetailResponse>(result) : null;
            if (jsonResult != null && jsonResult.status == 200 && jsonResult.data != null)
            {
                if (this._isQT)
                {
                    this._tagImageUrls = jsonResult.data.title_pic;
                }

                // A null exam name becomes empty. Otherwise non-breaking spaces (U+00A0) become
                // regular spaces before two further space substitutions. The result is what
                // lblPaperName and both summary-scan dialogs receive.
                Global_Paper_Name = jsonResult.data.exam_name!=null? jsonResult.data.exam_name.Replace("\u00A0", " ").Replace("   ", " ").Replace(" ", " "):"";
                this._detectJsonUrl = jsonResult.data.detect_json;
                // Called on the UI thread during Load. The Invoke inside BeginDownLoadData
                // therefore runs its body directly on this same thread.
                BeginDownLoadData();
            }
            else
            {
                string errorText = "获取试卷信息出错\r\n";
                errorText += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    errorText += "ApiPath: /" + pathUrl + arg + "\r\n";
                }
                if (jsonResult != null && !String.IsNullOrEmpty(jsonResult.msg))
                {
                    if (jsonResult.status == 220)
                    {
                        errorText += "异常信息：数据为空\r\n";
                    }
                    else
                    {
                        errorText += "异常信息：" + jsonResult.msg + "\r\n";
                    }
                }
                else
                {
                    errorText += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                log.SystemErrorLog(errorText);
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("获取试卷信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
            }
        }
        #region 生成班次信息
        #region 加载扫描统计
        //首次加载扫描统计
        private delegate void DataAsync();
        /// <summary>
        /// First statistics fetch after the class rows exist. Unlike BeginLoadScanStatistic it does
        /// not touch p, and its callback leaves the checkbox selection alone, so it only fills in
        /// the per-class counts.
        /// </summary>
        private void InitLoadScanStatistic()
        {
            DataAsync asyncDelegate = new DataAsync(GetScanStatistic);
            asyncDelegate.BeginInvoke(new AsyncCallback(InitEndLoadScanStatistic), asyncDelegate);
        }
        private void InitEndLoadScanStatistic(IAsyncResult iar)
        {
            var ar = (DataAsync)iar.AsyncState;
            // EndInvoke completes the delegate call; any exception from GetScanStatistic that it
            // rethrows on this callback thread is logged.
            try
            {
                ar.EndInvoke(iar);
            }
            catch (Exception ex)
            {
                this.log.SystemErrorLog(string.Format("获取试卷扫描信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace));
            }
        }
        //重新加载扫描统计
         private void BeginLoadScanStatistic()
        {
           // Starts GetScanStatistic on a pool thread, then shows p with the update text;
           // EndLoadScanStatistic closes p when the fetch returns. Both callers run inside an
           // Invoke, so the non-Invoke branch below is the one normally taken.
           DataAsync asyncDelegate = new DataAsync(GetScanStatistic);
           asyncDelegate.BeginInvoke(new AsyncCallback(EndLoadScanStatistic), asyncDelegate);
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    if (p == null)
                    {
                        p = new Processing();
                        p.SetText("正在更新信息，请稍候。。。");
                        p.ShowDialog();
                    }
                    else
                    {
                        // A p that is already visible only has its text replaced, so ShowDialog is
                        // never called on it twice.
                        if (!(p.Visible))
                        {
                            p.SetText("正在更新信息，请稍候。。。");
                            p.ShowDialog();
                        }
                        else
                        {
                            p.SetText("正在更新信息，请稍候。。。");

                        }
                    }
                }));  

            }
            else
            {
                if (p == null)
                {
                    p = new Processing();
                    p.SetText("正在更新信息，请稍候。。。");
                    p.ShowDialog();
                }
                else
                {
                    if (!(p.Visible))
                    {
                        p.SetText("正在更新信息，请稍候。。。");
                        p.ShowDialog();
                    }
                    else
                    {
                        p.SetText("正在更新信息，请稍候。。。");

                    }
                }
            }
        }
        /// <summary>
        /// Resets the selection after each import. In the undivided layout it unchecks every class
        /// checkbox directly. If chkAllClass is checked, unchecking it fires its handler; if not,
        /// no event would fire, so the handler is called with null arguments to push false down
        /// anyway. In the divided layout the handler sets the arts and science boxes to false, and
        /// any class box still ticked after that is unticked directly.
        /// </summary>
        private void EndLoadScanStatistic(IAsyncResult iar)
        {
            this.Invoke(new Action(() =>
            {
                if (chkAllClass.Checked)
                {
                    chkAllClass.Checked = false;
                }
                else
                {
                    chkAllClass_CheckedChanged(null, null);
                    foreach (var classNo in Arguments.Global_Class_No.ToList())
                    {
                        var ctrl = this.panelContainClass.Controls.Find("chkClass" + classNo, true);
                        if (ctrl.Length == 1)
                        {
                            ((CheckBox)ctrl[0]).Checked = false;
                        }
                    }
                }
                if (p == null)
                {
                    p = new Processing();
                }
                else
                {
                    p.DefaultText();
                    if (p.Visible)
                    {
                        p.Close();
                    }
                }
            }));
            // EndInvoke runs after the UI work has been queued, so an exception from
            // GetScanStatistic surfaces only after p has been dealt with.
            var ar= (DataAsync)iar.AsyncState;
            try
            {
                ar.EndInvoke(iar);
            }
            catch (Exception ex)
            {
                this.log.SystemErrorLog(string.Format("获取试卷扫描信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace));
            }
        }
        /// <summary>
        /// Runs on a pool thread. For a parsed status-200 response it passes the whole statistics
        /// object to RefreshStudentInfoControls, which moves to the UI thread. On failure it only
        /// logs, so the labels keep their previous text.
        /// </summary>
        private void GetScanStatistic()
        {
            string pathUrl = "marking_new/scan_detail";
            string arg = string.Format("?marking_paper_id={0}", Global_Test);
            HttpResponseMessage response;
            if (Arguments.Global_Route)
            {
                lock (_routeLock)
                {
                    _client.SetupPlatformHeader(_client, "k12url", pathUrl);
                    response = _client.GetAsync(arg).Result;
                }
            }
            else
            {
                response = _client.GetAsync($"/{pathUrl}" + arg).Result;
            }
            var result = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
            var jsonResult = result != null ? JsonConvert.DeserializeObject<ScanStudentStatistics>(result) : null;
            if (jsonResult != null && jsonResult.status == 200 && jsonResult.data != null)
            {
                RefreshStudentInfoControls(jsonResult);
            }
            else
            {
                string errorText = "获取试卷扫描信息出错\r\n";
                errorText += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    errorText += "ApiPath: /" + pathUrl + arg + "\r\n";
                }
                if (jsonResult != null && !String.IsNullOrEmpty(jsonResult.msg))
                {
                    if (jsonResult.status == 220)
                    {
                        errorText += "异常信息：数据为空\r\n";
                    }
                    else
                    {
                        errorText += "异常信息：" + jsonResult.msg + "\r\n";
                    }
                }
                else
                {
                    errorText += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                log.SystemErrorLog(errorText);
            }
        }
        #endregion

        #region 下载试卷
        /// <summary>
        /// Saves one URL into the download folder beside the executable, under the given file name.
        /// A non-success status returns without touching _downLoadStatus, which BeginDownLoadData
        /// has already cleared, so EndDownLoadData reports failure.
        /// </summary>
        private void DownloadPaper(string reqUrl,string filename)
        {
            var responseDownLoad = _downloadClient.GetAsync(reqUrl).Result;
            var streamToReadFrom = responseDownLoad.IsSuccessStatusCode ? responseDownLoad.Content.ReadAsStreamAsync().Result : null;
            if (streamToReadFrom == null) return;
            string path = Application.StartupPath + "\\download";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // The existing file is deleted first because File.OpenWrite does not truncate. Writing
            // a shorter body over a longer file would leave the old trailing bytes behind.
            if (File.Exists(path + "\\" + filename))
            {
                File.Delete(path + "\\" + filename);
            }
            FileStream outStream = File.OpenWrite(path + "\\" + filename);
            try
            {
                int ReadCount = 0;
                byte[] buffer = new byte[2048];
                // The loop copies exactly as many bytes as the response stream reports as its
                // Length, in reads of at most 2048 bytes. For a 5000-byte body with full reads that
                // is 2048, 2048 and 904.
                long toalCount = streamToReadFrom.Length;
                while (toalCount > 0)
                {
                    ReadCount = streamToReadFrom.Read(buffer, 0, buffer.Length);
                    outStream.Write(buffer, 0, ReadCount);
                    toalCount -= ReadCount;
                }
            }
            finally
            {
                streamToReadFrom.Close();
                outStream.Close();
            }
            // Reached only after both streams are closed, so a true status means the whole file is
            // on disk.
            _downLoadStatus = true;
        }
        /// <summary>
        /// Starts DoDownLoad on a pool thread through the delegate's BeginInvoke, then shows p from
        /// the UI thread. EndDownLoadData runs on the pool thread when the download ends, closes p
        /// and continues the chain.
        /// </summary>
        private void BeginDownLoadData()
        {

            _downLoadStatus = false;
            DataAsync asyncDelegate = new DataAsync(DoDownLoad);
            asyncDelegate.BeginInvoke(new AsyncCallback(EndDownLoadData), asyncDelegate);
            this.Invoke(new Action(() =>
            {
                if (p == null)
                {
                    p = new Processing();
                    p.ShowDialog();
                }
                else
                {
                    if (!(p.Visible))
                    {
                        p.ShowDialog();
                    }
                }
            }));   
        }
        /// <summary>
        /// p is closed through Invoke because this callback runs on the pool thread. Only a
        /// successful download moves on to BeginDownloadStudent, which is also marshalled because
        /// it touches panelContain. Otherwise an error box appears and the roster is never fetched,
        /// so import stays disabled.
        /// </summary>
        private void EndDownLoadData(IAsyncResult iar)
        {
            this.Invoke(new Action(() =>
            {
                if (p == null)
                {
                    p = new Processing();
                }
                else
                {
                    if (p.Visible)
                    {
                        p.Close();
                    }

                }
            }));
            var ar = (DataAsync)iar.AsyncState;
            ar.EndInvoke(iar);
            if (_downLoadStatus)
            {
                this.Invoke(new Action(() =>
                {
                    BeginDownloadStudent();
                }));
            }
            else
            {
                MessageBox.Show("试卷信息下载失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// In QT mode every tag image must download before the detection JSON is fetched. A failed
        /// image download, or any exception, leaves _downLoadStatus false.
        /// </summary>
        private void DoDownLoad()
        {
            try
            {
                if (this._isQT)
                {
                    if (DownloadTagImage(this._tagImageUrls))
                    {
                        this.DownloadPaper(this._detectJsonUrl, "detect_json.json");
                    }
                    else
                    {
                        this._downLoadStatus = false;
                    }
                }
                else
                {
                    this.DownloadPaper(this._detectJsonUrl, "detect_json.json");
                }
            }
            catch (Exception)
            {
                _downLoadStatus = false;
            }

        }
        /// <summary>
        /// Empties and recreates _dirCut, then downloads each non-empty entry of the
        /// comma-separated list. File names use the 1-based position in the list, so "a,,b" writes
        /// 1_cut.jpg and 3_cut.jpg. An empty or null list counts as success. The first non-success
        /// response returns false, and files already written stay in place.
        /// </summary>
        private Boolean DownloadTagImage(String urls)
        {
            DeleteFiles(this._dirCut);
            if (!Directory.Exists(_dirCut))
            {
                Directory.CreateDirectory(_dirCut);
            }
            if (String.IsNullOrEmpty(urls))
            {
                return true;
            }

            string[] urlArr = urls.Split(',');
            // x starts at 1 so it can serve directly as the file number, while x-1 indexes the
            // array.
            for (int x = 1; x <= urlArr.Length; x++)
            {
                if (!string.IsNullOrEmpty(urlArr[x-1]))
                {
                    var responseDownLoad = _downloadClient.GetAsync(urlArr[x-1]).Result;
                    var streamToReadFrom = responseDownLoad.IsSuccessStatusCode ? responseDownLoad.Content.ReadAsStreamAsync().Result : null;
                    if (streamToReadFrom == null)
                    {
                        return false;
                    }
                    FileStream outStream = File.OpenWrite(this._dirCut + "\\" + x.ToString() + "_cut.jpg");
                    try
                    {
                        int ReadCount = 0;
                        byte[] buffer = new byte[2048];
                        long toalCount = streamToReadFrom.Length;
                        while (toalCount > 0)
                        {
                            ReadCount = streamToReadFrom.Read(buffer, 0, buffer.Length);
                            outStream.Write(buffer, 0, ReadCount);
                            toalCount -= ReadCount;
                        }
                    }
                    finally
                    {
                        streamToReadFrom.Close();
                        outStream.Close();
                    }
                }
            }

            return true;
        }

        #endregion
        #region 下载学生信息
        /// <summary>
        /// Hides the class area while LoadStudent runs on a pool thread and p is shown.
        /// EndLoadStudent shows the area again whatever the outcome.
        /// </summary>
        private void BeginDownloadStudent()
        {
            this.panelContain.Visible = false;
            DataAsync asyncDelegate = new DataAsync(LoadStudent);
            asyncDelegate.BeginInvoke(new AsyncCallback(EndLoadStudent), asyncDelegate);
            this.Invoke(new Action(() =>
            {
                if (p == null)
                {
                    p = new Processing();
                    p.ShowDialog();
                }
                else
                {
                    if (!(p.Visible))
                    {
                        p.ShowDialog();
                    }
                }
            }));   

        }
        /// <summary>
        /// Closes p and restores panelContain on the UI thread. EndInvoke afterwards rethrows, on
        /// this callback thread, any exception that LoadStudent did not catch, and it is logged.
        /// </summary>
        private void EndLoadStudent(IAsyncResult iar)
        {
            this.Invoke(new Action(() =>
            {
                if (p == null)
                {
                    p = new Processing();
                }
                else
                {
                    if (p.Visible)
                    {
                        p.Close();
                    }

                }
                this.panelContain.Visible = true;
            }));
            var ar = (DataAsync)iar.AsyncState;
            try
            {
                ar.EndInvoke(iar);
            }
            catch (Exception ex)
            {
                this.log.SystemErrorLog(string.Format("获取学生信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace));
            }

        }
        /// <summary>
        /// Fetches the roster on a pool thread; success needs status 200, non-null data and a
        /// non-null list. It then clones the roster, replaces the local Student table, records the
        /// class ids and parses the detection JSON. On the UI thread it enables import, builds the
        /// class rows and starts the first statistics fetch. Any earlier failure logs, shows a
        /// message and returns with import still disabled.
        /// </summary>
        private void LoadStudent()
        {
            string pathUrl = "marking_new/student_list";
            string arg = string.Format("?marking_paper_id={0}", Global_Test);
            HttpResponseMessage response;
            if (Arguments.Global_Route)
            {
                _client.SetupPlatformHeader(_client, "k12url", pathUrl);
                response = _client.GetAsync(arg).Result;
            }
            else
            {
                response = _client.GetAsync($"/{pathUrl}" + arg).Result;
            }
            var result = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
            // Only deserialization is guarded here. A network exception from .Result above
            // propagates to EndInvoke instead.
            try
            {
                _localStudentResponse = result != null ? JsonConvert.DeserializeObject<StudentResponse>(result) : null;
            }
            catch (Exception e)
            {
                string errorText = "获取学生信息出错\r\n";
                errorText += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    errorText += "ApiPath: /" + pathUrl + "\r\n";
                }
                errorText += "\r\n异常类型：" + e.GetType().Name;
                errorText += "\r\n异常消息：" + e.Message;
                errorText += "\r\n异常信息：" + e.StackTrace;
                log.SystemErrorLog(errorText);
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        MessageBox.Show("获取学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                }
                else
                {
                    MessageBox.Show("获取学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return;
            }
            if (_localStudentResponse != null && _localStudentResponse.status == 200 && _localStudentResponse.data != null)
            {
                if (_localStudentResponse.data.list == null)
                {
                    string errorText = "没有获取到学生信息\r\n";
                    errorText += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                    if (Arguments.Global_Route)
                    {
                        errorText += "ApiPath: /" + pathUrl + "\r\n";
                    }
                    log.SystemErrorLog(errorText);
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new Action(() =>
                        {
                            MessageBox.Show("没有获取到学生信息!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                    }
                    else
                    {
                        MessageBox.Show("没有获取到学生信息!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return;
                }
                // exist_empty == 1 only raises a warning; loading continues with those students
                // included.
                if (_localStudentResponse.data.exist_empty == 1)
                {
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new Action(() =>
                        {
                            MessageBox.Show("存在考号为空的学生!", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }));
                    }
                    else
                    {
                        MessageBox.Show("存在考号为空的学生!", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                // The clone is taken before anything filters the roster, so _localStudentResponse
                // keeps the full list for later clones and for BuildStudentInfoControls.
                this._studentResponse = _localStudentResponse.DeepClone();
                SaveStudent(_localStudentResponse);
                // chkAllClass_CheckedChanged uses Global_Class_Number in the undivided layout, so
                // it must list every class that gets a checkbox.
                Global_Class_Number = _studentResponse.GetClassSummary().Select(x => x.Key).ToList();
                // Parsing needs the file that DownloadPaper wrote, which is why it runs only after
                // EndDownLoadData has seen a successful download. A failure here is logged, and
                // the rows are still built.
                try
                {
                    InitDownLoadedPaperData();
                }
                catch (Exception e)
                {
                    var errorText = string.Format("加载试卷信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", e.GetType().Name, e.Message, e.StackTrace);
                    log.SystemErrorLog(errorText);
                }
                this.Invoke(new Action(() =>
                {
                    // The count shown is the one the server sent; it is not recomputed from the
                    // list.
                    lblStudentCount.Text = "共获取" + _studentResponse.data.count + "名学生信息";
                    btnImport.Enabled = true;
                    btnImport.FlatStyle = FlatStyle.Popup;
                    BuildStudentInfoControls();
                    InitLoadScanStatistic();
                }));
            }
            else
            {
                string errorText = "获取学生信息出错\r\n";
                errorText += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    errorText += "ApiPath: /" + pathUrl + arg + "\r\n";
                }
                if (_localStudentResponse != null && !String.IsNullOrEmpty(_localStudentResponse.msg))
                {
                    if (_localStudentResponse.status == 220)
                    {
                        errorText += "异常信息：数据为空\r\n";
                    }
                    else
                    {
                        errorText += "异常信息：" + _localStudentResponse.msg + "\r\n";
                    }
                }
                else
                {
                    errorText += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                log.SystemErrorLog(errorText);
                this.Invoke(new Action(() =>
                {
                    lblStudentCount.Text = "学生信息获取失败";
                }));

            }
        }
        #endregion
        #region 导入考试数据
        /// <summary>
        /// Folder import: saves the selected students on a pool thread while p shows the loading
        /// text. EndLoadDetectStudentToLocalDB then asks for the image folder.
        /// </summary>
        private void BeginLoadDetectStudentToLocalDB()
        {
            DataAsync asyncDelegate = new DataAsync(SaveStudentForDetect);
            asyncDelegate.BeginInvoke(new AsyncCallback(EndLoadDetectStudentToLocalDB), asyncDelegate);
            this.Invoke(new Action(() =>
            {
                if (p == null)
                {
                    p = new Processing();
                    p.SetText("正在加载学生信息，请稍候。。。");
                    p.ShowDialog();
                }
                else
                {
                    if (!(p.Visible))
                    {
                        p.SetText("正在加载学生信息，请稍候。。。");
                        p.ShowDialog();
                    }
                    else
                    {
                        p.SetText("正在加载学生信息，请稍候。。。");
                    }
                }
            }));   
        }
        /// <summary>
        /// Runs on the pool thread after SaveStudentForDetect. The folder dialog is shown inside
        /// Invoke so that it runs on the UI thread. Only the chosen folder's own .jpg files are
        /// counted, not those in subfolders, and cancelling the dialog ends the flow here.
        /// </summary>
        private void EndLoadDetectStudentToLocalDB(IAsyncResult iar)
        {
            this.Invoke(new Action(() =>
            {
                if (p == null)
                {
                    p = new Processing();
                }
                else
                {
                    p.DefaultText();
                    if (p.Visible)
                    {
                        p.Close();
                    }

                }
            }));
            var ar = (DataAsync)iar.AsyncState;
            try
            {
                ar.EndInvoke(iar);
            }
            catch (Exception)
            {
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("保存学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }));
                return;
            }
            FolderBrowserDialog ofd = new FolderBrowserDialog();
            this.Invoke(new Action(() =>
            {
                if (_paperJsonQT == null)
                {
                    MessageBox.Show("检测Json错误!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    DirectoryInfo keyFolder = new DirectoryInfo(ofd.SelectedPath);
                    if (keyFolder.GetFiles("*.jpg").Length > 0)
                    {
                        // itemLabels and systemNos are parallel lists. For each sheet in order,
                        // every objective whose QusetionType is not 4 adds its question number and
                        // its system number at the same index.
                        List<String> itemLabels = new List<string>();
                        List<String> systemNos = new List<string>();
                        foreach (var item in _paperJsonQT.Sheets)
                        {
                            foreach (var obj in item.Objectives.Where(x => x.QusetionType != 4))
                            {
                                itemLabels.Add(obj.QuestionNo.ToString());
                                systemNos.Add(obj.SystemNo);
                            }
                        }
                        if (_isQT)
                        {
                            ThirdPartSummaryScan create = new ThirdPartSummaryScan(ofd.SelectedPath, Global_Paper_Name, _paperJsonQT.CovertToJson(), _actionSheetCount, itemLabels, systemNos, _scanTime, 
                                false,chkUpdate.Checked);
                            create.ShowDialog(this);
                            create.Dispose();
                        }
                        else
                        {
                            // SummaryScan gets the constant 1 where the scan path passes
                            // _scanTime, plus a flag that is true when the template's PrintType is
                            // 0.
                            SummaryScan create = new SummaryScan(ofd.SelectedPath,Global_Paper_Name, _paperJsonQT.CovertToJson(), _actionSheetCount, itemLabels, systemNos,
                                ScoreType.SummaryOnlyAnswer, 1, _paperJsonQT.PrintType == 0, false, false, chkUpdate.Checked);
                            create.ShowDialog(this);
                            create.Dispose();
                        }
                        // Both dialogs are modal, so these lines run only after the user closes
                        // them. The roster copy is then rebuilt because SaveStudentForDetect
                        // narrowed it; without this, the next import could only draw on the
                        // previously selected classes.
                        UtilityFunction.GCCollection();
                        this._studentResponse = _localStudentResponse.DeepClone();
                        // The refreshed statistics update the per-class counts, and
                        // EndLoadScanStatistic resets the all-classes checkbox.
                        BeginLoadScanStatistic();

                    }
                    else
                    {
                        MessageBox.Show("该文件夹下没有图片!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }));
        }
        /// <summary>
        /// Runs on a pool thread. It first wipes the per-import tables and clears every import
        /// flag, then narrows _studentResponse to students whose class_id is in Global_Class_No and
        /// marks them as imported. Example: a roster of classes 3 and 5 with only 5 selected keeps
        /// class 5 and sets count to its size. Errors while marking are logged and rethrown.
        /// </summary>
        private void SaveStudentForDetect()
        {
            RemoveStudentInfo();
            _studentResponse = _localStudentResponse.DeepClone();
            _studentResponse.data.list = _studentResponse.data.list.Where(o => Global_Class_No.Contains(o.class_id)).ToList();
            _studentResponse.data.count = _studentResponse.data.list.Count();
            try
            {
                SaveImportStudent(_studentResponse);
            }
            catch (Exception ex)
            {
                var errorText = string.Format("保存学生信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace);
                log.SystemErrorLog(errorText);
                throw;
            }
        }
        #endregion
        #region 数据库操作
        /// <summary>
        /// Deletes every row of the four per-import tables, not only those of the selected classes.
        /// It also turns import='1' back into an empty string, so only students marked afterwards
        /// count as imported. Student rows themselves are kept.
        /// </summary>
        private void RemoveStudentInfo()
        {
            String[] tables = { "StudentScore", "StudentAnswerPaper","AnswerPaper","ExceptionPaper" };
            for (int x = 0; x < tables.Length; x++)
            {
                SqliteHelper.ExecuteNonQuery(string.Format("DELETE FROM {0}", tables[x]));
            }
           
            SqliteHelper.ExecuteNonQuery("Update Student set import='' Where import='1' ");
        }
        /// <summary>
        /// 保存学生信息
        /// </summary>
        /// <param name="response"></param>
        private void SaveStudent(StudentResponse response)
        {
            // Replaces the whole local roster: all Student rows are deleted, then one INSERT per
            // student is built and passed together to ExecuteSqlTran. StudentId is the 1-based
            // list position, so the third student gets 3, while SId stores the server's
            // student_id.
            SqliteHelper.ExecuteNonQuery("DELETE FROM Student");
            var list = response.data.list;
            string str = "insert into Student(StudentId,StudentNo,StudentName,ExamNumber,ClassNo,ClassId,SId) values({0},'{1}','{2}','{3}','{4}',{5},{6})";
            List<string> strList = new List<string>();
            for (var x = 0; x < list.Count;x++)
            {
                var student = list[x];
                // Text columns go through SqlText; class_id and student_id are inserted unquoted,
                // as numbers. A value such as ab'c ends up as 'ab''c' in the statement.
                strList.Add(string.Format(str, x+1, SqlText(student.student_no), SqlText(student.student_name), SqlText(student.student_code),
                    SqlText(student.class_no), student.class_id, student.student_id));
            }
            SqliteHelper.ExecuteSqlTran(strList);
        }

        /// <summary>
        /// Turns null into an empty string and doubles single quotes, so the value fits inside a
        /// single-quoted SQL literal.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Marks each student of the narrowed roster with import='1', matching on SId, then
        /// refreshes InServer from the server. A student with no local row matches nothing and is
        /// skipped without notice.
        /// </summary>
        private void SaveImportStudent(StudentResponse response)
        {
            var list = response.data.list;
            string str = "Update Student set import='1' Where SId={0}";
            List<string> strList = new List<string>();
            for (var x = 0; x < list.Count; x++)
            {
                var student = list[x];
                strList.Add(string.Format(str, student.student_id));
            }
            SqliteHelper.ExecuteSqlTran(strList);
            RefreshStudentUploadStatus();

        }
        #endregion
        #region 班级控件生成
        /// <summary>
        /// 刷新学生信息显示
        /// </summary>
        /// <param name="statistics"></param>
        private void RefreshStudentInfoControls(ScanStudentStatistics statistics)
        {
             // Called from the pool thread, so the updates run through Invoke. Each entry is
             // matched to its controls by name, lblInfo or chkClass plus the class id, searched
             // recursively inside the row panels. A class with no match, or with more than one, is
             // skipped. The label gets the totals and match count, and the checkbox gets the
             // server's class name.
             this.Invoke(new Action(() => 
             {
                 foreach (var classInfo in statistics.data.list)
                 {
                     var lblArr = panelContainClass.Controls.Find("lblInfo" + classInfo.class_id, true);
                     var chkArr = panelContainClass.Controls.Find("chkClass" + classInfo.class_id, true);
                     if (lblArr.Length == 1)
                     {
                         ((Label)lblArr[0]).Text = "(共" + classInfo.total_num + "名学生，成功匹配试卷" + classInfo.upload_count + "份)";
                     }
                     if (chkArr.Length == 1)
                     {
                         ((CheckBox)chkArr[0]).Text = classInfo.class_name;
                     }
                 }
             }));            
        }
        /// <summary>
        /// 刷新学生班级信息
        /// </summary>
        private void RefreshStudentInfoControls()
        {
            chkAllClass.Checked = false;
            MessageBox.Show("刷新");
        }

        /// <summary>
        /// Adds one 659x36 panel per row inside panelContainClass, stacked every 37 pixels from y =
        /// 8. The control names are the keys that every handler passes to Controls.Find, so
        /// renaming them breaks selection, counts and button switching. Every class id used here
        /// must be a key of the roster summary, because the dictionary indexer throws on a missing
        /// key.
        /// </summary>
        private void BuildStudentInfoControls()
        {
            Dictionary<int, int> classList = _localStudentResponse.GetClassSummary();

            // Divided layout: an arts header row, the arts classes, a science header row, then the
            // science classes. With two arts classes, the header sits at y = 8, the classes at 45
            // and 82, the science header at 119 and the first science class at 156.
            if (_isSheetDivision)
            {
                var panArts = new Panel();
                panArts.Name = "panelArts";
                panArts.Size = new Size(659, 36);
                panArts.Location = new Point(9, 8);
                var chkArts = new CheckBox();
                chkArts.Name = "chkArts";
                chkArts.Text = "文科";
                chkArts.Size = new Size(65, 20);
                chkArts.CheckedChanged += new EventHandler(chkAllArts_CheckedChanged);
                panArts.Controls.Add(chkArts);
                var btnArtsImport = new Button();
                btnArtsImport.Name = "btnArtsImport";
                btnArtsImport.Text = "导入文科答卷";
                btnArtsImport.BackColor = System.Drawing.Color.DodgerBlue;
                btnArtsImport.ForeColor = System.Drawing.Color.White;
                btnArtsImport.FlatStyle = FlatStyle.Flat;
                btnArtsImport.Width = 105;
                btnArtsImport.Height = 27;
                btnArtsImport.Location = new Point(421, -3);
                btnArtsImport.Click += new EventHandler(btnArtsImport_Click);
                panArts.Controls.Add(btnArtsImport);

                var btnArtsScan = new Button();
                // The scan buttons are created hidden, but SwitchButton still toggles their
                // Enabled state.
                btnArtsScan.Visible = false;
                btnArtsScan.Name = "btnArtsScan";
                btnArtsScan.Text = "扫描文科答卷";
                btnArtsScan.BackColor = System.Drawing.Color.DodgerBlue;
                btnArtsScan.ForeColor = System.Drawing.Color.White;
                btnArtsScan.FlatStyle = FlatStyle.Flat;
                btnArtsScan.Width = 105;
                btnArtsScan.Height = 27;
                btnArtsScan.Location = new Point(541, -3);
                btnArtsScan.Click += new EventHandler(btnArtsScan_Click);
                panArts.Controls.Add(btnArtsScan);

                var lblLine = new Label();
                lblLine.BorderStyle = BorderStyle.Fixed3D;
                lblLine.Location = new Point(0, 29);
                lblLine.Name = "lbllineArts";
                lblLine.Size = label1.Size;
                panArts.Controls.Add(lblLine);
                panelContainClass.Controls.Add(panArts);

                int classIndex = 1;
                foreach (var classId in Arguments.Global_Arts_Class_Number)
                {
                    var panClass = new Panel();
                    panClass.Name = "panelClass" + classId;
                    panClass.Size = new Size(659, 36);
                    panClass.Location = new Point(9, classIndex * 37 + 8);
                    var chk = new CheckBox();
                    // Tag carries the class id so the handlers can parse it back with int.Parse.
                    // The checkbox text can't serve, because RefreshStudentInfoControls later
                    // replaces it with the class name.
                    chk.Tag = classId;
                    chk.Name = "chkClass" + classId;
                    chk.Text = "(" + classId + ")班";
                    chk.Size = new Size(130, 20);
                    chk.CheckedChanged += new EventHandler(ChkArts_CheckedChanged);
                    panClass.Controls.Add(chk);
                    var lblInfo = new Label();
                    lblInfo.Name = "lblInfo" + classId;
                    lblInfo.Location = new Point(155, 4);
                    lblInfo.AutoSize = true;
                    lblInfo.Text = "(共" + classList[classId] + "名学生)";
                    panClass.Controls.Add(lblInfo);
                    var lbllineClass = new Label();
                    lbllineClass.BorderStyle = BorderStyle.Fixed3D;
                    lbllineClass.Location = new Point(0, 29);
                    lbllineClass.Name = "lblline" + classId;
                    lbllineClass.Size = label1.Size;
                    panClass.Controls.Add(lbllineClass);
                    panelContainClass.Controls.Add(panClass);
                    classIndex++;
                }

                // The science header takes the row after the last arts class, and classIndex then
                // advances past it so the science classes follow directly.
                var panScience = new Panel();
                panScience.Name = "panelScience";
                panScience.Size = new Size(659, 36);
                panScience.Location = new Point(9, classIndex * 37 + 8);
                var chkScience = new CheckBox();
                chkScience.Name = "chkScience";
                chkScience.Text = "理科";
                chkScience.Size = new Size(65, 20);
                chkScience.CheckedChanged += new EventHandler(chkAllScience_CheckedChanged);
                panScience.Controls.Add(chkScience);
                var btnScienceImport = new Button();
                btnScienceImport.Name = "btnScienceImport";
                btnScienceImport.Text = "导入理科答卷";
                btnScienceImport.BackColor = System.Drawing.Color.DodgerBlue;
                btnScienceImport.ForeColor = System.Drawing.Color.White;
                btnScienceImport.FlatStyle = FlatStyle.Flat;
                btnScienceImport.Width = 105;
                btnScienceImport.Height = 27;
                btnScienceImport.Location = new Point(421, -3);
                btnScienceImport.Click += new EventHandler(btnScienceImport_Click);
                panScience.Controls.Add(btnScienceImport);

                var btnScienceScan = new Button();
                btnScienceScan.Visible = false;
                btnScienceScan.Name = "btnScienceScan";
                btnScienceScan.Text = "扫描理科答卷";
                btnScienceScan.BackColor = System.Drawing.Color.DodgerBlue;
                btnScienceScan.ForeColor = System.Drawing.Color.White;
                btnScienceScan.FlatStyle = FlatStyle.Flat;
                btnScienceScan.Width = 105;
                btnScienceScan.Height = 27;
                btnScienceScan.Location = new Point(541, -3);
                btnScienceScan.Click += new EventHandler(btnScienceScan_Click);
                panScience.Controls.Add(btnScienceScan);

                var lblLine2 = new Label();
                lblLine2.BorderStyle = BorderStyle.Fixed3D;
                lblLine2.Location = new Point(0, 29);
                lblLine2.Name = "lbllineArts";
                lblLine2.Size = label1.Size;
                panScience.Controls.Add(lblLine2);
                panelContainClass.Controls.Add(panScience);
                classIndex++;


                foreach (var classId in Arguments.Global_Science_Class_Number)
                {
                    var panClass = new Panel();
                    panClass.Name = "panelClass" + classId;
                    panClass.Size = new Size(659, 36);
                    panClass.Location = new Point(9, classIndex * 37 + 8);
                    var chk = new CheckBox();
                    chk.Tag = classId;
                    chk.Name = "chkClass" + classId;
                    chk.Text = "(" + classId + ")班";
                    chk.Size = new Size(130, 20);
                    chk.CheckedChanged += new EventHandler(ChkScience_CheckedChanged);
                    panClass.Controls.Add(chk);
                    var lblInfo = new Label();
                    lblInfo.Name = "lblInfo" + classId;
                    lblInfo.Location = new Point(155, 4);
                    lblInfo.AutoSize = true;
                    lblInfo.Text = "(共" + classList[classId] + "名学生)";
                    panClass.Controls.Add(lblInfo);
                    var lbllineClass = new Label();
                    lbllineClass.BorderStyle = BorderStyle.Fixed3D;
                    lbllineClass.Location = new Point(0, 29);
                    lbllineClass.Name = "lblline" + classId;
                    lbllineClass.Size = label1.Size;
                    panClass.Controls.Add(lbllineClass);
                    panelContainClass.Controls.Add(panClass);
                    classIndex++;
                }
            }
            else
            {
                // Undivided layout: every roster class in the summary's key order, with the first
                // row at y = 8 because there is no header row.
                int classIndex = 0;
                foreach (var classId in classList.Keys)
                {
                    var panClass = new Panel();
                    panClass.Name = "panelClass" + classId;
                    panClass.Size = new Size(659, 36);
                    panClass.Location = new Point(9, classIndex * 37 + 8);
                    var chk = new CheckBox();
                    chk.Tag = classId;
                    chk.Name = "chkClass" + classId;
                    chk.Text = "(" + classId + ")班";
                    chk.Size = new Size(130, 20);
                    chk.CheckedChanged += new EventHandler(Chk_CheckedChanged);
                    panClass.Controls.Add(chk);
                    var lblInfo = new Label();
                    lblInfo.Name = "lblInfo" + classId;
                    lblInfo.Location = new Point(135 , 4);
                    lblInfo.AutoSize = true;
                    lblInfo.Text = "(共" + classList[classId] + "名学生)";
                    panClass.Controls.Add(lblInfo);
                    var lblLine = new Label();
                    lblLine.BorderStyle = BorderStyle.Fixed3D;
                    lblLine.Location = new Point(0, 29);
                    lblLine.Name = "lblline" + classId;
                    lblLine.Size = label1.Size;
                    panClass.Controls.Add(lblLine);
                    panelContainClass.Controls.Add(panClass);
                    classIndex++;
                }
            }
        }
        #endregion
        #region 班级选择共有方法
        /// <summary>
        /// Group box for science. If a class handler unchecked it, childAction is set; it is
        /// consumed here so the other science classes stay checked. Otherwise the box copies its
        /// state to each science class checkbox, and each change fires ChkScience_CheckedChanged,
        /// which updates Global_Class_No.
        /// </summary>
        private void chkAllScience_CheckedChanged(object sender, EventArgs e)
        {
            if (this.childAction)
            {
                this.childAction = false;
                return;
            }
            CheckBox chkAll = sender as CheckBox;
            foreach (var classId in Arguments.Global_Science_Class_Number)
            {
                var chkArr = panelContainClass.Controls.Find("chkClass"+classId,true);
                if (chkArr.Length == 1)
                {
                    ((CheckBox)chkArr[0]).Checked = chkAll.Checked;
                }
                
            }
            SwitchButton();
        }
        /// <summary>
        /// Keeps Global_Class_No equal to the checked classes, adding an id once and removing it if
        /// present. On check, unless a parent is driving, it checks the science box once every
        /// science class is checked and checks the all box when every class is checked. On uncheck
        /// it raises childAction before unchecking the science box, then unchecks the all box.
        /// </summary>
        private void ChkScience_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            int classId = int.Parse(chk.Tag.ToString());
            if (chk.Checked)
            {
                if (!Arguments.Global_Class_No.Contains(classId))
                {
                    Arguments.Global_Class_No.Add(classId);
                }
                if (!parentAction)
                {
                    if (ScienceAllChecked())
                    {
                        var chkArrParent = panelContainClass.Controls.Find("chkScience",true);
                        if (chkArrParent.Length == 1)
                            if (!((CheckBox)chkArrParent[0]).Checked)
                            {
                                ((CheckBox)chkArrParent[0]).Checked = true;
                            }
                    }
                    if (ScienceAllChecked() && ArtsAllChecked())
                    {
                        if (!chkAllClass.Checked)
                        {
                            chkAllClass.Checked = true;
                        }                        
                    }
                }
                this.childAction = false;
            }
            else
            {
                if (Arguments.Global_Class_No.Contains(classId))
                {
                    Arguments.Global_Class_No.Remove(classId);
                }
                if (!parentAction)
                {
                    var chkParent = panelContainClass.Controls.Find("chkScience", true);
                    this.childAction = true;
                    if (chkParent.Length == 1)
                    {
                        ((CheckBox)chkParent[0]).Checked = false;
                    }
                    this.childAction = chkAllClass.Checked;
                    chkAllClass.Checked = false;
                }
                // childAction is cleared on both paths. If the parent box was already unchecked,
                // no event fired to consume the flag, and it must not leak into a later click.
                this.childAction = false;
            }
            SwitchButton();
        }

        /// <summary>
        /// Arts mirror of ChkScience_CheckedChanged, with chkArts as the group parent. On check,
        /// the all box is checked when every class is checked.
        /// </summary>
        private void ChkArts_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            int classId = int.Parse(chk.Tag.ToString());
            if (chk.Checked)
            {
                if (!Arguments.Global_Class_No.Contains(classId))
                {
                    Arguments.Global_Class_No.Add(classId);
                }
                if (!parentAction)
                {
                    if (ArtsAllChecked())
                    {
                        var chkArrParent = panelContainClass.Controls.Find("chkArts",true);
                        if (chkArrParent.Length == 1)
                            if (!((CheckBox)chkArrParent[0]).Checked)
                            {
                                ((CheckBox)chkArrParent[0]).Checked = true;
                            }
                    }
                    if (ArtsAllChecked() && ScienceAllChecked())
                    {
                        if (!chkAllClass.Checked)
                        {
                            chkAllClass.Checked = true;
                        }
                    }
                }
                this.childAction = false;
            }
            else
            {
                if (Arguments.Global_Class_No.Contains(classId))
                {
                    Arguments.Global_Class_No.Remove(classId);
                }
                if (!parentAction)
                {
                    var chkParent = panelContainClass.Controls.Find("chkArts", true);
                    this.childAction = true;
                    if (chkParent.Length == 1)
                    {
                        ((CheckBox)chkParent[0]).Checked = false;
                    }
                    this.childAction = chkAllClass.Checked;
                    chkAllClass.Checked = false;
                }
                this.childAction = false;
            }
            SwitchButton();
        }
        #endregion
        #region 文理科班级切换
        /// <summary>
        /// Arts counterpart of chkAllScience_CheckedChanged, driving the checkboxes of the classes
        /// in Global_Arts_Class_Number.
        /// </summary>
        private void chkAllArts_CheckedChanged(object sender, EventArgs e)
        {
            if (this.childAction)
            {
                this.childAction = false;
                return;
            }
            CheckBox chkAll = sender as CheckBox;
            foreach (var classId in Arguments.Global_Arts_Class_Number)
            {
                var chkArr = panelContainClass.Controls.Find("chkClass" + classId, true);
                if (chkArr.Length == 1)
                {
                    ((CheckBox)chkArr[0]).Checked = chkAll.Checked;
                }

            }
            SwitchButton();
        }

        /// <summary>
        /// Science-only scan. After the existence and non-empty checks it requires every selected
        /// class to be science, takes the science sheet count with no config fallback, and starts
        /// the scan path instead of the folder path.
        /// </summary>
        private void btnScienceScan_Click(object sender, EventArgs e)
        {
          if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (Arguments.Global_Class_No.Count == 0)
            {
                MessageBox.Show("请选择要导入答卷的班级!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
          if (CheckSelectIsScience())
          {
              _actionSheetCount = _scienceSheetCount;
              BeginLoadDetectStudentToLocalDBScan();
          }
          else
          {
              MessageBox.Show("只能选择理科班!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          }
        }

        /// <summary>
        /// Science-only folder import. A selection that contains any class not in the science list
        /// is refused with a message.
        /// </summary>
        private void btnScienceImport_Click(object sender, EventArgs e)
        {
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (Arguments.Global_Class_No.Count == 0)
            {
                MessageBox.Show("请选择要导入答卷的班级!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (CheckSelectIsScience())
            {
                _actionSheetCount = _scienceSheetCount;
                BeginLoadDetectStudentToLocalDB();
            }
            else
            {
                MessageBox.Show("只能选择理科班!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Arts-only scan; it uses the arts sheet count and the same checks as the science scan.
        /// </summary>
        private void btnArtsScan_Click(object sender, EventArgs e)
        {
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (Arguments.Global_Class_No.Count == 0)
            {
                MessageBox.Show("请选择要导入答卷的班级!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (CheckSelectIsAtrs())
            {
                _actionSheetCount = _artsSheetCount;
                BeginLoadDetectStudentToLocalDBScan(); 
            }
            else
            {
                MessageBox.Show("只能选择文科班!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Arts-only folder import. A selection that contains any class not in the arts list is
        /// refused with a message.
        /// </summary>
        private void btnArtsImport_Click(object sender, EventArgs e)
        {
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (Arguments.Global_Class_No.Count == 0)
            {
                MessageBox.Show("请选择要导入答卷的班级!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (CheckSelectIsAtrs())
            {
                _actionSheetCount = _artsSheetCount;
                BeginLoadDetectStudentToLocalDB();
            }
            else
            {
                MessageBox.Show("只能选择文科班!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// True only when the selection is non-empty and every selected id is in the arts list.
        /// With arts {3,7,9}, selection {3,7} gives true and {3,12} gives false. An empty selection
        /// returns false, so SwitchButton can handle it separately.
        /// </summary>
        private Boolean CheckSelectIsAtrs()
        {
            if (Arguments.Global_Class_No.Count == 0)
            {
                return false;
            }
            foreach (var id in Arguments.Global_Class_No)
            {
                if (!Arguments.Global_Arts_Class_Number.Contains(id))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Science mirror of CheckSelectIsAtrs: a non-empty selection drawn entirely from
        /// Global_Science_Class_Number.
        /// </summary>
        private Boolean CheckSelectIsScience()
        {
            if (Arguments.Global_Class_No.Count == 0)
            {
                return false;
            }
            foreach (var id in Arguments.Global_Class_No)
            {
                if (!Arguments.Global_Science_Class_Number.Contains(id))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 切换文理科导入按钮可用状态
        /// </summary>
        private void SwitchButton()
        {
            // Four states: an all-arts selection enables only the arts buttons, and an all-science
            // one only the science buttons. An empty selection enables both, and a mixed one
            // disables both. In the undivided layout these buttons are never found, so nothing
            // changes.
            if (CheckSelectIsAtrs())
            {
                Control[] btnScienceImport = panelContainClass.Controls.Find("btnScienceImport", true);
                if (btnScienceImport.Length == 1) btnScienceImport[0].Enabled = false;
                Control[] btnScienceScan = panelContainClass.Controls.Find("btnScienceScan", true);
                if (btnScienceScan.Length == 1) btnScienceScan[0].Enabled = false;
               
                Control[] btnArtsImport = panelContainClass.Controls.Find("btnArtsImport", true);
                if (btnArtsImport.Length == 1) btnArtsImport[0].Enabled = true;
                Control[] btnArtsScan = panelContainClass.Controls.Find("btnArtsScan", true);
                if (btnArtsScan.Length == 1) btnArtsScan[0].Enabled = true;
            }
            else if (CheckSelectIsScience())
            {
                Control[] btnScienceImport = panelContainClass.Controls.Find("btnScienceImport", true);
                if (btnScienceImport.Length == 1) btnScienceImport[0].Enabled = true;
                Control[] btnScienceScan = panelContainClass.Controls.Find("btnScienceScan", true);
                if (btnScienceScan.Length == 1) btnScienceScan[0].Enabled = true;

                Control[] btnArtsImport = panelContainClass.Controls.Find("btnArtsImport", true);
                if (btnArtsImport.Length == 1) btnArtsImport[0].Enabled = false;
                Control[] btnArtsScan = panelContainClass.Controls.Find("btnArtsScan", true);
                if (btnArtsScan.Length == 1) btnArtsScan[0].Enabled = false;
            }
            else if (Arguments.Global_Class_No.Count == 0)
            {
                Control[] btnScienceImport = panelContainClass.Controls.Find("btnScienceImport", true);
                if (btnScienceImport.Length == 1) btnScienceImport[0].Enabled = true;
                Control[] btnScienceScan = panelContainClass.Controls.Find("btnScienceScan", true);
                if (btnScienceScan.Length == 1) btnScienceScan[0].Enabled = true;

                Control[] btnArtsImport = panelContainClass.Controls.Find("btnArtsImport", true);
                if (btnArtsImport.Length == 1) btnArtsImport[0].Enabled = true;
                Control[] btnArtsScan = panelContainClass.Controls.Find("btnArtsScan", true);
                if (btnArtsScan.Length == 1) btnArtsScan[0].Enabled = true;
            }
            else
            {
                Control[] btnScienceImport = panelContainClass.Controls.Find("btnScienceImport", true);
                if (btnScienceImport.Length == 1) btnScienceImport[0].Enabled = false;
                Control[] btnScienceScan = panelContainClass.Controls.Find("btnScienceScan", true);
                if (btnScienceScan.Length == 1) btnScienceScan[0].Enabled = false;
                Control[] btnArtsImport = panelContainClass.Controls.Find("btnArtsImport", true);
                if (btnArtsImport.Length == 1) btnArtsImport[0].Enabled = false;
                Control[] btnArtsScan = panelContainClass.Controls.Find("btnArtsScan", true);
                if (btnArtsScan.Length == 1) btnArtsScan[0].Enabled = false;
            }
        }
        /// <summary>
        /// A class whose checkbox is not found counts as checked, and an empty arts list returns
        /// true.
        /// </summary>
        private Boolean ArtsAllChecked()
        {
            foreach (var classId in Arguments.Global_Arts_Class_Number)
            {
                var chkArrClass = panelContainClass.Controls.Find("chkClass" + classId,true);
                if (chkArrClass.Length == 1 && !((CheckBox)chkArrClass[0]).Checked)
                { 
                    return false;
                }

            }
            return true;
        }
        /// <summary>
        /// Same rule for science: a checkbox that is not found counts as checked, and an empty list
        /// returns true.
        /// </summary>
        private Boolean ScienceAllChecked()
        {
            foreach (var classId in Arguments.Global_Science_Class_Number )
            {
                var chkArrClass = panelContainClass.Controls.Find("chkClass" + classId, true);
                if (chkArrClass.Length == 1 && !((CheckBox)chkArrClass[0]).Checked)
                { 
                    return false;
                }

            }
            return true;
        }
        #endregion
        /// <summary>
        /// 全文班级选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chk_CheckedChanged(object sender, EventArgs e)
        {
            // Undivided layout class handler. It keeps Global_Class_No in step, checks the all box
            // once every roster class is checked, and sets childAction before unchecking it.
            // Example: with classes 3, 5 and 7 all checked, unchecking 5 unchecks the all box.
            // That box's handler sees childAction, clears it and returns, so 3 and 7 stay
            // selected.
            CheckBox chk = sender as CheckBox;
            int classId = int.Parse(chk.Tag.ToString());
            if (chk.Checked)
            {
                if (!Arguments.Global_Class_No.Contains(classId))
                {
                    Arguments.Global_Class_No.Add(classId);
                }
                if (!parentAction)
                {
                    if (ChildreAllChecked())
                    {
                        if (!chkAllClass.Checked)
                        {
                            chkAllClass.Checked = true;
                        }
                    }
                }
            }
            else
            {
                if (Arguments.Global_Class_No.Contains(classId))
                {
                    Arguments.Global_Class_No.Remove(classId);
                }
                if (!parentAction)
                {
                    if (chkAllClass.Checked)
                    {
                        this.childAction = true;
                        chkAllClass.Checked = false;
                    }
                }
            }
        }
        /// <summary>
        /// Walks the roster's class keys, recomputed from _localStudentResponse on every call. A
        /// checkbox that is not found counts as checked.
        /// </summary>
        private Boolean ChildreAllChecked()
        {
            foreach (var classId in _localStudentResponse.GetClassSummary().Keys)
            {
                var chkArrClass = panelContainClass.Controls.Find("chkClass"+classId,true);
                if (chkArrClass.Length == 1 && !((CheckBox)chkArrClass[0]).Checked)
                {
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Both layouts first consume childAction, so an uncheck caused by a class handler stops
        /// here. Otherwise parentAction is held while the state is pushed down. In the divided
        /// layout it goes to the arts and science boxes, whose handlers set their classes; in the
        /// undivided layout it goes straight to every class in Global_Class_Number. The flag is
        /// cleared afterwards so single clicks update parents again.
        /// </summary>
        private void chkAllClass_CheckedChanged(object sender, EventArgs e)
        {
            if (this._isSheetDivision)
            {
                if (this.childAction)
                {
                    this.childAction = false;
                    return;
                }
                this.parentAction = true;
                var scienceArr = panelContainClass.Controls.Find("chkScience",true);
                if (scienceArr.Length == 1)
                { ((CheckBox)scienceArr[0]).Checked = chkAllClass.Checked; }
                var artsArr = panelContainClass.Controls.Find("chkArts", true);
                if (artsArr.Length == 1)
                { ((CheckBox)artsArr[0]).Checked = chkAllClass.Checked; }
                this.parentAction = false;
            }
            else
            {
                if (this.childAction)
                {
                    this.childAction = false;
                    return;
                }
                this.parentAction = true;
                foreach (var classId in Global_Class_Number)
                {
                    var chkArrClass = panelContainClass.Controls.Find("chkClass" + classId,true);
                    if (chkArrClass.Length == 1)
                    {
                        ((CheckBox)chkArrClass[0]).Checked = chkAllClass.Checked;
                    }
                }
                this.parentAction = false;
            }
        }
        #endregion

        /// <summary>
        /// Parses download/detect_json.json into _paperJsonQT, which both import paths later read
        /// for Sheets, PrintType and CovertToJson. Without a top-level MouldSize it takes the first
        /// sheet's; with no sheets that exception is swallowed and MouldSize stays null. It runs on
        /// the pool thread, hence the InvokeRequired check for the label.
        /// </summary>
        private void InitDownLoadedPaperData()
        {
            try
            {
                _paperJsonQT = JsonService.LoadFormJsonFile<PaperForDetectQT>(Application.StartupPath + "/download/detect_json.json");
            }
            catch (Exception)
            {
                // After a parse failure it returns without touching _paperJsonQT or the paper name
                // label.
                MessageBox.Show("检测Json错误!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (_paperJsonQT.MouldSize == null)
            {
                try
                {
                    _paperJsonQT.MouldSize = _paperJsonQT.Sheets[0].MouldSize;
                }
                catch (Exception)
                {
                }
            }
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    lblPaperName.Text = Global_Paper_Name;
                }));
            }
            else
            {
                lblPaperName.Text = Global_Paper_Name;
            }
        }

        #region 清除文件夹
        /// <summary>
        /// Deletes only the files directly inside dirPath, ignoring any that cannot be deleted.
        /// Subfolders, and a directory that does not exist, are left alone.
        /// </summary>
        private void DeleteFiles(string dirPath)
        {
            if (Directory. Exists(dirPath))
            {
                DirectoryInfo di = new DirectoryInfo(dirPath);
                FileInfo[] files = di.GetFiles();
                foreach (FileInfo file in files)
                {
                    try
                    {
                        File.Delete(file.FullName);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// The form reports DialogResult.OK however it is closed, so a caller using ShowDialog
        /// always receives OK from this step.
        /// </summary>
        private void NetSummarySetp1_FormClosing(object sender, FormClosingEventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
        private void NetSummarySetp1_Resize(object sender, EventArgs e)
        {
                int height = this.Height - 113;
                panelContain.Height = height;
        }


        /// <summary>
        /// Scan counterpart of BeginLoadDetectStudentToLocalDB. It uses the same background
        /// SaveStudentForDetect and the same handling of p, but its callback opens the dialogs
        /// without a folder path.
        /// </summary>
        private void BeginLoadDetectStudentToLocalDBScan()
        {
            DataAsync asyncDelegate = new DataAsync(SaveStudentForDetect);
            asyncDelegate.BeginInvoke(new AsyncCallback(EndLoadDetectStudentToLocalDBScan), asyncDelegate);
            this.Invoke(new Action(() =>
            {
                if (p == null)
                {
                    p = new Processing();
                    p.SetText("正在加载学生信息，请稍候。。。");
                    p.ShowDialog();
                }
                else
                {
                    if (!(p.Visible))
                    {
                        p.SetText("正在加载学生信息，请稍候。。。");
                        p.ShowDialog();
                    }
                    else
                    {
                        p.SetText("正在加载学生信息，请稍候。。。");
                    }
                }
            }));
        }
        /// <summary>
        /// The dialog work runs only when InvokeRequired is true, which holds for this pool-thread
        /// callback. _scanTime is incremented before each dialog, so the first scan passes 1 and
        /// the second 2. The question lists, the roster rebuild and the statistics refresh follow
        /// the folder path.
        /// </summary>
        private void EndLoadDetectStudentToLocalDBScan(IAsyncResult iar)
        {
            this.Invoke(new Action(() =>
            {
                if (p == null)
                {
                    p = new Processing();
                }
                else
                {
                    p.DefaultText();
                    if (p.Visible)
                    {
                        p.Close();
                    }

                }
            }));
            var ar = (DataAsync)iar.AsyncState;
            try
            {
                ar.EndInvoke(iar);
            }
            catch (Exception)
            {
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("保存学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }));
                return;
            }
            if (this.InvokeRequired)
            {
            this.Invoke(new Action(() =>
            {
                if (_paperJsonQT == null)
                {
                    MessageBox.Show("检测Json错误!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                _scanTime++;
                 List<String> itemLabels = new List<string>();
                        List<String> systemNos = new List<string>();
                        foreach (var item in _paperJsonQT.Sheets)
                        {
                            foreach (var obj in item.Objectives.Where(x => x.QusetionType != 4))
                            {
                                itemLabels.Add(obj.QuestionNo);
                                systemNos.Add(obj.SystemNo);
                            }
                        }
                        if (_isQT)
                        {
                            ThirdPartSummaryScan create = new ThirdPartSummaryScan("",Global_Paper_Name, _paperJsonQT.CovertToJson(), _actionSheetCount, itemLabels, systemNos, _scanTime,
                                 false,chkUpdate.Checked);
                            create.ShowDialog(this);
                            create.Dispose();
                        }
                        else
                        {
                            SummaryScan create = new SummaryScan("",Global_Paper_Name, _paperJsonQT.CovertToJson(), _actionSheetCount, itemLabels, systemNos,
                                ScoreType.SummaryOnlyAnswer, _scanTime, _paperJsonQT.PrintType == 0,false,false,chkUpdate.Checked);
                            create.ShowDialog(this);
                            create.Dispose();
                        }
                        UtilityFunction.GCCollection();
                        this._studentResponse = _localStudentResponse.DeepClone();
                        BeginLoadScanStatistic();
            }));
            }
        }


        /// <summary>
        /// Same checks and sheet-count choice as btnImport_Click, so counts 4 and 0 give 4, but it
        /// starts the scan path instead of the folder picker.
        /// </summary>
        private void btnScan_Click(object sender, EventArgs e)
        {

            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (Arguments.Global_Class_No.Count == 0)
            {
                MessageBox.Show("请选择要导入答卷的班级!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            _actionSheetCount = _artsSheetCount > _scienceSheetCount ? _artsSheetCount : _scienceSheetCount;
            if (_actionSheetCount == 0)
            {
                int count = 0;
                int.TryParse(ConfigurationManager.AppSettings["SheetCount"] ?? "0", out count);
                _actionSheetCount = count;
            }
            BeginLoadDetectStudentToLocalDBScan();                  
        }
        /// <summary>
        /// Runs on the pool thread from SaveImportStudent and re-fetches student_list. Only for a
        /// complete status-200 response does it clear InServer on every row, then set it to '1' for
        /// each student whose status is 1, with a parameterized update on SId. A response that
        /// fails those checks changes nothing, and exceptions, including those from the updates,
        /// are logged.
        /// </summary>
        private void RefreshStudentUploadStatus()
        {
            string pathUrl = "marking_new/student_list";
            string arg = string.Format("?marking_paper_id={0}", Global_Test);
            HttpResponseMessage response;
            if (Arguments.Global_Route)
            {
                lock (_routeLock)
                {
                    _client.SetupPlatformHeader(_client, "k12url", pathUrl);
                    response = _client.GetAsync(arg).Result;
                }
            }
            else
            {
                response = _client.GetAsync($"/{pathUrl}" + arg).Result;
            }
            var result = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
            try
            {
                StudentResponse jsonResult = result != null ? JsonConvert.DeserializeObject<StudentResponse>(result) : null;
                if (jsonResult != null && jsonResult.status == 200 && jsonResult.data != null && jsonResult.data.list != null)
                {
                    SqliteHelper.ExecuteNonQuery("Update Student set InServer = null");
                    string updSql = "Update Student set InServer='1' Where SId=@SId";
                    foreach (var std in jsonResult.data.list)
                    {
                        if (std.status == 1)
                        {
                            SQLiteParameter[] updParams = new SQLiteParameter[] 
                            { 
                                new SQLiteParameter("@SId", std.student_id) 
                            };
                            SqliteHelper.ExecuteNonQuery(updSql, updParams);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string errorText = "获取学生上传状态出错\r\n";
                errorText += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    errorText += "ApiPath: /" + pathUrl + "\r\n";
                }
                errorText += "\r\n异常类型：" + e.GetType().Name;
                errorText += "\r\n异常消息：" + e.Message;
                errorText += "\r\n异常信息：" + e.StackTrace;
                log.SystemErrorLog(errorText);
            }
        }
    }
}
