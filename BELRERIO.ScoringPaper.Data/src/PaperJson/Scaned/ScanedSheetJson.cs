/*
 * Holds what was read from one scanned page: class and student numbers, page number, parsed Sheet
 * content and result fields such as message, output path and absence.
 */
namespace BELRERIO.ScoringPaper.Data.PaperJson.Scaned
{
    public class ScanedSheetJson
    {
        private string _classNumber="";
        private string _studentNumber="";

        public string ClassNumber
        {
            get { return _classNumber; }
            // Both "0" and null are stored as an empty string, so reading after setting "0" gives
            // "" and the getter never returns null.
            set { if (value == "0" || value == null) { _classNumber = ""; } else { _classNumber = value; } }
        }
        public int PageNumber { get; set; }
        public Sheet Sheet { get; set; }
        public string StudentNumber
        {
            get { return _studentNumber; }
            set { if (value == "0" || value == null) { _studentNumber = ""; } else { _studentNumber = value; } }
        }
        public string Message { get; set; }
        public string OutputFilePath { get; set; }
        public bool Absent { get; set; }
        public string StudentInfo { get; set; }
        public int DBStudentId { get; set; }
        public int StudentId { get; set; }

        /// <summary>
        /// These assignments go through the setters and keep the same empty defaults as the field
        /// initializers.
        /// </summary>
        public ScanedSheetJson()
        {
            ClassNumber = "";
            StudentNumber = "";
        }
    }
}
