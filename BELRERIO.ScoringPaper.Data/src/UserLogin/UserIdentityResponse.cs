/*
 * Envelope wrapping UserIdentityData with msg and status. data is null by default, so check it
 * before reading school_token.
 */
namespace BELRERIO.ScoringPaper.Data.UserLogin
{
    public class UserIdentityResponse
    {
        public UserIdentityData data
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
