/*
 * Details for one TK exam paper: grade and course names, exam type codes, header mode, the marking
 * leader's name and number, the sheet XML, structure text and three image strings. The envelope
 * reports code, not status.
 */
namespace BELRERIO.ScoringPaper.Data.School.Paper
{
    public class TKPaperDetailResponse
    {
        public TKPaperDetailData data
        {
            get;
            set;
        }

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
    /// <summary>
    /// Unlike PaperDetailData, this type has question_structure and no paper_json, full_score or
    /// examines_type. Its date is text, not a DateTime, so parse it before comparing exams.
    /// </summary>
    public class TKPaperDetailData
    {
        /// <summary>
        /// 年级
        /// </summary>
        public string grade_name
        {
            get;
            set;
        }

        /// <summary>
        /// 课程
        /// </summary>
        public string course_name
        {
            get;
            set;
        }

        /// <summary>
        /// 考试类型
        /// </summary>
        public int type
        {
            get;
            set;
        }

        /// <summary>
        /// sub_type has no values documented here. Like type, it is an int carried unchanged.
        /// </summary>
        public int sub_type
        {
            get;
            set;
        }

        /// <summary>
        /// 考试时间
        /// </summary>
        public string date
        {
            get;
            set;
        }

        /// <summary>
        /// 表头模式 1身份证号 2考号
        /// </summary>
        public int mode
        {
            get;
            set;
        }

        /// <summary>
        /// 阅卷组长
        /// </summary>
        public string marking_leader_name
        {
            get;
            set;
        }

        /// <summary>
        /// 考号
        /// </summary>
        public string marking_leader_number
        {
            get;
            set;
        }

        /// <summary>
        /// 答题卡版本1.0 xml文件
        /// </summary>
        public string answer_sheet_xml
        {
            get;
            set;
        }

        /// <summary>
        /// 试卷结构文件
        /// </summary>
        public string detect_json
        {
            get;
            set;
        }

        /// <summary>
        /// 问题结构
        /// </summary>
        public string question_structure
        {
            get;
            set;
        }

        /// <summary>
        /// 试卷名称
        /// </summary>
        public string exam_name
        {
            get;
            set;
        }

        /// <summary>
        /// These three image strings share names with PaperDetailData, but the two types are
        /// separate and not interchangeable.
        /// </summary>
        public string title_pic
        {
            get;
            set;
        }

        public string screenshot_data
        {
            get;
            set;
        }

        public string paper_pic
        {
            get;
            set;
        }
    }
}
