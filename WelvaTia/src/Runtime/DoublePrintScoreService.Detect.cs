/*
 * Runs each page image of one scanned sheet through a detector, parses the detection JSON, and
 * folds the results into per-student records in _scoreStudents, which is guarded by Locker.
 * Detecter first removes earlier exception rows for the sheet's scan sequence. It then takes the
 * pages in order and sorts each one as blank or skippable, unreadable, or readable. For a readable
 * front page it finds or creates the student record by the number read from the page. Once a
 * record holds the expected page numbers, it is checked for missing answers, uploaded, and written
 * to DtResult, or sent to DtExp or DtMiss with a reason text. MissOrFailProcess starts
 * MissOrFailProcessThread on its own thread and records that thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BELRERIO.ScoringPaper.Data;
using TwLib.Froms;
using TwLib;
using BELRERIO.ScoringPaper.Data.Service;
using System.Net.Http;
using BELRERIO.ScoringPaper.Enums;
using Newtonsoft.Json;
using BELRERIO.ScoringPaper.Utility;
using System.IO;
using System.Drawing.Imaging;
using BELRERIO.ScoringPaper.Data.PaperJson;
using System.Runtime.ExceptionServices;
using WelvaTia.AnswerPaperDesigner;
namespace WelvaTia.Runtime
{
    public partial class DoublePrintScoreService : WelvaTia.V3.Service.DetectBaseService, IDisposable
    {
        /// <summary>
        /// On .NET Framework these attributes let this method's catch blocks receive
        /// corrupted-state exceptions, such as access violations, which the runtime would otherwise
        /// not hand to managed catch blocks. The method handles one sheet: it walks o.FImages and
        /// reuses loadScanedImage across pages, so the record found from the front page is the one
        /// the back pages are added to. It returns early only when a page cannot be read at all. It
        /// breaks out of the page loop when the front page alone completes a record, and after any
        /// exception in record handling.
        /// </summary>
        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        private void Detecter(ScoreStudentExt o)
        {
            // One detector serves every page of this sheet. The failure, absent, completion and
            // exception paths each dispose it and set it to null, and the null checks before the
            // later Dispose calls depend on that.
            PeldeVik.Detecter detecter = new PeldeVik.Detecter(_jsonStr);
            // Declared outside the page loop on purpose: a record set while handling page 0 is
            // still here when page 1 is handled.
            ScoreStudentExt loadScanedImage = null;
            // DtExp is shared with other threads, so every read and write of it in this method
            // happens under Locker.
            lock (Locker)
            {
                // Select returns a row array rather than a live view, so removing rows while
                // looping over it is allowed. Rows left by an earlier pass over the same scan
                // sequence are dropped, so a rescanned sheet does not keep stale exception rows.
                foreach (DataRow row in DtExp.Select("扫描序号=" + o.Sequence))
                {
                    DtExp.Rows.Remove(row);
                }
            }
            // Index 0 is treated as the front page: only that page can look up or create a student
            // record by number, and i == 1 gets the special error rule below.
            for (int i = 0; i < o.FImages.Count; i++)
            {
                // frontPage marks a page accepted without answer data, either a blank page or an
                // allowed back-page error. Such a page is marked complete and skipped.
                bool frontPage = false;
                ScanObjectQT ScanObj = new ScanObjectQT();
                string path = o.FImages[i];
                string json = "";
                bool detectSuccess = false;
                int count = 0;
                // With the limit at count >= 1 each page gets exactly one detection attempt.
                // Raising that limit turns this into a real retry loop; every failure
                // path bumps count and sleeps before the next try.
                while (!detectSuccess)
                {
                    if (count >= 1)
                    {
                        break;
                    }
                    try
                    {
                        // TK and Net call DoDetect with false as the third argument and
                        // Intelligent with true. For any other _scoreType, json stays empty, and
                        // the empty-string check below counts the attempt as a failure.
                        switch (_scoreType)
                        {
                            case ScoreType.TK:
                            case ScoreType.Net:
                                try
                                {
                                    json = detecter.DoDetect(path, dir, false, _fillRate);
                                }
                                catch (Exception)
                                {
                                    // A thrown detection error counts as a spent attempt. With the
                                    // limit at one, continue goes back to the loop test and then
                                    // leaves the loop with detectSuccess still false.
                                    count++;
                                    Thread.Sleep(100);
                                    continue;
                                }
                                break;
                            case ScoreType.Intelligent:
                                try
                                {
                                    json = detecter.DoDetect(path, dir, true, _fillRate);
                                }
                                catch (Exception)
                                {
                                    count++;
                                    Thread.Sleep(100);
                                    continue;
                                }
                                break;
                        }

                        // A result counts as unreadable when it holds either failure text, starts
                        // with "null", or is empty. Such a result uses up the attempt without
                        // being deserialized.
                        if (json.Contains("读取答题卡失败") || json.Contains("答题卡无法识别") || json.StartsWith("null") || string.IsNullOrEmpty(json))
                        {
                            count++;
                            Thread.Sleep(100);
                            continue;
                        }
                        else if (json.Contains("空白卷"))
                        {
                            frontPage = true;
                            detectSuccess = true;
                        }
                        else
                        {
                            // A page is a success if it carries a student number or reports
                            // Message "success", so a back page without a number can still succeed
                            // through the message.
                            ScanObj.ScanedJson = JsonConvert.DeserializeObject<ScanedSheetJsonQT>(json);
                            if (!string.IsNullOrEmpty(ScanObj.ScanedJson.StudentNumber) || ScanObj.ScanedJson.Message == "success")
                            {
                                detectSuccess = true;
                            }
                            else
                            {
                                // Example: with _sheetCount 4, an "error" result on the second
                                // image (i == 1) is passed over like a blank page. The same result
                                // on the first image, or when _sheetCount is 2, falls to the
                                // failure branch.
                                if (json.Contains("error") && i == 1 && _sheetCount > 2)
                                {
                                    frontPage = true;
                                    detectSuccess = true;
                                }
                                else
                                {
                                    // ScanedJson is cleared so that a result that failed the check
                                    // is not used as page data.
                                    ScanObj.ScanedJson = null;
                                    count++;
                                    Thread.Sleep(100);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        count++;
                        Thread.Sleep(500);
                    }
                }
                // Sequence is copied onto the scan object here because the repeat-record branch
                // below reads it from ScanObj rather than from o.
                ScanObj.IsScaned = true;
                ScanObj.Sequence = o.Sequence;
                //有的卷子不需要背面，所以跳过识别失败，直接过
                if (frontPage)
                {
                    // A skipped page changes no record. If it is the last image, the detector is
                    // released here, because the continue bypasses the cleanup at the end of the
                    // loop body.
                    ScanObj.Complete = true;
                    if (i == o.FImages.Count - 1 && detecter != null)
                    {
                        detecter.Dispose();
                        detecter = null;
                    }
                    continue;
                }
                //识别之后还是不成功
                if (!detectSuccess && count >= 1)
                {
                    loadScanedImage = new ScoreStudentExt();
                    loadScanedImage.Sequence = o.Sequence;
                    foreach (var item in o.FImages)
                    {
                        loadScanedImage.OriginalImages.Add(item);
                        loadScanedImage.OImages.Add(item);
                    }
                    detecter.Dispose();
                    detecter = null;
                    json = null;
                    UtilityFunction.GCCollection();
                    // Only the image of the failing page, not the whole sheet, is passed to
                    // CopyCannotDetectImgae.
                    CopyCannotDetectImgae(path);
                    string logStr = "图片无法识别：Path:" + path;
                    log.ErrorLog(logStr);
                    loadScanedImage.ScoreStatus = StudentScoreStatus.CanNotDetecter;
                    lock (Locker)
                    {
                        var row = DtExp.NewRow();
                        row["扫描序号"] = loadScanedImage.Sequence;
                        row["学生信息"] = loadScanedImage.StudentInfo;
                        row["姓名"] = loadScanedImage.StudentName;
                        // TK sheets do not fill the class and student-number columns; every row
                        // written in this method follows this rule.
                        if (_scoreType != ScoreType.TK)
                        {
                            row["班级"] = loadScanedImage.ClassNumber;
                            row["学号"] = loadScanedImage.StudentNumber;
                        }
                        row["异常"] = "第" + (i + 1) + "面图片无法识别";
                        row["是否匹配"] = "不能匹配";
                        DtExp.Rows.Add(row);
                        _failStudents.Add(loadScanedImage);
                    }
                    UtilityFunction.GCCollection();
                    return;
                }
                ScanObj.ScanedSuccess = true;

                try
                {
                    // The local isAdd is true only when the front page yielded a student number.
                    // It is distinct from the _isAdd field, which drives scoring_method.
                    bool isAdd = false;
                    if (i == 0)
                    {
                        if (!string.IsNullOrEmpty(ScanObj.ScanedJson.StudentNumber))
                        {
                            lock (Locker)
                            {
                                // Looks only for records not yet Matched, so a page from another
                                // scan with the same number joins an open record instead of
                                // starting a second one.
                                loadScanedImage = (ScoreStudentExt)_scoreStudents.FirstOrDefault(x => x.StudentInfo == ScanObj.ScanedJson.StudentNumber && !x.Matched);
                            }
                            isAdd = true;
                        }

                        // An absent mark clears the read number. If no open record was found, a
                        // new absent record with empty answer lists is built; it is not added to
                        // _scoreStudents here and continues through the general path below.
                        if (ScanObj.ScanedJson.Absent)
                        {
                            ScanObj.ScanedJson.StudentNumber = "";
                            if (loadScanedImage == null)
                            {
                                loadScanedImage = new ScoreStudentExt();
                                foreach (var item in o.FImages)
                                {
                                    loadScanedImage.OImages.Add(item);
                                }
                                loadScanedImage.IsAbsent = true;
                                loadScanedImage.Sequence = o.Sequence;
                                loadScanedImage.ScoreStatus = StudentScoreStatus.Absent;
                                if (_scoreType == ScoreType.TK)
                                {
                                    loadScanedImage.TKScoreJson = new TKScoredPaperJson();
                                    // IsAbsent was set just above, so is_lack is 1 on this path.
                                    loadScanedImage.TKScoreJson.is_lack = loadScanedImage.IsAbsent ? 1 : 0;
                                    loadScanedImage.TKScoreJson.student_id = loadScanedImage.StudentId;
                                    loadScanedImage.TKScoreJson.exam_id = Arguments.Global_Test;
                                    loadScanedImage.TKScoreJson.exam_number = loadScanedImage.StudentInfo;
                                    loadScanedImage.TKScoreJson.answer = new List<TKAnswer>();
                                }
                                else
                                {
                                    loadScanedImage.ScoreJson = new ScoredPaperJson();
                                    loadScanedImage.ScoreJson.is_lack = loadScanedImage.IsAbsent ? 1 : 0;
                                    loadScanedImage.ScoreJson.exam_paper_id = Arguments.Global_Test;
                                    loadScanedImage.ScoreJson.student_id = loadScanedImage.StudentId;
                                    loadScanedImage.ScoreJson.class_no = loadScanedImage.ClassNumber.ToString();
                                    loadScanedImage.ScoreJson.student_no = loadScanedImage.StudentNumber.ToString();
                                    // 0 when the _isAdd field is true and 1 otherwise. The same
                                    // mapping is used when a new record is built for a read
                                    // number.
                                    loadScanedImage.ScoreJson.scoring_method = _isAdd ? 0 : 1;
                                    loadScanedImage.ScoreJson.answer = new Answer();
                                    loadScanedImage.ScoreJson.answer.obj_questions = new List<Obj_Questions>();
                                    loadScanedImage.ScoreJson.answer.sub_questions = new List<Sub_Questions>();
                                    loadScanedImage.ScoreJson.answer.big_questions = new List<Big_Questions>();
                                }
                            }
                            else
                            {
                                loadScanedImage.IsAbsent = true;
                            }
                        }
                    }
                    // Reached when the front page had a number but no open record exists.
                    // ClassNumber and StudentNumber start as empty strings so the ToString calls
                    // below have values. CheckStudent runs before the score JSON copies StudentId,
                    // ClassNumber and StudentNumber, so those fields reflect the record as
                    // CheckStudent leaves it.
                    if (loadScanedImage == null && i == 0 && isAdd)
                    {
                        loadScanedImage = new ScoreStudentExt();
                        foreach (var item in o.FImages)
                        {
                            loadScanedImage.OImages.Add(item);
                        }
                        loadScanedImage.Sequence = o.Sequence;
                        if (ScanObj.ScanedJson.Absent)
                        {
                            loadScanedImage.ScoreStatus = StudentScoreStatus.Absent;
                            loadScanedImage.IsAbsent = true;
                        }
                        loadScanedImage.StudentInfo = ScanObj.ScanedJson.StudentNumber;
                        loadScanedImage.ClassNumber = "";
                        loadScanedImage.StudentNumber = "";
                        CheckStudent(loadScanedImage);
                        if (_scoreType == ScoreType.TK)
                        {
                            loadScanedImage.TKScoreJson = new TKScoredPaperJson();
                            loadScanedImage.TKScoreJson.is_lack = loadScanedImage.IsAbsent ? 1 : 0;
                            loadScanedImage.TKScoreJson.student_id = loadScanedImage.StudentId;
                            loadScanedImage.TKScoreJson.exam_id = Arguments.Global_Test;
                            loadScanedImage.TKScoreJson.exam_number = loadScanedImage.StudentInfo;
                            loadScanedImage.TKScoreJson.answer = new List<TKAnswer>();
                            // The front page's answers go into the new record's JSON and its
                            // Questions list before the record is published under the lock below.
                            GenerateMulitScoredJsonTK(ScanObj.ScanedJson, loadScanedImage.TKScoreJson, loadScanedImage.Questions);
                        }
                        else
                        {
                            loadScanedImage.ScoreJson = new ScoredPaperJson();
                            loadScanedImage.ScoreJson.is_lack = loadScanedImage.IsAbsent ? 1 : 0;
                            loadScanedImage.ScoreJson.exam_paper_id = Arguments.Global_Test;
                            loadScanedImage.ScoreJson.student_id = loadScanedImage.StudentId;
                            loadScanedImage.ScoreJson.class_no = loadScanedImage.ClassNumber.ToString();
                            loadScanedImage.ScoreJson.student_no = loadScanedImage.StudentNumber.ToString();
                            loadScanedImage.ScoreJson.scoring_method = _isAdd ? 0 : 1;
                            loadScanedImage.ScoreJson.answer = new Answer();
                            loadScanedImage.ScoreJson.answer.obj_questions = new List<Obj_Questions>();
                            loadScanedImage.ScoreJson.answer.sub_questions = new List<Sub_Questions>();
                            loadScanedImage.ScoreJson.answer.big_questions = new List<Big_Questions>();
                            if (_scoreType == ScoreType.Net)
                            {
                                GenerateMulitScoredJsonNet(ScanObj.ScanedJson, loadScanedImage.ScoreJson, loadScanedImage.Questions);
                            }
                            else
                            {
                                GenerateMulitScoredJsonIntelligent(ScanObj.ScanedJson, loadScanedImage.ScoreJson, loadScanedImage.Questions);
                            }
                        }
                        // The page number read from the sheet, not the image index, is what the
                        // completeness check after SuccessImage uses.
                        loadScanedImage.PageNos.Add(ScanObj.ScanedJson.PageNumber);
                        if (loadScanedImage.ScoreStatus == StudentScoreStatus.InfoRepeate)
                        {
                            Thread.Sleep(100);
                        }
                        lock (Locker)
                        {
                            bool flag = false;
                            // The lookup is repeated under the lock because another thread may
                            // have added an unmatched record for the same number since the front-page
                            // lookup. If so, this page is merged into that record instead of
                            // adding a second one.
                            if (!string.IsNullOrEmpty(ScanObj.ScanedJson.StudentNumber) && _scoreStudents.Any(x => x.StudentInfo == ScanObj.ScanedJson.StudentNumber && !x.Matched))
                            {
                                flag = true;
                            }
                            if (flag)
                            {
                                switch (_scoreType)
                                {
                                    // The open record found under the lock replaces the newly
                                    // built one, and this page's answers are added to that
                                    // record's TK JSON. The record built above is then dropped.
                                    case ScoreType.TK:
                                        loadScanedImage = (ScoreStudentExt)_scoreStudents.FirstOrDefault(x => x.StudentInfo == ScanObj.ScanedJson.StudentNumber && !x.Matched);
                                        GenerateMulitScoredJsonTK(ScanObj.ScanedJson, loadScanedImage.TKScoreJson, loadScanedImage.Questions);
                                        break;
                                    case ScoreType.Intelligent:
                                    case ScoreType.Net:
                                        loadScanedImage.ScoreJson.is_lack = loadScanedImage.IsAbsent ? 1 : 0;
                                        loadScanedImage = (ScoreStudentExt)_scoreStudents.FirstOrDefault(x => x.StudentInfo == ScanObj.ScanedJson.StudentNumber && !x.Matched);
                                        if (_scoreType == ScoreType.Net)
                                        {
                                            GenerateMulitScoredJsonNet(ScanObj.ScanedJson, loadScanedImage.ScoreJson, loadScanedImage.Questions);
                                        }
                                        else
                                        {
                                            GenerateMulitScoredJsonIntelligent(ScanObj.ScanedJson, loadScanedImage.ScoreJson, loadScanedImage.Questions);
                                        }
                                        break;
                                }
                                // The page number is added to whichever record ended up in
                                // loadScanedImage.
                                loadScanedImage.PageNos.Add(ScanObj.ScanedJson.PageNumber);
                            }
                            else
                            {
                                // No open record appeared meanwhile, so the new record is
                                // published for later pages and scans to find.
                                _scoreStudents.Add(loadScanedImage);
                            }
                            // The jump skips the missing-record and already-matched checks below,
                            // because the record was just built or merged.
                            goto SuccessImage;
                        }
                    }

                    // A null record here means that no record came from the front page. Either the
                    // front page had no number and was not absent, or earlier pages were passed
                    // over as blank or skippable, so no lookup ran. The sheet is reported as
                    // "学生不存在" (student does not exist) with status MissInfo, and the code still
                    // continues at SuccessImage.
                    if (loadScanedImage == null)
                    {
                        loadScanedImage = new ScoreStudentExt();
                        foreach (var item in o.FImages)
                        {
                            loadScanedImage.OImages.Add(item);
                        }
                        loadScanedImage.Sequence = o.Sequence;
                        loadScanedImage.ScoreStatus = StudentScoreStatus.MissInfo;
                        loadScanedImage.PageNos.Add(ScanObj.ScanedJson.PageNumber);
                        ScanObj.Complete = true;
                        lock (Locker)
                        {
                            var row = DtExp.NewRow();
                            row["扫描序号"] = loadScanedImage.Sequence;
                            row["学生信息"] = loadScanedImage.StudentInfo;
                            row["姓名"] = loadScanedImage.StudentName;
                            if (_scoreType != ScoreType.TK)
                            {
                                row["班级"] = loadScanedImage.ClassNumber;
                                row["学号"] = loadScanedImage.StudentNumber;
                            }
                            row["答卷页数"] = loadScanedImage.PageNos.Count.ToString();
                            row["异常"] = "学生不存在";
                            row["是否匹配"] = "否";
                            DtExp.Rows.Add(row);
                            _failStudents.Add(loadScanedImage);
                        }
                        goto SuccessImage;
                    }
                    // An open record takes this page's answers. MissInfo records are created above
                    // without any score JSON, so scoring is skipped for them and only the page
                    // number is recorded.
                    if (!loadScanedImage.Matched)
                    {
                        if (loadScanedImage.ScoreStatus != StudentScoreStatus.MissInfo)
                        {
                            switch (_scoreType)
                            {
                                case ScoreType.TK:
                                    GenerateMulitScoredJsonTK(ScanObj.ScanedJson, loadScanedImage.TKScoreJson, loadScanedImage.Questions);
                                    break;
                                case ScoreType.Intelligent:
                                    GenerateMulitScoredJsonIntelligent(ScanObj.ScanedJson, loadScanedImage.ScoreJson, loadScanedImage.Questions);
                                    break;
                                case ScoreType.Net:
                                    GenerateMulitScoredJsonNet(ScanObj.ScanedJson, loadScanedImage.ScoreJson, loadScanedImage.Questions);
                                    break;
                            }
                        }
                        loadScanedImage.PageNos.Add(ScanObj.ScanedJson.PageNumber);
                    }
                    else
                    {
                        ScoreStudent loadScanedImage2;
                        lock (Locker)
                        {
                            loadScanedImage2 = _scoreStudents.FirstOrDefault(x => x.Sequence == o.Sequence && x.ScoreStatus == StudentScoreStatus.InfoRepeate);
                        }
                        // notExits makes sure the repeat record is added to _scoreStudents only
                        // once, when it was created on this pass.
                        bool notExits = false;
                        if (loadScanedImage2 == null)
                        {
                            loadScanedImage2 = new ScoreStudentExt();
                            foreach (var item in o.FImages)
                            {
                                loadScanedImage2.OImages.Add(item);
                            }
                            loadScanedImage2.Sequence = ScanObj.Sequence;
                            loadScanedImage2.StudentInfo = ScanObj.ScanedJson.StudentNumber;
                            loadScanedImage2.ClassNumber = "";
                            loadScanedImage2.StudentNumber = "";
                            loadScanedImage2.ScoreStatus = StudentScoreStatus.InfoRepeate;
                            notExits = true;
                        }
                        loadScanedImage2.PageNos.Add(ScanObj.ScanedJson.PageNumber);
                        loadScanedImage2.ScanObjects.Add(ScanObj);

                        lock (Locker)
                        {
                            if (notExits)
                            {
                                _scoreStudents.Add(loadScanedImage2);
                            }
                        }
                        ScanObj.Complete = true;
                        if (i == o.FImages.Count - 1 && detecter != null)
                        {
                            detecter.Dispose();
                            detecter = null;
                        }
                        // continue bypasses SuccessImage, so the repeat record is not checked for
                        // completeness on this page.
                        continue;
                    }
                SuccessImage:
                    loadScanedImage.ScanObjects.Add(ScanObj);
                    if (loadScanedImage.StudentExist && loadScanedImage.PageNos.Count == _sheetCount)
                    {
                        if (_sheetCount == 1)
                        {
                            loadScanedImage.Matched = true;
                        }
                        else
                        {
                            var loadScanedImage3 = true;
                            for (int j = 1; j <= _sheetCount; j++)
                            {
                                if (!loadScanedImage.PageNos.Any(x => x == j))
                                {
                                    loadScanedImage3 = false;
                                    break;
                                }
                            }
                            loadScanedImage.Matched = loadScanedImage3;
                        }
                    }
                    else if (loadScanedImage.PageNos.Count() > _sheetCount && loadScanedImage.StudentExist)
                    {
                        loadScanedImage.Matched = false;
                    }
                    else if (loadScanedImage.PageNos.Count == _sheetCount)
                    {
                        var loadScanedImage3 = true;
                        for (int j = 1; j <= _sheetCount; j++)
                        {
                            if (!loadScanedImage.PageNos.Any(x => x == j))
                            {
                                loadScanedImage3 = false;
                                break;
                            }
                        }
                        loadScanedImage.Matched = loadScanedImage3;
                    }
                    // An absent sheet is reported as "缺考" (absent) once its last image is handled.
                    // It never reaches the upload path, and the detector is released because the
                    // loop ends here.
                    if (i == o.FImages.Count - 1 && loadScanedImage.ScoreStatus == StudentScoreStatus.Absent)
                    {
                        lock (Locker)
                        {
                            var row = DtExp.NewRow();
                            row["扫描序号"] = loadScanedImage.Sequence;
                            row["学生信息"] = loadScanedImage.StudentInfo;
                            row["姓名"] = loadScanedImage.StudentName;
                            if (_scoreType != ScoreType.TK)
                            {
                                row["班级"] = loadScanedImage.ClassNumber;
                                row["学号"] = loadScanedImage.StudentNumber;
                            }
                            row["答卷页数"] = loadScanedImage.PageNos.Count.ToString();
                            row["异常"] = "缺考";
                            row["是否匹配"] = "否";
                            DtExp.Rows.Add(row);
                            _failStudents.Add(loadScanedImage);
                        }
                        ScanObj.Complete = true;
                        if (detecter != null)
                        {
                            detecter.Dispose();
                            detecter = null;
                        }
                        json = null;
                        UtilityFunction.GCCollection();
                        continue;
                    }
                    // A Matched record whose student is not known becomes a "学生重复" (student
                    // repeated) row when it carries InfoRepeate. Otherwise its status becomes
                    // NotExist and it is reported as "学生不存在". Both cases skip upload.
                    if (loadScanedImage.Matched)
                    {
                        if (!loadScanedImage.StudentExist)
                        {
                            if (loadScanedImage.ScoreStatus == StudentScoreStatus.InfoRepeate)
                            {
                                lock (Locker)
                                {
                                    var row = DtExp.NewRow();
                                    row["扫描序号"] = loadScanedImage.Sequence;
                                    row["学生信息"] = loadScanedImage.StudentInfo;
                                    row["姓名"] = loadScanedImage.StudentName;
                                    if (_scoreType != ScoreType.TK)
                                    {
                                        row["班级"] = loadScanedImage.ClassNumber;
                                        row["学号"] = loadScanedImage.StudentNumber;
                                    }
                                    row["答卷页数"] = loadScanedImage.PageNos.Count.ToString();
                                    row["异常"] = "学生重复";
                                    row["是否匹配"] = "否";
                                    DtExp.Rows.Add(row);
                                    _failStudents.Add(loadScanedImage);
                                }
                                goto ImageComplete;
                            }
                            loadScanedImage.ScoreStatus = StudentScoreStatus.NotExist;
                            lock (Locker)
                            {
                                var row = DtExp.NewRow();
                                row["扫描序号"] = loadScanedImage.Sequence;
                                row["学生信息"] = loadScanedImage.StudentInfo;
                                row["姓名"] = loadScanedImage.StudentName;
                                if (_scoreType != ScoreType.TK)
                                {
                                    row["班级"] = loadScanedImage.ClassNumber;
                                    row["学号"] = loadScanedImage.StudentNumber;
                                }
                                row["答卷页数"] = loadScanedImage.PageNos.Count.ToString();
                                row["异常"] = "学生不存在";
                                row["是否匹配"] = "否";
                                DtExp.Rows.Add(row);
                                _failStudents.Add(loadScanedImage);
                            }
                            goto ImageComplete;
                        }

                        // Records that CheckIsScanMiss flags go to DtMiss and _missStudents
                        // instead of being uploaded.
                        if (CheckIsScanMiss(loadScanedImage))
                        {
                            lock (Locker)
                            {
                                var row = DtMiss.NewRow();
                                row["扫描序号"] = loadScanedImage.Sequence;
                                row["学生信息"] = loadScanedImage.StudentInfo;
                                row["姓名"] = loadScanedImage.StudentName;
                                if (_scoreType != ScoreType.TK)
                                {
                                    row["班级"] = loadScanedImage.ClassNumber;
                                    row["学号"] = loadScanedImage.StudentNumber;
                                }
                                //题目必须按照题号的大小进行排序，否则题目列的列名，可能出现排序不正确的情况，
                                //最后导致题目信息重排。
                                loadScanedImage.Questions = loadScanedImage.Questions.OrderBy(x => x.SystemNo).ToList();
                                foreach (var item in loadScanedImage.Questions)
                                {
                                    try
                                    {
                                        // The DataRow indexer throws for a column name the table
                                        // lacks, and the empty catch skips that question. The cell
                                        // shows the answer text when there is one, otherwise the
                                        // score.
                                        row["No." + item.SystemNo] =
                                            !string.IsNullOrEmpty(item.Answer)
                                            ? item.Answer
                                            : item.Score;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                DtMiss.Rows.Add(row);
                                _missStudents.Add(loadScanedImage);
                            }
                            goto ImageComplete;
                        }

                        // 数据要上传
                        DoUploadScore(loadScanedImage);

                        if (loadScanedImage.ScoreStatus == StudentScoreStatus.Uploaded)
                        {
                            lock (Locker)
                            {
                                var row = DtResult.NewRow();
                                row["扫描序号"] = loadScanedImage.Sequence;
                                row["学生信息"] = loadScanedImage.StudentInfo;
                                row["姓名"] = loadScanedImage.StudentName;
                                if (_scoreType != ScoreType.TK)
                                {
                                    row["班级"] = loadScanedImage.ClassNumber;
                                    row["学号"] = loadScanedImage.StudentNumber;
                                }
                                // With no Questions list, the answers are taken from the score
                                // JSON instead: the TK answer list, or the objective-question list
                                // for Net and Intelligent.
                                if (loadScanedImage.Questions.Count == 0)
                                {
                                    try
                                    {
                                        switch (_scoreType)
                                        {
                                            case ScoreType.TK:
                                                foreach (var item in loadScanedImage.TKScoreJson.answer)
                                                {
                                                    try
                                                    {
                                                        row["No." + item.number] = item.answer;
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                }
                                                break;
                                            case ScoreType.Intelligent:
                                            case ScoreType.Net:
                                                foreach (var item in loadScanedImage.ScoreJson.answer.obj_questions)
                                                {
                                                    try
                                                    {
                                                        row["No." + item.number] = item.answer;
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                }
                                                break;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                else
                                {
                                    foreach (var item in loadScanedImage.Questions)
                                    {
                                        try
                                        {
                                            row["No." + item.SystemNo] =
                                                !string.IsNullOrEmpty(item.Answer)
                                                ? item.Answer
                                                : item.Score;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                                DtResult.Rows.Add(row);
                            }
                        }
                        else
                        {
                            if (loadScanedImage.ScoreStatus == StudentScoreStatus.ImageFial)
                            {
                                lock (Locker)
                                {
                                    var row = DtExp.NewRow();
                                    row["扫描序号"] = loadScanedImage.Sequence;
                                    row["学生信息"] = loadScanedImage.StudentInfo;
                                    row["姓名"] = loadScanedImage.StudentName;
                                    if (_scoreType != ScoreType.TK)
                                    {
                                        row["班级"] = loadScanedImage.ClassNumber;
                                        row["学号"] = loadScanedImage.StudentNumber;
                                    }
                                    row["答卷页数"] = loadScanedImage.PageNos.Count.ToString();
                                    row["异常"] = "图片上传失败";
                                    row["是否匹配"] = "是";
                                    DtExp.Rows.Add(row);
                                    _failStudents.Add(loadScanedImage);
                                }
                            }
                            if (loadScanedImage.ScoreStatus == StudentScoreStatus.ScoreFial)
                            {
                                lock (Locker)
                                {
                                    var row = DtExp.NewRow();
                                    row["扫描序号"] = loadScanedImage.Sequence;
                                    row["学生信息"] = loadScanedImage.StudentInfo;
                                    row["姓名"] = loadScanedImage.StudentName;
                                    if (_scoreType != ScoreType.TK)
                                    {
                                        row["班级"] = loadScanedImage.ClassNumber;
                                        row["学号"] = loadScanedImage.StudentNumber;
                                    }
                                    row["答卷页数"] = loadScanedImage.PageNos.Count.ToString();
                                    row["异常"] = "分数上传失败";
                                    row["是否匹配"] = "是";
                                    DtExp.Rows.Add(row);
                                    _failStudents.Add(loadScanedImage);
                                }
                            }
                        }
                    // Every completed record leaves _scoreStudents here, so later lookups by
                    // number no longer find it. Uploaded records also give up their scan objects.
                    // Failed and missing records stay referenced from _failStudents or
                    // _missStudents.
                    ImageComplete:
                        ScanObj.Complete = true;
                        lock (Locker)
                        {
                            try
                            {
                                _scoreStudents.Remove(loadScanedImage);
                            }
                            catch (Exception)
                            {
                            }
                            if (loadScanedImage.ScoreStatus == StudentScoreStatus.Uploaded)
                            {
                                loadScanedImage.ScanObjects = null;
                                loadScanedImage = null;
                            }
                        }
                        // When the front page alone completes a record, the page loop stops.
                        // Example: with _sheetCount 1 and two images, the second image is never
                        // detected.
                        if (i == 0)
                        {
                            if (detecter != null)
                            {
                                detecter.Dispose();
                                detecter = null;
                            }
                            json = null;
                            UtilityFunction.GCCollection();
                            break;
                        }
                    }
                    // Reached by pages whose record is still waiting for more pages, and by
                    // completed records on pages after the first. Cleanup runs only on the last
                    // image, since later pages still need the detector.
                    ScanObj.Complete = true;
                    if (i == o.FImages.Count - 1)
                    {
                        if (detecter != null)
                        {
                            detecter.Dispose();
                            detecter = null;
                        }
                        json = null;
                        UtilityFunction.GCCollection();
                    }
                }
                catch (Exception)
                {
                    // A record-handling exception with no record in hand is reported once per scan
                    // sequence as "图片识别错误" (image recognition error) with status OthreError. The
                    // check against _failStudents keeps a second row from being added for the same
                    // sheet.
                    if (loadScanedImage == null)
                    {
                        if (!_failStudents.Any(x => x.Sequence == o.Sequence))
                        {
                            loadScanedImage = new ScoreStudentExt();
                            loadScanedImage.Sequence = o.Sequence;
                            foreach (var item in o.FImages)
                            {
                                loadScanedImage.OriginalImages.Add(item);
                                loadScanedImage.OImages.Add(item);
                            }
                            loadScanedImage.ScoreStatus = StudentScoreStatus.OthreError;
                            lock (Locker)
                            {
                                var row = DtExp.NewRow();
                                row["扫描序号"] = loadScanedImage.Sequence;
                                row["学生信息"] = loadScanedImage.StudentInfo;
                                row["姓名"] = loadScanedImage.StudentName;
                                if (_scoreType != ScoreType.TK)
                                {
                                    row["班级"] = loadScanedImage.ClassNumber;
                                    row["学号"] = loadScanedImage.StudentNumber;
                                }
                                row["答卷页数"] = loadScanedImage.PageNos.Count.ToString();
                                row["异常"] = "图片识别错误";
                                row["是否匹配"] = "否";
                                DtExp.Rows.Add(row);
                                _failStudents.Add(loadScanedImage);
                            }
                        }
                    }
                    // The detector is disposed on every error, and the sheet's remaining pages
                    // are not read.
                    if (detecter != null)
                    {
                        detecter.Dispose();
                        detecter = null;
                    }
                    json = null;
                    UtilityFunction.GCCollection();
                    break;
                }
            }
        }

        /// <summary>
        /// Clears MissOrFailProcessComplete before starting MissOrFailProcessThread on a new
        /// thread, then returns without waiting. The thread's hash code is added to
        /// _threadHashList.
        /// </summary>
        public void MissOrFailProcess()
        {
            MissOrFailProcessComplete = false;
            Thread scoreThread = new Thread(MissOrFailProcessThread);
            scoreThread.Start();
            _threadHashList.Add(scoreThread.GetHashCode());
        }
    }
}
