/*
 * Envelope whose data resolves to School.Data, the school summary, plus msg and status.
 */
namespace BELRERIO.ScoringPaper.Data.School
{
    public class SchoolResponse
    {
        public Data data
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
