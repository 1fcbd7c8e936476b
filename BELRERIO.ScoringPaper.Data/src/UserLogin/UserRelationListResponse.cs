/*
 * Envelope wrapping UserRelationListData with msg and status. Both data and data.list default to
 * null.
 */
namespace BELRERIO.ScoringPaper.Data.UserLogin
{
    public class UserRelationListResponse
    {
        public UserRelationListData data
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
