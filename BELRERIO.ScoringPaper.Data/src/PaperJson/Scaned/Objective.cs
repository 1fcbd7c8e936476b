/*
 * Plain data shapes for one objective question read from a scanned sheet: its score values,
 * per-blank scores, and the X/Y positions of correct options and of every option.
 */
using System.Collections.Generic;
namespace BELRERIO.ScoringPaper.Data.PaperJson.Scaned
{
    public class Objective
    {
        public Correctcoordinate[] CorrectCoordinates { get; set; }
        /// <summary>
        /// Unlike CorrectCoordinates, each entry here also records whether the option was Marked.
        /// </summary>
        public Optioncoordinate[] OptionCoordinates { get; set; }
        public int PaperNo { get; set; }
        public string QuestionNo { get; set; }
        public decimal Score { get; set; }
        public decimal PerScore { get; set; }
        public decimal MissScore { get; set; }
        public int QusetionType { get; set; }
        public List<decimal> BlankScores { get; set; }
        public List<Scorecoordinate> ScoreCoordinates { get; set; }
    }

    public class Correctcoordinate
    {
        public int X { get; set; }
        public int Y { get; set; }
    }

    public class Optioncoordinate
    {
        public bool Marked { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
    }
}
