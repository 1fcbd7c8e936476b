/*
 * Envelope wrapping one VersionData with an integer code and msg. It has no status field.
 */
namespace BELRERIO.ScoringPaper.Data
{
    public class VersionResponse
    {
        public VersionData data
        {
            get;
            set;
        }

        public int code
        {
            get;
            set;
        }

        public string msg
        {
            get;
            set;
        }
    }
}
