/*
 * Flat record of one student (ids, class and student numbers, name) plus the answer papers tied to
 * them.
 */
using System.Collections.Generic;

namespace BELRERIO.ScoringPaper.Data.School.Student
{
    public class ExceptionStudent
    {
        public int StudentId
        {
            get;
            set;
        }

        public int class_no
        {
            get;
            set;
        }

        public int student_no
        {
            get;
            set;
        }

        public string student_name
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
        /// Starts answer_papers empty so callers can Add to it without a null check.
        /// </summary>
        public ExceptionStudent()
        {
            answer_papers = new List<AnswerPaper>();
        }
    }
}
