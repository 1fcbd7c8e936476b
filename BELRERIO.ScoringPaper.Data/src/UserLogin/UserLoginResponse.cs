/*
 * Envelope wrapping UserLoginData with msg and status; data stays null unless assigned.
 */
namespace BELRERIO.ScoringPaper.Data.UserLogin
{
    public class UserLoginResponse
    {
        public UserLoginData data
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
}
