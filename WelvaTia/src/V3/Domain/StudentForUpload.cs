/*
 * Carries one student's upload data: exam number, two integer IDs, two scored-paper JSON forms,
 * image strings and two score extension objects.
 */
using System.Collections.Generic;
using BELRERIO.ScoringPaper.Data.PaperJson;
using WelvaTia.Runtime;

namespace WelvaTia.V3.Domain
{
    public class StudentForUpload
    {
        public string ExamNumber { get; set; }
        public int SId { get; set; }    //自訂ID
        public int DBStudentId { get; set; }    //dsnsapi DB的ID
        public ScoredPaperJson ScoreJson { get; set; }
        public TKScoredPaperJson TKScoreJson { get; set; }
        public List<string> Images { get; set; }
        public ScoreStudentExt Ss { get; set; }
        public ScoreStudentExtQT SsQT { get; set; }

        public StudentForUpload()
        {
            // Images starts empty rather than null, so callers can add to it directly.
            Images = new List<string>();
        }
    }
}
