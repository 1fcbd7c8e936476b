/*
 * Plain data holder with a count, a list of image strings and two flags.
 */
using System.Collections.Generic;
namespace WelvaTia.Runtime.Scan
{
    public class DetectGroup
    {
        public int NeedCount { get; set; }
        public List<string> Images { get; set; }
        public bool CanDetect { get; set; }
        public bool Scande { get; set; }
        public DetectGroup()
        {
            // Images starts as an empty list rather than null.
            Images = new List<string>();
        }
    }
}
