/*
 * Recognises scanned answer sheets, groups their pages into students by the exam number read from
 * each sheet, builds TK, Net or Intelligent score JSON and uploads page images and scores,
 * recording each outcome as a row in DtResult, DtMiss or DtExp. Each ScanAdded event starts an
 * ImportDetecterThread worker, limited to ThreadCount through _threadHashList. Workers share the
 * student lists, _existInfos and the tables, and change them under Locker. A matched student goes
 * to DtMiss when CheckIsScanMiss returns true, and is otherwise uploaded through a group in
 * _succStudents. HoleDetectedComplete reports when workers and groups are done and splits leftover
 * partial students into failures. MissOrFailProcess uploads held students, merges failed fragments
 * and recognises flagged images again.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;
using PeldeVik;
using WelvaTia.Heplers;
using BELRERIO.ScoringPaper.Data;
using BELRERIO.ScoringPaper.Data.PaperJson;
using WelvaTia.WebClient;
using BELRERIO.ScoringPaper.Data.Service;
using Newtonsoft.Json;
using BELRERIO.ScoringPaper.Data.Upload;
using System.Threading;
using System.Runtime.ExceptionServices;
using WelvaTia.AnswerPaperDesigner;
using BELRERIO.ScoringPaper.Utility;
using WelvaTia.V3.Domain;
using WelvaTia.V3.Service;
using System.Net.Http.Headers;


namespace WelvaTia.Runtime
{
    /// <summary>
    /// Turns scanned sheets into per-student results. Each sheet is recognised on its own worker
    /// thread, pages are grouped by the student number read from the sheet, and complete groups are
    /// uploaded. Every sheet that cannot be completed ends up as a row in DtExp and an entry in
    /// _failStudents, keyed by its scan sequence.
    /// </summary>
    public class ImportScoreService : DetectBaseService, IDisposable
    {
        /// <summary>
        /// Each detection loop gives up once this many attempts have failed. At 1, a sheet is tried
        /// exactly once before it is reported as unreadable.
        /// </summary>
        private const int MAXTIMES = 1;

        /// <summary>
        /// Opened from the entry assembly's own config file, so the fill rate below comes from the
        /// running executable's settings.
        /// </summary>
        private System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetEntryAssembly().Location);
        /// <summary>
        /// The source of scans. Its ScanAdded event drives every worker, and each worker marks its
        /// scan Complete and passes it to RemoveScan when it is done with the sheet. Dispose sets
        /// this field to null after unhooking the handler.
        /// </summary>
        ScanScore _scanScore = new ScanScore();        
        /// <summary>
        /// Set only by the constructor and read through PaperName. Nothing else in this class reads
        /// or changes it.
        /// </summary>
        string _paperName = "";

        public string PaperName
        {
            get { return _paperName; }
        }

        public DetecterErrorType ErrorType { get; set; }
        public bool ExpImagePrecessing { get; set; }
        /// <summary>
        /// Returns the same instance the constructor subscribed to. HoleDetectedComplete reads its
        /// GetScans list to see whether any sheet is still incomplete, so a caller that resets it
        /// through this property also changes what that check sees.
        /// </summary>
        public ScanScore ScanScore
        {
            get
            {
                return _scanScore;
            }
        }

        /// <summary>
        /// Students whose pages are still being collected. An entry leaves this list once it is
        /// matched, or is turned into per-sheet failures when processing finishes.
        /// </summary>
        List<ScoreStudentExt> _scoreStudents = new List<ScoreStudentExt>();
        /// <summary>
        /// Exam numbers already given to a student in this run. The first sheet set that claims a
        /// number is treated as the real student, and later sets with the same number are treated
        /// as repeats.
        /// </summary>
        List<string> _existInfos = new List<string>();
        /// <summary>
        /// Returns the live list, not a copy. MissOrFailProcessThread clears the list it holds and
        /// then points the field at a new list, so a reference taken before that pass sees an
        /// emptied list. Dispose sets the field to null.
        /// </summary>
        public List<ScoreStudentExt> FailStudents
        {
            get { return _failStudents; }
        }

        /// <summary>
        /// One upload group per successfully matched student. HoleDetectedComplete waits until
        /// every group reports IsFinished.
        /// </summary>
        List<StudentUploadGroup> _succStudents = new List<StudentUploadGroup>();

        /// <summary>
        /// Reads the fill threshold, stores the paper settings, subscribes to scans and empties the
        /// exception image folder. sheetCount is the page count that every match check compares
        /// against, with pages 1 to sheetCount expected. isAdd changes scoring_method and the
        /// meaning of type 10 marks. scanJson is cleaned once and shared by every Detecter the
        /// service creates.
        /// </summary>
        public ImportScoreService(string paperName, string scanJson, ScoreType scoreType, int sheetCount, bool isAdd = false)
        {
            // The configured value is parsed with the current culture, so a machine that uses a
            // decimal comma needs a setting such as "0,45".
            string filledRate = config.AppSettings.Settings["filledRate"]?.Value ?? "0.45";
            // The fill rate is passed to every DoDetect call as the threshold for a mark to count
            // as filled.
            _fillRate = float.Parse(filledRate);
            // From this point any ScanAdded raised by _scanScore starts a worker, so the fields
            // set below are assigned before the first sheet only if no scan is raised during
            // construction. Dispose removes this same handler.
            _scanScore.ScanAdded += ScanScore_ScanAdded;
            _paperName = paperName;
            // Newlines and all spaces are removed before the JSON is handed to each Detecter. This
            // also removes spaces inside string values.
            _jsonStr = scanJson.Replace("\n", "").Replace("\r", "").Replace(" ", "");
            // _scoreType chooses the output folder, the third DoDetect argument, which JSON
            // builder runs, which table CheckStudent reads and which upload endpoint is used.
            _scoreType = scoreType;
            // Every match test compares PageNos against this count. With 2, a student is matched
            // only when exactly two pages have arrived and both 1 and 2 are among them.
            _sheetCount = sheetCount;
            // When true, scoring_method is 0 in every ScoreJson built here and a marked type 10
            // box gives "true". When false, scoring_method is 1 and a marked type 10 box gives
            // "false".
            _isAdd = isAdd;
            // Created in the constructor because workers, upload helpers and HoleDetectedComplete
            // all write through log from their first step.
            log = new LogService();
            // Each new service empties the exception image folder and then recreates it, so images
            // from an earlier run are lost.
            DeleteFiles(Application.StartupPath + "/HandingImagesExp/");
            Directory.CreateDirectory(Application.StartupPath + "/HandingImagesExp/");
        }

        /// <summary>
        /// Returns false while recognition or uploads are still running, unless ForceStop is set.
        /// Once it returns true, it has also turned every sheet left waiting in _scoreStudents into
        /// a failure row and cleared that list, so the first true result changes state.
        /// </summary>
        public bool HoleDetectedComplete
        {
            get
            {
                // The first try only decides whether to return false early. Falling through means
                // no live thread holds completion back, or ForceStop is set and the live threads
                // are only logged.
                try
                {
                    // GetScans can throw while workers are changing it. The catch below repeats
                    // the running-thread check without it.
                    if (ScanScore.GetScans().Any(x => x.Complete == false))
                    {
                        // Incomplete scans only block completion while a worker thread is actually
                        // alive. Scans whose thread has already died do not hold it back.
                        if (ScanScore.GetScans().Count > 0 && _threadHashList.Count > 0 && _threads.Any(x => x.Thread.ThreadState == ThreadState.Running || x.Thread.ThreadState == ThreadState.WaitSleepJoin))
                        {
                            // With ForceStop, live threads are only logged here and do not block.
                            // The block further down records them as failures.
                            if (ForceStop)
                            {
                                // Under ForceStop each tracked thread's state goes to the error
                                // log, so a forced stop leaves a record of which threads were
                                // still alive when completion was forced.
                                foreach (var item in _threads)
                                {
                                    log.ErrorLog("Thread:" + item.GetHashCode() + "===>State:" + item.Thread.ThreadState.ToString());
                                }
                            }
                            else
                            {
                                // Without ForceStop the states go to the debug log on every poll,
                                // and a single live thread is enough to report not yet complete.
                                foreach (var item in _threads)
                                {
                                    log.InfoLogDebug("Thread:" + item.GetHashCode() + "===>State:" + item.Thread.ThreadState.ToString());
                                }
                                return false;
                            }
                        }
                    }
                    else if (_threads.Any(x => x.Thread.ThreadState == ThreadState.Running || x.Thread.ThreadState == ThreadState.WaitSleepJoin))
                    {
                        // Even when every scan is marked complete, a worker can still be running
                        // its cleanup after obj.Complete is set. Such a thread holds completion
                        // back in the same way unless ForceStop is set.
                        if (ForceStop)
                        {
                            foreach (var item in _threads)
                            {
                                log.ErrorLog("Thread:" + item.GetHashCode() + "===>State:" + item.Thread.ThreadState.ToString());
                            }
                        }
                        else
                        {
                            foreach (var item in _threads)
                            {
                                log.InfoLogDebug("Thread:" + item.GetHashCode() + "===>State:" + item.Thread.ThreadState.ToString());
                            }
                            return false;
                        }
                    }
                }
                catch (Exception)
                {
                    // The fallback repeats only the _threads check and does not read the scan
                    // list, which was the part that threw.
                    try
                    {
                        if (_threads.Any(x => x.Thread.ThreadState == ThreadState.Running || x.Thread.ThreadState == ThreadState.WaitSleepJoin))
                        {
                            if (ForceStop)
                            {
                                foreach (var item in _threads)
                                {
                                    log.ErrorLog("Thread:" + item.GetHashCode() + "===>State:" + item.Thread.ThreadState.ToString());
                                }
                            }
                            else
                            {
                                foreach (var item in _threads)
                                {
                                    log.InfoLogDebug("Thread:" + item.GetHashCode() + "===>State:" + item.Thread.ThreadState.ToString());
                                }
                                return false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // If even the thread check throws, a forced stop logs the exception and
                        // falls through to the cleanup below. Otherwise the property reports not
                        // yet complete and the next poll tries again.
                        if (ForceStop)
                        {
                            string exception = "";
                            // For an AggregateException, Handle visits each inner exception, so
                            // the message kept is the last one visited. Because the predicate
                            // returns true for every inner exception, Handle does not throw them
                            // again.
                            if (ex is AggregateException)
                            {
                                (ex as AggregateException).Handle(x =>
                                {
                                    exception = x.Message;
                                    return true;
                                });
                            }
                            else
                            {
                                exception = ex.Message;
                            }
                            string errMsg = string.Format("\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, exception, ex.StackTrace);
                            log.ErrorLog(errMsg);
                        }
                        else
                        {
                            log.InfoLogDebug("Thread:Exception==>" + ex.Message);
                            return false;
                        }
                    }
                }
                // The forced-stop cleanup has its own try, so an error while reading a thread's
                // parameter cannot stop the pending uploads check and the split of waiting
                // students below.
                try
                {
                    // On forced stop, each sheet still held by a live thread becomes an OthreError
                    // failure, using the first image of its scan arguments. The thread is not
                    // waited for.
                    if (ForceStop)
                    {
                        if (_threads.Any(x => x.Thread.ThreadState == ThreadState.Running || x.Thread.ThreadState == ThreadState.WaitSleepJoin))
                        {
                            // Only threads that are running or sleeping are reported. Threads that
                            // already finished have either recorded their own outcome or were
                            // dropped without one.
                            foreach (var item in _threads.Where(x => x.Thread.ThreadState == ThreadState.Running || x.Thread.ThreadState == ThreadState.WaitSleepJoin))
                            {
                                ScoreStudentExt ss = new ScoreStudentExt();
                                // ThreadParameter is the ScanEventArgs the thread was started with
                                // in ScanScore_ScanAdded. It carries the scan sequence and the
                                // scan object with the image path.
                                ss.Sequence = ((ScanEventArgs)item.ThreadParameter).Sequence;
                                ss.OriginalImages.Add(((ScanEventArgs)item.ThreadParameter).Obj.ImagePath);
                                ss.OImages.Add(((ScanEventArgs)item.ThreadParameter).Obj.ImagePath);
                                ss.ScoreStatus = StudentScoreStatus.OthreError;
                                // Failures are keyed by Sequence. A sheet that already has a
                                // failure entry is not added twice.
                                if(!_failStudents.Any(x => x.Sequence == ss.Sequence))
                                {
                                    _failStudents.Add(ss);
                                }
                            }
                        }
                        // Both lists are cleared so that a later call does not see the abandoned
                        // threads as still running.
                        _threads.Clear();
                        // _threadHashList is cleared together with _threads, so
                        // ScanScore_ScanAdded stops waiting for slots that the abandoned threads
                        // still held.
                        _threadHashList.Clear();
                    }
                }
                catch (Exception) { }
                // Uploads started by AddToSuccessStudent must finish first, because their failures
                // still add rows to DtExp and _failStudents.
                if (_succStudents.Any(x => !x.IsFinished) && !ForceStop)
                {
                    return false;
                }
                // Students still waiting for pages at this point will never be completed. Each of
                // their sheets becomes its own failure entry with empty class and student numbers.
                foreach (var item in _scoreStudents)
                {
                    // An entry whose ScanObjects was set to null contributes no failure rows. Its
                    // sheets must already be recorded elsewhere to show up at all.
                    if (item.ScanObjects != null)
                    {
                        foreach (var scanObj in item.ScanObjects)
                        {
                            // Sheets that already have a failure entry, by sequence, are not
                            // recorded again. Example: for a waiting two-page student whose page
                            // 1, sequence 7, was already recorded as absent, only page 2 gets a
                            // new entry and row.
                            if (!_failStudents.Any(x => x.Sequence == scanObj.Sequence))
                            {
                                ScoreStudentExt ss = new ScoreStudentExt();
                                // StudentExist is copied so the row label below can choose between
                                // "学生不存在" and the page label.
                                ss.StudentExist = item.StudentExist;
                                ss.Sequence = scanObj.Sequence;
                                ss.ScanObjects.Add(scanObj);
                                // For a repeated student number, the sheet is shown as a duplicate
                                // only if the local database already marks that exam number as
                                // uploaded. Otherwise it is shown as a missing page.
                                if (item.ScoreStatus == StudentScoreStatus.InfoRepeate)
                                {
                                    // StudentInfo is set before the database check because
                                    // CheckStudentIsupload looks the exam number up through
                                    // ss.StudentInfo.
                                    ss.StudentInfo = scanObj.ScanedJson.StudentNumber;
                                    if (CheckStudentIsupload(ss))
                                    {
                                        ss.ScoreStatus = StudentScoreStatus.InfoRepeate;
                                    }
                                    else
                                    {
                                        ss.ScoreStatus = StudentScoreStatus.MissPaper;
                                    }
                                }
                                else
                                {
                                    ss.ScoreStatus = StudentScoreStatus.MissPaper;
                                }
                                // Set again for every status, so the failure shows the number read
                                // from this sheet even when it was not a repeat.
                                ss.StudentInfo = scanObj.ScanedJson.StudentNumber;
                                // Class and student numbers are left empty, so the row identifies
                                // the sheet only by its sequence, its exam number and the copied
                                // name.
                                ss.ClassNumber = "";
                                ss.StudentNumber = "";
                                ss.StudentName = item.StudentName;
                                // Each split entry holds exactly one page, so 答卷页数 in its row is
                                // always 1.
                                ss.PageNos.Add(scanObj.ScanedJson.PageNumber);
                                // The row and the list entry are added under one lock. Under
                                // ForceStop, abandoned workers may still be writing to DtExp and
                                // _failStudents at the same time.
                                lock (Locker)
                                {
                                    DataRow newRow = DtExp.NewRow();
                                    newRow["扫描序号"] = ss.Sequence;
                                    newRow["学生信息"] = ss.StudentInfo;
                                    newRow["姓名"] = ss.StudentName;
                                    newRow["班级"] = ss.ClassNumber;
                                    newRow["学号"] = ss.StudentNumber;
                                    newRow["答卷页数"] = ss.PageNos.Count;
                                    // 是否匹配 starts as "否". Only an unread page number changes it to
                                    // "不能匹配", and ReDetecter later deletes rows by that value.
                                    newRow["是否匹配"] = "否";
                                    // The order gives a repeated number priority over a student
                                    // who does not exist, and that in turn priority over an unread
                                    // page number.
                                    if (item.ScoreStatus == StudentScoreStatus.InfoRepeate)
                                    {
                                        newRow["异常"] = "学生重复";
                                    }
                                    else if (!ss.StudentExist)
                                    {
                                        newRow["异常"] = "学生不存在";
                                    }
                                    else if (scanObj.ScanedJson.PageNumber == 0)
                                    {
                                        // PageNumber 0 is treated as "not read": such a sheet
                                        // cannot be placed in any page slot, so it can never
                                        // complete a student.
                                        newRow["异常"] = "页码未识别";
                                        newRow["是否匹配"] = "不能匹配";
                                    }
                                    else
                                    {
                                        // Otherwise the label is "答卷" followed by the page number,
                                        // for example "答卷2" for a lone page 2 of a two-page paper.
                                        newRow["异常"] = "答卷" + scanObj.ScanedJson.PageNumber;
                                    }
                                    DtExp.Rows.Add(newRow);
                                    _failStudents.Add(ss);
                                }
                            }
                        }
                    }
                }
                // Clearing the list here means a second call will not report the same sheets
                // again.
                _scoreStudents.Clear();
                return true;
            }
        }


        /// <summary>
        /// Runs the miss/fail pass on its own thread. The caller polls MissOrFailProcessComplete,
        /// and the thread's hash is counted in _threadHashList like a worker's.
        /// </summary>
        public void MissOrFailProcess()
        {
            // The flag is reset before the thread starts, so a poller never sees the true value
            // left by an earlier pass.
            MissOrFailProcessComplete = false;
            Thread thread = new Thread(MissOrFailProcessThread);
            thread.Start();
            // The hash is added after Start and removed by MissOrFailProcessThread just before it
            // sets the completion flag. While it is listed, ScanScore_ScanAdded counts this thread
            // against ThreadCount.
            _threadHashList.Add(thread.GetHashCode());
        }

        /// <summary>
        /// The attributes let this thread catch corrupted-state exceptions, which the native
        /// recognition code can raise.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        private void MissOrFailProcessThread()
        {
            // This list is reused. It first collects students whose upload failed, and after it is
            // cleared it collects everything that stays failed.
            List<ScoreStudentExt> uploaded = new List<ScoreStudentExt>();
            // Upside-down and rotated entries are collected here instead of being merged. They are
            // never put back into _failStudents and are handed to Detecter at the end.
            List<ScoreStudentExt> needFix = new List<ScoreStudentExt>();

            // When IgnoreMiss is set, the held students are not uploaded and _missStudents and
            // DtMiss are left as they are.
            if (!IgnoreMiss)
            {
                for (int i = 0; i < _missStudents.Count; i++)
                {
                    // Entries on the miss list were matched and have their JSON built already, so
                    // no page check is done before uploading.
                    ScoreStudentExt ss = _missStudents[i];
                    // Students on the miss list were matched and fully built but had blank
                    // objective answers. They are uploaded unchanged here.
                    DoUploadScore(ss);
                    // DoUploadScore reports only through ScoreStatus, so each branch tests it
                    // after the call. A status other than the three tested leaves the student out
                    // of both lists.
                    if (ss.ScoreStatus == StudentScoreStatus.Uploaded)
                    {
                        lock (Locker)
                        {
                            // A result row has one column per question, named "No." plus the
                            // system number. Assigning to a column the table lacks throws, and the
                            // empty catch skips that question.
                            DataRow newRow = DtResult.NewRow();
                            newRow["扫描序号"] = ss.Sequence;
                            newRow["学生信息"] = ss.StudentInfo;
                            newRow["姓名"] = ss.StudentName;
                            // TK rows leave class and student number unset, since TK students
                            // carry only the exam number.
                            if (_scoreType != ScoreType.TK)
                            {
                                newRow["班级"] = ss.ClassNumber;
                                newRow["学号"] = ss.StudentNumber;
                            }
                            foreach (var q in ss.Questions)
                            {
                                try
                                {
                                    // Objective questions show their answer letters. Subjective
                                    // ones have no Answer, so their score text is shown instead.
                                    newRow["No." + q.SystemNo] = String.IsNullOrEmpty(q.Answer) ? q.Score : q.Answer;
                                }
                                catch (Exception) { }
                            }
                            // The row goes into DtResult before the DtMiss row is removed, and
                            // both happen under the lock so a reader holding Locker never sees the
                            // student missing from both tables.
                            DtResult.Rows.Add(newRow);
                            // The sequence is put straight into the filter expression. This works
                            // only because it is an int, and a negative synthetic sequence still
                            // parses.
                            foreach (var item in DtMiss.Select("扫描序号=" + ss.Sequence))
                            {
                                DtMiss.Rows.Remove(item);
                            }
                        }
                        // The scan objects of uploaded students are dropped so their images can be
                        // collected.
                        ss.ScanObjects = null;
                        // Clearing the local variable does not affect the list. The object stays
                        // in _missStudents until the Clear after the loop.
                        ss = null;
                    }
                    else if (ss.ScoreStatus == StudentScoreStatus.ImageFial)
                    {
                        lock (Locker)
                        {
                            DataRow newRow = DtExp.NewRow();
                            newRow["扫描序号"] = ss.Sequence;
                            newRow["学生信息"] = ss.StudentInfo;
                            newRow["姓名"] = ss.StudentName;
                            if (_scoreType != ScoreType.TK)
                            {
                                newRow["班级"] = ss.ClassNumber;
                                newRow["学号"] = ss.StudentNumber;
                            }
                            newRow["答卷页数"] = ss.PageNos.Count;
                            newRow["异常"] = "图片上传失败";
                            newRow["是否匹配"] = "是";
                            DtExp.Rows.Add(newRow);
                            // The failed student is moved into uploaded, which becomes the new
                            // _failStudents below. The second loop then builds its JSON again and
                            // retries the upload when its pages are complete.
                            uploaded.Add(ss);
                            // Its DtMiss row is removed because the student is now shown in DtExp
                            // with the upload error.
                            foreach (var item in DtMiss.Select("扫描序号=" + ss.Sequence))
                            {
                                DtMiss.Rows.Remove(item);
                            }
                        }
                    }
                    else if (ss.ScoreStatus == StudentScoreStatus.ScoreFial)
                    {
                        lock (Locker)
                        {
                            DataRow newRow = DtExp.NewRow();
                            newRow["扫描序号"] = ss.Sequence;
                            newRow["学生信息"] = ss.StudentInfo;
                            newRow["姓名"] = ss.StudentName;
                            if (_scoreType != ScoreType.TK)
                            {
                                newRow["班级"] = ss.ClassNumber;
                                newRow["学号"] = ss.StudentNumber;
                            }
                            newRow["答卷页数"] = ss.PageNos.Count;
                            newRow["异常"] = "分数上传失败";
                            newRow["是否匹配"] = "是";
                            DtExp.Rows.Add(newRow);
                            // Score failures take the same path as image failures: a DtExp row
                            // now, and a retry in the loop below.
                            uploaded.Add(ss);
                            foreach (var item in DtMiss.Select("扫描序号=" + ss.Sequence))
                            {
                                DtMiss.Rows.Remove(item);
                            }
                        }
                    }
                }
                // Students whose upload failed have been moved into uploaded, and the rest were
                // uploaded, so the miss list is emptied.
                _missStudents.Clear();
            }
            // Each fail entry either goes to needFix, merges into an earlier fragment already in
            // uploaded, or is appended to uploaded as a new entry.
            foreach (var item in _failStudents)
            {
                // Upside-down and rotated sheets are left out of the merge. They are recognised
                // again from their rotated image at the end.
                if (item.ScoreStatus == StudentScoreStatus.UpsideDown || item.ScoreStatus == StudentScoreStatus.ImageRotation)
                {
                    needFix.Add(item);
                }
                else
                {
                    // Fragments of one enrolled student, found by DBStudentId > 0, are merged into
                    // the first entry that has a missing-info, missing-page or absent status.
                    // Their pages and scans are joined so the full set can be checked again below.
                    // Absence carries over if any fragment was absent.
                    if (uploaded.Any(x => x.DBStudentId > 0 && x.DBStudentId == item.DBStudentId && (x.ScoreStatus == StudentScoreStatus.MissInfo || x.ScoreStatus == StudentScoreStatus.MissPaper || x.ScoreStatus == StudentScoreStatus.Absent)))
                    {
                        ScoreStudentExt ss = uploaded.First(x => x.DBStudentId > 0 && x.DBStudentId == item.DBStudentId && (x.ScoreStatus == StudentScoreStatus.MissInfo || x.ScoreStatus == StudentScoreStatus.MissPaper || x.ScoreStatus == StudentScoreStatus.Absent));
                        // Pages and scans are appended without removing duplicates. Two one-page
                        // fragments of a two-page student, pages 1 and 2, become one entry with
                        // pages {1,2}, which the loop below can accept and upload.
                        ss.PageNos.AddRange(item.PageNos);
                        ss.ScanObjects.AddRange(item.ScanObjects);
                        if (!ss.IsAbsent)
                        {
                            ss.IsAbsent = item.IsAbsent;
                        }
                    }
                    else
                    {
                        // An entry with no earlier qualifying fragment is kept as it is. A later
                        // fragment of the same student can then merge into it, provided this
                        // entry's status is missing-info, missing-page or absent.
                        uploaded.Add(item);
                    }
                }
            }
            // _failStudents is rebuilt from the merged list, so everything below works on merged
            // students.
            _failStudents.Clear();
            foreach (var item in uploaded)
            {
                _failStudents.Add(item);
            }
            uploaded.Clear();
            // The loop reads _failStudents by index and writes only to uploaded, so the list it
            // walks does not grow during the pass.
            for (int i = 0; i < _failStudents.Count; i++)
            {
                ScoreStudentExt ss = _failStudents[i];

                // Sheets that could not be recognised, or that failed for another reason, stay
                // failed unchanged.
                if (ss.ScoreStatus == StudentScoreStatus.CanNotDetecter || ss.ScoreStatus == StudentScoreStatus.OthreError)
                {
                    uploaded.Add(ss);
                    continue;
                }
                // A TK student also needs an exam number. Other score types only need a database
                // id.
                if (_scoreType == ScoreType.TK)
                {
                    // An empty exam number or a zero database id means the student was never found
                    // or never claimed its number, so there is nothing to upload under.
                    if (string.IsNullOrEmpty(ss.StudentInfo) || ss.DBStudentId == 0)
                    {
                        uploaded.Add(ss);
                        continue;
                    }
                }
                else
                {
                    // For Net and Intelligent only the database id is tested. An entry without it
                    // stays failed with its existing rows.
                    if (ss.DBStudentId == 0)
                    {
                        uploaded.Add(ss);
                        continue;
                    }
                }

                // When the page count is wrong, the student is split back into one entry per sheet
                // for any sheet that has no failure entry yet. Sheets that are already listed keep
                // the student as a whole, added at most once.
                if (ss.PageNos.Count() != _sheetCount)
                {
                    // The split walks the merged entry's scan objects, one per sheet, each with
                    // the sequence its worker gave it.
                    foreach (var scanObj in ss.ScanObjects)
                    {
                        // The merged entry keeps the sequence of its first fragment, so that sheet
                        // is never split out. Example: fragments 4 and 9 merged into entry 4; scan
                        // 9 has no entry and gets its own, while scan 4 matches entry 4, which is
                        // kept once.
                        if (!_failStudents.Any(x => x.Sequence == scanObj.Sequence))
                        {
                            ScoreStudentExt st = new ScoreStudentExt();
                            st.Sequence = scanObj.Sequence;
                            st.ScanObjects.Add(scanObj);
                            st.StudentInfo = scanObj.ScanedJson.StudentNumber;
                            st.ClassNumber = "";
                            st.StudentNumber = "";
                            st.StudentName = ss.StudentName;
                            st.PageNos.Add(scanObj.ScanedJson.PageNumber);
                            // Split entries get no new DtExp row here. Any rows already written
                            // for their sequences stay as they are.
                            uploaded.Add(st);
                        }
                        else if (!uploaded.Any(x => x.Sequence == ss.Sequence && x.StudentInfo == ss.StudentInfo && x.PageNos.Count == ss.PageNos.Count))
                        {
                            uploaded.Add(ss);
                        }
                    }
                }
                else
                {
                    bool includePage = true;
                    // All pages from 1 to _sheetCount must be present. With _sheetCount 2, pages
                    // {1,1} have the right count but fail this check.
                    for (int x = 1; x <= _sheetCount; x++)
                    {
                        if (!ss.PageNos.Any(o => o == x))
                        {
                            includePage = false;
                            break;
                        }
                    }
                    if (includePage)
                    {
                        // Pages are put in order before the JSON is built, so the answer lists and
                        // images follow page order.
                        ss.ScanObjects = ss.ScanObjects.OrderBy(x => x.ScanedJson.PageNumber).ToList();
                        if (_scoreType == ScoreType.TK)
                        {
                            // The TK JSON is built again from the merged pages. student_id is not
                            // set here; DoUploadScore sets it from StudentId before posting.
                            ss.TKScoreJson = new TKScoredPaperJson();
                            // A merged student counts as absent if any fragment was absent, as
                            // carried over during the merge above.
                            ss.TKScoreJson.is_lack = ss.IsAbsent ? 1 : 0;
                            ss.TKScoreJson.exam_id = Arguments.Global_Test;
                            ss.TKScoreJson.exam_number = ss.StudentInfo;
                            ss.TKScoreJson.answer = new List<TKAnswer>();
                            foreach (var scanObj in ss.ScanObjects)
                            {
                                GenerateScoredJsonTK(scanObj.ScanedJson, ss.TKScoreJson, ss.Questions);
                            }
                        }
                        else
                        {
                            ss.ScoreJson = new ScoredPaperJson();
                            ss.ScoreJson.is_lack = ss.IsAbsent ? 1 : 0;
                            ss.ScoreJson.exam_paper_id = Arguments.Global_Test;
                            // StudentId was set by CheckStudent from the SId column when the first
                            // fragment's number was looked up.
                            ss.ScoreJson.student_id = ss.StudentId;
                            // ClassNumber and StudentNumber came from the ClassNo and StudentNo
                            // columns in CheckStudent for Net and Intelligent students.
                            ss.ScoreJson.class_no = ss.ClassNumber.ToString();
                            ss.ScoreJson.student_no = ss.StudentNumber.ToString();
                            // scoring_method is 0 when _isAdd is true and 1 otherwise. The same
                            // rule is used everywhere ScoreJson is built.
                            ss.ScoreJson.scoring_method = _isAdd ? 0 : 1;
                            ss.ScoreJson.answer = new Answer();
                            ss.ScoreJson.answer.obj_questions = new List<Obj_Questions>();
                            ss.ScoreJson.answer.sub_questions = new List<Sub_Questions>();
                            ss.ScoreJson.answer.big_questions = new List<Big_Questions>();
                            foreach (var scanObj in ss.ScanObjects)
                            {
                                // Net keeps only objective answers and optional choices, while
                                // Intelligent also reads subjective scores from the sheet.
                                if (_scoreType == ScoreType.Net)
                                {
                                    GenerateScoredJsonNet(scanObj.ScanedJson, ss.ScoreJson, ss.Questions);
                                }
                                else
                                {
                                    GenerateScoredJsonIntelligent(scanObj.ScanedJson, ss.ScoreJson, ss.Questions);
                                }
                            }
                        }
                        // DoUploadScore uploads the page images first and then the score. On
                        // return ScoreStatus is Uploaded, ImageFial or ScoreFial, unless it
                        // throws.
                        DoUploadScore(ss);
                        if (ss.ScoreStatus == StudentScoreStatus.Uploaded)
                        {
                            lock (Locker)
                            {
                                DataRow newRow = DtResult.NewRow();
                                newRow["扫描序号"] = ss.Sequence;
                                newRow["学生信息"] = ss.StudentInfo;
                                newRow["姓名"] = ss.StudentName;
                                if (_scoreType != ScoreType.TK)
                                {
                                    newRow["班级"] = ss.ClassNumber;
                                    newRow["学号"] = ss.StudentNumber;
                                }
                                // With no question details, for example when a sheet had only
                                // optional-question groups, the result row is filled from the JSON
                                // answers instead.
                                if (ss.Questions.Count == 0)
                                {
                                    try
                                    {
                                        // The fallback reads answers from the JSON. For TK these
                                        // are TKAnswer entries; for the others only the objective
                                        // list is used, so subjective scores are left out of the
                                        // row.
                                        if (_scoreType == ScoreType.TK)
                                        {
                                            foreach (var q in ss.TKScoreJson.answer)
                                            {
                                                try
                                                {
                                                    newRow["No." + q.number] = q.answer;
                                                }
                                                catch (Exception) { }
                                            }
                                        }
                                        else
                                        {
                                            foreach (var q in ss.ScoreJson.answer.obj_questions)
                                            {
                                                try
                                                {
                                                    newRow["No." + q.number] = q.answer;
                                                }
                                                catch (Exception) { }
                                            }
                                        }
                                    }
                                    catch (Exception) { }
                                }
                                else
                                {
                                    foreach (var q in ss.Questions)
                                    {
                                        try
                                        {
                                            newRow["No." + q.SystemNo] = String.IsNullOrEmpty(q.Answer) ? q.Score : q.Answer;
                                        }
                                        catch (Exception) { }
                                    }
                                }
                                // The result row is added before the exception rows are removed,
                                // inside the same lock.
                                DtResult.Rows.Add(newRow);
                                // Any earlier exception rows for this student's sheets are removed
                                // once the upload succeeds.
                                foreach (var scanObj in ss.ScanObjects)
                                {
                                    foreach (var item in DtExp.Select("扫描序号 =" + scanObj.Sequence))
                                    {
                                        DtExp.Rows.Remove(item);
                                    }
                                }
                            }
                            // An uploaded student is not added to uploaded, so it leaves the fail
                            // list for good. Dropping ScanObjects releases the page data.
                            ss.ScanObjects = null;
                            ss = null;
                        }
                        else
                        {
                            // Only upload failures can replace rows. Any other status goes
                            // straight to uploaded with its existing rows.
                            if (ss.ScoreStatus == StudentScoreStatus.ScoreFial || ss.ScoreStatus == StudentScoreStatus.ImageFial)
                            {
                                // An upload failure only replaces the student's existing rows when
                                // its first exception row mentions a page-count error. Even then,
                                // a student whose page count is still wrong is skipped.
                                if (DtExp.Select("扫描序号 =" + ss.Sequence)[0]["异常"].ToString().Contains("页数错误"))
                                {
                                    if (ss.PageNos.Count() != _sheetCount)
                                    {
                                        continue;
                                    }
                                    lock (Locker)
                                    {
                                        // Rows for every merged sheet are removed, so the student
                                        // ends with a single "分数上传失败" row under its own sequence.
                                        foreach (var scanObj in ss.ScanObjects)
                                        {
                                            foreach (var item in DtExp.Select("扫描序号 =" + scanObj.Sequence))
                                            {
                                                DtExp.Rows.Remove(item);
                                            }
                                        }

                                        DataRow newRow = DtExp.NewRow();
                                        newRow["扫描序号"] = ss.Sequence;
                                        newRow["学生信息"] = ss.StudentInfo;
                                        newRow["姓名"] = ss.StudentName;
                                        if (_scoreType != ScoreType.TK)
                                        {
                                            newRow["班级"] = ss.ClassNumber;
                                            newRow["学号"] = ss.StudentNumber;
                                        }
                                        newRow["答卷页数"] = ss.PageNos.Count;
                                        newRow["异常"] = "分数上传失败";
                                        newRow["是否匹配"] = "是";
                                        DtExp.Rows.Add(newRow);
                                        // The student stays in the fail list with the new row, and
                                        // is not tried again in this run.
                                        uploaded.Add(ss);
                                    }
                                    continue;
                                }
                            }
                            // Upload failures whose first row says something else, and any other
                            // status, stay in the fail list with their existing rows.
                            uploaded.Add(ss);
                        }
                    }
                }
            }
            // From here on _failStudents holds only what is still failing, plus whatever the
            // re-recognition below adds.
            _failStudents.Clear();
            _failStudents = uploaded;
            // Students with a fixed image are recognised again from FixedImages[0].
            List<ScoreStudentExt> fiexes = _failStudents.Where(x => x.FixedImages.Count > 0).ToList();
            // Only entries with at least one fixed image are tried again. The rest keep their
            // failure as it stands.
            if (fiexes.Count > 0)
            {
                foreach (var item in fiexes)
                {
                    // ReDetecter may remove the entry from _failStudents, so the loop runs over
                    // the fiexes copy rather than the list it changes.
                    ReDetecter(item);
                }
            }
            // Upside-down and rotated sheets are recognised again from FImages[0]. Detecter first
            // deletes their old exception rows.
            if (needFix.Count > 0)
            {
                foreach (var item in needFix)
                {
                    // Detecter adds its own entries to _failStudents and _scoreStudents. needFix
                    // entries were never put back in _failStudents, so there is nothing to remove
                    // for them.
                    Detecter(item);
                }
            }
            // Re-recognition may leave new partial students in _scoreStudents. They become
            // per-sheet failures here, using the same rule as HoleDetectedComplete.
            foreach (var item in _scoreStudents)
            {
                if (item.ScanObjects != null)
                {
                    foreach (var scanObj in item.ScanObjects)
                    {
                        // The sequence check keeps sheets that ReDetecter or Detecter already
                        // recorded from getting a second failure entry.
                        if (!_failStudents.Any(x => x.Sequence == scanObj.Sequence))
                        {
                            ScoreStudentExt ss = new ScoreStudentExt();
                            ss.StudentExist = item.StudentExist;
                            ss.Sequence = scanObj.Sequence;
                            ss.ScanObjects.Add(scanObj);
                            // InfoRepeate here means the waiting entry was parked as a repeat by
                            // one of the recognition paths. The database decides whether the sheet
                            // is labelled a repeat or a missing page.
                            if (item.ScoreStatus == StudentScoreStatus.InfoRepeate)
                            {
                                ss.StudentInfo = scanObj.ScanedJson.StudentNumber;
                                if (CheckStudentIsupload(ss))
                                {
                                    ss.ScoreStatus = StudentScoreStatus.InfoRepeate;
                                }
                                else
                                {
                                    ss.ScoreStatus = StudentScoreStatus.MissPaper;
                                }
                            }
                            else
                            {
                                ss.ScoreStatus = StudentScoreStatus.MissPaper;
                            }
                            ss.StudentInfo = scanObj.ScanedJson.StudentNumber;
                            ss.ClassNumber = "";
                            ss.StudentNumber = "";
                            ss.StudentName = item.StudentName;
                            ss.PageNos.Add(scanObj.ScanedJson.PageNumber);
                            lock (Locker)
                            {
                                DataRow newRow = DtExp.NewRow();
                                newRow["扫描序号"] = ss.Sequence;
                                newRow["学生信息"] = ss.StudentInfo;
                                newRow["姓名"] = ss.StudentName;
                                newRow["班级"] = ss.ClassNumber;
                                newRow["学号"] = ss.StudentNumber;
                                newRow["答卷页数"] = ss.PageNos.Count;
                                newRow["是否匹配"] = "否";
                                if (item.ScoreStatus == StudentScoreStatus.InfoRepeate)
                                {
                                    newRow["异常"] = "学生重复";
                                }
                                else if (!ss.StudentExist)
                                {
                                    newRow["异常"] = "学生不存在";
                                }
                                else if (scanObj.ScanedJson.PageNumber == 0)
                                {
                                    newRow["异常"] = "页码未识别";
                                    // "不能匹配" marks sheets without a page number. These are the
                                    // rows ReDetecter deletes once a fixed image is read.
                                    newRow["是否匹配"] = "不能匹配";
                                }
                                else
                                {
                                    newRow["异常"] = "答卷" + scanObj.ScanedJson.PageNumber;
                                }
                                DtExp.Rows.Add(newRow);
                                _failStudents.Add(ss);
                            }
                        }
                    }
                }
            }
            // Cleared so that a later HoleDetectedComplete poll does not split these sheets a
            // second time.
            _scoreStudents.Clear();
            lock (Locker)
            {
                // Removing the hash frees the slot that MissOrFailProcess took, so
                // ScanScore_ScanAdded can start workers against it again.
                _threadHashList.Remove(Thread.CurrentThread.GetHashCode());
            }
            // The flag is set before the abort, so a poller sees true even though the thread then
            // ends by exception.
            MissOrFailProcessComplete = true;
            UtilityFunction.GCCollection();
            // Abort ends this thread here. Any code placed after this call will not run.
            Thread.CurrentThread.Abort();
        }

        /// <summary>
        /// Called for every scanned sheet. It blocks the raising thread, polling every 50 ms, while
        /// ThreadCount workers are registered. With ForceStop the sheet is dropped without being
        /// recognised.
        /// </summary>
        void ScanScore_ScanAdded(object sender, ScanEventArgs e)
        {
            while (_threadHashList.Count >= ThreadCount)
            {
                if (ForceStop)
                {
                    // Under ForceStop a waiting sheet is dropped here with no DtExp row and no
                    // failure entry, so it does not appear in any result table.
                    return;
                }
                Thread.Sleep(50);
            }
            // The lock keeps two event calls from changing _threads and _threadHashList at once.
            // It does not cover the wait above.
            lock (Locker)
            {
                // New threads are added while there is room. After that, the first finished slot
                // is reused.
                if (_threads.Count < ThreadCount)
                {
                    // The thread is started with the event args as its parameter. ThreadParameter
                    // keeps the same object so HoleDetectedComplete can report the sheet if it
                    // stops the run by force.
                    Thread t = new Thread(ImportDetecterThread);
                    t.Start(e);
                    _threads.Add(new ThreadObject() { Thread = t, ThreadParameter = e, StartTime = DateTime.Now });
                    // The hash holds the slot until the worker removes it on exit. The
                    // ThreadObject stays in _threads after the thread ends, and that entry is what
                    // HoleDetectedComplete inspects.
                    _threadHashList.Add(t.GetHashCode());
                }
                else
                {
                    // A slot is reused only when its thread is neither running nor sleeping, for
                    // example stopped or aborted.
                    var v = _threads.FirstOrDefault(x => x.Thread.ThreadState != ThreadState.Running && x.Thread.ThreadState != ThreadState.WaitSleepJoin);
                    if (v != null)
                    {
                        // Removing the finished entry keeps _threads at its size in this branch,
                        // since one entry leaves for each one added.
                        _threads.Remove(v);
                        Thread t = new Thread(ImportDetecterThread);
                        t.Start(e);
                        _threads.Add(new ThreadObject() { Thread = t, ThreadParameter = e, StartTime = DateTime.Now });
                        _threadHashList.Add(t.GetHashCode());
                    }
                    else
                    {
                        // When every tracked thread is still alive, a new thread is added anyway,
                        // so _threads can hold more than ThreadCount entries.
                        Thread t = new Thread(ImportDetecterThread);
                        t.Start(e);
                        _threads.Add(new ThreadObject() { Thread = t, ThreadParameter = e, StartTime = DateTime.Now });
                        _threadHashList.Add(t.GetHashCode());
                    }
                }
            }
        }

        /// <summary>
        /// Worker for one sheet. It recognises the image, attaches the page to a student by exam
        /// number, and once a student has every page it decides whether to hold the student for
        /// missing answers, report an error, or upload. Each exit path removes the thread's hash
        /// from _threadHashList and aborts the thread.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        void ImportDetecterThread(object ob)
        {
            // Collection runs at the start of each sheet and again on every exit path, as
            // recognition results and images can be large.
            UtilityFunction.GCCollection();
            ScanEventArgs e = ob as ScanEventArgs;
            ScanObjectQT obj = e.Obj;
            string jsonDir = "";
            // The folder follows the score type. For any other value jsonDir stays empty, and the
            // folder becomes the startup path with an empty segment followed by _folderName.
            switch (_scoreType)
            {
                case ScoreType.TK:
                    jsonDir = "TongKao";
                    break;
                case ScoreType.Intelligent:
                    jsonDir = "IntelligentScoring";
                    break;
                case ScoreType.Net:
                    jsonDir = "NetScoring";
                    break;
            }
            // Each worker builds its own Detecter from the cleaned JSON, so no recognition state
            // is shared between threads. Every exit path disposes it.
            Detecter detecter = new Detecter(_jsonStr);
            string jsonReturn = "";
            bool detectSuccess = false;
            // times counts failed attempts of any kind and is compared with MAXTIMES both in the
            // loop and after it.
            int times = 0;
            // dir is a shared field, and every worker writes the same value to it. Upload paths
            // later resolve OutputFilePath against it.
            dir = Application.StartupPath + "\\" + jsonDir + "\\" + _folderName;
            Directory.CreateDirectory(dir);
            ScoreStudentExt ss = null;
            log.InfoLogDebug("Detect Start==>" + obj.ImagePath);
            // With MAXTIMES at 1 the loop makes one attempt. Any failure raises times to 1, and
            // the next check breaks out with detectSuccess still false.
            while (!detectSuccess)
            {
                if (times >= MAXTIMES)
                {
                    break;
                }
                try
                {
                    log.InfoLogDebug("Do Detect==>" + obj.ImagePath);
                    // Intelligent scoring passes true as the third DoDetect argument; TK and Net
                    // pass false. The image, output folder and fill threshold are passed the same
                    // way in each case.
                    switch (_scoreType)
                    {
                        case ScoreType.TK:
                        case ScoreType.Net:
                            try
                            {
                                jsonReturn = detecter.DoDetect(obj.ImagePath, dir, false, _fillRate);
                            }
                            catch (Exception)
                            {
                                // An exception from DoDetect counts as one failed attempt, waits
                                // 100 ms and starts the loop again.
                                times++;
                                Thread.Sleep(100);
                                continue;
                            }
                            break;
                        case ScoreType.Intelligent:
                            try
                            {
                                jsonReturn = detecter.DoDetect(obj.ImagePath, dir, true, _fillRate);
                            }
                            catch (Exception)
                            {
                                times++;
                                Thread.Sleep(100);
                                continue;
                            }
                            break;
                    }
                    log.InfoLogDebug("Do Detect end==>" + obj.ImagePath);
                    // Text that contains either recognition-failure message, that starts with
                    // "null", or that is empty counts as a failed attempt.
                    if (jsonReturn.Contains("读取答题卡失败") || jsonReturn.Contains("答题卡无法识别") || jsonReturn.StartsWith("null") || String.IsNullOrEmpty(jsonReturn))
                    {
                        times++;
                        Thread.Sleep(100);
                    }
                    else
                    {
                        // Deserialisation can throw on malformed text. The outer catch then counts
                        // the attempt and waits 500 ms.
                        obj.ScanedJson = JsonConvert.DeserializeObject<ScanedSheetJsonQT>(jsonReturn);
                        // Recognition counts as successful if either a student number was read or
                        // the result reports "success". A page with no number can therefore still
                        // succeed.
                        if (!String.IsNullOrEmpty(obj.ScanedJson.StudentNumber) || obj.ScanedJson.Message == "success")
                        {
                            detectSuccess = true;
                        }
                        else
                        {
                            // The parsed result is dropped, so ScanedJson is null whenever the
                            // loop ends without success.
                            obj.ScanedJson = null;
                            times++;
                            Thread.Sleep(100);
                        }
                    }
                }
                catch (Exception)
                {
                    times++;
                    Thread.Sleep(500);
                }
            }
            log.InfoLogDebug("Detect end==>" + obj.ImagePath);
            // IsScaned is set on both outcomes. ScanedSuccess below is set only when recognition
            // succeeded.
            obj.IsScaned = true;
            // The sheet cannot be recognised. The image is copied to AnswerImagesExp and the sheet
            // is recorded as CanNotDetecter under its scan sequence.
            if (!detectSuccess && times >= MAXTIMES)
            {
                ss = new ScoreStudentExt();
                ss.Sequence = e.Sequence;
                ss.OriginalImages.Add(obj.ImagePath);
                ss.OImages.Add(obj.ImagePath);
                // The Detecter is released before the image is copied and the row is written, so
                // its memory is freed early on this path.
                detecter.Dispose();
                detecter = null;
                jsonReturn = null;
                UtilityFunction.GCCollection();
                CopyCannotDetectImgae(obj.ImagePath);
                string message = "图片无法识别：Path:" + obj.ImagePath;
                log.ErrorLog(message);
                obj.Complete = true;
                // Complete is set before RemoveScan, so whether or not the scan stays listed, it
                // no longer counts as incomplete in HoleDetectedComplete.
                _scanScore.RemoveScan(obj);
                ss.ScoreStatus = StudentScoreStatus.CanNotDetecter;
                lock (Locker)
                {
                    DataRow newRow = DtExp.NewRow();
                    // StudentInfo, the name and the numbers are still at their defaults, so the
                    // row is identified only by its sequence and the "图片无法识别" label.
                    newRow["扫描序号"] = ss.Sequence;
                    newRow["学生信息"] = ss.StudentInfo;
                    newRow["姓名"] = ss.StudentName;
                    if (_scoreType != ScoreType.TK)
                    {
                        newRow["班级"] = ss.ClassNumber;
                        newRow["学号"] = ss.StudentNumber;
                    }
                    newRow["答卷页数"] = ss.PageNos.Count;
                    newRow["异常"] = "图片无法识别";
                    newRow["是否匹配"] = "不能匹配";
                    DtExp.Rows.Add(newRow);
                    _failStudents.Add(ss);
                }
                UtilityFunction.GCCollection();
                lock (Locker)
                {
                    // Removing the hash under the lock frees the slot that ScanScore_ScanAdded is
                    // waiting on.
                    _threadHashList.Remove(Thread.CurrentThread.GetHashCode());
                }
                try
                {
                    log.InfoLogDebug("图片无法识别==>" + obj.ImagePath);
                    // Abort throws ThreadAbortException, which is caught and raised again at the
                    // end of the catch, so the return below is not reached.
                    Thread.CurrentThread.Abort();
                }
                catch (Exception) { }
                return;
            }
            obj.ScanedSuccess = true;
            // The scan object takes the event's sequence, so later splits, merges and row lookups
            // can key on scanObj.Sequence.
            obj.Sequence = e.Sequence;
            try
            {
                bool studentScaned = false;
                if (!String.IsNullOrEmpty(obj.ScanedJson.StudentNumber))
                {
                    // Pages are joined to the first student with the same exam number who is not
                    // yet matched. A matched student with that number leads to a duplicate entry
                    // further down.
                    lock (Locker)
                    {
                        // The lookup runs under the lock, but the lock is released before the
                        // student is used. The steps below check again where another worker may
                        // have changed the list.
                        ss = _scoreStudents.FirstOrDefault(x => x.StudentInfo == obj.ScanedJson.StudentNumber && !x.Matched);
                    }
                    // studentScaned means a number was read, even when it is cleared again below
                    // for an absent sheet.
                    studentScaned = true;
                    // An absent sheet never joins an existing student. Its number is cleared, but
                    // it still takes the path below for a new student, with status Absent.
                    if (obj.ScanedJson.Absent)
                    {
                        obj.ScanedJson.StudentNumber = "";
                        ss = null;
                    }
                }

                // With no student number at all, the sheet becomes a failure straight away. It is
                // marked absent if the sheet says so, otherwise missing info.
                if (!studentScaned)
                {
                    ss = new ScoreStudentExt();
                    ss.OImages.Add(obj.ImagePath);
                    ss.Sequence = e.Sequence;
                    // The scan object is kept on the failure entry, so MissOrFailProcess can merge
                    // it with other fragments of the same student or split it again.
                    ss.ScanObjects.Add(obj);
                    // Without a number there is no database lookup, so DBStudentId stays unset.
                    // Unless a later merge supplies one, MissOrFailProcess keeps this entry
                    // failed.
                    ss.ScoreStatus = obj.ScanedJson.Absent ? StudentScoreStatus.Absent : StudentScoreStatus.MissInfo;
                    if (obj.ScanedJson.Absent)
                    {
                        ss.IsAbsent = true;
                    }
                    ss.PageNos.Add(obj.ScanedJson.PageNumber);
                    lock (Locker)
                    {
                        DataRow newRow = DtExp.NewRow();
                        newRow["扫描序号"] = ss.Sequence;
                        // No lookup was made, so the row has no name, class or student number.
                        newRow["学生信息"] = ss.StudentInfo;
                        newRow["姓名"] = ss.StudentName;
                        if (_scoreType != ScoreType.TK)
                        {
                            newRow["班级"] = ss.ClassNumber;
                            newRow["学号"] = ss.StudentNumber;
                        }
                        newRow["答卷页数"] = ss.PageNos.Count;
                        if (ss.ScoreStatus == StudentScoreStatus.Absent)
                        {
                            newRow["异常"] = "缺考";
                        }
                        else
                        {
                            newRow["异常"] = "学生不存在";
                        }
                        newRow["是否匹配"] = "否";
                        DtExp.Rows.Add(newRow);
                        _failStudents.Add(ss);
                    }
                    // The sheet is finished here and no student waits for it in _scoreStudents.
                    obj.Complete = true;
                    _scanScore.RemoveScan(obj);
                    detecter.Dispose();
                    detecter = null;
                    jsonReturn = null;
                    UtilityFunction.GCCollection();
                    lock (Locker)
                    {
                        _threadHashList.Remove(Thread.CurrentThread.GetHashCode());
                    }
                    try
                    {
                        Thread.CurrentThread.Abort();
                    }
                    catch (Exception) { }
                    return;
                }
                else
                {
                    // No unmatched student had this number at lookup time, or the sheet is absent
                    // and its number was cleared.
                    if (ss == null)
                    {
                        ss = new ScoreStudentExt();
                        ss.OImages.Add(obj.ImagePath);
                        ss.Sequence = e.Sequence;
                        if (obj.ScanedJson.Absent)
                        {
                            ss.ScoreStatus = StudentScoreStatus.Absent;
                            ss.IsAbsent = true;
                        }
                        // An absent sheet's number was cleared above, so it is stored with an
                        // empty StudentInfo and CheckStudent returns without a lookup.
                        ss.StudentInfo = obj.ScanedJson.StudentNumber;
                        // Class and student numbers start empty. CheckStudent fills them only for
                        // Net and Intelligent students found in the database.
                        ss.ClassNumber = "";
                        ss.StudentNumber = "";
                        //新学生
                        lock (Locker)
                        {
                            // CheckStudent runs under the lock, so two threads with the same exam
                            // number cannot both claim it in _existInfos.
                            CheckStudent(ss);
                            if (ss.ScoreStatus == StudentScoreStatus.InfoRepeate)
                            {
                                // This sleep happens while the lock is held, so it stalls every
                                // other worker for half a second each time a repeat is found.
                                Thread.Sleep(500);
                            }
                        }
                        // The first page's answers are built before the student is added to
                        // _scoreStudents, so other workers cannot see a student with an empty
                        // answer list.
                        if (_scoreType == ScoreType.TK)
                        {
                            ss.TKScoreJson = new TKScoredPaperJson();
                            ss.TKScoreJson.is_lack = ss.IsAbsent ? 1 : 0;
                            // For TK, student_id comes from StudentId, which CheckStudent sets
                            // from the SId column whenever a row is found, even when the number
                            // was already claimed.
                            ss.TKScoreJson.student_id = ss.StudentId;
                            ss.TKScoreJson.exam_id = Arguments.Global_Test;
                            ss.TKScoreJson.exam_number = ss.StudentInfo;
                            ss.TKScoreJson.answer = new List<TKAnswer>();
                            GenerateScoredJsonTK(obj.ScanedJson, ss.TKScoreJson, ss.Questions);
                        }
                        else
                        {
                            ss.ScoreJson = new ScoredPaperJson();
                            // exam_paper_id and exam_id come from Arguments.Global_Test, the same
                            // value for every student in the run.
                            ss.ScoreJson.exam_paper_id = Arguments.Global_Test;
                            ss.ScoreJson.student_id = ss.StudentId;
                            ss.ScoreJson.class_no = ss.ClassNumber.ToString();
                            ss.ScoreJson.student_no = ss.StudentNumber.ToString();
                            ss.ScoreJson.scoring_method = _isAdd ? 0 : 1;
                            ss.ScoreJson.answer = new Answer();
                            ss.ScoreJson.answer.obj_questions = new List<Obj_Questions>();
                            ss.ScoreJson.answer.sub_questions = new List<Sub_Questions>();
                            ss.ScoreJson.answer.big_questions = new List<Big_Questions>();
                            if (_scoreType == ScoreType.Net)
                            {
                                GenerateScoredJsonNet(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                            }
                            else
                            {
                                GenerateScoredJsonIntelligent(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                            }
                        }
                        // The page number is recorded after the answers, on the student built
                        // here. In the merge branch below it is recorded again, on the existing
                        // student.
                        ss.PageNos.Add(obj.ScanedJson.PageNumber);
                        lock (Locker)
                        {
                            bool add = false;
                            // This is checked again under the lock. Another worker may have added
                            // the same exam number while this one was building its JSON. If so,
                            // the page is merged into that student and the student built here is
                            // dropped.
                            if (!String.IsNullOrEmpty(obj.ScanedJson.StudentNumber) && _scoreStudents.Any(x => x.StudentInfo == obj.ScanedJson.StudentNumber && !x.Matched))
                            {
                                add = true;
                            }
                            if (add)
                            {
                                if (_scoreType == ScoreType.TK)
                                {
                                    // The merge adds this page's answers to the existing student's
                                    // JSON a second time through the Generate call. The JSON built
                                    // above for the dropped student is thrown away.
                                    ss = _scoreStudents.FirstOrDefault(x => x.StudentInfo == obj.ScanedJson.StudentNumber && !x.Matched);
                                    GenerateScoredJsonTK(obj.ScanedJson, ss.TKScoreJson, ss.Questions);
                                }
                                else
                                {
                                    ss = _scoreStudents.FirstOrDefault(x => x.StudentInfo == obj.ScanedJson.StudentNumber && !x.Matched);
                                    if (_scoreType == ScoreType.Net)
                                    {
                                        GenerateScoredJsonNet(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                                    }
                                    else
                                    {
                                        GenerateScoredJsonIntelligent(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                                    }
                                }
                                // The merged page number is added to the existing student, whose
                                // PageNos then decides the match below.
                                ss.PageNos.Add(obj.ScanedJson.PageNumber);
                            }
                            else
                            {
                                // Only here does the new student become visible to other workers
                                // looking up this exam number.
                                _scoreStudents.Add(ss);
                            }
                        }
                    }
                    else
                    {
                        // The earlier lookup required the student to be unmatched, but the lock
                        // has since been released, so another worker may have matched it in
                        // between. That case takes the repeat branch below.
                        if (!ss.Matched)
                        {
                            // This page's answers are appended to the student's existing JSON and
                            // question list, in the order the sheets were recognised. Upload later
                            // sorts only the images, not the answers.
                            if (_scoreType == ScoreType.TK)
                            {
                                GenerateScoredJsonTK(obj.ScanedJson, ss.TKScoreJson, ss.Questions);
                            }
                            else
                            {
                                if (_scoreType == ScoreType.Intelligent)
                                {
                                    GenerateScoredJsonIntelligent(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                                }
                                else
                                {
                                    GenerateScoredJsonNet(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                                }
                            }
                            // The page number drives the match test below, so a page read as 0 can
                            // never fill a slot from 1 to _sheetCount.
                            ss.PageNos.Add(obj.ScanedJson.PageNumber);
                        }
                        else
                        {
                            // The exam number belongs to a student who is already complete. This
                            // sheet is kept as a separate InfoRepeate entry, which becomes a
                            // failure row when processing finishes.
                            ScoreStudentExt newSS = new ScoreStudentExt();
                            newSS.OImages.Add(obj.ImagePath);
                            newSS.Sequence = e.Sequence;
                            newSS.StudentInfo = obj.ScanedJson.StudentNumber;
                            newSS.ClassNumber = "";
                            newSS.StudentNumber = "";
                            newSS.ScoreStatus = StudentScoreStatus.InfoRepeate;
                            newSS.PageNos.Add(obj.ScanedJson.PageNumber);
                            newSS.ScanObjects.Add(obj);
                            lock (Locker)
                            {
                                // Parked in _scoreStudents with Matched unset, the repeat entry is
                                // what later sheets with the same exam number find in the lookup,
                                // so they are added to it.
                                _scoreStudents.Add(newSS);
                            }
                            // The repeat sheet is finished here. It is turned into a failure row
                            // only when HoleDetectedComplete or MissOrFailProcess splits the
                            // waiting students.
                            obj.Complete = true;
                            _scanScore.RemoveScan(obj);
                            detecter.Dispose();
                            detecter = null;
                            jsonReturn = null;
                            UtilityFunction.GCCollection();
                            lock (Locker)
                            {
                                _threadHashList.Remove(Thread.CurrentThread.GetHashCode());
                            }
                            try
                            {
                                Thread.CurrentThread.Abort();
                            }
                            catch (Exception) { }
                            return;
                        }
                    }
                }

                // The scan object is attached here for both the new-student and existing-student
                // paths. The other paths returned before this point.
                ss.ScanObjects.Add(obj);

                // A student matches when the page count equals _sheetCount and, for sheets with
                // more than one page, pages 1 to _sheetCount are all present. More pages than that
                // leaves the student unmatched.
                if (ss.StudentExist && ss.PageNos.Count == _sheetCount)
                {
                    // A one-page paper needs only the count. Any single page, including one read
                    // as 0, matches.
                    if (_sheetCount == 1)
                    {
                        ss.Matched = true;
                    }
                    else
                    {
                        bool includePage = true;
                        for (int i = 1; i <= _sheetCount; i++)
                        {
                            if (!ss.PageNos.Any(x => x == i))
                            {
                                includePage = false;
                                break;
                            }
                        }
                        // Example: with _sheetCount 2, pages {1,2} match; pages {2,2} have the
                        // right count but lack page 1 and stay unmatched.
                        ss.Matched = includePage;
                    }
                }
                else if (ss.PageNos.Count > _sheetCount && ss.StudentExist)
                {
                    // Example: with _sheetCount 2 and pages {1,2,2}, the count is 3 and the
                    // student stays unmatched in _scoreStudents until the end-of-run split.
                    ss.Matched = false;
                }
                // An absent student gets an exception row as soon as any page arrives, whether or
                // not the student is matched.
                if (ss.ScoreStatus == StudentScoreStatus.Absent)
                {
                    // Each absent sheet is its own entry, so this adds one row per absent sheet.
                    // The entry stays in _scoreStudents, but since its sequence is now in
                    // _failStudents the end-of-run split skips it.
                    lock (Locker)
                    {
                        DataRow newRow = DtExp.NewRow();
                        newRow["扫描序号"] = ss.Sequence;
                        newRow["学生信息"] = ss.StudentInfo;
                        newRow["姓名"] = ss.StudentName;
                        if (_scoreType != ScoreType.TK)
                        {
                            newRow["班级"] = ss.ClassNumber;
                            newRow["学号"] = ss.StudentNumber;
                        }
                        newRow["答卷页数"] = ss.PageNos.Count;
                        newRow["异常"] = "缺考";
                        newRow["是否匹配"] = "否";
                        DtExp.Rows.Add(newRow);
                        _failStudents.Add(ss);
                    }
                }
                // A student that does not exist is never matched, because matching requires
                // StudentExist. This branch is therefore reached only by students found and
                // claimed in CheckStudent.
                if (ss.Matched)
                {
                    // A matched student whose number was not found in the database, or who lost
                    // the _existInfos claim, is reported as a repeat or as not existing instead of
                    // being uploaded.
                    if (!ss.StudentExist)
                    {
                        // InfoRepeate comes from CheckStudent when the exam number was already
                        // claimed in _existInfos by another student in this run.
                        if (ss.ScoreStatus == StudentScoreStatus.InfoRepeate)
                        {
                            lock (Locker)
                            {
                                DataRow newRow = DtExp.NewRow();
                                newRow["扫描序号"] = ss.Sequence;
                                newRow["学生信息"] = ss.StudentInfo;
                                newRow["姓名"] = ss.StudentName;
                                if (_scoreType != ScoreType.TK)
                                {
                                    newRow["班级"] = ss.ClassNumber;
                                    newRow["学号"] = ss.StudentNumber;
                                }
                                newRow["答卷页数"] = ss.PageNos.Count;
                                newRow["异常"] = "学生重复";
                                newRow["是否匹配"] = "否";
                                DtExp.Rows.Add(newRow);
                                _failStudents.Add(ss);
                            }
                        }
                        else
                        {
                            // NotExist is set before the row so the status matches the "学生不存在"
                            // label.
                            ss.ScoreStatus = StudentScoreStatus.NotExist;
                            lock (Locker)
                            {
                                DataRow newRow = DtExp.NewRow();
                                newRow["扫描序号"] = ss.Sequence;
                                newRow["学生信息"] = ss.StudentInfo;
                                newRow["姓名"] = ss.StudentName;
                                if (_scoreType != ScoreType.TK)
                                {
                                    newRow["班级"] = ss.ClassNumber;
                                    newRow["学号"] = ss.StudentNumber;
                                }
                                newRow["答卷页数"] = ss.PageNos.Count;
                                newRow["异常"] = "学生不存在";
                                newRow["是否匹配"] = "否";
                                DtExp.Rows.Add(newRow);
                                _failStudents.Add(ss);
                            }
                        }
                    }
                    else
                    {
                        // With IgnoreMiss off, a student with any blank objective answer is held
                        // in DtMiss and _missStudents until MissOrFailProcess.
                        if (CheckIsScanMiss(ss))
                        {
                            lock (Locker)
                            {
                                DataRow newRow = DtMiss.NewRow();
                                newRow["扫描序号"] = ss.Sequence;
                                newRow["学生信息"] = ss.StudentInfo;
                                newRow["姓名"] = ss.StudentName;
                                if (_scoreType != ScoreType.TK)
                                {
                                    newRow["班级"] = ss.ClassNumber;
                                    newRow["学号"] = ss.StudentNumber;
                                }
                                // Questions are sorted by QId before the DtMiss row is filled, and
                                // the sorted list is what MissOrFailProcess later uses for the
                                // result row.
                                ss.Questions = ss.Questions.OrderBy(x => x.QId).ToList();
                                foreach (var q in ss.Questions)
                                {
                                    try
                                    {
                                        newRow["No." + q.SystemNo] = String.IsNullOrEmpty(q.Answer) ? q.Score : q.Answer;
                                    }
                                    catch (System.Exception) { }
                                }
                                DtMiss.Rows.Add(newRow);
                                // The student is held in _missStudents with its JSON already
                                // built, so MissOrFailProcess can upload it unchanged.
                                _missStudents.Add(ss);
                            }
                        }
                        else
                        {
                            // IsUploaded always returns false, so this branch is never taken as
                            // the code stands.
                            if (IsUploaded(ss))
                            {
                                ss.ScoreStatus = StudentScoreStatus.InfoRepeate;
                                // The database id is saved before it is cleared, because the files
                                // from the earlier upload are stored under that id.
                                int dbStudentId = ss.DBStudentId;
                                ss.DBStudentId = 0;
                                lock (Locker)
                                {
                                    DataRow newRow = DtExp.NewRow();
                                    newRow["扫描序号"] = ss.Sequence;
                                    newRow["学生信息"] = ss.StudentInfo;
                                    newRow["姓名"] = ss.StudentName;
                                    if (_scoreType != ScoreType.TK)
                                    {
                                        newRow["班级"] = ss.ClassNumber;
                                        newRow["学号"] = ss.StudentNumber;
                                    }
                                    newRow["答卷页数"] = ss.PageNos.Count;
                                    newRow["异常"] = "学生重复";
                                    newRow["是否匹配"] = "否";
                                    DtExp.Rows.Add(newRow);
                                    _failStudents.Add(ss);
                                    try
                                    {
                                        ScoreStudentExt st = new ScoreStudentExt();
                                        st.ScoreStatus = StudentScoreStatus.UploadedRepeate;
                                        // Synthetic entries get negative sequences so they cannot
                                        // collide with real scan sequences. Example: if the
                                        // smallest sequence is 5, the entry gets -1; if it is -3,
                                        // the entry gets -4.
                                        int sequence = _failStudents.Min(x => x.Sequence);
                                        if (sequence >= 0)
                                        {
                                            sequence = -1;
                                        }
                                        else
                                        {
                                            sequence -= 1;
                                        }
                                        st.Sequence = sequence;
                                        if (_scoreType == ScoreType.TK)
                                        {
                                            // Reads the JSON saved by DoUploadScore, stored under
                                            // uploaded/<exam number>/<database id>.json.
                                            st.TKScoreJson = JsonService.LoadFormJsonFile<TKScoredPaperJson>(dir + "\\uploaded\\" + ss.StudentInfo + "\\" + dbStudentId + ".json");
                                        }
                                        else
                                        {
                                            st.ScoreJson = JsonService.LoadFormJsonFile<ScoredPaperJson>(dir + "\\uploaded\\" + ss.StudentInfo + "\\" + dbStudentId + ".json");
                                        }
                                        // One copy per expected page is made under a random name
                                        // in uploaded\temp, so the repeat entry owns images
                                        // independent of the saved originals.
                                        for (int i = 1; i <= _sheetCount; i++)
                                        {
                                            string name = Guid.NewGuid().ToString();
                                            Directory.CreateDirectory(dir + "\\uploaded\\temp");
                                            // Relies on DoUploadScore having saved the pages as
                                            // 1.png to N.png in page order.
                                            File.Copy(dir + "\\uploaded\\" + ss.StudentInfo + "\\" + i + ".png", dir + "\\uploaded\\temp\\" + name + ".png", true);
                                            st.Images.Add(dir + "\\uploaded\\temp\\" + name + ".png");
                                        }
                                        DataRow repeatRow = DtExp.NewRow();
                                        repeatRow["扫描序号"] = st.Sequence;
                                        repeatRow["学生信息"] = "";
                                        repeatRow["姓名"] = "";
                                        if (_scoreType != ScoreType.TK)
                                        {
                                            newRow["班级"] = "";
                                            newRow["学号"] = "";
                                        }
                                        repeatRow["答卷页数"] = _sheetCount;
                                        repeatRow["异常"] = "学生重复";
                                        repeatRow["是否匹配"] = "否";
                                        DtExp.Rows.Add(repeatRow);
                                        _failStudents.Add(st);
                                    }
                                    catch (System.Exception) { }
                                }
                            }
                            else
                            {
                                // IsInServer always returns false, so a matched student always
                                // goes to AddToSuccessStudent.
                                if (IsInServer(ss))
                                {
                                    ss.ScoreStatus = StudentScoreStatus.InfoRepeate;
                                    ss.DBStudentId = 0;
                                    lock (Locker)
                                    {
                                        DataRow newRow = DtExp.NewRow();
                                        newRow["扫描序号"] = ss.Sequence;
                                        newRow["学生信息"] = ss.StudentInfo;
                                        newRow["姓名"] = ss.StudentName;
                                        if (_scoreType != ScoreType.TK)
                                        {
                                            newRow["班级"] = ss.ClassNumber;
                                            newRow["学号"] = ss.StudentNumber;
                                        }
                                        newRow["答卷页数"] = ss.PageNos.Count;
                                        newRow["异常"] = "学生重复";
                                        newRow["是否匹配"] = "否";
                                        DtExp.Rows.Add(newRow);
                                        _failStudents.Add(ss);
                                    }
                                }
                                else
                                {
                                    // The upload runs on this worker thread. HoleDetectedComplete
                                    // waits for the group it creates.
                                    AddToSuccessStudent(ss);
                                }
                            }
                        }
                    }
                    // Completion is marked only after the outcome above. For a student going to
                    // AddToSuccessStudent, the scan counts as incomplete until that upload
                    // returns.
                    obj.Complete = true;
                    _scanScore.RemoveScan(obj);
                    lock (Locker)
                    {
                        try
                        {
                            // A matched student leaves the waiting list whatever the outcome, so
                            // later sheets with the same number are treated as repeats.
                            _scoreStudents.Remove(ss);
                        }
                        catch (Exception) { }
                        // Only uploaded students lose their scan objects. Failed and held students
                        // keep them, because MissOrFailProcess merges, splits and uploads them by
                        // those objects.
                        if (ss.ScoreStatus == StudentScoreStatus.Uploaded)
                        {
                            ss.ScanObjects = null;
                            ss = null;
                        }
                    }
                }
                else
                {
                    // An unmatched student keeps waiting in _scoreStudents. Only the scan is
                    // marked done.
                    obj.Complete = true;
                    _scanScore.RemoveScan(obj);
                }
                if (detecter != null)
                {
                    detecter.Dispose();
                    detecter = null;
                    jsonReturn = null;
                }
                UtilityFunction.GCCollection();
                lock (Locker)
                {
                    _threadHashList.Remove(Thread.CurrentThread.GetHashCode());
                }
                try
                {
                    Thread.CurrentThread.Abort();
                }
                catch (Exception) { }
            }
            catch (ThreadAbortException)
            {

                // The abort raised inside the try is caught by the empty catch, raised again at
                // its end and lands here. So this handler runs on every normal exit of the try,
                // and the second Remove has no effect when the hash is already gone.
                lock (Locker)
                {
                    _threadHashList.Remove(Thread.CurrentThread.GetHashCode());
                }
                try
                {
                    Thread.CurrentThread.Abort();
                }
                catch (Exception) { }
            }
            catch (Exception ex)
            {
                // A sheet that fails before it is attached to a student is recorded once as
                // "图片识别错误" under its scan sequence.
                if (ss == null)
                {
                    // A failure entry already recorded for this sequence, such as the absent row
                    // written just before, is not recorded again.
                    if (!_failStudents.Any(x => x.Sequence == e.Sequence))
                    {
                        ss = new ScoreStudentExt();
                        ss.Sequence = e.Sequence;
                        // Both image lists take the original scan path, since no output file can
                        // be trusted to exist for a sheet that failed this way.
                        ss.OriginalImages.Add(obj.ImagePath);
                        ss.OImages.Add(obj.ImagePath);
                        ss.ScoreStatus = StudentScoreStatus.OthreError;
                        lock (Locker)
                        {
                            DataRow newRow = DtExp.NewRow();
                            newRow["扫描序号"] = ss.Sequence;
                            newRow["学生信息"] = ss.StudentInfo;
                            newRow["姓名"] = ss.StudentName;
                            if (_scoreType != ScoreType.TK)
                            {
                                newRow["班级"] = ss.ClassNumber;
                                newRow["学号"] = ss.StudentNumber;
                            }
                            newRow["答卷页数"] = ss.PageNos.Count;
                            newRow["异常"] = "图片识别错误";
                            newRow["是否匹配"] = "否";
                            DtExp.Rows.Add(newRow);
                            _failStudents.Add(ss);
                        }
                    }
                }

                string exception = "";
                if (ex is AggregateException)
                {
                    (ex as AggregateException).Handle(x =>
                    {
                        exception = x.Message;
                        return true;
                    });
                }
                else
                {
                    exception = ex.Message;
                }
                // If recognition never produced a result, obj.ScanedJson is null and building this
                // message throws again.
                string errMsg = string.Format("\r\n扫描识别错误：ExamNumber:{0}\r\n异常类型：{1}\r\n异常消息：{2}\r\n异常信息：{3}\r\n", String.IsNullOrEmpty(obj.ScanedJson.StudentNumber) ? "" : obj.ScanedJson.StudentNumber, ex.GetType().Name, exception, ex.StackTrace);
                // The message includes the type, the message text and the stack trace of the outer
                // exception.
                log.ErrorLog(errMsg);
                if (detecter != null)
                {
                    detecter.Dispose();
                    detecter = null;
                    jsonReturn = null;
                }
                UtilityFunction.GCCollection();
                // Complete is not set on this path, unlike the others. Only RemoveScan is called
                // for the scan.
                _scanScore.RemoveScan(obj);
                lock (Locker)
                {
                    _threadHashList.Remove(Thread.CurrentThread.GetHashCode());
                }
                try
                {
                    log.InfoLogDebug("Thread End");
                    Thread.CurrentThread.Abort();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Recognises a failed student again from its first fixed image. Success replaces the old
        /// failure entry o and removes its "不能匹配" rows. Failure leaves o in place with its
        /// FixedImages cleared, so it will not be retried.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        void ReDetecter(ScoreStudentExt o)
        {
            // Each call builds its own Detecter, as the workers do, and disposes it on every exit
            // path.
            Detecter detecter = new Detecter(_jsonStr);
            ScoreStudentExt ss = null;
            // A fresh scan object is built for the fixed image. Only ScanedJson, Sequence and the
            // flags are set on it; ImagePath is not.
            ScanObjectQT obj = new ScanObjectQT();
            string imagePath = o.FixedImages[0];
            string jsonReturn = "";
            bool detectSuccess = false;
            int times = 0;
            // Same retry rules as ImportDetecterThread: with MAXTIMES at 1, a single failed
            // attempt ends the loop.
            while (!detectSuccess)
            {
                if (times >= MAXTIMES)
                {
                    break;
                }
                try
                {
                    switch (_scoreType)
                    {
                        case ScoreType.TK:
                        case ScoreType.Net:
                            try
                            {
                                // The fixed image is written into the same dir as the original
                                // recognition output, so its OutputFilePath resolves against the
                                // same folder at upload.
                                jsonReturn = detecter.DoDetect(imagePath, dir, false, _fillRate);
                            }
                            catch (Exception)
                            {
                                times++;
                                Thread.Sleep(100);
                                continue;
                            }
                            break;
                        case ScoreType.Intelligent:
                            try
                            {
                                jsonReturn = detecter.DoDetect(imagePath, dir, true, _fillRate);
                            }
                            catch (Exception)
                            {
                                times++;
                                Thread.Sleep(100);
                                continue;
                            }
                            break;
                    }
                    if (jsonReturn.Contains("读取答题卡失败") || jsonReturn.Contains("答题卡无法识别") || jsonReturn.StartsWith("null") || String.IsNullOrEmpty(jsonReturn))
                    {
                        times++;
                        Thread.Sleep(100);
                    }
                    else
                    {
                        obj.ScanedJson = JsonConvert.DeserializeObject<ScanedSheetJsonQT>(jsonReturn);
                        if (!String.IsNullOrEmpty(obj.ScanedJson.StudentNumber) || obj.ScanedJson.Message == "success")
                        {
                            detectSuccess = true;
                        }
                        else
                        {
                            obj.ScanedJson = null;
                            times++;
                            Thread.Sleep(100);
                        }
                    }
                }
                catch (Exception)
                {
                    times++;
                    Thread.Sleep(500);
                }
            }
            obj.IsScaned = true;
            if (!detectSuccess && times >= MAXTIMES)
            {
                // On failure nothing is added or removed. o keeps its rows and its place in
                // _failStudents.
                obj = null;
                detecter.Dispose();
                detecter = null;
                jsonReturn = null;
                o.FixedImages.Clear();
                UtilityFunction.GCCollection();
                return;
            }
            obj.ScanedSuccess = true;
            // The result keeps the failed entry's sequence, so its rows in DtExp still line up
            // with the original scan.
            obj.Sequence = o.Sequence;
            try
            {
                bool studentScaned = false;
                if (!String.IsNullOrEmpty(obj.ScanedJson.StudentNumber))
                {
                    lock (Locker)
                    {
                        ss = _scoreStudents.FirstOrDefault(x => x.StudentInfo == obj.ScanedJson.StudentNumber && !x.Matched);
                    }
                    studentScaned = true;
                    if (obj.ScanedJson.Absent)
                    {
                        obj.ScanedJson.StudentNumber = "";
                        ss = null;
                    }
                }
                if (!studentScaned)
                {
                    // Unlike the worker, the new entry records no image path in OImages.
                    ss = new ScoreStudentExt();
                    ss.Sequence = o.Sequence;
                    ss.ScanObjects.Add(obj);
                    // The new entry replaces o, so a sheet that was unreadable before now shows as
                    // absent or missing info instead.
                    ss.ScoreStatus = obj.ScanedJson.Absent ? StudentScoreStatus.Absent : StudentScoreStatus.MissInfo;
                    if (obj.ScanedJson.Absent)
                    {
                        ss.IsAbsent = true;
                    }
                    ss.PageNos.Add(obj.ScanedJson.PageNumber);
                    lock (Locker)
                    {
                        DataRow newRow = DtExp.NewRow();
                        newRow["扫描序号"] = ss.Sequence;
                        newRow["学生信息"] = ss.StudentInfo;
                        newRow["姓名"] = ss.StudentName;
                        if (_scoreType != ScoreType.TK)
                        {
                            newRow["班级"] = ss.ClassNumber;
                            newRow["学号"] = ss.StudentNumber;
                        }
                        newRow["答卷页数"] = ss.PageNos.Count;
                        if (ss.ScoreStatus == StudentScoreStatus.Absent)
                        {
                            newRow["异常"] = "缺考";
                        }
                        else
                        {
                            newRow["异常"] = "学生不存在";
                        }
                        newRow["是否匹配"] = "否";
                        DtExp.Rows.Add(newRow);
                        _failStudents.Add(ss);
                        // The new entry takes the place of o in _failStudents. Both changes happen
                        // under the lock.
                        _failStudents.Remove(o);
                    }
                    obj.Complete = true;
                    detecter.Dispose();
                    detecter = null;
                    jsonReturn = null;
                    UtilityFunction.GCCollection();
                    // Returning here skips the "不能匹配" row removal at the end, so o's old rows stay
                    // next to the new one.
                    return;
                }
                else
                {
                    if (ss == null)
                    {
                        ss = new ScoreStudentExt();
                        ss.Sequence = o.Sequence;
                        if (obj.ScanedJson.Absent)
                        {
                            ss.ScoreStatus = StudentScoreStatus.Absent;
                            ss.IsAbsent = true;
                        }
                        ss.StudentInfo = obj.ScanedJson.StudentNumber;
                        ss.ClassNumber = "";
                        ss.StudentNumber = "";
                        //新学生
                        lock (Locker)
                        {
                            // CheckStudent runs again for the number read from the fixed image. If
                            // it was already claimed, a TK student stays not existing and a Net or
                            // Intelligent one is marked InfoRepeate.
                            CheckStudent(ss);
                            if (ss.ScoreStatus == StudentScoreStatus.InfoRepeate)
                            {
                                Thread.Sleep(500);
                            }
                        }
                        if (_scoreType == ScoreType.TK)
                        {
                            ss.TKScoreJson = new TKScoredPaperJson();
                            ss.TKScoreJson.is_lack = ss.IsAbsent ? 1 : 0;
                            ss.TKScoreJson.student_id = ss.StudentId;
                            ss.TKScoreJson.exam_id = Arguments.Global_Test;
                            ss.TKScoreJson.exam_number = ss.StudentInfo;
                            ss.TKScoreJson.answer = new List<TKAnswer>();
                            GenerateScoredJsonTK(obj.ScanedJson, ss.TKScoreJson, ss.Questions);
                        }
                        else
                        {
                            ss.ScoreJson = new ScoredPaperJson();
                            ss.ScoreJson.exam_paper_id = Arguments.Global_Test;
                            ss.ScoreJson.student_id = ss.StudentId;
                            ss.ScoreJson.class_no = ss.ClassNumber.ToString();
                            ss.ScoreJson.student_no = ss.StudentNumber.ToString();
                            ss.ScoreJson.scoring_method = _isAdd ? 0 : 1;
                            ss.ScoreJson.answer = new Answer();
                            ss.ScoreJson.answer.obj_questions = new List<Obj_Questions>();
                            ss.ScoreJson.answer.sub_questions = new List<Sub_Questions>();
                            ss.ScoreJson.answer.big_questions = new List<Big_Questions>();
                            if (_scoreType == ScoreType.Net)
                            {
                                GenerateScoredJsonNet(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                            }
                            else
                            {
                                GenerateScoredJsonIntelligent(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                            }
                        }
                        ss.PageNos.Add(obj.ScanedJson.PageNumber);
                        lock (Locker)
                        {
                            bool add = false;
                            if (!String.IsNullOrEmpty(obj.ScanedJson.StudentNumber) && _scoreStudents.Any(x => x.StudentInfo == obj.ScanedJson.StudentNumber && !x.Matched))
                            {
                                add = true;
                            }
                            if (add)
                            {
                                if (_scoreType == ScoreType.TK)
                                {
                                    ss = _scoreStudents.FirstOrDefault(x => x.StudentInfo == obj.ScanedJson.StudentNumber && !x.Matched);
                                    GenerateScoredJsonTK(obj.ScanedJson, ss.TKScoreJson, ss.Questions);
                                }
                                else
                                {
                                    ss = _scoreStudents.FirstOrDefault(x => x.StudentInfo == obj.ScanedJson.StudentNumber && !x.Matched);
                                    if (_scoreType == ScoreType.Net)
                                    {
                                        GenerateScoredJsonNet(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                                    }
                                    else
                                    {
                                        GenerateScoredJsonIntelligent(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                                    }
                                }
                                ss.PageNos.Add(obj.ScanedJson.PageNumber);
                            }
                            else
                            {
                                // The new student waits in _scoreStudents like any worker's, and
                                // is split into failures at the end of MissOrFailProcessThread if
                                // it does not complete.
                                _scoreStudents.Add(ss);
                            }
                        }
                    }
                    else
                    {
                        if (!ss.Matched)
                        {
                            if (_scoreType == ScoreType.TK)
                            {
                                GenerateScoredJsonTK(obj.ScanedJson, ss.TKScoreJson, ss.Questions);
                            }
                            else
                            {
                                if (_scoreType == ScoreType.Intelligent)
                                {
                                    GenerateScoredJsonIntelligent(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                                }
                                else
                                {
                                    GenerateScoredJsonNet(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                                }
                            }
                            ss.PageNos.Add(obj.ScanedJson.PageNumber);
                        }
                        else
                        {
                            // The repeat entry keeps o's sequence and, unlike the worker's, adds
                            // no image to OImages.
                            ScoreStudentExt newSS = new ScoreStudentExt();
                            newSS.Sequence = o.Sequence;
                            newSS.StudentInfo = obj.ScanedJson.StudentNumber;
                            newSS.ClassNumber = "";
                            newSS.StudentNumber = "";
                            newSS.ScoreStatus = StudentScoreStatus.InfoRepeate;
                            newSS.PageNos.Add(obj.ScanedJson.PageNumber);
                            newSS.ScanObjects.Add(obj);
                            lock (Locker)
                            {
                                _scoreStudents.Add(newSS);
                            }
                            obj.Complete = true;
                            detecter.Dispose();
                            detecter = null;
                            jsonReturn = null;
                            lock (Locker)
                            {
                                _failStudents.Remove(o);
                                // ss is the already matched student found by the lookup, so this
                                // removes "不能匹配" rows under that student's sequence, not under
                                // o's.
                                foreach (var item in DtExp.Select("扫描序号=" + ss.Sequence + " and 是否匹配='不能匹配'"))
                                {
                                    DtExp.Rows.Remove(item);
                                }
                            }
                            UtilityFunction.GCCollection();
                            return;
                        }
                    }
                }
                // The scan object is attached only on the new-student and existing-student paths,
                // as in the worker.
                ss.ScanObjects.Add(obj);

                // The match test is the same as the worker's. A re-recognised page can complete a
                // student that other pages left waiting.
                if (ss.StudentExist && ss.PageNos.Count == _sheetCount)
                {
                    if (_sheetCount == 1)
                    {
                        ss.Matched = true;
                    }
                    else
                    {
                        bool includePage = true;
                        for (int i = 1; i <= _sheetCount; i++)
                        {
                            if (!ss.PageNos.Any(x => x == i))
                            {
                                includePage = false;
                                break;
                            }
                        }
                        ss.Matched = includePage;
                    }
                }
                else if (ss.PageNos.Count > _sheetCount && ss.StudentExist)
                {
                    ss.Matched = false;
                }

                // Absent students get one row per arriving page, as in the worker.
                if (ss.ScoreStatus == StudentScoreStatus.Absent)
                {
                    lock (Locker)
                    {
                        DataRow newRow = DtExp.NewRow();
                        newRow["扫描序号"] = ss.Sequence;
                        newRow["学生信息"] = ss.StudentInfo;
                        newRow["姓名"] = ss.StudentName;
                        if (_scoreType != ScoreType.TK)
                        {
                            newRow["班级"] = ss.ClassNumber;
                            newRow["学号"] = ss.StudentNumber;
                        }
                        newRow["答卷页数"] = ss.PageNos.Count;
                        newRow["异常"] = "缺考";
                        newRow["是否匹配"] = "否";
                        DtExp.Rows.Add(newRow);
                        _failStudents.Add(ss);
                    }
                }
                if (ss.Matched)
                {
                    if (!ss.StudentExist)
                    {
                        if (ss.ScoreStatus == StudentScoreStatus.InfoRepeate)
                        {
                            lock (Locker)
                            {
                                DataRow newRow = DtExp.NewRow();
                                newRow["扫描序号"] = ss.Sequence;
                                newRow["学生信息"] = ss.StudentInfo;
                                newRow["姓名"] = ss.StudentName;
                                if (_scoreType != ScoreType.TK)
                                {
                                    newRow["班级"] = ss.ClassNumber;
                                    newRow["学号"] = ss.StudentNumber;
                                }
                                newRow["答卷页数"] = ss.PageNos.Count;
                                newRow["异常"] = "学生重复";
                                newRow["是否匹配"] = "否";
                                DtExp.Rows.Add(newRow);
                                _failStudents.Add(ss);
                            }
                        }
                        else
                        {
                            ss.ScoreStatus = StudentScoreStatus.NotExist;
                            lock (Locker)
                            {
                                DataRow newRow = DtExp.NewRow();
                                newRow["扫描序号"] = ss.Sequence;
                                newRow["学生信息"] = ss.StudentInfo;
                                newRow["姓名"] = ss.StudentName;
                                if (_scoreType != ScoreType.TK)
                                {
                                    newRow["班级"] = ss.ClassNumber;
                                    newRow["学号"] = ss.StudentNumber;
                                }
                                newRow["答卷页数"] = ss.PageNos.Count;
                                newRow["异常"] = "学生不存在";
                                newRow["是否匹配"] = "否";
                                DtExp.Rows.Add(newRow);
                                _failStudents.Add(ss);
                            }
                        }
                    }
                    else
                    {
                        // Held students are added to _missStudents after MissOrFailProcessThread
                        // has already uploaded that list, so they stay in it and in DtMiss for
                        // this run.
                        if (CheckIsScanMiss(ss))
                        {
                            lock (Locker)
                            {
                                DataRow newRow = DtMiss.NewRow();
                                newRow["扫描序号"] = ss.Sequence;
                                newRow["学生信息"] = ss.StudentInfo;
                                newRow["姓名"] = ss.StudentName;
                                if (_scoreType != ScoreType.TK)
                                {
                                    newRow["班级"] = ss.ClassNumber;
                                    newRow["学号"] = ss.StudentNumber;
                                }
                                ss.Questions = ss.Questions.OrderBy(x => x.QId).ToList();
                                foreach (var q in ss.Questions)
                                {
                                    try
                                    {
                                        newRow["No." + q.SystemNo] = String.IsNullOrEmpty(q.Answer) ? q.Score : q.Answer;
                                    }
                                    catch (System.Exception) { }
                                }
                                DtMiss.Rows.Add(newRow);
                                _missStudents.Add(ss);
                            }
                        }
                        else
                        {
                            // Unlike the worker, this path uploads straight away and does not use
                            // an upload group.
                            DoUploadScore(ss);
                            // Upload failures go straight into _failStudents. The list was already
                            // rebuilt, so they are not retried in this run.
                            if (ss.ScoreStatus == StudentScoreStatus.Uploaded)
                            {
                                lock (Locker)
                                {
                                    DataRow newRow = DtResult.NewRow();
                                    newRow["扫描序号"] = ss.Sequence;
                                    newRow["学生信息"] = ss.StudentInfo;
                                    newRow["姓名"] = ss.StudentName;
                                    if (_scoreType != ScoreType.TK)
                                    {
                                        newRow["班级"] = ss.ClassNumber;
                                        newRow["学号"] = ss.StudentNumber;
                                    }
                                    if (ss.Questions.Count == 0)
                                    {
                                        try
                                        {
                                            if (_scoreType == ScoreType.TK)
                                            {
                                                foreach (var q in ss.TKScoreJson.answer)
                                                {
                                                    try
                                                    {
                                                        newRow["No." + q.number] = q.answer;
                                                    }
                                                    catch (Exception) { }
                                                }
                                            }
                                            else
                                            {
                                                foreach (var q in ss.ScoreJson.answer.obj_questions)
                                                {
                                                    try
                                                    {
                                                        newRow["No." + q.number] = q.answer;
                                                    }
                                                    catch (Exception) { }
                                                }
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    else
                                    {
                                        foreach (var q in ss.Questions)
                                        {
                                            try
                                            {
                                                newRow["No." + q.SystemNo] = String.IsNullOrEmpty(q.Answer) ? q.Score : q.Answer;
                                            }
                                            catch (Exception) { }
                                        }
                                    }
                                    DtResult.Rows.Add(newRow);
                                }
                            }
                            else if (ss.ScoreStatus == StudentScoreStatus.ImageFial)
                            {
                                lock (Locker)
                                {
                                    DataRow newRow = DtExp.NewRow();
                                    newRow["扫描序号"] = ss.Sequence;
                                    newRow["学生信息"] = ss.StudentInfo;
                                    newRow["姓名"] = ss.StudentName;
                                    if (_scoreType != ScoreType.TK)
                                    {
                                        newRow["班级"] = ss.ClassNumber;
                                        newRow["学号"] = ss.StudentNumber;
                                    }
                                    newRow["答卷页数"] = ss.PageNos.Count;
                                    newRow["异常"] = "图片上传失败";
                                    newRow["是否匹配"] = "是";
                                    DtExp.Rows.Add(newRow);
                                    _failStudents.Add(ss);
                                }
                            }
                            else if (ss.ScoreStatus == StudentScoreStatus.ScoreFial)
                            {
                                lock (Locker)
                                {
                                    DataRow newRow = DtExp.NewRow();
                                    newRow["扫描序号"] = ss.Sequence;
                                    newRow["学生信息"] = ss.StudentInfo;
                                    newRow["姓名"] = ss.StudentName;
                                    if (_scoreType != ScoreType.TK)
                                    {
                                        newRow["班级"] = ss.ClassNumber;
                                        newRow["学号"] = ss.StudentNumber;
                                    }
                                    newRow["答卷页数"] = ss.PageNos.Count;
                                    newRow["异常"] = "分数上传失败";
                                    newRow["是否匹配"] = "是";
                                    DtExp.Rows.Add(newRow);
                                    _failStudents.Add(ss);
                                }
                            }
                        }
                    }
                    // The scan object is only marked complete. It was never registered with
                    // ScanScore, so RemoveScan is not called.
                    obj.Complete = true;
                    lock (Locker)
                    {
                        try
                        {
                            _scoreStudents.Remove(ss);
                        }
                        catch (Exception) { }
                        if (ss.ScoreStatus == StudentScoreStatus.Uploaded)
                        {
                            ss.ScanObjects = null;
                            ss = null;
                        }
                    }
                }
                else
                {
                    // The page stays attached to a waiting student in _scoreStudents. The split at
                    // the end of MissOrFailProcessThread turns it into a failure if nothing
                    // completes it.
                    obj.Complete = true;
                }
                // o is removed from _failStudents even when the student is still incomplete. The
                // re-recognised page then waits in _scoreStudents.
                lock (Locker)
                {
                    _failStudents.Remove(o);
                    // Only rows marked "不能匹配" are removed, so other rows under o's sequence, such
                    // as an earlier "学生不存在", stay in DtExp.
                    foreach (var item in DtExp.Select("扫描序号=" + o.Sequence + " and 是否匹配='不能匹配'"))
                    {
                        DtExp.Rows.Remove(item);
                    }
                }
                if (detecter != null)
                {
                    detecter.Dispose();
                    detecter = null;
                    jsonReturn = null;
                }
                UtilityFunction.GCCollection();
            }
            catch (Exception)
            {
                if (detecter != null)
                {
                    detecter.Dispose();
                    detecter = null;
                    jsonReturn = null;
                }
                // On an exception o stays in the fail list with its old rows, and with FixedImages
                // empty it is not tried again.
                o.FixedImages.Clear();
                UtilityFunction.GCCollection();
            }
        }

        /// <summary>
        /// Recognises a turned sheet again from its first FImages entry. Its old exception rows are
        /// removed first, so a failure here adds a fresh "图片无法识别" row.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        void Detecter(ScoreStudentExt o)
        {
            // The Detecter is built before the rows are removed, so a failure to construct it
            // leaves o's rows in place.
            Detecter detecter = new Detecter(_jsonStr);
            ScoreStudentExt ss = null;
            // This runs under the lock, as workers may still be writing DtExp.
            lock (Locker)
            {
                foreach (var item in DtExp.Select("扫描序号=" + o.Sequence))
                {
                    DtExp.Rows.Remove(item);
                }
            }
            ScanObjectQT obj = new ScanObjectQT();
            // Only the first FImages entry is read. The original scan is not tried again.
            string imagePath = o.FImages[0];
            string jsonReturn = "";
            bool detectSuccess = false;
            int times = 0;
            // Same retry rules as ImportDetecterThread: with MAXTIMES at 1 a single failed attempt
            // ends the loop.
            while (!detectSuccess)
            {
                if (times >= MAXTIMES)
                {
                    break;
                }
                try
                {
                    switch (_scoreType)
                    {
                        case ScoreType.TK:
                        case ScoreType.Net:
                            try
                            {
                                jsonReturn = detecter.DoDetect(imagePath, dir, false, _fillRate);
                            }
                            catch (Exception)
                            {
                                times++;
                                Thread.Sleep(100);
                                continue;
                            }
                            break;
                        case ScoreType.Intelligent:
                            try
                            {
                                jsonReturn = detecter.DoDetect(imagePath, dir, true, _fillRate);
                            }
                            catch (Exception)
                            {
                                times++;
                                Thread.Sleep(100);
                                continue;
                            }
                            break;
                    }
                    if (jsonReturn.Contains("读取答题卡失败") || jsonReturn.Contains("答题卡无法识别") || jsonReturn.StartsWith("null") || String.IsNullOrEmpty(jsonReturn))
                    {
                        times++;
                        Thread.Sleep(100);
                    }
                    else
                    {
                        obj.ScanedJson = JsonConvert.DeserializeObject<ScanedSheetJsonQT>(jsonReturn);
                        if (!String.IsNullOrEmpty(obj.ScanedJson.StudentNumber) || obj.ScanedJson.Message == "success")
                        {
                            detectSuccess = true;
                        }
                        else
                        {
                            obj.ScanedJson = null;
                            times++;
                            Thread.Sleep(100);
                        }
                    }
                }
                catch (Exception)
                {
                    times++;
                    Thread.Sleep(500);
                }
            }
            obj.IsScaned = true;
            if (!detectSuccess && times >= MAXTIMES)
            {
                ss = new ScoreStudentExt();
                ss.Sequence = o.Sequence;
                ss.OriginalImages.Add(imagePath);
                ss.OImages.Add(imagePath);
                detecter.Dispose();
                detecter = null;
                jsonReturn = null;
                UtilityFunction.GCCollection();
                // The turned image, not the original scan, is copied as the one that cannot be
                // read.
                CopyCannotDetectImgae(imagePath);
                string message = "图片无法识别：Path:" + imagePath;
                log.ErrorLog(message);
                ss.ScoreStatus = StudentScoreStatus.CanNotDetecter;
                lock (Locker)
                {
                    DataRow newRow = DtExp.NewRow();
                    newRow["扫描序号"] = ss.Sequence;
                    newRow["学生信息"] = ss.StudentInfo;
                    newRow["姓名"] = ss.StudentName;
                    if (_scoreType != ScoreType.TK)
                    {
                        newRow["班级"] = ss.ClassNumber;
                        newRow["学号"] = ss.StudentNumber;
                    }
                    newRow["答卷页数"] = ss.PageNos.Count;
                    newRow["异常"] = "图片无法识别";
                    newRow["是否匹配"] = "不能匹配";
                    DtExp.Rows.Add(newRow);
                    // o was never put back in _failStudents, so the new failure entry is simply
                    // added alongside the other entries.
                    _failStudents.Add(ss);
                }
                UtilityFunction.GCCollection();
                return;
            }
            obj.ScanedSuccess = true;
            obj.Sequence = o.Sequence;
            try
            {
                bool studentScaned = false;
                if (!String.IsNullOrEmpty(obj.ScanedJson.StudentNumber))
                {
                    lock (Locker)
                    {
                        ss = _scoreStudents.FirstOrDefault(x => x.StudentInfo == obj.ScanedJson.StudentNumber && !x.Matched);
                    }
                    studentScaned = true;
                    if (obj.ScanedJson.Absent)
                    {
                        obj.ScanedJson.StudentNumber = "";
                        ss = null;
                    }
                }
                if (!studentScaned)
                {
                    ss = new ScoreStudentExt();
                    ss.OImages.Add(imagePath);
                    ss.Sequence = o.Sequence;
                    ss.ScanObjects.Add(obj);
                    ss.ScoreStatus = obj.ScanedJson.Absent ? StudentScoreStatus.Absent : StudentScoreStatus.MissInfo;
                    if (obj.ScanedJson.Absent)
                    {
                        ss.IsAbsent = true;
                    }
                    ss.PageNos.Add(obj.ScanedJson.PageNumber);
                    lock (Locker)
                    {
                        DataRow newRow = DtExp.NewRow();
                        newRow["扫描序号"] = ss.Sequence;
                        newRow["学生信息"] = ss.StudentInfo;
                        newRow["姓名"] = ss.StudentName;
                        if (_scoreType != ScoreType.TK)
                        {
                            newRow["班级"] = ss.ClassNumber;
                            newRow["学号"] = ss.StudentNumber;
                        }
                        newRow["答卷页数"] = ss.PageNos.Count;
                        if (ss.ScoreStatus == StudentScoreStatus.Absent)
                        {
                            newRow["异常"] = "缺考";
                        }
                        else
                        {
                            newRow["异常"] = "学生不存在";
                        }
                        newRow["是否匹配"] = "否";
                        DtExp.Rows.Add(newRow);
                        _failStudents.Add(ss);
                        // o is not in the rebuilt _failStudents when this runs from
                        // MissOrFailProcessThread, so this Remove has no effect there.
                        _failStudents.Remove(o);
                    }
                    obj.Complete = true;
                    detecter.Dispose();
                    detecter = null;
                    jsonReturn = null;
                    UtilityFunction.GCCollection();
                    return;
                }
                else
                {
                    if (ss == null)
                    {
                        ss = new ScoreStudentExt();
                        ss.Sequence = o.Sequence;
                        // Unlike ReDetecter, the turned image path is kept in OImages.
                        ss.OImages.Add(imagePath);
                        if (obj.ScanedJson.Absent)
                        {
                            ss.ScoreStatus = StudentScoreStatus.Absent;
                            ss.IsAbsent = true;
                        }
                        ss.StudentInfo = obj.ScanedJson.StudentNumber;
                        ss.ClassNumber = "";
                        ss.StudentNumber = "";
                        //新学生
                        lock (Locker)
                        {
                            // The claim in _existInfos is shared with the workers, so a number
                            // already claimed by a worker makes this entry a repeat or not
                            // existing.
                            CheckStudent(ss);
                            if (ss.ScoreStatus == StudentScoreStatus.InfoRepeate)
                            {
                                Thread.Sleep(500);
                            }
                        }
                        if (_scoreType == ScoreType.TK)
                        {
                            ss.TKScoreJson = new TKScoredPaperJson();
                            ss.TKScoreJson.is_lack = ss.IsAbsent ? 1 : 0;
                            ss.TKScoreJson.student_id = ss.StudentId;
                            ss.TKScoreJson.exam_id = Arguments.Global_Test;
                            ss.TKScoreJson.exam_number = ss.StudentInfo;
                            ss.TKScoreJson.answer = new List<TKAnswer>();
                            GenerateScoredJsonTK(obj.ScanedJson, ss.TKScoreJson, ss.Questions);
                        }
                        else
                        {
                            ss.ScoreJson = new ScoredPaperJson();
                            ss.ScoreJson.exam_paper_id = Arguments.Global_Test;
                            ss.ScoreJson.student_id = ss.StudentId;
                            ss.ScoreJson.class_no = ss.ClassNumber.ToString();
                            ss.ScoreJson.student_no = ss.StudentNumber.ToString();
                            ss.ScoreJson.scoring_method = _isAdd ? 0 : 1;
                            ss.ScoreJson.answer = new Answer();
                            ss.ScoreJson.answer.obj_questions = new List<Obj_Questions>();
                            ss.ScoreJson.answer.sub_questions = new List<Sub_Questions>();
                            ss.ScoreJson.answer.big_questions = new List<Big_Questions>();
                            if (_scoreType == ScoreType.Net)
                            {
                                GenerateScoredJsonNet(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                            }
                            else
                            {
                                GenerateScoredJsonIntelligent(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                            }
                        }
                        ss.PageNos.Add(obj.ScanedJson.PageNumber);
                        lock (Locker)
                        {
                            bool add = false;
                            if (!String.IsNullOrEmpty(obj.ScanedJson.StudentNumber) && _scoreStudents.Any(x => x.StudentInfo == obj.ScanedJson.StudentNumber && !x.Matched))
                            {
                                add = true;
                            }
                            if (add)
                            {
                                if (_scoreType == ScoreType.TK)
                                {
                                    ss = _scoreStudents.FirstOrDefault(x => x.StudentInfo == obj.ScanedJson.StudentNumber && !x.Matched);
                                    GenerateScoredJsonTK(obj.ScanedJson, ss.TKScoreJson, ss.Questions);
                                }
                                else
                                {
                                    ss = _scoreStudents.FirstOrDefault(x => x.StudentInfo == obj.ScanedJson.StudentNumber && !x.Matched);
                                    if (_scoreType == ScoreType.Net)
                                    {
                                        GenerateScoredJsonNet(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                                    }
                                    else
                                    {
                                        GenerateScoredJsonIntelligent(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                                    }
                                }
                                ss.PageNos.Add(obj.ScanedJson.PageNumber);
                            }
                            else
                            {
                                // The new student joins _scoreStudents and can be completed only
                                // by later pages; otherwise it is split into failures at the end
                                // of MissOrFailProcessThread.
                                _scoreStudents.Add(ss);
                            }
                        }
                    }
                    else
                    {
                        if (!ss.Matched)
                        {
                            if (_scoreType == ScoreType.TK)
                            {
                                GenerateScoredJsonTK(obj.ScanedJson, ss.TKScoreJson, ss.Questions);
                            }
                            else
                            {
                                if (_scoreType == ScoreType.Intelligent)
                                {
                                    GenerateScoredJsonIntelligent(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                                }
                                else
                                {
                                    GenerateScoredJsonNet(obj.ScanedJson, ss.ScoreJson, ss.Questions);
                                }
                            }
                            ss.PageNos.Add(obj.ScanedJson.PageNumber);
                        }
                        else
                        {
                            ScoreStudentExt newSS = new ScoreStudentExt();
                            newSS.OImages.Add(imagePath);
                            newSS.Sequence = o.Sequence;
                            newSS.StudentInfo = obj.ScanedJson.StudentNumber;
                            newSS.ClassNumber = "";
                            newSS.StudentNumber = "";
                            newSS.ScoreStatus = StudentScoreStatus.InfoRepeate;
                            newSS.PageNos.Add(obj.ScanedJson.PageNumber);
                            newSS.ScanObjects.Add(obj);
                            lock (Locker)
                            {
                                _scoreStudents.Add(newSS);
                            }
                            obj.Complete = true;
                            detecter.Dispose();
                            detecter = null;
                            jsonReturn = null;
                            lock (Locker)
                            {
                                _failStudents.Remove(o);
                                // As in ReDetecter, ss is the matched student here, so the row
                                // removal uses that student's sequence.
                                foreach (var item in DtExp.Select("扫描序号=" + ss.Sequence + " and 是否匹配='不能匹配'"))
                                {
                                    DtExp.Rows.Remove(item);
                                }
                            }
                            UtilityFunction.GCCollection();
                            return;
                        }
                    }
                }

                ss.ScanObjects.Add(obj);

                // The match test is the same as the worker's, with pages 1 to _sheetCount required
                // when more than one page is expected.
                if (ss.StudentExist && ss.PageNos.Count == _sheetCount)
                {
                    if (_sheetCount == 1)
                    {
                        ss.Matched = true;
                    }
                    else
                    {
                        bool includePage = true;
                        for (int i = 1; i <= _sheetCount; i++)
                        {
                            if (!ss.PageNos.Any(x => x == i))
                            {
                                includePage = false;
                                break;
                            }
                        }
                        ss.Matched = includePage;
                    }
                }
                else if (ss.PageNos.Count > _sheetCount && ss.StudentExist)
                {
                    ss.Matched = false;
                }

                if (ss.ScoreStatus == StudentScoreStatus.Absent)
                {
                    lock (Locker)
                    {
                        DataRow newRow = DtExp.NewRow();
                        newRow["扫描序号"] = ss.Sequence;
                        newRow["学生信息"] = ss.StudentInfo;
                        newRow["姓名"] = ss.StudentName;
                        if (_scoreType != ScoreType.TK)
                        {
                            newRow["班级"] = ss.ClassNumber;
                            newRow["学号"] = ss.StudentNumber;
                        }
                        newRow["答卷页数"] = ss.PageNos.Count;
                        newRow["异常"] = "缺考";
                        newRow["是否匹配"] = "否";
                        DtExp.Rows.Add(newRow);
                        _failStudents.Add(ss);
                    }
                }
                if (ss.Matched)
                {
                    if (!ss.StudentExist)
                    {
                        if (ss.ScoreStatus == StudentScoreStatus.InfoRepeate)
                        {
                            lock (Locker)
                            {
                                DataRow newRow = DtExp.NewRow();
                                newRow["扫描序号"] = ss.Sequence;
                                newRow["学生信息"] = ss.StudentInfo;
                                newRow["姓名"] = ss.StudentName;
                                if (_scoreType != ScoreType.TK)
                                {
                                    newRow["班级"] = ss.ClassNumber;
                                    newRow["学号"] = ss.StudentNumber;
                                }
                                newRow["答卷页数"] = ss.PageNos.Count;
                                newRow["异常"] = "学生重复";
                                newRow["是否匹配"] = "否";
                                DtExp.Rows.Add(newRow);
                                _failStudents.Add(ss);
                            }
                        }
                        else
                        {
                            ss.ScoreStatus = StudentScoreStatus.NotExist;
                            lock (Locker)
                            {
                                DataRow newRow = DtExp.NewRow();
                                newRow["扫描序号"] = ss.Sequence;
                                newRow["学生信息"] = ss.StudentInfo;
                                newRow["姓名"] = ss.StudentName;
                                if (_scoreType != ScoreType.TK)
                                {
                                    newRow["班级"] = ss.ClassNumber;
                                    newRow["学号"] = ss.StudentNumber;
                                }
                                newRow["答卷页数"] = ss.PageNos.Count;
                                newRow["异常"] = "学生不存在";
                                newRow["是否匹配"] = "否";
                                DtExp.Rows.Add(newRow);
                                _failStudents.Add(ss);
                            }
                        }
                    }
                    else
                    {
                        if (CheckIsScanMiss(ss))
                        {
                            lock (Locker)
                            {
                                DataRow newRow = DtMiss.NewRow();
                                newRow["扫描序号"] = ss.Sequence;
                                newRow["学生信息"] = ss.StudentInfo;
                                newRow["姓名"] = ss.StudentName;
                                if (_scoreType != ScoreType.TK)
                                {
                                    newRow["班级"] = ss.ClassNumber;
                                    newRow["学号"] = ss.StudentNumber;
                                }
                                ss.Questions = ss.Questions.OrderBy(x => x.QId).ToList();
                                foreach (var q in ss.Questions)
                                {
                                    try
                                    {
                                        newRow["No." + q.SystemNo] = String.IsNullOrEmpty(q.Answer) ? q.Score : q.Answer;
                                    }
                                    catch (System.Exception) { }
                                }
                                DtMiss.Rows.Add(newRow);
                                _missStudents.Add(ss);
                            }
                        }
                        else
                        {
                            // The upload is direct, as in ReDetecter, and its outcome goes
                            // straight to DtResult or to _failStudents.
                            DoUploadScore(ss);
                            if (ss.ScoreStatus == StudentScoreStatus.Uploaded)
                            {
                                lock (Locker)
                                {
                                    DataRow newRow = DtResult.NewRow();
                                    newRow["扫描序号"] = ss.Sequence;
                                    newRow["学生信息"] = ss.StudentInfo;
                                    newRow["姓名"] = ss.StudentName;
                                    if (_scoreType != ScoreType.TK)
                                    {
                                        newRow["班级"] = ss.ClassNumber;
                                        newRow["学号"] = ss.StudentNumber;
                                    }
                                    if (ss.Questions.Count == 0)
                                    {
                                        try
                                        {
                                            if (_scoreType == ScoreType.TK)
                                            {
                                                foreach (var q in ss.TKScoreJson.answer)
                                                {
                                                    try
                                                    {
                                                        newRow["No." + q.number] = q.answer;
                                                    }
                                                    catch (Exception) { }
                                                }
                                            }
                                            else
                                            {
                                                foreach (var q in ss.ScoreJson.answer.obj_questions)
                                                {
                                                    try
                                                    {
                                                        newRow["No." + q.number] = q.answer;
                                                    }
                                                    catch (Exception) { }
                                                }
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    else
                                    {
                                        foreach (var q in ss.Questions)
                                        {
                                            try
                                            {
                                                newRow["No." + q.SystemNo] = String.IsNullOrEmpty(q.Answer) ? q.Score : q.Answer;
                                            }
                                            catch (Exception) { }
                                        }
                                    }
                                    DtResult.Rows.Add(newRow);
                                }
                            }
                            else if (ss.ScoreStatus == StudentScoreStatus.ImageFial)
                            {
                                lock (Locker)
                                {
                                    DataRow newRow = DtExp.NewRow();
                                    newRow["扫描序号"] = ss.Sequence;
                                    newRow["学生信息"] = ss.StudentInfo;
                                    newRow["姓名"] = ss.StudentName;
                                    if (_scoreType != ScoreType.TK)
                                    {
                                        newRow["班级"] = ss.ClassNumber;
                                        newRow["学号"] = ss.StudentNumber;
                                    }
                                    newRow["答卷页数"] = ss.PageNos.Count;
                                    newRow["异常"] = "图片上传失败";
                                    newRow["是否匹配"] = "是";
                                    DtExp.Rows.Add(newRow);
                                    _failStudents.Add(ss);
                                }
                            }
                            else if (ss.ScoreStatus == StudentScoreStatus.ScoreFial)
                            {
                                lock (Locker)
                                {
                                    DataRow newRow = DtExp.NewRow();
                                    newRow["扫描序号"] = ss.Sequence;
                                    newRow["学生信息"] = ss.StudentInfo;
                                    newRow["姓名"] = ss.StudentName;
                                    if (_scoreType != ScoreType.TK)
                                    {
                                        newRow["班级"] = ss.ClassNumber;
                                        newRow["学号"] = ss.StudentNumber;
                                    }
                                    newRow["答卷页数"] = ss.PageNos.Count;
                                    newRow["异常"] = "分数上传失败";
                                    newRow["是否匹配"] = "是";
                                    DtExp.Rows.Add(newRow);
                                    _failStudents.Add(ss);
                                }
                            }
                        }
                    }
                    obj.Complete = true;
                    lock (Locker)
                    {
                        try
                        {
                            _scoreStudents.Remove(ss);
                        }
                        catch (Exception) { }
                        if (ss.ScoreStatus == StudentScoreStatus.Uploaded)
                        {
                            ss.ScanObjects = null;
                            ss = null;
                        }
                    }
                }
                else
                {
                    // The scan object is only marked complete; the student keeps waiting in
                    // _scoreStudents.
                    obj.Complete = true;
                }
                if (detecter != null)
                {
                    detecter.Dispose();
                    detecter = null;
                    jsonReturn = null;
                }
                UtilityFunction.GCCollection();
            }
            catch (Exception)
            {
                // ss is null only when the failure came before a student was chosen. Otherwise no
                // failure entry is made, and the rows removed at the start stay removed.
                if (ss == null)
                {
                    // The sequence check keeps this from listing a sheet that already has a
                    // failure entry.
                    if (!_failStudents.Any(x => x.Sequence == o.Sequence))
                    {
                        ss = new ScoreStudentExt();
                        ss.Sequence = o.Sequence;
                        ss.OriginalImages.Add(imagePath);
                        ss.OImages.Add(imagePath);
                        ss.ScoreStatus = StudentScoreStatus.OthreError;
                        lock (Locker)
                        {
                            DataRow newRow = DtExp.NewRow();
                            newRow["扫描序号"] = ss.Sequence;
                            newRow["学生信息"] = ss.StudentInfo;
                            newRow["姓名"] = ss.StudentName;
                            if (_scoreType != ScoreType.TK)
                            {
                                newRow["班级"] = ss.ClassNumber;
                                newRow["学号"] = ss.StudentNumber;
                            }
                            newRow["答卷页数"] = ss.PageNos.Count;
                            newRow["异常"] = "图片识别错误";
                            newRow["是否匹配"] = "否";
                            DtExp.Rows.Add(newRow);
                            _failStudents.Add(ss);
                        }
                    }
                }
                if (detecter != null)
                {
                    detecter.Dispose();
                    detecter = null;
                    jsonReturn = null;
                }
                UtilityFunction.GCCollection();
            }
        }

        /// <summary>
        /// Marks the TK student as uploaded and stores the local image paths joined with "|" and
        /// the saved JSON path.
        /// </summary>
        protected override void UpdateDBTK(string examNumber, string images, string json, string webImages)
        {
            // The values are passed as parameters, not in the SQL text. DoUploadScore always
            // passes an empty webImages.
            string sql = "update TK_Student set Isuploaded = '1',Images=@Images,Json=@Json,WebImages=@WebImages where ExamNumber=@ExamNumber";
            var paraments = new SQLiteParameter[] {
               new SQLiteParameter("@Images", images),
               new SQLiteParameter("@Json",json),
               new SQLiteParameter("@WebImages",webImages),
               new SQLiteParameter("@ExamNumber", examNumber)
            };
            SqliteHelper.ExecuteNonQuery(sql, paraments);
        }

        /// <summary>
        /// Same update as UpdateDBTK, against the Student table used by Net and Intelligent
        /// scoring.
        /// </summary>
        protected override void UpdateDB(string examNumber, string images, string json, string webImages)
        {
            string sql = "update Student set Isuploaded = '1',Images=@Images,Json=@Json,WebImages=@WebImages  where ExamNumber=@ExamNumber";
            var paraments = new SQLiteParameter[] {
               new SQLiteParameter("@Images", images),
               new SQLiteParameter("@Json",json),
               new SQLiteParameter("@WebImages",webImages),
               new SQLiteParameter("@ExamNumber", examNumber)
            };
            SqliteHelper.ExecuteNonQuery(sql, paraments);
        }

        /// <summary>
        /// Unhooks the scan event first so no new workers start. Running threads are not stopped.
        /// </summary>
        public void Dispose()
        {
            _scanScore.ScanAdded -= ScanScore_ScanAdded;
            // The lists are set to null, not cleared, so anyone who took a list through
            // FailStudents keeps its contents.
            _scanScore = null;
            _scoreStudents = null;
            _failStudents = null;
            _missStudents = null;
            _threadHashList = null;
            // Entries are set to null but the list keeps its count.
            for (int i = 0; i < _threads.Count; i++)
            {
                _threads[i] = null;
            }
            UtilityFunction.GCCollection();
        }

        /// <summary>
        /// Adds one page's answers to scoredJson and questions. Objective types are 1 and 2
        /// (choice, letters A to J), 3 (true/false, "1" or "0") and 10. Subjective marks are turned
        /// into a score, and for optional groups the first marked choice is used. Calling this more
        /// than once for the same page adds its answers twice.
        /// </summary>
        void GenerateScoredJsonIntelligent(ScanedSheetJsonQT scaned, ScoredPaperJson scoredJson, List<ScanedQuestionDetail> questions)
        {
            // A page with no objective list adds no objective entries. The subjective and optional
            // sections are handled below regardless.
            if (scaned.Sheet.Objectives != null && scaned.Sheet.Objectives.Any())
            {
                foreach (var one in scaned.Sheet.Objectives)
                {
                    // Types 1 and 2 are handled the same way. The letter for a box comes from
                    // options at the box's index.
                    if (one.QusetionType == 1 || one.QusetionType == 2)//单选
                    {
                        Obj_Questions obj_q = new Obj_Questions();
                        obj_q.number = one.SystemNo;
                        // Several marked boxes are joined with commas, for example boxes 0 and 2
                        // give "A,C". No marked box gives an empty answer, which CheckIsScanMiss
                        // treats as missing.
                        if (one.OptionCoordinates.Any(x => x.M))
                        {
                            // The index in OptionCoordinates picks the letter, so the letter
                            // depends on the box's position, not on any label in the recognition
                            // result.
                            for (int i = 0; i < one.OptionCoordinates.Count; i++)
                            {
                                if (one.OptionCoordinates[i].M)
                                {
                                    if (string.IsNullOrEmpty(obj_q.answer))
                                    {
                                        obj_q.answer += options[i];
                                    }
                                    else
                                    {
                                        obj_q.answer += "," + options[i];
                                    }
                                }
                            }
                        }
                        else
                        {
                            obj_q.answer = "";
                        }
                        scoredJson.answer.obj_questions.Add(obj_q);

                        // The detail mirrors the JSON entry. Its Answer fills the "No." columns in
                        // DtResult and DtMiss.
                        ScanedQuestionDetail question = new ScanedQuestionDetail();
                        question.Answer = obj_q.answer;
                        question.QId = one.QuestionNo;
                        question.SystemNo = one.SystemNo;
                        question.QusetionType = one.QusetionType;
                        question.OptionNum = one.OptionCoordinates.Count;
                        question.PaperNo = one.PaperNo;
                        questions.Add(question);
                    }
                    else if (one.QusetionType == 3)//判断
                    {
                        Obj_Questions obj_q = new Obj_Questions();
                        obj_q.number = one.SystemNo;

                        ScanedQuestionDetail question = new ScanedQuestionDetail();
                        question.QId = one.QuestionNo;
                        question.SystemNo = one.SystemNo;
                        question.QusetionType = one.QusetionType;
                        question.OptionNum = one.OptionCoordinates.Count;
                        question.PaperNo = one.PaperNo;

                        if (one.OptionCoordinates.Any(x => x.M))
                        {
                            for (int i = 0; i < one.OptionCoordinates.Count; i++)
                            {
                                if (one.OptionCoordinates[i].M)
                                {
                                    if (string.IsNullOrEmpty(obj_q.answer))
                                    {
                                        // judges maps a box index to the stored value, in the same
                                        // way options does for choices.
                                        obj_q.answer += judges[i];
                                        // The detail answer is built step by step together with
                                        // the JSON answer, so both hold the same text.
                                        question.Answer += judges[i];
                                    }
                                    else
                                    {
                                        obj_q.answer += "," + judges[i];
                                        question.Answer += "," + judges[i];
                                    }
                                }
                            }
                        }
                        else
                        {
                            obj_q.answer = "";
                            question.Answer = "";
                        }
                        scoredJson.answer.obj_questions.Add(obj_q);
                        questions.Add(question);
                    }
                    else if (one.QusetionType == 10)//作废
                    {
                        Obj_Questions obj_q = new Obj_Questions();
                        obj_q.number = one.SystemNo;
                        // For type 10 the meaning flips with _isAdd. A marked box gives "true"
                        // when _isAdd is set and "false" otherwise, and an unmarked one gives the
                        // opposite.
                        if (one.OptionCoordinates.Any(x => x.M))
                        {
                            if (_isAdd)
                            {
                                obj_q.answer = "true";
                            }
                            else
                            {
                                obj_q.answer = "false";
                            }
                        }
                        else
                        {
                            if (_isAdd)
                            {
                                obj_q.answer = "false";
                            }
                            else
                            {
                                obj_q.answer = "true";
                            }
                        }
                        scoredJson.answer.obj_questions.Add(obj_q);

                        ScanedQuestionDetail question = new ScanedQuestionDetail();
                        question.Answer = obj_q.answer;
                        question.QId = one.QuestionNo;
                        question.SystemNo = one.SystemNo;
                        question.QusetionType = one.QusetionType;
                        question.OptionNum = one.OptionCoordinates.Count;
                        question.PaperNo = one.PaperNo;
                        questions.Add(question);
                    }
                }
            }
            if (scaned.Sheet.Subjectives != null && scaned.Sheet.Subjectives.Any())
            {
                foreach (var one in scaned.Sheet.Subjectives)
                {
                    // useRed switches on the full-score box rule below. It is decided per question
                    // from the question's value.
                    bool useRed = false;
                    Sub_Questions sub_q = new Sub_Questions();
                    sub_q.number = one.SystemNo.ToString();

                    // A question with no marked box, or a correct-only question without its box
                    // marked, stays at 0.
                    decimal score = 0;
                    ScanedQuestionDetail question = new ScanedQuestionDetail();
                    // Subjective details set QuestionId, not QId.
                    question.QuestionId = one.QuestionNo;
                    question.SystemNo = one.SystemNo;
                    // A type 4 question marked correct-only scores its full value when its correct
                    // box is marked, and 0 otherwise.
                    if (one.QusetionType == 4 && one.IsCorrectOnly)
                    {
                        if (one.CorrectCoordinates.Any(x => x.M))
                        {
                            score = one.Score;
                        }
                    }
                    else
                    {
                        if (one.ScoreCoordinates.Any(x => x.M))
                        {
                            // originalScore holds one whole value from 1 up, blackScore one tens
                            // value, and otherScore the last marked value below 1. Each group
                            // keeps a single mark.
                            decimal originalScore = 0;
                            decimal blackScore = 0;
                            decimal otherScore = 0;

                            int originalblackRedCount = 0;
                            int originalRedCount = 0;

                            // redCount stays 0 unless use red applies and the full-score box is
                            // marked. A nonzero value changes which rule sets the final score.
                            int redCount = 0;
                            // Questions worth up to 10, or with an 11 box, use a single row of
                            // boxes: marked whole values of 1 or more, plus marked fractions below
                            // 1. Example: marks on 7 and 0.5 give 7.5.
                            if (one.ScoreCoordinates.Any(x => x.Score == 11) || one.Score <= 10)
                            {
                                decimal s = one.Score;
                                // "Use red" means the full-score box decides. It applies when the
                                // value's text contains ".5", or when the value is over 20 and not
                                // a multiple of 10.
                                if (s.ToString().Contains(".5") || (one.Score > 20 && one.Score % 10 != 0))
                                {
                                    useRed = true;
                                }
                                if (useRed)
                                {
                                    // When the full-score box itself is marked, the score starts
                                    // at full value. The sum of the other marks replaces it only
                                    // if their whole-value mark has a higher RedCount.
                                    var sc = one.ScoreCoordinates.FirstOrDefault(x => x.Score == one.Score && x.M);
                                    if (sc != null)
                                    {
                                        score = one.Score;
                                        redCount = sc.RedCount;
                                    }
                                }
                                // Among several marked whole values, the first is kept. A later
                                // one replaces it only if its RedCount is higher than the first
                                // one's, and the stored count is not updated.
                                foreach (var sc in one.ScoreCoordinates.Where(x => x.M))
                                {
                                    // Marks of 1 and up all count as whole values on this
                                    // single-row layout, including 10 and 11.
                                    if (sc.Score >= 1)
                                    {
                                        if (originalScore > 0)
                                        {
                                            if (originalRedCount < sc.RedCount)
                                            {
                                                originalScore = sc.Score;
                                            }
                                        }
                                        else
                                        {
                                            originalScore = sc.Score;
                                            originalRedCount = sc.RedCount;
                                        }
                                    }
                                    else
                                    {
                                        // Fractions overwrite each other, so with two marked
                                        // fractions only the later one in list order counts.
                                        otherScore = sc.Score;
                                    }
                                }
                                if (redCount > 0)
                                {
                                    if (originalRedCount > redCount)
                                    {
                                        score = originalScore + otherScore;
                                    }
                                }
                                else
                                {
                                    // With no full-score box in play, the result is one whole
                                    // value plus one fraction, and the cap below is applied
                                    // afterwards.
                                    score = originalScore + otherScore;
                                }
                            }
                            else
                            {
                                // Larger questions use a tens row (10 and up), a units row (1 to
                                // 9) and fractions. Example: marks on 20, 3 and 0.5 give 23.5.
                                // Here "use red" applies above 10 rather than above 20.
                                decimal s = one.Score;
                                if (s.ToString().Contains(".5") || (one.Score > 10 && one.Score % 10 != 0))
                                {
                                    useRed = true;
                                }
                                if (useRed)
                                {
                                    var sc = one.ScoreCoordinates.FirstOrDefault(x => x.Score == one.Score && x.M);
                                    if (sc != null)
                                    {
                                        score = one.Score;
                                        redCount = sc.RedCount;
                                    }
                                }
                                foreach (var sc in one.ScoreCoordinates.Where(x => x.M))
                                {
                                    // Marks of 10 and up form the tens group, 1 to below 10 the
                                    // units group, and below 1 the fraction.
                                    if (sc.Score >= 10)
                                    {
                                        if (blackScore > 0)
                                        {
                                            if (originalblackRedCount < sc.RedCount)
                                            {
                                                blackScore = sc.Score;
                                            }
                                        }
                                        else
                                        {
                                            blackScore = sc.Score;
                                            originalblackRedCount = sc.RedCount;
                                        }
                                    }
                                    else if (sc.Score < 10 && sc.Score >= 1)
                                    {
                                        if (originalScore > 0)
                                        {
                                            if (originalRedCount < sc.RedCount)
                                            {
                                                originalScore = sc.Score;
                                            }
                                        }
                                        else
                                        {
                                            originalScore = sc.Score;
                                            originalRedCount = sc.RedCount;
                                        }
                                    }
                                    else
                                    {
                                        // As in the single-row case, a later fraction replaces an
                                        // earlier one.
                                        otherScore = sc.Score;
                                    }
                                }
                                if (redCount > 0)
                                {
                                    // With the full-score box marked, the full value stays unless
                                    // the tens mark has a higher RedCount.
                                    if (originalblackRedCount > redCount)
                                    {
                                        score = blackScore + originalScore + otherScore;
                                    }
                                }
                                else
                                {
                                    // Example: marks on 30, 4 and 0.5 with no full-score rule give
                                    // 34.5, and the cap then lowers it to the question's value if
                                    // that is smaller.
                                    score = blackScore + originalScore + otherScore;
                                }
                            }
                        }
                    }
                    // The result is capped at the question's value. Example: marks 10 and 5 on an
                    // 8-point question give 8.
                    if (one.Score < score)
                    {
                        score = one.Score;
                    }
                    sub_q.score = score.ToString();

                    // Every subjective question gets an entry, with "0" as its score when nothing
                    // was marked.
                    scoredJson.answer.sub_questions.Add(sub_q);
                    question.Score = score.ToString();
                    questions.Add(question);
                }
            }
            if (scaned.Sheet.MultSubjectives != null && scaned.Sheet.MultSubjectives.Any())
            {
                // Each optional group is scored only for the question chosen by its first marked
                // option.
                foreach (var two in scaned.Sheet.MultSubjectives)
                {
                    string secondNo = "";
                    // Optionals and SystemNos are parallel lists. The first marked option picks
                    // the question number that is scored.
                    for (int i = 0; i < two.Optionals.Count; i++)
                    {
                        if (two.Optionals[i].M)
                        {
                            Optional optional = new Optional();
                            // SystemNos is read at the same index, so the group needs at least as
                            // many SystemNos as Optionals up to the marked one.
                            optional.number = two.SystemNos[i];
                            optional.sequence = two.Sequence.ToString();
                            // The chosen number is recorded in optional, with the group's
                            // sequence, before it is scored.
                            scoredJson.optional.Add(optional);
                            secondNo = optional.number;
                            break;
                        }
                    }
                    // A group with no option marked is not scored at all and adds nothing to
                    // questions.
                    if (secondNo != "")
                    {
                        bool useRed = false;
                        Sub_Questions sub_q = new Sub_Questions();
                        sub_q.number = secondNo;

                        decimal score = 0;
                        ScanedQuestionDetail question = new ScanedQuestionDetail();
                        // The detail is keyed only by the chosen system number and has no QId.
                        question.SystemNo = secondNo;
                        if (two.ScoreCoordinates.Any(x => x.M))
                        {
                            decimal originalScore = 0;
                            decimal blackScore = 0;
                            decimal otherScore = 0;

                            int originalblackRedCount = 0;
                            int originalRedCount = 0;

                            int redCount = 0;

                            // Same scoring rules as single subjectives, with the group's own Score
                            // as the full value.
                            if (two.ScoreCoordinates.Any(x => x.Score == 11) || two.Score <= 10)
                            {
                                decimal s = two.Score;
                                if (s.ToString().Contains(".5") || (two.Score > 20 && two.Score % 10 != 0))
                                {
                                    useRed = true;
                                }
                                if (useRed)
                                {
                                    var sc = two.ScoreCoordinates.FirstOrDefault(x => x.Score == two.Score && x.M);
                                    if (sc != null)
                                    {
                                        score = two.Score;
                                        redCount = sc.RedCount;
                                    }
                                }

                                foreach (var sc in two.ScoreCoordinates.Where(x => x.M))
                                {
                                    if (sc.Score >= 1)
                                    {
                                        if (originalScore > 0)
                                        {
                                            if (originalRedCount < sc.RedCount)
                                            {
                                                originalScore = sc.Score;
                                            }
                                        }
                                        else
                                        {
                                            originalScore = sc.Score;
                                            originalRedCount = sc.RedCount;
                                        }
                                    }
                                    else
                                    {
                                        otherScore = sc.Score;
                                    }
                                }
                                if (redCount > 0)
                                {
                                    if (originalRedCount > redCount)
                                    {
                                        score = originalScore + otherScore;
                                    }
                                }
                                else
                                {
                                    score = originalScore + otherScore;
                                }
                            }
                            else
                            {
                                decimal s = two.Score;
                                if (s.ToString().Contains(".5") || (two.Score > 10 && two.Score % 10 != 0))
                                {
                                    useRed = true;
                                }
                                if (useRed)
                                {
                                    var sc = two.ScoreCoordinates.FirstOrDefault(x => x.Score == two.Score && x.M);
                                    if (sc != null)
                                    {
                                        score = two.Score;
                                        redCount = sc.RedCount;
                                    }
                                }

                                foreach (var sc in two.ScoreCoordinates.Where(x => x.M))
                                {
                                    if (sc.Score >= 10)
                                    {
                                        if (blackScore > 0)
                                        {
                                            if (originalblackRedCount < sc.RedCount)
                                            {
                                                blackScore = sc.Score;
                                            }
                                        }
                                        else
                                        {
                                            blackScore = sc.Score;
                                            originalblackRedCount = sc.RedCount;
                                        }
                                    }
                                    else if (sc.Score < 10 && sc.Score >= 1)
                                    {
                                        if (originalScore > 0)
                                        {
                                            if (originalRedCount < sc.RedCount)
                                            {
                                                originalScore = sc.Score;
                                            }
                                        }
                                        else
                                        {
                                            originalScore = sc.Score;
                                            originalRedCount = sc.RedCount;
                                        }
                                    }
                                    else
                                    {
                                        otherScore = sc.Score;
                                    }
                                }
                                if (redCount > 0)
                                {
                                    if (originalblackRedCount > redCount)
                                    {
                                        score = blackScore + originalScore + otherScore;
                                    }
                                }
                                else
                                {
                                    score = blackScore + originalScore + otherScore;
                                }
                            }
                        }
                        // The group score is capped at the group's value, as for single questions.
                        if (two.Score < score)
                        {
                            score = two.Score;
                        }
                        sub_q.score = score.ToString();

                        scoredJson.answer.sub_questions.Add(sub_q);
                        question.Score = score.ToString();
                        questions.Add(question);
                    }
                }
            }
        }

        /// <summary>
        /// Net scoring sends only objective answers and optional choices. Subjective scores are not
        /// read from the sheet.
        /// </summary>
        void GenerateScoredJsonNet(ScanedSheetJsonQT scaned, ScoredPaperJson scoredJson, List<ScanedQuestionDetail> questions)
        {
            // Net and TK objective handling matches the Intelligent one for types 1, 2 and 3; type
            // 10 is not handled here and adds nothing.
            if (scaned.Sheet.Objectives != null && scaned.Sheet.Objectives.Any())
            {
                foreach (var one in scaned.Sheet.Objectives)
                {
                    if (one.QusetionType == 1 || one.QusetionType == 2)//单选
                    {
                        Obj_Questions obj_q = new Obj_Questions();
                        obj_q.number = one.SystemNo;
                        ScanedQuestionDetail question;
                        if (one.OptionCoordinates.Any(x => x.M))
                        {
                            for (int i = 0; i < one.OptionCoordinates.Count; i++)
                            {
                                if (one.OptionCoordinates[i].M)
                                {
                                    if (string.IsNullOrEmpty(obj_q.answer))
                                    {
                                        obj_q.answer += options[i];
                                    }
                                    else
                                    {
                                        obj_q.answer += "," + options[i];
                                    }
                                }
                            }
                        }
                        else
                        {
                            obj_q.answer = "";
                        }
                        scoredJson.answer.obj_questions.Add(obj_q);

                        question = new ScanedQuestionDetail();
                        question.Answer = obj_q.answer;
                        question.QId = one.QuestionNo;
                        question.SystemNo = one.SystemNo;
                        question.QusetionType = one.QusetionType;
                        question.OptionNum = one.OptionCoordinates.Count;
                        question.PaperNo = one.PaperNo;
                        questions.Add(question);
                    }
                    else if (one.QusetionType == 3)//判断
                    {
                        Obj_Questions obj_q = new Obj_Questions();
                        obj_q.number = one.SystemNo;

                        ScanedQuestionDetail question = new ScanedQuestionDetail();
                        question.QId = one.QuestionNo;
                        question.SystemNo = one.SystemNo;
                        question.QusetionType = one.QusetionType;
                        question.OptionNum = one.OptionCoordinates.Count;
                        question.PaperNo = one.PaperNo;

                        if (one.OptionCoordinates.Any(x => x.M))
                        {
                            for (int i = 0; i < one.OptionCoordinates.Count; i++)
                            {
                                if (one.OptionCoordinates[i].M)
                                {
                                    if (string.IsNullOrEmpty(obj_q.answer))
                                    {
                                        obj_q.answer += judges[i];
                                        question.Answer += judges[i];
                                    }
                                    else
                                    {
                                        obj_q.answer += "," + judges[i];
                                        question.Answer += "," + judges[i];
                                    }
                                }
                            }
                        }
                        else
                        {
                            obj_q.answer = "";
                            question.Answer = "";
                        }
                        scoredJson.answer.obj_questions.Add(obj_q);
                        questions.Add(question);
                    }
                }
            }
            // Only the chosen question number of each optional group is sent. No score is computed
            // for it.
            if (scaned.Sheet.MultSubjectives != null && scaned.Sheet.MultSubjectives.Any())
            {
                foreach (var two in scaned.Sheet.MultSubjectives)
                {
                    for (int i = 0; i < two.Optionals.Count; i++)
                    {
                        if (two.Optionals[i].M)
                        {
                            Optional optional = new Optional();
                            optional.number = two.SystemNos[i];
                            optional.sequence = two.Sequence.ToString();
                            scoredJson.optional.Add(optional);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as the Net version, but writes TK answers. QuestionId is set from the
        /// question number instead of QId.
        /// </summary>
        void GenerateScoredJsonTK(ScanedSheetJsonQT scaned, TKScoredPaperJson scoredJson, List<ScanedQuestionDetail> questions)
        {
            // Each type 1, 2 or 3 objective adds one TKAnswer to scoredJson.answer and one detail
            // to questions. Other types add nothing.
            if (scaned.Sheet.Objectives != null && scaned.Sheet.Objectives.Any())
            {
                foreach (var one in scaned.Sheet.Objectives)
                {
                    if (one.QusetionType == 1 || one.QusetionType == 2)//单选
                    {
                        TKAnswer obj_q = new TKAnswer();
                        obj_q.number = one.SystemNo;
                        ScanedQuestionDetail question;
                        if (one.OptionCoordinates.Any(x => x.M))
                        {
                            for (int i = 0; i < one.OptionCoordinates.Count; i++)
                            {
                                if (one.OptionCoordinates[i].M)
                                {
                                    if (string.IsNullOrEmpty(obj_q.answer))
                                    {
                                        obj_q.answer += options[i];
                                    }
                                    else
                                    {
                                        obj_q.answer += "," + options[i];
                                    }
                                }
                            }
                        }
                        else
                        {
                            obj_q.answer = "";
                        }
                        scoredJson.answer.Add(obj_q);

                        question = new ScanedQuestionDetail();
                        question.Answer = obj_q.answer;
                        question.SystemNo = one.SystemNo;
                        question.QusetionType = one.QusetionType;
                        question.QuestionId = one.QuestionNo.ToString();
                        question.OptionNum = one.OptionCoordinates.Count;
                        question.PaperNo = one.PaperNo;
                        questions.Add(question);
                    }
                    else if (one.QusetionType == 3)//判断
                    {
                        TKAnswer obj_q = new TKAnswer();
                        obj_q.number = one.SystemNo;

                        ScanedQuestionDetail question = new ScanedQuestionDetail();
                        question.SystemNo = one.SystemNo;
                        question.QusetionType = one.QusetionType;
                        question.QuestionId = one.QuestionNo.ToString();
                        question.OptionNum = one.OptionCoordinates.Count;
                        question.PaperNo = one.PaperNo;

                        if (one.OptionCoordinates.Any(x => x.M))
                        {
                            for (int i = 0; i < one.OptionCoordinates.Count; i++)
                            {
                                if (one.OptionCoordinates[i].M)
                                {
                                    if (string.IsNullOrEmpty(obj_q.answer))
                                    {
                                        obj_q.answer += judges[i];
                                        question.Answer += judges[i];
                                    }
                                    else
                                    {
                                        obj_q.answer += "," + judges[i];
                                        question.Answer += "," + judges[i];
                                    }
                                }
                            }
                        }
                        else
                        {
                            obj_q.answer = "";
                            question.Answer = "";
                        }
                        scoredJson.answer.Add(obj_q);
                        questions.Add(question);
                    }
                }
            }
            // TK optional choices use TKOptional with the same first-marked rule as the Net
            // builder.
            if (scaned.Sheet.MultSubjectives != null && scaned.Sheet.MultSubjectives.Any())
            {
                foreach (var two in scaned.Sheet.MultSubjectives)
                {
                    for (int i = 0; i < two.Optionals.Count; i++)
                    {
                        if (two.Optionals[i].M)
                        {
                            TKOptional optional = new TKOptional();
                            optional.number = two.SystemNos[i];
                            optional.sequence = two.Sequence.ToString();
                            scoredJson.optional.Add(optional);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when the exam number's row has IsUploaded "1". A missing row or a null value
        /// gives false.
        /// </summary>
        private bool CheckStudentIsupload(ScoreStudent ss)
        {
            bool rs = false;
            string sql = "";
            // TK students come from TK_Student; Net and Intelligent share the Student table.
            switch (_scoreType)
            {
                case ScoreType.TK:
                    sql = "select * from TK_Student where ExamNumber=@ExamNumber";
                    break;
                case ScoreType.Intelligent:
                case ScoreType.Net:
                    sql = "select * from Student where ExamNumber=@ExamNumber";
                    break;
            }
            var paraments = new SQLiteParameter[] {
               new SQLiteParameter("@ExamNumber", ss.StudentInfo)
            };
            var dr = SqliteHelper.ExecuteDataRow(sql, paraments);
            if (dr != null)
            {
                // A null flag counts as not uploaded. Any value other than "1" also gives false
                // through rs.
                if (dr["IsUploaded"] == DBNull.Value)
                {
                    return false;
                }
                if (dr["IsUploaded"].ToString() == "1")
                {
                    return true;
                }
            }
            return rs;
        }

        /// <summary>
        /// Looks up an imported student by exam number. An empty number leaves the student not
        /// existing. The first call for a number claims it in _existInfos and sets StudentExist,
        /// the database id and the name.
        /// </summary>
        private void CheckStudent(ScoreStudent ss)
        {
            // An empty number leaves every field as it was, so StudentExist keeps its default.
            if (string.IsNullOrEmpty(ss.StudentInfo))
            {
                return;
            }
            string checkSql = "";
            switch (_scoreType)
            {
                case ScoreType.TK:
                    // Only rows with import '1' count. A number that exists without that flag is
                    // treated like one that is not found.
                    checkSql = "select * from TK_Student where import='1' and ExamNumber=@ExamNumber";
                    break;
                case ScoreType.Intelligent:
                case ScoreType.Net:
                    checkSql = "select * from Student where import='1' and ExamNumber=@ExamNumber";
                    break;
            }
            var paraments = new SQLiteParameter[] {
               new SQLiteParameter("@ExamNumber", ss.StudentInfo)
            };
            DataSet ds = SqliteHelper.ExecuteDataset(checkSql, paraments);
            // With no matching row nothing is changed on the student.
            if (ds.Tables[0].Rows.Count > 0)
            {
                if (_scoreType == ScoreType.TK)
                {
                    // Locker can be re-entered on the same thread, so these nested locks do not
                    // deadlock.
                    lock (Locker)
                    {
                        // For TK, a second claim on the same number leaves StudentExist false but
                        // does not set InfoRepeate. The student is then reported as not existing.
                        if (!_existInfos.Contains(ss.StudentInfo))
                        {
                            lock (Locker)
                            {
                                _existInfos.Add(ss.StudentInfo);
                            }
                            ss.StudentExist = true;
                            // studentId becomes DBStudentId, the id MissOrFailProcess merges
                            // fragments by and DoUploadScore uses to name the saved JSON.
                            ss.DBStudentId = int.Parse(ds.Tables[0].Rows[0]["studentId"].ToString());
                            ss.StudentName = ds.Tables[0].Rows[0]["StudentName"].ToString();
                        }
                        // SId is set even when the claim fails, so a TK repeat still carries the
                        // server id used as student_id.
                        ss.StudentId = int.Parse(ds.Tables[0].Rows[0]["SId"].ToString());
                    }
                }
                else
                {
                    lock (Locker)
                    {
                        // For Net and Intelligent, the ids and numbers are copied before the claim
                        // check, so a repeat also shows class and student number in its row.
                        ss.StudentId = int.Parse(ds.Tables[0].Rows[0]["SId"].ToString());
                        ss.ClassNumber = ds.Tables[0].Rows[0]["ClassNo"].ToString();
                        ss.StudentNumber = ds.Tables[0].Rows[0]["StudentNo"].ToString();
                        // The claim uses the ExamNumber column of the row, not ss.StudentInfo.
                        // With the equality filter in the SQL both hold the same number.
                        if (!_existInfos.Contains(ds.Tables[0].Rows[0]["ExamNumber"].ToString()))
                        {
                            lock (Locker)
                            {
                                _existInfos.Add(ds.Tables[0].Rows[0]["ExamNumber"].ToString());
                            }
                            ss.StudentExist = true;
                            ss.DBStudentId = int.Parse(ds.Tables[0].Rows[0]["studentId"].ToString());
                            ss.StudentName = ds.Tables[0].Rows[0]["StudentName"].ToString();
                        }
                        else
                        {
                            ss.ScoreStatus = StudentScoreStatus.InfoRepeate;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Posts one TK paper, trying up to three times while the server rejects it. If every try
        /// is rejected, or the request throws, the JSON is written to TongKao/unupload/&lt;exam
        /// number&gt;.json. Success marks the student uploaded in the local database.
        /// </summary>
        protected override bool EntryStudentScoreTK(TKScoredPaperJson paper)
        {
            // rs becomes true only on an accepted response, and the local flag update after the
            // loop depends on it.
            bool rs = false;
            int i = 0;
            // The school code is set before serialising, so it is included in every attempt.
            paper.school_code = Arguments.TK_School_Code;
            string jsonStr = JsonService.CovertToJson(paper);
            // Example: rejections at i 0, 1 and 2 lead to the i == 3 branch, which saves the JSON
            // and breaks with rs still false.
            while (!rs)
            {
                if (i == 3)
                {
                    if (!Directory.Exists(Application.StartupPath + "/TongKao/unupload"))
                    {
                        Directory.CreateDirectory(Application.StartupPath + "/TongKao/unupload");
                    }
                    // A file from an earlier failure for the same exam number is deleted first, so
                    // the saved JSON is always the latest one.
                    string tempname = Application.StartupPath + "/TongKao/unupload/" + paper.exam_number + ".json";
                    if (File.Exists(tempname))
                    {
                        try
                        {
                            File.Delete(tempname);
                        }
                        catch (Exception) { }
                    }
                    StreamWriter sw = new StreamWriter(tempname);
                    sw.WriteLine(jsonStr);
                    sw.Close();
                    break;
                }
                FormUrlEncodedContent content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    {"paper_data", jsonStr}
                });
                // A new client is made on every attempt.
                var client = new PlatformHttpClient();
                client.SetupPlatformHeader(client, "Authorization", "Bearer " + AppWebClient.Token);
                HttpResponseMessage response;
                try
                {
                    // Global_Route posts to the client's base address and passes the target path
                    // in headers instead of in the URL.
                    if (Arguments.Global_Route)
                    {
                        client.SetupPlatformHeader(client, "k12app", "marking");
                        client.SetupPlatformHeader(client, "k12url", "v1/marking/entry_student_paper");
                        // .Result blocks this thread until the response arrives. Transport
                        // failures surface as an AggregateException, which the catch unwraps.
                        response = client.PostAsyncNoSetup("", content).Result;
                    }
                    else
                    {
                        response = client.PostAsyncNoSetup("/v1/marking/entry_student_paper", content).Result;
                    }
                }
                catch (Exception ex)
                {
                    string errMsg = "";
                    string exception = "";
                    if (ex is AggregateException)
                    {
                        (ex as AggregateException).Handle(x =>
                        {
                            exception = x.Message;
                            return true;
                        });
                    }
                    else
                    {
                        exception = ex.Message;
                    }
                    // Class and student numbers are taken from the last four characters of the
                    // exam number, so the exam number must be at least four characters long.
                    errMsg = "学校：" + Arguments.TK_School_Name + " 班级：" + paper.exam_number.Substring(paper.exam_number.Length - 4, 2) + " 学号：" + paper.exam_number.Substring(paper.exam_number.Length - 2, 2) + " 出错信息：";
                    errMsg += exception + "\r\n";
                    errMsg += "\r\n" + jsonStr;
                    log.ErrorLog(errMsg);
                    // A 401 only sets IsUnauthorized. Callers are expected to check it.
                    if (exception.Contains("Unauthorized"))
                    {
                        IsUnauthorized = true;
                    }
                    if (!Directory.Exists(Application.StartupPath + "/TongKao/unupload"))
                    {
                        Directory.CreateDirectory(Application.StartupPath + "/TongKao/unupload");
                    }
                    string tempname = Application.StartupPath + "/TongKao/unupload/" + paper.exam_number + ".json";
                    if (File.Exists(tempname))
                    {
                        try
                        {
                            File.Delete(tempname);
                        }
                        catch (Exception) { }
                    }
                    StreamWriter sw = new StreamWriter(tempname);
                    sw.WriteLine(jsonStr);
                    sw.Close();
                    content = null;
                    client = null;
                    response = null;
                    UtilityFunction.GCCollection();
                    // A thrown request ends the method at once without further tries, after saving
                    // the JSON.
                    return false;
                }
                // Success for TK means HTTP success and code 0 in the body. A body that does not
                // parse counts as a rejection.
                var content1 = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
                var resp = content1 != null ? JsonConvert.DeserializeObject<BaseResponse>(content1) : null;
                if (resp != null && resp.code == 0)
                {
                    rs = true;
                }
                else
                {
                    // Only the first rejection is logged, to avoid writing three copies of the
                    // JSON.
                    if (i == 0)
                    {
                        string errMsg2 = "学校：" + Arguments.TK_School_Name + " 班级：" + paper.exam_number.Substring(paper.exam_number.Length - 4, 2) + " 学号：" + paper.exam_number.Substring(paper.exam_number.Length - 2, 2) + " 出错信息：";
                        if (resp != null && !string.IsNullOrEmpty(resp.msg))
                        {
                            errMsg2 += resp.msg + "\r\n";
                        }
                        else
                        {
                            // ReasonPhrase is used when the body had no message, including
                            // non-success statuses where no body was read.
                            errMsg2 += response.ReasonPhrase + "\r\n";
                        }
                        errMsg2 += "\r\n" + jsonStr;
                        log.ErrorLog(errMsg2);
                    }
                }
                i++;
                content = null;
                client = null;
                response = null;
                UtilityFunction.GCCollection();
            }
            if (rs)
            {
                // The flag is set under the lock. DoUploadScore later sets it again through
                // UpdateDBTK together with the file paths.
                lock (Locker)
                {
                    var paraments = new SQLiteParameter[] {
                       new SQLiteParameter("@ExamNumber", paper.exam_number)
                    };
                    SqliteHelper.ExecuteNonQuery("update TK_Student set Isuploaded = '1' where ExamNumber=@ExamNumber", paraments);
                }
            }
            return rs;
        }

        /// <summary>
        /// Same retry and save-to-disk rule as the TK version, but success here means status 200 in
        /// the body. Saved files are named &lt;class&gt;_&lt;student number&gt;.json under the
        /// score type's folder.
        /// </summary>
        protected override bool EntryStudentScore(ScoredPaperJson paper)
        {
            bool rs = false;
            int i = 0;
            string jsonStr = JsonService.CovertToJson(paper);
            while (!rs)
            {
                if (i == 3)
                {
                    string tempname = "";
                    if (_scoreType == ScoreType.Net)
                    {
                        if (!Directory.Exists(Application.StartupPath + "/NetScoring/unupload"))
                        {
                            Directory.CreateDirectory(Application.StartupPath + "/NetScoring/unupload");
                        }
                        // Example: class 03 and student 12 give 03_12.json under
                        // NetScoring/unupload.
                        tempname = Application.StartupPath + "/NetScoring/unupload/" + paper.class_no + "_" + paper.student_no + ".json";
                    }
                    else
                    {
                        if (!Directory.Exists(Application.StartupPath + "/IntelligentScoring/unupload"))
                        {
                            Directory.CreateDirectory(Application.StartupPath + "/IntelligentScoring/unupload");
                        }
                        tempname = Application.StartupPath + "/IntelligentScoring/unupload/" + paper.class_no + "_" + paper.student_no + ".json";
                    }
                    if (File.Exists(tempname))
                    {
                        try
                        {
                            File.Delete(tempname);
                        }
                        catch (Exception) { }
                    }
                    StreamWriter sw = new StreamWriter(tempname);
                    sw.WriteLine(jsonStr);
                    sw.Close();
                    break;
                }
                FormUrlEncodedContent content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    {"paper_data", jsonStr}
                });
                var client = new PlatformHttpClient();
                // SetupPlatformHeaders runs first, then the token and school code are added under
                // route-specific header names.
                client.SetupPlatformHeaders();
                HttpResponseMessage response;
                try
                {
                    if (Arguments.Global_Route)
                    {
                        client.SetupPlatformHeader(client, "k12token", AppWebClient.Token);
                        client.SetupPlatformHeader(client, "k12code", AppWebClient.SchoolCode);
                        client.SetupPlatformHeader(client, "k12url", "marking_new/entry_student_paper");
                        response = client.PostAsyncNoSetup("", content).Result;
                    }
                    else
                    {
                        client.SetupPlatformHeader(client, "token", AppWebClient.Token);
                        client.SetupPlatformHeader(client, "schoolcode", AppWebClient.SchoolCode);
                        // Without routing the path goes in the URL and the token and school code
                        // go in plain token and schoolcode headers.
                        response = client.PostAsyncNoSetup("/marking_new/entry_student_paper", content).Result;
                    }
                }
                catch (Exception ex)
                {
                    string errMsg = "";
                    string exception = "";
                    if (ex is AggregateException)
                    {
                        (ex as AggregateException).Handle(x =>
                        {
                            exception = x.Message;
                            return true;
                        });
                    }
                    else
                    {
                        exception = ex.Message;
                    }
                    errMsg = "班级：" + paper.class_no + " 学号：" + paper.student_no + " 出错信息：";
                    errMsg += exception + "\r\n";
                    errMsg += "\r\n" + jsonStr;
                    log.ErrorLog(errMsg);
                    if (exception.Contains("Unauthorized"))
                    {
                        IsUnauthorized = true;
                    }
                    string tempname = "";
                    if (_scoreType == ScoreType.Net)
                    {
                        if (!Directory.Exists(Application.StartupPath + "/NetScoring/unupload"))
                        {
                            Directory.CreateDirectory(Application.StartupPath + "/NetScoring/unupload");
                        }
                        tempname = Application.StartupPath + "/NetScoring/unupload/" + paper.class_no + "_" + paper.student_no + ".json";
                    }
                    else
                    {
                        if (!Directory.Exists(Application.StartupPath + "/IntelligentScoring/unupload"))
                        {
                            Directory.CreateDirectory(Application.StartupPath + "/IntelligentScoring/unupload");
                        }
                        tempname = Application.StartupPath + "/IntelligentScoring/unupload/" + paper.class_no + "_" + paper.student_no + ".json";
                    }
                    if (File.Exists(tempname))
                    {
                        try
                        {
                            File.Delete(tempname);
                        }
                        catch (Exception) { }
                    }
                    StreamWriter sw = new StreamWriter(tempname);
                    sw.WriteLine(jsonStr);
                    sw.Close();
                    content = null;
                    client = null;
                    response = null;
                    UtilityFunction.GCCollection();
                    return false;
                }
                var content1 = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
                var resp = content1 != null ? JsonConvert.DeserializeObject<BaseResponse>(content1) : null;
                if (resp != null && resp.status == 200)
                {
                    rs = true;
                }
                else
                {
                    if (i == 0)
                    {
                        string errMsg = "班级：" + paper.class_no + " 学号：" + paper.student_no + " 出错信息：";
                        if (resp != null && !string.IsNullOrEmpty(resp.msg))
                        {
                            errMsg += resp.msg + "\r\n";
                        }
                        else
                        {
                            errMsg += response.ReasonPhrase + "\r\n";
                        }
                        errMsg += "\r\n" + jsonStr;
                        log.ErrorLog(errMsg);
                    }
                }
                i++;
                content = null;
                client = null;
                response = null;
                UtilityFunction.GCCollection();
            }
            if (rs)
            {
                // SId is added to the SQL as text. It is an int field of the paper.
                SqliteHelper.ExecuteNonQuery("update Student set Isuploaded = '1' where SId = " + paper.student_id, null);
            }
            return rs;
        }

        /// <summary>
        /// Uploads the student's page images, then the score JSON. Image upload stops at the first
        /// failed image with ImageFial. When the score is accepted, the pages are kept locally as
        /// 1.png to N.png in page order, with the JSON beside them, and the database row is marked
        /// uploaded.
        /// </summary>
        void DoUploadScore(ScoreStudentExt ss)
        {
            // Students that are already duplicates of uploaded ones have no scan objects and are
            // uploaded from their saved Images.
            if (ss.ScoreStatus != StudentScoreStatus.InfoRepeateUpload && ss.ScoreStatus != StudentScoreStatus.UploadedRepeate)
            {
                // With scan objects present, the images uploaded are the recognition output files
                // under dir, not the original scans.
                if (ss.ScanObjects != null && ss.ScanObjects.Count > 0)
                {
                    // Sorting by page here sets the order of both the image URLs and the local
                    // 1..N files.
                    ss.ScanObjects = ss.ScanObjects.OrderBy(x => x.ScanedJson.PageNumber).ToList();
                    if (_scoreType == ScoreType.TK)
                    {
                        ss.TKScoreJson.paper_pic = new List<string>();
                    }
                    else
                    {
                        ss.ScoreJson.exam_paper_pic = new List<string>();
                    }
                    // Images is rebuilt from the files that exist, so a missing page shortens both
                    // Images and the picture list rather than leaving a gap.
                    ss.Images = new List<string>();

                    foreach (var obj in ss.ScanObjects)
                    {
                        if (File.Exists(dir + "\\" + obj.ScanedJson.OutputFilePath))
                        {
                            UploadResponse resp = UploadImg(dir + "\\" + obj.ScanedJson.OutputFilePath);
                            string url = "";
                            if (resp != null && resp.status == 200)
                            {
                                url = resp.data.url;
                            }
                            else
                            {
                                // Stopping here leaves earlier URLs in the picture list and skips
                                // the score upload, so no database flag is set.
                                ss.ScoreStatus = StudentScoreStatus.ImageFial;
                                resp = null;
                                return;
                            }
                            resp = null;
                            if (_scoreType == ScoreType.TK)
                            {
                                ss.TKScoreJson.paper_pic.Add(url);
                            }
                            else
                            {
                                ss.ScoreJson.exam_paper_pic.Add(url);
                            }
                            ss.Images.Add(dir + "\\" + obj.ScanedJson.OutputFilePath);
                        }
                        else
                        {
                            // A missing output file is only logged. Its scan object is saved as
                            // JSON named by exam number and page, and the upload goes on with the
                            // remaining pages.
                            string errMsg = "\r\n上传图片出错：图片不存在";

                            log.ErrorLog(errMsg);
                            JsonService.SaveJsonFile(JsonService.CovertToJson(obj), dir + "/" + ss.StudentInfo + "_" + obj.ScanedJson.PageNumber + ".json");
                        }
                    }
                }
                else
                {
                    // Without scan objects, the saved Images list is uploaded as it stands.
                    // Missing files are skipped without a log entry.
                    if (_scoreType == ScoreType.TK)
                    {
                        ss.TKScoreJson.paper_pic = new List<string>();
                    }
                    else
                    {
                        ss.ScoreJson.exam_paper_pic = new List<string>();
                    }
                    foreach (var img in ss.Images)
                    {
                        if (File.Exists(img))
                        {
                            UploadResponse resp = UploadImg(img);
                            string url = "";
                            if (resp != null && resp.status == 200)
                            {
                                url = resp.data.url;
                            }
                            else
                            {
                                ss.ScoreStatus = StudentScoreStatus.ImageFial;
                                resp = null;
                                return;
                            }
                            resp = null;
                            if (_scoreType == ScoreType.TK)
                            {
                                ss.TKScoreJson.paper_pic.Add(url);
                            }
                            else
                            {
                                ss.ScoreJson.exam_paper_pic.Add(url);
                            }
                        }
                    }
                }
            }
            else
            {
                // Repeat entries upload the images copied for them, in the order of their Images
                // list.
                if (_scoreType == ScoreType.TK)
                {
                    ss.TKScoreJson.paper_pic = new List<string>();
                }
                else
                {
                    ss.ScoreJson.exam_paper_pic = new List<string>();
                }
                foreach (var img in ss.Images)
                {
                    if (File.Exists(img))
                    {
                        UploadResponse resp = UploadImg(img);
                        string url = "";
                        if (resp != null && resp.status == 200)
                        {
                            url = resp.data.url;
                        }
                        else
                        {
                            ss.ScoreStatus = StudentScoreStatus.ImageFial;
                            resp = null;
                            return;
                        }
                        resp = null;
                        if (_scoreType == ScoreType.TK)
                        {
                            ss.TKScoreJson.paper_pic.Add(url);
                        }
                        else
                        {
                            ss.ScoreJson.exam_paper_pic.Add(url);
                        }
                    }
                }
            }

            // Accepted students are kept under uploaded\<exam number>, the folder the repeat
            // branch in the worker reads from.
            string uploadDir = dir + "\\uploaded";
            if (_scoreType == ScoreType.TK)
            {
                ss.TKScoreJson.student_id = ss.StudentId;
                // is_lack is only ever raised to 1 here, never cleared.
                if (ss.IsAbsent)
                {
                    ss.TKScoreJson.is_lack = 1;
                }

                if (EntryStudentScoreTK(ss.TKScoreJson))
                {
                    ss.ScoreStatus = StudentScoreStatus.Uploaded;
                    Directory.CreateDirectory(uploadDir + "\\" + ss.StudentInfo);
                    // Copies are numbered from 1 in Images order, which is page order for students
                    // with scan objects.
                    for (int i = 1; i <= ss.Images.Count; i++)
                    {
                        if (File.Exists(ss.Images[i - 1]))
                        {
                            File.Copy(ss.Images[i - 1], uploadDir + "\\" + ss.StudentInfo + "\\" + i + ".png", true);
                        }
                    }
                    // URLs are cleared before the JSON is saved, so the local copy has no picture
                    // links.
                    ss.TKScoreJson.paper_pic.Clear();
                    // The JSON file is named by DBStudentId, so this id and the folder name
                    // together locate it later.
                    JsonService.SaveJsonFile(JsonService.CovertToJson(ss.TKScoreJson), uploadDir + "\\" + ss.StudentInfo + "\\" + ss.DBStudentId + ".json");
                    UpdateDBTK(ss.StudentInfo, String.Join("|", ss.Images), uploadDir + "\\" + ss.StudentInfo + "\\" + ss.DBStudentId + ".json", "");
                }
                else
                {
                    ss.ScoreStatus = StudentScoreStatus.ScoreFial;
                }
            }
            else
            {
                ss.ScoreJson.student_id = ss.StudentId;
                if (ss.IsAbsent)
                {
                    ss.ScoreJson.is_lack = 1;
                }

                if (EntryStudentScore(ss.ScoreJson))
                {
                    ss.ScoreStatus = StudentScoreStatus.Uploaded;
                    Directory.CreateDirectory(uploadDir + "\\" + ss.StudentInfo);
                    for (int i = 1; i <= ss.Images.Count; i++)
                    {
                        if (File.Exists(ss.Images[i - 1]))
                        {
                            File.Copy(ss.Images[i - 1], uploadDir + "\\" + ss.StudentInfo + "\\" + i + ".png", true);
                        }
                    }
                    ss.ScoreJson.exam_paper_pic.Clear();
                    JsonService.SaveJsonFile(JsonService.CovertToJson(ss.ScoreJson), uploadDir + "\\" + ss.StudentInfo + "\\" + ss.DBStudentId + ".json");
                    UpdateDB(ss.StudentInfo, String.Join("|", ss.Images), uploadDir + "\\" + ss.StudentInfo + "\\" + ss.DBStudentId + ".json", "");
                }
                else
                {
                    ss.ScoreStatus = StudentScoreStatus.ScoreFial;
                }
            }
        }

        /// <summary>
        /// Uploads one file, trying up to three times. It returns null when every attempt fails,
        /// and only the first failure is logged.
        /// </summary>
        protected override UploadResponse UploadImg(string path)
        {
            // resp stays null unless a request returns an HTTP success, so null means every
            // attempt failed or nothing could be parsed.
            UploadResponse resp = null;
            bool flag = false;
            int i = 0;
            while (!flag)
            {
                if (i == 3)
                {
                    break;
                }
                try
                {
                    // A new client is built for each attempt, with the token header added after
                    // the platform headers.
                    var httpClient = new UploadHttpClient();
                    httpClient.SetupPlatformHeaders();
                    httpClient.SetupPlatformHeader(httpClient, "token", AppWebClient.Token);
                    HttpResponseMessage response;
                    using (var content = new MultipartFormDataContent())
                    {
                        // The multipart part is named "File" with the file's own name, with the
                        // quotes added by hand.
                        content.Add(new ByteArrayContent(File.ReadAllBytes(path)), $"\"File\"", $"\"{Path.GetFileName(path)}\"");
                        response = httpClient.PostAsync("/single_upload", content).Result;
                    }
                    // Any HTTP success ends the loop even if the body does not parse. resp then
                    // stays null, and callers treat that as a failed upload.
                    if (response.IsSuccessStatusCode)
                    {
                        flag = true;
                        var content1 = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
                        resp = content1 != null ? JsonConvert.DeserializeObject<UploadResponse>(content1) : null;
                    }
                    else
                    {
                        if (i == 0)
                        {
                            // On a rejection the response body is read only for the log, and only
                            // on the first attempt.
                            string errMsg = "上传图片出错：" + path + "\r\n出错信息" + response.Content.ReadAsStringAsync().Result;
                            log.ErrorLog(errMsg);
                        }
                    }
                    // i counts attempts on both the rejection path and the exception path, so at
                    // most three requests are made.
                    i++;
                }
                catch (Exception ex)
                {
                    if (i == 0)
                    {
                        string exception = "";
                        if (ex is AggregateException)
                        {
                            (ex as AggregateException).Handle(x =>
                            {
                                exception = x.Message;
                                return true;
                            });
                        }
                        else
                        {
                            exception = ex.Message;
                        }
                        string errMsg = string.Format("\r\n上传图片出错：path:{0}\r\n异常类型：{1}\r\n异常消息：{2}\r\n异常信息：{3}\r\n", path, ex.GetType().Name, exception, ex.StackTrace);
                        log.ErrorLog(errMsg);
                    }
                    i++;
                }

            }
            return resp;
        }

        public void ResetService()
        {
            // The tables and lists are cleared, but _scoreStudents, _existInfos and the thread
            // lists are not, so numbers claimed earlier still count as repeats.
            DtResult.Clear();
            DtMiss.Clear();
            DtExp.Clear();
            _failStudents.Clear();
            _missStudents.Clear();
            _scanScore.Reset();
            _succStudents.Clear();
            UtilityFunction.GCCollection();
        }

        /// <summary>
        /// Wraps one matched student in its own upload group, numbered by its position, and uploads
        /// it straight away on the calling thread. If the upload throws, the group is still marked
        /// finished so completion is not blocked.
        /// </summary>
        void AddToSuccessStudent(ScoreStudentExt ss)
        {
            StudentForUpload s = new StudentForUpload();
            // StudentForUpload takes the ids and the exam number, and holds a reference to the
            // same JSON object, so changes made below are seen by both.
            s.DBStudentId = ss.DBStudentId;
            s.ExamNumber = ss.StudentInfo;
            s.SId = ss.StudentId;
            if (_scoreType == ScoreType.TK)
            {
                if (ss.IsAbsent)
                {
                    ss.TKScoreJson.is_lack = 1;
                }
                ss.TKScoreJson.student_id = ss.StudentId;
                // school_code is set here as well as in EntryStudentScoreTK.
                ss.TKScoreJson.school_code = Arguments.TK_School_Code;
                s.TKScoreJson = ss.TKScoreJson;
            }
            else
            {
                if (ss.IsAbsent)
                {
                    ss.ScoreJson.is_lack = 1;
                }
                ss.ScoreJson.student_id = ss.StudentId;
                s.ScoreJson = ss.ScoreJson;
            }
            s.Ss = ss;
            // ScanObjects must not be null here. Sorting by page gives the order of the images
            // added to the group.
            ss.ScanObjects = ss.ScanObjects.OrderBy(x => x.ScanedJson.PageNumber).ToList();
            foreach (var obj in ss.ScanObjects)
            {
                s.Images.Add(dir + "\\" + obj.ScanedJson.OutputFilePath);
            }
            int index = -1;
            lock (Locker)
            {
                // Both branches give the group a ZipSequence equal to its position. With three
                // groups already, the new one gets 3 at index 3.
                if (_succStudents.Count == 0)
                {
                    StudentUploadGroup g = new StudentUploadGroup();
                    g.ZipSequence = 0;
                    _succStudents.Add(g);
                    index = 0;
                }
                else
                {
                    StudentUploadGroup g = new StudentUploadGroup();
                    g.ZipSequence = _succStudents.Count;
                    _succStudents.Add(g);
                    index = _succStudents.Count - 1;
                }
                // The student goes into the last group, which is the one just created, while the
                // lock is still held.
                _succStudents[_succStudents.Count - 1].AddStudent(s);
            }
            try
            {
                // UploadDetectInfo runs outside the lock on this worker. The group's IsFinished is
                // what HoleDetectedComplete waits on.
                UploadDetectInfo(_succStudents[index]);
            }
            catch (Exception ex)
            {
                log.ErrorLog(string.Format("\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace));
                _succStudents[index].IsFinished = true;
            }
        }

        /// <summary>
        /// Batch upload: the paper list is saved to a file, that file is uploaded, and then its URL
        /// is posted. Any failure to upload the file ends the attempt straight away.
        /// </summary>
        private bool UploadZipStudentScoreTK(TKScoreList paperList)
        {
            bool rs = false;
            int i = 0;
            string jsonStr = JsonService.CovertToJson(paperList);
            string url = "";
            while (!rs)
            {
                if (i == 3)
                {
                    break;
                }
                // Each attempt writes a new file through SaveJson and uploads it.
                var filePath = SaveJson(jsonStr);
                var resp = UploadJson(filePath);
                if (resp != null && resp.status == 200)
                {
                    url = resp.data.url;
                }
                else
                {
                    return false;
                }
                // jsonStr is replaced by the wrapper here, so a retry saves and uploads the
                // wrapper and not the original list.
                jsonStr = JsonService.CovertToJson(new { paper_data = url });
                FormUrlEncodedContent content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    {"paper_data", jsonStr}
                });
                var client = new PlatformHttpClient();
                client.SetupPlatformHeader(client, "Authorization", "Bearer " + AppWebClient.Token);
                HttpResponseMessage response;
                try
                {
                    if (Arguments.Global_Route)
                    {
                        client.SetupPlatformHeader(client, "k12app", "marking");
                        client.SetupPlatformHeader(client, "k12url", "v1/marking/entry_student_paper_new");
                        response = client.PostAsyncNoSetup("", content).Result;
                    }
                    else
                    {
                        response = client.PostAsyncNoSetup("/v1/marking/entry_student_paper_new", content).Result;
                    }
                }
                catch (Exception ex)
                {
                    string errMsg = "";
                    string exception = "";
                    if (ex is AggregateException)
                    {
                        (ex as AggregateException).Handle(x =>
                        {
                            exception = x.Message;
                            return true;
                        });
                    }
                    else
                    {
                        exception = ex.Message;
                    }
                    errMsg = "学校：" + Arguments.TK_School_Name + "出错信息：";
                    errMsg += exception + "\r\n";
                    errMsg += "\r\n" + jsonStr;
                    log.ErrorLog(errMsg);
                    if (exception.Contains("Unauthorized"))
                    {
                        IsUnauthorized = true;
                    }
                    content = null;
                    client = null;
                    response = null;
                    UtilityFunction.GCCollection();
                    return false;
                }
                var content1 = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
                var resp1 = content1 != null ? JsonConvert.DeserializeObject<BaseResponse>(content1) : null;
                // TK batch success is code 0 in the body, the same rule as the single TK upload.
                if (resp1 != null && resp1.code == 0)
                {
                    rs = true;
                }
                else
                {
                    if (i == 0)
                    {
                        string errMsg1 = "学校：" + Arguments.TK_School_Name + "  出错信息：";
                        if (resp1 != null && !string.IsNullOrEmpty(resp1.msg))
                        {
                            errMsg1 += resp1.msg + "\r\n";
                        }
                        else
                        {
                            errMsg1 += response.ReasonPhrase + "\r\n";
                        }
                        errMsg1 += "\r\n" + jsonStr;
                        log.ErrorLog(errMsg1);
                    }
                }
                i++;
                content = null;
                client = null;
                response = null;
                UtilityFunction.GCCollection();
            }
            return rs;
        }

        /// <summary>
        /// Same flow as UploadZipStudentScoreTK, using the Net and Intelligent endpoint, their
        /// header names, and status 200 as success.
        /// </summary>
        private bool UploadZipStudentScore(ScoreList paperList)
        {
            bool rs = false;
            int i = 0;
            string jsonStr = JsonService.CovertToJson(paperList);
            string url = "";
            while (!rs)
            {
                if (i == 3)
                {
                    break;
                }
                var filePath = SaveJson(jsonStr);
                var resp = UploadJson(filePath);
                if (resp != null && resp.status == 200)
                {
                    url = resp.data.url;
                }
                else
                {
                    return false;
                }
                // As in the TK version, the posted form carries the URL of the uploaded file
                // wrapped as paper_data, not the papers themselves.
                jsonStr = JsonService.CovertToJson(new { paper_data = url });
                FormUrlEncodedContent content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    {"paper_data", jsonStr}
                });
                var client = new PlatformHttpClient();
                client.SetupPlatformHeaders();
                HttpResponseMessage response;
                try
                {
                    if (Arguments.Global_Route)
                    {
                        client.SetupPlatformHeader(client, "k12token", AppWebClient.Token);
                        client.SetupPlatformHeader(client, "k12code", AppWebClient.SchoolCode);
                        client.SetupPlatformHeader(client, "k12url", "marking_new/entry_student_paper_new");
                        response = client.PostAsyncNoSetup("", content).Result;
                    }
                    else
                    {
                        client.SetupPlatformHeader(client, "token", AppWebClient.Token);
                        client.SetupPlatformHeader(client, "schoolcode", AppWebClient.SchoolCode);
                        response = client.PostAsyncNoSetup("/marking_new/entry_student_paper_new", content).Result;
                    }
                }
                catch (Exception ex)
                {
                    string errMsg = "";
                    string exception = "";
                    if (ex is AggregateException)
                    {
                        (ex as AggregateException).Handle(x =>
                        {
                            exception = x.Message;
                            return true;
                        });
                    }
                    else
                    {
                        exception = ex.Message;
                    }
                    errMsg = " 出错信息：";
                    errMsg += exception + "\r\n";
                    errMsg += "\r\n" + jsonStr;
                    log.ErrorLog(errMsg);
                    if (exception.Contains("Unauthorized"))
                    {
                        IsUnauthorized = true;
                    }
                    content = null;
                    client = null;
                    response = null;
                    UtilityFunction.GCCollection();
                    return false;
                }
                var content1 = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
                var resp1 = content1 != null ? JsonConvert.DeserializeObject<BaseResponse>(content1) : null;
                // Success here is status 200 in the body, matching EntryStudentScore.
                if (resp1 != null && resp1.status == 200)
                {
                    rs = true;
                }
                else
                {
                    if (i == 0)
                    {
                        string errMsg = " 出错信息：";
                        if (resp1 != null && !string.IsNullOrEmpty(resp1.msg))
                        {
                            errMsg += resp1.msg + "\r\n";
                        }
                        else
                        {
                            errMsg += response.ReasonPhrase + "\r\n";
                        }
                        errMsg += "\r\n" + jsonStr;
                        log.ErrorLog(errMsg);
                    }
                }
                i++;
                content = null;
                client = null;
                response = null;
                UtilityFunction.GCCollection();
            }
            return rs;
        }

        /// <summary>
        /// Always false as the code stands, so no matched student is treated as already uploaded.
        /// </summary>
        private bool IsUploaded(ScoreStudentExt ss)
        {
            return false;
        }

        /// <summary>
        /// The argument is not read and the result is constant, so the repeat branch before
        /// AddToSuccessStudent is not taken.
        /// </summary>
        private bool IsInServer(ScoreStudentExt ss)
        {
            return false;
        }

        /// <summary>
        /// Same upload and retry rules as UploadImg, used for JSON files.
        /// </summary>
        private UploadResponse UploadJson(string path)
        {
            // Same rules as UploadImg: at most three requests, and null unless one returns an HTTP
            // success with a body that parses.
            UploadResponse resp = null;
            bool flag = false;
            int i = 0;
            while (!flag)
            {
                if (i == 3)
                {
                    break;
                }
                try
                {
                    var httpClient = new UploadHttpClient();
                    httpClient.SetupPlatformHeaders();
                    httpClient.SetupPlatformHeader(httpClient, "token", AppWebClient.Token);
                    HttpResponseMessage response;
                    using (var content = new MultipartFormDataContent())
                    {
                        content.Add(new ByteArrayContent(File.ReadAllBytes(path)), $"\"File\"", $"\"{Path.GetFileName(path)}\"");
                        response = httpClient.PostAsync("/single_upload", content).Result;
                    }
                    if (response.IsSuccessStatusCode)
                    {
                        flag = true;
                        var content1 = response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
                        resp = content1 != null ? JsonConvert.DeserializeObject<UploadResponse>(content1) : null;
                    }
                    else
                    {
                        if (i == 0)
                        {
                            // The log prefix says Json, so failures here can be told apart from
                            // image failures in the same log.
                            string errMsg = "上传Json出错：" + path + "\r\n出错信息" + response.Content.ReadAsStringAsync().Result;
                            log.ErrorLog(errMsg);
                        }
                    }
                    i++;
                }
                catch (Exception ex)
                {
                    if (i == 0)
                    {
                        string exception = "";
                        if (ex is AggregateException)
                        {
                            (ex as AggregateException).Handle(x =>
                            {
                                exception = x.Message;
                                return true;
                            });
                        }
                        else
                        {
                            exception = ex.Message;
                        }
                        string errMsg = string.Format("\r\n上传Json出错：path:{0}\r\n异常类型：{1}\r\n异常消息：{2}\r\n异常信息：{3}\r\n", path, ex.GetType().Name, exception, ex.StackTrace);
                        log.ErrorLog(errMsg);
                    }
                    i++;
                }

            }
            return resp;
        }

        /// <summary>
        /// Each call writes a new file with a random name, and the file is not removed afterwards.
        /// </summary>
        private string SaveJson(string jsonStr)
        {
            // Files go into dir, the score type's output folder that the recognition output also
            // uses.
            string path = dir + "\\" + Guid.NewGuid() + ".json";
            JsonService.SaveJsonFile(jsonStr, path);
            return path;
        }

        
    }
}
