/*
 * Loads an exam's marking setup and lets staff pick classes before importing scanned answer
 * sheets. On load it runs a fixed chain of steps: it asks the platform for the sheet counts and
 * any arts/science split, then reads the paper details and downloads the layout XML and detection
 * JSON into the download folder. It then fetches the student list into the local SQLite Student
 * table, builds one checkbox row per class and fills in each class's match counts. Each long step
 * runs on a thread-pool thread through a DataAsync delegate while the shared Processing dialog p
 * is shown modally, and each completion callback uses Invoke to close p and start the next step.
 * Class checkboxes keep Arguments.Global_Class_No up to date, and the childAction and parentAction
 * flags stop the select-all, group and class handlers from setting one another off. Import or scan
 * rewrites the local tables for the selected classes, opens SummaryScan, then reloads the counts
 * and clears the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using BELRERIO.ScoringPaper.Data;
using BELRERIO.ScoringPaper.Data.PaperJson;
using System.Configuration;
using System.Net.Http;
using Newtonsoft.Json;
using BELRERIO.ScoringPaper.Data.Service;
using System.IO;
using WelvaTia.WebClient;
using WelvaTia.Runtime;
using WelvaTia.Heplers;
using WelvaTia.AnswerPaperDesigner;
using System.Data.SQLite;
using BELRERIO.ScoringPaper.Data.School.Student;

namespace WelvaTia.IntelligentScoring
{
    public partial class IntelligentSummaryStep1 : Form
    {
        #region 全局变量

        /// <summary>
        /// Shared platform client; every API call in this form (scan_detail, paper_detail,
        /// student_list) goes through it synchronously by reading .Result.
        /// </summary>
        private PlatformHttpClient _client = AppWebClient.Client;
        private DownloadHttpClient _downloadClient = AppWebClient.DownloadClient;
        private readonly object _routeLock = new object();
        private string _downloadUrl = AppWebClient.DownloadUrl;
        /// <summary>
        /// Working copy of the student list. SaveStudentForDetect filters it to the selected
        /// classes, and it is cloned again from _localStudentResponse after each SummaryScan
        /// dialog, so the filters never stack up.
        /// </summary>
        private StudentResponse _studentResponse;
        /// <summary>
        /// Full student list exactly as LoadStudent received it; the class summary, the class rows
        /// and ChildreAllChecked are all built from it.
        /// </summary>
        private StudentResponse _localStudentResponse;
        /// <summary>
        /// Filled by LoadPaperInfo from paper_detail and read by DoDownLoad; if either URL comes
        /// back empty, the chain stops before any download.
        /// </summary>
        private string _answerSheetXmlUrl = "";
        private string _detectJsonUrl = "";
        private PaperJson _paperJson;
        private PaperData _paper;
        /// <summary>
        /// Parsed detect_json.json, set by InitDownLoadedPaperData. Its Sheets/Objectives give the
        /// question lists, and it is turned back into JSON for SummaryScan.
        /// </summary>
        private PaperForDetectQT _paperJsonQT;
        /// <summary>
        /// Single progress dialog shared by every step: each Begin* method shows it modally and the
        /// matching End* callback closes it, creating a new one first if p is null.
        /// </summary>
        private Processing p = new Processing();
        /// <summary>
        /// Error log sink; several methods declare a local string also named log, so they reach
        /// this field through this.log.
        /// </summary>
        private ILogService log = new LogService();
        /// <summary>
        /// Set false before downloading, true once a file has been written, and false again if
        /// DoDownLoad throws; EndDownLoadData only goes on to load students when it is true.
        /// </summary>
        private bool _downLoadStatus;
        Configuration config = ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetEntryAssembly().Location);
        /// <summary>
        /// Number of scan dialogs opened through the scan path; it is raised before each
        /// SummaryScan and passed to it, while the import path always passes 1.
        /// </summary>
        int _scanTime=0;
        /// <summary>
        /// Sheet counts per track from scan_detail, kept at 0 if that request fails; the handlers
        /// choose _actionSheetCount from them.
        /// </summary>
        private int _artsSheetCount;
        private int _scienceSheetCount;
        /// <summary>
        /// True only when scan_detail reports is_divide == 1. It switches BuildStudentInfoControls
        /// to the grouped arts/science layout and chkAllClass to driving the two group boxes.
        /// </summary>
        bool _isSheetDivision;
        /// <summary>
        /// Sheet count passed to SummaryScan, set by whichever import or scan handler was clicked.
        /// </summary>
        int _actionSheetCount = 0;
        /// <summary>
        /// Set from paper_detail's examines_way and passed through to SummaryScan.
        /// </summary>
        bool _isAdd = false;
        /// <summary>
        /// Set by a class handler just before it unchecks a group box or chkAllClass in code. The
        /// parent handler sees the flag, clears it and returns, so the other classes keep their
        /// ticks.
        /// </summary>
        bool childAction;
        /// <summary>
        /// True while chkAllClass is pushing its state down to groups or classes. Class handlers
        /// then only update Global_Class_No and do not push changes back up.
        /// </summary>
        bool parentAction;
        #endregion
        #region 委托类型
        /// <summary>
        /// BeginInvoke on this parameterless delegate runs the work on a thread-pool thread and
        /// then calls the callback on that same thread, which is why every callback uses Invoke for
        /// UI work.
        /// </summary>
        private delegate void DataAsync();
        private delegate void DetecterAsync(bool flag);
        #endregion
        #region 构造函数

        public IntelligentSummaryStep1()
        {
            InitializeComponent();
            // btnScan is hidden here and nothing in this form shows it again.
            btnScan.Visible = false;
        }

        #endregion

        #region 界面操作

        private void btnImport_Click(object sender, EventArgs e)
        {
            // Asks paper_detail again on each click, so an exam deleted on the server since load
            // is caught before any local tables are cleared.
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Global_Class_No holds the class ids of ticked class checkboxes; with none ticked
            // nothing is imported.
            if (Arguments.Global_Class_No.Count == 0) {
                MessageBox.Show("请选择要导入答卷的班级!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // The larger of the two track counts is used, e.g. arts 2 and science 4 gives 4; the
            // counts are equal when the exam is not split.
            this._actionSheetCount = this._artsSheetCount > this._scienceSheetCount ? this._artsSheetCount : this._scienceSheetCount;
            if (this._actionSheetCount == 0) {
                int ct = 0;
                // A missing SheetCount key becomes "0"; a non-numeric value makes TryParse leave
                // ct at 0, so the sheet count may still be 0.
                int.TryParse(ConfigurationManager.AppSettings["SheetCount"]??"0",out ct);
                this._actionSheetCount = ct;
            }
            // Rewrites the local tables for the chosen classes on a worker thread; the folder
            // picker opens only when that finishes.
            BeginLoadDetectStudentToLocalDB();
        }

        private void IntelligentSummaryScoringSetp1_Load(object sender, EventArgs e)
        {
            // Import stays disabled until LoadStudent has stored the students and built the class
            // rows; that step sets FlatStyle back to Popup when it enables the button.
            btnImport.Enabled = false;
            btnImport.FlatStyle = FlatStyle.System;
            // Same sizing rule as the Resize handler, applied once before the first resize: form
            // height minus 113.
            var height = this.Height - 113;
            this.panelContain.Height = height;
            this.panelC.Visible = true;
            try
            {
                // GetPaperType must run first so _isSheetDivision and the arts/science class lists
                // exist before BuildStudentInfoControls runs further down the chain. Its failure
                // is only logged and reported, so the classes then show as one flat list.
                GetPaperType();
                LoadPaperInfo();
            }
            catch (Exception ex)
            {
                // Load runs on the UI thread, so the plain MessageBox branch is the one normally
                // taken.
                if (this.InvokeRequired)
                    this.Invoke(new Action(() =>
                    {
                        System.Windows.Forms.MessageBox.Show("初始化信息失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }));
                else
                    System.Windows.Forms.MessageBox.Show("初始化信息失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                var log = "初始化信息失败\r\n";
                // Records exception type, message and stack trace for whichever request in the two
                // calls above threw.
                log += string.Format("\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace);
                this.log.SystemErrorLog(log);
            }
           
        }

        private void GetPaperType()
        {
            // Same endpoint as GetScanStatistic, but here only the per-track sheet counts and the
            // class split are kept.
            var api = "marking_new/scan_detail";
            var condition = string.Format("?marking_paper_id={0}", Arguments.Global_Test);
            HttpResponseMessage response;
            // With Global_Route set, the API path goes to SetupPlatformHeader and only the query
            // string is requested; otherwise the path is part of the relative request URL.
            if (Arguments.Global_Route)
            {
                _client.SetupPlatformHeader(_client, "k12url", api);
                response = _client.GetAsync(condition).Result;
            }
            else
            {
                response = _client.GetAsync("/" + api + condition).Result;
            }
            // A non-success HTTP status leaves content and result null, so the error branch logs
            // response.ReasonPhrase instead of a server message.
            var content = response.IsSuccessStatusCode == true ? response.Content.ReadAsStringAsync().Result : null;
            var result = content != null ? JsonConvert.DeserializeObject<ScanStudentStatistics>(content) : null;
            if (result != null && result.status == 200 && result.data != null)
            {
                this._artsSheetCount = result.data.liberal_art_count;
                this._scienceSheetCount = result.data.science_count;
                // The class lists are only filled when the exam is split; otherwise both stay as
                // they were and the flat layout is used.
                if (result.data.is_divide == 1)
                {
                    this._isSheetDivision = true;
                    // List entries with type 1 become science classes and type 2 arts classes; an
                    // entry with any other type goes into neither list and gets no row in the
                    // grouped layout.
                    Arguments.Global_Science_Class_Number = result.data.list.Where(x => x.type == 1).Select(x => x.class_id).ToList();
                    Arguments.Global_Arts_Class_Number = result.data.list.Where(x => x.type == 2).Select(x => x.class_id).ToList();
                }
            }
            else
            {
                var log = "获取试卷类型出错\r\n";
                // Logs the absolute request URI, plus the API path when routing hides it from the
                // URI.
                log += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    log += "ApiPath: /" + api + condition + "\r\n";
                }
                if (result != null && !string.IsNullOrEmpty(result.msg))
                {
                    // Status 220 is logged as "data empty" instead of echoing the server message.
                    if (result.status == 220)
                    {
                        log += "异常信息：数据为空\r\n";
                    }
                    else
                    {
                        log += "异常信息：" + result.msg + "\r\n";
                    }
                }
                else
                {
                    log += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                this.log.SystemErrorLog(log);
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        System.Windows.Forms.MessageBox.Show("获取试卷类型出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }));
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("获取试卷类型出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Returns true only for HTTP success, status 200 and non-null data; any failure returns
        /// false and the caller reports the exam as missing.
        /// </summary>
        private bool CheckPaper() {
            var api = "marking_new/paper_detail";
            var condition = string.Format("?marking_paper_id={0}", Arguments.Global_Test);
            HttpResponseMessage response;
            if (Arguments.Global_Route)
            {
                lock (_routeLock)
                {
                    _client.SetupPlatformHeader(_client, "k12url", api);
                    response = _client.GetAsync(condition).Result;
                }
            }
            else
            {
                response = _client.GetAsync("/" + api + condition).Result;
            }
            var content = response.IsSuccessStatusCode == true ? response.Content.ReadAsStringAsync().Result : null;
            var result = content != null ? JsonConvert.DeserializeObject<BELRERIO.ScoringPaper.Data.School.Paper.PaperDetailResponse>(content) : null;
            if (result != null && result.status == 200 && result.data != null)
            {
                return true;
            }
            else {
                return false;
            }
        }

        #endregion

        #region 业务函数

        private void LoadPaperInfo()
        {
            // Folder name is "B" plus the test id, e.g. test 123 gives "B123".
            Arguments.Global_Folder_Name = "B" + Arguments.Global_Test;
            var api = "marking_new/paper_detail";
            var condition = string.Format("?marking_paper_id={0}", Arguments.Global_Test);
            HttpResponseMessage response;
            if (Arguments.Global_Route)
            {
                _client.SetupPlatformHeader(_client, "k12url", api);
                response = _client.GetAsync(condition).Result;
            }
            else
            {
                response = _client.GetAsync("/" + api + condition).Result;
            }
            var content = response.IsSuccessStatusCode == true ? response.Content.ReadAsStringAsync().Result : null;
            var result = content != null ? JsonConvert.DeserializeObject<BELRERIO.ScoringPaper.Data.School.Paper.PaperDetailResponse>(content) : null;
            if (result != null && result.status == 200 && result.data != null)
            {
                _answerSheetXmlUrl = result.data.answer_sheet_xml;
                _detectJsonUrl = result.data.detect_json;
                // _isAdd is only ever set to true here, never cleared, and only affects the
                // SummaryScan arguments.
                if (result.data.examines_way == 0)//增考
                {
                    _isAdd = true;
                }
                // Both configuration URLs are required. Without them the full response is logged,
                // the user is told, and the method returns before any download, so import stays
                // disabled.
                if (string.IsNullOrEmpty(_answerSheetXmlUrl) || string.IsNullOrEmpty(_detectJsonUrl))
                {
                    var log = "获取试卷配置信息出错\r\n";
                    log += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                    if (Arguments.Global_Route)
                    {
                        log += "ApiPath: /" + api + condition + "\r\n";
                    }
                    log += "异常信息：" + JsonConvert.SerializeObject(result) + "\r\n";
                    this.log.SystemErrorLog(log);
                    // This method runs on the UI thread, so Invoke runs the message box right
                    // away.
                    this.Invoke(new Action(() =>
                    {
                        MessageBox.Show("无法获取试卷配置文件!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }));
                    return;
                }
                if (result.data.exam_name != null)
                {
                    // Swaps non-breaking spaces for ordinary spaces and folds runs of three spaces
                    // into one before the name is shown and passed on.
                    Arguments.Global_Paper_Name = result.data.exam_name.Replace("\u00A0", " ").Replace("   ", " ").Replace(" ", " ");
                }
                else
                {
                    Arguments.Global_Paper_Name = "";
                }
                // Starts the download, student and statistics chain; everything after this point
                // runs through the async callbacks.
                BeginDownLoadData();
            }
            else
            {
                var log = "获取试卷信息出错\r\n";
                log += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    log += "ApiPath: /" + api + condition + "\r\n";
                }
                if (result != null && !string.IsNullOrEmpty(result.msg))
                {
                    if (result.status == 220)
                    {
                        log += "异常信息：数据为空\r\n";
                    }
                    else
                    {
                        log += "异常信息：" + result.msg + "\r\n";
                    }
                }
                else
                {
                    log += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                this.log.SystemErrorLog(log);
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("获取试卷信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }));
            }
        }

        private void InitLoadScanStatistic()
        {
            // Startup variant: fills the per-class match counts with no progress dialog and leaves
            // the selection alone.
            DataAsync asyncInvoker = new DataAsync(GetScanStatistic);
            asyncInvoker.BeginInvoke(InitEndLoadScanStatistic, asyncInvoker);
        }
        
        private void InitEndLoadScanStatistic(IAsyncResult iar)
        {
            var async = (DataAsync)iar.AsyncState;
            // EndInvoke completes the call; any exception from GetScanStatistic that it rethrows
            // on this worker thread is logged.
            try
            {
                async.EndInvoke(iar);
            }
            catch (Exception ex)
            {
                this.log.SystemErrorLog(string.Format("获取试卷扫描信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace));
            }
        }

        private void BeginLoadScanStatistic()
        {
            // The worker starts before the dialog is shown because ShowDialog blocks until
            // EndLoadScanStatistic closes it through Invoke.
            DataAsync asyncInvoker = new DataAsync(GetScanStatistic);
            asyncInvoker.BeginInvoke(EndLoadScanStatistic, asyncInvoker);
            Action showProcessing = () =>
            {
                // Three cases: create and show a new dialog, show the existing hidden one, or just
                // update the text if it is already visible, which avoids calling ShowDialog on a
                // visible form.
                if (p == null)
                {
                    p = new Processing();
                    p.SetText("正在更新信息，请稍候。。。");
                    p.ShowDialog();
                }
                else
                {
                    if (!p.Visible)
                    {
                        p.SetText("正在更新信息，请稍候。。。");
                        p.ShowDialog();
                    }
                    else
                    {
                        p.SetText("正在更新信息，请稍候。。。");
                    }
                }
            };
            if (this.InvokeRequired)
            {
                this.Invoke(showProcessing);
            }
            else
            {
                showProcessing();
            }
        }

        private void EndLoadScanStatistic(IAsyncResult iar)
        {
            this.Invoke(new Action(() =>
            {
                // Clears the selection after each import or scan. If select-all is ticked,
                // unticking it cascades to every class; otherwise the handler is called directly
                // so the groups or classes are set to its unchecked state.
                if (chkAllClass.Checked)
                { chkAllClass.Checked = false; }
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
                    // DefaultText is called before closing, pairing the SetText call made when the
                    // dialog was shown.
                    p.DefaultText();
                    if (p.Visible)
                    {
                        p.Close();
                    }
                }
            }));
            var async = (DataAsync)iar.AsyncState;
            try
            {
                async.EndInvoke(iar);
            }
            catch (Exception ex)
            {
                this.log.SystemErrorLog(string.Format("获取试卷扫描信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Runs on a worker thread. On success it passes the statistics to
        /// RefreshStudentInfoControls, which moves to the UI thread itself; on failure it only logs
        /// and the labels keep their previous text.
        /// </summary>
        private void GetScanStatistic() {
            var api = "marking_new/scan_detail";
            var condition = string.Format("?marking_paper_id={0}", Arguments.Global_Test);
            HttpResponseMessage response;
            if (Arguments.Global_Route)
            {
                lock (_routeLock)
                {
                    _client.SetupPlatformHeader(_client, "k12url", api);
                    response = _client.GetAsync(condition).Result;
                }
            }
            else
            {
                response = _client.GetAsync("/" + api + condition).Result;
            }
            var content = response.IsSuccessStatusCode == true ? response.Content.ReadAsStringAsync().Result : null;
            var result = content != null ? JsonConvert.DeserializeObject<ScanStudentStatistics>(content) : null;
            if (result != null && result.status == 200 && result.data != null)
            {
                RefreshStudentInfoControls(result);
            }
            else
            {
                var log = "获取试卷扫描信息出错\r\n";
                log += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    log += "ApiPath: /" + api + condition + "\r\n";
                }
                if (result != null && !string.IsNullOrEmpty(result.msg))
                {
                    if (result.status == 220)
                    {
                        log += "异常信息：数据为空\r\n";
                    }
                    else
                    {
                        log += "异常信息：" + result.msg + "\r\n";
                    }
                }
                else
                {
                    log += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                this.log.SystemErrorLog(log);
            }
        }

        /// <summary>
        /// Copies one remote file to Application.StartupPath\download\filename; a non-success
        /// response throws before anything is written, and DoDownLoad then sets the status to false.
        /// </summary>
        private void DownloadPaper(string reqUrl, string filename)
        {
            var response = _downloadClient.GetAsync(reqUrl).Result;
            response.EnsureSuccessStatusCode();
            var stream = response.Content.ReadAsStreamAsync().Result;
            if (stream != null)
            {
                string dirPath = Application.StartupPath + "\\download";
                if (!Directory.Exists(dirPath))
                    Directory.CreateDirectory(dirPath);
                // The old file is deleted first because File.OpenWrite does not truncate, so a
                // shorter new file would keep the old file's trailing bytes.
                if (File.Exists(dirPath + "\\" + filename))
                    File.Delete(dirPath + "\\" + filename);
                FileStream writer = File.OpenWrite(dirPath + "\\" + filename);
                try
                {
                    int bytesRead = 0;
                    byte[] buffer = new byte[2048];
                    // Reads in 2048-byte chunks until the stream's reported Length has been
                    // copied, e.g. 5000 bytes take reads of 2048, 2048 and 904.
                    long length = stream.Length;
                    while (length > 0)
                    {
                        bytesRead = stream.Read(buffer, 0, buffer.Length);
                        writer.Write(buffer, 0, bytesRead);
                        length -= bytesRead;
                    }
                }
                finally
                {
                    stream.Close();
                    writer.Close();
                }
                // Marks success only after both streams are closed, so the file is complete before
                // the next step opens it.
                _downLoadStatus = true;
            }
        }

        private void BeginDownLoadData()
        {
            // Reset before the worker starts so a stale true from an earlier run cannot let the
            // student load go ahead.
            _downLoadStatus = false;
            DataAsync asyncInvoker = new DataAsync(DoDownLoad);
            asyncInvoker.BeginInvoke(EndDownLoadData, asyncInvoker);
            this.Invoke(new Action(() =>
            {
                if (p == null)
                {
                    p = new Processing();
                    p.ShowDialog();
                }
                else
                {
                    if (!p.Visible)
                    {
                        p.ShowDialog();
                    }
                }
            }));
        }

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
            var async = (DataAsync)iar.AsyncState;
            async.EndInvoke(iar);
            // Only a completed download moves on to loading students; otherwise the chain stops
            // here and import stays disabled.
            if (_downLoadStatus)
            {
                this.Invoke(new Action(() =>
                {
                    // BeginDownloadStudent touches panelContain and the dialog, so it is sent to
                    // the UI thread.
                    BeginDownloadStudent();
                }));
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("试卷信息下载失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void DoDownLoad()
        {
            try
            {
                // Fixed file names; InitDownLoadedPaperData later reads detect_json.json from this
                // same download folder. An exception from either file sets the status to false.
                DownloadPaper(_answerSheetXmlUrl, "answer_sheet_xml.xml");
                DownloadPaper(_detectJsonUrl, "detect_json.json");
            }
            catch (Exception)
            {
                _downLoadStatus = false;
            }
        }

        private void BeginDownloadStudent()
        {
            // The class area is hidden while students load; EndLoadStudent shows it again whatever
            // the outcome.
            this.panelContain.Visible = false;
            DataAsync asyncInvoker = new DataAsync(LoadStudent);
            asyncInvoker.BeginInvoke(EndLoadStudent, asyncInvoker);
            this.Invoke(new Action(() =>
            {
                if (p == null)
                {
                    p = new Processing();
                    p.ShowDialog();
                }
                else
                {
                    if (!p.Visible)
                    {
                        p.ShowDialog();
                    }
                }

            }));
        }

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
            var async = (DataAsync)iar.AsyncState;
            try
            {
                async.EndInvoke(iar);
            }
            catch (Exception ex)
            {
                this.log.SystemErrorLog(string.Format("获取学生信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Runs on a worker thread. It fetches all students for the exam, stores them locally,
        /// loads the detection JSON and then, on the UI thread, builds the class rows and starts
        /// the statistics request.
        /// </summary>
        private void LoadStudent()
        {
            var api = "marking_new/student_list";
            var condition = string.Format("?marking_paper_id={0}", Arguments.Global_Test);
            HttpResponseMessage response;
            if (Arguments.Global_Route)
            {
                _client.SetupPlatformHeader(_client, "k12url", api);
                response = _client.GetAsync(condition).Result;
            }
            else
            {
                response = _client.GetAsync("/" + api + condition).Result;
            }
            var content = response.IsSuccessStatusCode == true ? response.Content.ReadAsStringAsync().Result : null;
            try
            {
                // Malformed JSON is caught and logged; null content leaves the response null,
                // which ends in the generic error branch below.
                _localStudentResponse = content != null ? JsonConvert.DeserializeObject<StudentResponse>(content) : null;
            }
            catch (Exception ex)
            {
                var log = "获取学生信息出错\r\n";
                log += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    log += "ApiPath: /" + api + "\r\n";
                }
                log += "\r\n异常类型：" + ex.GetType().Name;
                log += "\r\n异常消息：" + ex.Message;
                log += "\r\n异常信息：" + ex.StackTrace;
                this.log.SystemErrorLog(log);
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        MessageBox.Show("获取学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }));
                }
                else
                {
                    MessageBox.Show("获取学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                return;
            }
            if (_localStudentResponse != null && _localStudentResponse.status == 200 && _localStudentResponse.data != null)
            {
                // A successful reply with no list is treated as a failure: logged, reported, and
                // import is left disabled.
                if (_localStudentResponse.data.list == null)
                {
                    var log = "没有获取到学生信息\r\n";
                    log += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                    if (Arguments.Global_Route)
                    {
                        log += "ApiPath: /" + api + "\r\n";
                    }
                    this.log.SystemErrorLog(log);
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new Action(() =>
                        {
                            MessageBox.Show("没有获取到学生信息!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }));
                    }
                    else
                    {
                        MessageBox.Show("没有获取到学生信息!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    return;
                }
                else
                {
                    // When exist_empty is 1 the user is warned, but loading goes on with those
                    // students included.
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
                }
                // Cloned before saving so the later filtering of _studentResponse never changes
                // the full list kept in _localStudentResponse.
                _studentResponse = _localStudentResponse.DeepClone();
                // Replaces the whole local Student table with the downloaded list.
                SaveStudent(_localStudentResponse);

                // Class keys in summary order; chkAllClass uses this list to tick every class in
                // the flat layout.
                Arguments.Global_Class_Number = _studentResponse.GetClassSummary().Select(x => x.Key).ToList();
                try
                {
                    // A broken detection file is only logged here; the student count and class
                    // rows are still shown.
                    InitDownLoadedPaperData();
                }
                catch (Exception ex)
                {
                    var from = string.Format("加载试卷信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace);
                    this.log.SystemErrorLog(from);
                }
                // The order matters: BuildStudentInfoControls must create the lblInfo/chkClass
                // controls before InitLoadScanStatistic looks them up by name.
                this.Invoke(new Action(() =>
                {
                    lblStudentCount.Text = "共获取" + _studentResponse.data.count + "名学生信息";
                    btnImport.Enabled = true;
                    btnImport.FlatStyle = FlatStyle.Popup;
                    BuildStudentInfoControls();
                    InitLoadScanStatistic();
                }));

            }
            else
            {
                var log = "获取学生信息出错\r\n";
                log += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    log += "ApiPath: /" + api + condition + "\r\n";
                }
                if (_localStudentResponse != null && !string.IsNullOrEmpty(_localStudentResponse.msg))
                {
                    if (_localStudentResponse.status == 220)
                    {
                        log += "异常信息：数据为空\r\n";
                    }
                    else
                    {
                        log += "异常信息：" + _localStudentResponse.msg + "\r\n";
                    }
                }
                else
                {
                    log += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                this.log.SystemErrorLog(log);
                this.Invoke(new Action(() =>
                {
                    lblStudentCount.Text = "学生信息获取失败";
                }));
            }
        }

        /// <summary>
        /// Same modal pattern as the download step: the worker rewrites the local tables while p
        /// shows the loading text, and EndLoadDetectStudentToLocalDB closes it.
        /// </summary>
        private void BeginLoadDetectStudentToLocalDB()
        {
            DataAsync asyncInvoker = new DataAsync(SaveStudentForDetect);
            asyncInvoker.BeginInvoke(EndLoadDetectStudentToLocalDB, asyncInvoker);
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
                    if (!p.Visible)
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
            var async = (DataAsync)iar.AsyncState;
            try
            {
                async.EndInvoke(iar);
            }
            catch (Exception)
            {
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("保存学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }));
                return;
            }
            // The folder is picked only after the local tables are ready, so SummaryScan sees
            // import flags for the chosen classes only.
            FolderBrowserDialog ofd=new FolderBrowserDialog();
            this.Invoke(new Action(() =>
            {
                if (_paperJsonQT == null)
                {
                    MessageBox.Show("检测Json错误!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    #region 测试答卷
                    DirectoryInfo TheFolder = new DirectoryInfo(ofd.SelectedPath);
                    // Only .jpg files directly in the chosen folder count; subfolders are not
                    // searched.
                    if (TheFolder.GetFiles("*.jpg").Length > 0)
                    {
                        List<string> questionNos = new List<string>();
                        List<string> systemNos = new List<string>();
                        // questionNos and systemNos are built in step, sheet by sheet, so index i
                        // in both lists is the same objective question.
                        foreach (var sheet in _paperJsonQT.Sheets)
                        {
                            // Objectives whose QusetionType is 4 are left out of both lists.
                            foreach (var question in sheet.Objectives.Where(x => x.QusetionType != 4))
                            {
                                questionNos.Add(question.QuestionNo);
                                systemNos.Add(question.SystemNo);
                            }
                        }

                        // The import path passes the chosen folder and a fixed scan count of 1.
                        // PrintType == 0 and PottedLine == 0 become the two boolean flags, and
                        // chkUpdate.Checked is passed as it stands.
                        SummaryScan instance = new SummaryScan(ofd.SelectedPath, Arguments.Global_Paper_Name, JsonService.CovertToJson(_paperJsonQT),_actionSheetCount ,questionNos, systemNos, ScoreType.StandardScore, 1, _paperJsonQT.PrintType == 0 ? true : false, (_paperJsonQT.PottedLine==0), _isAdd,chkUpdate.Checked);
                        instance.ShowDialog(this);
                        instance.Dispose();
                        UtilityFunction.GCCollection();
                        
                        // Restores the full list after the dialog, undoing the class filter that
                        // SaveStudentForDetect applied.
                        _studentResponse = _localStudentResponse.DeepClone();
                        
                        // Reloads match counts with a progress dialog and then clears the class
                        // selection through EndLoadScanStatistic.
                        BeginLoadScanStatistic();
                    }
                    else
                    {
                        MessageBox.Show("该文件夹下没有图片!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    #endregion
                }
            }));
        }

        /// <summary>
        /// Worker step before import or scan: clears results from earlier runs, then marks only the
        /// students of the selected classes as import='1'.
        /// </summary>
        private void SaveStudentForDetect()
        {
            RemoveStudentInfo();

            //多科学生班级
            _studentResponse = _localStudentResponse.DeepClone();
            // Keeps only students whose class_id is in Global_Class_No, e.g. selecting classes 3
            // and 5 out of 1–6 keeps just those two classes' students.
            _studentResponse.data.list = _studentResponse.data.list.Where(o => Arguments.Global_Class_No.Contains(o.class_id)).ToList();
            _studentResponse.data.count = _studentResponse.data.list.Count();

            try
            {
                // A failure while marking students is logged and rethrown, so the import stops
                // with a message.
                SaveImportStudent(_studentResponse);
            }
            catch (Exception ex)
            {
                var log = string.Format("保存学生信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace);
                this.log.SystemErrorLog(log);
                throw;
            }
        }

        /// <summary>
        /// Deletes every row from the four result tables, then clears the import flag wherever it
        /// is '1', so each import starts with no earlier marks.
        /// </summary>
        private void RemoveStudentInfo()
        {
            string[] tables = { "StudentScore", "StudentAnswerPaper", "AnswerPaper", "ExceptionPaper" };
            for (int i = 0; i < tables.Length; i++)
            {
                SqliteHelper.ExecuteNonQuery(string.Format("DELETE FROM {0}", tables[i]), null);
            }
            //教学班
            SqliteHelper.ExecuteNonQuery("Update Student set import='' Where import='1' ", null);
        }

        /// <summary>
        /// Doubles single quotes so the text can sit inside the quoted SQL literals below, e.g.
        /// O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Rebuilds the Student table from scratch: deletes all rows, then inserts one row per
        /// downloaded student in a single ExecuteSqlTran batch.
        /// </summary>
        private void SaveStudent(StudentResponse response)
        {
            var sql = "DELETE FROM Student";
            SqliteHelper.ExecuteNonQuery(sql, null);
            var students = response.data.list;
            // ClassId and SId are written unquoted as numbers; the four text fields go through
            // SqlText inside quotes.
            var format = "insert into Student(StudentId,StudentNo,StudentName,ExamNumber,ClassNo,ClassId,SId) values({0},'{1}','{2}','{3}','{4}',{5},{6})";
            List<string> strs = new List<string>();
            for (int i = 0; i < students.Count; i++)
            {
                var student = students[i];
                // StudentId is the 1-based position in the downloaded list, not a server id; the
                // server's student_id is stored in SId.
                strs.Add(string.Format(format, i + 1, SqlText(student.student_no), SqlText(student.student_name), SqlText(student.student_code), SqlText(student.class_no), student.class_id, student.student_id));
            }
            SqliteHelper.ExecuteSqlTran(strs);

        }

        /// <summary>
        /// Marks each student of the filtered response with import='1' by SId, then refreshes the
        /// InServer flags from the server.
        /// </summary>
        private void SaveImportStudent(StudentResponse response)
        {
            var students = response.data.list;
            var format = "Update Student set import='1' Where SId={0}";
            List<string> strs = new List<string>();
            for (int i = 0; i < students.Count; i++)
            {
                var student = students[i];
                strs.Add(string.Format(format, student.student_id));
            }
            SqliteHelper.ExecuteSqlTran(strs);
            RefreshStudentUploadStatus();
        }

        /// <summary>
        /// Marshals to the UI thread and, for each class in the statistics, replaces the count
        /// label and the checkbox caption; classes without exactly one matching control are
        /// skipped.
        /// </summary>
        private void RefreshStudentInfoControls(ScanStudentStatistics statistics)
        {
            this.Invoke(new Action(() =>
            {
                foreach (var item in statistics.data.list)
                {
                    // Find searches nested panels by control name, which is why every class
                    // control name ends in its class id.
                    var labelInfo = this.panelContainClass.Controls.Find("lblInfo" + item.class_id, true);
                    var ck = this.panelContainClass.Controls.Find("chkClass" + item.class_id, true);
                    if (labelInfo.Length == 1)
                    {
                        ((Label)labelInfo[0]).Text = string.Format("(共{0}名学生，成功匹配试卷{1}份)", item.total_num,item.upload_count);

                    }
                    if (ck.Length == 1)
                    {
                        ((CheckBox)ck[0]).Text = item.class_name;
                    }
                }
            }));
        }

        private void RefreshStudentInfoControls()
        {
            chkAllClass.Checked = false;
            MessageBox.Show("刷新");
        }

        /// <summary>
        /// Builds the class rows once, after students load. When the exam is split, an arts header
        /// with its classes is followed by a science header with its classes; otherwise one row per
        /// class from the student summary.
        /// </summary>
        private void BuildStudentInfoControls()
        {
            // Maps class key to student count; the count labels index it by class id.
            var classInfo = _localStudentResponse.GetClassSummary();
            if (_isSheetDivision)//理文分科
            {
                // Header row of the arts group. Its chkArts box ticks every arts class, and its
                // buttons start the arts-only import or scan.
                var panelArts = new System.Windows.Forms.Panel();
                panelArts.Name = "panelArts";
                panelArts.Size = new System.Drawing.Size(659, 36);
                panelArts.Location = new System.Drawing.Point(9, 8);

                var check = new System.Windows.Forms.CheckBox();
                check.Name = "chkArts";
                check.Text = "文科";
                check.Size = new System.Drawing.Size(65, 20);
                check.CheckedChanged += new System.EventHandler(this.chkAllArts_CheckedChanged);
                panelArts.Controls.Add(check);

                var btnArtsImport = new Button();
                btnArtsImport.Name = "btnArtsImport";
                btnArtsImport.Text = "导入文科答卷";
                btnArtsImport.BackColor = Color.DodgerBlue;
                btnArtsImport.ForeColor = Color.White;
                btnArtsImport.FlatStyle = FlatStyle.Flat;
                btnArtsImport.Width = 105;
                btnArtsImport.Height = 27;
                // y = -3 lines the button up with the checkbox inside the 36-pixel-high row.
                btnArtsImport.Location = new Point(421, -3);
                btnArtsImport.Click += new EventHandler(this.btnArtsImport_Click);
                panelArts.Controls.Add(btnArtsImport);

                var btnArtsScan = new Button();
                btnArtsScan.Visible = false;
                btnArtsScan.Name = "btnArtsScan";
                btnArtsScan.Text = "扫描文科答卷";
                btnArtsScan.BackColor = Color.DodgerBlue;
                btnArtsScan.ForeColor = Color.White;
                btnArtsScan.FlatStyle = FlatStyle.Flat;
                btnArtsScan.Width = 105;
                btnArtsScan.Height = 27;
                btnArtsScan.Location = new Point(541, -3);
                btnArtsScan.Click += new EventHandler(this.btnArtsScan_Click);
                panelArts.Controls.Add(btnArtsScan);

                var line2 = new System.Windows.Forms.Label();
                line2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                line2.Location = new System.Drawing.Point(0, 29);
                line2.Name = "lbllineArts";
                line2.Size = label1.Size;
                panelArts.Controls.Add(line2);


                this.panelContainClass.Controls.Add(panelArts);

                // ptop starts at 1 because the header takes slot 0; each slot is 37 pixels, offset
                // by 8.
                int ptop = 1;
                foreach (var classno in Arguments.Global_Arts_Class_Number)
                {
                    var panel = new System.Windows.Forms.Panel();
                    panel.Name = "panelClass" + classno;
                    panel.Size = new System.Drawing.Size(659, 36);
                    // e.g. three arts classes sit at y = 45, 82 and 119 under the header at 8.
                    panel.Location = new System.Drawing.Point(9, ptop * 37 + 8);

                    var chk = new System.Windows.Forms.CheckBox();
                    // Tag holds the class id that the check handlers parse with int.Parse to
                    // update Global_Class_No.
                    chk.Tag = classno;
                    chk.Name = "chkClass" + classno;
                    chk.Text = "(" + classno + ")班";
                    chk.Size = new System.Drawing.Size(130, 20);
                    chk.CheckedChanged += new System.EventHandler(this.ChkArts_CheckedChanged);
                    panel.Controls.Add(chk);

                    var lablePrefTag = new System.Windows.Forms.Label();
                    lablePrefTag.Name = "lblInfo" + classno;
                    lablePrefTag.Location = new System.Drawing.Point(155, 4);
                    lablePrefTag.AutoSize = true;
                    // Plain count from the student list; RefreshStudentInfoControls later replaces
                    // it with the match-count text.
                    lablePrefTag.Text = "(共" + classInfo[classno] + "名学生)";
                    panel.Controls.Add(lablePrefTag);

                    var line = new System.Windows.Forms.Label();
                    line.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                    line.Location = new System.Drawing.Point(0, 29);
                    line.Name = "lblline" + classno;
                    line.Size = label1.Size;
                    panel.Controls.Add(line);


                    this.panelContainClass.Controls.Add(panel);

                    ptop += 1;
                }

                // The science header takes the next slot after the last arts class, e.g. y = 156
                // after three arts classes.
                var panelScience = new System.Windows.Forms.Panel();
                panelScience.Name = "panelScience";
                panelScience.Size = new System.Drawing.Size(659, 36);
                panelScience.Location = new System.Drawing.Point(9, ptop * 37 + 8);

                var checkScience = new System.Windows.Forms.CheckBox();
                checkScience.Name = "chkScience";
                checkScience.Text = "理科";
                checkScience.Size = new System.Drawing.Size(65, 20);
                checkScience.CheckedChanged += new System.EventHandler(this.chkAllScience_CheckedChanged);
                panelScience.Controls.Add(checkScience);

                var btnScienceImport = new Button();
                btnScienceImport.Name = "btnScienceImport";
                btnScienceImport.Text = "导入理科答卷";
                btnScienceImport.BackColor = Color.DodgerBlue;
                btnScienceImport.ForeColor = Color.White;
                btnScienceImport.FlatStyle = FlatStyle.Flat;
                btnScienceImport.Width = 105;
                btnScienceImport.Height = 27;
                btnScienceImport.Location = new Point(421, -3);
                btnScienceImport.Click += new EventHandler(this.btnScienceImport_Click);
                panelScience.Controls.Add(btnScienceImport);

                var btnScienceScan = new Button();
                btnScienceScan.Visible = false;
                btnScienceScan.Name = "btnScienceScan";
                btnScienceScan.Text = "扫描理科答卷";
                btnScienceScan.BackColor = Color.DodgerBlue;
                btnScienceScan.ForeColor = Color.White;
                btnScienceScan.FlatStyle = FlatStyle.Flat;
                btnScienceScan.Width = 105;
                btnScienceScan.Height = 27;
                btnScienceScan.Location = new Point(541, -3);
                btnScienceScan.Click += new EventHandler(this.btnScienceScan_Click);
                panelScience.Controls.Add(btnScienceScan);

                var line3 = new System.Windows.Forms.Label();
                line3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                line3.Location = new System.Drawing.Point(0, 29);
                line3.Name = "lbllineArts";
                line3.Size = label1.Size;
                panelScience.Controls.Add(line3);
                this.panelContainClass.Controls.Add(panelScience);
                // Moves past the science header so the first science class goes in the following
                // slot, e.g. y = 193.
                ptop += 1;
                foreach (var classno in Arguments.Global_Science_Class_Number)
                {
                    var panel = new System.Windows.Forms.Panel();
                    panel.Name = "panelClass" + classno;
                    panel.Size = new System.Drawing.Size(659, 36);
                    panel.Location = new System.Drawing.Point(9, ptop * 37 + 8);

                    var chk = new System.Windows.Forms.CheckBox();
                    chk.Tag = classno;
                    chk.Name = "chkClass" + classno;
                    chk.Text = "(" + classno + ")班";
                    chk.Size = new System.Drawing.Size(130, 20);
                    chk.CheckedChanged += new System.EventHandler(this.ChkScience_CheckedChanged);
                    panel.Controls.Add(chk);

                    var lablePrefTag = new System.Windows.Forms.Label();
                    lablePrefTag.Name = "lblInfo" + classno;
                    lablePrefTag.Location = new System.Drawing.Point(155, 4);
                    lablePrefTag.AutoSize = true;
                    lablePrefTag.Text = "(共" + classInfo[classno] + "名学生)";
                    panel.Controls.Add(lablePrefTag);

                    var line = new System.Windows.Forms.Label();
                    line.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                    line.Location = new System.Drawing.Point(0, 29);
                    line.Name = "lblline" + classno;
                    line.Size = label1.Size;
                    panel.Controls.Add(line);


                    this.panelContainClass.Controls.Add(panel);

                    ptop += 1;
                }
            }
            else
            {
                // Flat layout starts at slot 0 because there is no header: rows at y = 8, 45, 82
                // and so on.
                int top = 0;
                foreach (var item in classInfo.Keys)
                {
                    var panel = new System.Windows.Forms.Panel();
                    panel.Name = "panelClass" + item;
                    panel.Size = new System.Drawing.Size(659, 36);
                    panel.Location = new System.Drawing.Point(9, top * 37 + 8);

                    var chk = new System.Windows.Forms.CheckBox();
                    chk.Tag = item;
                    chk.Name = "chkClass" + item;
                    chk.Text = "(" + item + ")班";
                    chk.Size = new System.Drawing.Size(130, 20);
                    // Flat-layout rows use Chk_CheckedChanged, which works with chkAllClass
                    // directly instead of a group box.
                    chk.CheckedChanged += new System.EventHandler(this.Chk_CheckedChanged);
                    panel.Controls.Add(chk);

                    var lablePrefTag = new System.Windows.Forms.Label();
                    lablePrefTag.Name = "lblInfo" + item;
                    lablePrefTag.Location = new System.Drawing.Point(135, 4);
                    lablePrefTag.AutoSize = true;
                    lablePrefTag.Text = "(共" + classInfo[item] + "名学生)";
                    panel.Controls.Add(lablePrefTag);

                    var line = new System.Windows.Forms.Label();
                    line.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                    line.Location = new System.Drawing.Point(0, 29);
                    line.Name = "lblline" + item;
                    line.Size = label1.Size;
                    panel.Controls.Add(line);


                    this.panelContainClass.Controls.Add(panel);

                    top += 1;
                }
            }
        }

        #endregion
        #region UI事件处理

        private void IntelligentSummaryStep1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Setting DialogResult to OK during closing makes ShowDialog, if used to open this
            // form, return OK however the window is closed.
            DialogResult = DialogResult.OK;
        }

        private void IntelligentNewStep1_Resize(object sender, EventArgs e)
        {
            // Keeps the centred content panel 113 pixels shorter than the form, e.g. a form 800
            // high gives a panel 687 high.
            var height = this.Height - 113;
            this.panelContain.Height = height;
        }

        /// <summary>
        /// Science group box: sets every science class box to its own state, unless a class handler
        /// cleared it in code (childAction), in which case it only resets the flag.
        /// </summary>
        private void chkAllScience_CheckedChanged(object sender, EventArgs e)
        {
            if (childAction)
            {
                childAction = false;
                return;
            }
            var chk = (CheckBox)sender;
            foreach (var classNo in Arguments.Global_Science_Class_Number)
            {
                var ctrNa = "chkClass" + classNo;
                var ctrl = this.panelContainClass.Controls.Find(ctrNa, true);
                // Only classes with exactly one matching checkbox are changed; each change fires
                // ChkScience_CheckedChanged, which updates Global_Class_No.
                if (ctrl.Length == 1)
                {
                    ((CheckBox)ctrl[0]).Checked = chk.Checked;
                }
            }
            // After the group change, SwitchButton enables or disables the arts and science
            // buttons to match the new selection.
            SwitchButton();
        }

        /// <summary>
        /// Science class box: adds or removes its class id and, unless the change came from
        /// chkAllClass, keeps the science group box and chkAllClass in step.
        /// </summary>
        private void ChkScience_CheckedChanged(object sender, EventArgs e)
        {
            var chk = (CheckBox)sender;
            int classID = int.Parse(chk.Tag.ToString());
            if (chk.Checked == true)
            {
                if (!Arguments.Global_Class_No.Contains(classID))
                {
                    Arguments.Global_Class_No.Add(classID);
                }
                if (!parentAction)
                {
                    // When the last science class is ticked, the group box is ticked too; its
                    // handler reticks classes that are already ticked, which raises no further
                    // events.
                    if (ScienceAllChecked())
                    {
                        var ctrl = panelContainClass.Controls.Find("chkScience", true);
                        if (ctrl.Length == 1)
                        {
                            var chkc = (CheckBox)ctrl[0];
                            if (!chkc.Checked)
                                chkc.Checked = true;
                        }
                    }
                    // When every arts and science class is ticked, select-all is ticked as well,
                    // so its handler pushes the checked state to both group boxes.
                    if (ScienceAllChecked() && ArtsAllChecked() && !chkAllClass.Checked)
                    {
                        chkAllClass.Checked = true;
                    }
                }
                // Clears any flag left over when the group box was already ticked and so raised no
                // event to consume it.
                childAction = false;
            }
            else
            {
                if (Arguments.Global_Class_No.Contains(classID))
                {
                    Arguments.Global_Class_No.Remove(classID);
                }
                // Unticking one class must untick its group box and select-all without unticking
                // the other classes, so childAction is raised before each of those changes.
                if (!parentAction)
                {
                    var ctrl = panelContainClass.Controls.Find("chkScience", true);
                    childAction = true;
                    if (ctrl.Length == 1)
                    {
                        var chkc = (CheckBox)ctrl[0];
                        chkc.Checked = false;
                    }
                    if (chkAllClass.Checked)
                    {
                        childAction = true;
                        chkAllClass.Checked = false;
                    }
                }
                // Reset here too, because if the group box or select-all was already unchecked no
                // event fired to clear the flag.
                childAction = false;
            }
            SwitchButton();
        }

        /// <summary>
        /// Arts class box: same rules as ChkScience_CheckedChanged, with the arts group box and
        /// ArtsAllChecked.
        /// </summary>
        private void ChkArts_CheckedChanged(object sender, EventArgs e)
        {
            var chk = (CheckBox)sender;
            int classID = int.Parse(chk.Tag.ToString());
            if (chk.Checked == true)
            {
                if (!Arguments.Global_Class_No.Contains(classID))
                {
                    Arguments.Global_Class_No.Add(classID);
                }
                if (!parentAction)
                {
                    if (ArtsAllChecked())
                    {
                        var ctrl = panelContainClass.Controls.Find("chkArts", true);
                        if (ctrl.Length == 1)
                        {
                            var chkc = (CheckBox)ctrl[0];
                            if (!chkc.Checked)
                                chkc.Checked = true;
                        }
                    }
                    if (ArtsAllChecked() && ScienceAllChecked() && !chkAllClass.Checked)
                    {
                        chkAllClass.Checked = true;
                    }
                }
                childAction = false;
            }
            else
            {
                if (Arguments.Global_Class_No.Contains(classID))
                {
                    Arguments.Global_Class_No.Remove(classID);
                }
                if (!parentAction)
                {
                    var ctrl = panelContainClass.Controls.Find("chkArts", true);
                    childAction = true;
                    if (ctrl.Length == 1)
                    {
                        var chkc = (CheckBox)ctrl[0];
                        chkc.Checked = false;
                    }
                    if (chkAllClass.Checked)
                    {
                        childAction = true;
                        chkAllClass.Checked = false;
                    }
                }
                childAction = false;
            }
            SwitchButton();
        }

        /// <summary>
        /// Arts group box: same rules as chkAllScience_CheckedChanged, applied to the arts class
        /// list.
        /// </summary>
        private void chkAllArts_CheckedChanged(object sender, EventArgs e)
        {
            if (childAction)
            {
                childAction = false;
                return;
            }
            var chk = (CheckBox)sender;
            foreach (var classNo in Arguments.Global_Arts_Class_Number)
            {
                var ctrNa = "chkClass" + classNo;
                var ctrl = this.panelContainClass.Controls.Find(ctrNa, true);
                if (ctrl.Length == 1)
                {
                    ((CheckBox)ctrl[0]).Checked = chk.Checked;
                }
            }
            SwitchButton();
        }

        #region 扫描

        /// <summary>
        /// Arts and science scan and import handlers: each checks the exam, needs a non-empty
        /// selection made only of its own track's classes, and uses that track's sheet count.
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
            // Only a selection made entirely of science classes may use science sheets, e.g.
            // science classes 5 and 6 pass but adding arts class 1 fails.
            if (CheckSelectIsScience())
            {
                this._actionSheetCount = this._scienceSheetCount;
                BeginLoadDetectStudentToLocalDBScan();
            }
            else
            {
                MessageBox.Show("只能选择理科班!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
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
                // Uses the science sheet count alone, unlike btnImport_Click, which takes the
                // larger of the two.
                this._actionSheetCount = this._scienceSheetCount;
                BeginLoadDetectStudentToLocalDB();
            }
            else
            {
                MessageBox.Show("只能选择理科班!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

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
                this._actionSheetCount = this._artsSheetCount;
                BeginLoadDetectStudentToLocalDBScan();
            }
            else
            {
                MessageBox.Show("只能选择文科班!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

        }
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
                this._actionSheetCount = this._artsSheetCount;
                BeginLoadDetectStudentToLocalDB();
            }
            else
            {
                MessageBox.Show("只能选择文科班!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

        }

        /// <summary>
        /// True only when the selection is non-empty and every selected id is in the arts list; an
        /// empty selection returns false.
        /// </summary>
        private bool CheckSelectIsAtrs()
        {
            if (Arguments.Global_Class_No.Count == 0)
                return false;
            foreach (var item in Arguments.Global_Class_No)
            {
                if (!Arguments.Global_Arts_Class_Number.Contains(item))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same test as CheckSelectIsAtrs, against the science class list.
        /// </summary>
        private bool CheckSelectIsScience()
        {
            if (Arguments.Global_Class_No.Count == 0)
                return false;
            foreach (var item in Arguments.Global_Class_No)
            {
                if (!Arguments.Global_Science_Class_Number.Contains(item))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Sets the four group buttons from the selection: only arts classes enables the arts
        /// buttons, only science classes enables the science buttons, nothing selected enables all
        /// four, and a mix disables all four.
        /// </summary>
        private void SwitchButton()
        {
            if (CheckSelectIsAtrs())
            {
                var ctrl = panelContainClass.Controls.Find("btnScienceImport", true);
                if (ctrl.Length == 1)
                {
                    ctrl[0].Enabled = false;
                }

                ctrl = panelContainClass.Controls.Find("btnScienceScan", true);
                if (ctrl.Length == 1)
                {
                    ctrl[0].Enabled = false;
                }

                ctrl = panelContainClass.Controls.Find("btnArtsImport", true);
                if (ctrl.Length == 1)
                {
                    ctrl[0].Enabled = true;
                }
                ctrl = panelContainClass.Controls.Find("btnArtsScan", true);
                if (ctrl.Length == 1)
                {
                    ctrl[0].Enabled = true;
                }
            }
            else if (CheckSelectIsScience())
            {
                var ctrl = panelContainClass.Controls.Find("btnScienceImport", true);
                if (ctrl.Length == 1)
                {
                    ctrl[0].Enabled = true;
                }
                ctrl = panelContainClass.Controls.Find("btnScienceScan", true);
                if (ctrl.Length == 1)
                {
                    ctrl[0].Enabled = true;
                }

                ctrl = panelContainClass.Controls.Find("btnArtsImport", true);
                if (ctrl.Length == 1)
                {
                    ctrl[0].Enabled = false;
                }
                ctrl = panelContainClass.Controls.Find("btnArtsScan", true);
                if (ctrl.Length == 1)
                {
                    ctrl[0].Enabled = false;
                }
            }
            else if (Arguments.Global_Class_No.Count == 0)
            {
                var ctrl = panelContainClass.Controls.Find("btnScienceImport", true);
                if (ctrl.Length == 1)
                {
                    ctrl[0].Enabled = true;
                }
                ctrl = panelContainClass.Controls.Find("btnScienceScan", true);
                if (ctrl.Length == 1)
                {
                    ctrl[0].Enabled = true;
                }

                ctrl = panelContainClass.Controls.Find("btnArtsImport", true);
                if (ctrl.Length == 1)
                {
                    ctrl[0].Enabled = true;
                }
                ctrl = panelContainClass.Controls.Find("btnArtsScan", true);
                if (ctrl.Length == 1)
                {
                    ctrl[0].Enabled = true;
                }
            }
            else
            {
                var ctrl = panelContainClass.Controls.Find("btnScienceImport", true);
                if (ctrl.Length == 1)
                {
                    ctrl[0].Enabled = false;
                }
                ctrl = panelContainClass.Controls.Find("btnScienceScan", true);
                if (ctrl.Length == 1)
                {
                    ctrl[0].Enabled = false;
                }

                ctrl = panelContainClass.Controls.Find("btnArtsImport", true);
                if (ctrl.Length == 1)
                {
                    ctrl[0].Enabled = false;
                }
                ctrl = panelContainClass.Controls.Find("btnArtsScan", true);
                if (ctrl.Length == 1)
                {
                    ctrl[0].Enabled = false;
                }
            }
        }

        /// <summary>
        /// True when every arts class that has exactly one checkbox is ticked; an empty arts list
        /// gives true, which lets select-all tick when only science classes exist.
        /// </summary>
        private bool ArtsAllChecked()
        {
            foreach (var classNo in Arguments.Global_Arts_Class_Number)
            {
                var ctr = "chkClass" + classNo;
                var ctrl = this.panelContainClass.Controls.Find(ctr, true);
                if (ctrl.Length == 1)
                {
                    CheckBox ck = (CheckBox)ctrl[0];
                    if (!ck.Checked)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same test as ArtsAllChecked, for the science classes.
        /// </summary>
        private bool ScienceAllChecked()
        {
            foreach (var classNo in Arguments.Global_Science_Class_Number)
            {
                var ctr = "chkClass" + classNo;
                var ctrl = this.panelContainClass.Controls.Find(ctr, true);
                if (ctrl.Length == 1)
                {
                    CheckBox ck = (CheckBox)ctrl[0];
                    if (!ck.Checked)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Flat-layout class box: adds or removes its id and keeps chkAllClass in step, unless
        /// chkAllClass itself caused the change.
        /// </summary>
        private void Chk_CheckedChanged(object sender, EventArgs e)
        {
            var chk = (CheckBox)sender;
            int classID = int.Parse(chk.Tag.ToString());
            if (chk.Checked == true)
            {
                if (!Arguments.Global_Class_No.Contains(classID))
                {
                    Arguments.Global_Class_No.Add(classID);
                }
                if (!parentAction)
                {
                    if (ChildreAllChecked() && !chkAllClass.Checked)
                    {
                        // Ticking select-all when every class is already ticked raises no further
                        // class events, so the handler can return at once.
                        chkAllClass.Checked = true;
                        return;
                    }
                }
            }
            else
            {
                if (Arguments.Global_Class_No.Contains(classID))
                {
                    Arguments.Global_Class_No.Remove(classID);
                }
                if (!parentAction)
                {
                    if (chkAllClass.Checked)
                    {
                        // childAction makes chkAllClass_CheckedChanged return without unticking
                        // the remaining classes.
                        childAction = true;
                        chkAllClass.Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// True when every class in the full student summary that has exactly one checkbox is
        /// ticked.
        /// </summary>
        private bool ChildreAllChecked()
        {
            var classNos = _localStudentResponse.GetClassSummary();
            foreach (var classNo in classNos.Keys)
            {
                var ctr = "chkClass" + classNo;
                var ctrl = this.panelContainClass.Controls.Find(ctr, true);
                if (ctrl.Length == 1)
                {
                    CheckBox ck = (CheckBox)ctrl[0];
                    if (!ck.Checked)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 全部选择按钮事件
        /// </summary>
        private void chkAllClass_CheckedChanged(object sender, EventArgs e)
        {
            // In the split layout select-all drives the two group boxes, whose handlers then drive
            // the classes; in the flat layout it drives each class in Global_Class_Number
            // directly.
            if (_isSheetDivision)
            {
                // A child handler that unticked select-all in code set childAction; this only
                // consumes the flag and keeps the other selections.
                if (childAction)
                {
                    childAction = false;
                    return;
                }
                // parentAction stays true while the state is pushed down, so class handlers only
                // update Global_Class_No and do not push changes back up.
                parentAction = true;
                var ctr = "chkScience";

                var ctrlScience = this.panelContainClass.Controls.Find(ctr, true);
                if (ctrlScience.Length == 1)
                {
                    CheckBox ck = (CheckBox)ctrlScience[0];
                    ck.Checked = chkAllClass.Checked;
                }

                ctr = "chkArts";
                var ctrlArts = this.panelContainClass.Controls.Find(ctr, true);
                if (ctrlArts.Length == 1)
                {
                    CheckBox ck = (CheckBox)ctrlArts[0];
                    ck.Checked = chkAllClass.Checked;
                }
                parentAction = false;
            }
            else
            {
                if (childAction)
                {
                    childAction = false;
                    return;
                }
                // Same guard for the flat layout; it is cleared again once every class box has
                // been set.
                parentAction = true;
                foreach (var item in Arguments.Global_Class_Number)
                {
                    var ctr = "chkClass" + item;
                    var ctrl = this.panelContainClass.Controls.Find(ctr, true);
                    if (ctrl.Length == 1)
                    {
                        CheckBox ck = (CheckBox)ctrl[0];
                        ck.Checked = chkAllClass.Checked;
                    }
                }
                parentAction = false;
            }

        }

        /// <summary>
        /// 初始化已下载的试卷信息
        /// </summary>
        private void InitDownLoadedPaperData()
        {
            // Parses the detection file that DoDownLoad wrote. On failure it shows an error and
            // returns, leaving _paperJsonQT unset and the paper name label blank.
            try
            {
                _paperJsonQT = JsonService.LoadFormJsonFile<PaperForDetectQT>(Application.StartupPath + "/download/detect_json.json");
            }
            catch (Exception)
            {
                MessageBox.Show("检测Json错误!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // Called from LoadStudent on a worker thread, so the label is normally set through
            // Invoke.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                    {
                        this.lblPaperName.Text = Arguments.Global_Paper_Name;
                    }));

            }
            else
            {
                this.lblPaperName.Text = Arguments.Global_Paper_Name;
            }
        }

        private void DeleteFiles(string dirPath)
        {
            if (Directory.Exists(dirPath))
            {
                DirectoryInfo TheFolder = new DirectoryInfo(dirPath);

                FileInfo[] dirInfo = TheFolder.GetFiles();
                foreach (FileInfo file in dirInfo)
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
        /// Same checks and sheet-count choice as btnImport_Click, but starts the scan path, which
        /// opens SummaryScan with no folder.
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
            this._actionSheetCount = this._artsSheetCount > this._scienceSheetCount ? this._artsSheetCount : this._scienceSheetCount;
            if (this._actionSheetCount == 0)
            {
                int ct = 0;
                int.TryParse(ConfigurationManager.AppSettings["SheetCount"] ?? "0",out ct);
                this._actionSheetCount = ct;
            }
            BeginLoadDetectStudentToLocalDBScan();
        }

        /// <summary>
        /// Same worker step as the import path (SaveStudentForDetect), but with the scan-specific
        /// completion callback.
        /// </summary>
        private void BeginLoadDetectStudentToLocalDBScan()
        {
            DataAsync asyncInvoker = new DataAsync(SaveStudentForDetect);
            asyncInvoker.BeginInvoke(EndLoadDetectStudentToLocalDBScan, asyncInvoker);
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
                    if (!p.Visible)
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
        /// Closes the progress dialog, completes the worker call and opens SummaryScan with no
        /// folder picker.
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
            var async = (DataAsync)iar.AsyncState;
            try
            {
                async.EndInvoke(iar);
            }
            catch (Exception)
            {
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("保存学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }));
                return;
            }
            // This callback runs on the worker thread, so InvokeRequired is true and the scan
            // dialog opens on the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    #region 测试答卷
                    if (_paperJsonQT == null)
                    {
                        MessageBox.Show("检测Json错误!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                    // Counts scan dialogs opened during this form's life; the new value goes to
                    // SummaryScan in place of the import path's fixed 1.
                    _scanTime++;
                    List<string> questionNos = new List<string>();
                    List<string> systemNos = new List<string>();
                    foreach (var sheet in _paperJsonQT.Sheets)
                    {
                        foreach (var question in sheet.Objectives.Where(x => x.QusetionType != 4))
                        {
                            questionNos.Add(question.QuestionNo);
                            systemNos.Add(question.SystemNo);
                        }
                    }
                    // An empty path is passed where the import path passes the chosen folder.
                    var ofd = "";
                    SummaryScan instance = new SummaryScan(ofd, Arguments.Global_Paper_Name, JsonService.CovertToJson(_paperJsonQT),_actionSheetCount ,questionNos, systemNos, ScoreType.StandardScore, _scanTime, _paperJsonQT.PrintType == 0 ? true : false, (_paperJsonQT.PottedLine == 0), _isAdd,chkUpdate.Checked);
                    instance.ShowDialog(this);
                    instance.Dispose();
                    UtilityFunction.GCCollection();

                    // Restores the full student list and then, as after import, reloads match
                    // counts and clears the selection.
                    _studentResponse = _localStudentResponse.DeepClone();

                    BeginLoadScanStatistic();
                    #endregion
                }));
            }
        }

        /// <summary>
        /// Runs on the worker thread inside SaveImportStudent. It fetches the student list again
        /// and sets InServer='1' for each student the server reports with status 1.
        /// </summary>
        private void RefreshStudentUploadStatus()
        {

            var api = "marking_new/student_list";
            var condition = string.Format("?marking_paper_id={0}", Arguments.Global_Test);
            HttpResponseMessage response;
            if (Arguments.Global_Route)
            {
                lock (_routeLock)
                {
                    _client.SetupPlatformHeader(_client, "k12url", api);
                    response = _client.GetAsync(condition).Result;
                }
            }
            else
            {
                response = _client.GetAsync("/" + api + condition).Result;
            }
            var content = response.IsSuccessStatusCode == true ? response.Content.ReadAsStringAsync().Result : null;
            try
            {
                var result = content != null ? JsonConvert.DeserializeObject<BELRERIO.ScoringPaper.Data.School.Student.StudentResponse>(content) : null;
                if (result != null && result.status == 200 && result.data != null && result.data.list != null)
                {

                    // Clears every flag first, so only students reported with status 1 in this
                    // reply end up flagged.
                    var sql = "Update Student set InServer = null";
                    SqliteHelper.ExecuteNonQuery(sql, null);
                    var format = "Update Student set InServer='1' Where SId=@SId";
                    foreach (var item in result.data.list)
                    {
                        if (item.status == 1)
                        {
                            // SId is bound as a parameter instead of being formatted into the SQL
                            // text.
                            var parameters = new SQLiteParameter[] { new SQLiteParameter("@SId", item.student_id) };
                            SqliteHelper.ExecuteNonQuery(format, parameters);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the request, parsing or SQLite update is only logged; the import
                // goes on with InServer left as it was at that point.
                var log = "获取学生上传状态出错\r\n";
                log += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    log += "ApiPath: /" + api + "\r\n";
                }
                log += "\r\n异常类型：" + ex.GetType().Name;
                log += "\r\n异常消息：" + ex.Message;
                log += "\r\n异常信息：" + ex.StackTrace;
                this.log.SystemErrorLog(log);
            }
        }



    }
}
