/*
 * Envelope whose data resolves to Upload.Data in this namespace, with msg and status.
 */
namespace BELRERIO.ScoringPaper.Data.Upload
{
    public class UploadResponse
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
