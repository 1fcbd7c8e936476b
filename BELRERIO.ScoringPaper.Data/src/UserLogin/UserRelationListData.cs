/*
 * A user's relations. Each UserRelation gives a user type and id, name, school name and code,
 * status, a domain string, a school_token and one Child_List record with its own user id, name,
 * aliases and status. The list array stays null unless assigned.
 */
namespace BELRERIO.ScoringPaper.Data.UserLogin
{
    /// <summary>
    /// Wraps a plain array whose length is fixed once assigned; adding a relation means building a
    /// new array.
    /// </summary>
    public class UserRelationListData
    {
        public UserRelation[] list
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Each relation carries its own school_token, so one list can hold tokens for several schools.
    /// </summary>
    public class UserRelation
    {
        /// <summary>
        /// 用户类型
        /// </summary>
        public int user_type
        {
            get;
            set;
        }

        /// <summary>
        /// ID
        /// </summary>
        public int user_id
        {
            get;
            set;
        }

        /// <summary>
        /// 名字
        /// </summary>
        public string name
        {
            get;
            set;
        }

        /// <summary>
        /// 所在学校
        /// </summary>
        public string school_name
        {
            get;
            set;
        }

        /// <summary>
        /// 学校code
        /// </summary>
        public string school_code
        {
            get;
            set;
        }

        /// <summary>
        /// 状态
        /// </summary>
        public int status
        {
            get;
            set;
        }

        /// <summary>
        /// 沟通地址
        /// </summary>
        public string domain
        {
            get;
            set;
        }

        /// <summary>
        /// 学校token
        /// </summary>
        public string school_token
        {
            get;
            set;
        }

        /// <summary>
        /// 用户班级列表
        /// </summary>
        public Child_List child_list
        {
            get;
            set;
        }
    }

    /// <summary>
    /// UserRelation.child_list holds this as a single object, not a collection, and aliases here is
    /// an int.
    /// </summary>
    public class Child_List
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public int user_id
        {
            get;
            set;
        }

        /// <summary>
        /// 姓名
        /// </summary>
        public string name
        {
            get;
            set;
        }

        /// <summary>
        /// 班级名
        /// </summary>
        public int aliases
        {
            get;
            set;
        }

        /// <summary>
        /// 班级状态
        /// </summary>
        public int status
        {
            get;
            set;
        }
    }
}
