/*
 * Minimal result shape: a message plus integer status and code, with no data payload.
 */
namespace BELRERIO.ScoringPaper.Data.PaperJson
{
    public class BaseResponse
    {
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

        public int code
        {
            get;
            set;
        }
    }
}
