/*
 * Data for one subjective question on a scanned sheet: its total score, optional sequence and
 * coordinates, and score coordinate list.
 */
using System.Collections.Generic;
using BELRERIO.ScoringPaper.Utility;

namespace BELRERIO.ScoringPaper.Data.PaperJson.Scaned
{
    public class Subjective
    {
        public int PaperNo { get; set; }
        public decimal TotalScore { get; set; }
        public string QuestionNo { get; set; }
        public int OptionalSequence { get; set; }
        public Coordinates Optional { get; set; }
        public List<Scorecoordinate> ScoreCoordinates { get; set; }
    }
}
