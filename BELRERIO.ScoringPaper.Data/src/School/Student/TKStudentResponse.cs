/*
 * TK roster response: data.school lists schools, each with its students and their answer papers.
 * DeepClone walks the same levels, from envelope to school data to each school, building new
 * objects at each step. TKExceptionStudent flattens one student together with its school name and
 * code.
 */
using System.Collections.Generic;

namespace BELRERIO.ScoringPaper.Data.School.Student
{
    public class TKStudentResponse
    {
        public TKSchoolData data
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

        /// <summary>
        /// Copies msg and code and delegates to TKSchoolData.DeepClone. data must be non-null.
        /// </summary>
        public TKStudentResponse DeepClone()
        {
            var obj = new TKStudentResponse()
            {
                msg = msg,
                code = code,
                data = data.DeepClone()
            };

            return obj;
        }
    }

    public class TKSchoolData
    {
        public List<TKSchool> school
        {
            get;
            set;
        }

        /// <summary>
        /// Builds a new school list and clones each school in order. school must be non-null.
        /// </summary>
        public TKSchoolData DeepClone()
        {
            TKSchoolData data = new TKSchoolData();
            data.school = new List<TKSchool>();
            foreach (var item in school)
            {
                data.school.Add(item.DeepClone());
            }

            return data;
        }
    }

    public class TKSchool
    {
        public string school_name
        {
            get;
            set;
        }

        public string school_code
        {
            get;
            set;
        }

        public List<TKStudent> student
        {
            get;
            set;
        }

        /// <summary>
        /// Copies name and code, then creates a TKStudent for each student with exam_number,
        /// student_name and student_id. Each copy gets a fresh empty answer_papers from its
        /// constructor, so attached papers are not carried over. student must be non-null.
        /// </summary>
        public TKSchool DeepClone()
        {
            TKSchool school = new TKSchool();
            school.student = new List<TKStudent>();
            school.school_name = this.school_name;
            school.school_code = this.school_code;
            foreach (var item in student)
            {
                school.student.Add(new TKStudent()
                {
                    exam_number = item.exam_number,
                    student_name = item.student_name,
                    student_id = item.student_id
                });
            }

            return school;
        }
    }

    public class TKStudent
    {
        public int student_id
        {
            get;
            set;
        }

        public string exam_number
        {
            get;
            set;
        }

        public List<AnswerPaper> answer_papers
        {
            get;
            set;
        }

        public string student_name
        {
            get;
            set;
        }

        /// <summary>
        /// Starts with an empty list so answer papers can be added without a null check.
        /// </summary>
        public TKStudent()
        {
            answer_papers = new List<AnswerPaper>();
        }
    }

    public class TKExceptionStudent
    {
        public int StudentId
        {
            get;
            set;
        }

        public string school_name
        {
            get;
            set;
        }

        public string school_code
        {
            get;
            set;
        }

        public string exam_number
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
        /// Same empty start for answer_papers as TKStudent.
        /// </summary>
        public TKExceptionStudent()
        {
            answer_papers = new List<AnswerPaper>();
        }
    }
}
