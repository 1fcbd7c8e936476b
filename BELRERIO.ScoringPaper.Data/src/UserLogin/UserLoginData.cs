/*
 * Login result for one user: identity and contact fields, an integer user_type and a token string.
 * All are plain settable properties with no validation.
 */
namespace BELRERIO.ScoringPaper.Data.UserLogin
{
    public class UserLoginData
    {
        public int kid
        {
            get;
            set;
        }

        public string nick_name
        {
            get;
            set;
        }

        public string mobile
        {
            get;
            set;
        }

        public string email
        {
            get;
            set;
        }

        public string avatar
        {
            get;
            set;
        }

        public int user_type
        {
            get;
            set;
        }

        public string token
        {
            get;
            set;
        }
    }
}
