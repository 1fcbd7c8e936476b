/*
 * Re-reads every fixed image of one scanned item and routes each result into the shared scoring
 * state. Each image gets one detection attempt, and its JSON answer is parsed. The page is then
 * attached to a student found by the number on the first image, a new student, a missing-info
 * record or a duplicate-info record. When a student's page numbers cover 1 to _sheetCount, the
 * student counts as matched and is logged as absent, duplicated or not existing, written to the
 * missing-paper table, or uploaded and written to the result table. The student list, the fail and
 * miss lists and the DtExp, DtMiss and DtResult tables are shared and touched under Locker, and
 * one Detecter serves all images of the item.
 */
using BELRERIO.ScoringPaper.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BELRERIO.ScoringPaper.Data.PaperJson;
using WelvaTia.AnswerPaperDesigner;
using BELRERIO.ScoringPaper.Data;
using System.Data;
using Newtonsoft.Json;
using System.Runtime.ExceptionServices;
using System.Net.Http;
using System.Web;
using TwLib.Froms;

namespace WelvaTia.Runtime
{
    public partial class DoublePrintScoreService : WelvaTia.V3.Service.DetectBaseService, IDisposable
    {
        /// <summary>
        /// The first attribute lets the catch blocks in this method also receive corrupted-state
        /// exceptions, such as access violations, which the .NET Framework runtime otherwise does
        /// not hand to managed catch blocks. The method takes one item whose images have already
        /// been fixed and runs detection and score assignment again for it.
        /// </summary>
        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        /// <summary>
        /// 重新识卷后自动赋分
        /// </summary>
        private void ReDetecter(ScoreStudentExt item)
        {
            // One detecter, built from _jsonStr, is reused for every image of this item. Each exit
            // path disposes it and sets the local to null, which is why later cleanups check for
            // null before disposing again.
            PeldeVik.Detecter detecter = new PeldeVik.Detecter(_jsonStr);
            // templeStu carries the student chosen on the first image across later images. Pages
            // from image 1 onward are merged into whatever it holds, and while it is null they
            // fall into the missing-info branch.
            ScoreStudentExt templeStu = null;
            // Images are read in list order: index 0 identifies the student and later indexes only
            // add pages.
            for (int i = 0; i < item.FixedImages.Count; i++)
            {
                // isFlag marks an image that is accepted without usable data: a blank sheet, or an
                // error on the second image when there are more than two sheets. Such an image is
                // completed and skipped without being attached to any student.
                bool isFlag = false;
                ScanObjectQT ScanObj = new ScanObjectQT();
                string imgPath = item.FixedImages[i];
                string answer = "";
                // flag ends the loop on a usable result, and count counts failed attempts.
                bool flag = false;
                int count = 0;
                // The loop breaks as soon as count reaches 1, so each image gets exactly one
                // detection attempt. Any failure sets count to 1, and the sleep that follows only
                // delays the break.
                while (!flag)
                {
                    if (count >= 1)
                    {
                        break;
                    }
                    else
                    {
                        try
                        {
                            switch (_scoreType)
                            {
                                // If _scoreType is none of these cases, answer stays empty and the
                                // check below counts it as a failure.
                                case ScoreType.TK:
                                case ScoreType.Net:
                                    try
                                    {
                                        // The third argument is false for TK and Net and true for
                                        // Intelligent; otherwise the call is the same.
                                        answer = detecter.DoDetect(imgPath, dir, false, _fillRate);
                                    }
                                    catch (Exception ex1)
                                    {
                                        count++;
                                        Thread.Sleep(100);
                                        // This continue applies to the enclosing while loop, where
                                        // a count of 1 ends it. answer keeps its empty start value
                                        // for this image.
                                        continue;
                                    }
                                    break;
                                case ScoreType.Intelligent:
                                    try
                                    {
                                        answer = detecter.DoDetect(imgPath, dir, true, _fillRate);
                                    }
                                    catch (Exception ex2)
                                    {
                                        count++;
                                        Thread.Sleep(100);
                                        continue;
                                    }
                                    break;
                            }
                            // The answer fails when it holds either failure text ("reading the
                            // answer sheet failed", "the answer sheet cannot be recognised"),
                            // starts with "null" or is empty. With count at 1, the code after the
                            // loop then aborts the whole item.
                            if (answer.Contains("读取答题卡失败") || answer.Contains("答题卡无法识别") || answer.StartsWith("null") || string.IsNullOrEmpty(answer))
                            {
                                count++;
                                Thread.Sleep(100);
                            }
                            else if (answer.Contains("空白卷"))
                            {
                                //学生号为空卷算缺漏卷处理
                                isFlag = true;
                                flag = true;
                            }
                            else
                            {
                                // Malformed JSON throws here. The outer catch then counts the
                                // attempt as failed and waits 500 ms instead of 100 ms.
                                ScanObj.ScanedJson = JsonConvert.DeserializeObject<ScanedSheetJsonQT>(answer);
                                // A parse is accepted if it has a student number or if Message is
                                // "success". A page without a student number can therefore still
                                // pass.
                                if (!string.IsNullOrEmpty(ScanObj.ScanedJson.StudentNumber) || ScanObj.ScanedJson.Message == "success")
                                {
                                    flag = true;
                                }
                                else
                                {
                                    //读取答题卡失败或者检测区域不正确
                                    if (answer.Contains("error") && i == 1 && _sheetCount > 2)
                                    {
                                        isFlag = true;
                                        flag = true;
                                    }
                                    else
                                    {
                                        // Clearing ScanedJson keeps a rejected parse from being
                                        // used. The loop then ends with flag false, and the item
                                        // is aborted below.
                                        ScanObj.ScanedJson = null;
                                        count++;
                                        Thread.Sleep(100);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Reached for a parse error or any other failure outside the per-call
                            // catches. The 500 ms wait again only delays the break, since count is
                            // now 1.
                            count++;
                            Thread.Sleep(500);
                        }
                    }
                }

                ScanObj.IsScaned = true;
                // Every scan object of this item takes the item's Sequence, which the table rows
                // below use as their scan-sequence column.
                ScanObj.Sequence = item.Sequence;
                //这里如果多张，第二张才会走这里
                if (isFlag)
                {
                    // A flagged image is completed but never added to a student's ScanObjects or
                    // PageNos, so it does not count toward _sheetCount. The detecter is released
                    // here only if this is the last image.
                    ScanObj.Complete = true;
                    if (i == item.FixedImages.Count - 1 && detecter != null)
                    {
                        detecter.Dispose();
                        detecter = null;
                    }
                }
                else
                {
                    // Reached when the single attempt failed. The detecter is disposed,
                    // FixedImages is cleared and the method returns, so images not yet read are
                    // dropped and whatever templeStu collected from earlier images stays where it
                    // was put.
                    if (!flag && count >= 1)
                    {
                        ScanObj = null;
                        detecter.Dispose();
                        detecter = null;
                        answer = null;
                        item.FixedImages.Clear();
                        UtilityFunction.GCCollection();
                        return;
                    }
                    // ScanedSuccess is set before student routing, so it stays true even if
                    // routing below throws.
                    ScanObj.ScanedSuccess = true;

                    try
                    {
                        // isStuNum records that image 0 carried a non-empty student number. Only
                        // then may the branch below create a new student.
                        bool isStuNum = false;
                        if (i == 0)
                        {
                            //学号为空不合适
                            //2017.7.14ADD:支持非数字的学号
                            if (!string.IsNullOrEmpty(ScanObj.ScanedJson.StudentNumber))
                            {
                                lock (Locker)
                                {
                                    // The lookup takes the first unmatched student in list order
                                    // whose StudentInfo equals the read number. Students already
                                    // matched are passed over, so a second sheet with the same
                                    // number falls to the matched-student branch only when it
                                    // reuses a matched templeStu.
                                    templeStu = (ScoreStudentExt)_scoreStudents.FirstOrDefault(x => x.StudentInfo == ScanObj.ScanedJson.StudentNumber && !x.Matched);
                                }
                                isStuNum = true;
                            }

                            if (ScanObj.ScanedJson.Absent)
                            {
                                // The number is cleared on the parsed JSON itself, so any later
                                // read of ScanedJson.StudentNumber for this page sees an empty
                                // string.
                                ScanObj.ScanedJson.StudentNumber = "";
                                //省略学号才缺考，否则走存在学生判断
                                if (templeStu == null)
                                {
                                    //如果缺考需要添加空白的料子
                                    templeStu = new ScoreStudentExt();
                                    templeStu.IsAbsent = true;
                                    templeStu.Sequence = item.Sequence;
                                    templeStu.ScoreStatus = StudentScoreStatus.Absent;
                                    // TK uses TKScoredPaperJson with one flat answer list. Net and
                                    // Intelligent use ScoredPaperJson with separate objective,
                                    // subjective and big-question lists. is_lack comes out as 1
                                    // here because IsAbsent was just set.
                                    if (_scoreType == ScoreType.TK)
                                    {
                                        templeStu.TKScoreJson = new TKScoredPaperJson();
                                        templeStu.TKScoreJson.is_lack = templeStu.IsAbsent ? 1 : 0;
                                        templeStu.TKScoreJson.student_id = templeStu.StudentId;
                                        templeStu.TKScoreJson.exam_id = Arguments.Global_Test;
                                        templeStu.TKScoreJson.exam_number = templeStu.StudentInfo;
                                        templeStu.TKScoreJson.answer = new List<TKAnswer>();
                                    }
                                    else
                                    {
                                        templeStu.ScoreJson = new ScoredPaperJson();
                                        templeStu.ScoreJson.is_lack = templeStu.IsAbsent ? 1 : 0;
                                        templeStu.ScoreJson.exam_paper_id = Arguments.Global_Test;
                                        templeStu.ScoreJson.student_id = templeStu.StudentId;
                                        templeStu.ScoreJson.class_no = templeStu.ClassNumber.ToString();
                                        templeStu.ScoreJson.student_no = templeStu.StudentNumber.ToString();
                                        // scoring_method is 0 when _isAdd is true and 1 otherwise;
                                        // the same rule is used for new students below.
                                        templeStu.ScoreJson.scoring_method = _isAdd ? 0 : 1;
                                        templeStu.ScoreJson.answer = new Answer();
                                        templeStu.ScoreJson.answer.obj_questions = new List<Obj_Questions>();
                                        templeStu.ScoreJson.answer.sub_questions = new List<Sub_Questions>();
                                        templeStu.ScoreJson.answer.big_questions = new List<Big_Questions>();
                                    }

                                }
                                else
                                {
                                    // An existing unmatched student is marked absent but keeps its
                                    // ScoreStatus. The absent check further down reads
                                    // ScoreStatus, so it does not fire for this student.
                                    templeStu.IsAbsent = true;
                                }
                            }
                        }


                        // Runs when image 0 gave a student number that no unmatched student holds.
                        // The new record gets that number as StudentInfo and empty class and
                        // student numbers before CheckStudent runs. The score JSON is built
                        // afterwards from the values that call leaves in StudentId, ClassNumber
                        // and StudentNumber.
                        if (templeStu == null && i == 0 && isStuNum)
                        {
                            templeStu = new ScoreStudentExt();
                            templeStu.Sequence = item.Sequence;
                            if (ScanObj.ScanedJson.Absent)
                            {
                                templeStu.ScoreStatus = StudentScoreStatus.Absent;
                                templeStu.IsAbsent = true;
                            }
                            templeStu.StudentInfo = ScanObj.ScanedJson.StudentNumber;
                            templeStu.ClassNumber = "";
                            templeStu.StudentNumber = "";
                            CheckStudent(templeStu);

                            if (_scoreType == ScoreType.TK)
                            {
                                templeStu.TKScoreJson = new TKScoredPaperJson();
                                templeStu.TKScoreJson.is_lack = templeStu.IsAbsent ? 1 : 0;
                                templeStu.TKScoreJson.student_id = templeStu.StudentId;
                                templeStu.TKScoreJson.exam_id = Arguments.Global_Test;
                                templeStu.TKScoreJson.exam_number = templeStu.StudentInfo;
                                templeStu.TKScoreJson.answer = new List<TKAnswer>();
                                // The page's answers are written into the new student's JSON and
                                // Questions list. In the other branch, _scoreType selects the Net
                                // or Intelligent generator.
                                GenerateMulitScoredJsonTK(ScanObj.ScanedJson, templeStu.TKScoreJson, templeStu.Questions);
                            }
                            else
                            {
                                templeStu.ScoreJson = new ScoredPaperJson();
                                templeStu.ScoreJson.is_lack = templeStu.IsAbsent ? 1 : 0;
                                templeStu.ScoreJson.exam_paper_id = Arguments.Global_Test;
                                templeStu.ScoreJson.student_id = templeStu.StudentId;
                                templeStu.ScoreJson.class_no = templeStu.ClassNumber.ToString();
                                templeStu.ScoreJson.student_no = templeStu.StudentNumber.ToString();
                                templeStu.ScoreJson.scoring_method = _isAdd ? 0 : 1;
                                templeStu.ScoreJson.answer = new Answer();
                                templeStu.ScoreJson.answer.obj_questions = new List<Obj_Questions>();
                                templeStu.ScoreJson.answer.sub_questions = new List<Sub_Questions>();
                                templeStu.ScoreJson.answer.big_questions = new List<Big_Questions>();
                                if (_scoreType == ScoreType.Net)
                                {
                                    GenerateMulitScoredJsonNet(ScanObj.ScanedJson, templeStu.ScoreJson, templeStu.Questions);
                                }
                                else
                                {
                                    GenerateMulitScoredJsonIntelligent(ScanObj.ScanedJson, templeStu.ScoreJson, templeStu.Questions);
                                }
                            }
                            //加一张试卷
                            templeStu.PageNos.Add(ScanObj.ScanedJson.PageNumber);
                            // A student flagged InfoRepeate here only adds a 100 ms pause before
                            // the list is searched again.
                            if (templeStu.ScoreStatus == StudentScoreStatus.InfoRepeate)
                            {
                                Thread.Sleep(100);
                            }
                            // The search is repeated under the lock because the list may have
                            // changed since the first lookup. If an unmatched student with this
                            // number is now present, this page is scored into that student and the
                            // new object is dropped; otherwise the new object is added.
                            lock (Locker)
                            {
                                if (!string.IsNullOrEmpty(ScanObj.ScanedJson.StudentNumber) && _scoreStudents.Any(x => x.StudentInfo == ScanObj.ScanedJson.StudentNumber && !x.Matched))
                                {
                                    //相同学号的学生对象不为空
                                    switch (_scoreType)
                                    {
                                        case ScoreType.TK:
                                            templeStu = (ScoreStudentExt)_scoreStudents.FirstOrDefault(x => x.StudentInfo == ScanObj.ScanedJson.StudentNumber && !x.Matched);
                                            GenerateMulitScoredJsonTK(ScanObj.ScanedJson, templeStu.TKScoreJson, templeStu.Questions);
                                            break;
                                        case ScoreType.Intelligent:
                                        case ScoreType.Net:
                                            // In the Net and Intelligent cases, is_lack is written
                                            // to the newly built object before templeStu is
                                            // replaced. The reused student's own is_lack is not
                                            // changed here.
                                            templeStu.ScoreJson.is_lack = templeStu.IsAbsent ? 1 : 0;
                                            templeStu = (ScoreStudentExt)_scoreStudents.FirstOrDefault(x => x.StudentInfo == ScanObj.ScanedJson.StudentNumber && !x.Matched);
                                            if (_scoreType == ScoreType.Net)
                                            {
                                                GenerateMulitScoredJsonNet(ScanObj.ScanedJson, templeStu.ScoreJson, templeStu.Questions);
                                            }
                                            else
                                            {
                                                GenerateMulitScoredJsonIntelligent(ScanObj.ScanedJson, templeStu.ScoreJson, templeStu.Questions);
                                            }
                                            break;
                                    }
                                    // The reused student's PageNos gets this page; the dropped
                                    // object had already received it above.
                                    templeStu.PageNos.Add(ScanObj.ScanedJson.PageNumber);
                                }
                                else
                                {
                                    // The new student joins _scoreStudents unmatched, so a later
                                    // scan with the same number finds it in the first-image
                                    // lookup.
                                    _scoreStudents.Add(templeStu);
                                }
                            }
                        }
                        else if (templeStu == null)
                        {
                            //学号找不到学生
                            templeStu = new ScoreStudentExt();
                            templeStu.Sequence = item.Sequence;
                            templeStu.ScoreStatus = StudentScoreStatus.MissInfo;
                            templeStu.PageNos.Add(ScanObj.ScanedJson.PageNumber);
                            // The page is marked complete here, but it still falls through to
                            // ScanObjects.Add and the matching checks below.
                            ScanObj.Complete = true;
                            lock (Locker)
                            {
                                DataRow drExp = DtExp.NewRow();

                                // Exception rows share one layout: scan sequence, student info,
                                // name, class and student number (left out for TK), page count,
                                // the reason and the match column.
                                drExp["扫描序号"] = templeStu.Sequence;
                                drExp["学生信息"] = templeStu.StudentInfo;
                                drExp["姓名"] = templeStu.StudentName;
                                if (_scoreType != ScoreType.TK)
                                {
                                    drExp["班级"] = templeStu.ClassNumber;
                                    drExp["学号"] = templeStu.StudentNumber;
                                }
                                drExp["答卷页数"] = templeStu.PageNos.Count.ToString();
                                drExp["异常"] = "学生不存在";
                                drExp["是否匹配"] = "否";
                                DtExp.Rows.Add(drExp);
                                _failStudents.Add(templeStu);
                            }
                        }
                        else if (!templeStu.Matched)
                        {
                            if (templeStu.ScoreStatus != StudentScoreStatus.MissInfo)
                            {
                                switch (_scoreType)
                                {
                                    case ScoreType.TK:
                                        GenerateMulitScoredJsonTK(ScanObj.ScanedJson, templeStu.TKScoreJson, templeStu.Questions);
                                        break;
                                    case ScoreType.Intelligent:
                                        GenerateMulitScoredJsonIntelligent(ScanObj.ScanedJson, templeStu.ScoreJson, templeStu.Questions);
                                        break;
                                    case ScoreType.Net:
                                        GenerateMulitScoredJsonNet(ScanObj.ScanedJson, templeStu.ScoreJson, templeStu.Questions);
                                        break;
                                }
                            }
                            templeStu.PageNos.Add(ScanObj.ScanedJson.PageNumber);
                        }
                        else
                        {
                            //扫描学生已匹配成功，存在相同学号学生不一致的情况
                            ScoreStudent ss;
                            lock (Locker)
                            {
                                // Looking up by Sequence and InfoRepeate status lets a later extra
                                // page from the same item join the record made for the first one
                                // rather than creating another.
                                ss = _scoreStudents.FirstOrDefault(x => x.Sequence == item.Sequence && x.ScoreStatus == StudentScoreStatus.InfoRepeate);
                            }
                            bool isNew = false;
                            if (ss == null)
                            {
                                ss = new ScoreStudentExt();
                                ss.Sequence = ScanObj.Sequence;
                                ss.StudentInfo = ScanObj.ScanedJson.StudentNumber;
                                ss.ClassNumber = "";
                                ss.StudentNumber = "";
                                ss.ScoreStatus = StudentScoreStatus.InfoRepeate;
                                isNew = true;
                            }
                            ss.PageNos.Add(ScanObj.ScanedJson.PageNumber);
                            ss.ScanObjects.Add(ScanObj);
                            lock (Locker)
                            {
                                if (isNew)
                                {
                                    _scoreStudents.Add(ss);
                                }
                            }
                            ScanObj.Complete = true;
                            if (i == item.FixedImages.Count - 1 && detecter != null)
                            {
                                detecter.Dispose();
                                detecter = null;
                            }
                            // continue skips matching, upload and the end-of-item removal of
                            // failure rows for this image.
                            continue;
                        }

                        // Every path that reaches this line has set templeStu, so the scan object
                        // is always attached to some record.
                        templeStu.ScanObjects.Add(ScanObj);

                        // A student counts as matched when the page count equals _sheetCount and
                        // every page number from 1 to _sheetCount is present. With _sheetCount 3,
                        // PageNos {1,3,2} matches, while {1,1,2} has the right count but lacks 3
                        // and stays unmatched. An existing student on a one-sheet paper matches on
                        // any single page, and with fewer pages than sheets Matched is left
                        // unchanged.
                        if (templeStu.StudentExist && templeStu.PageNos.Count == _sheetCount)
                        {
                            //扫描第一张，这时还不知道卷数；或者有多张但扫描的张数正确；到时再筛选；
                            if (_sheetCount == 1)
                            {
                                templeStu.Matched = true;
                            }
                            else
                            {
                                bool isFlagPageNum = true;
                                for (int j = 1; j <= _sheetCount; j++)
                                {
                                    if (templeStu.PageNos.Any(x => x == j) == false)
                                    {
                                        isFlagPageNum = false;
                                        break;
                                    }
                                }
                                templeStu.Matched = isFlagPageNum;
                            }
                        }
                        else if (templeStu.PageNos.Count() > _sheetCount && templeStu.StudentExist)//是多出妄拿了试卷的情况
                        {
                            templeStu.Matched = false;
                        }
                        else if (templeStu.PageNos.Count == _sheetCount)
                        {
                            //扫描第二张，这时已经知道试卷张数，2017.5.10修改，扫描第二张，但试卷数目超过2，此时情况需要考虑；
                            bool isFlagPageNum = true;
                            for (int j = 1; j <= _sheetCount; j++)
                            {
                                if (templeStu.PageNos.Any(x => x == j) == false)
                                {
                                    isFlagPageNum = false;
                                    break;
                                }
                            }
                            templeStu.Matched = isFlagPageNum;
                        }
                        //缺考判断，2017.3.29，考虑多内外校在一起，准考证号可能相同，则顺延处理
                        if (i == item.FixedImages.Count - 1 && templeStu.ScoreStatus == StudentScoreStatus.Absent)
                        {
                            lock (Locker)
                            {
                                DataRow drExp = DtExp.NewRow();

                                drExp["扫描序号"] = templeStu.Sequence;
                                drExp["学生信息"] = templeStu.StudentInfo;
                                drExp["姓名"] = templeStu.StudentName;
                                if (_scoreType != ScoreType.TK)
                                {
                                    drExp["班级"] = templeStu.ClassNumber;
                                    drExp["学号"] = templeStu.StudentNumber;
                                }
                                drExp["答卷页数"] = templeStu.PageNos.Count.ToString();
                                drExp["异常"] = "缺考";
                                drExp["是否匹配"] = "否";
                                DtExp.Rows.Add(drExp);
                                _failStudents.Add(templeStu);
                            }
                            ScanObj.Complete = true;
                            lock (Locker)
                            {
                                _failStudents.Remove(item);
                                //去除掉不匹配信息
                                foreach (DataRow dr in DtExp.Select("扫描序号=" + templeStu.Sequence + " and 是否匹配='不能匹配'"))
                                {
                                    DtExp.Rows.Remove(dr);
                                }
                            }
                            if (detecter != null)
                            {
                                detecter.Dispose();
                                detecter = null;
                            }
                            answer = null;
                            UtilityFunction.GCCollection();
                            continue;
                        }
                        // A matched student is resolved now. One that does not exist is logged as
                        // duplicated or not existing, and one that exists is either recorded as
                        // missing pages or uploaded.
                        if (templeStu.Matched)
                        {
                            if (!templeStu.StudentExist)
                            {
                                // An InfoRepeate student keeps its status and gets a "student
                                // repeated" row. Any other student that does not exist becomes
                                // NotExist with a "student does not exist" row, and both rows set
                                // the match column to '否'.
                                if (templeStu.ScoreStatus == StudentScoreStatus.InfoRepeate)
                                {
                                    lock (Locker)
                                    {
                                        DataRow drExp = DtExp.NewRow();

                                        drExp["扫描序号"] = templeStu.Sequence;
                                        drExp["学生信息"] = templeStu.StudentInfo;
                                        drExp["姓名"] = templeStu.StudentName;
                                        if (_scoreType != ScoreType.TK)
                                        {
                                            drExp["班级"] = templeStu.ClassNumber;
                                            drExp["学号"] = templeStu.StudentNumber;
                                        }
                                        drExp["答卷页数"] = templeStu.PageNos.Count.ToString();
                                        drExp["异常"] = "学生重复";
                                        drExp["是否匹配"] = "否";
                                        DtExp.Rows.Add(drExp);
                                        _failStudents.Add(templeStu);
                                    }
                                }
                                else
                                {
                                    templeStu.ScoreStatus = StudentScoreStatus.NotExist;
                                    lock (Locker)
                                    {
                                        //2017.2.28修正，通常人名这儿是找不到学生
                                        DataRow drExp = DtExp.NewRow();

                                        drExp["扫描序号"] = templeStu.Sequence;
                                        drExp["学生信息"] = templeStu.StudentInfo;
                                        drExp["姓名"] = templeStu.StudentName;
                                        if (_scoreType != ScoreType.TK)
                                        {
                                            drExp["班级"] = templeStu.ClassNumber;
                                            drExp["学号"] = templeStu.StudentNumber;
                                        }
                                        drExp["答卷页数"] = templeStu.PageNos.Count.ToString();
                                        drExp["异常"] = "学生不存在";
                                        drExp["是否匹配"] = "否";
                                        DtExp.Rows.Add(drExp);
                                        _failStudents.Add(templeStu);
                                    }
                                }
                            }
                            else
                            {
                                //上传时判断缺漏卷
                                if (CheckIsScanMiss(templeStu))
                                {
                                    lock (Locker)
                                    {
                                        DataRow drMiss = DtMiss.NewRow();

                                        drMiss["扫描序号"] = templeStu.Sequence;
                                        drMiss["学生信息"] = templeStu.StudentInfo;
                                        drMiss["姓名"] = templeStu.StudentName;
                                        if (_scoreType != ScoreType.TK)
                                        {
                                            drMiss["班级"] = templeStu.ClassNumber;
                                            drMiss["学号"] = templeStu.StudentNumber;
                                        }
                                        // Questions is replaced by a copy sorted by SystemNo, so
                                        // the student keeps the sorted list afterwards and DtMiss
                                        // columns are filled in question order.
                                        templeStu.Questions = templeStu.Questions.OrderBy(x => x.SystemNo).ToList();
                                        foreach (ScanedQuestionDetail question in templeStu.Questions)
                                        {
                                            try
                                            {
                                                // Each question goes into column "No.<SystemNo>",
                                                // using its Answer when non-empty and its Score
                                                // otherwise. A question whose column is missing
                                                // makes the DataRow indexer throw, the empty catch
                                                // skips it, and the row is still added.
                                                drMiss["No." + question.SystemNo] = !string.IsNullOrEmpty(question.Answer) ? question.Answer : question.Score;
                                            }
                                            catch (Exception ex) { }
                                        }
                                        DtMiss.Rows.Add(drMiss);
                                        _missStudents.Add(templeStu);
                                    }
                                }
                                else
                                {
                                    //开始上传
                                    DoUploadScore(templeStu);
                                    // The status left after DoUploadScore selects the row.
                                    // Uploaded writes a result row, ImageFial and ScoreFial write
                                    // exception rows, and any other status writes nothing.
                                    if (templeStu.ScoreStatus == StudentScoreStatus.Uploaded)
                                    {
                                        lock (Locker)
                                        {
                                            DataRow dr = DtResult.NewRow();
                                            dr["扫描序号"] = templeStu.Sequence;
                                            dr["学生信息"] = templeStu.StudentInfo;
                                            dr["姓名"] = templeStu.StudentName;
                                            if (_scoreType != ScoreType.TK)
                                            {
                                                dr["班级"] = templeStu.ClassNumber;
                                                dr["学号"] = templeStu.StudentNumber;
                                            }
                                            // With no question details, the row is filled from the
                                            // score JSON instead: the TK answer list, or only the
                                            // objective questions for Net and Intelligent. Missing
                                            // columns are skipped one by one, and the outer catch
                                            // covers a null JSON or list.
                                            if (templeStu.Questions.Count == 0)
                                            {
                                                //2017.5.15ADD,概率性赋分不完整，then添加:空白卷情形下，题目详情可能为空
                                                try
                                                {
                                                    if (_scoreType == ScoreType.TK)
                                                    {
                                                        foreach (var an in templeStu.TKScoreJson.answer)
                                                        {
                                                            try
                                                            {
                                                                dr["No." + an.number] = an.answer;
                                                            }
                                                            catch (Exception) { }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        foreach (var an in templeStu.ScoreJson.answer.obj_questions)
                                                        {
                                                            try
                                                            {
                                                                dr["No." + an.number] = an.answer;
                                                            }
                                                            catch (Exception) { }
                                                        }
                                                    }
                                                }
                                                catch (Exception) { }
                                            }
                                            else
                                            {
                                                // Otherwise the row uses the same Answer-or-Score
                                                // rule as DtMiss, in the current order of Questions.
                                                foreach (ScanedQuestionDetail question in templeStu.Questions)
                                                {
                                                    try
                                                    {
                                                        dr["No." + question.SystemNo] = !string.IsNullOrEmpty(question.Answer) ? question.Answer : question.Score;
                                                    }
                                                    catch (Exception ex) { }
                                                }
                                            }
                                            // The result row is added even when no answer column
                                            // could be filled.
                                            DtResult.Rows.Add(dr);
                                        }
                                    }
                                    else if (templeStu.ScoreStatus == StudentScoreStatus.ImageFial)
                                    {
                                        lock (Locker)
                                        {
                                            DataRow drExp = DtExp.NewRow();

                                            drExp["扫描序号"] = templeStu.Sequence;
                                            drExp["学生信息"] = templeStu.StudentInfo;
                                            drExp["姓名"] = templeStu.StudentName;
                                            if (_scoreType != ScoreType.TK)
                                            {
                                                drExp["班级"] = templeStu.ClassNumber;
                                                drExp["学号"] = templeStu.StudentNumber;
                                            }
                                            drExp["答卷页数"] = templeStu.PageNos.Count.ToString();
                                            drExp["异常"] = "图片上传失败";
                                            // Upload failures set the match column to '是' ("yes"),
                                            // unlike the other exception rows in this method,
                                            // which use '否'.
                                            drExp["是否匹配"] = "是";
                                            DtExp.Rows.Add(drExp);
                                            _failStudents.Add(templeStu);
                                        }
                                    }
                                    else if (templeStu.ScoreStatus == StudentScoreStatus.ScoreFial)
                                    {
                                        lock (Locker)
                                        {
                                            DataRow drExp = DtExp.NewRow();

                                            drExp["扫描序号"] = templeStu.Sequence;
                                            drExp["学生信息"] = templeStu.StudentInfo;
                                            drExp["姓名"] = templeStu.StudentName;
                                            if (_scoreType != ScoreType.TK)
                                            {
                                                drExp["班级"] = templeStu.ClassNumber;
                                                drExp["学号"] = templeStu.StudentNumber;
                                            }
                                            drExp["答卷页数"] = templeStu.PageNos.Count.ToString();
                                            drExp["异常"] = "分数上传失败";
                                            drExp["是否匹配"] = "是";
                                            DtExp.Rows.Add(drExp);
                                            _failStudents.Add(templeStu);
                                        }
                                    }
                                }
                            }

                            // Every matched student leaves _scoreStudents, whatever the outcome
                            // above. Records put in the fail or miss lists stay there, and only an
                            // uploaded student also loses its ScanObjects and the local reference.
                            ScanObj.Complete = true;
                            lock (Locker)
                            {
                                try
                                {
                                    _scoreStudents.Remove(templeStu);
                                }
                                catch (Exception ex) { }
                                if (templeStu.ScoreStatus == StudentScoreStatus.Uploaded)
                                {
                                    templeStu.ScanObjects = null;
                                    // With templeStu now null, a later image of this item would
                                    // fall into the missing-info branch, and the last-image
                                    // cleanup takes the sequence from item.
                                    templeStu = null;
                                }
                            }
                            // When page 0 alone completes a match (a single-sheet exam), the
                            // remaining images are not read. The last-image cleanup below is
                            // skipped, so the detecter is released here.
                            if (i == 0)
                            {
                                if (detecter != null)
                                {
                                    detecter.Dispose();
                                    detecter = null;
                                }
                                break;
                            }
                        }
                        else
                        {
                            // An unmatched page is only marked complete. The student stays in
                            // _scoreStudents to collect pages from later images or scans.
                            ScanObj.Complete = true;
                        }
                        // The last image releases the detecter and clears this scan's failure
                        // entries. If an uploaded student was set to null above, the item's
                        // sequence is used instead.
                        if (i == item.FixedImages.Count - 1)
                        {
                            lock (Locker)
                            {
                                _failStudents.Remove(item);
                                //去除掉不匹配信息
                                foreach (DataRow dr in DtExp.Select("扫描序号=" + (templeStu != null ? templeStu.Sequence : item.Sequence) + " and 是否匹配='不能匹配'"))
                                {
                                    DtExp.Rows.Remove(dr);
                                }
                            }
                            if (detecter != null)
                            {
                                detecter.Dispose();
                                detecter = null;
                            }
                            answer = null;
                            UtilityFunction.GCCollection();
                        }
                    }
                    catch (Exception ex)
                    {
                        if (detecter != null)
                        {
                            detecter.Dispose();
                            detecter = null;
                        }
                        answer = null;
                        item.FixedImages.Clear();
                        UtilityFunction.GCCollection();
                        break;
                    }
                }
            }

        }
    }
}
