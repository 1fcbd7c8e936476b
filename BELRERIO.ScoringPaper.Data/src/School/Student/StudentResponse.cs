/*
 * Student roster response: data.list holds one entry per student, with class and student ids,
 * numbers, name, code and attached answer papers. DeepClone builds a detached copy of the envelope
 * and roster. GetClassSummary counts students per class_id.
 */
using System.Collections.Generic;
using System.Linq;

namespace BELRERIO.ScoringPaper.Data.School.Student
{
    public class StudentResponse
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

        /// <summary>
        /// Copies msg and status and hands the roster to Data.DeepClone. data must be non-null, or
        /// the call throws NullReferenceException.
        /// </summary>
        public StudentResponse DeepClone()
        {
            var obj = new StudentResponse
            {
                msg = msg,
                status = status,
                data = data.DeepClone()
            };

            return obj;
        }

        /// <summary>
        /// Groups the roster by class_id, visits the groups in ascending key order and records each
        /// group's size. Example: class_ids 3, 1, 3 give {1: 1, 3: 2}. GroupBy yields each key
        /// once, so Add never meets a duplicate. An empty roster gives an empty dictionary.
        /// </summary>
        public Dictionary<int, int> GetClassSummary()
        {
            var summary = new Dictionary<int, int>();
            foreach (var item in data.list.GroupBy(x => x.class_id).OrderBy(x => x.Key))
            {
                summary.Add(item.Key, item.Count());
            }

            return summary;
        }
    }

    public class Data
    {
        /// <summary>
        /// 是否存在空班级  0 不存在 1存在
        /// </summary>
        public int exist_empty
        {
            get;
            set;
        }

        public List<List> list
        {
            get;
            set;
        }

        public int count
        {
            get;
            set;
        }

        /// <summary>
        /// Copies count and, for each student, the six identity fields into a new List entry. Each
        /// copy gets a fresh empty answer_papers from the List constructor, and exist_empty and
        /// status stay at zero. list must be non-null.
        /// </summary>
        public Data DeepClone()
        {
            var data = new Data();
            data.count = count;
            data.list = new List<List>();

            foreach (var item in list)
            {
                data.list.Add(new List()
                {
                    class_id = item.class_id,
                    student_id = item.student_id,
                    class_no = item.class_no,
                    student_name = item.student_name,
                    student_no = item.student_no,
                    student_code = item.student_code
                });
            }

            return data;
        }
    }

    public class List
    {
        /// <summary>
        /// 学生总分
        /// </summary>
        public int status
        {
            get;
            set;
        }

        public int class_id
        {
            get;
            set;
        }

        public int student_id
        {
            get;
            set;
        }

        public string class_no
        {
            get;
            set;
        }

        public string student_no
        {
            get;
            set;
        }

        public string student_name
        {
            get;
            set;
        }

        public string student_code
        {
            get;
            set;
        }

        public List<AnswerPaper> answer_papers
        {
            get;
            set;
        }

        /// <summary>
        /// Starts answer_papers empty so scanned papers can be attached without a null check.
        /// </summary>
        public List()
        {
            answer_papers = new List<AnswerPaper>();
        }
    }

    public class AnswerPaper
    {
        public int StudentId
        {
            get;
            set;
        }

        /// <summary>
        /// 试卷编号
        /// </summary>
        public int AnswerPaperNo
        {
            get;
            set;
        }

        public int AnswerPaperId
        {
            get;
            set;
        }

        public string ScanedFilePath
        {
            get;
            set;
        }
    }
}
