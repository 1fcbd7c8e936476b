/*
 * Describes one published version using only text and integers. No field is validated or parsed,
 * so the version string and the integer number are independent values.
 */
namespace BELRERIO.ScoringPaper.Data
{
    public class VersionData
    {
        public string version
        {
            get;
            set;
        }

        public int number
        {
            get;
            set;
        }

        /// <summary>
        /// mandatory is an int, not a bool, and its values are not interpreted here.
        /// </summary>
        public int mandatory
        {
            get;
            set;
        }

        public string download
        {
            get;
            set;
        }

        public string thum
        {
            get;
            set;
        }

        public string type_name
        {
            get;
            set;
        }

        public string sub_type_name
        {
            get;
            set;
        }

        public string description
        {
            get;
            set;
        }
    }
}
