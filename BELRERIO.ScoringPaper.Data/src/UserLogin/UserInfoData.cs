/*
 * User profile: numeric ids, school code and name, user type, two im_ strings, and a nested
 * Details object with teacher-level fields. Nothing is initialised here.
 */
namespace BELRERIO.ScoringPaper.Data.UserLogin
{
    public class UserInfoData
    {
        /// <summary>
        /// User Id
        /// </summary>
        public int kid
        {
            get;
            set;
        }

        /// <summary>
        /// school code
        /// </summary>
        public string school_code
        {
            get;
            set;
        }

        /// <summary>
        /// school name
        /// </summary>
        public string school_name
        {
            get;
            set;
        }

        /// <summary>
        /// user_id is separate from kid; both are ints, and nothing here ties one to the other.
        /// </summary>
        public int user_id
        {
            get;
            set;
        }

        public int user_type
        {
            get;
            set;
        }

        public string im_server
        {
            get;
            set;
        }

        public string im_url
        {
            get;
            set;
        }

        /// <summary>
        /// Null until assigned, so check details before reading teacher_id or name from it.
        /// </summary>
        public Details details
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Nested teacher fields. sex is stored as an int whose values are not defined here.
    /// </summary>
    public class Details
    {
        public int teacher_id
        {
            get;
            set;
        }

        public string name
        {
            get;
            set;
        }

        public int sex
        {
            get;
            set;
        }

        public string avatar
        {
            get;
            set;
        }

        public string mobile
        {
            get;
            set;
        }

        public string group_name
        {
            get;
            set;
        }
    }
}
