/*
 * Envelope wrapping UserInfoData with msg and status. Both data and its details are null until
 * assigned.
 */
namespace BELRERIO.ScoringPaper.Data.UserLogin
{
    public class UserInfoResponse
    {
        public UserInfoData data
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
