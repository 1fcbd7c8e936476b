/*
 * Runs detection of scanned answer-sheet groups on a bounded set of worker threads and, once
 * polling shows the work has ended, turns the leftovers into failure records and export rows. The
 * constructor subscribes to the ScanScore's MultiScanAdded event. ScanScore_MultiScanAdded hands
 * each raised group to a new thread running MulitScanDetecterThread, which calls Detecter, marks
 * the group complete and frees its slot in _threadHashList. A caller polls HoleDetectedComplete,
 * which returns false while groups, threads or uploads are still active. Otherwise it classifies
 * the remaining students, writes rows into DtExp, and checks duplicate exam numbers against the
 * SQLite Student or TK_Student table. _threads, _threadHashList, _failStudents and DtExp are
 * shared between the raising thread, the workers and the poller, and Locker is held around the
 * thread-slot updates.
 */
using WelvaTia.V3.Domain;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BELRERIO.ScoringPaper.Data;
using BELRERIO.ScoringPaper.Data.PaperJson;
using BELRERIO.ScoringPaper.Data.Service;
using WelvaTia.AnswerPaperDesigner;
using WelvaTia.Heplers;
using WelvaTia.V3;
using log4net;
using Newtonsoft.Json;
using System.Threading;
using WelvaTia.V3.Service;

namespace WelvaTia.Runtime
{
    public partial class DoublePrintScoreService : DetectBaseService, IDisposable
    {
        private const int MAXTIMES = 1;

        /// <summary>
        /// Opened from the entry assembly's path, so the settings come from the running
        /// executable's .config file; the constructor reads filledRate from it.
        /// </summary>
        private Configuration config = ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetEntryAssembly().Location);

        /// <summary>
        /// Queue of scanned groups: its MultiScanAdded event starts a worker per group, and each
        /// worker removes its finished group again through RemoveMultiScan; HoleDetectedComplete
        /// inspects the remaining groups for objects not yet Complete.
        /// </summary>
        private ScanScore _scanScore = new ScanScore();
        private string _paperName = "";
        public string PaperName { get { return _paperName; } }
        public ScanScore ScanScore { get { return _scanScore; } }

        /// <summary>
        /// Students still to classify when HoleDetectedComplete runs its closing pass; it turns
        /// each one that has ScanObjects into a failure record and then clears the list.
        /// </summary>
        List<ScoreStudent> _scoreStudents = new List<ScoreStudent>();
        List<string> _existInfos = new List<string>();

        /// <summary>
        /// Upload groups; HoleDetectedComplete keeps returning false while any of them has
        /// IsFinished false, unless ForceStop is set.
        /// </summary>
        private List<StudentUploadGroup> _succStudents = new List<StudentUploadGroup>();

        public DoublePrintScoreService(string paperName, string scanJson, ScoreType scoreType, int sheetCount, bool isAdd = false)
        {
            // A missing filledRate key falls back to "0.45"; float.Parse reads the text with the
            // current culture's number format and throws FormatException if it does not parse.
            var rateSetting = config.AppSettings.Settings["filledRate"];
            string rate = (rateSetting != null ? rateSetting.Value : null) ?? "0.45";
            _fillRate = float.Parse(rate);
            // Connects the scan queue to the thread pool: each MultiScanAdded event is handled by
            // ScanScore_MultiScanAdded, which starts a worker for that group.
            _scanScore.MultiScanAdded += new EventHandler<MultiScanQTEventArgs>(ScanScore_MultiScanAdded);
            _paperName = paperName;
            // Removes every line break and every space, including spaces inside JSON string
            // values, giving one line; for example { "a": 1 } becomes {"a":1}.
            _jsonStr = scanJson.Replace("\n", "").Replace("\r", "").Replace(" ", "");
            _scoreType = scoreType;
            _sheetCount = sheetCount;
            _isAdd = isAdd;
            log = new LogService();
            // Clears the HandingImagesExp folder through DeleteFiles; Directory.CreateDirectory
            // then makes sure it exists and does nothing if it is already there.
            DeleteFiles(Application.StartupPath + "/HandingImagesExp/");
            Directory.CreateDirectory(Application.StartupPath + "/HandingImagesExp/");
        }

        /// <summary>
        /// The list HoleDetectedComplete fills; read it after that property has returned true,
        /// since entries are still appended and their statuses changed until then.
        /// </summary>
        public List<ScoreStudentExt> FailStudents
        {
            get { return _failStudents; }
        }

        /// <summary>
        /// 识别是否完成
        /// </summary>
        public bool HoleDetectedComplete
        {
            // Meant to be polled. Each call either returns false while work is still running, or
            // runs the closing pass and returns true. The closing pass records forcibly stopped
            // threads, classifies leftover students and reconciles duplicate exam numbers.
            get
            {
                try
                {
                    // First branch: some group still has an object not marked Complete. False is
                    // returned only if groups exist, _threadHashList is not empty and a worker is
                    // Running or WaitSleepJoin; with incomplete groups but no live thread the code
                    // falls through to the closing pass.
                    if (_scanScore.GetMultiScans().Any(x => x.Any(y => !y.Complete)))
                    {
                        if (_scanScore.GetMultiScans().Count > 0 && _threadHashList.Count > 0 && _threads.Any(x => x.Thread.ThreadState == ThreadState.Running || x.Thread.ThreadState == ThreadState.WaitSleepJoin))
                        {
                            HandingThread();
                            // With ForceStop set, the thread states are logged as errors and the
                            // property goes on to the closing pass instead of waiting; otherwise
                            // it logs them at debug level and reports not finished.
                            if (ForceStop)
                            {
                                foreach (var item in _threads)
                                {
                                    this.log.ErrorLog("Thread:" + item.GetHashCode() + "===>State:" + item.Thread.ThreadState.ToString());
                                }
                            }
                            else
                            {
                                foreach (var item in _threads)
                                {
                                    this.log.InfoLogDebug("Thread:" + item.GetHashCode() + "===>State:" + item.Thread.ThreadState.ToString());
                                }
                                return false;
                            }
                        }
                    }
                    else if (_threads.Any(x => x.Thread.ThreadState == ThreadState.Running || x.Thread.ThreadState == ThreadState.WaitSleepJoin))
                    {
                        HandingThread();
                        if (ForceStop)
                        {
                            foreach (var item in _threads)
                            {
                                this.log.ErrorLog("Thread:" + item.GetHashCode() + "===>State:" + item.Thread.ThreadState.ToString());
                            }
                        }
                        else
                        {
                            foreach (var item in _threads)
                            {
                                this.log.InfoLogDebug("Thread:" + item.GetHashCode() + "===>State:" + item.Thread.ThreadState.ToString());
                            }
                            return false;
                        }
                    }
                }
                catch (Exception e)
                {
                    // If reading the groups throws, the check is repeated on the thread states
                    // alone.
                    try
                    {
                        if (_threads.Any(x => x.Thread.ThreadState == ThreadState.Running || x.Thread.ThreadState == ThreadState.WaitSleepJoin))
                        {
                            HandingThread();
                            if (ForceStop)
                            {
                                foreach (var item in _threads)
                                {
                                    this.log.ErrorLog("Thread:" + item.GetHashCode() + "===>State:" + item.Thread.ThreadState.ToString());
                                }
                            }
                            else
                            {
                                foreach (var item in _threads)
                                {
                                    this.log.InfoLogDebug("Thread:" + item.GetHashCode() + "===>State:" + item.Thread.ThreadState.ToString());
                                }
                                return false;
                            }
                        }
                    }
                    catch (Exception xp)
                    {
                        // If that also throws and ForceStop is not set, the poll reports not
                        // finished. With ForceStop set, the exception is logged and the closing
                        // pass runs; for an AggregateException the logged message is the last
                        // inner one, because Handle overwrites exception for each.
                        if (ForceStop)
                        {
                            string exception = "";
                            if (xp is AggregateException)
                            {
                                (xp as AggregateException).Handle(x =>
                                {
                                    exception = x.Message;
                                    return true;
                                });
                            }
                            else
                            {
                                exception = xp.Message;
                            }
                            var msg = string.Format("\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", new object[]
                            {
                                xp.GetType().Name,
                                exception,
                                xp.StackTrace
                            });
                            this.log.ErrorLog(msg);
                        }
                        else
                        {
                            this.log.InfoLogDebug("Thread:" + "Exception==>" + xp.Message);
                            return false;
                        }
                    }
                }
                try
                {
                    // On a forced stop, each still-running worker's group becomes a failure with
                    // status OthreError and its image paths, skipping sequences already in
                    // _failStudents. Both thread lists are then cleared, so later polls see no
                    // live threads; any exception in this step is ignored.
                    if (ForceStop)
                    {
                        if (_threads.Any(x => x.Thread.ThreadState == ThreadState.Running || x.Thread.ThreadState == ThreadState.WaitSleepJoin))
                        {
                            foreach (var item in _threads.Where(x => x.Thread.ThreadState == ThreadState.Running || x.Thread.ThreadState == ThreadState.WaitSleepJoin))
                            {
                                ScoreStudentExt ss = new ScoreStudentExt();
                                // ThreadParameter is the MultiScanQTEventArgs passed to
                                // Thread.Start, so the unfinished group's sequence and image paths
                                // can be recovered from it.
                                ss.Sequence = (item.ThreadParameter as MultiScanQTEventArgs).Sequence;

                                foreach (var o in (item.ThreadParameter as MultiScanQTEventArgs).MultiObj)
                                {
                                    ss.OriginalImages.Add(o.ImagePath);
                                    ss.OImages.Add(o.ImagePath);
                                }
                                ss.ScoreStatus = StudentScoreStatus.OthreError;
                                if (!_failStudents.Any(x => x.Sequence == ss.Sequence))
                                {
                                    _failStudents.Add(ss);
                                }
                            }
                        }
                        // Clearing forgets the threads without stopping them; a worker that ends
                        // later still runs its finally block, and List.Remove on the emptied hash
                        // list simply returns false.
                        _threads.Clear();
                        _threadHashList.Clear();
                    }
                }
                catch (Exception)
                {
                }
                // Open uploads block completion even after every thread has ended, unless
                // ForceStop is set.
                if (this._succStudents.Any(x => !x.IsFinished) && !ForceStop)
                {
                    return false;
                }
                // Each remaining student with ScanObjects and a sequence not already in
                // _failStudents becomes a failure record plus a row in DtExp.
                foreach (var item in _scoreStudents)
                {
                    if (item.ScanObjects != null)
                    {
                        if (!_failStudents.Any(x => x.Sequence == item.Sequence))
                        {
                            ScoreStudentExt scoreStudent = new ScoreStudentExt();
                            scoreStudent.Sequence = item.Sequence;
                            foreach (var o in item.ScanObjects)
                            {
                                scoreStudent.ScanObjects.Add(o);
                                scoreStudent.PageNos.Add(o.ScanedJson.PageNumber);
                            }
                            // InfoRepeate stays InfoRepeate only if CheckStudentIsupload accepts
                            // the student, otherwise it becomes MissPaper; Absent stays Absent,
                            // and every other status becomes MissPaper.
                            if (item.ScoreStatus == StudentScoreStatus.InfoRepeate)
                            {
                                if (CheckStudentIsupload(item))
                                {
                                    scoreStudent.ScoreStatus = StudentScoreStatus.InfoRepeate;
                                }
                                else
                                {
                                    scoreStudent.ScoreStatus = StudentScoreStatus.MissPaper;
                                }

                            }
                            else if (item.ScoreStatus == StudentScoreStatus.Absent)
                            {
                                scoreStudent.ScoreStatus = StudentScoreStatus.Absent;
                            }
                            else
                            {
                                scoreStudent.ScoreStatus = StudentScoreStatus.MissPaper;
                            }
                            // StudentInfo comes from the first scan object's recognised
                            // StudentNumber; class and student number are left empty.
                            scoreStudent.StudentInfo = scoreStudent.ScanObjects[0].ScanedJson.StudentNumber;
                            scoreStudent.ClassNumber = "";
                            scoreStudent.StudentNumber = "";
                            scoreStudent.StudentName = item.StudentName;
                            lock (Locker)
                            {
                                var indexr = DtExp.NewRow();
                                indexr["扫描序号"] = scoreStudent.Sequence;
                                indexr["学生信息"] = scoreStudent.StudentInfo;
                                indexr["姓名"] = scoreStudent.StudentName;
                                // The 班级 and 学号 columns are filled only when the score type is not
                                // 客观题.
                                if (_scoreType != ScoreType.客观题)
                                {
                                    indexr["班级"] = scoreStudent.ClassNumber;
                                    indexr["学号"] = scoreStudent.StudentNumber;
                                }
                                indexr["答卷页数"] = scoreStudent.PageNos.Count;
                                // The 异常 column text follows the status: duplicate student,
                                // absent, or missing page / page-number error with the count, e.g.
                                // 缺页或页码识别错误(2页) for two pages.
                                if (scoreStudent.ScoreStatus == StudentScoreStatus.InfoRepeate)
                                {
                                    indexr["异常"] = "学生重复";
                                }
                                else if (scoreStudent.ScoreStatus == StudentScoreStatus.Absent)
                                {
                                    indexr["异常"] = "缺考";
                                }
                                else if (scoreStudent.ScoreStatus == StudentScoreStatus.MissPaper)
                                {
                                    indexr["异常"] = "缺页或页码识别错误(" + scoreStudent.PageNos.Count + "页)";
                                }
                                else
                                {
                                    indexr["异常"] = "答卷(" + scoreStudent.PageNos.Count + "页)";
                                }
                                indexr["是否匹配"] = "否";
                                // A 0 in PageNos is a page whose number was not read, so the row
                                // is marked 不能匹配. If the page count differs from _sheetCount the
                                // text is 页码未识别, otherwise the first missing number is named.
                                // Example: _sheetCount 2 and PageNos {1, 0} give 页码2未识别; PageNos
                                // {0} gives count 1 ≠ 2, so 页码未识别.
                                if (scoreStudent.PageNos.Contains(0))
                                {
                                    indexr["是否匹配"] = "不能匹配";
                                    if (scoreStudent.PageNos.Count != _sheetCount)
                                    {
                                        indexr["异常"] = "页码未识别";
                                    }
                                    else
                                    {
                                        // With _sheetCount entries, one of them 0, at most
                                        // _sheetCount−1 of the numbers 1.._sheetCount can be
                                        // present, so the loop always finds a missing one and no
                                        // never stays 0.
                                        int no = 0;
                                        for (int i = 1; i <= _sheetCount; i++)
                                        {
                                            if (!scoreStudent.PageNos.Contains((i)))
                                            {
                                                no = i;
                                                break;
                                            }
                                        }

                                        indexr["异常"] = "页码" + no + "未识别";
                                    }

                                }

                                DtExp.Rows.Add(indexr);
                                _failStudents.Add(scoreStudent);
                            }

                        }
                    }
                }
                // Cleared so a later poll does not turn the same students into failure records
                // again.
                _scoreStudents.Clear();
                // Duplicate pass: for each InfoRepeate failure, the table for the score type
                // (TK_Student for 客观题, Student otherwise) is searched for an already uploaded row
                // with the same exam number.
                if (_failStudents.Any(x => x.ScoreStatus == StudentScoreStatus.InfoRepeate))
                {
                    List<ScoreStudentExt> trueStudentExts = new List<ScoreStudentExt>();
                    foreach (var item in _failStudents)
                    {
                        if (item.ScoreStatus == StudentScoreStatus.InfoRepeate)
                        {
                            string sql = "";
                            // Single quotes are doubled so the exam number can sit inside the
                            // quoted SQL literals and the DataTable filter strings below; a null
                            // StudentInfo becomes an empty string.
                            string examNumber = (item.StudentInfo ?? "").Replace("'", "''");

                            if (_scoreType == ScoreType.客观题)
                            {
                                sql = "select Images,Json ,StudentName from TK_Student where ExamNumber='" + examNumber + "' and Isuploaded == '1'";
                            }
                            else
                            {
                                sql = "select Images,Json,StudentName from Student where ExamNumber='" + examNumber + "' and Isuploaded == '1'";
                            }
                            DataSet sqlData = SqliteHelper.ExecuteDataset(sql, null);
                            if (sqlData.Tables[0].Rows.Count > 0)
                            {
                                // A found row whose Images column is DBNull leads to no change.
                                // Otherwise the earlier upload is rebuilt as an InfoRepeateUpload
                                // record, using columns Images, Json and StudentName in the
                                // select's order, so the uploaded copy also appears among the
                                // failures.
                                if (sqlData.Tables[0].Rows[0][0] != DBNull.Value)
                                {
                                    ScoreStudentExt scoreStudent = new ScoreStudentExt();
                                    scoreStudent.ScoreStatus = StudentScoreStatus.InfoRepeateUpload;
                                    var jsonStr = sqlData.Tables[0].Rows[0][1].ToString();
                                    if (_scoreType == ScoreType.客观题)
                                    {
                                        scoreStudent.TKScoreJson = JsonService.LoadFormJsonFile<TKScoredPaperJson>(jsonStr);
                                    }
                                    else
                                    {
                                        scoreStudent.ScoreJson = JsonService.LoadFormJsonFile<ScoredPaperJson>(jsonStr);
                                    }
                                    // The stored Images value is a '|'-separated path list; its
                                    // item count later fills 答卷页数.
                                    scoreStudent.Images = sqlData.Tables[0].Rows[0][0].ToString().Split('|').ToList();
                                    scoreStudent.StudentInfo = item.StudentInfo;
                                    scoreStudent.StudentName = sqlData.Tables[0].Rows[0][2].ToString();
                                    // The earlier upload's row leaves DtResult, and its 扫描序号
                                    // becomes this record's Sequence; if that value does not parse
                                    // as an int, Sequence keeps its default.
                                    DataRow[] dataRows = DtResult.Select("学生信息='" + examNumber + "'");
                                    if (dataRows.Length > 0)
                                    {
                                        try
                                        {
                                            scoreStudent.Sequence = int.Parse(dataRows[0]["扫描序号"].ToString());
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        DtResult.Rows.Remove(dataRows[0]);
                                    }
                                    var indexr = DtExp.NewRow();
                                    indexr["扫描序号"] = scoreStudent.Sequence;
                                    indexr["学生信息"] = scoreStudent.StudentInfo;
                                    indexr["姓名"] = scoreStudent.StudentName;
                                    if (_scoreType != ScoreType.客观题)
                                    {
                                        indexr["班级"] = scoreStudent.ClassNumber;
                                        indexr["学号"] = scoreStudent.StudentNumber;
                                    }
                                    indexr["答卷页数"] = scoreStudent.Images.Count;
                                    indexr["异常"] = "学生重复";
                                    indexr["是否匹配"] = "否";


                                    DtExp.Rows.Add(indexr);

                                    trueStudentExts.Add(scoreStudent);
                                    // Clearing Isuploaded means later queries with Isuploaded ==
                                    // '1' no longer find this exam number, so the uploaded copy is
                                    // not matched a second time.
                                    if (_scoreType == ScoreType.客观题)
                                    {
                                        sql = "update TK_Student set Isuploaded = Null where ExamNumber='" + examNumber + "'";
                                    }
                                    else
                                    {
                                        sql = "update Student set Isuploaded = Null where ExamNumber='" + examNumber + "'";
                                    }
                                    SqliteHelper.ExecuteNonQuery(sql, null);
                                }
                            }
                            else
                            {
                                // With no uploaded row, the duplicate is paired with a failure of
                                // the same StudentInfo whose image or scoring step failed. That
                                // record becomes MissInfo with DBStudentId 0, and its export row
                                // is replaced by one marked 学生重复(上传失败).
                                var student = _failStudents.FirstOrDefault(x => ((x.ScoreStatus == StudentScoreStatus.ImageFial || x.ScoreStatus == StudentScoreStatus.ScoreFial) && x.StudentInfo == item.StudentInfo));
                                if (student != null)
                                {
                                    var dbr = DtExp.Select("学生信息='" + examNumber + "'");
                                    if (dbr.Length > 0)
                                    {
                                        DtExp.Rows.Remove(dbr[0]);
                                    }
                                    else
                                    {
                                        // If the row is not in DtExp yet, the lookup is retried
                                        // once after 3.5 seconds; if it is still absent, the new
                                        // row is added without removing one.
                                        Thread.Sleep(3500);
                                        dbr = DtExp.Select("学生信息='" + examNumber + "'");
                                        if (dbr.Length > 0)
                                        {
                                            DtExp.Rows.Remove(dbr[0]);
                                        }
                                    }

                                    var indexr = DtExp.NewRow();
                                    indexr["扫描序号"] = student.Sequence;
                                    indexr["学生信息"] = student.StudentInfo;
                                    indexr["姓名"] = student.StudentName;
                                    if (_scoreType != ScoreType.客观题)
                                    {
                                        indexr["班级"] = student.ClassNumber;
                                        indexr["学号"] = student.StudentNumber;
                                    }
                                    indexr["答卷页数"] = student.PageNos.Count;
                                    indexr["异常"] = "学生重复(上传失败)";
                                    indexr["是否匹配"] = "否";
                                    student.DBStudentId = 0;
                                    student.ScoreStatus = StudentScoreStatus.MissInfo;
                                    DtExp.Rows.Add(indexr);
                                }

                            }
                        }
                    }
                    // Appended after the loop, because adding to _failStudents while the foreach
                    // enumerates it would throw InvalidOperationException.
                    _failStudents.AddRange(trueStudentExts);
                }
                return true;
            }
        }

        void ScanScore_MultiScanAdded(object sender, MultiScanQTEventArgs e)
        {

            // Back-pressure: the raising thread blocks, polling every 50 ms, until a worker frees
            // a slot in _threadHashList; with ForceStop it returns and the group gets no worker.
            while (_threadHashList.Count >= ThreadCount)
            {
                if (ForceStop)
                {
                    return;
                }
                Thread.Sleep(50);
            }
            // Start and registration happen inside Locker, and a worker's finally block takes the
            // same lock before removing its hash, so that removal cannot run before this Add even
            // if the thread ends at once.
            lock (Locker)
            {
                // _threads also keeps entries for ended threads for HoleDetectedComplete to
                // inspect. Below ThreadCount a new entry is appended; at or above it an ended
                // entry is replaced, and if all entries are still live the new one is appended
                // anyway.
                if (_threads.Count < ThreadCount)
                {
                    var th = new System.Threading.Thread(MulitScanDetecterThread);
                    th.Start(e);
                    _threads.Add(new ThreadObject() { Thread = th, ThreadParameter = e, StartTime = DateTime.Now });
                    _threadHashList.Add(th.GetHashCode());
                }
                else
                {
                    var ed_th = _threads.FirstOrDefault(x => x.Thread.ThreadState != ThreadState.Running && x.Thread.ThreadState != ThreadState.WaitSleepJoin);
                    if (ed_th == null)
                    {
                        var th = new System.Threading.Thread(MulitScanDetecterThread);
                        th.Start(e);
                        _threads.Add(new ThreadObject() { Thread = th, ThreadParameter = e, StartTime = DateTime.Now });
                        _threadHashList.Add(th.GetHashCode());
                    }
                    else
                    {
                        _threads.Remove(ed_th);
                        var th = new System.Threading.Thread(MulitScanDetecterThread);
                        th.Start(e);
                        _threads.Add(new ThreadObject() { Thread = th, ThreadParameter = e, StartTime = DateTime.Now });
                        _threadHashList.Add(th.GetHashCode());
                    }
                }
            }

        }

        /// <summary>
        /// One thread per group (the pages of one double-printed sheet): Detecter reads them, joins
        /// them to their student by exam number across groups and uploads; then the group is marked
        /// complete and the thread gives up its slot.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        void MulitScanDetecterThread(object ob)
        {
            MultiScanQTEventArgs e = ob as MultiScanQTEventArgs;
            // Output folder by score type: TK gives TongKao, Intelligent gives IntelligentScoring,
            // and any other type gives NetScoring, under the startup path and _folderName; dir is
            // a field that every worker sets.
            string folderName = _scoreType == ScoreType.TK ? "TongKao" : _scoreType == ScoreType.Intelligent ? "IntelligentScoring" : "NetScoring";
            dir = Application.StartupPath + "\\" + folderName + "\\" + _folderName;
            Directory.CreateDirectory(dir);
            // The sheet record carries the group's sequence and its image paths in FImages, which
            // Detecter works from.
            ScoreStudentExt sheet = new ScoreStudentExt() { Sequence = e.Sequence };
            sheet.FImages.AddRange(e.MultiObj.Select(x => x.ImagePath));
            // The finally block runs even if Detecter throws. It marks the group's objects
            // Complete, removes the group from _scanScore and removes this thread's hash from
            // _threadHashList. That lets a waiting ScanScore_MultiScanAdded start the next worker
            // and lets HoleDetectedComplete count the group as done.
            try
            {
                Detecter(sheet);
            }
            finally
            {
                foreach (var obj in e.MultiObj)
                {
                    obj.Complete = true;
                }
                _scanScore.RemoveMultiScan(e.MultiObj);
                lock (Locker)
                {
                    _threadHashList.Remove(Thread.CurrentThread.GetHashCode());
                }
            }
        }

        void HandingThread()
        {
        }

    }
}
