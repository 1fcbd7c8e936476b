/*
 * Holds pic, a list of strings that stays null until assigned.
 */
using System.Collections.Generic;

namespace BELRERIO.ScoringPaper.Data
{
    public class ImageData
    {
        public List<string> pic
        {
            get;
            set;
        }
    }
}
