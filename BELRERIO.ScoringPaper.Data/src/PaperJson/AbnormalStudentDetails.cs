/*
 * Response listing students with scan problems, grouped by class. data.list holds one entry per
 * class with its counts, and each class entry holds its own students in its list. No arrays are
 * created here, so both list levels are null unless assigned.
 */
namespace BELRERIO.ScoringPaper.Data.PaperJson
{
    public class AbnormalStudentDetails
    {
        public DataAbnormal data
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
    /// Wrapper whose only member is the per-class array.
    /// </summary>
    public class DataAbnormal
    {
        public ClassAbnormalInfo[] list
        {
            get;
            set;
        }
    }

    public class ClassAbnormalInfo
    {
        /// <summary>
        /// 班级ID
        /// </summary>
        public int class_id
        {
            get;
            set;
        }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string class_name
        {
            get;
            set;
        }

        /// <summary>
        /// 班级异常人数
        /// </summary>
        public int abnormal_num
        {
            get;
            set;
        }

        /// <summary>
        /// Students of this class. Its length need not equal abnormal_num, because nothing here
        /// keeps the two in step.
        /// </summary>
        public StudentInfo[] list
        {
            get;
            set;
        }
    }

    public class StudentInfo
    {
        /// <summary>
        /// 异常类型  综合、英语、语文、物理，例如后台返回的异常类型如何：31  代表这个学生综合科目有异常，物理科目有异常
        /// </summary>
        public int abnormal_type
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
    }
}
