/*
 * Paper list response: data.list holds one summary per exam paper, with its id, name, full score,
 * sheet XML, structure and paper JSON and marking type.
 */
using System.Collections.Generic;

namespace BELRERIO.ScoringPaper.Data.School.Paper
{
    public class PaperResponse
    {
        public Data data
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
    /// Resolves within this namespace, so PaperResponse.data is School.Paper.Data, not the Data
    /// classes of Grade, Student or Upload.
    /// </summary>
    public class Data
    {
        /// <summary>
        /// List&lt;List&gt; means the generic collection of the List class below, which differs
        /// from it only by arity.
        /// </summary>
        public List<List> list
        {
            get;
            set;
        }
    }

    /// <summary>
    /// One paper summary keyed by exam_paper_id. full_score is a decimal, so fractional totals fit.
    /// </summary>
    public class List
    {
        /// <summary>
        /// 试卷ID
        /// </summary>
        public int exam_paper_id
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
        /// 答题卡版本1.0 xml文件
        /// </summary>
        public string answer_sheet_xml
        {
            get;
            set;
        }

        /// <summary>
        /// 满分分数
        /// </summary>
        public decimal full_score
        {
            get;
            set;
        }

        ///<summary>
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
    }
}
