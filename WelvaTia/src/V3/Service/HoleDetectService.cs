using BELRERIO.ScoringPaper.Data;
using BELRERIO.ScoringPaper.Data.PaperJson;
using BELRERIO.ScoringPaper.Data.Upload;
using BELRERIO.ScoringPaper.Data.Service;
using BELRERIO.ScoringPaper.Utility;
using PeldeVik;
using WelvaTia.AnswerPaperDesigner;
using WelvaTia.Heplers;
using WelvaTia.Runtime;
using WelvaTia.V3.Domain;
using WelvaTia.V3.Utils;
using WelvaTia.WebClient;
using ThreadObject = WelvaTia.Runtime.ThreadObject;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Security;

namespace WelvaTia.V3.Service
{
   /// <summary>
   /// The class overrides UploadImg, UpdateDB, UpdateDBTK, EntryStudentScore and
   /// EntryStudentScoreTK of DetectBaseService, and hides its UploadDetectInfo with new. Calls made
   /// through a DetectBaseService reference therefore reach the overrides, but not this
   /// UploadDetectInfo.
   /// </summary>
   public class HoleDetectService:DetectBaseService
    {
        #region Fields

        /// <summary>
        /// Source of every scan this service handles. The constructor subscribes to its
        /// MultiScanAdded event, worker threads hand finished scans back through RemoveMultiScan,
        /// and HoleDetectedComplete reads GetMultiScans to see whether any page is still
        /// incomplete.
        /// </summary>
        private ScanScore _scanScore = new ScanScore();
        /// <summary>
        /// Exposes the same ScanScore instance whose event the constructor subscribed to.
        /// ResetService resets it in place, while Dispose sets the field to null, after which this
        /// property returns null.
        /// </summary>
        public ScanScore ScanScore => _scanScore;

        /// <summary>
        /// Upload groups in creation order, appended only under Locker in AddToSuccessStudent. The
        /// last entry is the group that receives new students, and each group's ZipSequence equals
        /// its index at creation, which names its folder and zip under _dir.
        /// </summary>
        private List<StudentUploadGroup> _succStudents = new List<StudentUploadGroup>();
       
        /// <summary>
        /// Returns the list object current at the time of the call. MissOrFailProcessThread first
        /// clears the old list and then swaps in a new one, so a reference taken earlier ends up
        /// empty rather than holding the students that still failed.
        /// </summary>
        public List<ScoreStudentExt> FailStudents => _failStudents;

        /// <summary>
        /// Exam numbers already claimed by a scan in this service. CheckStudent lets the first scan
        /// of a number become that student and marks every later scan of it as a repeat.
        /// ResetService leaves this list as it is, so a number claimed before a reset still counts
        /// as claimed afterwards.
        /// </summary>
        private List<string> _existInfos = new List<string>();
        #endregion

        #region ctor
        /// <summary>
        /// sheetCount is the number of pages one student's scan must contain for matching, and
        /// isAdd selects the scoring_method value written into non-TK payloads.
        /// </summary>
        public HoleDetectService(string scanJson,ScoreType scoreType,int sheetCount,bool isAdd=false)
        {
            // All whitespace is stripped from the layout JSON, including spaces inside string
            // values. Every Detecter built by this service receives this compacted text.
            this._jsonStr = scanJson.Replace("\n", "").Replace("\r", "").Replace(" ", "");
            this._scoreType = scoreType;
            // Matching compares each scan's detected page numbers against 1 to _sheetCount, and
            // the same value decides whether an unmatched scan can ever match.
            this._sheetCount = sheetCount;
            this._isAdd = isAdd;
            // Each completed multi-page scan raises this event. Detection of that scan then runs
            // on its own thread.
            this._scanScore.MultiScanAdded += new EventHandler<MultiScanQTEventArgs>(this.ScanScore_MultiScanAdded);
        }
        #endregion

        #region Detect
        /// <summary>
        /// Runs on whatever thread raises MultiScanAdded and does not return until this scan has
        /// its own thread or ForceStop is seen. The hashes counted in the wait loop include upload
        /// threads started by Sg_GroupCreated and the MissOrFailProcess thread, so those also take
        /// up detection slots.
        /// </summary>
        private void ScanScore_MultiScanAdded(object sender, MultiScanQTEventArgs e)
        {
            // This blocks the raising thread until fewer than ThreadCount detection threads are
            // registered, or returns without detecting when ForceStop is set.
            while (this._threadHashList.Count >= ThreadCount)
            {
                // On a forced stop the scan is dropped without a thread, so its pages are never
                // marked Complete here.
                if (ForceStop)
                {
                    return;
                }
                // The registered count is polled every 50 ms. Threads that finish remove their
                // hash under Locker, and that is what lets this loop end.
                Thread.Sleep(50);
            }
            // Holding Locker while starting and registering a thread means the new thread's own
            // removal of its hash, which also takes Locker, cannot run before the hash is added.
            lock (Locker)
            {
                // _threads keeps the entries of finished threads. After ThreadCount threads have
                // been started, the else branch is therefore taken from then on, unless
                // HandingThread or a forced stop removes entries first.
                if (this._threads.Count < ThreadCount)
                {
                    // The event args become both the thread's start parameter and the
                    // ThreadParameter of its ThreadObject. HandingThread and the forced-stop block
                    // read that parameter back as MultiScanQTEventArgs.
                    Thread t = new Thread(new ParameterizedThreadStart(MulitScanDetecterThread));
                    t.Start(e);                 
                    // StartTime is what HandingThread compares against its 12-second limit to
                    // decide whether this thread is stuck.
                    this._threads.Add(new ThreadObject { Thread=t,ThreadParameter=e,StartTime=DateTime.Now});
                    // Thread hash codes are how a finishing thread unregisters itself. The wait
                    // loop above counts these entries, not _threads.
                    this._threadHashList.Add(t.GetHashCode());
                }
                else
                {
                    // Once the list is full, a finished thread's slot is reused. If every listed
                    // thread is still running or waiting, the new thread is simply appended.
                    ThreadObject threadObject = this._threads.FirstOrDefault(x => x.Thread.ThreadState != System.Threading.ThreadState.Running && x.Thread.ThreadState != System.Threading.ThreadState.WaitSleepJoin);
                    if (threadObject == null)
                    {
                        Thread t = new Thread(new ParameterizedThreadStart(MulitScanDetecterThread));
                        t.Start(e);
                        this._threads.Add(new ThreadObject { Thread = t, ThreadParameter = e, StartTime = DateTime.Now });
                        this._threadHashList.Add(t.GetHashCode());
                        return;
                    }
                    // Swapping one finished entry for the new one keeps _threads from growing. The
                    // finished thread's hash already left _threadHashList when that thread ended
                    // or was aborted by HandingThread.
                    this._threads.Remove(threadObject);
                    Thread t2 = new Thread(new ParameterizedThreadStart(MulitScanDetecterThread));
                    t2.Start(e);
                    this._threads.Add(new ThreadObject { Thread = t2, ThreadParameter = e, StartTime = DateTime.Now });
                    this._threadHashList.Add(t2.GetHashCode());

                }
            }
        }

        /// <summary>
        /// These attributes let the detector's native crashes reach the catch blocks below instead
        /// of ending the process.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void MulitScanDetecterThread(object ob)
        {
            // UtilityFunction.GCCollection is called here and again before each DoDetect attempt,
            // so every page is detected after an explicit collection.
            UtilityFunction.GCCollection();
            // The only starts of this method pass the MultiScanAdded event args, so the cast
            // always yields the scan's args here.
            MultiScanQTEventArgs multiScanQTEvent = ob as MultiScanQTEventArgs;   
            List<ScanObjectQT> multiObj = multiScanQTEvent.MultiObj;
            // For any ScoreType other than the three listed, folderName stays empty and _dir gets
            // an empty path segment. DoDetect is then never called, so every page of that scan
            // fails.
            string folderName="" ;
            switch(_scoreType)
            {
                case ScoreType.TK:folderName = "TongKao";break;
                case ScoreType.Intelligent: folderName = "IntelligentScoring"; break;
                case ScoreType.Net:folderName = "NetScoring"; break;
            }
           
            // Each scan gets its own Detecter, which is disposed on every exit path below.
            var detecter = new Detecter(this._jsonStr);
            // Images and output files go under a folder per scoring type plus _folderName. For
            // example, for TK this is StartupPath\TongKao\<_folderName>.
            _dir = Application.StartupPath + "\\" + folderName + "\\" + this._folderName;
            Directory.CreateDirectory(_dir);
            // ss holds the scan's student across pages. Page 0 creates it and later pages add to
            // it, so an exception before page 0 completes leaves it null for the catch block
            // below.
            ScoreStudentExt ss=null;

            // Pages are processed in MultiObj order. Page identity comes from the PageNumber the
            // detector reports, not from the loop index.
            for (var n = 0; n<multiObj.Count; n++)
            {
                var item = multiObj[n];
                string scanResult = "";
                bool isScaned = false;
                int couFail = 0;
                log.InfoLogDebug("Detect Start==>"+item.ImagePath);
                // The loop ends either with isScaned set after a good result, or through the break
                // once couFail has reached 1.
                while (!isScaned)
                {
                  
                    // Each page gets exactly one detection attempt. The counter check stops the
                    // loop after the first failure.
                    if (couFail >= 1)
                    {
                        break;
                    }
                  
                    try
                    {
                        switch (this._scoreType)
                        {
                            case ScoreType.TK:
                            case ScoreType.Net:
                                try
                                {
                                    scanResult = "";
                                    UtilityFunction.GCCollection();
                                    log.InfoLogDebug("Do Detect==>" + item.ImagePath);
                                    // DoDetect returns a JSON string that is parsed into
                                    // ScanedSheetJsonQT below. The third argument is false for TK
                                    // and Net and true for Intelligent. The OutputFilePath in the
                                    // result is later joined onto _dir to locate the page's output
                                    // image.
                                    scanResult = detecter.DoDetect(item.ImagePath, _dir, 
                                      false, this._fillRate);
                                    log.InfoLogDebug("Do Detect end==>" + item.ImagePath);
                                }
                                catch(Exception exx)
                                {
                                    log.InfoLogDebug("Do Detect Exception==>" + item.ImagePath);
                                    couFail++;
                                    Thread.Sleep(100);
                                    log.InfoLogDebug("Do Detect Exception end==>" + item.ImagePath);
                                    continue;                                  
                                }
                                
                                // This break leaves the switch only, so control moves on to
                                // checking the text result.
                                break;
                            case ScoreType.Intelligent:
                                try
                                {
                                    scanResult = "";
                                    UtilityFunction.GCCollection();
                                    scanResult = detecter.DoDetect(item.ImagePath, _dir, 
                                        true, this._fillRate);
                                }
                                catch (Exception exx)
                                {
                                    couFail++;
                                    Thread.Sleep(100);
                                    continue;
                                }
                                break;
                        }

                        // Detector failures arrive as text rather than exceptions. Known failure
                        // messages, a "null" prefix or an empty result all count as one failed
                        // attempt.
                        if (scanResult.Contains("读取答题卡失败")||
                            scanResult.Contains("答题卡无法识别")||
                            scanResult.StartsWith("null")||
                            string.IsNullOrEmpty(scanResult))
                        {
                            couFail++;
                            Thread.Sleep(100);
                            continue;
                        }

                        // JSON that cannot be parsed throws here and is caught by the outer catch,
                        // which counts it as a failed attempt.
                        item.ScanedJson = JsonConvert.DeserializeObject<ScanedSheetJsonQT>(scanResult);
                        scanResult = null;                     
                        // A page is accepted if it has a student number or the detector reported
                        // success. Only a page with neither is rejected.
                        if (!(string.IsNullOrEmpty(item.ScanedJson.StudentNumber) &&item.ScanedJson.Message!="success"))
                        {
                            isScaned = true;
                        }
                        else
                        {
                            // A rejected page drops its parsed result, so ScanedJson is null when
                            // the failure branch below runs.
                            item.ScanedJson = null;
                            couFail++;
                            Thread.Sleep(50);
                        }                      
                       
                    }
                    catch (Exception x)
                    {
                        couFail++;
                        Thread.Sleep(100);
                        continue;                       
                    }
                   
                }
                // IsScaned marks that the page was attempted. It is set whether or not detection
                // succeeded, and ScanedSuccess is what records success.
                log.InfoLogDebug("Detect end==>" + item.ImagePath);
                item.IsScaned = true;
                // One unreadable page fails the whole scan. Every page image is kept for manual
                // fixing and every page is marked complete so the scan is not awaited again.
                if (!isScaned && couFail >= 1)
                {
                    // A fresh student record replaces any built from earlier pages, so a student
                    // number read from page 0 is not carried into this failure row. OImages and
                    // OriginalImages both receive every page path of the scan.
                    ss = new ScoreStudentExtQT() { Sequence = multiScanQTEvent.Sequence, OImages = multiObj.Select(o => o.ImagePath).ToList() };
                    foreach (var o in multiObj)
                    {
                        ss.OriginalImages.Add(o.ImagePath);
                    }
                  
                    // The detector is released before the thread ends, since the later pages of
                    // this scan are not processed.
                    detecter.Dispose();
                    detecter = null;
                    scanResult = null;
                    UtilityFunction.GCCollection();
                    string errorMessage = "图片无法识别：Path:" + item.ImagePath;
                    log.ErrorLog(errorMessage);
                    // Every page is marked Complete before RemoveMultiScan, so
                    // HoleDetectedComplete no longer finds an incomplete page from this scan.
                    item.Complete = true;
                    foreach (var o in multiObj)
                    {
                        o.Complete = true;
                    }
                    _scanScore.RemoveMultiScan(multiObj);
                    ss.ScoreStatus = StudentScoreStatus.CanNotDetecter;
                    // DtExp and _failStudents are shared by all worker threads, so the row and
                    // list entry are added together under Locker.
                    lock (Locker)
                    {
                        DataRow newRow = DtExp.NewRow();
                        // The student fields are still empty here. The row shows only the sequence
                        // and which page, counted from 1, failed.
                        newRow["扫描序号"] = ss.Sequence;
                        newRow["学生信息"] = ss.StudentInfo;
                        newRow["姓名"] = ss.StudentName;
                        newRow["班级"] = ss.ClassNumber;
                        newRow["学号"] = ss.StudentNumber;
                        // The new record has no page numbers yet, so this column is 0 for an
                        // unreadable scan.
                        newRow["答卷页数"] = ss.PageNos.Count;
                        // n is the zero-based image index, so a failure on the second image of a
                        // scan gives a message naming page 2.
                        newRow["异常"] = "第" + (n + 1) + "面图片无法识别";
                        newRow["是否匹配"] = "不能匹配";
                        DtExp.Rows.Add(newRow);
                        _failStudents.Add(ss);
                    }
                    UtilityFunction.GCCollection();
                    lock(Locker)
                    { 
                        // The thread unregisters before aborting itself so the wait loop in
                        // ScanScore_MultiScanAdded can admit another scan.
                        this._threadHashList.Remove(Thread.CurrentThread.GetHashCode());
                    }
                    try
                    {
                        log.InfoLogDebug("图片无法识别==>" + item.ImagePath);
                        // Abort ends this thread. The empty catch only absorbs failures of the
                        // abort call itself.
                        Thread.CurrentThread.Abort();
                       
                    }
                    catch(Exception exx)
                    {
                    }

                   
                    // If Abort did not end the thread, this return ends the method, and the scan's
                    // remaining pages are never detected.
                    return;
                }
                // ScanedSuccess is set only after a parsed result with a student number or a
                // success message was accepted.
                item.ScanedSuccess = true;
              

                try
                {
                    // The first page decides the student. Identity, absence and the new score
                    // payload come from page 0, and later pages only append answers.
                    if (n == 0)
                    {
                        // OImages lists every image path of the scan in MultiObj order, including
                        // images not yet detected.
                        ss = new ScoreStudentExtQT
                        {
                            Sequence = multiScanQTEvent.Sequence,
                            OImages = multiObj.Select(o => o.ImagePath).ToList(),
                        };
                        // An absent sheet drops its student number, so CheckStudent returns at
                        // once and the student is never looked up.
                        if (item.ScanedJson.Absent)
                        {
                            item.ScanedJson.StudentNumber = "";
                            ss.ScoreStatus = StudentScoreStatus.Absent;
                            ss.IsAbsent = true;
                        }
                        // StudentInfo holds the detected exam number, and CheckStudent looks it
                        // up. For an absent sheet it is empty, since the number was cleared just
                        // above.
                        ss.StudentInfo = item.ScanedJson.StudentNumber;
                        // ClassNumber and StudentNumber start empty, so a student CheckStudent
                        // cannot find writes empty strings into class_no and student_no of a
                        // non-TK payload.
                        ss.ClassNumber = "";
                        ss.StudentNumber = "";
                        // CheckStudent may set StudentExist, StudentId, StudentName and
                        // DBStudentId for a first claim, or mark the record InfoRepeate. The
                        // values it sets are copied into the payload just below.
                        CheckStudent(ss);
                        if (this._scoreType == ScoreType.TK)
                        {
                            // The TK payload starts with an empty answer list. Each page's
                            // ScanedJson is passed to GenerateMulitScoredJsonTK together with this
                            // payload and ss.Questions, and later pages pass the same objects, so
                            // answers build up across pages.
                            ss.TKScoreJson = new TKScoredPaperJson();
                            // SummaryScan's match writes the student fields of ScoreJson on every scanner sheet.
                            ss.ScoreJson = new ScoredPaperJson();
                            // is_lack is 1 only for a sheet whose first page reported Absent.
                            ss.TKScoreJson.is_lack = ss.IsAbsent ? 1 : 0;
                            ss.TKScoreJson.student_id = ss.StudentId;
                            // Arguments.Global_Test is written as exam_id for TK payloads and as
                            // exam_paper_id for the other types.
                            ss.TKScoreJson.exam_id = Arguments.Global_Test;
                            ss.TKScoreJson.exam_number = ss.StudentInfo;
                            ss.TKScoreJson.answer = new List<TKAnswer>();
                            GenerateMulitScoredJsonTK(item.ScanedJson, ss.TKScoreJson, ss.Questions);
                        }
                        else
                        {
                            // The three answer lists start empty so the generator calls for this
                            // and later pages can add to them.
                            ss.ScoreJson = new ScoredPaperJson();
                            ss.ScoreJson.is_lack = ss.IsAbsent ? 1 : 0;
                            ss.ScoreJson.exam_paper_id = Arguments.Global_Test;
                            ss.ScoreJson.student_id = ss.StudentId;
                            ss.ScoreJson.class_no = ss.ClassNumber.ToString();
                            ss.ScoreJson.student_no = ss.StudentNumber.ToString();
                            // scoring_method is 0 in add mode and 1 otherwise.
                            ss.ScoreJson.scoring_method = this._isAdd ? 0 : 1;
                            ss.ScoreJson.answer = new Answer();
                            ss.ScoreJson.answer.obj_questions = new List<Obj_Questions>();
                            ss.ScoreJson.answer.sub_questions = new List<Sub_Questions>();
                            ss.ScoreJson.answer.big_questions = new List<Big_Questions>();
                            if (this._scoreType == ScoreType.Net)
                            {
                                GenerateMulitScoredJsonNet(item.ScanedJson, ss.ScoreJson, ss.Questions);
                            }
                            else
                            {
                                GenerateMulitScoredJsonIntelligent(item.ScanedJson, ss.ScoreJson, ss.Questions);
                            }
                        }

                        // The page number comes from the detector, not from n. A page whose number
                        // was not read adds 0, which the unmatched report and
                        // MissOrFailProcessThread both check for.
                        ss.PageNos.Add(item.ScanedJson.PageNumber);
                    }
                    else
                    {
                        // Later pages are not checked against page 0's exam number. Whatever they
                        // contain is added to the student chosen by the first page.
                        switch (_scoreType)
                        {
                            case ScoreType.TK:
                                GenerateMulitScoredJsonTK(item.ScanedJson, ss.TKScoreJson, ss.Questions);
                                break;
                            case ScoreType.Intelligent:
                                // IsAbsent can only be set from page 0, so is_lack is written
                                // again with the same value before this page's answers are added.
                                ss.ScoreJson.is_lack = ss.IsAbsent ? 1 : 0;
                                GenerateMulitScoredJsonIntelligent(item.ScanedJson, ss.ScoreJson, ss.Questions);
                                break;
                            case ScoreType.Net:
                                ss.ScoreJson.is_lack = ss.IsAbsent ? 1 : 0;
                                GenerateMulitScoredJsonNet(item.ScanedJson, ss.ScoreJson, ss.Questions);
                                break;
                        }
                        ss.PageNos.Add(item.ScanedJson.PageNumber);
                       
                    }
                    // ScanObjects keeps every accepted page, including its OutputFilePath.
                    // AddToSuccessStudent sorts it by PageNumber to name the upload images.
                    ss.ScanObjects.Add(item);
                    // A scan is matched when its page count equals _sheetCount and pages 1 to
                    // _sheetCount each appear. For example, with 2 sheets, pages {1,2} match and
                    // {1,1} do not.
                    if (ss.PageNos.Count == this._sheetCount)
                    {
                        // A single-sheet scan matches on its page count alone, so a page number of
                        // 0 or 2 does not stop it from matching.
                        if (this._sheetCount == 1)
                        {
                            ss.Matched = true;
                        }
                        else
                        {
                            bool match = true;
                            // The check starts at 1, so page number 0 never counts toward a match.
                            // With 3 sheets, pages {3,1,2} match in any order.
                            for (int i = 1; i <= this._sheetCount; i++)
                            {
                                if (!ss.PageNos.Any(x => x == i))
                                {
                                    match = false;
                                    break;
                                }
                            }
                            ss.Matched = match;
                        }
                    }

                    // An absent sheet is reported only after its last page, and never goes to
                    // upload.
                    if (n == multiObj.Count - 1 && ss.ScoreStatus == StudentScoreStatus.Absent)
                    {
                        lock (Locker)
                        {
                            var sdr = DtExp.NewRow();
                            sdr["扫描序号"] = ss.Sequence;
                            sdr["学生信息"] = ss.StudentInfo;
                            sdr["姓名"] = ss.StudentName;
                            sdr["班级"] = ss.ClassNumber;
                            sdr["学号"] = ss.StudentNumber;
                            sdr["答卷页数"] = ss.PageNos.Count;
                            sdr["异常"] = "缺考";
                            sdr["是否匹配"] = "否";
                            DtExp.Rows.Add(sdr);
                            _failStudents.Add(ss);
                        }
                        item.Complete = true;
                        _scanScore.RemoveMultiScan(multiObj);
                        continue;
                    }

                    // Matched and known students are queued for grouped upload. Matched but
                    // unknown or repeated students become failure rows.
                    if (ss.Matched)
                    {
                        // StudentExist stays false when the exam number is empty, not found in the
                        // table, or already claimed by an earlier scan.
                        if (!ss.StudentExist)
                        {
                            // InfoRepeate comes from CheckStudent. Such rows are reconciled again
                            // later by HoleDetectedComplete against the scan that was uploaded
                            // first.
                            if (ss.ScoreStatus == StudentScoreStatus.InfoRepeate)
                            {
                                lock (Locker)
                                {
                                    var sdr = DtExp.NewRow();
                                    sdr["扫描序号"] = ss.Sequence;
                                    sdr["学生信息"] = ss.StudentInfo;
                                    sdr["姓名"] = ss.StudentName;
                                    sdr["班级"] = ss.ClassNumber;
                                    sdr["学号"] = ss.StudentNumber;
                                    sdr["答卷页数"] = ss.PageNos.Count;
                                    sdr["异常"] = "学生重复";
                                    sdr["是否匹配"] = "否";

                                    DtExp.Rows.Add(sdr);
                                    _failStudents.Add(ss);
                                }
                            }
                            else
                            {
                                // Anything other than a repeat is labelled NotExist, which
                                // includes sheets whose exam number was empty.
                                ss.ScoreStatus = StudentScoreStatus.NotExist;
                                lock (Locker)
                                {
                                    var sdr = DtExp.NewRow();
                                    sdr["扫描序号"] = ss.Sequence;
                                    sdr["学生信息"] = ss.StudentInfo;
                                    sdr["姓名"] = ss.StudentName;
                                    sdr["班级"] = ss.ClassNumber;
                                    sdr["学号"] = ss.StudentNumber;
                                    sdr["答卷页数"] = ss.PageNos.Count;
                                    sdr["异常"] = "学生不存在";
                                    sdr["是否匹配"] = "否";
                                    DtExp.Rows.Add(sdr);
                                    _failStudents.Add(ss);
                                }
                            }
                            item.Complete = true;
                            _scanScore.RemoveMultiScan(multiObj);
                        }
                        else
                        {
                            // The detector is disposed and cleared once the student is known, so
                            // the null check in the error path below skips it.
                            if (detecter != null)
                            {
                                detecter.Dispose();
                                detecter = null;
                            }                          
                            // If this student opens a new group, AddToSuccessStudent runs
                            // Sg_GroupCreated on this thread. That can keep the thread, and its
                            // slot in _threadHashList, busy for up to 12 idle seconds and then
                            // until an upload slot is free.
                            AddToSuccessStudent(ss);
                        }
                        item.Complete = true;
                        _scanScore.RemoveMultiScan(multiObj);
                    }
                    else
                    {
                        // An incomplete scan is reported only at its last page. Earlier pages just
                        // mark themselves complete and wait for the rest.
                        if (n == multiObj.Count - 1)
                        {
                            // NotMatch students are kept out of automatic upload by
                            // MissOrFailProcessThread and wait for fixed images.
                            ss.ScoreStatus = StudentScoreStatus.NotMatch;
                            lock (Locker)
                            {
                                var sdr = DtExp.NewRow();
                                sdr["扫描序号"] = ss.Sequence;
                                sdr["学生信息"] = ss.StudentInfo;
                                sdr["姓名"] = ss.StudentName;
                                sdr["班级"] = ss.ClassNumber;
                                sdr["学号"] = ss.StudentNumber;
                                sdr["答卷页数"] = ss.PageNos.Count;
                                sdr["异常"] = "答卷未匹配";
                                // A scan with the wrong number of images can never match.
                                if (multiObj.Count != _sheetCount)
                                {
                                    // Multiple-page scans whose image count differs from
                                    // _sheetCount are marked as unable to match, whatever their
                                    // page numbers are.
                                    sdr["是否匹配"] = "不能匹配";
                                }
                                else
                                {
                                    // Page number 0 means the page number was not read. The first
                                    // missing number from 1 upward is named in the row. For
                                    // example, pages {1,0} with 2 sheets report page 2.
                                    if (ss.PageNos.Contains(0))
                                    {
                                        // At this point the scan has _sheetCount page numbers and
                                        // one of them is 0, so at least one number from 1 to
                                        // _sheetCount is absent and miss is never left at 0.
                                        int miss = 0;
                                        for (int i = 1; i <= this._sheetCount; i++)
                                        {
                                            if (!ss.PageNos.Contains(i))
                                            {
                                                miss = i;
                                                break;
                                            }
                                        }
                                        sdr["异常"] = "页码" + miss + "未识别";
                                        sdr["是否匹配"] = "不能匹配";
                                    }
                                    else
                                    {
                                        // When every page number was read but the set is wrong,
                                        // such as {1,1} with 2 sheets, the row says only that the
                                        // scan did not match.
                                        sdr["是否匹配"] = "否";
                                    }


                                }
                                DtExp.Rows.Add(sdr);
                                _failStudents.Add(ss);
                            }
                            item.Complete = true;
                            _scanScore.RemoveMultiScan(multiObj);
                        }
                        else
                        {
                            // A non-final page of an unmatched scan is only marked Complete. The
                            // scan stays with ScanScore until its last page decides the outcome.
                            item.Complete = true;
                        }
                    }
                    // The explicit collection after each page limits memory held across a long
                    // scan.
                    UtilityFunction.GCCollection();
                   
                }
                catch (ThreadAbortException exx)
                {
                    lock (Locker)
                    {
                        this._threadHashList.Remove(Thread.CurrentThread.GetHashCode());
                    }
                    try
                    {
                        Thread.CurrentThread.Abort();
                    }
                    catch (Exception ex)
                    {
                    }
                    // The break leaves the page loop, in case the repeated abort does not end the
                    // thread.
                    break;
                }                
                catch (Exception x)
                {
                    // Any other error records the scan once, keyed by sequence, with all its
                    // images, so a scan already listed as failed is not added twice.
                    if (!this._failStudents.Any(o => o.Sequence == multiScanQTEvent.Sequence))
                    {
                        // ss is still null when page 0 failed inside this try, so the failure
                        // record then carries only the scan sequence.
                        if(ss==null)
                        {
                            ss = new ScoreStudentExtQT
                            {
                                Sequence = multiScanQTEvent.Sequence,
                            };
                        }
                        // The image list is rebuilt from every page of the scan, so a manual fix
                        // has all images even when only one page failed.
                        ss.OriginalImages.Clear();
                        foreach (var o in multiObj)
                        {
                            ss.OriginalImages.Add(o.ImagePath);
                        }                      
                        // OthreError students are kept out of automatic upload by
                        // MissOrFailProcessThread, just like unreadable and unmatched scans.
                        ss.ScoreStatus = StudentScoreStatus.OthreError;
                        lock (Locker)
                        {
                            DataRow newRow = DtExp.NewRow();
                            newRow["扫描序号"] = ss.Sequence;
                            newRow["学生信息"] = ss.StudentInfo;
                            newRow["姓名"] = ss.StudentName;
                            newRow["班级"] = ss.ClassNumber;
                            newRow["学号"] = ss.StudentNumber;
                            newRow["答卷页数"] = ss.PageNos.Count;
                            newRow["异常"] = "图片识别错误";
                            newRow["是否匹配"] = "不能匹配";
                            DtExp.Rows.Add(newRow);
                            _failStudents.Add(ss);
                        }
                    }

                    string msg= "";
                    // Handle walks the inner exceptions in order, so msg ends up holding the last
                    // one's message. With two inner exceptions, for example, the second message is
                    // the one logged.
                    if (x is AggregateException)
                    {
                        (x as AggregateException).Handle(t =>
                        {
                            msg = t.Message;
                            return true;
                        });
                        // item.ScanedJson is read here, so this message needs the page to have
                        // been parsed.
                        msg = string.Format("\r\n扫描识别错误：ExamNumber:{0}\r\n异常类型：{1}\r\n异常消息：{2}\r\n异常信息：{3}\r\n",
                                           string.IsNullOrEmpty(item.ScanedJson.StudentNumber) ? "" : item.ScanedJson.StudentNumber,
                                           x.GetType().Name, msg,
                                           x.StackTrace);
                    }
                    else
                    {
                        // For a plain exception, its own message goes into the same formatted text
                        // as the aggregate case.
                        msg = x.Message;
                        msg = string.Format("\r\n扫描识别错误：ExamNumber:{0}\r\n异常类型：{1}\r\n异常消息：{2}\r\n异常信息：{3}\r\n",
                                           string.IsNullOrEmpty(item.ScanedJson.StudentNumber) ? "" : item.ScanedJson.StudentNumber,
                                           x.GetType().Name, msg,
                                           x.StackTrace);
                    }
                   
                  

                    log.ErrorLog(msg);
                    // Disposal is skipped when a matched student already released the detector
                    // above.
                    if (detecter != null)
                    {
                        detecter.Dispose();
                        detecter = null;
                    }
                    scanResult = null;
                    UtilityFunction.GCCollection();
                    // The scan is handed back to ScanScore even though its pages were not all
                    // marked Complete on this path.
                    _scanScore.RemoveMultiScan(multiObj);
                    lock (Locker)
                    {
                        // The slot is released before the abort, so the wait loop in
                        // ScanScore_MultiScanAdded can admit the next scan.
                        this._threadHashList.Remove(Thread.CurrentThread.GetHashCode());
                    }
                    try
                    {
                        Thread.CurrentThread.Abort();
                    }
                    catch (Exception ex)
                    {
                    }
                    // The break leaves the page loop if the abort did not end the thread. Control
                    // then reaches the final unregister, which finds the hash already gone.
                    break;
                }

            }
            // A scan that got through all its pages also gives up its slot.
            lock (Locker)
            {
                this._threadHashList.Remove(Thread.CurrentThread.GetHashCode());
            }
        }

        /// <summary>
        /// This looks up the exam number in the local table for the current scoring type. An empty
        /// exam number is left unmatched.
        /// </summary>
        private void CheckStudent(ScoreStudent ss)
        {
            if (string.IsNullOrEmpty(ss.StudentInfo))
                return;
            // For a ScoreType outside the three cases, detectSql stays empty and the query below
            // runs with empty text.
            string detectSql = "";
            switch (this._scoreType)
            {
                case ScoreType.TK:
                    detectSql = "select * from TK_Student where ExamNumber=@ExamNumber";
                    break;
                case ScoreType.Intelligent:
                case ScoreType.Net:
                    detectSql = "select * from Student where ExamNumber=@ExamNumber";
                    break;
            }

            // The exam number is passed as a parameter. If several rows share it, only the first
            // returned row is used.
            var ds = SqliteHelper.ExecuteDataset(detectSql, new System.Data.SQLite.SQLiteParameter[] {
                        new System.Data.SQLite.SQLiteParameter("@ExamNumber", ss.StudentInfo) });
            if (ds.Tables[0].Rows.Count > 0)
            {
                // TK records supply only the platform id SId. Class and student numbers are read
                // only from the Student table for the other types.
                if (this._scoreType == ScoreType.TK)
                {
                    // SId is parsed as an int. A non-numeric value throws, and the caller reports
                    // that as a recognition error.
                    ss.StudentId = int.Parse(ds.Tables[0].Rows[0]["SId"].ToString());
                }
                else
                {
                    ss.ClassNumber = ds.Tables[0].Rows[0]["ClassNo"].ToString();
                    ss.StudentNumber = ds.Tables[0].Rows[0]["StudentNo"].ToString();
                    ss.StudentId = int.Parse(ds.Tables[0].Rows[0]["SId"].ToString());
                }
                // Only the first scan of an exam number counts as that student. Later scans with
                // the same number are marked InfoRepeate and are not uploaded.
                if (!this._existInfos.Contains(ss.StudentInfo))
                {
                    lock (Locker)
                    {
                        this._existInfos.Add(ss.StudentInfo);
                    }
                    ss.StudentExist = true;
                    // DBStudentId and StudentName are set only for the first claim, so a repeat
                    // keeps whatever DBStudentId its record already had, which later checks
                    // compare with 0.
                    ss.DBStudentId = int.Parse(ds.Tables[0].Rows[0]["studentId"].ToString());
                    ss.StudentName = ds.Tables[0].Rows[0]["StudentName"].ToString();
                }
                else
                {
                    // A repeat keeps the looked-up StudentId but not StudentExist, so the
                    // detection thread reports it as a repeated student instead of uploading it.
                    ss.ScoreStatus = StudentScoreStatus.InfoRepeate;
                }
            }
        }
        #endregion

        #region HoleUpload
        /// <summary>
        /// This wraps a matched student for upload and appends it to the newest group. A new group
        /// starts when the last one holds PackageCount students or has begun zipping.
        /// </summary>
        private void AddToSuccessStudent(ScoreStudentExt ss)
        {

            // StudentForUpload carries the ids, the payload and the image paths for the group
            // upload. Assigning the payload copies the reference, so changes made through sfu also
            // show up on ss.
            StudentForUpload sfu = new StudentForUpload();
            sfu.DBStudentId = ss.DBStudentId;
            sfu.ExamNumber = ss.StudentInfo;
            sfu.SId = ss.StudentId;
            if (this._scoreType == ScoreType.TK)
            {
                if (ss.IsAbsent)
                {
                    ss.TKScoreJson.is_lack = 1;
                }
                ss.TKScoreJson.student_id = ss.StudentId;
                // Only the TK payload receives the school code here. The other types send the
                // school code as a request header instead.
                ss.TKScoreJson.school_code = Arguments.TK_School_Code;
                sfu.TKScoreJson = ss.TKScoreJson;
            }
            else
            {
                if (ss.IsAbsent)
                {
                    ss.ScoreJson.is_lack = 1;
                }
                ss.ScoreJson.student_id = ss.StudentId;
                sfu.ScoreJson = ss.ScoreJson;
            }
            // Ss links back to the full record, and UploadDetectInfo uses it to fill result rows,
            // set the status and update the local database.
            sfu.Ss = ss;
            // Pages are ordered by page number so image file names _1, _2 and so on follow page
            // order.
            ss.ScanObjects = ss.ScanObjects.OrderBy(x => x.ScanedJson.PageNumber).ToList();
            foreach(var o in ss.ScanObjects)
            {
                // The images are the detector output files, not the scanned originals, and are
                // later copied into the group folder under numbered names.
                sfu.Images.Add(_dir + "\\" + o.ScanedJson.OutputFilePath);
            }
            StudentUploadGroup created = null;
            lock (Locker)
            {
                //如果之前未添加过学生
                if (_succStudents.Count == 0)
                {
                    StudentUploadGroup sug = new StudentUploadGroup();
                    sug.ZipSequence = 0;
                    _succStudents.Add(sug);
                    created = sug;
                }
                // A group being zipped or already zipped is closed to new students, so its zip and
                // score list stay consistent.
                if (_succStudents[_succStudents.Count - 1].GetStudents().Count == PackageCount ||
                    _succStudents[_succStudents.Count - 1].IsZipping || _succStudents[_succStudents.Count - 1].IsZiped)
                {
                    StudentUploadGroup sug = new StudentUploadGroup();
                    // ZipSequence equals the group's index, so with groups 0 and 1 present the new
                    // group is 2, using folder _dir\2\img and zip _dir\2.zip.
                    sug.ZipSequence = _succStudents.Count;
                    _succStudents.Add(sug);
                    created = sug;
                }
                // The student is added while Locker is still held, so concurrent callers add in
                // turn and each sees the others' additions in the PackageCount check.
                _succStudents[_succStudents.Count - 1].AddStudent(sfu);
            }
            // The thread that opened a group waits for it to fill (or idle) and starts its upload.
            if (created != null)
            {
                Sg_GroupCreated(created, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Runs on the thread that opened the group, which here is a detection thread inside
        /// AddToSuccessStudent. It blocks until the group is ready and then starts UploadDetectInfo
        /// on a new thread.
        /// </summary>
        private void Sg_GroupCreated(object sender, EventArgs e)
        {
            StudentUploadGroup sug = sender as StudentUploadGroup;

            // The group upload waits until the group is full or has had no new student for 12
            // seconds.
            while (sug.LastUpdateTime.AddSeconds(12) >= DateTime.Now && sug.GetStudents().Count < PackageCount)
            {
                // The 5 ms poll keeps the wait responsive while the group fills.
                Thread.Sleep(5);
            }

            // Uploads are throttled against _uploadThreads, but the started threads are recorded
            // in _threads and _threadHashList.
            while (this._uploadThreads.Count >= ThreadCount)
            {
                // On a forced stop the group gets no upload thread, so its students are added to
                // neither DtResult nor _failStudents here.
                if (ForceStop)
                {
                    return;
                }
                Thread.Sleep(50);
            }
            lock (Locker)
            {
                if (this._uploadThreads.Count < ThreadCount)
                {
                    // The group itself is the thread parameter, and UploadDetectInfo casts it back
                    // to StudentUploadGroup.
                    Thread t = new Thread(new ParameterizedThreadStart(this.UploadDetectInfo));
                    t.Start(sender);                
                    this._threads.Add(new ThreadObject { Thread = t, ThreadParameter = sender, StartTime = DateTime.Now });
                    // Registering the upload thread's hash puts it in the count that the detection
                    // wait loop also uses.
                    this._threadHashList.Add(t.GetHashCode());
                }
                else
                {
                    // The same free-slot search as in ScanScore_MultiScanAdded, so a finished
                    // detection entry can be swapped for this upload thread.
                    ThreadObject threadObject = this._threads.FirstOrDefault(x => x.Thread.ThreadState != System.Threading.ThreadState.Running && x.Thread.ThreadState != System.Threading.ThreadState.WaitSleepJoin);
                    if (threadObject == null)
                    {
                        Thread t = new Thread(new ParameterizedThreadStart(this.UploadDetectInfo));
                        t.Start(sender);
                       
                        this._threads.Add(new ThreadObject { Thread = t, ThreadParameter = sender, StartTime = DateTime.Now });
                        this._threadHashList.Add(t.GetHashCode());
                        return;
                    }
                    this._threads.Remove(threadObject);
                    Thread t2 = new Thread(new ParameterizedThreadStart(this.UploadDetectInfo));
                    t2.Start(sender);                
                    this._threads.Add(new ThreadObject { Thread = t2, ThreadParameter = sender, StartTime = DateTime.Now });
                    this._threadHashList.Add(t2.GetHashCode());

                }
            }
        }

   
        /// <summary>
        /// This copies a group's images into a numbered folder, zips it, uploads the zip, then
        /// posts all scores with the zip's URL. Any failure marks the whole group as failed.
        /// </summary>
        private new void UploadDetectInfo(object obj)
        {
            StudentUploadGroup sug = obj as StudentUploadGroup;
            // IsZipping is set before anything else, so AddToSuccessStudent starts a new group
            // instead of adding a student that this upload would miss.
            sug.IsZipping = true;
            Directory.CreateDirectory(this._dir + "\\" + sug.ZipSequence + "\\img");
            // The student list is read once. The same list drives the image copies, the score list
            // and the result rows, so all three cover the same students.
            var stus = sug.GetStudents();
            foreach (var s in stus)
            {
                for (var i = 1; i <= s.Images.Count; i++)
                {
                    // Images are renamed as <ExamNumber>_<page>.png. The same names are listed in
                    // the score payload so the platform can pair them with files inside the zip.
                    File.Copy(s.Images[i - 1], this._dir + "\\" + sug.ZipSequence + "\\img\\" + s.ExamNumber + "_" + i + ".png", true);
                    switch (this._scoreType)
                    {
                        case ScoreType.TK:
                            // These names are added to the payload that sfu shares with s.Ss, so
                            // the record in the failure list also sees them until they are cleared
                            // on error.
                            s.TKScoreJson.paper_pic.Add(s.ExamNumber+"_"+i+".png");
                            break;
                        case ScoreType.Intelligent:
                        case ScoreType.Net:
                            s.ScoreJson.exam_paper_pic.Add(s.ExamNumber+"_"+i + ".png");
                            break;
                    }  

                }
            }
            ZipHelper az = new ZipHelper();           
            // The zip is written next to the group folder as _dir\<ZipSequence>.zip, and
            // ZipDirectory's bool result decides between uploading and marking the group as
            // failed.
            if (az.ZipDirectory(this._dir + "\\" + sug.ZipSequence+"\\img",this._dir + "\\" + sug.ZipSequence+".zip"))
            {
                // IsZiped stays true from here even if the upload or the score post fails, so the
                // group never takes new students again.
                sug.IsZipping = false;
                sug.IsZiped = true;
                // UploadImg makes up to three attempts and returns null when all of them fail.
                var res =this.UploadImg(this._dir + "\\" + sug.ZipSequence+".zip");
                // Success needs both a reply and a status of 200 in its body. A null reply or
                // another status marks the whole group as failed.
                if (res != null && res.status == 200)
                {
                    string zipUrl = res.data.url;                  
                    switch(_scoreType)
                    {
                        case ScoreType.TK:
                            // One request carries the zip URL plus every student's payload. Each
                            // payload lists its numbered image names inside the zip.
                            TKScoreList tkSl = new TKScoreList();
                            tkSl.image = zipUrl;
                            foreach(var s in stus)
                            {
                                tkSl.list.Add(s.TKScoreJson);
                            }
                            if (UploadZipStudentScoreTK(tkSl))
                            {
                                sug.UploadComplete = true;
                                // Result rows are added under Locker, because DtResult is shared
                                // with other upload threads and with MissOrFailProcessThread.
                                lock (Locker)
                                {
                                    foreach (var s in stus)
                                    {
                                        var sdr = DtResult.NewRow();
                                        sdr["扫描序号"] = s.Ss.Sequence;
                                        sdr["学生信息"] = s.Ss.StudentInfo;
                                        sdr["姓名"] = s.Ss.StudentName;
                                        sdr["班级"] = s.Ss.ClassNumber;
                                        sdr["学号"] = s.Ss.StudentNumber;
                                        // With no question details, the result row falls back to
                                        // the TK answers. The try/catch skips question numbers
                                        // that have no column in the result table.
                                        if (s.Ss.Questions.Count == 0)
                                        {
                                            try
                                            {
                                                foreach (var q in s.Ss.TKScoreJson.answer)
                                                {
                                                    try
                                                    {
                                                        // Columns are named No.<number>, for example No.3.
                                                        // An answer without such a column throws and is
                                                        // skipped.
                                                        sdr[string.Format("No.{0}", q.number)] = q.answer;
                                                    }
                                                    catch (Exception)
                                                    {

                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {

                                            }

                                        }
                                        else
                                        {
                                            foreach (var q in s.Ss.Questions)
                                            {
                                                try
                                                {
                                                    // A non-empty answer text wins over the score, so a
                                                    // question with Answer "B" shows B, and one with an
                                                    // empty Answer shows its Score.
                                                    sdr[string.Format("No.{0}", q.SystemNo)] = !string.IsNullOrEmpty(q.Answer) ? q.Answer : q.Score;
                                                }
                                                catch (Exception)
                                                {

                                                }
                                            }
                                        }

                                        DtResult.Rows.Add(sdr);
                                        s.Ss.ScoreStatus = StudentScoreStatus.Uploaded;
                                        // The payload is saved as _dir/<DBStudentId>.json, and
                                        // UpdateDBTK stores that path for the repeat
                                        // reconciliation in HoleDetectedComplete.
                                        JsonService.SaveJsonFile(JsonService.CovertToJson(s.Ss.TKScoreJson), _dir+"/"+s.Ss.DBStudentId+".json");
                                        // The local record stores the image paths and the saved
                                        // JSON path. WebImages is empty because the images went up
                                        // as one zip.
                                        this.UpdateDBTK(s.Ss.StudentInfo, string.Join("|", s.Images), _dir + "/" + s.Ss.DBStudentId + ".json", "");                                        
                                    }
                                }
                            }
                            else
                            {
                                // A rejected score post fails the whole group, even though its zip
                                // was uploaded.
                                sug.IsError = true;
                            }
                            break;
                        case ScoreType.Intelligent:
                        case ScoreType.Net:
                            ScoreList sl = new ScoreList();
                            sl.image = zipUrl;
                            foreach (var s in stus)
                            {
                                // Non-TK payloads carry their image names in exam_paper_pic, and
                                // the list is posted with the zip URL.
                                sl.list.Add(s.ScoreJson);
                            }
                           

                            if (UploadZipStudentScore(sl))
                            {
                                sug.UploadComplete = true;
                                lock (Locker)
                                {
                                    foreach (var s in stus)
                                    {
                                        var sdr = DtResult.NewRow();
                                        sdr["扫描序号"] = s.Ss.Sequence;
                                        sdr["学生信息"] = s.Ss.StudentInfo;
                                        sdr["姓名"] = s.Ss.StudentName;
                                        sdr["班级"] = s.Ss.ClassNumber;
                                        sdr["学号"] = s.Ss.StudentNumber;
                                        foreach (var q in s.Ss.Questions)
                                        {
                                            try
                                            {
                                                sdr[string.Format("No.{0}", q.SystemNo)] = !string.IsNullOrEmpty(q.Answer) ? q.Answer : q.Score;
                                            }
                                            catch (Exception)
                                            {

                                            }
                                        }
                                        DtResult.Rows.Add(sdr);
                                        s.Ss.ScoreStatus = StudentScoreStatus.Uploaded;
                                        JsonService.SaveJsonFile(JsonService.CovertToJson(s.Ss.ScoreJson), _dir + "/" + s.Ss.DBStudentId + ".json");
                                        // The local Student row keeps the pipe-joined image paths
                                        // and the JSON path, with no web image URLs.
                                        this.UpdateDB(s.Ss.StudentInfo, string.Join("|", s.Images), _dir + "/" + s.Ss.DBStudentId + ".json", "");
                                    }
                                }
                            }
                            else
                            {
                                sug.IsError = true;
                            }
                            break;
                    }
                   

                }
                else
                {
                    // A failed zip upload leaves IsZiped true with IsError set, and the students
                    // go to the failure list below.
                    sug.IsError = true;
                }
            }
            else
            {
                // When zipping fails, IsZipping is cleared and IsZiped stays unset, so the group
                // could accept students again as long as it is not full.
                sug.IsZipping = false;                
                sug.IsError = true;
            }

           
            // Failed students lose their picture list so a later individual upload can rebuild it
            // with URLs, and each is listed as a score upload failure.
            if (sug.IsError)
            {
                foreach (var s in stus)
                {
                    if (this._scoreType == ScoreType.TK)
                    {
                        // s.Ss.TKScoreJson is the same object as s.TKScoreJson, so this clears the
                        // zip image names added above. ScoreFial lets MissOrFailProcessThread pick
                        // the student up for a single upload.
                        s.Ss.TKScoreJson.paper_pic.Clear();
                        s.Ss.ScoreStatus = StudentScoreStatus.ScoreFial;
                    }
                    else
                    {
                        s.Ss.ScoreJson.exam_paper_pic.Clear();
                        s.Ss.ScoreStatus = StudentScoreStatus.ScoreFial;
                    }

                    lock (Locker)
                    {
                        DataRow newRow = DtExp.NewRow();
                        newRow["扫描序号"] = s.Ss.Sequence;
                        newRow["学生信息"] = s.Ss.StudentInfo;
                        newRow["姓名"] = s.Ss.StudentName;
                        newRow["班级"] = s.Ss.ClassNumber;
                        newRow["学号"] = s.Ss.StudentNumber;
                        newRow["答卷页数"] = s.Ss.PageNos.Count;
                        newRow["异常"] = "分数上传失败";
                        // These students were matched and identified, and only the post failed, so
                        // their rows say they matched.
                        newRow["是否匹配"] = "是";
                        DtExp.Rows.Add(newRow);
                        this._failStudents.Add(s.Ss);
                    }
                }
            }
            lock (Locker)
            {
                // The upload thread gives up its slot last, after every table and list write.
                this._threadHashList.Remove(Thread.CurrentThread.GetHashCode());
            }
        }

        /// <summary>
        /// This uploads one file with at most three attempts. Only the first failure is logged, and
        /// the result is null when every attempt fails.
        /// </summary>
        protected override UploadResponse UploadImg(string path)
        {
            UploadResponse response = null;
            bool flag = false;
            int cou = 0;
            while (!flag)
            {
                // Attempts run with cou at 0, 1 and 2. When cou reaches 3, the loop stops and
                // response stays null unless an attempt succeeded.
                if (cou == 3)
                {
                    break;
                }
                try
                {
                    // A new client is built on each attempt, and the token header is set again
                    // every time.
                    var httpClient = new WelvaTia.WebClient.UploadHttpClient();
                    httpClient.SetupPlatformHeaders();
                    httpClient.SetupPlatformHeader(httpClient, "token", AppWebClient.Token);
                    System.Net.Http.HttpResponseMessage baseResponse;
                    using (var formData = new System.Net.Http.MultipartFormDataContent())
                    {
                        // The multipart field is named File, and the file name is sent quoted.
                        formData.Add(new System.Net.Http.ByteArrayContent(File.ReadAllBytes(path)), "\"File\"", "\"" + Path.GetFileName(path) + "\"");
                        // Result blocks this worker thread, so failures of the post arrive as
                        // exceptions caught below.
                        baseResponse = httpClient.PostAsync("/single_upload", formData).Result;
                    }


                    // HTTP success alone ends the loop. The platform's own status field is left
                    // for callers to check.
                    if (baseResponse.IsSuccessStatusCode)
                    {
                        flag = true;
                        var content = baseResponse.IsSuccessStatusCode ? baseResponse.Content.ReadAsStringAsync().Result : null;
                        response = content != null ? JsonConvert.DeserializeObject<UploadResponse>(content) : null;
                    }
                    else
                    {
                        // Only the first failed attempt is logged, so three failures write a
                        // single log entry.
                        if (cou == 0)
                        {
                            string msg = "上传图片出错：" + path + "\r\n出错信息" + baseResponse.Content.ReadAsStringAsync().Result;
                            log.ErrorLog(msg);
                        }

                    }
                    // The counter moves on after every attempt that returns a reply, successful or
                    // not.
                    cou++;
                }
                catch (Exception x)
                {
                    if (cou == 0)
                    {
                        string msg = "";
                        if (x is AggregateException)
                        {
                            (x as AggregateException).Handle(t =>
                            {
                                msg = t.Message;
                                return true;
                            });
                            msg = string.Format("\r\n上传图片出错：path:{0}\r\n异常类型：{1}\r\n异常消息：{2}\r\n异常信息：{3}\r\n",
                                               path,
                                               x.GetType().Name, msg,
                                               x.StackTrace);
                        }
                        else
                        {
                            msg = x.Message;
                            msg = string.Format("\r\n上传图片出错：path:{0}\r\n异常类型：{1}\r\n异常消息：{2}\r\n异常信息：{3}\r\n",
                                               path,
                                               x.GetType().Name, msg,
                                               x.StackTrace);

                        }
                        log.ErrorLog(msg);

                    }
                    // An exception uses up an attempt just like a failed reply, so three
                    // exceptions in a row end with null.
                    cou++;
                }
            }

            return response;
        }


		/// <summary>
		/// A network exception ends with false at once. A reply without code 0 is retried, three
		/// attempts in all, and only the first such reply is logged.
		/// </summary>
		private bool UploadZipStudentScoreTK(TKScoreList paperList)
        {
            bool flag = false;
            int cou = 0;
            // The score list is serialized once and posted unchanged on each attempt as the form
            // field paper_data.
            string strPostJson = JsonService.CovertToJson(paperList);
            while (!flag)
            {
                if (cou == 3)
                {
                    break;
                }

                var formContent = new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string>() { { "paper_data", strPostJson } });
                var httpClient = new WelvaTia.WebClient.PlatformHttpClient();
                // TK posts authenticate with a bearer token. The non-TK posts send token and
                // school code headers instead.
                httpClient.SetupPlatformHeader(httpClient, "Authorization", "Bearer " + AppWebClient.Token);
             
                System.Net.Http.HttpResponseMessage baseResponse;

                try
                {
                    // In route mode the target path is sent in headers and the post goes to the
                    // base address.
                    if (Arguments.Global_Route)
                    {
                        httpClient.SetupPlatformHeader(httpClient, "k12app", "marking");
                        httpClient.SetupPlatformHeader(httpClient, "k12url", "v1/marking/entry_student_paper");
                        baseResponse = httpClient.PostAsyncNoSetup("", formContent).Result;
                    }
                    else
                    {
                        baseResponse = httpClient.PostAsyncNoSetup("/v1/marking/entry_student_paper", formContent).Result;
                    }
                }
                catch(Exception x)
                {
                    string msg = "";
                    if (x is AggregateException)
                    {
                        (x as AggregateException).Handle(t =>
                        {
                            msg = t.Message;
                            return true;
                        });
                    }
                    else
                    {
                        msg = x.Message;
                    }
                    string error = "学校：" + Arguments.TK_School_Name +  "出错信息：";
                    error += msg + "\r\n";
                    error += "\r\n" + strPostJson;
                    log.ErrorLog(error);
                    // An Unauthorized message sets IsUnauthorized, and the method returns false at
                    // once without retrying.
                    if (msg.Contains("Unauthorized"))
                    {
                        this.IsUnauthorized = true;
                    }
                    formContent = null;
                    httpClient = null;
                    baseResponse = null;
                    UtilityFunction.GCCollection();
                    return false;
                }
                // A non-success HTTP reply leaves content null, so the attempt fails and the log
                // uses the reply's ReasonPhrase.
                string content = baseResponse.IsSuccessStatusCode ? baseResponse.Content.ReadAsStringAsync().Result : null;

                var response = content != null ? JsonConvert.DeserializeObject<BaseResponse>(content) : null;
                // TK success is a code of 0 in the reply body.
                if (response != null && response.code == 0)
                {
                    flag = true;
                }
                else
                {
                    if (cou == 0)
                    {
                        string msg = "学校：" + Arguments.TK_School_Name + "  出错信息：";
                        if (response != null && !string.IsNullOrEmpty(response.msg))
                        {
                            msg += response.msg + "\r\n";
                        }
                        else
                        {
                            msg += baseResponse.ReasonPhrase + "\r\n";
                        }
                        msg += "\r\n" + strPostJson;
                        log.ErrorLog(msg);
                    }
                }
                // The per-attempt objects are dropped and memory is collected before the next try.
                cou++;
                formContent = null;
                httpClient = null;
                baseResponse = null;
                response = null;
                UtilityFunction.GCCollection();

            }
            return flag;
        }

        /// <summary>
        /// This matches UploadZipStudentScoreTK, except success here is status 200 and the token
        /// and school code travel as headers.
        /// </summary>
        private bool UploadZipStudentScore(ScoreList paperList)
        {
            bool flag = false;
            int cou = 0;
            // The same paper_data form field as the TK post is used, serialized once before the
            // attempts.
            string strPostJson = JsonService.CovertToJson(paperList);
            while (!flag)
            {
                if (cou == 3)
                {
                    break;
                }

                var formContent = new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string>() { { "paper_data", strPostJson } });
                var httpClient = new WelvaTia.WebClient.PlatformHttpClient();
                httpClient.SetupPlatformHeaders();
                System.Net.Http.HttpResponseMessage baseResponse;
                try
                {
                    if (Arguments.Global_Route)
                    {
                        // In route mode the token and school code travel under k12-prefixed header
                        // names, and the target path goes in k12url.
                        httpClient.SetupPlatformHeader(httpClient, "k12token", AppWebClient.Token);
                        httpClient.SetupPlatformHeader(httpClient, "k12code", AppWebClient.SchoolCode);
                        httpClient.SetupPlatformHeader(httpClient, "k12url", "marking_new/entry_student_paper");
                        baseResponse = httpClient.PostAsyncNoSetup("", formContent).Result;
                    }
                    else
                    {
                        // Without route mode the token and school code are plain headers, and the
                        // path is part of the post URL.
                        httpClient.SetupPlatformHeader(httpClient, "token", AppWebClient.Token);
                        httpClient.SetupPlatformHeader(httpClient, "schoolcode", AppWebClient.SchoolCode);
                        baseResponse = httpClient.PostAsyncNoSetup("/marking_new/entry_student_paper", formContent).Result;
                    }
                }
                catch(Exception x)
                {
                    string msg = "";
                    if (x is AggregateException)
                    {
                        (x as AggregateException).Handle(t =>
                        {
                            msg = t.Message;
                            return true;
                        });
                    }
                    else
                    {
                        msg = x.Message;
                    }

                    string error = " 出错信息：";
                    error += msg + "\r\n";
                    error += "\r\n" + strPostJson;
                    log.ErrorLog(error);
                    if (msg.Contains("Unauthorized"))
                    {
                        this.IsUnauthorized = true;
                    }
                   
                    formContent = null;
                    httpClient = null;
                    baseResponse = null;
                    UtilityFunction.GCCollection();
                    return false;
                }
                string content = baseResponse.IsSuccessStatusCode ? baseResponse.Content.ReadAsStringAsync().Result : null;

                var response = content != null ? JsonConvert.DeserializeObject<BaseResponse>(content) : null;
                // Non-TK success is a status of 200 in the reply body, not the code field used for
                // TK.
                if (response != null && response.status == 200)
                {
                    flag = true;
                }
                else
                {
                    if (cou == 0)
                    {
                        string msg = " 出错信息：";
                        if (response != null && !string.IsNullOrEmpty(response.msg))
                        {
                            msg += response.msg + "\r\n";
                        }
                        else
                        {
                            msg += baseResponse.ReasonPhrase + "\r\n";
                        }
                        msg += "\r\n" + strPostJson;
                        log.ErrorLog(msg);
                    }
                }
                cou++;
                formContent = null;
                httpClient = null;
                baseResponse = null;
                response = null;
                UtilityFunction.GCCollection();

            }
            // false means all three replies were rejected or an exception ended the attempts.
            return flag;
        }


        /// <summary>
        /// Marks every TK_Student row with this exam number as uploaded and stores the pipe-joined
        /// local images, the saved JSON path and the web image URLs. Holding Locker serializes
        /// these writes with the other database updates here.
        /// </summary>
        protected override void UpdateDBTK(string examNumber, string images, string json, string webImages)
        {
            lock (Locker)
            {
                string updateSql = "update TK_Student set Isuploaded = '1', Images=@Images,Json=@Json,WebImages=@WebImages where ExamNumber=@ExamNumber";          
           
                var pars = new System.Data.SQLite.SQLiteParameter[] {
                       new System.Data.SQLite.SQLiteParameter("@Images",images),
                        new System.Data.SQLite.SQLiteParameter("@Json",json),
                         new System.Data.SQLite.SQLiteParameter("@WebImages",webImages),
                         new System.Data.SQLite.SQLiteParameter("@ExamNumber",examNumber) };
                SqliteHelper.ExecuteNonQuery(updateSql, pars);
                
                
            }
        }

        /// <summary>
        /// The Student-table counterpart of UpdateDBTK, used by the non-TK score types, with the
        /// same columns and the same Locker serialization.
        /// </summary>
        protected override void UpdateDB(string examNumber,string images,string json,string webImages)
        {
            lock (Locker)
            {
                string updateSql = "update Student set Isuploaded = '1', Images=@Images,Json=@Json,WebImages=@WebImages  where ExamNumber=@ExamNumber";
              
                var pars = new System.Data.SQLite.SQLiteParameter[] {
                        new System.Data.SQLite.SQLiteParameter("@Images",images),
                        new System.Data.SQLite.SQLiteParameter("@Json",json),
                         new System.Data.SQLite.SQLiteParameter("@WebImages",webImages),
                         new System.Data.SQLite.SQLiteParameter("@ExamNumber",examNumber) };
                SqliteHelper.ExecuteNonQuery(updateSql, pars);               
                
            }
        }
        #endregion

        #region Over
        /// <summary>
        /// This returns false while scans or uploads are still in progress. When everything is
        /// done, it reconciles repeated students and returns true.
        /// </summary>
        public bool HoleDetectedComplete
        {
            get
            {
                try
                {
                    // This first branch covers the case where some scan still has a page not
                    // marked Complete.
                    if (_scanScore.GetMultiScans().Any(x=>x.Any(y=>!y.Complete)))
                    {
                        // Only registered hashes together with a running or waiting thread return
                        // false. A pending scan with no active tracked thread falls through to the
                        // final checks and can still report true.
                        if ((_scanScore.GetMultiScans().Count > 0 &&
                            this._threadHashList.Count > 0 &&
                            _threads.Any(x=>x.Thread.ThreadState==ThreadState.Running
                            ||x.Thread.ThreadState== ThreadState.WaitSleepJoin)))
                        {
                            // HandingThread aborts at most one thread that has run longer than 12
                            // seconds per check.
                            HandingThread();
                            // On a forced stop the states are logged as errors, and evaluation
                            // continues into the forced-stop block instead of returning.
                            if (ForceStop)
                            {
                                foreach (var item in _threads)
                                {
                                    // item.GetHashCode is the ThreadObject's hash, not the
                                    // thread's, so these logged values do not match the entries in
                                    // _threadHashList.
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
                    else
                    {
                        // With no pending pages, any running or waiting tracked thread, whether
                        // detection or upload, still keeps the result false.
                        if (_threads.Any(x => x.Thread.ThreadState == ThreadState.Running
                            || x.Thread.ThreadState == ThreadState.WaitSleepJoin))
                        {
                            HandingThread();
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
                }
                catch (Exception x)
                {
                    try
                    {
                        if (_threads.Any(i => i.Thread.ThreadState == ThreadState.Running
                         || i.Thread.ThreadState == ThreadState.WaitSleepJoin))
                        {
                            HandingThread();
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
                    catch (Exception y)
                    {
                        // A second failure is logged in full only on a forced stop. Otherwise it
                        // just reports not complete.
                        if (ForceStop)
                        {
                            string msg = "";
                            if (y is AggregateException)
                            {
                                (y as AggregateException).Handle(t =>
                                {
                                    msg = t.Message;
                                    return true;
                                });
                            }
                            else
                            {
                                msg = y.Message;
                            }
                            msg = string.Format("\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n",                                  
                                               y.GetType().Name, msg,
                                               y.StackTrace);
                            log.ErrorLog(msg);
                        }
                        else
                        {
                            log.InfoLogDebug("Thread:Exception==>"+y.Message);
                            return false;
                        }
                    }

                }
                #region 强行停止 
                // On forced stop, each still-running detection thread's scan is recorded once as a
                // failure, and all thread tracking is cleared.
                try
                {
                    if (ForceStop)
                    {
                        if (_threads.Any(i => i.Thread.ThreadState == ThreadState.Running
                            || i.Thread.ThreadState == ThreadState.WaitSleepJoin))
                        {
                            var result1 = _threads.Where(i => i.Thread.ThreadState == ThreadState.Running
                            || i.Thread.ThreadState == ThreadState.WaitSleepJoin);
                            foreach (var item in result1)
                            {

                                ScoreStudentExt ss = new ScoreStudentExtQT();
                                // The cast assumes a detection thread. Only the first image path
                                // is recorded, and a sequence already in the failure list is not
                                // added again.
                                ss.Sequence = ((MultiScanQTEventArgs)item.ThreadParameter).Sequence;
                                ss.OriginalImages.Add(((MultiScanQTEventArgs)item.ThreadParameter).MultiObj[0].ImagePath);
                                ss.ScoreStatus = StudentScoreStatus.OthreError;
                                if (!_failStudents.Any(s => s.Sequence == ss.Sequence))
                                {
                                    _failStudents.Add(ss);
                                }

                            }
                        }
                        // Clearing both lists forgets every tracked thread without stopping any,
                        // so the wait loops in ScanScore_MultiScanAdded and Sg_GroupCreated see
                        // free slots.
                        this._threads.Clear();
                        this._threadHashList.Clear();
                    }
                }
                catch (Exception xxx)
                {

                }
                #endregion
                // Completion waits for running upload threads unless a stop was forced.
                if (_uploadThreads.Any(x => x.Thread.ThreadState == ThreadState.Running
                || x.Thread.ThreadState == ThreadState.WaitSleepJoin)&&!ForceStop)
                {
                    return false;
                }

                // For each repeated exam number, an earlier upload is un-flagged locally and
                // turned into a repeat failure row. If there was no earlier upload, a failed
                // upload of that number is relabelled as a repeat.
                if (_failStudents.Any(x => x.ScoreStatus == StudentScoreStatus.InfoRepeate))
                {
                    var uploadedInfoRepeate = new List<ScoreStudentExt>();
                    // Repeat uploads are gathered in uploadedInfoRepeate and appended after the
                    // loop, since adding to _failStudents while it is being enumerated would
                    // throw.
                    foreach (var ss in _failStudents)
                    {
                        if (ss.ScoreStatus == StudentScoreStatus.InfoRepeate)
                        {
                            string detectSql = "";
                            // The quote-doubled examNumber is used only in the DataTable filters
                            // below. The SQL itself takes the raw value as a parameter.
                            string examNumber = (ss.StudentInfo ?? "").Replace("'", "''");
                            switch (this._scoreType)
                            {
                                case ScoreType.TK:
                                    // Only a row already flagged as uploaded counts as an earlier
                                    // upload of this exam number.
                                    detectSql = "select Images,Json ,StudentName from TK_Student where ExamNumber=@ExamNumber and Isuploaded == '1'";
                                    break;
                                case ScoreType.Intelligent:
                                case ScoreType.Net:
                                    detectSql = "select Images,Json,StudentName from Student where ExamNumber=@ExamNumber and Isuploaded == '1'";
                                    break;
                            }
                            var ds = SqliteHelper.ExecuteDataset(detectSql, new System.Data.SQLite.SQLiteParameter[] {
                                        new System.Data.SQLite.SQLiteParameter("@ExamNumber", ss.StudentInfo) });
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                // Column 0 is Images. A null value means there are no stored
                                // images, and that exam number is skipped.
                                if (ds.Tables[0].Rows[0][0] != DBNull.Value)
                                {
                                    ScoreStudentExt temp_ss = new ScoreStudentExtQT();
                                    temp_ss.ScoreStatus = StudentScoreStatus.InfoRepeateUpload;

                                    // Column 1 is the JSON path saved after upload, from which the
                                    // earlier payload is loaded back.
                                    string jsonPath = ds.Tables[0].Rows[0][1].ToString();
                                    if (_scoreType == ScoreType.TK)
                                    {
                                        temp_ss.TKScoreJson = JsonService.LoadFormJsonFile<TKScoredPaperJson>(jsonPath);
                                    }
                                    else
                                    {
                                        temp_ss.ScoreJson = JsonService.LoadFormJsonFile<ScoredPaperJson>(jsonPath);
                                    }
                                    // Images were stored joined with '|', so "a.png|b.png" becomes
                                    // two entries, and the row reports 2 pages.
                                    temp_ss.Images = ds.Tables[0].Rows[0][0].ToString().Split('|').ToList();
                                    temp_ss.StudentInfo = ss.StudentInfo;
                                    temp_ss.StudentName = ds.Tables[0].Rows[0][2].ToString();
                                    // The filter quotes StudentInfo, with single quotes doubled, so
                                    // it compares as text.
                                    var dr = DtResult.Select("学生信息='" + examNumber + "'");
                                    if (dr.Length > 0)
                                    {
                                        try
                                        {
                                            // The sequence comes from the earlier result row. If
                                            // it cannot be parsed, temp_ss keeps its default
                                            // sequence.
                                            temp_ss.Sequence = int.Parse(dr[0]["扫描序号"].ToString());
                                        }
                                        catch (Exception xx)
                                        {

                                        }
                                        // The earlier student's result row is removed, so it no
                                        // longer shows as uploaded.
                                        DtResult.Rows.Remove(dr[0]);
                                    }
                                    var sdr = DtExp.NewRow();
                                    sdr["扫描序号"] = temp_ss.Sequence;
                                    sdr["学生信息"] = temp_ss.StudentInfo;
                                    sdr["姓名"] = temp_ss.StudentName;
                                    sdr["班级"] = temp_ss.ClassNumber;
                                    sdr["学号"] = temp_ss.StudentNumber;
                                    sdr["答卷页数"] = temp_ss.Images.Count;
                                    sdr["异常"] = "学生重复";
                                    sdr["是否匹配"] = "否";
                                    DtExp.Rows.Add(sdr);
                                    // InfoRepeateUpload tells MulitDoUploadScore to post the
                                    // stored payload without uploading images again.
                                    uploadedInfoRepeate.Add(temp_ss);

                                    if (_scoreType == ScoreType.TK)
                                    {
                                        detectSql = "update TK_Student set Isuploaded = Null where ExamNumber=@ExamNumber";
                                    }
                                    else
                                    {
                                        detectSql = "update Student set Isuploaded = Null where ExamNumber=@ExamNumber";
                                    }
                                    // Setting Isuploaded to NULL means the query above no longer
                                    // finds this exam number, so a later call does not convert it
                                    // again.
                                    SqliteHelper.ExecuteNonQuery(detectSql, new System.Data.SQLite.SQLiteParameter[] {
                                        new System.Data.SQLite.SQLiteParameter("@ExamNumber", ss.StudentInfo) });


                                }
                            }
                            else
                            {
                                // With no earlier upload on record, a student with the same exam
                                // number whose image or score upload failed is relabelled as the
                                // repeat.
                                var csStatus = _failStudents.FirstOrDefault(x => (x.ScoreStatus == StudentScoreStatus.ImageFial || x.ScoreStatus == StudentScoreStatus.ScoreFial)
                                && x.StudentInfo == ss.StudentInfo);
                                if (csStatus != null)
                                {
                                    // Only the first exception row with this exam number is
                                    // removed before the replacement row is added.
                                    var csRow =DtExp.Select("学生信息='" + examNumber + "'");
                                    if (csRow.Length > 0)
                                    {
                                        DtExp.Rows.Remove(csRow[0]);
                                    }
                                    else
                                    {
                                        // The row may not be in the table yet, so the code waits
                                        // 3.5 seconds and looks once more.
                                        Thread.Sleep(3500);
                                       csRow = DtExp.Select("学生信息='" + examNumber + "'");
                                        if (csRow.Length > 0)
                                        {
                                            DtExp.Rows.Remove(csRow[0]);
                                        }                                       
                                    }
                                    var sdr = DtExp.NewRow();
                                    sdr["扫描序号"] = csStatus.Sequence;
                                    sdr["学生信息"] = csStatus.StudentInfo;
                                    sdr["姓名"] = csStatus.StudentName;
                                    sdr["班级"] = csStatus.ClassNumber;
                                    sdr["学号"] = csStatus.StudentNumber;
                                    sdr["答卷页数"] = csStatus.PageNos.Count;
                                    sdr["异常"] = "学生重复(上传失败)";
                                    sdr["是否匹配"] = "否";
                                    // Clearing DBStudentId sends this student to the kept list in
                                    // MissOrFailProcessThread instead of re-uploading it.
                                    csStatus.DBStudentId = 0;
                                    // MissInfo is not among the statuses kept outright by
                                    // MissOrFailProcessThread. The cleared DBStudentId is what
                                    // keeps it from being uploaded there.
                                    csStatus.ScoreStatus = StudentScoreStatus.MissInfo;
                                    DtExp.Rows.Add(sdr);
                                }
                            }
                        }
                    }
                    _failStudents.AddRange(uploadedInfoRepeate);
                }
                


                // true is returned whenever no wait condition above returned false, including
                // after a forced stop.
                return true;
            }
        }

        /// <summary>
        /// Called only from HoleDetectedComplete. It handles at most one stuck thread per call,
        /// records its scan as unloadable, and frees its slot.
        /// </summary>
        private void HandingThread()
        {

            // A thread still running 12 seconds after start is treated as stuck on its image.
            ThreadObject badObject = this._threads.FirstOrDefault(x => x.Thread.ThreadState == ThreadState.Running && x.StartTime.AddSeconds(12) < DateTime.Now);
            if (badObject!=null)
            {
                // The parameter is read as the scan args of a detection thread, and every page of
                // that scan is re-saved.
                var tp = badObject.ThreadParameter as MultiScanQTEventArgs;
                foreach(var o in tp.MultiObj)
                {
                    // Both slash kinds are split on, so a path ending in a/b\c.png yields the file
                    // name c.png.
                    var sa=o.ImagePath.Replace("/", "\\").Split('\\');
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Each image is re-saved as a JPEG copy under HandingImagesExp and the
                        // scan is pointed at that copy, then the thread is aborted and the scan is
                        // recorded as a load failure.
                        using (System.Drawing.Image image = System.Drawing.Image.FromFile(o.ImagePath, false))
                        using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image))
                        {
                            // The copy keeps the source width and height and is saved in JPEG
                            // format under the original file name, extension included.
                            bitmap.MakeThumbnail(Application.StartupPath + "\\HandingImagesExp\\" + sa[sa.Length-1],ExtensionHelper.ThumbType.Scale, bitmap.Width,bitmap.Height, System.Drawing.Imaging.ImageFormat.Jpeg,true,200);
                        }
                        // Repointing ImagePath makes the failure record and the log below name the
                        // re-saved copy instead of the original scan.
                        o.ImagePath = Application.StartupPath + "\\HandingImagesExp\\" + sa[sa.Length - 1];
                    }
                }
                try
                {
                    // Aborting another thread raises ThreadAbortException in it. That thread's
                    // catch then also tries to remove its own hash.
                    badObject.Thread.Abort();
                }
                catch (Exception zz)
                {
                }
                // Dropping the entry and its hash stops the wait loops and the completion check
                // from counting the aborted thread.
                this._threads.Remove(badObject);
                this._threadHashList.Remove(badObject.Thread.GetHashCode());
                  

                ScoreStudentExt ss = new ScoreStudentExtQT();
                ss.Sequence = tp.Sequence;
                ss.OriginalImages.Add(tp.MultiObj[0].ImagePath);
                string errorMessage = "图片无法加载：Path:" + tp.MultiObj[0].ImagePath;
                log.ErrorLog(errorMessage);                
                foreach (var o in tp.MultiObj)
                {
                    o.Complete = true;
                }
                // Every page is marked Complete first, so HoleDetectedComplete does not wait on
                // this scan again.
                _scanScore.RemoveMultiScan(tp.MultiObj);
                ss.ScoreStatus = StudentScoreStatus.CanNotDetecter;
                lock (Locker)
                {
                    DataRow newRow = DtExp.NewRow();
                    newRow["扫描序号"] = ss.Sequence;
                    // The new record has no student data, so these columns are empty and the page
                    // count is 0.
                    newRow["学生信息"] = ss.StudentInfo;
                    newRow["姓名"] = ss.StudentName;
                    newRow["班级"] = ss.ClassNumber;
                    newRow["学号"] = ss.StudentNumber;
                    newRow["答卷页数"] = ss.PageNos.Count;
                    newRow["异常"] = "图片加载失败";
                    newRow["是否匹配"] = "不能匹配";
                    DtExp.Rows.Add(newRow);
                    _failStudents.Add(ss);
                }
                try
                {
                    log.InfoLogDebug("图片无法加载==>" + tp.MultiObj[0].ImagePath);
                }
                catch(Exception xx)
                {
                   
                }
              
            }

        }
        #endregion

        #region MissOrFailProcess
        /// <summary>
        /// This runs failure reprocessing on a background thread. MissOrFailProcessComplete turns
        /// true when it ends.
        /// </summary>
        public void MissOrFailProcess()
        {
            this.MissOrFailProcessComplete = false;
            Thread t = new Thread(MissOrFailProcessThread);
            t.Start();
            // The thread's hash is registered like the other workers', so it takes up a slot
            // counted by the detection wait loop.
            this._threadHashList.Add(t.GetHashCode());

        }

        /// <summary>
        /// Runs once per MissOrFailProcess call. It goes through the failure list in order, uploads
        /// students that have enough data, keeps the rest in a new list, and then re-detects kept
        /// students whose fixed images are present.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void MissOrFailProcessThread()
        {
            
            var temp = new List<ScoreStudentExt>();
            // The loop runs by index over the current list. Students appended to it during this
            // loop are not seen, because the list is replaced afterwards.
            for (int i = 0; i < _failStudents.Count; i++)
            {

                var item = _failStudents[i];
                // Unreadable, errored and unmatched scans are kept for manual handling. Students
                // with a known record and all page numbers read are uploaded one by one.
                if (item.ScoreStatus == StudentScoreStatus.CanNotDetecter ||
                    item.ScoreStatus == StudentScoreStatus.OthreError ||
                    item.ScoreStatus == StudentScoreStatus.NotMatch)
                {
                    temp.Add(item);
                }
                else
                {
                    if (this._scoreType == ScoreType.TK)
                    {
                        // For TK, a student needs both an exam number and a database id. Other
                        // types need only the database id.
                        if (string.IsNullOrEmpty(item.StudentInfo) || item.DBStudentId == 0)
                        {
                            temp.Add(item);
                            continue;
                        }
                    }
                    else
                    {
                        if (item.DBStudentId == 0)
                        {
                            temp.Add(item);
                            continue;
                        }
                    }
                    // A page number of 0 means the page set is uncertain, so the student is kept
                    // instead of uploaded.
                    if(item.PageNos.Contains(0))
                    {
                        temp.Add(item);
                    }else
                    { 
                        // MulitDoUploadScore sets the status to Uploaded, ImageFial or ScoreFial,
                        // and only Uploaded removes the student from the kept list.
                        MulitDoUploadScore(item);
                        if (item.ScoreStatus == StudentScoreStatus.Uploaded)
                        {
                            lock (Locker)
                            {
                                var sdr = DtResult.NewRow();
                                sdr["扫描序号"] = item.Sequence;
                                sdr["学生信息"] = item.StudentInfo;
                                sdr["姓名"] = item.StudentName;
                                sdr["班级"] = item.ClassNumber;
                                sdr["学号"] = item.StudentNumber;
                                // With no question details, TK answers fill the row. For the other
                                // types only objective answers are shown.
                                if (item.Questions.Count == 0)
                                {
                                    try
                                    {
                                        if (this._scoreType == ScoreType.TK)
                                        {
                                            foreach (var q in item.TKScoreJson.answer)
                                            {
                                                try
                                                {
                                                    sdr[string.Format("No.{0}", q.number)] = q.answer;
                                                }
                                                catch (Exception)
                                                {

                                                }
                                            }
                                        }
                                        else
                                        {
                                            foreach (var q in item.ScoreJson.answer.obj_questions)
                                            {
                                                try
                                                {
                                                    sdr[string.Format("No.{0}", q.number)] = q.answer;
                                                }
                                                catch (Exception)
                                                {

                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {

                                    }

                                }
                                else
                                {
                                    foreach (var q in item.Questions)
                                    {
                                        try
                                        {
                                            sdr[string.Format("No.{0}", q.SystemNo)] = !string.IsNullOrEmpty(q.Answer) ? q.Answer : q.Score;
                                        }
                                        catch (Exception)
                                        {

                                        }
                                    }
                                }

                                DtResult.Rows.Add(sdr);
                                // After a successful upload, every failure row with this sequence
                                // is removed.
                                foreach (var m in DtExp.Select("扫描序号=" + item.Sequence))
                                {
                                    DtExp.Rows.Remove(m);
                                }
                            }
                            // Dropping the page objects and the local reference frees the uploaded
                            // student's parsed results.
                            item.ScanObjects = null;
                            item = null;
                        }
                        else
                        {
                            // A student whose upload failed again stays in the list, with its new
                            // status, for the next run.
                            temp.Add(item);

                        }



                    }
                    
                }              

            }
            // Clearing first empties the old list object itself, which also affects any reference
            // to it obtained earlier through FailStudents.
            _failStudents.Clear();
            // The failure list is replaced by only the students that still failed.
            _failStudents = temp;



          
                // A sheet the screen turned or reordered (FImages) is detected again from those
                // images, in place of its old exception rows.
                foreach (var o in _failStudents.Where(x => x.FImages.Count > 0))
                {
                    // Both properties now refer to the same list object, so ReDecter clearing
                    // FixedImages also empties FImages.
                    o.FixedImages = o.FImages;
                    lock (Locker)
                    {
                        // Every exception row of the sequence is removed before re-detection, so
                        // rows that ReDecter adds with the same sequence replace the old ones.
                        foreach (var m in DtExp.Select("扫描序号=" + o.Sequence))
                        {
                            DtExp.Rows.Remove(m);
                        }
                    }
                }
                // Students with fixed images supplied are re-detected and re-uploaded from those
                // images.
                var reDecteResult = _failStudents.Where(x=>x.FixedImages.Count>0).ToList();
                if (reDecteResult.Count > 0)
                {
                    // ReDecter adds to and removes from _failStudents, and iterating the separate
                    // ToList copy keeps those changes from breaking this loop.
                    foreach (var o in reDecteResult)
                    {
                        ReDecter(o);

                    }
                }
          

            lock (Locker)
            {
                // The slot is released before the completion flag is set.
                this._threadHashList.Remove(Thread.CurrentThread.GetHashCode());
            }

            // The flag is set before the abort, so it turns true even though the thread ends on
            // the next line.
            this.MissOrFailProcessComplete = true;
            UtilityFunction.GCCollection();
            Thread.CurrentThread.Abort();
           
        }

        /// <summary>
        /// This uploads one student's page images one at a time, then the score JSON. The first
        /// failed image stops it with ImageFial, and a failed score post sets ScoreFial.
        /// </summary>
        private void MulitDoUploadScore(ScoreStudentExt ss)
        {
            // A repeat rebuilt from stored data skips the image step entirely, and its loaded
            // payload is posted with the images it already lists.
            if (ss.ScoreStatus != StudentScoreStatus.InfoRepeateUpload)
            {
                // Pages are uploaded in page-number order, so the picture URLs follow page order.
                ss.ScanObjects = ss.ScanObjects.OrderBy(x => x.ScanedJson.PageNumber).ToList();
                // A ScoreFial student keeps its image URLs from the earlier attempt, so only the
                // score post is repeated. One from a failed group upload has none (Images is
                // empty), so its pages go up here.
                if (ss.ScoreStatus != StudentScoreStatus.ScoreFial || ss.Images.Count == 0)
                {
                    switch (this._scoreType)
                    {
                        // The picture lists are reset before URLs are added, so nothing left over
                        // from the zip names or an earlier partial attempt remains.
                        case ScoreType.TK: ss.TKScoreJson.paper_pic = new List<string>(); break;
                        case ScoreType.Intelligent:
                        case ScoreType.Net:
                            ss.ScoreJson.exam_paper_pic = new List<string>();
                            break;
                    }
                    ss.Images = new List<string>();
                    foreach (var item in ss.ScanObjects)
                    {
                        // Missing output files are skipped silently, so fewer pictures than pages
                        // may be sent.
                        if (File.Exists(_dir + "\\" + item.ScanedJson.OutputFilePath))
                        {
                            // Each page is uploaded on its own through UploadImg, and the returned
                            // URL replaces the zip file name used by the group upload.
                            var imgResponse = UploadImg(_dir + "\\" + item.ScanedJson.OutputFilePath);
                            string imgUrl = "";
                            if (imgResponse != null && imgResponse.status == 200)
                            {
                                imgUrl = imgResponse.data.url;
                            }
                            else
                            {
                                // The first failed image stops the method. URLs already added
                                // remain until the next call, which rebuilds them because
                                // ImageFial is not ScoreFial.
                                ss.ScoreStatus = StudentScoreStatus.ImageFial;
                                imgResponse = null;
                                return;
                            }
                            imgResponse = null;
                            switch (this._scoreType)
                            {
                                case ScoreType.TK: ss.TKScoreJson.paper_pic.Add(imgUrl); break;
                                case ScoreType.Intelligent:
                                case ScoreType.Net:
                                    ss.ScoreJson.exam_paper_pic.Add(imgUrl);
                                    break;
                            }
                            // Images collects only the local paths of uploaded pages, and it is
                            // stored in the database on success.
                            ss.Images.Add(_dir + "\\" + item.ScanedJson.OutputFilePath);
                        }
                    }
                }
            }
           
            if (this._scoreType == ScoreType.TK)
            {
                // student_id and exam_number are refreshed from the record before posting, so a
                // relabelled or reloaded record sends its current identity.
                ss.TKScoreJson.student_id = ss.StudentId;
                ss.TKScoreJson.exam_number = ss.StudentInfo;
                if (ss.IsAbsent)
                {
                    ss.TKScoreJson.is_lack = 1;
                }
                if (EntryStudentScoreTK(ss.TKScoreJson))
                {
                    ss.ScoreStatus = StudentScoreStatus.Uploaded;
                    JsonService.SaveJsonFile(JsonService.CovertToJson(ss.TKScoreJson), _dir + "/" + ss.DBStudentId + ".json");
                    // Web image URLs are stored joined with '|', next to the pipe-joined local
                    // paths and the saved JSON path.
                    this.UpdateDBTK(ss.StudentInfo, string.Join("|", ss.Images), _dir + "/" + ss.DBStudentId + ".json", string.Join("|",ss.TKScoreJson.paper_pic));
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
                // EntryStudentScore saves the payload under the score type's unupload folder when
                // all its attempts fail.
                if (EntryStudentScore(ss.ScoreJson))
                {
                    ss.ScoreStatus = StudentScoreStatus.Uploaded;
                    JsonService.SaveJsonFile(JsonService.CovertToJson(ss.ScoreJson), _dir + "/" + ss.DBStudentId + ".json");
                    this.UpdateDB(ss.StudentInfo, string.Join("|", ss.Images), _dir + "/" + ss.DBStudentId + ".json",string.Join("|",ss.ScoreJson.exam_paper_pic));
                }
                else
                {
                    ss.ScoreStatus = StudentScoreStatus.ScoreFial;
                }
            }
        }
        /// <summary>
		/// 上传单个学生的
		/// </summary>
		protected override bool EntryStudentScoreTK(TKScoredPaperJson paper)
        {
            bool flag = false;
            int cou = 0;
            // The school code is set before serializing, so every attempt and any saved failure
            // file include it.
            paper.school_code = Arguments.TK_School_Code;
            var strPostJson = JsonService.CovertToJson(paper);
            while (!flag)
            {
                // After three rejected replies, the payload is saved for later handling, replacing
                // an older file with the same exam number.
                if (cou == 3)
                {
                    if (!Directory.Exists(Application.StartupPath + "/TongKao/unupload"))
                    {
                        Directory.CreateDirectory(Application.StartupPath + "/TongKao/unupload");

                    }
                    string path = Application.StartupPath + "/TongKao/unupload" + "/" + paper.exam_number + ".json";
                    if (File.Exists(path))
                    {
                        try
                        {
                            File.Delete(path);
                        }
                        catch (Exception)
                        {

                        }
                    }
                    StreamWriter sw = new StreamWriter(path);
                    sw.WriteLine(strPostJson);
                    sw.Close();
                    break;
                }

                var formContent = new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string>() { { "paper_data", strPostJson } });
                var httpClient = new WelvaTia.WebClient.PlatformHttpClient();
                // Like the group TK post, this uses a bearer token, with the route headers added
                // only in route mode.
                httpClient.SetupPlatformHeader(httpClient, "Authorization", "Bearer " + AppWebClient.Token);
                System.Net.Http.HttpResponseMessage baseResponse;

                try
                {
                    if (Arguments.Global_Route)
                    {
                        httpClient.SetupPlatformHeader(httpClient, "k12app", "marking");
                        httpClient.SetupPlatformHeader(httpClient, "k12url", "v1/marking/entry_student_paper");
                        baseResponse = httpClient.PostAsyncNoSetup("", formContent).Result;
                    }
                    else
                    {
                        baseResponse = httpClient.PostAsyncNoSetup("/v1/marking/entry_student_paper", formContent).Result;
                    }
                   
                }
                catch (Exception x)
                {
                    string msg = "";
                    if (x is AggregateException)
                    {
                        (x as AggregateException).Handle(t =>
                        {
                            msg = t.Message;
                            return true;
                        });
                    }
                    else
                    {
                        msg = x.Message;
                    }
                    // The class and number in this message are cut from the last four characters
                    // of exam_number, so it needs at least four characters.
                    string error = "学校：" + Arguments.TK_School_Name +" 班级：" + paper.exam_number.Substring(paper.exam_number.Length - 4, 2) + " 学号：" + paper.exam_number.Substring(paper.exam_number.Length - 2, 2) + " 出错信息：";
                    error = error + msg + "\r\n";
                    error += "\r\n" + strPostJson;
                    log.ErrorLog(error);
                    // An Unauthorized message sets IsUnauthorized. The exception path returns
                    // false after a single attempt.
                    if(msg.Contains("Unauthorized"))
                    {
                        this.IsUnauthorized = true;
                    }
                    if (!Directory.Exists(Application.StartupPath + "/TongKao/unupload"))
                    {
                        Directory.CreateDirectory(Application.StartupPath + "/TongKao/unupload");
                    }
                    string path = Application.StartupPath + "/TongKao/unupload" + "/" + paper.exam_number + ".json";
                    if (File.Exists(path))
                    {
                        try
                        {
                            File.Delete(path);
                        }
                        catch (Exception)
                        {

                        }
                    }
                    StreamWriter sw = new StreamWriter(path);
                    sw.WriteLine(strPostJson);
                    sw.Close();
                   
                    formContent = null;                 
                    httpClient = null;
                    baseResponse = null;
                    UtilityFunction.GCCollection();
                    return false;
                }
                string content = baseResponse.IsSuccessStatusCode ? baseResponse.Content.ReadAsStringAsync().Result : null;
                var response = content != null ? JsonConvert.DeserializeObject<BaseResponse>(content) : null;
                // A code of 0 in the reply body is success, the same rule as the group TK post.
                if (response != null && response.code == 0)
                {
                    flag = true;
                }
                else
                {
                    if (cou == 0)
                    {
                        string msg = "学校：" + Arguments.TK_School_Name + " 班级：" + paper.exam_number.Substring(paper.exam_number.Length - 4, 2) + " 学号：" + paper.exam_number.Substring(paper.exam_number.Length - 2, 2) + " 出错信息：";
                        if (response != null && !string.IsNullOrEmpty(response.msg))
                        {
                            msg += response.msg + "\r\n";
                        }
                        else
                        {
                            msg += baseResponse.ReasonPhrase + "\r\n";
                        }
                        msg += "\r\n" + strPostJson;
                        log.ErrorLog(msg);
                  
                    }

                }
                cou++;
                formContent = null;             
                httpClient = null;
                baseResponse = null;
                UtilityFunction.GCCollection();

            }
            if (flag)
            {
               
                // On success the exam number's TK_Student row is flagged uploaded. The caller's
                // UpdateDBTK then writes the remaining columns.
                SqliteHelper.ExecuteNonQuery("update TK_Student set Isuploaded = '1' where ExamNumber=@ExamNumber", new System.Data.SQLite.SQLiteParameter[] {
                        new System.Data.SQLite.SQLiteParameter("@ExamNumber", paper.exam_number) });
               
            }
            return flag;
        }

        /// <summary>
        /// This posts with at most three attempts. Failures are saved under the Net or Intelligent
        /// unupload folder as &lt;class_no&gt;_&lt;student_no&gt;.json.
        /// </summary>
        protected override bool EntryStudentScore(ScoredPaperJson paper)
        {
            bool flag = false;
            int cou = 0;
            // The payload is serialized once. Its class_no and student_no also name the failure
            // file.
            var strPostJson = JsonService.CovertToJson(paper);
            while (!flag)
            {
                if (cou == 3)
                {
                    string path1 = "";
                    if (_scoreType == ScoreType.Net)
                    {
                       

                        if (!Directory.Exists(Application.StartupPath + "/NetScoring/unupload"))
                        {
                            Directory.CreateDirectory(Application.StartupPath + "/NetScoring/unupload");

                        }
                        path1 = Application.StartupPath + "/NetScoring/unupload" + "/" + paper.class_no + "_" + paper.student_no + ".json";
                    }
                    else
                    {
                        if (!Directory.Exists(Application.StartupPath + "/IntelligentScoring/unupload"))
                        {
                            Directory.CreateDirectory(Application.StartupPath + "/IntelligentScoring/unupload");

                        }
                        path1 = Application.StartupPath + "/IntelligentScoring/unupload" + "/" + paper.class_no + "_" + paper.student_no + ".json";
                    }
                  
                    if (File.Exists(path1))
                    {
                        try
                        {
                            File.Delete(path1);
                        }
                        catch (Exception)
                        {

                        }
                    }
                    StreamWriter sw = new StreamWriter(path1);
                    sw.WriteLine(strPostJson);
                    sw.Close();
                    break;
                }

                var formContent = new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string>() { { "paper_data", strPostJson } });
                var httpClient = new WelvaTia.WebClient.PlatformHttpClient();
                httpClient.SetupPlatformHeaders();
                System.Net.Http.HttpResponseMessage baseResponse;
                try
                {
                    if (Arguments.Global_Route)
                    {
                        // Route mode sends the token, school code and target path as k12 headers
                        // and posts to the base address.
                        httpClient.SetupPlatformHeader(httpClient, "k12token", AppWebClient.Token);
                        httpClient.SetupPlatformHeader(httpClient, "k12code", AppWebClient.SchoolCode);
                        httpClient.SetupPlatformHeader(httpClient, "k12url", "marking_new/entry_student_paper");
                        baseResponse = httpClient.PostAsyncNoSetup("", formContent).Result;
                    }
                    else
                    {
                        httpClient.SetupPlatformHeader(httpClient, "token", AppWebClient.Token);
                        httpClient.SetupPlatformHeader(httpClient, "schoolcode", AppWebClient.SchoolCode);
                        baseResponse = httpClient.PostAsyncNoSetup("/marking_new/entry_student_paper", formContent).Result;
                    }
                   
                }
                catch (Exception x)
                {
                    string msg = "";
                    if (x is AggregateException)
                    {
                        (x as AggregateException).Handle(t =>
                        {
                            msg = t.Message;
                            return true;
                        });
                    }
                    else
                    {
                        msg = x.Message;
                    }

                    string error = "班级：" + paper.class_no + " 学号：" + paper.student_no + " 出错信息：";
                    error = error + msg + "\r\n";
                    error += "\r\n" + strPostJson;

                    log.ErrorLog(error);
                    // An Unauthorized message sets IsUnauthorized, and the payload is saved to the
                    // failure file before returning false.
                    if (msg.Contains("Unauthorized"))
                    {
                        this.IsUnauthorized = true;
                    }
                    string path = "";
                    if (_scoreType == ScoreType.Net)
                    {


                        if (!Directory.Exists(Application.StartupPath + "/NetScoring/unupload"))
                        {
                            Directory.CreateDirectory(Application.StartupPath + "/NetScoring/unupload");

                        }
                        path = Application.StartupPath + "/NetScoring/unupload" + "/" + paper.class_no + "_" + paper.student_no + ".json";
                    }
                    else
                    {
                        if (!Directory.Exists(Application.StartupPath + "/IntelligentScoring/unupload"))
                        {
                            Directory.CreateDirectory(Application.StartupPath + "/IntelligentScoring/unupload");

                        }
                        path = Application.StartupPath + "/IntelligentScoring/unupload" + "/" + paper.class_no + "_" + paper.student_no + ".json";
                    }
                    if (File.Exists(path))
                    {
                        try
                        {
                            File.Delete(path);
                        }
                        catch (Exception)
                        {

                        }
                    }
                    StreamWriter sw = new StreamWriter(path);
                    sw.WriteLine(strPostJson);
                    sw.Close();
                    formContent = null;
                    httpClient = null;
                    baseResponse = null;
                    UtilityFunction.GCCollection();
                    return false;
                }
                string content = baseResponse.IsSuccessStatusCode ? baseResponse.Content.ReadAsStringAsync().Result : null;
                var response = content != null ? JsonConvert.DeserializeObject<BaseResponse>(content) : null;
                // Status 200 in the reply body is success, as in the group post for these types.
                if (response != null && response.status == 200)
                {
                    flag = true;
                }
                else
                {
                    if (cou == 0)
                    {
                        string msg = "班级：" + paper.class_no + " 学号：" + paper.student_no + " 出错信息：";
                        if (response != null && !string.IsNullOrEmpty(response.msg))
                        {
                            msg += response.msg + "\r\n";
                        }
                        else
                        {
                            msg += baseResponse.ReasonPhrase + "\r\n";
                        }
                        msg += "\r\n" + strPostJson;
                        log.ErrorLog(msg);

                    }

                }
                cou++;
                formContent = null;
                httpClient = null;
                baseResponse = null;
                UtilityFunction.GCCollection();

            }
            if (flag)
            {
                // Unlike the TK version, the row is chosen by SId, using the payload's student_id.
                SqliteHelper.ExecuteNonQuery("update Student set Isuploaded = '1' where SId = " + paper.student_id);
               

            }
            return flag;
        }

        /// <summary>
        /// This repeats the detection and matching steps of MulitScanDetecterThread on o's fixed
        /// images, uploads directly, and removes o from the failures after its last image.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void ReDecter(ScoreStudentExt o)
        {
            // Each call gets its own detector, which is disposed on the failure, absent, upload,
            // final-image and error paths.
            var detecter = new Detecter(this._jsonStr);
            ScoreStudentExt ss=null;
            for (var n = 0; n < o.FixedImages.Count; n++)
            {
                // The page object gets no ImagePath. The image is read from the fixed path held in
                // the local Path variable.
                ScanObjectQT item = new ScanObjectQT();
                var Path = o.FixedImages[n];
                string scanResult = "";
                bool isScaned = false;
                int couFail = 0;
                while (!isScaned)
                {
                    // As in the main detection loop, each fixed image gets a single attempt.
                    if (couFail >=1)
                    {
                        break;
                    }
                    try
                    {
                        switch (this._scoreType)
                        {
                            case ScoreType.TK:
                            case ScoreType.Net:
                                try
                                {
                                    scanResult = "";
                                    UtilityFunction.GCCollection();
                                    scanResult = detecter.DoDetect(Path, _dir, false, this._fillRate);
                                }
                                catch (Exception exx)
                                {
                                    couFail++;
                                    Thread.Sleep(100);
                                    continue;
                                }
                                break;
                            case ScoreType.Intelligent:
                                try
                                {
                                    scanResult = "";
                                    UtilityFunction.GCCollection();
                                    scanResult = detecter.DoDetect(Path, _dir,true, this._fillRate);
                                }
                                catch (Exception exx)
                                {
                                    couFail++;
                                    Thread.Sleep(100);
                                    continue;
                                }
                                break;
                        }

                        if (scanResult.Contains("读取答题卡失败") ||
                            scanResult.Contains("答题卡无法识别") ||
                            scanResult.StartsWith("null") ||
                            string.IsNullOrEmpty(scanResult))
                        {
                            couFail++;
                            Thread.Sleep(100);
                            continue;
                        }
                        // A parse error here is caught below and counts as the single failed
                        // attempt.
                        item.ScanedJson = JsonConvert.DeserializeObject<ScanedSheetJsonQT>(scanResult);
                        scanResult = null;
                        if (!(string.IsNullOrEmpty(item.ScanedJson.StudentNumber) && item.ScanedJson.Message != "success"))
                        {
                            isScaned = true;
                        }
                        else
                        {
                          
                            item.ScanedJson = null;
                            couFail++;
                            Thread.Sleep(50);
                        }                       

                    }
                    catch (Exception x)
                    {
                        couFail++;
                        Thread.Sleep(100);
                        continue;
                    }
                    
                }
               
                item.IsScaned = true;
                // If a fixed image still cannot be read, its fixed images are cleared so it is not
                // retried, and o stays in the failure list.
                if (!isScaned && couFail >= 1)
                {
                    item = null;
                    detecter.Dispose();
                    detecter = null;                  
                    scanResult = null;                    
                    o.FixedImages.Clear();                   
                    UtilityFunction.GCCollection();                                   
                    return;
                }
                item.ScanedSuccess = true;

                try
                {
                    if (n == 0)
                    {
                        // The new record keeps the old scan's sequence, so its rows can be matched
                        // with, and removed from, the old ones.
                        ss = new ScoreStudentExtQT
                        {
                            Sequence = o.Sequence,
                        };
                        if (item.ScanedJson.Absent)
                        {
                            item.ScanedJson.StudentNumber = "";
                            ss.ScoreStatus = StudentScoreStatus.Absent;
                            ss.IsAbsent = true;
                        }
                        ss.StudentInfo = item.ScanedJson.StudentNumber;
                        ss.ClassNumber = "";
                        ss.StudentNumber = "";
                        // CheckStudent marks the exam number as claimed. If the earlier failed
                        // record already claimed it, the re-detected sheet comes back as a repeat.
                        CheckStudent(ss);
                        if (this._scoreType == ScoreType.TK)
                        {
                            ss.TKScoreJson = new TKScoredPaperJson();
                            // SummaryScan's match writes the student fields of ScoreJson on every scanner sheet.
                            ss.ScoreJson = new ScoredPaperJson();
                            ss.TKScoreJson.is_lack = ss.IsAbsent ? 1 : 0;
                            ss.TKScoreJson.student_id = ss.StudentId;
                            ss.TKScoreJson.exam_id = Arguments.Global_Test;
                            ss.TKScoreJson.exam_number = ss.StudentInfo;
                            ss.TKScoreJson.answer = new List<TKAnswer>();
                            GenerateMulitScoredJsonTK(item.ScanedJson, ss.TKScoreJson, ss.Questions);
                        }
                        else
                        {
                            ss.ScoreJson = new ScoredPaperJson();
                            ss.ScoreJson.is_lack = ss.IsAbsent ? 1 : 0;
                            ss.ScoreJson.exam_paper_id = Arguments.Global_Test;
                            ss.ScoreJson.student_id = ss.StudentId;
                            ss.ScoreJson.class_no = ss.ClassNumber.ToString();
                            ss.ScoreJson.student_no = ss.StudentNumber.ToString();
                            ss.ScoreJson.scoring_method = this._isAdd ? 0 : 1;
                            ss.ScoreJson.answer = new Answer();
                            ss.ScoreJson.answer.obj_questions = new List<Obj_Questions>();
                            ss.ScoreJson.answer.sub_questions = new List<Sub_Questions>();
                            ss.ScoreJson.answer.big_questions = new List<Big_Questions>();
                            if (this._scoreType == ScoreType.Net)
                            {
                                GenerateMulitScoredJsonNet(item.ScanedJson, ss.ScoreJson, ss.Questions);
                            }
                            else
                            {
                                GenerateMulitScoredJsonIntelligent(item.ScanedJson, ss.ScoreJson, ss.Questions);
                            }
                        }

                        ss.PageNos.Add(item.ScanedJson.PageNumber);
                    }
                    else
                    {
                        switch (_scoreType)
                        {
                            case ScoreType.TK:
                                GenerateMulitScoredJsonTK(item.ScanedJson, ss.TKScoreJson, ss.Questions);
                                break;
                            case ScoreType.Intelligent:
                                ss.ScoreJson.is_lack = ss.IsAbsent ? 1 : 0;
                                GenerateMulitScoredJsonIntelligent(item.ScanedJson, ss.ScoreJson, ss.Questions);
                                break;
                            case ScoreType.Net:
                                ss.ScoreJson.is_lack = ss.IsAbsent ? 1 : 0;
                                GenerateMulitScoredJsonNet(item.ScanedJson, ss.ScoreJson, ss.Questions);
                                break;
                        }
                        ss.PageNos.Add(item.ScanedJson.PageNumber);

                    }
                    ss.ScanObjects.Add(item);
                    // Matching uses the same page-number rule as the main detection path.
                    if (ss.PageNos.Count == this._sheetCount)
                    {
                        if (this._sheetCount == 1)
                        {
                            ss.Matched = true;
                        }
                        else
                        {
                            bool match = true;
                            for (int i = 1; i <= this._sheetCount; i++)
                            {
                                if (!ss.PageNos.Any(x => x == i))
                                {
                                    match = false;
                                    break;
                                }
                            }
                            ss.Matched = match;
                        }
                    }
                    if (n == o.FixedImages.Count - 1 && ss.ScoreStatus == StudentScoreStatus.Absent)
                    {
                        lock (Locker)
                        {
                            var sdr = DtExp.NewRow();
                            sdr["扫描序号"] = ss.Sequence;
                            sdr["学生信息"] = ss.StudentInfo;
                            sdr["姓名"] = ss.StudentName;
                            sdr["班级"] = ss.ClassNumber;
                            sdr["学号"] = ss.StudentNumber;
                            sdr["答卷页数"] = ss.PageNos.Count;
                            sdr["异常"] = "缺考";
                            sdr["是否匹配"] = "否";
                            DtExp.Rows.Add(sdr);
                            _failStudents.Add(ss);
                            item.Complete = true;
                            // The old record leaves the failure list as soon as the absent record
                            // takes its place.
                            _failStudents.Remove(o);
                            // Only the "cannot match" rows of the old scan are removed. Other
                            // failure rows with that sequence remain.
                            foreach (var m in DtExp.Select("扫描序号=" + ss.Sequence + " and 是否匹配='不能匹配'"))
                            {
                                DtExp.Rows.Remove(m);
                            }
                            if (detecter != null)
                            {
                                detecter.Dispose();
                                detecter = null;
                            }
                            scanResult = null;
                            UtilityFunction.GCCollection();
                        }
                        continue;
                    }
                    // A matched, known student is uploaded at once below instead of joining an
                    // upload group.
                    if (ss.Matched)
                    {
                        if (!ss.StudentExist)
                        {
                            if (ss.ScoreStatus == StudentScoreStatus.InfoRepeate)
                            {
                                lock (Locker)
                                {
                                    var sdr = DtExp.NewRow();
                                    sdr["扫描序号"] = ss.Sequence;
                                    sdr["学生信息"] = ss.StudentInfo;
                                    sdr["姓名"] = ss.StudentName;
                                    sdr["班级"] = ss.ClassNumber;
                                    sdr["学号"] = ss.StudentNumber;
                                    sdr["答卷页数"] = ss.PageNos.Count;
                                    sdr["异常"] = "学生重复";
                                    sdr["是否匹配"] = "否";

                                    DtExp.Rows.Add(sdr);
                                    _failStudents.Add(ss);
                                }
                            }
                            else
                            {
                                ss.ScoreStatus = StudentScoreStatus.NotExist;
                                lock (Locker)
                                {
                                    var sdr = DtExp.NewRow();
                                    sdr["扫描序号"] = ss.Sequence;
                                    sdr["学生信息"] = ss.StudentInfo;
                                    sdr["姓名"] = ss.StudentName;
                                    sdr["班级"] = ss.ClassNumber;
                                    sdr["学号"] = ss.StudentNumber;
                                    sdr["答卷页数"] = ss.PageNos.Count;
                                    sdr["异常"] = "学生不存在";
                                    sdr["是否匹配"] = "否";
                                    DtExp.Rows.Add(sdr);
                                    _failStudents.Add(ss);
                                }
                            }
                            item.Complete = true;
                        }
                        else
                        {
                            if (detecter != null)
                            {
                                detecter.Dispose();
                                detecter = null;
                            }
                            // The upload runs on the MissOrFailProcess thread, one image at a
                            // time, with URLs in the payload.
                            MulitDoUploadScore(ss);
                            if (ss.ScoreStatus == StudentScoreStatus.Uploaded)
                            {
                                lock (Locker)
                                {
                                    var sdr = DtResult.NewRow();
                                    sdr["扫描序号"] = ss.Sequence;
                                    sdr["学生信息"] = ss.StudentInfo;
                                    sdr["姓名"] = ss.StudentName;
                                    sdr["班级"] = ss.ClassNumber;
                                    sdr["学号"] = ss.StudentNumber;
                                    foreach (var q in ss.Questions)
                                    {
                                        try
                                        {
                                            sdr[string.Format("No.{0}", q.SystemNo)] = !string.IsNullOrEmpty(q.Answer) ? q.Answer : q.Score;
                                        }
                                        catch (Exception)
                                        {

                                        }
                                    }
                                    DtResult.Rows.Add(sdr);
                                }
                                // After a successful upload the record is dropped and nothing is
                                // added to the failure list.
                                ss.ScanObjects = null;
                                ss = null;
                            }
                            else
                            {
                                // Image or score upload failures become new failure records, with
                                // rows saying the sheet matched.
                                if (ss.ScoreStatus == StudentScoreStatus.ImageFial)
                                {
                                    lock (Locker)
                                    {
                                        var sdr = DtExp.NewRow();
                                        sdr["扫描序号"] = ss.Sequence;
                                        sdr["学生信息"] = ss.StudentInfo;
                                        sdr["姓名"] = ss.StudentName;
                                        sdr["班级"] = ss.ClassNumber;
                                        sdr["学号"] = ss.StudentNumber;
                                        sdr["答卷页数"] = ss.PageNos.Count;
                                        sdr["异常"] = "图片上传失败";
                                        sdr["是否匹配"] = "是";
                                        DtExp.Rows.Add(sdr);
                                        _failStudents.Add(ss);
                                    }
                                }
                                else if (ss.ScoreStatus == StudentScoreStatus.ScoreFial)
                                {
                                    lock (Locker)
                                    {
                                        var sdr = DtExp.NewRow();
                                        sdr["扫描序号"] = ss.Sequence;
                                        sdr["学生信息"] = ss.StudentInfo;
                                        sdr["姓名"] = ss.StudentName;
                                        sdr["班级"] = ss.ClassNumber;
                                        sdr["学号"] = ss.StudentNumber;
                                        sdr["答卷页数"] = ss.PageNos.Count;
                                        sdr["异常"] = "分数上传失败";
                                        sdr["是否匹配"] = "是";
                                        DtExp.Rows.Add(sdr);
                                        _failStudents.Add(ss);
                                    }
                                }
                            }



                        }
                        item.Complete = true;
                    }
                    else
                    {
                        // An unmatched re-detection is reported on its last fixed image, with the
                        // same page-number rules as the main detection path.
                        if (n == o.FixedImages.Count - 1)
                        {
                            ss.ScoreStatus = StudentScoreStatus.NotMatch;
                            lock (Locker)
                            {
                                var sdr = DtExp.NewRow();
                                sdr["扫描序号"] = ss.Sequence;
                                sdr["学生信息"] = ss.StudentInfo;
                                sdr["姓名"] = ss.StudentName;
                                sdr["班级"] = ss.ClassNumber;
                                sdr["学号"] = ss.StudentNumber;
                                sdr["答卷页数"] = ss.PageNos.Count;
                                sdr["异常"] = "答卷未匹配";
                                if (o.FixedImages.Count != _sheetCount)
                                {
                                    sdr["是否匹配"] = "不能匹配";
                                }
                                else
                                {
                                    if (ss.PageNos.Contains(0))
                                    {
                                        int miss = 0;
                                        for (int i = 1; i <= this._sheetCount; i++)
                                        {
                                            if (!ss.PageNos.Contains(i))
                                            {
                                                miss = i;
                                                break;
                                            }
                                        }
                                        sdr["异常"] = "页码" + miss + "未识别";
                                        sdr["是否匹配"] = "不能匹配";
                                    }
                                    else
                                    {
                                        sdr["是否匹配"] = "否";
                                    }


                                }
                                DtExp.Rows.Add(sdr);
                                _failStudents.Add(ss);
                            }
                            item.Complete = true;
                        }
                        else
                        {
                            item.Complete = true;
                        }
                    }
                   
                    // On the last fixed image the old record leaves the failure list, along with
                    // its exception rows marked as unable to match.
                    if (n == o.FixedImages.Count - 1)
                    {
                        lock (Locker)
                        {
                            _failStudents.Remove(o);
                            foreach (var m in DtExp.Select("扫描序号=" + o.Sequence + " and 是否匹配='不能匹配'"))
                            {
                                DtExp.Rows.Remove(m);
                            }
                        }
                        if (detecter != null)
                        {
                            detecter.Dispose();
                            detecter = null;
                        }
                        scanResult = null;
                        UtilityFunction.GCCollection();
                    }
                }
                catch (Exception x)
                {                 

                    if (detecter != null)
                    {
                        detecter.Dispose();
                        detecter = null;
                    }
                    scanResult = null;
                   
                    // Clearing the fixed images keeps this student from being re-detected again.
                    // It stays in the failure list with its old status.
                    o.FixedImages.Clear();
                    UtilityFunction.GCCollection();
                  
                    break;
                }


            }

        }
        #endregion

        #region Other Method

        /// <summary>
        /// Clears both tables and the failure list and resets ScanScore. _existInfos, _succStudents
        /// and thread tracking are left as they are.
        /// </summary>
        public void ResetService()
        {
            this.DtResult.Clear();
            this.DtExp.Clear();
           
            _failStudents.Clear();
            _scanScore.Reset();
           
            UtilityFunction.GCCollection();
        }



        /// <summary>
        /// This unhooks the scan event and drops the references. Threads that are still running are
        /// not stopped here.
        /// </summary>
        public void Dispose()
        {
            // A new delegate for the same method and target compares equal to the one subscribed,
            // so this removes the constructor's subscription.
            _scanScore.MultiScanAdded -= new EventHandler<MultiScanQTEventArgs>(this.ScanScore_MultiScanAdded);
            _scanScore = null;
            _failStudents = null;
            _threadHashList = null;
            // Each entry is set to null but the list itself is kept, so its count stays the same.
            for(var i=0;i<_threads.Count;i++)
            {
                _threads[i] = null;
            }
            UtilityFunction.GCCollection();
        }
        #endregion
    }
}
