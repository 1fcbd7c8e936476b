/*
 * Tracks groups of multi-page scan images in ScanScoreQT under its own Sequence counter, without
 * the single-scan list that ScanScore keeps. Each added group raises MultiScanAdded with the new
 * counter value. RollbackMultiScan and Reset move the counter back and empty every group. The
 * remaining types are the records that scans and student results flow through: the QT scan record
 * and event arguments, student state whose class and seat numbers treat "0" and null as empty, and
 * a result type.
 */
using System;
using System.Collections.Generic;

namespace WelvaTia.Runtime
{
    public class ScanScoreQT
    {
        private List<List<ScanObjectQT>> _multiScans;
        public event EventHandler<MultiScanQTEventArgs> MultiScanAdded;

        /// <summary>
        /// Starts at 0 and rises by one for each added group. RollbackMultiScan and Reset are the
        /// only methods here that move it back.
        /// </summary>
        public int Sequence { get; set; }

        public ScanScoreQT()
        {

            _multiScans = new List<List<ScanObjectQT>>();
        }

        private void OndMultiScanObjectAdded(MultiScanQTEventArgs e)
        {
            // Copying the delegate to a local first means an unsubscribe between the null check
            // and the call cannot leave a null to invoke.
            EventHandler<MultiScanQTEventArgs> handler = MultiScanAdded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// An empty list still adds an empty group and advances Sequence. Each path becomes a new
        /// ScanObjectQT whose Sequence stays 0.
        /// </summary>
        public void AddMultiScanObject(List<string> objs)
        {
            List<ScanObjectQT> multiObjs = new List<ScanObjectQT>();

            foreach (string imgPath in objs)
            {
                multiObjs.Add(new ScanObjectQT() { ImagePath = imgPath });
            }
            // The group is stored before the event fires, so handlers already see it through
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
            // Inner lists are compared by reference, so only that exact list instance is removed.
            // A full blocking garbage collection then runs on every call.
            _multiScans.Remove(obj);
          
            obj = null;

            GC.Collect();

        }

        public void ClearMultiScans()
        {
            // Unlike ScanScore.ClearMultiScans, no garbage collection is forced here.
            _multiScans.Clear();
        }
        /// <summary>
        /// 多題組掃描用
        /// </summary>
        /// <param name="errorSequence"></param>
        public void RollbackMultiScan(int errorSequence)
        {
            // For example, an error reported at sequence 3 sets the counter to 2, so the next
            // added group is numbered 3 again. All stored groups are dropped, including those from
            // before the error.
            Sequence = errorSequence - 1;
            ClearMultiScans();
        }

        /// <summary>
        /// 所有掃瞄重設初始值
        /// </summary>
        public void Reset()
        {
            Sequence = 0;
            ClearMultiScans();
        }


    }


    public class ScanObjectQT
    {
        public ScanObjectQT()
        {
            // A fresh Guid per instance tells apart records that share an image path.
            Id = Guid.NewGuid();
        }

        public string ImagePath { get; set; }

        public bool IsScaned { get; set; }

        public bool ScanedSuccess { get; set; }

        public ScanedSheetJsonQT ScanedJson { get; set; }

        public bool Complete { get; set; }

        public Guid Id { get; set; }

        /// <summary>
        /// Not set by AddMultiScanObject; it stays 0 until a caller assigns it.
        /// </summary>
        public int Sequence { get; set; }
    }

   

    /// <summary>
    /// Carries the group exactly as it was stored, together with the counter value after the
    /// increment.
    /// </summary>
    public class MultiScanQTEventArgs : EventArgs
    {
        public int Sequence { get; set; }
        public List<ScanObjectQT> MultiObj { get; set; }


        public MultiScanQTEventArgs(List<ScanObjectQT> obj, int sequence)
        {
            MultiObj = obj;
            Sequence = sequence;
        }
    }

   

    public class ScoreStudentQT
    {
        /// <summary>
        /// Creates every list empty so callers can add without checking for null. The two number
        /// fields already start as empty strings.
        /// </summary>
        public ScoreStudentQT()
        {
            PageNos = new List<int>();
            ScanObjects = new List<ScanObjectQT>();
            OriginalImages = new List<string>();
            FixedImages = new List<string>();
            OImages = new List<string>();
            FImages = new List<string>();
        }

        public bool IsAbsent { get; set; }

        private string _classNumber = "";
        public string ClassNumber
        {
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
        public string StudentNumber
        {
            get
            {
                return _studentNumber;
            }
            set
            {
                if (value == "0" || value == null)
                    _studentNumber = "";
                else
                    _studentNumber = value;
            }
        }

        public StudentScoreStatus ScoreStatus { get; set; }

        public int Sequence { get; set; }

        public string StudentInfo { get; set; }

        public List<int> PageNos { get; set; }

        public BELRERIO.ScoringPaper.Data.PaperJson.TKScoredPaperJson TKScoreJson { get; set; }

        public BELRERIO.ScoringPaper.Data.PaperJson.ScoredPaperJson ScoreJson { get; set; }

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



    }

    /// <summary>
    /// The same student as ScoreStudentExt, whose members it has: the scan services create this
    /// type, so the third-party screen and the service share one object per sheet.
    /// </summary>
    public class ScoreStudentExtQT : ScoreStudentExt
    {
    }

    /// <summary>
    /// Has no constructor that creates Questions, so the list is null until it is assigned.
    /// </summary>
    public class ScoreStudentResultQT
    {

        public string StudentInfo { get; set; }

        public List<ScanedQuestionDetail> Questions { get; set; }

        public StudentScoreStatus ScoreStatus { get; set; }
    }

   
    public class ScanFile
    {
        public int Id { get; set; }
        public string FileName { get; set; }
    }
}
