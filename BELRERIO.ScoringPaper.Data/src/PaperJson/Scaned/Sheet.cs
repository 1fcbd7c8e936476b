/*
 * Groups a scanned page's objective and subjective questions into two arrays.
 */
namespace BELRERIO.ScoringPaper.Data.PaperJson.Scaned
{
    public class Sheet
    {
        public Objective[] Objectives { get; set; }
        public Subjective[] Subjectives { get; set; }
    }
}
