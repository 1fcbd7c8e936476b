using WelvaTia.V3.Service;

namespace WelvaTia.Runtime
{
    /// <summary>
    /// SummaryScan's service for scanned groups (and folders of double-printed sheets of up to two
    /// pages): HoleDetectService, which detects each group of SheetCount pages as one student,
    /// matches it, uploads and reports, with the screen's constructor.
    /// </summary>
    public class ScanScoreService : HoleDetectService
    {
        public ScanScoreService(string paperName, string json, ScoreType scoreType, int count, bool isAdd, bool doublePrint)
            : base(json, scoreType, count, isAdd)
        {
        }
    }
}
