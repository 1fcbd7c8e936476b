/*
 * Scored results for the TK path, plus the batch wrappers for both paths. TKScoredPaperJson
 * describes one student's paper: ids, exam number, school code, flags, Base64 images, a flat
 * answer list and optional choices. TKScoreList and ScoreList each wrap a list of per-student
 * records with one image string.
 */
using System.Collections.Generic;

namespace BELRERIO.ScoringPaper.Data.PaperJson
{
    public class TKScoredPaperJson
    {
        /// <summary>
        /// 是否缺卷  0 不缺卷  1 缺卷
        /// </summary>
        public int is_lack
        {
            get;
            set;
        }

        /// <summary>
        /// 学生ID
        /// </summary>
        public int student_id
        {
            get;
            set;
        }

        /// <summary>
        /// 试卷ID
        /// </summary>
        public int exam_id
        {
            get;
            set;
        }

        /// <summary>
        /// 考试编号
        /// </summary>
        public string exam_number
        {
            get;
            set;
        }

        /// <summary>
        /// 是否存在异常 0无异常 1有异常
        /// </summary>
        public int abnormal
        {
            get;
            set;
        }

        /// <summary>
        /// 学校Code
        /// </summary>
        public string school_code
        {
            get;
            set;
        }

        /// <summary>
        /// Base64图片数据数组
        /// </summary>
        public List<string> paper_pic
        {
            get;
            set;
        }

        /// <summary>
        /// 选择判断答案
        /// </summary>
        public List<TKAnswer> answer
        {
            get;
            set;
        }

        /// <summary>
        /// 选考
        /// </summary>
        public List<TKOptional> optional
        {
            get;
            set;
        }

        /// <summary>
        /// All three lists start empty, unlike ScoredPaperJson, whose answer is left null, so
        /// callers can Add answers here directly.
        /// </summary>
        public TKScoredPaperJson()
        {
            this.paper_pic = new List<string>();
            this.answer = new List<TKAnswer>();
            this.optional = new List<TKOptional>();
        }
    }

    /// <summary>
    /// 答案
    /// </summary>
    public class TKAnswer
    {
        /// <summary>
        /// 选择题编号
        /// </summary>
        public string number
        {
            get;
            set;
        }

        /// <summary>
        /// 答案
        /// </summary>
        public string answer
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Choice for one optional question; sequence is text with no format enforced here.
    /// </summary>
    public class TKOptional
    {
        /// <summary>
        /// 题目从1自然增长，在第几卷就写第几，如第一卷写1，第二卷写2
        /// </summary>
        public string number
        {
            get;
            set;
        }

        public string sequence
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Batch of TK results. list starts empty, and image is a single string on the batch that stays
    /// null until set.
    /// </summary>
    public class TKScoreList
    {
        public List<TKScoredPaperJson> list
        {
            get;
            set;
        }

        public string image
        {
            get;
            set;
        }

        /// <summary>
        /// Creates the empty list so results can be appended immediately.
        /// </summary>
        public TKScoreList()
        {
            this.list = new List<TKScoredPaperJson>();
        }
    }

    /// <summary>
    /// Non-TK counterpart with the same layout, holding ScoredPaperJson items.
    /// </summary>
    public class ScoreList
    {
        public List<ScoredPaperJson> list
        {
            get;
            set;
        }

        public string image
        {
            get;
            set;
        }

        public ScoreList()
        {
            this.list = new List<ScoredPaperJson>();
        }
    }
}
