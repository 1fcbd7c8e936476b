/*
 * Bundles an exam_paper_id with its question-type structure list and three raw strings for the
 * sheet XML, paper JSON and detect JSON. No list is created here, so paper_data stays null until
 * assigned.
 */
using BELRERIO.ScoringPaper.Data.PaperJson;
using System.Collections.Generic;

namespace BELRERIO.ScoringPaper.Data.Paper
{
    public class BuildPaperJson
    {
        public int  exam_paper_id
        {
            get;
            set;
        }
        public List<QuestionTypeDataJson> paper_data
        {
            get;
            set;
        }
        public string answer_sheet_xml
        {
            get;
            set;
        }
        public string paper_json
        {
            get;
            set;
        }
        public string detect_json
        {
            get;
            set;
        }
    }
}
