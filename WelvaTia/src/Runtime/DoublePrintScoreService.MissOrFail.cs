/*
 * Runs the follow-up pass over students whose scoring went wrong, and records each outcome in the
 * shared result, exception and missing tables. MissOrFailProcessThread first retries the uploads
 * of missing students. It then merges and re-checks failed students, re-uploads those whose pages
 * are complete, and sends rotated or fixed sheets back to detection. Last, it turns each scored
 * student that is not yet in the fail list into a new exception entry. CheckStudent looks up a
 * sheet's exam number in the local SQLite student tables and fills in ids, names and class data.
 * Writes to the DataTables and to _existInfos are made under Locker.
 */
using BELRERIO.ScoringPaper.Data;
using BELRERIO.ScoringPaper.Data.PaperJson;
using BELRERIO.ScoringPaper.Enums;
using BELRERIO.ScoringPaper.Utility;
using WelvaTia.AnswerPaperDesigner;
using WelvaTia.Heplers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Drawing.Imaging;
using System.Data;

namespace WelvaTia.Runtime
{
    public partial class DoublePrintScoreService : WelvaTia.V3.Service.DetectBaseService, IDisposable
    {
        /// <summary>
        /// Reconciles _missStudents, _failStudents and _scoreStudents into a new _failStudents list
        /// and updates DtResult, DtExp and DtMiss to match. The two attributes let the catch blocks
        /// below handle corrupted-state exceptions under .NET Framework, which would otherwise pass
        /// them by.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        private void MissOrFailProcessThread()
        {
            // ls is reused. It first holds upload failures and merge targets, and after being
            // cleared it collects the students that stay failed and becomes the new fail list.
            List<ScoreStudentExt> ls = new List<ScoreStudentExt>();

            // ls2 holds upside-down or rotated sheets, which are sent back to Detecter once the
            // fail list is rebuilt.
            List<ScoreStudentExt> ls2 = new List<ScoreStudentExt>();

            // When IgnoreMiss is set, missing students are neither retried nor cleared, so
            // _missStudents keeps them.
            if (!IgnoreMiss)
            {
                for (int i = 0; i < _missStudents.Count; i++)
                {
                    ScoreStudentExt ss = _missStudents[i];
                    // DoUploadScore sets ScoreStatus, and the branches below read it. A status
                    // other than Uploaded, ImageFial or ScoreFial makes no table change and is not
                    // kept in ls, so that student is gone after the Clear below.
                    DoUploadScore(ss);
                    if (ss.ScoreStatus == StudentScoreStatus.Uploaded)
                    {
                        lock (Locker)
                        {
                            // Each result row takes the scan sequence, student info and name, plus
                            // class and student number except for TK, then one No.<SystemNo>
                            // column per question.
                            DataRow dr = DtResult.NewRow();
                            dr["扫描序号"] = ss.Sequence;
                            dr["学生信息"] = ss.StudentInfo;
                            dr["姓名"] = ss.StudentName;
                            if (_scoreType !=  ScoreType.TK){
                                dr["班级"] = ss.ClassNumber;
                                dr["学号"] = ss.StudentNumber;
                            }
                           
                            foreach (ScanedQuestionDetail q in ss.Questions)
                            {
                                try
                                {
                                    // The answer text is written when present, otherwise the
                                    // score. A question whose column is absent from DtResult
                                    // throws, and the empty catch skips it.
                                    dr[string.Format("No.{0}", q.SystemNo)] = !string.IsNullOrEmpty(q.Answer) ? q.Answer : q.Score;
                                }
                                catch (Exception) { }
                            }
                            DtResult.Rows.Add(dr);
                            // Select returns an array, so removing rows inside the loop does not
                            // disturb the enumeration; every missing-table row for this sequence
                            // goes once the upload succeeds.
                            foreach (DataRow dr2 in DtMiss.Select("扫描序号="+ss.Sequence))
                            {
                                DtMiss.Rows.Remove(dr2);
                            }
                            
                        }
                        // Dropping the scan objects lets the images be collected; ss = null only
                        // clears the local variable.
                        ss.ScanObjects = null;
                        ss = null;
                    }
                    else if (ss.ScoreStatus == StudentScoreStatus.ImageFial)
                    {
                        lock (Locker)
                        {
                            // An image upload failure becomes an exception row marked as matched
                            // (是) with its page count. The student moves into ls, so the fail pass
                            // below retries it.
                            DataRow dr = DtExp.NewRow();
                            dr["扫描序号"] = ss.Sequence;
                            dr["学生信息"] = ss.StudentInfo;
                            dr["姓名"] = ss.StudentName;
                            if (_scoreType != ScoreType.TK)
                            {
                                dr["班级"] = ss.ClassNumber;
                                dr["学号"] = ss.StudentNumber;
                            }
                            dr["答卷页数"] = ss.PageNos.Count;
                            dr["异常"] = "图片上传失败";
                            dr["是否匹配"] = "是";
                            DtExp.Rows.Add(dr);
                            ls.Add(ss);
                            foreach (DataRow dr2 in DtMiss.Select("扫描序号=" + ss.Sequence))
                            {
                                DtMiss.Rows.Remove(dr2);
                            }
                        }
                    }
                    else if (ss.ScoreStatus == StudentScoreStatus.ScoreFial)
                    {
                        lock (Locker)
                        {
                            // Same as the image failure above, but with the score-upload failure
                            // text.
                            DataRow dr = DtExp.NewRow();
                            dr["扫描序号"] = ss.Sequence;
                            dr["学生信息"] = ss.StudentInfo;
                            dr["姓名"] = ss.StudentName;
                            if (_scoreType != ScoreType.TK)
                            {
                                dr["班级"] = ss.ClassNumber;
                                dr["学号"] = ss.StudentNumber;
                            }
                            dr["答卷页数"] = ss.PageNos.Count;
                            dr["异常"] = "分数上传失败";
                            dr["是否匹配"] = "是";
                            DtExp.Rows.Add(dr);
                            ls.Add(ss);
                            foreach (DataRow dr2 in DtMiss.Select("扫描序号=" + ss.Sequence))
                            {
                                DtMiss.Rows.Remove(dr2);
                            }
                        }
                    }
                } 
                _missStudents.Clear();
            }
            // Each failed student goes one of three ways. Rotated sheets go to ls2. A sheet whose
            // positive DBStudentId matches a missing-info, missing-page or absent student already
            // in ls is merged into that student. Anything else is appended to ls. Example: two
            // MissPaper sheets with DBStudentId 42; the first is appended, the second is merged
            // into it, giving PageNos {1,2}.
            foreach (ScoreStudentExt ss in _failStudents)
            {
                if (ss.ScoreStatus == StudentScoreStatus.UpsideDown || ss.ScoreStatus== StudentScoreStatus.ImageRotation)
                {
                    ls2.Add(ss);
                }
                else if (ls.Any(x => x.DBStudentId > 0 && x.DBStudentId == ss.DBStudentId && (x.ScoreStatus == StudentScoreStatus.MissInfo || x.ScoreStatus == StudentScoreStatus.MissPaper || x.ScoreStatus == StudentScoreStatus.Absent)))
                {
                    // First uses the same id and status test as Any, so the pages go to the first
                    // missing or absent student with this DBStudentId.
                    ScoreStudentExt ss2 = ls.First(x => x.DBStudentId > 0 && x.DBStudentId == ss.DBStudentId && (x.ScoreStatus == StudentScoreStatus.MissInfo || x.ScoreStatus == StudentScoreStatus.MissPaper || x.ScoreStatus == StudentScoreStatus.Absent));
                    // The merged student gains the other sheet's pages and scan objects. The other
                    // sheet is not added to ls, so it leaves the fail list.
                    ss2.PageNos.AddRange(ss.PageNos);
                    ss2.ScanObjects.AddRange(ss.ScanObjects);
                    // Absence only goes from false to true: once either sheet marks the student
                    // absent, the merged student stays absent.
                    if(ss2.IsAbsent == false)
                    {
                        ss2.IsAbsent = ss.IsAbsent;
                    }
                }
                else
                {
                    ls.Add(ss);
                }
            }
            // _failStudents keeps its list object and is refilled from ls, so ls can be cleared
            // and reused for the second pass.
            _failStudents.Clear();
            foreach (ScoreStudentExt ss in ls)
            {
                _failStudents.Add(ss);
            }
            ls.Clear();

            // Every student that should stay failed is added to ls. A student that reaches no
            // ls.Add drops out of the fail list, for example one that uploads, or one whose pages
            // do not cover 1 to _sheetCount.
            for (int j = 0; j < _failStudents.Count; j++)
            {
               
                    ScoreStudentExt ss = _failStudents[j];
                    // Sheets that could not be detected or hit another error are kept as they are,
                    // with no upload attempt.
                    if (ss.ScoreStatus == StudentScoreStatus.CanNotDetecter || ss.ScoreStatus == StudentScoreStatus.OthreError)
                    {
                        ls.Add(ss);
                    }
                    else
                    {
                        // A TK student needs both student info and a database id before it can be
                        // uploaded; other types need only the id. Without them the student stays
                        // failed.
                        if(_scoreType == ScoreType.TK) 
                        {
                            if(string.IsNullOrEmpty(ss.StudentInfo) || ss.DBStudentId == 0)
                            {
                                ls.Add(ss);
                                continue;
                            }
                           
                        }
                        else
                        {
                            if(ss.DBStudentId == 0)
                            {
                                ls.Add(ss);
                                continue;
                            }
                            
                        }
                       
                        
                        // A student with some pages, but not exactly _sheetCount of them, cannot
                        // be uploaded, so it is split back into its sheets. Example with
                        // _sheetCount 2: PageNos {1} is split, while {1,2} and {} go on to the
                        // complete-paper branch.
                        if (ss.PageNos.Count() != _sheetCount && ss.PageNos.Count() != 0)
                        {
                            foreach (ScanObjectQT so in ss.ScanObjects)
                            {
                                // A sheet whose own sequence has no fail entry, such as one merged
                                // in earlier, gets a fresh one-page student. It is built from the
                                // scanned student number and page number, and its class and
                                // student number are left empty.
                                if(!_failStudents.Any(x => x.Sequence == so.Sequence))
                                {
                                    ScoreStudentExt ssnew = new ScoreStudentExt();
                                    ssnew.Sequence = so.Sequence;
                                    ssnew.ScanObjects.Add(so);
                                    ssnew.StudentInfo = so.ScanedJson.StudentNumber;
                                    ssnew.ClassNumber = "";
                                    ssnew.StudentNumber = "";
                                    ssnew.StudentName = ss.StudentName;
                                    ssnew.PageNos.Add(so.ScanedJson.PageNumber);
                                    ls.Add(ssnew);
                                }
                                else if (!ls.Any(x => x.Sequence == ss.Sequence && x.StudentInfo == ss.StudentInfo && x.PageNos.Count == ss.PageNos.Count))  
                                {
                                    ls.Add(ss);
                                }
                               
                            }
                            continue;
                        }
                        else
                        {
                            // With zero pages the page check is skipped and the student counts as
                            // complete. The JSON is rebuilt only if scan objects exist.
                            Boolean allPageChecked = true;
                            if (ss.PageNos.Count() != 0)
                            {
                                // Every page number from 1 to _sheetCount must occur. Example with
                                // _sheetCount 2: PageNos {1,1} has the right count but lacks page
                                // 2, so allPageChecked turns false and the student is not added to
                                // ls.
                                for (int i = 1; i <= _sheetCount; i++)
                                {
                                    if (ss.PageNos.Any(x => x == i) == false)
                                    {
                                        allPageChecked = false;
                                        break;
                                    }
                                }
                            }

                            if (allPageChecked)
                            {
                                //所有页码都检测到对应此学生页码
                                if (ss.ScanObjects.Count() > 0)
                                {
                                    // Sorting by page number feeds the sheets to the generators
                                    // below in page order.
                                    ss.ScanObjects = ss.ScanObjects.OrderBy(x => x.ScanedJson.PageNumber).ToList();

                                    if (_scoreType == ScoreType.TK)
                                    {
                                        // A student with status InfoRepeateUpload keeps its
                                        // existing TK JSON; only the exam id and exam number are
                                        // refreshed.
                                        if(ss.ScoreStatus == StudentScoreStatus.InfoRepeateUpload)
                                        {
                                            ss.TKScoreJson.exam_id = Arguments.Global_Test;
                                            ss.TKScoreJson.exam_number = ss.StudentInfo;
                                        }
                                        else
                                        {
                                            // Otherwise the TK JSON is rebuilt from scratch, with
                                            // is_lack 1 for an absent student. Each sheet is
                                            // passed to GenerateMulitScoredJsonTK with the same
                                            // JSON and question list.
                                            ss.TKScoreJson = new TKScoredPaperJson();
                                            ss.TKScoreJson.is_lack = ss.IsAbsent ? 1 : 0;
                                            ss.TKScoreJson.exam_id = Arguments.Global_Test;
                                            ss.TKScoreJson.exam_number = ss.StudentInfo;
                                            ss.TKScoreJson.answer = new List<TKAnswer>();
                                            foreach (ScanObjectQT so in ss.ScanObjects)
                                            {
                                                GenerateMulitScoredJsonTK(so.ScanedJson, ss.TKScoreJson, ss.Questions);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The same applies for non-TK: InfoRepeateUpload keeps the
                                        // JSON and only refreshes student_id and exam_paper_id.
                                        if (ss.ScoreStatus == StudentScoreStatus.InfoRepeateUpload)
                                        {
                                            ss.ScoreJson.student_id = ss.StudentId;
                                            ss.ScoreJson.exam_paper_id = Arguments.Global_Test;
                                        }
                                        else
                                        {
                                            // A rebuilt non-TK JSON starts with empty objective,
                                            // subjective and big-question lists. scoring_method is
                                            // 0 when _isAdd is set and 1 otherwise. Net papers use
                                            // the Net generator, and every other non-TK type uses
                                            // the Intelligent one.
                                            ss.ScoreJson = new ScoredPaperJson();
                                            ss.ScoreJson.is_lack = ss.IsAbsent ? 1 : 0;
                                            ss.ScoreJson.exam_paper_id = Arguments.Global_Test;
                                            ss.ScoreJson.student_id = ss.StudentId;
                                            ss.ScoreJson.class_no = ss.ClassNumber.ToString();
                                            ss.ScoreJson.student_no = ss.StudentNumber.ToString();
                                            ss.ScoreJson.scoring_method = _isAdd ? 0 : 1;
                                            ss.ScoreJson.answer = new Answer();
                                            ss.ScoreJson.answer.obj_questions = new List<Obj_Questions>();
                                            ss.ScoreJson.answer.sub_questions = new List<Sub_Questions>();
                                            ss.ScoreJson.answer.big_questions = new List<Big_Questions>();
                                            foreach (ScanObjectQT so in ss.ScanObjects)
                                            {
                                                if (_scoreType == ScoreType.Net)
                                                    GenerateMulitScoredJsonNet(so.ScanedJson, ss.ScoreJson, ss.Questions);
                                                else
                                                    GenerateMulitScoredJsonIntelligent(so.ScanedJson, ss.ScoreJson, ss.Questions);
                                            }
                                        }
                                    }

                                   
                                }

                                // DoUploadScore runs even when no scan objects exist, and its
                                // outcome again decides whether the student lands in DtResult or
                                // stays failed.
                                DoUploadScore(ss);
                                
                                if (ss.ScoreStatus == StudentScoreStatus.Uploaded)
                                {
                                    lock (Locker)
                                    {
                                        DataRow dr = DtResult.NewRow();
                                        dr["扫描序号"] = ss.Sequence;
                                        dr["学生信息"] = ss.StudentInfo;
                                        dr["姓名"] = ss.StudentName;
                                        if (_scoreType != ScoreType.TK)
                                        {
                                            dr["班级"] = ss.ClassNumber;
                                            dr["学号"] = ss.StudentNumber;
                                        }
                                        // With no question details, the answer columns come from
                                        // the uploaded JSON instead: TK answers by number, and
                                        // otherwise only the objective questions.
                                        if (ss.Questions.Count == 0)
                                        {
                                            if(_scoreType == ScoreType.TK)
                                            {
                                                // The outer try covers a null JSON or answer list,
                                                // and the inner one covers a number with no matching
                                                // column. Either way the row is still added, without
                                                // those cells.
                                                try
                                                {
                                                    foreach (TKAnswer a in ss.TKScoreJson.answer)
                                                    {
                                                        try
                                                        {
                                                            dr[string.Format("No.{0}", a.number)] = a.answer;
                                                        }
                                                        catch (Exception) { }
                                                    }
                                                }
                                                catch (Exception) { 
                                                }
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    foreach (Obj_Questions q in ss.ScoreJson.answer.obj_questions)
                                                    {
                                                        try
                                                        {
                                                            dr[string.Format("No.{0}", q.number)] = q.answer;
                                                        }
                                                        catch (Exception) { }
                                                    }
                                                }
                                                catch (Exception) { 
                                                }
                                            }
                                            
                                        }
                                        else
                                        {
                                            foreach (ScanedQuestionDetail q in ss.Questions)
                                            {
                                                try
                                                {
                                                    dr[string.Format("No.{0}", q.SystemNo)] = !string.IsNullOrEmpty(q.Answer) ? q.Answer : q.Score;
                                                }
                                                catch (Exception) { }
                                               
                                            }
                                        }
                                       
                                        DtResult.Rows.Add(dr);
                                        // A student without scan objects clears exception rows by
                                        // its own sequence. A merged student clears the rows of
                                        // every sheet it holds, since each sheet had its own
                                        // exception row.
                                        if(ss.ScanObjects.Count == 0)
                                        {
                                            foreach (DataRow dr2 in DtExp.Select("扫描序号 =" + ss.Sequence))
                                            {
                                                DtExp.Rows.Remove(dr2);
                                            }
                                        }
                                        else
                                        {
                                            foreach(ScanObjectQT qt in ss.ScanObjects)
                                            {
                                                foreach (DataRow dr2 in DtExp.Select("扫描序号 =" + qt.Sequence))
                                                {
                                                    DtExp.Rows.Remove(dr2);
                                                }
                                            }
                                        }
                                       
                                        
                                    }
                                    ss.ScanObjects = null;
                                    ss = null;
                                }
                                else
                                {
                                    // A failed re-upload is handled specially only when the
                                    // exception row for this sequence already holds the page-count
                                    // error text. That row is read outside Locker.
                                    if((ss.ScoreStatus == StudentScoreStatus.ScoreFial || ss.ScoreStatus == StudentScoreStatus.ImageFial) && DtExp.Select("扫描序号 =" + ss.Sequence)[0]["异常"].ToString().Contains("页数错误"))
                                    {
                                       // In this branch the page count is either _sheetCount or
                                       // zero, so only a zero-page student reaches continue, which
                                       // drops it from the fail list.
                                       if(ss.PageNos.Count() != _sheetCount)
                                       {
                                           continue;
                                       }
                                       else
                                       {
                                            lock (Locker)
                                            {
                                                // The per-sheet page-count error rows are replaced
                                                // by one score-upload failure row under the
                                                // student's own sequence, and the student stays
                                                // failed.
                                                foreach (ScanObjectQT qt in ss.ScanObjects)
                                                {
                                                    foreach (DataRow dr2 in DtExp.Select("扫描序号 =" + qt.Sequence))
                                                    {
                                                        DtExp.Rows.Remove(dr2);
                                                    }
                                                }
                                                DataRow dr = DtExp.NewRow();
                                                dr["扫描序号"] = ss.Sequence;
                                                dr["学生信息"] = ss.StudentInfo;
                                                dr["姓名"] = ss.StudentName;
                                                if (_scoreType != ScoreType.TK)
                                                {
                                                    dr["班级"] = ss.ClassNumber;
                                                    dr["学号"] = ss.StudentNumber;
                                                }
                                                dr["答卷页数"] = ss.PageNos.Count;
                                                dr["异常"] = "分数上传失败";
                                                dr["是否匹配"] = "是";
                                                DtExp.Rows.Add(dr);
                                                ls.Add(ss);
                                            }
                                       }
                                    }
                                    else
                                    {
                                        // Any other failure keeps the student in ls, with its
                                        // exception rows unchanged.
                                        ls.Add(ss);
                                    }

                                }
                            }
                        }
                    }
                
            }
            
            // Clearing before the swap empties the old list object. From here on _failStudents and
            // ls are the same list.
            _failStudents.Clear();
            _failStudents = ls;
            // Students holding FixedImages are detected again with ReDetecter, and the rotated
            // sheets set aside in ls2 go through Detecter.
            List<ScoreStudentExt> ssFixedImage = _failStudents.Where(x => x.FixedImages.Count > 0).ToList();
            if (ssFixedImage.Count > 0)
            {
                foreach(ScoreStudentExt ssext in ssFixedImage)
                {
                    ReDetecter(ssext);
                }
            }
            if (ls2.Count > 0)
            {
                foreach(ScoreStudentExt ssext in ls2)
                {
                    Detecter(ssext);
                }
            }

            // Each entry of _scoreStudents whose ScanObjects is set and whose sequence has no fail
            // entry becomes a new exception row and fail student. The list is cleared afterwards.
            foreach(ScoreStudent ss in _scoreStudents)
            {
                if(ss.ScanObjects != null && !_failStudents.Any(x => x.Sequence == ss.Sequence))
                {
                    ScoreStudentExt ssnew = new ScoreStudentExt();
                    ssnew.Sequence = ss.Sequence;
                    foreach (ScanObjectQT so in ss.ScanObjects)
                    {
                        ssnew.ScanObjects.Add(so);
                        ssnew.PageNos.Add(so.ScanedJson.PageNumber);
                    }
                    // A repeated-info student stays InfoRepeate only when CheckStudentIsupload
                    // returns true. Otherwise, like any status other than Absent, it is marked
                    // MissPaper.
                    if (ss.ScoreStatus == StudentScoreStatus.InfoRepeate)
                    {
                        if (CheckStudentIsupload(ss))
                        {
                            ssnew.ScoreStatus = StudentScoreStatus.InfoRepeate;
                        }
                        else
                        {
                            ssnew.ScoreStatus = StudentScoreStatus.MissPaper;
                        }
                    }
                    else if (ss.ScoreStatus == StudentScoreStatus.Absent)
                    {
                        ssnew.ScoreStatus = StudentScoreStatus.Absent;
                    }
                    else
                    {
                        ssnew.ScoreStatus = StudentScoreStatus.MissPaper;
                    }
                    // The student info comes from the first sheet's scanned student number, and
                    // class and student number are left empty, as for the split sheets above.
                    ssnew.StudentInfo = ssnew.ScanObjects[0].ScanedJson.StudentNumber;
                    ssnew.ClassNumber = "";
                    ssnew.StudentNumber = "";
                    ssnew.StudentName = ss.StudentName;
                    lock (Locker)
                    {
                        DataRow dr = DtExp.NewRow();
                        dr["扫描序号"] = ssnew.Sequence;
                        dr["学生信息"] = ssnew.StudentInfo;
                        dr["姓名"] = ssnew.StudentName;
                        if (_scoreType != ScoreType.TK)
                        {
                            dr["班级"] = ssnew.ClassNumber;
                            dr["学号"] = ssnew.StudentNumber;
                        }
                        dr["答卷页数"] = ssnew.PageNos.Count;
                        if(ssnew.ScoreStatus == StudentScoreStatus.InfoRepeate)
                        {
                            dr["异常"] = "学生重复";
                        }
                        // Absent and missing-page students get their own text; any other status
                        // gets the page-count text.
                        else if (ssnew.ScoreStatus == StudentScoreStatus.Absent)
                        {
                            dr["异常"] = "缺考";
                        }else if(ssnew.ScoreStatus == StudentScoreStatus.MissPaper)
                        {
                            dr["异常"] = "缺页或页码识别错误(" + ssnew.PageNos.Count + "页)";
                        }
                        else
                        {
                            dr["异常"] = "答卷(" + ssnew.PageNos.Count + "页)";
                        }
                        // These rows are marked unmatched (否); a page number 0 among the sheets
                        // marks them as unmatchable instead.
                        dr["是否匹配"] = "否";
                        if (ssnew.PageNos.Contains(0))
                        {
                            dr["是否匹配"] = "不能匹配";
                            // With the wrong number of sheets, the text only says the page number
                            // was not recognised. With the right number, it names the first page
                            // from 1 to _sheetCount that is missing. Example with _sheetCount 3:
                            // PageNos {1,0,3} gives page 2. Because one of the sheets is 0, at
                            // most _sheetCount − 1 pages are present, so errNo is always set.
                            if (ssnew.PageNos.Count != _sheetCount)
                            {
                                dr["异常"] = "页码未识别";
                            }
                            else
                            {
                                int errNo = 0;
                                for (int i = 1; i <= _sheetCount; i++)
                                {
                                    if (!ssnew.PageNos.Contains(i))
                                    {
                                        errNo = i;
                                        break;
                                    }
                                }
                                dr["异常"] = "页码" + errNo + "未识别";
                            }

                        }
                        DtExp.Rows.Add(dr);
                        _failStudents.Add(ssnew);
                    }
                }
            }
            // Every scored student is now either uploaded or in the fail list, so the list is
            // emptied for the next run.
            _scoreStudents.Clear();

            lock (Locker)
            {
                // The thread drops its own hash code from _threadHashList before the completion
                // flag is set.
                _threadHashList.Remove(Thread.CurrentThread.GetHashCode());
            }
            MissOrFailProcessComplete = true;
            UtilityFunction.GCCollection();
            // Abort raises ThreadAbortException in this thread, so nothing after this line runs;
            // it must stay the last step.
            Thread.CurrentThread.Abort();
        }

        /// <summary>
        /// Looks up the student's exam number among imported rows (import='1') of TK_Student for
        /// TK, or of Student for Intelligent and Net. Ids and names are filled from the first
        /// matching row, and an empty StudentInfo returns with no change.
        /// </summary>
        private void CheckStudent(ScoreStudent ss)
        {
            if (string.IsNullOrEmpty(ss.StudentInfo))
            {
                return;
            }
            string sql = "" ;
            switch (_scoreType)
            {
                case ScoreType.TK:
                    // Single quotes are doubled so the exam number stays inside the SQL string
                    // literal.
                    sql = "select * from TK_Student where import='1' and ExamNumber='" + ss.StudentInfo.Replace("'", "''") + "'";
                    break;
                case ScoreType.Intelligent:
                case ScoreType.Net:
                    sql = "select * from Student where import='1' and ExamNumber='" + ss.StudentInfo.Replace("'", "''") + "'";
                    break;
            }
            DataSet ds = SqliteHelper.ExecuteDataset(sql, null);

            // No matching row leaves the student unchanged, StudentExist included.
            if (ds.Tables[0].Rows.Count > 0)
            {
                if (_scoreType == ScoreType.TK)
                {
                    // _existInfos records each exam number already claimed. The first sheet with a
                    // number gets StudentExist, DBStudentId from studentId and the name; any later
                    // sheet with the same number gets InfoRepeate. The inner lock on the same
                    // object is re-entrant, so it does not block.
                    lock (Locker)
                    {
                        if (!_existInfos.Contains(ss.StudentInfo))
                        {
                            lock (Locker)
                            {
                                _existInfos.Add(ss.StudentInfo);
                            }
                            ss.StudentExist = true;
                            ss.DBStudentId = int.Parse(ds.Tables[0].Rows[0]["studentId"].ToString());
                            ss.StudentName = ds.Tables[0].Rows[0]["StudentName"].ToString();
                        }
                        else
                        {
                            ss.ScoreStatus = StudentScoreStatus.InfoRepeate;
                        }

                        // For TK, StudentId from SId is set in both cases, so a repeated student
                        // still carries the id.
                        ss.StudentId = int.Parse(ds.Tables[0].Rows[0]["SId"].ToString());
                    }
                }
                else
                {
                    // For other types, StudentId, class and student number are filled before the
                    // repeat check. The check uses the ExamNumber column from the row rather than
                    // StudentInfo.
                    lock (Locker)
                    {
                        ss.StudentId = int.Parse(ds.Tables[0].Rows[0]["SId"].ToString());
                        ss.ClassNumber = ds.Tables[0].Rows[0]["ClassNo"].ToString();
                        ss.StudentNumber = ds.Tables[0].Rows[0]["StudentNo"].ToString();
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
    }
}
