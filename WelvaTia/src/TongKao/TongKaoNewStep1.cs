/*
 * Drives the first step of unified-exam marking on one form. On load it confirms the exam with the
 * server, downloads the recognition template JSON, fetches the student list, rewrites the local
 * TK_Student table and builds one row of controls per school. Each slow step runs a parameterless
 * DataAsync delegate on a thread-pool thread while the shared modal Processing dialog p is open;
 * the matching End callback closes p and returns to the UI thread with Invoke. Import and scan
 * actions first flag the chosen students in SQLite, then open a recognition dialog, then reload
 * per-school counts from the server.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Policy;
using System.Windows.Forms;
using System.Linq;
using System.Data.SQLite;
using BELRERIO.ScoringPaper.Data;
using BELRERIO.ScoringPaper.Data.PaperJson;
using BELRERIO.ScoringPaper.Data.School;
using BELRERIO.ScoringPaper.Data.School.Paper;
using BELRERIO.ScoringPaper.Data.School.Student;
using BELRERIO.ScoringPaper.Data.Service;
using BELRERIO.ScoringPaper.Utility;
using PeldeVik;
using WelvaTia.AnswerPaperDesigner;
using WelvaTia.Heplers;
using WelvaTia.Runtime;
using WelvaTia.WebClient;
using Newtonsoft.Json;
using System.Data;
using System.Net.Http;
using System.Configuration;

namespace WelvaTia.TongKao
{
    public partial class TongKaoNewStep1 : Form
    {
        /// <summary>
        /// Both clients come from the shared AppWebClient. _client makes every platform API call on
        /// this form, and _downloadClient fetches the template file by the absolute URL the exam
        /// details return.
        /// </summary>
        private PlatformHttpClient _client = WelvaTia.WebClient.AppWebClient.Client;
        private DownloadHttpClient _downloadClient = WelvaTia.WebClient.AppWebClient.DownloadClient;
        private readonly object _routeLock = new object();

        string _downloadUrl = WelvaTia.WebClient.AppWebClient.DownloadUrl;

        /// <summary>
        /// _studentResponse is the working copy that the school rows and the selection lookups
        /// read. It is rebuilt from _localStudentResponse, the response as first deserialized,
        /// through DeepClone after each student load and after every recognition dialog.
        /// </summary>
        TKStudentResponse _studentResponse;
        TKStudentResponse _localStudentResponse;
        /// <summary>
        /// _paperJsonQT holds the recognition template read from download\detect_json.json. Every
        /// import and scan path reads its Sheets, Objectives and PrintType, so it has to be loaded
        /// before any school button is used.
        /// </summary>
        PaperForDetectQT _paperJsonQT;
        PaperJson _paperJson;
        PaperData _paper;

        /// <summary>
        /// One Processing dialog is reused across all steps. A form shown with ShowDialog is hidden
        /// rather than disposed when it is closed, so the same instance can be shown again for the
        /// next step.
        /// </summary>
        private Processing p = new Processing();

        private string _answerSheetXmlUrl = "";
        private string _detectJsonUrl = "";
        /// <summary>
        /// Written by the download worker and read by EndDownLoadData after EndInvoke. It starts
        /// false and turns true only once the template file has been written in full.
        /// </summary>
        private bool _downLoadStatus;
        /// <summary>
        /// Running student total. SaveStudent uses it to number StudentId across schools, and each
        /// flagging method sets it to the number of students it has just flagged.
        /// </summary>
        private int _totalStudentCount;
        private int _scanTime;

        private ILogService log = new LogService();
        private System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(Assembly.GetEntryAssembly().Location);

        public TongKaoNewStep1()
        {
            // The designer lays out the form first, and then the two bulk scan buttons are hidden.
            // They start the form invisible even though the designer leaves them visible.
            InitializeComponent();
            btnScanAll.Visible = false; btnSelectScan.Visible = false;
        }

        /// <summary>
        /// These two markers record which student set the TK_Student import flags currently
        /// reflect. A repeated click on the same school, or a repeated all-schools run, can then
        /// skip the database rewrite. Each save path clears the marker that belongs to the other
        /// path.
        /// </summary>
        private string _oneSchoolCodeLoaded = "";
        private bool _allStudentLoaded = false;   // Added 20170609
        private void TongKaoNewStep1_Load(object sender, EventArgs e)
        {
            // Sizes the content panel to the form height minus 113 pixels, so a 700-pixel form
            // gives a 587-pixel panel. The whole load chain then starts from here. Any exception
            // thrown synchronously inside LoadPaperInfo, such as a failed request or malformed
            // exam JSON, is caught below.
            int newHeight = (this.Height - 113);
            panelContain.Height = newHeight;

            try
            {
                //加载试卷信息
                LoadPaperInfo();
            }
            catch (Exception ex)
            {
                // The Load handler normally runs on the UI thread, so the direct MessageBox branch
                // is the one usually taken. The Invoke branch covers a call made from another
                // thread.
                if (this.InvokeRequired)
                {
                    this.Invoke((Action)(() =>
                    {
                        MessageBox.Show("初始化信息失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                }
                else
                {
                    MessageBox.Show("初始化信息失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // The log entry carries the exception type, message and stack trace, so a start-up
                // failure can be traced from the local log alone.
                string debugInfo = string.Format("初始化信息失败\r\n");
                debugInfo += string.Format("\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n",ex.GetType().Name, ex.Message, ex.StackTrace);
                log.SystemErrorLog(debugInfo);
            }


        }

        #region 检查试卷是否存在 CheckPaper
        /// <summary>
        /// Confirms that the current exam (Arguments.Global_Test) still exists before any import or
        /// scan starts. It returns true only when the HTTP status is a success, the body
        /// deserializes, its code is 0 and data is present. A failed status gives false, while a
        /// body that is not valid JSON throws to the calling button handler.
        /// </summary>
        private bool CheckPaper()
        {
            HttpResponseMessage response;
            string url = string.Format("v1/exam/info/{0}", Arguments.Global_Test);
            // Every server call on this form has two routing modes. With Global_Route set, the API
            // path travels in a k12url header and the request goes to the client's base address
            // with an empty relative URI. Otherwise the path is appended to the base address with
            // a leading slash.
            if (Arguments.Global_Route)
            {
                lock (_routeLock)
                {
                    _client.SetupPlatformHeader(_client, "k12url", url);
                    // Reading .Result blocks the calling thread until the response arrives. The
                    // button handlers call this check on the UI thread, so the window stops
                    // responding while it waits.
                    response = _client.GetAsync("").Result;
                }
            }
            else
            {
                response = _client.GetAsync("/" + url).Result;
            }

            var reString = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
            var examResponse = reString != null ? JsonConvert.DeserializeObject<TKPaperDetailResponse>(reString) : null;
            if (examResponse != null && examResponse.code == 0 && examResponse.data != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region 加载试卷信息 LoadPaperInfo
        /// <summary>
        /// 加载试卷信息
        /// 获取试卷Json并下载
        /// </summary>
        private void LoadPaperInfo()
        {
            // The working folder name is the exam id with an A prefix; exam 1024 gives A1024. It
            // is set before the request, so it holds even when the request fails.
            Arguments.Global_Folder_Name = "A" + Arguments.Global_Test;

            HttpResponseMessage response;
            string url = string.Format("v1/exam/info/{0}", Arguments.Global_Test);
            if (Arguments.Global_Route)
            {
                _client.SetupPlatformHeader(_client, "k12url", url);
                response = _client.GetAsync("").Result;
            }
            else
            {
                response = _client.GetAsync("/" + url).Result;
            }

            var reString = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
            var examResponse = reString != null ? JsonConvert.DeserializeObject<TKPaperDetailResponse>(reString) : null;
            if (examResponse != null && examResponse.code == 0 && examResponse.data != null)
            {
                // Only the detect_json URL and the exam name are kept. DoDownLoad fetches the URL,
                // and the name becomes the form label and the folder that ClearFiles empties.
                _detectJsonUrl = examResponse.data.detect_json;
                Arguments.Global_Paper_Name = examResponse.data.exam_name;
                BeginDownLoadData();    //下载文件
            }
            else
            {
                // The failure log records the full request URL, the API path when header routing
                // is on, and the server's msg when there is one, otherwise the HTTP reason phrase.
                string debugInfo = "获取试卷信息出错\r\n";
                debugInfo += "Url：" +response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    debugInfo += "ApiPath: /" + url + "\r\n";
                }

                if (examResponse != null && !string.IsNullOrEmpty(examResponse.msg))
                {
                    debugInfo += "异常信息：" + examResponse.msg +"\r\n";
                }
                else
                {
                    debugInfo += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                log.SystemErrorLog(debugInfo);   //记录本地日志

                // When called on the UI thread, Invoke runs the delegate at once, so the box is
                // shown before control returns to the Load handler.
                this.Invoke((Action)(() =>
                {
                    MessageBox.Show("获取试卷信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
            }

        }
        #endregion

        #region 异步下载文件 BeginDownLoadData + DoDownLoad
        /// <summary>
        /// 异步下载文件
        /// </summary>
        private void BeginDownLoadData()
        {
            // The flag is reset before the worker starts, so a true left over from an earlier run
            // cannot let EndDownLoadData continue. BeginInvoke runs DoDownLoad on a thread-pool
            // thread and then calls EndDownLoadData on that thread. Meanwhile the modal dialog
            // keeps this call waiting until that callback closes it.
            _downLoadStatus = false;
            DataAsync da = new DataAsync(this.DoDownLoad);
            da.BeginInvoke(new AsyncCallback(EndDownLoadData), da);
            this.Invoke((Action)(() =>
            {
                if (p == null)
                {
                    p = new Processing(); p.ShowDialog();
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

        /// <summary>
        /// 开始执行下载文件
        /// </summary>
        private void DoDownLoad()
        {
            // Any exception from the download, such as a network failure or an IO error while
            // writing, is swallowed here and leaves the status false. EndDownLoadData turns that
            // into a failure message, and EndInvoke has nothing to rethrow.
            try
            {
                DownloadPaper(_detectJsonUrl, "detect_json.json");
            }
            catch (Exception)
            {
                _downLoadStatus = false;
            }
        }

        /// <summary>
        /// 下载试卷文件(结果保存到本地Download文件夹下)
        /// </summary>
        /// <param name="reqUrl"></param>
        /// <param name="filename"></param>
        private void DownloadPaper(string reqUrl, string filename)
        {
            // A non-success status returns early without touching the flag, so the caller sees a
            // failed download. In that case the previous file stays on disk, because the delete
            // only happens further down.
            var res = _downloadClient.GetAsync(reqUrl).Result;
            var stream = res.IsSuccessStatusCode ? res.Content.ReadAsStreamAsync().Result : null;
            if (stream == null)
                return;
            string savedownpath = Application.StartupPath + "\\download";

            if (!System.IO.Directory.Exists(savedownpath))
            {
                System.IO.Directory.CreateDirectory(savedownpath);
            }
            // The existing file is deleted first because File.OpenWrite does not truncate. Without
            // the delete, a shorter download written over a longer file would leave old bytes at
            // the end.
            if (File.Exists(savedownpath + "\\" + filename))
            {
                File.Delete(savedownpath + "\\" + filename);
            }

            FileStream file1 = File.OpenWrite(savedownpath + "\\" + filename);
            try
            {
                int readLength = 0;
                byte[] buffer = new byte[2048];
                // The copy loop counts down from the stream's reported Length in reads of up to 2048
                // bytes. A 5000-byte body is read as 2048, 2048 and 904 bytes, and the loop stops when
                // len reaches 0.
                long len = stream.Length;
                while (len > 0)
                {
                    readLength = stream.Read(buffer, 0, buffer.Length);
                    file1.Write(buffer, 0, readLength);
                    len -= readLength;
                }
            }
            finally
            {
                stream.Close();
                file1.Close();
            }

            // This line is reached only after both streams are closed, so a true status means
            // detect_json.json is complete on disk for InitDownLoadedPaperData to read.
            _downLoadStatus = true;
        }

        /// <summary>
        /// 异步下载结束后回调
        /// </summary>
        /// <param name="iar"></param>
        private void EndDownLoadData(IAsyncResult iar)
        {
            // This callback runs on the worker thread, so closing p goes through Invoke. Closing
            // the dialog releases the ShowDialog call that is waiting in BeginDownLoadData.
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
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
            }
            else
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
            }
            // EndInvoke finishes the asynchronous call started in BeginDownLoadData. DoDownLoad
            // catches everything itself, so this call only completes the call.
            DataAsync da = (DataAsync)iar.AsyncState;
            da.EndInvoke(iar);

            // On success the student load starts on the UI thread. This Invoke does not return
            // until BeginDownloadStudent's own modal dialog closes, so this worker thread stays
            // blocked for the whole student load.
            if (_downLoadStatus == true)
            {
                this.Invoke((Action)(() =>
                {
                    BeginDownloadStudent();
                }));
            }
            else
            {
                this.Invoke((Action)(() =>
                {
                    MessageBox.Show("试卷信息下载失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
            }
        }   


        #endregion

        #region 异步下载学生信息 BeginDownloadStudent + LoadStudent
        /// <summary>
        /// 异步下载学生信息
        /// </summary>
        private void BeginDownloadStudent()
        {
            // The school list is hidden while students load and rows are added. EndLoadStudent
            // shows it again once the worker has finished.
            panelContain.Visible = false;//新增
            DataAsync da = new DataAsync(this.LoadStudent);
            da.BeginInvoke(new AsyncCallback(EndLoadStudent), da);
            this.Invoke((Action)(() =>
            {
                if (p == null)
                {
                    p = new Processing(); p.ShowDialog();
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


        /// <summary>
        /// 异步获取学生信息
        /// </summary>
        private void LoadStudent()
        {
            // Worker-thread body that fetches every school's students for the exam, rewrites
            // TK_Student, loads the template and then builds one row per school. Only the
            // deserialization below is wrapped in a try, and SaveStudent runs outside any try, so
            // errors from the HTTP call or the database leave this method unhandled.
            HttpResponseMessage response;
            string url = string.Format("v1/marking/student_list/{0}", Arguments.Global_Test);
            if (Arguments.Global_Route)
            {
                _client.SetupPlatformHeader(_client, "k12url", url);
                response = _client.GetAsync("").Result;
            }
            else
            {
                response = _client.GetAsync("/" + url).Result;
            }

            var reString = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;

            try
            {
                // A body that is not valid JSON for TKStudentResponse throws here and is logged
                // with the request URL. A failed HTTP status instead leaves the response null and
                // falls through to the generic failure branch further down.
                _localStudentResponse = reString != null ? JsonConvert.DeserializeObject<TKStudentResponse>(reString) : null;
            }
            catch (Exception ex)
            {
                string debugInfo = "获取学生信息出错\r\n";
                debugInfo += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    debugInfo += "ApiPath: /" + url + "\r\n";
                }

                debugInfo += "\r\n" + "异常类型：" + ex.GetType().Name;
                debugInfo += "\r\n" + "异常消息：" + ex.Message;
                debugInfo += "\r\n" + "异常信息：" + ex.StackTrace;
                log.SystemErrorLog(debugInfo);   //记录本地日志

                if (this.InvokeRequired)
                {
                    this.Invoke((Action)(() =>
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


            // A successful code with a null school list is reported separately as no students
            // found. In that case nothing is saved, no template is loaded and no rows are drawn.
            if (_localStudentResponse != null && _localStudentResponse.code == 0 && _localStudentResponse.data != null)
            {
                if (_localStudentResponse.data.school == null)
                {
                    string debugInfo = "没有获取到学生信息\r\n";
                    debugInfo += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                    if (Arguments.Global_Route)
                    {
                        debugInfo += "ApiPath: /" + url + "\r\n";
                    }
                    log.SystemErrorLog(debugInfo);   //记录本地日志

                    if (this.InvokeRequired)
                    {
                        this.Invoke((Action)(() =>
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

                // The working copy is taken before SaveStudent runs. Rows and later selection
                // lookups read _studentResponse, while the insert statements are built from
                // _localStudentResponse.
                _studentResponse = _localStudentResponse.DeepClone();

                // TK_Student is fully replaced here, with students numbered across all schools.
                // Later import and scan paths only change flags on these rows and never insert new
                // ones.
                SaveStudent(_localStudentResponse);     //写入本地数据库 还要先清空原来的记录

                try
                {
                    // The template has to be loaded before the rows are built, because every
                    // button on those rows reads _paperJsonQT.
                    InitDownLoadedPaperData();  //加载题卡信息
                    if (_paperJsonQT == null)
                    {
                        return;
                    }

                    // Controls must be created on the UI thread, so the whole row-building loop
                    // and the first statistics request are marshalled through Invoke.
                    this.Invoke((Action)(() =>
                    {
                        int n = 0;

                        //ExamSchool(考试学校)
                        foreach (TKSchool school in _studentResponse.data.school)
                        {
                            Panel panel = new Panel();
                            panel.BackColor = Color.White;
                            // Each control in a row is named from the school name: panel,
                            // chkSchool, lbl, btn or btnScan followed by the name.
                            // RefreshStudentInfoControls finds the controls again by these names.
                            panel.Name = "panel" + school.school_name;
                            panel.Width = 661;
                            panel.Height = 45;
                            // Rows are 45 pixels tall and placed every 46 pixels, which leaves a
                            // 1-pixel gap. The third school (n = 2) sits at y = 92.
                            panel.Location = new Point(0, n * 46);
                            panel.Visible = true;

                            CheckBox chk = new CheckBox();
                            // The school object is stored in Tag on the checkbox and on both
                            // buttons. The click handlers read it back from there to know which
                            // school was chosen.
                            chk.Tag = school;
                            chk.Name = "chkSchool" + school.school_name;
                            chk.Text = school.school_name;
                            chk.AutoSize = true;
                            chk.Location = new Point(12, 14);
                            chk.CheckedChanged += Chk_CheckedChanged;
                            panel.Controls.Add(chk);

                            //学生(Student)
                            Label lbl = new Label();
                            // The first label uses the student count from the downloaded list.
                            // Server statistics replace this text as soon as GetScanStatistic
                            // succeeds.
                            lbl.Text = string.Format("(学生合计{0}人)", school.student.Count());
                            lbl.Name = "lbl" + school.school_name;
                            lbl.AutoSize = true;
                            lbl.Font = new Font("新宋体", 10.5F);
                            lbl.ForeColor = Color.Gray;
                            // The count label starts at the checkbox's current width, so it
                            // follows the school name text.
                            lbl.Location = new Point(chk.Location.X + chk.Width, 14);
                            lbl.Visible = true;
                            panel.Controls.Add(lbl);

                            Button btn = new Button();
                            btn.Name = "btn" + school.school_name;
                            btn.Text = "导入答卷";
                            btn.BackColor = Color.DodgerBlue;
                            btn.ForeColor = Color.White;
                            btn.FlatStyle = FlatStyle.Flat;
                            btn.Tag = school;
                            btn.Width = 75;
                            btn.Height = 27;
                            btn.Location = new Point(481, 9);
                            btn.Click += btnOneImport_Click;
                            panel.Controls.Add(btn);

                            Button btnScan = new Button();
                            btnScan.Name = "btnScan" + school.school_name;
                            btnScan.Text = "扫描答卷";
                            btnScan.BackColor = Color.DodgerBlue;
                            btnScan.ForeColor = Color.White;
                            btnScan.FlatStyle = FlatStyle.Flat;
                            // The per-school scan button is created hidden, so only the import
                            // button shows on each row. RefreshStudentInfoControls still restyles
                            // the hidden button.
                            btnScan.Visible = false;
                            btnScan.Tag = school;
                            btnScan.Width = 75;
                            btnScan.Height = 27;
                            btnScan.Location = new Point(571, 9);
                            btnScan.Click += btnScan_Click;
                            panel.Controls.Add(btnScan);

                            panelContainClass.Controls.Add(panel);

                            n++;
                        }
                        //读取学校学生数量(含阅卷状态/扫描数量)
                        InitLoadScanStatistic();
                    }));
                }
                catch (Exception ex)
                {
                    // Errors while loading the template or building rows are only logged. The
                    // students are already saved in SQLite by this point.
                    string debugInfo = string.Format("加载试卷信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace);
                    log.SystemErrorLog(debugInfo);   //记录本地日志
                }
            }
            else
            {
                // Reached when the HTTP call failed, the body was empty, the server code was not
                // 0, or data was missing. The log prefers the server's msg over the HTTP reason
                // phrase.
                string debugInfo = "获取学生信息出错\r\n";
                debugInfo += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    debugInfo += "ApiPath: /" + url + "\r\n";
                }

                if (_localStudentResponse != null && !string.IsNullOrEmpty(_localStudentResponse.msg))
                {
                    debugInfo += "异常信息：" + _localStudentResponse.msg + "\r\n";
                }
                else
                {
                    debugInfo += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                log.SystemErrorLog(debugInfo);   //记录本地日志

                if (this.InvokeRequired)
                {
                    this.Invoke((Action)(() =>
                    {
                        MessageBox.Show("学生信息获取失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                }
                else
                {
                    MessageBox.Show("学生信息获取失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }

        }

        /// <summary>
        /// 选择加载扫描或导入数据的考试学校(存放到学校全局变量列表中)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chk_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps Arguments.Global_TK_School_Code in step with the school checkboxes. Checking
            // adds the school code once, unchecking removes it, and the Contains guards make
            // repeated events harmless. The selected-import and selected-scan paths read this
            // list.
            CheckBox chk = sender as CheckBox;
            TKSchool school = chk.Tag as TKSchool;
            if (chk.Checked == true)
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
        /// 异步获取学生信息结束回调
        /// </summary>
        /// <param name="iar"></param>
        private void EndLoadStudent(IAsyncResult iar)
        {
            // Closes the progress dialog and shows the school list again on the UI thread. Closing
            // the dialog also releases the ShowDialog call waiting in BeginDownloadStudent.
            this.Invoke((Action)(() =>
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
                //重新打开获取学生信息后的窗体(新增)
                this.panelContain.Visible = true;
            }));
            DataAsync da = (DataAsync)iar.AsyncState;
            try
            {
                da.EndInvoke(iar);
            }
            catch (Exception ex)
            {
                string debugInfo = string.Format("获取学生信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace);
                log.SystemErrorLog(debugInfo);   //记录本地日志
                this.Invoke((Action)(() =>
                {
                    MessageBox.Show("获取学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
            }

            // Old local recognition output is cleared after every student load. The files are
            // removed from this worker thread after the dialog has closed.
            ClearFiles();  //清除本地文件
        }

        #endregion

        #region 清除本地文件 ClearFiles
        /// <summary>
        /// 清除本地文件
        /// </summary>
        private void ClearFiles()
        {
            // Empties three working folders: the folder named after the exam name under TongKao,
            // TongKao/unupload, and AnswerImagesExp. Any error is swallowed, so a locked or
            // missing folder never interrupts the load.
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
        /// Deletes only the files directly inside dirPath; subfolders and their contents stay. A
        /// missing folder does nothing, and each delete is guarded on its own, so one locked file
        /// does not stop the rest.
        /// </summary>
        private void DeleteFiles(string dirPath)
        {
            if (Directory.Exists(dirPath))
            {
                DirectoryInfo dir = new DirectoryInfo(dirPath);
                FileInfo[] info = dir.GetFiles();//获取指定路径下的文件。
                foreach (FileInfo NextFile in info)
                {
                    try
                    {
                        System.IO.File.Delete(NextFile.FullName);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        #endregion

        #region 初始化题卡信息 InitDownLoadedPaperData
        /// <summary>
        /// 初始化题卡信息
        /// </summary>
        private void InitDownLoadedPaperData()
        {
            try
            {
                // Reads the file DownloadPaper wrote. A missing or unparseable file shows a
                // message and returns before the size fallback and the label update.
                _paperJsonQT = JsonService.LoadFormJsonFile<PaperForDetectQT>(Application.StartupPath + "/download/detect_json.json");
            }
            catch (Exception)
            {
                MessageBox.Show("检测Json错误!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // When the template has no MouldSize, the first sheet's size is used instead. If
            // Sheets is empty or null, the exception is swallowed and MouldSize stays null.
            if (_paperJsonQT.MouldSize == null)
            {
                try
                {
                    _paperJsonQT.MouldSize = _paperJsonQT.Sheets[0].MouldSize;  //用第一个Page的纸张尺寸去代替答题卡的纸张尺寸  PageSize==MouldSize
                }
                catch (Exception)
                {

                }
            }

            // This method runs on the student-load worker, so the label update normally goes
            // through Invoke.
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
                {
                    lblPaperName.Text = Arguments.Global_Paper_Name;
                }));
            }
            else
            {
                lblPaperName.Text = Arguments.Global_Paper_Name;
            }

        }
        #endregion

        #region 扫描本学校 btnScan_Click

        private void btnScan_Click(object sender, EventArgs e)
        {
            // A single-school scan needs both a live exam and a reachable scanner.
            // CheckScanDataSources stores the chosen source in Arguments.Global_Scan_DataSource
            // for the scan dialog. The exam check blocks the UI thread on a network call.
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (!CheckScanDataSources())
            {
                return;
            }

            // The school taken from the button's Tag becomes the current school.
            // SaveStudentForDetect reads this code on the worker to decide which students to flag.
            TKSchool school = (sender as Button).Tag as TKSchool;
            Arguments.TK_School_Code = school.school_code;
            Arguments.TK_School_Name = school.school_name;


            //从服务端获取学生信息
            BeginLoadDetectStudentToLocalDBScan();
        }
        #endregion

        #region 导入本学校 btnOneImport_Click
 
        protected void btnOneImport_Click(object sender, EventArgs e)
        {
            // Import reads images from a folder, so unlike the scan path it skips the scanner
            // check. The exam check still runs before any database work.
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            TKSchool school = (sender as Button).Tag as TKSchool;
            Arguments.TK_School_Code = school.school_code;
            Arguments.TK_School_Name = school.school_name;

            //从服务端获取学生信息
            BeginLoadDetectStudentToLocalDB();
        }
        #endregion

        #region 准备批量扫描学生信息 BeginLoadDetectStudentToLocalDB + SaveStudentForDetect
        /// <summary>
        /// 从服务端加载学生信息并保存到本地数据库 异步
        /// </summary>
        private void BeginLoadDetectStudentToLocalDB()
        {
            // Runs SaveStudentForDetect on a worker and holds here on the modal dialog, showing
            // the loading text, until EndLoadDetectStudentToLocalDB closes it. If the dialog is
            // already visible, only its text changes and no second modal loop starts.
            DataAsync da = new DataAsync(this.SaveStudentForDetect);
            da.BeginInvoke(new AsyncCallback(EndLoadDetectStudentToLocalDB), da);
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
                {
                    if (p == null)
                    {
                        p = new Processing(); p.SetText("正在加载学生信息，请稍候。。。");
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
                    p = new Processing(); p.SetText("正在加载学生信息，请稍候。。。");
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
        /// After the flags are saved, the operator picks an image folder. The folder path, the
        /// serialized template and the question lists go to TongKaoSummaryScan. When that dialog
        /// closes, the working student copy is rebuilt and the counts are refreshed.
        /// </summary>
        private void EndLoadDetectStudentToLocalDB(IAsyncResult iar)
        {
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
                {
                    if (p == null)
                    {
                        p = new Processing();
                    }
                    else
                    {
                        // Restores the dialog's default text, so the next step that shows it
                        // without calling SetText does not show the loading message.
                        p.DefaultText();          
                        if (p.Visible)
                        {
                            p.Close();
                        }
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
                    {
                        p.Close();
                    }
                }
            }
            DataAsync da = (DataAsync)iar.AsyncState;
            try
            {
                da.EndInvoke(iar);
            }
            catch (Exception)
            {
                this.Invoke((Action)(() =>
                {
                    MessageBox.Show("保存学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
                {
                    UtilityFunction.GCCollection();
                    // Cancelling the folder dialog ends the flow with no message and no statistics
                    // refresh.
                    FolderBrowserDialog dialog = new FolderBrowserDialog();
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        DirectoryInfo temdir = new DirectoryInfo(dialog.SelectedPath);
                        // Only .jpg files directly inside the chosen folder count. GetFiles with a
                        // pattern does not search subfolders, so a folder that only holds
                        // subfolders of images is rejected.
                        if (temdir.GetFiles("*.jpg").Length > 0)
                        {
                            // The two lists are filled together, so index i of scanTypeTuples1
                            // (QuestionNo) and of scanTypeTuples2 (SystemNo) describe the same
                            // objective. Items follow sheet order and then objective order, and
                            // objectives with QusetionType 4 are left out of both lists.
                            List<string> scanTypeTuples1 = new List<string>();
                            List<string> scanTypeTuples2 = new List<string>();
                            foreach (var sheet in this._paperJsonQT.Sheets)
                            {
                                foreach (var singleobjective in sheet.Objectives.Where(x => x.QusetionType != 4))  //Abs剔除了绝拼贴的小题 20170413 QT
                                {
                                    scanTypeTuples1.Add(singleobjective.QuestionNo);
                                    scanTypeTuples2.Add(singleobjective.SystemNo);
                                }
                            }

                            string path = dialog.SelectedPath;
                            string paperName = Arguments.Global_Paper_Name;
                            string paperjsonsummaryQT =
                                JsonService.CovertToJson(_paperJsonQT);
                            int fPageCount = _paperJsonQT.Sheets.Count;
                            List<string> scanTypeTuples1TuplesList = scanTypeTuples1;
                            List<string> scanTypeTuples2TuplesList = scanTypeTuples2;
                            int logType = 1;
                            // printType is 0 when the template's PrintType is non-zero and 1 when
                            // it is 0, and the dialog receives printType == 1. For example,
                            // PrintType 2 gives 0 and passes false, while PrintType 0 passes true.
                            int printType = _paperJsonQT.PrintType != 0 ? 0 : 1;
                            TongKaoSummaryScan dlg = new TongKaoSummaryScan(path,
                                paperName,
                                paperjsonsummaryQT,
                                fPageCount,
                                scanTypeTuples1TuplesList,
                                scanTypeTuples2TuplesList,
                                logType,
                                printType == 1,
                                chkUpdate.Checked
                                );

                            // Modal with this form as owner. The callback's remaining steps run
                            // only after the operator closes the recognition dialog.
                            dlg.ShowDialog(this);
                            dlg.Dispose();
                            UtilityFunction.GCCollection();

                            // The working copy is rebuilt from the original response, and then the
                            // server counts are reloaded under a progress dialog. The school rows
                            // therefore reflect the matches the dialog produced.
                            _studentResponse = _localStudentResponse.DeepClone();
                            BeginLoadScanStatistic();
                        }
                        else
                        {
                            MessageBox.Show("该文件夹下没有图片!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }));
            }
            else
            {
                // Same sequence as the Invoke branch, taken when the callback already runs on the
                // UI thread.
                UtilityFunction.GCCollection();
                FolderBrowserDialog dialog = new FolderBrowserDialog();
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    DirectoryInfo temdir = new DirectoryInfo(dialog.SelectedPath);
                    if (temdir.GetFiles("*.jpg").Length > 0)
                    {
                        List<string> scanTypeTuples1 = new List<string>();
                        List<string> scanTypeTuples2 = new List<string>();
                        foreach (var sheet in this._paperJsonQT.Sheets)
                        {
                            foreach (var singleobjective in sheet.Objectives.Where(x => x.QusetionType != 4))  //Abs剔除了绝拼贴的小题 20170413 QT
                            {
                                scanTypeTuples1.Add(singleobjective.QuestionNo);
                                scanTypeTuples2.Add(singleobjective.SystemNo);
                            }
                        }

                        string path = dialog.SelectedPath;
                        string paperName = Arguments.Global_Paper_Name;
                        string paperjsonsummaryQT =
                            JsonService.CovertToJson(_paperJsonQT);
                        int fPageCount = _paperJsonQT.Sheets.Count;
                        List<string> scanTypeTuples1TuplesList = scanTypeTuples1;
                        List<string> scanTypeTuples2TuplesList = scanTypeTuples2;
                        int logType = 1;
                        int printType = _paperJsonQT.PrintType != 0 ? 0 : 1;
                        TongKaoSummaryScan dlg = new TongKaoSummaryScan(path,
                            paperName,
                            paperjsonsummaryQT,
                            fPageCount,
                            scanTypeTuples1TuplesList,
                            scanTypeTuples2TuplesList,
                            logType,
                            printType == 1,
                            chkUpdate.Checked
                            );

                        dlg.ShowDialog(this);
                        dlg.Dispose();
                        UtilityFunction.GCCollection();

                        _studentResponse = _localStudentResponse.DeepClone();
                        BeginLoadScanStatistic();
                    }
                    else
                    {
                        MessageBox.Show("该文件夹下没有图片!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// 从服务端加载学生信息并保存到本地数据库后扫描 异步
        /// </summary>
        private void BeginLoadDetectStudentToLocalDBScan()
        {
            // Uses the same save step as the single-school import. The callback, however, opens
            // the scan-and-detect dialog instead of asking for a folder.
            DataAsync da = new DataAsync(this.SaveStudentForDetect);
            da.BeginInvoke(new AsyncCallback(EndLoadDetectStudentToLocalDBScan), da);
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
                {
                    if (p == null)
                    {
                        p = new Processing(); p.SetText("正在加载学生信息，请稍候。。。");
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
                    p = new Processing(); p.SetText("正在加载学生信息，请稍候。。。");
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

        private void EndLoadDetectStudentToLocalDBScan(IAsyncResult iar)
        {
            // Unlike the import callbacks, this one always marshals through Invoke, which suits a
            // callback that runs on the worker thread.
            this.Invoke((Action)(() =>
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

            DataAsync da = (DataAsync)iar.AsyncState;
            try
            {
                da.EndInvoke(iar);
            }
            catch (Exception)
            {
                this.Invoke((Action)(() =>
                {
                    MessageBox.Show("保存学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
                {
                    ShowScanDetect();
                }));
            }
            else
            {
                ShowScanDetect();
            }
        }

        /// <summary>
        /// 打开扫描识别窗体并刷新扫描统计
        /// </summary>
        private void ShowScanDetect()
        {
            // Builds the same paired QuestionNo and SystemNo lists as the import flow.
            // printTypeDefault is true exactly when PrintType is 0, matching the printType == 1
            // argument used elsewhere. No folder is passed, since images come from the scanner
            // chosen in CheckScanDataSources.
            UtilityFunction.GCCollection();

            List<string> questionNos = new List<string>();
            List<string> systemNos = new List<string>();
            foreach (var sheet in this._paperJsonQT.Sheets)
            {
                foreach (var objective in sheet.Objectives.Where(x => x.QusetionType != 4))
                {
                    questionNos.Add(objective.QuestionNo);
                    systemNos.Add(objective.SystemNo);
                }
            }

            bool printTypeDefault = _paperJsonQT.PrintType == 0;
            TongKaoSummaryScanDetect dlg = new TongKaoSummaryScanDetect(Arguments.Global_Paper_Name,
                JsonService.CovertToJson(_paperJsonQT),
                _paperJsonQT.Sheets.Count,
                questionNos,
                systemNos,
                1,
                printTypeDefault,
                chkUpdate.Checked
                );

            dlg.ShowDialog(this);
            dlg.Dispose();

            UtilityFunction.GCCollection();

            // The working copy is rebuilt and the counts are refreshed once the detect dialog
            // closes, exactly as on the import paths.
            _studentResponse = _localStudentResponse.DeepClone();
            BeginLoadScanStatistic();
        }
                
        /// <summary>
        /// 保存学生信息到本地数据库
        /// </summary>
        private void SaveStudentForDetect()
        {
            // Flags only the current school's students as imported. The all-schools marker is
            // cleared first, and if the same school was flagged last time, the rewrite is skipped;
            // importing school S01 twice in a row writes to the database once.
            _allStudentLoaded = false;   // Added 20170609
            if (_oneSchoolCodeLoaded == Arguments.TK_School_Code)
            {
                return;
            }

            // Wipes earlier results and resets import flags before the new school is flagged, so
            // only this school's students take part in the next run.
            RemoveStudentInfo();
            TKSchool school = new TKSchool();
            // The school is found by code in the working copy. If no school matches,
            // FirstOrDefault returns null, SaveImportStudent throws, the error is logged and
            // rethrown, and _oneSchoolCodeLoaded is cleared.
            school = _studentResponse.data.school.FirstOrDefault(o => o.school_code == Arguments.TK_School_Code);
            try
            {
                SaveImportStudent(school);
                // Recorded only after a successful save, so a failed save is attempted again on
                // the next click.
                _oneSchoolCodeLoaded = Arguments.TK_School_Code;
            }
            catch (Exception e)
            {
                string debugInfo = String.Format("保存学生信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n",
                    e.GetType().Name, e.Message, e.StackTrace);
                log.SystemErrorLog(debugInfo);   //记录本地日志             
                _oneSchoolCodeLoaded = "";
                throw;
            }
        }

        #endregion

        #region 删除本地数据库StudentInfo信息
        private void RemoveStudentInfo()
        {
            // Empties the four result tables and sets import back to empty on every TK_Student row
            // currently flagged '1'. The student rows themselves stay in place. Every detection
            // save path calls this before flagging, so only newly flagged students take part in
            // the next run.
            string[] tables = new string[] { "StudentScore", "StudentAnswerPaper", "AnswerPaper", "ExceptionPaper" };
            foreach (string tableName in tables)
            {
                SqliteHelper.ExecuteNonQuery(string.Format("DELETE FROM {0}", tableName));
            }
            // Only rows whose import is exactly '1' are reset. Rows with any other import value
            // are left unchanged.
            SqliteHelper.ExecuteNonQuery("Update TK_Student set import=''" + " " + "Where import='1' ");  // Modified 20170608
        }
        #endregion

        #region 保存学生信息 SaveStudent
        /// <summary>
        /// 保存学生信息
        /// </summary>
        /// <param name="response"></param>
        private void SaveStudent(TKStudentResponse response)  //区域/学校/班级/学生
        {
            // Replaces TK_Student with every student of every school in the response. StudentId is
            // numbered across schools: with 3 students in the first school and 2 in the second,
            // the ids are 1–3 and 4–5, and _totalStudentCount ends at 5. Text values pass through
            // EscapeSql, and SId takes the server's student_id.
            SqliteHelper.ExecuteNonQuery("DELETE FROM TK_Student");

            _totalStudentCount = 0;
            List<string> sqlstring = new List<string>();
            string insertStudent = "insert into TK_Student(StudentId,SchoolCode,SchoolName,ExamNumber," +
                                  "StudentName,SId) values({0},'{1}','{2}','{3}','{4}',{5})";
            for (int i = 0; i < response.data.school.Count; i++)
            {
                TKSchool school = response.data.school[i];
                List<TKStudent> student = school.student;
                for (int j = 0; j < student.Count; j++)
                {
                    TKStudent s = student[j];
                    sqlstring.Add(string.Format(insertStudent
                        , j + 1 + _totalStudentCount   // StudentId
                        , EscapeSql(school.school_code)
                        , EscapeSql(school.school_name)
                        , EscapeSql(s.exam_number)
                        , EscapeSql(s.student_name)
                        , s.student_id
                        ));
                }
                _totalStudentCount = _totalStudentCount + student.Count;
            }
            // All insert statements are gathered first and handed to ExecuteSqlTran in a single
            // call.
            SqliteHelper.ExecuteSqlTran(sqlstring);

        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; O'Neil becomes
        /// O''Neil. A null value returns null, which string.Format writes as an empty string, so a
        /// missing name is stored as ''.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        private void SaveImportStudent(TKSchool response)
        {
            // Sets import='1' on the given school's students by SId, then refreshes upload status
            // for that school only. A null school makes this first line throw, which
            // SaveStudentForDetect logs and rethrows, so the import stops with a message.
            List<TKStudent> student = response.student;
            string canUpdateStudent = "Update TK_Student set import='1' Where SId={0}";

            List<string> sqlstring = new List<string>();
            for (int j = 0; j < student.Count; j++)
            {
                TKStudent s = student[j];
                sqlstring.Add(string.Format(canUpdateStudent, s.student_id));
            }

            SqliteHelper.ExecuteSqlTran(sqlstring);
            // Unlike the multi-school methods, the total here is overwritten with this school's
            // count rather than accumulated.
            _totalStudentCount = student.Count;

            RefreshStudentUploadStatus(Arguments.TK_School_Code);   // Added 20170609
        }

        private void SaveSelectStudent(List<TKSchool> schools)
        {
            // Flags the students of every school passed in and sums their counts; schools of 30
            // and 25 students give 55.
            _totalStudentCount = 0;
            string canUpdateStudent = "Update TK_Student set import='1' Where SId={0}";

            List<string> sqlstring = new List<string>();
            foreach (var school in schools)
            {
                List<TKStudent> student = school.student;
                for (int j = 0; j < student.Count; j++)
                {
                    TKStudent s = student[j];
                    sqlstring.Add(string.Format(canUpdateStudent, s.student_id));
                }
                _totalStudentCount = _totalStudentCount + student.Count;
            }

            SqliteHelper.ExecuteSqlTran(sqlstring);
            // Upload status is requested for the checked codes joined with commas, such as
            // S01,S02. This is the list kept by Chk_CheckedChanged, not the schools argument.
            RefreshStudentUploadStatus(string.Join(",", Arguments.Global_TK_School_Code));   // Added 20170609
        }

        private void SaveAllStudent()    // Added 20170609
        {
            // Flags every student in the working copy, summing all schools into the total.
            _totalStudentCount = 0;
            string canUpdateStudent = "Update TK_Student set import='1' Where SId={0}";

            List<string> sqlstring = new List<string>();
            foreach (var school in _studentResponse.data.school)
            {
                List<TKStudent> student = school.student;
                for (int j = 0; j < student.Count; j++)
                {
                    TKStudent s = student[j];
                    sqlstring.Add(string.Format(canUpdateStudent, s.student_id));
                }
                _totalStudentCount = _totalStudentCount + student.Count;
            }

            SqliteHelper.ExecuteSqlTran(sqlstring);

            // An empty code string makes RefreshStudentUploadStatus leave out the school filter,
            // so the server returns status for every school.
            RefreshStudentUploadStatus("");
        }

        #endregion

        #region 读取学校学生数量(含阅卷状态/扫描数量) InitLoadScanStatistic/BeginLoadScanStatistic
        /// <summary>
        /// 初始化统计学校学生数量(含阅卷状态/扫描数量)
        /// </summary>
        private void InitLoadScanStatistic()
        {
            // Starts the first statistics request in the background without a progress dialog,
            // because the student-load dialog is still open when this is called. The counts are
            // applied inside GetScanStatistic itself.
            DataAsync da = new DataAsync(this.GetScanStatistic);
            da.BeginInvoke(new AsyncCallback(InitEndLoadScanStatistic), da);
        }

        /// <summary>
        /// 统计学校学生数量(含阅卷状态/扫描数量) 异步
        /// </summary>
        private void BeginLoadScanStatistic()
        {
            // Requests counts on a worker while a modal dialog shows the updating message.
            // EndLoadScanStatistic closes the dialog, restores its default text and completes the
            // call.
            DataAsync da = new DataAsync(this.GetScanStatistic);
            da.BeginInvoke(new AsyncCallback(EndLoadScanStatistic), da);
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
                {
                    if (p == null)
                    {
                        p = new Processing(); p.SetText(@"正在更新信息，请稍候。。。");
                        p.ShowDialog();
                    }
                    else
                    {
                        if (!p.Visible)
                        {
                            p.SetText(@"正在更新信息，请稍候。。。");
                            p.ShowDialog();
                        }
                        else
                        {
                            p.SetText(@"正在更新信息，请稍候。。。");
                        }
                    }
                }));
            }
            else
            {
                if (p == null)
                {
                    p = new Processing(); p.SetText(@"正在更新信息，请稍候。。。");
                    p.ShowDialog();
                }
                else
                {
                    if (!p.Visible)
                    {
                        p.SetText(@"正在更新信息，请稍候。。。");
                        p.ShowDialog();
                    }
                    else
                    {
                        p.SetText(@"正在更新信息，请稍候。。。");
                    }
                }
            }
        }

        /// <summary>
        /// 统计学校学生数量(含阅卷状态/扫描数量) 异步回调处理
        /// </summary>
        /// <param name="iar"></param>
        private void InitEndLoadScanStatistic(IAsyncResult iar)
        {
            // Only completes the asynchronous call. No dialog was opened for the first statistics
            // request, so there is nothing to close.
            DataAsync da = (DataAsync)iar.AsyncState;
            try
            {
                da.EndInvoke(iar);
            }
            catch (Exception ex)
            {
                string debugInfo = string.Format("获取试卷扫描信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace);
                log.SystemErrorLog(debugInfo);   //记录本地日志
            }
        }

        private void EndLoadScanStatistic(IAsyncResult iar)
        {
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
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
                    {
                        p.Close();
                    }
                }
            }
            DataAsync da = (DataAsync)iar.AsyncState;
            try
            {
                da.EndInvoke(iar);
            }
            catch (Exception ex)
            {
                string debugInfo = string.Format("获取试卷扫描信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace);
                log.SystemErrorLog(debugInfo);   //记录本地日志
            }
        }

        /// <summary>
        /// 访问服务端获取学校学生数量(含阅卷状态/扫描数量)
        /// </summary>
        private void GetScanStatistic()
        {
            // Loads per-school student and matched counts for the exam and applies them to the
            // rows. On any failure it only logs, and the rows keep their previous text and
            // styling.
            HttpResponseMessage response;
            string url = string.Format("v1/marking/scan/{0}", Arguments.Global_Test);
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

            var reString = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
            var statistics = reString != null ? JsonConvert.DeserializeObject<TKScanSchoolStatistics>(reString) : null;
            if (statistics != null && statistics.code == 0 && statistics.data != null)
            {
                RefreshStudentInfoControls(statistics);
            }
            else
            {
                string debugInfo = "获取试卷扫描信息出错\r\n";
                debugInfo += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    debugInfo += "ApiPath: /" + url + "\r\n";
                }

                if (statistics != null && !string.IsNullOrEmpty(statistics.msg))
                {
                    debugInfo += "异常信息：" + statistics.msg + "\r\n";
                }
                else
                {
                    debugInfo += "异常信息：" + response.ReasonPhrase + "\r\n";
                }
                log.SystemErrorLog(debugInfo);   //记录本地日志
            }
        }
        #endregion

        #region 批量扫描学生试卷 btnScanAll_Click / BeginLoadDetectAllStudentToLocalDBScan / EndLoadDetectAllStudentToLocalDBScan/ SaveAllStudentForDetect
        private void btnScanAll_Click(object sender, EventArgs e)
        {
            // Bulk scan of every school, gated like the single-school scan by the exam check and
            // then the scanner check. The constructor hides this button.
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (!CheckScanDataSources())
            {
                return;
            }

            BeginLoadDetectAllStudentToLocalDBScan();
        }

        private void SaveAllStudentForDetect()   // Added 20170609
        {
            // Clears the single-school marker, then skips the rewrite when all schools are already
            // flagged. Otherwise it wipes results and flags everyone. _allStudentLoaded is set
            // only after SaveAllStudent succeeds.
            _oneSchoolCodeLoaded = "";
            if (_allStudentLoaded == true)
                return;

            RemoveStudentInfo();
            try
            {
                SaveAllStudent();
                _allStudentLoaded = true;
            }
            catch (Exception e)
            {
                string debugInfo = String.Format("保存学生信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n",
                    e.GetType().Name, e.Message, e.StackTrace);
                log.SystemErrorLog(debugInfo);   //记录本地日志             
                throw;
            }
        }
        private void BeginLoadDetectAllStudentToLocalDBScan()     //Added 20170609
        {
            // Starts the all-schools save for the bulk scan. The matching callback opens the
            // scan-and-detect dialog.
            DataAsync da = new DataAsync(this.SaveAllStudentForDetect);
            da.BeginInvoke(new AsyncCallback(EndLoadDetectAllStudentToLocalDBScan), da);
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
                {
                    if (p == null)
                    {
                        p = new Processing(); p.SetText("正在加载学生信息，请稍候。。。");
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
                    p = new Processing(); p.SetText("正在加载学生信息，请稍候。。。");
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

        private void EndLoadDetectAllStudentToLocalDBScan(IAsyncResult iar)
        {
            this.Invoke((Action)(() =>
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

            DataAsync da = (DataAsync)iar.AsyncState;
            try
            {
                da.EndInvoke(iar);
            }
            catch (Exception)
            {
                this.Invoke((Action)(() =>
                {
                    MessageBox.Show("保存学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
                return;
            }
            // Builds the same inputs as the single-school scan and opens the detect dialog
            // directly, with no folder to choose.
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
                {
                    UtilityFunction.GCCollection();
                    List<string> scanTypeTuples1 = new List<string>();
                    List<string> scanTypeTuples2 = new List<string>();
                    foreach (var sheet in this._paperJsonQT.Sheets)
                    {
                        foreach (var singleobjective in sheet.Objectives.Where(x => x.QusetionType != 4))  //Abs剔除了绝拼贴的小题 20170413 QT
                        {
                            scanTypeTuples1.Add(singleobjective.QuestionNo);
                            scanTypeTuples2.Add(singleobjective.SystemNo);
                        }
                    }

                    string paperName = Arguments.Global_Paper_Name;
                    string paperjsonsummaryQT = JsonService.CovertToJson(_paperJsonQT);
                    int pageCount = _paperJsonQT.Sheets.Count;
                    List<string> scanTypeTuples1TuplesList = scanTypeTuples1;
                    List<string> scanTypeTuples2TuplesList = scanTypeTuples2;
                    int logType = 1;
                    int printType = _paperJsonQT.PrintType != 0 ? 0 : 1;
                    TongKaoSummaryScanDetect dlg = new TongKaoSummaryScanDetect(paperName,
                        paperjsonsummaryQT,
                        pageCount,
                        scanTypeTuples1TuplesList,
                        scanTypeTuples2TuplesList,
                        logType,
                        printType == 1,
                        chkUpdate.Checked
                        );
                    dlg.ShowDialog(this);
                    dlg.Dispose();
                    UtilityFunction.GCCollection();

                    _studentResponse = _localStudentResponse.DeepClone();
                    BeginLoadScanStatistic();
                }));
            }
            else
            {
                UtilityFunction.GCCollection();
                List<string> scanTypeTuples1 = new List<string>();
                List<string> scanTypeTuples2 = new List<string>();
                foreach (var sheet in this._paperJsonQT.Sheets)
                {
                    foreach (var singleobjective in sheet.Objectives.Where(x => x.QusetionType != 4))  //Abs剔除了绝拼贴的小题 20170413 QT
                    {
                        scanTypeTuples1.Add(singleobjective.QuestionNo);
                        scanTypeTuples2.Add(singleobjective.SystemNo);
                    }
                }

                string paperName = Arguments.Global_Paper_Name;
                string paperjsonsummaryQT = JsonService.CovertToJson(_paperJsonQT);
                int pageCount = _paperJsonQT.Sheets.Count;
                List<string> scanTypeTuples1TuplesList = scanTypeTuples1;
                List<string> scanTypeTuples2TuplesList = scanTypeTuples2;
                int logType = 1;
                int printType = _paperJsonQT.PrintType != 0 ? 0 : 1;
                TongKaoSummaryScanDetect dlg = new TongKaoSummaryScanDetect(paperName,
                    paperjsonsummaryQT,
                    pageCount,
                    scanTypeTuples1TuplesList,
                    scanTypeTuples2TuplesList,
                    logType,
                    printType == 1,
                    chkUpdate.Checked
                    );
                dlg.ShowDialog(this);
                dlg.Dispose();
                UtilityFunction.GCCollection();

                _studentResponse = _localStudentResponse.DeepClone();
                BeginLoadScanStatistic();
            }



        }
        #endregion
        #region 批量导入学生试卷 btnImport_Click / BeginLoadDetectAllStudentToLocalDBImport/ EndLoadDetectAllStudentToLocalDBImport
        private void BeginLoadDetectAllStudentToLocalDBImport()     //20170609
        {
            // Bulk import counterpart of the scan above. It saves flags for all schools, and its
            // callback then asks for an image folder.
            DataAsync da = new DataAsync(this.SaveAllStudentForDetect);
            da.BeginInvoke(new AsyncCallback(EndLoadDetectAllStudentToLocalDBImport), da);
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
                {
                    if (p == null)
                    {
                        p = new Processing(); p.SetText("正在加载学生信息，请稍候。。。");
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
                    p = new Processing(); p.SetText("正在加载学生信息，请稍候。。。");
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

        private void EndLoadDetectAllStudentToLocalDBImport(IAsyncResult iar)
        {
            this.Invoke((Action)(() =>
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

            DataAsync da = (DataAsync)iar.AsyncState;
            // Completes the all-schools save. The flow then matches the single-school import: pick
            // a folder with at least one .jpg, run TongKaoSummaryScan, rebuild the working copy
            // and refresh the counts.
            try
            {
                da.EndInvoke(iar);
            }
            catch (Exception)
            {
                this.Invoke((Action)(() =>
                {
                    MessageBox.Show("保存学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
                {
                    UtilityFunction.GCCollection();
                    FolderBrowserDialog dialog = new FolderBrowserDialog();
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        DirectoryInfo temdir = new DirectoryInfo(dialog.SelectedPath);
                        if (temdir.GetFiles("*.jpg").Length > 0)
                        {
                            List<string> scanTypeTuples1 = new List<string>();
                            List<string> scanTypeTuples2 = new List<string>();
                            foreach (var sheet in this._paperJsonQT.Sheets)
                            {
                                foreach (var singleobjective in sheet.Objectives.Where(x => x.QusetionType != 4))  //Abs剔除了绝拼贴的小题 20170413 QT
                                {
                                    scanTypeTuples1.Add(singleobjective.QuestionNo);
                                    scanTypeTuples2.Add(singleobjective.SystemNo);
                                }
                            }

                            string path = dialog.SelectedPath;
                            string paperName = Arguments.Global_Paper_Name;
                            string paperjsonsummaryQT = JsonService.CovertToJson(_paperJsonQT);
                            int fPageCount = _paperJsonQT.Sheets.Count;
                            List<string> scanTypeTuples1TuplesList = scanTypeTuples1;
                            List<string> scanTypeTuples2TuplesList = scanTypeTuples2;
                            int logType = 1;
                            int printType = _paperJsonQT.PrintType != 0 ? 0 : 1;
                            TongKaoSummaryScan dlg = new TongKaoSummaryScan(path,
                                paperName,
                                paperjsonsummaryQT,
                                fPageCount,
                                scanTypeTuples1TuplesList,
                                scanTypeTuples2TuplesList,
                                logType,
                                printType == 1,
                                chkUpdate.Checked
                                );

                            dlg.ShowDialog(this);
                            dlg.Dispose();

                            UtilityFunction.GCCollection();

                            _studentResponse = _localStudentResponse.DeepClone();
                            BeginLoadScanStatistic();
                        }
                        else
                        {
                            MessageBox.Show("该文件夹下没有图片!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }));
            }
            else
            {
                UtilityFunction.GCCollection();
                FolderBrowserDialog dialog = new FolderBrowserDialog();
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    DirectoryInfo temdir = new DirectoryInfo(dialog.SelectedPath);
                    if (temdir.GetFiles("*.jpg").Length > 0)
                    {
                        List<string> scanTypeTuples1 = new List<string>();
                        List<string> scanTypeTuples2 = new List<string>();
                        foreach (var sheet in this._paperJsonQT.Sheets)
                        {
                            foreach (var singleobjective in sheet.Objectives.Where(x => x.QusetionType != 4))  //Abs剔除了绝拼贴的小题 20170413 QT
                            {
                                scanTypeTuples1.Add(singleobjective.QuestionNo);
                                scanTypeTuples2.Add(singleobjective.SystemNo);
                            }
                        }

                        string path = dialog.SelectedPath;
                        string paperName = Arguments.Global_Paper_Name;
                        string paperjsonsummaryQT = JsonService.CovertToJson(_paperJsonQT);
                        int fPageCount = _paperJsonQT.Sheets.Count;
                        List<string> scanTypeTuples1TuplesList = scanTypeTuples1;
                        List<string> scanTypeTuples2TuplesList = scanTypeTuples2;
                        int logType = 1;
                        int printType = _paperJsonQT.PrintType != 0 ? 0 : 1;
                        TongKaoSummaryScan dlg = new TongKaoSummaryScan(path,
                            paperName,
                            paperjsonsummaryQT,
                            fPageCount,
                            scanTypeTuples1TuplesList,
                            scanTypeTuples2TuplesList,
                            logType,
                            printType == 1,
                            chkUpdate.Checked
                            );

                        dlg.ShowDialog(this);
                        dlg.Dispose();

                        UtilityFunction.GCCollection();

                        _studentResponse = _localStudentResponse.DeepClone();
                        BeginLoadScanStatistic();
                    }
                    else
                    {
                        MessageBox.Show("该文件夹下没有图片!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        #endregion

        #region 窗体关闭处理事件 TongKaoNewStep1_FormClosing
        private void TongKaoNewStep1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // However the window is closed, the code that opened it with ShowDialog receives
            // DialogResult.OK.
            DialogResult = DialogResult.OK;
        }
        #endregion

        #region  批量导入试卷 bntImport_Click
        private void bntImport_Click(object sender, EventArgs e)
        {
            // Bulk import needs no scanner check, only the exam check. The designer hides this
            // button.
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            BeginLoadDetectAllStudentToLocalDBImport();
        }
        #endregion

        #region 批量导入所选学校试卷
        private void btnSelectImport_Click(object sender, EventArgs e)
        {
            if (!CheckPaper())
            {
                MessageBox.Show("考试不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // At least one school must be checked. The exam check above has already made a
            // blocking request before this count test runs.
            if (Arguments.Global_TK_School_Code.Count == 0)
            {
                MessageBox.Show("请选择要导入的学校!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Clearing the current school means SaveSelectStudentForDetect stores an empty
            // single-school marker. As a result, the next per-school click always rewrites the
            // flags.
            Arguments.TK_School_Code = "";
            Arguments.TK_School_Name = "";

            //从服务端获取学生信息
            BeginLoadDetectSelectStudentToLocalDB();
        }
        #endregion

        #region 批量扫描所选学校试卷
        private void btnSelectScan_Click(object sender, EventArgs e)
        {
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
            // The scanner check runs only after the exam check and the selection check have
            // passed, so an empty selection never opens the source picker.
            if (!CheckScanDataSources())
            {
                return;
            }

            Arguments.TK_School_Code = "";
            Arguments.TK_School_Name = "";
            BeginLoadDetectSelectStudentToLocalDBScan();
        }

        private void SaveSelectStudentForDetect()
        {
            // Always rewrites the flags. Both markers are cleared, results are wiped, and the
            // checked schools are picked from the working copy by code. A checked code with no
            // matching school simply flags nobody.
            _allStudentLoaded = false;   // Added 20170609
            _oneSchoolCodeLoaded = "";   // Modified 20170609
            RemoveStudentInfo();
            List<TKSchool> schools = _studentResponse.data.school.Where(o => Arguments.Global_TK_School_Code.Contains(o.school_code)).ToList();
            try
            {
                SaveSelectStudent(schools);
                // Both selected-school handlers set TK_School_Code to empty, so this assignment
                // leaves the marker empty.
                _oneSchoolCodeLoaded = Arguments.TK_School_Code;
            }
            catch (Exception e)
            {

                string debugInfo = String.Format("保存学生信息出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n",
                    e.GetType().Name, e.Message, e.StackTrace);
                log.SystemErrorLog(debugInfo);   //记录本地日志             
                throw;
            }
        }

        private void BeginLoadDetectSelectStudentToLocalDB()
        {
            // Runs the selected-schools save on a worker under the modal loading dialog. The
            // import callback below then asks for a folder.
            DataAsync da = new DataAsync(SaveSelectStudentForDetect);
            da.BeginInvoke(new AsyncCallback(EndLoadDetectSelectStudentToLocalDB), da);
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
                {
                    if (p == null)
                    {
                        p = new Processing(); p.SetText("正在加载学生信息，请稍候。。。");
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
                    p = new Processing(); p.SetText("正在加载学生信息，请稍候。。。");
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

        private void EndLoadDetectSelectStudentToLocalDB(IAsyncResult iar)
        {
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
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
                    {
                        p.Close();
                    }
                }
            }
            DataAsync da = (DataAsync)iar.AsyncState;
            // Completes the selected-schools save. The folder and image checks, the
            // TongKaoSummaryScan run and the refresh follow the same order as the single-school
            // import.
            try
            {
                da.EndInvoke(iar);
            }
            catch (Exception)
            {
                this.Invoke((Action)(() =>
                {
                    MessageBox.Show("保存学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
                {
                    UtilityFunction.GCCollection();
                    FolderBrowserDialog dialog = new FolderBrowserDialog();
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        DirectoryInfo temdir = new DirectoryInfo(dialog.SelectedPath);
                        if (temdir.GetFiles("*.jpg").Length > 0)
                        {
                            List<string> scanTypeTuples1 = new List<string>();
                            List<string> scanTypeTuples2 = new List<string>();
                            foreach (var sheet in this._paperJsonQT.Sheets)
                            {
                                foreach (var singleobjective in sheet.Objectives.Where(x => x.QusetionType != 4))  //Abs剔除了绝拼贴的小题 20170413 QT
                                {
                                    scanTypeTuples1.Add(singleobjective.QuestionNo);
                                    scanTypeTuples2.Add(singleobjective.SystemNo);
                                }
                            }

                            string path = dialog.SelectedPath;
                            string paperName = Arguments.Global_Paper_Name;
                            string paperjsonsummaryQT = JsonService.CovertToJson(_paperJsonQT);
                            int fPageCount = _paperJsonQT.Sheets.Count;
                            List<string> scanTypeTuples1TuplesList = scanTypeTuples1;
                            List<string> scanTypeTuples2TuplesList = scanTypeTuples2;
                            int logType = 1;
                            int printType = _paperJsonQT.PrintType != 0 ? 0 : 1;
                            TongKaoSummaryScan dlg = new TongKaoSummaryScan(path,
                                paperName,
                                paperjsonsummaryQT,
                                fPageCount,
                                scanTypeTuples1TuplesList,
                                scanTypeTuples2TuplesList,
                                logType,
                                printType == 1,
                                chkUpdate.Checked
                                );

                            dlg.ShowDialog(this);
                            dlg.Dispose();

                            UtilityFunction.GCCollection();

                            _studentResponse = _localStudentResponse.DeepClone();
                            BeginLoadScanStatistic();
                        }
                        else
                        {
                            MessageBox.Show("该文件夹下没有图片!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }));
            }
            else
            {
                UtilityFunction.GCCollection();
                FolderBrowserDialog dialog = new FolderBrowserDialog();
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    DirectoryInfo temdir = new DirectoryInfo(dialog.SelectedPath);
                    if (temdir.GetFiles("*.jpg").Length > 0)
                    {

                        List<string> scanTypeTuples1 = new List<string>();
                        List<string> scanTypeTuples2 = new List<string>();
                        foreach (var sheet in this._paperJsonQT.Sheets)
                        {
                            foreach (var singleobjective in sheet.Objectives.Where(x => x.QusetionType != 4))  //Abs剔除了绝拼贴的小题 20170413 QT
                            {
                                scanTypeTuples1.Add(singleobjective.QuestionNo);
                                scanTypeTuples2.Add(singleobjective.SystemNo);
                            }
                        }

                        string path = dialog.SelectedPath;
                        string paperName = Arguments.Global_Paper_Name;
                        string paperjsonsummaryQT = JsonService.CovertToJson(_paperJsonQT);
                        int fPageCount = _paperJsonQT.Sheets.Count;
                        List<string> scanTypeTuples1TuplesList = scanTypeTuples1;
                        List<string> scanTypeTuples2TuplesList = scanTypeTuples2;
                        int logType = 1;
                        int printType = _paperJsonQT.PrintType != 0 ? 0 : 1;
                        TongKaoSummaryScan dlg = new TongKaoSummaryScan(path,
                            paperName,
                            paperjsonsummaryQT,
                            fPageCount,
                            scanTypeTuples1TuplesList,
                            scanTypeTuples2TuplesList,
                            logType,
                            printType == 1,
                            chkUpdate.Checked
                            );

                        dlg.ShowDialog(this);
                        dlg.Dispose();

                        UtilityFunction.GCCollection();

                        _studentResponse = _localStudentResponse.DeepClone();
                        BeginLoadScanStatistic();
                    }
                    else
                    {
                        MessageBox.Show("该文件夹下没有图片!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

        }

        private void BeginLoadDetectSelectStudentToLocalDBScan()
        {
            // Same selected-schools save as the import above. Its callback opens the
            // scan-and-detect dialog without asking for a folder.
            DataAsync da = new DataAsync(SaveSelectStudentForDetect);
            da.BeginInvoke(new AsyncCallback(EndLoadDetectSelectStudentToLocalDBScan), da);
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
                {
                    if (p == null)
                    {
                        p = new Processing(); p.SetText("正在加载学生信息，请稍候。。。");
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
                    p = new Processing(); p.SetText("正在加载学生信息，请稍候。。。");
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

        private void EndLoadDetectSelectStudentToLocalDBScan(IAsyncResult iar)
        {
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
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
                    {
                        p.Close();
                    }
                }
            }
            DataAsync da = (DataAsync)iar.AsyncState;
            // Completes the save before the detect dialog opens. The objective lists and the
            // print-type flag are built the same way as in every other path.
            try
            {
                da.EndInvoke(iar);
            }
            catch (Exception)
            {
                this.Invoke((Action)(() =>
                {
                    MessageBox.Show("保存学生信息出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
                {
                    UtilityFunction.GCCollection();

                    List<string> scanTypeTuples1 = new List<string>();
                    List<string> scanTypeTuples2 = new List<string>();
                    foreach (var sheet in this._paperJsonQT.Sheets)
                    {
                        foreach (var singleobjective in sheet.Objectives.Where(x => x.QusetionType != 4))  //Abs剔除了绝拼贴的小题 20170413 QT
                        {
                            scanTypeTuples1.Add(singleobjective.QuestionNo);
                            scanTypeTuples2.Add(singleobjective.SystemNo);
                        }
                    }

                    string paperName = Arguments.Global_Paper_Name;
                    string paperjsonsummaryQT = JsonService.CovertToJson(_paperJsonQT);
                    int fPageCount = _paperJsonQT.Sheets.Count;
                    List<string> scanTypeTuples1TuplesList = scanTypeTuples1;
                    List<string> scanTypeTuples2TuplesList = scanTypeTuples2;
                    int logType = 1;
                    int printType = _paperJsonQT.PrintType != 0 ? 0 : 1;
                    TongKaoSummaryScanDetect dlg = new TongKaoSummaryScanDetect(paperName,
                        paperjsonsummaryQT,
                        fPageCount,
                        scanTypeTuples1TuplesList,
                        scanTypeTuples2TuplesList,
                        logType,
                        printType == 1,
                        chkUpdate.Checked
                        );

                    dlg.ShowDialog(this);
                    dlg.Dispose();

                    UtilityFunction.GCCollection();

                    _studentResponse = _localStudentResponse.DeepClone();
                    BeginLoadScanStatistic();

                   
                }));
            }
            else
            {
                UtilityFunction.GCCollection();
             
                List<string> scanTypeTuples1 = new List<string>();
                List<string> scanTypeTuples2 = new List<string>();
                foreach (var sheet in this._paperJsonQT.Sheets)
                {
                    foreach (var singleobjective in sheet.Objectives.Where(x => x.QusetionType != 4))  //Abs剔除了绝拼贴的小题 20170413 QT
                    {
                        scanTypeTuples1.Add(singleobjective.QuestionNo);
                        scanTypeTuples2.Add(singleobjective.SystemNo);
                    }
                }
                string paperName = Arguments.Global_Paper_Name;
                string paperjsonsummaryQT = JsonService.CovertToJson(_paperJsonQT);
                int fPageCount = _paperJsonQT.Sheets.Count;
                List<string> scanTypeTuples1TuplesList = scanTypeTuples1;
                List<string> scanTypeTuples2TuplesList = scanTypeTuples2;
                int logType = 1;
                int printType = _paperJsonQT.PrintType != 0 ? 0 : 1;
                TongKaoSummaryScanDetect dlg = new TongKaoSummaryScanDetect(paperName,
                    paperjsonsummaryQT,
                    fPageCount,
                    scanTypeTuples1TuplesList,
                    scanTypeTuples2TuplesList,
                    logType,
                    printType == 1,
                    chkUpdate.Checked
                    );

                dlg.ShowDialog(this);
                dlg.Dispose();

                UtilityFunction.GCCollection();

                _studentResponse = _localStudentResponse.DeepClone();
                BeginLoadScanStatistic();
            }


        }
        #endregion




        #region 根据学校更新学生扫描、上传个数及按钮状态
        /// <summary>
        /// 根据学校更新学生扫描、上传个数
        /// </summary>
        private void RefreshStudentInfoControls(TKScanSchoolStatistics statistics)
        {
            // Called from the statistics worker, so the Invoke branch is the usual one. A row is
            // matched by school name and updated only when exactly one panel matches, so two
            // schools sharing a name are both skipped. Schools missing from the server list keep
            // their current text.
            if (this.InvokeRequired)
            {
                this.Invoke((Action)(() =>
                {
                    foreach (SchoolScanInfo schoolScanInfo in statistics.data.list)
                    {
                        Control[] pControls = panelContainClass.Controls.Find("panel" + schoolScanInfo.school_name, true);
                        if (pControls.Length == 1)
                        {
                            Panel panel = (Panel)pControls[0];
                            Control[] lblControls = panel.Controls.Find("lbl" + schoolScanInfo.school_name, true);
                            Control[] btnControls = panel.Controls.Find("btn" + schoolScanInfo.school_name, true);
                            Control[] btnScanControls = panel.Controls.Find("btnScan" + schoolScanInfo.school_name, true);

                            if (lblControls.Length == 1)
                            {
                                Label label = (Label)lblControls[0];

                                // The label shows the matched count only when upload_count is
                                // above 0; with 0 it shows just the student total reported by the
                                // server.
                                if (schoolScanInfo.upload_count == 0)
                                {
                                    label.Text = string.Format("(学生合计{0}人)", schoolScanInfo.student_count);
                                }
                                else
                                {
                                    label.Text = string.Format("(学生合计{0}人，成功匹配试卷{1}份)", schoolScanInfo.student_count, schoolScanInfo.upload_count);
                                }
                            }

                            if (btnControls.Length == 1)
                            {
                                Button button = (Button)btnControls[0];

                                // Both buttons switch to the re-import or re-scan style when
                                // student_count equals upload_count. At 40 of 40 they turn white;
                                // at 38 of 40 they stay blue. A school with 0 students and 0
                                // uploads also gets the re-import style.
                                if (schoolScanInfo.student_count == schoolScanInfo.upload_count)
                                {
                                    button.Text = "重新导入";
                                    button.BackColor = Color.White;
                                    button.ForeColor = Color.Black;
                                }
                                else
                                {
                                    button.Text = "导入答卷";
                                    button.BackColor = Color.DodgerBlue;
                                    button.ForeColor = Color.White;
                                }
                            }

                            if (btnScanControls.Length == 1)
                            {
                                Button button = (Button)btnScanControls[0];

                                if (schoolScanInfo.student_count == schoolScanInfo.upload_count)
                                {
                                    button.Text = "重新扫描";
                                    button.BackColor = Color.White;
                                    button.ForeColor = Color.Black;
                                }
                                else
                                {
                                    button.Text = "扫描答卷";
                                    button.BackColor = Color.DodgerBlue;
                                    button.ForeColor = Color.White;
                                }
                            }
                        }
                    }
                }));
            }
            else
            {
                foreach (SchoolScanInfo schoolScanInfo in statistics.data.list)
                {
                    Control[] pControls = panelContainClass.Controls.Find("panel" + schoolScanInfo.school_name, true);
                    if (pControls.Length == 1)
                    {
                        Panel panel = (Panel)pControls[0];
                        Control[] lblControls = panel.Controls.Find("lbl" + schoolScanInfo.school_name, true);
                        Control[] btnControls = panel.Controls.Find("btn" + schoolScanInfo.school_name, true);
                        Control[] btnScanControls = panel.Controls.Find("btnScan" + schoolScanInfo.school_name, true);

                        

                        if (lblControls.Length == 1)
                        {
                            Label label = (Label)lblControls[0];

                            if (schoolScanInfo.upload_count == 0)
                            {
                                label.Text = string.Format("(学生合计{0}人)", schoolScanInfo.student_count);
                            }
                            else
                            {
                                label.Text = string.Format("(学生合计{0}人，成功匹配试卷{1}份)", schoolScanInfo.student_count, schoolScanInfo.upload_count);
                            }
                        }

                        if (btnControls.Length == 1)
                        {
                            Button button = (Button)btnControls[0];

                            if (schoolScanInfo.student_count == schoolScanInfo.upload_count)
                            {
                                button.Text = "重新导入";
                                button.BackColor = Color.White;
                                button.ForeColor = Color.Black;
                            }
                            else
                            {
                                button.Text = "导入答卷";
                                button.BackColor = Color.DodgerBlue;
                                button.ForeColor = Color.White;
                            }
                        }

                        if (btnScanControls.Length == 1)
                        {
                            Button button = (Button)btnScanControls[0];

                            if (schoolScanInfo.student_count == schoolScanInfo.upload_count)
                            {
                                button.Text = "重新扫描";
                                button.BackColor = Color.White;
                                button.ForeColor = Color.Black;
                            }
                            else
                            {
                                button.Text = "扫描答卷";
                                button.BackColor = Color.DodgerBlue;
                                button.ForeColor = Color.White;
                            }
                        }

                    }
                }
            }
        }
        #endregion

        #region  Relfresh Student Status
        private void RefreshStudentUploadStatus(string school_codes)
        {
            HttpResponseMessage response;
            // Marks in TK_Student which students the server already holds. The school_codes filter
            // is added only for a non-empty string; exam 1024 with S01,S02 gives
            // v1/marking/student_info_list?exam_id=1024&school_codes=S01,S02.
            string url = string.Format("v1/marking/student_info_list?exam_id={0}", Arguments.Global_Test);
            if (!string.IsNullOrEmpty(school_codes))
                url = url + "&school_codes=" + school_codes;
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


            var reString = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;

            try
            {
                TKStudentUploadedResponse stuInfoResponse = reString != null ? JsonConvert.DeserializeObject<TKStudentUploadedResponse>(reString) : null;

                if (stuInfoResponse != null && stuInfoResponse.code == 0 && stuInfoResponse.data != null)
                {
                    // InServer is cleared on every row before the new marks go in. Students absent
                    // from the response, or with a status other than 1, therefore end up null.
                    SqliteHelper.ExecuteNonQuery("Update TK_Student set InServer = null");
                    string infoSql = "Update TK_Student set InServer='1' Where SId=@SId";
                    foreach (UploadedStatus u in stuInfoResponse.data)
                    {
                        if (u.status == 1)
                        {
                            // Each student with status 1 is marked by its own parameterized update
                            // on SId.
                            SQLiteParameter[] parameters = new SQLiteParameter[]
                            {
                                            new SQLiteParameter("@SId", u.student_id)
                            };
                            SqliteHelper.ExecuteNonQuery(infoSql, parameters);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Deserialization and database errors are logged with the request URL. A failed
                // HTTP status leaves the response null, so nothing changes and nothing is logged.
                string debugInfo = "获取学生上传状态出错\r\n";
                debugInfo += "Url：" + response.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                if (Arguments.Global_Route)
                {
                    debugInfo += "ApiPath: /" + url + "\r\n";
                }
                debugInfo += "\r\n" + "异常类型：" + ex.GetType().Name;
                debugInfo += "\r\n" + "异常消息：" + ex.Message;
                debugInfo += "\r\n" + "异常信息：" + ex.StackTrace;
                log.SystemErrorLog(debugInfo);   //记录本地日志
            }
        }

        #endregion

        #region 检测扫描仪设备 CheckScanDataSources
        /// <summary>
        /// 检测扫描仪设备
        /// </summary>
        private bool CheckScanDataSources()
        {
            // Returns true only once a source has been found and a test connection to it
            // succeeded; it then stores that source name in Arguments.Global_Scan_DataSource. With
            // no sources it reports that none was found, and with one source it tests that source
            // directly.
            var scancheck = new TwLib.Diagnostics(new TwLib.Froms.WinFormsWindowMessageHook(this));

            var list = scancheck.GetSourceNames();
            if (list == null || list.Count == 0)
            {
                MessageBox.Show(@"没有检测到扫描仪!", @"提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else if (list.Count == 1)
            {
                if (!scancheck.TestConnectDataSource(list[0]))
                {
                    MessageBox.Show(@"无法连接扫描仪!", @"提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    Arguments.Global_Scan_DataSource = list[0];
                    return true;
                }
            }
            else
            {
                // With several sources the operator picks one in DataSourceForm. Cancelling shows
                // a prompt, and a failed test connection shows an error; both fall through to
                // return false.
                DataSourceForm sourceForm = new DataSourceForm(list);
                sourceForm.ShowDialog();
                if (sourceForm.DialogResult == DialogResult.OK)
                {
                    if (!scancheck.TestConnectDataSource(sourceForm.Source))
                    {
                        MessageBox.Show(@"无法连接扫描仪!", @"提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        Arguments.Global_Scan_DataSource = sourceForm.Source;

                        return true;
                    }
                }
                else
                {
                    MessageBox.Show(@"请选择扫描仪", @"提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            return false;
        }
        #endregion

        #region 异步加载信息 DataAsync
        /// <summary>
        /// 异步加载信息
        /// </summary>
        delegate void DataAsync();
        #endregion
        delegate void DetecterAsync(bool flag);
    }
}
