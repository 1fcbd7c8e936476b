/*
 * Grade catalogue response: data.list holds one entry per grade, each with its id, name and the
 * courses taught in it.
 */
using System.Collections.Generic;

namespace BELRERIO.ScoringPaper.Data.School.Grade
{
    public class GradeResponse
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

    public class Data
    {
        /// <summary>
        /// List&lt;List&gt; is the generic collection of the non-generic List class below. The two
        /// names differ in type-parameter count, so they don't clash.
        /// </summary>
        public List<List> list
        {
            get;
            set;
        }
    }

    public class List
    {
        /// <summary>
        /// 年级ID
        /// </summary>
        public int grade_id
        {
            get;
            set;
        }

        /// <summary>
        /// 年级名称
        /// </summary>
        public string grade_name
        {
            get;
            set;
        }

        /// <summary>
        /// Not initialised, so it is null when a grade has no courses assigned.
        /// </summary>
        public List<Course> course
        {
            get;
            set;
        }
    }

    public class Course
    {
        /// <summary>
        /// 课程ID
        /// </summary>
        public int course_id
        {
            get;
            set;
        }

        /// <summary>
        /// 课程名称
        /// </summary>
        public string course_name
        {
            get;
            set;
        }
    }
}
