using System.Collections.Generic;
using System.Linq;

namespace WelvaTia.Runtime
{
    /// <summary>
    /// ThirdPartSummaryScan's service: the same scan service, for a TK exam (TK_Student) or a
    /// marking paper (Net, Student).
    /// </summary>
    public class ScanScoreServiceQT : ScanScoreService
    {
        public ScanScoreServiceQT(string paperName, string json, int count, bool isTongKao)
            : base(paperName, json, isTongKao ? ScoreType.TK : ScoreType.Net, count, false, false)
        {
        }

        /// <summary>
        /// The service's own failed students (it creates them as ScoreStudentExtQT), so a student
        /// the screen matches to a sheet is what MissOrFailProcess uploads.
        /// </summary>
        public new List<ScoreStudentExtQT> FailStudents
        {
            get { return base.FailStudents.Cast<ScoreStudentExtQT>().ToList(); }
        }
    }
}
