/*
 * School-level scan summary. data carries a scan_type code, a private_key string and one
 * SchoolScanInfo per school with student, paper, uploaded and missing counts. The list array is
 * not created here and stays null unless assigned.
 */
namespace BELRERIO.ScoringPaper.Data.PaperJson
{
    public class TKScanSchoolStatistics
    {
        public SchoolSummaryData data
        {
            get;
            set;
        }

        /// <summary>
        /// This envelope reports code rather than status, unlike several sibling responses, so
        /// check code here.
        /// </summary>
        public int code
        {
            get;
            set;
        }

        public string msg
        {
            get;
            set;
        }
    }

    public class SchoolSummaryData
    {
        /// <summary>
        /// 1 学校 2 区县 3 省市
        /// </summary>
        public int scan_type
        {
            get;
            set;
        }

        /// <summary>
        /// 私钥
        /// </summary>
        public string private_key
        {
            get;
            set;
        }

        /// <summary>
        /// list列表
        /// </summary>
        public SchoolScanInfo[] list
        {
            get;
            set;
        }
    }

    /// <summary>
    /// One school row identified by school_code, a string. Its counts are independent ints, and
    /// nothing here checks that upload_count and lack_count add up to paper_count.
    /// </summary>
    public class SchoolScanInfo
    {
        /// <summary>
        /// 学校code
        /// </summary>
        public string school_code
        {
            get;
            set;
        }

        /// <summary>
        /// 学校名字
        /// </summary>
        public string school_name
        {
            get;
            set;
        }

        /// <summary>
        /// 学生数
        /// </summary>
        public int student_count
        {
            get;
            set;
        }

        /// <summary>
        /// 试卷数
        /// </summary>
        public int paper_count
        {
            get;
            set;
        }

        /// <summary>
        /// 已上传
        /// </summary>
        public int upload_count
        {
            get;
            set;
        }

        /// <summary>
        /// 缺失
        /// </summary>
        public int lack_count
        {
            get;
            set;
        }
    }
}
