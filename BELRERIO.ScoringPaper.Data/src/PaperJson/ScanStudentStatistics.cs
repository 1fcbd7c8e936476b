/*
 * Summarises scan progress per class. The envelope's data holds school-wide counts, a flag for
 * split classes and one ClassScanInfo per class with its total, abnormal and uploaded counts. All
 * counts are plain ints with no checks, so nothing here keeps upload_count within total_num.
 */
namespace BELRERIO.ScoringPaper.Data.PaperJson
{
    public class ScanStudentStatistics
    {
        public SummaryData data
        {
            get;
            set;
        }

        public string msg
        {
            get;
            set;
        }

        public int status
        {
            get;
            set;
        }
    }

    public class SummaryData
    {
        /// <summary>
        /// 异常人数
        /// </summary>
        public int abnormal_info
        {
            get;
            set;
        }

        /// <summary>
        /// 文科班
        /// </summary>
        public int liberal_art_count
        {
            get;
            set;
        }

        /// <summary>
        /// 理科班
        /// </summary>
        public int science_count
        {
            get;
            set;
        }

        /// <summary>
        /// 文理分班 1是 0否
        /// </summary>
        public int is_divide
        {
            get;
            set;
        }
        /// <summary>
        /// Per-class rows, not created here, so null unless assigned. The school-wide counts above
        /// are separate values and are not computed from this array.
        /// </summary>
        public ClassScanInfo[] list
        {
            get;
            set;
        }
    }

    /// <summary>
    /// One class row keyed by class_id. Nothing here checks that ids in the array are unique.
    /// </summary>
    public class ClassScanInfo
    {
        /// <summary>
        /// 班级排序号
        /// </summary>
        public int class_no
        {
            get;
            set;
        }

        /// <summary>
        /// 班级ID
        /// </summary>
        public int class_id
        {
            get;
            set;
        }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string class_name
        {
            get;
            set;
        }

        /// <summary>
        /// 总数
        /// </summary>
        public int total_num
        {
            get;
            set;
        }

        /// <summary>
        /// 异常数
        /// </summary>
        public int abnormal_num
        {
            get;
            set;
        }

        /// <summary>
        /// 班级类型 1文科 2理科
        /// </summary>
        public int type
        {
            get;
            set;
        }

        /// <summary>
        /// 上传试卷份数
        /// </summary>
        public int upload_count
        {
            get;
            set;
        }
    }
}
