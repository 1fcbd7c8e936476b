/*
 * Keeps the scan state for a batch of answer sheets, plus the records built from those scans.
 * ScanScore stores single scans and groups of multi-page images in separate lists, but both share
 * one Sequence counter. Each add increments the counter and raises an event that carries the new
 * value. RollbackMultiScan and Reset move the counter back and empty the groups. The remaining
 * classes are data holders: scan records, event arguments, per-student scoring state with
 * normalized class and seat numbers, and per-question recognition details.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelvaTia.Runtime
{
    public class ScanScore
    {
        /// <summary>
        /// Single-sheet scans in arrival order. GetScans hands out this same list, so changes a
        /// caller makes to it change this state.
        /// </summary>
        private List<ScanObjectQT> _scans;
        /// <summary>
        /// Each inner list is one scan group, holding one entry per image path passed to
        /// AddMultiScanObject.
        /// </summary>
        private List<List<ScanObjectQT>> _multiScans;
        public event EventHandler<ScanEventArgs> ScanAdded;
        public bool IsScanComplete { get; set; }

        public ScanScore()
        {
            _scans = new List<ScanObjectQT>();
            _multiScans = new List<List<ScanObjectQT>>();
        }

        public void AddScanObject(ScanObjectQT obj)
        {
            _scans.Add(obj);

            // The counter is shared with AddMultiScanObject, so numbering runs across both kinds.
            // For example, after two single adds, the next group add raises Sequence 3.
            Sequence++;
            OnScanObjectAdded(new ScanEventArgs(obj, Sequence));
        }

        public List<ScanObjectQT> GetScans()
        {
            return _scans;
        }

        /// <summary>
        /// Builds a new list holding only the scans whose ScanedSuccess is true. The list is a
        /// copy, but the scan objects in it are shared.
        /// </summary>
        public List<ScanObjectQT> GetUnMatchedScans()
        {
            return _scans.Where(x => x.ScanedSuccess).ToList();
        }

        public void RemoveScan(ScanObjectQT obj)
        {
            // Removes the first occurrence of the object; if it is not in the list, nothing
            // changes. A full blocking garbage collection then runs on every call.
            _scans.Remove(obj);

            obj = null;

            GC.Collect();
        }

        public void ClearScans()
        {
            // Leaves Sequence unchanged, so later adds keep counting from the current value.
            _scans.Clear();
        }
        /// <summary>
        /// 單題組作答卷掃描用
        /// </summary>
        /// <param name="e"></param>
        private void OnScanObjectAdded(ScanEventArgs e)
        {
            // Copying the delegate to a local first means an unsubscribe between the null check
            // and the call cannot leave a null to invoke.
            EventHandler<ScanEventArgs> handler = ScanAdded;
            if (handler != null)
            {
                handler(this, e);
            }
        }



        public event EventHandler<MultiScanQTEventArgs> MultiScanAdded;
        public int Sequence { get; set; }

        private void OndMultiScanObjectAdded(MultiScanQTEventArgs e)
        {
            EventHandler<MultiScanQTEventArgs> handler = MultiScanAdded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Wraps every path in a new ScanObjectQT with its own Guid. An empty list still adds an
        /// empty group and advances Sequence.
        /// </summary>
        public void AddMultiScanObject(List<string> objs)
        {
            List<ScanObjectQT> multiObjs = new List<ScanObjectQT>();

            foreach (string imgPath in objs)
            {
                multiObjs.Add(new ScanObjectQT() { ImagePath = imgPath });
            }
            // The group is stored before the event fires, so handlers already see it in
            // GetMultiScans.
            _multiScans.Add(multiObjs);

            Sequence++;

            OndMultiScanObjectAdded(new MultiScanQTEventArgs(multiObjs, Sequence));
        }

        public List<List<ScanObjectQT>> GetMultiScans()
        {
            return _multiScans;
        }

        public void RemoveMultiScan(List<ScanObjectQT> obj)
        {
            _multiScans.Remove(obj);

            GC.Collect();
        }

        public void ClearMultiScans()
        {
            _multiScans.Clear();

            GC.Collect();
        }
        /// <summary>
        /// 多題組掃描用
        /// </summary>
        /// <param name="errorSequence"></param>
        public void RollbackMultiScan(int errorSequence)
        {
            // Every group is cleared, not only the failing one, and the single scans are kept. For
            // example, an error at sequence 5 sets the counter to 4, so the next group add raises
            // 5 again.
            Sequence = errorSequence - 1;
            ClearMultiScans();
        }

        /// <summary>
        /// 所有掃瞄重設初始值
        /// </summary>
        public void Reset()
        {
            // Only the groups are cleared; the single scans in _scans are kept.
            Sequence = 0;
            ClearMultiScans();
        }


    }


    /// <summary>
    /// A scan record that holds a ScanedSheetJson result. The constructor gives each instance a
    /// fresh Guid, so records that share an image path can still be told apart.
    /// </summary>
    public class ScanObject
    {
        public ScanObject()
        {
            Id = Guid.NewGuid();
        }

        public int Sequence { get; set; }

        public string ImagePath { get; set; }

        public bool IsScaned { get; set; }

        public bool ScanedSuccess { get; set; }

        public BELRERIO.ScoringPaper.Data.PaperJson.Scaned.ScanedSheetJson ScanedJson { get; set; }

        public bool Complete { get; set; }

        public Guid Id { get; set; }
    }

    /// <summary>
    /// Carries the added scan together with the Sequence value it received when it was added.
    /// </summary>
    public class ScanEventArgs : EventArgs
    {
        public int Sequence { get; set; }
        public ScanObjectQT Obj { get; set; }


        public ScanEventArgs(ScanObjectQT obj, int sequence)
        {
            Obj = obj;
            Sequence = sequence;
        }
    }

    /// <summary>
    /// Carries a group of ScanObject records and the group's sequence number.
    /// </summary>
    public class MultiScanEventArgs : EventArgs
    {
        public int Sequence { get; set; }
        public List<ScanObject> MultiObj { get; set; }


        public MultiScanEventArgs(List<ScanObject> obj, int sequence)
        {
            MultiObj = obj;
            Sequence = sequence;
        }
    }

    public class ScoreStudent
    {
        public bool IsAbsent { get; set; }

        public int Sequence { get; set; }

        public string StudentInfo { get; set; }

        private string _classNumber = "";
        public string ClassNumber { 
            get
            {
                return _classNumber;
            }
            set
            {
                // Null and "0" are both stored as an empty string, so the getter never returns
                // null. For example, setting "0" reads back "", while "00" is kept as given.
                if (value == "0" || value == null)
                    _classNumber = "";
                else
                    _classNumber = value;
            }
        }

        private string _studentNumber = "";
        public string StudentNumber { 
            get
            {
                return _studentNumber;
            }
            set
            {
                if(value == "0" || value == null)
                    _studentNumber = "";
                else
                    _studentNumber = value;
            }
        }

        public List<int> PageNos { get; set; }

        public BELRERIO.ScoringPaper.Data.PaperJson.ScoredPaperJson ScoreJson { get; set; }

        public BELRERIO.ScoringPaper.Data.PaperJson.TKScoredPaperJson TKScoreJson { get;  set; }

        public bool Matched { get; set; }

        public bool StudentExist { get; set; }

        public int DBStudentId { get; set; }

        public int StudentId { get; set; }

        public string StudentName { get; set; }

        public List<ScanObjectQT> ScanObjects { get; set; }

        /// <summary>
        /// 掃描原始完整路徑影像
        /// </summary>
        public List<string> OriginalImages { get; set; }

        /// <summary>
        /// 校正後的完整路徑影像
        /// </summary>
        public List<string> FixedImages { get; set; }

        /// <summary>
        /// 掃描原始完整路徑影像
        /// </summary>
        public List<string> OImages { get; set; }

        /// <summary>
        /// 校正後的完整路徑影像
        /// </summary>
        public List<string> FImages { get; set; }

        /// <summary>
        /// Creates every list empty, so callers can add to them without checking for null.
        /// ScoreJson, TKScoreJson and ScoreStatus stay at their defaults.
        /// </summary>
        public ScoreStudent()
        {
            this.ClassNumber = "";
            this.StudentNumber = "";
            PageNos = new List<int>();
            ScanObjects = new List<ScanObjectQT>();
            OriginalImages = new List<string>();
            FixedImages = new List<string>();
            OImages = new List<string>();
            FImages = new List<string>();
        }

        public StudentScoreStatus ScoreStatus { get; set; }

    }

    public class ScoreStudentExt : ScoreStudent
    {
        public ScoreStudentExt()
        {
            Questions = new List<ScanedQuestionDetail>();
            Images = new List<string>();
        }

        public List<ScanedQuestionDetail> Questions { get; set; }

        public List<string> Images { get; set; }


        /// <summary>
        /// The copy carries only QuestionId, Answer and Score. QusetionType, SystemNo, QId,
        /// OptionNum and PaperNo are left at their defaults in the new items.
        /// </summary>
        public List<ScanedQuestionDetail> QuestionsClone()
        {
            List<ScanedQuestionDetail> questions = new List<ScanedQuestionDetail>();
            foreach (var item in this.Questions)
            {
                questions.Add(new ScanedQuestionDetail() { QuestionId = item.QuestionId, Answer = item.Answer, Score = item.Score });
            }
            return questions;
        }

    }

    /// <summary>
    /// Unlike ScoreStudent, this type keeps class and seat numbers as int. Questions is not created
    /// by the constructor, so it stays null until it is assigned.
    /// </summary>
    public class ScoreStudentResult
    {

        public string StudentInfo { get; set; }

        public int ClassNumber { get; set; }

        public int StudentNumber { get; set; }

        public List<ScanedQuestionDetail> Questions { get; set; }

        public StudentScoreStatus ScoreStatus { get; set; }


        public ScoreStudentResult()
        {

        }

    }

    /// <summary>
    /// Answer and Score are kept as strings, exactly as they were recognized.
    /// </summary>
    public class ScanedQuestionDetail
    {
        /// <summary>
        /// 題型；1-選擇，2-題組，3-非選
        /// </summary>
        public int QusetionType { get; set; }

        public string QuestionId { get; set; }

        public string SystemNo { get; set; }

        /// <summary>
        /// 辨識的學生姓名，目前實際已掃到的題目內容
        /// </summary>
        public string QId { get; set; }

        /// <summary>
        /// 辨識的學生答案
        /// </summary>
        public string Answer { get; set; }

        /// <summary>
        /// 辨識的分數
        /// </summary>
        public string Score { get; set; }

        /// <summary>
        /// 選擇題選項數
        /// </summary>
        public int OptionNum { get; set; }

        /// <summary>
        /// 題目所在的頁次
        /// </summary>
        public int PaperNo { get; set; }

        public ScanedQuestionDetail()
        {
            
        }
    }
}
