/*
 * Response envelope whose data carries a list of picture strings, alongside integer code and
 * status values and a text message.
 */
namespace BELRERIO.ScoringPaper.Data
{
    public class AnswerImagesResponse
    {
        public ImageData data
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

        public int status
        {
            get;
            set;
        }
    }
}
