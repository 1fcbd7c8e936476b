using System.Collections.Generic;

namespace BELRERIO.ScoringPaper.Data.School
{
    /// <summary>
    /// School summary with stage-grouped grades and totals.
    /// </summary>
    public class Data
    {
        /// <summary>
        /// 学校名称
        /// </summary>
        public string school_name
        {
            get;
            set;
        }

        /// <summary>
        /// 学校类型
        /// </summary>
        public int school_type
        {
            get;
            set;
        }

        /// <summary>
        /// One entry per school stage, each with its grades.
        /// </summary>
        public List<List> list
        {
            get;
            set;
        }

        /// <summary>
        /// 教师总计
        /// </summary>
        public int teacher_num
        {
            get;
            set;
        }

        /// <summary>
        /// 课程总计
        /// </summary>
        public int course_num
        {
            get;
            set;
        }

        /// <summary>
        /// 班级总计
        /// </summary>
        public int class_num
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Grades that belong to one school stage.
    /// </summary>
    public class List
    {
        /// <summary>
        /// 学段
        /// </summary>
        public int stage
        {
            get;
            set;
        }

        /// <summary>
        /// 详情
        /// </summary>
        public List<Detail> detail
        {
            get;
            set;
        }
    }

    /// <summary>
    /// One grade with its use flag and student count.
    /// </summary>
    public class Detail
    {
        /// <summary>
        /// 年级id
        /// </summary>
        public int grade_id
        {
            get;
            set;
        }

        /// <summary>
        /// 年级名称
        /// </summary>
        public string name
        {
            get;
            set;
        }

        /// <summary>
        /// 是否使用 0、否 1、是
        /// </summary>
        public int is_use
        {
            get;
            set;
        }

        /// <summary>
        /// 学生人数
        /// </summary>
        public int students_num
        {
            get;
            set;
        }
    }
}
