/*
 * Envelope whose data is a list of UploadedStatus entries, each pairing a student_id with an
 * integer status. The list is not created here and stays null when absent.
 */
using System.Collections.Generic;

namespace BELRERIO.ScoringPaper.Data.School
{
    public class TKStudentUploadedResponse
    {
        public int code
        {
            get;
            set;
        }

        public List<UploadedStatus> data
        {
            get;
            set;
        }

        public string msg
        {
            get;
            set;
        }
    }

    public class UploadedStatus
    {
        public int student_id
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
