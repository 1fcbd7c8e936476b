/*
 * Scored results for the non-TK path. ScoredPaperJson describes one student's paper: ids, class
 * and student numbers, flags, Base64 page images, an Answer and the optional-question choices.
 * Answer splits results into objective answers, subjective scores and big-mode scores, each a list
 * of number/value string pairs. Scores and answers are kept as strings, and nothing here converts
 * them to numbers.
 */
using System.Collections.Generic;

namespace BELRERIO.ScoringPaper.Data.PaperJson
{
    public class ScoredPaperJson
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
        /// 试卷ID
        /// </summary>
        public int exam_paper_id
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
        /// 班级排序号
        /// </summary>
        public string class_no
        {
            get;
            set;
        }

        /// <summary>
        /// 学生排序号
        /// </summary>
        public string student_no
        {
            get;
            set;
        }

        /// <summary>
        /// 阅卷方式 2横批激光扫描 3横批手动读卷
        /// </summary>
        public int scoring_method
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
        /// Base64图片数据数组
        /// </summary>
        public List<string> exam_paper_pic
        {
            get;
            set;
        }

        /// <summary>
        /// 选择判断答案
        /// </summary>
        public Answer answer
        {
            get;
            set;
        }

        /// <summary>
        /// 选考
        /// </summary>
        public List<Optional> optional
        {
            get;
            set;
        }

        /// <summary>
        /// Only the picture list and the optional list are created. answer stays null, so set it
        /// before reading answer.obj_questions or its other lists, which are also null until
        /// assigned.
        /// </summary>
        public ScoredPaperJson()
        {
            this.exam_paper_pic = new List<string>();
            this.optional = new List<Optional>();
        }
    }

    /// <summary>
    /// 答案
    /// </summary>
    public class Answer
    {
        /// <summary>
        /// 选择判断答案
        /// </summary>
        public List<Obj_Questions> obj_questions
        {
            get;
            set;
        }

        /// <summary>
        /// 主观题分数
        /// </summary>
        public List<Sub_Questions> sub_questions
        {
            get;
            set;
        }

        /// <summary>
        /// 语文大字模式分数
        /// </summary>
        public List<Big_Questions> big_questions
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Objective result: the question number and the marked answer, both strings.
    /// </summary>
    public class Obj_Questions
    {
        public string number
        {
            get;
            set;
        }

        public string answer
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Subjective score for one question number. score is a string, not a number, so a value like
    /// "2.5" must be parsed before any arithmetic.
    /// </summary>
    public class Sub_Questions
    {
        public string number
        {
            get;
            set;
        }

        public string score
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Same shape as Sub_Questions but a separate type, so the two lists cannot be mixed without
    /// converting each item.
    /// </summary>
    public class Big_Questions
    {
        public string number
        {
            get;
            set;
        }

        public string score
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Optional-question choice; both number and sequence are strings.
    /// </summary>
    public class Optional
    {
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
}
