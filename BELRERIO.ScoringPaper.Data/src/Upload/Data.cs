/*
 * Holds a file_key string and a url string for one uploaded file.
 */
namespace BELRERIO.ScoringPaper.Data.Upload
{
    public class Data
    {
        public string file_key
        {
            get;
            set;
        }

        public string url
        {
            get;
            set;
        }
    }
}
