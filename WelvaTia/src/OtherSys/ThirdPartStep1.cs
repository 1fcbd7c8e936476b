/*
 * Runs the exam-preparation screen: it reads the exam record from the marking platform, downloads
 * the title images and the detection template, loads every school's students into the local
 * TK_Student table, and builds one row per school with import and scan buttons. Slow steps follow
 * a Begin/End pattern. A DataAsync delegate runs the work on a pool thread while the UI thread
 * sits in the modal Processing dialog `p`, and the completion callback closes `p` through Invoke.
 * Each import or scan first marks the chosen students in SQLite, clearing earlier answer data,
 * then opens a folder-import or scanner window, then re-reads the per-school statistics. State is
 * shared through the static Arguments globals, `_paperJson`, the two student responses and the two
 * "already loaded" flags.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
using WelvaTia.AnswerPaperDesigner;
using WelvaTia.Runtime;
using BELRERIO.ScoringPaper.Data.School.Paper;
using BELRERIO.ScoringPaper.Data.Service;
using BELRERIO.ScoringPaper.Data.School.Student;
using BELRERIO.ScoringPaper.Data.PaperJson;
using WelvaTia.Heplers;
using BELRERIO.ScoringPaper.Data.School;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO;
using System.Drawing;
using Newtonsoft.Json;
using BELRERIO.ScoringPaper.Enums;
using System.Data;
using System.Data.SQLite;
using WelvaTia.WebClient;

namespace WelvaTia.OtherSys
{
    public partial class ThirdPartStep1 : Form
    {
        /// <summary>
        /// Shared platform API client; in route mode every request here rewrites its "k12url"
        /// header before sending to the base address, so requests must not overlap on it.
        /// </summary>
        private PlatformHttpClient _client = AppWebClient.Client;
        private readonly object _routeLock = new object();
        /// <summary>
        /// Separate client for the absolute URLs returned by the exam record (title images and
        /// detect_json).
        /// </summary>
        private DownloadHttpClient _downloadClient = AppWebClient.DownloadClient;
        private string _downloadUrl = AppWebClient.DownloadUrl;
        /// <summary>
        /// One progress dialog reused by every Begin/End pair: Begin methods show it with
        /// ShowDialog, which blocks the UI thread until the matching End callback closes it; the
        /// null checks recreate it if it is ever cleared.
        /// </summary>
        private Processing p = new Processing();
        /// <summary>
        /// Folder emptied and refilled with "&lt;n&gt;_cut.jpg" files, one per title_pic URL, on
        /// each exam load.
        /// </summary>
        private string _dirCut = Application.StartupPath + "\\ImagesDetectCut\\";
        /// <summary>
        /// Working copy of the student list; rows, single-school and selected-school imports read
        /// it, and it is re-cloned from `_localStudentResponse` after every import or scan window
        /// closes.
        /// </summary>
        private TKStudentResponse _studentResponse;
        /// <summary>
        /// Student list exactly as deserialized from student_list; the source for the TK_Student
        /// rows and for every re-clone into `_studentResponse`.
        /// </summary>
        private TKStudentResponse _localStudentResponse;
        /// <summary>
        /// Template and title-image URLs taken from the exam record in LoadPaperInfo;
        /// `_tagImageUrls` is a comma-separated list.
        /// </summary>
        private string _detectJsonUrl = "";
        private string _tagImageUrls = "";
        /// <summary>
        /// Detection template parsed from download/detect_json.json; every import or scan launch
        /// serializes it back to JSON and reads its sheets and objectives.
        /// </summary>
        PaperForDetectQT _paperJson = null;
        private ILogService log = new LogService();
        private Configuration config = ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetEntryAssembly().Location);
        /// <summary>
        /// Becomes true only after DownloadPaper has written the template file; EndDownLoadData
        /// reads it to decide between loading students and showing a failure message.
        /// </summary>
        private bool _downLoadStatus = false;
        /// <summary>
        /// In SaveStudent, a running offset that gives StudentId values; the Save*Student methods
        /// later overwrite it with the number of students just marked for import.
        /// </summary>
        private int _totalStudentCount = 0;   //学生总数
        /// <summary>
        /// Passed to ThirdPartSummaryScan; no code in this form assigns it, so it stays 0.
        /// </summary>
        private int _scanTime = 0;

        /// <summary>
        /// The two cache flags let repeated clicks skip re-marking students: a single-school load
        /// clears `_allStudentLoaded`, and an all-school load clears this code, so at most one of
        /// them describes the current TK_Student import marks.
        /// </summary>
        private string _oneSchoolCodeLoaded = "";  //已导入单个学校学生的SchoolCode
        private bool _allStudentLoaded = false;    //是否所有学生都已经导入

        /// <summary>
        /// Parameterless delegate used with BeginInvoke/EndInvoke to push work onto the thread pool
        /// under .NET Framework.
        /// </summary>
        private delegate void DataAsync();
        private delegate void DetecterAsync(bool flag);

        /// <summary>
        /// The "scan all" and "selected scan" buttons start hidden; only the per-school scan
        /// buttons and the import buttons wire scanning in this form.
        /// </summary>
        public ThirdPartStep1()
        {
            InitializeComponent();
            btnScanAll.Visible = false;
            btnSelectScan.Visible = false;
        }

        /// <summary>
        /// Runs the whole start-up chain synchronously on the UI thread: LoadPaperInfo fetches the
        /// exam, which starts the download and blocks in the progress dialog until the download
        /// callback chains on to the student load.
        /// </summary>
        private void ThirdPartStep1_Load(object sender, EventArgs e)
        {
            var viewHeight = this.Height - 113;
            panelContain.Height = viewHeight;

            // Catches failures of the exam request itself, such as a network error or bad JSON;
            // failures inside the background steps are handled by their own methods.
            try
            {
                LoadPaperInfo();
            }
            catch (Exception ex)
            {
                // The Load handler normally runs on the UI thread, so the else branch is the one
                // taken here; the Invoke branch covers any other caller.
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
                var errorMsg = "初始化信息失败\r\n";
                errorMsg += string.Format("\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace);
                log.SystemErrorLog(errorMsg);
            }
        }

        /// <summary>
        /// Guard used by every import and scan button: it repeats the exam-info request and returns
        /// true only when the HTTP call succeeds, the body parses, `code` is 0 and `data` is
        /// present; a non-success status gives false, while a JSON parse error is thrown to the
        /// caller.
        /// </summary>
        private bool CheckPaper()
        {
            var url = string.Format("v1/exam/info/{0}", Arguments.Global_Test);
            HttpResponseMessage response;
            // Route mode sends the API path in the "k12url" header to the client's base address;
            // otherwise the path is appended to the base address directly.
            if (Arguments.Global_Route)
            {
                lock (_routeLock)
                {
                    _client.SetupPlatformHeader(_client, "k12url", url);
                    response = _client.GetAsync("").Result;
                }
            }
            else
            {
                response = _client.GetAsync("/" + url).Result;
            }
            // A non-success status leaves `result` null, which makes the parsed response null and
            // the check fail.
            var result = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
            TKPaperDetailResponse _tkPaperResponse = result != null ? JsonConvert.DeserializeObject<TKPaperDetailResponse>(result) : null;
            if (_tkPaperResponse != null && _tkPaperResponse.code == 0 && _tkPaperResponse.data != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 加载试卷信息
        /// </summary>
        private void LoadPaperInfo()
        {
            // Sets the global folder name to "A" plus the exam id, e.g. exam 1024 gives "A1024",
            // before any request is made.
            Arguments.Global_Folder_Name = "A" + Arguments.Global_Test;

            var url = string.Format("v1/exam/info/{0}", Arguments.Global_Test);
            HttpResponseMessage response;
            if (Arguments.Global_Route)
            {
                _client.SetupPlatformHeader(_client, "k12url", url);
                response = _client.GetAsync("").Result;
            }
            else
            {
                response = _client.GetAsync("/" + url).Result;
            }
            var result = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
            // A null response (non-success HTTP) and a response with a non-zero code both fall
            // into the error branch below.
            TKPaperDetailResponse paperResponse = result != null ? JsonConvert.DeserializeObject<TKPaperDetailResponse>(result) : null;
            if (paperResponse != null && paperResponse.code == 0 && paperResponse.data != null)
            {
                // Both URLs are stored for DoDownLoad, which reads them from the worker thread
                // after BeginDownLoadData starts it.
                _detectJsonUrl = paperResponse.data.detect_json;
                _tagImageUrls = paperResponse.data.title_pic;
                if (paperResponse.data.exam_name != null)
                {
                    Arguments.Global_Paper_Name = paperResponse.data.exam_name.Replace("\u00A0", " ").Replace("   ", " ").Replace(" ", " ");
                }
                else
                {
                    Arguments.Global_Paper_Name = "";
                }

                // Does not return until the download and its dialog finish, because
                // BeginDownLoadData blocks in ShowDialog.
                BeginDownLoadData();
            }
            else
            {
                // The log records the request URL, the API path in route mode, and the server's
                // msg when present, otherwise the HTTP reason phrase.
                var errorMsg = "获取试卷信息出错\r\n";
                errorMsg += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    errorMsg += "ApiPath: /" + url + "\r\n";
                }
                if (paperResponse != null && !string.IsNullOrEmpty(paperResponse.msg))
                {
                    errorMsg += "异常信息：" + paperResponse.msg + "\r\n";
                }
                else
                {
                    errorMsg += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                log.SystemErrorLog(errorMsg);
                // Called from the Load handler on the UI thread, so Invoke runs the message box
                // inline.
                this.Invoke(new Action(() =>
                    {
                        MessageBox.Show("获取试卷信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
            }
        }

        /// <summary>
        /// 开始下载测试数据
        /// </summary>
        private void BeginDownLoadData()
        {
            // Reset before each run, so a failure anywhere in DoDownLoad leaves it false and
            // EndDownLoadData reports the failure.
            _downLoadStatus = false;
            DataAsync dataAsync = new DataAsync(DoDownLoad);
            // BeginInvoke runs DoDownLoad on a pool thread; the delegate itself is passed as
            // AsyncState so the callback can call EndInvoke on it.
            dataAsync.BeginInvoke(new AsyncCallback(EndDownLoadData), dataAsync);

            // Invoked from the UI thread this runs inline, and ShowDialog blocks here until
            // EndDownLoadData closes `p` from its Invoke.
            this.Invoke(new Action(() =>
            {
                if (p == null)
                {
                    p = new Processing();
                    p.ShowDialog();
                }
                else
                {
                    // If the dialog is already showing, no second modal loop is started.
                    if (!p.Visible)
                        p.ShowDialog();
                }
            }));
        }

        /// <summary>
        /// 下载数据
        /// </summary>
        private void DoDownLoad()
        {
            // Title images come first, and the template is fetched only when all of them
            // downloaded; any exception leaves `_downLoadStatus` false, which EndDownLoadData
            // turns into the failure message.
            try
            {
                if (DownloadTagImage(_tagImageUrls))
                {
                    DownloadPaper(_detectJsonUrl, "detect_json.json");
                }
                else
                {
                    _downLoadStatus = false;
                    return;
                }
            }
            catch (Exception)
            {
                _downLoadStatus = false;
                return;
            }
        }

        /// <summary>
        /// Returns true when there are no URLs at all, false as soon as one image request fails;
        /// files already written stay on disk. Files are numbered by their 1-based position in the
        /// list, so "a,,b" writes 1_cut.jpg and 3_cut.jpg, because empty entries are skipped but
        /// still take a number.
        /// </summary>
        private bool DownloadTagImage(string urls)
        {
            // Clearing first matters because File.OpenWrite does not truncate an existing file, so
            // a shorter new image would otherwise keep old trailing bytes.
            DeleteFiles(_dirCut);

            if (!Directory.Exists(_dirCut))
                Directory.CreateDirectory(_dirCut);

            if (string.IsNullOrEmpty(urls))
                return true;

            string[] strUrls = urls.Split(',');
            for (int i = 1; i <= strUrls.Length; i++)
            {
                if (string.IsNullOrEmpty(strUrls[i - 1]))
                    continue;
                var reponse = _downloadClient.GetAsync(strUrls[i - 1]).Result;
                Stream stream = reponse.IsSuccessStatusCode ? reponse.Content.ReadAsStreamAsync().Result : null;
                if (stream == null)
                {
                    return false;
                }

                FileStream outPut = System.IO.File.OpenWrite(_dirCut + "\\" + i + "_cut.jpg");
                try
                {
                    int size = 0;
                    byte[] bytes = new byte[2048];
                    // Copies in 2048-byte chunks until the stream's reported length is consumed; a
                    // 5000-byte image is read as 2048, 2048 and 904 bytes.
                    long length = stream.Length;
                    while (length > 0)
                    {
                        size = stream.Read(bytes, 0, bytes.Length);
                        outPut.Write(bytes, 0, size);
                        length -= size;
                    }
                }
                finally
                {
                    stream.Close();
                    outPut.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// 保存试卷
        /// </summary>
        private void DownloadPaper(string reqUrl, string filename)
        {
            // A non-success response returns without setting `_downLoadStatus`, so the whole
            // download counts as failed.
            var response = _downloadClient.GetAsync(reqUrl).Result;
            Stream stream = response.IsSuccessStatusCode ? response.Content.ReadAsStreamAsync().Result : null;
            if (stream == null)
            {
                return;
            }

            string strPath = Application.StartupPath + "\\download";
            if (!Directory.Exists(strPath))
                Directory.CreateDirectory(strPath);
            // The old file is deleted because File.OpenWrite keeps existing bytes past the newly
            // written length.
            if (System.IO.File.Exists(strPath + "\\" + filename))
                System.IO.File.Delete(strPath + "\\" + filename);
            FileStream outPut = System.IO.File.OpenWrite(strPath + "\\" + filename);
            try
            {
                int size = 0;
                byte[] bytes = new byte[2048];
                // Same chunked copy as the title images: 2048 bytes at a time until the reported
                // length reaches zero.
                long length = stream.Length;
                while (length > 0)
                {
                    size = stream.Read(bytes, 0, bytes.Length);
                    outPut.Write(bytes, 0, size);
                    length -= size;
                }
            }
            finally
            {
                stream.Close();
                outPut.Close();
            }

            // The only place the download is marked successful, after the template file is fully
            // written and closed.
            _downLoadStatus = true;
        }

        /// <summary>
        /// 下载完毕，更新UI
        /// </summary>
        private void EndDownLoadData(IAsyncResult iar)
        {
            // Runs on a pool thread when DoDownLoad ends; closing `p` through Invoke ends the
            // ShowDialog that BeginDownLoadData is blocked in, so that call can return.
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
            }));

            DataAsync caller = (DataAsync)iar.AsyncState;
            // EndInvoke completes the async call; DoDownLoad catches its own exceptions, so it
            // does not throw from here.
            caller.EndInvoke(iar);
            if (_downLoadStatus)
            {
                //加载学生
                this.Invoke(new Action(() =>
                {
                    // Marshalled to the UI thread because BeginDownloadStudent hides panelContain
                    // and shows the modal dialog.
                    BeginDownloadStudent();
                }));
            }
            else
            {
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("试卷信息下载失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
            }
        }

        /// <summary>
        /// Hides the school list while the student list loads; EndLoadStudent shows it again.
        /// </summary>
        private void BeginDownloadStudent()
        {
            panelContain.Visible = false;

            DataAsync dataAsync = new DataAsync(LoadStudent);
            // LoadStudent runs on a pool thread, and EndLoadStudent closes the dialog opened just
            // below.
            dataAsync.BeginInvoke(new AsyncCallback(EndLoadStudent), dataAsync);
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
        /// Runs on a pool thread: it fetches the student list, rewrites TK_Student, loads the
        /// template, builds one row per school on the UI thread, then starts the statistics
        /// request. Each failure is logged, shown to the user and ends the method without building
        /// rows.
        /// </summary>
        private void LoadStudent()
        {
            var url = string.Format("v1/marking/student_list/{0}", Arguments.Global_Test);
            HttpResponseMessage response;
            if (Arguments.Global_Route)
            {
                _client.SetupPlatformHeader(_client, "k12url", url);
                response = _client.GetAsync("").Result;
            }
            else
            {
                response = _client.GetAsync("/" + url).Result;
            }
            var result = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
            try
            {
                // Only deserialization sits in this try; a non-success HTTP status simply leaves
                // the response null and reaches the final else branch.
                _localStudentResponse = result != null ? JsonConvert.DeserializeObject<TKStudentResponse>(result) : null;
            }
            catch (Exception ex)
            {
                var errorMsg = "获取学生信息出错\r\n";
                errorMsg += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    errorMsg += "ApiPath: /" + url + "\r\n";
                }
                errorMsg += "\r\n异常类型：" + ex.GetType().Name;
                errorMsg += "\r\n异常消息：" + ex.Message;
                errorMsg += "\r\n异常信息：" + ex.StackTrace;
                log.SystemErrorLog(errorMsg);
                // LoadStudent runs on a worker, so InvokeRequired is true here and the message box
                // is marshalled to the UI thread.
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
            if (_localStudentResponse != null && _localStudentResponse.code == 0 && _localStudentResponse.data != null)
            {
                // A successful response with no school list is reported separately from a failed
                // request.
                if (_localStudentResponse.data.school == null)
                {
                    var errorMsg = "没有获取到学生信息\r\n";
                    errorMsg += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                    if (Arguments.Global_Route)
                    {
                        errorMsg += "ApiPath: /" + url + "\r\n";
                    }
                    log.SystemErrorLog(errorMsg);
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new Action(() =>
                        {
                            MessageBox.Show("没有获取到学生信息!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                        return;
                    }
                    else
                    {
                        MessageBox.Show("没有获取到学生信息!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                };
                // The clone drives the rows and later imports, while the original stays untouched
                // as the source for re-clones after each import or scan window.
                _studentResponse = _localStudentResponse.DeepClone();
                // Replaces all TK_Student rows; it sits outside the try below, so a database error
                // here ends LoadStudent through EndInvoke rather than through the log.
                SaveStudent(_localStudentResponse);

                try
                {
                    // Parses the downloaded template and sets the exam-name label; it must run
                    // before any import or scan uses `_paperJson`.
                    InitDownLoadedPaperData();
                    // Control.Invoke rethrows exceptions raised inside the delegate on this worker
                    // thread, so the catch below also covers row construction.
                    this.Invoke(new Action(() =>
                    {
                        //创建控件
                        var top = 0;
                        foreach (var school in _studentResponse.data.school)
                        {
                            Panel panelClassItem = new Panel();
                            panelClassItem.BackColor = Color.White;
                            // Panel, label and button names are "panel", "lbl", "btn" and
                            // "btnScan" plus the school name; RefreshStudentInfoControls finds
                            // controls by exactly these names, so both places must change
                            // together.
                            panelClassItem.Name = "panel" + school.school_name;
                            panelClassItem.Width = 661;
                            panelClassItem.Height = 45;
                            panelClassItem.Location = new Point(0, 46 * (top));
                            panelClassItem.Visible = true;

                            CheckBox txtClassName = new CheckBox();
                            // The TKSchool object rides in Tag; Chk_CheckedChanged and both button
                            // handlers read it back from the sender.
                            txtClassName.Tag = school;
                            txtClassName.Name = "chkSchool" + school.school_name;
                            txtClassName.Text = school.school_name;
                            txtClassName.AutoSize = true;
                            txtClassName.Location = new System.Drawing.Point(12, 14);
                            txtClassName.CheckedChanged += Chk_CheckedChanged;
                            panelClassItem.Controls.Add(txtClassName);

                            Label lblStudentCount = new Label();
                            // Initial label shows only the headcount; RefreshStudentInfoControls
                            // adds the matched-sheet count once statistics arrive.
                            lblStudentCount.Text = string.Format("(学生合计{0}人)", school.student.Count());
                            lblStudentCount.Name = "lbl" + school.school_name;
                            lblStudentCount.AutoSize = true;
                            lblStudentCount.Font = new Font("新宋体", 10.5F);
                            lblStudentCount.ForeColor = Color.Gray;
                            // Placed just right of the checkbox using the checkbox's width at
                            // creation time.
                            lblStudentCount.Location = new System.Drawing.Point(txtClassName.Location.X + txtClassName.Width, 14);
                            lblStudentCount.Visible = true;
                            panelClassItem.Controls.Add(lblStudentCount);

                            Button btnStrart = new Button();
                            btnStrart.Name = "btn" + school.school_name;
                            btnStrart.Text = "导入答卷";
                            btnStrart.BackColor = Color.DodgerBlue;
                            btnStrart.ForeColor = Color.White;
                            btnStrart.FlatStyle = FlatStyle.Flat;
                            btnStrart.Tag = school;
                            btnStrart.Width = 75;
                            btnStrart.Height = 27;
                            // Import button at x = 481 (561 - 80); the scan button at x = 571 is
                            // created hidden.
                            btnStrart.Location = new Point(561 - 80, 9);
                            btnStrart.Click += new EventHandler(btnOneImport_Click);
                            panelClassItem.Controls.Add(btnStrart);

                            Button btnScan = new Button();
                            btnScan.Name = "btnScan" + school.school_name;
                            btnScan.Text = "扫描答卷";
                            btnScan.BackColor = Color.DodgerBlue;
                            btnScan.ForeColor = Color.White;
                            btnScan.FlatStyle = FlatStyle.Flat;
                            btnScan.Visible = false;
                            btnScan.Tag = school;
                            btnScan.Width = 75;
                            btnScan.Height = 27;
                            btnScan.Location = new Point(561 + 10, 9);
                            btnScan.Click += new EventHandler(btnScan_Click);
                            panelClassItem.Controls.Add(btnScan);

                            panelContainClass.Controls.Add(panelClassItem);
                            top++;
                        }
                        // Starts the statistics request without a dialog; the rows are updated
                        // when it finishes.
                        InitLoadScanStatistic();
                    }));
                }
                catch (Exception ex)
                {
                    // Errors from template loading or row building are logged only; the form stays
                    // with whatever rows were added.
                    var errorMsg = string.Format("加载试卷信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace);
                    log.SystemErrorLog(errorMsg);
                }
            }
            else
            {
                // Covers a non-success HTTP status, an unparsed body, a non-zero code or missing
                // data; the log prefers the server's msg over the reason phrase.
                var errorMsg = "获取学生信息出错\r\n";
                errorMsg += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    errorMsg += "ApiPath: /" + url + "\r\n";
                }
                if (_localStudentResponse != null && !string.IsNullOrEmpty(_localStudentResponse.msg))
                {
                    errorMsg += "异常信息：" + _localStudentResponse.msg + "\r\n";
                }
                else
                {
                    errorMsg += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                log.SystemErrorLog(errorMsg);
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        MessageBox.Show("学生信息获取失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                }
                else
                {
                    MessageBox.Show("学生信息获取失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return;
            }
        }

        /// <summary>
        /// Keeps Arguments.Global_TK_School_Code as a duplicate-free list of checked school codes;
        /// the selected import and scan buttons require it to be non-empty and filter schools by
        /// it.
        /// </summary>
        private void Chk_CheckedChanged(object sender, EventArgs e)
        {
            var chk = sender as CheckBox;
            var school = chk.Tag as TKSchool;
            if (chk.Checked)
            {
                if (!Arguments.Global_TK_School_Code.Contains(school.school_code))
                {
                    Arguments.Global_TK_School_Code.Add(school.school_code);
                }
            }
            else
            {
                if (Arguments.Global_TK_School_Code.Contains(school.school_code))
                {
                    Arguments.Global_TK_School_Code.Remove(school.school_code);
                }
            }
        }

        /// <summary>
        /// Pool-thread callback for LoadStudent: it closes the dialog, shows the school list again,
        /// completes the call and then clears the cache folders.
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
                        p.Close();
                }
                panelContain.Visible = true;
            }));

            DataAsync caller = (DataAsync)iar.AsyncState;
            // EndInvoke rethrows anything LoadStudent let escape, such as a SaveStudent failure,
            // on this pool thread, where it is logged.
            try
            {
                caller.EndInvoke(iar);
            }
            catch (Exception ex)
            {
                log.SystemErrorLog(string.Format("获取学生信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace));
            }
            ClearFiles();
        }

        /// <summary>
        /// Empties the cache folders for the current exam name, the unupload folder and the
        /// exported answer images; any exception is swallowed so start-up continues.
        /// </summary>
        private void ClearFiles()
        {
            //清空缓存目录

            try
            {
                DeleteFiles(Application.StartupPath + "/TongKao/" + Arguments.Global_Paper_Name);
                DeleteFiles(Application.StartupPath + "/TongKao/unupload");
                DeleteFiles(Application.StartupPath + "/AnswerImagesExp/");
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Deletes only the files directly inside the folder, not subfolders; a missing folder is a
        /// no-op and a file that cannot be deleted is skipped.
        /// </summary>
        private void DeleteFiles(string dirPath)
        {
            if (Directory.Exists(dirPath))
            {
                DirectoryInfo di = new DirectoryInfo(dirPath);
                foreach (FileInfo fi in di.GetFiles())
                {
                    try
                    {
                        System.IO.File.Delete(fi.FullName);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// 初始化已下载试卷数据
        /// </summary>
        private void InitDownLoadedPaperData()
        {
            // The JSON file written by DownloadPaper is parsed here; on failure a message box is
            // shown and the exception is rethrown, so LoadStudent logs it and builds no rows.
            try
            {
                _paperJson = JsonService.LoadFormJsonFile<PaperForDetectQT>(Application.StartupPath + "/download/detect_json.json");
            }
            catch (Exception)
            {
                MessageBox.Show("检测Json错误!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw;
            }
            // When the template has no top-level MouldSize, the first sheet's size is used; an
            // empty or missing sheet list throws inside the try and leaves it null.
            if (_paperJson.MouldSize == null)
            {
                try
                {
                    _paperJson.MouldSize = _paperJson.Sheets[0].MouldSize;
                }
                catch (Exception)
                {

                }
            }
            // Called from LoadStudent on a worker, so the label is normally set through Invoke.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                    {
                        lblPaperName.Text = Arguments.Global_Paper_Name; ;
                    }));
            }
            else
            {
                lblPaperName.Text = Arguments.Global_Paper_Name;
            }
        }

        /// <summary>
        /// Per-school scan: it checks that the exam still exists and that a scanner is connected,
        /// records the row's school as the current school, then loads its students and opens the
        /// scanner window.
        /// </summary>
        private void btnScan_Click(object sender, EventArgs e)
        {
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (!CheckScanDataSources())
                return;

            var school = (sender as Button).Tag as TKSchool;
            // These globals select the school in SaveStudentForDetect and in the upload-status
            // refresh.
            Arguments.TK_School_Code = school.school_code;
            Arguments.TK_School_Name = school.school_name;

            BeginLoadDetectStudentToLocalDBScan();


        }

        /// <summary>
        /// Per-school import from a folder of images; unlike scanning it needs no scanner check.
        /// </summary>
        protected void btnOneImport_Click(object sender, EventArgs e)
        {
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var school = (sender as Button).Tag as TKSchool;
            Arguments.TK_School_Code = school.school_code;
            Arguments.TK_School_Name = school.school_name;

            BeginLoadDetectStudentToLocalDB();
        }

        /// <summary>
        /// SaveStudentForDetect marks the current school's students on a pool thread while the
        /// dialog blocks the UI; from a click handler InvokeRequired is false, so the else branch
        /// runs.
        /// </summary>
        private void BeginLoadDetectStudentToLocalDB()
        {
            DataAsync dataAsync = new DataAsync(SaveStudentForDetect);
            dataAsync.BeginInvoke(new AsyncCallback(EndLoadDetectStudentToLocalDB), dataAsync);

            if (this.InvokeRequired)
            {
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
            else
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
            }
        }

        /// <summary>
        /// Pool-thread callback: it closes the dialog, completes the save, then on the UI thread
        /// asks for a folder of .jpg images and opens ThirdPartSummaryScan with the template. When
        /// that window closes, the student copy is re-cloned and the statistics reload; cancelling
        /// the folder dialog stops there.
        /// </summary>
        private void EndLoadDetectStudentToLocalDB(IAsyncResult iar)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    if (p == null)
                    {
                        p = new Processing();
                    }
                    else
                    {
                        // The dialog's text is reset so the next Begin method starts from its
                        // default message.
                        p.DefaultText();
                        if (p.Visible)
                            p.Close();
                    }
                }));
            }
            else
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
            }

            DataAsync caller = (DataAsync)iar.AsyncState;
            // SaveStudentForDetect rethrows after logging, so a failed marking stops here with a
            // message.
            try
            {
                caller.EndInvoke(iar);
            }
            catch (Exception)
            {
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("保存学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    UtilityFunction.GCCollection();
                    FolderBrowserDialog fd = new FolderBrowserDialog();
                    if (fd.ShowDialog() == DialogResult.OK)
                    {
                        DirectoryInfo dirInfo = new DirectoryInfo(fd.SelectedPath);
                        // Only top-level *.jpg files count; a folder with only subfolders or other
                        // formats is rejected.
                        if (dirInfo.GetFiles("*.jpg").Length > 0)
                        {

                            // Two parallel lists of question numbers and system numbers for every
                            // objective except OtherSubject, in sheet order; e.g. Q1 choice, Q2
                            // OtherSubject, Q3 choice gives quNos [Q1, Q3] and the matching two
                            // SystemNo values.
                            var quNos = new List<string>();
                            var sysNos = new List<string>();
                            foreach (var sheet in _paperJson.Sheets)
                            {
                                foreach (ThirdSheetObjective objective in sheet.Objectives.Where(x => x.QusetionType != (int)QusetionType.OtherSubject))
                                {
                                    quNos.Add(objective.QuestionNo);
                                    sysNos.Add(objective.SystemNo);
                                }
                            }

                            // The window gets the folder, exam name, the template re-serialized to
                            // JSON, the sheet count, the two lists, `_scanTime`, true and the
                            // state of the hidden Update checkbox.
                            var window = new ThirdPartSummaryScan(fd.SelectedPath, Arguments.Global_Paper_Name, JsonService.CovertToJson(_paperJson), _paperJson.Sheets.Count, quNos, sysNos, _scanTime, true, chkUpdate.Checked);
                            window.ShowDialog(this);
                            window.Dispose();
                            UtilityFunction.GCCollection();

                            // Re-cloning discards anything done to the working copy while the
                            // window was open.
                            _studentResponse = _localStudentResponse.DeepClone();
                            panelContain.Visible = true;
                            // Runs inside the UI-thread delegate, so BeginLoadScanStatistic takes
                            // its direct branch and blocks in the dialog until the statistics
                            // arrive.
                            BeginLoadScanStatistic();
                        }
                        else
                        {
                            MessageBox.Show("该文件夹下没有图片!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                }));
            }
            else
            {
                UtilityFunction.GCCollection();
                FolderBrowserDialog fd = new FolderBrowserDialog();
                if (fd.ShowDialog() == DialogResult.OK)
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(fd.SelectedPath);
                    if (dirInfo.GetFiles("*.jpg").Length > 0)
                    {
                        var quNos = new List<string>();
                        var sysNos = new List<string>();
                        foreach (var sheet in _paperJson.Sheets)
                        {
                            //去掉问答题
                            foreach (ThirdSheetObjective objective in sheet.Objectives.Where(x => x.QusetionType != (int)QusetionType.OtherSubject))
                            {
                                quNos.Add(objective.QuestionNo);
                                sysNos.Add(objective.SystemNo);
                            }
                        }

                        var window = new ThirdPartSummaryScan(fd.SelectedPath, Arguments.Global_Paper_Name, JsonService.CovertToJson(_paperJson), _paperJson.Sheets.Count, quNos, sysNos, _scanTime, true, chkUpdate.Checked);
                        window.ShowDialog(this);
                        window.Dispose();
                        UtilityFunction.GCCollection();

                        _studentResponse = _localStudentResponse.DeepClone();
                        panelContain.Visible = true;
                        BeginLoadScanStatistic();
                    }
                    else
                    {
                        MessageBox.Show("该文件夹下没有图片!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Same as the import path but with a scanner window at the end; the save step and its
        /// cache check are identical.
        /// </summary>
        private void BeginLoadDetectStudentToLocalDBScan()
        {
            DataAsync dataAsync = new DataAsync(SaveStudentForDetect);
            dataAsync.BeginInvoke(new AsyncCallback(EndLoadDetectStudentToLocalDBScan), dataAsync);

            if (this.InvokeRequired)
            {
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
            else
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
            }
        }

        /// <summary>
        /// Pool-thread callback: it closes the dialog, completes the save, then opens
        /// ThirdPartSummaryScanDetect, which takes no folder and receives 1 where the import window
        /// receives `_scanTime`, and finally refreshes the statistics.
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
                        p.Close();
                }
            }));

            DataAsync caller = (DataAsync)iar.AsyncState;
            // Any exception left in the save step would rethrow here, before the scanner window
            // opens.
            try
            {
                caller.EndInvoke(iar);
            }
            catch (Exception)
            {
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("保存学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    UtilityFunction.GCCollection();

                    // Same objective filtering as the import path: OtherSubject questions are left
                    // out of both lists.
                    var quNos = new List<string>();
                    var sysNos = new List<string>();
                    foreach (var sheet in _paperJson.Sheets)
                    {
                        //去掉问答题
                        foreach (ThirdSheetObjective objective in sheet.Objectives.Where(x => x.QusetionType != (int)QusetionType.OtherSubject))
                        {
                            quNos.Add(objective.QuestionNo);
                            sysNos.Add(objective.SystemNo);
                        }
                    }

                    // The scan window gets the same template JSON, sheet count and question lists
                    // as the import window.
                    var window = new ThirdPartSummaryScanDetect(Arguments.Global_Paper_Name, JsonService.CovertToJson(_paperJson), _paperJson.Sheets.Count, quNos, sysNos, 1, true, chkUpdate.Checked);
                    window.ShowDialog(this);
                    window.Dispose();
                    
                    UtilityFunction.GCCollection();

                    _studentResponse = _localStudentResponse.DeepClone();
                    BeginLoadScanStatistic();
                }));
            }
            else
            {
                UtilityFunction.GCCollection();

                var quNos = new List<string>();
                var sysNos = new List<string>();
                foreach (var sheet in _paperJson.Sheets)
                {
                    //去掉问答题
                    foreach (ThirdSheetObjective objective in sheet.Objectives.Where(x => x.QusetionType != (int)QusetionType.OtherSubject))
                    {
                        quNos.Add(objective.QuestionNo);
                        sysNos.Add(objective.SystemNo);
                    }
                }

                var window = new ThirdPartSummaryScanDetect(Arguments.Global_Paper_Name, JsonService.CovertToJson(_paperJson), _paperJson.Sheets.Count, quNos, sysNos, 1, true, chkUpdate.Checked);
                window.ShowDialog(this);                
                window.Dispose();
                UtilityFunction.GCCollection();

                _studentResponse = _localStudentResponse.DeepClone();
                BeginLoadScanStatistic();
            }
        }

        /// <summary>
        /// 保存学生信息
        /// </summary>
        private void SaveStudentForDetect()
        {
            // Marks the current school's students as imported. Choosing the same school again
            // skips everything and keeps existing answer data; choosing another school wipes the
            // answer tables first. E.g. A then A does nothing the second time, A then B clears A's
            // results.
            _allStudentLoaded = false;

            if (_oneSchoolCodeLoaded == Arguments.TK_School_Code)
                return;//如果已导入该学校，直接返回

            // Wipes all answer tables and every import mark before marking the new school.
            RemoveStudentInfo();   //删除当前已有的试卷答案数据

            var school = new TKSchool();
            // FirstOrDefault gives null when the code is not in the list; SaveImportStudent then
            // throws, the exception is logged and rethrown and `_oneSchoolCodeLoaded` is cleared.
            school = _studentResponse.data.school.FirstOrDefault(o => o.school_code == Arguments.TK_School_Code);
            try
            {
                SaveImportStudent(school);
                // Recorded only after the marking succeeded, so a failed attempt is retried on the
                // next click.
                _oneSchoolCodeLoaded = Arguments.TK_School_Code;
            }
            catch (Exception ex)
            {
                var errorMsg = string.Format("保存学生信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace);
                log.SystemErrorLog(errorMsg);
                _oneSchoolCodeLoaded = "";
                throw;
            }
        }

        /// <summary>
        /// 移除当前已有的试卷答案数据
        /// </summary>
        private void RemoveStudentInfo()
        {
            // Deletes every row of the four answer tables and clears each import mark; the
            // TK_Student rows themselves stay.
            var tableNames = new string[] { "StudentScore", "StudentAnswerPaper", "AnswerPaper", "ExceptionPaper" };
            for (int i = 0; i < tableNames.Length; i++)
            {
                var sql = string.Format("DELETE FROM {0}", tableNames[i]);
                SqliteHelper.ExecuteNonQuery(sql, null);
            }
            SqliteHelper.ExecuteNonQuery("Update TK_Student set import='' Where import='1' ", null);
        }

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        private static string EscapeSql(object value)
        {
            // Doubles single quotes so a value can sit inside a '...' SQL literal, e.g. O'Neil
            // becomes O''Neil; null stays null and string.Format then writes it as empty text.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 保存本地数据库
        /// </summary>
        /// <param name="response"></param>
        private void SaveStudent(TKStudentResponse response)
        {
            // Replaces TK_Student completely. StudentId runs 1..N across all schools in response
            // order: 3 students in the first school get 1–3, 2 in the next get 4–5, and the
            // counter ends at 5.
            SqliteHelper.ExecuteNonQuery("DELETE FROM TK_Student", null);
            _totalStudentCount = 0;
            List<string> sqlList = new List<string>();
            // Text fields are quoted and escaped; StudentId and SId are inserted as bare numbers.
            string sql = "insert into TK_Student(StudentId,SchoolCode,SchoolName,ExamNumber,StudentName,SId) values({0},'{1}','{2}','{3}','{4}',{5})";
            for (int i = 0; i < response.data.school.Count; i++)
            {
                var school = response.data.school[i];
                var students = school.student;
                for (int j = 0; j < students.Count; j++)
                {
                    var student = students[j];
                    // SId stores the platform's student_id, which the import updates and the
                    // upload-status refresh use to find rows.
                    sqlList.Add(string.Format(sql, j + 1 + _totalStudentCount, EscapeSql(school.school_code), EscapeSql(school.school_name), EscapeSql(student.exam_number), EscapeSql(student.student_name), student.student_id));
                }
                _totalStudentCount += students.Count;
            }
            // All inserts go to SqliteHelper.ExecuteSqlTran as one batch.
            SqliteHelper.ExecuteSqlTran(sqlList);
        }

        /// <summary>
        /// 按学校导入学生信息
        /// </summary>
        /// <param name="response"></param>
        private void SaveImportStudent(TKSchool response)
        {
            // Sets import='1' on each student of one school by platform id, makes the counter that
            // school's headcount, then refreshes upload status for that school's code only.
            var students = response.student;
            string sql = "Update TK_Student set import='1' Where SId={0}";
            List<string> sqlList = new List<string>();
            for (int j = 0; j < students.Count; j++)
            {
                var student = students[j];
                sqlList.Add(string.Format(sql, student.student_id));
            }
            // An empty student list sends an empty batch and no rows change.
            SqliteHelper.ExecuteSqlTran(sqlList);
            _totalStudentCount = students.Count; ;
            RefreshStudentUploadStatus(Arguments.TK_School_Code);
        }

        /// <summary>
        /// 自定义导入学生信息
        /// </summary>
        /// <param name="schools"></param>
        private void SaveSelectStudent(List<TKSchool> schools)
        {
            // Marks all students of the given schools and sums their counts, e.g. 40 + 35 = 75;
            // the upload-status refresh gets the checked codes joined by commas, such as
            // "S01,S02".
            _totalStudentCount = 0;
            string sql = "Update TK_Student set import='1' Where SId={0}";
            List<string> sqlList = new List<string>();
            foreach (var school in schools)
            {
                var students = school.student;
                for (int j = 0; j < students.Count; j++)
                {
                    var student = students[j];
                    sqlList.Add(string.Format(sql, student.student_id));
                }
                _totalStudentCount += students.Count;
            }
            SqliteHelper.ExecuteSqlTran(sqlList);
            RefreshStudentUploadStatus(string.Join(",", Arguments.Global_TK_School_Code));
        }

        /// <summary>
        /// 导入所有学生信息
        /// </summary>
        private void SaveAllStudent()
        {
            // Marks every student of every school; the empty filter passed to
            // RefreshStudentUploadStatus requests statuses for the whole exam.
            _totalStudentCount = 0;
            string sql = "Update TK_Student set import='1' Where SId={0}";
            List<string> sqlList = new List<string>();
            foreach (var school in _studentResponse.data.school)
            {
                var students = school.student;
                for (int j = 0; j < students.Count; j++)
                {
                    var student = students[j];
                    sqlList.Add(string.Format(sql, student.student_id));
                }
                _totalStudentCount += students.Count;
            }
            SqliteHelper.ExecuteSqlTran(sqlList);
            RefreshStudentUploadStatus("");
        }

        /// <summary>
        /// 启动时加载完整信息
        /// </summary>
        private void InitLoadScanStatistic()
        {
            // Start-up variant: fetches statistics on a pool thread with no progress dialog,
            // because the student-load dialog is already being closed.
            DataAsync dataAsync = new DataAsync(GetScanStatistic);
            dataAsync.BeginInvoke(new AsyncCallback(InitEndLoadScanStatistic), dataAsync);
        }

        private void InitEndLoadScanStatistic(IAsyncResult iar)
        {
            // Completes the call and logs any exception; GetScanStatistic updates the rows itself.
            DataAsync caller = (DataAsync)iar.AsyncState;
            try
            {
                caller.EndInvoke(iar);
            }
            catch (Exception ex)
            {
                log.SystemErrorLog(string.Format("获取试卷扫描信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// 开始更新信息
        /// </summary>
        private void BeginLoadScanStatistic()
        {
            // Fetches statistics on a pool thread while the dialog blocks the UI;
            // EndLoadScanStatistic closes it.
            DataAsync dataAsync = new DataAsync(GetScanStatistic);
            dataAsync.BeginInvoke(new AsyncCallback(EndLoadScanStatistic), dataAsync);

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

        private void EndLoadScanStatistic(IAsyncResult iar)
        {
            // Pool-thread callback: the dialog is closed through Invoke, which ends the modal loop
            // in BeginLoadScanStatistic.
            if (this.InvokeRequired)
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
            }
            else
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
            }

            DataAsync caller = (DataAsync)iar.AsyncState;
            try
            {
                caller.EndInvoke(iar);
            }
            catch (Exception ex)
            {
                log.SystemErrorLog(string.Format("获取试卷扫描信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// 加载扫描统计结果
        /// </summary>
        private void GetScanStatistic()
        {
            // Runs on a pool thread; on success RefreshStudentInfoControls marshals itself to the
            // UI thread, on failure the error is logged and the rows keep their previous text.
            var url = string.Format("v1/marking/scan/{0}", Arguments.Global_Test);
            HttpResponseMessage response;
            if (Arguments.Global_Route)
            {
                lock (_routeLock)
                {
                    _client.SetupPlatformHeader(_client, "k12url", url);
                    response = _client.GetAsync("").Result;
                }
            }
            else
            {
                response = _client.GetAsync("/" + url).Result;
            }
            var result = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
            TKScanSchoolStatistics _studentScanStatistics = result != null ? JsonConvert.DeserializeObject<TKScanSchoolStatistics>(result) : null;
            if (_studentScanStatistics != null && _studentScanStatistics.code == 0 && _studentScanStatistics.data != null)
            {
                RefreshStudentInfoControls(_studentScanStatistics);
            }
            else
            {
                var errorMsg = "获取试卷扫描信息出错\r\n";
                errorMsg += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    errorMsg += "ApiPath: /" + url + "\r\n";
                }
                if (_studentScanStatistics != null && !string.IsNullOrEmpty(_studentScanStatistics.msg))
                {
                    errorMsg += "异常信息：" + _studentScanStatistics.msg + "\r\n";
                }
                else
                {
                    errorMsg += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                log.SystemErrorLog(errorMsg);
            }
        }

        /// <summary>
        /// Whole-exam scan: it checks the exam and the scanner, then marks every student and opens
        /// the scanner window; the button is hidden from the constructor on.
        /// </summary>
        private void btnScanAll_Click(object sender, EventArgs e)
        {
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (!CheckScanDataSources())
                return;

            BeginLoadDetectAllStudentToLocalDBScan();
        }

        /// <summary>
        /// 保存所有学生信息
        /// </summary>
        private void SaveAllStudentForDetect()
        {
            // Clears the single-school cache, then skips all work if every student is already
            // marked; otherwise it wipes the answer tables and marks all schools.
            _oneSchoolCodeLoaded = "";
            if (_allStudentLoaded)
                return;//如果已导入，直接返回

            RemoveStudentInfo();   //删除当前已有的试卷答案数据
            try
            {
                SaveAllStudent();
                // Set only on success, so after a failure the next click repeats the full marking.
                _allStudentLoaded = true;
            }
            catch (Exception ex)
            {
                var errorMsg = string.Format("保存学生信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace);
                log.SystemErrorLog(errorMsg);
                throw;
            }
        }

        private void BeginLoadDetectAllStudentToLocalDBScan()
        {
            // SaveAllStudentForDetect runs on a pool thread and
            // EndLoadDetectAllStudentToLocalDBScan follows with the scanner window.
            DataAsync dataAsync = new DataAsync(SaveAllStudentForDetect);
            dataAsync.BeginInvoke(new AsyncCallback(EndLoadDetectAllStudentToLocalDBScan), dataAsync);

            if (this.InvokeRequired)
            {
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
            else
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
            }
        }

        /// <summary>
        /// Closes the dialog, completes the save, then opens the scanner window for all schools and
        /// refreshes statistics afterwards.
        /// </summary>
        private void EndLoadDetectAllStudentToLocalDBScan(IAsyncResult iar)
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

            DataAsync caller = (DataAsync)iar.AsyncState;
            try
            {
                caller.EndInvoke(iar);
            }
            catch (Exception)
            {
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("保存学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    UtilityFunction.GCCollection();

                    var quNos = new List<string>();
                    var sysNos = new List<string>();
                    foreach (var sheet in _paperJson.Sheets)
                    {
                        //去掉问答题
                        foreach (ThirdSheetObjective objective in sheet.Objectives.Where(x => x.QusetionType != (int)QusetionType.OtherSubject))
                        {
                            quNos.Add(objective.QuestionNo);
                            sysNos.Add(objective.SystemNo);
                        }
                    }

                    // As in the single-school scan path, the window receives 1 in the position
                    // where import windows receive `_scanTime`.
                    var window = new ThirdPartSummaryScanDetect(Arguments.Global_Paper_Name, JsonService.CovertToJson(_paperJson), _paperJson.Sheets.Count, quNos, sysNos, 1, true, chkUpdate.Checked);
                    window.ShowDialog(this);                   
                    window.Dispose();
                    UtilityFunction.GCCollection();

                    _studentResponse = _localStudentResponse.DeepClone();
                    BeginLoadScanStatistic();
                }));
            }
            else
            {
                UtilityFunction.GCCollection();

                var quNos = new List<string>();
                var sysNos = new List<string>();
                foreach (var sheet in _paperJson.Sheets)
                {
                    //去掉问答题
                    foreach (ThirdSheetObjective objective in sheet.Objectives.Where(x => x.QusetionType != (int)QusetionType.OtherSubject))
                    {
                        quNos.Add(objective.QuestionNo);
                        sysNos.Add(objective.SystemNo);
                    }
                }

                var window = new ThirdPartSummaryScanDetect(Arguments.Global_Paper_Name, JsonService.CovertToJson(_paperJson), _paperJson.Sheets.Count, quNos, sysNos, 1, true, chkUpdate.Checked);
                window.ShowDialog(this);               
                window.Dispose();
                UtilityFunction.GCCollection();

                _studentResponse = _localStudentResponse.DeepClone();
                BeginLoadScanStatistic();
            }
        }

        private void BeginLoadDetectAllStudentToLocalDBImport()
        {
            // Whole-exam import: SaveAllStudentForDetect on a pool thread, then the folder prompt
            // and import window in EndLoadDetectAllStudentToLocalDBImport.
            DataAsync dataAsync = new DataAsync(SaveAllStudentForDetect);
            dataAsync.BeginInvoke(new AsyncCallback(EndLoadDetectAllStudentToLocalDBImport), dataAsync);

            if (this.InvokeRequired)
            {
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
            else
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
            }
        }

        /// <summary>
        /// Same completion as the single-school import: close the dialog, ask for a folder of .jpg
        /// files, open ThirdPartSummaryScan, then re-clone and refresh statistics.
        /// </summary>
        private void EndLoadDetectAllStudentToLocalDBImport(IAsyncResult iar)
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

            DataAsync caller = (DataAsync)iar.AsyncState;
            try
            {
                caller.EndInvoke(iar);
            }
            catch (Exception)
            {
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("保存学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    UtilityFunction.GCCollection();
                    FolderBrowserDialog fd = new FolderBrowserDialog();
                    if (fd.ShowDialog() == DialogResult.OK)
                    {
                        DirectoryInfo dirInfo = new DirectoryInfo(fd.SelectedPath);
                        // An empty folder shows an error and nothing else happens; the student
                        // marks written by the save step stay in place.
                        if (dirInfo.GetFiles("*.jpg").Length > 0)
                        {
                            var quNos = new List<string>();
                            var sysNos = new List<string>();
                            foreach (var sheet in _paperJson.Sheets)
                            {
                                foreach (ThirdSheetObjective objective in sheet.Objectives.Where(x => x.QusetionType != (int)QusetionType.OtherSubject))
                                {
                                    quNos.Add(objective.QuestionNo);
                                    sysNos.Add(objective.SystemNo);
                                }
                            }

                            var window = new ThirdPartSummaryScan(fd.SelectedPath, Arguments.Global_Paper_Name, JsonService.CovertToJson(_paperJson), _paperJson.Sheets.Count, quNos, sysNos, _scanTime, true, chkUpdate.Checked);
                            window.ShowDialog(this);
                            window.Dispose();
                            UtilityFunction.GCCollection();

                            _studentResponse = _localStudentResponse.DeepClone();
                            panelContain.Visible = true;
                            BeginLoadScanStatistic();
                        }
                        else
                        {
                            MessageBox.Show("该文件夹下没有图片!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                }));
            }
            else
            {
                UtilityFunction.GCCollection();
                FolderBrowserDialog fd = new FolderBrowserDialog();
                if (fd.ShowDialog() == DialogResult.OK)
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(fd.SelectedPath);
                    if (dirInfo.GetFiles("*.jpg").Length > 0)
                    {
                        var quNos = new List<string>();
                        var sysNos = new List<string>();
                        foreach (var sheet in _paperJson.Sheets)
                        {
                            //去掉问答题
                            foreach (ThirdSheetObjective objective in sheet.Objectives.Where(x => x.QusetionType != (int)QusetionType.OtherSubject))
                            {
                                quNos.Add(objective.QuestionNo);
                                sysNos.Add(objective.SystemNo);
                            }
                        }

                        var window = new ThirdPartSummaryScan(fd.SelectedPath, Arguments.Global_Paper_Name, JsonService.CovertToJson(_paperJson), _paperJson.Sheets.Count, quNos, sysNos, _scanTime, true, chkUpdate.Checked);
                        window.ShowDialog(this);
                        window.Dispose();
                        UtilityFunction.GCCollection();

                        _studentResponse = _localStudentResponse.DeepClone();
                        panelContain.Visible = true;
                        BeginLoadScanStatistic();
                    }
                    else
                    {
                        MessageBox.Show("该文件夹下没有图片!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Whatever way the form is closed, the caller of ShowDialog receives DialogResult.OK.
        /// </summary>
        private void ThirdPartStep1_FormClosing(object sender, FormClosingEventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void bntImport_Click(object sender, EventArgs e)
        {
            // The exam check runs first; the button is made invisible in the designer.
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            BeginLoadDetectAllStudentToLocalDBImport();
        }

        /// <summary>
        /// 选择导入学校
        /// </summary>
        private void btnSelectImport_Click(object sender, EventArgs e)
        {
            // Import for the checked schools: it checks the exam, requires at least one checked
            // school, clears the single-school globals, then marks and imports.
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (Arguments.Global_TK_School_Code.Count == 0)
            {
                MessageBox.Show("请选择要导入的学校!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // With the current school cleared, SaveSelectStudentForDetect stores an empty
            // single-school code, so the next per-school click always re-marks.
            Arguments.TK_School_Code = "";
            Arguments.TK_School_Name = "";

            BeginLoadDetectSelectStudentToLocalDB();
        }

        /// <summary>
        /// 选择扫描学校
        /// </summary>
        private void btnSelectScan_Click(object sender, EventArgs e)
        {
            // Scan for the checked schools; like the other scan buttons it also requires a
            // connected scanner before clearing the single-school globals.
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (Arguments.Global_TK_School_Code.Count == 0)
            {
                MessageBox.Show("请选择要导入的学校!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (!CheckScanDataSources())
                return;

            Arguments.TK_School_Code = "";
            Arguments.TK_School_Name = "";

            BeginLoadDetectSelectStudentToLocalDBScan();
        }

        /// <summary>
        /// 保存选中学校学生信息
        /// </summary>
        private void SaveSelectStudentForDetect()
        {
            // Unlike the single and all-school saves there is no skip check: both cache flags are
            // reset and the answer tables are wiped on every call.
            _allStudentLoaded = false;    //是否所有学生都已经导入
            _oneSchoolCodeLoaded = "";  //已导入单个学校学生的SchoolCode

            RemoveStudentInfo();   //删除当前已有的试卷答案数据

            // Schools are taken from the working copy in its order, filtered by the checked codes;
            // an unknown code simply matches nothing.
            var schools = _studentResponse.data.school.Where(o => Arguments.Global_TK_School_Code.Contains(o.school_code)).ToList();

            try
            {
                SaveSelectStudent(schools);
                // Callers set TK_School_Code to "" first, so this stores an empty code and no
                // single-school skip can follow.
                _oneSchoolCodeLoaded = Arguments.TK_School_Code;
            }
            catch (Exception ex)
            {
                var errorMsg = string.Format("保存学生信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace);
                log.SystemErrorLog(errorMsg);
                throw;
            }
        }

        private void BeginLoadDetectSelectStudentToLocalDB()
        {
            // SaveSelectStudentForDetect runs on a pool thread and the folder prompt follows in
            // EndLoadDetectSelectStudentToLocalDB.
            DataAsync dataAsync = new DataAsync(SaveSelectStudentForDetect);
            dataAsync.BeginInvoke(new AsyncCallback(EndLoadDetectSelectStudentToLocalDB), dataAsync);

            if (this.InvokeRequired)
            {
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
            else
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
            }
        }

        /// <summary>
        /// Same completion as the other imports, except the students marked are those of the
        /// checked schools.
        /// </summary>
        private void EndLoadDetectSelectStudentToLocalDB(IAsyncResult iar)
        {
            if (this.InvokeRequired)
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
            }
            else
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
            }

            DataAsync caller = (DataAsync)iar.AsyncState;
            try
            {
                caller.EndInvoke(iar);
            }
            catch (Exception)
            {
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("保存学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    UtilityFunction.GCCollection();
                    FolderBrowserDialog fd = new FolderBrowserDialog();
                    if (fd.ShowDialog() == DialogResult.OK)
                    {
                        DirectoryInfo dirInfo = new DirectoryInfo(fd.SelectedPath);
                        if (dirInfo.GetFiles("*.jpg").Length > 0)
                        {
                            var quNos = new List<string>();
                            var sysNos = new List<string>();
                            foreach (var sheet in _paperJson.Sheets)
                            {
                                foreach (ThirdSheetObjective objective in sheet.Objectives.Where(x => x.QusetionType != (int)QusetionType.OtherSubject))
                                {
                                    quNos.Add(objective.QuestionNo);
                                    sysNos.Add(objective.SystemNo);
                                }
                            }

                            var window = new ThirdPartSummaryScan(fd.SelectedPath, Arguments.Global_Paper_Name, JsonService.CovertToJson(_paperJson), _paperJson.Sheets.Count, quNos, sysNos, _scanTime, true, chkUpdate.Checked);
                            window.ShowDialog(this);
                            window.Dispose();
                            UtilityFunction.GCCollection();

                            _studentResponse = _localStudentResponse.DeepClone();
                            panelContain.Visible = true;
                            BeginLoadScanStatistic();
                        }
                        else
                        {
                            MessageBox.Show("该文件夹下没有图片!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                }));
            }
            else
            {
                UtilityFunction.GCCollection();
                FolderBrowserDialog fd = new FolderBrowserDialog();
                if (fd.ShowDialog() == DialogResult.OK)
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(fd.SelectedPath);
                    if (dirInfo.GetFiles("*.jpg").Length > 0)
                    {
                        var quNos = new List<string>();
                        var sysNos = new List<string>();
                        foreach (var sheet in _paperJson.Sheets)
                        {
                            //去掉问答题
                            foreach (ThirdSheetObjective objective in sheet.Objectives.Where(x => x.QusetionType != (int)QusetionType.OtherSubject))
                            {
                                quNos.Add(objective.QuestionNo);
                                sysNos.Add(objective.SystemNo);
                            }
                        }

                        var window = new ThirdPartSummaryScan(fd.SelectedPath, Arguments.Global_Paper_Name, JsonService.CovertToJson(_paperJson), _paperJson.Sheets.Count, quNos, sysNos, _scanTime, true, chkUpdate.Checked);
                        window.ShowDialog(this);
                        window.Dispose();
                        UtilityFunction.GCCollection();

                        _studentResponse = _localStudentResponse.DeepClone();
                        panelContain.Visible = true;
                        BeginLoadScanStatistic();
                    }
                    else
                    {
                        MessageBox.Show("该文件夹下没有图片!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }
        }

        private void BeginLoadDetectSelectStudentToLocalDBScan()
        {
            // SaveSelectStudentForDetect on a pool thread, then the scanner window in
            // EndLoadDetectSelectStudentToLocalDBScan.
            DataAsync dataAsync = new DataAsync(SaveSelectStudentForDetect);
            dataAsync.BeginInvoke(new AsyncCallback(EndLoadDetectSelectStudentToLocalDBScan), dataAsync);

            if (this.InvokeRequired)
            {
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
            else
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
            }
        }

        /// <summary>
        /// Same completion as the other scans, for the checked schools.
        /// </summary>
        private void EndLoadDetectSelectStudentToLocalDBScan(IAsyncResult iar)
        {
            if (this.InvokeRequired)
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
            }
            else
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
            }

            DataAsync caller = (DataAsync)iar.AsyncState;
            try
            {
                caller.EndInvoke(iar);
            }
            catch (Exception)
            {
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("保存学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    UtilityFunction.GCCollection();

                    var quNos = new List<string>();
                    var sysNos = new List<string>();
                    foreach (var sheet in _paperJson.Sheets)
                    {
                        //去掉问答题
                        foreach (ThirdSheetObjective objective in sheet.Objectives.Where(x => x.QusetionType != (int)QusetionType.OtherSubject))
                        {
                            quNos.Add(objective.QuestionNo);
                            sysNos.Add(objective.SystemNo);
                        }
                    }

                    var window = new ThirdPartSummaryScanDetect(Arguments.Global_Paper_Name, JsonService.CovertToJson(_paperJson), _paperJson.Sheets.Count, quNos, sysNos, 1, true, chkUpdate.Checked);
                    window.ShowDialog(this);
                    window.Dispose();
                    
                    UtilityFunction.GCCollection();

                    _studentResponse = _localStudentResponse.DeepClone();
                    BeginLoadScanStatistic();
                }));
            }
            else
            {
                UtilityFunction.GCCollection();

                var quNos = new List<string>();
                var sysNos = new List<string>();
                foreach (var sheet in _paperJson.Sheets)
                {
                    //去掉问答题
                    foreach (ThirdSheetObjective objective in sheet.Objectives.Where(x => x.QusetionType != (int)QusetionType.OtherSubject))
                    {
                        quNos.Add(objective.QuestionNo);
                        sysNos.Add(objective.SystemNo);
                    }
                }

                var window = new ThirdPartSummaryScanDetect(Arguments.Global_Paper_Name, JsonService.CovertToJson(_paperJson), _paperJson.Sheets.Count, quNos, sysNos, 1, true, chkUpdate.Checked);
                window.ShowDialog(this);
                window.Dispose();
                
                UtilityFunction.GCCollection();

                _studentResponse = _localStudentResponse.DeepClone();
                BeginLoadScanStatistic();
            }
        }

        //刷新控件信息
        private void RefreshStudentInfoControls(TKScanSchoolStatistics statistics)
        {
            // Called from GetScanStatistic on a pool thread, so the Invoke branch normally runs.
            // Each school in the statistics is matched to its row by name, and a row is updated
            // only when exactly one panel, label or button matches. Schools without a row are
            // skipped.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    foreach (var school in statistics.data.list)
                    {
                        Control[] controls = panelContainClass.Controls.Find("panel" + school.school_name, true);
                        if (controls.Length == 1)
                        {
                            var panelClass = (Panel)controls[0];
                            Control[] labels = panelClass.Controls.Find("lbl" + school.school_name, true);
                            Control[] btns = panelClass.Controls.Find("btn" + school.school_name, true);
                            Control[] btnScans = panelClass.Controls.Find("btnScan" + school.school_name, true);
                            if (labels.Length == 1)
                            {
                                var lbl = (Label)labels[0];
                                // With no matched sheets the label shows only the headcount;
                                // otherwise both counts, e.g. 40 students with 38 matched.
                                if (school.upload_count == 0)
                                    lbl.Text = string.Format("(学生合计{0}人)", school.student_count);
                                else
                                    lbl.Text = string.Format("(学生合计{0}人，成功匹配试卷{1}份)", school.student_count, school.upload_count);
                            }
                            if (btns.Length == 1)
                            {
                                var btn = (Button)btns[0];
                                // Equal counts switch the button to the re-import style, e.g. 40
                                // of 40; 38 of 40 keeps the blue import style. A school with 0
                                // students and 0 matches also counts as complete.
                                if (school.student_count == school.upload_count)
                                {
                                    btn.Text = "重新导入";
                                    btn.BackColor = Color.White;
                                    btn.ForeColor = Color.Black;
                                }
                                else
                                {
                                    btn.Text = "导入答卷";
                                    btn.BackColor = Color.DodgerBlue;
                                    btn.ForeColor = Color.White;
                                }
                            }
                            if (btnScans.Length == 1)
                            {
                                var btn = (Button)btnScans[0];
                                // The hidden scan button follows the same equal-count rule,
                                // switching to its re-scan text and colours.
                                if (school.student_count == school.upload_count)
                                {
                                    btn.Text = "重新扫描";
                                    btn.BackColor = Color.White;
                                    btn.ForeColor = Color.Black;
                                }
                                else
                                {
                                    btn.Text = "扫描答卷";
                                    btn.BackColor = Color.DodgerBlue;
                                    btn.ForeColor = Color.White;
                                }
                            }
                        }
                    }
                }));
            }
            else
            {
                // Direct-call branch with the same matching and styling rules as above.
                foreach (var school in statistics.data.list)
                {
                    Control[] controls = panelContainClass.Controls.Find("panel" + school.school_name, true);
                    if (controls.Length == 1)
                    {
                        var panelClass = (Panel)controls[0];
                        Control[] labels = panelClass.Controls.Find("lbl" + school.school_name, true);
                        Control[] btns = panelClass.Controls.Find("btn" + school.school_name, true);
                        Control[] btnScans = panelClass.Controls.Find("btnScan" + school.school_name, true);
                        if (labels.Length == 1)
                        {
                            var lbl = (Label)labels[0];
                            if (school.upload_count == 0)
                                lbl.Text = string.Format("(学生合计{0}人)", school.student_count);
                            else
                                lbl.Text = string.Format("(学生合计{0}人，成功匹配试卷{1}份)", school.student_count, school.upload_count);
                        }
                        if (btns.Length == 1)
                        {
                            var btn = (Button)btns[0];
                            if (school.student_count == school.upload_count)
                            {
                                btn.Text = "重新导入";
                                btn.BackColor = Color.White;
                                btn.ForeColor = Color.Black;
                            }
                            else
                            {
                                btn.Text = "导入答卷";
                                btn.BackColor = Color.DodgerBlue;
                                btn.ForeColor = Color.White;
                            }
                        }
                        if (btnScans.Length == 1)
                        {
                            var btn = (Button)btnScans[0];
                            if (school.student_count == school.upload_count)
                            {
                                btn.Text = "重新扫描";
                                btn.BackColor = Color.White;
                                btn.ForeColor = Color.Black;
                            }
                            else
                            {
                                btn.Text = "扫描答卷";
                                btn.BackColor = Color.DodgerBlue;
                                btn.ForeColor = Color.White;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 刷新已扫描过的学生
        /// </summary>
        private void RefreshStudentUploadStatus(string school_codes)
        {
            // Asks the platform which students already have uploads, for the whole exam or for the
            // comma-separated school codes, and mirrors that into TK_Student.InServer.
            var url = string.Format("v1/marking/student_info_list?exam_id={0}", Arguments.Global_Test);
            if (!string.IsNullOrEmpty(school_codes))
                url = url + "&school_codes=" + school_codes;
            HttpResponseMessage response;
            if (Arguments.Global_Route)
            {
                lock (_routeLock)
                {
                    _client.SetupPlatformHeader(_client, "k12url", url);
                    response = _client.GetAsync("").Result;
                }
            }
            else
            {
                response = _client.GetAsync("/" + url).Result;
            }
            // A non-success status yields no JSON, so no rows change and nothing is logged.
            var result = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
            try
            {
                var json = result != null ? JsonConvert.DeserializeObject<TKStudentUploadedResponse>(result) : null;
                if (json != null && json.code == 0 && json.data != null)
                {
                    // Every InServer mark is cleared first, so students no longer reported with
                    // status 1 lose their mark.
                    SqliteHelper.ExecuteNonQuery("Update TK_Student set InServer = null", null);
                    string sql = "Update TK_Student set InServer='1' Where SId=@SId";
                    foreach (var status in json.data)
                    {
                        if (status.status == 1)
                        {
                            // SId is bound as a parameter; only entries with status 1 are marked.
                            SQLiteParameter[] pamameters = { new SQLiteParameter("@SId", status.student_id) };
                            SqliteHelper.ExecuteNonQuery(sql, pamameters);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only parse or database exceptions reach this log; the catch keeps the calling
                // save step from failing on them.
                var errorMsg = "获取学生上传状态出错\r\n";
                errorMsg += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    errorMsg += "ApiPath: /" + url + "\r\n";
                }
                errorMsg += "\r\n异常类型：" + ex.GetType().Name;
                errorMsg += "\r\n异常消息：" + ex.Message;
                errorMsg += "\r\n异常信息：" + ex.StackTrace;
                log.SystemErrorLog(errorMsg);
            }
        }

        /// <summary>
        /// 检查并选择扫描设备
        /// </summary>
        private bool CheckScanDataSources()
        {
            // Lists the available scan sources: none shows a message and returns false, one is
            // tested and stored, and several open DataSourceForm so the user picks one to test.
            var diagnostics = new TwLib.Diagnostics(new TwLib.Froms.WinFormsWindowMessageHook(this));

            var sourceNames = diagnostics.GetSourceNames();
            if (sourceNames == null || sourceNames.Count == 0)
            {
                MessageBox.Show("没有检测到扫描仪!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else if (sourceNames.Count == 1)
            {
                if (!diagnostics.TestConnectDataSource(sourceNames[0]))
                {
                    MessageBox.Show("无法连接扫描仪!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                else
                {
                    // The chosen source name goes into Arguments.Global_Scan_DataSource for the
                    // scanner windows.
                    Arguments.Global_Scan_DataSource = sourceNames[0];
                    return true;
                }
            }
            else
            {
                var frm = new DataSourceForm(sourceNames);
                frm.ShowDialog();
                // Closing the picker without OK counts as no selection and aborts the scan.
                if (frm.DialogResult == DialogResult.OK)
                {
                    if (!diagnostics.TestConnectDataSource(frm.Source))
                    {
                        MessageBox.Show("无法连接扫描仪!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                    else
                    {
                        Arguments.Global_Scan_DataSource = frm.Source;
                        return true;
                    }
                }
                else
                {
                    MessageBox.Show("请选择扫描仪", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
        }
    }
}
