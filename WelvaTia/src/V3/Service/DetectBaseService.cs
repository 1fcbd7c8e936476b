/*
 * Shared base for the detection services: it holds the template JSON, score type, sheet count,
 * fill rate, worker lists and result tables, and supplies the steps they reuse. The
 * GenerateMulitScoredJson methods turn one scanned sheet's marked boxes into an upload payload
 * plus a list of question details, and CheckIsScanMiss then flags students with a blank objective
 * answer. UploadDetectInfo takes a group, uploads its first student's images and score through the
 * abstract hooks each subclass provides, then writes a result or exception row and copies the
 * images and JSON under dir. DtResult and DtExp must be assigned before UploadDetectInfo runs,
 * since it adds rows to them directly.
 */
using BELRERIO.ScoringPaper.Data;
using BELRERIO.ScoringPaper.Data.PaperJson;
using BELRERIO.ScoringPaper.Data.Service;
using BELRERIO.ScoringPaper.Data.Upload;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WelvaTia.AnswerPaperDesigner;
using WelvaTia.Runtime;
using WelvaTia.V3.Domain;
using ThreadObject = WelvaTia.Runtime.ThreadObject;

namespace WelvaTia.V3.Service
{
    /// <summary>
    /// 识别服务的公共部分 (HoleDetectService, ImportScoreService, DoublePrintScoreService):
    /// 模板、阅卷类型、填涂率、线程与结果表, 以及三者共用的答案生成、漏涂检查与上传步骤
    /// </summary>
    public abstract class DetectBaseService : BaseScoreService
    {
        /// <summary>
        /// Guards the result tables and the shared student lists, which all the worker threads
        /// write to.
        /// </summary>
        public readonly object Locker = new object();
        protected string _jsonStr = "";
        /// <summary>
        /// Chooses between the TK payload (TKScoreJson with paper_pic) and the other payload
        /// (ScoreJson with exam_paper_pic) in UploadDetectInfo, and decides whether an exception
        /// row gets the 班级 and 学号 columns.
        /// </summary>
        protected ScoreType _scoreType;
        /// <summary>
        /// Pages per student group, exposed read-only through SheetCount.
        /// </summary>
        protected int _sheetCount;
        /// <summary>
        /// When set, a mark on a type-10 question answers "true" and a blank one "false"; when
        /// clear, the two are swapped.
        /// </summary>
        protected bool _isAdd;
        /// <summary>
        /// This is only a default. The constructor always overwrites it with the configured value.
        /// </summary>
        protected float _fillRate = 0.45F;
        protected string _dir = "";
        /// <summary>
        /// Holds one hash code per running worker, including the miss/fail thread. Its count is
        /// what throttles new sheets and what HoleDetectedComplete checks.
        /// </summary>
        protected List<int> _threadHashList = new List<int>();
        protected List<ThreadObject> _threads = new List<ThreadObject>();
        protected List<ThreadObject> _uploadThreads = new List<ThreadObject>();
        /// <summary>
        /// Read once as the service is constructed, so a later change to
        /// Arguments.Global_Thread_Count does not reach an existing service.
        /// </summary>
        protected int ThreadCount = Arguments.Global_Thread_Count;
        protected ILogService log = new LogService();
        /// <summary>
        /// A marked option box at index i maps to options[i], so the first box gives A and the
        /// tenth gives J. A question with more than ten boxes would index past the end.
        /// </summary>
        protected string[] options = new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" };
        /// <summary>
        /// For true/false questions the first box maps to "1" and the second to "0".
        /// </summary>
        protected string[] judges = new string[] { "1", "0" };
        /// <summary>
        /// UploadDetectInfo's error branch adds every student of a failed group here.
        /// </summary>
        protected List<ScoreStudentExt> _failStudents = new List<ScoreStudentExt>();
        /// <summary>
        /// Exposed through MissStudents, which hands out this list itself, not a copy.
        /// </summary>
        protected List<ScoreStudentExt> _missStudents = new List<ScoreStudentExt>();

        /// <summary>
        /// One row per uploaded student, added under Locker, with 扫描序号, 学生信息, 姓名 and one "No."
        /// column per system number; the non-TK path also fills 班级 and 学号.
        /// </summary>
        public DataTable DtResult { get; set; }
        /// <summary>
        /// Exception table; UploadDetectInfo fills its 答卷页数, 异常 and 是否匹配 columns for each student
        /// of a failed group.
        /// </summary>
        public DataTable DtExp { get; set; }
        public DataTable DtMiss { get; set; }
        public bool IsUnauthorized { get; set; }
        public bool MissOrFailProcessComplete { get; set; }
        public bool IgnoreMiss { get; set; }
        public DetecterType DetecterType { get; set; }
        public bool ErrorStop { get; set; }
        public bool IsErrorAccure { get; set; }
        public int ErrorSequence { get; set; }
        public int SheetCount
        {
            get
            {
                return _sheetCount;
            }
        }

        /// <summary>
        /// ImportScoreService 与 DoublePrintScoreService 称 _dir 为 dir
        /// </summary>
        protected string dir { get { return _dir; } set { _dir = value; } }

        /// <summary>
        /// Read-only view of _dir; subclasses change it through dir.
        /// </summary>
        public string Dir
        {
            get { return dir; }
        }
        public List<ScoreStudentExt> MissStudents
        {
            get { return _missStudents; }
        }

        public DetectBaseService()
        {
            // A missing filledRate key falls back to 0.45; float.Parse reads the value with the
            // current culture and throws if it is not a number.
            _fillRate = float.Parse(ConfigurationManager.AppSettings["filledRate"] ?? "0.45");
            // CreateDirectory right after DeleteFiles makes sure HandingImagesExp exists from here
            // on; it does nothing when the folder is already there.
            DeleteFiles(Application.StartupPath + "/HandingImagesExp/");
            Directory.CreateDirectory(Application.StartupPath + "/HandingImagesExp/");
        }

        // 各服务自己的上传与记录 (UploadDetectInfo 用到)
        protected abstract UploadResponse UploadImg(string path);
        /// <summary>
        /// True means the TK score was accepted; false sends the whole group to DtExp.
        /// </summary>
        protected abstract bool EntryStudentScoreTK(TKScoredPaperJson paper);
        /// <summary>
        /// Same contract as EntryStudentScoreTK, for the non-TK payload.
        /// </summary>
        protected abstract bool EntryStudentScore(ScoredPaperJson paper);
        /// <summary>
        /// Called under Locker after a successful TK upload, with StudentInfo as the exam number,
        /// the local image paths joined by "|", the saved JSON path and an empty web-image string.
        /// </summary>
        protected abstract void UpdateDBTK(string examNumber, string images, string json, string webImages);
        /// <summary>
        /// Non-TK counterpart of UpdateDBTK, called with the same arguments.
        /// </summary>
        protected abstract void UpdateDB(string examNumber, string images, string json, string webImages);

        #region GenerateJson
        /// <summary>
        /// Builds the TK payload from one sheet: objectives of types 1 and 2 go through options,
        /// type 3 through judges, and every other type is skipped, each kept objective also adding
        /// one question detail. Subjectives are not read here, so this payload carries answers and
        /// chosen optionals but no scores. Results are appended, so a reused list would keep the
        /// entries of earlier sheets.
        /// </summary>
        protected void GenerateMulitScoredJsonTK(ScanedSheetJsonQT scaned, TKScoredPaperJson scoredJson, List<ScanedQuestionDetail> questions)
        {
            // A null or empty Objectives list is skipped, as is MultSubjectives below.
            if (scaned.Sheet.Objectives != null && scaned.Sheet.Objectives.Any())
            {
                foreach (var item in scaned.Sheet.Objectives)
                {
                    if (item.QusetionType == 1 || item.QusetionType == 2)
                    {
                        TKAnswer obj = new TKAnswer();
                        obj.number = item.SystemNo;
                        // Each marked option at index i maps to options[i], and multiple marks are
                        // joined with commas. No mark gives an empty answer.
                        if (item.OptionCoordinates.Any(x => x.M))
                        {
                            // For example, a four-option question with boxes 0 and 2 marked
                            // answers "A,C".
                            for (var i = 0; i < item.OptionCoordinates.Count; i++)
                            {
                                if (item.OptionCoordinates[i].M)
                                {
                                    // += on a null string yields just the appended text, so the
                                    // first mark needs no comma whether answer starts null or
                                    // empty.
                                    if (string.IsNullOrEmpty(obj.answer))
                                    {
                                        obj.answer += options[i];
                                    }
                                    else
                                    {
                                        obj.answer += "," + options[i];
                                    }
                                }
                            }
                        }
                        else
                        {
                            obj.answer = "";
                        }
                        scoredJson.answer.Add(obj);
                        ScanedQuestionDetail qo = new ScanedQuestionDetail();
                        qo.Answer = obj.answer;
                        qo.SystemNo = item.SystemNo;
                        qo.QusetionType = item.QusetionType;
                        // TK details carry the question number as text in QuestionId, while the
                        // other two builders set QId instead.
                        qo.QuestionId = item.QuestionNo.ToString();
                        qo.OptionNum = item.OptionCoordinates.Count;
                        qo.PaperNo = item.PaperNo;
                        questions.Add(qo);
                    }
                    else if (item.QusetionType == 3)
                    {
                        TKAnswer obj = new TKAnswer();
                        obj.number = item.SystemNo;
                        ScanedQuestionDetail qo = new ScanedQuestionDetail();
                        qo.SystemNo = item.SystemNo;
                        qo.QusetionType = item.QusetionType;
                        qo.QuestionId = item.QuestionNo.ToString();
                        qo.OptionNum = item.OptionCoordinates.Count;
                        qo.PaperNo = item.PaperNo;
                        if (item.OptionCoordinates.Any(x => x.M))
                        {
                            // True/false marks map through judges instead of options. The answer
                            // is mirrored into the question detail as it is built.
                            for (var i = 0; i < item.OptionCoordinates.Count; i++)
                            {
                                if (item.OptionCoordinates[i].M)
                                {
                                    if (string.IsNullOrEmpty(obj.answer))
                                    {
                                        // Marking both boxes gives "1,0", and marking only the
                                        // second gives "0".
                                        obj.answer += judges[i];
                                        qo.Answer += judges[i];
                                    }
                                    else
                                    {
                                        obj.answer += "," + judges[i];
                                        qo.Answer += "," + judges[i];
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An unmarked true/false question is still reported, with an empty
                            // answer, so CheckIsScanMiss can flag it.
                            obj.answer = "";
                            qo.Answer = "";
                        }
                        scoredJson.answer.Add(obj);
                        questions.Add(qo);
                    }
                }
            }
            if (scaned.Sheet.MultSubjectives != null && scaned.Sheet.MultSubjectives.Any())
            {
                foreach (var item in scaned.Sheet.MultSubjectives)
                {
                    // Only the first marked optional box of each group is reported, tagged with
                    // the group's sequence.
                    for (int i = 0; i < item.Optionals.Count; i++)
                    {
                        if (item.Optionals[i].M)
                        {
                            TKOptional opt = new TKOptional();
                            // SystemNos is indexed in step with Optionals, so each optional box
                            // needs a system number at the same position.
                            opt.number = item.SystemNos[i];
                            opt.sequence = item.Sequence.ToString();
                            scoredJson.optional.Add(opt);
                            break;
                        }
                    }
                }
               
            }
        }

        /// <summary>
        /// Same walk as the TK builder, but answers go to answer.obj_questions, chosen optionals
        /// become Optional entries and details set QId. Subjective scores are not read here either.
        /// </summary>
        protected void GenerateMulitScoredJsonNet(ScanedSheetJsonQT scaned, ScoredPaperJson scoredJson, List<ScanedQuestionDetail> questions)
        {
            if (scaned.Sheet.Objectives != null && scaned.Sheet.Objectives.Any())
            {
                foreach (var item in scaned.Sheet.Objectives)
                {
                    if (item.QusetionType == 1 || item.QusetionType == 2)
                    {
                        Obj_Questions obj = new Obj_Questions();
                        obj.number = item.SystemNo;
                        if (item.OptionCoordinates.Any(x => x.M))
                        {
                            for (var i = 0; i < item.OptionCoordinates.Count; i++)
                            {
                                if (item.OptionCoordinates[i].M)
                                {
                                    if (string.IsNullOrEmpty(obj.answer))
                                    {
                                        obj.answer += options[i];
                                    }
                                    else
                                    {
                                        obj.answer += "," + options[i];
                                    }
                                }
                            }
                        }
                        else
                        {
                            obj.answer = "";
                        }
                        scoredJson.answer.obj_questions.Add(obj);
                        ScanedQuestionDetail qo = new ScanedQuestionDetail();
                        qo.Answer = obj.answer;
                        qo.QId = item.QuestionNo;
                        qo.SystemNo = item.SystemNo;
                        qo.QusetionType = item.QusetionType;
                        qo.OptionNum = item.OptionCoordinates.Count;
                        qo.PaperNo = item.PaperNo;
                        questions.Add(qo);
                    }
                    else if (item.QusetionType == 3)
                    {
                        Obj_Questions obj = new Obj_Questions();
                        obj.number = item.SystemNo;
                        ScanedQuestionDetail qo = new ScanedQuestionDetail();
                        qo.QId = item.QuestionNo;
                        qo.SystemNo = item.SystemNo;
                        qo.QusetionType = item.QusetionType;
                        qo.OptionNum = item.OptionCoordinates.Count;
                        qo.PaperNo = item.PaperNo;
                        if (item.OptionCoordinates.Any(x => x.M))
                        {
                            for (var i = 0; i < item.OptionCoordinates.Count; i++)
                            {
                                if (item.OptionCoordinates[i].M)
                                {
                                    if (string.IsNullOrEmpty(obj.answer))
                                    {
                                        obj.answer += judges[i];
                                        qo.Answer += judges[i];
                                    }
                                    else
                                    {
                                        obj.answer += "," + judges[i];
                                        qo.Answer += "," + judges[i];
                                    }
                                }
                            }
                        }
                        else
                        {
                            obj.answer = "";
                            qo.Answer = "";
                        }
                        scoredJson.answer.obj_questions.Add(obj);
                        questions.Add(qo);
                    }
                }
            }
            if (scaned.Sheet.MultSubjectives != null && scaned.Sheet.MultSubjectives.Any())
            {
                foreach (var item in scaned.Sheet.MultSubjectives)
                {
                    for (int i = 0; i < item.Optionals.Count; i++)
                    {
                        if (item.Optionals[i].M)
                        {
                            Optional opt = new Optional();
                            opt.number = item.SystemNos[i];
                            opt.sequence = item.Sequence.ToString();
                            scoredJson.optional.Add(opt);
                            break;
                        }
                    }
                }
             
            }
        }

        /// <summary>
        /// Extends the Net builder with type-10 objectives, subjective scores read from score
        /// boxes, and the score of the chosen question in each optional group. Both score passes
        /// follow the same rules: a marked full-score box may win outright, other marks are
        /// combined in bands chosen by the full score, and the result is capped at the full score.
        /// </summary>
        protected void GenerateMulitScoredJsonIntelligent(ScanedSheetJsonQT scaned, ScoredPaperJson scoredJson, List<ScanedQuestionDetail> questions)
        {
            if (scaned.Sheet.Objectives != null && scaned.Sheet.Objectives.Any())
            {
                foreach (var item in scaned.Sheet.Objectives)
                {
                    if (item.QusetionType == 1 || item.QusetionType == 2)
                    {
                        Obj_Questions obj = new Obj_Questions();
                        obj.number = item.SystemNo;
                        if (item.OptionCoordinates.Any(x => x.M))
                        {
                            for (var i = 0; i < item.OptionCoordinates.Count; i++)
                            {
                                if (item.OptionCoordinates[i].M)
                                {
                                    if (string.IsNullOrEmpty(obj.answer))
                                    {
                                        obj.answer += options[i];
                                    }
                                    else
                                    {
                                        obj.answer += "," + options[i];
                                    }
                                }
                            }
                        }
                        else
                        {
                            obj.answer = "";
                        }
                        scoredJson.answer.obj_questions.Add(obj);
                        ScanedQuestionDetail qo = new ScanedQuestionDetail();
                        qo.Answer = obj.answer;
                        qo.QId = item.QuestionNo;
                        qo.SystemNo = item.SystemNo;
                        qo.QusetionType = item.QusetionType;
                        qo.OptionNum = item.OptionCoordinates.Count;
                        qo.PaperNo = item.PaperNo;
                        questions.Add(qo);
                    }
                    else if (item.QusetionType == 3)
                    {
                        Obj_Questions obj = new Obj_Questions();
                        obj.number = item.SystemNo;
                        ScanedQuestionDetail qo = new ScanedQuestionDetail();
                        qo.QId = item.QuestionNo;
                        qo.SystemNo = item.SystemNo;
                        qo.QusetionType = item.QusetionType;
                        qo.OptionNum = item.OptionCoordinates.Count;
                        qo.PaperNo = item.PaperNo;

                        if (item.OptionCoordinates.Any(x => x.M))
                        {
                            for (var i = 0; i < item.OptionCoordinates.Count; i++)
                            {
                                if (item.OptionCoordinates[i].M)
                                {
                                    if (string.IsNullOrEmpty(obj.answer))
                                    {
                                        obj.answer += judges[i];
                                        qo.Answer += judges[i];
                                    }
                                    else
                                    {
                                        obj.answer += "," + judges[i];
                                        qo.Answer += "," + judges[i];
                                    }
                                }
                            }
                        }
                        else
                        {
                            obj.answer = "";
                            qo.Answer = "";
                        }

                        scoredJson.answer.obj_questions.Add(obj);
                        questions.Add(qo);
                    }
                    else if (item.QusetionType == 10)
                    {
                        Obj_Questions obj = new Obj_Questions();
                        obj.number = item.SystemNo;

                        // The answer depends only on whether any box is marked and on _isAdd;
                        // which box is marked does not matter.
                        if (item.OptionCoordinates.Any(x => x.M))
                        {
                            if (_isAdd)
                            {
                                obj.answer = "true";
                            }
                            else
                            {
                                obj.answer = "false";
                            }
                        }
                        else
                        {
                            if (this._isAdd)
                            {
                                obj.answer = "false";
                            }
                            else
                            {
                                obj.answer = "true";
                            }
                        }

                        scoredJson.answer.obj_questions.Add(obj);
                        ScanedQuestionDetail qo = new ScanedQuestionDetail();
                        qo.Answer = obj.answer;
                        qo.QId = item.QuestionNo;
                        qo.SystemNo = item.SystemNo;
                        qo.QusetionType = item.QusetionType;
                        qo.OptionNum = item.OptionCoordinates.Count;
                        qo.PaperNo = item.PaperNo;
                        questions.Add(qo);
                    }

                }
            }
            // Only this builder reads Subjectives; each one adds one sub-question entry and one
            // detail, even when nothing is marked.
            if (scaned.Sheet.Subjectives != null && scaned.Sheet.Subjectives.Any())
            {
                foreach (var item in scaned.Sheet.Subjectives)
                {
                    // Set when the full score itself may appear as a box, in which case a marked
                    // full-score box is checked before the bands are combined.
                    bool flag = false;
                    Sub_Questions score = new Sub_Questions();
                    score.number = item.SystemNo.ToString();
                    // Stays 0 when no score box is marked, so an unmarked subjective is still
                    // reported, with score 0.
                    decimal num = 0;
                    var detail = new ScanedQuestionDetail();
                    detail.QuestionId = item.QuestionNo;
                    detail.SystemNo = item.SystemNo;
                    // A correct-only question gets either its full score or 0, depending only on
                    // whether a correct box is marked.
                    if (item.QusetionType == 4 && item.IsCorrectOnly)
                    {
                        // A correct-only question ignores ScoreCoordinates; with no correct mark
                        // num stays 0.
                        if (item.CorrectCoordinates.Any(x => x.M))
                        {
                            num = (decimal)item.Score;
                        }                     
                    }

                    else if (item.ScoreCoordinates.Any(x => x.M))
                    {
                        // The bands differ by branch: in the first branch j holds the whole-number
                        // mark and i the fraction; in the second, i holds tens, j units and k the
                        // fraction. Each cou_ holds the RedCount of the first mark seen in its
                        // band, and cou_k that of a marked full-score box.
                        decimal i = 0;
                        decimal j = 0;
                        decimal k = 0;
                        int cou_i = 0;
                        int cou_j = 0;
                        int cou_k = 0;
                       
                        // When the full score is at most 10, or the sheet has a box worth 11,
                        // every marked box of 1 or more competes for a single whole-number value
                        // and boxes below 1 add a fraction. For example, with a full score of 8,
                        // marks on 6 and 0.5 give 6.5.
                        if (item.ScoreCoordinates.Any(x => x.Score == 11) || item.Score <= 10)
                        {
                            decimal score2 = (decimal)item.Score;
                            // In this branch flag is set only for a full score holding ".5" or
                            // above 20 and not a multiple of 10. For example, 7.5 sets it and 8
                            // does not.
                            if (score2.ToString().Contains(".5") || (item.Score > 20 && (decimal)item.Score % 10 != 0))
                            {
                                flag = true;
                            }
                               
                            if (flag)
                            {
                                // If the full-score box is marked, its score stands unless the
                                // summed boxes were marked more heavily. RedCount is the mark
                                // strength compared here.
                                var m = item.ScoreCoordinates.FirstOrDefault(x => x.Score == item.Score && x.M);
                                if (m != null)
                                {
                                    num = (decimal)item.Score;
                                    cou_k = m.RedCount;

                                }
                            }
                            foreach (var p in item.ScoreCoordinates.Where(x => x.M))
                            {
                                if (p.Score >= 1)
                                {
                                    // Only the first marked box sets cou_j. A later box replaces j
                                    // when its RedCount is above that first count, so the
                                    // strongest later mark wins over the first one.
                                    if (j > 0)
                                    {
                                        if (cou_j < p.RedCount)
                                        {
                                            // For example, with 6 marked first at RedCount 50 and
                                            // 7 later at 70, j becomes 7; cou_j stays 50, so any
                                            // later mark above 50 can still replace it.
                                            j = p.Score;
                                        }
                                    }
                                    else
                                    {
                                        j = p.Score;
                                        cou_j = p.RedCount;
                                    }
                                }
                                else
                                {
                                    // Fractional boxes are not compared by RedCount: the last
                                    // marked one in ScoreCoordinates order is kept.
                                    i = p.Score;
                                }
                            }


                            // When a full-score mark was found, the summed value overrides it only
                            // if its leading part has a higher RedCount. Otherwise num keeps the
                            // full score set above.
                            if (cou_k > 0)
                            {
                                // When the full score is 1 or more, its box is itself a marked
                                // whole-number box, so the loop above may already have put it in
                                // j.
                                if (cou_j > cou_k)
                                {
                                    num = j + i;
                                }
                            }
                            else
                            {
                                // For example, a full score of 5 with only 3 and 0.5 marked gives
                                // 3.5, since flag stays clear and cou_k stays 0.
                                num = j + i;
                            }

                        }
                        else
                        {
                            // For larger full scores, marks are split into tens (10 or more),
                            // units (1 to 9) and a fraction (below 1), then summed. For example,
                            // with a full score of 25, marks on 20, 3 and 0.5 give 23.5.
                            decimal score2 = (decimal)item.Score;
                            // Here flag means a box worth exactly the full score may exist. For
                            // example, a full score of 15 sets flag because 15 % 10 is 5; a full
                            // score of 20 does not, since it can be written as tens plus units.
                            if (score2.ToString().Contains(".5") || (item.Score > 10 && (decimal)item.Score % 10 != 0))
                            {
                                flag = true;
                            }
                               
                            if (flag)
                            {
                                var m = item.ScoreCoordinates.FirstOrDefault(x => x.Score == item.Score && x.M);
                                if (m != null)
                                {
                                    num = (decimal)item.Score;
                                    cou_k = m.RedCount;

                                }
                            }

                            foreach (var p in item.ScoreCoordinates.Where(x => x.M))
                            {
                                // A full-score box of 10 or more lands in the tens band, so it can
                                // also end up in i.
                                if (p.Score >= 10)
                                {
                                    if (i > 0)
                                    {
                                        if (cou_i < p.RedCount)
                                        {
                                            i = p.Score;
                                        }
                                    }
                                    else
                                    {
                                        // As with j in the other branch, cou_i keeps the count of
                                        // the first tens mark only.
                                        i = p.Score;
                                        cou_i = p.RedCount;
                                    }
                                    
                                }
                                else if (p.Score < 10 && p.Score >= 1)
                                {
                                    if (j > 0)
                                    {
                                        if (cou_j < p.RedCount)
                                        {
                                            j = p.Score;
                                        }
                                    }
                                    else
                                    {
                                        j = p.Score;
                                        cou_j = p.RedCount;
                                    }

                                }
                                else
                                {
                                    // The fraction band keeps the last marked box, with no
                                    // RedCount check.
                                    k = p.Score;
                                }
                            }

                            // For example, a full score of 15 marked at RedCount 80, with a 10 box
                            // at RedCount 40 seen first, keeps 15: cou_i is 40, which does not
                            // beat 80.
                            if (cou_k > 0)
                            {
                                if (cou_i > cou_k)
                                {
                                    num = i + j + k;
                                }
                            }
                            else
                            {
                                // For example, a full score of 30 with 20, 7 and 0.5 marked sums
                                // to 27.5, since 30 % 10 is 0 and flag stays clear.
                                num = i + j + k;
                            }
                        }
                    }
                    // The result is capped at the question's full score. For example, marks 10 and
                    // 9 on an 8-point question record 8.
                    if (item.Score < num)
                    {
                        num = item.Score;
                    }
                    // num is recorded as text both in the upload payload and in the question
                    // detail used for the result table.
                    score.score = num.ToString();
                    scoredJson.answer.sub_questions.Add(score);
                    detail.Score = num.ToString();
                    questions.Add(detail);
                }
            }
            if (scaned.Sheet.MultSubjectives != null && scaned.Sheet.MultSubjectives.Any())
            {
                foreach (var item in scaned.Sheet.MultSubjectives)
                {
                    // Stays empty when no optional in this group is marked.
                    string q = "";
                    #region Handing Optionals
                    // Only the first marked optional counts. Its system number becomes the
                    // question scored below.
                    for (int i = 0; i < item.Optionals.Count; i++)
                    {
                        if (item.Optionals[i].M)
                        {
                            Optional opt = new Optional();
                            opt.number = item.SystemNos[i];
                            opt.sequence = item.Sequence.ToString();
                            scoredJson.optional.Add(opt);
                            q = opt.number;
                            break;
                        }
                    }
                    #endregion
                    #region Handing Score
                    // Scores are read only for the optional question actually chosen. An unmarked
                    // choice produces no sub-question entry at all.
                    if (q != "")
                    {
                        // item.Score and item.ScoreCoordinates belong to the group, so every
                        // optional question in it shares one full score and one set of score
                        // boxes.
                        bool flag = false;
                        Sub_Questions score = new Sub_Questions();
                        score.number = q;
                        decimal num = 0;
                        var detail = new ScanedQuestionDetail();
                        // This detail carries only the chosen system number and the score;
                        // QuestionId is not set.
                        detail.SystemNo = q;
                        // With a choice marked but no score box, the chosen question is still
                        // reported, with score 0.
                        if (item.ScoreCoordinates.Any(x => x.M))
                        {
                            decimal i = 0;
                            decimal j = 0;
                            decimal k = 0;
                            int cou_i = 0;
                            int cou_j = 0;
                            int cou_k = 0;
                            // This mirrors the subjective scoring above for the chosen optional
                            // question, using the same tens/units/fraction split and the same
                            // full-score cap.
                            if (item.ScoreCoordinates.Any(x => x.Score == 11) || item.Score <= 10)
                            {
                                decimal score2 = (decimal)item.Score;
                                if (score2.ToString().Contains(".5") || (item.Score > 20 && (decimal)item.Score % 10 != 0))
                                {
                                    flag = true;
                                }
                                   
                                if (flag)
                                {
                                    var m = item.ScoreCoordinates.FirstOrDefault(x => x.Score == item.Score && x.M);
                                    if (m != null)
                                    {
                                        num = (decimal)item.Score;
                                        cou_k = m.RedCount;

                                    }
                                }
                                foreach (var p in item.ScoreCoordinates.Where(x => x.M))
                                {
                                    if (p.Score >= 1)
                                    {
                                        if (j > 0)
                                        {
                                            if (cou_j < p.RedCount)
                                            {
                                                j = p.Score;
                                            }
                                            
                                        }
                                        else
                                        {
                                            j = p.Score;
                                            cou_j = p.RedCount;
                                        }
                                    }
                                    else
                                    {
                                        i = p.Score;
                                    }
                                }

                                if (cou_k > 0)
                                {
                                    if (cou_j > cou_k)
                                    {
                                        num = j + i;
                                    }
                                }
                                else
                                {
                                    num = j + i;
                                }


                            }
                            else
                            {
                                decimal score2 = (decimal)item.Score;
                                if (score2.ToString().Contains(".5") || (item.Score > 10 && (decimal)item.Score % 10 != 0))
                                {
                                    flag = true;
                                }
                                   
                                if (flag)
                                {
                                    var m = item.ScoreCoordinates.FirstOrDefault(x => x.Score == item.Score && x.M);
                                    if (m != null)
                                    {
                                        num = (decimal)item.Score;
                                        cou_k = m.RedCount;

                                    }
                                }

                                foreach (var p in item.ScoreCoordinates.Where(x => x.M))
                                {
                                    if (p.Score >= 10)
                                    {
                                        if (i > 0)
                                        {
                                            if (cou_i < p.RedCount)
                                            {
                                                i = p.Score;
                                            }
                                            
                                        }
                                        else
                                        {
                                            i = p.Score;
                                            cou_i = p.RedCount;
                                        }
                                    }
                                    else if (p.Score < 10 && p.Score >= 1)
                                    {
                                        if (j > 0)
                                        {
                                            if (cou_j < p.RedCount)
                                            {
                                                j = p.Score;
                                            }

                                        }
                                        else
                                        {
                                            j = p.Score;
                                            cou_j = p.RedCount;
                                        }

                                    }
                                    else
                                    {
                                        k = p.Score;
                                    }
                                }

                                if (cou_k > 0)
                                {
                                    if (cou_i > cou_k)
                                    {
                                        num = i + j + k;
                                    }
                                }
                                else
                                {
                                    num = i + j + k;
                                }
                            }
                        }
                        // Capped against the group's full score, the same as for plain
                        // subjectives.
                        if (item.Score < num)
                        {
                            num = item.Score;
                        }
                        score.score = num.ToString();
                        scoredJson.answer.sub_questions.Add(score);
                        detail.Score = num.ToString();
                        questions.Add(detail);
                    }
                    #endregion

                }

            }

        }
        #endregion

        /// <summary>
        /// Copies the file to AnswerImagesExp under its own file name, taken from the last segment
        /// after / or \, and overwrites any earlier copy with that name.
        /// </summary>
        protected void CopyCannotDetectImgae(string filePath)
        {
            // Turning / into \ first means a path mixing both separators still yields the bare
            // file name.
            string[] temp = filePath.Replace("/", "\\").Split('\\');
            // Created on every call, so the copy works even when the folder was removed in
            // between.
            Directory.CreateDirectory(Application.StartupPath + "/AnswerImagesExp/");
            File.Copy(filePath, Application.StartupPath + "/AnswerImagesExp/" + temp[temp.Length - 1], true);
        }

        /// <summary>
        /// Any choice or true/false question with an empty answer flags the whole student as
        /// ScanMiss. This is always false when IgnoreMiss is set.
        /// </summary>
        protected bool CheckIsScanMiss(ScoreStudentExt ss)
        {
            if (IgnoreMiss)
            {
                return false;
            }
            // Stops at the first blank objective; subjective details are not checked, and a false
            // result leaves ScoreStatus as it was.
            foreach (var one in ss.Questions)
            {
                if (one.QusetionType == 1 || one.QusetionType == 2 || one.QusetionType == 3)
                {
                    if (String.IsNullOrEmpty(one.Answer))
                    {
                        ss.ScoreStatus = StudentScoreStatus.ScanMiss;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Uploads only the first student in the group. Any failure, whether an image or the score,
        /// turns every student in the group into a "分数上传失败" row. The group is always marked
        /// finished at the end.
        /// </summary>
        protected void UploadDetectInfo(object obj)
        {
            // Only the first student is uploaded, so a group needs at least one student; the
            // others matter only when the group fails.
            StudentUploadGroup g = obj as StudentUploadGroup;
            List<StudentForUpload> students = g.GetStudents();
            StudentForUpload s = students[0];
            foreach (var img in s.Images)
            {
                // Images are uploaded in order, so the URL list in the payload follows the order
                // of s.Images.
                UploadResponse resp = UploadImg(img);
                string url = "";
                if (resp != null && resp.status == 200)
                {
                    url = resp.data.url;
                }
                else
                {
                    // The first failed image stops the loop; URLs already added stay in the
                    // payload until the error branch clears them.
                    g.IsError = true;
                    resp = null;
                    break;
                }
                resp = null;
                if (_scoreType == ScoreType.TK)
                {
                    s.TKScoreJson.paper_pic.Add(url);
                }
                else
                {
                    s.ScoreJson.exam_paper_pic.Add(url);
                }
            }
            // Result rows, local copies and the database update all run under the lock once the
            // score is accepted.
            if (!g.IsError)
            {
                if (_scoreType == ScoreType.TK)
                {
                    if (EntryStudentScoreTK(s.TKScoreJson))
                    {
                        string uploadDir = dir + "\\uploaded";
                        Directory.CreateDirectory(uploadDir);
                        // UploadComplete is set as soon as the score is accepted, before the
                        // result row and local copies are written.
                        g.UploadComplete = true;
                        lock (Locker)
                        {
                            DataRow newRow = DtResult.NewRow();
                            newRow["扫描序号"] = s.Ss.Sequence;
                            newRow["学生信息"] = s.Ss.StudentInfo;
                            newRow["姓名"] = s.Ss.StudentName;
                            // With no question details, the row is filled from the answers in
                            // s.Ss.TKScoreJson instead; the outer try keeps a failure there from
                            // losing the row.
                            if (s.Ss.Questions.Count == 0)
                            {
                                try
                                {
                                    foreach (var q in s.Ss.TKScoreJson.answer)
                                    {
                                        try
                                        {
                                            // Indexing a DataRow by a column name it lacks throws,
                                            // so answers whose "No." column is not in DtResult are
                                            // skipped.
                                            newRow["No." + q.number] = q.answer;
                                        }
                                        catch (Exception) { }
                                    }
                                }
                                catch (Exception) { }
                            }
                            else
                            {
                                foreach (var q in s.Ss.Questions)
                                {
                                    try
                                    {
                                        // Objectives show their answer and scored questions their
                                        // score; for example, a detail with Score "6.5" and no
                                        // Answer writes 6.5 into its column.
                                        newRow["No." + q.SystemNo] = String.IsNullOrEmpty(q.Answer) ? q.Score : q.Answer;
                                    }
                                    catch (Exception) { }
                                }
                            }
                            // Rows.Add comes after every cell is set, inside Locker, so other
                            // threads holding the lock never see a partly filled row.
                            DtResult.Rows.Add(newRow);
                            s.Ss.ScoreStatus = StudentScoreStatus.Uploaded;
                            Directory.CreateDirectory(uploadDir + "\\" + s.Ss.StudentInfo);
                            // Images are copied as 1.png, 2.png and so on in s.Images order,
                            // overwriting any earlier copies for the same student.
                            for (int i = 1; i <= s.Images.Count; i++)
                            {
                                File.Copy(s.Images[i - 1], uploadDir + "\\" + s.Ss.StudentInfo + "\\" + i + ".png", true);
                            }
                            // Clearing the URLs first means the saved JSON holds no uploaded-image
                            // links.
                            s.TKScoreJson.paper_pic.Clear();
                            // The JSON is named by DBStudentId inside the StudentInfo folder, and
                            // that path is what UpdateDBTK records.
                            JsonService.SaveJsonFile(JsonService.CovertToJson(s.TKScoreJson), uploadDir + "\\" + s.Ss.StudentInfo + "\\" + s.Ss.DBStudentId + ".json");
                            // UpdateDBTK runs while Locker is still held, so database updates from
                            // different workers run one at a time.
                            UpdateDBTK(s.Ss.StudentInfo, String.Join("|", s.Images), uploadDir + "\\" + s.Ss.StudentInfo + "\\" + s.Ss.DBStudentId + ".json", "");
                        }
                    }
                    else
                    {
                        // A rejected score skips every local write; only the exception rows below
                        // record the group.
                        g.IsError = true;
                    }
                }
                else
                {
                    // The non-TK branch follows the same steps and also fills the 班级 and 学号
                    // columns.
                    if (EntryStudentScore(s.ScoreJson))
                    {
                        string uploadDir = dir + "\\uploaded";
                        Directory.CreateDirectory(uploadDir);
                        g.UploadComplete = true;
                        lock (Locker)
                        {
                            DataRow newRow = DtResult.NewRow();
                            newRow["扫描序号"] = s.Ss.Sequence;
                            newRow["学生信息"] = s.Ss.StudentInfo;
                            newRow["姓名"] = s.Ss.StudentName;
                            newRow["班级"] = s.Ss.ClassNumber;
                            newRow["学号"] = s.Ss.StudentNumber;
                            foreach (var q in s.Ss.Questions)
                            {
                                try
                                {
                                    newRow["No." + q.SystemNo] = String.IsNullOrEmpty(q.Answer) ? q.Score : q.Answer;
                                }
                                catch (Exception) { }
                            }
                            DtResult.Rows.Add(newRow);
                            s.Ss.ScoreStatus = StudentScoreStatus.Uploaded;
                            Directory.CreateDirectory(uploadDir + "\\" + s.Ss.StudentInfo);
                            for (int i = 1; i <= s.Images.Count; i++)
                            {
                                File.Copy(s.Images[i - 1], uploadDir + "\\" + s.Ss.StudentInfo + "\\" + i + ".png", true);
                            }
                            s.ScoreJson.exam_paper_pic.Clear();
                            JsonService.SaveJsonFile(JsonService.CovertToJson(s.ScoreJson), uploadDir + "\\" + s.Ss.StudentInfo + "\\" + s.Ss.DBStudentId + ".json");
                            UpdateDB(s.Ss.StudentInfo, String.Join("|", s.Images), uploadDir + "\\" + s.Ss.StudentInfo + "\\" + s.Ss.DBStudentId + ".json", "");
                        }
                    }
                    else
                    {
                        g.IsError = true;
                    }
                }
            }
            // Reached when any image failed or the score was rejected; every student in the group,
            // not just the uploaded one, gets an exception row and joins _failStudents.
            if (g.IsError)
            {
                foreach (var item in students)
                {
                    if (_scoreType == ScoreType.TK)
                    {
                        // Drops any URLs added before the failure.
                        item.Ss.TKScoreJson.paper_pic.Clear();
                        item.Ss.ScoreStatus = StudentScoreStatus.ScoreFial;
                    }
                    else
                    {
                        item.Ss.ScoreJson.exam_paper_pic.Clear();
                        item.Ss.ScoreStatus = StudentScoreStatus.ScoreFial;
                    }
                    DataRow newRow = DtExp.NewRow();
                    newRow["扫描序号"] = item.Ss.Sequence;
                    newRow["学生信息"] = item.Ss.StudentInfo;
                    newRow["姓名"] = item.Ss.StudentName;
                    if (_scoreType != ScoreType.TK)
                    {
                        newRow["班级"] = item.Ss.ClassNumber;
                        newRow["学号"] = item.Ss.StudentNumber;
                    }
                    // The page count comes from the number of entries in PageNos.
                    newRow["答卷页数"] = item.Ss.PageNos.Count;
                    newRow["异常"] = "分数上传失败";
                    newRow["是否匹配"] = "是";
                    DtExp.Rows.Add(newRow);
                    _failStudents.Add(item.Ss);
                }
            }
            // IsFinished is set on both paths, so anything waiting on it sees success and failure
            // alike.
            g.IsFinished = true;
        }
    }
}
