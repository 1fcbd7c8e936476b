/*
 * Holds a single school_token string, null until assigned.
 */
namespace BELRERIO.ScoringPaper.Data.UserLogin
{
    public class UserIdentityData
    {
        public string school_token
        {
            get;
            set;
        }
    }
}
