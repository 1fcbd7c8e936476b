/*
 * Fetches an exam's scan statistics, paper details, recognition template and student roster from
 * the platform. It saves the roster to the local SQLite Student table, lets the user pick classes,
 * and hands a folder of .jpg sheets to SummaryScan. Control runs as a chain: Load calls
 * GetPaperType and LoadPaperInfo on the UI thread, LoadPaperInfo starts DoDownLoad on a pool
 * thread, that step's callback starts LoadStudent, and LoadStudent builds the class rows and
 * starts GetScanStatistic. Each background step shows the Processing window modally, and its
 * completion callback closes that window through Invoke. The checkbox handlers keep the shared
 * list Arguments.Global_Class_No equal to the ticked classes, and that list later decides which
 * students are flagged for import.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using BELRERIO.ScoringPaper.Data.Service;
using WelvaTia.AnswerPaperDesigner;
using WelvaTia.WebClient;
using Newtonsoft.Json;
using WelvaTia.Runtime;
using System.Data.SQLite;
using WelvaTia.Heplers;
using ICSharpCode.SharpZipLib.Zip;



using BELRERIO.ScoringPaper.Data.School;
using BELRERIO.ScoringPaper.Data.School.Student;
using BELRERIO.ScoringPaper.Data.School.Paper;
using BELRERIO.ScoringPaper.Data.PaperJson;
using List = BELRERIO.ScoringPaper.Data.School.Student.List;

namespace WelvaTia.V3
{
    public partial class SelfPlatFormB : Form
    {
        /// <summary>
        /// Shared clients taken from AppWebClient: _client serves the platform API calls, and
        /// _downloadClient fetches the template and image files by their full URLs.
        /// </summary>
        PlatformHttpClient _client = AppWebClient.Client;
        DownloadHttpClient _downloadClient = AppWebClient.DownloadClient;
        /// <summary>
        /// Held while the route header is set and the request that relies on it is sent.
        /// </summary>
        static readonly object _routeLock = new object();
        /// <summary>
        /// _studentResponse is a deep copy of the roster that SaveStudentForDetect cuts down to the
        /// selected classes. _localStudentResponse keeps the full roster, so the copy can be
        /// rebuilt after every import.
        /// </summary>
        StudentResponse _studentResponse;
        StudentResponse _localStudentResponse;
        /// <summary>
        /// Set from the constructor. When true, the tag images from title_pic are downloaded before
        /// the template, and SummaryScan is not opened after a folder is chosen.
        /// </summary>
        bool _isThirdPart;
        /// <summary>
        /// Target folder for the downloaded tag images, named 1_cut.jpg, 2_cut.jpg and so on; it is
        /// emptied at the start of every tag image download.
        /// </summary>
        string _dirCut = Application.StartupPath + "\\ImagesDetectCut\\";
        /// <summary>
        /// Recognition template read from download/detect_json.json by InitDownLoadedPaperData. Its
        /// sheets supply the objective question numbers, and it is serialized back to JSON for
        /// SummaryScan.
        /// </summary>
        PaperForDetectQT _paperJsonQT;
        ILogService log = new LogService();
        Processing p = new Processing();
        string _downloadUrl = AppWebClient.DownloadUrl;
        /// <summary>
        /// Comma-separated image URLs from title_pic, filled only in third-party mode.
        /// </summary>
        string _tagImageUrls = "";
        string _detectJsonUrl = "";
        /// <summary>
        /// Per-group sheet counts from scan_detail. When an import starts, the count for the chosen
        /// group is copied into _actionSheetCount, which is passed to SummaryScan as the total
        /// number of sheets.
        /// </summary>
        int _artsSheetCount = 0;
        int _scienceSheetCount = 0;
        int _actionSheetCount = 0;       
        /// <summary>
        /// True when scan_detail reports is_divide 1. It selects the arts/science layout in
        /// BuildStudentInfoControls and the group handling in chkAllClass_CheckedChanged.
        /// </summary>
        bool _isSheetDivision = false;
        /// <summary>
        /// Reset to false before each download and set to true only after DownloadPaper finishes
        /// writing the template. A failed request or a caught exception therefore leaves it false,
        /// and EndDownLoadData stops the chain.
        /// </summary>
        bool _downLoadStatus;
        bool _isAdd = false;
        /// <summary>
        /// Re-entrancy flags for the checkbox cascade. A class handler raises childAction just
        /// before it unticks a group header or the all-classes box, so that box's handler clears
        /// the flag and returns instead of pushing its new state down to every class. parentAction
        /// is held true while chkAllClass_CheckedChanged sets the lower boxes, so the class
        /// handlers do not tick or untick the boxes above them in the middle of that loop.
        /// </summary>
        bool childAction = false;
        bool parentAction = false;

        public SelfPlatFormB(bool thirdPart)
        {
            InitializeComponent();
            _isThirdPart = thirdPart;
        }

        private void SelfPlatForm_Load(object sender, EventArgs e)
        {
            btnImport.Enabled = false;
            // The Import button stays disabled until LoadStudent has stored the roster and enables
            // it from the UI thread.
            btnImport.FlatStyle = FlatStyle.System;
            int height = Height - 113;
            panelContain.Height = height;
            panelC.Visible = true;

            try
            {
                // Both calls run synchronously on the UI thread and block on .Result. A failed
                // scan_detail request is logged and shown but does not stop LoadPaperInfo, which
                // then runs with zero sheet counts and no arts/science division.
                GetPaperType();
                LoadPaperInfo();
            }
            catch (Exception exc)
            {
                // Catches exceptions thrown by either call, such as a failed request surfacing
                // through .Result. The log entry records the exception type, message and stack
                // trace under a fixed heading.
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

                string strLog = "初始化信息失败\r\n";
                strLog += string.Format("\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", exc.GetType().Name, exc.Message, exc.StackTrace);
                log.SystemErrorLog(strLog);
            }
        }


        /// <summary>
        /// Calls scan_detail to read the per-group sheet counts and whether the classes are split
        /// into arts and science.
        /// </summary>
        void GetPaperType()
        {
            HttpResponseMessage response;
            string uri = "marking_new/scan_detail";
            string requestUri = string.Format("?marking_paper_id={0}", Arguments.Global_Test);
            // With routing on, the API path is handed to SetupPlatformHeader under the name k12url
            // and only the query string is requested. Otherwise the request goes to "/" followed
            // by the path and the query.
            if (Arguments.Global_Route)
            {
                _client.SetupPlatformHeader(_client, "k12url", uri);
                response = _client.GetAsync(requestUri ?? "").Result;
            }
            else
            {
                response = _client.GetAsync("/" + uri + requestUri).Result;
            }

            // A non-success HTTP status gives null content, which falls through to the error
            // branch. That branch logs the reason phrase instead of a server message.
            var content = response.IsSuccessStatusCode
                ? response.Content.ReadAsStringAsync().Result
                : null;


            // The body is parsed into ScanStudentStatistics, the same type GetScanStatistic uses
            // later for the per-class match counts.
            var result = content != null
                ? JsonConvert.DeserializeObject<BELRERIO.ScoringPaper.Data.PaperJson.ScanStudentStatistics>(content)
                : null;

            // Success requires status 200 in the body as well as a non-null data object. An HTTP
            // 200 response that carries any other status is handled as a failure.
            if (result != null && result.status == 200 && result.data != null)
            {
                _artsSheetCount = result.data.liberal_art_count;
                _scienceSheetCount = result.data.science_count;



                // Entries with type 1 become the science class list and entries with type 2 the
                // arts list. When is_divide is not 1, neither list is assigned here and
                // _isSheetDivision stays false.
                if (result.data.is_divide == 1)//文理分科
                {
                    _isSheetDivision = true;
                    Arguments.Global_Science_Class_Number = (from x in result.data.list
                                                             where x.type == 1
                                                             select x.class_id).ToList();
                    Arguments.Global_Arts_Class_Number = (from x in result.data.list
                                                          where x.type == 2
                                                          select x.class_id).ToList();
                }
            }
            else
            {
                string strLog = "获取试卷类型出错\r\n";
                // The logged URL comes from the response's request, so in routed mode it lacks the
                // API path; that path is logged separately as ApiPath.
                strLog += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    strLog += "ApiPath: /" + uri + requestUri + "\r\n";
                }
                // The server message is logged only when the body parsed and carried msg. Status
                // 220 is logged as empty data instead of its message, and every other case falls
                // back to the HTTP reason phrase.
                if (result != null && !string.IsNullOrEmpty(result.msg))
                {
                    if (result.status == 220)
                    {
                        strLog += "异常信息：数据为空\r\n";
                    }
                    else
                    {
                        strLog += "异常信息：" + result.msg + "\r\n";
                    }
                }
                else
                {
                    strLog += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                log.SystemErrorLog(strLog);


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
        /// Reads paper_detail, stores the display name and the template URL, then starts the
        /// template download that leads on to the roster load.
        /// </summary>
        void LoadPaperInfo()
        {
            HttpResponseMessage response;
            string uri = "marking_new/paper_detail";
            string requestUri = string.Format("?marking_paper_id={0}", Arguments.Global_Test);
            // The folder name is the test id with a B in front, so test 1024 gives B1024. It is
            // set before the request, so it holds even when the request fails.
            Arguments.Global_Folder_Name = "B" + Arguments.Global_Test;
            if (Arguments.Global_Route)
            {
                _client.SetupPlatformHeader(_client, "k12url", uri);
                response = _client.GetAsync(requestUri ?? "").Result;
            }
            else
            {
                response = _client.GetAsync("/" + uri + requestUri).Result;
            }
            var content = response.IsSuccessStatusCode
               ? response.Content.ReadAsStringAsync().Result
               : null;

            var result = content != null
                ? JsonConvert.DeserializeObject<PaperDetailResponse>(content)
                : null;

            if (result != null && result.status == 200 && result.data != null)
            {
                if (_isThirdPart)
                {
                    // Tag image URLs are kept only in third-party mode, the only mode in which
                    // DoDownLoad reads them.
                    _tagImageUrls = result.data.title_pic;
                }
                if (result.data.examines_way == 0)
                {
                    _isAdd = true;
                }

                if (result.data.exam_name != null)
                {
                    Arguments.Global_Paper_Name = result.data.exam_name.Replace("\u00A0", " ").Replace("   ", " ").Replace(" ", " ");

                }
                else
                {
                    Arguments.Global_Paper_Name = "";
                }
                // The template URL must be in the field before BeginDownLoadData runs, because
                // DoDownLoad reads it from the worker thread.
                _detectJsonUrl = result.data.detect_json;
                // Reached only on success, so a failed paper_detail call ends the chain here and
                // no roster is loaded.
                BeginDownLoadData();
            }
            else
            {
                string strLog = "获取试卷信息出错\r\n";
                strLog += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    strLog += "ApiPath: /" + uri + requestUri + "\r\n";
                }
                if (result != null && !string.IsNullOrEmpty(result.msg))
                {
                    if (result.status == 220)
                    {
                        strLog += "异常信息：数据为空\r\n";
                    }
                    else
                    {
                        strLog += "异常信息：" + result.msg + "\r\n";
                    }
                }
                else
                {
                    strLog += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                log.SystemErrorLog(strLog);


                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("获取试卷信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
            }
        }

        /// <summary>
        /// Starts DoDownLoad on a pool thread through the delegate's BeginInvoke and registers
        /// EndDownLoadData as the callback. The delegate itself is passed as state so the callback
        /// can call EndInvoke on it.
        /// </summary>
        void BeginDownLoadData()
        {
            _downLoadStatus = false;
            DataAsync asyncLoadPictorialData = new DataAsync(DoDownLoad);
            asyncLoadPictorialData.BeginInvoke(new AsyncCallback(EndDownLoadData), asyncLoadPictorialData);

            // Called on the UI thread, so Invoke runs the lambda at once and ShowDialog blocks
            // here until EndDownLoadData closes the Processing window. The modal loop keeps
            // pumping messages, so the callback's own Invoke can still run. A window that is
            // already visible is left as it is.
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
                        p.ShowDialog();
                }
            }));
        }
        /// <summary>
        /// Worker-thread body of the template download. It only sets _downLoadStatus and reports
        /// nothing itself, leaving the outcome to EndDownLoadData.
        /// </summary>
        void DoDownLoad()
        {
            try
            {
                // In third-party mode the template is fetched only when every tag image
                // downloaded; a failed image leaves _downLoadStatus false.
                if (_isThirdPart)
                {
                    if (DownloadTagImage(_tagImageUrls))
                    {
                        // The template always lands at download/detect_json.json, the path
                        // InitDownLoadedPaperData reads from.
                        DownloadPaper(_detectJsonUrl, "detect_json.json");
                    }
                    else
                    {
                        _downLoadStatus = false;
                    }
                }
                else
                {
                    DownloadPaper(_detectJsonUrl, "detect_json.json");
                }
            }
            catch (Exception)
            {
                // The exception is swallowed after the status is cleared, so EndInvoke in the
                // callback does not rethrow it and the user sees the general download failure
                // message.
                _downLoadStatus = false;
            }
        }

        /// <summary>
        /// Downloads each URL in a comma-separated list into _dirCut and returns false as soon as
        /// one request fails, leaving the later URLs unfetched. An empty or null list returns true,
        /// with the folder already emptied.
        /// </summary>
        bool DownloadTagImage(string urls)
        {
            // Old files are deleted first so images from a previous paper do not mix with this
            // one. DeleteFiles silently skips any file it cannot delete.
            DeleteFiles(_dirCut);
            if (!Directory.Exists(_dirCut))
            {
                Directory.CreateDirectory(_dirCut);
            }

            if (string.IsNullOrEmpty(urls))
                return true;
            string[] arrUrls = urls.Split(',');
            // The file number is the 1-based position in the list, and empty entries are skipped
            // without shifting it. For example, "a,,b" produces 1_cut.jpg and 3_cut.jpg.
            for (int i = 1; i <= arrUrls.Length; i++)
            {
                if (!string.IsNullOrEmpty(arrUrls[i - 1]))
                {
                    HttpResponseMessage result = _downloadClient.GetAsync(arrUrls[i - 1]).Result;
                    Stream s = result.IsSuccessStatusCode
                        ? result.Content.ReadAsStreamAsync().Result
                        : null;


                    if (s == null)
                    {
                        return false;
                    }
                    FileStream fs = File.OpenWrite(_dirCut + "\\" + i + "_cut" + ".jpg");  //创建写入文件 
                    try
                    {
                        int iCount = 0;
                        byte[] datafile = new byte[2048];
                        // The copy loop counts down from the stream length, reading up to 2048 bytes
                        // at a time and writing exactly the count returned. A 5000-byte image is
                        // copied as 2048, 2048 and 904 bytes.
                        long datasize = s.Length;
                        while (datasize > 0)
                        {
                            iCount = s.Read(datafile, 0, datafile.Length);
                            fs.Write(datafile, 0, iCount);
                            datasize -= iCount;
                        }
                    }
                    finally
                    {
                        s.Close();
                        fs.Close();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Saves one file from reqUrl into the download folder under the application directory. It
        /// sets _downLoadStatus only when the write completes; a failed request returns silently
        /// and leaves the status unchanged.
        /// </summary>
        void DownloadPaper(string reqUrl, string filename)
        {
            HttpResponseMessage result = _downloadClient.GetAsync(reqUrl).Result; ;
            Stream s = result.IsSuccessStatusCode
                ? result.Content.ReadAsStreamAsync().Result
                : null;
            if (s == null)
                return;

            string dname = Application.StartupPath + "\\download";
            if (!Directory.Exists(dname))
            {
                Directory.CreateDirectory(dname);
            }
            // The old file is deleted first because File.OpenWrite does not truncate, so a shorter
            // new file would otherwise keep the old file's tail.
            if (File.Exists(dname + "\\" + filename))
            {
                File.Delete(dname + "\\" + filename);
            }

            FileStream fs = File.OpenWrite(dname + "\\" + filename);  //创建写入文件 
            try
            {
                int iCount = 0;
                byte[] datafile = new byte[2048];
                long datasize = s.Length;
                while (datasize > 0)
                {
                    iCount = s.Read(datafile, 0, datafile.Length);
                    fs.Write(datafile, 0, iCount);
                    datasize -= iCount;
                }
            }
            finally
            {
                s.Close();
                fs.Close();
            }
            _downLoadStatus = true;
        }
        /// <summary>
        /// Completion callback of DoDownLoad, running on a pool thread. It closes the Processing
        /// window through Invoke and collects the result with EndInvoke. On success it moves on to
        /// the roster load on the UI thread; on failure it shows an error.
        /// </summary>
        void EndDownLoadData(IAsyncResult iar)
        {
            this.Invoke(new Action(() =>
            {
                // When p is null, a new window is created here but not shown, so the next Begin
                // method has one to show.
                if (p == null)
                {
                    p = new Processing();
                }
                else
                {
                    if (p.Visible)
                        p.Close();
                }
            }));

            DataAsync dlgt = (DataAsync)iar.AsyncState;
            // EndInvoke pairs with the earlier BeginInvoke and would rethrow any exception from
            // the worker; DoDownLoad catches everything, so none reaches here.
            dlgt.EndInvoke(iar);
            if (_downLoadStatus)
            {
                this.Invoke(new Action(() =>
                {
                    // BeginDownloadStudent runs on the UI thread because it hides panelContain and
                    // shows the Processing window.
                    BeginDownloadStudent();
                }));
            }
            else
            {
                MessageBox.Show("试卷信息下载失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Hides the class panel and starts LoadStudent in the background with EndLoadStudent as
        /// its callback. It then shows the Processing window until that callback closes it and
        /// makes the panel visible again.
        /// </summary>
        void BeginDownloadStudent()
        {
            panelContain.Visible = false;
            DataAsync asyncLoadPictorialData = new DataAsync(LoadStudent);
            asyncLoadPictorialData.BeginInvoke(new AsyncCallback(EndLoadStudent), asyncLoadPictorialData);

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
                        p.ShowDialog();
                }
            }));
        }

        void EndLoadStudent(IAsyncResult iar)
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
                        p.Close();
                }
                // The panel is shown again whether or not LoadStudent succeeded. After a failure
                // it has no class rows, and lblStudentCount reports that the load failed.
                panelContain.Visible = true;
            }));

            //此方法（EndInvoke）在线程的异步调用结束时被调用。该方法在回调内使用，调用此方法的目的是在异步调用完成后得到结果（如果有）
            var res = (DataAsync)iar.AsyncState;
            try
            {
                res.EndInvoke(iar);
            }
            catch (Exception exc)
            {
                string strLog = string.Format("获取学生信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", exc.GetType().Name, exc.Message, exc.StackTrace);
                log.SystemErrorLog(strLog);
                this.Invoke(new Action(() =>
                {
                    lblStudentCount.Text = "学生信息获取失败";
                }));
            }
        }
        /// <summary>
        /// Worker-thread method that downloads the roster and stores it locally. Back on the UI
        /// thread, it then builds one checkbox row per class and starts the scan statistics
        /// request. Every control change goes through Invoke because this method runs off the UI
        /// thread.
        /// </summary>
        void LoadStudent()
        {

            HttpResponseMessage response;
            string uri = "marking_new/student_list";
            string requestUri = string.Format("?marking_paper_id={0}", Arguments.Global_Test);
            if (Arguments.Global_Route)
            {
                _client.SetupPlatformHeader(_client, "k12url", uri);
                response = _client.GetAsync(requestUri ?? "").Result;
            }
            else
            {
                response = _client.GetAsync("/" + uri + requestUri).Result;
            }
            var content = response.IsSuccessStatusCode
                ? response.Content.ReadAsStringAsync().Result
                : null;

            // Only the JSON parse is guarded here. A parse failure is logged with the request URL
            // and ends the load, with only the message box touching the UI.
            try
            {
                // Content is null when the HTTP status failed. That leaves _localStudentResponse
                // null and leads to the error branch below.
                _localStudentResponse = content != null
                    ? JsonConvert.DeserializeObject<StudentResponse>(content)
                    : null;
            }
            catch (Exception exc)
            {
                string strLog = "获取学生信息出错\r\n";
                strLog += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    strLog += "ApiPath: /" + uri + "\r\n";
                }
                strLog += "\r\n异常类型：" + exc.GetType().Name;
                strLog += "\r\n异常消息：" + exc.Message;
                strLog += "\r\n异常信息：" + exc.StackTrace;
                log.SystemErrorLog(strLog);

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
                // A successful response with no list is handled as an error and stops here, before
                // anything is saved.
                if (_localStudentResponse.data.list == null)
                {
                    string strLog = "没有获取到学生信息\r\n";
                    strLog += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                    if (Arguments.Global_Route)
                    {
                        strLog += "ApiPath: /" + uri + "\r\n";
                    }
                    log.SystemErrorLog(strLog);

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

                //学生考号验证
                if (_localStudentResponse.data.exist_empty == 1)
                {
                    // An exist_empty value of 1 only raises this warning; loading continues, and
                    // the students with empty exam numbers are still saved.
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
                // The deep copy becomes the working roster that SaveStudentForDetect filters. The
                // original stays whole so it can be cloned again after each import.
                _studentResponse = _localStudentResponse.DeepClone();

                // Writes the full roster into the local Student table. SaveImportStudent later
                // flags rows of that table by SId.
                SaveStudent(_localStudentResponse);
                // The keys of the class summary, in their enumeration order, become the list of
                // all class ids that chkAllClass_CheckedChanged walks in undivided mode.
                Arguments.Global_Class_Number = (from x in _studentResponse.GetClassSummary() select x.Key).ToList();
                try
                {
                    // A template loading failure is logged here, so the roster and class rows
                    // still appear.
                    InitDownLoadedPaperData();
                }
                catch (Exception exc)
                {
                    string strLog = string.Format("加载试卷信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", exc.GetType().Name, exc.Message, exc.StackTrace);
                    log.SystemErrorLog(strLog);
                }

                // The class rows and the statistics request come after the roster is stored
                // because both read it; the Import button is enabled at the same moment.
                this.Invoke(new Action(() =>
                {
                    // The count shown is the server's count field, not the length of the list.
                    lblStudentCount.Text = "共获取" + _studentResponse.data.count + "名学生信息";
                    btnImport.Enabled = true;
                    btnImport.FlatStyle = FlatStyle.Popup;
                    BuildStudentInfoControls();
                    InitLoadScanStatistic();
                }));
            }
            else
            {
                string strLog = "获取学生信息出错\r\n";
                strLog += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    strLog += "ApiPath: /" + uri + requestUri + "\r\n";
                }
                if (_localStudentResponse != null && !string.IsNullOrEmpty(_localStudentResponse.msg))
                {
                    if (_localStudentResponse.status == 220)
                    {
                        strLog += "异常信息：数据为空\r\n";
                    }
                    else
                    {
                        strLog += "异常信息：" + _localStudentResponse.msg + "\r\n";
                    }
                }
                else
                {
                    strLog += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                log.SystemErrorLog(strLog);



                // On failure only the count label changes; the Import button stays disabled and no
                // class rows are built.
                this.Invoke(new Action(() =>
                {
                    lblStudentCount.Text = "学生信息获取失败";
                }));
            }
        }

        /// <summary>
        /// Inserts one row per student through parameters. StudentId is the 1-based position in the
        /// list, so the third student gets 3, while SId holds the platform's student_id that later
        /// updates match on.
        /// </summary>
        void SaveStudent(StudentResponse response)
        {
            List<List> studentList = response.data.list;
            string sql = "insert into Student(StudentId,StudentNo,StudentName,ExamNumber,ClassNo,ClassId,SId) " +
                "values(@StudentId,@StudentNo,@StudentName,@ExamNumber,@ClassNo,@ClassId,@SId)";

            for (int i = 0; i < studentList.Count; i++)
            {
                List stu = studentList[i];
                SQLiteParameter[] parameters = new SQLiteParameter[]
                        {
                            new SQLiteParameter("@StudentId",(i + 1)),
                            new SQLiteParameter("@StudentNo",stu.student_no),
                            new SQLiteParameter("@StudentName",stu.student_name),
                            new SQLiteParameter("@ExamNumber",stu.student_code),
                            new SQLiteParameter("@ClassNo",stu.class_no),
                            new SQLiteParameter("@ClassId",stu.class_id),
                            new SQLiteParameter("@SId",stu.student_id)
                        };
                SqliteHelper.ExecuteNonQuery(sql, parameters);
            }
        }
        /// <summary>
        /// Reads the template file saved by DownloadPaper and shows the exam name. A parse failure
        /// shows a message and leaves _paperJsonQT unassigned.
        /// </summary>
        void InitDownLoadedPaperData()
        {

            try
            {
                _paperJsonQT = JsonService.LoadFormJsonFile<PaperForDetectQT>(Application.StartupPath + "/download/detect_json.json");
            }
            catch (Exception)
            {
                MessageBox.Show("检测Json错误!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }


            //计算定位点尺寸
            if (_paperJsonQT.MouldSize == null)
            {
                // A missing MouldSize is copied from the first sheet. When there is no first
                // sheet, the exception is swallowed and MouldSize stays null.
                try
                {
                    _paperJsonQT.MouldSize = _paperJsonQT.Sheets[0].MouldSize; ;
                }
                catch (Exception)
                {
                }
            }
            // LoadStudent calls this method from a worker thread, so there the label is set
            // through Invoke.
            if (InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    lblPaperName.Text = Arguments.Global_Paper_Name;
                }));
            }
            else
            {
                lblPaperName.Text = Arguments.Global_Paper_Name;
            }
        }

        /// <summary>
        /// Parameterless delegate used for every background step. Its BeginInvoke runs the target
        /// on a thread-pool thread and calls the given callback when the target ends.
        /// </summary>
        private delegate void DataAsync();
        /// <summary>
        /// Adds rows to panelContainClass. Each row is a 659 by 36 panel whose checkbox carries the
        /// class id in Tag, and whose controls are named chkClass&lt;id&gt;, lblInfo&lt;id&gt; and
        /// lblline&lt;id&gt;. The handlers and RefreshStudentInfoControls later find the controls
        /// by these names. Divided mode adds an arts header, the arts classes, a science header and
        /// the science classes; undivided mode adds one row per roster class.
        /// </summary>
        void BuildStudentInfoControls()
        {
            // The summary's value for a class is shown as that class's student count. Every id in
            // the arts and science lists must therefore be a key here, or the indexer throws.
            Dictionary<int, int> dicClassInfo = _localStudentResponse.GetClassSummary();
            if (_isSheetDivision == true)
            {
                #region 文理分科

                Panel panelArts = new Panel();
                panelArts.Name = "panelArts";
                panelArts.Size = new Size(659, 36);
                panelArts.Location = new Point(9, 8);
                CheckBox chkArts = new CheckBox();
                chkArts.Name = "chkArts";
                chkArts.Text = "文科";
                chkArts.Size = new Size(65, 20);
                chkArts.CheckedChanged += new EventHandler(chkAllArts_CheckedChanged);
                panelArts.Controls.Add(chkArts);
                Button btnArtsImport = new Button();
                btnArtsImport.Name = "btnArtsImport";
                btnArtsImport.Text = "导入文科答卷";
                btnArtsImport.BackColor = Color.DodgerBlue;
                btnArtsImport.ForeColor = Color.White;
                btnArtsImport.FlatStyle = FlatStyle.Flat;
                btnArtsImport.Width = 105;
                btnArtsImport.Height = 27;
                // The header buttons get fixed names because SwitchButton enables and disables
                // them by searching for exactly these names.
                btnArtsImport.Location = new Point(421, -3);
                btnArtsImport.Click += new EventHandler(btnArtsImport_Click);
                panelArts.Controls.Add(btnArtsImport);

                Button btnArtsScan = new Button();
                // The scan button is created hidden, so only the import button is visible in the
                // header.
                btnArtsScan.Visible = false;
                btnArtsScan.Name = "btnArtsScan";
                btnArtsScan.Text = "扫描文科答卷";
                btnArtsScan.BackColor = Color.DodgerBlue;
                btnArtsScan.ForeColor = Color.White;
                btnArtsScan.FlatStyle = FlatStyle.Flat;
                btnArtsScan.Width = 105;
                btnArtsScan.Height = 27;
                btnArtsScan.Location = new Point(541, -3);
                btnArtsScan.Click += new EventHandler(btnArtsScan_Click);
                panelArts.Controls.Add(btnArtsScan);

                Label lblline = new Label();
                lblline.BorderStyle = BorderStyle.Fixed3D;
                lblline.Location = new Point(0, 29);
                lblline.Name = "lbllineArts";
                lblline.Size = label1.Size;
                panelArts.Controls.Add(lblline);
                panelContainClass.Controls.Add(panelArts);

                // Rows are 37 pixels apart starting at y = 8. Row 0 is the arts header at 8, the
                // first arts class sits at 45 and the second at 82.
                int row = 1;
                foreach (int iClass in Arguments.Global_Arts_Class_Number)
                {
                    Panel panel1 = new Panel();
                    panel1.Name = "panelClass" + iClass;
                    panel1.Size = new Size(659, 36);
                    panel1.Location = new Point(9, row * 37 + 8);
                    CheckBox chk = new CheckBox();
                    // ChkArts_CheckedChanged parses the class id back out of Tag to update
                    // Arguments.Global_Class_No.
                    chk.Tag = iClass;
                    chk.Name = "chkClass" + iClass;
                    chk.Text = "(" + iClass + ")班";
                    chk.Size = new Size(130, 20);
                    chk.CheckedChanged += new EventHandler(ChkArts_CheckedChanged);
                    panel1.Controls.Add(chk);
                    Label lblClassInfo = new Label();
                    lblClassInfo.Name = "lblInfo" + iClass;
                    lblClassInfo.Location = new Point(155, 4);
                    lblClassInfo.AutoSize = true;
                    lblClassInfo.Text = "(共" + dicClassInfo[iClass] + "名学生)";
                    panel1.Controls.Add(lblClassInfo);
                    Label lbl = new Label();
                    lbl.BorderStyle = BorderStyle.Fixed3D;
                    lbl.Location = new Point(0, 29);
                    lbl.Name = "lblline" + iClass;
                    lbl.Size = label1.Size;
                    panel1.Controls.Add(lbl);
                    panelContainClass.Controls.Add(panel1);
                    row++;
                }


                Panel panelScience = new Panel();
                panelScience.Name = "panelScience";
                panelScience.Size = new Size(659, 36);
                // The science header takes the row after the last arts class. With two arts
                // classes, row is 3 and the header sits at y = 119.
                panelScience.Location = new Point(9, row * 37 + 8);
                CheckBox chkScience = new CheckBox();
                chkScience.Name = "chkScience";
                chkScience.Text = "理科";
                chkScience.Size = new Size(65, 20);
                chkScience.CheckedChanged += new EventHandler(chkAllScience_CheckedChanged);
                panelScience.Controls.Add(chkScience);
                Button btnScienceImport = new Button();
                btnScienceImport.Name = "btnScienceImport";
                btnScienceImport.Text = "导入理科答卷";
                btnScienceImport.BackColor = Color.DodgerBlue;
                btnScienceImport.ForeColor = Color.White;
                btnScienceImport.FlatStyle = FlatStyle.Flat;
                btnScienceImport.Width = 105;
                btnScienceImport.Height = 27;
                btnScienceImport.Location = new Point(421, -3);
                btnScienceImport.Click += new EventHandler(btnScienceImport_Click);
                panelScience.Controls.Add(btnScienceImport);

                Button btnScienceScan = new Button();
                btnScienceScan.Visible = false;
                btnScienceScan.Name = "btnScienceScan";
                btnScienceScan.Text = "扫描理科答卷";
                btnScienceScan.BackColor = Color.DodgerBlue;
                btnScienceScan.ForeColor = Color.White;
                btnScienceScan.FlatStyle = FlatStyle.Flat;
                btnScienceScan.Width = 105;
                btnScienceScan.Height = 27;
                btnScienceScan.Location = new Point(541, -3);
                btnScienceScan.Click += new EventHandler(btnScienceScan_Click);
                panelScience.Controls.Add(btnScienceScan);

                Label lbllineArts = new Label();
                lbllineArts.BorderStyle = BorderStyle.Fixed3D;
                lbllineArts.Location = new Point(0, 29);
                lbllineArts.Name = "lbllineArts";
                lbllineArts.Size = label1.Size;
                panelScience.Controls.Add(lbllineArts);
                panelContainClass.Controls.Add(panelScience);
                // row moves past the science header so the first science class lands under it.
                row++;
                foreach (int iClass in Arguments.Global_Science_Class_Number)
                {
                    Panel panel1 = new Panel();
                    panel1.Name = "panelClass" + iClass;
                    panel1.Size = new Size(659, 36);
                    panel1.Location = new Point(9, row * 37 + 8);
                    CheckBox chk = new CheckBox();
                    chk.Tag = iClass;
                    chk.Name = "chkClass" + iClass;
                    chk.Text = "(" + iClass + ")班";
                    chk.Size = new Size(130, 20);
                    chk.CheckedChanged += new EventHandler(ChkScience_CheckedChanged);
                    panel1.Controls.Add(chk);
                    Label lblClassInfo = new Label();
                    lblClassInfo.Name = "lblInfo" + iClass;
                    lblClassInfo.Location = new Point(155, 4);
                    lblClassInfo.AutoSize = true;
                    lblClassInfo.Text = "(共" + dicClassInfo[iClass] + "名学生)";
                    panel1.Controls.Add(lblClassInfo);
                    Label lbl = new Label();
                    lbl.BorderStyle = BorderStyle.Fixed3D;
                    lbl.Location = new Point(0, 29);
                    lbl.Name = "lblline" + iClass;
                    lbl.Size = label1.Size;
                    panel1.Controls.Add(lbl);
                    panelContainClass.Controls.Add(panel1);
                    row++;
                }




                #endregion
            }
            else
            {
                // Without division the rows start at row 0 and follow the summary's key order.
                int row = 0;
                foreach (int iClass in dicClassInfo.Keys)
                {
                    Panel panel1 = new Panel();
                    panel1.Name = "panelClass" + iClass;
                    panel1.Size = new Size(659, 36);
                    panel1.Location = new Point(9, row * 37 + 8);
                    CheckBox chk = new CheckBox();
                    chk.Tag = iClass;
                    chk.Name = "chkClass" + iClass;
                    chk.Text = "(" + iClass + ")班";
                    chk.Size = new Size(130, 20);
                    // Undivided rows use Chk_CheckedChanged, which only talks to chkAllClass,
                    // because this layout has no group headers or group buttons.
                    chk.CheckedChanged += new EventHandler(Chk_CheckedChanged);
                    panel1.Controls.Add(chk);
                    Label lblClassInfo = new Label();
                    lblClassInfo.Name = "lblInfo" + iClass;
                    lblClassInfo.Location = new Point(135, 4);
                    lblClassInfo.AutoSize = true;
                    lblClassInfo.Text = "(共" + dicClassInfo[iClass] + "名学生)";
                    panel1.Controls.Add(lblClassInfo);
                    Label lbl = new Label();
                    lbl.BorderStyle = BorderStyle.Fixed3D;
                    lbl.Location = new Point(0, 29);
                    lbl.Name = "lblline" + iClass;
                    lbl.Size = label1.Size;
                    panel1.Controls.Add(lbl);
                    panelContainClass.Controls.Add(panel1);
                    row++;
                }

            }
        }

        /// <summary>
        /// Ticking or unticking the science header sets every science class box to the same state,
        /// each change firing ChkScience_CheckedChanged, and then updates the group buttons. When
        /// childAction is set, the change came from a class being unticked, so the flag is cleared
        /// and the other classes are left alone.
        /// </summary>
        void chkAllScience_CheckedChanged(object sender, EventArgs e)
        {
            if (childAction == true)
            {
                childAction = false;
                return;
            }
            CheckBox c = sender as CheckBox;
            foreach (int iClass in Arguments.Global_Science_Class_Number)
            {
                Control[] checkBoxs = panelContainClass.Controls.Find("chkClass" + iClass, true);
                if (checkBoxs.Length == 1)
                {
                    ((CheckBox)checkBoxs[0]).Checked = c.Checked;
                }
            }
            SwitchButton();
        }
        /// <summary>
        /// Keeps Global_Class_No in step with one science class box, adding the id at most once on
        /// tick and removing it on untick.
        /// </summary>
        void ChkScience_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox c = sender as CheckBox;
            // Tag holds the class id set in BuildStudentInfoControls; parsing its string form
            // recovers the id stored in Global_Class_No.
            int iClassNo = int.Parse(c.Tag.ToString());
            if (c.Checked)
            {
                if (!Arguments.Global_Class_No.Contains(iClassNo))
                {
                    Arguments.Global_Class_No.Add(iClassNo);
                }
                if (parentAction == false)
                {
                    // On a user tick, once every science class is ticked, the science header is
                    // ticked too if it is not already.
                    if (ScienceAllChecked())
                    {
                        Control[] checkBoxs = panelContainClass.Controls.Find("chkScience", true);
                        if (checkBoxs.Length == 1 && ((CheckBox)checkBoxs[0]).Checked == false)
                        {
                            ((CheckBox)checkBoxs[0]).Checked = true;
                        }
                    }
                    if (ArtsAllChecked() && ScienceAllChecked())
                    {
                        if (chkAllClass.Checked == false)
                            chkAllClass.Checked = true;
                    }
                }
                childAction = false;
            }
            else
            {
                if (Arguments.Global_Class_No.Contains(iClassNo))
                {
                    Arguments.Global_Class_No.Remove(iClassNo);
                }
                // On a user untick, childAction is raised before the science header is unticked,
                // so that header's handler returns without unticking the other science classes;
                // the all-classes box is cleared as well. The flag is reset afterwards so it does
                // not carry into the next click.
                if (parentAction == false)
                {
                    Control[] checkBoxs = panelContainClass.Controls.Find("chkScience", true);
                    childAction = true;
                    if (checkBoxs.Length == 1)
                    {
                        ((CheckBox)checkBoxs[0]).Checked = false;
                    }

                    childAction = true;
                    chkAllClass.Checked = false;
                }
                childAction = false;
            }
            SwitchButton();
        }
        /// <summary>
        /// Arts counterpart of ChkScience_CheckedChanged, working with the chkArts header and the
        /// arts class list.
        /// </summary>
        void ChkArts_CheckedChanged(object sender, EventArgs e)
        {

            CheckBox c = sender as CheckBox;
            int iClassNo = int.Parse(c.Tag.ToString());
            if (c.Checked)
            {
                if (!Arguments.Global_Class_No.Contains(iClassNo))
                {
                    Arguments.Global_Class_No.Add(iClassNo);
                }
                if (parentAction == false)
                {
                    if (ArtsAllChecked())
                    {
                        Control[] checkBoxs = panelContainClass.Controls.Find("chkArts", true);
                        if (checkBoxs.Length == 1 && ((CheckBox)checkBoxs[0]).Checked == false)
                        {
                            ((CheckBox)checkBoxs[0]).Checked = true;
                        }
                    }
                    if (ArtsAllChecked() && ScienceAllChecked())
                    {
                        if (chkAllClass.Checked == false)
                            chkAllClass.Checked = true;
                    }
                }
                childAction = false;
            }
            else
            {
                if (Arguments.Global_Class_No.Contains(iClassNo))
                {
                    Arguments.Global_Class_No.Remove(iClassNo);
                }
                if (parentAction == false)
                {
                    Control[] checkBoxs = panelContainClass.Controls.Find("chkArts", true);
                    childAction = true;
                    if (checkBoxs.Length == 1)
                    {
                        ((CheckBox)checkBoxs[0]).Checked = false;
                    }

                    childAction = true;
                    chkAllClass.Checked = false;
                }
                childAction = false;

            }
            SwitchButton();
        }
        /// <summary>
        /// Arts counterpart of chkAllScience_CheckedChanged, setting every arts class box from the
        /// chkArts header.
        /// </summary>
        void chkAllArts_CheckedChanged(object sender, EventArgs e)
        {
            if (childAction == true)
            {
                childAction = false;
                return;
            }
            CheckBox c = sender as CheckBox;
            foreach (int iClass in Arguments.Global_Arts_Class_Number)
            {
                Control[] checkBoxs = panelContainClass.Controls.Find("chkClass" + iClass, true);
                if (checkBoxs.Length == 1)
                {
                    ((CheckBox)checkBoxs[0]).Checked = c.Checked;
                }
            }
            SwitchButton();
        }

        /// <summary>
        /// 检查选择班级是否是文科班
        /// </summary>
        /// <returns></returns>
        bool CheckSelectIsAtrs()
        {
            // An empty selection counts as not arts, which lets SwitchButton reach its
            // empty-selection branch. Otherwise every selected id must be in the arts list, and a
            // single id outside it makes the result false.
            if (Arguments.Global_Class_No.Count == 0) return false;
            foreach (int iClassNo in Arguments.Global_Class_No)
            {

                if (!Arguments.Global_Arts_Class_Number.Contains(iClassNo))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 检查选择班级是否是理科班
        /// </summary>
        /// <returns></returns>
        bool CheckSelectIsScience()
        {
            // The same rule checked against the science list. For example, {4, 7} with both in the
            // science list gives true, while {4, 2} with 2 missing from it gives false.
            if (Arguments.Global_Class_No.Count == 0) return false;
            foreach (int iClassNo in Arguments.Global_Class_No)
            {

                if (!Arguments.Global_Science_Class_Number.Contains(iClassNo))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Enables only the group whose classes make up the whole selection. All arts enables the
        /// arts buttons and disables the science ones, and all science does the reverse. An empty
        /// selection enables all four buttons, and a mixed selection disables all four. Arts is
        /// tested first, so an id in both lists favours arts. In undivided mode none of these
        /// buttons exist and every Find returns nothing.
        /// </summary>
        void SwitchButton()
        {
            if (CheckSelectIsAtrs())
            {

                Control[] ScienceImport = panelContainClass.Controls.Find("btnScienceImport", true);
                if (ScienceImport.Length == 1)
                {
                    ScienceImport[0].Enabled = false;
                }
                Control[] ScienceScan = panelContainClass.Controls.Find("btnScienceScan", true);
                if (ScienceScan.Length == 1)
                {
                    ScienceScan[0].Enabled = false;
                }

                Control[] ArtsImport = panelContainClass.Controls.Find("btnArtsImport", true);
                if (ArtsImport.Length == 1)
                {
                    ArtsImport[0].Enabled = true;
                }
                Control[] ArtsScan = panelContainClass.Controls.Find("btnArtsScan", true);
                if (ArtsScan.Length == 1)
                {
                    ArtsScan[0].Enabled = true;
                }
            }
            else if (CheckSelectIsScience())
            {
                Control[] ScienceImport = panelContainClass.Controls.Find("btnScienceImport", true);
                if (ScienceImport.Length == 1)
                {
                    ScienceImport[0].Enabled = true;
                }
                Control[] ScienceScan = panelContainClass.Controls.Find("btnScienceScan", true);
                if (ScienceScan.Length == 1)
                {
                    ScienceScan[0].Enabled = true;
                }
                Control[] ArtsImport = panelContainClass.Controls.Find("btnArtsImport", true);
                if (ArtsImport.Length == 1)
                {
                    ArtsImport[0].Enabled = false;
                }
                Control[] ArtsScan = panelContainClass.Controls.Find("btnArtsScan", true);
                if (ArtsScan.Length == 1)
                {
                    ArtsScan[0].Enabled = false;
                }
            }
            else if (Arguments.Global_Class_No.Count == 0)
            {
                Control[] ScienceImport = panelContainClass.Controls.Find("btnScienceImport", true);
                if (ScienceImport.Length == 1)
                {
                    ScienceImport[0].Enabled = true;
                }
                Control[] ScienceScan = panelContainClass.Controls.Find("btnScienceScan", true);
                if (ScienceScan.Length == 1)
                {
                    ScienceScan[0].Enabled = true;
                }
                Control[] ArtsImport = panelContainClass.Controls.Find("btnArtsImport", true);
                if (ArtsImport.Length == 1)
                {
                    ArtsImport[0].Enabled = true;
                }
                Control[] ArtsScan = panelContainClass.Controls.Find("btnArtsScan", true);
                if (ArtsScan.Length == 1)
                {
                    ArtsScan[0].Enabled = true;
                }
            }
            else
            {
                Control[] ScienceImport = panelContainClass.Controls.Find("btnScienceImport", true);
                if (ScienceImport.Length == 1)
                {
                    ScienceImport[0].Enabled = false;
                }
                Control[] ScienceScan = panelContainClass.Controls.Find("btnScienceScan", true);
                if (ScienceScan.Length == 1)
                {
                    ScienceScan[0].Enabled = false;
                }
                Control[] ArtsImport = panelContainClass.Controls.Find("btnArtsImport", true);
                if (ArtsImport.Length == 1)
                {
                    ArtsImport[0].Enabled = false;
                }
                Control[] ArtsScan = panelContainClass.Controls.Find("btnArtsScan", true);
                if (ArtsScan.Length == 1)
                {
                    ArtsScan[0].Enabled = false;
                }
            }
        }
        /// <summary>
        /// True when no arts class box is unticked. A class whose box is not found is skipped, and
        /// an empty arts list gives true.
        /// </summary>
        bool ArtsAllChecked()
        {
            foreach (int iClass in Arguments.Global_Arts_Class_Number)
            {
                Control[] checkBoxs = panelContainClass.Controls.Find("chkClass" + iClass, true);
                if (checkBoxs.Length == 1 && ((CheckBox)checkBoxs[0]).Checked == false)
                {
                    return false;
                }
            }

            return true;
        }
        bool ScienceAllChecked()
        {
            foreach (int iClass in Arguments.Global_Science_Class_Number)
            {
                Control[] checkBoxs = panelContainClass.Controls.Find("chkClass" + iClass, true);
                if (checkBoxs.Length == 1 && ((CheckBox)checkBoxs[0]).Checked == false)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Undivided-mode class handler. It updates Global_Class_No and ticks chkAllClass once
        /// every roster class is ticked. On untick it raises childAction before clearing
        /// chkAllClass, so that handler leaves the other classes ticked.
        /// </summary>
        void Chk_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox c = sender as CheckBox;
            int iClassNo = int.Parse(c.Tag.ToString());
            if (c.Checked)
            {
                if (!Arguments.Global_Class_No.Contains(iClassNo))
                {
                    Arguments.Global_Class_No.Add(iClassNo);
                }

                if (parentAction == false && ChildreAllChecked())
                {
                    if (chkAllClass.Checked == false)
                    {
                        chkAllClass.Checked = true;
                    }
                }

            }
            else
            {
                if (Arguments.Global_Class_No.Contains(iClassNo))
                {
                    Arguments.Global_Class_No.Remove(iClassNo);
                }
                if (parentAction == false && chkAllClass.Checked == true)
                {
                    childAction = true;
                    chkAllClass.Checked = false;
                }
            }
        }
        /// <summary>
        /// Walks every class in the full roster summary and returns false on the first unticked
        /// box; classes without a box are ignored.
        /// </summary>
        bool ChildreAllChecked()
        {

            foreach (int iClass in _localStudentResponse.GetClassSummary().Keys)
            {
                Control[] checkBoxs = panelContainClass.Controls.Find("chkClass" + iClass, true);
                if (checkBoxs.Length == 1 && ((CheckBox)checkBoxs[0]).Checked == false)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Pushes the all-classes state downward. Divided mode sets the two group headers, whose
        /// handlers set the class boxes; undivided mode sets each class box directly from
        /// Global_Class_Number. parentAction is held for the duration so the class handlers do not
        /// write back to chkAllClass. A pending childAction instead means a class was unticked, so
        /// the flag is cleared and nothing changes.
        /// </summary>
        void chkAllClass_CheckedChanged(object sender, EventArgs e)
        {
            if (_isSheetDivision)
            {
                if (childAction == true)
                {
                    childAction = false;
                    return;
                }
                parentAction = true;
                // chkScience and chkArts exist only in divided mode. Each Find that returns
                // exactly one match flips that header, whose own handler then flips its classes.
                Control[] checkBoxs = panelContainClass.Controls.Find("chkScience", true);
                if (checkBoxs.Length == 1)
                {
                    ((CheckBox)checkBoxs[0]).Checked = chkAllClass.Checked;
                }
                checkBoxs = panelContainClass.Controls.Find("chkArts", true);
                if (checkBoxs.Length == 1)
                {
                    ((CheckBox)checkBoxs[0]).Checked = chkAllClass.Checked;
                }
                parentAction = false;
            }
            else
            {
                if (childAction == true)
                {
                    childAction = false;
                    return;
                }
                parentAction = true;
                foreach (int iClass in Arguments.Global_Class_Number)
                {
                    Control[] checkBoxs = panelContainClass.Controls.Find("chkClass" + iClass, true);
                    if (checkBoxs.Length == 1)
                    {
                        ((CheckBox)checkBoxs[0]).Checked = chkAllClass.Checked;
                    }
                }
                parentAction = false;
            }
        }
        void btnScienceScan_Click(object sender, EventArgs e)
        {

            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (Arguments.Global_Class_No.Count == 0)
            {
                MessageBox.Show("请选择要导入答卷的班级!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (CheckSelectIsScience())
            {
                _actionSheetCount = _scienceSheetCount;
            }
            else
            {
                MessageBox.Show("只能选择理科班!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// Checks, in order, that the paper still exists on the platform, that at least one class
        /// is selected and that all selected classes are science classes. Only then is the science
        /// sheet count taken and the student flagging started.
        /// </summary>
        void btnScienceImport_Click(object sender, EventArgs e)
        {
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (Arguments.Global_Class_No.Count == 0)
            {
                MessageBox.Show("请选择要导入答卷的班级!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (CheckSelectIsScience())
            {
                _actionSheetCount = _scienceSheetCount;
                BeginLoadDetectStudentToLocalDB();
            }
            else
            {
                MessageBox.Show("只能选择理科班!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        void btnArtsScan_Click(object sender, EventArgs e)
        {
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (Arguments.Global_Class_No.Count == 0)
            {
                MessageBox.Show("请选择要导入答卷的班级!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (CheckSelectIsAtrs())
            {
                _actionSheetCount = _artsSheetCount;
            }
            else
            {
                MessageBox.Show("只能选择文科班!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// Arts version of the import handler, running the same three checks and taking
        /// _artsSheetCount.
        /// </summary>
        void btnArtsImport_Click(object sender, EventArgs e)
        {
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (Arguments.Global_Class_No.Count == 0)
            {
                MessageBox.Show("请选择要导入答卷的班级!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (CheckSelectIsAtrs())
            {
                _actionSheetCount = _artsSheetCount;
                BeginLoadDetectStudentToLocalDB();
            }
            else
            {
                MessageBox.Show("只能选择文科班!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Repeats the paper_detail request synchronously on the UI thread and reports only whether
        /// it returned status 200 with data. A failed request and a bad status both give false, and
        /// nothing is logged.
        /// </summary>
        bool CheckPaper()
        {
            HttpResponseMessage response;
            string uri = "marking_new/paper_detail";
            string requestUri = string.Format("?marking_paper_id={0}", Arguments.Global_Test);
            if (Arguments.Global_Route)
            {
                lock (_routeLock)
                {
                    _client.SetupPlatformHeader(_client, "k12url", uri);
                    response = _client.GetAsync(requestUri ?? "").Result;
                }
            }
            else
            {
                response = _client.GetAsync("/" + uri + requestUri).Result;
            }
            var content = response.IsSuccessStatusCode
               ? response.Content.ReadAsStringAsync().Result
               : null;

            var result = content != null
                ? JsonConvert.DeserializeObject<PaperDetailResponse>(content)
                : null;

            if (result != null && result.status == 200 && result.data != null)
            {
                return true;
            }
            return false;

        }


        #region 载入扫描统计信息

        /// <summary>
        /// Starts GetScanStatistic in the background once the class rows exist. The callback
        /// completes the delegate and logs any exception, and no Processing window is shown.
        /// </summary>
        void InitLoadScanStatistic()
        {
            DataAsync asyncLoadPictorialData = new DataAsync(GetScanStatistic);
            asyncLoadPictorialData.BeginInvoke(new AsyncCallback(InitEndLoadScanStatistic), asyncLoadPictorialData);
        }

        void InitEndLoadScanStatistic(IAsyncResult iar)
        {
            var res = (DataAsync)iar.AsyncState;
            try
            {
                res.EndInvoke(iar);
            }
            catch (Exception exc)
            {
                string strLog = string.Format("获取试卷扫描信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", exc.GetType().Name, exc.Message, exc.StackTrace);
                log.SystemErrorLog(strLog);
            }
        }

        /// <summary>
        /// 获取获取扫描统计信息
        /// </summary>
        void GetScanStatistic()
        {
            HttpResponseMessage response;
            string uri = "marking_new/scan_detail";
            string requestUri = string.Format("?marking_paper_id={0}", Arguments.Global_Test);
            if (Arguments.Global_Route)
            {
                lock (_routeLock)
                {
                    _client.SetupPlatformHeader(_client, "k12url", uri);
                    response = _client.GetAsync(requestUri ?? "").Result;
                }
            }
            else
            {
                response = _client.GetAsync("/" + uri + requestUri).Result;
            }

            var content = response.IsSuccessStatusCode
                ? response.Content.ReadAsStringAsync().Result
                : null;


            var result = content != null
                ? JsonConvert.DeserializeObject<BELRERIO.ScoringPaper.Data.PaperJson.ScanStudentStatistics>(content)
                : null;

            // On success the class rows are relabelled. On failure only a log entry is written,
            // and the rows keep their roster counts.
            if (result != null && result.status == 200 && result.data != null)
            {
                RefreshStudentInfoControls(result);
            }
            else
            {
                string strLog = "获取试卷扫描信息出错\r\n";
                strLog += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    strLog += "ApiPath: /" + uri + requestUri + "\r\n";
                }
                if (result != null && !string.IsNullOrEmpty(result.msg))
                {
                    if (result.status == 220)
                    {
                        strLog += "异常信息：数据为空\r\n";
                    }
                    else
                    {
                        strLog += "异常信息：" + result.msg + "\r\n";
                    }
                }
                else
                {
                    strLog += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                log.SystemErrorLog(strLog);
            }
        }

        /// <summary>
        /// Switches to the UI thread and, for every class in the statistics, finds that class's
        /// label and checkbox by name; a class id with no row is skipped. A class with 40 students
        /// and 38 matched sheets gets the label (共40名学生，成功匹配试卷38份), and the checkbox text becomes
        /// the server's class_name.
        /// </summary>
        void RefreshStudentInfoControls(ScanStudentStatistics statistics)
        {
            this.Invoke(new Action(() =>
            {
                foreach (var item in statistics.data.list)
                {
                    Control[] label = panelContainClass.Controls.Find("lblInfo" + item.class_id, true);
                    Control[] chk = panelContainClass.Controls.Find("chkClass" + item.class_id, true);
                    if (label.Length == 1)
                    {
                        label[0].Text = "(共" + item.total_num + "名学生，成功匹配试卷" + item.upload_count + "份)";
                    }
                    if (chk.Length == 1)
                    {
                        chk[0].Text = item.class_name;
                    }
                }
            }));
        }
        #endregion

        #region 预先保存学生组

        /// <summary>
        /// Flags the selected students in the local database on a pool thread while the Processing
        /// window shows a loading message. EndLoadDetectStudentToLocalDB then asks for the sheet
        /// folder.
        /// </summary>
        void BeginLoadDetectStudentToLocalDB()
        {            
            DataAsync asyncLoadPictorialData = new DataAsync(SaveStudentForDetect);
            asyncLoadPictorialData.BeginInvoke(new AsyncCallback(EndLoadDetectStudentToLocalDB), asyncLoadPictorialData);

            // Reached from a click handler on the UI thread, so this call blocks in ShowDialog
            // until the callback closes the window.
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
        /// 保存学生信息
        /// </summary>
        void SaveStudentForDetect()
        {
            // Clears the previous run's results and import flags before flagging the selected
            // students, so each import starts from an empty result set.
            RemoveStudentInfo();
            // Filters the working copy in place and recounts it. For example, selecting classes 3
            // and 5 from a 120-student roster with 40 students in each class leaves 80 students.
            _studentResponse = _localStudentResponse.DeepClone();
            _studentResponse.data.list = (from o in _studentResponse.data.list
                                          where Arguments.Global_Class_No.Contains(o.class_id)
                                          select o).ToList();
            _studentResponse.data.count = _studentResponse.data.list.Count();
            try
            {
                SaveImportStudent(_studentResponse);
            }
            catch (Exception exc)
            {
                string strLog = string.Format("保存学生信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", exc.GetType().Name, exc.Message, exc.StackTrace);
                log.SystemErrorLog(strLog);
                throw;
            }
        }

        /// <summary>
        /// Empties the four result tables completely and clears import='1' on every student.
        /// </summary>
        void RemoveStudentInfo()
        {
            string[] tables = { "StudentScore", "StudentAnswerPaper", "AnswerPaper", "ExceptionPaper" };
            for (int i = 0; i < tables.Length; i++)
            {
                SqliteHelper.ExecuteNonQuery(string.Format("DELETE FROM {0}", tables[i]), null);
            }
            SqliteHelper.ExecuteNonQuery("Update Student set import='' Where import='1' ", null);
        }
        /// <summary>
        /// Sets import='1' on each student whose SId matches the filtered list; an SId that is not
        /// in the Student table updates nothing.
        /// </summary>
        void SaveImportStudent(StudentResponse response)
        {
            List<List> studentList = response.data.list;
            string sql = "Update Student set import='1' Where SId=@SId";

            for (int i = 0; i < studentList.Count; i++)
            {
                List stu = studentList[i];
                SQLiteParameter[] parameters = new SQLiteParameter[]
                        {                            
                            new SQLiteParameter("@SId",stu.student_id)
                        };
                SqliteHelper.ExecuteNonQuery(sql, parameters);
            }
        }
        /// <summary>
        /// Completion callback on a pool thread. It resets and closes the Processing window and
        /// collects the worker's result with EndInvoke. It then runs the folder choice and the
        /// recognition hand-off on the UI thread through Invoke. Anything thrown by the worker is
        /// rethrown here by EndInvoke, and the import then stops with a message.
        /// </summary>
        void EndLoadDetectStudentToLocalDB(IAsyncResult iar)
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
                        p.Close();
                }
            }));
            var res = (DataAsync)iar.AsyncState;
            try
            {
                res.EndInvoke(iar);
            }
            catch (Exception)
            {
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("保存学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
                return;
            }


            // The dialog is created here but shown only inside the Invoke below, on the UI thread.
            FolderBrowserDialog ofd = new FolderBrowserDialog();                    
                this.Invoke(new Action(() =>
                {
                    if (_paperJsonQT == null)
                    {
                        MessageBox.Show("检测Json错误!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        DirectoryInfo theFolder = new DirectoryInfo(ofd.SelectedPath);
                        // Only .jpg files count. A folder without them gets an error message, and
                        // the roster copy and the statistics are left as they are.
                        if (theFolder.GetFiles("*.jpg").Length > 0)
                        {

                            List<string> itemsNumbers = new List<string>();
                            List<string> systemNumbers = new List<string>();
                            // Both lists are built in the same pass, so index i of itemsNumbers
                            // and systemNumbers describes the same objective. Objectives whose
                            // QusetionType is 4 are left out of both.
                            foreach (ThirdSheet sheet in _paperJsonQT.Sheets)
                            {
                                foreach (ThirdSheetObjective objective in from x in sheet.Objectives
                                                                          where x.QusetionType != 4
                                                                          select x)
                                {
                                    itemsNumbers.Add(objective.QuestionNo.ToString());
                                    systemNumbers.Add(objective.SystemNo);
                                }
                            }
                            // Third-party mode skips SummaryScan but still reclones the roster and
                            // refreshes the statistics below.
                            if (_isThirdPart == false)
                            {
                                // SummaryScan receives the folder, exam name, template JSON, the
                                // chosen group's sheet count, the two objective lists, the module
                                // type, a fixed 1, and whether PrintType is 0. ShowDialog blocks
                                // until SummaryScan closes.
                                SummaryScan summaryScanNew = new SummaryScan(
                                ofd.SelectedPath,
                                    Arguments.Global_Paper_Name, //模块名称
                                    JsonService.CovertToJson(_paperJsonQT), //json格式的如线格式化
                                    _actionSheetCount,   //总份数
                                    itemsNumbers,   //所有客观题号
                                    systemNumbers,  //所有系统生成编号，用于计算客观题编码
                                    ScoreType.质量分析, //模块类型
                                    1,
                                    _paperJsonQT.PrintType == 0 ? true : false
                                );
                                summaryScanNew.ShowDialog(this);
                            }
                            UtilityFunction.GCCollection();
                            // The working roster is recloned from the full list, so the next
                            // import filters all students again instead of the previous selection.
                            _studentResponse = _localStudentResponse.DeepClone();
                            // The statistics are requested after the recognition dialog has
                            // closed, so the counts are fetched after that step.
                            BeginLoadScanStatistic();
                        }
                        else
                        {
                            MessageBox.Show("该文件夹下没有图片!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }));
            
        }

        #endregion

        /// <summary>
        /// The same background statistics request as InitLoadScanStatistic, but it shows a
        /// Processing window and uses a callback that also resets the class selection. It is
        /// reached from the UI thread, so the direct branch is the one normally taken.
        /// </summary>
        void BeginLoadScanStatistic()
        {
            DataAsync asyncLoadPictorialData = new DataAsync(GetScanStatistic);
            asyncLoadPictorialData.BeginInvoke(new AsyncCallback(EndLoadScanStatistic), asyncLoadPictorialData);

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
            }
        }
        /// <summary>
        /// Afterwards the all-classes box is driven to unticked. If it was ticked, unticking it
        /// fires its handler. Otherwise the handler is called directly with null arguments so it
        /// pushes the unticked state down again.
        /// </summary>
        void EndLoadScanStatistic(IAsyncResult iar)
        {
            this.Invoke(new Action(() =>
            {
                if (chkAllClass.Checked == true)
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
                        p.Close();
                }
            }));

            var res = (DataAsync)iar.AsyncState;
            try
            {
                res.EndInvoke(iar);
            }
            catch (Exception exc)
            {
                string strLog = string.Format("获取试卷扫描信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", exc.GetType().Name, exc.Message, exc.StackTrace);
                log.SystemErrorLog(strLog);
            }
        }

        /// <summary>
        /// Deletes the files directly inside dirPath, not those in subfolders, and ignores any file
        /// that cannot be deleted; a missing folder is a no-op.
        /// </summary>
        void DeleteFiles(string dirPath)
        {
            if (Directory.Exists(dirPath))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(dirPath);
                FileInfo[] fileInfos = dirInfo.GetFiles();
                foreach (var item in fileInfos)
                {
                    try
                    {
                        File.Delete(item.FullName);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }

}
