namespace WelvaTia.Runtime
{
    /// <summary>
    /// 用户信息
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// All members are static, so this constructor sets nothing; one user's details are shared
        /// across the whole process.
        /// </summary>
        public UserInfo()
        {
        }
        public static int id{get;set;}

        public static string username { get; set; }

        /// <summary>
        /// 用户手机号
        /// </summary>
        public static string mobile{get;set;}
       
        /// <summary>
        /// 0保密，1男，2 女
        /// </summary>
        public static int sex{ get; set; }
     
        public static string avatar{get;set;}
    }
}
