/*
 * Full details for one exam paper: its name, full score, answer-sheet XML, structure and paper
 * JSON, marking type and way, and three image-related strings. Every document is kept as raw text,
 * and nothing here parses it.
 */
namespace BELRERIO.ScoringPaper.Data.School.Paper
{
    public class PaperDetailResponse
    {
        public PaperDetailData data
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

    /// <summary>
    /// full_score here is an int, whereas the List entry in PaperResponse holds it as a decimal.
    /// Code moving the value between the two must convert it.
    /// </summary>
    public class PaperDetailData
    {
        /// <summary>
        /// 试卷名称
        /// </summary>
        public string exam_name
        {
            get;
            set;
        }

        /// <summary>
        /// 满分分数
        /// </summary>
        public int full_score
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
        /// 试卷json文件
        /// </summary>
        public string paper_json
        {
            get;
            set;
        }

        /// <summary>
        /// 阅卷类型(1自主读卷 2智能识别字迹阅卷 3智能识别填涂阅卷)
        /// </summary>
        public int examines_type
        {
            get;
            set;
        }

        /// <summary>
        /// title_pic, screenshot_data and paper_pic are plain strings whose format is not set here.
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

        /// <summary>
        /// 阅卷方式（1:阅卷站阅卷）
        /// </summary>
        public int examines_way
        {
            get;
            set;
        }
    }
}
