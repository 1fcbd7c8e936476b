/*
 * Pairs a page number with an integer X, Y point. All three default to zero.
 */
namespace BELRERIO.ScoringPaper.Data.PaperJson
{
    public class CutPosition
    {
        public int PaperNo
        {
            get;
            set;
        }

        public int X
        {
            get;
            set;
        }

        public int Y
        {
            get;
            set;
        }
    }
}
